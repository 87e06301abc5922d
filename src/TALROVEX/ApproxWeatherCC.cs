/*
 * Holds one cached current-conditions Weather, built on demand from the latest BasicWeatherData.
 * setData stores new input and drops the cache, next() drops it once more than five minutes have
 * passed since the last reset, and getCurrentConditions rebuilds it on the following call. clear
 * empties everything and backdates the timer.
 */
#region

using System;
using TALROVEX.API.WidgetWeather;

#endregion

namespace TALROVEX
{
    public class ApproxWeatherCC
    {
        #region Constants

        /// <summary>
        /// Minutes; the check in next() is strict, so exactly five minutes does not yet expire the
        /// cache.
        /// </summary>
        private const long APPROX_COUNTER_MAX_MINS = 5;

        #endregion

        #region Variables

        private BasicWeatherData _BasicData;

        private API.WidgetWeather.Weather _ActualCurrentConditions;

        private DateTime _LastApprox;

        #endregion

        #region Kernel

        public ApproxWeatherCC()
        {
        }

        public void clear()
        {
            Kernel.LogInfo("ApproxWeatherCC.clear");
            _BasicData = null;
            _ActualCurrentConditions = null;
            // Backdating by 100 days makes the very next call to next() exceed the limit at once
            // and restart the timer.
            _LastApprox = DateTime.Now.AddDays(-100);
        }


        public void next()
        {
            // Example: last reset at 10:00, next() at 10:06 gives 6 > 5, so the cache is dropped
            // and the timer restarts at 10:06.
            if ((DateTime.Now - _LastApprox).TotalMinutes > APPROX_COUNTER_MAX_MINS)
            {
                Kernel.LogInfo("ApproxWeatherCC.max reached");
                _LastApprox = DateTime.Now;
                _ActualCurrentConditions = null;
            }
        }


        public API.WidgetWeather.Weather getCurrentConditions()
        {
            if (_ActualCurrentConditions == null)
            {
                Kernel.LogInfo("getCurrentConditions.null:" + (_BasicData == null ? " null " : " basicdata"));
                // An empty Weather is cached as well, so it stays until next(), setData or clear
                // drops it.
                _ActualCurrentConditions = _BasicData == null ? new API.WidgetWeather.Weather() : get_approx_data(_BasicData);
            }
            return _ActualCurrentConditions;
        }

        public void setData(BasicWeatherData bwd)
        {
            Kernel.LogInfo("ApproxWeatherCC.setData");
            _BasicData = bwd;
            _LastApprox = DateTime.Now;
            _ActualCurrentConditions = null;
        }

        #endregion

        #region Helper methods

        private API.WidgetWeather.Weather get_approx_data(BasicWeatherData bwd)
        {
            Kernel.LogInfo("ApproxWeatherCC.get_approx_data");
            // The new Weather is stamped with the current time in UTC, not local time.
            return new API.WidgetWeather.Weather(DateTime.Now.ToUniversalTime(), bwd);
        }

        #endregion
    }
}
