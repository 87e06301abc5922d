/*
 * Keeps the forecast for the selected location and answers which weather to show for a fractional
 * day value, where index 0 is the location's local today and the fraction is the time of day.
 * Awake picks the Android or stub locations manager and resolves a starting location; every
 * location switch clears the data and starts a WeatherLoader. Update polls that loader each frame.
 * On success it either re-resolves the location (for the UNKNOWN placeholder) or converts the
 * results into Days, and on failure it fills the error fields; in both cases it drops the loader.
 * Callers then use setWeatherDay, and CurrentWeather falls back to an approximation of current
 * conditions when no specific weather is selected.
 */
using System;
using TALROVEX;
using TALROVEX.Facade;
using static TALROVEX.Providers;
using UnityEngine;
using TALROVEX.Facade.Stubs;
using Data = TALROVEX.Data;
using TALROVEX.API.WidgetWeather;

[ExecuteInEditMode]
public class WeatherData : MonoBehaviour
{
    #region messages from android
    /// <summary>
    /// Compared against the string passed to handleNotificationFromAndroid; any other message is
    /// ignored.
    /// </summary>
    public const string MESSAGE_TO_UNITY_LOCATION_WAS_CHANGED = "1";
    public const string MESSAGE_TO_UNITY_PRO_STATUS_CHANGED = "2";
    public const string MESSAGE_TO_UNITY_LANGUAGE_WERE_CHANGED = "3";
    #endregion

    [SerializeField]
    private LocationInfo _SelectedLocation; // Выбранная пользователем локация.
    [Obsolete]
    public string SelectedLocationId
    {
        get
        {
            if (_SelectedLocation == null) return null;
            return _SelectedLocation.LocationId;
        }
    }

    public LocationInfo SelectedLocation
    {
        get
        {
            return _SelectedLocation;
        }
    }

    /// <summary>
    /// setData receives each loaded result, next is called every frame from Update, and clear runs
    /// with ClearWeatherData.
    /// </summary>
    private readonly ApproxWeatherCC _ApproxWeatherCC = new ApproxWeatherCC();//Для того, чтобы пересадить данные из одного класса в другой, но оставить прогноз на 4 дня.

    public readonly WeatherForDay UnknownWeatherForDay = new WeatherForDay();
    public readonly Weather UnknownWeather = new Weather();

    public Texture2D lockedIcon;

    public float CurrentDay { get; private set;}                                   // The currently selected day.
    public float CorrectedDay { get; private set; }                                // The currently selected day corrected for midnight.
    public bool wasLoaded = false;
    public WeatherForDay CurrentDayWeather;                             // The weather on the currently selected day.
    private Weather _CurrentlySelectedWeather;                                     // The weather for the currently selected day and time.
    public WeatherForDay[] Days;                                        // The weather for every selected day.
    /// <summary>
    /// Текущая погода. Если погода на выбранное время не задана, используется приближение текущих условий.
    /// </summary>
    public Weather CurrentWeather
    {
        get
        {
            return _CurrentlySelectedWeather == null ? _ApproxWeatherCC.getCurrentConditions() : _CurrentlySelectedWeather;
        }
    }
    public bool Refreshing { get; private set; }

    public bool errorRefreshing { get; set; }

    public string errTitle { get; private set; }
    public string errMessage { get; private set; }
    public MessageBox.Buttons errButtons { get; private set; }

    public DateTime LastRefreshedTime { get; private set; }
    private ActionBar ActionBar;
    private WeatherIconsTextures _WeatherIconsTextures;

    private WeatherLoader _WeatherManager;
    private ILocationsManager _locationsManager;
    /// <summary>
    /// Day of month, in the location's local time, of the last load. It starts at 0, so the first
    /// Update with a known UtcOffset requests a refresh. After that, a refresh follows whenever the
    /// local date rolls over, e.g. from 14 to 15.
    /// </summary>
    private int _lastDateDayWeatherUpdatedFor;
    
    private LocationConfiguration _LocationConfiguration;
    
    public LocationInfo[] ListLocations { get; private set; }

