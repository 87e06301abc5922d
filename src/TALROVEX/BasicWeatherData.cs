/*
 * Holds one weather snapshot for a location. It keeps the current conditions, the request time in
 * UTC, and per-day forecasts in a dictionary keyed by day id, which are read back through id
 * listing, presence checks and lookups that return null when a day is missing.
 */
using System;
using System.Collections.Generic;
using TALROVEX.Data.Stubs;

namespace TALROVEX
{
    public class BasicWeatherData
    {
        /// <summary>
        /// Day ids are dictionary keys, and day 0 is today; getEmptyStub fills ids 0 to 3.
        /// </summary>
        public const int DAY_ID_TODAY = 0;

        public BasicWeatherData(LocationInfo location, DateTime currentDateTime, IWeatherForSingleDate currentConditions, Dictionary<int, IWeatherForSingleDate> mapDays)
        {
            // The caller's dictionary is stored as is, not copied, so changes the caller makes
            // later show up here.
            this._Map = mapDays;
            this.Location = location;
            // A local or unspecified time is converted to UTC, while a value already in UTC stays
            // the same.
            this.CurrentDateTime = currentDateTime.ToUniversalTime();
            this.CurrentConditions = currentConditions;
        }

        public IWeatherForSingleDate CurrentConditions { get; private set; }

        public LocationInfo Location { get; private set; }
        public DateTime CurrentDateTime { get; private set; }

        public int[] getListDays()
        {
            var result = new int[_Map.Count];
            var i = 0;
            foreach (var d in _Map.Keys)
            {
                result[i++] = d;
            }
            return result;
        }

        public bool isWeatherAvailableForDay(int dayId)
        {
            return _Map.ContainsKey(dayId);
        }

        public IWeatherForSingleDate getWeatherDay(int dayId)
        {
            IWeatherForSingleDate result;
            if (_Map.TryGetValue(dayId, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }


        public static BasicWeatherData getEmptyStub(LocationInfo locationInfo)
        {
            Dictionary<int, IWeatherForSingleDate> map = new Dictionary<int, IWeatherForSingleDate>();
            for (int i = 0; i < 4; i++)
            {
                map.Add(i, new WeatherForSingleDateStub());
            }
            return new BasicWeatherData(locationInfo, DateTime.UtcNow, new WeatherForSingleDateStub(), map);
        }


        private readonly Dictionary<int, IWeatherForSingleDate> _Map;

    }
}
