// Stand-in for Unity's UnityEngine.Input (not available here): there is no keyboard, mouse or touch screen, so nothing is pressed
// unless the loop's owner sets the state (internal Press/Release/SetMouse), which is kept frame by frame: a key pressed between
// two frames is down (GetKeyDown) in the next frame only and held (GetKey) until released.
// The start program and the tests are the loop's owners: they see these internals.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Start")]
[assembly: InternalsVisibleTo("Program.Tests")]

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296, Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static int s_StateFrame;
        static Touch[] s_Touches = new Touch[0];

        static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();
        static int s_NextFrame;

        static void Sync()
        {
            int frame = Time.frameCount;
            if (s_StateFrame == frame) return;
            s_Down.Clear(); s_Up.Clear(); s_StateFrame = frame;
            if (frame == s_NextFrame) { s_Down.UnionWith(s_NextDown); s_Up.UnionWith(s_NextUp); }
            if (frame >= s_NextFrame) { s_NextDown.Clear(); s_NextUp.Clear(); }
        }

        internal static void Press(KeyCode key) { Sync(); if (s_Held.Add(key)) { s_NextDown.Add(key); s_NextFrame = Time.frameCount + 1; } }
        internal static void Release(KeyCode key) { Sync(); if (s_Held.Remove(key)) { s_NextUp.Add(key); s_NextFrame = Time.frameCount + 1; } }
        internal static void SetMouse(Vector3 position) { mousePosition = position; }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) { Sync(); return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Sync(); return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        // Unity's default input axes, unsmoothed: Horizontal from A/D and the left/right arrows, Vertical from S/W and down/up.
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow)
            : axisName == "Vertical" ? Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow) : 0f;
        static float Held(KeyCode a, KeyCode b) => s_Held.Contains(a) || s_Held.Contains(b) ? 1f : 0f;
        /// <summary>
        /// Always false, whatever the name. GetAxis above gives 0 for any name other than the two
        /// axes. Unity reads both from the project's input manager and throws ArgumentException for
        /// a name that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => false;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        /// <summary>
        /// No touch is ever stored in this stub, so touchCount stays 0 and touches is an empty
        /// array. Unity reports the fingers on a touch screen.
        /// </summary>
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => s_Touches[index];
    }
}
