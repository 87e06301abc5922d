/*
 * Declares the contract between the Unity code and a plugin facade. Settings are read and written
 * as strings, keyed by the integer ids in ConfigParams. The location list travels as one JSON
 * string. The remaining members open system screens, report events, share, log and query device
 * settings. ILocationsManager works instead with typed LocationInfo objects and a configuration
 * for each location.
 */
using System;
using System.Xml.Serialization;

namespace TALROVEX.Facade
{
	/// <summary>
	/// The ids are not contiguous. Each one is the paramId key for setConfigurationParamValue and
	/// getConfigurationParamValue, so changing a value changes which stored setting is addressed.
	/// </summary>
	public static class ConfigParams
	{
		public const int ID_PRIMARY_PROVIDER_TO_GET_CURRENT_LOCATION = 1;
		public const int SERVICE_LAUNCH_INTERVAL_MS = 7;
		public const int NOTIFICATION_JSON = 8;
		public const int METRIC_UNITS = 9;
		public const int APSALAR_ENABLED = 10;
		public const int HIDE_STATUS_BAR = 11;
		public const int TUTORIAL_SHOWN = 15;
		public const int GLOBAL_LANGUAGE = 19;
	}
	
	public interface ILocationsManager
	{
		LocationInfo[] addLocations (params LocationInfo[] locations);
		bool removeLocation (string locationUid);
		LocationInfo[] getListLocations ();
		LocationInfo getCurrentLocation ();
		LocationInfo getDefaultLocation ();
		void setDefaultLocation (LocationInfo location);
		LocationConfiguration getLocationConfiguration (LocationInfo location);
		void setLocationConfiguration (LocationInfo location, LocationConfiguration config);
	}
	
	public interface IPluginFacade
	{
		void setConfigurationParamValue (int paramId, string paramValue);
		string getConfigurationParamValue (int paramId);

		/// <summary>
		/// Unlike ILocationsManager's typed arrays, these exchange the whole location list as a
		/// single JSON string.
		/// </summary>
		string getListLocations ();
		void setListLocations (string jsonLL);

		void openUrl (string url);
		void openFacebookPage (long pageUid, string applicationPageUrl);

		/// <summary>
		/// The overloads attach zero, one or two name/value string pairs to an event code.
		/// </summary>
		void reportEvent (ApsalarEvents.tapsalar_events eventCode);
		void reportEvent (ApsalarEvents.tapsalar_events problemCode, string paramName, string paramValue);
		void reportEvent (ApsalarEvents.tapsalar_events problemCode, string paramName1, 
			string paramValue1, string paramName2, string paramValue2);

		void collectAndSendLogFile ();
		void sendFeedbackByEmail ();

		void shareImage (string imageFilePath, string subject, string text);

		bool isDefaultUnitsIsMetric ();

		void moveTaskToBack ();
		string getPluginPackageName ();
		void quitApplication ();

		bool is24HourFormat ();
		bool isPro ();

		void openCalendar (DateTime requiredDate);
		void openAlarmClock ();

		double getLocatlUtcOffset ();
		void openLocationSystemSettings ();
		bool isWallpaperInstalled ();
		void openWallpaper ();
		void editSettings ();
		void sendMessageToLog (string message);
	}
}
