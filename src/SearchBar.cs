/*
 * Drives a location search bar drawn with Unity's immediate-mode GUI. The bar slides in and out
 * above the screen and sits to the right of the ActionBar. A city name comes from a GUI.TextField,
 * or from the native TouchScreenKeyboard on Android, and SearchLocation turns it into a
 * LocationsLoader. Update polls that loader every frame: a single result is added at once, several
 * fill a dropdown list, and a failure opens an error box. OnGUI draws the list, the searching and
 * error popups, and the input controls. Start must run first, because it computes the rectangles
 * and styles that OnGUI uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TALROVEX;
using TALROVEX.Facade;
using static TALROVEX.Facade.ApsalarEvents;
using static TALROVEX.Providers;

[ExecuteInEditMode]
public class SearchBar : MonoBehaviour
{
    public string focusedControl;
    public string locationInputString;

    public Texture2D backIcon = null;
    public Texture2D mainIcon = null;
    public Texture2D clearIcon = null;
    public Texture2D voiceIcon = null;

    public Texture2D inputBoxSide;

    public Texture2D searchIcon = null;
    public Texture2D refreshIcon = null;

    public GUIContent searchTip;
    /// <summary>
    /// Built in Update from FoundLocations with the same indices; each entry's tooltip holds that
    /// location's LocationId.
    /// </summary>
    public GUIContent[] locations;

    public GUIContent searchingContent;

    /// <summary>
    /// Content of the error box; rebuilt on each failed search and passed to MessageBox.ShowBox on
    /// every OnGUI call.
    /// </summary>
    GUIContent lastErrorContent = null;

    public bool errorVisible;
    public float errorVisibility;
    public string searchingMessageText;

    public bool searchingVisible;
    public float searchingVisibility;

    // Flags and values for the Panel:
    public bool panelVisible = true;
    /// <summary>
    /// Ranges from 0 (hidden above the screen) to 1 (fully shown); Update moves it toward
    /// panelVisible and clamps it.
    /// </summary>
    public float panelVisibility = 1.0f;
    /// <summary>
    /// Units per second, so with 5 a full show or hide takes 0.2 s.
    /// </summary>
    public float panelShowHideSpeed = 5;
    /// <summary>
    /// Reserved width per button; Start subtracts it once from the bar width to get maxTitleWidth.
    /// </summary>
    public float buttonWidth = 96;

    // Flags and values for the dropdown location list:
    public bool locationsVisible = false;

    public GUIStyle panelStyle;
    public GUIStyle titleStyle;
    public GUIStyle inputFrameStyle;
    public GUIStyle tipStyle;
    public GUIStyle buttonStyle;
    public GUIStyle messageIconStyle;
    public GUIStyle messageStyle;
    public GUIStyle messageTextStyle;

    public GUIStyle menuBoxStyle;
    public GUIStyle menuItemStyle;

    public Texture2D errorIcon;
    public Texture2D errorUnknown;
    public Texture2D errorCanceled;

    private Rect locationsRect = new Rect();
    private Rect searchingRect = new Rect();
    private Rect errorRect = new Rect();

    private Rect backRect = new Rect();
    private Rect backIconRect = new Rect();
    private Rect inputBoxRect = new Rect();
    private Rect inputBoxSideLRect = new Rect();
    private Rect inputBoxSideRRect = new Rect();
    private Rect inputFrameRect = new Rect();
    private Rect clearIconRect = new Rect();

    public Rect position;
    public Rect size;

    ActionBar actionBar = null;
    GUIStyle backgroundStyle = null;
    GUIStyle iconStyle = null;
    GUIStyle dropDownStyle = null;
    GUIStyle backBtnStyle = null;
    GUIStyle inputStringStyle = null;

    private bool menuVisible = false;
    private int pressedButton;
    /// <summary>
    /// Filled by reference by Popup.List; a negative value means no item was picked.
    /// </summary>
    private int pressedLocation;

    /// <summary>
    /// Set by ShowError and passed to the error box every frame, so the buttons match the last
    /// error shown.
    /// </summary>
    private MessageBox.Buttons messageboxButtons = MessageBox.Buttons.Ok;
    private SceneController sceneController = null;

    /// <summary>
    /// Left edge of the input box and of every popup, just past the 88-wide back button area.
    /// </summary>
    private float ibLeft = 104; // box margin

    private float locationsVisibility = 0;
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Set once the keyboard's finished text has been used, or when an error is shown; ShowKeyboard
    /// clears it. Each opened keyboard therefore starts at most one search.
    /// </summary>
    private bool inputFinished;

    /// <summary>
    /// Width shared by the input frame and all popups; fixed in Start from size.width.
    /// </summary>
    float maxTitleWidth;
    float aspectFactor;

    /// <summary>
    /// Raw loader results; indices match locations, and AddLocationByNumber reads both arrays with
    /// one index.
    /// </summary>
    LocationInfo[] FoundLocations;
    /// <summary>
    /// Non-null from SearchLocation until Update has handled a non-LOADING status; OnGUI also
    /// passes it to the searching box.
    /// </summary>
    private LocationsLoader _LocationsFinder = null;

    private Vector2 titleSize;
    private string s;

    // Use this for initialization
    void Start()
    {
        sceneController = GetComponent<SceneController>();

        // Copies titleStyle, so titleStyle must already be assigned when Start runs.
        iconStyle = new GUIStyle(titleStyle);
        iconStyle.imagePosition = ImagePosition.ImageAbove;
        iconStyle.alignment = TextAnchor.MiddleLeft;
        iconStyle.padding.left = 24;
        iconStyle.padding.right = 0;

        backBtnStyle = new GUIStyle();
        backBtnStyle.alignment = TextAnchor.MiddleLeft;

        dropDownStyle = new GUIStyle();
        dropDownStyle.alignment = TextAnchor.LowerRight;
        dropDownStyle.padding.right = 8;

        actionBar = GetComponent<ActionBar>();
        
        const int buttonsCount = 1;
        // With size.width 720 and buttonWidth 96: 720 - 96 - 32 = 592 design units for the input
        // frame and popups.
        maxTitleWidth = size.width - buttonWidth * buttonsCount - 32;
        
        // Used for popups
        searchingRect.Set(ibLeft, size.height, maxTitleWidth, 224);
        errorRect.Set(ibLeft, size.height, maxTitleWidth, 320);

        // Back button controls
        backRect.Set(0, 0, 88, size.height);
        backIconRect.Set(8, 0, 24, size.height);

        // Input box controls
        inputBoxSideLRect.Set(ibLeft, 0, 3, size.height);
        // A 3-unit strip at the right end of the input frame, mirroring the left strip at ibLeft.
        inputBoxSideRRect.Set(ibLeft + maxTitleWidth - 3, 0, 3, size.height);

        inputFrameRect.Set(ibLeft, 0, maxTitleWidth, size.height);

        // A 32x32 icon 48 units in from the frame's right end, centred vertically; with
        // size.height 96 its top is at 32.
        clearIconRect.Set(ibLeft + maxTitleWidth - 48, size.height / 2 - 16, 32, 32);

        // searchTip must already exist, because only its text is replaced here.
        searchTip.text = Kernel._("Enter city name here");
    }

    // Update is called once per frame
    void Update()
    {
        if (panelVisible)
            panelVisibility += panelShowHideSpeed * Time.deltaTime;
        else
            panelVisibility -= panelShowHideSpeed * Time.deltaTime;

        // The clamp keeps the slide from overshooting the shown or hidden position in frames with
        // a long deltaTime.
        panelVisibility = Mathf.Clamp(panelVisibility, 0, 1);

        // Keeps the bar attached to the right edge of the action bar, including while that bar
        // moves.
        if (actionBar)
            position.x = actionBar.position.xMax;

        // At visibility 1 the bar sits at y 0; at 0 it is fully above the screen. With height 96
        // and visibility 0.5, y is -48.
        position.y = -size.height * (1.0f-panelVisibility);

        if (_LocationsFinder != null)
        {
            tstatus status = _LocationsFinder.Status;
            // The searching popup follows the loader status directly, so it closes as soon as a
            // result or failure arrives.
            searchingVisible = (status == tstatus.LOADING);
            try
            {
                switch (status)
                {
                    case tstatus.OK:
                        Kernel.LogInfo("status.OK");
                        FoundLocations = _LocationsFinder.getResults();

                        UnitySingletons.PluginFacade.reportEvent(tapsalar_events.location_found, "count", FoundLocations.Length.ToString());

                        Kernel.LogInfo("Locations were found: " + FoundLocations.Length);
                        locations = new GUIContent[FoundLocations.Length];

                        for (int j = 0; j < FoundLocations.Length; j++)
                        {
                            string gui_text;
                            // Without a region, the grey second line shows coordinates instead of
                            // the country; Unity rich-text tags set the grey colour and the 24
                            // size.
                            if (FoundLocations[j].Region == null)
                            {
                                gui_text = FoundLocations[j].AreaName + "<color=#808080ff>, " + FoundLocations[j].Country + "<size=24>\n" + FoundLocations[j].getCoordinatesAsString() + "</size></color>";
                            }
                            else
                            {
                                gui_text = FoundLocations[j].AreaName + "<color=#808080ff>, " + FoundLocations[j].Region + "<size=24>\n" + FoundLocations[j].Country + "</size></color>";
                            }

                            locations[j] = new GUIContent(gui_text, FoundLocations[j].LocationId);
                        }

                        // One match is added without showing a list; zero or several matches open
                        // the dropdown.
                        if (FoundLocations.Length == 1)
                            AddLocationByNumber(0);
                        else
                            locationsVisible = true;
                        break;

                    case tstatus.LOADING:
                        Kernel.LogInfo("status.Loading");
                        break;

                    case tstatus.FAIL:
                        Kernel.LogInfo("status.Error");
                        tlast_error_codes errorCode = _LocationsFinder.ResultErrorCode;
                                                
                        // Defaults for any error code that the switch below does not name.
                        string errorTitle = Str.SearchUnknownErrorTitle;
                        string errorMessage = Str.SearchUnknownErrorMessage;
                        string serverMessage = string.Empty;
                        MessageBox.Buttons messageBoxButtons = MessageBox.Buttons.Ok;
                        Texture2D errorImage = errorIcon;

                        DebugText.Log("ResultErrorCode: " + _LocationsFinder.ResultErrorCode);

                        switch (errorCode)
                        {
                            case tlast_error_codes.ERROR_CANCELED:
                                ShowKeyboard();
                                // This return still runs the finally block, which clears the
                                // loader; no error box is shown and no error event is reported.
                                return;
                            case tlast_error_codes.ERROR_TIMEOUT:
                                errorTitle = Kernel._("Server not responding");
                                errorMessage = Kernel._("Please check your Internet connection");
                                break;
                            case tlast_error_codes.ERROR_DATA_NOT_FOUND:
                                errorTitle = Kernel._("Location not found");
                                errorMessage = Kernel._("Enter location name in English please");
                                errorImage = errorUnknown;
                                messageBoxButtons = MessageBox.Buttons.Ok;

                                ShowKeyboard();
                                break;
                            case tlast_error_codes.ERROR_NO_INTERNET_CONNECTION:
                                errorTitle = Kernel._("No Internet connection");
                                errorMessage = Kernel._("Please check your Internet connection");
                                // CancelRepeat lets the user retry; OnGUI calls SearchLocation
                                // again when the box returns "repeat".
                                messageBoxButtons = MessageBox.Buttons.CancelRepeat;
                                break;
                            case tlast_error_codes.ERROR_PROVIDERS_NOT_AVAILABLE:
                                errorTitle = Kernel._("Weather provider problem");
                                errorMessage = Kernel._("Please wait a couple hours then try again");
                                messageBoxButtons = MessageBox.Buttons.CancelRepeat;
                                break;
                            case tlast_error_codes.ERROR_CUSTOM_STRING_MESSAGE:
                                // The server's text goes only into the log and the reported event;
                                // the user sees the generic not-found message.
                                serverMessage = _LocationsFinder.ResultErrorMessage;
                                DebugText.Log("Server error: " + serverMessage);

                                errorTitle = Kernel._("Location not found");
                                errorMessage = Kernel._("Enter location name in English please");
                                messageBoxButtons = MessageBox.Buttons.Ok;
                                errorImage = errorUnknown;
                                break;
                        }

                        lastErrorContent = new GUIContent(errorTitle, errorImage, errorMessage);

                        ShowError(lastErrorContent, messageBoxButtons);

                        UnitySingletons.PluginFacade.reportEvent(tapsalar_events.error_searching, "error", errorCode.ToString(), "text", serverMessage);
                        break;
                }
            }
            finally
            {
                // Clearing the loader once it has left LOADING makes Update handle each result
                // exactly once, even if handling throws.
                if (status != tstatus.LOADING)
                    _LocationsFinder = null;
            }
        }
    }

    // Starts the process of searching for location
    void SearchLocation()
    {
        searchingContent.text = Kernel._("Searching for location...");
        searchingContent.tooltip = Kernel._("Please wait");

        // Stops any search still running before its loader is replaced.
        if (_LocationsFinder != null)
            _LocationsFinder.CancelRefreshing();

        UnitySingletons.PluginFacade.reportEvent(tapsalar_events.location_search, "search", locationInputString);

        // to make sure that errors screen disappeared
        errorVisible = false;

        // Only the typed name is filled in; the two null arguments leave the other LocationInfo
        // fields to the loader.
        LocationInfo loc = new LocationInfo(locationInputString, null, null);
        _LocationsFinder = new LocationsLoader(tproviders.PROVIDER_ANY, loc);
    }

    // adds the specified newly found location
    // to the list of locations for weather networking update 
    private void AddLocationByNumber(int locationNumber)
    {
        // Adds the picked result to the weather data, switches the action bar to it and refreshes
        // its locations popup. The index must be valid for both FoundLocations and locations.
        LocationInfo newLocation = actionBar.weatherData.AddLocation(FoundLocations[locationNumber]);
        actionBar.ChangeLocation(newLocation);
        actionBar.RefreshLocationsPopup();

        Kernel.LogInfo("You picked " + locations[locationNumber].text);

        // The tooltip set in Update supplies the LocationId that is reported.
        UnitySingletons.PluginFacade.reportEvent(tapsalar_events.location_add, "location", locations[locationNumber].tooltip);
    }

    void OnGUI()
    {
        // assuming portrait orientation
        aspectFactor = Screen.width / size.width;
        // aspectVector is a reused field declared further down the class.
        aspectVector.Set(aspectFactor, aspectFactor, 1.0f);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, aspectVector);
        GUI.BeginGroup(position);
        try
        {            
            // The list fills the screen below the bar in design units, minus one more bar height.
            // With screen height 1920, factor 1.5 and bar height 96: 1280 - 192 = 1088.
            locationsRect.Set(ibLeft, size.height, maxTitleWidth, Screen.height / aspectFactor - size.height * 2);
            if (Popup.List(locationsRect, ref locationsVisible, ref locationsVisibility, ref pressedLocation, locations, menuBoxStyle, menuItemStyle))
            {
                Kernel.LogInfo("You picked item number: " + pressedLocation);
                if (pressedLocation >= 0)
                    AddLocationByNumber(pressedLocation);
            }

            MessageBox.SearchingBox(searchingRect, ref searchingVisible, ref searchingVisibility, searchingContent, searchIcon, messageIconStyle, messageStyle, messageTextStyle, menuBoxStyle, _LocationsFinder);

            string errorMsgResult = MessageBox.ShowBox(errorRect, ref errorVisible, ref errorVisibility, lastErrorContent, messageIconStyle, messageStyle, messageTextStyle, menuBoxStyle, actionBar.messageButtonStyle, messageboxButtons);

            // MessageBox.ShowBox returns the name of the pressed button; "repeat" retries the same
            // text, while "ok" and "cancel" reopen the keyboard.
            if (errorMsgResult == "repeat")
                SearchLocation();
            if (errorMsgResult == "ok" || errorMsgResult == "cancel")
                ShowKeyboard();

            GUI.Label(size, string.Empty, panelStyle);

            // <-- Back button
            if (GUI.Button(backRect, mainIcon, iconStyle))
            {
                actionBar.HideSearchBar();
            }
            GUI.Label(backIconRect, backIcon, backBtnStyle);
            // Back button -->

            inputBoxRect.Set(ibLeft + 16, 0, maxTitleWidth - 48 - 32, size.height);

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the field is a button showing the text; tapping it opens the native
                // keyboard.
                if (GUI.Button(inputBoxRect, locationInputString, titleStyle))
                    ShowKeyboard();

                if (keyboard != null)
                {
                    // Mirrors the keyboard text every frame, so the clear button and the tip react
                    // while the user types.
                    locationInputString = keyboard.text;

                    // Searches only when the keyboard was confirmed, not canceled, and not already
                    // used; an empty trimmed text starts no search.
                    if (keyboard.done && !inputFinished && !keyboard.wasCanceled)
                    {
                        inputFinished = true;
                        locationInputString = locationInputString.Trim();
                        if (locationInputString != string.Empty)
                            SearchLocation();
                    }
                }
            }
            else
            {
                // Checked before the TextField is drawn, so Use() consumes Return before the field
                // sees it.
                if (Event.current.Equals(Event.KeyboardEvent("return")) && GUI.GetNameOfFocusedControl() == "TF")
                {
                    Event.current.Use();
                    SearchLocation();
                }

                GUI.SetNextControlName("TF");
                // Limited to 32 characters; leading spaces are removed each frame.
                locationInputString = GUI.TextField(inputBoxRect, locationInputString, 32, titleStyle).TrimStart();

                // Focus returns to the field only when no popup is open, so popups keep their
                // input.
                if (!searchingVisible && !errorVisible && !locationsVisible)
                    GUI.FocusControl("TF");
            }

            GUI.Label(inputBoxSideLRect, inputBoxSide);
            GUI.Label(inputBoxSideRRect, inputBoxSide);
            GUIT.Label(inputFrameRect, string.Empty, inputFrameStyle);

            // The tip and the clear button take turns: the tip for empty text, the clear button
            // otherwise.
            if (locationInputString == string.Empty)
                GUI.Label(inputBoxRect, searchTip, tipStyle);
            else if (GUI.Button(clearIconRect, clearIcon, buttonStyle))
            {
                UnitySingletons.PluginFacade.reportEvent(tapsalar_events.search_clear);

                locationInputString = string.Empty;

                GUI.FocusControl("TF");
                errorVisible = false;

                // Clearing also stops a running search, so no result for the old text arrives
                // later.
                if (_LocationsFinder != null)
                    _LocationsFinder.CancelRefreshing();
                
                if (keyboard != null)
                    keyboard.text = string.Empty;
            }

        }
        finally
        {
            // Runs even if drawing throws, so GUI.BeginGroup always has its matching EndGroup.
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Uses the button's tooltip as an action tag: "fullscreen" and "currentLocation" have actions,
    /// and any other tag is only logged.
    /// </summary>
    void OnButtonClick(GUIContent button)
    {
        string buttonTag = button.tooltip;
        Kernel.LogInfo("On button click <" + buttonTag + ">");

        if (buttonTag == "fullscreen")
            sceneController.SetFullscreen(true, false);


        if (buttonTag == "currentLocation") Application.LoadLevel("Weather");
    }

    Vector3 aspectVector = new Vector3();

    /// <summary>
    /// Hides the bottom panel and opens the keyboard on the current text; clearing inputFinished
    /// lets the next confirmed entry start a search.
    /// </summary>
    public void ShowKeyboard()
    {
        actionBar.sceneController.ShowBottomPanel(false, false);
        keyboard = TouchScreenKeyboard.Open(locationInputString, TouchScreenKeyboardType.Default);

        inputFinished = false;
    }

    /// <summary>
    /// Stores the error and its buttons for OnGUI, deactivates any open keyboard and sets
    /// inputFinished, so the keyboard cannot start another search while the error box is up.
    /// </summary>
    void ShowError(GUIContent content, MessageBox.Buttons buttons)
    {
        lastErrorContent = content;

        inputFinished = true;
        messageboxButtons = buttons;

        if (keyboard != null)
            keyboard.active = false;

        errorVisible = true;
    }
}
