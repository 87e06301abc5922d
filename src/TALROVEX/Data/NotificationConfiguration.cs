using MiniJSON;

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
        /// Both converters return null for any input.
        /// </summary>
        public static string toJson(NotificationConfiguration data)
        {
            return null;
        }

        public static NotificationConfiguration parseJson(string jsonNC)
        {
            return null;
        }
    }
}
