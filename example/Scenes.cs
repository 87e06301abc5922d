// The host's part: builds the scenes as Unity would load them from the scene files (objects, components, inspector values).
using System.Linq;
using UnityEngine;

/// <summary>
/// Each Build method creates one scene's objects through Go, adds their components and assigns the
/// public fields directly, in place of values a scene file would supply.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// W and H are the 720 by 1280 layout size in pixels. Bar is the height of the top bars and
    /// also the info panel's top edge. Bottom is the bottom panel's height, so that panel starts at
    /// y = 1280 - 212 = 1068.
    /// </summary>
    const float W = 720, H = 1280, Bar = 96, Bottom = 212;
    /// <summary>
    /// Resource paths of the flag animation keysets. Paths that fail to load are dropped when the
    /// flag animations are filled in, without stopping the rest.
    /// </summary>
    static readonly string[] Keysets = { "Flags/flag_calm", "Flags/flag_strong" };
    /// <summary>
    /// The flag mesh grid: 7 columns by 5 rows give 35 vertices and 6 * 4 = 24 quads.
    /// </summary>
    const int FlagCols = 7, FlagRows = 5;

    /// <summary>
    /// Program calls this before Host.Run, so the "Weather" scene it asks for is already registered
    /// by name.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Weather", BuildWeather);
        Host.RegisterScene("Earth", BuildEarth);
        Host.RegisterScene("iTween", BuildITween);
    }

    /// <summary>
    /// The camera object is created first because the billboards of the sun and moon need its
    /// Camera. The scene controller and the top GUI panels all sit on this one object.
    /// </summary>
    static void BuildWeather()
    {
        var cam = Go("MainCamera", null, new Vector3(0, 20, -120));
        // Unity's Camera.main finds a camera through this tag.
        cam.tag = "MainCamera";
        var camera = cam.AddComponent<Camera>();
        var scene = cam.AddComponent<SceneController>();
        var bar = cam.AddComponent<ActionBar>();
        SetActionBar(bar);
        SetSearchBar(cam.AddComponent<SearchBar>());
        SetInfoPanel(cam.AddComponent<InfoPanel>());
        var fade = cam.AddComponent<FadeScreen>();
        fade.fadeTime = 1; fade.fadeValue = 1; fade.fadeTarget = 0;

        var data = Go("WeatherData");
        data.AddComponent<WeatherIconsTextures>();
        var weatherData = data.AddComponent<WeatherData>();
        weatherData.lockedIcon = Tex("GUI/WeatherData_lockedIcon", 128, 128);
        // The bar, the scene controller and later the wind zone setter all hold this same
        // WeatherData instance.
        bar.weatherData = weatherData;
        scene.weatherData = weatherData;

        SetBottomPanel(Go("GUIBottomPanel"));
        // Billing sits on its own object, and only the scene controller is given a reference to
        // it.
        scene.billing = Go("OpenIABEventListener").AddComponent<Billing>();
        var tutorial = Go("Tutorial").AddComponent<Tutorial>();
        tutorial.cursor = Tex("GUI/Tutorial_cursor", 64, 64);
        tutorial.cursorThumb = Tex("GUI/Tutorial_cursorThumb", 64, 64);
        tutorial.cursorStyle = Style(0, TextAnchor.UpperLeft);
        tutorial.cursorSize = new Vector2(64, 64);

        // The five sky layers share one position and differ only in their Cloudiness value and
        // material alpha: 0.95, 0.9, 0.8 and 0.6 from high to clear cloud, and 1 for unknown.
        SkyLayer("SkyHigh", Cloudiness.High, 0.95f);
        SkyLayer("SkyMedium", Cloudiness.Medium, 0.9f);
        SkyLayer("SkyLow", Cloudiness.Low, 0.8f);
        SkyLayer("SkyClear", Cloudiness.Clear, 0.6f);
        SkyLayer("SkyUnknown", Cloudiness.Unknown, 1f);
        Go("particlesStars", null, new Vector3(0, 200, 300)).AddComponent<ParticleSystemRenderer>().material = Tint("Stars", Color.gray);

        // The sun and moon mirror each other at x = -500 and x = 500, at the same height and
        // depth.
        var sun = Go("Sun", null, new Vector3(-500, 150, -480));
        AddRenderer(sun, Mat("Sun", new Color(1f, 0.95f, 0.8f)));
        sun.AddComponent<Light>().color = Color.white;
        sun.AddComponent<CameraFacingBillboard>().targetCamera = camera;
        // With a parent and a zero offset, Go places the flare exactly at the sun's position and
        // makes it the sun's child.
        Go("SunFlare", sun).AddComponent<LensFlare>().brightness = 0.5f;
        Go("SunLight", null, new Vector3(0, 300, 0)).AddComponent<Light>().color = new Color(1f, 0.96f, 0.9f);
        var moon = Go("Moon", null, new Vector3(500, 150, -480));
        AddRenderer(moon, Mat("Moon", new Color(0.85f, 0.9f, 1f)));
        moon.AddComponent<Light>().color = Color.white;
        moon.AddComponent<CameraFacingBillboard>().targetCamera = camera;
        Go("RotatingScene");

        var worldFlags = Go("WorldFlags").AddComponent<WorldFlagMain>();
        // Loads "Flags/flags_sheet_00", "_01" and so on up to "_99". TakeWhile stops at the first
        // missing sheet, because Resources.Load gives null for it. If sheets 00 to 03 exist and 04
        // is missing, only four textures are used, even when 05 exists.
        worldFlags.textures = Enumerable.Range(0, 100).Select(i => (Texture)Resources.Load("Flags/flags_sheet_" + i.ToString("00"), typeof(Texture2D))).TakeWhile(t => t != null).ToArray();
        worldFlags.flagXml = (TextAsset)Resources.Load("Flags/flags", typeof(TextAsset));
        // Where skips missing keysets instead of stopping at them. The next statement parses the
        // loaded assets in the same order, so animations[i] comes from animationsToLoad[i].
        worldFlags.animationsToLoad = Keysets.Select(k => (TextAsset)Resources.Load(k, typeof(TextAsset))).Where(t => t != null).ToArray();
        worldFlags.animations = worldFlags.animationsToLoad.Select(WorldFlagAnimation.Load).ToArray();

        // Landmark returns the landmark's "Objects" child, so the pole and flag hang under it. All
        // three landmarks share the position (0, -200, 40).
        var flagObjects = Landmark("Flags", new Vector3(0, -200, 40));
        AddRenderer(Go("Pole", flagObjects), Mat("Pole", Color.gray));
        // Go adds the parent's position, so the flag ends up at world (0, -170, 40).
        var flag = Go("Flag", flagObjects, new Vector3(0, 30, 0));
        var quad = Go("Flag_quad", flag);
        // FlagMesh builds a new mesh on each call, so this quad does not share its mesh with any
        // other object.
        quad.AddComponent<MeshFilter>().mesh = FlagMesh();
        AddRenderer(quad, Mat("Flag", Color.white));
        quad.AddComponent<WorldFlagTexturizer>();
        quad.AddComponent<WorldFlagAnimationController>().worldFlagMain = worldFlags;
        flag.AddComponent<Flag>();
        var tree = Go("Tree", Landmark("Christmas tree", new Vector3(0, -200, 40)));
        AddRenderer(tree, Mat("Christmas tree", new Color(0.1f, 0.5f, 0.2f)));
        tree.AddComponent<LookAtHorizontal>();
        AddRenderer(Go("Statue", Landmark("Statue of Liberty", new Vector3(0, -200, 40))), Mat("Statue of Liberty", new Color(0.5f, 0.75f, 0.65f)));

        // Each of rain, snow and the unknown-weather particles gets an emitter, a renderer with a
        // particle material and its own behaviour component. The tint alpha is 0.5 for rain and 0
        // for snow and unknown.
        var rain = Go("Rain", null, new Vector3(0, 60, 0));
        rain.AddComponent<ParticleEmitter>();
        rain.AddComponent<ParticleRenderer>().material = Tint("Rain", new Color(0.7f, 0.75f, 0.8f, 0.5f));
        rain.AddComponent<Rain>();
        var snow = Go("Snow", null, new Vector3(0, 60, 0));
        snow.AddComponent<ParticleEmitter>();
        snow.AddComponent<ParticleRenderer>().material = Tint("Snow", new Color(1f, 1f, 1f, 0f));
        snow.AddComponent<Snow>();
        var fog = Go("Fog", null, new Vector3(0, 10, -60));
        // The fog material starts with alpha 0.
        AddRenderer(fog, Mat("Fog", new Color(0.5f, 0.5f, 0.5f, 0f)));
        fog.AddComponent<Fog>();
        var lightning = Go("Lightning", null, new Vector3(0, 80, -100));
        AddRenderer(lightning, Mat("Lightning", Color.white));
        lightning.AddComponent<Light>().intensity = 8;
        lightning.AddComponent<Lightning>();
        AddRenderer(Go("LightningPlane", null, new Vector3(0, 80, -100)), Mat("LightningPlane", new Color(0.8f, 0.8f, 1f, 0.5f)));
        var unknown = Go("UnknownParticles", null, new Vector3(0, 40, 0));
        unknown.AddComponent<ParticleEmitter>();
        unknown.AddComponent<ParticleRenderer>().material = Tint("Unknown", new Color(0.6f, 0.6f, 0.6f, 0f));
        unknown.AddComponent<UnknownParticles>();

        // A legacy GUIText reads its transform's x and y as fractions of the viewport. So (0.02,
        // 0.3) is near the left edge, 30% of the way up, and the frame rate sits just below it at
        // 0.25.
        var debugText = Go("DebugText", null, new Vector3(0.02f, 0.3f, 0));
        debugText.AddComponent<GUIText>();
        debugText.AddComponent<DebugText>();
        var frameRate = Go("FrameRate", null, new Vector3(0.02f, 0.25f, 0));
        frameRate.AddComponent<GUIText>();
        frameRate.AddComponent<FrameRate>();
        Go("BuyLandmark").AddComponent<BuyLandmark>().buttonStyle = Style(0, TextAnchor.MiddleCenter, Tex("buy_landmark", 256, 256));
        Go("WindZone").AddComponent<WindZoneSetter>().weatherData = weatherData;

        // The skybox uses the Diffuse material from Mat and also sets a gray "_Tint" colour before
        // it is assigned to RenderSettings.skybox.
        var skybox = Mat("Skybox", Color.white);
        skybox.SetColor("_Tint", Color.gray);
        RenderSettings.skybox = skybox;
    }

    /// <summary>
    /// size is the bar's own strip of height Bar, while position covers the whole 720 by 1280
    /// screen starting at x = 0.
    /// </summary>
    static void SetActionBar(ActionBar bar)
    {
        bar.size = new Rect(0, 0, W, Bar);
        bar.position = new Rect(0, 0, W, H);
        bar.mainIcon = Tex("GUI/ActionBar_mainIcon", 72, 72);
        bar.dropDownIcon = Tex("GUI/ActionBar_dropDownIcon", 24, 24);
        bar.overflowIcon = Tex("GUI/ActionBar_overflowIcon", 48, 48);
        bar.title = "3D Weather";
        bar.titleStyle = Pad(Style(36, TextAnchor.MiddleLeft), 8, 8, 0, 0);
        bar.panelStyle = Style(0, TextAnchor.UpperLeft, Tex("action_bar", 4, 96));
        bar.menuBoxStyle = Style(0, TextAnchor.UpperLeft, Tex("menu_box", 16, 16));
        bar.menuItemStyle = MenuItem();
        bar.messageButtonStyle = Style(30, TextAnchor.MiddleCenter, Tex("message_button", 16, 16));
        // In each entry the last string is the GUIContent tooltip. Entries without an icon use the
        // (text, tooltip) constructor.
        bar.buttons = new[] {
            new GUIContent("Share Weather", Tex("share", 48, 48), "share"),
            new GUIContent("Refresh", Tex("refresh", 48, 48), "refresh"),
            new GUIContent("Add location", "add"), new GUIContent("Remove", "remove"),
            new GUIContent("Full screen", "fullscreen"), new GUIContent("Google Play", "google_play"),
            new GUIContent("Live Wallpaper", "liveWallpaper"), new GUIContent("Settings", "settings"),
            new GUIContent("Feedback", "feedback"),
            new GUIContent("Send log", "send_log"), new GUIContent("Reload", "currentLocation") };
        // The location list starts empty.
        bar.locations = new GUIContent[0];
        bar.lastErrorContent = new GUIContent();
        bar.lockedContent = new GUIContent("4th day is locked", Tex("GUI/WeatherData_lockedIcon", 128, 128), "Get the 3D Weather Unlocker to see the 4th day");
        bar.currentLocationIcon = Tex("GUI/ActionBar_currentLocationIcon", 48, 48);
        bar.locationIcon = Tex("GUI/ActionBar_locationIcon", 48, 48);
        bar.addLocationIcon = Tex("GUI/ActionBar_addLocationIcon", 48, 48);
    }

    static void SetSearchBar(SearchBar search)
    {
        search.size = new Rect(0, 0, W, Bar);
        // Same size as the action bar, but its position starts at x = W, one screen width to the
        // right.
        search.position = new Rect(W, 0, W, H);
        search.locationInputString = string.Empty;
        search.backIcon = Tex("GUI/SearchBar_backIcon", 24, 48);
        search.mainIcon = Tex("GUI/SearchBar_mainIcon", 72, 72);
        search.clearIcon = Tex("GUI/SearchBar_clearIcon", 32, 32);
        search.voiceIcon = Tex("GUI/SearchBar_voiceIcon", 48, 48);
        search.inputBoxSide = Tex("GUI/SearchBar_inputBoxSide", 3, 96);
        search.searchIcon = Tex("GUI/SearchBar_searchIcon", 48, 48);
        search.refreshIcon = Tex("GUI/SearchBar_refreshIcon", 48, 48);
        search.searchTip = new GUIContent("Enter city name here");
        search.locations = new GUIContent[0];
        search.searchingContent = new GUIContent("Searching for location...", Tex("searching", 96, 96), "Please wait");
        search.panelStyle = Style(0, TextAnchor.UpperLeft, Tex("action_bar", 4, 96));
        search.titleStyle = Pad(Style(36, TextAnchor.MiddleLeft), 8, 8, 0, 0);
        search.inputFrameStyle = Style(0, TextAnchor.UpperLeft, Tex("input_frame", 16, 96));
        search.tipStyle = Pad(Style(36, TextAnchor.MiddleLeft), 8, 8, 0, 0);
        // Style set the normal text colour to white, so only the tip is turned gray afterwards.
        search.tipStyle.normal.textColor = Color.gray;
        search.buttonStyle = Style(0, TextAnchor.MiddleCenter);
        search.messageIconStyle = Pad(Style(0, TextAnchor.UpperCenter), 0, 0, 24, 0);
        search.messageStyle = Pad(Style(36, TextAnchor.UpperCenter), 24, 24, 152, 0);
        search.messageTextStyle = Pad(Style(26, TextAnchor.UpperCenter), 24, 24, 208, 0);
        search.menuBoxStyle = Style(0, TextAnchor.UpperLeft, Tex("menu_box", 16, 16));
        search.menuItemStyle = MenuItem();
        // MenuItem returns a new style on each call, so raising this copy to 112 leaves the action
        // bar's menu items at 96.
        search.menuItemStyle.fixedHeight = 112;
        search.errorIcon = Tex("GUI/SearchBar_errorIcon", 96, 96);
        search.errorUnknown = Tex("GUI/SearchBar_errorUnknown", 96, 96);
        search.errorCanceled = Tex("GUI/SearchBar_errorCanceled", 96, 96);
    }

    static void SetInfoPanel(InfoPanel info)
    {
        // The info panel is 290 high. Its position puts it directly under the top bar, at y = Bar
        // = 96.
        info.size = new Rect(0, 0, W, 290);
        info.position = new Rect(0, Bar, W, 290);
        info.panelStyle = Style(0, TextAnchor.UpperLeft, Tex("info_panel", 4, 290));
        info.dateStyle = Style(30, TextAnchor.UpperLeft);
        info.timeStyle = Style(64, TextAnchor.UpperLeft);
        info.timeZoneStyle = Style(22, TextAnchor.UpperLeft);
        info.timeOffsetStyle = Style(22, TextAnchor.UpperLeft);
        // A null background with a pressed texture gives no normal background, and button_pressed
        // only in the active state.
        info.goNowStyle = Style(0, TextAnchor.MiddleLeft, null, Tex("button_pressed", 16, 16));
        info.fullscreenStyle = Style(0, TextAnchor.MiddleCenter, null, Tex("button_pressed", 16, 16));
        info.dayTimeStyle = Pad(Style(64, TextAnchor.UpperLeft), 128, 0, 60, 0);
        info.alarmStyle = Style(22, TextAnchor.MiddleLeft);
        info.alarmStyle.imagePosition = ImagePosition.ImageLeft;
        info.windStyle = Style(28, TextAnchor.MiddleRight);
        info.windArrowStyle = Style(0, TextAnchor.MiddleCenter);
        info.temperatureStyle = Style(100, TextAnchor.UpperRight, null, Tex("button_pressed", 16, 16));
        // The high and low temperature styles share the top padding of 148. Their right paddings
        // of 176 and 96 set them side by side.
        info.temparetureHiStyle = Pad(Style(28, TextAnchor.UpperRight), 0, 176, 148, 0);
        info.temparetureLoStyle = Pad(Style(28, TextAnchor.UpperRight), 0, 96, 148, 0);
        info.temparetureLoStyle.normal.textColor = new Color(0.7f, 0.8f, 1f);
        info.unitsStyle = Pad(Style(36, TextAnchor.UpperRight), 0, 96, 28, 0);
        info.forecastStyle = Pad(Style(28, TextAnchor.UpperRight), 0, 24, 192, 0);
        info.alarmIcon = Tex("GUI/InfoPanel_alarmIcon", 32, 32);
        info.refreshIcon = Tex("GUI/InfoPanel_refreshIcon", 32, 32);
        info.goNowIcon = Tex("GUI/InfoPanel_goNowIcon", 96, 72);
        info.windArrowIcon = Tex("GUI/InfoPanel_windArrowIcon", 48, 48);
        info.noWindIcon = Tex("GUI/InfoPanel_noWindIcon", 48, 48);
        info.exitFullscreenIcon = Tex("GUI/InfoPanel_exitFullscreenIcon", 48, 48);
        info.fullscreenIcon = Tex("GUI/InfoPanel_fullscreenIcon", 48, 48);
        info.datePosition = new Rect(24, 16, 420, 44);
        info.timePosition = new Rect(24, 60, 320, 80);
        info.goNowPosition = new Rect(24, 60, 96, 80);
        info.fullscreenPosition = new Rect(632, 8, 80, 80);
        info.alarmPosition = new Rect(24, 148, 360, 44);
        info.temperaturePosition = new Rect(392, 12, 232, 128);
        info.windPosition = new Rect(400, 232, 296, 48);
        info.windArrowPosition = new Rect(348, 232, 48, 48);
    }

    static void SetBottomPanel(GameObject go)
    {
        // LandmarksTabControl and GUIBottomPanel sit on the same GameObject.
        var landmarks = go.AddComponent<LandmarksTabControl>();
        landmarks.size = new Rect(0, 0, W, Bottom);
        landmarks.position = new Rect(0, 0, W, Bottom);
        landmarks.buttonStyle = Pad(Style(24, TextAnchor.LowerCenter, null, Tex("selection", 16, 16)), 0, 0, 0, 16);
        landmarks.buttonStyle.imagePosition = ImagePosition.ImageAbove;
        landmarks.buttons = new[] {
            new GUIContent("Flags", Tex("landmark_flags", 160, 160), "Flags"),
            new GUIContent("Christmas tree", Tex("landmark_christmas_tree", 160, 160), "Christmas tree"),
            new GUIContent("Statue of Liberty", Tex("landmark_statue_of_liberty", 160, 160), "Statue of Liberty") };
        var panel = go.AddComponent<GUIBottomPanel>();
        panel.size = new Rect(0, 0, W, Bottom);
        // The panel sits at the bottom of the screen: y = 1280 - 212 = 1068, full width.
        panel.position = new Rect(0, H - Bottom, W, Bottom);
        panel.background = Tex("GUI/GUIBottomPanel_background", 4, 212);
        panel.selection = Tex("GUI/GUIBottomPanel_selection", 16, 16);
        panel.dayIconOffset = -8;
        panel.dayIconNightOffset = 24;
        panel.dayIconStyle = Style(0, TextAnchor.MiddleCenter);
        panel.dayTitleStyle = Pad(Style(24, TextAnchor.UpperCenter), 0, 0, 12, 0);
        panel.dayTempStyle = Pad(Style(40, TextAnchor.LowerCenter), 0, 0, 0, 16);
        panel.dayTempNightStyle = Pad(Style(28, TextAnchor.LowerCenter), 0, 0, 0, 20);
        panel.dayTempNightStyle.normal.textColor = new Color(0.7f, 0.8f, 1f);
        panel.buttons = new[] { new GUIContent("Days"), new GUIContent("Landmarks") };
        // Normal tabs use "tab" and pressed ones "tab_selected", because Style puts its fourth
        // argument on the active state.
        panel.buttonStyle = Style(28, TextAnchor.MiddleCenter, Tex("tab", 16, 72), Tex("tab_selected", 16, 72));
    }

    static void SkyLayer(string name, Cloudiness cloudiness, float alpha)
    {
        // All sky layers are placed at (0, 150, 100). The material's colour alpha carries the
        // layer's opacity.
        var go = Go(name, null, new Vector3(0, 150, 100));
        AddRenderer(go, Mat(name, new Color(1, 1, 1, alpha)));
        var sky = go.AddComponent<Sky>();
        sky.thisObjectCloudiness = cloudiness;
        sky.textureSpeed = new Vector2(0.01f, 0);
    }

    static GameObject Landmark(string name, Vector3 at)
    {
        // The Landmark component goes on the named root, but callers get back its empty "Objects"
        // child, where they build the visible parts.
        var landmark = Go(name, null, at);
        landmark.AddComponent<Landmark>();
        return Go("Objects", landmark);
    }

    /// <summary>
    /// Builds a flat grid 1.5 wide and 1 high in the XY plane. Each cell that is not in the last
    /// column or last row gives two triangles, 144 indices in all.
    /// </summary>
    static Mesh FlagMesh()
    {
        var vertices = new Vector3[FlagCols * FlagRows];
        var triangles = new int[(FlagCols - 1) * (FlagRows - 1) * 6];
        // t is declared by the outer loop, so it keeps counting across rows and fills the triangle
        // array in order.
        for (int y = 0, t = 0; y < FlagRows; y++)
            for (int x = 0; x < FlagCols; x++)
            {
                // x is scaled by 1.5 / 6 and y by 1 / 4. For example, the vertex at x = 6, y = 4
                // lands at (1.5, 1, 0).
                vertices[y * FlagCols + x] = new Vector3(x * 1.5f / (FlagCols - 1), y * 1f / (FlagRows - 1), 0);
                // The last column and last row have no cell to their right or above. Without this
                // skip, i + 1 or i + FlagCols would reach past the grid.
                if (x == FlagCols - 1 || y == FlagRows - 1) continue;
                int i = y * FlagCols + x;
                // For i = 0 this writes 0, 7, 1 and then 1, 7, 8: the cell's two triangles, both
                // with the same winding.
                foreach (int k in new[] { i, i + FlagCols, i + 1, i + 1, i + FlagCols, i + FlagCols + 1 }) triangles[t++] = k;
            }
        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        // Normals are derived from the triangles, so they must be recalculated after the triangles
        // are assigned.
        mesh.RecalculateNormals();
        return mesh;
    }

    static void BuildEarth()
    {
        // The tag is set through .gameObject on the new camera's own object, so Camera.main can
        // find it.
        Go("Main Camera", null, new Vector3(0, 0, -30)).AddComponent<Camera>().gameObject.tag = "MainCamera";
        Go("Directional light", null, new Vector3(0, 50, -50)).AddComponent<Light>();
        var system = Go("System");
        system.AddComponent<EarthSceneController>().rotationSpeed = 10;
        var earth = Go("Earth", system);
        // The Earth gets an empty mesh.
        earth.AddComponent<MeshFilter>().mesh = new Mesh();
        AddRenderer(earth, Mat("Earth", Color.white));
    }

    static void BuildITween()
    {
        Go("Main Camera", null, new Vector3(0, 1, -10)).AddComponent<Camera>().gameObject.tag = "MainCamera";
        Go("SampleInfo").AddComponent<SampleInfo>();
    }

    /// <summary>
    /// Without a parent, at is a world position; with one, at is an offset from the parent's
    /// position. The position is set before parenting, and Unity keeps the world position when
    /// transform.parent is assigned.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, Vector3 at = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.position = parent == null ? at : parent.transform.position + at;
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static void AddRenderer(GameObject go, Material material)
    {
        go.AddComponent<MeshRenderer>().material = material;
    }

    static Material Mat(string name, Color color)
    {
        var m = new Material(Shader.Find("Diffuse"));
        m.name = name;
        m.color = color;
        return m;
    }

    static Material Tint(string name, Color color)
    {
        // Shaders in the Particles family read their colour from _TintColor rather than _Color, so
        // the colour is set by that name instead of through m.color.
        var m = new Material(Shader.Find("Particles/Alpha Blended"));
        m.name = name;
        m.SetColor("_TintColor", color);
        return m;
    }

    /// <summary>
    /// Falls back to a blank ARGB32 texture of the given size when the resource is missing, so
    /// width and height only matter in that case. The name is the path after its last '/', so
    /// "GUI/ActionBar_mainIcon" gives "ActionBar_mainIcon". A path without '/' keeps its whole
    /// text, because LastIndexOf gives -1.
    /// </summary>
    static Texture2D Tex(string path, int width, int height)
    {
        var t = (Texture2D)Resources.Load(path, typeof(Texture2D));
        if (t != null) return t;
        t = new Texture2D(width, height, TextureFormat.ARGB32, false);
        t.name = path.Substring(path.LastIndexOf('/') + 1);
        return t;
    }

    static GUIStyle Style(int fontSize, TextAnchor alignment, Texture2D background = null, Texture2D pressed = null)
    {
        var s = new GUIStyle();
        s.fontSize = fontSize;
        s.alignment = alignment;
        s.normal.textColor = Color.white;
        s.normal.background = background;
        s.active.textColor = Color.white;
        // Without a pressed texture, the active state shows the same background as the normal
        // state.
        s.active.background = pressed ?? background;
        return s;
    }

    static GUIStyle Pad(GUIStyle s, int left, int right, int top, int bottom)
    {
        // Pad changes the style it is given and returns that same object. Callers then adjust the
        // result further, such as its text colour or image position.
        s.padding = new RectOffset(left, right, top, bottom);
        return s;
    }

    static GUIStyle MenuItem()
    {
        // A menu row: 30-point left-aligned text padded 24 on each side, the button_pressed
        // texture when pressed, and any icon to the left of the text.
        var s = Pad(Style(30, TextAnchor.MiddleLeft, null, Tex("button_pressed", 16, 16)), 24, 24, 0, 0);
        s.imagePosition = ImagePosition.ImageLeft;
        s.fixedHeight = 96;
        return s;
    }
}
