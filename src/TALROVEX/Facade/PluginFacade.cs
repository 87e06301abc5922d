/*
 * Bridges Unity to a Java plugin object for settings storage, location lists, event reporting,
 * sharing, system screens and device queries. The constructor resolves the Unity player class and
 * the current activity, then creates the Java facade with that activity. It also asks once whether
 * the wallpaper is installed, only to log the answer. All Java references are static, so a second
 * PluginFacade replaces them for every instance. The configuration and location-list calls let
 * Java exceptions propagate. The other calls catch the exception, log it through Kernel and, where
 * they return a value, return a fixed fallback.
 */
using System;
using Jni = UnityEngine;

namespace TALROVEX.Facade
{
    public class PluginFacade : IPluginFacade
    {
        /// <summary>
        /// Set by the constructor and read by every call below; being static, they are shared by
        /// all instances.
        /// </summary>
        private static Jni.AndroidJavaClass _CurrentActivityClass;
        private static Jni.AndroidJavaObject _CurrentActivityObject;
        private static Jni.AndroidJavaClass _PluginFacadeClass;
        private static Jni.AndroidJavaObject _PluginFacadeObject;

        public PluginFacade()
        {
            Kernel.LogInfo("AndroidPlugin.Start");
            _PluginFacadeClass = new Jni.AndroidJavaClass("com.jalnovex.weather3d.PluginFacade");
            Kernel.LogInfo("AndroidPlugin.1" + _PluginFacadeClass);
            _CurrentActivityClass = new Jni.AndroidJavaClass("com.unity3d.player.UnityPlayer");
			Kernel.LogInfo("AndroidPlugin.2" + _CurrentActivityClass);
            _CurrentActivityObject = _CurrentActivityClass.GetStatic<Jni.AndroidJavaObject>("currentActivity");
        	Kernel.LogInfo("AndroidPlugin.3" + _CurrentActivityObject);
            _PluginFacadeObject = new Jni.AndroidJavaObject("com.jalnovex.weather3d.PluginFacade", new object[] { _CurrentActivityObject });
            Kernel.LogInfo("AndroidPlugin.Instantiate.Finished" + _PluginFacadeObject);
            // Must run after _PluginFacadeObject is set because it calls into it; a failure here
            // is logged and reads as false rather than stopping construction.
            bool isInstalled = isWallpaperInstalled();
            Kernel.LogInfo("AndroidPlugin.Instantiate.isWallpaperInstalled:" + isInstalled);
        }

        public void setConfigurationParamValue(int paramId, string paramValue)
        {
            // Writes pass the activity as the first argument, while reads pass only the id.
            _PluginFacadeObject.Call("setConfigurationParam", new object[] { _CurrentActivityObject, paramId, paramValue });
        }

        public String getConfigurationParamValue(int paramId)
        {
            // There is no exception handling here, so a Java failure reaches the caller; a null
            // return is what ApplicationSettings treats as an unset value.
            return _PluginFacadeObject.Call<String>("getConfigurationParam", new object[] { paramId });
        }

        /// <summary>
        /// Returns the raw JSON string; parsing is left to the caller.
        /// </summary>
        public string getListLocations() { return _PluginFacadeObject.Call<string>("getListLocations"); }

        public void setListLocations(string jsonLL)
        {
            _PluginFacadeObject.Call("setListLocations", new object[] { jsonLL });
        }

        /// <summary>
        /// A failed open is logged together with the URL that could not be opened.
        /// </summary>
        public void openUrl(string url)
        {
            try
            {
                _PluginFacadeObject.Call("openUrl", new object[] { url });
            }
            catch (Exception e)
            {
                Kernel.LogError(url, e);
            }
        }

        public void openFacebookPage(long pageUid, string applicationPageUrl)
        {
        }

