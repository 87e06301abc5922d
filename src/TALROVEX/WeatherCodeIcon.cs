/*
 * Maps weather codes to icons in two steps, with both tables filled once by the static
 * constructor. WWO numeric codes are first turned into internal codes, often with several WWO
 * codes sharing one internal code. Each internal code then yields a pair of icons, the day icon as
 * Key and the night icon as Value. Callers either take the whole pair, or pass a time of day with
 * sunrise and sunset to get the one icon that fits. Missing codes give unknown values, except in
 * the timed lookup, which returns null.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace TALROVEX
{
    public static class WeatherCodeIcon
    {
        
        /// <summary>
        /// Maps each WWO code to an internal code and is filled only by the first add_code
        /// overload.
        /// </summary>
        private static Dictionary<int, WeatherInternalCodes> _WWOCode2InternalCode;

        /// <summary>
        /// Maps each internal code to its day and night icons. There is no entry for
        /// WeatherInternalCodes.unknown, so lookups of it take the fallback paths.
        /// </summary>
        private static Dictionary<WeatherInternalCodes, KeyValuePair<WeatherIcons, WeatherIcons>> _Map;

        static WeatherCodeIcon()
        {
            _WWOCode2InternalCode = new Dictionary<int, WeatherInternalCodes>();
            _Map = new Dictionary<WeatherInternalCodes, KeyValuePair<WeatherIcons, WeatherIcons>>();

            // Each WWO code appears once, because Dictionary.Add would throw on a repeat and fail
            // the static constructor, and every later use of this class would then throw.
            add_code(395, WeatherInternalCodes.hi_snow);
            add_code(392, WeatherInternalCodes.low_snow);
            add_code(389, WeatherInternalCodes.med_storm);
            add_code(386, WeatherInternalCodes.low_rain);
            add_code(377, WeatherInternalCodes.hi_hail);
            add_code(374, WeatherInternalCodes.med_hail);
            add_code(371, WeatherInternalCodes.hi_snow);
            add_code(368, WeatherInternalCodes.med_snow);
            add_code(365, WeatherInternalCodes.hi_sleet);
            add_code(362, WeatherInternalCodes.med_sleet);
            add_code(359, WeatherInternalCodes.hi_rain);
            add_code(356, WeatherInternalCodes.med_rain);
            add_code(353, WeatherInternalCodes.low_rain);
            add_code(350, WeatherInternalCodes.med_hail);
            add_code(338, WeatherInternalCodes.hi_snow);
            add_code(335, WeatherInternalCodes.med_snow);
            add_code(332, WeatherInternalCodes.med_snow);
            add_code(329, WeatherInternalCodes.med_snow);
            add_code(326, WeatherInternalCodes.low_snow);
            add_code(323, WeatherInternalCodes.low_snow);
            add_code(320, WeatherInternalCodes.hi_sleet);
            add_code(317, WeatherInternalCodes.med_sleet);
            add_code(314, WeatherInternalCodes.hi_hail);
            add_code(311, WeatherInternalCodes.med_hail);
            add_code(308, WeatherInternalCodes.hi_rain);
            add_code(305, WeatherInternalCodes.hi_rain);
            add_code(302, WeatherInternalCodes.med_rain);
            add_code(299, WeatherInternalCodes.med_rain);
            add_code(296, WeatherInternalCodes.low_rain);
            add_code(293, WeatherInternalCodes.low_rain);
            add_code(284, WeatherInternalCodes.hi_hail);
            add_code(281, WeatherInternalCodes.med_hail);
            add_code(266, WeatherInternalCodes.low_sleet);
            add_code(263, WeatherInternalCodes.low_sleet);
            add_code(260, WeatherInternalCodes.fog);
            add_code(248, WeatherInternalCodes.fog);
            add_code(230, WeatherInternalCodes.hi_snow);
            add_code(227, WeatherInternalCodes.hi_snow);
            add_code(200, WeatherInternalCodes.med_storm);
            add_code(185, WeatherInternalCodes.med_hail);
            add_code(182, WeatherInternalCodes.med_sleet);
            add_code(179, WeatherInternalCodes.med_snow);
            add_code(176, WeatherInternalCodes.med_rain);
            add_code(143, WeatherInternalCodes.fog);
            add_code(122, WeatherInternalCodes.hi);
            add_code(119, WeatherInternalCodes.med);
            add_code(116, WeatherInternalCodes.low);
            add_code(113, WeatherInternalCodes.clear);

            // Every internal code used above has a pair here, otherwise it would give unknown or
            // null. The hi_ codes and hi use the same icon by day and by night.
            add_code(WeatherInternalCodes.hi_snow, WeatherIcons.hi_snow, WeatherIcons.hi_snow);
            add_code(WeatherInternalCodes.med_snow, WeatherIcons.med_snow, WeatherIcons.med_snow_n);
            add_code(WeatherInternalCodes.low_snow, WeatherIcons.low_snow, WeatherIcons.low_snow_n);
            add_code(WeatherInternalCodes.med_storm, WeatherIcons.med_storm, WeatherIcons.med_storm_n);
            add_code(WeatherInternalCodes.hi_rain, WeatherIcons.hi_rain, WeatherIcons.hi_rain);
            add_code(WeatherInternalCodes.med_rain, WeatherIcons.med_rain, WeatherIcons.med_rain_n);
            add_code(WeatherInternalCodes.low_rain, WeatherIcons.low_rain, WeatherIcons.low_rain_n);
            add_code(WeatherInternalCodes.hi_hail, WeatherIcons.hi_hail, WeatherIcons.hi_hail);
            add_code(WeatherInternalCodes.med_hail, WeatherIcons.med_hail, WeatherIcons.med_hail_n);
            add_code(WeatherInternalCodes.hi_sleet, WeatherIcons.hi_sleet, WeatherIcons.hi_sleet);
            add_code(WeatherInternalCodes.med_sleet, WeatherIcons.med_sleet, WeatherIcons.med_sleet_n);
            add_code(WeatherInternalCodes.low_sleet, WeatherIcons.low_sleet, WeatherIcons.low_sleet_n);
            add_code(WeatherInternalCodes.fog, WeatherIcons.fog, WeatherIcons.fog_n);
            add_code(WeatherInternalCodes.hi, WeatherIcons.hi, WeatherIcons.hi);
            add_code(WeatherInternalCodes.med, WeatherIcons.med, WeatherIcons.med_n);
            add_code(WeatherInternalCodes.low, WeatherIcons.low, WeatherIcons.low_n);
            add_code(WeatherInternalCodes.clear, WeatherIcons.clear, WeatherIcons.clear_n);
        }

        private static void add_code(int wwoWeatherCode, WeatherInternalCodes internalCode)
        {
            _WWOCode2InternalCode.Add(wwoWeatherCode, internalCode);
        }

        private static void add_code(WeatherInternalCodes internalCode, WeatherIcons dayIcon, WeatherIcons nightIcon)
        {
            _Map.Add(internalCode, new KeyValuePair<WeatherIcons, WeatherIcons>(dayIcon, nightIcon));
        }


        /// <summary>
        /// Returns null when the internal code has no pair, otherwise the night icon (Value) or the
        /// day icon (Key), depending on the time.
        /// </summary>
        public static WeatherIcons? getDayAndNightIconsByWeatherCode(WeatherInternalCodes internalCode, TimeSpan time, TimeSpan sunSet, TimeSpan sunRise)
        {
            KeyValuePair<WeatherIcons, WeatherIcons> pair;
            if (_Map.TryGetValue(internalCode, out pair))
            {
                // Seconds and any whole days in time are dropped, so 12:00:45 compares as 12:00.
                var now = new TimeSpan(time.Hours, time.Minutes, 0);
                // Both bounds count as night: with sunrise at 06:00 and sunset at 20:00, a time of
                // 21:30 or 06:00 gives the night icon, while 12:00 gives the day icon.
                if (now >= sunSet || now <= sunRise)
                {
                    return pair.Value;
                }
                else
                {
                    return pair.Key;
                }
            }
            else
            {
                return null;
            }
        }

        public static KeyValuePair<WeatherIcons, WeatherIcons> getDayAndNightIconsByWeatherCode(WeatherInternalCodes internalCode)
        {
            KeyValuePair<WeatherIcons, WeatherIcons> result;
            if (_Map.TryGetValue(internalCode, out result))
            {
                return result;
            }
            else
            {
                // An unmapped internal code gives unknown for both day and night instead of
                // failing.
                return new KeyValuePair<WeatherIcons, WeatherIcons>(WeatherIcons.unknown, WeatherIcons.unknown);
            }
        }

        /// <summary>
        /// For example, 113 gives clear, while 114, which is not listed, gives unknown.
        /// </summary>
        public static WeatherInternalCodes getInterlalCode(int wwoWeatherCode)
        {

            WeatherInternalCodes result;
            if (_WWOCode2InternalCode.TryGetValue(wwoWeatherCode, out result))
            {
                return result;
            }
            else
            {
                return WeatherInternalCodes.unknown;
            }
        }

        public static bool isMoreExtream(TALROVEX.WeatherInternalCodes code1, TALROVEX.WeatherInternalCodes code2)
        {
            // Compares the underlying integer values of WeatherInternalCodes, so the result is
            // true only when code1's value is strictly greater; equal codes give false.
            return ((int)code1 > (int)code2);
        }
    }
}
