/*
 * Fixed summary of a time window, holding its start and end offsets, optional temperatures and an
 * icon, plus a Weather derived from them for display.
 */
#region

using System;
using TALROVEX.API.WidgetWeather;

#endregion

namespace TALROVEX
{
    [Serializable]
    public class ApproxWeatherForPeriod
    {
        #region Variables

        public readonly TimeSpan TimeFrom;
        public readonly TimeSpan TimeTo;

        public readonly int? temperatureN;
        public readonly int? minTemperatureN;
        public readonly int? maxTemperatureN;
        public WeatherIcons MostExtreamIcon;
        public API.WidgetWeather.Weather Weather;

        #endregion

        #region Methods

        /// <summary>
        /// Leaves both times at zero, all temperatures null and the icon at its default value; only
        /// Weather is set.
        /// </summary>
        public ApproxWeatherForPeriod()
        {
            Weather = new API.WidgetWeather.Weather();
        }

        public ApproxWeatherForPeriod(TimeSpan timeFrom, TimeSpan timeTo, int? t, int? minT, int? maxT, WeatherIcons mostExtreamIcon)
        {
            TimeFrom = timeFrom;
            TimeTo = timeTo;
            temperatureN = t;
            maxTemperatureN = maxT;
            minTemperatureN = minT;
            MostExtreamIcon = mostExtreamIcon;
            // Only the main temperature and the icon reach Weather; the minimum and maximum stay
            // in their fields alone.
            Weather = new API.WidgetWeather.Weather(temperatureN, mostExtreamIcon);
            WeatherUtils.convertToStrings(Weather);
        }

        #endregion
    }
}
