/*
 * Drives a Unity weather scene from mouse input. Each frame, Update turns horizontal drags into a
 * selected day and vertical drags into a camera pitch, smooths both, and passes the result to
 * setSceneTime, which sets sky tint, lighting, sun and moon positions and the scene rotation.
 * Start must run before Update because it finds, by name, every scene object that Update and
 * setSceneTime use. In live-time mode the selected day follows the selected location's local
 * clock. SetFullscreen and ShowBottomPanel both move the pitch target, which also decides whether
 * the bottom panel is shown.
 */
using UnityEngine;
using System.Collections;
using TALROVEX.API.WidgetWeather;

public class SceneController : MonoBehaviour {

    /// <summary>
    /// While true and no drag is active, Update snaps selectedDay to the current time each frame.
    /// </summary>
    public bool currentTimeMode = true;
	public bool demoMode = false;
    
    public enum TouchBeganAt { Unknown, Days, Screen }
    
    /// <summary>
    /// Target time in days counted from today's local midnight, so 0.5 is today's noon and 1.25 is
    /// tomorrow at 06:00; selectedDayActual chases it through SmoothDamp.
    /// </summary>
    public float selectedDay = 0;
    public float selectedDayActual = 0;
    public float SelectedHours = 12;

    public Vector2 touchPosition = new Vector2();
    public Vector2 touchDeltaPosition = new Vector2();
    public int touches = 0;
    public TouchPhase touchPhase;
	/// <summary>
	/// Target camera pitch in degrees, clamped to [-45, 1], or to [-45, -11] while the search bar
	/// is open or weather data is not loaded.
	/// </summary>
	public float verticalRotation = 0;
    /// <summary>
    /// Records where a drag started, so a drag that began in the main area does not start scrubbing
    /// days when it crosses the days panel.
    /// </summary>
    public TouchBeganAt touchBeganAt = TouchBeganAt.Unknown;
    
    private Quaternion mainCameraDefaultRotation;
	private GUIBottomPanel bottomPanel;
    public WeatherData weatherData;
	
	public float currentTimeInDays = 0;

    public Billing billing;

    private Material starsMaterial;
    private GameObject sun;
    private LensFlare sunFlare;
    private Light sunLight;
    private GameObject moon;
    private GameObject rotatingScene;
    private ParticleEmitter rain;
    private ParticleEmitter snow;
    
    private Sky skyHigh, skyMedium, skyLow, skyClear, skyUnknown;
    public GameObject mainCamera;
    private float verticalRotationActual;
    public ActionBar actionBar;
    public bool fullscreen = false;
    /// <summary>
    /// Velocity state owned by the SmoothDamp call in Update; nothing else should write it.
    /// </summary>
    private float dayMoveVelocity;

    public float moveSpeedHorizontal = 0.002f;
    public float moveBackSpeedHorizontal = 20;
    public float moveSpeedVertical = 0.1f;
    public float moveBackSpeedVertical = 5;
    public Color ambientColorNight = new Color(0,0,0);
    public Color ambientColorDay = new Color(0.5f,0.5f,0.5f);
    private Color skyColorNight = new Color(0.2f,0.2f,0.2f);
    private Color skyColorDay = new Color(0.7f,0.7f,0.7f);

    private Color starsColorNight = Color.gray;
    private Color starsColorDay = Color.black;

    private Color sunColor = Color.white;
    private Color moonColor = Color.white;

    /// <summary>
    /// Upper scroll bound in days; drags past it meet resistance and releases clamp just below it.
    /// </summary>
    private float maxDay = 4;
	
    public System.DateTime CurrentTime;
    public Color skyColor;

    /// <summary>
    /// Starts true, so if data is not loaded on the first frame, Update hides the bottom panel.
    /// </summary>
    private bool _oldWasLoaded = true;

    private Tutorial tutorial;
    public GameObject landmark;
    public Weather weather;

