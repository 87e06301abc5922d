// Cached replies (JSON-RW): WWO premium, WWO free and OpenWeather data parsed into BasicWeatherData,
// generated replies, and the error texts taken from them.
using System;
using System.Linq;
using TALROVEX;
using TALROVEX.Data;
using TALROVEX.Ow;
using TALROVEX.WWO;
using Xunit;
using P = TALROVEX.IWeatherForSingleDate;

namespace Tests.Library
{
    public class JsonRWTests
    {
        /// <summary>
        /// Each test starts from cleared settings, because unit choices stored by earlier tests
        /// would change converted values.
        /// </summary>
        public JsonRWTests()
        {
            Lib.ResetSettings();
        }

        [Fact]
        public void WwoPremiumReplyGivesCurrentConditionsDaysAndHours()
        {
            var place = Lib.Place("Paris,France", "Paris", "France", 1);
            // The cached reply is stamped 4 March 2024 14:20 UTC.
            var rw = Lib.Rw(Providers.tproviders.PROVIDER_WWO_PREMIUM, place, Lib.Data("wwo_premium.json"), null, Lib.Utc(4, 14, 20));

            // parseString returns null when it cannot use the reply, as the later tests show. This
            // one must give data.
            var bwd = JsonRW.parseString(rw);

            Assert.Equal("Paris,France", bwd.Location.LocationId);
            Assert.Equal(Lib.Utc(4, 14, 20), bwd.CurrentDateTime);
            // Days are numbered from 0. The list's order is not relied on, so it is sorted first.
            Assert.Equal(new[] { 0, 1 }, bwd.getListDays().OrderBy(d => d));
            var cc = bwd.CurrentConditions;
            // DateTime equality ignores Kind, so this checks only the clock value read from the
            // reply.
            Assert.Equal(new DateTime(2024, 3, 4, 14, 15, 0), ((WeatherCurrentConditions)cc).ObservationDateTime);
            Assert.Equal(11, cc.getInt(P.tint_param.temperature));
            Assert.Equal(5f, cc.getFloat(P.tfloat_param.wind)); // 18 km/h in m/s
            Assert.Equal("SSW", cc.getStr(P.tstr_param.winddir_16_Point));
            Assert.Equal(WeatherInternalCodes.low, cc.getInternalWeatherCode());

            var day0 = bwd.getWeatherDay(0);
            // Hours are offsets within the day, so the third entry, index 2, is 12:00.
            Assert.Equal(new[] { 0, 6, 12, 18 }, day0.getListAvailableHours().Select(t => (int)t.TotalHours));
            Assert.Equal(14, day0.getInt(P.tint_param.max_temperature));
            Assert.Equal(4, day0.getInt(P.tint_param.min_temperature));
            Assert.Equal(new TimeSpan(19, 45, 0), day0.getStrAsTime(P.tstr_param.time_sunset));
            Assert.Null(day0.getInt(P.tint_param.temperature)); // several hours: per-hour values only
            // Index 2 is the 12:00 entry, according to the hour list above.
            var noon = day0.getWeatherForHourIndex(2);
            Assert.Equal(14, noon.getInt(P.tint_param.temperature));
            Assert.Equal(70, noon.getInt(P.tint_param.chance_of_rain));
            Assert.Equal(0.4f, noon.getFloat(P.tfloat_param.float_precipMM));
            Assert.Equal(WeatherInternalCodes.med_rain, noon.getInternalWeatherCode());
            // The rain level is derived and not read directly, so only a nonzero value is
            // required.
            Assert.NotEqual(0, noon.getInt(P.tint_param.rain));

            // A day of one hourly entry answers its values at day level.
            var day1 = bwd.getWeatherDay(1);
            Assert.Equal(-3, day1.getInt(P.tint_param.temperature));
            Assert.Equal(WeatherInternalCodes.hi_snow, day1.getInternalWeatherCode());
        }

