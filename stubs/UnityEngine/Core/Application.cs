// Stand-in for Unity's UnityEngine statics (not available here): Application, Debug, PlayerPrefs, Resources, Random, Screen, Input, Cursor, SystemInfo.
// Paths live next to the program (AppContext.BaseDirectory): Data/, StreamingAssets/, PersistentData/ (or $PROGRAM_DATA), TemporaryCache/.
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
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Hindi, Unknown }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum ApplicationSandboxType { Unknown, NotSandboxed, Sandboxed, SandboxBroken }
    public enum StackTraceLogType { None, ScriptOnly, Full }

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
        public static string temporaryCachePath { get { var d = Dir("TemporaryCache"); try { Directory.CreateDirectory(d); } catch { } return d; } }
        public static string consoleLogPath => "";
        public static string absoluteURL { get; internal set; } = Environment.GetEnvironmentVariable("PROGRAM_URL") ?? "";
        public static event Action<string> deepLinkActivated;
        internal static void ActivateDeepLink(string url) { absoluteURL = url ?? ""; deepLinkActivated?.Invoke(absoluteURL); }

        public static bool isPlaying { get; internal set; } = true;
        public static bool isEditor => false;
        public static bool isBatchMode => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isConsolePlatform => false;
        public static bool isFocused { get; internal set; } = true;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
        public static SystemLanguage systemLanguage => CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
        public static NetworkReachability internetReachability => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string version { get; internal set; } = "1.0";
        public static string productName { get; internal set; } = "Program";
        public static string companyName { get; internal set; } = "DefaultCompany";
        public static string identifier { get; internal set; } = "com.DefaultCompany.Program";
        public static string unityVersion => "2021.3.0f1";
        public static string buildGUID => "";
        public static string cloudProjectId => "";
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static ApplicationSandboxType sandboxType => ApplicationSandboxType.NotSandboxed;
        internal static readonly List<string> OpenedUrls = new List<string>();
        internal static bool QuitRequested { get; private set; }
        internal static int ExitCode { get; private set; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static event Action unloading;
        public static event Action<bool> focusChanged;
        public static event Action lowMemory;
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static bool HasLogListeners => logMessageReceived != null || logMessageReceivedThreaded != null;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceivedThreaded?.Invoke(condition, stackTrace, type); } catch { }
            try { logMessageReceived?.Invoke(condition, stackTrace, type); } catch { }
        }

        public static void OpenURL(string url) { lock (OpenedUrls) OpenedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            var w = wantsToQuit;
            if (w != null) foreach (Func<bool> f in w.GetInvocationList()) if (!f()) return;
            QuitRequested = true; ExitCode = exitCode;
            EngineLoop.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
            unloading?.Invoke();
            PlayerPrefs.Save();
            isPlaying = false;
        }
        public static void Unload() => Quit();
        internal static void SetFocus(bool focus) { isFocused = focus; focusChanged?.Invoke(focus); EngineLoop.Broadcast("OnApplicationFocus", focus); }
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => true;
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback cb) => false;
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
        public static bool HasUserAuthorization(UserAuthorization mode) => false;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }
    }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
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
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Str(message)); }
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + Str(message));
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + Str(message));
        public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + Str(message));
        public void LogException(Exception exception) => LogException(exception, null);
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
        public void LogFormat(LogType logType, string format, params object[] args) => LogFormat(logType, null, format, args);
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
                }
                Application.RaiseLog(msg, stack, type);
            }
        }
        public static ILogger unityLogger { get; } = new Logger(new ConsoleHandler());
        public static ILogger logger => unityLogger;
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        static string Str(object o) => o == null ? "Null" : o is Object uo && Object.IsNull(uo) && !ReferenceEquals(uo, null) ? "null" : o.ToString();

        public static void Log(object message) => unityLogger.Log(LogType.Log, Str(message));
        public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, Str(message));
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, Str(message));
        public static void LogError(object message) => unityLogger.Log(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, Str(message));
        public static void LogAssertion(object message) => unityLogger.Log(LogType.Assert, Str(message));
        public static void LogAssertion(object message, Object context) => unityLogger.Log(LogType.Assert, Str(message));
        public static void LogException(Exception exception) => unityLogger.LogException(exception);
        public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, null, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Log, context, format, args);
        public static void LogFormat(LogType logType, LogOption logOptions, Object context, string format, params object[] args) => unityLogger.LogFormat(logType, context, format, args);
        public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, null, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, context, format, args);
        public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, null, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Error, context, format, args);
        public static void LogAssertionFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Assert, null, format, args);
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, Str(message)); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) unityLogger.Log(LogType.Assert, Str(message)); }
        public static void Assert(bool condition, string message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) unityLogger.LogFormat(LogType.Assert, null, format, args); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
    }
    public enum LogOption { None = 0, NoStacktrace = 1 }

    public class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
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
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => TryGet(key, out _);
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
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

    // There are no built-in assets here: Load finds nothing and returns null, as Unity does for a missing path.
    public class Resources
    {
        public static Object Load(string path) => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static T Load<T>(string path) where T : Object => null;
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] LoadAll(string path, Type systemTypeInstance) => new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static ResourceRequest LoadAsync(string path) => Done(new ResourceRequest());
        public static ResourceRequest LoadAsync(string path, Type type) => Done(new ResourceRequest());
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => Done(new ResourceRequest());
        public static T GetBuiltinResource<T>(string path) where T : Object => null;
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfType(type, true);
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => Done(new AsyncOperation());
        static T Done<T>(T op) where T : AsyncOperation { op.Finish(); return op; }
    }

    public class Random
    {
        static System.Random s_Random = new System.Random();
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        public static int seed { set => InitState(value); }
        public static float value => (float)s_Random.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? s_Random.Next(minInclusive, maxExclusive) : minInclusive;
        public static Vector2 insideUnitCircle { get { var a = value * Mathf.PI * 2f; var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
        public static Vector3 onUnitSphere { get { var z = Range(-1f, 1f); var a = value * Mathf.PI * 2f; var r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); } }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Quaternion rotationUniform => rotation;
        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin = 0f, float saturationMax = 1f, float valueMin = 0f, float valueMax = 1f)
            => Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax));
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static float brightness { get; set; } = 1f;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static bool showCursor { get => Cursor.visible; set => Cursor.visible = value; }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); fullScreenMode = mode; }
        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate) => SetResolution(width, height, mode);
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }
    public class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        static string s_Id;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                var f = Path.Combine(Application.persistentDataPath, "device-id.txt");
                try { if (File.Exists(f)) return s_Id = File.ReadAllText(f).Trim(); } catch { }
                s_Id = Guid.NewGuid().ToString("N");
                try { File.WriteAllText(f, s_Id); } catch { }
                return s_Id;
            }
        }
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0;
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "";
        public static string graphicsDeviceVersion => "";
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 16384;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsLocationService => false;
        public static bool supportsVibration => false;
        public static bool supportsAudio => false;
        public static bool supportsInstancing => false;
        public static bool supportsComputeShaders => false;
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
