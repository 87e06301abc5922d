// Stand-in for the app's Java plug-in class com.jalnovex.weather3d.WeatherLoader: asks the weather server stand-in (Servers.WeatherServer) for a place's forecast and answers JSON-RW.
using System;
using System.Collections.Generic;
using MiniJSON;
using Servers;

namespace com.jalnovex.weather3d
{
    public class WeatherLoader : BackgroundLoader
    {
        private const int PROVIDER_WWO_PREMIUM = 2;

        private readonly string _Location;

        public WeatherLoader(object activity, int providerId, string jsonLL)
        {
            _Location = jsonLL;
        }

        /// <summary>
        /// The place comes from the JsonLL given; the current location (current = 1 or id "") is the place
        /// nearest to the phone's position, and fails with ERROR_FIND_CURRENT_COORDINATES without one.
        /// </summary>
        protected override Func<Answer> Start(out Answer failure)
        {
            failure = null;
            List<Dictionary<string, object>> items = JsonLLText.Parse(_Location);
            if (items.Count != 1)
            {
                failure = new Answer(null, ERROR_DATA_NOT_FOUND);
                return null;
            }
            Dictionary<string, object> item = items[0];
            string location = _Location;
            double? latitude;
            double? longitude;
            double? utcOffset;
            if (JsonLLText.IsCurrent(item) || JsonLLText.Text(item, "id") == "")
            {
                Place place = LocationsManager.CurrentPlace();
                if (place == null)
                {
                    failure = new Answer(null, ERROR_FIND_CURRENT_COORDINATES);
                    return null;
                }
                location = JsonLLText.Write(new List<Dictionary<string, object>> { place.ToJsonItem(true) });
                latitude = place.Latitude;
                longitude = place.Longitude;
                utcOffset = place.UtcOffset;
            }
            else
            {
                latitude = JsonLLText.Number(item, "latitude");
                longitude = JsonLLText.Number(item, "longitude");
                utcOffset = JsonLLText.Number(item, "timezone");
            }
            if (latitude == null || longitude == null)
            {
                failure = new Answer(null, ERROR_DATA_NOT_FOUND);
                return null;
            }
            double lat = latitude.Value;
            double lon = longitude.Value;
            double offset = utcOffset ?? Math.Round(lon / 15);
            DateTime now = DateTime.UtcNow;
            return () => new Answer(JsonRW(location, WeatherServer.Forecast(lat, lon, offset, now), now), NO_ERRORS);
        }

        /// <summary>{"version":1,"list":[{"provider_id":2,"location":JsonLL text,"data":WWO text,"date":Java ms}]}</summary>
        private static string JsonRW(string location, string data, DateTime utcNow)
        {
            var item = new Dictionary<string, object>();
            item.Add("provider_id", PROVIDER_WWO_PREMIUM);
            item.Add("location", location);
            item.Add("data", data);
            item.Add("date", (long)(utcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
            var root = new Dictionary<string, object>();
            root.Add("version", 1);
            root.Add("list", new List<object> { item });
            return Json.Serialize(root);
        }
    }
}