        [Fact]
        public void WwoFreeReplyGivesTwoHalfDaysPerDay()
        {
            var place = Lib.Place("Oslo,Norway", "Oslo", "Norway", 1);
            // The free-service layout is read under the premium provider id too. Its observation
            // time is 09:00.
            var bwd = JsonRW.parseString(Lib.Rw(Providers.tproviders.PROVIDER_WWO_PREMIUM, place, Lib.Data("wwo_free.json"), null, Lib.Utc(4, 9)));

            Assert.Equal(new DateTime(2024, 3, 4, 9, 0, 0), ((WeatherCurrentConditions)bwd.CurrentConditions).ObservationDateTime);
            var day0 = bwd.getWeatherDay(0);
            // Each day holds two readings, at 0 and 12 hours.
            Assert.Equal(new[] { TimeSpan.Zero, TimeSpan.FromHours(12) }, day0.getListAvailableHours());
            Assert.Equal(2, day0.getWeatherForHourIndex(0).getInt(P.tint_param.temperature));
            Assert.Equal(12, day0.getWeatherForHourIndex(1).getInt(P.tint_param.temperature));
            Assert.Equal("Light rain shower", day0.getWeatherForHourIndex(1).getStr(P.tstr_param.description));
            // The day's code comes out as low_rain, while the afternoon text says "Light rain
            // shower".
            Assert.Equal(WeatherInternalCodes.low_rain, day0.getInternalWeatherCode());
            Assert.Equal(-1, bwd.getWeatherDay(1).getInt(P.tint_param.min_temperature));
        }

        [Fact]
        public void OpenWeatherReplyGroupsReadingsIntoDays()
        {
            var place = Lib.Place("Lyon,France", "Lyon", "France", 1);
            // OpenWeather needs two documents: the current conditions in data and the forecast in
            // data1.
            var rw = Lib.Rw(Providers.tproviders.PROVIDER_OPENWEATHER, place, Lib.Data("ow_current.json"), Lib.Data("ow_forecast.json"), Lib.Utc(4, 17));

            var bwd = JsonRW.parseString(rw);

            var cc = bwd.CurrentConditions;
            Assert.Equal(12, cc.getInt(P.tint_param.temperature));
            // 1013 hPa is about 759.8 mmHg, and the expected 759 is that value with its fraction
            // dropped.
            Assert.Equal(759, cc.getInt(P.tint_param.pressure)); // 1013 hPa in mmHg
            // Today's range takes in the first forecast readings.
            Assert.Equal(16, cc.getInt(P.tint_param.max_temperature));
            Assert.Equal(5, cc.getInt(P.tint_param.min_temperature));
            Assert.Equal(WeatherInternalCodes.med_rain, cc.getInternalWeatherCode());
            Assert.Equal(new TimeSpan(7, 30, 0), cc.getStrAsTime(P.tstr_param.time_sunrise)); // 06:30 UTC at UTC+1

            // The forecast readings are grouped into two days.
            Assert.Equal(2, bwd.getListDays().Length);
            var day0 = bwd.getWeatherDay(0);
            var day1 = bwd.getWeatherDay(1);
            // The readings are three hours apart. Hours is the hour of the day, so 18 and 21 fall
            // on day 0 and 0 and 3 on day 1.
            Assert.Equal(new[] { 18, 21 }, day0.getListAvailableHours().Select(t => t.Hours));
            Assert.Equal(new[] { 0, 3 }, day1.getListAvailableHours().Select(t => t.Hours));
            var evening = day0.getWeatherForHourIndex(0);
            Assert.Equal(11, evening.getInt(P.tint_param.temperature));
            Assert.Equal(4f, evening.getFloat(P.tfloat_param.wind));
            Assert.Equal(760, evening.getInt(P.tint_param.pressure));
            Assert.Equal(WeatherInternalCodes.hi_rain, evening.getInternalWeatherCode());
            // Fog is an int on the scale of tprecipitation_level, so the enum is cast before
            // comparing.
            Assert.Equal((int)P.tprecipitation_level.super, day1.getWeatherForHourIndex(1).getInt(P.tint_param.fog));
        }

