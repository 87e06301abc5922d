/*
 * Maps lists of OpenWeather condition codes to precipitation levels and to the program's internal
 * weather code. Each get*Level method scans the codes in array order and returns the level of the
 * first code its switch knows, so with mixed codes the earlier code decides; if nothing matches,
 * the result is "no". getInternalWeatherCode combines two inputs in a fixed table: a precipitation
 * type, picked by a priority order over those level methods, and a cloud level, taken from cloud
 * codes or else from a cloud percentage. parseCodes turns semicolon-separated text into the code
 * array that every other method takes.
 */
namespace TALROVEX.Ow
{
    using System;
    using System.Collections.Generic;

    public static class OwWeatherCodes
    {
        /// <summary>
        /// The precipitation kinds that select a branch of the internal code table; only
        /// get_precipitation_type produces them.
        /// </summary>
        private enum precipitation_type
        {
            no = 0,
            storm = 1,
            sleet = 2,
            snow = 3,
            rain = 4,
            hail = 5,
        }

        /// <summary>
        /// Cloud buckets that select the outer branch of the internal code table; only
        /// get_cloudness_level produces them.
        /// </summary>
        private enum cloudness_level
        {
            no = 0,
            low = 1,
            medium = 2,
            high = 3
        }

        /// <summary>
        /// The numeric values are the service's condition ids, so parseCodes can cast parsed
        /// integers straight to this enum. An id with no named member still casts and simply
        /// matches no case below.
        /// </summary>
        public enum ow_weather_codes
        {
            thunderstorm_with_light_rain = 200,
            thunderstorm_with_rain = 201,
            thunderstorm_with_heavy_rain = 202,
            light_thunderstorm = 210,
            thunderstorm = 211,
            heavy_thunderstorm = 212,
            ragged_thunderstorm = 221,
            thunderstorm_with_light_drizzle = 230,
            thunderstorm_with_drizzle = 231,
            thunderstorm_with_heavy_drizzle = 232,

            light_intensity_drizzle = 300,
            drizzle = 301,
            heavy_intensity_drizzle = 302,
            light_intensity_drizzle_rain = 310,
            drizzle_rain = 311,
            heavy_intensity_drizzle_rain = 312,
            shower_rain_and_drizzle = 313,
            heavy_shower_rain_and_drizzle = 314,
            shower_drizzle = 321,

            light_rain = 500,
            moderate_rain = 501,
            heavy_intensity_rain = 502,
            very_heavy_rain = 503,
            extreme_rain = 504,
            freezing_rain = 511,
            light_intensity_shower_rain = 520,
            shower_rain = 521,
            heavy_intensity_shower_rain = 522,
            ragged_shower_rain = 531,

            light_snow = 600,
            snow = 601,
            heavy_snow = 602,
            sleet = 611,
            shower_sleet = 612,
            light_rain_and_snow = 615,
            rain_and_snow = 616,
            light_shower_snow = 620,
            shower_snow = 621,
            heavy_shower_snow = 622,

            mist = 701,
            smoke = 711,
            haze = 721,
            Sand_Dust_Whirls = 731,
            Fog = 741,
            sand = 751,
            dust = 761,
            VOLCANIC_ASH = 762,
            SQUALLS = 771,
            TORNADO = 781,
            sky_is_clear = 800,
            few_clouds = 801,
            scattered_clouds = 802,
            broken_clouds = 803,
            overcast_clouds = 804,
            tornado = 900,
            tropical_storm = 901,
            hurricane = 902,
            cold = 903,
            hot = 904,
            windy = 905,
            hail = 906,
            Setting = 950,
            Calm = 951,
            Light_breeze = 952,
            Gentle_Breeze = 953,
            Moderate_breeze = 954,
            Fresh_Breeze = 955,
            Strong_breeze = 956,
            High_wind_near_gale = 957,
            Gale = 958,
            Severe_Gale = 959,
            Storm = 960,
            Violent_Storm = 961,
            Hurricane = 962,
        }

