using System;
using System.Collections.Generic;
using MiniJSON;
using TALROVEX.Utils;

namespace TALROVEX.Data
{
    /// <summary>
    /// Both settings default to true.
    /// </summary>
    public class NotificationConfiguration
    {
        public NotificationConfiguration()
        {
            this.Enabled = true;
            this.HideOnClick = true;
        }
        
        public bool Enabled { get; set; }

        public bool HideOnClick { get; set; }

        /// <summary>
        /// The flags are written as 0 or 1 under a version tag, as LocationConfiguration does.
        /// </summary>
        public static string toJson(NotificationConfiguration data)
        {
            var jhash = new Dictionary<string, object>();
            jhash.Add(JTAG_VERSION, JSON_NOTIFICATION_CONFIGURATION_FORMAT_VERSION);
            jhash.Add(JTAG_ENABLED, data.Enabled ? 1 : 0);
            jhash.Add(JTAG_HIDE_ON_CLICK, data.HideOnClick ? 1 : 0);
            return Json.Serialize(jhash);
        }

        /// <summary>
        /// A value never stored (null) gives null. Throws with the raw JSON as the message on any
        /// version other than 1; a missing flag keeps its default, true.
        /// </summary>
        public static NotificationConfiguration parseJson(string jsonNC)
        {
            if (jsonNC == null)
                return null;
            var jhash = Json.Deserialize(jsonNC) as Dictionary<string, object>;
            if (jhash == null || !jhash.ContainsKey(JTAG_VERSION) || (long)jhash[JTAG_VERSION] != JSON_NOTIFICATION_CONFIGURATION_FORMAT_VERSION)
                throw new Exception(jsonNC);
            var result = new NotificationConfiguration();
            result.Enabled = JsonUtils.to_boolean(jhash, JTAG_ENABLED, true);
            result.HideOnClick = JsonUtils.to_boolean(jhash, JTAG_HIDE_ON_CLICK, true);
            return result;
        }

        private const int JSON_NOTIFICATION_CONFIGURATION_FORMAT_VERSION = 1;

        public const string JTAG_VERSION = "version";
        public const string JTAG_ENABLED = "enabled";
        public const string JTAG_HIDE_ON_CLICK = "hide_on_click";
    }
}
