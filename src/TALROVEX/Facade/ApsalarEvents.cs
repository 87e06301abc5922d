/*
 * Lists the numbered event codes that the plugin facade's reportEvent overloads accept. They cover
 * app lifecycle, button presses, hardware-key actions, search, locations, errors and weather
 * updates.
 */
namespace TALROVEX.Facade
{
	public static class ApsalarEvents
	{
		/// <summary>
		/// Each member has an explicit value, 1 through 38 with no gaps, so reordering members
		/// leaves every code's number unchanged.
		/// </summary>
		public enum tapsalar_events
		{
			country_not_found = 1,
			app_started = 2,
			app_paused = 3,
			app_resumed = 4,
			button_now = 5,
			button_share = 6,
			button_refresh = 7,
			button_refresh_time = 8,
			button_add_location = 9,
			button_remove_location = 10,
			button_facebook = 11,
			button_google_play = 12,
			button_live_wallpaper = 13,
			button_settings = 14,
			button_feedback = 15,
			button_fullscreen_on = 16,
			button_fullscreen_off = 17,
			button_overflow = 18,
			button_switch_units_temp = 19,
			button_switch_units_wind = 20,
			messagebox_shop = 21,
			hard_menu = 22,
			hard_back = 23,
			hard_back_to_now = 24,
			hard_back_from_search = 25,
			hard_back_from_fullscreen = 26,
			hard_back_hidepopups = 27,
			hard_back_minimize = 28,
			search_show = 29,
			search_hide = 30,
			search_clear = 31,
			location_search = 32,
			location_found = 33,
			location_add = 34,
			error_updating = 35,
			error_searching = 36,
			weather_refresh = 37,
			weather_updated = 38
		}
	}
}
