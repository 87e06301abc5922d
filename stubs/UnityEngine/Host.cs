// Stand-in for what hosts Unity's scripts on the phone: the scenes, the frame loop driven by the runner's commands, the screen and device output.
//
// Runner: one command a line on the input, until its end (blank lines and lines starting with # are skipped):
//   wait S | click X Y | drag X1 Y1 X2 Y2 | key NAME | type TEXT | screen | level NAME | notify CODE | setting ID VALUE
// Coordinates are screen pixels, top-left origin (720 x 1280). A click is the finger down for one frame and up the next; a drag is
// down, ten frames of moving, up; key is one frame with the key down; type fills the open touch keyboard (or the focused text
// field, then Return). After each command but `wait` one more frame runs. What the phone is asked to do prints as it happens:
// `device: <what>`; a script's exception prints `error: <Type>.<Method>: <message>`; Debug.LogError prints `error: <message>`.
//
// `screen` prints (numbers invariant; rectangles as X,Y WxH in screen pixels, rounded; colours (r, g, b, a)):
//   screen at <time> s
//   gui:                                  what the last frame's Repaint drew, back to front:
//     <label|button|box|image|cell|field> ["text"] [[texture]] [selected|focused] at X,Y WxH [alpha A]
//                                         (a texture without a name shows its first pixel as #rrggbb; rich-text tags removed;
//                                         GUIT's shadow copy of a text, 2 px off, is listed once)
//   keyboard "text"                       when the touch keyboard is open
//   scene:
//     camera NAME rotation (x, y, z)                      euler angles, for each active camera
//     renderer NAME [material NAME] [_Prop=(r, g, b, a) ...] [_MainTex=texture offset (x, y)]   active objects, renderer enabled
//     light NAME on|off intensity I color (r, g, b, a)      lights of active objects
//     flare NAME brightness B
//     emitter NAME emit on|off emission MIN[-MAX]
//     text NAME "text"                                     enabled GUIText of active objects
//     object Sun|Moon at (x, y, z)
//     landmark NAME at (x, y, z) active|inactive [CHILD on|off ...]   objects with a component named Landmark
//     mesh NAME rotation (x, y, z) depth D                 active objects with a MeshFilter: world euler angles and the
//                                                          mesh's extent along its own z (a flat quad 0, a waving cloth more)
//     ambient (r, g, b, a) fog (r, g, b, a) fog end E [skybox _Prop=(r, g, b, a) ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public static TextWriter Out = Console.Out;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingLevel;
        static bool inFrame;

        static Host() { RenderSettings.Reset(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Keeps the registered scenes; clears objects, time, input, GUI state, PlayerPrefs, the debug flag and the plug-in's state.
        public static void Reset()
        {
            Engine.Reset();
            pendingLevel = null;
            inFrame = false;
            Input.Reset();
            TouchScreenKeyboard.open = null;
            GUI.Reset();
            Event.current = null;
            PlayerPrefs.strings.Clear();
            Debug.isDebugBuild = false;
            RenderSettings.Reset();
            Application.targetFrameRate = -1;
            com.jalnovex.weather3d.PluginFacade.Reset();
        }

        // Mid-frame the load waits for the frame's end, as in Unity.
        public static void LoadLevel(string name)
        {
            if (inFrame) { pendingLevel = name; return; }
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.DestroyAll();
            RenderSettings.Reset();
            TouchScreenKeyboard.open = null;
            GUIUtility.hotControl = 0;
            // As when Unity loads a scene file: every object exists with its inspector values before the first Awake.
            Engine.loadingScene = true;
            try { build(); }
            finally { Engine.loadingScene = false; }
            Engine.WakeAll();
        }

        public static void Frame() { RunFrame(new List<Event>()); }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Click(float x, float y)
        {
            Mouse(EventType.MouseDown, x, y);
            Mouse(EventType.MouseUp, x, y);
        }

        public static void Drag(float x1, float y1, float x2, float y2)
        {
            const int steps = 10;
            Mouse(EventType.MouseDown, x1, y1);
            for (int i = 1; i <= steps; i++) Mouse(EventType.MouseDrag, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
            Mouse(EventType.MouseUp, x2, y2);
        }

        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            RunFrame(new List<Event> { new Event(EventType.KeyDown, MouseScreen(), key) });
        }

        public static void Type(string text)
        {
            TouchScreenKeyboard k = TouchScreenKeyboard.open;
            if (k != null)
            {
                k.text = text;
                k.done = true;
                k.active = false;
                Frame();
                return;
            }
            GUI.typedText = text;
            Frame();
            GUI.typedText = null;
            Key(KeyCode.Return);
        }

        public static void Device(string text) { Out.WriteLine("device: " + text); }

        static Vector2 MouseScreen() { return new Vector2(Input.position.x, Screen.height - Input.position.y); }

        static void Mouse(EventType type, float x, float y)
        {
            Input.position = new Vector3(x, Screen.height - y, 0f);
            Input.down = type == EventType.MouseDown;
            Input.up = type == EventType.MouseUp;
            Input.held = type != EventType.MouseUp;
            RunFrame(new List<Event> { new Event(type, new Vector2(x, y), KeyCode.None) });
        }

        static void RunFrame(List<Event> events)
        {
            inFrame = true;
            try { Engine.RunFrame(events); }
            finally
            {
                inFrame = false;
                Input.down = Input.up = false;
                Input.keysDown.Clear();
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
            Out.Flush();
        }

        // --- the runner ---

        // With a start scene, it is loaded once --debug is known (scripts read Debug.isDebugBuild as they wake).
        public static int Run(string[] args, TextReader input, TextWriter output, string startScene = null)
        {
            Out = output;
            if (Array.IndexOf(args, "--debug") >= 0) Debug.isDebugBuild = true;
            if (startScene != null) LoadLevel(startScene);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(new[] { ' ' }, 2);
                string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                try
                {
                    if (!Command(cmd, rest)) Out.WriteLine("error: unknown command: " + line);
                }
                catch (Exception ex)
                {
                    Out.WriteLine("error: " + line + ": " + ex.Message);
                }
                Out.Flush();
            }
            return 0;
        }

        static bool Command(string cmd, string rest)
        {
            string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (cmd)
            {
                case "wait": Wait(Num(a[0])); return true;
                case "click": Click(Num(a[0]), Num(a[1])); break;
                case "drag": Drag(Num(a[0]), Num(a[1]), Num(a[2]), Num(a[3])); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "type": Type(rest); break;
                case "screen": Out.Write(ScreenDump()); break;
                case "level": LoadLevel(rest); break;
                case "notify": com.unity3d.player.UnityPlayer.UnitySendMessage("WeatherData", "handleNotificationFromAndroid", rest); break;
                case "setting":
                    string[] s = rest.Split(new[] { ' ' }, 2);
                    com.jalnovex.weather3d.PluginFacade.SetSetting(int.Parse(s[0], CultureInfo.InvariantCulture), s.Length > 1 ? s[1] : null);
                    break;
                default: return false;
            }
            Frame();
            return true;
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // --- the `screen` dump (format at the top of this file) ---

        public static string ScreenDump()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "screen at {0:F2} s", Time.time));
            sb.AppendLine("gui:");
            foreach (Drawn d in GUI.lastDrawn) sb.AppendLine("  " + d);
            if (TouchScreenKeyboard.open != null) sb.AppendLine("keyboard \"" + TouchScreenKeyboard.open.text + "\"");
            sb.AppendLine("scene:");
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Camera && ((Camera)c).enabled)
                        sb.AppendLine("  camera " + go.name + " rotation " + go.transform.eulerAngles);
                    Renderer r = c as Renderer;
                    if (r != null && r.enabled)
                        sb.AppendLine("  renderer " + go.name + MaterialText(r.material, true));
                    Light l = c as Light;
                    if (l != null)
                        sb.AppendLine("  light " + go.name + (l.enabled ? " on" : " off") + " intensity " + F(l.intensity) + " color " + C(l.color));
                    LensFlare fl = c as LensFlare;
                    if (fl != null) sb.AppendLine("  flare " + go.name + " brightness " + F(fl.brightness));
                    ParticleEmitter pe = c as ParticleEmitter;
                    if (pe != null)
                        sb.AppendLine("  emitter " + go.name + " emit " + (pe.emit ? "on" : "off") + " emission " + F(pe.minEmission)
                                      + (pe.maxEmission != pe.minEmission ? "-" + F(pe.maxEmission) : string.Empty));
                    GUIText gt = c as GUIText;
                    if (gt != null && gt.enabled) sb.AppendLine("  text " + go.name + " \"" + gt.text.Replace("\n", "\\n") + "\"");
                }
                if (go.name == "Sun" || go.name == "Moon") sb.AppendLine("  object " + go.name + " at " + go.transform.position);
            }
            foreach (GameObject go in Engine.Objects())
            {
                if (go.GetComponent("Landmark") == null) continue;
                string line = "  landmark " + go.name + " at " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive");
                foreach (Transform child in go.transform.children) line += " " + child.gameObject.name + (child.gameObject.activeSelf ? " on" : " off");
                sb.AppendLine(line);
            }
            foreach (GameObject go in Engine.Objects())
            {
                MeshFilter mf = go.GetComponent<MeshFilter>();
                if (mf == null || mf.mesh == null || !go.activeInHierarchy) continue;
                float minZ = 0f, maxZ = 0f;
                Vector3[] vertices = mf.mesh.vertices;
                for (int i = 0; i < vertices.Length; i++)
                {
                    if (i == 0 || vertices[i].z < minZ) minZ = vertices[i].z;
                    if (i == 0 || vertices[i].z > maxZ) maxZ = vertices[i].z;
                }
                sb.AppendLine("  mesh " + go.name + " rotation " + go.transform.eulerAngles + " depth " + F(maxZ - minZ));
            }
            sb.AppendLine("  ambient " + C(RenderSettings.ambientLight) + " fog " + C(RenderSettings.fogColor) + " fog end " + F(RenderSettings.fogEndDistance)
                          + (RenderSettings.skybox != null ? " skybox" + MaterialText(RenderSettings.skybox, false) : string.Empty));
            return sb.ToString();
        }

        static string MaterialText(Material m, bool withName)
        {
            if (m == null) return string.Empty;
            string s = withName && !string.IsNullOrEmpty(m.name) ? " material " + m.name : string.Empty;
            foreach (var p in m.colors) s += " " + p.Key + "=" + C(p.Value);
            foreach (var p in m.textures)
                if (p.Value != null) s += " " + p.Key + "=" + GUI.TextureName(p.Value) + (m.offsets.ContainsKey(p.Key) ? " offset " + m.offsets[p.Key] : string.Empty);
            return s;
        }

        static string F(float v) { v = (float)Math.Round(v, 2); return (v == 0 ? 0f : v).ToString("0.##", CultureInfo.InvariantCulture); }

        static string C(Color c)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a);
        }
    }
}
