/*
 * Builds display-ready weather for single hours and whole days from a provider's per-date
 * readings. Weather holds one hour. It reads raw values through IWeatherForSingleDate, divides
 * several integer readings by 100 and maps cloud cover to a Cloudiness band. It then calls
 * WeatherUtils.convertToStrings to fill its text fields using the current AppSettings unit flags.
 * One constructor estimates a given moment by blending the hourly entries just before and after
 * it, taking discrete values from the nearer entry and weighting numbers by distance in time.
 * WeatherForDay fills its 24 hourly slots first and then derives its day and night summaries from
 * those slots, so that order must be kept.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using TALROVEX;
using TALROVEX.Utils;
using TALROVEX.API.WidgetWeather;

namespace TALROVEX.API.WidgetWeather {
[Serializable()]
public class Weather {
	/// <summary>
	/// Only the parameterless constructor leaves this false; every other constructor sets it true,
	/// even when all the provider values are null.
	/// </summary>
	public readonly bool known;
	public string dayTime;

	/// <summary>
	/// The hour this entry stands for. The blending constructor sets it to the UTC time of day of
	/// the moment, and the temperature-and-icon constructor leaves it at zero. WeatherForDay's
	/// window scans filter on it.
	/// </summary>
	public TimeSpan Time { get; private set; }

	public readonly WeatherInternalCodes WeatherInternalCode;
	public WeatherIcons weatherIcon;
	public Texture2D icon;
	public string desctription;

	public readonly int? temperatureN;
	public float? windN;
	/// <summary>
	/// stormN through iceN are the provider integers divided by 100, so 40 becomes 0.4;
	/// windDirectionN is the integer direction as a float. Each is null when the provider gives
	/// nothing.
	/// </summary>
	public readonly float? windDirectionN, stormN, fogN, rainN, snowN, iceN;

	public string temperatureStr, windStr, windDirectionStr;

	public Cloudiness cloudiness = Cloudiness.Unknown;

	public Weather() {
		known = false;
		weatherIcon = WeatherIcons.unknown;
	}
	/// <summary>
	/// Reads one entry directly. A missing sunset or sunrise falls back to the DateTimeUtils
	/// defaults when choosing the day or night icon, and a code with no icon gives the unknown
	/// icon.
	/// </summary>
	public Weather(TimeSpan time, IWeatherForSingleDate wh, TimeSpan? sunSet, TimeSpan? sunRise) {
		Time = time;
		known = true;
		string dayTimeFormat = AppSettings.is24HourTimeFormat ? "HH:mm " : "h:mm tt";
		// Only whole hours are added, so removing ":00 " drops the minutes: hour 14 gives "14" in
		// 24-hour format, and "2PM" in 12-hour format.
		dayTime = DateTime.Today.AddHours(time.Hours).ToString(dayTimeFormat).Replace(":00 ", string.Empty);
		WeatherInternalCode = wh.getInternalWeatherCode();
		weatherIcon = WeatherCodeIcon.getDayAndNightIconsByWeatherCode(WeatherInternalCode, time, sunSet ?? DateTimeUtils.getDefaultSunSet(), sunRise ?? DateTimeUtils.getDefaultSunRize()) ?? WeatherIcons.unknown;
		temperatureN = wh.getInt(IWeatherForSingleDate.tint_param.temperature);
		windN = wh.getFloat(IWeatherForSingleDate.tfloat_param.wind);
		int? windD = wh.getInt(IWeatherForSingleDate.tint_param.windDirection);
		windDirectionN = windD.HasValue ? (float?)windD.Value : null;
		windDirectionStr = wh.getStr(IWeatherForSingleDate.tstr_param.winddir_16_Point);
		desctription = Kernel._(wh.getStr(IWeatherForSingleDate.tstr_param.description));

		var thunder = wh.getInt(IWeatherForSingleDate.tint_param.thunder);
		stormN = thunder.HasValue ? (float?)(thunder.Value / 100.0f) : null;

		var fog = wh.getInt(IWeatherForSingleDate.tint_param.fog);
		fogN = fog.HasValue ? (float?)(fog.Value / 100.0f) : null;

		var rain = wh.getInt(IWeatherForSingleDate.tint_param.rain);
		rainN = rain.HasValue ? (float?)(rain.Value / 100.0f) : null;

		var snow = wh.getInt(IWeatherForSingleDate.tint_param.snow);
		snowN = snow.HasValue ? (float?)(snow.Value / 100.0f) : null;

		var ice_pellets = wh.getInt(IWeatherForSingleDate.tint_param.ice_pellets);
		iceN = ice_pellets.HasValue ? (float?)(ice_pellets.Value / 100.0f) : null;

		cloudiness = get_cloudness(wh.getInt(IWeatherForSingleDate.tint_param.cloudcover));
		// Must come last, because it reads the numeric fields set above. It fills windDirectionStr
		// only when the provider gave none.
		WeatherUtils.convertToStrings(this);
	}
	/// <summary>
	/// Each hourly entry is timed as the date of the current conditions plus the day index plus the
	/// entry's hour. Negative deltas lie before the moment.
	/// </summary>
	public Weather(DateTime dt_now, BasicWeatherData bwd) {

		var dt_now_utc = dt_now.ToUniversalTime();
		var dt_cc_utc = bwd.CurrentDateTime.ToUniversalTime();

		// Both candidates start as the current conditions and stay so when no hourly entry
		// qualifies.
		var wc_nearest = bwd.CurrentConditions;
		var wc_nearest2 = bwd.CurrentConditions;

		long delta_utc_seconds = (long)(bwd.CurrentDateTime - dt_now_utc).TotalSeconds;
		long delta_utc_seconds2 = delta_utc_seconds;
		for (int day_n = 0; day_n < bwd.getListDays().Length; day_n++) {
			var wd_day = bwd.getWeatherDay(day_n);
			for (int wwc_time_n = 0; wwc_time_n < wd_day.getListAvailableHours().Length; wwc_time_n++) {
				IWeatherForSingleDate wwc = wd_day.getWeatherForHourIndex(wwc_time_n);
				DateTime wwc_dt = dt_cc_utc.Date.AddDays(day_n).Add(wd_day.getListAvailableHours()[wwc_time_n]);
				var delta_utc_seconds_of_d_pair = (long)(wwc_dt - dt_now_utc).TotalSeconds;
				// Keeps the latest entry strictly before the moment, since a larger negative delta
				// is closer. If the starting delta is zero or positive, no entry can pass, and
				// wc_nearest stays the current conditions.
				if (delta_utc_seconds_of_d_pair > delta_utc_seconds && delta_utc_seconds_of_d_pair < 0) {
					delta_utc_seconds = delta_utc_seconds_of_d_pair;
					wc_nearest = wwc;
				}
				// While this tracker is still negative, it moves to each entry in turn and breaks
				// at the first entry after the moment. An entry exactly at the moment is kept
				// without a break, but later entries are ignored because the tracker is no longer
				// negative. If every entry is past, the tracker ends on the last one.
				if (delta_utc_seconds2 < 0) {
					delta_utc_seconds2 = delta_utc_seconds_of_d_pair;
					wc_nearest2 = wwc;
					if (delta_utc_seconds_of_d_pair > 0)
						break;
				}
			}
			// Also ends the day loop once an entry after the moment has been found.
			if (delta_utc_seconds2 > 0)
				break;
		}
		Kernel.LogInfo(string.Format("Weather approximation: moment={0} c={1} {2} {3}", dt_now_utc, dt_cc_utc, delta_utc_seconds, delta_utc_seconds2));
		known = true;
		Time = dt_now_utc.TimeOfDay;
		string dayTimeFormat = AppSettings.is24HourTimeFormat ? "HH:mm " : "h:mm tt";
		dayTime = DateTime.Today.AddHours(Time.Hours).ToString(dayTimeFormat).Replace(":00 ", string.Empty);
		// Discrete values come from whichever entry is closer in time. Equal distances choose the
		// second entry.
		WeatherInternalCode = get_nearest(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getInternalWeatherCode(), wc_nearest2.getInternalWeatherCode());
		// Icons use the default sunrise and sunset, not the day's own times; a code with no icon
		// gives the unknown icon.
		weatherIcon = get_nearest(delta_utc_seconds, delta_utc_seconds2, WeatherCodeIcon.getDayAndNightIconsByWeatherCode(wc_nearest.getInternalWeatherCode(), Time, DateTimeUtils.getDefaultSunSet(), DateTimeUtils.getDefaultSunRize()), WeatherCodeIcon.getDayAndNightIconsByWeatherCode(wc_nearest2.getInternalWeatherCode(), Time, DateTimeUtils.getDefaultSunSet(), DateTimeUtils.getDefaultSunRize())) ?? WeatherIcons.unknown;

		// Numeric readings are blended by closeness; see get_average.
		temperatureN = get_average(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getInt(IWeatherForSingleDate.tint_param.temperature), wc_nearest2.getInt(IWeatherForSingleDate.tint_param.temperature));
		windN = get_average(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getFloat(IWeatherForSingleDate.tfloat_param.wind), wc_nearest2.getFloat(IWeatherForSingleDate.tfloat_param.wind));
		var windDir = get_nearest(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getInt(IWeatherForSingleDate.tint_param.windDirection), wc_nearest2.getInt(IWeatherForSingleDate.tint_param.windDirection));
		windDirectionN = windDir.HasValue ? (float?)windDir.Value : null;
		windDirectionStr = get_nearest(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getStr(IWeatherForSingleDate.tstr_param.winddir_16_Point), wc_nearest2.getStr(IWeatherForSingleDate.tstr_param.winddir_16_Point));
		desctription = Kernel._(get_nearest(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getStr(IWeatherForSingleDate.tstr_param.description), wc_nearest2.getStr(IWeatherForSingleDate.tstr_param.description)));

		var thunder1 = wc_nearest.getInt(IWeatherForSingleDate.tint_param.thunder);
		var thunder2 = wc_nearest2.getInt(IWeatherForSingleDate.tint_param.thunder);
		stormN = get_average(delta_utc_seconds, delta_utc_seconds2, thunder1.HasValue ? (float?)(thunder1.Value / 100.0f) : null, thunder2.HasValue ? (float?)(thunder2.Value / 100.0f) : null);

		var fog1 = wc_nearest.getInt(IWeatherForSingleDate.tint_param.fog);
		var fog2 = wc_nearest2.getInt(IWeatherForSingleDate.tint_param.fog);
		fogN = get_average(delta_utc_seconds, delta_utc_seconds2, fog1.HasValue ? (float?)(fog1.Value / 100.0f) : null, fog2.HasValue ? (float?)(fog2.Value / 100.0f) : null);

		var rain1 = wc_nearest.getInt(IWeatherForSingleDate.tint_param.rain);
		var rain2 = wc_nearest2.getInt(IWeatherForSingleDate.tint_param.rain);
		rainN = get_average(delta_utc_seconds, delta_utc_seconds2, rain1.HasValue ? (float?)(rain1.Value / 100.0f) : null, rain2.HasValue ? (float?)(rain2.Value / 100.0f) : null);

		var snow1 = wc_nearest.getInt(IWeatherForSingleDate.tint_param.snow);
		var snow2 = wc_nearest2.getInt(IWeatherForSingleDate.tint_param.snow);
		snowN = get_average(delta_utc_seconds, delta_utc_seconds2, snow1.HasValue ? (float?)(snow1.Value / 100.0f) : null, snow2.HasValue ? (float?)(snow2.Value / 100.0f) : null);

		var ice1 = wc_nearest.getInt(IWeatherForSingleDate.tint_param.ice_pellets);
		var ice2 = wc_nearest2.getInt(IWeatherForSingleDate.tint_param.ice_pellets);
		iceN = get_average(delta_utc_seconds, delta_utc_seconds2, ice1.HasValue ? (float?)(ice1.Value / 100.0f) : null, ice2.HasValue ? (float?)(ice2.Value / 100.0f) : null);

		// Cloud cover is blended as an integer before it is banded, so 20 and 30 at equal
		// distances give 25, which is Low.
		cloudiness = get_cloudness(get_average(delta_utc_seconds, delta_utc_seconds2, wc_nearest.getInt(IWeatherForSingleDate.tint_param.cloudcover), wc_nearest2.getInt(IWeatherForSingleDate.tint_param.cloudcover)));

		WeatherUtils.convertToStrings(this);
	}
	/// <summary>
	/// Time stays zero and the other readings stay null, so convertToStrings gives an empty wind
	/// string and "-" for the direction.
	/// </summary>
	public Weather(int? temperature, WeatherIcons weatherIcon) {
		known = true;
		this.temperatureN = temperature;
		this.weatherIcon = weatherIcon;
		WeatherUtils.convertToStrings(this);
	}

	/// <summary>
	/// Returns v1 only when its distance is strictly smaller.
	/// </summary>
	T get_nearest<T>(long min_delta, long max_delta, T v1, T v2) {
		return Math.Abs(min_delta) < Math.Abs(max_delta) ? v1 : v2;
	}

	/// <summary>
	/// Each value is weighted by the other value's distance, so the nearer one counts more. For
	/// example, v1=10 at -1200 s and v2=16 at +2400 s give sum 3600 and (10*2400 + 16*1200)/3600 =
	/// 12. If one side is null, the other side is returned as it is; if both are null, the result
	/// is null.
	/// </summary>
	float? get_average(long min_delta, long max_delta, float? v1, float? v2) {
		if (!v1.HasValue)
			return v2.HasValue ? v2 : null;
		else if (!v2.HasValue)
			return v1;
		long sum = Math.Abs(min_delta) + Math.Abs(max_delta);
		// When both deltas are zero, returning v1 avoids a division by zero. Both values are known
		// at this point.
		return sum == 0 ? (v1.HasValue ? v1.Value : (v2.HasValue ? v2.Value : 0)) : (float?)((v1 * (sum - Math.Abs(min_delta)) + v2 * (sum - Math.Abs(max_delta))) / (double)sum);
	}

	/// <summary>
	/// Same blend for integers. The long division truncates toward zero, so 10 and 15 at equal
	/// distances give 12, and -10 and -15 give -12.
	/// </summary>
	int? get_average(long min_delta, long max_delta, int? v1, int? v2) {
		if (!v1.HasValue)
			return v2.HasValue ? v2 : null;
		else if (!v2.HasValue)
			return v1;
		long sum = Math.Abs(min_delta) + Math.Abs(max_delta);
		return sum == 0 ? (v1.HasValue ? v1.Value : (v2.HasValue ? v2.Value : 0)) : (int)((v1 * (sum - Math.Abs(min_delta)) + v2 * (sum - Math.Abs(max_delta))) / sum);
	}

	/// <summary>
	/// Bands by whole quarters: 0–24 is Clear, 25–49 Low, 50–74 Medium, and 75 to 100 High. Null
	/// gives Unknown.
	/// </summary>
	Cloudiness get_cloudness(int? value0_100) {
		if (!value0_100.HasValue)
			return Cloudiness.Unknown;
		var v = value0_100 / 25;
		switch (v) {
		case 0: return Cloudiness.Clear;
		case 1: return Cloudiness.Low;
		case 2: return Cloudiness.Medium;
		default:
			return Cloudiness.High;
		}
	}
}
}

/// <summary>
/// One calendar day: titles, sun and moon times, temperature extremes, 24 hourly entries and day
/// and night summaries derived from those entries.
/// </summary>
[Serializable()]
public class WeatherForDay {
	public string title, titleLong;
	public bool known, locked;
	public ApproxWeatherForPeriod night, day;
	/// <summary>
	/// Indexed by hour of day. The parameterless constructor leaves every slot null.
	/// </summary>
	public Weather[] hourly = new Weather[24];
	public TimeSpan? observationTimeN, moonriseN, moonsetN, sunriseN, sunsetN;
	public int? minTemperatureN, maxTemperatureN;
	public string minTemperatureStr, maxTemperatureStr, observationTimeStr, moonriseStr, moonsetStr, sunriseStr, sunsetStr;

	static readonly string[] week_days_short = {"Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"};
	static readonly string[] week_days_long = {"Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"};
	static readonly string[] months_titles = {"Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};

	public WeatherForDay() {
		known = false;
		day = new ApproxWeatherForPeriod();
		night = new ApproxWeatherForPeriod();
	}
	/// <summary>
	/// hourly must be filled before the day and night summaries are built, because the summaries
	/// read only those slots.
	/// </summary>
	public WeatherForDay(DateTime day, IWeatherForSingleDate wd_day) {
		known = true;
		title = get_short_day_title(day);
		titleLong = get_long_day_title(day);
		sunriseN = wd_day.getStrAsTime(IWeatherForSingleDate.tstr_param.time_sunrise);
		sunsetN = wd_day.getStrAsTime(IWeatherForSingleDate.tstr_param.time_sunset);
		moonriseN = wd_day.getStrAsTime(IWeatherForSingleDate.tstr_param.time_moonrise);
		moonsetN = wd_day.getStrAsTime(IWeatherForSingleDate.tstr_param.time_moonset);
		observationTimeN = wd_day.getStrAsTime(IWeatherForSingleDate.tstr_param.observation_time);
		maxTemperatureN = wd_day.getInt(IWeatherForSingleDate.tint_param.max_temperature);
		minTemperatureN = wd_day.getInt(IWeatherForSingleDate.tint_param.min_temperature);

		set_weather_for_hours(wd_day, hourly, sunsetN, sunriseN);

		this.day = get_weather_for_day(sunriseN ?? DateTimeUtils.getDefaultSunRize(), sunsetN ?? DateTimeUtils.getDefaultSunSet());
		night = get_weather_for_night(sunriseN ?? DateTimeUtils.getDefaultSunRize(), sunsetN ?? DateTimeUtils.getDefaultSunSet());
	}

	/// <summary>
	/// Night runs from sunset to sunrise across midnight. Its single temperature is the window's
	/// minimum, or 0 when no hour in the window has a temperature. It takes the Value icon of the
	/// pair, where day takes Key.
	/// </summary>
	ApproxWeatherForPeriod get_weather_for_night(TimeSpan sunRise, TimeSpan sunSet) {
		var t = get_min_max_temperature(sunSet, sunRise);
		var wic = get_average_weather_icon(sunSet, sunRise);
		var dainc = WeatherCodeIcon.getDayAndNightIconsByWeatherCode(wic);
		return new ApproxWeatherForPeriod(sunSet, sunRise, Math.Min(t.Key ?? 0, t.Value ?? 0), t.Key, t.Value, dainc.Value);
	}

	/// <summary>
	/// Day's single temperature is the window's maximum, or 0 when no hour in the window has a
	/// temperature.
	/// </summary>
	ApproxWeatherForPeriod get_weather_for_day(TimeSpan sunRise, TimeSpan sunSet) {
		var t = get_min_max_temperature(sunRise, sunSet);
		var wic = get_average_weather_icon(sunRise, sunSet);
		var dainc = WeatherCodeIcon.getDayAndNightIconsByWeatherCode(wic);
		return new ApproxWeatherForPeriod(sunRise, sunSet, Math.Max(t.Key ?? 0, t.Value ?? 0), t.Key, t.Value, dainc.Key);
	}

	/// <summary>
	/// When fromTime &lt; toTime, for example 6:00 to 20:00, it keeps hours in [from, to).
	/// Otherwise, for example 20:00 to 6:00, it skips hours in [6:00, 20:00) and keeps the rest,
	/// which wraps past midnight. With equal times that range is empty, so all 24 hours count. It
	/// returns (min, max), both null if no kept hour has a temperature.
	/// </summary>
	KeyValuePair<int?, int?> get_min_max_temperature(TimeSpan fromTime, TimeSpan toTime) {
		bool inverted = toTime > fromTime;
		int? min = null, max = null;
		if (hourly != null)
			foreach(var h in hourly) {
				if (h.Time >= (inverted ? fromTime : toTime) && h.Time < (inverted ? toTime : fromTime)) {
					if (!inverted)
						continue;
				} else if (inverted) {
					continue;
				}
				if (h.temperatureN.HasValue) {
					if (!min.HasValue)
						min = h.temperatureN;
					else if (h.temperatureN.HasValue && min.HasValue && h.temperatureN.Value < min.Value)
						min = h.temperatureN;
					if (!max.HasValue)
						max = h.temperatureN;
					else if (h.temperatureN.HasValue && max.HasValue && h.temperatureN.Value > max.Value)
						max = h.temperatureN;
				}
			}
		return new KeyValuePair<int?, int?>(min, max);
	}

	/// <summary>
	/// Uses the same window as get_min_max_temperature. The first kept hour's code stands unless a
	/// later code is more extreme by isMoreExtream. With no kept hours, the result is unknown.
	/// </summary>
	WeatherInternalCodes get_average_weather_icon(TimeSpan fromTime, TimeSpan toTime) {
		bool inverted = toTime > fromTime;
		WeatherInternalCodes? wic = null;
		if (hourly != null)
			foreach(var h in hourly) {
				if (h.Time >= (inverted ? fromTime : toTime) && h.Time < (inverted ? toTime : fromTime)) {
					if (!inverted)
						continue;
				} else if (inverted) {
					continue;
				}
				if (!wic.HasValue)
					wic = h.WeatherInternalCode;
				else if (WeatherCodeIcon.isMoreExtream(h.WeatherInternalCode, wic.Value))
					wic = h.WeatherInternalCode;
			}
		return wic ?? WeatherInternalCodes.unknown;
	}

	string get_short_day_title(DateTime day) {
		// DayOfWeek counts Sunday as 0, which matches the array order.
		return TextManager.GetText(week_days_short[(int)day.DayOfWeek]) + " " + day.Day.ToString();
	}
	string get_long_day_title(DateTime day) {
		return string.Format("{0}, {1} {2}", TextManager.GetText(week_days_long[(int)day.DayOfWeek]), TextManager.GetText(months_titles[day.Month - 1]), day.Day);
	}

	/// <summary>
	/// Fills all 24 slots, each built with its slot hour as Time. Data is first placed by hour, and
	/// a later entry with the same hour overwrites an earlier one. An empty slot copies the next
	/// hour if that hour has data, otherwise the last filled hour. With data at 0 and 3, hour 1
	/// copies hour 0 and hour 2 copies hour 3.
	/// </summary>
	static void set_weather_for_hours(IWeatherForSingleDate wd_day, Weather[] destHourly, TimeSpan? sunSet, TimeSpan? sunRise) {
		var times = wd_day.getListAvailableHours();
		if (times != null) {
			IWeatherForSingleDate[] wfs = new IWeatherForSingleDate[24];
			// Starts as the hour of the first listed entry, then follows the most recently filled
			// slot during the fill loop.
			int? first = null;
			for (int time_n = 0; time_n < times.Length; time_n++) {
				var wd_h = wd_day.getWeatherForHourIndex(time_n);
				if (times[time_n].Hours >= 0 && times[time_n].Hours < 24) {
					wfs[times[time_n].Hours] = wd_h;
				}
				if (!first.HasValue) {
					first = times[time_n].Hours;
				}
			}
			for (int hour = 0; hour < 24; hour++) {
				var t = new TimeSpan(0, hour, 0, 0);
				if (wfs[hour] == null) {
					if (hour < 23 && wfs[hour + 1] != null) {
						destHourly[hour] = new Weather(t, wfs[hour + 1], sunSet, sunRise);
					} else {
						// An empty hour list leaves first null, so every slot gets its own unknown
						// Weather.
						destHourly[hour] = !first.HasValue ? new Weather() : new Weather(t, wfs[first.Value], sunSet, sunRise);
					}
				} else {
					destHourly[hour] = new Weather(t, wfs[hour], sunSet, sunRise);
					first = hour;
				}
			}
		} else {
			// With no hour list, all 24 slots share this one unknown instance.
			var w = new Weather();
			for (int hour = 0; hour < 24; hour++) {
				destHourly[hour] = w;
			}
		}
	}
}

/// <summary>
/// Reads the AppSettings unit flags at call time and stores the results, so the strings keep the
/// units in force when they were made.
/// </summary>
public static class WeatherUtils {
	public static void convertToStrings(WeatherForDay w) {
		w.minTemperatureStr = TemperatureToStr(w.minTemperatureN, AppSettings.isTemperatureMetric);
		w.maxTemperatureStr = TemperatureToStr(w.maxTemperatureN, AppSettings.isTemperatureMetric);
	}
	public static void convertToStrings(Weather w) {
		w.temperatureStr = TemperatureToStr(w.temperatureN);
		if (w.windDirectionStr == null)
			w.windDirectionStr = GetWindDirectionAbbr(w.windDirectionN);
		w.windStr =  SpeedToStr(w.windN);
	}
	static string[] directionAbbreviatures = {"N", "NE", "E", "SE", "S", "SW", "W", "NW", "N"};

	public static string SpeedToStr(float? speedN) {
		if (!speedN.HasValue)
			return string.Empty;
		// speedN is in m/s (Common.getWindSpeedMeterPerSec); shown in kph or mph.
		speedN = speedN * 3.6f;
		// For example, 5 m/s becomes 18 kph, shown as "18 kph", or 11.19 mph, shown as "11 mph".
		var windString = AppSettings.isWindSpeedMetric ? Mathf.Round(speedN ?? 0).ToString() + " " + Kernel._("kph") : Mathf.Round(toMPH(speedN ?? 0)).ToString() + " " + Kernel._("mph");
		return windString;
	}
	public static string TemperatureToStr(int? temperatureN) {
		return TemperatureToStr(temperatureN, AppSettings.isTemperatureMetric);
	}
	public static string TemperatureToStr(int? temperatureN, bool metric) {
		if (!temperatureN.HasValue)
			return "?";
		var temperature = metric ? temperatureN ?? 0 : toFahrenheit(temperatureN ?? 0);
		var temperatureString = temperature.ToString();
		// Only positive values get a plus sign, so 0 shows as "0".
		if (temperature > 0)
			temperatureString = "+" + temperatureString;
		return temperatureString;
	}
	public static int toFahrenheit(int t) {
		// Uses integer math that truncates toward zero: 21 gives 189/5=37, plus 32 is 69; -7 gives
		// -63/5=-12, plus 32 is 20.
		return t * 9 / 5 + 32;
	}
	public static float toMPH(float kph) {
		return kph * 0.6214f;
	}
	public static string GetWindDirectionAbbr(float? direction) {
		if (!direction.HasValue)
			return "-";
		// Sectors are 45 degrees around each direction: 10 gives index 0 (N), 100 gives 2 (E); 350
		// gives 8, the second N entry that keeps the index in range.
		int i = Mathf.RoundToInt(Mathf.Repeat(direction ?? 0.0f, 360f) / 45f);
		return directionAbbreviatures[i];
	}
}
