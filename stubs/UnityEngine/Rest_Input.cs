// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode.
// Nothing is pressed unless a test (or the start program) says so through the Set... methods.
// Held state (GetKey, GetMouseButton, mousePosition) stays until changed. The one-frame events
// (GetKeyDown/Up, GetMouseButtonDown/Up, touches) last one frame: Input.EndFrame() clears them
// after each frame (hooked on EngineLoop.FrameEnded). Should it not run, an event still ends by
// itself: it is seen in the first frame (Time.frameCount) in which it is read, and no longer once
// a later frame reads it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly object gate = new object();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        // One-frame events: the value is the frame they were first read in (-1: not read yet).
        static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_Up = new Dictionary<KeyCode, int>();
        static Touch[] s_Touches = new Touch[0];
        static int s_TouchesRead = -1;
        static Vector3 s_MousePosition;

        static Input()
        {
            EngineLoop.FrameEnded += EndFrame;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool backButtonLeavesApp { get; set; }
        /// <summary>
        /// Stored but ignored: touches given through SetTouches never press mouse buttons or move
        /// mousePosition, whereas Unity simulates the mouse from touches while this is true.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Fixed to true here; Unity reports what the device actually has.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return true; } }
        /// <summary>
        /// Always empty here; Unity gives the characters typed during the frame.
        /// </summary>
        public static string inputString { get { return ""; } }
        /// <summary>
        /// Always zero here, unlike Unity, which reports the scroll wheel's movement in the frame.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        // ---- test side ----

        public static void SetMousePosition(Vector3 position) { lock (gate) s_MousePosition = position; }

        /// <summary>Presses a key (GetKeyDown for one frame, then GetKey until released).</summary>
        public static void SetKeyDown(KeyCode key) { lock (gate) { s_Held.Add(key); s_Down[key] = -1; } }

        /// <summary>Releases a key (GetKeyUp for one frame).</summary>
        public static void SetKeyUp(KeyCode key) { lock (gate) { s_Held.Remove(key); s_Up[key] = -1; } }

        /// <summary>Presses mouse button 0, 1 or 2.</summary>
        public static void SetMouseButtonDown(int button) { SetKeyDown(MouseKey(button)); }

        /// <summary>Releases mouse button 0, 1 or 2.</summary>
        public static void SetMouseButtonUp(int button) { SetKeyUp(MouseKey(button)); }

        /// <summary>The touches of the next frame (one frame).</summary>
        public static void SetTouches(params Touch[] touches) { lock (gate) { s_Touches = touches ?? new Touch[0]; s_TouchesRead = -1; } }

        /// <summary>Ends the one-frame events; called by the engine loop after each frame.</summary>
        public static void EndFrame()
        {
            lock (gate) { s_Down.Clear(); s_Up.Clear(); s_Touches = new Touch[0]; s_TouchesRead = -1; }
        }

        /// <summary>Nothing pressed, mouse at (0, 0, 0).</summary>
        public static void Reset()
        {
            lock (gate) { EndFrame(); s_Held.Clear(); s_MousePosition = Vector3.zero; }
        }

        // ---- game side ----

        static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index " + button);
            return KeyCode.Mouse0 + button;
        }

        static bool Event(Dictionary<KeyCode, int> events, KeyCode key)
        {
            lock (gate)
            {
                int first;
                if (!events.TryGetValue(key, out first)) return false;
                int frame = Time.frameCount;
                if (first == -1) { events[key] = frame; return true; }
                if (first == frame) return true;
                events.Remove(key);
                return false;
            }
        }

        static Touch[] CurrentTouches()
        {
            lock (gate)
            {
                if (s_Touches.Length == 0) return s_Touches;
                int frame = Time.frameCount;
                if (s_TouchesRead == -1) s_TouchesRead = frame;
                else if (s_TouchesRead != frame) { s_Touches = new Touch[0]; s_TouchesRead = -1; }
                return s_Touches;
            }
        }

        public static Vector3 mousePosition { get { lock (gate) return s_MousePosition; } }

        public static bool GetKey(KeyCode key) { lock (gate) return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Event(s_Down, key); }
        public static bool GetKeyUp(KeyCode key) { return Event(s_Up, key); }

        public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }

        public static bool anyKey { get { lock (gate) return s_Held.Count > 0; } }

        public static bool anyKeyDown
        {
            get
            {
                List<KeyCode> keys;
                lock (gate) keys = new List<KeyCode>(s_Down.Keys);
                foreach (KeyCode k in keys) if (GetKeyDown(k)) return true;
                return false;
            }
        }

        public static int touchCount { get { return CurrentTouches().Length; } }

        public static Touch GetTouch(int index)
        {
            Touch[] t = CurrentTouches();
            if (index < 0 || index >= t.Length) throw new ArgumentException("Index out of bounds.");
            return t[index];
        }

        public static Touch[] touches { get { return (Touch[])CurrentTouches().Clone(); } }

        /// <summary>
        /// Every axis reads 0 here, whatever its name; Unity reads the axes set up in the Input
        /// Manager and throws ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        /// <summary>
        /// Buttons are never pressed here, and unknown names raise no error, unlike Unity, which
        /// throws ArgumentException for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
        Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289,
        F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }
}
