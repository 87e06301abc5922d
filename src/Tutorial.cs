/*
 * Plays a scripted walkthrough. A coroutine moves and clicks a drawn finger cursor over the UI
 * while it drives the real ActionBar, InfoPanel and SceneController. The coroutine only sets
 * targets and flags. Update eases position, pressure and visibility toward those targets each
 * frame, and OnGUI draws the cursor and a faint offset reflection. Coordinates are in a virtual
 * screen 720 units wide, which OnGUI scales to the real width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALROVEX;

[ExecuteInEditMode]
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Used by name in both StartCoroutine and StopCoroutine, since Unity's StopCoroutine(string)
    /// stops only coroutines that were started by name.
    /// </summary>
    private const string _tutorialCoroutine = "TutorialCoroutine";

    public Texture2D cursor;
    public Texture2D cursorThumb;
    Texture2D _currentCursor;
    public GUIStyle cursorStyle;
    public Vector2 cursorSize;
    public Vector2 targetPosition;
    public Vector2 position;
    public bool pressed;
    public float pressure;
    public float smoothTime = 0.2f;
    public float reflectionOpacity = 0.1f;
    public Vector2 reflectionDelta = new Vector2(16, 16);
    public bool visible = true;
    public float visibility = 1;
    public bool playing;
    public bool start;
    float xVelocity;
    float yVelocity;
    float screenWidth = 720;
    /// <summary>
    /// A 1080x1920 display gives 1920 * 720 / 1080 = 1280.
    /// </summary>
    float ScreenHeight { get { return Screen.height * (screenWidth / Screen.width); } }
    Rect cursorPosition = new Rect();
    Rect reflectionPosition = new Rect();
    ActionBar actionBar;
    InfoPanel infoPanel;
    SceneController sceneController;

    /// <summary>
    /// The cursor is reset, and the tutorial auto-started unless AppSettings.TutorialShown, only in
    /// play mode, not when the editor runs this script.
    /// </summary>
    void Start()
    {
        actionBar = GameObject.Find("MainCamera").GetComponent<ActionBar>();
        infoPanel = GameObject.Find("MainCamera").GetComponent<InfoPanel>();
        sceneController = GameObject.Find("MainCamera").GetComponent<SceneController>();
        if (Application.isPlaying)
        {
            Initialize();
            if (!AppSettings.TutorialShown)
            {
                StartTutorial();
            }
        }

    }

    void Initialize()
    {
        visibility = 0;
        visible = false;
        pressure = 0;
        pressed = false;
    }

    void Update()
    {
        if (start)
        {
            start = false;
            StartTutorial();
        }
        // SmoothDamp carries each axis's speed in xVelocity and yVelocity between frames, settling
        // in about smoothTime seconds.
        float x = Mathf.SmoothDamp(position.x, targetPosition.x, ref xVelocity, smoothTime);
        float y = Mathf.SmoothDamp(position.y, targetPosition.y, ref yVelocity, smoothTime);
        position.Set(x, y);

        // For a 64-wide cursor the drawn rect starts 24 units left of position.
        float x2 = x - cursorSize.x / 64 * 24;

        // Unpressed, the cursor is lifted and the reflection is shifted right and down by the
        // delta; both offsets shrink to zero as pressure reaches 1. The default delta of 16 at
        // pressure 0.5 gives offsets of 8.
        cursorPosition.Set(x2, y - reflectionDelta.x * (1 - pressure), cursorSize.x, cursorSize.y);
        reflectionPosition.Set(x2 + reflectionDelta.x * (1 - pressure), y + reflectionDelta.y * (1 - pressure), cursorSize.x, cursorSize.y);

        // A full fade takes one second, and a press settles in 0.2 s.
        visibility = Mathf.MoveTowards(visibility, visible ? 1 : 0, Time.deltaTime);
        pressure = Mathf.MoveTowards(pressure, pressed ? 1 : 0, Time.deltaTime * 5);

        // Once the component is disabled, Update and OnGUI stop, so start and do_change_location
        // wait until StartTutorial enables it again.
        enabled = playing || visible || visibility > 0;

		#region extra-sync
		if (do_change_location)
		{
			do_change_location = false;
			actionBar.ChangeLocationToCurrentLocation();
		}
		#endregion
    }

    void OnGUI()
    {
        // A 1440-pixel-wide screen gives s = 2.
        float s = Screen.width / screenWidth;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1));
        Color color = GUI.color;
        GUI.depth = -1;

        // The reflection is drawn first, at reflectionOpacity times the cursor alpha, so the
        // cursor lands on top of it.
        float reflectionVisibility = reflectionOpacity * visibility;
        GUI.color = new Color(1, 1, 1, reflectionVisibility);
        GUI.Label(reflectionPosition, _currentCursor, cursorStyle);

        GUI.color = new Color(1, 1, 1, visibility);
        GUI.Label(cursorPosition, _currentCursor, cursorStyle);

        GUI.color = color;
    }

    public void MoveTo(float x, float y)
    {
        targetPosition.Set(x, y);
    }

    public void MoveTo(Vector2 p)
    {
        targetPosition.Set(p.x, p.y);
    }

    public void MoveTo(Rect r)
    {
        targetPosition.Set(r.center.x, r.center.y);
    }

    public void Press()
    {
        pressed = true;
    }

    public void Release()
    {
        pressed = false;
    }

    GUIStyleState _originalNormal;

    public void Click()
    {
        Click(null);
    }

    public void Click(GUIStyle style)
    {
        StartCoroutine(ClickCoroutine(style));
    }

    /// <summary>
    /// Holds the press for 0.1 s. With a style, it shows the style's active state for 0.2 s by
    /// copying active into normal, then writes the saved background and text colour back before
    /// releasing.
    /// </summary>
    IEnumerator ClickCoroutine(GUIStyle style)
    {
        Press();
        yield return new WaitForSeconds(0.1f);
        if (style != null)
        {
            _originalNormal = new GUIStyleState();
            _originalNormal.background = style.normal.background;
            _originalNormal.textColor = style.normal.textColor;

            style.normal = style.active;
            yield return new WaitForSeconds(0.2f);

            style.normal.background = _originalNormal.background;
            style.normal.textColor = _originalNormal.textColor;
        }
        Release();
        yield return new WaitForSeconds(0.1f);
    }

    public void StartTutorial()
    {
        // Setting enabled lets Update run again if it had disabled itself.
        enabled = true;
        playing = true;

        StartCoroutine(_tutorialCoroutine);
    }

    /// <summary>
    /// Does nothing unless playing. Marks the tutorial as shown so Start won't replay it, and
    /// clears visible so the cursor fades out before Update disables the component.
    /// </summary>
    public void StopTutorial()
    {
        if (playing)
        {
            StopCoroutine(_tutorialCoroutine);
            playing = false;
            visible = false;
            AppSettings.TutorialShown = true;
            sceneController.SetFullscreen(false, false);
        }
    }

    IEnumerator TutorialCoroutine()
    {
        _currentCursor = cursor;
        // The target equals the position, so the cursor waits at the bottom centre until the first
        // MoveTo.
        position.Set(screenWidth / 2, ScreenHeight);
        targetPosition.Set(position.x, position.y);
        sceneController.SetCurrentTimeMode(true);
        sceneController.SetFullscreen(false, false);
        yield return new WaitForSeconds(1f);
        visible = true;

        MoveTo(screenWidth / 2, ScreenHeight / 2);
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < 2; i++)
        {
            MoveTo(screenWidth * .9f, ScreenHeight / 2);
            yield return new WaitForSeconds(0.5f);
            Press();
            yield return new WaitForSeconds(0.2f);
            MoveTo(screenWidth * .1f, ScreenHeight / 2);
            sceneController.SetSelectedDay(sceneController.selectedDay + 0.8f);
            yield return new WaitForSeconds(1f);
            Release();
            yield return new WaitForSeconds(0.2f);
        }

        Rect r = infoPanel.fullscreenPosition;
        // Info panel rects are aimed at with the action bar height added to y.
        Rect buttonRect = new Rect(r.x, r.y + actionBar.size.height, r.width, r.height);
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1f);
        Click(infoPanel.fullscreenStyle);
        yield return new WaitForSeconds(0.2f);
        sceneController.SetFullscreen(true, false);
        yield return new WaitForSeconds(1f);

        MoveTo(screenWidth * .1f, ScreenHeight / 2);
        yield return new WaitForSeconds(0.5f);
        Press();
        yield return new WaitForSeconds(0.2f);
        MoveTo(screenWidth * .9f, ScreenHeight / 2);
        sceneController.SetSelectedDay(sceneController.selectedDay - 0.8f);
        yield return new WaitForSeconds(1f);
        Release();
        yield return new WaitForSeconds(0.2f);

        // While fullscreen, the button is aimed at without that offset.
        MoveTo(infoPanel.fullscreenPosition);
        yield return new WaitForSeconds(1f);
        Click(infoPanel.fullscreenStyle);
        yield return new WaitForSeconds(0.2f);
        sceneController.SetFullscreen(false, false);
        yield return new WaitForSeconds(1f);

        r = infoPanel.goNowPosition;
        buttonRect = new Rect(r.x, r.y + actionBar.size.height, r.width, r.height);
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1f);
        Click(infoPanel.goNowStyle);
        yield return new WaitForSeconds(0.2f);
        sceneController.GoNow();
        yield return new WaitForSeconds(1f);

        r = infoPanel.temperaturePosition;
        // Aims at the right two-thirds of the rect: a rect at x 0 with width 90 gives x 30 and
        // width 60.
        buttonRect = new Rect(r.x + r.width / 3, r.y + actionBar.size.height, r.width * 2 / 3, r.height);
        Rect temperatureButtonRect = buttonRect;
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1f);
        Click(infoPanel.temperatureStyle);
        yield return new WaitForSeconds(0.2f);
        // Toggled back after the second click, so the unit setting ends as it began.
        AppSettings.isTemperatureMetric = !AppSettings.isTemperatureMetric;
        actionBar.ActionRefresh(true);
        yield return new WaitForSeconds(0.5f);

        r = infoPanel.temperaturePosition;
        // A 32x16 area just below the rect's right edge.
        buttonRect = new Rect(r.x + r.width - 32, r.y + actionBar.size.height + r.height, 32, 16);
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1.5f);
        MoveTo(temperatureButtonRect);
        yield return new WaitForSeconds(1f);
        Click(infoPanel.temperatureStyle);
        yield return new WaitForSeconds(0.2f);
        AppSettings.isTemperatureMetric = !AppSettings.isTemperatureMetric;
        actionBar.ActionRefresh(true);
        yield return new WaitForSeconds(1f);

        r = actionBar.size;
        buttonRect = new Rect(r.x, r.y, r.width / 2, r.height);
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1f);
        Click(actionBar.titleComboStyle);
        yield return new WaitForSeconds(0.2f);
        actionBar.locationsVisible = true;
        yield return new WaitForSeconds(1f);

        r = actionBar.locationPopupRect;
        buttonRect = new Rect(r.x, r.y, r.width, actionBar.menuItemStyle.fixedHeight);
        MoveTo(buttonRect);
        yield return new WaitForSeconds(1f);
        Click();
        yield return new WaitForSeconds(0.2f);
        actionBar.locationsVisible = false;
        // Update performs the location change when it sees this flag.
        do_change_location = true;
        yield return new WaitForSeconds(0.5f);

        MoveTo(screenWidth / 2, ScreenHeight / 2);
        yield return new WaitForSeconds(1f);
        // Switches to the thumb texture, then fades out while moving above the top edge, and
        // stops.
        _currentCursor = cursorThumb;
        yield return new WaitForSeconds(1f);
        visible = false;
        MoveTo(screenWidth / 2, -100);
        yield return new WaitForSeconds(1f);
        StopTutorial();
    }

	#region extra-sync

	bool do_change_location = false;

	#endregion
}
