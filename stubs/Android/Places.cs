// Stand-in for the geocoding server's place data: a small table of cities, answered as JsonLL by the plug-in stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

namespace Servers
{
    public class Place
    {
        public readonly string Name;
        public readonly string Region;
        public readonly string Country;
        public readonly double Latitude;
        public readonly double Longitude;
        public readonly double UtcOffset;

        public Place(string name, string region, string country, double latitude, double longitude, double utcOffset)
        {
            Name = name;
            Region = region;
            Country = country;
            Latitude = latitude;
            Longitude = longitude;
            UtcOffset = utcOffset;
        }

        /// <summary>Location id as the search answers give it: "Name,Country".</summary>
        public string Id
        {
            get { return Name + "," + Country; }
        }

        /// <summary>One JsonLL item (the shape TALROVEX.Data.JsonLL reads).</summary>
        public Dictionary<string, object> ToJsonItem(bool current)
        {
            var item = new Dictionary<string, object>();
            item.Add("area_name", Name);
            item.Add("country", Country);
            item.Add("region", Region);
            item.Add("latitude", Latitude.ToString(CultureInfo.InvariantCulture));
            item.Add("longitude", Longitude.ToString(CultureInfo.InvariantCulture));
            item.Add("id", Id);
            item.Add("provider_id", 2);
            item.Add("timezone", UtcOffset);
            item.Add("current", current ? 1 : 0);
            item.Add("special", 0);
            item.Add("flags", 0);
            return item;
        }
    }

    public static class Places
    {
        /// <summary>Name, region (null where the geocoder gives none), country (as CountryCodesIso3166_1 knows them, but Kosovo, which has no ISO 3166-1 code), latitude, longitude, standard UTC offset in hours.</summary>
        public static readonly Place[] All = new Place[]
        {
            new Place("Moscow", "Moscow", "Russia", 55.7558, 37.6173, 3),
            new Place("Saint Petersburg", "Saint Petersburg", "Russia", 59.9343, 30.3351, 3),
            new Place("Novosibirsk", "Novosibirsk Oblast", "Russia", 55.0084, 82.9357, 7),
            new Place("Vladivostok", "Primorsky Krai", "Russia", 43.1155, 131.8855, 10),
            new Place("London", "England", "United Kingdom", 51.5074, -0.1278, 0),
            new Place("London", "Ontario", "Canada", 42.9849, -81.2453, -5),
            new Place("Paris", "Ile-de-France", "France", 48.8566, 2.3522, 1),
            new Place("Paris", "Texas", "United States", 33.6609, -95.5555, -6),
            new Place("Berlin", "Berlin", "Germany", 52.5200, 13.4050, 1),
            new Place("Madrid", "Madrid", "Spain", 40.4168, -3.7038, 1),
            new Place("Rome", "Lazio", "Italy", 41.9028, 12.4964, 1),
            new Place("Monaco", null, "Monaco", 43.7384, 7.4246, 1),
            new Place("Pristina", "Pristina", "Kosovo", 42.6629, 21.1655, 1),
            new Place("Oslo", "Oslo", "Norway", 59.9139, 10.7522, 1),
            new Place("Reykjavik", "Capital Region", "Iceland", 64.1466, -21.9426, 0),
            new Place("Istanbul", "Istanbul", "Turkey", 41.0082, 28.9784, 3),
            new Place("Cairo", "Cairo", "Egypt", 30.0444, 31.2357, 2),
            new Place("Nairobi", "Nairobi", "Kenya", -1.2921, 36.8219, 3),
            new Place("Cape Town", "Western Cape", "South Africa", -33.9249, 18.4241, 2),
            new Place("Dubai", "Dubai", "United Arab Emirates", 25.2048, 55.2708, 4),
            new Place("Tehran", "Tehran", "Iran", 35.6892, 51.3890, 3.5),
            new Place("Mumbai", "Maharashtra", "India", 19.0760, 72.8777, 5.5),
            new Place("Kathmandu", "Bagmati", "Nepal", 27.7172, 85.3240, 5.75),
            new Place("Bangkok", "Bangkok", "Thailand", 13.7563, 100.5018, 7),
            new Place("Singapore", "Singapore", "Singapore", 1.3521, 103.8198, 8),
            new Place("Beijing", "Beijing", "China", 39.9042, 116.4074, 8),
            new Place("Tokyo", "Tokyo", "Japan", 35.6762, 139.6503, 9),
            new Place("Sydney", "New South Wales", "Australia", -33.8688, 151.2093, 10),
            new Place("Auckland", "Auckland", "New Zealand", -36.8485, 174.7633, 12),
            new Place("Honolulu", "Hawaii", "United States", 21.3069, -157.8583, -10),
            new Place("Anchorage", "Alaska", "United States", 61.2181, -149.9003, -9),
            new Place("San Francisco", "California", "United States", 37.7749, -122.4194, -8),
            new Place("San Diego", "California", "United States", 32.7157, -117.1611, -8),
            new Place("Santiago", "Santiago Metropolitan", "Chile", -33.4489, -70.6693, -4),
            new Place("New York", "New York", "United States", 40.7128, -74.0060, -5),
            new Place("Toronto", "Ontario", "Canada", 43.6532, -79.3832, -5),
            new Place("Mexico City", "Mexico City", "Mexico", 19.4326, -99.1332, -6),
            new Place("Lima", "Lima", "Peru", -12.0464, -77.0428, -5),
            new Place("Buenos Aires", "Buenos Aires", "Argentina", -34.6037, -58.3816, -3),
            new Place("Rio de Janeiro", "Rio de Janeiro", "Brazil", -22.9068, -43.1729, -3),
        };