    /// <summary>
    /// ActionBar and the locations manager must be set before reload_list_locations, which asks the
    /// manager for locations and refreshes the action bar popup.
    /// </summary>
    void Awake()
    {
        errorRefreshing = false;
        Kernel.LogInfo("WeatherData.Start.1");
        ActionBar = GameObject.Find("MainCamera").GetComponent<ActionBar>();
        _WeatherIconsTextures = GetComponent<WeatherIconsTextures>();
        ClearWeatherData();
        _locationsManager = (Application.platform == RuntimePlatform.Android) ? ((ILocationsManager)new LocationsManager()) : ((ILocationsManager)new LocationsManagerStub());        
        reload_list_locations();
        Kernel.LogInfo("WeatherData.Start.Finish");
    }

    /// <summary>
    /// Resets to four placeholder days and drops any selected weather, so CurrentWeather uses the
    /// cleared approximation until a load arrives. The next load replaces Days with as many days as
    /// the data has.
    /// </summary>
    private void ClearWeatherData()
    {
        wasLoaded = false;
        _CurrentlySelectedWeather = null;
        CurrentDayWeather = new WeatherForDay();
        _ApproxWeatherCC.clear();
        Days = new WeatherForDay[4];
        for (int i = 0; i < Days.Length; i++)
        {
            Days[i] = UnknownWeatherForDay;
        }
    }

    /// <summary>
    /// Writes back the configuration cached by getLocationConfiguration. A location switch clears
    /// that cache, so the next get reads the new location's configuration.
    /// </summary>
    public void SaveLocationConfiguration()
    {
        _locationsManager.setLocationConfiguration(_SelectedLocation, _LocationConfiguration);        
    }

    public LocationConfiguration getLocationConfiguration()
    {
        if (_LocationConfiguration == null)
        {
            _LocationConfiguration = _locationsManager.getLocationConfiguration(_SelectedLocation);
        }
        return _LocationConfiguration;
    }    

    /// <summary>
    /// Makes the location the manager's default, then switches to it and starts loading its
    /// weather.
    /// </summary>
    public void SetSceneLocation(LocationInfo location)
    {
        ClearWeatherData();
        _locationsManager.setDefaultLocation(location);
        update_on_change_location(location);        
    }

    public LocationInfo GetCurrentLocation()
    {
        return _locationsManager.getCurrentLocation();
    }

    /// <summary>
    /// A null argument means the manager's current location. The new loader, which is allowed to
    /// reuse existing data, replaces _WeatherManager, and Update picks up its result.
    /// </summary>
    private void update_on_change_location(LocationInfo location0)
    {
        LocationInfo location = (location0 == null) ? _locationsManager.getCurrentLocation() : location0;
        _SelectedLocation = location;
        _LocationConfiguration = null;
        ClearWeatherData();
        Kernel.LogInfo("update_on_change_location.2:" + _SelectedLocation.LocationId);
        _WeatherManager = new WeatherLoader(tproviders.PROVIDER_ANY, location, true);
        Kernel.LogInfo("update_on_change_location.3:" + ((_WeatherManager == null) ? "NULL" : "not null"));
    }

    /// <summary>
    /// Uses the first location the manager returns, or the argument when the manager returns null
    /// or nothing, makes it the default and re-reads ListLocations. The selected location is not
    /// changed here.
    /// </summary>
    public LocationInfo AddLocation(LocationInfo location)
    {
        Kernel.LogInfo("WeatherData.List locations.1: " + Data.JsonLL.saveToString(ListLocations));
        LocationInfo[] locations = _locationsManager.addLocations(new LocationInfo[] { location });
        LocationInfo addedLocation = (locations == null || locations.GetLength(0) == 0) ? location : locations[0];
        Kernel.LogInfo("WeatherData.AddLocation: " + Data.JsonLL.saveToString(locations));
        _locationsManager.setDefaultLocation(addedLocation);        
        ListLocations = _locationsManager.getListLocations();
        Kernel.LogInfo("WeatherData.List locations.2: " + Data.JsonLL.saveToString(ListLocations));
        return addedLocation;        
    }

