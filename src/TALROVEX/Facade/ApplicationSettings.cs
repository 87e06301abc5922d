/*
 * Typed helpers over the plugin facade's string-valued configuration store, where each parameter
 * is read and written by integer id through UnitySingletons.PluginFacade. Booleans are stored as
 * "1"/"0", integers as decimal text and the notification settings as JSON, and a null value falls
 * back to the caller's default.
 */
using System;
using TALROVEX.Data;

namespace TALROVEX.Facade
{
    public static class ApplicationSettings
    {
        public static bool getBoolParam(int configParam, bool defaultValue)
        {
            string result = UnitySingletons.PluginFacade.getConfigurationParamValue(configParam);
            // Any nonzero number reads as true, so a stored "2" gives true; non-numeric text makes
            // int.Parse throw FormatException rather than return the default.
            return result == null ? defaultValue : int.Parse( result ) != 0 ;
        }

        public static void setBoolParam(int configParam, bool newValue)
        {
            string value = (newValue?1:0).ToString();
            UnitySingletons.PluginFacade.setConfigurationParamValue(configParam, value);
        }

        public static int getIntParam(int configParam, int defaultValue)
        {
            string result = UnitySingletons.PluginFacade.getConfigurationParamValue(configParam);
            return result == null ? defaultValue : int.Parse(result);
        }

        public static void setIntParam(int configParam, int newValue)
        {
            UnitySingletons.PluginFacade.setConfigurationParamValue(configParam, newValue.ToString());
        }

        public static NotificationConfiguration getNotificationConfiguration()
        {
            string json = UnitySingletons.PluginFacade.getConfigurationParamValue(ConfigParams.NOTIFICATION_JSON);
            return NotificationConfiguration.parseJson(json);
        }

        public static void setNotificationConfiguration(NotificationConfiguration data)
        {
            // A null configuration is written as a null value instead of being serialized.
            string json = data == null ? null : NotificationConfiguration.toJson(data);
            UnitySingletons.PluginFacade.setConfigurationParamValue(ConfigParams.NOTIFICATION_JSON, json);
        }
        public static string getLanguage()
        {
            string value = UnitySingletons.PluginFacade.getConfigurationParamValue(ConfigParams.GLOBAL_LANGUAGE);
            // The stored word "default" maps to null, so callers get the same result for it as for
            // an unset language.
            return (value != null && value.Equals("default")) ? null : value;

        }
    }
}
