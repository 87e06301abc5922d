// Stand-in for the app's Java plug-in class com.jalnovex.weather3d.LocationsLoader: asks the geocoding server stand-in (Servers.Places) for places named like the query.
using System;
using System.Collections.Generic;
using Servers;

namespace com.jalnovex.weather3d
{
    public class LocationsLoader : BackgroundLoader
    {
        private readonly string _Query;

        public LocationsLoader(object activity, int providerId, string jsonLL, int flags)
        {
            _Query = jsonLL;
        }

        /// <summary>Case-insensitive prefix search of the place table by the query's area_name, answered as JsonLL.</summary>
        protected override Func<Answer> Start(out Answer failure)
        {
            failure = null;
            List<Dictionary<string, object>> items = JsonLLText.Parse(_Query);
            string name = items.Count == 1 ? JsonLLText.Text(items[0], "area_name") : null;
            return () =>
            {
                var found = new List<Dictionary<string, object>>();
                foreach (Place p in Places.Search(name))
                {
                    found.Add(p.ToJsonItem(false));
                }
                return found.Count == 0 ? new Answer(null, ERROR_DATA_NOT_FOUND) : new Answer(JsonLLText.Write(found), NO_ERRORS);
            };
        }
    }
}
