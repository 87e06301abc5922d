// Through the runner: search and add a place, choose one, a real place's weather, refresh,
// remove, the current location and the place list changed on the phone, with the loaders' status and error
// paths as the game shows them (searching box, cancel, not found, offline, no position).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Every test calls Game.Run with its own starting state, so each begins from a fresh phone;
    /// s[i] is the i-th "screen" dump of that run.
    /// </summary>
    public class PlacesTests
    {
        // The phone is in Paris (the nearest place of the table to 48.9,2.4).
        const string InParis = Game.TutorialShown + "\n" + Game.DeviceGps + "48.9,2.4";
        /// <summary>
        /// Setting 101 switches the phone's network off (0) or on (1) while a script runs.
        /// </summary>
        const string Offline = "setting 101 0";
        const string Online = "setting 101 1";

        /// <summary>
        /// Tapping the place name in the top bar opens the place list.
        /// </summary>
        const string Title = "click 140 48";
        const string RefreshButton = "click 576 48";
        // The menu (Menu key) in a release build: Share, Refresh, Add location, Remove, ...
        const string AddLocation = "key Menu\nwait 1\nclick 500 340\nwait 1";
        /// <summary>
        /// Taps the fourth row, "Remove"; callers add their own wait.
        /// </summary>
        const string Remove = "key Menu\nwait 1\nclick 500 440";
        // The place list's rows, 97 high from under the bar.
        static string Row(int i) { return "click 300 " + (144 + 97 * i); }
        // The search bar: back, clear, the searching box, the error box's buttons.
        const string SearchBack = "click 40 48";
        const string SearchClear = "click 664 48";
        const string SearchingBox = "click 400 200";
        /// <summary>
        /// The error box's left (Ok) and right (Repeat) buttons share one row at y 370.
        /// </summary>
        const string SearchOk = "click 400 370";
        const string SearchRepeat = "click 550 370";
        // The action bar's message box: left (Cancel, GPS Settings, Ok) and right (Repeat) buttons.
        const string BoxLeft = "click 200 430";
        const string BoxRight = "click 520 430";

        // The place list's entries, top to bottom, with their icons.
        static string[] PlaceList(string screen)
        {
            // Keeps the cell lines that carry an ActionBar icon and cuts each one to its quoted
            // name and icon, e.g. "\"Paris\" [ActionBar_currentLocationIcon]"; the 7 skips the "
            // cell " prefix.
            return screen.Split('\n').Where(l => l.StartsWith("  cell ") && l.Contains("[ActionBar_"))
                .Select(l => l.Substring(7, l.IndexOf(" at ") - 7)).ToArray();
        }

        // The flag's texture cell: the Flags landmark shows the shown place's country.
        static string FlagLine(string screen)
        {
            // Single fails the test if the dump has no flag renderer or more than one.
            string line = screen.Split('\n').Single(l => l.StartsWith("  renderer Flag_quad "));
            Assert.Contains("_MainTex=", line);
            // The whole line is returned so that the flag textures of two dumps can be compared as
            // text.
            return line;
        }

        [Fact]
        public void SearchAndAddAPlace()
        {
            // The dumps are: the empty search bar, the search in progress right after typing, the
            // result after two seconds, and the place list.
            string output = Game.Run(AddLocation + "\nscreen\ntype Tokyo\nscreen\nwait 2\nscreen\n" + Title + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"Enter city name here\"", s[0]);
            Assert.Contains("keyboard \"\"", s[0]);
            Assert.Contains("button \"Searching for location...\"", s[1]);
            Assert.Contains("label \"Please wait\"", s[1]);
            // The one match is added and shown at once, with its weather.
            Assert.DoesNotContain("Searching", s[2]);
            Assert.Contains("button \"Tokyo\" at 88,0", s[2]);
            Assert.Contains("button \"just updated\"", s[2]);
            Assert.Contains("label \"Today, ", s[2]);
            // The added place goes right after the current location and before the demo city and
            // the "Add location" row.
            Assert.Equal(new[] { "\"Paris\" [ActionBar_currentLocationIcon]", "\"Tokyo\" [ActionBar_locationIcon]",
                "\"Demo City\" [ActionBar_locationIcon]", "\"Add location\" [ActionBar_addLocationIcon]" }, PlaceList(s[3]));
            Game.NoError(output);
        }

        [Fact]
        public void SeveralMatchesAreListedWithRegionOrCoordinatesAndThePickedOneAdded()
        {
            // "Add location" at the end of the place list opens the search bar too.
            string output = Game.Run(Title + "\nwait 1\n" + Row(2) + "\nwait 1\ntype mo\nwait 1\nscreen\n" + Row(1) + "\nwait 2\nscreen", InParis);
            string[] s = Game.Screens(output);

            // Result rows are 113 px apart; a match with a region shows the region with the
            // country, and one without shows its coordinates.
            Assert.Contains("cell \"Moscow, Moscow\\nRussia\" at 104,96", s[0]);
            Assert.Contains("cell \"Monaco, Monaco\\n43°44'18\"N 7°25'29\"E\" at 104,209", s[0]);
            Assert.Contains("button \"Monaco\" at 88,0", s[1]);
            // Only the picked match is added.
            Assert.DoesNotContain("Moscow", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void NoMatchSaysLocationNotFoundAndOkGoesBackToTyping()
        {
            // The Ok tap closes the error box and leaves the typed name in the field.
            string output = Game.Run(AddLocation + "\ntype Atlantis\nwait 1\nscreen\n" + SearchOk + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"Location not found\"", s[0]);
            Assert.Contains("label \"Enter location name in English please\"", s[0]);
            Assert.Contains("label [SearchBar_errorUnknown]", s[0]);
            Assert.Contains("cell \"Ok\"", s[0]);
            Assert.DoesNotContain("Location not found", s[1]);
            Assert.Contains("keyboard \"Atlantis\"", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void ATapOnTheSearchingBoxCancelsTheSearch()
        {
            // The cancel tap lands while the search is still running; back then closes the bar,
            // and the place list is checked for anything added.
            string output = Game.Run(AddLocation + "\ntype Tokyo\n" + SearchingBox + "\nwait 1\nscreen\n" + SearchBack
                + "\nwait 1\n" + Title + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            // Back to typing the same name, with no error box; nothing was found or added.
            Assert.DoesNotContain("Searching for location", s[0]);
            Assert.DoesNotContain("Unknown error", s[0]);
            Assert.Contains("keyboard \"Tokyo\"", s[0]);
            // While the search bar is open, the bar's title shows the typed name.
            Assert.Contains("button \"Tokyo\" at 120,0", s[0]);
            Assert.Contains("button \"Paris\" at 88,0", s[1]);
            Assert.Equal(new[] { "\"Paris\" [ActionBar_currentLocationIcon]", "\"Demo City\" [ActionBar_locationIcon]",
                "\"Add location\" [ActionBar_addLocationIcon]" }, PlaceList(s[1]));
            Game.NoError(output);
        }

        [Fact]
        public void OfflineSearchOffersRepeatWhichSearchesAgain()
        {
            // The network is off before typing and on again before Repeat, so only the repeated
            // search can succeed.
            string output = Game.Run(AddLocation + "\n" + Offline + "\ntype Oslo\nwait 1\nscreen\n" + Online + "\n" + SearchRepeat + "\nwait 2\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"No Internet connection\"", s[0]);
            Assert.Contains("label \"Please check your Internet connection\"", s[0]);
            Assert.Contains("cell \"Cancel\"", s[0]);
            Assert.Contains("cell \"Repeat\"", s[0]);
            Assert.Contains("button \"Oslo\" at 88,0", s[1]);
            Assert.Contains("button \"just updated\"", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void ClearEmptiesTheFieldAndBackClosesTheBar()
        {
            // The field is cleared after a failed search, once its error box has been closed.
            string output = Game.Run(AddLocation + "\ntype Atlantis\nwait 1\n" + SearchOk + "\nwait 1\n" + SearchClear + "\nscreen\n"
                + SearchBack + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"Enter city name here\"", s[0]);
            Assert.Contains("keyboard \"\"", s[0]);
            Assert.DoesNotContain("Atlantis", s[0]);
            Assert.DoesNotContain("SearchBar_", s[1]);
            Assert.Contains("button \"Paris\" at 88,0", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void ChooseAPlace()
        {
            // Tokyo is added first, so the flag in s[0] is Tokyo's; row 2 of the list then picks
            // the demo city.
            string output = Game.Run(AddLocation + "\ntype Tokyo\nwait 3\nscreen\n" + Title + "\nwait 1\nscreen\n" + Row(2)
                + "\nwait 0.3\nscreen\nwait 2\nscreen", InParis);
            string[] s = Game.Screens(output);

            // Current location first, saved places, the demo city, "Add location".
            Assert.Equal(new[] { "\"Paris\" [ActionBar_currentLocationIcon]", "\"Tokyo\" [ActionBar_locationIcon]",
                "\"Demo City\" [ActionBar_locationIcon]", "\"Add location\" [ActionBar_addLocationIcon]" }, PlaceList(s[1]));
            // The screen fades, then the demo city shows with its own weather and flag.
            Assert.Contains("image [#000000] at 0,0 720x1280", s[2]);
            Assert.Contains("button \"Demo City\" at 88,0", s[3]);
            Assert.Contains("label \"Partly Cloudy\"", s[3]);
            // The flag's texture follows the shown place, so it differs between the two places.
            Assert.NotEqual(FlagLine(s[0]), FlagLine(s[3]));
            Game.NoError(output);
        }

        [Fact]
        public void ALongPlaceListScrollsAndATapThatShakesALittleStillChoosesARow()
        {
            // This first run only loads the game; the places below are added straight to the
            // phone's store, and Continue goes on with the same game.
            Game.Run("wait 1", InParis);
            // Twelve more places saved on the phone: the list is longer than the screen.
            new com.jalnovex.weather3d.LocationsManager(null).addLocations(Servers.JsonLLText.Write(
                Servers.Places.All.Where(p => p.Name != "Paris").Take(12).Select(p => p.ToJsonItem(false)).ToList()));
            // notify 1 tells the game its list changed; the 400 px upward drag scrolls the list,
            // and the 3 px drag that follows must still count as a tap.
            string output = Game.Continue("notify 1\nwait 1\n" + Title + "\nwait 1\ndrag 300 900 300 500\nwait 1\nscreen\n"
                + "drag 300 530 303 533\nwait 2\nscreen");
            string[] s = Game.Screens(output);

            Assert.DoesNotContain("cell \"Paris\"", s[0]); // scrolled past the first rows
            // Finds the row under y 530 in the scrolled dump: its top is at most 530 and its top
            // plus the 97 px row height lies past 530.
            string tapped = s[0].Split('\n').Single(l => l.StartsWith("  cell ") && l.Contains(" at 88,") && CellTop(l) <= 530 && CellTop(l) + 97 > 530);
            // The name is the quoted text before the icon tag, and the title must show it after
            // the tap.
            Assert.Contains("button " + tapped.Substring(7, tapped.IndexOf(" [") - 7) + " at 88,0", s[1]);
            Game.NoError(output);
        }

        /// <summary>
        /// Reads the y after " at 88,", for example 478 from "... at 88,478 ...".
        /// </summary>
        static int CellTop(string line) { return int.Parse(line.Split(" at 88,")[1].Split(' ')[0]); }

        [Fact]
        public void WeatherOfARealPlaceInItsLocalTime()
        {
            // Honolulu (UTC-10) is far from the machine's zone; its days and clock are its own.
            string output = Game.Run(AddLocation + "\ntype Honolulu\nwait 3\nscreen", InParis);
            string s = Game.Screens(output).Single();
            // Honolulu's local time is UTC minus ten hours; Game.Run repeats any run that crosses
            // a minute, so RunAt's minute still matches the clock shown.
            DateTime local = Game.RunAt.AddHours(-10);

            Assert.Contains("button \"Honolulu\" at 88,0", s);
            Assert.Contains("button \"" + local.ToString("dddd, MMM d", CultureInfo.InvariantCulture) + "\"", s);
            Assert.Contains("button \"" + local.ToString("HH:mm", CultureInfo.InvariantCulture) + "\" at 24,156", s);
            // The days strip starts with today at x 0 and puts the next day at x 180.
            Assert.Contains("label \"Today, " + local.ToString("ddd d", CultureInfo.InvariantCulture) + "\" at 0,1068", s);
            Assert.Contains("label \"" + local.AddDays(1).ToString("ddd d", CultureInfo.InvariantCulture) + "\" at 180,1068", s);
            Assert.Matches("button \"[+-]?\\d+°\"", s);
            Assert.Matches("button \"\\d+ kph [NESW]+\"", s);
            Assert.Contains("button \"just updated\"", s);
            // A real place's fourth day is locked without PRO.
            Assert.Contains("label [WeatherData_lockedIcon] at 566,1102", s);
            Game.NoError(output);
        }

        [Fact]
        public void RefreshSpinsWhileLoadingAndASecondTapCancels()
        {
            // The second tap comes right after the first dump with no wait, while the load is
            // still running.
            string output = Game.Run("wait 1\n" + RefreshButton + "\nwait 0.1\nscreen\n" + RefreshButton + "\nscreen\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("button \"updating...\"", s[0]);
            Assert.Contains("label \"Refresh\" [refresh]", s[0]);
            // While loading, the refresh icon is not drawn at its resting box of 528,0 96x96; it
            // is back there in s[2].
            Assert.DoesNotContain("label \"Refresh\" [refresh] at 528,0 96x96", s[0]);
            // Canceled before the load could end: no longer updating, and no error shown.
            Assert.DoesNotContain("updating...", s[1]);
            Assert.Contains("label \"Refresh\" [refresh] at 528,0 96x96", s[2]);
            Assert.Contains("button \"just updated\"", s[2]);
            Assert.DoesNotContain("Error refreshing", s[2]);
            Game.NoError(output);
        }

        [Fact]
        public void AFailedRefreshShowsErrorRefreshingAndRepeatLoadsAgain()
        {
            // Four dumps: the error box from an offline refresh, the moment right after Repeat, a
            // second later, and the screen after Cancel on a second failed refresh.
            string output = Game.Run("wait 1\n" + Offline + "\n" + RefreshButton + "\nwait 1\nscreen\n" + Online + "\n" + BoxRight
                + "\nwait 0.1\nscreen\nwait 1\nscreen\n" + Offline + "\n" + RefreshButton + "\nwait 1\n" + BoxLeft + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"Error refreshing\" at 32,96", s[0]);
            Assert.Contains("label \"Please check your Internet connection\"", s[0]);
            Assert.Contains("cell \"Cancel\" at 32,386", s[0]);
            Assert.Contains("cell \"Repeat\" at 360,386", s[0]);
            Assert.Contains("button \"updating...\"", s[1]);
            Assert.DoesNotContain("Error refreshing", s[2]);
            Assert.Contains("button \"just updated\"", s[2]);
            // Cancel only closes the box; the weather shown stays.
            Assert.DoesNotContain("Error refreshing", s[3]);
            Assert.Contains("button \"Paris\" at 88,0", s[3]);
            Assert.Contains("label \"Today, ", s[3]);
            Game.NoError(output);
        }

        [Fact]
        public void RemoveTakesTheShownPlaceOffAndGoesToTheCurrentLocation()
        {
            // Oslo is added and shown, then removed while it is the shown place.
            string output = Game.Run(AddLocation + "\ntype Oslo\nwait 3\nscreen\n" + Remove + "\nwait 2\nscreen\n" + Title + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("button \"Oslo\" at 88,0", s[0]);
            Assert.Contains("button \"Paris\" at 88,0", s[1]);
            Assert.Contains("button \"just updated\"", s[1]);
            Assert.Equal(new[] { "\"Paris\" [ActionBar_currentLocationIcon]", "\"Demo City\" [ActionBar_locationIcon]",
                "\"Add location\" [ActionBar_addLocationIcon]" }, PlaceList(s[2]));
            Game.NoError(output);
        }

        [Fact]
        public void TheCurrentLocationCannotBeRemovedAndSaysSo()
        {
            // Remove is tapped right after start, while the shown place is the current location.
            string output = Game.Run("wait 1\n" + Remove + "\nwait 1\nscreen\n" + Title + "\nwait 1\nscreen", InParis);
            string[] s = Game.Screens(output);

            Assert.Contains("label \"Can not remove\" at 32,96", s[0]);
            Assert.Contains("label \"Current location can not be removed\"", s[0]);
            Assert.Contains("cell \"Ok\" at 32,386", s[0]);
            Assert.Contains("button \"Paris\" at 88,0", s[0]);
            Assert.Equal("\"Paris\" [ActionBar_currentLocationIcon]", PlaceList(s[1])[0]);
            Game.NoError(output);
        }

        [Fact]
        public void TheCurrentLocationIsTheNearestPlaceToThePhone()
        {
            // With the phone near Paris, the date shown is the one at UTC plus one hour.
            string output = Game.Run("wait 1\nscreen", InParis);
            string s = Game.Screens(output).Single();

            Assert.Contains("button \"Paris\" at 88,0", s);
            Assert.Contains("button \"" + Game.RunAt.AddHours(1).ToString("dddd, MMM d", CultureInfo.InvariantCulture) + "\"", s);
            Assert.Contains("button \"just updated\"", s);
            Assert.Contains("label \"Today, ", s);
            Game.NoError(output);
        }

        [Fact]
        public void WithoutAPositionTheLoadFailsWithGpsSettingsAndRepeat()
        {
            // No position is set at start; the left box button (GPS Settings) opens the phone's
            // settings, then a refresh, a position near Oslo and the right button (Repeat) load
            // again.
            string output = Game.Run("wait 1\nscreen\n" + BoxLeft + "\nwait 1\n" + RefreshButton + "\nwait 1\n" + Game.DeviceGps + "59.9,10.7\n"
                + BoxRight + "\nwait 2\nscreen", Game.TutorialShown);
            string[] s = Game.Screens(output);

            // While no position is known, the title reads "Navigating...".
            Assert.Contains("button \"Navigating...\" at 88,0", s[0]);
            Assert.Contains("label \"Can't detect location\" at 32,96", s[0]);
            Assert.Contains("label \"Please enable location services\"", s[0]);
            Assert.Contains("cell \"GPS Settings\" at 32,386", s[0]);
            Assert.Contains("cell \"Repeat\" at 360,386", s[0]);
            Assert.Contains("button \"not updated\"", s[0]);
            // The GPS Settings tap must make this device call.
            Assert.Contains("device: openLocationSystemSettings", output);
            // Repeat once the phone knows where it is: the nearest place (Oslo) and its weather.
            Assert.Contains("button \"Oslo\" at 88,0", s[1]);
            Assert.Contains("button \"just updated\"", s[1]);
            Assert.DoesNotContain("Can't detect location", s[1]);
            Game.NoError(output);
        }

        [Fact]
        public void APlaceListChangedOnThePhoneReloadsTheListAndTheWeather()
        {
            // The phone finds its position and tells the game its place list changed.
            string output = Game.Run("wait 1\nscreen\n" + Game.DeviceGps + "35.6,139.7\nnotify 1\nwait 1\nscreen\n" + Title + "\nwait 1\nscreen", Game.TutorialShown);
            string[] s = Game.Screens(output);

            Assert.Contains("button \"Navigating...\" at 88,0", s[0]);
            Assert.Contains("button \"Tokyo\" at 88,0", s[1]);
            Assert.Contains("button \"just updated\"", s[1]);
            // Tokyo's "Today" label uses the date at UTC plus nine hours.
            Assert.Contains("label \"Today, " + Game.RunAt.AddHours(9).ToString("ddd d", CultureInfo.InvariantCulture) + "\"", s[1]);
            Assert.Equal(new[] { "\"Tokyo\" [ActionBar_currentLocationIcon]", "\"Demo City\" [ActionBar_locationIcon]",
                "\"Add location\" [ActionBar_addLocationIcon]" }, PlaceList(s[2]));
            Game.NoError(output);
        }

        [Fact]
        public void ANewLocalDayAtTheShownPlaceReloadsTheWeather()
        {
            string output = Game.Run("wait 1\nscreen", InParis);
            Assert.Contains("button \"just updated\"", Game.Screens(output).Single());

            // The place's clock passes midnight: the day of the last load is no longer its day.
            var weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
            // Setting the last-updated day to the day before Paris's current day (UTC plus one)
            // makes the game see a new local day at its next check.
            typeof(WeatherData).GetField("_lastDateDayWeatherUpdatedFor", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(weatherData, Game.RunAt.AddHours(1).AddDays(-1).Day);
            // Continue keeps the loaded game; 0.1 s later the reload has begun, and after another
            // second it has finished.
            string after = Game.Continue("wait 0.1\nscreen\nwait 1\nscreen");
            string[] s = Game.Screens(after);

            Assert.Contains("button \"updating...\"", s[0]);
            Assert.Contains("button \"just updated\"", s[1]);
            Assert.Contains("button \"Paris\" at 88,0", s[1]);
            // The outputs of both runs are checked for errors together.
            Game.NoError(output + after);
        }
    }
}
