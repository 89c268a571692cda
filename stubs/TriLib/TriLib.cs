// Stand-in for TriLib 2 (TriLibCore, not available here): only the members this project calls. A load reads the file,
// stream or download it is given and fails through onError as TriLib does on a missing, empty or unreadable model;
// otherwise RootGameObject is a placeholder named after the model (glTF nodes become child GameObjects, other formats
// get one child). Meshes, materials and textures are not built. Callbacks run on the player loop, as TriLib's do.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GLTFast;
using TriLibCore.General;
using TriLibCore.Interfaces;
using TriLibCore.Mappers;
using UnityEngine;
using UnityEngine.Networking;

namespace TriLibCore
{
    public interface IContextualizedError
    {
        Exception GetInnerException();
    }

    public class ContextualizedError<T> : Exception, IContextualizedError
    {
        public T Context { get; }
        public ContextualizedError(Exception innerException, T context) : base(innerException.Message, innerException) { Context = context; }
        public Exception GetInnerException() => InnerException;
        public override string ToString() => InnerException.ToString();
    }

    /// <summary>
    /// No field here changes what this stub builds; TriLib uses them to shape meshes, materials,
    /// textures, colliders and pivots.
    /// </summary>
    public class AssetLoaderOptions
    {
        public bool UseUnityNativeTextureLoader;
        public bool UseUnityNativeNormalCalculator;
        public bool ConvertTexturesAs2D = true;
        public PivotPosition PivotPosition;
        public BlendShapeMapper BlendShapeMapper;
        public bool ApplyGammaCurveToMaterialColors;
        public bool LoadTexturesAsSRGB = true;
        public bool GenerateMipmaps = true;
        public TextureCompressionQuality TextureCompressionQuality;
        public bool GenerateColliders;
        public bool ConvexColliders;
        public bool OptimizeMeshes = true;
        public bool MergeVertices = true;
        public bool ImportCameras;
        public bool ImportLights;
        public FileBufferingMode BufferizeFiles;
        public bool ConvertMaterialTextures = true;
        public bool ConvertMaterialTexturesUsingHalfRes;
        public bool EnforceAlphaChannelTextures = true;
        public bool GetCompatibleTextureFormat = true;
        public bool DisableTesselation;
        public bool SearchTexturesRecursively = true;
        public bool UseCoroutines = true;
        public bool LoadTexturesViaWebRequest;
        public bool UseSharedMaterials;
        public bool UseSharedMeshes;
        public bool ReadEnabled;
        public AlphaMaterialMode AlphaMaterialMode;
    }

    // Sets up material mappers on the options; no materials are built here, so there is nothing to add.
    public class MaterialsHelper : ScriptableObject
    {
        public virtual void Setup(ref AssetLoaderOptions assetLoaderOptions) { }
    }

    public class AssetLoaderContext
    {
        public string Filename;
        public string FileExtension;
        public string BasePath;
        public AssetLoaderOptions Options;
        public object CustomData;
        public GameObject WrapperGameObject;
        public GameObject RootGameObject;
    }

    public class TextureLoadingContext
    {
        public AssetLoaderContext Context;
        public ITexture Texture;
        public Stream Stream;
    }

    public static class AssetLoader
    {
        static readonly string[] ModelExtensions = { "fbx", "obj", "gltf", "glb", "stl", "ply", "3mf", "dae" };

        /// <summary>
        /// Both arguments are ignored, and the options keep the field defaults written in
        /// AssetLoaderOptions.
        /// </summary>
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false, bool supressWarning = false) => new AssetLoaderOptions();

        /// <summary>
        /// haltTask and loadEverything are ignored, and the file is read at once on the calling
        /// thread instead of in a TriLib background task; only the callbacks wait for the player
        /// loop.
        /// </summary>
        public static AssetLoaderContext LoadModelFromFile(string path, Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null,
            Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null,
            AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, bool haltTask = false,
            Action<AssetLoaderContext> onPreloadComplete = null, bool loadEverything = false)
        {
            var context = NewContext(path, null, wrapperGameObject, assetLoaderOptions, customContextData);
            byte[] data = null;
            Exception failure = null;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { failure = e; }
            Finish(context, data, failure, onLoad, onMaterialsLoad, onProgress, onError, onPreloadComplete);
            return context;
        }

        public static AssetLoaderContext LoadModelFromStream(Stream stream, string filename = null, string fileExtension = null,
            Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null, Action<AssetLoaderContext, float> onProgress = null,
            Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null,
            object customContextData = null, bool haltTask = false, Action<AssetLoaderContext> onPreloadComplete = null, bool loadEverything = false)
        {
            var context = NewContext(filename, fileExtension, wrapperGameObject, assetLoaderOptions, customContextData);
            byte[] data = null;
            Exception failure = null;
            try
            {
                if (stream == null) throw new ArgumentNullException(nameof(stream));
                using var copy = new MemoryStream();
                stream.CopyTo(copy);
                data = copy.ToArray();
            }
            catch (Exception e) { failure = e; }
            Finish(context, data, failure, onLoad, onMaterialsLoad, onProgress, onError, onPreloadComplete);
            return context;
        }

