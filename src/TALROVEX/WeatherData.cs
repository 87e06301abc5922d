/*
 * Declares two weather condition enums. WeatherIcons adds _n variants beside most members, while
 * WeatherInternalCodes lists each condition once, ordered clear, fog, low, med, hi.
 */
namespace TALROVEX
{
	public enum WeatherIcons{
		unknown,
		clear,
		clear_n,
		fog,
		fog_n,
		hi,
		hi_hail,
		hi_rain,
		hi_sleet,
		hi_snow,
		hi_storm,
		low,
		low_n,
		low_rain,
		low_rain_n,
		low_sleet,
		low_sleet_n,
		low_snow,
		low_snow_n,
		med,
		med_hail,
		med_hail_n,
		med_n,
		med_rain,
		med_rain_n,
		med_sleet,
		med_sleet_n,
		med_snow,
		med_snow_n,
		med_storm,
		med_storm_n}

	/// <summary>
	/// Values are implicit and start at 0, so inserting or reordering members changes their
	/// numbers.
	/// </summary>
	public enum WeatherInternalCodes{
		unknown,
		clear,
		fog,
		low,
		low_rain,
		low_sleet,
		low_snow,
		med,
		med_hail,
		med_rain,
		med_sleet,
		med_snow,
		med_storm,
		hi,
		hi_hail,
		hi_rain,
		hi_sleet,
		hi_snow,
		hi_storm}
}
