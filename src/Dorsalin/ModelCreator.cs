using System.Threading.Tasks;
using TriLibCore;
using UnityEngine;

namespace Dorsalin
{
    /// <summary>
    /// 从本地磁盘加载模型（TriLib）。
    /// </summary>
    public class ModelCreator
    {
        public static ModelCreator Instance { get; } = new ModelCreator();

        /// <summary>
        /// Loads the model file with the data's loader options; the task gives the model's root
        /// object once its materials are loaded, or null when loading fails.
        /// </summary>
        public Task<GameObject> OnCreateModelFromDisk_5(DownloadItem item, string filePath, BeyondAreaLoadMineData bly)
        {
            var tcs = new TaskCompletionSource<GameObject>();
            AssetLoaderOptions options = bly != null && bly.assetLoaderOptions != null
                ? bly.assetLoaderOptions
                : AssetLoader.CreateDefaultLoaderOptions();
            AssetLoader.LoadModelFromFile(filePath,
                null,
                context => tcs.TrySetResult(context.RootGameObject),
                null,
                error =>
                {
                    Debugger.LogError("ModelCreator: could not load " + filePath + " " + error);
                    tcs.TrySetResult(null);
                },
                null, options);
            return tcs.Task;
        }
    }
}
