/*
 * Draws the top information panel with Unity's immediate-mode GUI. It shows the date, the local
 * time or a jump-to-now button, the refresh status and, when the weather is known, the
 * description, temperatures and wind with a rotating arrow. Start finds the shared WeatherData
 * object and the sibling ActionBar and SceneController components. Update fades the panel in,
 * LateUpdate docks it under the action bar, and OnGUI scales everything from a reference width and
 * slides the panel by its visibility. Taps toggle fullscreen or units, start a refresh, or call
 * out through the plugin facade, and each tap reports an event.
 */
using UnityEngine;
using TALROVEX;
using TALROVEX.API.WidgetWeather;

[ExecuteInEditMode]
public class InfoPanel : MonoBehaviour {

	public GUIStyle panelStyle;

	public GUIStyle dateStyle;
	public GUIStyle timeStyle;
	public GUIStyle timeZoneStyle;
	public GUIStyle timeOffsetStyle;

	public GUIStyle goNowStyle;
	public GUIStyle fullscreenStyle;

	public GUIStyle dayTimeStyle;
	public GUIStyle alarmStyle;

	public GUIStyle windStyle;
	public GUIStyle windArrowStyle;

	public GUIStyle temperatureStyle;
	public GUIStyle temparetureHiStyle;
	public GUIStyle temparetureLoStyle;

	public GUIStyle unitsStyle;

	public GUIStyle forecastStyle;

	public Texture alarmIcon;
	public Texture refreshIcon;
	public Texture goNowIcon;
	public Texture windArrowIcon;
	public Texture noWindIcon;
	public Texture exitFullscreenIcon;
	public Texture fullscreenIcon;

	/// <summary>
	/// Top-left corner of the panel in reference units. It is rewritten every LateUpdate while an
	/// action bar is present.
	/// </summary>
	public Rect position;
	/// <summary>
	/// Reference layout size. Its width sets the GUI scale and its height sets the slide distance.
	/// It is also the rect for full-panel labels, whose styles place their text.
	/// </summary>
	public Rect size;

	public Rect timePosition;
	public Rect datePosition;
	public Rect temperaturePosition;

	public Rect goNowPosition;
	public Rect fullscreenPosition;

	public Rect alarmPosition;

	public Rect windPosition;
	public Rect windArrowPosition;
	
	private SceneController sceneController;
	private WeatherData weatherData;
	private float visibility	= 1;
	public	bool visible 		= true;
	private GUIContent updatedGUIContent = new GUIContent();
	private Vector3 aspectVector = new Vector3();
	private Rect visiblePosition = new Rect();
	private Rect arrowRect = new Rect();
	/// <summary>
	/// Angle of the arrow as drawn, in degrees, eased toward the reported wind direction.
	/// </summary>
	public	float windArrowRotationAngle = 0;
	public	Vector2 windArrowPivotPoint = new Vector2();
	public	ActionBar actionBar;

	public	string timeZoneStr;
	public	string timeOffsetStr;
	
	void Start () {
		weatherData = GameObject.Find ("WeatherData").GetComponent<WeatherData>();
		actionBar = GetComponent<ActionBar>();
		sceneController = GetComponent<SceneController>();
		// Outside the editor the panel starts at visibility 0, so Update fades it in.
		visible = Application.isEditor;
		visibility = visible? 1 : 0;
		updatedGUIContent.image = refreshIcon;
	}
	
	void Update () {
		visible = true;
		if(!visible) {
			visibility = 0.0f;
			return;
		}
		if(visibility >= 1.0f) {
			return;
		}
		// The step shrinks as visibility nears 1, and delta time is capped at 0.1 s so a long
		// frame can't jump. At 60 fps the step is about 0.016*6*1.1≈0.106 from 0 and about 0.019
		// near 0.9.
		visibility = Mathf.MoveTowards(
			visibility, visible? 1f: 0f, 
			Mathf.Min(Time.deltaTime, 0.1f) * 6.0f * (1.0f - visibility + 0.1f)
		);
	}
	
	void LateUpdate() {
		if(actionBar != null) {
			// Docks the panel directly below the action bar, using the bar's values after the
			// frame's Update calls.
			position.y = actionBar.size.height + actionBar.position.y;
			position.x = actionBar.position.x;
		}
	}

	void OnGUI() {
		// Screen units per reference unit. A 1080-pixel screen with size.width 540 gives scale 2,
		// so every rect below is laid out at 540 wide.
		float scale 			= Screen.width/size.width;
		aspectVector.Set(scale, scale, 1);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, aspectVector);

		// Returns after the matrix is set but before any group opens, so no group is left
		// unbalanced.
		if(weatherData.CurrentWeather == null) return;
		
		Weather weather = weatherData.CurrentWeather;
		// Falls back to the unknown-day placeholder so the date and high/low labels always have
		// data.
		WeatherForDay weatherForDay = weatherData.CurrentDayWeather != null? weatherData.CurrentDayWeather: weatherData.UnknownWeatherForDay;
		GUI.BeginGroup(position);
		