        /// <summary>
        /// The three overloads map to reportEvent0, reportEvent1 and reportEvent2 by the number of
        /// name/value pairs, and each sends the event code as its int value.
        /// </summary>
        public void reportEvent(ApsalarEvents.tapsalar_events eventCode)
        {
            try
            {
                _PluginFacadeObject.Call("reportEvent0", new object[] { (int)eventCode });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public void reportEvent(ApsalarEvents.tapsalar_events problemCode, string paramName, string paramValue)
        {
            try
            {
                _PluginFacadeObject.Call("reportEvent1", new object[] { (int)problemCode, paramName, paramValue });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public void reportEvent(ApsalarEvents.tapsalar_events problemCode, string paramName1, string paramValue1, string paramName2, string paramValue2)
        {
            try
            {
                _PluginFacadeObject.Call("reportEvent2", new object[] { (int)problemCode, paramName1, paramValue1, paramName2, paramValue2 });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        /// <summary>
        /// Like sendFeedbackByEmail, moveTaskToBack, openLocationSystemSettings and editSettings,
        /// this hands the current activity to Java along with the call.
        /// </summary>
        public void collectAndSendLogFile()
        {
            try
            {
                _PluginFacadeObject.Call("collectAndSendLogFile", new object[] { _CurrentActivityObject });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public void sendFeedbackByEmail()
        {
            try
            {
                _PluginFacadeObject.Call("sendFeedbackByEmail", new object[] { _CurrentActivityObject });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public void shareImage(String imageFilePath, String subject, String text)
        {
            try
            {
                _PluginFacadeObject.Call("shareImage", new object[] { imageFilePath, subject, text });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        /// <summary>
        /// Returns true when the Java call throws.
        /// </summary>
        public bool isDefaultUnitsIsMetric()
        {
            try
            {
                return _PluginFacadeObject.Call<bool>("isDefaultUnitsIsMetric");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
            return true;
        }

        /// <summary>
        /// Logs before and after the call; because of the catch, the second line is written even
        /// when the Java call throws.
        /// </summary>
        public void moveTaskToBack()
        {
            Kernel.LogInfo("PluginFacade.moveTaskToBack1");
            try
            {
                _PluginFacadeObject.Call("moveTaskToBack", new object[] { _CurrentActivityObject });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
            Kernel.LogInfo("PluginFacade.moveTaskToBack2");
        }

        /// <summary>
        /// Gives null when the Java call throws.
        /// </summary>
        public string getPluginPackageName()
        {
            try
            {
                return _PluginFacadeObject.Call<String>("getPluginPackageName");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return null;
            }
        }

        public void quitApplication()
        {
            try
            {
                _PluginFacadeObject.Call("quitApplication");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        /// <summary>
        /// Gives true when the Java call throws.
        /// </summary>
        public bool is24HourFormat()
        {
            try
            {
                return _PluginFacadeObject.Call<bool>("is24HourFormat");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return true;
            }
        }

        /// <summary>
        /// Gives false when the Java call throws.
        /// </summary>
        public bool isPro()
        {
            try
            {
                return _PluginFacadeObject.Call<bool>("isPro");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return false;
            }
        }

        public void openCalendar(DateTime requiredDate)
        {
            try
            {
                // The date travels as text with a four-digit year and a zero-padded month and day
                // separated by hyphens; the time of day is dropped.
                _PluginFacadeObject.Call("openCalendar", new object[] { requiredDate.ToString("yyyy-MM-dd") });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public void openAlarmClock()
        {
            try
            {
                _PluginFacadeObject.Call("openAlarmClock");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public double getLocatlUtcOffset()
        {
            try
            {
                // Gives 0 when the Java call throws.
                return _PluginFacadeObject.Call<double>("getLocatlUtcOffset");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return 0;
            }
        }

           public void openLocationSystemSettings()
           {
               try
               {
                   _PluginFacadeObject.Call("openLocationSystemSettings", new object[] { _CurrentActivityObject });
               }
               catch (Exception e)
               {
                   Kernel.LogError(e);
               }
           }
           /// <summary>
           /// Gives false when the Java call throws; the constructor calls this once to log the
           /// result.
           /// </summary>
           public bool isWallpaperInstalled()
           {
               try
               {
                   return _PluginFacadeObject.Call<bool>("isWallpaperInstalled");
               }
               catch (Exception e)
               {
                   Kernel.LogError(e);
               }
               return false;
           }


           /// <summary>
           /// As in moveTaskToBack, the two info lines bracket the call and the second is written
           /// even after a caught failure.
           /// </summary>
           public void editSettings()
           {
               Kernel.LogInfo("PluginFacade.editSettings1");
               try
               {
                   _PluginFacadeObject.Call("editSettings", new object[] { _CurrentActivityObject });

               }
               catch (Exception e)
               {
                   Kernel.LogError(e);
               }
               Kernel.LogInfo("PluginFacade.editSettings2");
           }

           public void openWallpaper()
           {
               Kernel.LogInfo("PluginFacade.openWallpaper1");
               try
               {
                   _PluginFacadeObject.Call("openWallpaper");
               }
               catch (Exception e)
               {
                   Kernel.LogError(e);
               }
               Kernel.LogInfo("PluginFacade.openWallpaper2");
           }

        /// <summary>
        /// Exceptions are dropped without logging, because Kernel's log functions call this method
        /// and logging a failure here would call it again.
        /// </summary>
        public void sendMessageToLog(string message)
        {
            try
            {
                _PluginFacadeObject.Call("sendMessageToLog", new object[] { message });
            }
            catch (Exception)
            {
            }
        }

    }
}
