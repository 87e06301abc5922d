// Place lists: the saved list (JsonLL) and the WWO place search results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TALROVEX;
using TALROVEX.Data;
using TALROVEX.WWO;
using Xunit;

namespace Tests.Library
{
    public class PlaceListTests
    {
        /// <summary>
        /// Every test here starts from cleared settings and untranslated texts, which the "Demo
        /// City" and "Navigating..." names below rely on.
        /// </summary>
        public PlaceListTests()
        {
            Lib.ResetSettings();
        }

        [Fact]
        public void SavedPlacesLoadBackWithTheDemoCityLast()
        {
            // This place sets every field: region, a half-hour offset, current flag, provider,
            // origin provider and flags 6.
            var paris = new LocationInfo("Paris,France", "Paris", "Ile-de-France", "France", "48.8566", "2.3522",
                5.5, true, Providers.tproviders.PROVIDER_WWO_PREMIUM, null, "wwo", 6);
            var oslo = Lib.Place("Oslo,Norway", "Oslo", "Norway", -3);

            // saveToString takes any number of places. Passing true to loadFromString adds the
            // demo place after the saved ones.
            var list = JsonLL.loadFromString(JsonLL.saveToString(paris, oslo), true);

            Assert.Equal(new[] { "Paris,France", "Oslo,Norway", "demo" }, list.Select(l => l.LocationId));
            var p = list[0];
            Assert.Equal(new object[] { "Paris", "Ile-de-France", "France", "48.8566", "2.3522", "wwo" },
                new object[] { p.AreaName, p.Region, p.Country, p.Latitude, p.Longitude, p.OriginProvider });
            Assert.Equal(5.5, p.UtcOffset);
            Assert.Equal(Providers.tproviders.PROVIDER_WWO_PREMIUM, p.ProviderId);
            Assert.True(p.IsCurrent);
            // Flags come back as the same integer, 6.
            Assert.Equal(6, p.Flags);
            // An ordinary id gives COMMON.
            Assert.Equal(LocationInfo.tspecial_locations.COMMON, p.SpecialLocation);
            Assert.False(list[1].IsCurrent);
            Assert.Equal(-3, list[1].UtcOffset);
            Assert.Equal(LocationInfo.tspecial_locations.DEMO, list[2].SpecialLocation);
            Assert.Equal("Demo City", list[2].AreaName);
        }

        [Fact]
        public void SpecialIdsAndMissingFieldsFollowThePlaceRules()
        {
            // An empty id and the id "demo" are special, and their stored area names X and Y are
            // replaced. Rome carries "special" as the text "2".
            string json = "{\"version\":1,\"main\":[{\"id\":\"\",\"area_name\":\"X\"},{\"id\":\"demo\",\"area_name\":\"Y\"},"
                + "{\"id\":\"Rome,Italy\",\"area_name\":\"Rome\",\"current\":1,\"special\":\"2\"}]}";

            var list = JsonLL.loadFromString(json);

            // The empty id gives UNKNOWN and the name "Navigating...".
            Assert.Equal(LocationInfo.tspecial_locations.UNKNOWN, list[0].SpecialLocation);
            Assert.Equal("Navigating...", list[0].AreaName);
            Assert.Equal(LocationInfo.tspecial_locations.DEMO, list[1].SpecialLocation);
            Assert.Equal("Demo City", list[1].AreaName);
            // Rome's "special" text gives UNKNOWN, and current 1 marks it as the current place.
            Assert.Equal(LocationInfo.tspecial_locations.UNKNOWN, list[2].SpecialLocation);
            Assert.True(list[2].IsCurrent);
            // No timezone: the phone's own offset.
            Assert.Equal(UnitySingletons.PluginFacade.getLocatlUtcOffset(), list[2].UtcOffset);
        }

        [Fact]
        public void NullListUnknownVersionAndSingleCount()
        {
            // A null list with true still gives the demo place, and only that place.
            Assert.Equal(LocationInfo.tspecial_locations.DEMO, JsonLL.loadFromString(null, true).Single().SpecialLocation);
            // An unknown version gives null, not an empty list.
            Assert.Null(JsonLL.loadFromString("{\"version\":2,\"main\":[]}", true));

            var rome = Lib.Place("Rome,Italy", "Rome", "Italy", 1);
            // loadFromStringSingle accepts exactly one place. A list of two throws exactly
            // Exception.
            Assert.Equal("Rome", JsonLL.loadFromStringSingle(JsonLL.saveToString(rome)).AreaName);
            Assert.Throws<Exception>(() => JsonLL.loadFromStringSingle(JsonLL.saveToString(rome, rome)));
        }

        [Fact]
        public void WwoSearchResultsBecomePlaces()
        {
            // Every text field in a search result is wrapped as an array of objects with a value
            // key. The timezone is a string, and the second result has no region and no timezone.
            string json = "{\"search_api\":{\"result\":["
                + "{\"areaName\":[{\"value\":\"Paris\"}],\"country\":[{\"value\":\"France\"}],\"region\":[{\"value\":\"Ile-de-France\"}],"
                + "\"latitude\":\"48.867\",\"longitude\":\"2.333\",\"timezone\":\"1.0\"},"
                + "{\"areaName\":[{\"value\":\"Paris\"}],\"country\":[{\"value\":\"United States of America\"}],"
                + "\"latitude\":\"33.661\",\"longitude\":\"-95.556\",\"current\":\"1\"}]}}";

            var places = WWOProviderUtils.parseJsonLocationsWWO(json);

            // Each LocationId is built as area name, a comma, then country.
            Assert.Equal(new[] { "Paris,France", "Paris,United States of America" }, places.Select(p => p.LocationId));
            Assert.Equal("Ile-de-France", places[0].Region);
            Assert.Equal(1.0, places[0].UtcOffset);
            Assert.False(places[0].IsCurrent);
            Assert.Null(places[1].Region);
            Assert.True(places[1].IsCurrent);
            // A result with no timezone takes the phone's own offset.
            Assert.Equal(UnitySingletons.PluginFacade.getLocatlUtcOffset(), places[1].UtcOffset);
            // The full country name maps to USA. In the coordinate text below, 33.661° is
            // 33°39.66', and 0.66' is 39.6", which rounds to 40".
            Assert.Equal("USA", places[1].getCountryCode());
            // The grey second line of a search result.
            Assert.Equal("33°39'40\"N 95°33'22\"W", places[1].getCoordinatesAsString());

            // A phone whose language writes decimals with a comma reads the same offset.
            var culture = CultureInfo.CurrentCulture;
            // German writes 1,0. The expected 1.0 shows the timezone text "1.0" is read without
            // the phone's culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The culture is restored in finally so that later tests run under the original
            // culture.
            try { Assert.Equal(1.0, WWOProviderUtils.parseJsonLocationsWWO(json)[0].UtcOffset); }
            finally { CultureInfo.CurrentCulture = culture; }

            // A result without latitude or country ends in a KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => WWOProviderUtils.parseJsonLocationsWWO(
                "{\"search_api\":{\"result\":[{\"areaName\":[{\"value\":\"Nowhere\"}],\"longitude\":\"1\"}]}}"));
        }
    }
}
