// Stand-in for Unity's physics (UnityEngine: Rigidbody, colliders, Physics queries, CharacterController, Terrain;
// not available here): only the members this project calls. Bodies keep their state; nothing is simulated,
// and the queries find nothing because no physics scene exists.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float sleepThreshold { get; set; } = 0.005f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool automaticCenterOfMass { get; set; } = true;
        public bool automaticInertiaTensor { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Impulse and VelocityChange change the kept velocity; continuous forces need the simulation, which does not run.
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Impulse) velocity += force / (mass <= 0 ? 1f : mass);
            else if (mode == ForceMode.VelocityChange) velocity += force;
        }
        public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force), ForceMode.Force);
        // Turning needs the inertia tensor of the simulated body, which does not exist here.
        public void AddTorque(Vector3 torque, ForceMode mode) { }
        public void AddRelativeTorque(float x, float y, float z) { }
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        protected virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds();
                Vector3 c = lb.center, e = lb.extents;
                var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        protected override Bounds LocalBounds() => new Bounds(center, Vector3.one * radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Bounds LocalBounds()
        {
            float d = radius * 2f, l = Math.Max(height, d);
            return new Bounds(center, new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        protected override Bounds LocalBounds() => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    // No physics scene exists here, so every query finds nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => new RaycastHit[0];
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }
        // Nothing collides here: the move is taken whole.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }
        protected override Bounds LocalBounds() => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
    }

    public class ControllerColliderHit
    {
        public Vector3 point { get; set; }
    }

    public struct TreeInstance
    {
        public Vector3 position;
    }
    public class DetailPrototype { }
    public class SplatPrototype { }

    // Heights (0..1 of size.y), alphamaps and detail layers are kept in arrays.
    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        float[,,] alphas = new float[512, 512, 0];
        int[][,] details = new int[0][,];
        int detailRes = 1024;
        public int heightmapResolution { get => heights.GetLength(0); set { int r = Math.Max(1, value); heights = new float[r, r]; } }
        public int baseMapResolution { get; set; } = 1024;
        public int alphamapResolution { get => alphas.GetLength(0); set => alphas = new float[value, value, alphas.GetLength(2)]; }
        public int alphamapWidth => alphas.GetLength(1);
        public int alphamapHeight => alphas.GetLength(0);
        public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
        public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];
        public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];
        DetailPrototype[] detailProtos = new DetailPrototype[0];
        public DetailPrototype[] detailPrototypes
        {
            get => detailProtos;
            set { detailProtos = value ?? new DetailPrototype[0]; Array.Resize(ref details, detailProtos.Length); for (int i = 0; i < details.Length; i++) details[i] ??= new int[detailRes, detailRes]; }
        }
        public int detailWidth => detailRes;
        public int detailHeight => detailRes;
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
        {
            detailRes = detailResolution;
            for (int i = 0; i < details.Length; i++) details[i] = new int[detailRes, detailRes];
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var r = new float[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
            return r;
        }
        public void SetHeights(int xBase, int yBase, float[,] h)
        {
            for (int y = 0; y < h.GetLength(0); y++) for (int x = 0; x < h.GetLength(1); x++) heights[yBase + y, xBase + x] = Math.Clamp(h[y, x], 0f, 1f);
        }
        // x and y are normalised 0..1 over the terrain; the result is in world units.
        public float GetInterpolatedHeight(float x, float y)
        {
            int n = heightmapResolution - 1;
            if (n <= 0) return heights[0, 0] * size.y;
            float fx = Math.Clamp(x, 0f, 1f) * n, fy = Math.Clamp(y, 0f, 1f) * n;
            int x0 = Math.Min((int)fx, n - 1), y0 = Math.Min((int)fy, n - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = heights[y0, x0] + (heights[y0, x0 + 1] - heights[y0, x0]) * tx;
            float b = heights[y0 + 1, x0] + (heights[y0 + 1, x0 + 1] - heights[y0 + 1, x0]) * tx;
            return (a + (b - a) * ty) * size.y;
        }
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            int layers = alphas.GetLength(2);
            var r = new float[height, width, layers];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int k = 0; k < layers; k++) r[j, i, k] = alphas[y + j, x + i, k];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (map.GetLength(2) != alphas.GetLength(2)) alphas = new float[alphas.GetLength(0), alphas.GetLength(1), map.GetLength(2)];
            for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++) for (int k = 0; k < map.GetLength(2); k++) alphas[y + j, x + i, k] = map[j, i, k];
        }
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            var r = new int[height, width];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) r[j, i] = details[layer][yBase + j, xBase + i];
            return r;
        }
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++) details[layer][yBase + j, xBase + i] = map[j, i];
        }
    }

    public class Terrain : Behaviour
    {
        static readonly List<Terrain> all = new List<Terrain>();
        public Terrain() { lock (all) all.Add(this); }
        public static Terrain activeTerrain
        {
            get
            {
                lock (all)
                {
                    all.RemoveAll(t => t == null);
                    foreach (var t in all) if (t.enabled && t.gameObject.activeInHierarchy) return t;
                }
                return null;
            }
        }
        public TerrainData terrainData { get; set; }
        public void Flush() { }
        // Height of the terrain surface under a world position, relative to the terrain's own height.
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            Vector3 p = worldPosition - transform.position, s = terrainData.size;
            return terrainData.GetInterpolatedHeight(s.x == 0 ? 0 : p.x / s.x, s.z == 0 ? 0 : p.z / s.z);
        }
        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            var go = new GameObject("Terrain");
            go.AddComponent<Terrain>().terrainData = assignTerrain;
            go.AddComponent<TerrainCollider>().terrainData = assignTerrain;
            return go;
        }
    }
}
