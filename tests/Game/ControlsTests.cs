// The Weather scene's controls (units, fullscreen, back key, menu, info panel taps),
// driven through the runner as a person uses them on the phone.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Plugin = com.jalnovex.weather3d.PluginFacade;

namespace Tests.Game
{
    /// <summary>
    /// Each test starts a fresh game through Run, plays a script of taps, keys and waits, then
    /// reads the printed screen dumps and device calls; dumps are indexed in the order of the
    /// script's "screen" commands.
    /// </summary>
    public class ControlsTests
    {
        // The phone is in Paris, so the current location resolves and its weather loads.
        const string Paris = Game.TutorialShown + "\n" + Game.DeviceGps + "48.85,2.35";
        /// <summary>
        /// Setting 9 holds the unit mask; with all sixteen bits set every unit starts metric, so
        /// the units test begins from Celsius and kph.
        /// </summary>
        const string AllMetric = Paris + "\nsetting 9 65535";

        // Screen pixels (720 x 1280, top-left origin) of the controls.
        const string Overflow = "click 672 48\nwait 1\n", ShareButton = "click 480 48\n", RefreshButton = "click 576 48\n";
        /// <summary>
        /// Each constant is a whole runner command ending in a newline, so constants can be joined
        /// into one script.
        /// </summary>
        const string Temperature = "click 508 172\n", Wind = "click 548 352\n", FullscreenButton = "click 672 144\n";
        const string ExitFullscreen = "click 672 48\n", Date = "click 200 134\n", LocalTime = "click 150 196\n", Updated = "click 100 266\n";
        /// <summary>
        /// A right-to-left swipe of 500 px across the middle of the screen moves the shown time
        /// away from now; this is what brings up the go-now icon the back-key tests look for.
        /// </summary>
        const string Future = "drag 600 700 100 700\nwait 1\n";
        /// <summary>
        /// The order matches the menu's rows from top to bottom and the y table in Entry; a release
        /// build shows the first nine, a debug build all eleven.
        /// </summary>
        static readonly string[] Entries = { "Share Weather", "Refresh", "Add location", "Remove", "Full screen", "Google Play",
                                             "Live Wallpaper", "Settings", "Feedback", "Send log", "Reload" };

        /// <summary>
        /// Opens the overflow menu and taps the named entry's row; for example "Remove" has index
        /// 3, so the tap lands at 516,438, and a name not in Entries gives index -1 and throws.
        /// </summary>
        static string Entry(string name)
        {
            int[] y = { 145, 243, 341, 438, 536, 634, 732, 829, 927, 1025, 1123 };
            return Overflow + "click 516 " + y[Array.IndexOf(Entries, name)] + "\nwait 1\n";
        }

        static string Run(string script, string settings = Paris, bool debug = false)
        {
            // The leading three-second wait lets the scene load Paris and its weather before the
            // script's first command.
            string output = Game.Run("wait 3\n" + script, settings, debug);
            // Any "error:" anywhere in the output fails the test, not only one at the start of a
            // line as in Game.NoError.
            Assert.DoesNotContain("error:", output);
            return output;
        }

        static string Button(string screen, string at)
        {
            // The space after the coordinates keeps "392,108" from matching a longer y such as
            // "392,1080"; the first matching button wins.
            Match m = Regex.Match(screen, "button \"([^\"]*)\"[^\\n]* at " + at + " ");
            Assert.True(m.Success, "no button at " + at + " in\n" + screen);
            return m.Groups[1].Value;
        }