        static AssetLoaderContext NewContext(string filename, string extension, GameObject wrapper, AssetLoaderOptions options, object customData)
        {
            extension = (extension ?? Path.GetExtension(filename ?? "")).TrimStart('.').ToLowerInvariant();
            return new AssetLoaderContext
            {
                Filename = filename,
                FileExtension = extension,
                BasePath = string.IsNullOrEmpty(filename) ? null : Path.GetDirectoryName(filename),
                Options = options ?? CreateDefaultLoaderOptions(),
                CustomData = customData,
                WrapperGameObject = wrapper,
            };
        }

        static void Finish(AssetLoaderContext context, byte[] data, Exception failure, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad,
            Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError, Action<AssetLoaderContext> onPreloadComplete)
        {
            EngineLoop.Post(() =>
            {
                Newtonsoft.Json.Linq.JObject gltf = null;
                string name = string.IsNullOrEmpty(context.Filename) ? "Model" : Path.GetFileNameWithoutExtension(context.Filename);
                if (failure == null && (data == null || data.Length == 0)) failure = new Exception("The model data is empty: " + context.Filename);
                if (failure == null && context.FileExtension == "zip") failure = Unzip(context, ref data);
                if (failure == null && Array.IndexOf(ModelExtensions, context.FileExtension) < 0 && context.FileExtension != "")
                    failure = new Exception("Unsupported model format: " + context.FileExtension);
                if (failure == null && (context.FileExtension == "glb" || context.FileExtension == "gltf"))
                {
                    gltf = GltfDocument.Read(data, context.FileExtension, out var error);
                    if (gltf == null) failure = new Exception("Could not read the glTF model: " + error);
                }
                if (failure != null)
                {
                    onError?.Invoke(new ContextualizedError<AssetLoaderContext>(failure, context));
                    return;
                }
                var root = new GameObject(name);
                if (context.WrapperGameObject != null) root.transform.SetParent(context.WrapperGameObject.transform, false);
                if (gltf != null) GltfDocument.InstantiateMainScene(gltf, root.transform);
                if (root.transform.childCount == 0) new GameObject(name).transform.SetParent(root.transform, false);
                context.RootGameObject = root;
                onPreloadComplete?.Invoke(context);
                onLoad?.Invoke(context);
                // Progress is reported once, at 1, after onLoad; TriLib reports it in steps as the
                // load goes on.
                onProgress?.Invoke(context, 1f);
                onMaterialsLoad?.Invoke(context);
            });
        }

        // A zipped model: the first entry with a model extension is loaded.
        static Exception Unzip(AssetLoaderContext context, ref byte[] data)
        {
            try
            {
                using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                var entry = zip.Entries.FirstOrDefault(e => Array.IndexOf(ModelExtensions, Path.GetExtension(e.Name).TrimStart('.').ToLowerInvariant()) >= 0);
                if (entry == null) return new Exception("No model file in the zip: " + context.Filename);
                using var s = entry.Open();
                using var copy = new MemoryStream();
                s.CopyTo(copy);
                data = copy.ToArray();
                context.FileExtension = Path.GetExtension(entry.Name).TrimStart('.').ToLowerInvariant();
                return null;
            }
            catch (InvalidDataException e) { return e; }
        }
    }

    public static class AssetDownloader
    {
        public static UnityWebRequest CreateWebRequest(string uri) => UnityWebRequest.Get(uri);

        // Downloads the model, then loads it as LoadModelFromStream does; a failed download goes to onError.
        public static void LoadModelFromUri(UnityWebRequest unityWebRequest, Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null,
            Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null,
            AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, string fileExtension = null)
        {
            string filename = Path.GetFileName(new Uri(unityWebRequest.url).AbsolutePath);
            unityWebRequest.SendWebRequest().completed += _ =>
            {
                if (unityWebRequest.result != UnityWebRequest.Result.Success)
                {
                    var context = new AssetLoaderContext { Filename = filename, Options = assetLoaderOptions ?? AssetLoader.CreateDefaultLoaderOptions(), CustomData = customContextData };
                    onError?.Invoke(new ContextualizedError<AssetLoaderContext>(new Exception(unityWebRequest.error ?? "HTTP " + unityWebRequest.responseCode), context));
                    return;
                }
                AssetLoader.LoadModelFromStream(new MemoryStream(unityWebRequest.downloadHandler.data), filename, fileExtension, onLoad, onMaterialsLoad, onProgress,
                    onError, wrapperGameObject, assetLoaderOptions, customContextData);
            };
        }
    }
}

namespace TriLibCore.General
{
    public enum PivotPosition { Default, Center, Bottom, Original }
    public enum AlphaMaterialMode { None, Cutout, Transparent, CutoutAndTransparent }
    public enum FileBufferingMode { Never, Always, SizeBased, Buffer64MB }
    public enum TextureCompressionQuality { NoCompression, Normal, Best }
}

namespace TriLibCore.Interfaces
{
    public interface ITexture
    {
        string Filename { get; }
    }
}

namespace TriLibCore.Mappers
{
    public abstract class TextureMapper : ScriptableObject
    {
        public abstract void Map(TextureLoadingContext textureLoadingContext);
    }

    public abstract class ExternalDataMapper : ScriptableObject
    {
        public abstract Stream Map(AssetLoaderContext assetLoaderContext, string originalFilename, out string finalPath);
    }

    public class BlendShapeMapper : ScriptableObject { }
}

namespace TriLibCore.Utils
{
    public static class FileUtils
    {
        // The file name part of a path written with either kind of separator.
        public static string GetFilename(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            int i = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
            return i >= 0 ? path.Substring(i + 1) : path;
        }
    }
}