    public void RemoveLocation(LocationInfo location)
    {
        _locationsManager.removeLocation(location.LocationId);
        ListLocations = _locationsManager.getListLocations();
    }

    #region Unity core methods
    public void Update()
    {
        // Only locations with a non-empty id and a known UTC offset get the date-rollover refresh.
        if (SelectedLocation != null && SelectedLocation.LocationId != string.Empty)
        {
            if (SelectedLocation.UtcOffset.HasValue)
            {
                int locationDay = SelectedLocationLocalTime().Day;
                if (locationDay != _lastDateDayWeatherUpdatedFor)
                {
                    _lastDateDayWeatherUpdatedFor = locationDay;
                    RefreshWeather(true);
                }
            }
        }
        if (_WeatherManager != null)
        {
            //Загружаем данные о погоде.
            tstatus LoaderStatus = _WeatherManager.Status;
            // True only while the loader reports LOADING.
            Refreshing = LoaderStatus == tstatus.LOADING;
            switch (LoaderStatus)
            {
                case tstatus.LOADING:
                    break;
                case tstatus.OK:
                    {
                        LocationInfo changed = null;
                        try
                        {
                            // For the UNKNOWN placeholder the loaded weather is not applied;
                            // instead the location list is re-resolved, and the result may switch
                            // to a real location.
                            if (_SelectedLocation.SpecialLocation == LocationInfo.tspecial_locations.UNKNOWN)
                            {
                                //Если выбрана начальная локация (первое включение демонстрационной версии), то мы должны проверить, может пользователь добавил свою локацию из Одноклассников.
                                changed = reload_list_locations2();
                            }
                            else
                            {
                                UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.weather_updated);
                                load_weather_data();
                            }
                        }
                        finally
                        {
                            // Because the loader is cleared in finally, a result that throws while
                            // being applied is not retried every frame.
                            Kernel.LogInfo("Clear Weather Manager.1");
                            _WeatherManager = null;
                        }
                        // Switches only to a location with a different id. The switch starts a new
                        // loader, so its weather arrives on a later frame.
                        if ((changed != null) && (_SelectedLocation != null) && (changed.LocationId != _SelectedLocation.LocationId))
                        {
                            update_on_change_location(changed);
                        }
                        break;
                    }
                case tstatus.FAIL:
                    try
                    {
                        Kernel.LogInfo("Update.9");
                        DebugText.Log("Refresh error: " + _WeatherManager.ResultErrorMessage);
                        string serverMessage = string.Empty;
                        tlast_error_codes errorCode = _WeatherManager.ResultErrorCode;
                        // A cancelled load sets no error fields and leaves errorRefreshing as it
                        // was, but it is still reported as an event below.
                        if(errorCode == tlast_error_codes.ERROR_CANCELED)
                        {
                            // do nothing
                        } else {
                            // GPS failures offer location settings. All other errors get the
                            // connection message with cancel and repeat buttons.
                            if (errorCode == tlast_error_codes.ERROR_FIND_CURRENT_COORDINATES)//не смогли найти наш GPS.
                            {
                                errTitle = Kernel._("Can't detect location");
                                errMessage = Kernel._("Please enable location services");
                                errButtons = MessageBox.Buttons.GPSSettingsRepeat;
                            } else {
                                errTitle = Kernel._("Error refreshing");
                                errMessage = Kernel._("Please check your Internet connection");
                                errButtons = MessageBox.Buttons.CancelRepeat;
                            }

                            // Only a custom server message is sent as the event's text; otherwise
                            // the text stays empty.
                            if (errorCode == tlast_error_codes.ERROR_CUSTOM_STRING_MESSAGE)
                            {
                                serverMessage = _WeatherManager.ResultErrorMessage;
                                DebugText.Log("Refresh Server error: " + serverMessage);
                            }

                            Kernel.LogInfo("Update.10");

                            errorRefreshing = true;
                        }
                        UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.error_updating, "error", errorCode.ToString(), "text", serverMessage);
                        
                    } finally {
                        Kernel.LogInfo("Cleare Weather Manager.2");
                        _WeatherManager = null;
                    }                   
                    break;
            }
        }
        // Runs every frame, whatever the loader status.
        makeApproximationIfNecessary();
    }

    public void makeApproximationIfNecessary()
    {
        _ApproxWeatherCC.next();        
    }

    #endregion

    /// <summary>
    /// The day index is floor(selectedDay) and the hour is the fraction times 24, so 1.75 reads
    /// Days[1].hourly[18]. When that hour is null or unknown, it falls back to the daytime weather
    /// of day round(selectedDay - 0.5), which is normally the same day. At 1.0, however, 0.5 rounds
    /// to even 0, so Days[0] is used. Days at or past Days.Length and hours beyond the hourly array
    /// give UnknownWeather; negative values clamp to day 0.
    /// </summary>
    private Weather getWeather(float selectedDay)
    {
        if (Days == null)
        {
            //Такого не должно быть - означает, что погоду не загрузили, но надо бы тогда.
            Kernel.LogInfo("getWeather.1");
            return UnknownWeather;
        }
        int iDayForOvernight = Mathf.RoundToInt(Mathf.Clamp(selectedDay - 0.5f, 0, Days.Length - 1));
        int iDay = Mathf.FloorToInt(Mathf.Clamp(selectedDay, 0, Days.Length));
        int iHour = Mathf.FloorToInt(Mathf.Clamp01(selectedDay - iDay) * 24);
        WeatherForDay wdaily;
        if (iDay < Days.Length)
        {
            wdaily = Days[iDay];
            if (iHour >= wdaily.hourly.Length)
            {
                Kernel.LogInfo("getWeather.2: " + iHour.ToString());
                return  UnknownWeather;
            }
            Weather weather = wdaily.hourly[iHour];            
            if (weather != null && weather.known)
            {
                return weather;
            }
            return Days[iDayForOvernight].day.Weather;            
        }
        Kernel.LogInfo(string.Format("getWeather.6: {0} {1} {2} {3}", selectedDay, iDayForOvernight, iDay, iHour));
        return UnknownWeather;        
    }

    /// <summary>
    /// Falls back to the device clock when no location is selected.
    /// </summary>
    public DateTime SelectedLocationLocalTime()
    {
        if (SelectedLocation != null)
        {
            return SelectedLocation.getLocalTime();

        } else {
            return DateTime.Now;
        }
    }

    /// <summary>
    /// CurrentDayWeather floors and clamps the day, so 5.3 with four days gives Days[3]. When
    /// showCurrentConditions is true, the selection is cleared and CurrentWeather uses the
    /// approximation; otherwise getWeather picks the hourly or daytime weather.
    /// </summary>
    public void setWeatherDay(float selectedDay, bool showCurrentConditions)
    {
        CurrentDay = selectedDay;
        CurrentDayWeather = (Days != null && Days.Length > 0) ? Days[Mathf.Clamp(Mathf.FloorToInt(CurrentDay), 0, Days.Length - 1)] : UnknownWeatherForDay;
        if (showCurrentConditions)
        {
            _CurrentlySelectedWeather = null;
        }
        else
        {
            _CurrentlySelectedWeather = getWeather(selectedDay);
        }
    }

    public string GetCurrentDayTime()
    {
        // Time of day from the fractional part, e.g. 2.55 gives 13.2 h, shown "13:12"; minutes are
        // zero-padded, so 9:05 shows "9:05".
        float time = Mathf.Repeat(CurrentDay, 1) * 24;
        float hours = Mathf.Floor(time);
        float minutes = Mathf.Floor((time - hours) * 60);
        return hours.ToString() + ':' + minutes.ToString("00");        
    }

    /// <summary>
    /// A null result is replaced by an empty stub for the location, so Days is still rebuilt. The
    /// load day is recorded, so Update won't refresh again until the local date changes.
    /// </summary>
    private void load_weather_data()
    {
        Kernel.LogInfo("WeatherData.GetWeatherData.1");
        BasicWeatherData wd = _WeatherManager.getResults();
        if (wd == null)
        {
            //такого быть не должно - значит ошибка в _WeatherManager.getResults();
            Kernel.LogInfo("load_weather_data.3");
        }
        Kernel.LogInfo("load_weather_data.4");
        load_weather_data_real((wd != null) ? wd : BasicWeatherData.getEmptyStub(_SelectedLocation));
        _lastDateDayWeatherUpdatedFor = SelectedLocationLocalTime().Day;
        wasLoaded = true;
    }

    /// <summary>
    /// Does nothing unless running on Android with a location selected and no loader present, so a
    /// refresh requested during a load is not queued.
    /// </summary>
    public void RefreshWeather(bool allowToUseExistData)
    {
        if (_WeatherManager == null && Application.platform == RuntimePlatform.Android && _SelectedLocation != null)
        {
            _WeatherManager = new WeatherLoader(tproviders.PROVIDER_ANY, _SelectedLocation, allowToUseExistData);
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.weather_refresh);
        }        
    }

    public void CancelRefresh()
    {
        Kernel.LogInfo("CancelRefreshing");
        _WeatherManager.CancelRefreshing();
    }

    /// <summary>
    /// Days takes the length the data reports, and day i is dated the location's local date plus i.
    /// Each unlocked day gets an empty WeatherForDay when the data has none, text only when weather
    /// is available, and icon textures from the cache.
    /// </summary>
    private void load_weather_data_real(BasicWeatherData wd)
    {
        Kernel.LogInfo("load_weather_data_real.1");
        Kernel.LogInfo("CurrentDateTime: " + wd.CurrentDateTime.ToString());
        LastRefreshedTime = wd.CurrentDateTime;
        Kernel.LogInfo("Weather forecast updated. Location: " + wd.Location);
        Kernel.LogInfo("load_weather_data_real.2");
        int[] xdays = wd.getListDays();
        int daysQty = xdays.Length;                
        Kernel.LogInfo("load_weather_data_real.3:" + daysQty.ToString());
        Days = new WeatherForDay[daysQty];
        _ApproxWeatherCC.setData(wd);
        for (int i = 0; i < daysQty; i++)
        {
            DateTime currentDay = SelectedLocation.getLocalTime().Date.AddDays(i);
            WeatherForDay wfd;
            
            // For non-PRO users outside the DEMO location, the fourth day (index 3) is replaced by
            // a locked placeholder with empty titles and the locked icon. With a five-day result,
            // index 4 is still shown normally.
            if (i == 3 && !License.IsPRO() && _SelectedLocation.SpecialLocation != LocationInfo.tspecial_locations.DEMO)
            {
                wfd = new WeatherForDay();
                wfd.title = string.Empty;
                wfd.titleLong = string.Empty;
                wfd.day.Weather.temperatureStr = string.Empty;
                wfd.day.Weather.icon = lockedIcon;
                wfd.locked = true;
            } else {
                Kernel.LogInfo("load_weather_data_real.4:" + i.ToString());
				IWeatherForSingleDate wz = wd.getWeatherDay(i);
                wfd = (wz == null) ? new WeatherForDay() : new WeatherForDay(currentDay, wz);
				if (wd.isWeatherAvailableForDay(i))
				{
	                Kernel.LogInfo("load_weather_data_real.5:" + i.ToString());
	                WeatherUtils.convertToStrings(wfd);
				} else {
	                Kernel.LogInfo("load_weather_data_real.8:" + i.ToString());
				}
                
                wfd.day.Weather.icon = _WeatherIconsTextures.GetTexture(wfd.day.Weather.weatherIcon);
                wfd.night.Weather.icon = _WeatherIconsTextures.GetTexture(wfd.night.Weather.weatherIcon);
            }
            Days[i] = wfd;
        }        
        ActionBar.RefreshLocationsPopup();
    }

    /// <summary>
    /// Picks the location to show. On Android, once the tutorial has been shown, this is the
    /// manager's default; otherwise it is a fresh DEMO location. It returns the manager's current
    /// location instead when there is no default, or when the default is the current-position
    /// placeholder still UNKNOWN while the current location has been resolved. ListLocations is
    /// re-read along the way.
    /// </summary>
    private LocationInfo reload_list_locations2()
    {
        Kernel.LogInfo("reload_list_locations2.1" + ((_SelectedLocation == null) ? "NULL" : _SelectedLocation.LocationId));
        ListLocations = _locationsManager.getListLocations();
        LocationInfo defaultLocation = ((Application.platform == RuntimePlatform.Android) && AppSettings.TutorialShown) ? _locationsManager.getDefaultLocation() : new LocationInfo(LocationInfo.tspecial_locations.DEMO);
        LocationInfo current = _locationsManager.getCurrentLocation();
        if (defaultLocation == null)
        {
            //нет локаций и не можем получить - возвращаем становый вариант.
            Kernel.LogInfo("reload_list_locations2.2");
            return  current;
        }
        Kernel.LogInfo("reload_list_locations2.3:" + defaultLocation.LocationId);
        if ((defaultLocation.IsCurrent) && (defaultLocation.SpecialLocation == LocationInfo.tspecial_locations.UNKNOWN) && (current.SpecialLocation != LocationInfo.tspecial_locations.UNKNOWN))
        {
            //Значит мы определялись по гпс и получили результат. Неизвестная позиция не имеет право на существование, если мы обнаружили наши GPS-координаты.
            Kernel.LogInfo("reload_list_locations2.3");
            return  current;
        }
        Kernel.LogInfo("reload_list_locations2.4");
        return  defaultLocation;
    }

    public void ReloadLocationsList()
    {
        reload_list_locations();
    }

    private void reload_list_locations()
    {
        LocationInfo locationForChange = reload_list_locations2();        
        // Switches only when the id or special kind differs, so re-running this for the same
        // location keeps the loaded weather. The popup is refreshed either way.
        if (_SelectedLocation == null || _SelectedLocation.LocationId != locationForChange.LocationId || _SelectedLocation.SpecialLocation != locationForChange.SpecialLocation)
        {
            Kernel.LogInfo("reload_list_locations.1");
            update_on_change_location(locationForChange);
            Kernel.LogInfo("reload_list_locations.2");
        }
        ActionBar.RefreshLocationsPopup();
        
    }

    #region android events
    /// <summary>
    /// Reloading rebuilds Days, where the lock on day 3 depends on License.IsPRO().
    /// </summary>
    private void on_pro_status_changed()
    {
        Kernel.LogInfo("on_pro_status_changed");
        //обновить данные        
        RefreshWeather(true);
    }

    /// <summary>
    /// Static because UnitySingletons also calls it when it first creates the plugin facade. Loads
    /// the texts for the language taken from the application settings.
    /// </summary>
    public static void OnChangeLanguage()
    {
        Kernel.LogInfo("on_change_language");
        
        string language = ApplicationSettings.getLanguage();
        Kernel.LogInfo("Language:" + language);
        TextManager.LoadLanguage(language);        
    }

    public void handleNotificationFromAndroid(string message)
    {
        Kernel.LogInfo("onChangeListLocationAndroidNotification", message);
        if (message == MESSAGE_TO_UNITY_LOCATION_WAS_CHANGED)
        {
            // A location change clears the error state before the location is re-resolved.
            errorRefreshing = false;
            reload_list_locations(); 
        } else {
            if (message == MESSAGE_TO_UNITY_PRO_STATUS_CHANGED)
            {
                on_pro_status_changed();
            }
            else
            {
                if (message == MESSAGE_TO_UNITY_LANGUAGE_WERE_CHANGED)
                {
                    OnChangeLanguage();
                    // Loads again (existing data allowed) so Update rebuilds the days in the new
                    // language; a load already running does the same when it finishes.
                    RefreshWeather(true); //Загрузить заново, чтобы данные обновились на новом языке.
                }
                    
            }
        }
    }
    #endregion
}