        static string[] Cells(string screen)
        {
            // Yields the quoted text of each cell in screen order, leaving out the "Days" and
            // "Landmarks" cells so the rest can be compared with Entries.
            return Regex.Matches(screen, "cell \"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                .Where(t => t != "Days" && t != "Landmarks").ToArray();
        }

        static string[] DeviceLines(string output)
        {
            // Strips the 8-character "device: " prefix and any carriage return, leaving only the
            // plug-in calls the game made, in order.
            return output.Split('\n').Where(l => l.StartsWith("device: ")).Select(l => l.Substring(8).TrimEnd('\r')).ToArray();
        }

        // "Sunday, Dec 13" -> "12-13"
        static string MonthDay(string dateTitle)
        {
            // Only the part after the comma is parsed, with InvariantCulture so that English month
            // names parse; the year defaults and the format drops it.
            return DateTime.ParseExact(dateTitle.Split(',')[1].Trim(), "MMM d", CultureInfo.InvariantCulture).ToString("MM-dd");
        }

        // --- 1. Units ---

        [Fact]
        public void TapsOnTemperatureAndWindSwitchUnitsAndStoreTheMask()
        {
            // Three dumps: before any tap, after the temperature tap and after the wind tap.
            string[] s = Game.Screens(Run("screen\n" + Temperature + "wait 1\nscreen\n" + Wind + "wait 1\nscreen\n", AllMetric));

            Assert.Contains("label \"C\"", s[0]);
            Assert.Contains(" kph ", Button(s[0], "400,328"));
            Assert.Contains("label \"F\"", s[1]);
            // The temperature button's text must change when the unit flips to F.
            Assert.NotEqual(Button(s[0], "392,108"), Button(s[1], "392,108"));
            Assert.Contains(" kph ", Button(s[1], "400,328"));
            Assert.Contains(" mph ", Button(s[2], "400,328"));
            Assert.Equal("65529", Plugin.GetSetting(9)); // 0xFFFF without bit 1 (temperature) and bit 2 (wind)
        }

        // --- 2. Fullscreen ---

        [Fact]
        public void FullscreenButtonHidesBarsAndExitBringsThemBack()
        {
            // s[0] is in fullscreen and s[1] is after leaving it; the exit icon takes the top
            // bar's place at 632,8, while the enter icon sits lower at 632,104.
            string[] s = Game.Screens(Run(FullscreenButton + "wait 2\nscreen\n" + ExitFullscreen + "wait 2\nscreen\n"));

            Assert.DoesNotContain("button \"Paris\"", s[0]);
            Assert.DoesNotContain("GUIBottomPanel_background", s[0]);
            Assert.Contains("button [InfoPanel_exitFullscreenIcon] at 632,8 ", s[0]);
            Assert.Contains("button \"Paris\"", s[1]);
            Assert.Contains("label [GUIBottomPanel_background] at 0,1068 ", s[1]);
            Assert.Contains("button [InfoPanel_fullscreenIcon] at 632,104 ", s[1]);
            // Setting 11 stores whether fullscreen is on; after entering and leaving, it is back
            // to 0.
            Assert.Equal("0", Plugin.GetSetting(11));

            // A second Run resets the game and the plug-in store, so a single fullscreen tap from
            // a fresh start must store 1.
            Run(FullscreenButton + "wait 2\n");
            Assert.Equal("1", Plugin.GetSetting(11));
        }

        [Fact]
        public void StoredHiddenStatusBarStartsInFullscreen()
        {
            // Starts with setting 11 at 1, as a previous session would leave it.
            string screen = Game.Screens(Run("screen\n", Paris + "\nsetting 11 1"))[0];

            Assert.DoesNotContain("button \"Paris\"", screen);
            Assert.Contains("button [InfoPanel_exitFullscreenIcon] at 632,8 ", screen);
        }

        // --- 3. Back key ---

        [Fact]
        public void BackKeyAtRestMovesTheGameToTheBack()
        {
            string output = Run("key Escape\nwait 1\n");

            // With nothing open, Escape makes exactly one device call and nothing else.
            Assert.Equal(new[] { "moveTaskToBack" }, DeviceLines(output));
        }

        [Fact]
        public void BackKeyUndoesMenuThenFutureTimeThenFullscreenBeforeLeaving()
        {
            // Each Escape undoes one layer in turn: the menu (s[0] to s[1]), the future time
            // (s[2]) and fullscreen (s[3], after a two-second wait for the bars); only the last
            // Escape leaves.
            string output = Run(FullscreenButton + "wait 2\n" + Future + "key Menu\nwait 1\nscreen\n"
                + "key Escape\nwait 1\nscreen\nkey Escape\nwait 1\nscreen\nkey Escape\nwait 2\nscreen\nkey Escape\nwait 1\n");
            string[] s = Game.Screens(output);

            // Nine cells is the release menu, which is Entries without "Send log" and "Reload".
            Assert.Equal(9, Cells(s[0]).Length);
            Assert.Empty(Cells(s[1]));
            Assert.Contains("button [InfoPanel_goNowIcon]", s[1]);
            Assert.Contains("InfoPanel_exitFullscreenIcon", s[1]);
            Assert.DoesNotContain("InfoPanel_goNowIcon", s[2]);
            Assert.Contains("InfoPanel_exitFullscreenIcon", s[2]);
            Assert.Contains("button \"Paris\"", s[3]);
            // The first three Escapes made no device calls; only the fourth moved the task to the
            // back.
            Assert.Equal(new[] { "moveTaskToBack" }, DeviceLines(output));
            Assert.EndsWith("device: moveTaskToBack", output.TrimEnd());
        }

        [Fact]
        public void BackKeyClosesSearchBarAndMessageBoxFirst()
        {
            // "Remove" on the current location opens the "Can not remove" box, which is the
            // message box this test closes.
            string output = Run(Entry("Add location") + "screen\nkey Escape\nwait 1\nscreen\n"
                + Entry("Remove") + "screen\nkey Escape\nwait 1\nscreen\n");
            string[] s = Game.Screens(output);

            Assert.Contains("Enter city name here", s[0]);
            Assert.DoesNotContain("Enter city name here", s[1]);
            Assert.Contains("button \"Paris\"", s[1]);
            Assert.Contains("label \"Can not remove\"", s[2]);
            Assert.DoesNotContain("Can not remove", s[3]);
            // Neither Escape may leave the game, because each had something to close.
            Assert.Empty(DeviceLines(output));
        }

        // --- 4. Menu ---

        [Fact]
        public void OverflowButtonAndMenuKeyOpenTheMenuWithoutDebugEntries()
        {
            // The Menu key toggles the menu: the first press closes the menu the overflow button
            // opened, and the second opens it again.
            string[] s = Game.Screens(Run(Overflow + "screen\nkey Menu\nwait 1\nscreen\nkey Menu\nwait 1\nscreen\n"));

            Assert.Equal(Entries.Take(9), Cells(s[0]));
            Assert.Empty(Cells(s[1]));
            Assert.Equal(Entries.Take(9), Cells(s[2]));
        }

        [Fact]
        public void MenuTextsAreTranslatedOnEachOpening()
        {
            // The menu is opened and closed in English first; then setting 19 switches the
            // language and notify 3 tells the game, before the menu opens again.
            string[] s = Game.Screens(Run("key Menu\nwait 1\nkey Menu\nwait 1\nsetting 19 ru\nnotify 3\nwait 1\nscreen\nkey Menu\nwait 1\nscreen\n"));

            // The bar's share button keeps its English text until the menu is opened again.
            Assert.Contains("button \"Share Weather\" [share] at 432,0 ", s[0]);
            Assert.Equal("Поделиться погодой", Cells(s[1])[0]);
            // Index 7 is "Settings" in Entries order.
            Assert.Equal("Настройки", Cells(s[1])[7]);
            Assert.Contains("button \"Поделиться погодой\" [share] at 432,0 ", s[1]);
        }

        [Fact]
        public void ShareFlashesWhiteThenSharesScreenshotWithTheShownWeather()
        {
            string output = Run("screen\n" + ShareButton + "wait 0.3\nscreen\nwait 1\n");
            string[] s = Game.Screens(output);
            // Rebuilds the weather text the share should carry from the dump: the temperature, the
            // label of the info panel at 0,96 and the wind button.
            string shown = Button(s[0], "392,108") + "C, " + Regex.Match(s[0], "label \"([^\"]*)\" at 0,96 720x290").Groups[1].Value
                + ", Wind: " + Button(s[0], "400,328");

            // 0.3 s after the tap, a full-screen white image is still mostly opaque, with alpha
            // from 0.5 to 0.9.
            Assert.Matches("image \\[#ffffff\\] at 0,0 720x1280 alpha 0\\.[5-9]", s[1]);
            // The "\\n" in the expected text is a backslash followed by n, because each device
            // call is printed on a single line.
            Assert.Equal(new[] { "screenshot 3DWeather.png",
                "shareImage " + Application.persistentDataPath + "/3DWeather.png | Weather in Paris, France | Weather in Paris, France\\n"
                + shown + "\\nhttps://play.google.com/store/apps/details?id=com.jalnovex.weather3d" }, DeviceLines(output));
        }

        [Fact]
        public void ShareOfAnotherTimeAddsItsDayAndHour()
        {
            // The only dump is taken after the swipe, so its date and hour are those of the time
            // that gets shared.
            string output = Run(Future + "screen\n" + Entry("Share Weather") + "wait 0.5\n");
            string screen = Game.Screens(output)[0];
            // The hour is the label printed right after the go-now icon's button line.
            string hour = Regex.Match(screen, "button \\[InfoPanel_goNowIcon\\][^\\n]*\\n  label \"([^\"]*)\"").Groups[1].Value;

            Assert.NotEqual("", hour);
            Assert.Contains(" | Weather in Paris, France\\n" + Button(screen, "24,112") + " (" + hour + ")\\n" + Button(screen, "392,108") + "C, ",
                DeviceLines(output).Last());
        }

        [Fact]
        public void MenuEntriesDoTheirCommands()
        {
            // Refresh is tapped by its y of 243 with no wait, so the dump catches it still
            // loading; Remove, Full screen and Add location make no device calls.
            string output = Run(Entry("Google Play") + Entry("Live Wallpaper") + Entry("Settings") + Entry("Feedback")
                + Entry("Share Weather") + "wait 0.5\n"
                + Overflow + "click 516 243\nscreen\nwait 1\n"
                + Entry("Remove") + "screen\nkey Escape\nwait 1\n"
                + Entry("Full screen") + "wait 1\nscreen\n" + ExitFullscreen + "wait 2\n"
                + Entry("Add location") + "screen\n");
            string[] s = Game.Screens(output);
            string[] device = DeviceLines(output);

            Assert.Equal(new[] { "openUrl market://details?id=com.jalnovex.weather3d", "openWallpaper", "editSettings", "sendFeedbackByEmail",
                "screenshot 3DWeather.png" }, device.Take(5));
            Assert.StartsWith("shareImage ", device[5]);
            // There are exactly six calls: the share's screenshot and shareImage follow the four
            // entries' calls, and the later entries add none.
            Assert.Equal(6, device.Length);
            Assert.Equal("updating...", Button(s[0], "24,244"));
            Assert.Contains("label \"Can not remove\"", s[1]);
            Assert.Contains("InfoPanel_exitFullscreenIcon", s[2]);
            Assert.DoesNotContain("button \"Paris\"", s[2]);
            Assert.Contains("label \"Enter city name here\"", s[3]);
            Assert.Contains("keyboard \"\"", s[3]);
        }

        [Fact]
        public void BarRefreshButtonRefreshes()
        {
            string[] s = Game.Screens(Run(RefreshButton + "screen\nwait 1\nscreen\n"));

            Assert.Equal("updating...", Button(s[0], "24,244"));
            Assert.Equal("just updated", Button(s[1], "24,244"));
        }

        [Fact]
        public void DebugBuildAddsSendLogAndReload()
        {
            // The taps at y 1025 and 1123 are "Send log" and "Reload", entries 9 and 10 of the
            // debug menu; Reload runs after a swipe into the future.
            string output = Run("screen\n" + Overflow + "screen\nclick 516 1025\nwait 1\n" + Future + Overflow + "click 516 1123\nwait 0.1\nscreen\nwait 3\nscreen\n",
                debug: true);
            string[] s = Game.Screens(output);

            Assert.Equal(Entries, Cells(s[1]));
            Assert.Matches("^collectAndSendLogFile [1-9][0-9]* lines$", DeviceLines(output).Single());
            // 0.1 s into Reload, a black fade covers the screen.
            Assert.Matches("image \\[#000000\\] at 0,0 720x1280 alpha 0\\.[5-9]", s[2]);
            // After Reload the shown date equals the first dump's and the go-now icon is gone, so
            // the time is back to now.
            Assert.Equal(Button(s[0], "24,112"), Button(s[3], "24,112"));
            Assert.DoesNotContain("InfoPanel_goNowIcon", s[3]);
        }

        // --- 5. Info panel taps ---

        [Fact]
        public void InfoPanelDateTimeAndUpdatedTaps()
        {
            // Date, local time and updated are tapped one after another with no waits between
            // them.
            string output = Run("screen\n" + Date + LocalTime + Updated + "screen\n");
            string[] s = Game.Screens(output);
            string[] device = DeviceLines(output);

            // The updated tap adds no device call but starts a refresh, which shows as
            // "updating..." in s[1].
            Assert.Equal(2, device.Length);
            // The calendar call gets a four-digit year and the month-day of the shown date.
            Assert.Matches("^openCalendar \\d{4}-" + MonthDay(Button(s[0], "24,112")) + "$", device[0]);
            Assert.Equal("openAlarmClock", device[1]);
            Assert.Equal("updating...", Button(s[1], "24,244"));
        }

        [Fact]
        public void CalendarGetsTheSelectedDayLateInTheDay()
        {
            // A tap in the days strip at 356 px selects day 1 at 23:44 (356 / 720 * 4 = 1.978 days from today's midnight).
            string output = Run("click 356 1180\nwait 1\nscreen\n" + Date);
            string screen = Game.Screens(output)[0];

            // The selected day's date button gives the month-day the calendar call must carry.
            Assert.Matches("^openCalendar \\d{4}-" + MonthDay(Button(screen, "24,112")) + "$", DeviceLines(output).Single());
        }
    }
}
