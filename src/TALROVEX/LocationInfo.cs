/*
 * Describes one weather location: its id, names, coordinates as text, UTC offset, provider, flags
 * and special kind. One constructor builds the DEMO and UNKNOWN_LWP placeholders, one takes full
 * data as loaded by JsonLL, and a short one takes a place known only by name. The helper methods
 * derive display and time values from these fields and cache the country code after its first
 * lookup.
 */
using System;
using TALROVEX.Utils;

namespace TALROVEX
{
    public class LocationInfo
    {
        /// <summary>
        /// Caches the getCountryCode result; the special-location constructor presets it to DEMO,
        /// so no lookup happens for those locations.
        /// </summary>
        private string _countryCode;

        #region SPECIAL
        

        public LocationInfo(tspecial_locations specialLocationId)
        {
            // DEMO and UNKNOWN_LWP get identical fields apart from SpecialLocation, and any other
            // value, COMMON or UNKNOWN included, throws.
            if (specialLocationId == tspecial_locations.DEMO)
            {
                this.LocationId = "demo";
                this.AreaName = StringConstants.LOCATION_DEMO_TITLE;
                this.Country = "demo";
                this.Latitude = "0";
                this.Longitude = "0";
                this.ProviderId = Providers.tproviders.PROVIDER_WWO_PREMIUM;
                this.IsCurrent = false;
                this.UtcOffset = UnitySingletons.PluginFacade.getLocatlUtcOffset();
                this.Region = string.Empty;
                this.SpecialLocation = specialLocationId;
                this.OriginProvider = null;
                this._countryCode = "DEMO";
                this.Flags = 0;

            }
            else if (specialLocationId == tspecial_locations.UNKNOWN_LWP)
            {
                this.LocationId = "demo";
                this.AreaName = StringConstants.LOCATION_DEMO_TITLE;
                this.Country = "demo";
                this.Latitude = "0";
                this.Longitude = "0";
                this.ProviderId = Providers.tproviders.PROVIDER_WWO_PREMIUM;
                this.IsCurrent = false;
                this.UtcOffset = UnitySingletons.PluginFacade.getLocatlUtcOffset();
                this.Region = string.Empty;
                this.SpecialLocation = specialLocationId;
                this.OriginProvider = null;
                this._countryCode = "DEMO";
                this.Flags = 0;
            }

            else
            {
                throw new Exception();
            }
        }
        #endregion

        #region NORMAL
        public LocationInfo(
            string locationId,
            string areaName,
            string region,
            string country,
            string latitude,
            string longitude,
            double? utcOffset,
            bool isCurrent,
            global::TALROVEX.Providers.tproviders providerId,
            string specialLocation,
            string originProvider,
            long flags)
        {
            this.LocationId = locationId;
            // The id decides the special kind first. An empty id marks UNKNOWN and a demo id marks
            // DEMO, and in both cases areaName and specialLocation are ignored in favour of fixed
            // titles.
            if (locationId == string.Empty)
            {
                this.AreaName = StringConstants.LOCATION_UNKNOWN_TITLE;
                this.SpecialLocation = tspecial_locations.UNKNOWN;
            }
            else if (locationId == "demo")
            {
                this.AreaName = StringConstants.LOCATION_DEMO_TITLE;
                this.SpecialLocation = tspecial_locations.DEMO;
            }
            else
            {
                this.AreaName = areaName;
                // The stored special value is the enum's integer written as text, as JsonLL saves
                // it; null gives 0, which is COMMON.
                this.SpecialLocation = (tspecial_locations)(specialLocation == null ? 0 : int.Parse(specialLocation));

            }

            this.Country = country;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.ProviderId = providerId;
            this.IsCurrent = isCurrent;
            // Without an offset, the location takes the one from the plugin facade.
            this.UtcOffset = utcOffset == null ? UnitySingletons.PluginFacade.getLocatlUtcOffset() : utcOffset;
            this.Region = region;
            this.OriginProvider = originProvider;
            Kernel.LogInfo("ORIGIN_PROVIDER: " + originProvider);
            this.Flags = flags;
        }

        #endregion

        #region UNKNOWN
        /// <summary>
        /// A null id is neither empty nor demo, so such a location keeps its area name, is COMMON,
        /// and uses the DEFAULT provider and the facade's offset.
        /// </summary>
        public LocationInfo(string areaName,string country,string region)
            :this(null,areaName,region,country,null,null,null,false,Providers.tproviders.DEFAULT,null,null,0)
        {

        }
        #endregion

        #region --- Public ---


        public string LocationId { get; private set; }

        public string AreaName { get; private set; }

        public string Country { get; private set; }

        public string Region { get; private set; }

        public string Latitude { get; private set; }

        public string Longitude { get; private set; }


        public Providers.tproviders ProviderId { get; private set; }

        public bool IsCurrent { get; private set; }

        public double? UtcOffset { get; private set; }

        public tspecial_locations SpecialLocation { get; private set; }

        public string OriginProvider { get; private set; }

        public long Flags { get; private set; }

        public string getCoordinatesAsString()
        {
            double d1;
            double d2;
            // Text that does not parse as a number on either side yields an empty string rather
            // than an exception.
            if (Latitude != null && Longitude != null
                && double.TryParse(Latitude, out d1)
                && double.TryParse(Longitude, out d2)
                )
            {
                Coordinate c = new Coordinate((float)d1, (float)d2);

                return c.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public string getCountryCode()
        {
            // A location built by the full constructor with the demo id has no preset code, but
            // its SpecialLocation of DEMO still yields DEMO below.
            if (this._countryCode != null)
            {
                return _countryCode;
            }

            // A null country gives null without caching, and the lookup result is also cached only
            // when it is not null.
            if (Country == null)
            {
                return null;
            }

            this._countryCode = (this.SpecialLocation == tspecial_locations.DEMO ? "DEMO" : global::TALROVEX.Utils.CountryCodesIso3166_1.findCodeByCountryName(this.Country));
            return _countryCode;
        }

        public System.DateTime getLocalTime()
        {
            if (!this.UtcOffset.HasValue)
            {
                // With no offset, the device's local time is returned.
                return DateTime.Now;
            }

            var now = DateTime.UtcNow;
            // Adds the offset in hours to the current UTC time: an offset of 5.5 at 10:00 UTC
            // gives 15:30, still marked as UTC kind.
            return now.AddHours(this.UtcOffset.HasValue ? this.UtcOffset.Value : 0);
        }
        #endregion

        #region  --- Enums ---
        public enum tspecial_locations
        {
            COMMON,
            DEMO,
            UNKNOWN,
            UNKNOWN_LWP
        }

        #endregion
    }
}
