// The small JSON formats: a place's configuration, the notification settings, the short weather
// summaries of the place list, and the weather query.
using System;
using System.Collections.Generic;
using MiniJSON;
using TALROVEX;
using TALROVEX.Data;
using Xunit;

namespace Tests.Library
{
    public class ConfigJsonTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test starts from
        /// cleared plug-in settings, cleared cached unit and time values, and untranslated texts.
        /// </summary>
        public ConfigJsonTests()
        {
            Lib.ResetSettings();
        }

        [Fact]
        public void LocationConfigurationRoundTrip()
        {
            var config = new LocationConfiguration { Figure = LocationConfiguration.tfigure.Liberty, LandmarkName = "Statue of Liberty" };

            // The configuration goes out through getJson and comes back through the string
            // constructor, so both sides must agree on every key.
            var back = new LocationConfiguration(config.getJson());

            Assert.Equal(LocationConfiguration.tfigure.Liberty, back.Figure);
            Assert.Equal("Statue of Liberty", back.LandmarkName);
            // A flag texture that was never set stays null after the round trip.
            Assert.Null(back.FlagTexture);
            // A version-1 document with no figure key gets Flag as its figure.
            Assert.Equal(LocationConfiguration.tfigure.Flag, new LocationConfiguration("{\"version\":1}").Figure);
            // Version 2 is refused with an exception of exactly type Exception, whose message is
            // the whole input text.
            Assert.Equal("{\"version\":2}", Assert.Throws<Exception>(() => new LocationConfiguration("{\"version\":2}")).Message);
        }

        [Fact]
        public void NotificationConfigurationRoundTrip()
        {
            // toJson and parseJson are both static, and parseJson gives back a new object.
            var back = NotificationConfiguration.parseJson(NotificationConfiguration.toJson(
                new NotificationConfiguration { Enabled = false, HideOnClick = true }));

            Assert.False(back.Enabled);
            Assert.True(back.HideOnClick);
            // A null text gives null instead of an exception.
            Assert.Null(NotificationConfiguration.parseJson(null));
            // A missing enabled key reads as true.
            Assert.True(NotificationConfiguration.parseJson("{\"version\":1}").Enabled);
            // This text lacks the version key that the accepted inputs carry, and parsing it
            // throws exactly Exception.
            Assert.Throws<Exception>(() => NotificationConfiguration.parseJson("{\"enabled\":0}"));
        }

        [Fact]
        public void ShortWeatherDataGivesTemperatureAndDayIconPerPlace()
        {
            // There are five places: two known codes, 338 and 113, one code 500 sent with
            // provider_id 3, one null code and one null temperature.
            string json = "{\"version\":0,\"list\":["
                + "{\"provider_id\":2,\"temperature\":-4,\"weather_code\":338,\"location\":\"Oslo,Norway\"},"
                + "{\"provider_id\":1,\"temperature\":20,\"weather_code\":113,\"location\":\"Rome,Italy\"},"
                + "{\"provider_id\":3,\"temperature\":12,\"weather_code\":500,\"location\":\"Lyon,France\"},"
                + "{\"provider_id\":2,\"temperature\":7,\"weather_code\":null,\"location\":\"Bonn,Germany\"},"
                + "{\"provider_id\":2,\"temperature\":null,\"weather_code\":113,\"location\":\"Bern,Switzerland\"}]}";

            // The result is looked up by each entry's location text.
            var swd = ShortWeatherData.parseJsonSWD(json);

            Assert.Equal(-4, swd["Oslo,Norway"].Temperature);
            Assert.Equal(WeatherIcons.hi_snow, swd["Oslo,Norway"].WeatherIcon);
            Assert.Equal(WeatherIcons.clear, swd["Rome,Italy"].WeatherIcon);
            // Lyon's code 500 under provider 3 maps to no icon, so it reads unknown.
            Assert.Equal(WeatherIcons.unknown, swd["Lyon,France"].WeatherIcon);
            Assert.Equal(WeatherIcons.unknown, swd["Bonn,Germany"].WeatherIcon);
            // A null temperature stays null and does not become zero.
            Assert.Null(swd["Bern,Switzerland"].Temperature);
            // A null input gives an empty collection, not null.
            Assert.Empty(ShortWeatherData.parseJsonSWD(null));
            Assert.Empty(ShortWeatherData.parseJsonSWD("{\"version\":1,\"list\":[]}"));
        }

        [Fact]
        public void WeatherQueryJsonCarriesPlaceDaysAndExtraParameters()
        {
            // Lib.Place always puts the same latitude and longitude text, 48.8566 and 2.3522,
            // whatever the city.
            var query = new WeatherQueryParams(Lib.Place("Paris,France", "Paris", "France", 1));
            query.addAdditionalParam("lang", "ru");

            // MiniJSON reads whole numbers as long, which is why the expected values below are 1L
            // and 4L.
            var j = (Dictionary<string, object>)Json.Deserialize(query.getJsonQQ());

            Assert.Equal(1L, j["version"]);
            // num_days is 4 even though the query never sets it.
            Assert.Equal(4L, j["num_days"]);
            var location = (Dictionary<string, object>)j["location"];
            // Keys are compared as a sequence, so this pins the order in which the location fields
            // are written.
            Assert.Equal(new[] { "area_name", "country", "latitude", "longitude", "id" }, location.Keys);
            // Latitude and longitude go out as the stored strings, and id is the place's
            // LocationId.
            Assert.Equal(new object[] { "Paris", "France", "48.8566", "2.3522", "Paris,France" }, location.Values);
            Assert.Equal("ru", ((Dictionary<string, object>)j["add_params"])["lang"]);
        }
    }
}
