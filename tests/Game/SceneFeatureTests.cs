// The Weather scene's landmarks, flag, billing, phone notifications, the other scenes and the debug overlay,
// played through the runner as a person would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using OnePF;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Each test runs the game with a command script and a starting settings string via Game.Run
    /// (or carries on a run with Game.Continue), splits the printed screens out with Game.Screens,
    /// and asserts on the text lines those screens hold; the helpers at the end read positions,
    /// rotations and the plug-in's log out of that text.
    /// </summary>
    public class SceneFeatureTests
    {
        /// <summary>
        /// Settings lines are joined with newlines: the tour is marked shown and the phone reports
        /// a position at Paris, so the run opens on Paris as the current location.
        /// </summary>
        const string Paris = Game.TutorialShown + "\n" + Game.DeviceGps + "48.85,2.35";
        /// <summary>
        /// Same shape as Paris, with the phone's position in Pristina.
        /// </summary>
        const string Pristina = Game.TutorialShown + "\n" + Game.DeviceGps + "42.66,21.17";
        // Taps: the title opens the place list (current location first, then the saved places and the demo city).
        const string PickFirstPlace = "click 150 48\nwait 1\nclick 300 144\nwait 3\n";
        /// <summary>
        /// The same list as PickFirstPlace, tapped one row lower (y 241 instead of 144), which
        /// lands on the demo city when the phone has no saved places.
        /// </summary>
        const string PickDemoCity = "click 150 48\nwait 1\nclick 300 241\nwait 3\n";
        /// <summary>
        /// Opens the landmarks tab; the tests then tap a landmark cell on the row at y 1170 (x 318
        /// for the Christmas tree, x 530 for the Statue of Liberty).
        /// </summary>
        const string LandmarksTab = "click 540 1030\nwait 0.5\n";
        /// <summary>
        /// These strings are matched verbatim against the runner's renderer line, so the offset
        /// must be written exactly as the runner prints it, with one decimal, a comma and a space.
        /// </summary>
        const string FranceCell = "_MainTex=flags_sheet_03 offset (0.8, 0.8)";   // FRA, 76th of the order: sheet 3, cell 3
        const string DemoCell = "_MainTex=flags_sheet_10 offset (0.8, 0.5)";     // DEMO, 252nd: sheet 10, cell 11
        const string FinishCell = "_MainTex=flags_sheet_10 offset (0.5, 0.5)";   // FINISH (no code), 251st: sheet 10, cell 10

        [Fact]
        public void ChoosingALandmarkRaisesItSinksTheOldOneAndThePlaceShowsItAgain()
        {
            // The first screen is taken straight after the tap so it catches the swap
            // mid-animation; the second, 2 s later, shows where it settles.
            string output = Game.Run("wait 3\n" + LandmarksTab + "click 318 1170\nscreen\nwait 2\nscreen\n"
                                     + PickDemoCity + "screen\n" + PickFirstPlace + "screen\n", Paris);

            string[] s = Game.Screens(output);
            // The asserts below read screens by index, so exactly four screens must have been
            // printed.
            Assert.Equal(4, s.Length);
            // Just after the tap the tree is rising and the flag still sinking; then only the tree stands.
            Assert.True(Landmark(s[0], "Christmas tree").On && Landmark(s[0], "Christmas tree").Y < -150);
            Assert.True(Landmark(s[0], "Flags").On && Landmark(s[0], "Flags").Y > -50 && Landmark(s[0], "Flags").Y < 0);
            // A Y above -1 means the tree has risen all the way, to about 0.
            Assert.True(Landmark(s[1], "Christmas tree").On && Landmark(s[1], "Christmas tree").Y > -1);
            Assert.False(Landmark(s[1], "Flags").On);
            // The demo city has no choice saved: the default Flags; back at Paris its tree shows and is the selected button.
            Assert.True(Landmark(s[2], "Flags").On && !Landmark(s[2], "Christmas tree").On);
            Assert.Contains("button \"Paris\"", s[3]);
            Assert.True(Landmark(s[3], "Christmas tree").On && !Landmark(s[3], "Flags").On);
            // The tree cell is still marked selected after visiting the demo city, so the choice
            // is kept for each place separately.
            Assert.Contains("cell \"Christmas tree\" [landmark_christmas_tree] selected", s[3]);
            Game.NoError(output);
        }

        [Fact]
        public void TheFlagShowsThePlacesCountryCellTurnedToTheWindAndWaves()
        {
            // The last three screens are 0.1 s apart so the cloth's depth can be compared from one
            // moment to the next.
            string output = Game.Run("wait 3\nscreen\n" + PickDemoCity + "screen\nwait 0.1\nscreen\nwait 0.1\nscreen\nwait 0.1\nscreen\n", Paris);

            string[] s = Game.Screens(output);
            Assert.Contains("renderer Flag_quad material Flag _Color=(1.00, 1.00, 1.00, 1.00) " + FranceCell, s[0]);
            // The demo city's code DEMO has its own cell, so the French flag does not stay up.
            Assert.Contains("renderer Flag_quad material Flag _Color=(1.00, 1.00, 1.00, 1.00) " + DemoCell, s[1]);
            // The renderer named double carries the same cell as the quad, so both must change
            // together.
            Assert.Contains("renderer double material Flag _Color=(1.00, 1.00, 1.00, 1.00) " + DemoCell, s[1]);
            // Turned to the wind the info panel shows (16-point sectors of 22.5 degrees).
            string direction = Regex.Match(s[1], "button \"\\d+ [km]ph ([NESW]+)\"").Groups[1].Value;
            // The index of the compass point times 22.5 gives the wind's bearing: for example "SW"
            // is index 10, which gives 225 degrees.
            float wind = Array.IndexOf(new[] { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" }, direction) * 22.5f;
            // DeltaAngle handles the wrap at 360, so a yaw of 350 against a wind of 0 counts as
            // 10. The 12-degree limit is just over half a sector (11.25).
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(Mesh(s[1], "Flag_quad").Yaw, wind)) <= 12, direction + " vs " + Mesh(s[1], "Flag_quad").Yaw);
            // Waving: the cloth's shape changes from one moment to the next.
            Assert.True(s.Skip(1).Select(x => Mesh(x, "Flag_quad").Depth).Distinct().Count() > 1);
            Game.NoError(output);
        }

        [Fact]
        public void ACountryWithNoCodeShowsTheFinishCellAndIsReportedOnce()
        {
            // Kosovo has no ISO 3166-1 code; it stays reported after a visit to another place.
            string output = Game.Run("wait 3\nscreen\n" + PickDemoCity + PickFirstPlace + "screen\n", Pristina);

            string[] s = Game.Screens(output);
            Assert.Contains("button \"Pristina\"", s[0]);
            Assert.Contains("renderer Flag_quad material Flag _Color=(1.00, 1.00, 1.00, 1.00) " + FinishCell, s[0]);
            Assert.Contains("button \"Pristina\"", s[1]);
            // Assert.Single checks that exactly one log line equals this event, so the return to
            // Pristina must not report the country a second time.
            Assert.Single(PluginLog(), "event 1 country=Kosovo");
            Game.NoError(output);
        }

        [Fact]
        public void AtStartTheInventoryIsQueriedUnpaidOwnsNothingAndTheLandmarksStillShow()
        {
            // The tap at 530,1170 is on the Statue of Liberty cell.
            string output = Game.Run("wait 1\n" + LandmarksTab + "click 530 1170\nwait 2\nscreen\n", Paris);

            Assert.Contains("u=Billing.Init.2", PluginLog());
            Assert.Contains("u=Inventory: ", PluginLog());
            // An empty stored list means the inventory query found nothing owned.
            Assert.Equal("", PlayerPrefs.GetString("purchased_items"));
            // The first commit gates no landmark (Landmark.purchased is always true, nothing shows BuyLandmark): an unpaid
            // Statue of Liberty shows and nothing is bought.
            Assert.True(Landmark(Game.Screens(output)[0], "Statue of Liberty").On);
            Assert.DoesNotContain("device: purchase", output);
            Game.NoError(output);
        }

        [Fact]
        public void OwnedItemsAreCachedAndAFailedQueryFallsBackToTheCache()
        {
            // Starts a run so that Continue can go on from it; the scene is then loaded again so
            // the inventory is queried with the owned items set for the test.
            Game.Run("wait 0.5", Paris);
            OpenIAB.SetOwnedSkusForTest("Christmas tree");
            string output = Game.Continue("level Weather\nwait 0.5\n");
            // The cache stores each owned item on its own line, each line ending in a newline.
            Assert.Equal("Christmas tree\n", PlayerPrefs.GetString("purchased_items"));

            OpenIAB.SetOwnedSkusForTest();
            // With nothing owned and the query failing, the stored list must stay as it was rather
            // than be cleared.
            OpenIAB.QueryInventoryFailsForTest = true;
            output += Game.Continue("level Weather\nwait 0.5\n");
            Assert.Equal("Christmas tree\n", PlayerPrefs.GetString("purchased_items"));
            Assert.Contains("u=get purchased items from cache: Christmas tree\n", PluginLog());
            Game.NoError(output);
        }

        [Fact]
        public void ALanguageChangeOnThePhoneRebuildsTheTexts()
        {
            // Setting 19 is changed and notification 3 is sent, which the test ties to the phone's
            // language; the tap at 672,48 opens a list whose cell text must be translated too.
            string output = Game.Run("wait 3\nsetting 19 ru\nnotify 3\nwait 2\nscreen\nclick 672 48\nwait 1\nscreen\n", Paris);

            string[] s = Game.Screens(output);
            Assert.Contains("label \"Сегодня, ", s[0]);
            // The wind label's compass letters are Cyrillic as well.
            Assert.Matches("button \"\\d+ \\S+ [СЮЗВ]+\"", s[0]);
            Assert.Contains("button \"только что\"", s[0]);
            Assert.Contains("cell \"Обновить\"", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void ALanguageChangeDuringALoadShowsOnceTheLoadEnds()
        {
            // The change comes 0.1 s into the start, while the place is still loading; the assert
            // searches the whole output, not one screen.
            string output = Game.Run("wait 0.1\nsetting 19 ru\nnotify 3\nwait 2\nscreen\n", Paris);

            Assert.Contains("label \"Сегодня, ", output);
            Game.NoError(output);
        }

        [Fact]
        public void TheLanguageFallsBackFromRegionToLanguageToDefault()
        {
            // ru-RU has no file of its own and falls back to ru; "default" gives English; xx fails
            // and falls back to English even though ru was set just before it.
            string output = Game.Run("wait 3\nsetting 19 ru-RU\nnotify 3\nwait 2\nscreen\n"
                                     + "setting 19 default\nnotify 3\nwait 2\nscreen\n"
                                     + "setting 19 ru\nnotify 3\nwait 2\nsetting 19 xx\nnotify 3\nwait 2\nscreen\n", Paris);

            string[] s = Game.Screens(output);
            Assert.Contains("label \"Сегодня, ", s[0]);
            Assert.Contains("label \"Today, ", s[1]);
            // NoError is not called in this test, because the xx step prints this error on
            // purpose.
            Assert.Contains("error: Error:[TextManager] Languages/xx.po file not found.", output);
            Assert.Contains("label \"Today, ", s[2]);
        }

        [Fact]
        public void AProStatusChangeRefreshesTheWeatherAndUnlocksTheFourthDay()
        {
            // Paris is a real place, so its fourth day starts out locked.
            string output = Game.Run("wait 3\nscreen\n", Paris);
            Assert.Contains("[WeatherData_lockedIcon]", output);

            // Pro is a static flag, so setting it takes effect in the run that is continued after
            // this line.
            com.jalnovex.weather3d.PluginFacade.Pro = true;
            output = Game.Continue("notify 2\nwait 2\nscreen\n");
            Assert.DoesNotContain("[WeatherData_lockedIcon]", output);
            // Four day titles (the first one prefixed "Today, ") show that the fourth day has its
            // title back.
            Assert.Equal(4, Regex.Matches(output, "label \"(Today, )?[A-Z][a-z][a-z] \\d+\"").Count);
            Game.NoError(output);
        }

        [Fact]
        public void APlaceListChangeOnThePhoneReloadsTheList()
        {
            // Only the tour flag is set, with no phone position; setting 100 is then given Paris's
            // coordinates, and notification 1 must make the place list reload.
            string output = Game.Run("wait 2\nsetting 100 48.85,2.35\nnotify 1\nwait 3\nclick 150 48\nwait 1\nscreen\n", Game.TutorialShown);

            Assert.Contains("cell \"Paris\" [ActionBar_currentLocationIcon]", output);
            Assert.Contains("button \"Paris\"", output);
            Game.NoError(output);
        }

        [Fact]
        public void TheOtherScenesRunAndTheDebugBuildShowsItsOverlay()
        {
            // debug: true turns on the overlay. The two Earth screens are 1 s apart, and the tap
            // at 696,50 in the iTween scene opens a link.
            string output = Game.Run("wait 1\nscreen\nlevel Earth\nwait 1\nscreen\nwait 1\nscreen\nlevel iTween\nwait 0.5\nscreen\nclick 696 50\n",
                                     Paris, debug: true);

            string[] s = Game.Screens(output);
            Assert.Contains("text FrameRate \"FPS: 30\"", s[0]);
            Assert.Contains("text DebugText \"", s[0]);
            // The Earth system turns at its 10 degrees a second.
            Assert.InRange(Mathf.DeltaAngle(Mesh(s[1], "Earth").Yaw, Mesh(s[2], "Earth").Yaw), 9f, 11f);
            Assert.Contains("label \"iTween can spin, shake, punch, move", s[3]);
            Assert.Contains("device: openUrl http://itween.pixelplacement.com", output);
            Game.NoError(output);
        }

        [Fact]
        public void AReleaseBuildHidesTheDebugTextAndFrameRate()
        {
            // Without debug: true, the same script must print neither overlay text.
            string output = Game.Run("wait 1\nscreen\n", Paris);

            Assert.DoesNotContain("text DebugText", output);
            Assert.DoesNotContain("text FrameRate", output);
            Game.NoError(output);
        }

        // --- reading what the runner printed ---

        /// <summary>The lines the plug-in's log holds (what `Send log` would send), analytics events among them.</summary>
        static List<string> PluginLog()
        {
            // The log is a private static field read by reflection. If the field is renamed,
            // GetField returns null and this line throws.
            var field = typeof(com.jalnovex.weather3d.PluginFacade).GetField("_Log", BindingFlags.NonPublic | BindingFlags.Static);
            // The copy freezes the log's lines at the moment of reading, so later writes do not
            // change what the test checks.
            return new List<string>((List<string>)field.GetValue(null));
        }

        static (float Y, bool On) Landmark(string screen, string name)
        {
            // Group 1 is the second coordinate (Y) of the landmark's position, and group 2 is
            // whether its Objects are on or off.
            Match m = Regex.Match(screen, "landmark " + name + " at \\([-\\d.]+, ([-\\d.]+), [-\\d.]+\\) active Objects (on|off)");
            Assert.True(m.Success, "no landmark " + name);
            // InvariantCulture makes "." the decimal separator whatever the machine's culture is.
            return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), m.Groups[2].Value == "on");
        }

        static (float Yaw, float Depth) Mesh(string screen, string name)
        {
            // Group 1 is the second rotation angle (the yaw); group 2 is the depth the runner
            // prints for the mesh.
            Match m = Regex.Match(screen, "mesh " + name + " rotation \\([-\\d.]+, ([-\\d.]+), [-\\d.]+\\) depth ([-\\d.]+)");
            Assert.True(m.Success, "no mesh " + name);
            return (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
        }
    }
}
