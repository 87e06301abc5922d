// Country names and two-letter codes to ISO3 (the flag's sheet cell), and coordinates as ISO 6709 text.
using System;
using System.IO;
using System.Xml.Serialization;
using TALROVEX;
using TALROVEX.Utils;
using Xunit;

namespace Tests.Library
{
    public class CountryCoordinateTests
    {
        [Theory]
        [InlineData("France", "FRA")]
        [InlineData("russian federation", "RUS")]
        [InlineData("North Korea", "PRK")]
        [InlineData("DE", "DEU")]
        [InlineData("Fran", null)]
        [InlineData("Zzyzx", null)]
        [InlineData("QQ", null)]
        [InlineData(null, null)]
        public void CountryToIso3(string country, string expected)
        {
            // Matching ignores case and also takes common names and two-letter codes. A partial
            // name such as "Fran", an unknown name or code, or null gives null.
            Assert.Equal(expected, CountryCodesIso3166_1.findCodeByCountryName(country));
        }

        [Fact]
        public void PlaceCountryCodeUsesTheTableExceptForTheDemoCity()
        {
            // This class has no constructor, so this test clears the settings itself before it
            // builds a place.
            Lib.ResetSettings();
            Assert.Equal("GBR", Lib.Place("London,United Kingdom", "London", "United Kingdom", 0).getCountryCode());
            // The demo place answers "DEMO" without looking at the table.
            Assert.Equal("DEMO", new LocationInfo(LocationInfo.tspecial_locations.DEMO).getCountryCode());
        }

        [Fact]
        public void CoordinateIsoTextBothWays()
        {
            // Latitude is written with two whole digits and longitude with three, each with sign
            // and four decimals, and the text ends with a slash: 2.3522 becomes +002.3522.
            Assert.Equal("+48.8566+002.3522/", new Coordinate(48.8566f, 2.3522f).ToString("ISO"));
            Assert.Equal("-33.8688-151.2093/", new Coordinate(-33.8688f, -151.2093f).ToString("ISO"));
            // Without a format the text is degrees, minutes and rounded seconds. For example,
            // 48.8566° is 48°51.396', and 0.396' is 23.76", shown as 24".
            Assert.Equal("48°51'24\"N 2°21'08\"E", new Coordinate(48.8566f, 2.3522f).ToString());

            var c = new Coordinate();
            // ParseIsoString fills an existing instance, so a default-constructed one is created
            // first.
            c.ParseIsoString("-33.8688-151.2093/");
            // The values are stored as float, so they are compared to four decimal places only.
            Assert.Equal(-33.8688, c.Latitude, 4);
            Assert.Equal(-151.2093, c.Longitude, 4);
        }

        /// <summary>
        /// Whole-number forms are read by digit count. +4851 is 48°51', which is 48.85, and +00221
        /// is 2°21', which is 2.35. +485124 adds 24", and -0022108.5 is -(2 + 21/60 + 8.5/3600),
        /// which is -2.352361. An altitude and a CRS suffix are skipped.
        /// </summary>
        [Theory]
        [InlineData("+4851+00221/", 48.85, 2.35)]
        [InlineData("+485124-0022108.5/", 48.856667, -2.352361)]
        [InlineData("+48.8566+002.3522+35CRSWGS_84/", 48.8566, 2.3522)]
        public void CoordinateReadsMinutesSecondsAndAltitudeForms(string iso, double lat, double lon)
        {
            var c = new Coordinate();
            c.ParseIsoString(iso);
            Assert.Equal(lat, c.Latitude, 4);
            Assert.Equal(lon, c.Longitude, 4);
        }

        [Theory]
        [InlineData("+485+0022/")]
        [InlineData("+48.8566+002.3522")]
        public void CoordinateRejectsOtherText(string text)
        {
            // A three-digit latitude fits no degree or minute form, and text without the closing
            // slash is refused. Both throw FormatException.
            Assert.Throws<FormatException>(() => new Coordinate().ParseIsoString(text));
        }

        [Fact]
        public void CoordinateListJoinsSplitsAndSerializes()
        {
            var list = new CoordinateList { new Coordinate(48.8566f, 2.3522f), new Coordinate(-33.8688f, -151.2093f) };
            // The list's text is each coordinate's ISO text, one after the other.
            Assert.Equal("+48.8566+002.3522/-33.8688-151.2093/", list.ToString());

            var serializer = new XmlSerializer(typeof(CoordinateList));
            var writer = new StringWriter();
            serializer.Serialize(writer, list);
            var back = (CoordinateList)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(list.ToString(), back.ToString());

            // Parsing into a list that already holds two entries leaves only the newly read one.
            back.ParseIsoString("+10.0000+020.0000/");
            Assert.Single(back);

            // XmlSerializer wraps reader failures in its own exception, so the list's message is
            // found on InnerException.
            var bad = Assert.ThrowsAny<Exception>(() => serializer.Deserialize(new StringReader("<CoordinateList>oops/</CoordinateList>")));
            Assert.Equal("CoordinateList.ReadXml: Error parsing coordinate list", bad.InnerException.Message);
        }
    }
}
