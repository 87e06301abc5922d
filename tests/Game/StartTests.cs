// Through the runner: the start on the demo city, the first-run tour, the time scrub
// and the locked fourth day, with the rules they rest on (the scene following the selected hour's
// weather and time of day, the lock lifted by PRO, the tour stopped by a touch).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class StartTests
    {
        // A first run: the tour has not been shown yet, the phone has no position.
        const string FirstRun = null;
        // Moscow is the phone's current location; a real place, so its fourth day is locked without PRO.
        const string Moscow = Game.TutorialShown + "\n" + Game.DeviceGps + "55.75,37.62";

        // The days strip maps the screen's width to four days: a tap at x selects day x / 720 * 4.
        const string TomorrowNoon = "click 270 1200";   // day 1.5
        const string TomorrowNight = "click 190 1200";  // day 1.06, 01:20
        const string Day2Night = "click 369 1200";      // day 2.05, 01:12
        const string Day2Noon = "click 450 1200";       // day 2.5
        const string Day3Afternoon = "click 653 1200";  // day 3.63, 15:00
        const string Day3Noon = "click 630 1200";       // day 3.5, the fourth day
        // The info panel's Now button (shown while another hour is selected).
        const string Now = "click 72 196";

        // The demo city's days are the phone's own dates: its clock during the last run, and days from it.
        static DateTime Phone() { return Game.RunAt.ToLocalTime(); }
        static string LongDay(int day) { return Phone().AddDays(day).ToString("dddd, MMM d", CultureInfo.InvariantCulture); }
        static string ShortDay(int day) { return Phone().AddDays(day).ToString("ddd d", CultureInfo.InvariantCulture); }
        // The day a selected day (days from the phone's midnight, as the scene keeps it: a float) falls in.
        static string LongDayOf(float selectedDay) { return LongDay((int)Math.Floor(selectedDay)); }

        static float SunX(string screen)
        {
            var m = Regex.Match(screen, @"object Sun at \((-?[\d.]+),");
            return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Start()
        {
            string output = Game.Run("wait 1\nscreen", FirstRun);
            string s = Game.Screens(output).Single();

            // Info panel: date, local time, temperature and unit, description, high and low, wind, last update.
            Assert.Contains("button \"Demo City\"", s);
            Assert.Contains("button \"" + LongDay(0) + "\"", s);
            Assert.Matches("button \"\\d\\d:\\d\\d\" at 24,156", s);
            // The current conditions (+14) blended toward the next forecast hour, truncated to whole degrees.
            Assert.Matches("button \"\\+1[34]°\"", s);
            Assert.Contains("label \"C\"", s);
            Assert.Contains("label \"Partly Cloudy\"", s);
            Assert.Contains("label \"+18\" at 0,96", s);
            Assert.Contains("label \"+8\" at 0,96", s);
            Assert.Contains("button \"15 kph WNW\"", s);
            Assert.Contains("label [InfoPanel_windArrowIcon]", s);
            Assert.Contains("button \"just updated\"", s);

            // Bottom panel: four days, today first, day and night temperatures; the demo city's fourth day is open.
            Assert.Contains("label \"Today, " + ShortDay(0) + "\" at 0,1068", s);
            Assert.Contains("label \"" + ShortDay(1) + "\" at 180,1068", s);
            Assert.Contains("label \"" + ShortDay(2) + "\" at 360,1068", s);
            Assert.Contains("label \"" + ShortDay(3) + "\" at 540,1068", s);
            Assert.Contains("label \"+15\" at 180,1068", s);
            Assert.Contains("label \"+10\" at 90,1068", s);
            Assert.Contains("label \"+12\" at 540,1068", s);
            Assert.DoesNotContain("WeatherData_lockedIcon", s);

            // The scene: partly cloudy is the low cloud layer, nothing falls, the sun stands where the hour puts it.
            Assert.Contains("renderer SkyLow", s);
            Assert.DoesNotContain("renderer SkyHigh", s);
            Assert.Contains("emitter Rain emit off", s);
            Assert.DoesNotContain("renderer Snow", s);
            Assert.DoesNotContain("renderer Fog", s);
            Assert.DoesNotContain("renderer UnknownParticles", s);
            DateTime now = Phone();
            float expectedSunX = ((now.Hour + now.Minute / 60f) / 24 * 2 - 1) * 500;
            Assert.InRange(SunX(s), expectedSunX - 5, expectedSunX + 5);
            Game.NoError(output);
        }

        [Fact]
        public void Tutorial()
        {
            // Screens at points of the tour's timetable, then the game is opened again.
            string output = Game.Run(
                "wait 2\nscreen\nwait 2.5\nscreen\nwait 2\nscreen\nwait 2.5\nscreen\nwait 1.5\nscreen\nwait 2.5\nscreen\n" +
                "wait 2\nscreen\nwait 2\nscreen\nwait 3\nscreen\nwait 2.5\nscreen\nwait 7.5\nscreen\n" +
                "level Weather\nwait 3\nscreen",
                Game.DeviceGps + "55.75,37.62");
            string[] s = Game.Screens(output);
            Assert.Equal(12, s.Length);
            // The tour's swipes move the selected day, which starts at the time of day to the minute, by 0.8.
            DateTime phone = Phone();
            float now = (phone.Hour + (float)phone.Minute / 60) / 24, on = now + 0.8f, further = on + 0.8f, back = further - 0.8f;

            Assert.Contains("label [Tutorial_cursor]", s[0]);                       // 2 s: the cursor shows
            Assert.Contains("button \"" + LongDayOf(on) + "\"", s[1]);              // 4.5 s: swiped 0.8 day on
            Assert.Contains("button [InfoPanel_goNowIcon]", s[1]);
            Assert.Contains("button \"" + LongDayOf(further) + "\"", s[2]);         // 6.5 s: and on
            Assert.Contains("button [InfoPanel_exitFullscreenIcon]", s[3]);         // 9 s: fullscreen
            Assert.DoesNotContain("button \"Demo City\"", s[3]);
            Assert.Contains("button \"" + LongDayOf(back) + "\"", s[4]);            // 10.5 s: swiped back
            Assert.Contains("button [InfoPanel_fullscreenIcon]", s[5]);             // 13 s: fullscreen off
            Assert.Contains("button \"Demo City\"", s[5]);
            Assert.Contains("button \"" + LongDay(0) + "\"", s[6]);                 // 15 s: Now
            Assert.Matches("button \"\\d\\d:\\d\\d\" at 24,156", s[6]);
            Assert.Contains("label \"F\"", s[7]);                                   // 17 s: °F
            Assert.Matches("button \"\\+5[57]°\"", s[7]);               // 13 or 14 °C
            Assert.Contains("label \"C\"", s[8]);                                   // 20 s: back to °C
            Assert.Matches("button \"\\+1[34]°\"", s[8]);
            Assert.Contains("cell \"Moscow\" [ActionBar_currentLocationIcon]", s[9]); // 22.5 s: the place list
            Assert.Contains("cell \"Demo City\"", s[9]);
            Assert.Contains("button \"Moscow\"", s[10]);                            // 30 s: the current location
            Assert.DoesNotContain("Tutorial_cursor", s[10]);

            // TutorialShown is stored: the next start plays no tour and opens the place chosen.
            Assert.Equal("1", com.jalnovex.weather3d.PluginFacade.GetSetting(15));
            Assert.Contains("button \"Moscow\"", s[11]);
            Assert.DoesNotContain("Tutorial_cursor", s[11]);
            Game.NoError(output);
        }

        [Fact]
        public void ATouchStopsTheTour()
        {
            // At 9 s the tour is in fullscreen; a tap ends it, leaves fullscreen, and it is not shown again.
            string output = Game.Run("wait 9\nclick 360 700\nwait 2\nscreen\nwait 20\nscreen\nlevel Weather\nwait 3\nscreen", FirstRun);
            string[] s = Game.Screens(output);

            Assert.DoesNotContain("Tutorial_cursor", s[0]);
            Assert.Contains("button [InfoPanel_fullscreenIcon]", s[0]);
            Assert.Contains("button \"Demo City\"", s[0]);
            Assert.DoesNotContain("Tutorial_cursor", s[1]);   // the rest of the tour (the place list, the current location) never comes
            Assert.Contains("button \"Demo City\"", s[1]);
            Assert.DoesNotContain("cell \"Add location\"", s[1]);
            Assert.DoesNotContain("Tutorial_cursor", s[2]);
            Assert.Equal("1", com.jalnovex.weather3d.PluginFacade.GetSetting(15));
            Game.NoError(output);
        }

        [Fact]
        public void TimeScrub()
        {
            string output = Game.Run(
                "wait 1\ndrag 600 600 100 600\nwait 1\nscreen\n" +   // a swipe to the left: one day on
                TomorrowNoon + "\nwait 2\nscreen\n" +                  // the days strip: noon tomorrow
                "drag 360 400 360 800\nwait 1\nscreen\n" +           // pulled down: the view tilts, the panel hides
                "drag 360 800 360 400\nwait 1\nscreen\n" +           // pushed up: back
                Now + "\nwait 1\nscreen",
                FirstRun);
            string[] s = Game.Screens(output);

            Assert.Contains("button \"" + LongDay(1) + "\"", s[0]);
            Assert.Contains("button [InfoPanel_goNowIcon]", s[0]);

            // Info panel and scene follow the selected hour: 12:00 tomorrow is a thunderstorm in heavy rain at midday.
            Assert.Contains("button \"" + LongDay(1) + "\"", s[1]);
            Assert.Contains("label \"12\" at 0,96", s[1]);
            Assert.Contains("label \"Moderate or heavy rain in area with thunder\"", s[1]);
            Assert.Contains("button \"+14°\"", s[1]);
            Assert.Contains("label \"+15\" at 0,96", s[1]);
            Assert.Contains("label \"+10\" at 0,96", s[1]);
            Assert.Contains("button \"35 kph SW\"", s[1]);
            Assert.Contains("label [GUIBottomPanel_selection] at 180,1068", s[1]);
            Assert.Contains("renderer SkyHigh", s[1]);
            Assert.Contains("emitter Rain emit on emission 600", s[1]);
            Assert.Matches(@"object Sun at \(-?0\.0, 150\.0, -80\.0\)", s[1]);
            Assert.Contains("camera MainCamera rotation (0.0, 0.0, 0.0)", s[1]);
            Assert.Contains("cell \"Days\" selected at 0,996", s[1]);

            Assert.Matches(@"camera MainCamera rotation \(1\d\.\d, 0\.0, 0\.0\)", s[2]);
            Assert.Contains("cell \"Days\" selected at 0,1208", s[2]);
            Assert.DoesNotContain("GUIBottomPanel_selection", s[2]);
            Assert.Contains("cell \"Days\" selected at 0,996", s[3]);
            Assert.Contains("GUIBottomPanel_selection", s[3]);

            Assert.Contains("button \"" + LongDay(0) + "\"", s[4]);
            Assert.Matches("button \"\\d\\d:\\d\\d\" at 24,156", s[4]);
            Assert.DoesNotContain("InfoPanel_goNowIcon", s[4]);
            Assert.Contains("label \"Partly Cloudy\"", s[4]);
            Assert.Contains("renderer SkyLow", s[4]);
            Game.NoError(output);
        }

        [Fact]
        public void SceneFollowsTheSelectedHoursWeatherAndTimeOfDay()
        {
            string output = Game.Run(
                "wait 1\n" + TomorrowNight + "\nwait 3\nscreen\n" + TomorrowNoon + "\nwait 3\nscreen\n" +
                Day2Night + "\nwait 3\nscreen\n" + Day2Noon + "\nwait 3\nscreen\n" + Day3Afternoon + "\nwait 3\nscreen",
                FirstRun);
            string[] s = Game.Screens(output);
            string night = s[0], noon = s[1], fog = s[2], snow = s[3], clear = s[4];

            // Night: the sun low in the east, the moon high, stars lit, a dark sky. Noon: the sun overhead, no stars.
            Assert.Contains("label \"Light rain\"", night);
            Assert.InRange(SunX(night), -450, -440);
            Assert.Contains("object Moon at (55.6,", night);
            Assert.Contains("renderer particlesStars material Stars _TintColor=(0.39, 0.39, 0.39, 1.00)", night);
            Assert.Contains("_Tint=(0.23, 0.23, 0.23, 1.00)", night);
            Assert.Contains("emitter Rain emit on emission 250", night);
            Assert.Matches(@"object Sun at \(-?0\.0, 150\.0, -80\.0\)", noon);
            Assert.Contains("object Moon at (500.0, 150.0, -480.0)", noon);
            Assert.Contains("renderer particlesStars material Stars _TintColor=(0.00, 0.00, 0.00, 1.00)", noon);
            Assert.Contains("_Tint=(0.50, 0.50, 0.50, 1.00)", noon);

            // Overcast is the high cloud layer, fog thickens the fog and shortens the view, snow falls, a clear sky is clear.
            Assert.Contains("renderer SkyHigh", fog);
            Assert.Contains("label \"Fog\"", fog);
            Assert.Contains("renderer Fog material Fog _Color=(0.03, 0.03, 0.03, 0.90)", fog);
            Assert.Contains("fog end 250", fog);
            Assert.Contains("emitter Rain emit off", fog);
            Assert.Contains("label \"Heavy snow\"", snow);
            Assert.Contains("emitter Snow emit on emission 375", snow);
            Assert.Contains("renderer Snow material Snow _TintColor=(1.00, 1.00, 1.00, 1.00)", snow);
            Assert.Contains("renderer SkyClear", clear);
            Assert.DoesNotContain("renderer SkyHigh", clear);
            Assert.DoesNotContain("renderer Snow", clear);
            Assert.DoesNotContain("renderer Fog", clear);
            Assert.Contains("emitter Rain emit off", clear);
            Assert.Contains("light Sun on intensity 3.5", clear);
            foreach (string screen in s) Assert.DoesNotContain("renderer UnknownParticles", screen);
            Game.NoError(output);
        }

        [Fact]
        public void LightningStrikesInAThunderstormOnly()
        {
            string frames = string.Concat(Enumerable.Repeat("wait 0.0333\nscreen\n", 180));
            string storm = Game.Run("wait 1\n" + TomorrowNoon + "\n" + frames, FirstRun);
            string calm = Game.Run("wait 1\n" + Day3Afternoon + "\n" + frames, FirstRun);

            Assert.Contains(Game.Screens(storm), screen => screen.Contains("light Lightning on") && screen.Contains("renderer LightningPlane"));
            Assert.All(Game.Screens(calm), screen => Assert.Contains("light Lightning off", screen));
            Assert.All(Game.Screens(calm), screen => Assert.DoesNotContain("renderer LightningPlane", screen));
            Game.NoError(storm + calm);

            // The storm hour is left (a tap on Now) while a flash is lit, at each of the first flashes in turn:
            // the flash goes off with the storm.
            for (int flash = 1; flash <= 8; flash++)
            {
                Game.Run("wait 1\n" + TomorrowNoon, FirstRun);
                int seen = 0;
                for (int frame = 0; seen < flash && frame < 900; frame++)
                    if (Game.Continue("wait 0.0333\nscreen").Contains("light Lightning on")) seen++;
                Assert.Equal(flash, seen);
                string left = Game.Continue(Now + "\nwait 10\nscreen");
                Assert.Contains("light Lightning off", left);
                Assert.DoesNotContain("renderer Lightning", left);
                Game.NoError(left);
            }
        }

        [Fact]
        public void LockedDay()
        {
            // Moscow's weather comes through the weather loader; its fourth day is locked without PRO.
            string output = Game.Run("wait 2\nscreen\n" + Day3Noon + "\nwait 1\nscreen\nclick 520 433\nwait 1\nscreen", Moscow);
            string[] s = Game.Screens(output);

            Assert.Contains("button \"Moscow\"", s[0]);
            Assert.Contains("label [WeatherData_lockedIcon] at 566,1102", s[0]);
            Assert.DoesNotContain("at 540,1068", s[0]);   // no title or temperature on the fourth day

            Assert.Contains("label \"4th day is locked\"", s[1]);
            Assert.Contains("label \"Get the 3D Weather Unlocker to see the 4th day\"", s[1]);
            Assert.Contains("cell \"Later\" at 32,386", s[1]);
            Assert.Contains("cell \"Market\" at 360,386", s[1]);
            Assert.Contains("renderer UnknownParticles", s[1]);   // no weather is shown for it

            Assert.Contains("device: openUrl market://details?id=com.jalnovex.weather3d.unlocker", output);
            Assert.DoesNotContain("cell \"Market\"", s[2]);
            Assert.Contains("label [WeatherData_lockedIcon] at 566,1102", s[2]);   // still locked
            Game.NoError(output);
        }

        [Fact]
        public void LockedMessageClosesWithLaterOrLeavingTheDayAndComesBack()
        {
            string output = Game.Run(
                "wait 2\n" + Day3Noon + "\nwait 1\nclick 196 433\nwait 1\nscreen\n" +   // Later
                Day2Noon + "\nwait 1\n" + Day3Noon + "\nwait 1\nscreen\n" +            // away and back: shown again
                Day2Noon + "\nwait 1\nscreen",                                          // leaving the day closes it
                Moscow);
            string[] s = Game.Screens(output);

            Assert.DoesNotContain("4th day is locked", s[0]);
            Assert.DoesNotContain("device: openUrl", output);
            Assert.Contains("label \"4th day is locked\"", s[1]);
            Assert.DoesNotContain("4th day is locked", s[2]);
            Game.NoError(output);
        }

        [Fact]
        public void ProUnlocksTheFourthDay()
        {
            Game.Run("wait 1", Moscow);
            com.jalnovex.weather3d.PluginFacade.Pro = true;   // the unlocker is installed; the game is opened again
            string output = Game.Continue("level Weather\nwait 2\n" + Day3Noon + "\nwait 1\nscreen");
            string s = Game.Screens(output).Single();

            Assert.DoesNotContain("WeatherData_lockedIcon", s);
            Assert.DoesNotContain("4th day is locked", s);
            Assert.Matches("label \"\\w{3} \\d+\" at 540,1068", s);
            Assert.DoesNotContain("renderer UnknownParticles", s);
            Game.NoError(output);
        }
    }
}
