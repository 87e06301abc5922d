// Helpers for the library tests: fresh plug-in settings, the hand-made replies in tests/Data, and a
// cached reply (JSON-RW) wrapped as the Java loader stores it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MiniJSON;
using TALROVEX;
using TALROVEX.Data;
using TALROVEX.Utils;

namespace Tests.Library
{
    internal static class Lib
    {
        /// <summary>Clears the plug-in's stored settings, the values AppSettings caches from them and the language.</summary>
        public static void ResetSettings()
        {
            com.jalnovex.weather3d.PluginFacade.Reset();
            foreach (var name in new[] { "_metricUnitsMask", "_ServiceLaunchIntervalMS", "_is24HourTimeFormat" })
                typeof(AppSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            TextManager.LoadLanguage(null); // texts untranslated, whatever an earlier test loaded
        }

        public static string Data(string name)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name));
        }

        public static LocationInfo Place(string id, string name, string country, double? utcOffset)
        {
            return new LocationInfo(id, name, "", country, "48.8566", "2.3522", utcOffset, false,
                Providers.tproviders.DEFAULT, null, null, 0);
        }

        public static string Rw(Providers.tproviders provider, LocationInfo place, string data, string data1, DateTime utc)
        {
            var item = new Dictionary<string, object>
            {
                { "provider_id", (int)provider },
                { "location", JsonLL.saveToString(place) },
                { "data", data },
                { "date", DateTimeUtils.getJavaMillisecondsFromDate(utc) },
            };
            if (data1 != null)
                item.Add("data1", data1);
            return Json.Serialize(new Dictionary<string, object> { { "version", 1 }, { "list", new List<object> { item } } });
        }

        public static DateTime Utc(int day, int hour, int minute = 0)
        {
            return new DateTime(2024, 3, day, hour, minute, 0, DateTimeKind.Utc);
        }
    }
}
