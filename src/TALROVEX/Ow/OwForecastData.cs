/*
 * Parses the current-conditions JSON and the forecast JSON, then groups the forecast's timed
 * readings into at most five calendar days. The constructor deserializes both strings and wraps
 * the current root in OwCurrentConditionsParser. It then walks the shared readings list in order,
 * cutting it into runs of consecutive readings with the same date. Each run becomes one
 * OwWeatherForDayParser that covers an index range of that list.
 */
namespace TALROVEX.Ow
{
    using MiniJSON;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using TALROVEX.Utils;
    using TALROVEX.WWO;

    public class OwForecastData
    {
        public const int MAX_COUNT_DAYS = 5;
        public readonly string Query;
        public readonly OwCurrentConditionsParser Current;
        public readonly OwWeatherForDayParser[] Days;

        public OwForecastData(string ccData, string forecastData)
        {
            // The invariant culture stays on the calling thread after the constructor returns, so
            // later parsing and formatting on that thread use it too.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var ccRoot = Json.Deserialize(ccData) as Dictionary<string, object>;
            var forecastRoot = Json.Deserialize(forecastData) as Dictionary<string, object>;

            Current = new OwCurrentConditionsParser(ccRoot);

            // day & hour
            var dict = new List<OwWeatherForDayParser>();

            var hours = OwWeatherForDayParser.parseForecast(forecastRoot);
            if (hours.Count > 0)
            {
                int i = 0;
                // The STR_DateTime column of each reading holds a Unix timestamp in seconds as text;
                // a non-numeric value makes long.Parse throw.
                while (i < hours.Count)
                {
                    // Only adjacent readings are grouped. For example, dates D1,D1,D2,D2,D2 give
                    // day [0,2) and then day [2,5). A date that reappears after a different date
                    // starts a new day.
                    int j = i + 1;
                    DateTime dti = DateTimeUtils.getDateTimeFromUnixTimestamp(long.Parse(hours[i].getString(OwWeatherForDayParser.STR_DateTime)));
                    for (; j < hours.Count; j++)
                    {
                        var dtj = DateTimeUtils.getDateTimeFromUnixTimestamp(long.Parse(hours[j].getString(OwWeatherForDayParser.STR_DateTime)));
                        if (dti.Date != dtj.Date)
                        {
                            break;
                        }
                    }
                    // all hours in [i,j) have same day
                    dict.Add(new OwWeatherForDayParser(dti, hours, i, j));
                    i = j;
                    // Once five days are built, any readings left over are dropped.
                    if (dict.Count == MAX_COUNT_DAYS)
                    {
                        break;
                    }
                }
            }

            Days = dict.ToArray();
            // If the current-conditions root has no "name" key, the dictionary indexer throws
            // KeyNotFoundException.
            Query = ccRoot["name"].ToString();
        }

        public int getCountDays()
        {
            if (Days != null)
            {
                return Days.Length;
            }
            else
            {
                return 0;
            }
        }
    }
}