        /// <summary>
        /// Thunderstorms with drizzle, and ragged thunderstorms, report "yes" instead of a
        /// strength. For example, [801, 211, 200] returns moderate: 801 matches nothing, 211
        /// matches, and 200 is never examined.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getThunderLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.thunderstorm_with_light_rain:
                    case ow_weather_codes.light_thunderstorm:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.thunderstorm_with_rain:
                    case ow_weather_codes.thunderstorm:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                    case ow_weather_codes.thunderstorm_with_heavy_rain:
                    case ow_weather_codes.heavy_thunderstorm:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                    case ow_weather_codes.thunderstorm_with_light_drizzle:
                    case ow_weather_codes.thunderstorm_with_drizzle:
                    case ow_weather_codes.thunderstorm_with_heavy_drizzle:
                    case ow_weather_codes.ragged_thunderstorm:
                        return IWeatherForSingleDate.tprecipitation_level.yes;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// Fog ranks super, and the other listed obscurants rank heavy. Volcanic ash, squalls and
        /// tornado codes match no case here, so they give "no".
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getFogLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.Fog:
                        return IWeatherForSingleDate.tprecipitation_level.super;
                    case ow_weather_codes.mist:
                    case ow_weather_codes.smoke:
                    case ow_weather_codes.haze:
                    case ow_weather_codes.Sand_Dust_Whirls:
                    case ow_weather_codes.sand:
                    case ow_weather_codes.dust:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// Thunderstorm-with-rain codes and mixed rain-and-snow codes also count as rain, and
        /// tropical_storm counts as super. Drizzle codes are graded by getDrizzleLevel, not here.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getRainLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.light_rain:
                    case ow_weather_codes.thunderstorm_with_light_rain:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.moderate_rain:
                    case ow_weather_codes.thunderstorm_with_rain:
                    case ow_weather_codes.light_intensity_shower_rain:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;

                    case ow_weather_codes.heavy_intensity_rain:
                    case ow_weather_codes.very_heavy_rain:
                    case ow_weather_codes.thunderstorm_with_heavy_rain:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                    // A ragged shower is the only code mapped to light_patchy here.
                    case ow_weather_codes.ragged_shower_rain:
                        return IWeatherForSingleDate.tprecipitation_level.light_patchy;
                    case ow_weather_codes.extreme_rain:
                    case ow_weather_codes.freezing_rain:
                    case ow_weather_codes.shower_rain:
                    case ow_weather_codes.heavy_intensity_shower_rain:
                    case ow_weather_codes.tropical_storm:
                        return IWeatherForSingleDate.tprecipitation_level.super;
                    // These mixed codes get the same levels from getSleetLevel and getSnowLevel.
                    case ow_weather_codes.sleet:
                    case ow_weather_codes.shower_sleet:
                    case ow_weather_codes.light_rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// Sleet and freezing rain count as patchy snow, and the mixed rain-and-snow codes repeat
        /// the levels getRainLevel gives them.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getSnowLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.light_snow:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.light_shower_snow:
                    case ow_weather_codes.snow:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                    case ow_weather_codes.shower_snow:
                    case ow_weather_codes.heavy_snow:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                    case ow_weather_codes.heavy_shower_snow:
                        return IWeatherForSingleDate.tprecipitation_level.super;