	void Start () {

		bottomPanel = GameObject.Find("GUIBottomPanel").GetComponent<GUIBottomPanel>();
        weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
        billing = GameObject.Find("OpenIABEventListener").GetComponent<Billing>();
        mainCamera = GameObject.Find("MainCamera");
        mainCameraDefaultRotation = mainCamera.transform.rotation;
        skyHigh = GameObject.Find("SkyHigh").GetComponent<Sky>();
        skyMedium = GameObject.Find("SkyMedium").GetComponent<Sky>();
        skyLow = GameObject.Find("SkyLow").GetComponent<Sky>();
        skyClear = GameObject.Find("SkyClear").GetComponent<Sky>();
        skyUnknown = GameObject.Find("SkyUnknown").GetComponent<Sky>();
        starsMaterial = GameObject.Find("particlesStars").GetComponent<ParticleSystemRenderer>().material;
        sun = GameObject.Find("Sun");
        sunFlare = GameObject.Find("SunFlare").GetComponent<LensFlare>();
        

        sunLight = GameObject.Find("SunLight").light;
        
        moon = GameObject.Find("Moon");
        
        rotatingScene = GameObject.Find("RotatingScene");
        actionBar = GetComponent<ActionBar>();

        tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
       

        Debug.Log("AppSettings.HideStatusbar: " + AppSettings.HideStatusbar);
        // With quick set, the coroutine reaches no yield, so fullscreen state, bars and pitch are
        // applied before Start continues.
        SetFullscreen(AppSettings.HideStatusbar, true);
        SetSceneLandmark();
        
		currentTimeMode = true;
		GoNow();
	}

    private void SetSceneLandmark()
    {
        // Shows the default landmark first, so the scene still has one when no location
        // configuration exists.
        SetVisibleLandmarkDefault();

        DebugText.Log("Landmark loading...");
        TALROVEX.LocationConfiguration config = weatherData.getLocationConfiguration();


        if (config != null)
        {
            SetVisibleLandmark(config.LandmarkName);
            DebugText.Log("Landmark loaded: " + config.LandmarkName);
        }
    }

    public void SetSceneLocationAndLandmark(TALROVEX.LocationInfo location)
    {
        weatherData.SetSceneLocation(location);
        SetSceneLandmark();
    }

    public void SetVisibleLandmark(string name)
    {
        GameObject landmark;
        // An empty name and a name that matches nothing both fall back to the default landmark.
        if (name == string.Empty)
        {
            landmark = GetDefaultLandmark();
        }
        else
        {
            landmark = FindLandmarkByName(name);
        }

        SetVisibleLandmark(landmark == null ? GetDefaultLandmark() : landmark);
    }

    private GameObject GetDefaultLandmark()
    {
        return FindLandmarkByName("Flags");
    }

    private void SetVisibleLandmarkDefault()
    {
        SetVisibleLandmark("Flags");
    }

