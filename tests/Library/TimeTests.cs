// "Last updated" texts (RelativeTime) and the date conversions of DateTimeUtils.
using System;
using TALROVEX.Utils;
using Xunit;

namespace Tests.Library
{
    public class TimeTests
    {
        public TimeTests()
        {
            Lib.ResetSettings();
        }

        /// <summary>
        /// A time in the future gives "not yet". The texts then step through minutes, hours,
        /// yesterday and days, and 40 days gives "not updated".
        /// </summary>
        [Theory]
        [InlineData(-60, "not yet")]
        [InlineData(30, "just updated")]
        [InlineData(90, "a minute ago")]
        [InlineData(10 * 60, "10 minutes ago")]
        [InlineData(60 * 60, "an hour ago")]
        [InlineData(5 * 3600, "5 hours ago")]
        [InlineData(30 * 3600, "yesterday")]
        [InlineData(3 * 86400, "3 days ago")]
        [InlineData(40 * 86400, "not updated")]
        public void RelativeTimeTexts(int secondsAgo, string text)
        {
            // The moment passed in is a UTC time taken just before the call.
            Assert.Equal(text, RelativeTime.ToString(DateTime.UtcNow.AddSeconds(-secondsAgo)));
        }

        [Fact]
        public void JavaMillisecondsAndUnixSeconds()
        {
            var utc = new DateTime(2024, 3, 4, 17, 0, 0, DateTimeKind.Utc);

            // 1709571600000 ms after 1970 is 4 March 2024 17:00 UTC. The method returns it as
            // local time.
            DateTime local = DateTimeUtils.getDateFromJavaMilliseconds(1709571600000);
            Assert.Equal(DateTimeKind.Local, local.Kind);
            Assert.Equal(utc, local.ToUniversalTime());
            Assert.Equal(1709571600000, DateTimeUtils.getJavaMillisecondsFromDate(local));
            // 9999 ticks is under one millisecond and is dropped, not rounded up.
            Assert.Equal(1709571600000, DateTimeUtils.getJavaMillisecondsFromDate(utc.AddTicks(9999)));
            // OpenWeather's "dt" is in seconds.
            Assert.Equal(utc, DateTimeUtils.getDateTimeFromUnixTimestamp(1709571600));
        }

        [Theory]
        [InlineData("07:45 PM", 19 * 60 + 45)]
        [InlineData("19:45", null)]
        [InlineData(null, null)]
        public void TwelveHourTimes(string text, int? minutes)
        {
            // Only 12-hour text with AM or PM is read. 07:45 PM gives 19 × 60 + 45 = 1185 minutes,
            // while 24-hour text and null give null.
            Assert.Equal(minutes.HasValue ? TimeSpan.FromMinutes(minutes.Value) : (TimeSpan?)null, DateTimeUtils.extractTimeFromAMFormat(text));
        }
    }
}