        /// <summary>Places whose name starts with the text, ignoring case, in table order.</summary>
        public static List<Place> Search(string text)
        {
            var found = new List<Place>();
            string prefix = text == null ? "" : text.Trim();
            if (prefix.Length == 0)
            {
                return found;
            }
            foreach (Place p in All)
            {
                if (p.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(p);
                }
            }
            return found;
        }

        /// <summary>The place nearest to the position (great-circle distance).</summary>
        public static Place Nearest(double latitude, double longitude)
        {
            Place best = null;
            double bestDistance = double.MaxValue;
            foreach (Place p in All)
            {
                double d = Distance(latitude, longitude, p.Latitude, p.Longitude);
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = p;
                }
            }
            return best;
        }

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double dLat = (lat2 - lat1) * r;
            double dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    /// <summary>The JsonLL text the plug-in exchanges with TALROVEX.Data.JsonLL: {"version":1,"main":[items]}.</summary>
    public static class JsonLLText
    {
        /// <summary>The items of a JsonLL text; empty for null, empty or unreadable text.</summary>
        public static List<Dictionary<string, object>> Parse(string json)
        {
            var items = new List<Dictionary<string, object>>();
            var root = string.IsNullOrEmpty(json) ? null : Json.Deserialize(json) as Dictionary<string, object>;
            object list;
            if (root != null && root.TryGetValue("main", out list) && list is List<object>)
            {
                foreach (object o in (List<object>)list)
                {
                    var item = o as Dictionary<string, object>;
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        public static string Write(List<Dictionary<string, object>> items)
        {
            var root = new Dictionary<string, object>();
            root.Add("main", new List<object>(items));
            root.Add("version", 1);
            return Json.Serialize(root);
        }

        public static string Text(Dictionary<string, object> item, string key)
        {
            object v;
            return item.TryGetValue(key, out v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        }

        public static bool IsCurrent(Dictionary<string, object> item)
        {
            string v = Text(item, "current");
            return v != null && v != "0" && v != "false" && v != "False";
        }

        public static double? Number(Dictionary<string, object> item, string key)
        {
            string v = Text(item, key);
            double d;
            if (v != null && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            if (v != null && double.TryParse(v, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
            {
                return d;
            }
            return null;
        }
    }
}
