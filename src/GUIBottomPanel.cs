/*
 * Draws a two-column tab bar over a panel that slides up from the bottom of the screen, laid out
 * in units of size and scaled to the screen width. With no active tab, the panel shows one column
 * per day from WeatherData with a selection highlight. Tab index 1 hands drawing to
 * LandmarksTabControl through onPanelGUI. Update eases visibility and places the highlight, and
 * OnGUI draws with both.
 */
using System.Linq;
using UnityEngine;
using TALROVEX;

[ExecuteInEditMode]
public class GUIBottomPanel : MonoBehaviour {
  public float visibility = 1.0f;
  public bool visible = true;
  public Texture2D selection;
  public float iconsVerticalFactor = 32.0f;
  public TALROVEX.WeatherIcons icons;
	public float dayIconOffset;
	public float dayIconNightOffset;
  public GUIStyle dayIconStyle;
	public GUIStyle dayTitleStyle;
	public GUIStyle dayTempStyle;
	public GUIStyle dayTempNightStyle;
  public float selectedDay;
  public Texture2D background;
  public float actualPanelHeight;
	
  public Rect position;
  public Rect size;
  //Private
  GUIStyle backgroundStyle;
  GUIStyle selectionStyle;
  GUIStyle iconStyle;
  Rect selectionRect = new Rect();
  Rect nightIconRect;
	Rect nightTempRect;
  Rect dayIconRect;
  Rect dayTextRect;
  Rect dayRect = new Rect();
  
  Rect panelRect = new Rect();
	Rect tabsRect = new Rect();
  int daysCount = 4;
  float panelHeight2;
  float dayWidth;
  float dayWidth2;
  Vector3 aspectVector = new Vector3();
	
	TabControl activeTabControl;
	public int activeTabIndex;
	public GUIContent[] buttons;
	public GUIStyle buttonStyle;

	WeatherData weatherData;
	SceneController sceneController;

  // Use this for initialization
  void Start () {
		sceneController = GameObject.Find("MainCamera").GetComponent<SceneController>();
    weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
    backgroundStyle = new GUIStyle();
    backgroundStyle.normal.background = background;
    selectionStyle = new GUIStyle();
    selectionStyle.normal.background = selection;
    iconStyle = new GUIStyle(dayIconStyle);
    // The panel has four equal columns. The rects below are relative to each day's group, which is
    // two columns wide and starts half a column left of its day.
    panelHeight2 = size.height / 2.0f;
    dayWidth = size.width / daysCount;
    dayWidth2 = dayWidth / 2.0f;
    nightIconRect = new Rect(dayWidth2 - 32.0f, panelHeight2 - 32.0f + dayIconNightOffset, 64.0f, 64.0f);
		nightTempRect = new Rect(0.0f, -0.0f, dayWidth, size.height);
    dayIconRect = new Rect(dayWidth - 64.0f, panelHeight2 - 64.0f + dayIconOffset, 128.0f, 128.0f);
    dayTextRect = new Rect(dayWidth2, -0.0f, dayWidth, size.height);
    selectionRect = new Rect();
    panelRect = new Rect();
    dayRect = new Rect();
		setActiveTab (null);
	}
	
	// Update is called once per frame
	void Update () {
		float tempTarget = visible ? 1.0f : 0.0f;
		if (tempTarget != visibility) {
			// The step shrinks as visibility rises: with deltaTime 0.016 it is about 0.106 at 0
			// but about 0.01 near 1. Capping deltaTime at 0.1 keeps a slow frame from jumping.
			visibility = Mathf.MoveTowards(visibility, tempTarget, Mathf.Min(Time.deltaTime, 0.1f) * 6.0f * (1.0f - visibility + 0.1f));
		}
    // The highlight is one column wide and centred at selectedDay × dayWidth, while day i's icon
    // is centred at (i + 0.5) × dayWidth.
    selectionRect.Set(selectedDay * dayWidth - dayWidth2, 0, dayWidth, size.height);
  }

	/// <summary>
	/// The old tab is hidden and told it lost focus before the new one is shown, focused and made
	/// fully visible at once; null returns to the day view.
	/// </summary>
	void setActiveTab(TabControl tab) {
		if (activeTabControl != null) {
			activeTabControl.visible = false;
			activeTabControl.onTabFocusLoss();
		}
		activeTabControl = tab;
		if (activeTabControl != null) {
			activeTabControl.visible = true;
			activeTabControl.onTabFocus();
			activeTabControl.visibility = 1.0f;
		}
	}
	
  void OnGUI () {
    float scale = Screen.width / size.width;
    actualPanelHeight = size.height * scale;
    aspectVector.Set(scale, scale, 1.0f);
    GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, aspectVector);
    // At visibility 0 the panel's top sits at the screen bottom, and the 72-unit tab bar above it
    // moves with it.
    panelRect.Set(0.0f, Screen.height / scale - size.height * visibility, size.width, size.height);
		tabsRect.Set (0.0f, panelRect.y - 72.0f, size.width, 72.0f);
		GUI.BeginGroup (tabsRect);
		try {
			int choosedTab = GUI.SelectionGrid (new Rect (0, 0, tabsRect.width, tabsRect.height), activeTabIndex, buttons, 2, buttonStyle);
			// Changing tab also asks SceneController to show the panel; only index 1 has its own
			// control, and every other index shows the days.
			if (activeTabIndex != choosedTab) {
				activeTabIndex = choosedTab;
				sceneController.ShowBottomPanel(true, false);
				switch (activeTabIndex)
				{
				case 1:
					setActiveTab (gameObject.GetComponent<LandmarksTabControl>());
					break;
				default:
					setActiveTab (null);
					break;
				}
			}
		}
		finally {
			GUI.EndGroup ();
		}
    GUI.BeginGroup(panelRect);
    try {
      GUI.Label(size, string.Empty, backgroundStyle);
      if (activeTabControl != null) {
        activeTabControl.onPanelGUI();
      }
      else {
        GUI.Label(selectionRect, string.Empty, selectionStyle);
        
        var x = -dayWidth2;
        // Only the first day gets this prefix, since it is cleared after each pass; that day also
        // skips its night icon.
        var prefix = Kernel.@_("Today") + ", ";
        if (weatherData.Days != null) for (var i = 0; i < weatherData.Days.Length; ++i) {
          var weather = weatherData.Days != null ? weatherData.Days[i] : weatherData.UnknownWeatherForDay;
          dayRect.Set(x, 0, dayWidth * 2.0f, size.height);
          GUI.BeginGroup(dayRect);
          try {
            if(i != 0 && weather != null) {
              iconStyle.normal.background = weather.night.Weather.icon;
              GUI.Label(nightIconRect, string.Empty, iconStyle);
					    GUI.Label(nightTempRect, weather.night.Weather.temperatureStr, dayTempNightStyle);
            }

            if(weather != null) {
              iconStyle.normal.background = weather.day.Weather.icon;
              GUI.Label(dayIconRect, string.Empty, iconStyle);
              GUI.Label(dayTextRect, prefix + weather.title, dayTitleStyle);
              GUI.Label(dayTextRect, weather.day.Weather.temperatureStr, dayTempStyle);
            }
          }
          finally {
            GUI.EndGroup();
          }
          x += dayWidth;
          prefix = string.Empty;
        }
      }
    }
    finally {
      GUI.EndGroup();
    }
  }
}
