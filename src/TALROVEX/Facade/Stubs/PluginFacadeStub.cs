/*
 * Stands in for the plugin facade. Configuration values live in a dictionary keyed by parameter
 * id, and unset ids fall back to fixed defaults. Query methods return constants, and every action
 * and reporting method does nothing.
 */
using System;
using System.Collections.Generic;

namespace TALROVEX.Facade.Stubs
{
    public class PluginFacadeStub : IPluginFacade
    {
        /// <summary>
        /// Holds only values given to setConfigurationParamValue. Nothing is ever removed, so a
        /// stored value hides the built-in default for that id for the life of the instance.
        /// </summary>
        Dictionary<int, string> _Cache = new Dictionary<int, string>();

        #region implementation of IPluginFacade

        public void setConfigurationParamValue(int paramId, string paramValue)
        {
            _Cache[paramId] = paramValue;
        }

        /// <summary>
        /// Looks in the cache first, then in the switch. For example, with nothing stored, id 7
        /// gives "100"; after setConfigurationParamValue(7, "5") it gives "5". An id with no case,
        /// such as 3, gives an empty string.
        /// </summary>
        public string getConfigurationParamValue(int paramId)
        {
            string result;
            if(_Cache.TryGetValue(paramId, out result))
            {
                return result;
            }
            switch(paramId)
            {
                case 1:
                    {
                        return "2";
                    }
                case 7:
                    {
                        return "100";
                    }
                case 9:
                    {
                        return "1";
                    }
                case 10:
                    {
                        return "0";
                    }
                case 11:
                    {
                        return "0";
                    }
                case 15:
                    {
                        return "1";
                    }
                default:
                    {
                        return String.Empty;
                    }
            }
        }

        /// <summary>
        /// Returns null, and setListLocations below discards its argument, so a location list never
        /// passes through this stub.
        /// </summary>
        public string getListLocations()
        {
            return null;
        }

        public void setListLocations(string jsonLL)
        {
        }

        public void openUrl(string url)
        {
        }

        public void openFacebookPage(long pageUid, string applicationPageUrl)
        {
        }

        public void reportEvent(ApsalarEvents.tapsalar_events eventCode)
        {
        }

        public void reportEvent(ApsalarEvents.tapsalar_events problemCode, string paramName, string paramValue)
        {
        }

        public void reportEvent(ApsalarEvents.tapsalar_events problemCode, string paramName1, string paramValue1, string paramName2, string paramValue2)
        {
        }

        public void collectAndSendLogFile()
        {
        }

        public void sendFeedbackByEmail()
        {
        }

        public void shareImage(string imageFilePath, string subject, String text)
        {
        }

        /// <summary>
        /// Gives fixed answers: metric units, a 24-hour clock, not pro, wallpaper installed, and a
        /// zero offset from getLocatlUtcOffset.
        /// </summary>
        public bool isDefaultUnitsIsMetric()
        {
            return true;
        }

        public void moveTaskToBack()
        {
        }

        /// <summary>
        /// Returns one constant package name whatever app is running.
        /// </summary>
        public string getPluginPackageName()
        {
            return "com.jalnovex.weather3d";
        }

        public void quitApplication()
        {
        }

        public bool is24HourFormat()
        {
            return true;
        }

        public bool isPro()
        {
            return false;
        }

        public void openCalendar(DateTime requiredDate)
        {
        }

        public void openAlarmClock()
        {
        }

        public double getLocatlUtcOffset()
        {
            return 0.0;
        }

        public void openLocationSystemSettings()
        {
        }

        public bool isWallpaperInstalled()
        {
            return true;
        }

        public void openWallpaper()
        {
        }

        public void editSettings()
        {
        }

        public void sendMessageToLog(string message)
        {
        }

        #endregion
    }
}
