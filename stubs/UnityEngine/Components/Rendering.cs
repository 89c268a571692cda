// Stand-in for Unity's renderers, meshes, materials, shaders, lights and effects (UnityEngine, not available here):
// only the members this project calls. They keep their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        // Any shader name is known: the shader only carries its name here.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (found)
            {
                if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        // Instantiate copies a stand-in field by field; the property tables are copied for the copy on its first use.
        sealed class Props
        {
            internal readonly Material owner;
            internal readonly Dictionary<string, Color> colors;
            internal readonly Dictionary<string, Texture> textures;
            internal readonly Dictionary<string, float> floats;
            internal Props(Material owner, Props from = null)
            {
                this.owner = owner;
                colors = from == null ? new Dictionary<string, Color>() : new Dictionary<string, Color>(from.colors);
                textures = from == null ? new Dictionary<string, Texture>() : new Dictionary<string, Texture>(from.textures);
                floats = from == null ? new Dictionary<string, float>() : new Dictionary<string, float>(from.floats);
            }
        }
        Props p;
        Props P => p != null && ReferenceEquals(p.owner, this) ? p : (p = new Props(this, p));

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        // A material asset of a package (YooAsset's asset factory makes one by this constructor).
        Material() { }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            p = new Props(this, source.P);
        }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => P.colors[name] = value;
        public Color GetColor(string name) => P.colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => P.textures[name] = value;
        public Texture GetTexture(string name) => P.textures.TryGetValue(name, out var t) ? t : null;
        public void SetFloat(string name, float value) => P.floats[name] = value;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        // Normals only light the mesh, and nothing is drawn here.
        public void RecalculateNormals() { }
        /// <summary>
        /// Unity gives the instance its own copy of the mesh data, while this copy shares the
        /// source's triangle and uv arrays, so a change made inside one of those arrays shows in
        /// both meshes.
        /// </summary>
        internal Mesh Copy() => new Mesh { name = name + " Instance", verts = verts, triangles = triangles, uv = uv, bounds = bounds };

        // Unity's built-in primitive meshes by name (prefab data naming "Cube"): the unit cube around the origin (its bounds,
        // all that is read here); else null.
        internal static Mesh Builtin(string name) => name == "Cube" ? new Mesh { name = name, bounds = new Bounds(Vector3.zero, Vector3.one) } : null;
    }

    public class MeshFilter : Component
    {
        Mesh shared, instance;
        public Mesh sharedMesh { get => shared; set { shared = value; instance = null; } }
        public Mesh mesh
        {
            get
            {
                if (instance == null && shared != null) { instance = shared.Copy(); shared = instance; }
                return instance ?? shared;
            }
            set { shared = instance = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced; // a copy made by Instantiate makes its own instances again
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = value ?? new Material[0]; instanced = false; } }
        // The first read of material(s) gives this renderer its own copies, as Unity does.
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = value ?? new Material[0]; instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
            instanced = true;
        }

        protected virtual Bounds LocalMeshBounds()
        {
            var f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }
        // World-space box around the mesh's local bounds.
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalMeshBounds();
                Vector3 c = lb.center, e = lb.extents;
                var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        protected override Bounds LocalMeshBounds() => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        protected override Bounds LocalMeshBounds() => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime { get; set; } = 5f;
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public enum LODFadeMode { None, CrossFade, SpeedTree }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
            fadeTransitionWidth = 0f;
        }
    }

    public class LODGroup : Component
    {
        LOD[] lods = new LOD[0];
        public bool enabled { get; set; } = true;
        public LODFadeMode fadeMode { get; set; }
        public bool animateCrossFading { get; set; }
        public float size { get; set; } = 1f;
        public void SetLODs(LOD[] scriptingLODs) => lods = (LOD[])scriptingLODs.Clone();
        /// <summary>
        /// Unity recomputes the group's bounding region from its renderers here, while this stub
        /// does nothing and size keeps the value last set.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public static class Graphics
    {
        // No GPU: the copy is not drawn. The destination keeps its own (blank) content.
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Unity draws these lines and boxes in the Scene view, while here the calls do nothing and
        /// only color keeps a value.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }
}
