/*
 * Converts location lists to and from a versioned JSON document whose main array holds one object
 * per location. saveToString writes each LocationInfo field under the tags below. loadFromString
 * reads those fields back as text, parses the numeric ones and rebuilds each location through the
 * full LocationInfo constructor. loadFromStringSingle wraps the loader for documents that must
 * hold exactly one location, such as the one embedded in the JsonRW weather envelope.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using TALROVEX.Utils;

namespace TALROVEX.Data
{
    public static class JsonLL
    {
        /// <summary>
        /// Only documents carrying this version are read; any other version makes loadFromString
        /// return null.
        /// </summary>
        private const int JSONLL_FORMAT_VERSION = 1;

        public const string JTAG_LIST = "main";

        public const string JTAG_VERSION = "version";

        public const string JTAG_AREA_NAME = "area_name";

        public const string JTAG_COUNTRY = "country";

        public const string JTAG_LATITUDE = "latitude";

        public const string JTAG_LONGITUDE = "longitude";

        public const string JTAG_REGION = "region";

        public const string JTAG_LOCATION_ID = "id";

        public const string JTAG_PROVIDER_ID = "provider_id";

        public const string JTAG_CURRENT = "current";

        public const string JTAG_TIMEZONE = "timezone";

        public const string JTAG_SPECIAL = "special";

        public const string JTAG_ORIGIN = "origin";

        public const string JTAG_FLAGS = "flags";

        public static LocationInfo[] loadFromString(string json)
        {
            return JsonLL.loadFromString(json, false);
        }

        public static LocationInfo[] loadFromString(string json, bool addDemoLocation)
        {
            var list = new List<LocationInfo>();
            // A null document is not an error: it yields an empty array, or only the demo location
            // when one is requested.
            if (json != null)
            {
                var jhash = Json.Deserialize(json) as Dictionary<string, object>;
                // MiniJSON returns whole numbers as long, so the version is unboxed as long, and a
                // missing version tag throws.
                var jversion = (long)jhash[JTAG_VERSION];
                switch (jversion)
                {
                    case JSONLL_FORMAT_VERSION:
                        {
                            List<object> jlist = (List<object>)jhash[JTAG_LIST];
                            // Each array element must be a JSON object, because the cast in the
                            // loop throws otherwise.
                            foreach (Dictionary<string, object> jitem in jlist)
                            {
                                string jtimezone = JsonUtils.to_string(jitem, JTAG_TIMEZONE);
                                string jflags = JsonUtils.to_string(jitem, JTAG_FLAGS);
                                string jprovider = JsonUtils.to_string(jitem, JTAG_PROVIDER_ID);

                                // Numbers written by saveToString come back as text and are parsed
                                // here. An absent timezone stays null, so LocationInfo falls back
                                // to the plugin facade's offset; an absent provider becomes
                                // DEFAULT, and absent flags become 0.
                                LocationInfo li = new LocationInfo(
                                    JsonUtils.to_string(jitem, JTAG_LOCATION_ID),
                                    JsonUtils.to_string(jitem, JTAG_AREA_NAME),
                                    JsonUtils.to_string(jitem, JTAG_REGION),
                                    JsonUtils.to_string(jitem, JTAG_COUNTRY),
                                    JsonUtils.to_string(jitem, JTAG_LATITUDE),
                                    JsonUtils.to_string(jitem, JTAG_LONGITUDE),
                                    jtimezone == null ? null : (double?)double.Parse(jtimezone),
                                    JsonUtils.to_boolean(jitem, JTAG_CURRENT, false),
                                    jprovider == null ? global::TALROVEX.Providers.tproviders.DEFAULT : (global::TALROVEX.Providers.tproviders)int.Parse(jprovider),
                                    JsonUtils.to_string(jitem, JTAG_SPECIAL),
                                    JsonUtils.to_string(jitem, JTAG_ORIGIN),
                                    jflags == null ? default(long) : long.Parse(jflags)
                                    );
                                list.Add(li);
                            }
                        }
                        break;
                    default:
                        {
                            return null;
                        }
                }
            }
            // The demo entry is appended after the parsed ones, so it is last in the array.
            if (addDemoLocation)
            {
                list.Add(new LocationInfo(LocationInfo.tspecial_locations.DEMO));
            }
            return list.ToArray();
        }

        public static LocationInfo loadFromStringSingle(string json)
        {
            LocationInfo[] v = JsonLL.loadFromString(json);
            if (v.Length != 1)
            {
                // A null document, which loads as zero locations, and a document with several
                // locations both end here.
                throw new System.Exception("Incorrect count of JsonLL items");
            }
            return v[0];
        }

        public static string saveToString(params LocationInfo[] list)
        {
            var jlist = new List<object>();
            foreach (var li in list)
            {
                var jitem = new Dictionary<string, object>();
                jitem.Add(JTAG_AREA_NAME, li.AreaName);
                jitem.Add(JTAG_COUNTRY, li.Country);
                jitem.Add(JTAG_REGION, li.Region);
                jitem.Add(JTAG_LATITUDE, li.Latitude);
                jitem.Add(JTAG_LONGITUDE, li.Longitude);
                jitem.Add(JTAG_LOCATION_ID, li.LocationId);
                // Enums go out as integers and IsCurrent as 1 or 0, and the loader reads the enums
                // back with int.Parse.
                jitem.Add(JTAG_PROVIDER_ID, (int)li.ProviderId);
                jitem.Add(JTAG_TIMEZONE, li.UtcOffset);
                jitem.Add(JTAG_CURRENT, (li.IsCurrent ? 1 : 0));
                jitem.Add(JTAG_SPECIAL, (int)li.SpecialLocation);
                jitem.Add(JTAG_ORIGIN, li.OriginProvider);
                jitem.Add(JTAG_FLAGS, li.Flags);
                jlist.Add(jitem);
            }
            var jhash = new Dictionary<string, object>();
            jhash.Add(JTAG_LIST, jlist);
            // The version is written beside the main list so loadFromString can reject other
            // formats.
            jhash.Add(JTAG_VERSION, JSONLL_FORMAT_VERSION);
            var json = Json.Serialize(jhash);
            return json;
        }
    }
}