        [Fact]
        public void GeneratedReplyParsesBack()
        {
            // A UTC offset of 5.5 checks that half hours survive.
            var place = Lib.Place("Paris,France", "Paris", "France", 5.5);

            // generateJSON_RW stamps the reply with the current time, so the date can only be
            // checked within a window, as below.
            var bwd = JsonRW.parseString(JsonRW.generateJSON_RW(place, Lib.Data("wwo_premium.json"), Providers.tproviders.PROVIDER_WWO_PREMIUM));

            Assert.Equal("Paris", bwd.Location.AreaName);
            Assert.Equal(5.5, bwd.Location.UtcOffset);
            Assert.InRange((DateTime.UtcNow - bwd.CurrentDateTime).TotalSeconds, 0, 60);
            Assert.Equal(11, bwd.CurrentConditions.getInt(P.tint_param.temperature));
        }

        [Fact]
        public void ErrorRepliesGiveTheirMessageAndNoData()
        {
            var place = Lib.Place("X,Y", "X", "Y", 0);
            string wwoError = "{\"data\":{\"error\":[{\"msg\":\"Unable to find any matching weather location\"}]}}";
            var rw = Lib.Rw(Providers.tproviders.PROVIDER_WWO_PREMIUM, place, wwoError, null, Lib.Utc(4, 0));
            Assert.Equal("Unable to find any matching weather location", JsonRW.tryToExtractError(rw));
            // A reply that carries an error gives no weather data.
            Assert.Null(JsonRW.parseString(rw));
            // A normal reply has no error text.
            Assert.Null(JsonRW.tryToExtractError(Lib.Rw(Providers.tproviders.PROVIDER_WWO_PREMIUM, place, Lib.Data("wwo_premium.json"), null, Lib.Utc(4, 0))));

            string owError = "{\"cod\":\"404\",\"message\":\"city not found\"}";
            // An error in the forecast document alone makes the whole reply unusable, even when
            // the current conditions are valid.
            Assert.Null(JsonRW.parseString(Lib.Rw(Providers.tproviders.PROVIDER_OPENWEATHER, place, Lib.Data("ow_current.json"), owError, Lib.Utc(4, 0))));
            Assert.Equal("city not found", OwProviderUtils.tryToExtractErrorFromWeatherOpenWeather(Lib.Data("ow_current.json"), owError));
            // A numeric cod with no message gives the code itself as text.
            Assert.Equal("401", OwProviderUtils.tryToExtractErrorFromWeatherOpenWeather("{\"cod\":401}", null));
        }

        [Theory]
        [InlineData("{\"data\":{\"error\":[]}}", "UError WWO.Validator")]
        [InlineData("{\"data\":{\"error\":[\"bad\"]}}", "UError WWO.Validator")]
        [InlineData("[1,2]", null)]
        public void WwoErrorNodeWithoutMessage(string data, string expected)
        {
            // An error node with an empty list, or with entries that are not objects, gives a
            // fixed text. A top-level array gives null.
            Assert.Equal(expected, WWOProviderUtils.tryToExtractErrorFromWeatherWWO(data));
        }

        [Fact]
        public void UnknownVersionOrProviderGivesNoData()
        {
            var place = Lib.Place("X,Y", "X", "Y", 0);
            // A reply marked PROVIDER_ANY is not parsed.
            var rw = Lib.Rw(Providers.tproviders.PROVIDER_ANY, place, Lib.Data("wwo_premium.json"), null, Lib.Utc(4, 0));
            Assert.Null(JsonRW.parseString(rw));
            // An unknown wrapper version gives null, not an exception.
            Assert.Null(JsonRW.parseString("{\"version\":2,\"list\":[]}"));
        }
    }
}
