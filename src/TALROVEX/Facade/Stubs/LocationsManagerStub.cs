/*
 * Keeps an in-memory list of locations, seeded from a one-entry JSON string, plus a default
 * position into that list. Additions append to the list, and removals shift the default position.
 * The current location is always the first entry, and the configuration calls store and return
 * nothing.
 */
using System.Collections.Generic;

namespace TALROVEX.Facade.Stubs {
    public class LocationsManagerStub : ILocationsManager {
        /// <summary>
        /// Parsed by Data.JsonLL.loadFromString in the constructor, once per instance, to give the
        /// starting list.
        /// </summary>
        private const string TEST_LIST = "{\"version\":1,\"main\":[{\"current\":0,\"id\":\"Moscow,Russia\",\"provider\":2,\"longitude\":37.616,\"latitude\":55.752,\"country\":\"Russia\",\"area_name\":\"Moscow\"}]}";

        private List<LocationInfo> _List = new List<LocationInfo>();
        /// <summary>
        /// Holds a position in _List, not an id. Removing the entry at or before it moves it back
        /// one, so it follows the entries that shift.
        /// </summary>
        private int _DefaultId = 0;

        public LocationsManagerStub()
        {
            LocationInfo[] starter_list = Data.JsonLL.loadFromString(TEST_LIST);
            foreach (LocationInfo li in starter_list)
            {
                _List.Add(li);
            }
        }

        #region implementation of ILocationsManager

        /// <summary>
        /// Appends each given location in order, duplicates included, and returns the same array it
        /// was given.
        /// </summary>
        public LocationInfo[] addLocations(params LocationInfo[] locations)
        {
            int count = 0;
            foreach (LocationInfo location in locations) {
                _List.Add(location);
                ++count;
            }
            return locations;
        }

        /// <summary>
        /// Removes only the first entry whose LocationId matches and returns true. Returning inside
        /// the loop ends the enumeration before the list changes under it. With no match nothing
        /// changes and the method returns false.
        /// </summary>
        public bool removeLocation(string locationUid) {
            foreach (LocationInfo loc in _List) {
                if (loc.LocationId == locationUid) {
                    if (_List.IndexOf(loc) <= _DefaultId && _DefaultId > 0) _DefaultId--;
                    _List.Remove(loc);
                    return true;
                }
            }
            return false;
        }

        public LocationInfo[] getListLocations() {
            return _List.ToArray();
        }

        /// <summary>
        /// Reads position 0, so it throws once every location has been removed.
        /// </summary>
        public LocationInfo getCurrentLocation() {
            return _List[0];
        }

        public LocationInfo getDefaultLocation()
        {
            return _List[_DefaultId];
        }

        /// <summary>
        /// The first entry with a matching LocationId becomes the default. If none matches, the
        /// default keeps its old position.
        /// </summary>
        public void setDefaultLocation(LocationInfo location)
        {
            for(int i = 0; i < _List.Count; i++)
            {
                if(_List[i].LocationId == location.LocationId)
                {
                    _DefaultId = i;
                    break;
                }
            }
        }

        public LocationConfiguration getLocationConfiguration(LocationInfo location) {
            return null;
        }

        public void setLocationConfiguration(LocationInfo location, LocationConfiguration config) {
        }

        #endregion

    }
}
