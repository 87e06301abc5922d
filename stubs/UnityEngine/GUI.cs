// Stand-in for Unity's immediate-mode GUI: GUI, GUILayout, GUIUtility, GUIStyle, GUIContent, Event. Nothing is rendered; controls map
// their rectangles through the groups and GUI.matrix to screen pixels (top-left origin), answer the current event there, and record
// what Repaint draws for the runner's `screen` dump.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8, ignore = 11, used = 12
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
    public enum FocusType { Native, Keyboard, Passive }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        internal Vector2 screenPosition;

        internal Event(EventType type, Vector2 screenPosition, KeyCode keyCode)
        {
            this.type = type;
            this.screenPosition = screenPosition;
            this.keyCode = keyCode;
        }

        // In the coordinates of the current group and GUI.matrix, as Unity gives it to OnGUI.
        public Vector2 mousePosition
        {
            get { return GUI.ScreenToGUIPoint(screenPosition); }
            set { screenPosition = GUI.GUIToScreenPoint(value); }
        }

        public void Use() { type = EventType.Used; }
        /// <summary>
        /// The control id is ignored here, and the event's raw type is returned; Unity's version
        /// filters the type for the given control.
        /// </summary>
        public EventType GetTypeForControl(int controlID) { return type; }

        // "return", "escape", "a", ... as in Unity; modifier prefixes (^ % # &) are ignored.
        public static Event KeyboardEvent(string key)
        {
            string k = key.TrimStart('^', '%', '#', '&').ToLowerInvariant();
            KeyCode code;
            if (k == "return" || k == "enter" || k == "[enter]") code = KeyCode.Return;
            else if (k == "escape" || k == "esc") code = KeyCode.Escape;
            else if (!Enum.TryParse(k, true, out code)) code = KeyCode.None;
            return new Event(EventType.KeyDown, Vector2.zero, code);
        }

        public override bool Equals(object obj)
        {
            Event e = obj as Event;
            if (e == null || e.type != type) return false;
            if (type == EventType.KeyDown || type == EventType.KeyUp) return e.keyCode == keyCode;
            return e.screenPosition == screenPosition;
        }

        public override int GetHashCode() { return (int)type * 1000 + (int)keyCode; }
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, string.Empty) { }
        public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }
        public GUIContent(string text, Texture image) : this(text, image, string.Empty) { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image, string tooltip) : this(string.Empty, image, tooltip) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public TextAnchor alignment;
        public ImagePosition imagePosition;
        public float fixedWidth;
        public float fixedHeight;
        public Vector2 contentOffset;
        public int fontSize;
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = CopyState(other.normal);
            active = CopyState(other.active);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            alignment = other.alignment;
            imagePosition = other.imagePosition;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            contentOffset = other.contentOffset;
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
        }

        static GUIStyleState CopyState(GUIStyleState s)
        {
            return new GUIStyleState { background = s.background, textColor = s.textColor };
        }

        // Plain sizes: a character is half the font size wide, a line 1.25 font sizes high (font size 16 when unset); fixed sizes win.
        public Vector2 CalcSize(GUIContent content)
        {
            float fs = fontSize > 0 ? fontSize : 16;
            string[] lines = GUI.PlainText(content.text).Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            float tw = longest * fs * 0.5f, th = longest == 0 && lines.Length == 1 ? 0 : lines.Length * fs * 1.25f;
            Texture img = imagePosition == ImagePosition.TextOnly ? null : content.image;
            if (imagePosition == ImagePosition.ImageOnly) tw = th = 0;
            float iw = img != null ? img.width : 0, ih = img != null ? img.height : 0;
            float w, h;
            if (imagePosition == ImagePosition.ImageAbove) { w = Math.Max(tw, iw); h = th + ih; }
            else { w = tw + iw; h = Math.Max(th, ih); }
            w += padding.left + padding.right;
            h += padding.top + padding.bottom;
            return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            if (!wordWrap) return CalcSize(content).y;
            float fs = fontSize > 0 ? fontSize : 16, room = Math.Max(width - padding.left - padding.right, fs * 0.5f);
            int lines = 0;
            foreach (string l in GUI.PlainText(content.text).Split('\n'))
                lines += Math.Max(1, (int)Math.Ceiling(l.Length * fs * 0.5f / room));
            return lines * fs * 1.25f + padding.top + padding.bottom;
        }
    }

    public static class GUIUtility
    {
        public static int hotControl;
        internal static int idBase, idCount;

        public static int GetControlID(FocusType focus) { return GetControlID(0, focus); }

        // Numbered in drawing order within each script's OnGUI, so a control keeps its id from one event to the next.
        public static int GetControlID(int hint, FocusType focus) { return idBase + ++idCount; }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            Matrix4x4 m = Matrix4x4.TRS(p, Quaternion.AngleAxis(angle, Vector3.forward), Vector3.one)
                        * Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0f), Quaternion.identity, Vector3.one);
            GUI.matrix = m * GUI.matrix;
        }
    }

    // One thing drawn on the screen during the last Repaint.
    internal sealed class Drawn
    {
        public string kind, text, image, extra;
        public Rect rect, full;
        public float alpha;

        public override string ToString()
        {
            string s = kind;
            if (text.Length > 0) s += " \"" + text.Replace("\n", "\\n") + "\"";
            if (image != null) s += " [" + image + "]";
            if (extra != null) s += " " + extra;
            s += string.Format(System.Globalization.CultureInfo.InvariantCulture, " at {0},{1} {2}x{3}",
                Mathf.RoundToInt(rect.x), Mathf.RoundToInt(rect.y), Mathf.RoundToInt(rect.width), Mathf.RoundToInt(rect.height));
            if (alpha < 0.995f) s += string.Format(System.Globalization.CultureInfo.InvariantCulture, " alpha {0:F2}", alpha);
            return s;
        }
    }

    public class GUI
    {
        struct Clip { public Vector2 offset; public Rect screen; }

        static Matrix4x4 _matrix = Matrix4x4.identity;
        static Clip clip;
        static readonly Stack<Clip> clips = new Stack<Clip>();
        static string nextControlName;
        internal static string focusedControl;
        internal static string typedText;
        internal static List<Drawn> drawn = new List<Drawn>();
        internal static List<Drawn> lastDrawn = new List<Drawn>();

        static readonly GUIStyle defaultStyle = new GUIStyle();

        public static Matrix4x4 matrix { get { return _matrix; } set { _matrix = value; } }
        public static Color color = Color.white;
        public static int depth;

        // --- state kept by the frame loop ---

        internal static void BeginOnGUI(Behaviour b)
        {
            _matrix = Matrix4x4.identity;
            color = Color.white;
            depth = b.guiDepth;
            clips.Clear();
            clip = new Clip { offset = Vector2.zero, screen = new Rect(0, 0, Screen.width, Screen.height) };
            nextControlName = null;
            // Object ids keep growing over the runs of one process; kept below 214748 so that the base stays a positive int.
            GUIUtility.idBase = b.id % 200000 * 10000;
            GUIUtility.idCount = 0;
            GUILayout.Reset();
        }

        internal static void Reset()
        {
            drawn = new List<Drawn>();
            lastDrawn = new List<Drawn>();
            focusedControl = null;
            typedText = null;
            GUIUtility.hotControl = 0;
            color = Color.white;
            _matrix = Matrix4x4.identity;
            depth = 0;
        }

        // --- coordinates ---

        internal static Vector2 ScreenToGUIPoint(Vector2 screen)
        {
            Vector3 p = _matrix.inverse.MultiplyPoint(new Vector3(screen.x, screen.y, 0f));
            return new Vector2(p.x - clip.offset.x, p.y - clip.offset.y);
        }

        internal static Vector2 GUIToScreenPoint(Vector2 gui)
        {
            Vector3 p = _matrix.MultiplyPoint(new Vector3(gui.x + clip.offset.x, gui.y + clip.offset.y, 0f));
            return new Vector2(p.x, p.y);
        }

        // The control's rectangle on the screen: group offset, then GUI.matrix (bounding box when rotated).
        // An endless side (a height divided by a zero scale) is kept finite: Unity clips in GUI space, so it never meets the matrix.
        static Rect ToScreen(Rect r)
        {
            r = new Rect(r.x, r.y, Math.Min(r.width, 1e6f), Math.Min(r.height, 1e6f));
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = _matrix.MultiplyPoint(new Vector3(r.x + clip.offset.x + (i % 2) * r.width, r.y + clip.offset.y + (i / 2) * r.height, 0f));
                x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        static Rect Intersect(Rect a, Rect b)
        {
            float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y);
            float x1 = Math.Min(a.x + a.width, b.x + b.width), y1 = Math.Min(a.y + a.height, b.y + b.height);
            return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
        }

        // The visible part: clipped by the enclosing groups and the screen.
        static Rect Visible(Rect r) { return Intersect(ToScreen(r), clip.screen); }

        static bool Hit(Rect r)
        {
            Rect v = Visible(r);
            return v.width > 0 && v.height > 0 && v.Contains(Event.current.screenPosition);
        }

        static EventType CurrentType { get { return Event.current == null ? EventType.Ignore : Event.current.type; } }

        // --- recording ---

        static readonly Regex richTags = new Regex("</?(color|size|b|i)(=[^>]*)?>");
        internal static string PlainText(string text) { return text == null ? string.Empty : richTags.Replace(text, string.Empty); }

        internal static string TextureName(Texture t)
        {
            if (t == null) return null;
            if (!string.IsNullOrEmpty(t.name)) return t.name;
            Texture2D t2 = t as Texture2D;
            if (t2 != null && t2.HasPixels)
            {
                Color c = t2.GetPixel(0, 0);
                return string.Format("#{0:x2}{1:x2}{2:x2}", Mathf.RoundToInt(c.r * 255), Mathf.RoundToInt(c.g * 255), Mathf.RoundToInt(c.b * 255));
            }
            return "texture";
        }

        // During Repaint: what a person sees. GUIT's shadow copy (same text within 2 px) is listed once.
        static void Record(string kind, Rect r, GUIContent content, GUIStyle style, string extra = null)
        {
            if (CurrentType != EventType.Repaint || color.a < 0.01f) return;
            string text = PlainText(content == null ? null : content.text);
            Texture img = content == null ? null : content.image;
            if (style != null && style.imagePosition == ImagePosition.TextOnly) img = null;
            if (style != null && style.imagePosition == ImagePosition.ImageOnly) text = string.Empty;
            if (text.Length == 0 && img == null && style != null) img = style.normal.background;
            if (text.Length == 0 && img == null) return;
            Rect f = ToScreen(r), v = Intersect(f, clip.screen);
            if (v.width <= 0 || v.height <= 0) return;
            Drawn d = new Drawn { kind = kind, text = text, image = TextureName(img), extra = extra, rect = v, full = f, alpha = color.a };
            drawn.RemoveAll(o => o.text == d.text && o.image == d.image && Math.Abs(o.full.x - f.x) <= 2 && Math.Abs(o.full.y - f.y) <= 2
                                 && Math.Abs(o.full.width - f.width) < 0.5f && Math.Abs(o.full.height - f.height) < 0.5f);
            drawn.Add(d);
        }

        // --- controls ---

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), defaultStyle); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
        public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), defaultStyle); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, defaultStyle); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", position, content, style); }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), defaultStyle); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", position, content, style); }

        public static void DrawTexture(Rect position, Texture image) { Record("image", position, new GUIContent(image), null); }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), defaultStyle); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), defaultStyle); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, defaultStyle); }

        // As Unity's: mouseDown inside takes the hot control, mouseUp on the hot control answers whether it is still inside.
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            Event e = Event.current;
            switch (CurrentType)
            {
                case EventType.MouseDown:
                    if (Hit(position)) { GUIUtility.hotControl = id; e.Use(); }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) e.Use();
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                        return Hit(position);
                    }
                    break;
                case EventType.Repaint:
                    Record("button", position, content, style);
                    break;
            }
            return false;
        }

        // xCount columns dividing the rectangle; answers the cell released on, else `selected`.
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            int n = contents.Length;
            if (n == 0 || xCount <= 0) return selected;
            int cols = Math.Min(xCount, n), rows = (n + cols - 1) / cols;
            float w = position.width / cols, h = position.height / rows;
            Event e = Event.current;
            Func<int> cellUnder = () =>
            {
                for (int i = 0; i < n; i++)
                    if (Hit(new Rect(position.x + (i % cols) * w, position.y + (i / cols) * h, w, h))) return i;
                return -1;
            };
            switch (CurrentType)
            {
                case EventType.MouseDown:
                    if (cellUnder() >= 0) { GUIUtility.hotControl = id; e.Use(); }
                    break;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) e.Use();
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                        int i = cellUnder();
                        if (i >= 0) return i;
                    }
                    break;
                case EventType.Repaint:
                    for (int i = 0; i < n; i++)
                        Record("cell", new Rect(position.x + (i % cols) * w, position.y + (i / cols) * h, w, h), contents[i], style, i == selected ? "selected" : null);
                    break;
            }
            return selected;
        }

        public static string TextField(Rect position, string text) { return TextField(position, text, -1, defaultStyle); }

        // A tap focuses it; the runner's `type` replaces the focused field's text.
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Keyboard);
            string name = nextControlName ?? ("#" + id);
            nextControlName = null;
            text = text ?? string.Empty;
            if (CurrentType == EventType.MouseDown && Hit(position)) { focusedControl = name; Event.current.Use(); }
            // Key events never edit the text here; Unity's TextField inserts typed characters on
            // KeyDown.
            if (focusedControl == name && typedText != null) { text = typedText; typedText = null; }
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            Record("field", position, new GUIContent(text), style, focusedControl == name ? "focused" : null);
            return text;
        }

        public static void SetNextControlName(string name) { nextControlName = name; }
        public static string GetNameOfFocusedControl() { return focusedControl == null || focusedControl.StartsWith("#") ? string.Empty : focusedControl; }
        public static void FocusControl(string name) { focusedControl = name; }

        // --- groups and scroll views ---

        public static void BeginGroup(Rect position) { Push(position, Vector2.zero); }
        public static void EndGroup() { if (clips.Count > 0) clip = clips.Pop(); }

        // The scroll position is kept within the content, as Unity does (except in Layout and for a used event).
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            if (CurrentType != EventType.Layout && CurrentType != EventType.Used)
            {
                scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(viewRect.width - position.width, 0));
                scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(viewRect.height - position.height, 0));
            }
            Push(position, new Vector2(-scrollPosition.x - viewRect.x, -scrollPosition.y - viewRect.y));
            return scrollPosition;
        }

        public static void EndScrollView() { EndGroup(); }

        static void Push(Rect position, Vector2 contentOffset)
        {
            Rect screen = Intersect(ToScreen(position), clip.screen);
            clips.Push(clip);
            clip = new Clip { offset = new Vector2(clip.offset.x + position.x + contentOffset.x, clip.offset.y + position.y + contentOffset.y), screen = screen };
        }
    }

    public sealed class GUILayoutOption { }

    // Automatic layout: controls stacked down the screen from the top-left corner, side by side inside BeginHorizontal.
    public static class GUILayout
    {
        static float x, y, rowHeight;
        static bool horizontal;
        static readonly GUIStyle style = new GUIStyle();

        internal static void Reset() { x = y = rowHeight = 0; horizontal = false; }

        static Rect Next(GUIContent content)
        {
            Vector2 size = style.CalcSize(content);
            size.x = Math.Min(size.x, Screen.width - x);
            Rect r = new Rect(x, y, size.x, size.y);
            if (horizontal) { x += size.x; rowHeight = Math.Max(rowHeight, size.y); }
            else y += size.y;
            return r;
        }

        /// <summary>
        /// Layout options such as widths are ignored here, and the stub's own default style is used
        /// instead of the skin's label and button styles that Unity would use.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Next(new GUIContent(text)), text, style); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Next(new GUIContent(text)), text, style); }
        /// <summary>
        /// Nesting is not tracked here: a BeginHorizontal inside another starts the row again, and
        /// EndHorizontal always goes back to the left edge; Unity's layout groups nest.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) { horizontal = true; rowHeight = 0; }
        public static void EndHorizontal() { horizontal = false; x = 0; y += rowHeight; }
    }
}
