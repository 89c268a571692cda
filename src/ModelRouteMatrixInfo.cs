/*
 * Turns finished downloads into cached prefabs. Each callback first checks the download with
 * IsDownloaded. For an AssetBundle, it then gets the prefab through LoadAssetBundlePrefab, which
 * reuses bundles held in GameMgr.assetBundlesDict, and stores it with CacheAssetBundlePrefab. For
 * a model file, it loads through TriLib and adds the result to the model pool. The shared
 * LoadingModel and LoadModelFromDiskResult flags tell a poller whether an asynchronous TriLib load
 * is still running and whether it ended well. A low-clear callback borrows its high-clear
 * callback's object and, for a bundle, only fills lowQuaObj.
 */
using System;
using System.IO;
using System.Linq;
using Battlehub.RTCommon;
using Dorsalin;
using TriLibCore;
using UnityEngine;

/// <summary>
/// 加载一个模型时的状态：是否正在加载、从磁盘加载是否成功。
/// 派生类是下载完成后的回调：把下载好的模型或 AB 包加载出来放进内存缓存池，
/// 下一次刷新大世界物体时从缓存池生成。
/// </summary>
public class ModelRouteMatrixInfo
{
    /// <summary>
    /// Raised when DownholdFile starts a TriLib load; every success and error callback here lowers
    /// it again.
    /// </summary>
    public bool LoadingModel;
    /// <summary>
    /// Meaningful only once LoadingModel is false: true after a success callback, false after an
    /// error.
    /// </summary>
    public bool LoadModelFromDiskResult;

    /// <summary>
    /// 下载是否成功：结束了且文件已写到本地
    /// </summary>
    protected static bool IsDownloaded(DownloadFile downloadFile)
    {
        // All three checks must pass, so a download that ended but left no file on disk counts as
        // failed.
        return downloadFile != null && downloadFile.state == DownloadFile.StateType.End && File.Exists(downloadFile.savePath);
    }

    /// <summary>
    /// 从本地 AB 文件取预制体：AB 包已加载过就从 GameMgr.assetBundlesDict 取，否则加载并记入。
    /// 预制体的名称取自文件名最后一段。
    /// </summary>
    protected static GameObject LoadAssetBundlePrefab(string assetBundleFilePath, string fileName, out AssetBundle assetBundle)
    {
        assetBundle = null;
        // The prefab name is the last underscore-separated part of the file name: "a/x_y_Chair.ab"
        // gives "x_y_Chair" and then "Chair". A name with no underscore is used whole.
        string prefabName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
        // The cache key is fileName, not the path. An entry whose bundle compares equal to null,
        // such as an unloaded one, is loaded again and overwritten.
        if (!MS.GameMgr.Ins.assetBundlesDict.TryGetValue(fileName, out assetBundle) || assetBundle == null)
        {
            assetBundle = AssetBundle.LoadFromFile(assetBundleFilePath);
            if (assetBundle == null)
            {
                Debugger.Log("从本地文件加载AB包失败：" + assetBundleFilePath);
                // On a load failure nothing is cached and the out bundle stays null.
                return null;
            }
            MS.GameMgr.Ins.assetBundlesDict[fileName] = assetBundle;
        }
        // A missing prefab still leaves the bundle cached and handed back through assetBundle, so
        // callers must test the prefab for null.
        GameObject prefab = assetBundle.LoadAsset<GameObject>(prefabName);
        if (prefab == null)
        {
            Debugger.Log("AB包内没有预制体：" + prefabName);
        }
        return prefab;
    }

    /// <summary>
    /// 把 AB 包的预制体放进 AB 内存缓存池（已在池中则不重复添加）
    /// </summary>
    protected static void CacheAssetBundlePrefab(SingleObjectsWithUserId info, GameObject prefab, AssetBundle assetBundle)
    {
        // The prefab and bundle are written to the object even when the pool already holds its id;
        // only the duplicate pool entry is skipped.
        info.prefab_Qi = prefab;
        info.ab_Qi = assetBundle;
        if (LocalData.assetBundlePrefabsCachePool.Contains(info.fileID_Qi))
        {
            return;
        }
        AssetBundlePrefabData prefabData = new AssetBundlePrefabData();
        prefabData.id = info.fileID_Qi;
        prefabData.size = info.fileSize_Qi;
        prefabData.creationTime = DateTime.Now;
        prefabData.prefab = prefab;
        prefabData.AB = assetBundle;
        LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(prefabData);
        Debugger.Log("添加到内存池ab:" + info.fileID_Qi);
    }
}

/// <summary>
/// 本地没有（或不完整的）模型、AB 文件下载完成后的回调。
/// 低清文件的回调对象没有自己的 spaceObjWithUserId，而是指向高清文件的回调对象，
/// 并把低清文件存到 tempModelFilePath。
/// </summary>
public class ModelRouteMatrixInfo_DownholdFile : ModelRouteMatrixInfo
{
    public SingleObjectsWithUserId spaceObjWithUserId;
    /// <summary>下载是否已发起</summary>
    public bool downloadResult;
    /// <summary>旧文件删不掉时，新文件名追加的后缀</summary>
    public string tempFileSuffix = string.Empty;
    /// <summary>低清文件的本地路径</summary>
    public string tempModelFilePath = string.Empty;
    /// <summary>低清文件回调所属的高清文件回调</summary>
    public ModelRouteMatrixInfo_DownholdFile modelRouteMatrixInfo_DownholdFile;

