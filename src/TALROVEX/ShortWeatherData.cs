/*
 * Reads a JSON list of short per-location summaries, each a temperature and an icon, into a
 * dictionary keyed by each item's location string. Only items whose provider is WWO free or
 * premium have their weather code turned into an icon through WeatherCodeIcon; every other item
 * gets the unknown icon.
 */
using System.Collections.Generic;
using MiniJSON;
using TALROVEX.Data;
using TALROVEX.Ow;
using TALROVEX.WWO;

namespace TALROVEX
{
    public class ShortWeatherData
    {
        /// <summary>
        /// This format is read only at version 0, and any other version gives an empty result.
        /// </summary>
        private const int JSON_SWD_CURRENT_VERSION = 0;
        public ShortWeatherData(int? temperature, WeatherIcons weatherIcon)
        {
            this.Temperature = temperature;
            this.WeatherIcon = weatherIcon;
        }

        public int? Temperature { get; private set; }

        public WeatherIcons WeatherIcon { get; private set; }

        // -- Marshaling
        public static Dictionary<string, ShortWeatherData> parseJsonSWD(string jsonSWD)
        {
            var result = new Dictionary<string, ShortWeatherData>();
            // A null document gives an empty dictionary, not null.
            if (jsonSWD != null)
            {
                var jhash = Json.Deserialize(jsonSWD) as Dictionary<string, object>;

                var jversion = (long)jhash["version"];
                switch (jversion)
                {
                    case JSON_SWD_CURRENT_VERSION:
                        {
                            List<object> jlist = (List<object>)jhash["list"];
                            foreach (Dictionary<string, object> jitem in jlist)
                            {
                                long jProviderId = (long)jitem["provider_id"];
                                // Unboxing a missing key throws; a JSON null temperature gives a
                                // null long?, kept as a null temperature.
                                long? jTemperature = (long?)jitem["temperature"];
                                // As with the temperature, a JSON null weather code gives null,
                                // which leaves the icon unknown.
                                long? jWeatherCode = (long?)jitem["weather_code"];
                                var jLocationInfo = (string)jitem["location"];

                                WeatherIcons? wc = default(WeatherIcons?);
                                if (jWeatherCode != null)
                                {
                                    switch (jProviderId)
                                    {
                                        case (long)global::TALROVEX.Providers.tproviders.PROVIDER_WWO_PREMIUM:
                                        case (long)global::TALROVEX.Providers.tproviders.PROVIDER_WWO_FREE:
                                            {
                                                // The WWO code is mapped to an internal code and
                                                // then to its icon pair, and the day icon, the
                                                // pair's Key, is taken. An unlisted code ends up as
                                                // unknown through both lookups.
                                                KeyValuePair<WeatherIcons, WeatherIcons>? pair = global::TALROVEX.WeatherCodeIcon.getDayAndNightIconsByWeatherCode(global::TALROVEX.WeatherCodeIcon.getInterlalCode((int)(jWeatherCode)));
                                                if (pair != null)
                                                {
                                                    wc = pair.Value.Key;
                                                }
                                            }
                                            break;                                        
                                    }
                                }

                                // The temperature is narrowed from long to int. The location
                                // string is the key, so a repeated location makes Add throw.
                                result.Add(jLocationInfo,new ShortWeatherData((int?)jTemperature,wc != null ? wc.Value : WeatherIcons.unknown));
                            }

                        }
                        break;

                    default:
                        {
                            // -- continue
                            break;
                        }
                }

            }
            return result;
        }




    }
}
