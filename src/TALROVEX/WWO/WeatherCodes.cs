/*
 * Maps the numeric condition codes of tweather_codes onto
 * IWeatherForSingleDate.tprecipitation_level values, with one lookup per phenomenon. Each lookup
 * is a plain switch over one code: listed codes get a level, and any other code, including values
 * not named in the enum, falls to default and gives no. A code can score in several lookups; for
 * example, 389 gives thunder yes and rain moderate_or_heavy, and 284 gives rain heavy, snow
 * moderate and drizzle heavy. No lookup reads or changes state, so the order of calls does not
 * matter.
 */
namespace TALROVEX.WWO
{
	public static class WeatherCodes
	{
		/// <summary>
		/// Each member's value equals the number in its name, so casting a parsed int such as 302
		/// gives CODE_302. An unlisted int still casts but then reaches every default. The codes
		/// 113 to 122 appear in no lookup, so every lookup returns no for them.
		/// </summary>
		public enum tweather_codes
		{
			CODE_395 = 395, //Moderate or heavy snow in area with thunder
			CODE_392 = 392, //Patchy light snow in area with thunder
			CODE_389 = 389, //Moderate or heavy rain in area with thunder
			CODE_386 = 386, //Patchy light rain in area with thunder
			CODE_377 = 377, //Moderate or heavy showers of ice pellets
			CODE_374 = 374, //Light showers of ice pellets
			CODE_371 = 371, //Moderate or heavy snow showers
			CODE_368 = 368, //Light snow showers
			CODE_365 = 365, //Moderate or heavy sleet showers
			CODE_362 = 362, //Light sleet showers
			CODE_359 = 359, //Torrential rain shower
			CODE_356 = 356, //Moderate or heavy rain shower
			CODE_353 = 353, //Light rain shower
			CODE_350 = 350, //Ice pellets
			CODE_338 = 338, //Heavy snow
			CODE_335 = 335, //Patchy heavy snow
			CODE_332 = 332, //Moderate snow
			CODE_329 = 329, //Patchy moderate snow
			CODE_326 = 326, //Light snow
			CODE_323 = 323, //Patchy light snow
			CODE_320 = 320, //Moderate or heavy sleet
			CODE_317 = 317, //Light sleet
			CODE_314 = 314, //Moderate or heavy freezing rain
			CODE_311 = 311, //Light freezing rain
			CODE_308 = 308, //Heavy rain
			CODE_305 = 305, //Heavy rain at times
			CODE_302 = 302, //Moderate rain
			CODE_299 = 299, //Moderate rain at times
			CODE_296 = 296, //Light rain
			CODE_293 = 293, //Patchy light rain
			CODE_284 = 284, //Heavy freezing drizzle
			CODE_281 = 281, //Freezing drizzle
			CODE_266 = 266, //Light drizzle
			CODE_263 = 263, //Patchy light drizzle
			CODE_260 = 260, //Freezing fog
			CODE_248 = 248, //Fog
			CODE_230 = 230, //Blizzard
			CODE_227 = 227, //Blowing snow
			CODE_200 = 200, //Thunderstorm
			CODE_185 = 185, //Patchy freezing drizzle possible
			CODE_182 = 182, //Patchy sleet possible
			CODE_179 = 179, //Patchy snow possible
			CODE_176 = 176, //Patchy rain possible
			CODE_143 = 143, //Mist
			CODE_122 = 122, //Overcast
			CODE_119 = 119, //Cloudy
			CODE_116 = 116, //Partly Cloudy
			CODE_113 = 113, //Clear/Sunny
		}

