/*
 * Three static helpers work on response strings parsed with Json.Deserialize.
 * tryToExtractErrorFromWeatherWWO returns the first message under data.error, or a fixed fallback
 * text, and passes exceptions to Kernel.LogError instead of throwing. parseJsonWeatherWWO builds a
 * ForecastData, picks the premium or free day class from isPremium and wraps the days with current
 * conditions in a BasicWeatherData. parseJsonLocationsWWO maps each search_api result to a
 * LocationInfo.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using TALROVEX.Utils;

namespace TALROVEX.WWO
{
	public static class WWOProviderUtils
	{
		/// <summary>
		/// Gives null for null input, a non-object body, or a missing "data" or "error" node. Once
		/// data.error has been read as a list, it gives the first entry's msg, or else the fallback
		/// text, including when reading that list throws.
		/// </summary>
		public static String tryToExtractErrorFromWeatherWWO( String jsonWeatherWWO )
		{
			try
			{
				if( jsonWeatherWWO == null )
					return null;

				var o = Json.Deserialize( jsonWeatherWWO ) as Dictionary<string, object>;
				if( o == null )
					return null;

				if( o.ContainsKey( "data" ) )
				{
					var data = ( Dictionary<string, object> ) o["data"];
					if( data == null )
						return null;
					if( data.ContainsKey( "error" ) )
					{
						var errorsNode = ( List<object> ) data["error"];
						try
						{
							if( errorsNode.Count > 0 )
							{
								var errorNode = ( Dictionary<string, object> ) errorsNode[0];
								object msgNode;
								if( errorNode.TryGetValue( "msg", out msgNode ) )
									return msgNode.ToString();
							}
						}
						catch( Exception e )
						{
							Kernel.LogError( e );
						}
						return "UError WWO.Validator";
					}
				}
			}
			catch( Exception e ) { Kernel.LogError( e ); }
			return null;
		}

		public static BasicWeatherData parseJsonWeatherWWO( LocationInfo location, DateTime queryDate, String resultString )
		{
			var wwoJson = new ForecastData( resultString );
			// Keys are zero-based while the day classes take a one-based id, so key 0 holds day 1.
			var daysW = new Dictionary<int, IWeatherForSingleDate>();

			var cc = new WeatherCurrentConditions( wwoJson );
			var days = wwoJson.getCountDays();

			for( int d = 0; d < days; d++ )
				if( wwoJson.isPremium() )
					daysW.Add( d, new WeatherForDayWWOPremium( d + 1, wwoJson ) );
				else
					daysW.Add( d, new WeatherForDayWWOFree( d + 1, wwoJson ) );

			return new BasicWeatherData( location, queryDate, cc, daysW );
		}

		public static LocationInfo[] parseJsonLocationsWWO( String json )
		{
			var wwoLocations = Json.Deserialize( json ) as Dictionary<string, object>;
			var searchApiNode = ( Dictionary<string, object> ) wwoLocations["search_api"];
			var resultNode = ( List<object> ) searchApiNode["result"];
			var resultLocations = new List<LocationInfo>( resultNode.Count );
			for( int i = 0; i < resultNode.Count; i++ )
			{
				var l = ( Dictionary<string, object> ) resultNode[i];
				String name = Common.extract2LevelData( l, "areaName:value" );
				String country = Common.extract2LevelData( l, "country:value" );
				String region = Common.extract2LevelData( l, "region:value" );
				String latitude = l["latitude"].ToString();
				String longitude = l["longitude"].ToString();

				object q;
				// Any integer other than 0 counts as current. A missing key gives false, and a
				// non-integer value throws.
				bool isCurrent = l.TryGetValue( "current", out q ) && ( Int32.Parse( q.ToString() ) != 0 );
				object u;
				// A timezone like "5.5" is read with '.' as the decimal point, whatever the culture.
				double? utcOffset = l.TryGetValue( "timezone", out u ) ? ( Convert.ToDouble( u, System.Globalization.CultureInfo.InvariantCulture ) ) : ( double? ) null;

				// The first argument joins name and country with a comma, giving for example
				// "Oslo,Norway".
				resultLocations.Add( new LocationInfo( name + "," + country,
																							 name,
																							 region,
																							 country,
																							 latitude,
																							 longitude,
																							 utcOffset,
																							 isCurrent,
																							 Providers.tproviders.DEFAULT,
																							 null,
																							 null,
																							 0 ) );
			}
			return resultLocations.ToArray();
		}
	}
}
