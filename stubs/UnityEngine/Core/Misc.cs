// Stand-in for Unity's smaller UnityEngine helpers (not available here): ColorUtility, RectTransformUtility, GeometryUtility,
// immediate-mode GUI (draws nothing; keeps clipboard and state), TextAsset, TextMesh, DynamicGI, UnityEngine.Assertions.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class ColorUtility
    {
        static readonly Dictionary<string, Color32> s_Named = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = new Color32(255, 0, 0, 255), ["cyan"] = new Color32(0, 255, 255, 255), ["blue"] = new Color32(0, 0, 255, 255),
            ["darkblue"] = new Color32(0, 0, 160, 255), ["lightblue"] = new Color32(173, 216, 230, 255), ["purple"] = new Color32(128, 0, 128, 255),
            ["yellow"] = new Color32(255, 255, 0, 255), ["lime"] = new Color32(0, 255, 0, 255), ["fuchsia"] = new Color32(255, 0, 255, 255),
            ["white"] = new Color32(255, 255, 255, 255), ["silver"] = new Color32(192, 192, 192, 255), ["grey"] = new Color32(128, 128, 128, 255),
            ["gray"] = new Color32(128, 128, 128, 255), ["black"] = new Color32(0, 0, 0, 255), ["orange"] = new Color32(255, 165, 0, 255),
            ["brown"] = new Color32(165, 42, 42, 255), ["maroon"] = new Color32(128, 0, 0, 255), ["green"] = new Color32(0, 128, 0, 255),
            ["olive"] = new Color32(128, 128, 0, 255), ["navy"] = new Color32(0, 0, 128, 255), ["teal"] = new Color32(0, 128, 128, 255),
            ["aqua"] = new Color32(0, 255, 255, 255), ["magenta"] = new Color32(255, 0, 255, 255),
        };
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1, 1, 1, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#') { if (s_Named.TryGetValue(htmlString, out var n)) { color = n; return true; } return false; }
            var h = htmlString.Substring(1);
            if (h.Length == 3 || h.Length == 4) { var s = ""; foreach (var ch in h) s += new string(ch, 2); h = s; }
            if (h.Length != 6 && h.Length != 8) return false;
            if (!uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color color) { Color32 c = color; return $"{c.r:X2}{c.g:X2}{c.b:X2}"; }
        public static string ToHtmlStringRGBA(Color color) { Color32 c = color; return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}"; }
    }

    public class RectTransformUtility
    {
        static bool ToLocal(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 local)
        {
            local = Vector2.zero;
            if (rect == null) return false;
            if (cam == null) { local = rect.InverseTransformPoint(screenPoint); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            local = rect.InverseTransformPoint(ray.GetPoint(enter));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => ToLocal(rect, screenPoint, cam, out var l) && rect.rect.Contains(l);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) => ToLocal(rect, screenPoint, cam, out localPoint);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (!ToLocal(rect, screenPoint, cam, out var l)) return false;
            worldPoint = rect.TransformPoint(l); return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) => cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) => point;
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            var b = new Bounds(Vector3.zero, Vector3.zero); bool first = true;
            foreach (var rt in child.GetComponentsInChildren<RectTransform>(false))
            {
                rt.GetWorldCorners(corners);
                foreach (var c in corners) { var p = root.InverseTransformPoint(c); if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p); }
            }
            return b;
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) => CalculateRelativeRectTransformBounds(trans, trans);
    }

    public class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            var t = camera.transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            float aspect = camera.aspect;
            if (camera.orthographic)
            {
                float hh = camera.orthographicSize, hw = hh * aspect;
                planes[0] = new Plane(r, p - r * hw); planes[1] = new Plane(-r, p + r * hw);
                planes[2] = new Plane(u, p - u * hh); planes[3] = new Plane(-u, p + u * hh);
            }
            else
            {
                float tv = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), th = tv * aspect;
                planes[0] = Side(u, f - r * th, f, p); planes[1] = Side(u, f + r * th, f, p);
                planes[2] = Side(r, f - u * tv, f, p); planes[3] = Side(r, f + u * tv, f, p);
            }
            planes[4] = new Plane(f, p + f * camera.nearClipPlane);
            planes[5] = new Plane(-f, p + f * camera.farClipPlane);
        }
        static Plane Side(Vector3 axis, Vector3 edge, Vector3 forward, Vector3 point)
        {
            var n = Vector3.Cross(axis, edge).normalized;
            var inside = forward - edge.normalized * Vector3.Dot(forward, edge.normalized);
            if (Vector3.Dot(n, inside) < 0f) n = -n;
            return new Plane(n, point);
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var pl in planes)
            {
                var n = pl.normal; var mn = bounds.min; var mx = bounds.max;
                var v = new Vector3(n.x >= 0 ? mx.x : mn.x, n.y >= 0 ? mx.y : mn.y, n.z >= 0 ? mx.z : mn.z);
                if (pl.GetDistanceToPoint(v) < 0f) return false;
            }
            return true;
        }
        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions.Length == 0) return new Bounds();
            var b = new Bounds(transform.MultiplyPoint3x4(positions[0]), Vector3.zero);
            foreach (var p in positions) b.Encapsulate(transform.MultiplyPoint3x4(p));
            return b;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;
        public int tabSize { get; set; } = 4;
    }

    public class DynamicGI
    {
        public static float indirectScale { get; set; } = 1f;
        public static float updateThreshold { get; set; } = 1f;
        public static void UpdateEnvironment() { }
    }

    // ---- immediate-mode GUI: nothing is drawn, no control is ever pressed ----
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, ContextClick = 16, MouseEnterWindow = 20, MouseLeaveWindow = 21, TouchDown = 30, TouchUp = 31, TouchMove = 32, TouchEnter = 33, TouchLeave = 34, TouchStationary = 35 }
    [Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public sealed class Event
    {
        static Event s_Current = new Event { type = EventType.Ignore };
        public static Event current { get => s_Current; set => s_Current = value ?? new Event { type = EventType.Ignore }; }
        public Event() { }
        public Event(Event other) { type = other.type; mousePosition = other.mousePosition; delta = other.delta; button = other.button; modifiers = other.modifiers; keyCode = other.keyCode; character = other.character; clickCount = other.clickCount; }
        public EventType type { get; set; }
        public EventType rawType => type;
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public EventModifiers modifiers { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public int clickCount { get; set; }
        public string commandName { get; set; } = "";
        public bool shift => (modifiers & EventModifiers.Shift) != 0;
        public bool control => (modifiers & EventModifiers.Control) != 0;
        public bool alt => (modifiers & EventModifiers.Alt) != 0;
        public bool command => (modifiers & EventModifiers.Command) != 0;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick;
        public bool isScrollWheel => type == EventType.ScrollWheel;
        public void Use() { type = EventType.Used; }
        public static Event KeyboardEvent(string key) => new Event { type = EventType.KeyDown };
    }

    public class GUIContent
    {
        public static GUIContent none => new GUIContent("");
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        public static int GetControlID(FocusType focus) => 0;
        public static Vector2 GUIToScreenPoint(Vector2 p) => p;
        public static Vector2 ScreenToGUIPoint(Vector2 p) => p;
        public static void ExitGUI() { }
    }
    public enum FocusType { Passive = 2, Keyboard = 1 }

    public class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static string TextField(Rect position, string text) => text;
        public static string TextArea(Rect position, string text) => text;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => "";
    }

    public class GUILayout
    {
        static readonly GUILayoutOption s_Option = new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) => s_Option;
        public static GUILayoutOption Height(float height) => s_Option;
        public static GUILayoutOption MinWidth(float width) => s_Option;
        public static GUILayoutOption MinHeight(float height) => s_Option;
        public static GUILayoutOption MaxWidth(float width) => s_Option;
        public static GUILayoutOption MaxHeight(float height) => s_Option;
        public static GUILayoutOption ExpandWidth(bool expand) => s_Option;
        public static GUILayoutOption ExpandHeight(bool expand) => s_Option;
    }

    public class TextEditor
    {
        public string text { get; set; } = "";
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public bool multiline { get; set; }
        public string SelectedText
        {
            get { int a = Math.Min(cursorIndex, selectIndex), b = Math.Max(cursorIndex, selectIndex); a = Mathf.Clamp(a, 0, text.Length); b = Mathf.Clamp(b, 0, text.Length); return text.Substring(a, b - a); }
        }
        public void SelectAll() { cursorIndex = 0; selectIndex = text.Length; }
        public void SelectNone() { selectIndex = cursorIndex; }
        public void Copy() { GUIUtility.systemCopyBuffer = SelectedText; }
        public bool Paste()
        {
            var s = GUIUtility.systemCopyBuffer ?? "";
            if (s.Length == 0) return false;
            int a = Math.Min(cursorIndex, selectIndex), b = Math.Max(cursorIndex, selectIndex);
            text = text.Substring(0, a) + s + text.Substring(b);
            cursorIndex = selectIndex = a + s.Length;
            return true;
        }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(string.IsNullOrEmpty(userMessage) ? message : message + "\n" + userMessage) { }
    }
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string message, string user)
        {
            if (raiseExceptions) throw new AssertionException(message, user);
            Debug.LogAssertion(message + (string.IsNullOrEmpty(user) ? "" : "\n" + user));
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!(value == null || value is Object o && o == null)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are not equal. Expected: {expected} == {actual}", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are equal. Expected: {expected} != {actual}", message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 1E-05f, string message = null) { if (Math.Abs(expected - actual) > tolerance) Fail($"Values are not close enough. {expected} vs {actual}", message); }
    }
}