    private GameObject FindLandmarkByName(string name)
    {
        try
        {
            // GameObject.Find returns null when nothing matches; the caller then substitutes the
            // default landmark.
            return GameObject.Find(name);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Every object passed here must carry a Landmark component, because visibility is toggled
    /// through it rather than by activating the object.
    /// </summary>
    private void SetVisibleLandmark(GameObject new_landmark)
    {
        // hide the old landmark
        if (landmark != null)
        {
            landmark.GetComponent<Landmark>().SetVisible(false);
        }

        // affect the new value
        landmark = new_landmark;
       
        // show the new landmark
        if (landmark != null)
        {
            landmark.GetComponent<Landmark>().SetVisible(true);
        }
    }

    /// <summary>
    /// Stores the shown landmark's object name so SetSceneLandmark can find it by name later;
    /// requires a landmark to be set.
    /// </summary>
    public void SaveVisibleLandmark()
    {
        DebugText.Log(landmark.gameObject.name + " saving...");
        TALROVEX.LocationConfiguration config = weatherData.getLocationConfiguration();

        if (config != null)
        {
            config.LandmarkName = landmark.gameObject.name;
            weatherData.SaveLocationConfiguration();

            DebugText.Log(landmark.gameObject.name + " saved");
        }
    }

    public void GoNow()
    {
        SetCurrentTime();
        selectedDay = currentTimeInDays;
    }

    /// <summary>
    /// Live mode is only left for now; Update turns it back on if the chosen day is less than half
    /// an hour past the current time.
    /// </summary>
    public void SetSelectedDay(float selected)
    {
        SetCurrentTimeMode(false);
        selectedDay = selected;
    }

    public void SetCurrentTimeMode(bool enabled)
    {
        currentTimeMode = enabled;
    }

	private void SetCurrentTime () {
        CurrentTime = weatherData.SelectedLocationLocalTime();
        // Fraction of the local day, ignoring seconds; at 18:30 it is (18 + 30/60) / 24 ≈ 0.771.
        currentTimeInDays = (CurrentTime.Hour + (float)CurrentTime.Minute / 60) / 24;
	}

    public System.DateTime GetSelectedTime()
    {
        // selectedDay counts days from the local midnight of today, including its fractional part.
        return CurrentTime.Date.AddDays(selectedDay);
    }

	void Update () {
        // Mouse button 0 stands in for a single touch; the count and delta are reset each frame so
        // a released button leaves no movement behind.
        touches = 0;
        touchDeltaPosition = Vector2.zero;

        if (Input.GetMouseButtonDown(0))
        {
            touches = 1;
            touchPosition.x = Input.mousePosition.x;
            touchPosition.y = Input.mousePosition.y;
            touchPhase = TouchPhase.Began;
        }
        else if (Input.GetMouseButton(0))
        {
            touches = 1;
            Vector2 newTouchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            touchDeltaPosition = newTouchPosition - touchPosition;
            touchPosition = newTouchPosition;
            touchPhase = TouchPhase.Moved;
        }

		
		SetCurrentTime();
		
		if (touches > 0)
        {
            tutorial.StopTutorial();

            if (touchPhase == TouchPhase.Began)
            {
                touchBeganAt = TouchBeganAt.Unknown;
            }

            // A press on the visible days panel, while its first tab is active, maps x across the
            // full screen width to 0 to 4 days; half the width gives 2.0, midnight two days ahead.
            if (bottomPanel.visibility == 1 && bottomPanel.activeTabIndex == 0 && touchPosition.y < bottomPanel.actualPanelHeight
                && (touchPhase == TouchPhase.Began || touchBeganAt == TouchBeganAt.Days))
            {
                // begin touch on days panel
                selectedDay = touchPosition.x / Screen.width * 4;
                touchBeganAt = TouchBeganAt.Days;
            }
            else
            {
                // touch on main area
                float clampMultiplier = 1;
                // Resistance when scrolled before now: the multiplier is selectedDay − now + 0.25,
                // clamped, so 0.1 day behind gives 0.15 and a quarter day behind stops movement.
                // Past maxDay it is 4.25 − selectedDay, so 4.1 gives 0.15.
                if (selectedDay < currentTimeInDays)
                {
                    clampMultiplier = Mathf.Clamp01(-(currentTimeInDays - 0.25f - selectedDay));
                }
                if (selectedDay > maxDay)
                {
                    clampMultiplier = Mathf.Clamp01((maxDay + 0.25f) - selectedDay);
                }
                // Dragging right moves back in time; at 0.002 per pixel a 500‑pixel drag spans one
                // day.
                selectedDay -= touchDeltaPosition.x * clampMultiplier * moveSpeedHorizontal;

                // make vertical scroll softer when it's more horizontal than vertical
                if (touchDeltaPosition.y != 0 && Mathf.Abs(touchDeltaPosition.y) < Mathf.Abs(touchDeltaPosition.x))
                {
                    // This gives y³/x²; a drag of x = 40, y = 10 keeps only 0.625 of its vertical
                    // part.
                    touchDeltaPosition.y = touchDeltaPosition.y / Mathf.Pow(touchDeltaPosition.x / touchDeltaPosition.y, 2);
                }
            }

            // Below -35 degrees, downward drags are scaled down linearly: at -40 by 0.5, at -45 to
            // zero. Upward drags are never scaled.
            float verticalClampMultiplier = 1;
            if (verticalRotation < -35)
            {
                verticalClampMultiplier = (10 - (-verticalRotation - 35)) / 10;
            }
            if (touchDeltaPosition.y < 0)
            {
                verticalRotation += touchDeltaPosition.y * verticalClampMultiplier * moveSpeedVertical;
            }
            else
            {
                verticalRotation += touchDeltaPosition.y * moveSpeedVertical;
            }

            // An upper limit of -11 keeps the pitch below -10, where the bottom panel is hidden
            // further down.
            float howMuchClip = (!actionBar.searchBarVisible && weatherData.wasLoaded) ? 1 : -11;
            verticalRotation = Mathf.Clamp(verticalRotation, -45, howMuchClip);
            
            // Half an hour (1/48 day) ahead of now leaves live-time mode; the check after this
            // block re-enters it below the same mark.
            if (selectedDay > currentTimeInDays + 1f / 48)
            {
                currentTimeMode = false;
            }

		} else {
            // On release, a pitch below -15 springs back toward -15 at a rate that grows with the
            // distance, plus one so it never stalls.
            if (verticalRotation < -15)
            {
                verticalRotation += Time.deltaTime * moveBackSpeedVertical * ((-verticalRotation - 15)+ 1);
            }

            if (selectedDay > maxDay - 0.01f)
            {
                selectedDay = maxDay - 0.01f;
            }
            if (currentTimeMode)
            {
                selectedDay = currentTimeInDays;
            }
		}
        // Runs after both branches, so any selected time in the past also re-enables live mode,
        // and the next frame without a drag snaps back to now.
        if (selectedDay < currentTimeInDays + 1f / 48)
        {
            currentTimeMode = true;
        }

        // The old value is passed as quick: the panel animates in when loading finishes, and hides
        // at once when loaded data is lost.
        if (weatherData.wasLoaded != _oldWasLoaded)
        {
            ShowBottomPanel(weatherData.wasLoaded, _oldWasLoaded);
            _oldWasLoaded = weatherData.wasLoaded;
        }

        // Visuals use the smoothed day while the weather lookup in setSceneTime gets the raw
        // target, so weather switches before the sky finishes moving.
        selectedDayActual = Mathf.SmoothDamp(selectedDayActual, selectedDay, ref dayMoveVelocity, 0.20f);
        setSceneTime(selectedDayActual, selectedDay);


        // Exponential approach with the frame time capped at 0.1 s, so with a speed of 5 one step
        // covers at most half of the remaining gap. The rotation is rebuilt from the default each
        // frame, so nothing accumulates.
        verticalRotationActual += (verticalRotation - verticalRotationActual) * Mathf.Min(Time.deltaTime, 0.1f) * moveBackSpeedVertical;
        mainCamera.transform.rotation = mainCameraDefaultRotation;
        mainCamera.transform.Rotate (Vector3.left * verticalRotationActual, Space.World);
        


        bottomPanel.selectedDay = selectedDayActual;
        
        // The gap between -10 and -9 leaves visibility unchanged; the -9.2 pitch that
        // ShowBottomPanel sets for hiding sits inside it.
        if (verticalRotation > -9)
        {
            bottomPanel.visible = true;
        }
        else if (verticalRotation < -10)
        {
            bottomPanel.visible = false;
        }

        // Each Escape press performs only the first matching action: close search, close popups,
        // return to now, leave fullscreen, then minimize.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back);
            if (actionBar.searchBarVisible)
            {
                actionBar.HideSearchBar();

                UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back_from_search);
            }
            else if (actionBar.IsPopupsVisible())
            {
                actionBar.HidePopups();

                UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back_hidepopups);
            }
            else if (!currentTimeMode)
            {
                currentTimeMode = true;

                UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back_to_now);
            }
            else if (fullscreen)
            {
                SetFullscreen(false, false);

                UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back_from_fullscreen);
            }
            else
            {
                actionBar.MinimizeApplication();

                UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.hard_back_minimize);
            }
        }

        
        SelectedHours = selectedDay * 24;
	}

    /// <summary>
    /// Weather is looked up with the raw selected day and live-mode flag; everything after it uses
    /// the smoothed value.
    /// </summary>
    private void setSceneTime(float selectedDayActual, float selectedDay)
    {
        weatherData.setWeatherDay(selectedDay, currentTimeMode);
        weather = weatherData.CurrentWeather;

        
        // day starts leftmost
        
        float sceneTime = selectedDayActual * 2;
        // Two scene units per day wrapped to [0, 2); PingPong then gives 0 at midnight and 1 at
        // noon. For example 1.25 days becomes 2.5, then 0.5, then 0.5 (06:00).
        sceneTime = Mathf.Repeat(sceneTime, 2);
        float fromZeroToOneNTime = Mathf.PingPong(sceneTime, 1);
        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(skyColorNight, Color.gray, fromZeroToOneNTime));
        // Doubling the factor saturates the lerp, so stars are fully dimmed from 06:00 to 18:00.
        starsMaterial.SetColor("_TintColor", Color.Lerp(starsColorNight, starsColorDay, fromZeroToOneNTime * 2));
        
        // The clear layer is left out here, so only real cloud layers dim the sun; both sums are
        // clamped to 1.
        float cloudsBottomCoverage = Mathf.Clamp01(skyLow.layerVisibility * 0.2f + skyMedium.layerVisibility * 0.5f + skyHigh.layerVisibility * 0.75f + skyUnknown.layerVisibility * 1);
        float nowCloudCoverage = Mathf.Clamp01(skyClear.layerVisibility * 0.2f + skyLow.layerVisibility * 0.25f + skyMedium.layerVisibility * 0.5f + skyHigh.layerVisibility * 0.75f + skyUnknown.layerVisibility * 0.9f);
        RenderSettings.ambientLight = Color.Lerp(ambientColorNight, ambientColorDay, Mathf.Clamp01(fromZeroToOneNTime * nowCloudCoverage));
        RenderSettings.fogColor = RenderSettings.ambientLight;

        skyColor = Color.Lerp(skyColorNight, skyColorDay, fromZeroToOneNTime);
        

        // Sun x runs from -500 at midnight through 0 at noon; its z rises from -480 to -80 as the
        // day factor goes from 0 to 1.
        sun.transform.position = new Vector3((sceneTime - 1) * 500, sun.transform.position.y, -480 + Mathf.Sin((fromZeroToOneNTime) * 3.1415927f / 2) * 400);
        sun.light.color = Color.Lerp(Color.black, sunColor, fromZeroToOneNTime);
        sun.light.intensity = (1 - cloudsBottomCoverage) * 3.5f;
        
        sunLight.intensity = fromZeroToOneNTime * 0.4f - cloudsBottomCoverage * 0.3f;
        sunFlare.brightness = 0.5f - cloudsBottomCoverage * 0.5f;

        // The moon is offset by one scene unit (half a day), so it is centred at midnight and its
        // height curve is the sun's reversed.
        moon.transform.position = new Vector3(((sceneTime + 1) % 2 - 1) * 500, moon.transform.position.y, -480 + Mathf.Sin((1 - fromZeroToOneNTime) * 3.1415927f / 2) * 400);
        moon.light.color = Color.Lerp(moonColor, Color.black, fromZeroToOneNTime);
        moon.light.intensity = (1 - cloudsBottomCoverage) * 3.5f;
        

        rotatingScene.transform.rotation = Quaternion.identity;
        // Turns the scene from -180 degrees at midnight through 0 at noon around the vertical
        // axis.
        rotatingScene.transform.Rotate(Vector3.up * (sceneTime - 1) * 180, Space.World);
    }

    public void SetFullscreen(bool enabled, bool quick)
    {
        StartCoroutine(SetFullscreenCoroutine(enabled, quick));
    }

    /// <summary>
    /// Entering fullscreen hides the status bar before waiting and hiding the bars; leaving shows
    /// the bars first and restores the status bar after the wait. Quick mode skips both waits.
    /// </summary>
    IEnumerator SetFullscreenCoroutine(bool fullScreen, bool quick)
    {
        DebugText.Log("Fullscreen: " + fullScreen.ToString());
       
        if (fullScreen) {
            
            AppSettings.HideStatusbar = true;

            if (!quick) {
                yield return new WaitForSeconds(0.5f);
            }
        }

        fullscreen = fullScreen;

        if (actionBar != null) { actionBar.SetVisibility(!fullScreen, quick); }
        ShowBottomPanel(!fullScreen, quick);
        
        if (!fullScreen) {

            if (!quick) {
                yield return new WaitForSeconds(0.5f);
            }

            AppSettings.HideStatusbar = false;
        }


    }

    public void ShowBottomPanel(bool show, bool quick)
    {
        // Hiding always proceeds; showing is ignored until weather data is loaded.
        if ((show && weatherData.wasLoaded) || !show)
        {
            // bottom panel
            if (show)
            {
                verticalRotation = 0;
            }
            else
            {
                verticalRotation = -9.2f;
            }

            // Quick mode copies the target pitch and panel visibility directly, so no transition
            // is animated.
            if (quick)
            {
                verticalRotationActual = verticalRotation;
                if (bottomPanel != null) { bottomPanel.visibility = show ? 1 : 0; }
            }
            if (bottomPanel != null) { bottomPanel.visible = show; }
        }
    }
}
