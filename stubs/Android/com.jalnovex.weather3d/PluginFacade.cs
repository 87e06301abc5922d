// Stand-in for the app's Java plug-in class com.jalnovex.weather3d.PluginFacade (settings store, phone answers, phone actions as "device:" lines).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.jalnovex.weather3d
{
    public class PluginFacade
    {
        /// <summary>
        /// Setting id of the phone's position, "lat,lon" in invariant culture (e.g. `setting 100 48.85,2.35`).
        /// TALROVEX.Facade.ConfigParams has no such id; 100 is unused there. Empty or unparsable: no position.
        /// </summary>
        public const int DEVICE_GPS = 100;

        /// <summary>
        /// Setting id of the phone's Internet connection (e.g. `setting 101 0`): "0" = offline, so every load fails with
        /// ERROR_NO_INTERNET_CONNECTION, as the phone's loaders do; never set or any other value: online.
        /// </summary>
        public const int DEVICE_NETWORK = 101;

        /// <summary>Tests only: the PRO unlocker is installed.</summary>
        public static bool Pro;

        private const int MaxLogLines = 2000;

        private static readonly Dictionary<int, string> _Settings = new Dictionary<int, string>();
        private static readonly List<string> _Log = new List<string>();
        private static string _ListLocations;

        public PluginFacade(object activity)
        {
        }

        /// <summary>What the phone's settings screen stores (the runner's `setting ID VALUE`).</summary>
        public static void SetSetting(int id, string value)
        {
            lock (_Settings)
            {
                _Settings[id] = value;
            }
        }

        /// <summary>A value never set reads as null.</summary>
        public static string GetSetting(int id)
        {
            lock (_Settings)
            {
                string value;
                return _Settings.TryGetValue(id, out value) ? value : null;
            }
        }

        /// <summary>Clears the static state of every Java plug-in stand-in and of the billing plug-in stand-in (OnePF.OpenIAB.Reset).</summary>
        public static void Reset()
        {
            lock (_Settings)
            {
                _Settings.Clear();
            }
            lock (_Log)
            {
                _Log.Clear();
            }
            _ListLocations = null;
            Pro = false;
            LocationsManager.ResetState();
            OnePF.OpenIAB.Reset();
        }

        public void setConfigurationParam(object activity, int paramId, string paramValue)
        {
            SetSetting(paramId, paramValue);
        }

        public string getConfigurationParam(int paramId)
        {
            return GetSetting(paramId);
        }

        public string getListLocations()
        {
            return _ListLocations;
        }

        public void setListLocations(string jsonLL)
        {
            _ListLocations = jsonLL;
        }

        public void openUrl(string url)
        {
            UnityEngine.Host.Device("openUrl " + url);
        }

        // Analytics events (Apsalar): recorded in the plug-in's log only.
        public void reportEvent0(int eventCode)
        {
            sendMessageToLog("event " + eventCode);
        }

        public void reportEvent1(int eventCode, string paramName, string paramValue)
        {
            sendMessageToLog("event " + eventCode + " " + paramName + "=" + paramValue);
        }

        public void reportEvent2(int eventCode, string paramName1, string paramValue1, string paramName2, string paramValue2)
        {
            sendMessageToLog("event " + eventCode + " " + paramName1 + "=" + paramValue1 + " " + paramName2 + "=" + paramValue2);
        }

        public void collectAndSendLogFile(object activity)
        {
            int count;
            lock (_Log)
            {
                count = _Log.Count;
            }
            UnityEngine.Host.Device("collectAndSendLogFile " + count + " lines");
        }

        public void sendFeedbackByEmail(object activity)
        {
            UnityEngine.Host.Device("sendFeedbackByEmail");
        }

        public void shareImage(string imageFilePath, string subject, string text)
        {
            UnityEngine.Host.Device("shareImage " + OneLine(imageFilePath) + " | " + OneLine(subject) + " | " + OneLine(text));
        }

        public bool isDefaultUnitsIsMetric()
        {
            return RegionInfo.CurrentRegion.IsMetric;
        }

        public void moveTaskToBack(object activity)
        {
            UnityEngine.Host.Device("moveTaskToBack");
        }

        public string getPluginPackageName()
        {
            return "com.jalnovex.weather3d";
        }

        public void quitApplication()
        {
            UnityEngine.Host.Device("quitApplication");
        }

        public bool is24HourFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
        }

        public bool isPro()
        {
            return Pro;
        }

        public void openCalendar(string date)
        {
            UnityEngine.Host.Device("openCalendar " + date);
        }

        public void openAlarmClock()
        {
            UnityEngine.Host.Device("openAlarmClock");
        }

        /// <summary>The machine's UTC offset now, in hours (LocationInfo adds it with AddHours).</summary>
        public double getLocatlUtcOffset()
        {
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;
        }

        public void openLocationSystemSettings(object activity)
        {
            UnityEngine.Host.Device("openLocationSystemSettings");
        }

        /// <summary>The live wallpaper is another app, not installed here.</summary>
        public bool isWallpaperInstalled()
        {
            return false;
        }

        public void editSettings(object activity)
        {
            UnityEngine.Host.Device("editSettings");
        }

        public void openWallpaper()
        {
            UnityEngine.Host.Device("openWallpaper");
        }

        public void sendMessageToLog(string message)
        {
            lock (_Log)
            {
                if (_Log.Count >= MaxLogLines)
                {
                    _Log.RemoveAt(0);
                }
                _Log.Add(message);
            }
        }

        private static string OneLine(string text)
        {
            return text == null ? "" : text.Replace("\r", "").Replace("\n", "\\n");
        }
    }
}
