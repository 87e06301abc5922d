// What the scene shows, built from parsed data: WeatherForDay (24 hours, day and night summaries)
// and Weather approximated between forecast hours, with their unit strings.
using System;
using System.Linq;
using TALROVEX;
using TALROVEX.API.WidgetWeather;
using TALROVEX.Data;
using Xunit;

namespace Tests.Library
{
    public class WeatherTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from reset library
        /// settings with metric temperature and wind units.
        /// </summary>
        public WeatherTests()
        {
            Lib.ResetSettings();
            AppSettings.isTemperatureMetric = true;
            AppSettings.isWindSpeedMetric = true;
        }

        // Requested at 2024-03-04 00:00 UTC; day 0 has hours 0, 6, 12, 18, day 1 only 12.
        private static BasicWeatherData Premium(string data = null)
        {
            var place = Lib.Place("Paris,France", "Paris", "France", 0);
            // Callers may pass altered JSON text; otherwise the stored response is used, always
            // requested at the same time so hour offsets in the tests line up.
            return JsonRW.parseString(Lib.Rw(Providers.tproviders.PROVIDER_WWO_PREMIUM, place, data ?? Lib.Data("wwo_premium.json"), null, Lib.Utc(4, 0)));
        }

        [Fact]
        public void DayFillsEveryHourFromTheNearestForecastHour()
        {
            var day = new WeatherForDay(new DateTime(2024, 3, 4), Premium().getWeatherDay(0));

            Assert.Equal("Mon 4", day.title);
            Assert.Equal("Monday, Mar 4", day.titleLong);
            Assert.All(day.hourly, h => Assert.True(h.known));
            // A gap takes the next hour if it has data, else the last hour before it.
            Assert.Equal(new int?[] { 4, 4, 4, 4, 4, 9, 9, 9, 9, 9, 9, 14, 14, 14, 14, 14, 14, 8, 8, 8, 8, 8, 8, 8 },
                day.hourly.Select(h => h.temperatureN));
            Assert.Equal(WeatherIcons.clear_n, day.hourly[0].weatherIcon);
            Assert.Equal(WeatherIcons.med_rain, day.hourly[12].weatherIcon);
            Assert.Equal("W", day.hourly[12].windDirectionStr);
            Assert.Equal(Cloudiness.High, day.hourly[12].cloudiness);
        }

        [Fact]
        public void DayAndNightSummariesSplitAtSunriseAndSunset()
        {
            var day = new WeatherForDay(new DateTime(2024, 3, 4), Premium().getWeatherDay(0));

            // The day span from 06:30 to 19:45 covers the 06:00-based hours (9), the 12:00-based
            // hours (14) and the 18:00-based hours (8), giving maximum 14 and minimum 8.
            Assert.Equal(new TimeSpan(6, 30, 0), day.day.TimeFrom);
            Assert.Equal(new TimeSpan(19, 45, 0), day.day.TimeTo);
            Assert.Equal(14, day.day.temperatureN);
            Assert.Equal(8, day.day.minTemperatureN);
            Assert.Equal(WeatherIcons.med_rain, day.day.MostExtreamIcon);
            Assert.Equal(new TimeSpan(19, 45, 0), day.night.TimeFrom);
            // The night temperature 4 matches the 00:00 forecast hour rather than any hour inside
            // the day span.
            Assert.Equal(4, day.night.temperatureN);
            Assert.Equal("+4", day.night.Weather.temperatureStr);
            Assert.Equal(WeatherIcons.low_n, day.night.MostExtreamIcon);
        }

        [Theory]
        [InlineData(0, 11, 5.0, WeatherInternalCodes.low)]       // at the request time: current conditions
        [InlineData(8, 10, 13.33, WeatherInternalCodes.low)]     // 2/3 of 06:00, 1/3 of 12:00
        [InlineData(30, 0, 3.33, WeatherInternalCodes.hi_snow)]  // day 0 18:00 and day 1 12:00
        public void WeatherBetweenHoursIsWeightedByNearness(int hoursAfterRequest, int temperature, double wind, WeatherInternalCodes code)
        {
            var w = new Weather(Lib.Utc(4, 0).AddHours(hoursAfterRequest), Premium());

            Assert.True(w.known);
            Assert.Equal(temperature, w.temperatureN);
            Assert.Equal(wind, w.windN.Value, 2);
            Assert.Equal(code, w.WeatherInternalCode);
        }

        [Fact]
        public void AnHourWithAnUnknownWeatherCodeGivesTheUnknownIcon()
        {
            // The weather code values in the raw JSON are rewritten before parsing, so the hour
            // near 02:00 carries a code with no internal mapping.
            var bwd = Premium(Lib.Data("wwo_premium.json").Replace("\"weatherCode\":\"1", "\"weatherCode\":\"9"));

            var w = new Weather(Lib.Utc(4, 2), bwd);

            Assert.Equal(WeatherInternalCodes.unknown, w.WeatherInternalCode);
            Assert.Equal(WeatherIcons.unknown, w.weatherIcon);
        }

        [Fact]
        public void UnitStringsFollowTheUnitSettings()
        {
            var bwd = Premium();
            var w = new Weather(Lib.Utc(4, 8), bwd);
            var day = new WeatherForDay(new DateTime(2024, 3, 5), bwd.getWeatherDay(1));
            // The day's min and max strings are read only after this call.
            WeatherUtils.convertToStrings(day);
            Assert.Equal(new[] { "+10", "+1", "-5" }, new[] { w.temperatureStr, day.maxTemperatureStr, day.minTemperatureStr });
            // 13.33 m/s times 3.6 is about 48 kph.
            Assert.Equal("48 kph", w.windStr); // 13.33 m/s
            Assert.Equal(Cloudiness.Medium, w.cloudiness);

            AppSettings.isTemperatureMetric = false;
            AppSettings.isWindSpeedMetric = false;
            // The unit settings take effect only for objects built after they change, so both
            // objects are rebuilt here.
            w = new Weather(Lib.Utc(4, 8), bwd);
            day = new WeatherForDay(new DateTime(2024, 3, 5), bwd.getWeatherDay(1));
            WeatherUtils.convertToStrings(day);
            // 10 °C is 50 °F, and -5 °C is 23 °F.
            Assert.Equal(new[] { "+50", "+33", "+23" }, new[] { w.temperatureStr, day.maxTemperatureStr, day.minTemperatureStr });
            Assert.Equal("30 mph", w.windStr);
            // -18 °C is about -0.4 °F and is shown as "0" with no sign, while a null temperature
            // gives "?".
            Assert.Equal("0", WeatherUtils.TemperatureToStr(-18, false));
            Assert.Equal("?", WeatherUtils.TemperatureToStr(null));
        }
    }
}
