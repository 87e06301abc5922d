/*
 * Collects what a weather request needs, namely a day count, a location and extra named string
 * parameters, and writes them as version 1 JSON through getJsonQQ.
 */
using System.Collections.Generic;
using MiniJSON;

namespace TALROVEX
{
    public class WeatherQueryParams
    {
        private const int JSONQQ_FORMAT_VERSION = 1;
        public WeatherQueryParams(int numDays, LocationInfo location, KeyValuePair<string, string>[] addParamsIdAndValue)
        {
            this.NumDays = numDays;
            this.Location = location;

            // A null array adds nothing, and a repeated key in it throws from Dictionary.Add.
            if (addParamsIdAndValue != null)
            {
                foreach (KeyValuePair<string, string> i in addParamsIdAndValue)
                {
                    _AdditionalParams.Add(i.Key, i.Value);
                }
            }
        }

        public WeatherQueryParams(LocationInfo location)
            : this(4, location, null)
        {

        }

        public void addAdditionalParam(string paramId, string paramValue)
        {
            // An id that is already present, or a null id, makes Add throw, so values cannot be
            // replaced through this method.
            _AdditionalParams.Add(paramId, paramValue);
        }

        public int NumDays { get; private set; }

        public LocationInfo Location { get; private set; }

        public string getAdditionalParamValue(string paramId)
        {
            string result;
            if (_AdditionalParams.TryGetValue(paramId, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        public string getJsonQQ()
        {
            // Only the area name, country, coordinates and id of the location are written; region,
            // provider and offset are left out.
            var jlocation = new Dictionary<string, object>();
            jlocation.Add("area_name", this.Location.AreaName);
            jlocation.Add("country", this.Location.Country);
            jlocation.Add("latitude", this.Location.Latitude);
            jlocation.Add("longitude", this.Location.Longitude);
            jlocation.Add("id", this.Location.LocationId);


            var jhash = new Dictionary<string, object>();
            jhash.Add("location", jlocation);
            jhash.Add("version", JSONQQ_FORMAT_VERSION);
            jhash.Add("num_days", this.NumDays);
            // The extra parameters go out as a nested object of string values.
            jhash.Add("add_params", this._AdditionalParams);

            var json = Json.Serialize(jhash);
            return json;
        }
        /// <summary>
        /// The field initializer runs before any constructor body, so the constructors can add to
        /// it.
        /// </summary>
        private readonly Dictionary<string, string> _AdditionalParams = new Dictionary<string, string>();
    }
}
