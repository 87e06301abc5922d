/*
 * Holds display settings for a location: a figure kind, a flag texture name and a landmark name.
 * getJson writes them as a small versioned JSON object, and the string constructor reads that
 * object back.
 */
using System;

using System.Collections.Generic;
using MiniJSON;
using TALROVEX.Utils;

namespace TALROVEX
{
    public class LocationConfiguration
    {
        public enum tfigure
        {
            Flag,
            Liberty,
            BigBen
        }

        public LocationConfiguration()
        {
            this.Figure = tfigure.Flag;
            this.FlagTexture = null;
        }


        public LocationConfiguration(string json)
        {
            var jhash = Json.Deserialize(json) as Dictionary<string, object>;

            var jversion = (long)jhash[JTAG_VERSION];
            // Any version other than 1 throws with the raw JSON as the message, and a missing
            // version tag throws on lookup.
            if (jversion != JSON_LOCATION_CONFIGURATION_FORMAT_VERSION)
            {
                throw new Exception(json);
            }
            var figureStr = JsonUtils.to_string(jhash, JTAG_FIGURE);
            // The figure is read as text and parsed, so the integer getJson writes comes back as
            // the same enum value; a missing figure gives 0, which is Flag.
            this.Figure = (tfigure)(figureStr == null ? 0 : int.Parse(figureStr));
            this.FlagTexture = JsonUtils.to_string(jhash, JTAG_FLAG_TEXTURE);
            this.LandmarkName = JsonUtils.to_string(jhash, JTAG_LANDMARK_NAME);
        }

        public string getJson()
        {
            var jhash = new Dictionary<string, object>();

            jhash.Add(JTAG_VERSION, JSON_LOCATION_CONFIGURATION_FORMAT_VERSION);
            jhash.Add(JTAG_FIGURE, ((int)this.Figure));
            // Null texture and landmark names are written as JSON null values rather than left
            // out.
            jhash.Add(JTAG_FLAG_TEXTURE, (this.FlagTexture));
            jhash.Add(JTAG_LANDMARK_NAME, (this.LandmarkName));

            var json = Json.Serialize(jhash);
            return json;
        }

        public tfigure Figure { get; set; }

        public string FlagTexture { get; set; }

        public string LandmarkName { get; set; }

        private static string to_string(Dictionary<string, object> jitem, string tag)
        {
            object v;
            if (jitem.TryGetValue(tag, out v))
            {
                return v == null ? null : v.ToString();
            }
            return null;
        }

        private const int JSON_LOCATION_CONFIGURATION_FORMAT_VERSION = 1;

        public const string JTAG_FIGURE = "figure";
        public const string JTAG_FLAG_TEXTURE = "flag_texture";
        public const string JTAG_LANDMARK_NAME = "landmark_name";

        public const string JTAG_VERSION = "version";
    }
}
