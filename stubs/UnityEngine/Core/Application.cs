// Stand-in for Unity's UnityEngine statics (not available here): Application, Debug, PlayerPrefs, Resources, Random, Screen, Input, Cursor, SystemInfo.
// Resources.Load reads the files under Resources/ beside the program (see Resources below).
// Paths live next to the program (AppContext.BaseDirectory): Data/, StreamingAssets/, PersistentData/ (or $PROGRAM_DATA), TemporaryCache/.
// platform is $PROGRAM_PLATFORM when it names a RuntimePlatform (WebGLPlayer), else this machine's desktop player.
// absoluteURL starts as $PROGRAM_URL (the link the program was opened with); OpenURL records into Application.OpenedUrls; PROGRAM_LOG=0 silences Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
        WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34,
        LinuxServer = 43, WindowsServer = 44, OSXServer = 45, VisionOS = 50
    }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public class Application
    {
        static string Dir(string sub) { var d = Path.Combine(AppContext.BaseDirectory, sub); return d.Replace('\\', '/').TrimEnd('/'); }
        public static string dataPath => Dir("Data");
        public static string streamingAssetsPath => Dir("StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PROGRAM_DATA");
                var d = string.IsNullOrEmpty(env) ? Dir("PersistentData") : env.Replace('\\', '/').TrimEnd('/');
                try { Directory.CreateDirectory(d); } catch { }
                return d;
            }
        }
        public static string absoluteURL { get; internal set; } = Environment.GetEnvironmentVariable("PROGRAM_URL") ?? "";
        public static event Action<string> deepLinkActivated;
        internal static void ActivateDeepLink(string url) { absoluteURL = url ?? ""; deepLinkActivated?.Invoke(absoluteURL); }

        public static bool isPlaying { get; internal set; } = true;
        /// <summary>
        /// Fixed at false in this stub, unlike Unity, where it is true while the game runs inside
        /// the editor.
        /// </summary>
        public static bool isEditor => false;
        // The player this program plays: PROGRAM_PLATFORM names one (e.g. WebGLPlayer, the browser build that runs on the
        // Mapbox map), else the desktop player of this machine.
        public static RuntimePlatform platform
        {
            get
            {
                if (Enum.TryParse(Environment.GetEnvironmentVariable("PROGRAM_PLATFORM"), out RuntimePlatform named)) return named;
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
        /// <summary>
        /// Only stored: nothing here paces frames by it, while Unity's player limits its frame rate
        /// to this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        internal static readonly List<string> OpenedUrls = new List<string>();
        internal static bool QuitRequested { get; private set; }
        internal static int ExitCode { get; private set; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static event Action unloading;

        internal static bool HasLogListeners => logMessageReceived != null || logMessageReceivedThreaded != null;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceivedThreaded?.Invoke(condition, stackTrace, type); } catch { }
            try { logMessageReceived?.Invoke(condition, stackTrace, type); } catch { }
        }

        /// <summary>
        /// No browser or other program is opened here, unlike Unity, which opens the URL.
        /// </summary>
        public static void OpenURL(string url) { lock (OpenedUrls) OpenedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => Quit(0);
        /// <summary>
        /// Quitting leaves the process running: once the wantsToQuit handlers agree, it only sets
        /// QuitRequested, ExitCode and isPlaying. Unity instead closes the player with that exit
        /// code.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            var w = wantsToQuit;
            var previous = System.Threading.SynchronizationContext.Current;   // the handlers run on the player loop's thread, as in Unity
            System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
            try { if (w != null) foreach (Func<bool> f in w.GetInvocationList()) if (!f()) return; }
            finally { System.Threading.SynchronizationContext.SetSynchronizationContext(previous); }
            QuitRequested = true; ExitCode = exitCode;
            EngineLoop.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
            unloading?.Invoke();
            PlayerPrefs.Save();
            isPlaying = false;
        }
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        void Log(LogType logType, object message);
        void LogException(Exception exception);
    }
    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType t) => logEnabled && (t == LogType.Exception || t <= filterLogType);
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Str(message)); }
        public void LogException(Exception exception) => LogException(exception, null);
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public class Debug
    {
        sealed class ConsoleHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                string msg = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
                Write(logType, msg, Application.HasLogListeners ? Environment.StackTrace : "");
            }
            public void LogException(Exception e, Object context) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
            static void Write(LogType type, string msg, string stack)
            {
                if (Environment.GetEnvironmentVariable("PROGRAM_LOG") != "0")
                {
                    var w = type == LogType.Log ? Console.Out : Console.Error;
                    w.WriteLine(type == LogType.Log ? msg : "[" + type + "] " + msg);
                    if (type == LogType.Exception && stack.Length > 0) w.WriteLine(stack.Split('\n')[0].TrimEnd());   // where it was thrown, as the player log shows
                }
                Application.RaiseLog(msg, stack, type);
            }
        }
        public static ILogger unityLogger { get; } = new Logger(new ConsoleHandler());
        static string Str(object o) => o == null ? "Null" : o is Object uo && Object.IsNull(uo) && !ReferenceEquals(uo, null) ? "null" : o.ToString();

        public static void Log(object message) => unityLogger.Log(LogType.Log, Str(message));
        /// <summary>
        /// The context argument of these overloads is dropped, where Unity passes it on to the
        /// logger.
        /// </summary>
        public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, Str(message));
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, Str(message));
        public static void LogError(object message) => unityLogger.Log(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, Str(message));
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
        public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, null, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, context, format, args);
        public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Error, context, format, args);
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, unlike Unity, which shows them in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        /// <summary>
        /// Prefs are kept in a JSON file under persistentDataPath, not in the platform store Unity
        /// uses, such as the registry on Windows. Only string getters and setters exist, while
        /// Unity also has int and float ones. Numbers read back from the file are held as int or
        /// float, so GetString gives the default for them.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        var o = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FilePath));
                        foreach (var p in o.Properties())
                        {
                            var v = p.Value;
                            s_Values[p.Name] = v.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (object)(int)v : v.Type == Newtonsoft.Json.Linq.JTokenType.Float ? (object)(float)v : (string)v;
                        }
                    }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                return s_Values;
            }
        }
        static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }
        static bool TryGet(string key, out object v) { lock (s_Lock) return Values.TryGetValue(key, out v); }
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => TryGet(key, out _);
        public static void DeleteAll() { lock (s_Lock) Values.Clear(); }
        public static void Save()
        {
            lock (s_Lock)
            {
                try { File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Values, Newtonsoft.Json.Formatting.Indented)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // The Resources folders of the game are files under Resources/ beside the program (the repository's Resources/,
    // copied to the build). Load("a/b") finds Resources/a/b.<extension>: a TextAsset is the file's text; a ScriptableObject
    // a new instance with its fields from a/b.json (JsonUtility); a GameObject the prefab of a/b.prefab.json (the
    // YooAsset stand-in's prefab data format), else a placeholder carrying the behaviour of its name; textures and
    // sprites blank placeholders (no pictures are shipped), an animation clip a placeholder of that name (its length is
    // the controller's). In a ScriptableObject's data a field of an asset type (a prefab, a component of one, a sprite, a
    // clip; also in lists and [Serializable] classes) names the asset by its Resources path, as the editor keeps the
    // reference. Anything else, or a missing text/data file, is null, as Unity gives for a missing path. An asset is
    // loaded once and then handed out again, as in Unity.
    public class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            lock (s_Loaded)
            {
                if (!s_Loaded.TryGetValue(key, out var asset) || asset == null)
                {
                    asset = Find(path, type);
                    if (asset != null) s_Loaded[key] = asset;
                }
                return asset;
            }
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path ?? "");
            string name = Path.GetFileName(file), dir = Path.GetDirectoryName(file);
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileName(f).IndexOf('.') == name.Length).OrderBy(f => f).ToArray() : new string[0];
            string prefab = files.FirstOrDefault(f => f.EndsWith(".prefab.json"));
            // A GameObject path with no prefab data still yields a placeholder rather than null,
            // where Unity returns null for a missing path.
            if (type == typeof(GameObject) || type == typeof(Object) && prefab != null)
                return (prefab != null ? YooAsset.PrefabData.Load(prefab, name) : null) ?? YooAsset.AssetFactory.Placeholder(name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = files.FirstOrDefault(f => f.EndsWith(".json") && f != prefab);
                if (json == null || type.IsAbstract) return null;
                var so = ScriptableObject.CreateInstance(type);
                string text = File.ReadAllText(json);
                JsonUtility.FromJsonOverwrite(text, so);
                References(so, Newtonsoft.Json.Linq.JToken.Parse(text));
                so.name = name;
                return so;
            }
            // Clips, textures and sprites come back as placeholders even when no file exists at
            // the path, unlike Unity, which gives null for a missing path.
            if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(Sprite))
            {
                var sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            if ((type == typeof(TextAsset) || type == typeof(Object)) && files.Length > 0)
                return new TextAsset(File.ReadAllText(files[0])) { name = name };
            return null;
        }

        // The asset-typed fields of a ScriptableObject's data (JsonUtility leaves them unset) get the assets their paths name.
        static void References(object target, Newtonsoft.Json.Linq.JToken data)
        {
            if (target == null || !(data is Newtonsoft.Json.Linq.JObject values)) return;
            for (var t = target.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (!Object.IsUnitySerialized(f) || !values.TryGetValue(f.Name, out var value)) continue;
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(target, Asset(value, f.FieldType));
                    else if (f.GetValue(target) is System.Collections.IList list && value is Newtonsoft.Json.Linq.JArray items)
                    {
                        var element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments().FirstOrDefault();
                        for (int i = 0; i < list.Count && i < items.Count; i++)
                            if (element != null && typeof(Object).IsAssignableFrom(element)) list[i] = Asset(items[i], element);
                            else References(list[i], items[i]);
                    }
                    else if (f.FieldType.IsDefined(typeof(SerializableAttribute), false)) References(f.GetValue(target), value);
                }
        }

        static Object Asset(Newtonsoft.Json.Linq.JToken path, Type type)
        {
            if (path.Type != Newtonsoft.Json.Linq.JTokenType.String) return null;
            if (typeof(Component).IsAssignableFrom(type)) return (Load((string)path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            return Load((string)path, type);
        }

        /// <summary>
        /// Loads at once and hands back an operation that is already done, where Unity loads in the
        /// background and finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => Done(new ResourceRequest { asset = Load(path, typeof(Object)) });
        /// <summary>
        /// Does nothing here, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => Done(new AsyncOperation());
        static T Done<T>(T op) where T : AsyncOperation { op.Finish(); return op; }
    }

    public class Random
    {
        static System.Random s_Random = new System.Random();
        public static float value => (float)s_Random.NextDouble();
        /// <summary>
        /// NextDouble stays below 1, so value and this Range never reach their upper end, while
        /// Unity's float versions include it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? s_Random.Next(minInclusive, maxExclusive) : minInclusive;
        public static Vector2 insideUnitCircle { get { var a = value * Mathf.PI * 2f; var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
    }
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public class Screen
    {
        /// <summary>
        /// The screen size is these numbers until SetResolution changes them, and the refresh rate
        /// is always 60. Unity instead reports the real window and display.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        /// <summary>
        /// preferredRefreshRate is ignored here, while Unity asks the display for it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public class Cursor
    {
        /// <summary>
        /// Only stored: no system cursor is shown, hidden or locked by these, unlike Unity.
        /// </summary>
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
