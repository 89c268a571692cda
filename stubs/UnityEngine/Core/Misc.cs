// Stand-in for Unity's smaller UnityEngine helpers (not available here): ColorUtility, RectTransformUtility, GeometryUtility,
// immediate-mode GUI (draws nothing; keeps clipboard and state), TextAsset, TextMesh, DynamicGI, UnityEngine.Assertions.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Colours come from an HTML hex string, with 3- and 4-digit forms doubled and 6-digit forms
    /// given full alpha, or from a name in a small table. Screen-point tests cast onto the rect's
    /// plane, and frustum planes are built from the camera's transform, field of view and clip
    /// distances. GUI, text and assertion types only hold values.
    /// </summary>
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
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class DynamicGI
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it updates the environment lighting.
        /// </summary>
        public static void UpdateEnvironment() { }
    }

    // ---- immediate-mode GUI: nothing is drawn, no control is ever pressed ----
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, ContextClick = 16, MouseEnterWindow = 20, MouseLeaveWindow = 21, TouchDown = 30, TouchUp = 31, TouchMove = 32, TouchEnter = 33, TouchLeave = 34, TouchStationary = 35 }

    public sealed class Event
    {
        static Event s_Current = new Event { type = EventType.Ignore };
        public static Event current { get => s_Current; set => s_Current = value ?? new Event { type = EventType.Ignore }; }
        public Event() { }
        public EventType type { get; set; }
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick;
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public class GUIUtility
    {
        public static int hotControl { get; set; }
        /// <summary>
        /// Kept only in this static string in this stub, unlike Unity, where it reads and writes
        /// the operating system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class GUI
    {
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, where it draws the texture inside the given
        /// rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayout
    {
        /// <summary>
        /// Draws and lays out nothing in this stub, unlike Unity, where GUILayout.Label shows the
        /// text and Space reserves the given room.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
    }

    public class TextEditor
    {
        public string text { get; set; } = "";
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public string SelectedText
        {
            get { int a = Math.Min(cursorIndex, selectIndex), b = Math.Max(cursorIndex, selectIndex); a = Mathf.Clamp(a, 0, text.Length); b = Mathf.Clamp(b, 0, text.Length); return text.Substring(a, b - a); }
        }
        public void SelectAll() { cursorIndex = 0; selectIndex = text.Length; }
        public void Copy() { GUIUtility.systemCopyBuffer = SelectedText; }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(string.IsNullOrEmpty(userMessage) ? message : message + "\n" + userMessage) { }
    }
}
