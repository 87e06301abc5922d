// Runs the example's game through the runner, as `dotnet run --project example` does, on a fresh
// phone: the engine, the plug-in's store and the statics a new process would not have are cleared.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TALROVEX;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    internal static class Game
    {
        public const string TutorialShown = "setting 15 1";
        public const string DeviceGps = "setting 100 ";

        /// <summary>
        /// UTC when the last Run began. The game reads the real clock (the phone's local time, a place's UTC plus
        /// its offset), and Run ends within the minute it began, so the days and times it showed are this moment's.
        /// </summary>
        public static DateTime RunAt;

        /// <summary>
        /// Lines of `settings` are runner commands given before the game starts (the phone's state
        /// when it is opened); `script` is what a person does afterwards. Returns all it printed.
        /// </summary>
        public static string Run(string script, string settings = TutorialShown, bool debug = false)
        {
            // A run during which a new minute (so perhaps a new day or hour somewhere) began is done again.
            while (true)
            {
                RunAt = DateTime.UtcNow;
                string output = RunOnce(script, settings, debug);
                if (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute == RunAt.Ticks / TimeSpan.TicksPerMinute)
                    return output;
            }
        }

        static string RunOnce(string script, string settings, bool debug)
        {
            Host.Reset();
            foreach (var name in new[] { "_metricUnitsMask", "_ServiceLaunchIntervalMS", "_is24HourTimeFormat" })
                typeof(AppSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            TextManager.LoadLanguage(null);
            // The demo forecast is generated once per process (its observation time is "now" then).
            typeof(TALROVEX.Facade.Private.LoaderObjectDemo).GetField("_JsonRW", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Popup.scrollPosition = Vector2.zero;
            UnityEngine.Random.InitState(0);
            Scenes.Register();
            var output = new StringWriter();
            Host.Run(new string[0], new StringReader(settings ?? ""), new StringWriter());
            Host.Run(debug ? new[] { "--debug" } : new string[0], new StringReader(script), output, "Weather");
            return output.ToString();
        }

        /// <summary>Runs more runner commands on the game the last Run left loaded (no reset).</summary>
        public static string Continue(string script)
        {
            var output = new StringWriter();
            Host.Run(new string[0], new StringReader(script), output);
            return output.ToString();
        }

        /// <summary>The `screen` dumps in what the runner printed, in order.</summary>
        public static string[] Screens(string output)
        {
            return output.Split(new[] { "screen at " }, StringSplitOptions.None).Skip(1).ToArray();
        }

        /// <summary>No script exception or logged error (a line of its own; the debug text may hold the word).</summary>
        public static void NoError(string output)
        {
            Assert.DoesNotMatch("(?m)^error:", output);
        }
    }
}
