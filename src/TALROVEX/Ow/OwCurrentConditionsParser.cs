/*
 * Describes where the current-conditions fields sit in a parsed JSON dictionary and hands the path
 * lists to JsonDate, which reads the values. The INT_, DBL_ and STR_ constants are indexes into
 * IntNames, DoubleNames and StrNames, so each must match its array position; for example,
 * DBL_WindSpeedMPS = 4 selects "wind/speed".
 */
using System.Collections.Generic;

namespace TALROVEX.Ow
{
    public class OwCurrentConditionsParser : WWO.JsonDate
    {
        public const int INT_Humidity = 0;
        public const int INT_Clouds = 1;
        //
        public const int DBL_Pressure = 0;
        public const int DBL_TempC = 1;
        public const int DBL_TempMin = 2;                    
        public const int DBL_TempMax = 3;
        public const int DBL_WindSpeedMPS = 4;
        public const int DBL_WindDirDegree = 5;
        public const int DBL_Rain = 6;
        public const int DBL_Snow = 7;
        //
        public const int STR_ObservationTime = 0;
        public const int STR_WeatherDesc = 1;
        public const int STR_SunRize = 2;
        public const int STR_SunSet = 3;
        public const int STR_WeatherCodes = 4;

        private static readonly string[] IntNames = new[]{
            "main/humidity",
            "clouds/all"
        };

        private static readonly string[] DoubleNames = new[] {
            "main/pressure",
            "main/temp",
            "main/temp_min",
            "main/temp_max",
            "wind/speed",
            "wind/deg",
            "rain/*",
            "snow/*"
        };

        private static readonly string[] StrNames = new[]{
            "dt",
            "weather:description",
            "sys/sunrise",
            "sys/sunset",
            "weather:id+"
        };
        
        /// <summary>
        /// The base constructor takes the string paths before the double paths, unlike their
        /// declaration order here.
        /// </summary>
        public OwCurrentConditionsParser(Dictionary<string, object> j): base(j, IntNames, StrNames, DoubleNames)
        {
        }

    }
}
