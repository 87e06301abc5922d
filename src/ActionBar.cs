/*
 * Draws and drives the top action bar of the weather scene with immediate-mode GUI: a home or back
 * icon, a location title that opens a location popup, two fixed buttons including a spinning
 * refresh icon, an overflow menu and a message box. Update reads the selected location and refresh
 * state from WeatherData, eases the bar's slide-in visibility, spins the refresh icon and raises
 * the locked-content message. OnGUI lays everything out in design units scaled to the screen
 * width, and sends each clicked button to OnButtonClick, which matches the button's tooltip string
 * against its command names. Search-bar, location-change and share flows run as coroutines that
 * move the bar, fade the screen and call the plugin facade, which also receives analytics events.
 * Start must run first, because it caches sibling components and builds the derived styles and
 * rects the other methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TALROVEX;
using TALROVEX.Facade;
using Object = UnityEngine.Object;
using TALROVEX.API.WidgetWeather;

/// <summary>
/// Start, Update and OnGUI also run in the editor, so the Application.isPlaying check in Start
/// keeps the serialized buttons array from being trimmed while editing.
/// </summary>
[ExecuteInEditMode]
public class ActionBar : MonoBehaviour
{
    public Texture2D backIcon;
    public Texture2D mainIcon;
    public string    title;
    public Texture2D dropDownIcon;
    public Texture2D overflowIcon;

    /// <summary>
    /// Each entry's tooltip is the command string OnButtonClick matches; entries 0 and 1 are also
    /// drawn as fixed bar buttons, entry 1 in the spinning refresh slot.
    /// </summary>
    public GUIContent[] buttons;
    /// <summary>
    /// Rebuilt by RefreshLocationsPopup as one entry per saved location followed by a final
    /// add-location entry.
    /// </summary>
    public GUIContent[] locations;

    public GUIStyle titleStyle;
    public GUIStyle panelStyle;
    public GUIStyle menuBoxStyle;
    public GUIStyle menuItemStyle;
    public GUIStyle messageButtonStyle;

    public float actualPanelHeight;
    /// <summary>
    /// Group rect for the whole bar: y goes negative as visibility falls and x is shifted by the
    /// search-bar slide, so every control moves together.
    /// </summary>
    public Rect   position;
    /// <summary>
    /// Bar size in design units; its width is the reference OnGUI scales to the real screen width.
    /// </summary>
    public Rect   size;

    GUIStyle backgroundStyle;
    GUIStyle iconStyle;
    GUIStyle dropDownStyle;
    GUIStyle buttonStyle;
    GUIStyle backBtnStyle;
    public GUIStyle titleComboStyle;

    /// <summary>
    /// Slide progress from 0 (bar fully above the screen) to 1 (fully shown).
    /// </summary>
    public float visibility    = 1;
    public bool  visible       = true;
    public float panelShowHideSpeed = 5;
    public float buttonWidth        = 96;

    public bool menuVisible;
    public bool locationsVisible;
    private int pressedButton;
    /// <summary>
    /// Static and filled once in Start with the untranslated texts, so each translation pass starts
    /// from the source text rather than an already translated one.
    /// </summary>
    private static string[] original_button_texts = null;
    private int pressedLocation;
    Rect errorPosition = new Rect();
    /// <summary>
    /// Button set of the current message box; Update treats LaterShop as marking the locked-content
    /// message.
    /// </summary>
    public MessageBox.Buttons messageboxButtons = MessageBox.Buttons.LaterShop;

    public SceneController sceneController;
    SearchBar              searchBar;

    private void Start()
    {
        // Captured before the release-build trimming below, so this array can end up longer than
        // buttons; translate_menu_items stops at the shorter of the two.
        intialize_original_button_texts();
        UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.app_started);

        // Requires a scene object named WeatherData carrying that component, since Update and
        // OnGUI dereference weatherData every frame.
        weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();

        sceneController = GetComponent<SceneController>();
        searchBar       = GetComponent<SearchBar>();
        // The search bar starts disabled; ShowSearchBarCoroutine enables it and
        // HideSearchBarCoroutine disables it again after sliding it out.
        searchBar.enabled = false;
        fadeScreen      = gameObject.GetComponent<FadeScreen>();

        // Derived styles copy titleStyle so these tweaks leave the inspector style unchanged.
        iconStyle = new GUIStyle(titleStyle);
        iconStyle.imagePosition = ImagePosition.ImageOnly;
        iconStyle.alignment     = TextAnchor.MiddleLeft;
        iconStyle.padding.left  = 24;
        iconStyle.padding.right = 0;

        backBtnStyle           = new GUIStyle();
        backBtnStyle.alignment = TextAnchor.MiddleLeft;

        dropDownStyle                = new GUIStyle();
        dropDownStyle.alignment      = TextAnchor.LowerRight;
        dropDownStyle.padding.right  = 8;

        buttonStyle = new GUIStyle(titleStyle);
        buttonStyle.imagePosition = ImagePosition.ImageAbove;
        buttonStyle.alignment     = TextAnchor.MiddleCenter;
        buttonStyle.padding.right = 0;
        buttonStyle.padding.left  = 0;

        // Example: a 720-unit design width on a 1080-pixel screen gives 1.5, so one design unit
        // draws as 1.5 pixels.
        aspectFactor = Screen.width / size.width;
        panelHeight2 = size.height * 0.5f;

        // Leaves room for the 88-unit icon area and three button slots; with width 720 and
        // buttonWidth 96 this is 720 - 288 - 88 = 344.
        maxTitleWidth = size.width - buttonWidth * 3 - 88;

        // Right half of the bar, just below it, as tall as the screen in design units minus two
        // bar heights; with a 96-unit bar on 1080x1920 that is 1280 - 192 = 1088.
        actionsPopupRect = new Rect(size.width * 0.5f - 16, size.height, size.width * 0.5f, Screen.height / aspectFactor - size.height * 2);
        mainIconButtonRect = new Rect(0, 0, 88, size.height);
        backButtonRect = new Rect(8, 0, 24, size.height);
        mainIconRect = new Rect(-8, 0, 88, size.height);

        // Release runtime builds drop the last two menu entries.
        if (!Debug.isDebugBuild && Application.isPlaying)
        {
            RemoveLastMenuItem();
            RemoveLastMenuItem();
        }
    }

    /// <summary>
    /// Needs at least one entry; copies all but the last into a new, shorter array.
    /// </summary>
    private void RemoveLastMenuItem()
    {
        int newLenght = buttons.Length - 1;
        GUIContent[] newButtons = new GUIContent[newLenght];
        System.Array.Copy(buttons, newButtons, newLenght);
        buttons = newButtons;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
         { 
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.app_paused);
            } else 
        {
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.app_resumed);
        }
    }

    /// <summary>
    /// With quick false only the target changes and Update eases toward it; with quick true
    /// visibility snaps and the position is applied at once.
    /// </summary>
    public void SetVisibility(bool visible, bool quick)
    {
        this.visible = visible;
        if (quick)
        {
            visibility = visible ? 1 : 0;
            ProcessVisibility();
        }
    }

    private void ProcessVisibility()
    {
        // The step shrinks as the bar appears: from 0 at a 0.016 s frame it moves 0.016 × 6 × 1.1
        // ≈ 0.106; the frame time is capped at 0.1 s so a long frame cannot jump far.
        visibility = Mathf.MoveTowards(visibility, visible ? 1 : 0, Mathf.Min(Time.deltaTime, 0.1f) * 6 * (1.0f - visibility + 0.1f));
        // Visibility 0 puts the bar a full height above the screen, 1 at y = 0.
        position.y = -size.height * (1 - visibility);
    }

    private void Update()
    {
        // Overwritten every frame, so a title set elsewhere only lasts until the next Update.
        title = weatherData.SelectedLocation == null ? Kernel._("Current area") : weatherData.SelectedLocation.AreaName;

        // Exact float comparison works because MoveTowards lands exactly on its target.
        if ((visible ? 1 : 0) != visibility)
        {
            ProcessVisibility();
        }

        // The title style and measured width are rebuilt only when the text changes.
        if (title != oldTitle)
        {
            oldTitle                 = title;
            titleComboStyle          = new GUIStyle(titleStyle);
            // Widens the right padding by the dropdown icon's width so the text does not run under
            // the icon.
            titleComboStyle.padding.right = titleStyle.padding.right + (dropDownIcon ? dropDownIcon.width : 0);
            titleSize             = titleComboStyle.CalcSize(new GUIContent(title));
            titleWidth               = Mathf.Min(titleSize.x, maxTitleWidth);
        }
            // While refreshing the icon turns 360° per second; afterwards it keeps turning to the
            // next multiple of 180° and then stops.
            if (weatherData.Refreshing) 
            {
            refreshButtonRotationAngle += Time.deltaTime * 360;
            } else {
                // Example: at 400° the target is ceil(400 / 180) × 180 = 540°, reached after about
                // 0.39 s; at an exact multiple it stops at once.
                float turnedAngle = Mathf.Ceil(refreshButtonRotationAngle / 180) * 180;
                refreshButtonRotationAngle = Mathf.MoveTowards(refreshButtonRotationAngle, turnedAngle, Time.deltaTime * 360);
                if(refreshButtonRotationAngle == turnedAngle)
                {
                    rotateRefreshButton = false;
                }
            }

        // Shows the locked-content message once per locked stretch; unlocking resets the flag so a
        // later lock shows it again.
        if (weatherData.CurrentDayWeather.locked)
        {
            if (!lockedMessageShown)
            {
                // A different message box that is open gets closed first.
                if (messageboxButtons != MessageBox.Buttons.LaterShop && errorVisible)
                {
                    errorVisible = false;
                    lockedMessageShown = false;
                }
                // Waits for errorVisibility to reach 0 before replacing the box content with the
                // lock message.
                if (errorVisibility == 0 && !lockedMessageShown)
                {
                    ShowMessagebox(lockedContent, MessageBox.Buttons.LaterShop);         
                    lockedMessageShown = true;                    
                }
            }
        } else {
            lockedMessageShown = false;
            // Unlocking closes the lock message, but leaves any other box open.
            if (messageboxButtons == MessageBox.Buttons.LaterShop)
            {
                errorVisible = false;
            }
        }
    }

    private void OnGUI()
    {
        // Recomputed every call, which also resets GUI.matrix after the rotation applied at the
        // end of the previous call.
        aspectFactor = Screen.width / size.width;
        GUI.matrix   = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(aspectFactor, aspectFactor, 1));

        // All rects until EndGroup are relative to position, so sliding or hiding moves every
        // control together.
        GUI.BeginGroup(position);

        if (Popup.List(actionsPopupRect, ref menuVisible, ref menuVisibility, ref pressedButton, buttons, menuBoxStyle, menuItemStyle))
        {
            // A negative index means no item was picked.
            if (pressedButton >= 0)
            {
                Kernel.LogInfo("Action selected: " + buttons[pressedButton].text);
                OnButtonClick(buttons[pressedButton]);
            }
        }

        if (Popup.List(locationPopupRect, ref locationsVisible, ref locationsVisibility, ref pressedLocation, locations, menuBoxStyle, menuItemStyle))
        {
            Kernel.LogInfo("You picked item number: " + pressedLocation);
            if (pressedLocation >= 0)
            {
                Kernel.LogInfo("You picked " + locations[pressedLocation].text);
                // Indices past the saved locations hit the final add-location entry; with 3
                // locations, index 3 opens the search bar.
                if (pressedLocation >= weatherData.ListLocations.Length)
                {
                    ShowSearchBar();
                    UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_add_location);
                } else {
                    ChangeLocation(weatherData.ListLocations[pressedLocation]);
                }
            }
        }

        GUI.Label(size, string.Empty, panelStyle);

        // With a back icon the main icon becomes a button that loads the Earth scene; otherwise it
        // is a plain label.
        if (backIcon)
        {
            if (GUI.Button(mainIconButtonRect, mainIcon, iconStyle))
            {
                Application.LoadLevel("Earth");
            }
            GUI.Label(backButtonRect, backIcon, backBtnStyle);
        } else {
            GUI.Label(mainIconRect, mainIcon, iconStyle);
        }
            
        if (dropDownIcon)
        {
            
            if (GUI.Button(new Rect(88, 0, titleWidth, size.height), title, titleComboStyle))
            {
                // Opens only when the popup is fully closed, after closing the others.
                if (locationsVisibility == 0)
                {
                    HidePopups();
                    locationsVisible = true;
                }
            }
            // Centres the dropdown icon vertically: with a 96-unit bar and a 40-unit title height
            // it starts at 48 - 20 = 28.
            GUI.Label(new Rect(88, panelHeight2 - titleSize.y / 2, titleWidth, titleSize.y), dropDownIcon, dropDownStyle);
        }
        else
        {
            GUI.Label(new Rect(88, 0, titleWidth, size.height), title, titleComboStyle);
        }

        // The hardware Menu key acts like the overflow button.
        bool keyButtonPressed = Input.GetKeyDown(KeyCode.Menu);
        if (GUI.Button(new Rect(size.width - buttonWidth, 0, buttonWidth, size.height), overflowIcon, buttonStyle) || keyButtonPressed)
        {
            // Opens only from fully closed and closes only from fully open, so presses during the
            // animation are ignored.
            if (menuVisibility == 0)
            {
                HidePopups();
                menuVisible = true;
                // Menu texts are re-translated each time the menu opens.
                translate_menu_items();
                if (keyButtonPressed)
                {
                    UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.hard_menu);
                } else {
                    UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_overflow);
                }

            }
            else if (menuVisibility == 1)
            {
                menuVisible = false;
            }
        }

        int buttonIndex = 0;
        // Slots count from the right: with width 720 and buttonWidth 96, button 0 sits at 432,
        // refresh at 528 and overflow at 624.
        if (GUI.Button(new Rect(size.width - buttonWidth * (3 - buttonIndex), 0, buttonWidth, size.height), buttons[buttonIndex], buttonStyle))
        {
            Kernel.LogInfo(buttons[buttonIndex].text + " button pressed");
            OnButtonClick(buttons[buttonIndex]);
        }
        buttonIndex++;
        
        // refresh button
        rotateRefreshButton = rotateRefreshButton || weatherData.Refreshing;
        // The rotation flag is latched on while refreshing and cleared only by Update once the
        // angle has settled.
        Rect refreshButtonRect = new Rect(size.width - buttonWidth * (3 - buttonIndex), 0, buttonWidth, size.height);
        // An empty button keeps the click area, while the icon is drawn either here unrotated or
        // after EndGroup rotated.
        if (GUI.Button(refreshButtonRect, string.Empty, buttonStyle))
        {
           OnButtonClick(buttons[buttonIndex]);
        }
        if (!rotateRefreshButton)
        {
            GUI.Label(refreshButtonRect, buttons[buttonIndex], buttonStyle);
        }

        // process error and show message box
        if (weatherData.errorRefreshing)
        {
            // The flag is cleared as it is read, so each refresh error opens the message box once.
            weatherData.errorRefreshing = false;
            ShowMessagebox(weatherData.errTitle, weatherData.errMessage, searchBar.errorIcon, weatherData.errButtons);
        }

        // Inset 32 units on each side, just below the bar, 384 units tall.
        errorPosition.Set(32, size.height, size.width - 64, 384);
        // ShowBox returns an action string for the pressed button; only repeat, gpssettings and
        // market are handled here.
        string action = MessageBox.ShowBox(errorPosition, ref errorVisible, ref errorVisibility, lastErrorContent, searchBar.messageIconStyle, searchBar.messageStyle, searchBar.messageTextStyle, menuBoxStyle, messageButtonStyle, messageboxButtons);
        if(action == "repeat")
        {
            weatherData.RefreshWeather(false);
        } else if(action == "gpssettings")
        {
            UnitySingletons.PluginFacade.openLocationSystemSettings();
        } else if (action == "market")
        {
            UnitySingletons.PluginFacade.openUrl("market://details?id=com.jalnovex.weather3d.unlocker");
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.messagebox_shop);
        }

        // The group ends before the rotated icon is drawn, so that label adds position by hand.
        GUI.EndGroup();

        if (rotateRefreshButton)            
        {
            // The pivot is the button centre plus the bar offset, scaled by aspectFactor into
            // screen pixels.
            Vector2 pivot         = new Vector2((refreshButtonRect.x + refreshButtonRect.width / 2 + position.x) * aspectFactor,
                                             (refreshButtonRect.y + refreshButtonRect.height / 2 + position.y) * aspectFactor);
            GUIUtility.RotateAroundPivot(refreshButtonRotationAngle, pivot);
            // RotateAroundPivot leaves GUI.matrix rotated; the reset at the start of the next
            // OnGUI undoes it.
            GUI.Label(new Rect(refreshButtonRect.x + position.x, refreshButtonRect.y + position.y, refreshButtonRect.width, refreshButtonRect.height), buttons[buttonIndex], buttonStyle);
        }
        
    }

    /// <summary>
    /// Popup animation progress passed by reference to Popup.List; OnGUI treats 0 as closed and 1
    /// as open.
    /// </summary>
    public float locationsVisibility;
    public float menuVisibility;
    private float panelHeight2;
    private Rect actionsPopupRect;
    public Rect locationPopupRect;

    private Rect mainIconButtonRect;

    private Rect backButtonRect;

    private Rect mainIconRect;
    private float maxTitleWidth;
    private FadeScreen fadeScreen;
    public WeatherData weatherData;
    public GUIContent lastErrorContent;
    public GUIContent lockedContent;
    public Texture2D currentLocationIcon;
    public Texture2D locationIcon;
    public Texture2D addLocationIcon;
    public bool errorVisible;
    /// <summary>
    /// Message-box fade progress; Update waits for 0 before showing the lock message.
    /// </summary>
    public float errorVisibility;
    private float aspectFactor;
    public bool searchBarVisible;
    private string oldTitle;
    private Vector2 titleSize;
    private float titleWidth;
    /// <summary>
    /// True once the lock message has been raised for the current locked stretch.
    /// </summary>
    public bool lockedMessageShown;

    /// <summary>
    /// The message text is carried in the GUIContent tooltip slot.
    /// </summary>
    public void ShowMessagebox(string title, string message, Texture2D icon, MessageBox.Buttons buttons)
    {
        GUIContent content = new GUIContent(title, icon, message);
        ShowMessagebox(content, buttons);
    }

    /// <summary>
    /// Replaces whatever box is showing and makes it visible.
    /// </summary>
    public void ShowMessagebox(GUIContent content, MessageBox.Buttons buttons)
    {
        errorVisible = true;
        lastErrorContent = content;
        messageboxButtons= buttons;
    }

    public bool IsPopupsVisible()
    {
        return errorVisible || locationsVisible || menuVisible;
    }

    /// <summary>
    /// Callers close all popups before opening one, so only one is open at a time.
    /// </summary>
    public void HidePopups()
    {
        locationsVisible = false;
        menuVisible      = false;
        errorVisible     = false;
    }

    private void OnButtonClick(GUIContent button)
    {
        // The command is the button's tooltip; each comparison below is independent, and a tooltip
        // matching none does nothing beyond closing the message box.
        string command = button.tooltip;
        Kernel.LogInfo("On button click <" + command + ">");
        // Any button click closes an open message box first.
        errorVisible = false;
        if (command == "fullscreen") {
            sceneController.SetFullscreen(true, false);
        }

        if (command == "currentLocation")
        {
            Application.LoadLevel("Weather");
        }

        if (command == "add")
        {
            ShowSearchBar();
        }

        if (command == "share")
        {
            ActionShare();
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_share); 
        }
        if (command == "refresh")
        {
            ActionRefresh(false);
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_refresh);
        }
        if (command == "remove")
        {
            RemoveCurrentSceneLocation();
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_remove_location);
        }
        if (command == "google_play")
        {
            UnitySingletons.PluginFacade.openUrl("market://details?id=com.jalnovex.weather3d");
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_google_play);
        }
        if (command == "liveWallpaper")
        {
            UnitySingletons.PluginFacade.openWallpaper();
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_live_wallpaper);
        }
        if (command == "settings")
        {
            UnitySingletons.PluginFacade.editSettings();
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_settings);
        }
        if (command == "feedback")
        {
            UnitySingletons.PluginFacade.sendFeedbackByEmail();
            UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.button_feedback);
        }
        if (command == "send_log")
        {
            UnitySingletons.PluginFacade.collectAndSendLogFile();
        }
    }

    private void ActionShare()
    {
        StartCoroutine(ActionShareCoroutine());
    }

    /// <summary>
    /// Gives a white flash: waits 0.2 s, flashes out over 0.1 s and back in over 0.6 s, then waits
    /// 0.7 s so the flash is over before the screenshot.
    /// </summary>
    private IEnumerator ActionShareCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        fadeScreen.FadeOut(0.1f, Color.white);
        yield return new WaitForSeconds(0.1f);
        fadeScreen.FadeIn(0.6f, Color.white);
        yield return new WaitForSeconds(0.7f);
        StartCoroutine(ShareWeatherImage());
    }

    /// <summary>
    /// Requires a selected location. The shared path assumes the relative screenshot name is
    /// written under persistentDataPath; it is written at the end of the frame, so sharing waits
    /// for the next one.
    /// </summary>
    private IEnumerator ShareWeatherImage()
    {
        string imageFileName = "3DWeather.png";

        Application.CaptureScreenshot(imageFileName);
        yield return null;

        Weather weather = weatherData.CurrentWeather;
        string  share   = Kernel._("Weather in") + " " + weatherData.SelectedLocation.AreaName + ", " + weatherData.SelectedLocation.Country;
        string additionalInfo = string.Empty;
        // The day title and time of day are added only outside current-time mode.
        if (!sceneController.currentTimeMode)
        {
            additionalInfo = "\n" + weatherData.CurrentDayWeather.titleLong + " (" + weather.dayTime + ")";
        }
        // The longer text adds temperature with a C or F suffix from the unit setting,
        // description, wind and a store link built from the plugin package name.
        string  shareTwitter = share + additionalInfo + "\n" + weather.temperatureStr + '\u00B0' + (AppSettings.isTemperatureMetric ? "C" : "F") + ", " + weather.desctription + ", " + Kernel._("Wind") + ": " + weather.windStr + " " + Kernel._(weather.windDirectionStr) + "\nhttps://play.google.com/store/apps/details?id=" + UnitySingletons.PluginFacade.getPluginPackageName();

        UnitySingletons.PluginFacade.shareImage(Application.persistentDataPath + "/" + imageFileName, share, shareTwitter);
        
    }

    /// <summary>
    /// Acts as a toggle: a running refresh is cancelled, otherwise one is started.
    /// </summary>
    public void ActionRefresh(bool allowToUseExistData)
    {
        if (weatherData.Refreshing)
        {
            weatherData.CancelRefresh();
        } else {
            weatherData.RefreshWeather(allowToUseExistData);
        }
    }
    
    public void ShowSearchBar()
    {
        ShowSearchBar(0.1f);
    }

    public void ShowSearchBar(float smoothTime)
    {
        UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.search_show);
        StartCoroutine(ShowSearchBarCoroutine(smoothTime));
    }

    public void HideSearchBar()
    {
        HideSearchBar(0.1f);
    }

    public void HideSearchBar(float smoothTime)
    {
        UnitySingletons.PluginFacade.reportEvent(ApsalarEvents.tapsalar_events.search_hide);
        StartCoroutine(HideSearchBarCoroutine(smoothTime));
    }

    /// <summary>
    /// Slides the search bar in from x = 720 while the action bar moves from 0 to -720, keeping
    /// them side by side.
    /// </summary>
    private IEnumerator ShowSearchBarCoroutine(float smoothTime)
    {
        searchBarVisible = true;
        sceneController.ShowBottomPanel(false, false);
        searchBar.enabled    = true;
        searchBar.errorVisible = false;
        float x        = 720;
        float velocity = 0;

        // SmoothDamp only approaches its target, so the loop stops within 0.1 and the values are
        // snapped after it.
        while (x > 0.1)
        {
            x = Mathf.SmoothDamp(x, 0, ref velocity, smoothTime);
            Rect p = searchBar.position;
            searchBar.position = new Rect(x, p.y, p.width, p.height);
            position  = new Rect(x - 720, position.y, position.width, position.height);

            yield return null;
        }

        Rect rect = searchBar.position;
        searchBar.position = new Rect(0, rect.y, rect.width, rect.height);
        position  = new Rect(-720, position.y, position.width, position.height);
        // The keyboard opens only after the slide finishes.
        searchBar.ShowKeyboard();
   }

    private IEnumerator HideSearchBarCoroutine(float smoothTime)
    {
        searchBarVisible = false;
        // The bottom panel returns only outside fullscreen.
        if (!sceneController.fullscreen) {
            sceneController.ShowBottomPanel(true, false);
        }
        float x        = 0;
        float velocity = 0;

        while (x < 719.9)
        {
            x = Mathf.SmoothDamp(x, 720, ref velocity, smoothTime);
            Rect p = searchBar.position;
            searchBar.position = new Rect(x, p.y, p.width, p.height);
            position  = new Rect(x - 720, position.y, position.width, position.height);
            yield return null;
        }
        Rect rect = searchBar.position;
        searchBar.position = new Rect(720, rect.y, rect.width, rect.height);
        position  = new Rect(0, position.y, position.width, position.height);
        // Disabled only after the slide, so the search bar stays drawn while it moves out.
        searchBar.enabled = false;
    }

    public void RemoveCurrentSceneLocation()
    {
        // The current location cannot be removed; that case shows an Ok message box instead.
        if (!weatherData.SelectedLocation.IsCurrent)
        {
            weatherData.RemoveLocation(weatherData.SelectedLocation);
            RefreshLocationsPopup();
            // After removal the scene switches to the current location.
            ChangeLocationToCurrentLocation();
        } else {
            errorVisible     = true;
            lastErrorContent = new GUIContent(Kernel._("Can not remove"), currentLocationIcon, Kernel._("Current location can not be removed"));
            messageboxButtons = MessageBox.Buttons.Ok;
        }
    }

    public void ChangeLocation(LocationInfo newLocation)
    {
        // Selecting the already shown location does nothing.
        if (weatherData.SelectedLocation != newLocation)
        {
            StartCoroutine(ChangeLocationCoroutine(newLocation));
        }
    }

    public void ChangeLocationToCurrentLocation()
    {
        ChangeLocation(weatherData.GetCurrentLocation());
    }

    private IEnumerator ChangeLocationCoroutine(LocationInfo newLocation)
    {
        // Fades out, swaps location while hidden, waits another 0.5 s, rebuilds the popup and
        // fades back in; the search bar is closed with a smoothTime of 0.
        fadeScreen.FadeOut(0.5f);
        yield return new WaitForSeconds(0.5f);
        if (searchBar.enabled)
        {
            HideSearchBar(0);
        }
        Kernel.LogInfo("ChangeLocationCoroutine");
        weatherData.ReloadLocationsList();
        sceneController.SetSceneLocationAndLandmark(newLocation);
        yield return new WaitForSeconds(0.5f);
        RefreshLocationsPopup();
        fadeScreen.FadeIn(0.5f);
    }

    public void MinimizeApplication()
    {
        // Moves the task to the back at once, without a fade.
        UnitySingletons.PluginFacade.moveTaskToBack();
    }

    private IEnumerator MinimizeCoroutine()
    {
        // Fades out over 0.25 s before moving the task to the back.
        fadeScreen.FadeOut(0.25f);
        yield return new WaitForSeconds(0.25f);
        UnitySingletons.PluginFacade.moveTaskToBack();
    }

    public void RefreshLocationsPopup()
    {
        // Requires a selected location.
        title = weatherData.SelectedLocation.AreaName;
        float maxPopupWidth = 640;
        float minPopupWidth = 400;

        if (weatherData.ListLocations != null)
        {
            // One slot more than the saved locations, for the trailing add-location entry; with a
            // null list the previous entries are kept.
            locations = new GUIContent[weatherData.ListLocations.Length + 1];
            
            for (int i = 0; i < weatherData.ListLocations.Length; i++)
            {
                LocationInfo location = weatherData.ListLocations[i];
                
                string locationName = string.Empty;
                if (location != null)
                {
                    locationName = location.AreaName;
                }
                // A null location gets an empty name, the location icon and a null tooltip; the
                // current location gets its own icon.
                locations[i] = new GUIContent(locationName, location != null && location.IsCurrent ? currentLocationIcon : locationIcon, location != null ? location.LocationId : null);

                // The popup's upper width limit starts at 640 and only grows when an item is
                // wider.
                maxPopupWidth = Mathf.Max(maxPopupWidth, menuItemStyle.CalcSize(locations[i]).x);
            }


            // Rich-text colour tags grey out the add-location entry.
            locations[locations.Length - 1] = new GUIContent("<color=#808080ff>" + Kernel._("Add location") + "</color>", addLocationIcon, "add_location_command");
            
                        
        }
        // Width is max(maxTitleWidth + 96, 400) capped by the widest item; with maxTitleWidth 344
        // it is 440.
        locationPopupRect = new Rect(88, size.height, Mathf.Min(Mathf.Max(maxTitleWidth + 96, minPopupWidth), maxPopupWidth), Screen.height / aspectFactor - size.height * 4);
    }

    private void translate_menu_items()
    {
        // Bounded by both arrays because buttons can be shorter than the captured texts.
        for (int i = 0; i < original_button_texts.Length && i < buttons.Length; i++)
        {
            buttons[i].text = TextManager.GetText(original_button_texts[i]);
        }
    }

    private void intialize_original_button_texts()
    {
        original_button_texts = new string[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            original_button_texts[i] = buttons[i].text;
        }
    }

    /// <summary>
    /// Accumulated degrees for the refresh icon, advanced in Update and applied in OnGUI.
    /// </summary>
    float refreshButtonRotationAngle;
    bool rotateRefreshButton;
}
