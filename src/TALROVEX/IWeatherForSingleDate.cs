/*
 * Defines the abstract contract for one day's or one hour's weather. Values are fetched by enum
 * parameter id through typed getters with nullable results, and hourly entries are read as further
 * instances of the same type.
 */
using System;

namespace TALROVEX
{
    public abstract class IWeatherForSingleDate
    {
        public enum tint_param
        {
            windDirection,
            pressure,
            cloudcover,
            humidity,
            visibility,
            temperature,
            min_temperature,
            max_temperature,
            wwo_weather_code,

            thunder,
            fog,
            rain,
            snow,
            sleet,
            blizzard,
            ice_pellets,
            drizzle,

            chance_of_fog,
            chance_of_frost,
            chance_of_hightemp,
            chance_of_overcast,
            chance_of_rain,
            chance_of_remdry,
            chance_of_snow,
            chance_of_sunshine,
            chance_of_thunder,
            chance_of_windy
        }

        public enum tfloat_param
        {
            float_precipMM,
            wind
        }
        public enum tstr_param
        {
            description,
            observation_time,
            winddir_16_Point,
            time_moonrise,
            time_moonset,
            time_sunrise,
            time_sunset,
            open_weather_weather_codes
        }

        /// <summary>
        /// The values are explicit and not in declaration order, so comparisons and casts go by the
        /// listed number; for example, light_patchy is 24, just below light at 25.
        /// </summary>
        public enum tprecipitation_level
        {
             no =0, // 0
             yes =50, // 50
             yes_patchy =49, // 49
             light_patchy =24, // 24
             light =25, // 25
             moderate_patchy =48, // 48
             moderate =51, // 51

             moderate_or_heavy_patchy =59, // 59
             moderate_or_heavy =60, // 60

             heavy_patchy =74, // 74
             heavy =75, // 75

             super = 100
        }

        public abstract int? getInt(tint_param paramId);

        public abstract string getStr(tstr_param paramId);

        public abstract float? getFloat(tfloat_param paramId);

        public abstract TimeSpan[] getListAvailableHours();

        /// <summary>
        /// Hour entries are themselves IWeatherForSingleDate, so hourly values are read with the
        /// same getters.
        /// </summary>
        public abstract IWeatherForSingleDate getWeatherForHourIndex(int hourIndex);

        public abstract TimeSpan? getStrAsTime(tstr_param paramId);

        /// <summary>
        /// Gives the provider-independent code that WeatherCodeIcon maps to a day and night icon
        /// pair.
        /// </summary>
        public abstract WeatherInternalCodes getInternalWeatherCode();
    }
}
