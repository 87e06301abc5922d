/*
 * Static helpers for reading files, nested dictionary lookup, invariant-culture number conversion,
 * bit and flag operations, and a wind unit conversion. GetFileBody with an encoding name reads the
 * raw bytes through the byte overload and then decodes them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System.Globalization;
using System.Collections.Generic;

namespace TALROVEX.Utils
{
	public class Common
	{
		public Common()
		{
		}

		public static string GetFileBody(string FileName, string SrcEncoding)
		{
            Encoding encoding = Encoding.GetEncoding(SrcEncoding);
            return encoding.GetString(GetFileBody(FileName));
        }
        public static byte[] GetFileBody(string FileName)
		{
			// Reads the whole file with a single Read call into a buffer sized from fs.Length,
			// which is cast to int.
			using(FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
			{
				byte[] Result = new byte[fs.Length];
				int BytesRead = fs.Read(Result, 0, (int)fs.Length);
				return Result;
			}
		}        

        public static string extract2LevelData(Dictionary<string, Object> j, string name) {
            // The colon form is tested first, so a name holding both separators, such as "a:b/c",
            // reads the key "b/c". Any parts after the second are ignored.
            if (name.Contains(":")) {
                string[] ss = name.Split(':');
                Object obj;
                if (j.TryGetValue(ss[0], out obj)) {
                    if (ss[1].EndsWith("+")) {
                        string normalized_name = ss[1].Remove(ss[1].Length - 1, 1);
                        List<Object> ll = (List<Object>)obj;
                        if (ll.Count == 1) {
                            return ((Dictionary<string, Object>)ll[0])[normalized_name].ToString();
                        }
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < ll.Count; ++i) {
                            if (i != 0) sb.Append(";");
                            sb.Append(((Dictionary<string, Object>)ll[i])[normalized_name].ToString());
                        }
                        return sb.ToString();
                    }
                    else {
                        return ((Dictionary<string, Object>)((List<Object>)obj)[0])[ss[1]].ToString();
                    }
                }
                else {
                    return null;
                }
            }
            else if (name.Contains("/")) {
                string[] ss = name.Split('/');
                Object obj;
                if (j.TryGetValue(ss[0], out obj)) {
                    if (ss[1] == "*") {
                        foreach (KeyValuePair<string, Object> kvp in (Dictionary<string, Object>)obj) {
                            return kvp.Value.ToString();
                        }
                        return null;
                    }
                    else {
                        return ((Dictionary<string, Object>)obj)[ss[1]].ToString();
                    }
                }
                else {
                    return null;
                }
            }
            else {
                Object obj;
                return j.TryGetValue(name, out obj) ? obj.ToString() : null;
            }
        }

        public static float String2Double(string srcStr)
        {
            // Returns a float despite the name. The invariant culture makes "1.5" parse as 1.5
            // under any system locale.
            return float.Parse(srcStr, CultureInfo.InvariantCulture);    
        }

        public static string Double2String(double srcValue)
        {
            return srcValue.ToString(CultureInfo.InvariantCulture);
        }

        #region collections operations

        public static bool IsBitChecked(int Value, int BitIndex)
        {
            BitVector32 bitVector = new BitVector32(Value);
            // The mask is 1 shifted left by BitIndex, so index 3 tests mask 8. C# keeps only the
            // low five bits of the shift count, so an index of 32 acts as 0.
            return bitVector[1 << BitIndex];
        }

        public static int SetBitValue(int Value0, int BitIndex, bool SrcValue)
        {
            BitVector32 bitVector = new BitVector32(Value0);
            bitVector[1 << BitIndex] = SrcValue;
            return bitVector.Data;
        }

        public static bool IsFlagChecked(int Value, int flag)
        {
            return (Value & flag) != 0;
        }

        public static int SetFlagValue(int Value0, int flag, bool value)
        {
            if (value)
            {
                // uint | int widens to long before the cast back to int. For example,
                // SetFlagValue(5, 2, true) gives 7, and SetFlagValue(5, 4, false) gives 1.
                return (int)((uint)Value0 | flag);
            }
            else
            {
                return Value0 & ~flag;
            }
        }

        #endregion

        public static float getWindSpeedMeterPerSec(int windKmPerHour)
        {
            // Multiplies by 1000 metres per kilometre and divides by 3600 seconds per hour, so 36
            // km/h gives 10 m/s.
            return (windKmPerHour)*1000.0f/3600.0f;
        }


    }
}