		// Slides the panel up by its hidden fraction: height 200 at visibility 0.5 gives -100.
		float yPosition 		= -size.height * (1.0f  - visibility);
		visiblePosition.Set(0.0f, yPosition, size.width, size.height);
		GUI.BeginGroup(visiblePosition);

		GUI.Label(size, string.Empty, panelStyle);
		
		if(sceneController.fullscreen) {
			if(GUIT.Button(fullscreenPosition, exitFullscreenIcon, fullscreenStyle)) {
				sceneController.SetFullscreen(false, false);
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_fullscreen_off);
			}
		} else {
			if(GUIT.Button(fullscreenPosition, fullscreenIcon, fullscreenStyle)) {
				sceneController.SetFullscreen(true, false);
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_fullscreen_on);
			}
		}
		
		if (GUIT.Button (datePosition, weatherForDay.titleLong, dateStyle)) {
            UnitySingletons.PluginFacade.openCalendar(sceneController.GetSelectedTime());
		}
		
		if(sceneController.currentTimeMode) {
			// For 14:05 the two formats give "14:05" or "2:05 PM".
			string format			= AppSettings.is24HourTimeFormat? "HH:mm": "h:mm tt";
			string localTimeStr 	= weatherData.SelectedLocationLocalTime().ToString(format);
			if(GUIT.Button(timePosition, localTimeStr, timeStyle)) {
                UnitySingletons.PluginFacade.openAlarmClock();
			}
		} else {
			// Outside current-time mode, a button returns the scene to now and the day-time label
			// takes the clock's place.
			if(GUIT.Button(goNowPosition, goNowIcon, goNowStyle)) {
				sceneController.GoNow();
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_now);
			}
			GUIT.Label(size, weather.dayTime, dayTimeStyle);
		}

		// While a refresh runs a fixed status text is shown; otherwise the age of the last refresh
		// is shown, as built by RelativeTime.
		string lastUpdated 		= weatherData.Refreshing? Kernel._("updating..."): RelativeTime.ToString(weatherData.LastRefreshedTime);

		updatedGUIContent.text = lastUpdated;
		if (GUIT.Button (alarmPosition, updatedGUIContent, alarmStyle)) {
			actionBar.ActionRefresh(false);
			UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_refresh_time);

		}
		
		if(weather.known) {
			GUIT.Label(size, weather.desctription, forecastStyle);

			string temperature = weather.temperatureStr + '°';
			if(GUIT.Button(temperaturePosition, temperature, temperatureStyle)) {
				// Flips the unit setting, then asks the action bar for a refresh.
				AppSettings.isTemperatureMetric = !AppSettings.isTemperatureMetric;
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_switch_units_temp);
				actionBar.ActionRefresh(true);
			}
			GUIT.Label(size, AppSettings.isTemperatureMetric? "C": "F", unitsStyle);
			
			GUIT.Label(size, weatherForDay.maxTemperatureStr, temparetureHiStyle);
			GUIT.Label(size, weatherForDay.minTemperatureStr, temparetureLoStyle);
			
			string windDir = weather.windStr + " " + Kernel._(weather.windDirectionStr);
			if(GUIT.Button(windPosition, windDir, windStyle)) {
				AppSettings.isWindSpeedMetric = !AppSettings.isWindSpeedMetric;
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.button_switch_units_wind);
				actionBar.ActionRefresh(true);
			}
		}
		
		// Closes both groups opened above; each BeginGroup needs a matching EndGroup.
		GUI.EndGroup();
		GUI.EndGroup();
		

		// Drawn after the groups close, so the arrow rect adds the panel position and the slide
		// offset itself.
		if(weather.windN != null && weather.windDirectionN != null) {
			
			arrowRect.Set(
				windArrowPosition.x + position.x, 
				windArrowPosition.y + position.y + yPosition, 
				48,48
			);

			Matrix4x4 defaultMatrix =  GUI.matrix;
			
			// The pivot is the centre of the 48x48 rect. It is multiplied by scale because the
			// rotation is applied on top of the scaling matrix.
			windArrowPivotPoint.Set(
				(windArrowPosition.x + 24 + position.x)*scale, 
				(windArrowPosition.y + 24 + position.y + yPosition)*scale
			);
			// OnGUI runs for several events per frame, so advancing only on Repaint turns the
			// arrow once per frame. At 180 degrees per second, a 90-degree change takes half a
			// second.
			if (Event.current.type == EventType.Repaint)
				windArrowRotationAngle = Mathf.MoveTowardsAngle(windArrowRotationAngle, (float)weather.windDirectionN, Time.deltaTime*180.0f);
			GUIUtility.RotateAroundPivot(windArrowRotationAngle, windArrowPivotPoint);

			// Wind speeds below 1 show the no-wind icon instead of the arrow.
			GUI.Label(arrowRect, 
               (float)weather.windN < 1.0f? noWindIcon:  windArrowIcon,
               windArrowStyle
               );

			// Restores the matrix so the rotation doesn't carry into later GUI drawing.
			GUI.matrix = defaultMatrix;
		}
	}
}
