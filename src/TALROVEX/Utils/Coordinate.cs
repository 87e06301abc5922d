using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TALROVEX.Utils
{
    /// <summary>
    /// A latitude and longitude in degrees. ToString("ISO") writes ISO 6709 decimal degrees ending in
    /// '/', which CoordinateList joins and splits; ParseIsoString reads that form back, and also the
    /// degrees-minutes(-seconds) forms of the standard. ToString() gives degrees, minutes and seconds
    /// with hemisphere letters for display.
    /// </summary>
    [Serializable]
    public class Coordinate
    {
        public float Latitude { get; set; }
        public float Longitude { get; set; }

        public Coordinate()
        {
        }

        public Coordinate(float latitude, float longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public override string ToString()
        {
            return ToString(null);
        }

        public string ToString(string format)
        {
            if (format == "ISO")
                return Latitude.ToString("+00.0000;-00.0000", CultureInfo.InvariantCulture)
                    + Longitude.ToString("+000.0000;-000.0000", CultureInfo.InvariantCulture) + "/";
            return degrees_minutes_seconds(Latitude, 'N', 'S') + " " + degrees_minutes_seconds(Longitude, 'E', 'W');
        }

        private static string degrees_minutes_seconds(float value, char positive, char negative)
        {
            int seconds = (int)Math.Round(Math.Abs((double)value) * 3600);
            return string.Format(CultureInfo.InvariantCulture, "{0}°{1:00}'{2:00}\"{3}",
                seconds / 3600, seconds / 60 % 60, seconds % 60, value < 0 ? negative : positive);
        }

        /// <summary>
        /// Reads "±DD[MM[SS]][.d]±DDD[MM[SS]][.d][±altitude][CRS...]/"; the altitude is ignored.
        /// Throws FormatException for any other text.
        /// </summary>
        public void ParseIsoString(string isoStr)
        {
            Match m = Regex.Match(isoStr.Trim(), @"^([+-])(\d{2,6})(\.\d+)?([+-])(\d{3,7})(\.\d+)?([+-][\d.]+)?(CRS\w*)?/$");
            if (!m.Success || m.Groups[2].Length % 2 != 0 || m.Groups[5].Length % 2 != 1)
                throw new FormatException("Not an ISO 6709 coordinate: " + isoStr);
            Latitude = iso_part(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, 2);
            Longitude = iso_part(m.Groups[4].Value, m.Groups[5].Value, m.Groups[6].Value, 3);
        }

        private static float iso_part(string sign, string digits, string fraction, int degreeDigits)
        {
            // The fraction belongs to the last unit written: degrees, minutes or seconds.
            double[] units = { 1, 60, 3600 };
            int last = (digits.Length - degreeDigits) / 2;
            double value = 0;
            for (int i = 0, pos = 0; i <= last; i++)
            {
                int len = i == 0 ? degreeDigits : 2;
                double part = int.Parse(digits.Substring(pos, len), CultureInfo.InvariantCulture);
                if (i == last && fraction.Length > 0)
                    part += double.Parse("0" + fraction, CultureInfo.InvariantCulture);
                value += part / units[i];
                pos += len;
            }
            return (float)(sign == "-" ? -value : value);
        }
    }
}
