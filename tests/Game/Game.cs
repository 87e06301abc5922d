// Runs the example's game through the runner, as `dotnet run --project example` does, on a fresh
// phone: the engine, the plug-in's store and the statics a new process would not have are cleared.
using System.IO;
using System.Reflection;
using TALROVEX;
using UnityEngine;

namespace Tests.Game
{
    internal static class Game
    {
        public const string TutorialShown = "setting 15 1";
        public const string DeviceGps = "setting 100 ";

        /// <summary>
        /// Lines of `settings` are runner commands given before the game starts (the phone's state
        /// when it is opened); `script` is what a person does afterwards. Returns all it printed.
        /// </summary>
        public static string Run(string script, string settings = TutorialShown, bool debug = false)
        {
            Host.Reset();
            foreach (var name in new[] { "_metricUnitsMask", "_ServiceLaunchIntervalMS", "_is24HourTimeFormat" })
                typeof(AppSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            TextManager.LoadLanguage(null);
            Popup.scrollPosition = Vector2.zero;
            Scenes.Register();
            var output = new StringWriter();
            Host.Run(new string[0], new StringReader(settings ?? ""), new StringWriter());
            Host.Run(debug ? new[] { "--debug" } : new string[0], new StringReader(script), output, "Weather");
            return output.ToString();
        }
    }
}