		/// <summary>
		/// The four codes 386 to 395 give yes, while code 200 gives only yes_patchy. Codes 386 and
		/// 389 also score in the rain lookup, and 392 and 395 in the snow lookup.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getThunderLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_386:
				case tweather_codes.CODE_389:
				case tweather_codes.CODE_392:
				case tweather_codes.CODE_395:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				case tweather_codes.CODE_200:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;
				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Codes 248 and 260 rank above 143, as super against heavy. Code 260 gets a level in no
		/// other lookup.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getFogLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_248:
				case tweather_codes.CODE_260:
					return IWeatherForSingleDate.tprecipitation_level.super;
				case tweather_codes.CODE_143:
					return IWeatherForSingleDate.tprecipitation_level.heavy;
				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Rates more than rain codes: freezing rain 311 and 314, the drizzle codes 263 to 284 plus
		/// 185, and the sleet codes 182, 317, 320 and 365 also get a level. Only 359 reaches super.
		/// Codes 281 and 185 give yes and yes_patchy instead of an intensity.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getRainLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_314:
				case tweather_codes.CODE_356:
				case tweather_codes.CODE_389:
					return IWeatherForSingleDate.tprecipitation_level.moderate_or_heavy;
				case tweather_codes.CODE_305:
				case tweather_codes.CODE_308:
					return IWeatherForSingleDate.tprecipitation_level.heavy;
				case tweather_codes.CODE_299:
				case tweather_codes.CODE_302:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_296:
				case tweather_codes.CODE_311:
				case tweather_codes.CODE_353:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_293:
				case tweather_codes.CODE_386:
				case tweather_codes.CODE_176:
					return IWeatherForSingleDate.tprecipitation_level.light_patchy;
				case tweather_codes.CODE_359:
					return IWeatherForSingleDate.tprecipitation_level.super;
				case tweather_codes.CODE_284:
					return IWeatherForSingleDate.tprecipitation_level.heavy;
				case tweather_codes.CODE_281:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				case tweather_codes.CODE_266:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_263:
					return IWeatherForSingleDate.tprecipitation_level.light_patchy;
				case tweather_codes.CODE_185:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;
				case tweather_codes.CODE_365:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_320:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_317:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_182:
					return IWeatherForSingleDate.tprecipitation_level.light;

				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Also rates 227 and 230 as yes and reuses the freezing drizzle and sleet codes, so 284 is
		/// heavy rain and moderate snow at once. Patchy snow codes map to patchy levels: 335 to
		/// heavy_patchy, 329 to moderate_patchy, 323 and 392 to light_patchy, and 179 to
		/// yes_patchy.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getSnowLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_395:
				case tweather_codes.CODE_371:
					return IWeatherForSingleDate.tprecipitation_level.moderate_or_heavy;
				case tweather_codes.CODE_338:
					return IWeatherForSingleDate.tprecipitation_level.heavy;
				case tweather_codes.CODE_332:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_326:
				case tweather_codes.CODE_368:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_323:
				case tweather_codes.CODE_392:
					return IWeatherForSingleDate.tprecipitation_level.light_patchy;
				case tweather_codes.CODE_335:
					return IWeatherForSingleDate.tprecipitation_level.heavy_patchy;
				case tweather_codes.CODE_329:
					return IWeatherForSingleDate.tprecipitation_level.moderate_patchy;
				case tweather_codes.CODE_179:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;
				case tweather_codes.CODE_284:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_281:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				case tweather_codes.CODE_185:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;
				case tweather_codes.CODE_227:
				case tweather_codes.CODE_230:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				case tweather_codes.CODE_365:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_320:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_317:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_182:
					return IWeatherForSingleDate.tprecipitation_level.light;
				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Only the four sleet codes count: 320 and 365 both give moderate, 317 gives light and 182
		/// gives yes_patchy. The rain and snow lookups rate 320 as light instead.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getSleetLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_365:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_320:
					return IWeatherForSingleDate.tprecipitation_level.moderate;
				case tweather_codes.CODE_317:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_182:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;

				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Codes 227 and 230 both give yes with no intensity, matching their yes in the snow
		/// lookup.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getBlizzardLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_227:
				case tweather_codes.CODE_230:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Code 374 gives light, 377 gives moderate_or_heavy and 350 gives yes. None of these three
		/// codes appears in the rain or snow lookups.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getIcePelletsLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_377:
					return IWeatherForSingleDate.tprecipitation_level.moderate_or_heavy;
				case tweather_codes.CODE_374:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_350:
					return IWeatherForSingleDate.tprecipitation_level.yes;

				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}

		/// <summary>
		/// Uses the same five codes and levels as the drizzle entries of getRainLevel: 284 heavy,
		/// 281 yes, 266 light, 263 light_patchy and 185 yes_patchy. A change to one of these
		/// lookups leaves the other as it was.
		/// </summary>
		public static IWeatherForSingleDate.tprecipitation_level getDrizzleLevel(
			tweather_codes weatherCode )
		{
			switch( weatherCode )
			{
				case tweather_codes.CODE_284:
					return IWeatherForSingleDate.tprecipitation_level.heavy;
				case tweather_codes.CODE_281:
					return IWeatherForSingleDate.tprecipitation_level.yes;
				case tweather_codes.CODE_266:
					return IWeatherForSingleDate.tprecipitation_level.light;
				case tweather_codes.CODE_263:
					return IWeatherForSingleDate.tprecipitation_level.light_patchy;
				case tweather_codes.CODE_185:
					return IWeatherForSingleDate.tprecipitation_level.yes_patchy;
				default:
					return IWeatherForSingleDate.tprecipitation_level.no;
			}
		}
	}
}