    public void LoadModelAndCacheToMemoryPoolFromDisk(DownloadFile downloadFile)
    {
        // A back-reference to a high-clear callback marks this as the low-clear file, and the
        // object data then comes from that callback.
        bool isLowClear = modelRouteMatrixInfo_DownholdFile != null;
        SingleObjectsWithUserId info = isLowClear ? modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId : spaceObjWithUserId;
        if (info == null)
        {
            return;
        }
        // A failed download is logged and dropped without touching LoadingModel or
        // LoadModelFromDiskResult.
        if (!IsDownloaded(downloadFile))
        {
            Debugger.Log("文件下载失败：" + (downloadFile != null ? downloadFile.savePath : string.Empty));
            return;
        }
        string filePath = downloadFile.savePath;

        if (info.objectType_Qi == ObjectType.AssetBundle)
        {
            AssetBundle assetBundle;
            // A low-clear bundle is keyed by its own downloaded file name, so it does not take the
            // high-clear bundle's slot, which is keyed by info.fileName_Qi.
            GameObject prefab = LoadAssetBundlePrefab(filePath, isLowClear ? Path.GetFileName(filePath) : info.fileName_Qi, out assetBundle);
            if (prefab == null)
            {
                return;
            }
            if (isLowClear)
            {
                // 低清物体只在高清文件下载完之前代替显示
                info.lowQuaObj = prefab;
            }
            else
            {
                CacheAssetBundlePrefab(info, prefab, assetBundle);
            }
            return;
        }

        // 模型文件（道具、家具、椅子、电子书）：TriLib 加载后放进模型内存缓存池
        LoadingModel = true;
        LoadModelFromDiskResult = false;
        // LoadModelFromFile returns before the model is ready, so the flags set just above hold
        // until one of the two callbacks runs. The returned context is kept in info.loadResult_Qi.
        info.loadResult_Qi = AssetLoader.LoadModelFromFile(filePath, null, assetLoaderContext =>
        {
            // The flags report success before the checks below, so a null root, or a model already
            // in the pool, still counts as a successful load.
            LoadingModel = false;
            LoadModelFromDiskResult = true;
            GameObject prefab = assetLoaderContext.RootGameObject;
            if (prefab == null || LocalData.modelPrefabsCachePool.Contains(info.fileID_Qi))
            {
                return;
            }
            prefab.name = info.displayName_Qi;
            // The pooled prefab becomes a template: marked deployed, exposed to the runtime
            // editor, deactivated, and parked under the pool root at the origin with unit scale.
            prefab.AddComponent<ObjectCtrl>().isDeployed = true;
            prefab.AddComponent<ExposeToEditor>();
            prefab.SetActive(false);
            prefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            info.prefab_Qi = prefab;
            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
            model3DPrefabData.id = info.fileID_Qi;
            model3DPrefabData.size = info.fileSize_Qi;
            model3DPrefabData.creationTime = DateTime.Now;
            model3DPrefabData.prefab = prefab;
            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
            Debugger.Log("添加到内存池:" + info.fileID_Qi);
        }, null, contextualizedError =>
        {
            // Lowering LoadingModel here lets a poller stop waiting, with the result left false.
            LoadingModel = false;
            LoadModelFromDiskResult = false;
            Debugger.Log("模型加载失败：" + contextualizedError.GetInnerException());
        }, null, info.assetLoaderOptions);
    }
}

/// <summary>
/// 生成一个 AB 物体的信息：物体和它的 AB 文件本地路径
/// </summary>
public class ModelRouteMatrixInfo_ChangeShowObj : ModelRouteMatrixInfo
{
    public SingleObjectsWithUserId spaceObjWithUserId_Qi;
    public string assetBundleFilePath;
}

/// <summary>
/// AB 文件从服务器下载完成后的回调：加载 AB 包取出预制体，放进 AB 内存缓存池
/// </summary>
public class ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst : ModelRouteMatrixInfo
{
    public ModelRouteMatrixInfo_ChangeShowObj modelRouteMatrixInfo_ChangeShowObj;
    /// <summary>下载并加载是否成功</summary>
    public bool downloadResult;

    public void LoadModelAndCacheToMemoryPoolFromDisk(DownloadFile downloadFile)
    {
        // modelRouteMatrixInfo_ChangeShowObj must be set before this runs, because the object
        // comes from it and not from the download.
        SingleObjectsWithUserId info = modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi;
        if (!IsDownloaded(downloadFile))
        {
            downloadResult = false;
            Debugger.Log("download ab:从服务器下载失败=====" + info.fileID_Qi + "    " + info.fileName_Qi);
            return;
        }
        AssetBundle assetBundle;
        // The bundle is opened from the ChangeShowObj's assetBundleFilePath; from downloadFile,
        // only the success check above is used.
        GameObject prefab = LoadAssetBundlePrefab(modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath, info.fileName_Qi, out assetBundle);
        // True only when a prefab came out of the bundle. A failed download and a bundle without
        // the prefab both leave it false.
        downloadResult = prefab != null;
        if (downloadResult)
        {
            CacheAssetBundlePrefab(info, prefab, assetBundle);
        }
    }
}

/// <summary>
/// 用 TriLib 从磁盘加载模型时的状态和回调
/// </summary>
public class LoadModel_Qi : ModelRouteMatrixInfo
{
    /// <summary>模型和材质都加载完成</summary>
    public void LoadModelFromDiskCallback(AssetLoaderContext assetLoaderContext)
    {
        // This class never raises LoadingModel; it only lowers it when TriLib reports that the
        // load has ended.
        LoadModelFromDiskResult = true;
        LoadingModel = false;
    }

    public void OnError(IContextualizedError contextualizedError)
    {
        // Leaving the result false is what tells an error apart from success once LoadingModel is
        // false.
        LoadModelFromDiskResult = false;
        LoadingModel = false;
        Debugger.Log("模型加载失败：" + contextualizedError.GetInnerException());
    }
}
