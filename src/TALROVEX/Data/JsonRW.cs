/*
 * Wraps raw provider weather responses in a versioned JSON envelope and turns such an envelope
 * back into weather data. generateJSON_RW stores one item holding the provider id, the location as
 * an embedded JsonLL string, the raw response and the current time in Java milliseconds.
 * parseString reads the first item, checks the raw response for a provider error, restores the
 * single location through JsonLL and hands the response to the WWO or OpenWeather parser.
 * tryToExtractError runs only the error check.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

using TALROVEX.Utils;
using TALROVEX.WWO;
using TALROVEX.Ow;

namespace TALROVEX.Data
{
    public static class JsonRW
    {
        /// <summary>
        /// Both readers act only on this version; any other version gives null.
        /// </summary>
        private const int JSONRW_FORMAT_VERSION = 1;

        //--------Парсинг данных из JSON-------->

        public static BasicWeatherData parseString(string jsonRW)
        {
            var jhash = Json.Deserialize(jsonRW) as Dictionary<string, object>;

            var jversion = (long)jhash["version"];
            switch (jversion)
            {
                case JSONRW_FORMAT_VERSION:
                    {
                        List<object> jlist = (List<object>)jhash["list"];
                        // Every branch of the switch below returns, so only the first item is ever
                        // read; an empty list falls through to break and then to null.
                        foreach (Dictionary<string, object> jitem in jlist)
                        {

                            // The stored date becomes the request time passed on to the provider
                            // parser.
                            DateTime dtCurrentRequestTime = DateTimeUtils.getDateFromJavaMilliseconds((long)jitem["date"]);
                            Kernel.LogInfo("BasicWeatherData.parseString:", dtCurrentRequestTime);

                            long jProviderId = (long)jitem["provider_id"];
                            var jLocationInfo = to_string(jitem, "location");
                            var jdata = to_string(jitem, "data");

                            switch (jProviderId)
                            {
                                case (long)global::TALROVEX.Providers.tproviders.PROVIDER_WWO_PREMIUM:
                                    {
                                        // A provider error found in the raw response makes the
                                        // whole result null, before the location is parsed.
                                        var jErrCheckResult = WWOProviderUtils.tryToExtractErrorFromWeatherWWO(jdata);
                                        if (jErrCheckResult != null)
                                        {
                                            return null;
                                        }
                                        // The location tag holds a JsonLL string, which must
                                        // contain exactly one location or loadFromStringSingle
                                        // throws.
                                        LocationInfo locationSingle = JsonLL.loadFromStringSingle(jLocationInfo);
                                        return WWOProviderUtils.parseJsonWeatherWWO(locationSingle, dtCurrentRequestTime, jdata);
                                    }
                                case (long)global::TALROVEX.Providers.tproviders.PROVIDER_OPENWEATHER:
                                    {
                                        // OpenWeather data uses a second raw response under data1.
                                        // generateJSON_RW does not write that tag, so to_string
                                        // gives null for envelopes it produced.
                                        var jdata1 = to_string(jitem, "data1");
                                        var jErrCheckResult = OwProviderUtils.tryToExtractErrorFromWeatherOpenWeather(jdata,jdata1);
                                        if (jErrCheckResult != null)
                                        {
                                            return null;
                                        }
                                        LocationInfo locationSingle = JsonLL.loadFromStringSingle(jLocationInfo);
                                        return OwProviderUtils.parseJsonWeatherOpenWeather(locationSingle, dtCurrentRequestTime, jdata, jdata1);
                                    }
                                // Provider ids other than WWO premium and OpenWeather, WWO free
                                // included, give null.
                                default:
                                    {
                                        return null;
                                    }

                            }
                        }
                        break;
                    }

                default:
                    {
                        // -- continue
                        break;
                    }
            }

            return null;
        }


        public static string generateJSON_RW(LocationInfo location, string data, global::TALROVEX.Providers.tproviders provider)
        {
            var jlist = new List<object>();
            Dictionary<string, object> jitem = new Dictionary<string, object>();
            jitem.Add("provider_id", (int)provider);
            // The location is stored as a JSON string nested inside the item, not as an object,
            // which is why parseString parses it a second time.
            jitem.Add("location", JsonLL.saveToString(location));
            jitem.Add("data", data);
            // The date is the local current time converted through DateTimeUtils.
            jitem.Add("date", DateTimeUtils.getJavaMillisecondsFromDate(DateTime.Now));
            jlist.Add(jitem);
            Dictionary<string, object> jhash = new Dictionary<string, object>();
            jhash.Add("version", JSONRW_FORMAT_VERSION);
            jhash.Add("list", jlist);
            var json = Json.Serialize(jhash);
            return json;
        }

        /// <summary>
        /// A missing tag and a JSON null both give null; any other value, a number included, is
        /// returned as its ToString text.
        /// </summary>
        private static string to_string(Dictionary<string, object> jitem, string tag)
        {
            object v;
            if (jitem.TryGetValue(tag, out v))
            {
                return v == null ? null : v.ToString();
            }
            return null;
        }

        public static string tryToExtractError(string jsonRW)
        {
            var jhash = Json.Deserialize(jsonRW) as Dictionary<string, object>;

            var jversion = (long)jhash["version"];
            switch (jversion)
            {
                case JSONRW_FORMAT_VERSION:
                    {
                        List<object> jlist = (List<object>)jhash["list"];
                        foreach (Dictionary<string, object> jitem in jlist)
                        {

                            
                            long jProviderId = (long)jitem["provider_id"];                            
                            var jdata = to_string(jitem, "data");

                            // Only WWO premium data is checked for errors, and every other
                            // provider, OpenWeather included, gives null; as in parseString, only
                            // the first item is read.
                            switch (jProviderId)
                            {
                                case (long)global::TALROVEX.Providers.tproviders.PROVIDER_WWO_PREMIUM:
                                    {
                                        var jErrCheckResult = WWOProviderUtils.tryToExtractErrorFromWeatherWWO(jdata);

                                        return jErrCheckResult;
                                    }
                                default:
                                    {
                                        return null;
                                    }

                            }
                        }
                        break;
                    }

                default:
                    {
                        // -- continue
                        break;
                    }
            }

            return null;
        }


    }
}
