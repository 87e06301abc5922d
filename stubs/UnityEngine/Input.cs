// Stand-in for Unity's Input and TouchScreenKeyboard, fed by the runner's click, drag, key and type commands.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, Menu = 319, Mouse0 = 323
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

    // The state of the current frame; Host sets it before the frame runs.
    public static class Input
    {
        internal static Vector3 position;
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        // Bottom-left origin, as in Unity.
        public static Vector3 mousePosition { get { return position; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void Reset()
        {
            position = Vector3.zero;
            held = down = up = false;
            keysDown.Clear();
        }
    }

    // The phone's on-screen keyboard; the runner's `type` fills the open one and finishes it.
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard open;

        public string text;
        public bool done;
        public bool wasCanceled;
        bool _active = true;

        public bool active
        {
            get { return _active; }
            set { _active = value; if (!value && open == this) open = null; }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
        {
            open = new TouchScreenKeyboard();
            open.text = text ?? string.Empty;
            return open;
        }
    }
}
