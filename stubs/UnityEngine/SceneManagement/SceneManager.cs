// Stand-in for Unity's UnityEngine.SceneManagement (not available here): only the members this project calls.
// Scene content is not written: a scene is a name and the root GameObjects created while it was active.
// Loading in Single mode destroys every root object that is not DontDestroyOnLoad and raises the events; the objects
// made while an added scene loads (its builder's) belong to that scene.
// No build-settings list exists: index 0 is the start scene "Startup", names get the next index on first use,
// and an unknown index n is "Scene<n>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    [Flags]
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        SceneManager.SceneData Data => SceneManager.Get(handle);

        public string name => Data?.name;
        public bool isLoaded => Data?.loaded ?? false;
        /// <summary>
        /// In this stub a scene is valid only while it is loaded. In Unity a scene that is still
        /// loading is valid but not yet loaded, so IsValid and isLoaded can differ there.
        /// </summary>
        public bool IsValid() => Data?.loaded ?? false;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            // An unloaded scene gives an empty list in this stub, unlike Unity, which throws an
            // ArgumentException saying the scene is not loaded.
            if (isLoaded) rootGameObjects.AddRange(SceneManager.RootsOf(handle));
        }

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name, path;
            public int buildIndex;
            public bool loaded;
        }

        static readonly List<string> buildScenes = new List<string> { "Startup" };
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly Dictionary<int, SceneData> known = new Dictionary<int, SceneData>();
        static readonly ConditionalWeakTable<GameObject, SceneData> owner = new ConditionalWeakTable<GameObject, SceneData>();
        static int nextHandle = 1;
        static SceneData active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            active = NewScene(buildScenes[0]);
            active.loaded = true;
            scenes.Add(active);
        }

        internal static SceneData Get(int handle) => known.TryGetValue(handle, out var s) ? s : null;

        static SceneData NewScene(string nameOrPath)
        {
            string name = Path.GetFileNameWithoutExtension(nameOrPath.Replace('\\', '/'));
            int index = BuildIndexOf(name);
            var data = new SceneData
            {
                handle = nextHandle++,
                name = name,
                path = "Assets/" + (nameOrPath.Contains("/") ? nameOrPath : "Scenes/" + name) + (nameOrPath.EndsWith(".unity") ? "" : ".unity"),
                buildIndex = index,
            };
            known[data.handle] = data;
            return data;
        }

        static int BuildIndexOf(string name)
        {
            int index = buildScenes.IndexOf(name);
            if (index >= 0) return index;
            if (name.StartsWith("Scene") && int.TryParse(name.Substring(5), out int n) && n >= buildScenes.Count)
            {
                while (buildScenes.Count < n) buildScenes.Add("Scene" + buildScenes.Count);
            }
            buildScenes.Add(name);
            return buildScenes.Count - 1;
        }

        // Objects made since the last sweep belong to the scene that was active meanwhile (Unity puts new objects in the active scene).
        static void Sweep()
        {
            if (active == null) return;
            foreach (var go in SceneObjects.LiveRoots())
            {
                if (SceneObjects.IsKept(go)) continue;
                if (!owner.TryGetValue(go, out _)) owner.Add(go, active);
            }
        }

        internal static List<GameObject> RootsOf(int handle)
        {
            Sweep();
            var roots = new List<GameObject>();
            foreach (var go in SceneObjects.LiveRoots())
                if (!SceneObjects.IsKept(go) && owner.TryGetValue(go, out var s) && s.handle == handle) roots.Add(go);
            return roots;
        }

        public static int sceneCount { get { int n = 0; foreach (var s in scenes) if (s.loaded) n++; return n; } }

        public static Scene GetActiveScene() => new Scene(active?.handle ?? 0);

        public static bool SetActiveScene(Scene scene)
        {
            var data = Get(scene.handle);
            if (data == null || !data.loaded) return false;
            if (data == active) return true;
            Sweep();
            var old = GetActiveScene();
            active = data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in scenes)
                if (s.loaded && (s.name == name || s.path == name || s.path == "Assets/" + name + ".unity")) return new Scene(s.handle);
            return default;
        }

        public static Scene CreateScene(string sceneName) => CreateScene(sceneName, default);
        /// <summary>
        /// A name that is already used by a loaded scene is accepted here and yields a second scene
        /// with that name, unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            Sweep();
            var data = NewScene(sceneName);
            data.buildIndex = -1;
            data.loaded = true;
            scenes.Add(data);
            return new Scene(data.handle);
        }

        // Synchronous load: like Unity, it takes effect at the start of the next frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var data = NewScene(sceneName);
            EngineLoop.Post(() => Activate(data, mode));
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var data = NewScene(sceneName);
            var op = new AsyncOperation();
            // Progress stops at 0.9 until allowSceneActivation is true, as in Unity.
            Action step = null;
            step = () =>
            {
                op.SetProgress(0.9f);
                if (!op.allowSceneActivation) return;
                EngineLoop.Updated -= step;
                Activate(data, mode);
                op.Finish();
            };
            EngineLoop.Updated += step;
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = Get(scene.handle);
            if (data == null || !data.loaded || sceneCount <= 1) return null;
            var op = new AsyncOperation();
            EngineLoop.Post(() => { Unload(data); op.Finish(); });
            return op;
        }

        static void Activate(SceneData data, LoadSceneMode mode)
        {
            Sweep();
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray())
                    if (s.loaded) Unload(s);
            data.loaded = true;
            scenes.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                active = data;
                activeSceneChanged?.Invoke(old, new Scene(data.handle));
                sceneLoaded?.Invoke(new Scene(data.handle), mode);
                return;
            }
            // An added scene's own objects (made by its builder, the first handler) belong to it; the active scene stays.
            var keep = active;
            active = data;
            try { sceneLoaded?.Invoke(new Scene(data.handle), mode); }
            finally { Sweep(); active = keep; }
        }

        static void Unload(SceneData data)
        {
            foreach (var go in RootsOf(data.handle)) SceneObjects.DestroyNow(go);
            data.loaded = false;
            scenes.Remove(data);
            if (active == data)
            {
                active = null;
                foreach (var s in scenes) if (s.loaded) { active = s; break; }
            }
            sceneUnloaded?.Invoke(new Scene(data.handle));
        }
    }

    // The live objects come from the UnityEngine.Object stand-in (stubs/UnityEngine/Core/Object.cs).
    static class SceneObjects
    {
        public static IEnumerable<GameObject> LiveRoots() => Object.RootGameObjects;
        public static bool IsKept(GameObject go) => Object.IsDontDestroyOnLoad(go);
        public static void DestroyNow(GameObject go) => Object.DestroyImmediate(go);
    }

    public struct CreateSceneParameters
    {
    }
}
