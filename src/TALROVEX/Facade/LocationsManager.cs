/*
 * Manages the user's saved locations through a Java-side manager object, passing locations as JSON
 * written and read by JsonLL. The constructor looks up the current Unity activity and creates the
 * Java manager with it; each method then makes one call on that object and converts between
 * LocationInfo and JSON. The Java references are static, so every new LocationsManager replaces
 * them for all existing instances.
 */
using System;
using System.Collections.Generic;
using TALROVEX.Facade;
using TALROVEX.Data;
using Jni = UnityEngine;

namespace TALROVEX.Facade
{
    public class LocationsManager : ILocationsManager
    {
        private static Jni.AndroidJavaClass _CurrentActivityClass;
        private static Jni.AndroidJavaObject _CurrentActivityObject;
        private static Jni.AndroidJavaObject _LocationsManagerObject;

        List<LocationInfo> _ListLocations;

        public LocationsManager()
        {
            Kernel.LogInfo("LocationsManager.1");
            _CurrentActivityClass = new Jni.AndroidJavaClass("com.unity3d.player.UnityPlayer");
            Kernel.LogInfo("LocationsManager.2: _CurrentActivityClass:" + ((_CurrentActivityClass == null) ? "null" : "not null") );
            _CurrentActivityObject = _CurrentActivityClass.GetStatic<Jni.AndroidJavaObject>("currentActivity");
            Kernel.LogInfo("LocationsManager.3:_CurrentActivityObject:" + ((_CurrentActivityObject == null) ? "null" : "not null") );
            // The manager is created with the activity object, so the activity lookup above must
            // succeed first.
            _LocationsManagerObject = new Jni.AndroidJavaObject("com.jalnovex.weather3d.LocationsManager", new object[] { _CurrentActivityObject });
            Kernel.LogInfo("LocationsManager.4:_LocationsManagerObject" + ((_LocationsManagerObject == null) ? "null" : "not null") );
        }

        #region ILocationsManager Members
        public LocationInfo[] addLocations(params LocationInfo[] locations)
        {
            // All given locations go out in one JSON call, and the returned array is parsed from
            // the Java reply rather than copied from the input.
            string response = _LocationsManagerObject.Call<string>("addLocations", new object[] { JsonLL.saveToString(locations) });
            return Data.JsonLL.loadFromString(response);
        }

        public bool removeLocation(String locationUid)
        {
            // The Java method reports success as 0; any other code gives false.
            return 0 == _LocationsManagerObject.Call<int>("removeLocation", new object[] { locationUid });
        }

        public LocationInfo[] getListLocations()
        {
            string listLocation = _LocationsManagerObject.Call<string>("getListLocations");
            Kernel.LogInfo("LocationsManager.getListLocations:" + listLocation);
            // Unlike addLocations, this call passes an extra true flag to loadFromString.
            LocationInfo[] loc = JsonLL.loadFromString(listLocation, true);
            Kernel.LogInfo("LocationsManager.getListLocations.2:" + loc.Length);
            return loc;
        }

        public LocationInfo getCurrentLocation()
        {
            // Returns the first entry of the list, whatever its IsCurrent value, after logging it.
            var ll = getListLocations();
            Kernel.LogInfo("LocationsManager.getCurrentLocation:" + ll.Length);
            foreach (var l in ll)
            {
                Kernel.LogInfo("LocationsManager.Location:" + l.LocationId + " " + l.IsCurrent);
                return l;
            }
            // Мы считаем, что список не пустой (иначе бы его не было смысла отображать)
            // но на всякий случай
            return null;
        }

        public LocationInfo getDefaultLocation()
        {
            string location = _LocationsManagerObject.Call<string>("getSelectedLocation");
            // A null reply means no selected location and gives null without parsing.
            return (location == null) ? null : JsonLL.loadFromStringSingle(location);
        }

        public void setDefaultLocation(LocationInfo location)
        {
            try
            {
                // Clearing the selection sends an empty string instead of null; a location is sent
                // as a one-element JSON list.
                string json = (location == null)  ? String.Empty :  JsonLL.saveToString(new LocationInfo[] { location });
                Kernel.LogInfo("setDefaultLocation 2 json=" + json);
                _LocationsManagerObject.Call("setSelectedLocation", new object[]{ json} );
                Kernel.LogInfo("setDefaultLocation 3");
            }
            catch (System.Exception e)
            {
                Kernel.LogInfo("setDefaultLocation 4");
                Kernel.LogError(e);
                // The error is logged and then rethrown, so callers still see the failure.
                throw;
            }
        }

        public Dictionary<string, ShortWeatherData> getShortWeatherInfoForLocations()
        {
            string swd = _LocationsManagerObject.Call<string>("getKnownShortWeatherData");
            return ShortWeatherData.parseJsonSWD(swd);
        }

        public LocationConfiguration getLocationConfiguration(LocationInfo location)
        {
            // A null or current location is sent as an empty id; a null reply yields a default
            // LocationConfiguration rather than null.
            string json = _LocationsManagerObject.Call<string>("getLocationConfiguration", (location == null || location.IsCurrent) ? String.Empty : location.LocationId );
            return json == null ? new LocationConfiguration(): new LocationConfiguration(json);
        }

        public void setLocationConfiguration(LocationInfo location, LocationConfiguration config)
        {
            // config must not be null, since getJson is called on it before anything reaches Java.
            string json = config.getJson();
            _LocationsManagerObject.Call("setLocationConfiguration", new object[] { (location == null || location.IsCurrent) ? String.Empty : location.LocationId, json });
        }
        #endregion
    }
}
