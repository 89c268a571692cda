// Stand-in for YooAsset (not available here): packages initialise over a local folder with nothing to
// download; a loaded GameObject asset is built from its prefab data file in the package folder
// (<AssetName>.prefab.json, see PrefabData.cs), else it is a placeholder GameObject named after the asset
// that carries the project's MonoBehaviour of that name (prefab names equal class names); either way the
// generic fill gives it its unset references. Scenes load through SceneManager.
// Every operation completes on the player loop (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace YooAsset
{
    public enum EPlayMode { EditorSimulateMode, OfflinePlayMode, HostPlayMode, WebPlayMode }

    public enum EFileClearMode { ClearUnusedBundleFiles }

    public interface IRemoteServices
    {
        string GetRemoteMainURL(string fileName);
        string GetRemoteFallbackURL(string fileName);
    }

    public class FileSystemParameters
    {
        public string PackageRoot { get; }
        public IRemoteServices RemoteServices { get; }

        FileSystemParameters(string packageRoot, IRemoteServices remoteServices)
        {
            PackageRoot = packageRoot;
            RemoteServices = remoteServices;
        }

        public static FileSystemParameters CreateDefaultEditorFileSystemParameters(string packageRoot) => new FileSystemParameters(packageRoot, null);
        public static FileSystemParameters CreateDefaultBuildinFileSystemParameters() => new FileSystemParameters(null, null);
        public static FileSystemParameters CreateDefaultCacheFileSystemParameters(IRemoteServices remoteServices) => new FileSystemParameters(null, remoteServices);
        public static FileSystemParameters CreateDefaultWebRemoteFileSystemParameters(IRemoteServices remoteServices) => new FileSystemParameters(null, remoteServices);
    }

    public abstract class InitializeParameters { }
    public class EditorSimulateModeParameters : InitializeParameters { public FileSystemParameters EditorFileSystemParameters; }
    public class OfflinePlayModeParameters : InitializeParameters { public FileSystemParameters BuildinFileSystemParameters; }
    public class HostPlayModeParameters : InitializeParameters
    {
        public FileSystemParameters BuildinFileSystemParameters;
        public FileSystemParameters CacheFileSystemParameters;
    }
    public class WebPlayModeParameters : InitializeParameters { public FileSystemParameters WebServerFileSystemParameters; }

    public class PackageInvokeBuildResult { public string PackageRootDirectory; }

    public static class EditorSimulateModeHelper
    {
        public static PackageInvokeBuildResult SimulateBuild(string packageName)
            => new PackageInvokeBuildResult { PackageRootDirectory = ResourcePackage.DefaultRoot(packageName) };
    }

    public class ResourcePackage
    {
        public string PackageName { get; }
        public EOperationStatus InitializeStatus { get; private set; } = EOperationStatus.None;
        public string PackageRoot { get; private set; }

        readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

        internal ResourcePackage(string name) { PackageName = name; }

        // The built-in package folder of YooAsset: StreamingAssets/yoo/<package>.
        internal static string DefaultRoot(string packageName) => Path.Combine(Application.streamingAssetsPath, "yoo", packageName);

        public InitializationOperation InitializeAsync(InitializeParameters parameters)
        {
            // Every mode reads a local folder: web-play parameters fall through to null and host
            // mode's cache parameters are dropped, so PackageRoot becomes DefaultRoot, whereas
            // YooAsset's host and web modes fetch from their remote services.
            FileSystemParameters fs = parameters switch
            {
                EditorSimulateModeParameters p => p.EditorFileSystemParameters,
                OfflinePlayModeParameters p => p.BuildinFileSystemParameters,
                HostPlayModeParameters p => p.BuildinFileSystemParameters,
                _ => null,
            };
            PackageRoot = fs?.PackageRoot ?? DefaultRoot(PackageName);
            InitializeStatus = EOperationStatus.Processing;
            var op = new InitializationOperation();
            op.FinishLater(() => InitializeStatus = EOperationStatus.Succeed);
            return op;
        }

        // The version is the one written in <root>/<package>.version when that file exists.
        public RequestPackageVersionOperation RequestPackageVersionAsync(bool appendTimeTicks = true, int timeout = 60)
        {
            // appendTimeTicks and timeout are ignored and no request is sent; YooAsset uses them
            // when it queries a remote version.
            var op = new RequestPackageVersionOperation();
            if (!CheckInitialized(op)) return op;
            string file = Path.Combine(PackageRoot, PackageName + ".version");
            op.PackageVersion = File.Exists(file) ? File.ReadAllText(file).Trim() : "Simulate";
            op.FinishLater();
            return op;
        }

        public UpdatePackageManifestOperation UpdatePackageManifestAsync(string packageVersion, int timeout = 60)
        {
            // No manifest is read, and packageVersion and timeout are ignored; the operation only
            // succeeds or fails on the initialization check.
            var op = new UpdatePackageManifestOperation();
            if (CheckInitialized(op)) op.FinishLater();
            return op;
        }

        /// <summary>
        /// Both arguments are ignored and the package's initialization is not checked; YooAsset
        /// uses them for its download concurrency and retry count.
        /// </summary>
        public ResourceDownloaderOperation CreateResourceDownloader(int downloadingMaxNumber, int failedTryAgain)
            => new ResourceDownloaderOperation();

        public ClearCacheFilesOperation ClearCacheFilesAsync(EFileClearMode clearMode)
        {
            // No file is deleted, and this finishes even on an uninitialized package, unlike
            // YooAsset, which removes cached bundle files.
            var op = new ClearCacheFilesOperation();
            op.FinishLater();
            return op;
        }

        public UnloadAllAssetsOperation UnloadAllAssetsAsync()
        {
            var op = new UnloadAllAssetsOperation();
            foreach (var o in assets.Values)
                if (o != null) UnityEngine.Object.Destroy(o);
            assets.Clear();
            op.FinishLater();
            return op;
        }

        bool CheckInitialized(AsyncOperationBase op)
        {
            if (InitializeStatus == EOperationStatus.Succeed) return true;
            op.FinishLater(null, $"Package {PackageName} is not initialized");
            return false;
        }

        /// <summary>
        /// priority is ignored here, while YooAsset uses it to order its loading.
        /// </summary>
        public AssetHandle LoadAssetAsync<TObject>(string location, uint priority = 0) where TObject : UnityEngine.Object
            => LoadAssetAsync(location, typeof(TObject));

        public AssetHandle LoadAssetAsync(string location, uint priority = 0) => LoadAssetAsync(location, typeof(UnityEngine.Object));

        public AssetHandle LoadAssetAsync(string location, Type type)
        {
            var handle = new AssetHandle();
            if (!CheckInitialized(handle.op)) return handle;
            string key = type.FullName + ":" + location;
            handle.op.FinishLater(() =>
            {
                if (!assets.TryGetValue(key, out var asset) || asset == null)
                    assets[key] = asset = AssetFactory.Create(location, type, PackageRoot);
                handle.AssetObject = asset;
            }, null, () => handle.AssetObject == null ? $"Failed to load asset {location}" : null,
                assets.TryGetValue(key, out var loaded) && loaded != null);   // loaded before: done at once, as YooAsset's finished provider is
            return handle;
        }

        public SceneHandle LoadSceneAsync(string location, LoadSceneMode sceneMode = LoadSceneMode.Single, LocalPhysicsMode physicsMode = LocalPhysicsMode.None, bool suspendLoad = false, uint priority = 0)
        {
            // physicsMode and priority are dropped, since only location and sceneMode reach
            // SceneManager; YooAsset passes the physics mode on in its load parameters.
            var handle = new SceneHandle();
            if (!CheckInitialized(handle.op)) return handle;
            string name = AssetFactory.AssetName(location);
            var load = SceneManager.LoadSceneAsync(location, sceneMode);
            if (load == null)
            {
                handle.op.FinishLater(null, $"Failed to load scene {location}");
                return handle;
            }
            handle.load = load;
            if (suspendLoad) load.allowSceneActivation = false;
            load.completed += _ => handle.op.FinishLater(() => handle.SceneObject = SceneManager.GetSceneByName(name));
            return handle;
        }
    }

    public static class YooAssets
    {
        static readonly Dictionary<string, ResourcePackage> packages = new Dictionary<string, ResourcePackage>();
        static ResourcePackage defaultPackage;

        public static bool Initialized { get; private set; }

        /// <summary>
        /// Only the flag is set, and it is never checked by the package methods in this stub;
        /// YooAsset's Initialize also builds its driver and logs a warning when called twice.
        /// </summary>
        public static void Initialize() { Initialized = true; }

        public static ResourcePackage CreatePackage(string packageName)
        {
            if (packages.ContainsKey(packageName)) throw new Exception($"Package {packageName} already existed !");
            return packages[packageName] = new ResourcePackage(packageName);
        }

        public static ResourcePackage TryGetPackage(string packageName)
            => packageName != null && packages.TryGetValue(packageName, out var p) ? p : null;

        public static ResourcePackage GetPackage(string packageName)
        {
            var p = TryGetPackage(packageName);
            if (p == null) Debug.LogError($"Can not found resource package : {packageName}");
            return p;
        }

        public static void SetDefaultPackage(ResourcePackage package) { defaultPackage = package; }

        static ResourcePackage Default => defaultPackage ?? throw new Exception("Default package is null. Please use SetDefaultPackage !");

        public static AssetHandle LoadAssetAsync<TObject>(string location, uint priority = 0) where TObject : UnityEngine.Object
            => Default.LoadAssetAsync<TObject>(location, priority);

        public static AssetHandle LoadAssetAsync(string location, uint priority = 0) => Default.LoadAssetAsync(location, priority);

        public static AssetHandle LoadAssetSync<TObject>(string location) where TObject : UnityEngine.Object
        {
            var handle = LoadAssetAsync<TObject>(location);
            handle.WaitForAsyncComplete();
            return handle;
        }

        public static SceneHandle LoadSceneAsync(string location, LoadSceneMode sceneMode = LoadSceneMode.Single, LocalPhysicsMode physicsMode = LocalPhysicsMode.None, bool suspendLoad = false, uint priority = 0)
            => Default.LoadSceneAsync(location, sceneMode, physicsMode, suspendLoad, priority);

        public static ResourceDownloaderOperation CreateResourceDownloader(int downloadingMaxNumber, int failedTryAgain)
            => Default.CreateResourceDownloader(downloadingMaxNumber, failedTryAgain);
    }

    // Makes the stand-in assets: the prefab of the asset's data file, or a GameObject (with a RectTransform,
    // which UI panels need and which is a Transform for the rest) carrying the project's MonoBehaviour of the
    // asset's name, or an empty object of the asked type.
    internal static class AssetFactory
    {
        static Dictionary<string, Type> behaviours;

        internal static string AssetName(string location)
        {
            string name = location.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            int dot = name.LastIndexOf('.');
            if (dot > 0 && name.Substring(dot + 1).All(char.IsLetter)) name = name.Substring(0, dot);
            return name;
        }

        internal static UnityEngine.Object Create(string location, Type type, string root)
        {
            string name = AssetName(location);
            if (type == typeof(GameObject) || type == typeof(UnityEngine.Object))
                return PrefabData.Load(Path.Combine(root, name + ".prefab.json"), name) ?? Placeholder(name);
            if (type.IsAbstract || !typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
            try
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (MissingMethodException) { return null; }
        }

        // Like a prefab asset: active, outside the scene (Find does not see it), and its behaviours never
        // wake; Instantiate makes the live copies, which get Awake/OnEnable/Start.
        internal static GameObject Placeholder(string name)
        {
            var go = new GameObject(name, new RectTransform(), false);
            var behaviour = Behaviour(name);
            if (behaviour != null)
            {
                go.m_ActiveSelf = false;
                go.AddComponent(behaviour);
                PrefabData.Fill(go, name);
                go.m_ActiveSelf = true;
            }
            return go;
        }

        static Type Behaviour(string name)
        {
            if (behaviours == null)
            {
                Type[] types;
                try { types = typeof(AssetFactory).Assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                behaviours = new Dictionary<string, Type>();
                foreach (var t in types.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                                       .OrderBy(t => t.Namespace == null ? 0 : 1))
                    behaviours.TryAdd(t.Name, t);
            }
            return behaviours.TryGetValue(name, out var type) ? type : null;
        }
    }
}
