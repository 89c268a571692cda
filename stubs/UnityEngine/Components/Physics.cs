// Stand-in for Unity's physics (UnityEngine: Rigidbody, colliders, Physics queries, CharacterController, Terrain;
// not available here): only the members this project calls. Colliders are their world bounds (axis-aligned boxes): the
// ray queries test those. Each fixed step EngineLoop calls Physics.Step: forces and gravity change the velocities of the
// non-kinematic bodies, which move by them and rest on the solid colliders below them; then the trigger and collision
// messages go out as Unity sends them. Bodies do not turn, bounce or push each other; a CharacterController moves only
// by its Move.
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

        // The forces added wait for the next physics step, which turns them into velocity by their mode: Force and
        // Acceleration act over the step, Impulse and VelocityChange at once (Force and Impulse divided by the mass).
        internal Vector3 m_Acceleration, m_VelocityChange;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass <= 0 ? 1f : mass;
            if (mode == ForceMode.Force) m_Acceleration += force / m;
            else if (mode == ForceMode.Acceleration) m_Acceleration += force;
            else if (mode == ForceMode.Impulse) m_VelocityChange += force / m;
            else m_VelocityChange += force;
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
                Vector3 e = lb.extents;
                var m = transform.localToWorldMatrix;
                // The box of the turned and scaled local box: each world half-extent sums the local ones along that row.
                return new Bounds(m.MultiplyPoint3x4(lb.center), 2f * new Vector3(
                    Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                    Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                    Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z));
            }
        }
        // In the physics scene: enabled, on an active object.
        internal bool Live => !m_Destroyed && enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
        // The Rigidbody the collider belongs to: on its object or a parent's.
        internal Rigidbody Body()
        {
            for (var t = transform; t != null; t = t.m_Parent)
                foreach (var c in t.m_GameObject.m_Components) if (c is Rigidbody rb && !rb.m_Destroyed) return rb;
            return null;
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
        // The object hit: the other collider's Rigidbody's object when it has one, as in Unity.
        public GameObject gameObject => transform != null ? transform.gameObject : null;
        public Transform transform => collider == null ? null : collider.Body() is Rigidbody body ? body.transform : collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    // The queries test the world bounds of the live colliders. As in Unity: a layer mask picks the colliders' layers (by
    // default all but "Ignore Raycast"), triggers are hit, and a collider the ray starts inside is not hit.
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var hit in Hits(origin, direction, maxDistance, layerMask))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Hits(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Raycast(start, end - start, out hitInfo, (end - start).magnitude, DefaultRaycastLayers);

        // The live colliders of the scene's objects (not of prefab assets, which are outside the scene).
        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var go in Object.s_GameObjects)
                foreach (var c in go.m_Components)
                    if (c is Collider collider && collider.Live) list.Add(collider);
            return list;
        }

        static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, Vector3.right, ref enter, ref exit, ref normal)
                    || !Slab(origin.y, d.y, b.min.y, b.max.y, Vector3.up, ref enter, ref exit, ref normal)
                    || !Slab(origin.z, d.z, b.min.z, b.max.z, Vector3.forward, ref enter, ref exit, ref normal)
                    || normal == Vector3.zero || enter > maxDistance) continue;   // no normal: the ray starts inside
                hits.Add(new RaycastHit { collider = c, distance = enter, point = origin + d * enter, normal = normal });
            }
            return hits;
        }

        // Narrows [enter, exit] to where the ray is between min and max on one axis; the face it enters last gives the normal.
        static bool Slab(float o, float d, float min, float max, Vector3 axis, ref float enter, ref float exit, ref Vector3 normal)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t0 = (min - o) / d, t1 = (max - o) / d;
            if (t0 > t1) (t0, t1) = (t1, t0);
            if (t0 > enter) { enter = t0; normal = d > 0 ? -axis : axis; }
            exit = Math.Min(exit, t1);
            return enter <= exit;
        }

        // ---- the physics step: each fixed step (EngineLoop, after FixedUpdate) ----
        static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        // Unity's default contact offset: colliders this close are in contact.
        const float ContactOffset = 0.01f;
        const float Friction = 0.6f;

        internal static void Step(float dt)
        {
            var all = LiveColliders();
            var bodies = new Rigidbody[all.Count];
            var bounds = new Bounds[all.Count];
            for (int i = 0; i < all.Count; i++) (bodies[i], bounds[i]) = (all[i].Body(), all[i].bounds);
            var moved = new Dictionary<Rigidbody, Vector3>();
            foreach (var go in Object.s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is Rigidbody rb && !rb.m_Destroyed)
                    {
                        if (!rb.isKinematic) Move(rb, dt, all, bodies, bounds, moved);
                        rb.m_Acceleration = rb.m_VelocityChange = Vector3.zero;
                    }
            }
            SendContacts(all, bodies, bounds, moved);
        }

        // Velocity from the step's forces, gravity and drag (the frozen axes stay still); the body moves by it, and where its
        // solid colliders meet the top of a solid collider below that does not move by the simulation (static, or of a
        // kinematic body; a top under their centre, crossed or touched in this step) it rests there: it goes no lower,
        // stops falling, and friction slows its sliding.
        static void Move(Rigidbody rb, float dt, List<Collider> all, Rigidbody[] bodies, Bounds[] bounds, Dictionary<Rigidbody, Vector3> moved)
        {
            Vector3 v = rb.velocity + rb.m_VelocityChange + rb.m_Acceleration * dt;
            if (rb.useGravity) v += Gravity * dt;
            if (rb.drag > 0f) v *= 1f / (1f + rb.drag * dt);
            var k = rb.constraints;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            Vector3 d = v * dt;
            Bounds own = default;
            bool solid = false;
            for (int i = 0; i < all.Count; i++)
                if (ReferenceEquals(bodies[i], rb) && !all[i].isTrigger)
                {
                    if (solid) own.Encapsulate(bounds[i]); else own = bounds[i];
                    solid = true;
                }
            if (solid)
            {
                float bottom = own.min.y, floor = float.NegativeInfinity;
                for (int j = 0; j < all.Count; j++)
                {
                    if (all[j].isTrigger || (object)bodies[j] != null && !bodies[j].isKinematic) continue;
                    Bounds o = bounds[j];
                    if (own.min.x + d.x >= o.max.x || own.max.x + d.x <= o.min.x || own.min.z + d.z >= o.max.z || own.max.z + d.z <= o.min.z) continue;
                    float top = o.max.y;
                    if (top <= own.center.y && top >= bottom + d.y && top > floor) floor = top;
                }
                if (floor > float.NegativeInfinity)
                {
                    d.y = Math.Max(d.y, floor - bottom);
                    if (v.y < 0f) v.y = 0f;
                    // Its weight on the support slows its sliding (Unity's default friction, 0.6).
                    float slide = (float)Math.Sqrt(v.x * v.x + v.z * v.z), stop = rb.useGravity ? Friction * -Gravity.y * dt : 0f;
                    if (slide > 0f && stop > 0f)
                    {
                        float keep = Math.Max(0f, slide - stop) / slide;
                        (v.x, v.z, d.x, d.z) = (v.x * keep, v.z * keep, d.x * keep, d.z * keep);
                    }
                }
            }
            rb.velocity = v;
            if (d == Vector3.zero) return;
            rb.transform.position += d;
            moved[rb] = d;
            for (int i = 0; i < all.Count; i++)
                if (ReferenceEquals(bodies[i], rb)) bounds[i].center += d;
        }

        // ---- contacts: after the bodies moved ----
        sealed class Contact { public bool trigger; public bool seen; }
        static readonly Dictionary<(Collider, Collider), Contact> s_Contacts = new Dictionary<(Collider, Collider), Contact>();

        // Two live colliders whose bounds overlap (or come within the contact offset; a body's colliders over the whole
        // way it moved in the step, so that a fast one does not pass through) are in contact when they are not parts of one
        // body and, as in Unity, for a trigger one of them has a Rigidbody or is a CharacterController, for a collision one
        // of them has a non-kinematic Rigidbody. Messages go to the behaviours (enabled or not, as in Unity) of each
        // collider's object and of its Rigidbody's object: OnTriggerEnter/Stay/Exit(other collider) when either is a
        // trigger, else OnCollisionEnter/Stay/Exit(Collision). A contact whose collider is disabled, deactivated or
        // destroyed ends without Exit.
        static void SendContacts(List<Collider> all, Rigidbody[] bodies, Bounds[] bounds, Dictionary<Rigidbody, Vector3> moved)
        {
            int n = all.Count;
            var min = new Vector3[n];
            var max = new Vector3[n];
            var moving = new List<int>();
            for (int i = 0; i < n; i++)
            {
                (min[i], max[i]) = (bounds[i].min, bounds[i].max);
                if ((object)bodies[i] != null && moved.TryGetValue(bodies[i], out var d))
                    (min[i], max[i]) = (Vector3.Min(min[i], min[i] - d), Vector3.Max(max[i], max[i] - d));
                if ((object)bodies[i] != null || all[i] is CharacterController) moving.Add(i);
            }
            const float s = ContactOffset;
            foreach (var c in s_Contacts.Values) c.seen = false;
            var events = new List<(string, Collider, Collider)>();
            var isMoving = new bool[n];
            foreach (int i in moving) isMoving[i] = true;
            foreach (int i in moving)
                for (int j = 0; j < n; j++)
                {
                    if (j == i || isMoving[j] && j < i || (object)bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])
                        || min[i].x > max[j].x + s || max[i].x + s < min[j].x || min[i].y > max[j].y + s || max[i].y + s < min[j].y
                        || min[i].z > max[j].z + s || max[i].z + s < min[j].z) continue;
                    Collider a = all[i], b = all[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j])) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (s_Contacts.TryGetValue(key, out var contact)) { contact.seen = true; events.Add((contact.trigger ? "OnTriggerStay" : "OnCollisionStay", key.Item1, key.Item2)); }
                    else { s_Contacts[key] = new Contact { trigger = trigger, seen = true }; events.Add((trigger ? "OnTriggerEnter" : "OnCollisionEnter", key.Item1, key.Item2)); }
                }
            foreach (var pair in new List<KeyValuePair<(Collider, Collider), Contact>>(s_Contacts))
            {
                if (pair.Value.seen) continue;
                s_Contacts.Remove(pair.Key);
                if (pair.Key.Item1.Live && pair.Key.Item2.Live)
                    events.Add((pair.Value.trigger ? "OnTriggerExit" : "OnCollisionExit", pair.Key.Item1, pair.Key.Item2));
            }
            foreach (var (message, a, b) in events)
            {
                Send(message, a, b);
                Send(message, b, a);
            }
        }

        static bool Dynamic(Rigidbody body) => (object)body != null && !body.isKinematic;

        static void Send(string message, Collider self, Collider other)
        {
            if (self.m_Destroyed || other.m_Destroyed) return;
            object arg = other;
            if (message.StartsWith("OnCollision"))
            {
                Bounds s = self.bounds, o = other.bounds;
                Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max), depth = hi - lo, gap = s.center - o.center;
                // The contact normal points from the other collider to this one along the axis of least overlap.
                Vector3 normal = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(gap.x < 0 ? -1 : 1, 0, 0)
                    : depth.y <= depth.z ? new Vector3(0, gap.y < 0 ? -1 : 1, 0) : new Vector3(0, 0, gap.z < 0 ? -1 : 1);
                Rigidbody mine = self.Body(), theirs = other.Body();
                arg = new Collision
                {
                    collider = other,
                    contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } },
                    relativeVelocity = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero)
                };
            }
            var body = self.Body();
            foreach (var go in body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject })
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) EngineLoop.SendMessage(mb, message, arg);
        }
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
