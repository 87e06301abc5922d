/*
 * Static helpers turn the OpenWeather current-conditions and forecast JSON into the program's
 * weather model. One helper scans both responses for an error reply and returns its message. The
 * other builds OwForecastData from the two strings and wraps the current conditions and up to four
 * forecast days in BasicWeatherData. The error scan catches and logs exceptions, but the parse
 * path does not.
 */
namespace TALROVEX.Ow
{
    using MiniJSON;
    using System;
    using System.Collections.Generic;
    using TALROVEX.Utils;

    public class OwProviderUtils
    {
        public static string tryToExtractErrorFromWeatherOpenWeather(string jsonCC, string jsonForecast)
        {
            var rawDataCC_FC = new string[2] { jsonCC, jsonForecast };
            // The current-conditions text is checked before the forecast text, so the first
            // non-200 reply found decides the result.
            for (int i = 0; i < rawDataCC_FC.Length; i++)
            {
                try
                {
                    if (rawDataCC_FC[i] == null)
                    {
                        continue;
                    }
                    // Text that is not a JSON object deserializes to something other than a
                    // dictionary, so it is skipped.
                    var root = Json.Deserialize(rawDataCC_FC[i]) as Dictionary<string, object>;
                    if (root == null)
                    {
                        continue;
                    }
                    else if (root.ContainsKey("cod"))
                    {
                        string cod = root["cod"].ToString();
                        // A "cod" such as "404" returns the reply's "message", or the code itself
                        // if there is no message. A non-numeric cod throws FormatException, which
                        // is logged, and the scan moves on.
                        if (int.Parse(cod) == 200)
                        {
                            continue;
                        }
                        else if (root.ContainsKey("message"))
                        {
                            return root["message"].ToString();
                        }
                        else
                        {
                            return cod;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Kernel.LogError(ex);
                }
            }

            // A null result means no error reply was found in either string.
            return null;
        }

        public static BasicWeatherData parseJsonWeatherOpenWeather(LocationInfo location, DateTime queryDate, string ccData, string forecastData)
        {
            var fd = new OwForecastData(ccData,forecastData);

            var dict = new Dictionary<int, IWeatherForSingleDate>();

            // A location without a UTC offset is treated as offset 0.
            IWeatherForSingleDate current = new OwWeatherCurrentConditions(fd, location.UtcOffset.HasValue ? location.UtcOffset.Value : 0);

            for (int i = 0; i < fd.getCountDays(); i++)
            {
                // Keys start at 0, while each OwWeatherForDay is given the 1-based day number.
                dict.Add(i, new OwWeatherForDay(i + 1, fd,  location.UtcOffset.HasValue ? location.UtcOffset.Value : 0));
                // The loop stops after key 3, so at most four days are exposed, even though
                // OwForecastData can hold five.
                if (i == 3)
                {
                    break;
                }
            }

            return new BasicWeatherData(location, queryDate, current, dict);
        }
    }
}
