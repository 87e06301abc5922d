/*
 * Turns parsed weather-service JSON into the IWeatherForSingleDate query interface.
 * WeatherForDayFree and WeatherForDayPremium pair arrays of JSON field names with index constants
 * and pass them to JsonDate. Premium days also keep one JsonDate per hourly record.
 * WeatherCurrentConditions, WeatherForDayWWOFree and WeatherForDayWWOPremium read from a shared
 * ForecastData and turn tint_param, tstr_param and tfloat_param requests into indexed lookups,
 * returning null for parameters they do not map. Hour views come from nested classes: the free
 * plan builds two hours from the day's minimum and maximum, while the premium plan reads the real
 * hourly records.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using TALROVEX.Utils;
using UnityEngine;

namespace TALROVEX.WWO {
	/// <summary>
	/// Presents the Current block of a ForecastData as a single date with no hourly breakdown;
	/// every value is read from _Data on request rather than copied.
	/// </summary>
	public class WeatherCurrentConditions : IWeatherForSingleDate {

		private readonly ForecastData _Data;
		/// <summary>
		/// Holds the first forecast day's date plus the observation time of day, fixed in the
		/// constructor.
		/// </summary>
		private readonly DateTime _ObservationTime;

		public WeatherCurrentConditions( ForecastData fd ) {
			_Data = fd;

			// The base date comes from the first premium or free day, whichever list the
			// ForecastData uses. That list needs at least one entry, and its date string must
			// match yyyy-MM-dd exactly or ParseExact throws.
			DateTime t = fd.isPremium() ? DateTime.ParseExact( fd.DaysPremium[0].getString(WeatherForDayPremium.STR_Date), "yyyy-MM-dd", CultureInfo.InvariantCulture ) 
							: DateTime.ParseExact( fd.DaysFree[0].getString(WeatherForDayFree.STR_Date), "yyyy-MM-dd", CultureInfo.InvariantCulture );

			// getStr reads _Data, so this call has to stay after _Data is assigned above.
			string t1 = getStr (tstr_param.observation_time);
			if (t1 != null) {
				// If the string is missing or extractTimeFromAMFormat returns no value, t stays at
				// midnight of the base date. If it returns a span of 10 h 30 min, the result is
				// 10:30 on that date.
				TimeSpan? ts = DateTimeUtils.extractTimeFromAMFormat (t1);
				if( ts.HasValue ){
					t = t.Add(ts.Value);
				}
			}

			_ObservationTime = t;

		}


		/// <summary>
		/// The type is nullable, but this class always returns a value.
		/// </summary>
		public DateTime? ObservationDateTime { 
			get { return _ObservationTime; }
		}


		public override int? getInt(tint_param paramId){
			switch (paramId) {
			// All three temperature parameters map to the one current Celsius reading, because
			// current conditions carry no daily range.
			case tint_param.temperature: 
			case tint_param.min_temperature:
			case tint_param.max_temperature:
				return _Data.Current.getInt(CurrentConditions.INT_TempC);

			case tint_param.windDirection:
				return _Data.Current.getInt(CurrentConditions.INT_WindDirDegree);

			case tint_param.wwo_weather_code:
				return _Data.Current.getInt(CurrentConditions.INT_WeatherCode);

			case tint_param.pressure:
				return _Data.Current.getInt(CurrentConditions.INT_Pressure);

			case tint_param.cloudcover:
				return _Data.Current.getInt(CurrentConditions.INT_CloudCover);

			case tint_param.humidity:
				return _Data.Current.getInt(CurrentConditions.INT_Humidity);

			case tint_param.visibility:
				return _Data.Current.getInt(CurrentConditions.INT_Visibility);


			// Each weather level is derived from the service's weather code, cast to
			// tweather_codes.
			case tint_param.thunder:
				return (int)WeatherCodes.getThunderLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.fog:
				return (int)WeatherCodes.getFogLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.snow:
				return (int)WeatherCodes.getSnowLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.rain:
				return (int)WeatherCodes.getRainLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.sleet:
				return (int)WeatherCodes.getSleetLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.ice_pellets:
				return (int)WeatherCodes.getIcePelletsLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.drizzle:
				return (int)WeatherCodes.getDrizzleLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			case tint_param.blizzard:
				return (int)WeatherCodes.getBlizzardLevel ((WeatherCodes.tweather_codes)_Data.Current.getInt(CurrentConditions.INT_WeatherCode));
			}//switch
			// Parameters not mapped above, such as chance_of_rain, give null.
			return null;
		}

		public override string getStr(tstr_param paramId){
			switch (paramId) {
			case tstr_param.description:
				return _Data.Current.getString(CurrentConditions.STR_WeatherDesc);
			
			case tstr_param.observation_time:
				return _Data.Current.getString(CurrentConditions.STR_ObservationTime);

			case tstr_param.winddir_16_Point:
				return _Data.Current.getString(CurrentConditions.STR_WindDir16Point);
			}//switch
			return null;
		}

		public override float? getFloat( tfloat_param paramId ){
			switch (paramId) {
			// Precipitation is stored in the JSON as a string and converted by
			// Common.String2Double.
			case tfloat_param.float_precipMM:
				return Common.String2Double (_Data.Current.getString (CurrentConditions.STR_PrecipMM));
			
			// Wind speed arrives in km/h and is converted to metres per second.
			case tfloat_param.wind:
				return Common.getWindSpeedMeterPerSec (_Data.Current.getInt(CurrentConditions.INT_WindSpeedKmph));
			}//switch
			return null;
		}

		/// <summary>
		/// Current conditions have no hour list, so callers must handle null here and from
		/// getWeatherForHourIndex.
		/// </summary>
		public override TimeSpan[] getListAvailableHours(){
			return null;
		}

		public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex ){
			return null;
		}

		/// <summary>
		/// A useful result needs a parameter holding an AM/PM-style time, such as observation_time;
		/// unmapped parameters pass null on to the parser.
		/// </summary>
		public override TimeSpan? getStrAsTime ( tstr_param paramId ){
			return DateTimeUtils.extractTimeFromAMFormat (getStr (paramId));
		}

        public override WeatherInternalCodes getInternalWeatherCode() {
			int? wwoWeatherCode = getInt(tint_param.wwo_weather_code);
			// A missing weather code falls back to clear.
			return wwoWeatherCode==null ? WeatherInternalCodes.clear : WeatherCodeIcon.getInterlalCode( wwoWeatherCode.Value );
		}

	}//class




    /// <summary>
    /// Each INT_ and STR_ constant is a position in IntNames or StrNames, so adding or reordering a
    /// name means renumbering the matching constants.
    /// </summary>
    public class WeatherForDayFree : JsonDate {

		// json field names
		static private readonly string[] IntNames = new string[]{
			"tempMaxC","tempMaxF","tempMinC","tempMinF","weatherCode","winddirDegree",   "windspeedKmph","windspeedMiles"
		};
		public const int INT_TempMaxC = 0;
		public const int INT_TempMaxF = 1;
		public const int INT_TempMinC = 2;
		public const int INT_TempMinF = 3;
		public const int INT_WeatherCode = 4;
		public const int INT_WindDirDegree = 5;
		public const int INT_WindSpeedKmph = 6;
		public const int INT_WindSpeedMiles = 7;

		static private readonly string[] StrNames = new string[]{
			"date",       "precipMM","weatherDesc:value","weatherIconUrl:value","winddir16Point" 
		};
		public const int STR_Date = 0;
		public const int STR_PrecipMM = 1;
		public const int STR_WeatherDesc = 2;
		public const int STR_WeatherIconUrl = 3;
		public const int STR_WindDir16Point = 4;


		/// <summary>
		/// JsonDate receives the whole day object together with both name arrays, which fixes the
		/// meaning of every index below.
		/// </summary>
		public WeatherForDayFree(Dictionary<string, object> j) : base(j, IntNames, StrNames) {
        }
	}//class



	/// <summary>
	/// Holds a premium day: day-level temperatures and astronomy strings, plus one JsonDate per
	/// hourly record, each parsed with its own name lists.
	/// </summary>
	public class WeatherForDayPremium : JsonDate {

		// json field names
		private static readonly string[] IntNames = new string[]{
			"maxtempC","maxtempF","mintempC","mintempF"
		};
		public const int INT_TempMaxC = 0;
		public const int INT_TempMaxF = 1;
		public const int INT_TempMinC = 2;
		public const int INT_TempMinF = 3;

		private static readonly string[] StrNames = new string[]{
			"date",     "astronomy:moonrise","astronomy:moonset","astronomy:sunrise","astronomy:sunset" 
		};
		public const int STR_Date = 0;
		public const int STR_ASTRONOMY_MOONRISE = 1;
		public const int STR_ASTRONOMY_MOONSET = 2;
		public const int STR_ASTRONOMY_SUNRISE = 3;
		public const int STR_ASTRONOMY_SUNSET = 4;


		/// <summary>
		/// The order here must match the INT_HOUR_ constants. INT_HOUR_Time, at position 8, is read
		/// by the constructor to fill HourIds.
		/// </summary>
		private static readonly string[] IntNamesHourly = new string[]{
			"cloudcover",       "humidity",       "pressure",       "visibility",       "weatherCode",
			"winddirDegree",       "windspeedKmph",       "windspeedMiles",       "time",

			"chanceoffog",       "chanceoffrost",       "chanceofhightemp",       "chanceofovercast",       "chanceofrain",
			"chanceofremdry",       "chanceofsnow",       "chanceofsunshine",       "chanceofthunder",       "chanceofwindy",

			"tempC"
		};
		public const int INT_HOUR_CloudCover = 0;
		public const int INT_HOUR_Humidity = 1;
		public const int INT_HOUR_Pressure = 2;
		public const int INT_HOUR_Visibility = 3;
		public const int INT_HOUR_WeatherCode = 4;
		public const int INT_HOUR_WindDirDegree = 5;
		public const int INT_HOUR_WindSpeedKmph = 6;
		public const int INT_HOUR_WindSpeedMiles = 7;
		public const int INT_HOUR_Time = 8;

		public const int INT_HOUR_ChanceOfFog = 9;
		public const int INT_HOUR_ChanceOfFrost = 10;
		public const int INT_HOUR_ChanceOfHighTemp = 11;
		public const int INT_HOUR_ChanceOfOvercast = 12;
		public const int INT_HOUR_ChanceOfRain = 13;
		public const int INT_HOUR_ChanceOfRemdry = 14;
		public const int INT_HOUR_ChanceOfSnow = 15;
		public const int INT_HOUR_ChanceOfSunshine = 16;
		public const int INT_HOUR_ChanceOfThunder = 17;
		public const int INT_HOUR_ChanceOfWindy = 18;

		public const int INT_HOUR_Temperature = 19;


		private static readonly string[] StrNamesHourly = new string[]{
			"precipMM","weatherDesc:value","weatherIconUrl:value","winddir16Point" 
		};
		public const int STR_HOUR_PrecipMM = 0;
		public const int STR_HOUR_WeatherDesc = 1;
		public const int STR_HOUR_WeatherIconUrl = 2;
		public const int STR_HOUR_WindDir16Point = 3;



		/// <summary>
		/// Holds one raw "time" value per hourly record, in JSON order, for example 0, 300 and 600
		/// for three-hourly data; WeatherForDayWWOPremium turns these into TimeSpans.
		/// </summary>
		public int[] HourIds { get; private set; }

		private JsonDate[] _DataByHours;


		public WeatherForDayPremium(Dictionary<string, object> j) : base(j, IntNames, StrNames) {
			// The day object must contain an "hourly" list; if the key is missing or holds another
			// type, this line throws.
			List<object> jhours = (List<object>)j["hourly"];
			HourIds = new int[jhours.Count];
			_DataByHours = new JsonDate[jhours.Count];
			for( int i=0;i<jhours.Count;i++ ){
				_DataByHours[i] = new JsonDate( (Dictionary<string, object>)jhours[i], IntNamesHourly, StrNamesHourly );
				// Each record is parsed before its time is read, so HourIds[i] always describes
				// _DataByHours[i].
				HourIds[i] = _DataByHours[i].getInt( INT_HOUR_Time );
			}//for i
		}//WeatherForDayPremium

		/// <summary>
		/// hourId is a position in the hourly array, not a time value. For HourIds {0, 1200}, the
		/// noon record is hourId 1.
		/// </summary>
		public string getString( int hourId, int id ){
			return _DataByHours[hourId].getString( id );
		}

		public int getInt( int hourId, int id ){
			return _DataByHours[hourId].getInt( id );
		}


	}//class




	/// <summary>
	/// Free-plan forecast day. It has only daily values, so its two hour views are built from them.
	/// </summary>
	public class WeatherForDayWWOFree : IWeatherForSingleDate {

		private readonly ForecastData _Data;
		private readonly int _DayId0; // index of forecast data 0..3, -1 - for current condition
		private WeatherForHour2P[] _HoursStabsData;

		/// <summary>
		/// dayId1 is one-based, so 1 selects DaysFree[0]. With four free days, a dayId1 of 5 gives
		/// _DayId0 4 and throws.
		/// </summary>
		public WeatherForDayWWOFree(int dayId1, ForecastData fd) {
			_Data = fd;

			_DayId0 = dayId1-1;
			if (_DayId0 >= _Data.DaysFree.Length) throw new System.Exception("incorrect next day id");

			// Both hour views keep a reference to this instance and read through it; their indexes
			// 0 and 1 line up with the two entries of _HoursStub.
			_HoursStabsData = new WeatherForHour2P[]{ 
				new WeatherForHour2P(0,this), new WeatherForHour2P(1,this) 
			};

		}//WeatherForDayWWOFree

		//parameters:
		private static TimeSpan[] _HoursStub = new TimeSpan[]{ new TimeSpan(0,0,0), new TimeSpan(12,0,0) };

		/// <summary>
		/// There is no temperature case: a free day answers only min and max, and its hour views
		/// turn those into temperature.
		/// </summary>
		public override int? getInt(tint_param paramId) {
		switch (paramId) {
			case tint_param.windDirection: return _Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WindDirDegree );

			case tint_param.wwo_weather_code: return _Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode );


			case tint_param.thunder: return (int)WeatherCodes.getThunderLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.snow: return (int)WeatherCodes.getSnowLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.fog: return (int)WeatherCodes.getFogLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.rain: return (int)WeatherCodes.getRainLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.sleet: return (int)WeatherCodes.getSleetLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.ice_pellets: return (int)WeatherCodes.getIcePelletsLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.drizzle: return (int)WeatherCodes.getDrizzleLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );
			case tint_param.blizzard: return (int)WeatherCodes.getBlizzardLevel( (WeatherCodes.tweather_codes)_Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WeatherCode ) );

			case tint_param.max_temperature: return _Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_TempMaxC );
			case tint_param.min_temperature: return _Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_TempMinC );


		}//switch
		// Parameters with no daily field, such as humidity or pressure, give null.
		return null;
		}//getInt

		/// <summary>
		/// Observation and astronomy times are not in free-plan data, so those requests give null.
		/// </summary>
		public override string getStr(tstr_param paramId) {
			switch (paramId) {
				case tstr_param.description:
					return _Data.DaysFree[_DayId0].getString( WeatherForDayFree.STR_WeatherDesc );

				case tstr_param.winddir_16_Point:
					return _Data.DaysFree[_DayId0].getString( WeatherForDayFree.STR_WindDir16Point );
				
			}
			return null;
		}//getStr

		public override float? getFloat(tfloat_param paramId) {
			switch (paramId) {
				case tfloat_param.float_precipMM:
					return Common.String2Double( _Data.DaysFree[_DayId0].getString(WeatherForDayFree.STR_PrecipMM) );

				case tfloat_param.wind: 
					return Common.getWindSpeedMeterPerSec( _Data.DaysFree[_DayId0].getInt( WeatherForDayFree.INT_WindSpeedKmph ) );
			}
			return null;
		}//getFloat

		/// <summary>
		/// Every instance returns the same static array of midnight and noon. Index 0 pairs with
		/// the minimum temperature and index 1 with the maximum in WeatherForHour2P.
		/// </summary>
		public override TimeSpan[] getListAvailableHours(){
			return _HoursStub;
		}//getListAvailableHours

		/// <summary>
		/// Only indexes 0 and 1 exist; any other value throws IndexOutOfRangeException.
		/// </summary>
		public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex ){
			return _HoursStabsData[hourIndex];
		}


		public override TimeSpan? getStrAsTime( tstr_param paramId ){
			return DateTimeUtils.extractTimeFromAMFormat (getStr (paramId));
		}
		

		public override WeatherInternalCodes getInternalWeatherCode() {
			int? wwoWeatherCode = getInt(tint_param.wwo_weather_code);
			// A missing weather code falls back to clear.
			return wwoWeatherCode==null ? WeatherInternalCodes.clear : WeatherCodeIcon.getInterlalCode( wwoWeatherCode.Value );
		}




		/// <summary>
		/// Hour view over a free day that forwards every query to its parent day.
		/// </summary>
		private class WeatherForHour2P : IWeatherForSingleDate {			
			private readonly WeatherForDayWWOFree _Data;
			private readonly int _hourIndex;

			public WeatherForHour2P ( int hourIndex, WeatherForDayWWOFree data ){
				_hourIndex = hourIndex;
				_Data = data;			
			}//WeatherForHour2P

			public override int? getInt( tint_param paramId ){
				switch (paramId) {
				// Hour 0 (00:00) reports the day minimum and hour 1 (12:00) the maximum, so a day
				// with min 12 and max 21 yields 12 and then 21.
				case tint_param.temperature:
					return _hourIndex==0 ? _Data.getInt( tint_param.min_temperature ) :
											_Data.getInt( tint_param.max_temperature );
				default:
					// Every other request, including min_temperature and max_temperature
					// themselves, passes straight through to the day.
					return _Data.getInt( paramId );
				}
			}
			public override string getStr( tstr_param paramId ){ return _Data.getStr( paramId ); }
			public override float? getFloat( tfloat_param paramId ){ return _Data.getFloat( paramId ); }

			/// <summary>
			/// Hour views do not nest, so both hour queries give null.
			/// </summary>
			public override TimeSpan[] getListAvailableHours(){ return null; }
			public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex ){ return null; }

			public override TimeSpan? getStrAsTime ( tstr_param paramId ){ 
				return DateTimeUtils.extractTimeFromAMFormat (getStr (paramId)); 
			}
			
			public override WeatherInternalCodes getInternalWeatherCode() {
				int? wwoWeatherCode = getInt(tint_param.wwo_weather_code);
				return wwoWeatherCode==null ? WeatherInternalCodes.clear : WeatherCodeIcon.getInterlalCode( wwoWeatherCode.Value );
			}
		}//WeatherForHour2P
	}//class




	/// <summary>
	/// Premium-plan forecast day. Daily temperatures and astronomy times come from the day record,
	/// and other values come from a single hourly record when one exists.
	/// </summary>
	public class WeatherForDayWWOPremium : IWeatherForSingleDate {

		private readonly ForecastData 			_Data;
		private readonly int 					_DayId0; // index of forecast data 0..3, -1 - for current condition
		/// <summary>
		/// This is the day's only hourly record, or null when the day has several.
		/// </summary>
		private readonly WeatherForHour 		_Weather24;

		public WeatherForDayWWOPremium(int dayId1, ForecastData fd) {
			_Data = fd;

			_DayId0 = dayId1-1;
			// dayId1 is one-based like the free view; an index at or past the end of DaysPremium
			// throws.
			if (_DayId0 >= _Data.DaysPremium.Length) throw new System.Exception("incorrect next day id");

			// Only a day with exactly one hourly record gets _Weather24, so that record answers
			// day-level queries. With eight three-hour records it stays null, and those queries
			// return null.
			_Weather24 = fd.DaysPremium[_DayId0].HourIds.Length==1 ? new WeatherForHour( 0, fd.DaysPremium[_DayId0] ) : null;
		}//WeatherForDayWWOPremium

		public override int? getInt(tint_param paramId) {
		switch (paramId) {

			// wwo own:
			case tint_param.max_temperature: return _Data.DaysPremium[_DayId0].getInt(WeatherForDayPremium.INT_TempMaxC);
			case tint_param.min_temperature: return _Data.DaysPremium[_DayId0].getInt(WeatherForDayPremium.INT_TempMinC);

			// wwo_weather_code also lands here, so getInternalWeatherCode returns clear whenever
			// _Weather24 is null.
			default: return _Weather24==null ? null : _Weather24.getInt( paramId );
		}//switch paramId
		}//getInt

		public override string getStr(tstr_param paramId) {
			switch (paramId) {
				case tstr_param.time_moonrise:
					return _Data.DaysPremium[_DayId0].getString( WeatherForDayPremium.STR_ASTRONOMY_MOONRISE );
				case tstr_param.time_moonset:
					return _Data.DaysPremium[_DayId0].getString( WeatherForDayPremium.STR_ASTRONOMY_MOONSET );
				case tstr_param.time_sunrise:
					return _Data.DaysPremium[_DayId0].getString( WeatherForDayPremium.STR_ASTRONOMY_SUNRISE );
				case tstr_param.time_sunset:
					return _Data.DaysPremium[_DayId0].getString( WeatherForDayPremium.STR_ASTRONOMY_SUNSET );

			// Description and wind direction come from the single hourly record when present.
			default: return _Weather24 != null ? _Weather24.getStr(paramId) : null;
			}
		}//getStr

		public override float? getFloat(tfloat_param paramId) {
			// Precipitation and wind exist only per hour, so a multi-record day gives null.
			return _Weather24==null ? (float?)null : _Weather24.getFloat( paramId );
		}//getFloat

		public override TimeSpan[] getListAvailableHours(){
			WeatherForDayPremium h  = _Data.DaysPremium[_DayId0];
			TimeSpan[] r = new TimeSpan[h.HourIds.Length];
			for( int i=0;i<h.HourIds.Length;i++ ){
				// HourIds hold times as HHMM integers: 1530 gives hh 15 and mm 30, 900 gives 9:00,
				// and 0 gives 00:00.
				int hh = h.HourIds[i] / 100; int mm = h.HourIds[i] % 100;
				r[i] = new TimeSpan( hh, mm, 0 );
			}
			return r;
		}//getListAvailableHours

		public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex ){
			// A new view is created on each call. Its constructor throws if hourIndex is at or
			// beyond the number of hourly records.
			return new WeatherForHour( hourIndex, _Data.DaysPremium[_DayId0] );
		}

		/// <summary>
		/// Meant for the astronomy strings, such as time_sunrise; other unmapped parameters give a
		/// null string.
		/// </summary>
		public override TimeSpan? getStrAsTime( tstr_param paramId ){
			return DateTimeUtils.extractTimeFromAMFormat (getStr (paramId));
		}


		public override WeatherInternalCodes getInternalWeatherCode() {
			int? wwoWeatherCode = getInt(tint_param.wwo_weather_code);
			return wwoWeatherCode==null ? WeatherInternalCodes.clear : WeatherCodeIcon.getInterlalCode( wwoWeatherCode.Value );
		}


		/// <summary>
		/// Reads one hourly record of a premium day, found by its position in the day's hourly
		/// array.
		/// </summary>
		private class WeatherForHour : IWeatherForSingleDate {
			private readonly WeatherForDayPremium _Data;
			private readonly int _hourIndex;

			public WeatherForHour ( int hourIndex, WeatherForDayPremium data ){
				_hourIndex = hourIndex;
				_Data = data;
				// Rejects positions at or beyond the number of hourly records, so a bad index
				// fails here rather than on first use.
				if (_hourIndex >= _Data.HourIds.Length) throw new System.Exception("incorrect hour index");
			}//WeatherForHour

			public override int? getInt( tint_param paramId ){
				switch (paramId) {
				case tint_param.cloudcover: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_CloudCover ); 
				case tint_param.windDirection: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WindDirDegree ); 

				// Temperature is the hourly Celsius value, read from the tempC field.
				case tint_param.temperature: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_Temperature ); 

				case tint_param.wwo_weather_code: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode );

				case tint_param.thunder: return (int)WeatherCodes.getThunderLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.snow: return (int)WeatherCodes.getSnowLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.fog: return (int)WeatherCodes.getFogLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.rain: return (int)WeatherCodes.getRainLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.sleet: return (int)WeatherCodes.getSleetLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.ice_pellets: return (int)WeatherCodes.getIcePelletsLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.drizzle: return (int)WeatherCodes.getDrizzleLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );
				case tint_param.blizzard: return (int)WeatherCodes.getBlizzardLevel( (WeatherCodes.tweather_codes)_Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_WeatherCode ) );

				// The chance values are read from the hourly record as integers, with no
				// conversion.
				case tint_param.chance_of_fog: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfFog );
				case tint_param.chance_of_frost: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfFrost );
				case tint_param.chance_of_hightemp: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfHighTemp );
				case tint_param.chance_of_overcast: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfOvercast );
				case tint_param.chance_of_rain: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfRain );
				case tint_param.chance_of_remdry: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfRemdry );
				case tint_param.chance_of_snow: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfSnow );
				case tint_param.chance_of_sunshine: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfSunshine );
				case tint_param.chance_of_thunder: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfThunder );
				case tint_param.chance_of_windy: return _Data.getInt( _hourIndex, WeatherForDayPremium.INT_HOUR_ChanceOfWindy );
				}//switch
				// Parameters not mapped above, such as max_temperature or humidity, give null.
				return null;
			}

			public override string getStr( tstr_param paramId ){
				switch (paramId) {
				case tstr_param.description: return _Data.getString( _hourIndex, WeatherForDayPremium.STR_HOUR_WeatherDesc );
				case tstr_param.winddir_16_Point: return _Data.getString( _hourIndex, WeatherForDayPremium.STR_HOUR_WindDir16Point );
				}
				// Times and other strings are not kept per hour, so they give null.
				return null;
			}//getStr

			public override float? getFloat( tfloat_param paramId ){
				switch (paramId) {
				// Precipitation is parsed from its string field, and wind is converted from km/h
				// to metres per second.
				case tfloat_param.float_precipMM: return Common.String2Double( _Data.getString(_hourIndex, WeatherForDayPremium.STR_HOUR_PrecipMM ) );
				case tfloat_param.wind: return Common.getWindSpeedMeterPerSec( _Data.getInt(_hourIndex, WeatherForDayPremium.INT_HOUR_WindSpeedKmph ) );
				}
				return null;
			}//getFloat

			/// <summary>
			/// An hour record has no hours of its own, so both hour queries give null.
			/// </summary>
			public override TimeSpan[] getListAvailableHours(){ return null; }
			public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex ){ return null; }

			public override TimeSpan? getStrAsTime ( tstr_param paramId ){ 
				return DateTimeUtils.extractTimeFromAMFormat (getStr (paramId)); 
			}

			public override WeatherInternalCodes getInternalWeatherCode() {
				int? wwoWeatherCode = getInt(tint_param.wwo_weather_code);
				// A missing weather code falls back to clear.
				return wwoWeatherCode==null ? WeatherInternalCodes.clear : WeatherCodeIcon.getInterlalCode( wwoWeatherCode.Value );
			}

		}//WeatherForHour

	}//class

}//namespace
