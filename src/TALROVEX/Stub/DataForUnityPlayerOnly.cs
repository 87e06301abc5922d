/*
 * Loads test weather data from disk. It uses the first project folder if that folder exists,
 * otherwise the second, reads test_date.json there as UTF-8, and parses it with
 * JsonRW.parseString.
 */
using System.IO;
using TALROVEX.Data;
using TALROVEX.Data.Stubs;
using TALROVEX.Utils;

namespace TALROVEX.Stub {

    public static class DataForUnityPlayerOnly {
        public const string dv_path = "c:\\projects\\TALROVEX";
        public const string vb_path = "C:\\!DEVB\\Projects\\3DWeather\\Weather3D";

        public static BasicWeatherData getStubBasicWeatherData() {
            string workPath = Directory.Exists(dv_path) ? dv_path : vb_path;
            string strData = Common.GetFileBody(workPath + @"\data\formats\json-RW\test_date.json", "utf-8");
            return JsonRW.parseString(strData);
        }
    }
}
