// Stand-in for Unity's UnityEngine.Camera (not available here): only the members this project calls.
// Nothing is drawn; the projections are plain math on the camera's transform and Screen.width/height.
using System;
using System.Collections.Generic;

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
        public static Camera current => null; // set only while a camera renders, which never happens here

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
