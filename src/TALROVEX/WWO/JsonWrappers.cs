/*
 * Turns deserialized JSON into fixed arrays that callers read by integer constant. JsonDate looks
 * up each name of the tables it is given through Common.extract2LevelData and stores strings as
 * found and numbers parsed. CurrentConditions is a JsonDate bound to its own int and string
 * tables. ForecastData deserializes a whole response string and builds current conditions from the
 * first current_condition entry. It then fills DaysPremium or DaysFree, or neither, depending on
 * whether the first day has an "hourly" key.
 */
namespace TALROVEX.WWO
{
	using System;
	using System.Collections.Generic;
	using Utils;
	using MiniJSON;

	/// <summary>
	/// Built without a double table, so only getInt and getString apply. Each constant is the
	/// position of its name; for example, INT_TempC = 3 reads "temp_C".
	/// </summary>
	public class CurrentConditions : JsonDate
	{
		public const int INT_CloudCover = 0;
		public const int INT_Humidity = 1;
		public const int INT_Pressure = 2;
		public const int INT_TempC = 3;
		public const int INT_TempF = 4;
		public const int INT_Visibility = 5;
		public const int INT_WeatherCode = 6;
		public const int INT_WindDirDegree = 7;
		public const int INT_WindSpeedKmph = 8;
		public const int INT_WindSpeedMiles = 9;

		public const int STR_ObservationTime = 0;
		public const int STR_WeatherDesc = 1;
		public const int STR_WeatherIconUrl = 2;
		public const int STR_WindDir16Point = 3;
		public const int STR_PrecipMM = 4;

		private static readonly string[] IntNames = new[]
								 {
									 "cloudcover",
									 "humidity",
									 "pressure",
									 "temp_C",
									 "temp_F",
									 "visibility",
									 "weatherCode",
									 "winddirDegree",
									 "windspeedKmph",
									 "windspeedMiles",
								 };

		private static readonly string[] StrNames = new[]
								 {
									 "observation_time",
									 "weatherDesc:value",
									 "weatherIconUrl:value",
									 "winddir16Point",
									 "precipMM",
								 };

		public CurrentConditions( Dictionary<string, object> j )
			: base( j, IntNames, StrNames )
		{
		}
	}

	public class ForecastData
	{
		public readonly string Query;
		public readonly string QueryType;
		public readonly CurrentConditions Current;
		public readonly WeatherForDayPremium[] DaysPremium;
		public readonly WeatherForDayFree[] DaysFree;

		public ForecastData( string json )
		{
			var wwo = Json.Deserialize( json ) as Dictionary<string, object>;
			var data = ( Dictionary<string, object> ) wwo["data"];

			var current_condition = ( List<object> ) data["current_condition"];
			var days = ( List<object> ) data["weather"];
			var request = ( List<object> ) data["request"];

			Current = new CurrentConditions( ( Dictionary<string, object> ) current_condition[0] );

			// A null or empty "weather" list leaves both day arrays null, so getCountDays returns
			// 0.
			if( null == days || 0 == days.Count )
			{
				DaysPremium = null;
				DaysFree = null;
			}
			else if( ( ( Dictionary<string, object> ) days[0] ).ContainsKey( "hourly" ) )
			{
				// The first day alone decides the format: if it has "hourly", every day is built
				// as premium.
				DaysPremium = new WeatherForDayPremium[days.Count];
				for( int i = 0; i < DaysPremium.GetLength( 0 ); i++ )
					DaysPremium[i] = new WeatherForDayPremium( ( Dictionary<string, object> ) days[i] );
				DaysFree = null;
			}
			else
			{
				DaysPremium = null;
				DaysFree = new WeatherForDayFree[days.Count];
				for( int i = 0; i < DaysFree.GetLength( 0 ); i++ )
					DaysFree[i] = new WeatherForDayFree( ( Dictionary<string, object> ) days[i] );
			}

			// Only the first request entry is read, and a missing "query" or "type" key throws.
			Dictionary<string, object> json_request = ( Dictionary<string, object> ) request[0];
			Query = json_request["query"].ToString();
			QueryType = json_request["type"].ToString();
		}

		/// <summary>
		/// The order of the checks does not matter, because the constructor fills at most one of
		/// the two arrays.
		/// </summary>
		public int getCountDays()
		{
			if( DaysFree != null )
				return DaysFree.Length;
			if( DaysPremium != null )
				return DaysPremium.Length;
			return 0;
		}

		public bool isPremium()
		{
			return ( DaysPremium != null );
		}

	}

	public class JsonDate
	{
		private readonly String[] StrData;
		private readonly int[] IntData;
		private readonly double[] DoubleData;

		public JsonDate( Dictionary<String, object> j, String[] IntNames, String[] StrNames )
			: this( j, IntNames, StrNames, null )
		{

		}

		/// <summary>
		/// Entry i of each data array holds name i of its table. A missing int or double becomes 0
		/// through the "0" fallback, while a missing string stays null. A present but non-numeric
		/// value makes Int32.Parse or Double.Parse throw, and Double.Parse reads with the current
		/// culture.
		/// </summary>
		public JsonDate( Dictionary<String, object> j, String[] IntNames, String[] StrNames, String[] DoubleNames )
		{
			StrData = new String[StrNames.Length];
			IntData = new int[IntNames.Length];
			DoubleData = DoubleNames != null ? new double[DoubleNames.Length] : null;

			for( int i = 0; i < StrNames.Length; i++ )
				StrData[i] = Common.extract2LevelData( j, StrNames[i] );

			for( int i = 0; i < IntNames.Length; i++ )
				IntData[i] = Int32.Parse( Common.extract2LevelData( j, IntNames[i] ) ?? "0" );

			if( DoubleNames != null )
				for( int i = 0; i < DoubleNames.Length; i++ )
					DoubleData[i] = Double.Parse( Common.extract2LevelData( j, DoubleNames[i] ) ?? "0" );
		}

		public string getString( int id )
		{
			return StrData[id];
		}

		public int getInt( int id )
		{
			return IntData[id];
		}

		public double getDouble( int id )
		{
			return DoubleData[id];
		}
	}
}