                    case ow_weather_codes.sleet:
                    case ow_weather_codes.freezing_rain:
                        return IWeatherForSingleDate.tprecipitation_level.light_patchy;
                    case ow_weather_codes.shower_sleet:
                    case ow_weather_codes.light_rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// get_precipitation_type checks this method before the rain and snow checks, so these four
        /// mixed codes end up classed as sleet even though rain and snow would match them too.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getSleetLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.sleet:
                    case ow_weather_codes.shower_sleet:
                    case ow_weather_codes.light_rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.rain_and_snow:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// The code list is ignored; the result is always "no".
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getBlizzardLevel(ow_weather_codes[] weatherCodes)
        {
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// Freezing rain and hail count as ice pellets.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getIcePelletsLevel(ow_weather_codes[] weatherCodes)
        {
            // Only "yes" is reported, never a strength. In get_precipitation_type, freezing_rain
            // is already caught by the earlier rain check, so this check decides only lists where
            // every earlier check gave "no", such as a list with just a hail code.
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.freezing_rain:
                    case ow_weather_codes.hail:
                        return IWeatherForSingleDate.tprecipitation_level.yes;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// The thunderstorm-with-drizzle codes are graded light, moderate or heavy here, while
        /// getThunderLevel reports them only as "yes". get_precipitation_type does not call this
        /// method.
        /// </summary>
        public static IWeatherForSingleDate.tprecipitation_level getDrizzleLevel(ow_weather_codes[] weatherCodes)
        {
            foreach (var code in weatherCodes)
            {
                switch (code)
                {
                    case ow_weather_codes.thunderstorm_with_light_drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.thunderstorm_with_drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                    case ow_weather_codes.thunderstorm_with_heavy_drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                    case ow_weather_codes.light_intensity_drizzle_rain:
                    case ow_weather_codes.light_intensity_drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.light;
                    case ow_weather_codes.drizzle_rain:
                    case ow_weather_codes.shower_rain_and_drizzle:
                    case ow_weather_codes.shower_drizzle:
                    case ow_weather_codes.drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.moderate;
                    case ow_weather_codes.heavy_intensity_drizzle_rain:
                    case ow_weather_codes.heavy_shower_rain_and_drizzle:
                    case ow_weather_codes.heavy_intensity_drizzle:
                        return IWeatherForSingleDate.tprecipitation_level.heavy;
                }
            }
            return IWeatherForSingleDate.tprecipitation_level.no;
        }

        /// <summary>
        /// For example, codes [500] with cloudness 50: getThunderLevel and getSleetLevel give "no",
        /// getRainLevel gives light, so the type is rain. No cloud code is present, and 50 is at
        /// most 67, so the cloud level is medium and the result is med_rain.
        /// </summary>
        public static WeatherInternalCodes getInternalWeatherCode(ow_weather_codes[] codes, int? cloudness)
        {
            precipitation_type ptype = get_precipitation_type(codes);
            cloudness_level cloudLevel = get_cloudness_level(codes, cloudness);
            switch (cloudLevel)
            {
                // With no cloud or low cloud, storm, rain and hail all collapse to low_rain. Only
                // the medium and high branches tell all six precipitation kinds apart.
                case cloudness_level.no:
                    switch (ptype)
                    {
                        case precipitation_type.no:
                            // Clear sky with no precipitation is the only case that can yield fog.
                            return get_clear_or_fog(codes);
                        case precipitation_type.storm:
                        case precipitation_type.rain:
                        case precipitation_type.hail:
                            return WeatherInternalCodes.low_rain;
                        case precipitation_type.sleet:
                            return WeatherInternalCodes.low_sleet;
                        case precipitation_type.snow:
                            return WeatherInternalCodes.low_snow;
                    }
                    break;
                case cloudness_level.low:
                    switch (ptype)
                    {
                        case precipitation_type.no:
                            return WeatherInternalCodes.low;
                        case precipitation_type.storm:
                        case precipitation_type.rain:
                        case precipitation_type.hail:
                            return WeatherInternalCodes.low_rain;
                        case precipitation_type.sleet:
                            return WeatherInternalCodes.low_sleet;
                        case precipitation_type.snow:
                            return WeatherInternalCodes.low_snow;
                    }
                    break;
                case cloudness_level.medium:
                    switch (ptype)
                    {
                        case precipitation_type.no:
                            return WeatherInternalCodes.med;
                        case precipitation_type.storm:
                            return WeatherInternalCodes.med_storm;
                        case precipitation_type.sleet:
                            return WeatherInternalCodes.med_sleet;
                        case precipitation_type.snow:
                            return WeatherInternalCodes.med_snow;
                        case precipitation_type.rain:
                            return WeatherInternalCodes.med_rain;
                        case precipitation_type.hail:
                            return WeatherInternalCodes.med_hail;
                    }
                    break;
                case cloudness_level.high:
                    switch (ptype)
                    {
                        case precipitation_type.no:
                            return WeatherInternalCodes.hi;
                        case precipitation_type.storm:
                            return WeatherInternalCodes.hi_storm;
                        case precipitation_type.sleet:
                            return WeatherInternalCodes.hi_sleet;
                        case precipitation_type.snow:
                            return WeatherInternalCodes.hi_snow;
                        case precipitation_type.rain:
                            return WeatherInternalCodes.hi_rain;
                        case precipitation_type.hail:
                            return WeatherInternalCodes.hi_hail;
                    }
                    break;
            }

            // The two helpers only return defined enum members, and every combination is handled
            // above, so this line is reached only if those enums gain members without a matching
            // case.
            return WeatherInternalCodes.unknown;
        }

        /// <summary>
        /// Only mist, smoke, haze, sand/dust whirls and fog give fog here. Sand and dust, which
        /// getFogLevel rates heavy, give clear.
        /// </summary>
        private static WeatherInternalCodes get_clear_or_fog(ow_weather_codes[] codes)
        {
            foreach (var code in codes)
            {
                switch (code)
                {
                    case ow_weather_codes.mist:
                    case ow_weather_codes.smoke:
                    case ow_weather_codes.haze:
                    case ow_weather_codes.Sand_Dust_Whirls:
                    case ow_weather_codes.Fog:
                        return WeatherInternalCodes.fog;
                }
            }
            return WeatherInternalCodes.clear;
        }

        private static cloudness_level get_cloudness_level(ow_weather_codes[] codes, int? cloudness)
        {
            // The first cloud code (800 to 804) in the array overrides the percentage. For
            // example, [803] with cloudness 10 gives medium.
            foreach (ow_weather_codes code in codes)
            {
                switch (code)
                {
                    case ow_weather_codes.sky_is_clear:
                        return cloudness_level.no;
                    case ow_weather_codes.few_clouds:
                    case ow_weather_codes.scattered_clouds:
                        return cloudness_level.low;
                    case ow_weather_codes.broken_clouds:
                        return cloudness_level.medium;
                    case ow_weather_codes.overcast_clouds:
                        return cloudness_level.high;
                }
            }

            if (cloudness.HasValue)
            {
                // The percentage buckets are: 0 to 5 is no, 6 to 34 is low, 35 to 67 is medium,
                // and above 67 is high. For example, 34 gives low and 35 gives medium.
                return cloudness.Value <= 5 ? cloudness_level.no :
                    cloudness.Value <= 34 ? cloudness_level.low :
                    cloudness.Value <= 67 ? cloudness_level.medium :
                    cloudness_level.high;
            }
            else
            {
                // With no cloud code and no percentage, the sky counts as cloudless.
                return cloudness_level.no;
            }
        }

        private static precipitation_type get_precipitation_type(ow_weather_codes[] codes)
        {
            // The checks run in priority order: thunder, sleet, rain, snow, then ice pellets, and
            // the first level other than "no" wins. For example, [211, 600] gives storm, and [616]
            // gives sleet even though the rain and snow checks would also match 616.
            IWeatherForSingleDate.tprecipitation_level level;

            level = getThunderLevel(codes);
            if (level != IWeatherForSingleDate.tprecipitation_level.no)
            {
                return precipitation_type.storm;
            }
            level = getSleetLevel(codes);
            if (level != IWeatherForSingleDate.tprecipitation_level.no)
            {
                return precipitation_type.sleet;
            }
            level = getRainLevel(codes);
            if (level != IWeatherForSingleDate.tprecipitation_level.no)
            {
                return precipitation_type.rain;
            }
            level = getSnowLevel(codes);
            if (level != IWeatherForSingleDate.tprecipitation_level.no)
            {
                return precipitation_type.snow;
            }
            level = getIcePelletsLevel(codes);
            if (level != IWeatherForSingleDate.tprecipitation_level.no)
            {
                return precipitation_type.hail;
            }
            return precipitation_type.no;
        }

        internal static ow_weather_codes[] parseCodes(string p)
        {
            // For example, "500; 801;;x" splits into "500", " 801", "" and "x". The empty item is
            // skipped and "x" fails TryParse, so the result is [500, 801].
            string[] strarr = p.Split(';');
            var IntCodes = new List<ow_weather_codes>();
            foreach (var item in strarr)
            {
                if (item == null)
                    continue;
                var trimitem = item.Trim();
                if (string.IsNullOrEmpty(trimitem))
                    continue;
                int i;
                if (int.TryParse(trimitem, out i))
                {
                    IntCodes.Add((ow_weather_codes)i);
                }
            }
            return IntCodes.ToArray();
        }
    }
}
