/*
 * Exposes persisted app preferences as static properties over ApplicationSettings config
 * parameters. Temperature and wind units share one integer bit mask, cached in a static nullable
 * and loaded lazily on the first read, with the device default as fallback. The 24-hour flag is
 * read from the plugin once and cached; the service interval is cached once loaded and defaults to
 * two hours. The remaining bool properties and the notification configuration read and write
 * storage on every access without caching.
 */
using UnityEngine;
using TALROVEX.Data;
using TALROVEX.Facade;
using TALROVEX.Utils;

public class AppSettings : MonoBehaviour
{

    private const int DEFAULT_SERVICE_LAUNCH_INTERVAL_MS = 7200000;//2 hours

    private const int BIT_METRIC_UNITS_TEMPERATURE   = 1;
    private const int BIT_METRIC_UNITS_WINDSPEED  = 2;

    /// <summary>
    /// Sets the low 16 bits, marking every unit as metric.
    /// </summary>
    private const int MASK_ALL_METRIC = 0xFFFF;

    public static bool isTemperatureMetric
    {
        get
        {
            return isUnitMetric(BIT_METRIC_UNITS_TEMPERATURE);
        }
        set
        {
            setUnitMetric(BIT_METRIC_UNITS_TEMPERATURE, value);
        }
    }

    public static bool isWindSpeedMetric
    {
        get
        {
            return isUnitMetric(BIT_METRIC_UNITS_WINDSPEED);
        }
        set
        {
            setUnitMetric(BIT_METRIC_UNITS_WINDSPEED, value);
        }
    }

    /// <summary>
    /// All bits when the device defaults to metric units, otherwise none.
    /// </summary>
    private static int getDefaultMetricUnitsMask()
    {
        return UnitySingletons.PluginFacade.isDefaultUnitsIsMetric() ? MASK_ALL_METRIC: 0;
    }

    /// <summary>
    /// Loads the stored mask on the first call; a stored value takes precedence over the device
    /// default.
    /// </summary>
    private static bool isUnitMetric(int bit)
    {
        if (_metricUnitsMask == null)
        {
            _metricUnitsMask = ApplicationSettings.getIntParam(ConfigParams.METRIC_UNITS,getDefaultMetricUnitsMask());
        }

        return (_metricUnitsMask == null) || (_metricUnitsMask == BIT_METRIC_UNITS_TEMPERATURE) || TALROVEX.Utils.Common.IsBitChecked((int)_metricUnitsMask, bit);
    }

    /// <summary>
    /// With no cached mask the setter starts from the device default, not the stored value, then
    /// writes the whole mask back so the other unit's bit is saved alongside.
    /// </summary>
    private static void setUnitMetric(int bit, bool bitValue)
    {
        if (_metricUnitsMask == null)
        {
            _metricUnitsMask = getDefaultMetricUnitsMask();
        }
        _metricUnitsMask = TALROVEX.Utils.Common.SetBitValue((int)_metricUnitsMask, bit, bitValue);
        ApplicationSettings.setIntParam(ConfigParams.METRIC_UNITS, (int)_metricUnitsMask);
    }

    public static bool is24HourTimeFormat
    {
        get
        {
            // Queried once per process, so a later system change is not picked up.
            if (_is24HourTimeFormat == null)
            {
                _is24HourTimeFormat = UnitySingletons.PluginFacade.is24HourFormat();
            }
            return _is24HourTimeFormat ?? true;
        }
    }

    public static int ServiceLaunchIntervalMS
    {
        get
        {
            if (_ServiceLaunchIntervalMS == null)
            {
                _ServiceLaunchIntervalMS = ApplicationSettings.getIntParam(ConfigParams.SERVICE_LAUNCH_INTERVAL_MS, DEFAULT_SERVICE_LAUNCH_INTERVAL_MS);
            }
            return _ServiceLaunchIntervalMS ?? 0;
        }
        // Updates the cache and storage together, so the next read does not go back to storage.
        set
        {
            _ServiceLaunchIntervalMS = value;
            ApplicationSettings.setIntParam(ConfigParams.SERVICE_LAUNCH_INTERVAL_MS, value);
        }
    }

    public static NotificationConfiguration NotificationConfiguration
    {
        get
        {
            return ApplicationSettings.getNotificationConfiguration();
        }
        set
        {
            ApplicationSettings.setNotificationConfiguration(value);
        }
    }

    public static bool ApsalarEnabled
    {
        get
        {
            return ApplicationSettings.getBoolParam(ConfigParams.APSALAR_ENABLED, false);
        }
        set
        {
            ApplicationSettings.setBoolParam(ConfigParams.APSALAR_ENABLED, value);
        }
    }

    public static bool HideStatusbar
    {
        get
        {
            return ApplicationSettings.getBoolParam(ConfigParams.HIDE_STATUS_BAR, false);
        }
        set
        {
            ApplicationSettings.setBoolParam(ConfigParams.HIDE_STATUS_BAR, value);
        }
    }

    public static bool TutorialShown
    {
        get
        {
            return ApplicationSettings.getBoolParam(ConfigParams.TUTORIAL_SHOWN, false);
        }
        set
        {
            ApplicationSettings.setBoolParam(ConfigParams.TUTORIAL_SHOWN, value);
        }
    }

    private const string tutorialShown = "TutorialShown";

    /// <summary>
    /// Null means the value has not been loaded yet.
    /// </summary>
    private static int? _metricUnitsMask = null;
    private static int? _ServiceLaunchIntervalMS = null;
    private static bool? _is24HourTimeFormat = null;
}
