// Stand-in for Unity's UnityEngine.Camera (not available here): only the members this project calls.
// Nothing is drawn; the projections are plain math on the camera's transform and Screen.width/height. The render step
// of each frame (RenderStep) goes through the cameras and tells the renderers that come into or leave their view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { lock (all) all.Add(this); }

        static bool Live(Camera c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
        public static Camera main
        {
            get
            {
                lock (all)
                {
                    all.RemoveAll(c => (object)c == null || c == null);
                    foreach (var c in all) if (Live(c) && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }
        static Camera s_Current;
        // The camera rendering now; after the render step, the last one that rendered.
        public static Camera current => s_Current;
        public float depth { get; set; }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        public void Render() { }

        // The render step (EngineLoop, after LateUpdate): the enabled cameras of active objects in depth order, each the
        // current camera while it renders (nothing is drawn). A renderer (enabled, on an active object) is visible while
        // its bounds are in the view of one of them: one that comes into view gets OnBecameVisible, one that leaves every
        // view (or is disabled or deactivated) OnBecameInvisible, on the behaviours of its object, as Unity sends them.
        static readonly HashSet<Renderer> s_Visible = new HashSet<Renderer>();
        internal static void RenderStep()
        {
            List<Camera> cameras;
            lock (all) { all.RemoveAll(c => (object)c == null || c == null); cameras = all.FindAll(Live); }
            cameras = cameras.OrderBy(c => c.depth).ToList();
            var renderers = new List<Renderer>();
            foreach (var go in Object.s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is Renderer r && !r.m_Destroyed && r.enabled) renderers.Add(r);
            var seen = new HashSet<Renderer>();
            s_Current = null;
            foreach (var camera in cameras)
            {
                s_Current = camera;
                foreach (var r in renderers) if (!seen.Contains(r) && camera.Sees(r.bounds)) seen.Add(r);
            }
            foreach (var r in s_Visible.ToArray())
                if (!seen.Contains(r)) { s_Visible.Remove(r); Tell(r, "OnBecameInvisible"); }
            foreach (var r in seen)
                if (s_Visible.Add(r)) Tell(r, "OnBecameVisible");
        }

        static void Tell(Renderer r, string message)
        {
            if (r.m_Destroyed || r.gameObject == null) return;
            foreach (var c in r.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) EngineLoop.SendMessage(mb, message, null);
        }

        // Whether a world box is in the view (between the clip planes, inside the frustum's sides): not when all its corners
        // are outside one of the six planes.
        bool Sees(Bounds b)
        {
            var toLocal = Quaternion.Inverse(transform.rotation);
            Vector3 origin = transform.position, e = b.extents;
            float tx = orthographic ? orthographicSize * aspect : TanHalf * aspect, ty = orthographic ? orthographicSize : TanHalf;
            int outNear = 0, outFar = 0, outLeft = 0, outRight = 0, outDown = 0, outUp = 0;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = toLocal * (b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z) - origin);
                float w = orthographic ? 1f : p.z;
                if (p.z < nearClipPlane) outNear++;
                if (p.z > farClipPlane) outFar++;
                if (p.x < -tx * w) outLeft++;
                if (p.x > tx * w) outRight++;
                if (p.y < -ty * w) outDown++;
                if (p.y > ty * w) outUp++;
            }
            return outNear < 8 && outFar < 8 && outLeft < 8 && outRight < 8 && outDown < 8 && outUp < 8;
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // Viewport (0..1, 0..1, distance) to world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
            Vector3 local = orthographic
                ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z)
                : new Vector3(nx * TanHalf * aspect * v.z, ny * TanHalf * v.z, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f, (local.y / orthographicSize + 1f) / 2f, local.z);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3((local.x / (z * TanHalf * aspect) + 1f) / 2f, (local.y / (z * TanHalf) + 1f) / 2f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir.normalized);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }
}
