/*
 * Implements IWeatherForSingleDate with no data. Every parameter lookup, time conversion and hour
 * lookup returns null, and the weather code is unknown, whatever the input.
 */
using TALROVEX;
using System;
using TALROVEX.Data;

namespace TALROVEX.Data.Stubs {
    public class WeatherForSingleDateStub : IWeatherForSingleDate {
        #region implementation of IWeatherForSingleDate

        public override Nullable<int> getInt(tint_param paramId)
        {
            return null;
        }

        public override string getStr(tstr_param paramId)
        {
            return null;
        }

        public override Nullable<float> getFloat(tfloat_param paramId)
        {
            return null;
        }

        /// <summary>
        /// Returns an empty array rather than null, so callers can loop over the hours without a
        /// null check.
        /// </summary>
        public override TimeSpan[] getListAvailableHours()
        {
            return new TimeSpan[0];
        }

        public override IWeatherForSingleDate getWeatherForHourIndex(int hourIndex)
        {
            return null;
        }

        public override Nullable<TimeSpan> getStrAsTime(tstr_param paramId) {
            return null;
        }

        public override WeatherInternalCodes getInternalWeatherCode() {
            return WeatherInternalCodes.unknown;
        }

        #endregion

    }
}
