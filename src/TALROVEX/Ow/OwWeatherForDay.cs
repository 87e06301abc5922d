/*
 * Exposes one forecast day, and each of its hours, as IWeatherForSingleDate. Day-level getters
 * delegate to a current-conditions object built from the same forecast, while the hours come from
 * the OwWeatherForDayParser at _Data.Days[_DayId0]. That parser keeps a slice of JsonDate entries
 * alongside a parallel array of hour ids. getListAvailableHours turns those ids into TimeSpans,
 * and a position in that list is what getWeatherForHourIndex passes to the nested WeatherForHour.
 * WeatherForHour reads fields by constants that must line up with the parser's name arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALROVEX.Utils;
using TALROVEX.WWO;

namespace TALROVEX.Ow
{
	public class OwWeatherForDay : IWeatherForSingleDate
	{
		private readonly OwForecastData _Data;
		private readonly int _DayId0;
		private readonly OwWeatherCurrentConditions _CC;

		/// <summary>
		/// Leaves all three fields null or zero, so the getters below need an instance made by the
		/// other constructor.
		/// </summary>
		public OwWeatherForDay()
		{
		}

		/// <summary>
		/// dayId1 is one-based, so day 1 reads Days[0]. With three days, dayId1 = 4 gives _DayId0 =
		/// 3, which is not below Length 3, so it throws.
		/// </summary>
		public OwWeatherForDay(int dayId1, OwForecastData fd, double utcOffset)
		{
			_CC = new OwWeatherCurrentConditions( fd, utcOffset );
			_Data = fd;
			_DayId0 = dayId1 - 1;
			if( _DayId0 >= _Data.Days.Length )
				throw new Exception( "incorrect next day id" );
		}

		/// <summary>
		/// Day-level values come from current conditions built from the whole forecast, not from
		/// this day's entries. Per-hour values are reached through getWeatherForHourIndex.
		/// </summary>
		public override int? getInt( tint_param paramId )
		{
			return _CC.getInt( paramId );
		}

		public override string getStr( tstr_param paramId )
		{
			return _CC.getStr( paramId );
		}

		public override float? getFloat( tfloat_param paramId )
		{
			return _CC.getFloat( paramId );
		}

		/// <summary>
		/// Each id is hour * 100 + minutes, so 1500 becomes 15:00 and 930 would become 09:30. Ids
		/// built by OwWeatherForDayParser always have 0 minutes.
		/// </summary>
		public override TimeSpan[] getListAvailableHours()
		{
			OwWeatherForDayParser parser = _Data.Days[_DayId0];
			var n = parser.HourIds.Length;
			var result = new TimeSpan[n];
			for( int i = 0; i < n; i++ )
			{
				var hour = parser.HourIds[i] / 100;
				var min = parser.HourIds[i] % 100;
				result[i] = new TimeSpan( hour, min, 0 );
			}
			return result;
		}

		/// <summary>
		/// hourIndex is a position in the day's entries, in the order getListAvailableHours returns
		/// them, not an hour of day: index 2 is the third entry.
		/// </summary>
		public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex )
		{
			return new WeatherForHour( hourIndex, _Data.Days[_DayId0] );
		}

		/// <summary>
		/// The string must hold Unix seconds; a non-numeric value makes long.Parse throw,
		/// while null gives null.
		/// </summary>
		public override TimeSpan? getStrAsTime( tstr_param paramId )
		{
			String value = getStr( paramId );
			return value == null ? (TimeSpan?) null : DateTimeUtils.getDateTimeFromUnixTimestamp( long.Parse( value ) ).TimeOfDay;
		}

		public override WeatherInternalCodes getInternalWeatherCode()
		{
			return _CC.getInternalWeatherCode();
		}

		/// <summary>
		/// Wraps one entry of a day parser. The weather codes are parsed once in the constructor,
		/// and every other value is read from the parser at _hourIndex on each call.
		/// </summary>
		private class WeatherForHour : IWeatherForSingleDate
		{
			private readonly OwWeatherForDayParser _Data;
			private readonly int _hourIndex;

			private readonly OwWeatherCodes.ow_weather_codes[] _WeatherCodes;

			public WeatherForHour( int hourIndex, OwWeatherForDayParser data )
			{
				this._hourIndex = hourIndex;
				this._Data = data;
				_WeatherCodes = OwWeatherCodes.parseCodes( _Data.getString( _hourIndex, OwWeatherForDayParser.STR_WeatherCodes ) );
				if( _hourIndex >= _Data.HourIds.Length )
					throw new Exception( "incorrect hour index" );
			}

			public override int? getInt( tint_param paramId )
			{
				switch( paramId )
				{
					case tint_param.temperature:
						// The casts truncate toward zero: 21.7 gives 21 and -0.6 gives 0.
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_TempC );
					case tint_param.max_temperature:
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_TempMax );
					case tint_param.min_temperature:
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_TempMin );
					case tint_param.windDirection:
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_WindDirDegree );
					case tint_param.pressure:
						// Turns hectopascals into pascals and divides by 133.3 to get mmHg; 1013.25 hPa
						// gives 760.1, truncated to 760.
						return ( int ) ( _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_Pressure ) * 100 / 133.3 );
					case tint_param.cloudcover:
						return _Data.getInt( _hourIndex, OwWeatherForDayParser.INT_Clouds );
					case tint_param.humidity:
						return _Data.getInt( _hourIndex, OwWeatherForDayParser.INT_Humidity );
					// These levels come from the parsed weather codes rather than from numeric
					// fields, and the level enum is returned as its int value.
					case tint_param.thunder:
						return ( int ) OwWeatherCodes.getThunderLevel( _WeatherCodes );
					case tint_param.fog:
						return ( int ) OwWeatherCodes.getFogLevel( _WeatherCodes );
					// Snow and rain give the stored amount truncated, not a level, so 0.8 gives 0.
					// A field not found in the entry was stored as 0 when the JsonDate was built.
					case tint_param.snow:
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_Snow );
					case tint_param.rain:
						return ( int ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_Rain );
					case tint_param.sleet:
						return ( int ) OwWeatherCodes.getSleetLevel( _WeatherCodes );
					case tint_param.ice_pellets:
						return ( int ) OwWeatherCodes.getIcePelletsLevel( _WeatherCodes );
					case tint_param.drizzle:
						return ( int ) OwWeatherCodes.getDrizzleLevel( _WeatherCodes );
					case tint_param.blizzard:
						return ( int ) OwWeatherCodes.getBlizzardLevel( _WeatherCodes );
				}
				return null;
			}

			public override String getStr( tstr_param paramId )
			{
				switch( paramId )
				{
					case tstr_param.description:
						return _Data.getString( _hourIndex, OwWeatherForDayParser.STR_WeatherDesc );
					case tstr_param.open_weather_weather_codes:
						return _Data.getString( _hourIndex, OwWeatherForDayParser.STR_WeatherCodes );
				}
				return null;
			}

			public override float? getFloat( tfloat_param paramId )
			{
				switch( paramId )
				{
					case tfloat_param.wind:
						return ( float ) _Data.getDouble( _hourIndex, OwWeatherForDayParser.DBL_WindSpeedMPS );
				}
				return null;
			}

			public override TimeSpan[] getListAvailableHours()
			{
				return null;
			}

			public override IWeatherForSingleDate getWeatherForHourIndex( int hourIndex )
			{
				return null;
			}

			public override TimeSpan? getStrAsTime( tstr_param paramId )
			{
				String value = getStr( paramId );
				return value == null ? ( TimeSpan? ) null : DateTimeUtils.getDateTimeFromUnixTimestamp( long.Parse( value ) ).TimeOfDay;
			}

			public override WeatherInternalCodes getInternalWeatherCode()
			{
				// Combines the parsed codes with this hour's cloud cover, read through getInt,
				// into one internal code.
				return OwWeatherCodes.getInternalWeatherCode( _WeatherCodes, getInt( tint_param.cloudcover ) );
			}
		}
	}


	/// <summary>
	/// Keeps one day's entries in input order, with a parallel HourIds array. The INT_, DBL_ and
	/// STR_ constants are positions in IntNames, DoubleNames and StrNames, so reordering a name
	/// array without its constants makes every getter read the wrong field.
	/// </summary>
	public class OwWeatherForDayParser
	{
		public const int INT_Humidity = 0;
		public const int INT_Clouds = 1;

		public const int DBL_Pressure = 0;
		public const int DBL_TempC = 1;
		public const int DBL_TempMin = 2;
		public const int DBL_TempMax = 3;
		public const int DBL_WindSpeedMPS = 4;
		public const int DBL_WindDirDegree = 5;
		public const int DBL_Rain = 6;
		public const int DBL_Snow = 7;

		public const int STR_DateTime = 0;
		public const int STR_WeatherDesc = 1;
		public const int STR_WeatherCodes = 2;

		private static readonly string[] IntNames = new[]
								 {
									 "main/humidity",
									 "clouds/all",
								 };

		private static readonly string[] DoubleNames = new[]
								 {
									 "main/pressure",
									 "main/temp",
									 "main/temp_min",
									 "main/temp_max",
									 "wind/speed",
									 "wind/deg",
									 "rain/*",
									 "snow/*",
								 };

		/// <summary>
		/// STR_DateTime is the timestamp that the constructor reads.
		/// </summary>
		private static readonly string[] StrNames = new[]
								 {
									 "dt",
									 "weather:description",
									 "weather:id",
								 };

		public int[] HourIds { get; private set; }

		private JsonDate[] _DataByHours;

		public DateTime Date { get; private set; }

		/// <summary>
		/// Copies the entries from indexFrom up to but not including indexTo: bounds 3 and 11 keep
		/// 8 entries, and equal bounds give empty arrays.
		/// </summary>
		public OwWeatherForDayParser( DateTime dayDate, List<JsonDate> forecast, int indexFrom, int indexTo )
		{
			Date = dayDate;
			var listHourIds = new List<int>();
			var data = new List<JsonDate>();
			for( int i = indexFrom; i < indexTo; i++ )
			{
				// The "dt" string is treated as Unix seconds and must parse as a long, or the
				// constructor throws.
				DateTime dt = DateTimeUtils.getDateTimeFromUnixTimestamp( long.Parse( forecast[i].getString( STR_DateTime ) ) );
				data.Add( forecast[i] );
				// Minutes are dropped, so entries at 14:30 and 14:00 both give 1400.
				listHourIds.Add( dt.Hour * 100 );
			}
			HourIds = listHourIds.ToArray();
			_DataByHours = data.ToArray();
		}

		/// <summary>
		/// Expects j["list"] to be a list of objects. Entries without a "dt" key are skipped, so
		/// positions in the result need not match positions in the JSON list. A missing "list" key
		/// or a non-object entry throws.
		/// </summary>
		public static List<JsonDate> parseForecast( Dictionary<String, object> j )
		{
			var result = new List<JsonDate>();
			var list = ( List<object> ) j["list"];
			for( var i = 0; i < list.Count; i++ )
			{
				object dt;
				if( !( ( Dictionary<string, object> ) list[i] ).TryGetValue( "dt", out dt ) )
					continue;
				var weatherForHour = new JsonDate( ( Dictionary<string, object> ) list[i], IntNames, StrNames, DoubleNames );
				result.Add( weatherForHour );
			}
			return result;
		}

		public string getString( int hourId, int id )
		{
			return _DataByHours[hourId].getString( id );
		}

		public int getInt( int hourId, int id )
		{
			return _DataByHours[hourId].getInt( id );
		}

		public double getDouble( int hourId, int id )
		{
			return _DataByHours[hourId].getDouble( id );
		}
	}
}
