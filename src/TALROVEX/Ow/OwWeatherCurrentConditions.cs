namespace TALROVEX.Ow
{
    using System;
    using TALROVEX.Utils;

    public class OwWeatherCurrentConditions : IWeatherForSingleDate
    {
        /// <summary>
        /// The number of forecast readings, counted across day boundaries, that widen the current
        /// minimum and maximum temperature.
        /// </summary>
        private const int COUNT_FIRST_RECORDS = 8;

        private readonly OwForecastData _Data;
        private readonly OwWeatherCodes.ow_weather_codes[] _WeatherCodes;
        private readonly int _MinTemp;
        private readonly int _MaxTemp;
        private readonly double _UtcOffset;

        public OwWeatherCurrentConditions(OwForecastData fd, double utcOffset)
        {
            _Data = fd;
            _UtcOffset = utcOffset;
            // The weather codes field of the current conditions holds the semicolon-separated
            // condition codes.
            _WeatherCodes = OwWeatherCodes.parseCodes(_Data.Current.getString(OwCurrentConditionsParser.STR_WeatherCodes));

            double tmax =  _Data.Current.getDouble(OwCurrentConditionsParser.DBL_TempMax);
            double tmin =  _Data.Current.getDouble(OwCurrentConditionsParser.DBL_TempMin);

            // The count runs on across days. For example, if day 0 has 3 readings and day 1 has 8,
            // all 3 from day 0 and the first 5 from day 1 are used. With fewer than eight readings
            // in total, all of them are used. The range starts from the current conditions' own
            // min and max.
            int startCounter = 0;
            if (_Data.getCountDays() > 0)
            {
                for (int i = 0; i < _Data.getCountDays(); i++)
                {
                    for (int j = 0; j < _Data.Days[i].HourIds.Length; j++)
                    {
                        double tmp_max = _Data.Days[i].getDouble(j, OwWeatherForDayParser.DBL_TempMax);
                        double tmp_min = _Data.Days[i].getDouble(j, OwWeatherForDayParser.DBL_TempMin);

                        if (tmp_max > tmax) tmax = tmp_max;
                        if (tmp_min < tmin) tmin = tmp_min;
                        startCounter++;
                        if (startCounter == COUNT_FIRST_RECORDS)
                            break;
                    }
                    if (startCounter == COUNT_FIRST_RECORDS)
                        break;
                }
            }

            // The cast truncates toward zero, so 21.7 becomes 21 and -3.6 becomes -3.
            _MaxTemp = (int)tmax;
            _MinTemp = (int)tmin;
        }

        public DateTime? ObservationDateTime
        {
            get
            {
                // The observation time is text holding Unix seconds; Int64.Parse throws if it is
                // not numeric.
                var obtime = getStr(tstr_param.observation_time);
                if (obtime != null)
                {
                    var dt = DateTimeUtils.getDateTimeFromUnixTimestamp(Int64.Parse(obtime));
                    return DateTimeUtils.addUtcOffset(_UtcOffset,dt);
                }
                return null;
            }
        }

        public override int? getInt(tint_param paramId)
        {
            switch (paramId)
            {
                case tint_param.temperature:
                    return (int?)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_TempC));

                case tint_param.max_temperature:
                    return _MaxTemp;
                case tint_param.min_temperature:
                    return _MinTemp;
                case tint_param.windDirection:
                    return (int?)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_WindDirDegree));
                
                case tint_param.pressure:
                    // Turns hectopascals into pascals, then divides by 133.3 to get millimetres of
                    // mercury, e.g. 1013 gives 759.
                    return (int?)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_Pressure)*100/133.3);
                case tint_param.cloudcover:
                    // This percentage also feeds getInternalWeatherCode when the codes contain no
                    // cloud code.
                    return (_Data.Current.getInt(OwCurrentConditionsParser.INT_Clouds));
                case tint_param.humidity:
                    return (_Data.Current.getInt(OwCurrentConditionsParser.INT_Humidity));

                // The condition-based entries return a tprecipitation_level as an int, while snow
                // and rain below return truncated amounts from the current data, so 0.8 becomes 0.
                case tint_param.thunder:
                   return (int?)OwWeatherCodes.getThunderLevel(_WeatherCodes);
                case tint_param.fog:
                    return (int?)OwWeatherCodes.getFogLevel(_WeatherCodes);
                case tint_param.snow:
                    return (int?)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_Snow));
                case tint_param.rain:
                    return (int?)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_Rain));
                case tint_param.sleet:
                    return (int?)OwWeatherCodes.getSleetLevel(_WeatherCodes);
                case tint_param.ice_pellets:
                    return (int?)OwWeatherCodes.getIcePelletsLevel(_WeatherCodes);
                case tint_param.drizzle:
                    return (int?)OwWeatherCodes.getDrizzleLevel(_WeatherCodes);
                case tint_param.blizzard:
                    return (int?)OwWeatherCodes.getBlizzardLevel(_WeatherCodes);
            }
            return null;
        }

        public override string getStr(tstr_param paramId)
        {
            switch (paramId)
            {
                case tstr_param.description:
                    return _Data.Current.getString(OwCurrentConditionsParser.STR_WeatherDesc);
                case tstr_param.observation_time:
                    return _Data.Current.getString(OwCurrentConditionsParser.STR_ObservationTime);
                case tstr_param.time_sunrise:
                    return _Data.Current.getString(OwCurrentConditionsParser.STR_SunRize);
                case tstr_param.time_sunset:
                    return _Data.Current.getString(OwCurrentConditionsParser.STR_SunSet);
                case tstr_param.open_weather_weather_codes:
                    return _Data.Current.getString(OwCurrentConditionsParser.STR_WeatherCodes);
            }
            return null;
        }

      public override float? getFloat(tfloat_param paramId)
        {
            switch (paramId)
            {
                case tfloat_param.wind:
                    return (float)(_Data.Current.getDouble(OwCurrentConditionsParser.DBL_WindSpeedMPS));
            }
            return null;
        }

        /// <summary>
        /// A single observation has no hourly breakdown, so both hourly queries return null.
        /// </summary>
        public override TimeSpan[] getListAvailableHours()
        {
            return null;
        }

        public override IWeatherForSingleDate getWeatherForHourIndex(int hourIndex)
        {
            return null;
        }

        /// <summary>
        /// Only the time of day of the Unix timestamp is kept before the location's offset is
        /// added. Non-numeric text makes Int64.Parse throw.
        /// </summary>
        public override TimeSpan? getStrAsTime(tstr_param paramId)
        {
            var stime = getStr(paramId);
            if (stime != null)
            {
                var dtm = DateTimeUtils.getDateTimeFromUnixTimestamp(Int64.Parse(stime)).TimeOfDay;
                return DateTimeUtils.addUtcOffset(_UtcOffset, dtm);
            }
            return null;
        }

        public override WeatherInternalCodes getInternalWeatherCode()
        {
            // The codes are passed together with the cloud percentage; the percentage matters only
            // when the codes hold no value from 800 to 804.
            return OwWeatherCodes.getInternalWeatherCode(_WeatherCodes, getInt(tint_param.cloudcover));
        }
    }
}
