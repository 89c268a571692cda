using System;
using UnityEngine;

namespace TriLibCore.Samples
{
    /// <summary>
    /// Represents a script sample to load a Model from an URL.
    /// </summary>
    public class LoadModelFromURLSample : MonoBehaviour
    {
        /// <summary>The URL to your zipped Model.</summary>
        public string ModelURL = "https://models.example/trilib/demos/sample/TriLibSampleModel.zip";

        private AssetLoaderOptions _assetLoaderOptions;

        /// <summary>Called by Unity when the instance is being created.</summary>
        private void Start()
        {
            if (_assetLoaderOptions == null)
            {
                AssetLoader.CreateDefaultLoaderOptions();
            }
            // Callbacks are passed by position as load, materials, progress, error; the options
            // are passed by name.
            AssetDownloader.LoadModelFromUri(AssetDownloader.CreateWebRequest(ModelURL), OnLoad, OnMaterialsLoad, OnProgress, OnError, assetLoaderOptions: _assetLoaderOptions);
        }

        /// <summary>Called when Model load error.</summary>
        /// <param name="obj">The contextualized error, contains the original exception and context passed to the method where the error was thrown.</param>
        private void OnError(IContextualizedError obj)
        {
            // Only the inner exception is logged; the context carried by obj is not.
            Debugger.LogError($"An error occurred while loading your Model: {obj.GetInnerException()}");
        }

        /// <summary>Called multiple times while loading is in progress.</summary>
        /// <param name="assetLoaderContext">The Context of the loaded Model.</param>
        /// <param name="progress">The loading progress.</param>
        private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
        {
            // "P" multiplies by 100 and keeps two decimals, so 0.25 prints as 25.00 % under the
            // invariant culture.
            Debugger.Log($"Loading Model. Progress: {progress:P}");
        }

        /// <summary>Called when any Model Materials were loaded.</summary>
        /// <param name="assetLoaderContext">The Context of the loaded Model.</param>
        private void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
        {
            Debugger.Log("Materials loaded. Model fully loaded.");
        }

        /// <summary>Called when the Model Meshes are loaded.</summary>
        /// <param name="assetLoaderContext">The Context of the loaded Model.</param>
        private void OnLoad(AssetLoaderContext assetLoaderContext)
        {
            Debugger.Log("Model loaded. Loading materials.");
        }
    }
}
