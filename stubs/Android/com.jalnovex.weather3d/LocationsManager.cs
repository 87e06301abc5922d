// Stand-in for the app's Java plug-in class com.jalnovex.weather3d.LocationsManager (saved places, selected place, place configurations, current location from the phone's position).
using System;
using System.Collections.Generic;
using System.Globalization;
using Servers;

namespace com.jalnovex.weather3d
{
    public class LocationsManager
    {
        private static readonly object _Lock = new object();
        private static readonly List<Dictionary<string, object>> _Saved = new List<Dictionary<string, object>>();
        private static readonly Dictionary<string, string> _Configurations = new Dictionary<string, string>();
        private static string _Selected;

        public LocationsManager(object activity)
        {
        }

        internal static void ResetState()
        {
            lock (_Lock)
            {
                _Saved.Clear();
                _Configurations.Clear();
                _Selected = null;
            }
        }

        /// <summary>
        /// The place of the table nearest to the phone's position (setting PluginFacade.DEVICE_GPS, "lat,lon");
        /// null while the phone has no position.
        /// </summary>
        public static Place CurrentPlace()
        {
            string gps = PluginFacade.GetSetting(PluginFacade.DEVICE_GPS);
            if (string.IsNullOrEmpty(gps))
            {
                return null;
            }
            string[] parts = gps.Split(',');
            double latitude;
            double longitude;
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                return null;
            }
            return Places.Nearest(latitude, longitude);
        }

        /// <summary>The current location as a JsonLL item: the nearest place, or the unknown place (id "").</summary>
        private static Dictionary<string, object> CurrentItem()
        {
            Place place = CurrentPlace();
            if (place != null)
            {
                return place.ToJsonItem(true);
            }
            var item = new Dictionary<string, object>();
            item.Add("area_name", null);
            item.Add("country", null);
            item.Add("region", null);
            item.Add("latitude", null);
            item.Add("longitude", null);
            item.Add("id", "");
            item.Add("provider_id", 2);
            item.Add("timezone", null);
            item.Add("current", 1);
            item.Add("special", 2);
            item.Add("flags", 0);
            return item;
        }

        /// <summary>Saves the places (a place already saved is kept once) and answers them as saved.</summary>
        public string addLocations(string jsonLL)
        {
            var added = new List<Dictionary<string, object>>();
            lock (_Lock)
            {
                foreach (Dictionary<string, object> item in JsonLLText.Parse(jsonLL))
                {
                    string id = JsonLLText.Text(item, "id");
                    if (string.IsNullOrEmpty(id))
                    {
                        id = JsonLLText.Text(item, "area_name") + "," + JsonLLText.Text(item, "country");
                    }
                    Dictionary<string, object> saved = FindSaved(id);
                    if (saved == null)
                    {
                        saved = new Dictionary<string, object>(item);
                        saved["id"] = id;
                        saved["current"] = 0;
                        _Saved.Add(saved);
                    }
                    added.Add(saved);
                }
            }
            return JsonLLText.Write(added);
        }

        /// <summary>0 when the saved place was removed, 1 when no saved place has that id.</summary>
        public int removeLocation(string locationUid)
        {
            lock (_Lock)
            {
                Dictionary<string, object> saved = FindSaved(locationUid);
                if (saved == null)
                {
                    return 1;
                }
                _Saved.Remove(saved);
                _Configurations.Remove(locationUid);
                List<Dictionary<string, object>> selected = JsonLLText.Parse(_Selected);
                if (selected.Count == 1 && !JsonLLText.IsCurrent(selected[0]) && JsonLLText.Text(selected[0], "id") == locationUid)
                {
                    _Selected = null;
                }
                return 0;
            }
        }

        /// <summary>The current location first, then the saved places.</summary>
        public string getListLocations()
        {
            var list = new List<Dictionary<string, object>>();
            list.Add(CurrentItem());
            lock (_Lock)
            {
                list.AddRange(_Saved);
            }
            return JsonLLText.Write(list);
        }

        /// <summary>The selected place as a one-item JsonLL, null when none; a selected current location is the current one now.</summary>
        public string getSelectedLocation()
        {
            string selected;
            lock (_Lock)
            {
                selected = _Selected;
            }
            List<Dictionary<string, object>> items = JsonLLText.Parse(selected);
            if (items.Count != 1)
            {
                return null;
            }
            if (JsonLLText.IsCurrent(items[0]))
            {
                return JsonLLText.Write(new List<Dictionary<string, object>> { CurrentItem() });
            }
            return selected;
        }

        /// <summary>An empty text clears the selection.</summary>
        public void setSelectedLocation(string jsonLL)
        {
            lock (_Lock)
            {
                _Selected = string.IsNullOrEmpty(jsonLL) ? null : jsonLL;
            }
        }

        /// <summary>No short weather summaries are kept by this stand-in.</summary>
        public string getKnownShortWeatherData()
        {
            return null;
        }

        /// <summary>The place's configuration JSON (id "" = the current location); null when never set.</summary>
        public string getLocationConfiguration(string locationUid)
        {
            lock (_Lock)
            {
                string json;
                return _Configurations.TryGetValue(locationUid ?? "", out json) ? json : null;
            }
        }

        public void setLocationConfiguration(string locationUid, string json)
        {
            lock (_Lock)
            {
                _Configurations[locationUid ?? ""] = json;
            }
        }

        private static Dictionary<string, object> FindSaved(string id)
        {
            foreach (Dictionary<string, object> item in _Saved)
            {
                if (JsonLLText.Text(item, "id") == id)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
