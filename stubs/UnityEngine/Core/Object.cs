// Stand-in for Unity's UnityEngine object model (not available here): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
// Internals other stand-ins use (H-net's SceneManager):
//   Object.AllGameObjects                  every live GameObject (roots and children), in creation order
//   Object.RootGameObjects                 the live GameObjects without a parent
//   Object.IsDontDestroyOnLoad(GameObject)  true when the object's root was given to DontDestroyOnLoad
//   Object.DestroyImmediate(obj) / Object.Destroy(obj) as in Unity (Destroy runs at the end of the frame, EngineLoop.Tick)
//   Time.OnLevelLoaded()                   restarts Time.timeSinceLevelLoad
// Hooks a stand-in component may override: Component.OnAddedToGameObject() (after AddComponent), Object.OnDestroyed()
// (when destroyed), Behaviour.OnEnabledChanged() (after enabled changes). MonoBehaviour magic methods (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit/Pause/Focus) are found by name, private ones too.
// Instantiate calls ISerializationCallbackReceiver.OnAfterDeserialize on the copy's components once their fields are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public class Object
    {
        // Unity's Mono runtime carries the legacy code pages (gb2312 ...) that the game reads text with.
        static Object() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        static int s_NextId;
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        int m_InstanceID;
        string m_Name = "";
        internal bool m_Destroyed;
        internal static IEnumerable<GameObject> RootGameObjects => s_GameObjects.Where(g => !g.m_Destroyed && g.transform.parent == null).ToArray();
        internal static bool IsDontDestroyOnLoad(GameObject go) => go != null && s_DontDestroy.Contains(go.transform.root.gameObject);

        public virtual string name { get => m_Name ?? ""; set => m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID()
        {
            if (m_InstanceID == 0) System.Threading.Interlocked.CompareExchange(ref m_InstanceID, System.Threading.Interlocked.Decrement(ref s_NextId), 0);
            return m_InstanceID;
        }
        public override int GetHashCode() => GetInstanceID();
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => CloneObject(original, null, false, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)CloneObject(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)CloneObject(original, null, true, position, rotation);

        static Object CloneObject(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = CloneLoose(original);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { s_ScriptableObjects.Add(so); so.InitInstance(); }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneHierarchy(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
            foreach (var receiver in map.Values.OfType<ISerializationCallbackReceiver>()) receiver.OnAfterDeserialize();   // the copy is deserialized
            var t = clone.transform;
            if (parent != null) t.SetParentQuiet(parent, worldStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var go in map.Values.OfType<GameObject>()) s_GameObjects.Add(go);
            GameObject.RefreshTree(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var st = src.transform;
            var t = st is RectTransform srt ? new RectTransform() : new Transform();
            var go = new GameObject(src.name, t, false) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags, isStatic = src.isStatic };
            go.m_ActiveSelf = src.activeSelf;
            t.CopyLocalFrom(st);
            map[src] = go; map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)CreateInstance(c.GetType());
                nc.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.enabled;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) EngineLoop.Register(mb);
                map[c] = nc;
            }
            foreach (var child in st.m_Children.ToArray())
            {
                if (child.gameObject.m_Destroyed) continue;
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.m_Parent = t; t.m_Children.Add(cc.transform);
            }
            return go;
        }

        static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        static Object CloneLoose(Object original)
        {
            var copy = (Object)CreateInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object> { [original] = copy });
            return copy;
        }

        // Fields below the engine's own base classes are copied as Unity serializes them (public or [SerializeField], deep for
        // lists, arrays, [Serializable] dictionaries and classes); the other fields of stand-in types (UnityEngine, TMPro ...) and auto-property
        // backing fields are copied member-wise. References into the original hierarchy are re-pointed onto the copy.
        static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly string[] s_StandInNamespaces = { "UnityEngine", "TMPro", "Mirror", "DG.Tweening" };

        static FieldInfo[] CopyableFields(Type type)
        {
            lock (s_FieldCache)
            {
                if (s_FieldCache.TryGetValue(type, out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized) list.Add(f);
                return s_FieldCache[type] = list.ToArray();
            }
        }

        internal static bool IsUnitySerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true));

        // A type Unity does not serialize (a dictionary, a delegate, a SyncList ...) keeps what the copy's constructor made.
        static bool UnitySerializes(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return UnitySerializes(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerializes(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        // Unity's serializer never leaves a serialized field of a new component null: strings are empty, arrays and lists
        // empty, and [Serializable] classes (UnityEvent among them) made.
        internal static void FillSerializedDefaults(object o, int depth)
        {
            if (depth > 4) return;
            foreach (var f in CopyableFields(o.GetType()))
            {
                var t = f.FieldType;
                if (IsStandIn(f.DeclaringType) || !IsUnitySerialized(f) || !UnitySerializes(t) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract && !t.ContainsGenericParameters)
                {
                    var v = CreateInstance(t);
                    if (!(v is IEnumerable)) FillSerializedDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        static bool IsStandIn(Type t) { var ns = t.Namespace ?? ""; foreach (var p in s_StandInNamespaces) if (ns == p || ns.StartsWith(p + ".")) return true; return false; }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in CopyableFields(from.GetType()))
            {
                var v = f.GetValue(from);
                if (IsStandIn(f.DeclaringType) || (IsUnitySerialized(f) && UnitySerializes(f.FieldType))) f.SetValue(to, CopyValue(v, map, 0));
                else if (f.Name.EndsWith("k__BackingField") && (v == null || v is string || v is Object || f.FieldType.IsValueType)) f.SetValue(to, CopyValue(v, map, 0));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || depth > 16) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is Delegate) return v;
            if (t.IsValueType) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d && t.IsDefined(typeof(SerializableAttribute), false))
            {
                var nd = (IDictionary)CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                var n = CreateInstance(t);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so assets are destroyed as readily as
        /// scene objects; Unity refuses to destroy an asset through DestroyImmediate unless this
        /// flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: go.DestroyGameObject(); break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component c: c.DestroyComponent(); break;
                case ScriptableObject so:
                    EngineLoop.CallMagic(so, "OnDisable"); EngineLoop.CallMagic(so, "OnDestroy");
                    so.m_Destroyed = true; s_ScriptableObjects.Remove(so); break;
                default: obj.OnDestroyed(); obj.m_Destroyed = true; break;
            }
        }
        internal virtual void OnDestroyed() { }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            s_DontDestroy.Add(go.transform.root.gameObject);
        }

        // ---- Find ----
        static IEnumerable<Object> AllObjects(bool includeInactive)
        {
            foreach (var go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !includeInactive && !go.activeInHierarchy) continue;
                yield return go;
                foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed) yield return c;
            }
            foreach (var so in s_ScriptableObjects.ToArray()) if (!so.m_Destroyed) yield return so;
        }
        public static T FindObjectOfType<T>() where T : Object => AllObjects(false).OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => AllObjects(false).OfType<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => AllObjects(includeInactive).OfType<T>().ToArray();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Transform(), true) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform transform, bool register)
        {
            this.name = name;
            m_Transform = transform;
            transform.m_GameObject = this;
            m_Components.Add(transform);
            if (register) s_GameObjects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed) return false;
                return !m_Destroyed;
            }
        }
        public bool isStatic { get; set; }
        public int layer { get; set; }
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshTree(this);
        }

        // Brings every MonoBehaviour in the subtree in line with its active/enabled state (Awake, OnEnable, OnDisable).
        internal static void RefreshTree(GameObject root)
        {
            if (IsNull(root)) return;
            foreach (var c in root.m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.RefreshState();
            foreach (var child in root.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        internal void DestroyGameObject()
        {
            if (m_Destroyed) return;
            var parent = m_Transform.m_Parent;
            // OnDisable for the live behaviours, then OnDestroy, children included.
            var all = new List<GameObject>(); Collect(this, all);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_EnabledState) { mb.m_EnabledState = false; EngineLoop.CallMagic(mb, "OnDisable"); }
            foreach (var go in all)
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); if (mb.m_Awoken) EngineLoop.CallMagic(mb, "OnDestroy"); }
                    c.OnDestroyed();
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                s_GameObjects.Remove(go);
                s_DontDestroy.Remove(go);
            }
            if (parent != null) parent.m_Children.Remove(m_Transform);
        }
        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.m_Transform.m_Children) Collect(c.m_GameObject, list);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            // On a destroyed GameObject this stub returns null quietly, unlike Unity, which throws
            // a MissingReferenceException.
            if (m_Destroyed) return null;
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform)) return MakeRectTransform();
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type '" + componentType.Name + "'");
                return null;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                var existing = GetComponent(componentType);
                if (existing != null) return existing;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            FillSerializedDefaults(c, 0);
            c.m_GameObject = this;
            m_Components.Add(c);
            c.OnAddedToGameObject();
            if (c is MonoBehaviour mb) { EngineLoop.Register(mb); mb.RefreshState(); }
            return c;
        }

        RectTransform MakeRectTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            var old = m_Transform;
            rt = new RectTransform { m_GameObject = this };
            rt.CopyLocalFrom(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) { int i = old.m_Parent.m_Children.IndexOf(old); old.m_Parent.m_Children[i] = rt; }
            foreach (var ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            old.m_Children.Clear();
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            rt.localPosition = old.m_LocalPosition;
            return rt;
        }

        internal static bool Live(Component c) => c != null && !c.m_Destroyed;
        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && Live(c)) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && Live(c)) return c; return null; }
        public T[] GetComponents<T>() => m_Components.Where(Live).OfType<T>().ToArray();

        IEnumerable<Component> Descendants(bool includeInactive)
        {
            if (m_Destroyed || !includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_Components.ToArray()) if (Live(c)) yield return c;
            foreach (var ch in m_Transform.m_Children.ToArray())
                foreach (var c in ch.m_GameObject.Descendants(includeInactive)) yield return c;
        }
        IEnumerable<Component> Ancestors(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray()) if (Live(c)) yield return c;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Descendants(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => Ancestors(includeInactive).OfType<T>().FirstOrDefault();

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/');
                int i = parts.IndexOf('/');
                string rootName = i < 0 ? parts : parts.Substring(0, i);
                foreach (var go in s_GameObjects.ToArray())
                {
                    if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    if (i < 0) return go;
                    var t = go.m_Transform.Find(parts.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in s_GameObjects.ToArray()) if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException. Any string counts as a tag here.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in s_GameObjects.ToArray()) if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => s_GameObjects.Where(go => !go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy).ToArray();
        /// <summary>
        /// This stub gives a bare GameObject named after the primitive type, with only its
        /// Transform. Unity also adds a MeshFilter with the primitive's mesh, a MeshRenderer and a
        /// matching collider, so code that looks for those components gets null here.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject?.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject != null && m_GameObject.CompareTag(tag);
        internal virtual void OnAddedToGameObject() { }

        internal void DestroyComponent()
        {
            if (m_Destroyed) return;
            if (this is MonoBehaviour mb)
            {
                if (mb.m_EnabledState) { mb.m_EnabledState = false; EngineLoop.CallMagic(mb, "OnDisable"); }
                mb.StopAllCoroutines(); mb.CancelInvoke();
                if (mb.m_Awoken) EngineLoop.CallMagic(mb, "OnDestroy");
            }
            OnDestroyed();
            m_Destroyed = true;
            m_GameObject?.m_Components.Remove(this);
        }

        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default;
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChanged(); }
        }
        // As in Unity, a script counts only from its OnEnable until its OnDisable (not yet while its object is being activated).
        public bool isActiveAndEnabled => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && (!(this is MonoBehaviour mb) || mb.m_EnabledState);
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledState;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<EngineLoop.Invocation> m_Invokes = new List<EngineLoop.Invocation>();
        System.Threading.CancellationTokenSource m_DestroyCts;
        internal override void OnDestroyed() { m_DestroyCts?.Cancel(); }

        public static void print(object message) => Debug.Log(message);

        internal override void OnEnabledChanged() => RefreshState();

        internal void RefreshState()
        {
            if (m_Destroyed || m_GameObject == null) return;
            bool goActive = m_GameObject.activeInHierarchy;
            if (goActive && !m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.CallMagic(this, "Awake");
                if (m_Destroyed || m_GameObject == null) return;
                goActive = m_GameObject.activeInHierarchy;
            }
            bool want = goActive && enabled && m_Awoken;
            if (want && !m_EnabledState) { m_EnabledState = true; EngineLoop.CallMagic(this, "OnEnable"); }
            else if (!want && m_EnabledState) { m_EnabledState = false; EngineLoop.CallMagic(this, "OnDisable"); }
            if (!m_GameObject.activeInHierarchy) StopAllCoroutines();
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            if (r == null) return null;
            if (m_Destroyed || !m_GameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            return EngineLoop.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) => m_Invokes.Add(new EngineLoop.Invocation { method = methodName, time = Time.time + Math.Max(0f, time), repeat = -1f });
        /// <summary>
        /// A repeat rate of zero or less is clamped to 0.0001 seconds in this stub, unlike Unity,
        /// which throws a UnityException when the rate is not larger than 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => m_Invokes.Add(new EngineLoop.Invocation { method = methodName, time = Time.time + Math.Max(0f, time), repeat = Math.Max(0.0001f, repeatRate) });
        public void CancelInvoke() => m_Invokes.Clear();
        public void CancelInvoke(string methodName) => m_Invokes.RemoveAll(i => i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        internal void InitInstance() { EngineLoop.CallMagic(this, "Awake"); EngineLoop.CallMagic(this, "OnEnable"); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            s_ScriptableObjects.Add(so);
            so.InitInstance();
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
