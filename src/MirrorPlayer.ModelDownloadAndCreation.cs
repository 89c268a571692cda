/*
 * Downloads the file behind a DownloadItem and turns it into a placed world object.
 * OnClick_DownLoadFileToLocalDisk_3 is the entry point. AssetBundle items are downloaded and
 * passed to OnDownLoadAssetBundleToLocalDisk_4. Other items go to CreateCacheModel, which reuses a
 * file already under persistentDataPath/Download or downloads it, then picks the bundle path or
 * OnCreateModelFromDisk_5 by device setting. Both end points build a prefab, cache it in a
 * LocalData pool, instantiate a copy, anchor it with a CesiumGlobeAnchor at the item's coordinate,
 * and register it in GameMgr and GlobalObjectInWorldManagerCom dictionaries. All steps share one
 * BeyondAreaLoadMineData record and finish inside download callbacks, so each async void method
 * returns before its object exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Battlehub.RTCommon;
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using MetaMask.Transports;
using MS;
using Photon.Pun;
using TriLibCore;
using TriLibCore.General;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using CollectionExtensions = System.Collections.Generic.CollectionExtensions;
using Dorsalin;

// A piece of the global MirrorPlayer (it stood as Dorsalin.MirrorPlayer, a class nothing added).
    //角色
    public partial class MirrorPlayer : Mirror.NetworkBehaviour
    {
        #region 创建模型/文件

        /// <summary>
        /// Only items whose fileType equals the AssetBundle enum name are downloaded here; every
        /// other item is handed to CreateCacheModel. The method has no awaits. It returns as soon
        /// as the download is started, and callers cannot await it or catch its exceptions. bly is
        /// read on the first line and passed on to every later step, so it carries the per-object
        /// state for the whole chain.
        /// </summary>
        public async void OnClick_DownLoadFileToLocalDisk_3(DownloadItem item, BeyondAreaLoadMineData bly = null)
        {
            // The warning panel opens only when bly.isFirst is set, so one notice can precede a
            // series of loads rather than one per object.
            if (bly.isFirst)
            {
                UIMgr.Ins.Open<WarnPanel>("READY TO LOAD NEW OBJECTS");
            }

            string objName = item.objectInWorld.displayName;
            string filePath = null;
            string fileName = item.file.fileName;

            // This compares strings: fileType holds an enum name, so exactly "AssetBundle" takes
            // this branch, and any other text, including null, takes the else branch.
            if (item.file.fileType == FileType.AssetBundle.ToString())
            {
                // startTime records the moment this download was begun, before any file work
                // happens.
                item.startTime = DateTime.Now;
                // Path.GetFileName drops any folders from the stored name, so "a/b/house.bundle"
                // is saved as persistentDataPath + "/Download/house.bundle". Two items with the
                // same bare name share one local file.
                filePath = Application.persistentDataPath + "/Download/" +
                           Path.GetFileName(fileName);
                // The file name is added to the ready and started lists together. The callback
                // adds it to failedDownloadList on failure, and nothing in these methods removes
                // it from any list.
                LocalData.AssetBundleDownloadLoadCom.readyDownloadList.Add(item.file.fileName);
                LocalData.AssetBundleDownloadLoadCom.startDownloadList.Add(item.file.fileName);
            }
            else
            {
                Debug.Log("5-8");
                // Non-bundle items end here. CreateCacheModel is not awaited, so the log after it
                // prints before the model is loaded.
                CreateCacheModel(item, bly);
                Debug.Log("5-9");
                return;
            }

            Debugger.Log("LOADING_FIle_PATH___" + filePath);

            // The creation time of the Download folder is used as the age of the whole cache. For
            // a missing folder, Directory.GetCreationTime returns a fixed default time instead of
            // throwing, so the check below still runs.
            DateTime creationTime =
                Directory.GetCreationTime(Application.persistentDataPath + "/Download");
            DateTime now = DateTime.Now;

            Debugger.Log("TIME________" + creationTime.Hour + now.Hour);

            //判断时间差（删除不属于今天的）
            if (now.Hour - creationTime.Hour > 24 || now.Day - creationTime.Day != 0)
            {
                // The cache is cleared when the folder's day of the month differs from today's.
                // For example, a folder created on the 5th and checked on the 6th gives 6 - 5 = 1,
                // which is not 0, so the whole folder goes.
                Debugger.Log("超过24小时，删除");
                if (Directory.Exists(Application.persistentDataPath + "/Download"))
                {
                    // The recursive delete removes every cached file: bundles, extension-less
                    // model files, "_AB" files and "_TempAB" files. PlayerPrefs.DeleteAll then
                    // clears every key, not only the file-name keys written after each download.
                    Directory.Delete(Application.persistentDataPath + "/Download", true);
                    Debugger.Log("删除成功，现在重启");
                    PlayerPrefs.DeleteAll();
                }
            }

            Debugger.Log("没下载过此模型，打开下载链接进行下载" + item.file.url);
            // On this path a new download always starts; unlike CreateCacheModel, there is no
            // File.Exists check first. The DownloadFile is registered with downloadMgr before
            // Start.
            DownloadFile file = new DownloadFile(item.file.url, filePath);
            downloadMgr.AddDownloadFile(file);
            file.Start((downloadResult) =>
            {
                if (downloadResult)
                {
                    Debugger.Log("3.加载---------(AssetBundle文件从服务器获取)httpClient下载文件成功!");
                    // The load is started before the PlayerPrefs key is written. Because
                    // OnDownLoadAssetBundleToLocalDisk_4 is async void, the key is saved without
                    // waiting for the object to appear. The key and value are both the full file
                    // name.
                    OnDownLoadAssetBundleToLocalDisk_4(item, filePath, fileName, bly);
                    PlayerPrefs.SetString(fileName, fileName);
                    PlayerPrefs.Save();
                }
                else
                {
                    // On failure the name is added to failedDownloadList, while it stays in the
                    // ready and started lists from above.
                    LocalData.AssetBundleDownloadLoadCom.failedDownloadList.Add(item.file.fileName);
                    Debugger.Log("3.加载---------(AssetBundle文件从服务器获取)httpClient下载文件失败!!!");
                }
            });
        }

        /// <summary>
        /// This is one manager per MirrorPlayer. Every DownloadFile created in these methods is
        /// added to it before Start is called.
        /// </summary>
        public downloadManager downloadMgr = new downloadManager();

        /// <summary>
        /// The local path depends on LocalData.ReadyModelLoadDevice. On the "pico" setting,
        /// "chair.fbx" becomes ".../Download/chair_AB" and is treated as an asset bundle; otherwise
        /// it becomes ".../Download/chair" and is loaded as a model file. If the file already
        /// exists, the matching loader runs at once and nothing is downloaded.
        /// </summary>
        public async void CreateCacheModel(DownloadItem item, BeyondAreaLoadMineData bly)
        {
            string fileFormat = Path.GetExtension(item.file.fileName);

            string filePath = null;
            if (LocalData.ReadyModelLoadDevice == "pico")
            {
                filePath = Application.persistentDataPath + "/Download/" +
                           Path.GetFileNameWithoutExtension(item.file.fileName) +
                           "_AB";
                // File.Exists is the only cache test. A partly written file at this path would be
                // passed straight to the bundle loader.
                if (File.Exists(filePath))
                {
                    Debugger.Log("已下载过此模型，直接从AssetBundle中加载");
                    OnDownLoadAssetBundleToLocalDisk_4(item, filePath, item.file.fileName, bly);
                    return;
                }
            }
            else
            {
                filePath = Application.persistentDataPath + "/Download/" +
                           Path.GetFileNameWithoutExtension(item.file.fileName);
                // In the non-bundle case, an existing extension-less file goes straight to
                // OnCreateModelFromDisk_5 with no download.
                if (File.Exists(filePath))
                {
                    Debugger.Log("3.加载---------（AssetLoader被选中）已下载过此模型，直接从文件中加载,详细路径：" + filePath);
                    OnCreateModelFromDisk_5(item, filePath, bly);
                    return;
                }
            }

            Debugger.Log("LOADING_FIle_PATH___" + filePath);

            // When no cached file is found, item.file.url is fetched to the path chosen above, so
            // a later call for the same item finds the file and takes the early return.
            DownloadFile file = new DownloadFile(item.file.url, filePath);
            downloadMgr.AddDownloadFile(file);
            // A successful download takes the loader a later call takes for the same file: on
            // pico the "_AB" file is an asset bundle, elsewhere a model.
            file.Start((downloadResult) =>
            {
                if (downloadResult)
                {
                    Debugger.Log("3.加载---------httpClient下载文件成功!");
                    if (LocalData.ReadyModelLoadDevice == "pico")
                    {
                        OnDownLoadAssetBundleToLocalDisk_4(item, filePath, item.file.fileName, bly);
                    }
                    else
                    {
                        OnCreateModelFromDisk_5(item, filePath, bly);
                    }
                    // This key is the name without extension and the value is the full name, for
                    // example "chair" → "chair.fbx". The bundle path in
                    // OnClick_DownLoadFileToLocalDisk_3 instead uses the full name for both.
                    PlayerPrefs.SetString(Path.GetFileNameWithoutExtension(item.file.fileName), item.file.fileName);
                    PlayerPrefs.Save();
                }
                else
                {
                    Debugger.Log("3.加载---------httpClient下载文件失败!!!");
                }
            });
        }

        /// <summary>
        /// 利用assetBundle加载资源 
        /// </summary>
        public async void OnDownLoadAssetBundleToLocalDisk_4(DownloadItem item, string filePath,
            string tempFileSuffix, BeyondAreaLoadMineData bly)
        {
            //下载体验版本

            if (bly.tempRepObj != null)
            {
                // A temporary representative object, if any, is hidden and moved under
                // MonoMgr.Ins.transform while the real object loads. For AssetBundle types it is
                // destroyed once the real object is placed; for model types it stays hidden.
                bly.tempRepObj.SetActive(false);
                bly.tempRepObj.transform.parent = MonoMgr.Ins.transform;
            }

            // This fetches item.tempFile.url to the filePath passed in, overwriting any file
            // there. The loaders below read bly.modelFilePath.
            DownloadFile file = new DownloadFile(item.tempFile.url, filePath);
            downloadMgr.AddDownloadFile(file);
            // The callback is async, so its awaits run after file.Start has returned. Any object
            // creation happens inside this lambda.
            file.Start(async (downloadResult) =>
            {
                if (downloadResult)
                {
                    Debugger.Log("403-1   下载文件到本地磁盘成功   " + DateTime.Now.ToString() + "！");

                    GameObject newDownloadPrefab = null;
                    // Model types (Stuff, Furniture, Chair, EBook) are loaded with TriLib from a
                    // file, and AssetBundle types through Unity bundles. Any other type leaves
                    // newDownloadPrefab null, and nothing is placed.
                    if (bly.objectType_Qi is ObjectType.Stuff or ObjectType.Furniture or ObjectType.Chair
                        or ObjectType.EBook)
                    {
                        // These two flags bridge TriLib's callbacks to the frame loop below.
                        // LoadingModel stays true until either the completion callback or the
                        // error callback runs.
                        bool LoadingModel = true;
                        bool LoadModelFromDiskResult = false;

                        // The first callback moves the new root to (0, 1000, 0) with zero scale,
                        // so the half-built model is not seen. The second callback marks success,
                        // and the error callback marks failure. Both end the wait.
                        var assetLoaderContext = AssetLoader.LoadModelFromFile(bly.modelFilePath,
                            (b) =>
                            {
                                b.RootGameObject.transform.position = new Vector3(0, 1000, 0);
                                b.RootGameObject.transform.localScale = Vector3.zero;
                            },
                            (context) => { LoadingModel = false; LoadModelFromDiskResult = true; },
                            null,
                            (error) =>
                            {
                                LoadingModel = false; LoadModelFromDiskResult = false;
                                Debugger.Log("加载缓存模型失败：" + error);
                            },
                            null, bly.assetLoaderOptions, null, false);
                        // The flags are polled once per frame with UniTask.NextFrame. If neither
                        // callback ever fires, this loop does not end and the rest of the callback
                        // never runs.
                        while (LoadingModel)
                        {
                            await UniTask.NextFrame();
                        }

                        if (LoadModelFromDiskResult)
                        {
                            newDownloadPrefab = assetLoaderContext.RootGameObject;
                            Debugger.Log("404-1   读取模型文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                        }
                        else
                        {
                            Debugger.Log("404-1   读取模型文件并加载到内存中生成物体失败   " + DateTime.Now.ToString() + "！");
                        }
                    }
                    else if (bly.objectType_Qi is ObjectType.AssetBundle)
                    {
                        // The asset name is the last '_' segment of the file name without
                        // extension. For example, "abc_house.bundle" gives "house". When
                        // tempFileSuffix is set and is not the file name itself, it is first
                        // removed from the path, so "abc_house_AB" with suffix "_AB" also gives "house".
                        string ABResourceName =
                            Path.GetFileNameWithoutExtension(bly.modelFilePath).Split('_').Last();
                        var ps = bly.modelFilePath;
                        if (!string.IsNullOrEmpty(tempFileSuffix))
                        {
                            ps = Path.GetFileName(ps) == Path.GetFileName(tempFileSuffix) ? ps : ps.Replace(tempFileSuffix, "");
                            ABResourceName = Path.GetFileNameWithoutExtension(ps).Split('_').Last();
                        }

                        // GameMgr.Ins.assetBundlesDict keeps one opened bundle per
                        // bly.fileName_Qi. Unity will not load a second copy of a bundle that is
                        // already loaded, so a repeat request takes the else branch and reuses the
                        // stored bundle.
                        if (!GameMgr.Ins.assetBundlesDict.ContainsKey(bly.fileName_Qi))
                        {
                            var abcr = AssetBundle.LoadFromFileAsync(bly.modelFilePath);
                            await abcr.ToUniTask();
                            var ab = abcr.assetBundle;
                            if (ab != null)
                            {
                                Debugger.Log("获取ab包成功");
                                var abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                                await abr.ToUniTask();
                                var go = abr.asset as GameObject;
                                if (go != null)
                                {
                                    // The bundle is recorded in the dictionary only after the
                                    // named asset has loaded. Until then a later call for the same
                                    // file name takes this branch again.
                                    GameMgr.Ins.assetBundlesDict.Add(bly.fileName_Qi, ab);
                                    Debugger.Log("从ab包生成游戏物体成功");
                                    newDownloadPrefab = go;
                                    bly.ab_Qi = ab;
                                    Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() +
                                                 "！");
                                }
                                else
                                {
                                    Debugger.Log("404-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                }
                            }
                            else
                            {
                                Debugger.Log("404-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                            }
                        }
                        else
                        {
                            // The dictionary indexer is used here after ContainsKey has confirmed
                            // the key. A stored null leads to the failure log below.
                            var ab = GameMgr.Ins.assetBundlesDict[bly.fileName_Qi];

                            if (ab != null)
                            {
                                Debugger.Log("获取ab包成功");
                                // When the bundle is reused from the dictionary, the asset is
                                // loaded by ABResourceName as on the first load.
                                var abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                                await abr.ToUniTask();
                                var go = abr.asset as GameObject;
                                if (go != null)
                                {
                                    Debugger.Log("从ab包生成游戏物体成功");
                                    newDownloadPrefab = go;
                                    bly.ab_Qi = ab;
                                    Debugger.Log("404-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() +
                                                 "！");
                                }
                                else
                                {
                                    Debugger.Log("404-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                }
                            }
                            else
                            {
                                Debugger.Log("404-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                            }
                        }
                    }

                    // From here the steps are shared: prepare the prefab, cache it, instantiate
                    // one copy and place it on the globe. A null prefab, from a failed load or an
                    // unhandled type, skips everything.
                    if (newDownloadPrefab != null)
                    {
                        Debugger.Log("405   对即将添加到内存池的预制体做初始化工作   " + DateTime.Now.ToString() + "！");
                        // The prefab is named before Instantiate, so the instance carries the same
                        // name plus the "(Clone)" suffix Unity adds.
                        newDownloadPrefab.name = bly.displayName_Qi;
                        // ObjectCtrl is added to the prefab, so every Instantiate copy has one.
                        // objCtrl keeps the prefab's component, whose fileDataList is copied to
                        // the instance further down.
                        var objCtrl = newDownloadPrefab.AddComponent<ObjectCtrl>();

                        //这个脚本允许在运行时修改或查看其属性。包括编辑器新加的物体也会有
                        newDownloadPrefab.AddComponent<ExposeToEditor>();

                        if (bly.objectType_Qi is ObjectType.Stuff or ObjectType.Furniture or ObjectType.Chair
                            or ObjectType.EBook)
                        {
                            // Model prefabs are deactivated and kept under the pool root at zero
                            // position and unit scale. The pool entry records id, size and the
                            // current time alongside the prefab.
                            newDownloadPrefab.SetActive(false);
                            newDownloadPrefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                            newDownloadPrefab.transform.localPosition = Vector3.zero;
                            newDownloadPrefab.transform.localScale = Vector3.one;
                            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                            model3DPrefabData.id = bly.fileID_Qi;
                            model3DPrefabData.size = bly.fileSize_Qi;
                            model3DPrefabData.creationTime = DateTime.Now;
                            model3DPrefabData.prefab = newDownloadPrefab;
                            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                        }
                        else if (bly.objectType_Qi is ObjectType.AssetBundle)
                        {
                            // One FileData is built per entry in dataInWorldMap.singleObjectsData.
                            // The entries are then handed to the prefab's ObjectCtrl as its file
                            // list.
                            var fileList = new List<FileData>();
                            foreach (var d in bly.dataInWorldMap.singleObjectsData)
                            {
                                FileData singleFileData = new FileData();
                                singleFileData.id = d.fileID;
                                singleFileData.name = d.displayName;
                                singleFileData.fileName = d.fileName;
                                singleFileData.fileSize = d.fileSize;
                                // The objectType text maps to a FileType name; for example,
                                // "Chair" becomes "Model3D_Chair". An unmatched text leaves
                                // fileType at its default.
                                switch (d.objectType)
                                {
                                    case "Stuff":
                                        singleFileData.fileType = FileType.Model3D_Stuff.ToString();
                                        break;
                                    case "Furniture":
                                        singleFileData.fileType = FileType.Model3D_Furniture.ToString();
                                        break;
                                    case "Chair":
                                        singleFileData.fileType = FileType.Model3D_Chair.ToString();
                                        break;
                                    case "EBook":
                                        singleFileData.fileType = FileType.EBook.ToString();
                                        break;
                                    case "AssetBundle":
                                        singleFileData.fileType = FileType.AssetBundle.ToString();
                                        break;
                                }

                                singleFileData.description = d.describe;
                                fileList.Add(singleFileData);
                            }

                            // Unlike model prefabs, the bundle prefab is not deactivated or moved
                            // under the pool root. The pool entry also stores bly.ab_Qi alongside
                            // it.
                            objCtrl.isDeployed = true;
                            objCtrl.SetSpaceObjInfo_Qi(fileList, "",
                                bly.fileID_Qi, bly.displayName_Qi,
                                bly.fileName_Qi, bly.fileSize_Qi, bly.describe_Qi, bly.url_Qi, bly.seo_Qi,
                                bly.objectType_Qi);
                            AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                            assetBundlePrefabData.id = bly.fileID_Qi;
                            assetBundlePrefabData.size = bly.fileSize_Qi;
                            assetBundlePrefabData.creationTime = DateTime.Now;
                            assetBundlePrefabData.prefab = newDownloadPrefab;
                            assetBundlePrefabData.AB = bly.ab_Qi;
                            LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                            Debugger.Log("添加到内存池ab:" + bly.fileID_Qi);
                        }

                        //给物体添加生命周期脚本
                        newDownloadPrefab.AddComponent<SpaceObj_Life_Qi>().Init(bly.fileID_Qi,
                            bly.objectType_Qi, false);

                        // Every type except PhotoBooth gets an enclosing box collider from
                        // ToolMgr.
                        if (bly.objectType_Qi != ObjectType.PhotoBooth)
                        {
                            ToolMgr.Ins.AddEnclosingBoxCollider(newDownloadPrefab);
                        }

                        Debugger.Log("406   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   " + DateTime.Now.ToString() +
                                     "！");

                        // The instance's fileDataList and isDeployed are set explicitly from the
                        // prefab's ObjectCtrl, rather than relying on what Instantiate copies.
                        bly.spaceObject_Qi = GameObject.Instantiate(newDownloadPrefab);
                        bly.spaceObject_Qi.GetComponent<ObjectCtrl>().fileDataList = objCtrl.fileDataList;
                        bly.spaceObject_Qi.GetComponent<ObjectCtrl>().isDeployed = true;
                        bly.spaceObject_Qi.SetActive(true);
                        // Only the first AudioSource found on the instance or its children is
                        // removed; any further ones stay.
                        var audio = bly.spaceObject_Qi.GetComponentInChildren<AudioSource>();
                        if (audio != null)
                        {
                            GameObject.Destroy(audio);
                        }

                        // This removes the low-quality object that
                        // OnDownLoadLowQuaAssetBundleToLoad_4_QQ stored in bly.lowQuaObj, now that
                        // the full object exists.
                        if (bly.lowQuaObj != null)
                        {
                            GameObject.Destroy(bly.lowQuaObj);
                        }

                        Debugger.Log("destroy lowQuaObj");

                        Debugger.Log("407   实例化结束   " + DateTime.Now.ToString() + "！");

                        if (bly.spaceObject_Qi != null)
                        {
                            bly.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                            // CesiumGlobeAnchor places the object from geographic coordinates. It
                            // works relative to the georeference, so the object is parented under
                            // that transform first.
                            var cgs = bly.spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();

                            Transform geodeticOrigin = PlayerCoordinates.Ins.georeference.transform;

                            bly.spaceObject_Qi.transform.parent = geodeticOrigin;
                            // The world position is zeroed before the anchor is given its
                            // coordinate. Setting longitudeLatitudeHeight then moves the transform
                            // to that point.
                            bly.spaceObject_Qi.transform.position = Vector3.zero;

                            // coordinate has to be "longitude,latitude,height", comma separated.
                            // Double.Parse uses the invariant culture, so the decimal separator
                            // is always a point. Fewer than three parts throws IndexOutOfRange.
                            var sa = bly.item.coordinate.Split(',');
                            double longitude = Double.Parse(sa[0], CultureInfo.InvariantCulture);
                            double latitude = Double.Parse(sa[1], CultureInfo.InvariantCulture);
                            double height = Double.Parse(sa[2], CultureInfo.InvariantCulture);
                            // For example, coordinate "10.5,20.25,3" gives longitude 10.5,
                            // latitude 20.25 and height 3. Extra comma parts beyond the third are
                            // ignored.
                            cgs.longitudeLatitudeHeight = new Unity.Mathematics.double3(longitude, latitude,
                                height);
                            //设置物体在坐标系中的朝向
                            bly.spaceObject_Qi.transform.localEulerAngles =
                                new Vector3(0, bly.spaceObjData_Qi.rotaData.rotaY, 0);
                            // The rotation uses only the stored Y angle, and the scale is uniform.
                            // For example, scale 2 gives localScale (2, 2, 2).
                            bly.spaceObject_Qi.transform.localScale =
                                Vector3.one * bly.spaceObjData_Qi.scale;

                            // GlobalObjectItem ties the instance to the server item's id and owner
                            // userId.
                            var goi = bly.spaceObject_Qi.AddComponent<GlobalObjectItem>();
                            goi.Init(bly.item.id, bly.item.userId);

                            //改变layer
                            ToolMgr.Ins.ChangeLayer(bly.spaceObject_Qi, 17);
                            var objCtrl2 = bly.spaceObject_Qi.GetComponent<ObjectCtrl>();
                            // These three registrations use Dictionary.Add. Loading the same item
                            // or ObjectCtrl a second time throws ArgumentException and stops the
                            // rest of this callback.
                            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objCtrl2,
                                ObjectInWorldType.Deployed);
                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(bly.item,
                                objCtrl2);
                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID
                                .Add(bly.item.id, objCtrl2);


                            //卸载临时模型，显示目标模型
                            if (bly.objectType_Qi == ObjectType.AssetBundle)
                            {
                                // For bundle types the hidden temporary object is now destroyed.
                                // Model types skip this and take the collider and ObjectCtrl setup
                                // below.
                                if (bly.tempRepObj != null)
                                {
                                    bly.tempRepObj.SetActive(false);
                                    GameObject.Destroy(bly.tempRepObj);
                                }
                            }
                            else
                            {
                                // Only small colliders become solid. A 5 × 3 × 4 box has every
                                // side under 20 units, so isTrigger becomes false; a 25 × 2 × 2
                                // box keeps its current isTrigger value.
                                Collider[] cols = bly.spaceObject_Qi.GetComponents<Collider>();
                                if (cols.Length > 0)
                                {
                                    for (int i = 0; i < cols.Length; i++)
                                    {
                                        if (Math.Abs(cols[i].bounds.size.x) < 20f)
                                        {
                                            if (Math.Abs(cols[i].bounds.size.y) < 20f)
                                            {
                                                if (Math.Abs(cols[i].bounds.size.z) < 20f)
                                                {
                                                    cols[i].isTrigger = false;
                                                }
                                            }
                                        }
                                    }
                                }


                                objCtrl2.isDeployed = true;

                                // The file list is passed as null here, so for model types the
                                // instance keeps the fileDataList copied from the prefab.
                                objCtrl2.SetSpaceObjInfo(null, "",
                                    bly.spaceObjData_Qi.fileID, bly.spaceObjData_Qi.displayName,
                                    bly.spaceObjData_Qi.describe, "", "", bly.objectType_Qi);
                                objCtrl2.CreateCamViewDetectCube();


                                // This is guarded by ContainsKey, so only the first object placed
                                // under a given objInWorldId is recorded.
                                if (!GameMgr.Ins.objsInWorldDict.ContainsKey(bly.objInWorldId))
                                {
                                    GameMgr.Ins.objsInWorldDict.Add(bly.objInWorldId, bly.spaceObject_Qi);
                                }
                            }

                            // Each SitPointCtrl child's collider is enabled and moved to the
                            // HitObject layer. This runs after ChangeLayer, so the sit-point layer
                            // is the last one written. A sit point without a Collider throws here.
                            var sitPointCtrls = bly.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                            if (sitPointCtrls.Length > 0)
                            {
                                for (int i = 0; i < sitPointCtrls.Length; i++)
                                {
                                    sitPointCtrls[i].GetComponent<Collider>().enabled = true;
                                    sitPointCtrls[i].gameObject.layer = (int)LayerID.HitObject;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debugger.Log("403-2   下载文件到本地磁盘失败   " + DateTime.Now.ToString() + "！");
                }
            });
        }

        /// <summary>
        /// 下载低清版本
        /// </summary>
        /// <param name="item"></param>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="bly"></param>
        private async void OnDownLoadLowQuaAssetBundleToLoad_4_QQ(DownloadItem item, string filePath,
            string fileName, BeyondAreaLoadMineData bly)
        {
            // The low-quality file uses the full name plus "_TempAB", for example "house.bundle" →
            // ".../Download/house.bundle_TempAB", so it never collides with the full bundle's
            // path.
            string tempModelFilePath = Application.persistentDataPath + "/Download/" +
                                       Path.GetFileName(item.file.fileName) + "_TempAB";
            // When the file already exists, the bundle and its first asset are only stored in
            // bly.prefab_Qi and bly.ab_Qi. Instantiation and placement happen only in the download
            // branch.
            if (File.Exists(tempModelFilePath))
            {
                Debugger.Log("已下载过此低清模型，直接从AssetBundle中加载");
                var abcr = AssetBundle.LoadFromFileAsync(tempModelFilePath);
                await abcr.ToUniTask();
                var ab = abcr.assetBundle;
                if (ab != null)
                {
                    Debugger.Log("获取低清ab包成功");

                    var abr = ab.LoadAllAssetsAsync();
                    await abr.ToUniTask();
                    // Only the first asset in the bundle is used. An empty bundle throws
                    // IndexOutOfRangeException, and a first asset that is not a GameObject takes
                    // the failure log.
                    var go = abr.allAssets[0] as GameObject;
                    if (go != null)
                    {
                        // This Add throws if the low-quality key is already present. This branch
                        // does not check for that, unlike the download branch.
                        GameMgr.Ins.assetBundlesDict.Add(bly.fileName_Qi + "_TempAB", ab);
                        Debugger.Log("从低清ab包生成游戏物体成功");
                        bly.prefab_Qi = go;
                        bly.ab_Qi = ab;
                        Debugger.Log("解压低清AB文件并加载到内存中生成物体成功" + DateTime.Now.ToString() + "！");
                    }
                    else
                    {
                        Debugger.Log("从内低清AB包中生成对应物体失败" + DateTime.Now.ToString() + "！");
                    }
                }
                else
                {
                    Debugger.Log("从内存流中加载低清AB文件失败" + DateTime.Now.ToString() + "！");
                }
            }
            else
            {
                Debugger.Log("没下载过此低清模型，打开下载链接进行下载");

                // On the download path the low-quality file comes from item.tempFile.url. The same
                // DownloadFile pattern is used, registered with downloadMgr before Start.
                DownloadFile file = new DownloadFile(item.tempFile.url, tempModelFilePath);
                downloadMgr.AddDownloadFile(file);
                file.Start(async (downloadResult) =>
                {
                    if (downloadResult)
                    {
                        Debugger.Log("下载低清文件到本地磁盘成功 " + DateTime.Now.ToString() + "！");
                        // If this low-quality bundle is already open, it is reused from the
                        // dictionary and not loaded from the file again.
                        if (!GameMgr.Ins.assetBundlesDict.ContainsKey(bly.fileName_Qi + "_TempAB"))
                        {
                            var abcr = AssetBundle.LoadFromFileAsync(tempModelFilePath);
                            await abcr.ToUniTask();
                            var ab = abcr.assetBundle;
                            if (ab != null)
                            {
                                Debugger.Log("获取低清ab包成功");

                                var abr = ab.LoadAllAssetsAsync();
                                await abr.ToUniTask();
                                var go = abr.allAssets[0] as GameObject;
                                if (go != null)
                                {
                                    GameMgr.Ins.assetBundlesDict.Add(bly.fileName_Qi + "_TempAB", ab);
                                    Debugger.Log("从低清ab包生成游戏物体成功");
                                    bly.prefab_Qi = go;
                                    bly.ab_Qi = ab;
                                    Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");

                                    // The file is deleted once the bundle is loaded. A later call
                                    // for the same item therefore finds no file and downloads
                                    // again, rather than taking the cached branch above.
                                    File.Delete(tempModelFilePath);
                                }
                                else
                                {
                                    Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                }
                            }
                            else
                            {
                                Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now.ToString() + "！");
                            }
                        }
                        else
                        {
                            var ab = GameMgr.Ins.assetBundlesDict[bly.fileName_Qi + "_TempAB"];

                            if (ab != null)
                            {
                                Debugger.Log("获取低清ab包成功");
                                var abr = ab.LoadAllAssetsAsync();
                                await abr.ToUniTask();
                                var go = abr.allAssets[0] as GameObject;
                                if (go != null)
                                {
                                    Debugger.Log("从低清ab包生成游戏物体成功");
                                    bly.prefab_Qi = go;
                                    bly.ab_Qi = ab;
                                    Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");

                                    File.Delete(tempModelFilePath);
                                }
                                else
                                {
                                    Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                }
                            }
                            else
                            {
                                Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now.ToString() + "！");
                            }
                        }

                        // Placement repeats the full object's steps but adds no ObjectCtrl,
                        // GlobalObjectItem or GlobalObjectInWorldManagerCom entries, so this
                        // object stays outside those registries.
                        if (bly.prefab_Qi != null)
                        {
                            // The prefab's name gets a "temp" prefix, for example "House" becomes
                            // "tempHouse", which tells it apart from the full object that follows.
                            bly.prefab_Qi.name = "temp" + bly.displayName_Qi;
                            bly.spaceObject_Qi = GameObject.Instantiate(bly.prefab_Qi);
                            bly.spaceObject_Qi.SetActive(true);
                            Debugger.Log("407   低清物体实例化结束   " + DateTime.Now.ToString() + "！");
                            if (bly.spaceObject_Qi != null)
                            {
                                bly.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                                var cgs = bly.spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();

                                Transform geodeticOrigin = PlayerCoordinates.Ins.georeference.transform;

                                bly.spaceObject_Qi.transform.parent = geodeticOrigin;
                                bly.spaceObject_Qi.transform.position = Vector3.zero;

                                var sa = bly.item.coordinate.Split(',');
                                double longitude = Double.Parse(sa[0], CultureInfo.InvariantCulture);
                                double latitude = Double.Parse(sa[1], CultureInfo.InvariantCulture);
                                double height = Double.Parse(sa[2], CultureInfo.InvariantCulture);
                                cgs.longitudeLatitudeHeight = new Unity.Mathematics.double3(longitude, latitude,
                                    height);
                                //设置物体在坐标系中的朝向
                                bly.spaceObject_Qi.transform.localEulerAngles =
                                    new Vector3(0, bly.spaceObjData_Qi.rotaData.rotaY, 0);
                                bly.spaceObject_Qi.transform.localScale =
                                    Vector3.one * bly.spaceObjData_Qi.scale;

                                //改变layer
                                ToolMgr.Ins.ChangeLayer(bly.spaceObject_Qi, 17);

                                // With the ContainsKey guard, the first object placed under an
                                // objInWorldId stays recorded. A later full load does not replace
                                // this entry.
                                if (!GameMgr.Ins.objsInWorldDict.ContainsKey(bly.objInWorldId))
                                {
                                    GameMgr.Ins.objsInWorldDict.Add(bly.objInWorldId, bly.spaceObject_Qi);
                                }
                            }

                            // Storing the instance in lowQuaObj lets
                            // OnDownLoadAssetBundleToLocalDisk_4 destroy it once the full object
                            // is placed.
                            bly.lowQuaObj = bly.spaceObject_Qi;
                        }
                    }
                    else
                    {
                        Debugger.Log("下载低清文件到本地磁盘失败   " + DateTime.Now.ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// ①利用AssetLoader加载已有资源显示
        /// </summary>
        public async void OnCreateModelFromDisk_5(DownloadItem item, string filePath,
            BeyondAreaLoadMineData bly)
        {
            // ModelCreator loads the model from filePath. The returned object becomes the cached
            // prefab, and a copy of it is placed in the world.
            var obj = await ModelCreator.Instance.OnCreateModelFromDisk_5(item, filePath, bly);

            var objCtrl = obj.AddComponent<ObjectCtrl>();

            //这个脚本允许在运行时修改或查看其属性。包括编辑器新加的物体也会有
            obj.AddComponent<ExposeToEditor>();

            // As in the model branch of OnDownLoadAssetBundleToLocalDisk_4, the prefab is
            // deactivated and parked under the pool root. Here the id comes from
            // bly.item.objectInWorld.fileID and the size from item.file.fileSize.
            obj.SetActive(false);
            obj.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
            model3DPrefabData.id = bly.item.objectInWorld.fileID;
            model3DPrefabData.size = item.file.fileSize;
            model3DPrefabData.creationTime = DateTime.Now;
            model3DPrefabData.prefab = obj;
            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);

            // The enclosing box collider is added for every type on this path; there is no
            // PhotoBooth exception here.
            ToolMgr.Ins.AddEnclosingBoxCollider(obj);

            // The name is set after pooling but before Instantiate, so the instance still carries
            // it with Unity's "(Clone)" suffix.
            obj.name = bly.displayName_Qi;
            //给物体添加生命周期脚本
            obj.AddComponent<SpaceObj_Life_Qi>().Init(bly.fileID_Qi,
                bly.objectType_Qi, false);

            Debugger.Log("406   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体" + DateTime.Now.ToString() + "！");

            //实例化物体
            bly.spaceObject_Qi = GameObject.Instantiate(obj);
            // The instance's ObjectCtrl gets the prefab's fileDataList and isDeployed flag
            // explicitly. Unlike the bundle path, collider isTrigger values are left as they are.
            bly.spaceObject_Qi.GetComponent<ObjectCtrl>().fileDataList = objCtrl.fileDataList;
            bly.spaceObject_Qi.GetComponent<ObjectCtrl>().isDeployed = true;
            bly.spaceObject_Qi.SetActive(true);
            Debugger.Log("407   实例化结束" + DateTime.Now.ToString() + "！");

            //改变实例化物体坐标
            if (bly.spaceObject_Qi != null)
            {
                bly.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                // Globe placement follows the same order as in OnDownLoadAssetBundleToLocalDisk_4:
                // parent under the georeference, zero the position, then set the anchor from the
                // "longitude,latitude,height" text.
                var cgs = bly.spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();

                Transform geodeticOrigin = PlayerCoordinates.Ins.georeference.transform;

                bly.spaceObject_Qi.transform.parent = geodeticOrigin;
                bly.spaceObject_Qi.transform.position = Vector3.zero;

                var sa = bly.item.coordinate.Split(',');
                double longitude = Double.Parse(sa[0], CultureInfo.InvariantCulture);
                double latitude = Double.Parse(sa[1], CultureInfo.InvariantCulture);
                double height = Double.Parse(sa[2], CultureInfo.InvariantCulture);
                cgs.longitudeLatitudeHeight = new Unity.Mathematics.double3(longitude, latitude, height);
                //设置物体在坐标系中的朝向
                bly.spaceObject_Qi.transform.localEulerAngles =
                    new Vector3(0, bly.spaceObjData_Qi.rotaData.rotaY, 0);

                bly.spaceObject_Qi.transform.localScale =
                    Vector3.one * bly.spaceObjData_Qi.scale;

                var goi = bly.spaceObject_Qi.AddComponent<GlobalObjectItem>();
                goi.Init(bly.item.id, bly.item.userId);

                //改变layer
                ToolMgr.Ins.ChangeLayer(bly.spaceObject_Qi, 17);

                // As in the bundle path, the three GlobalObjectInWorldManagerCom registrations use
                // Add and throw on an item that is already registered.
                var objCtrl2 = bly.spaceObject_Qi.GetComponent<ObjectCtrl>();
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objCtrl2,
                    ObjectInWorldType.Deployed);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(bly.item, objCtrl2);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(bly.item.id, objCtrl2);

                objCtrl2.isDeployed = true;

                objCtrl2.SetSpaceObjInfo(null, "",
                    bly.spaceObjData_Qi.fileID, bly.spaceObjData_Qi.displayName,
                    bly.spaceObjData_Qi.describe, "", "", bly.objectType_Qi);
                objCtrl2.CreateCamViewDetectCube();

                // Only the first object placed under a given objInWorldId is recorded.
                if (!GameMgr.Ins.objsInWorldDict.ContainsKey(bly.objInWorldId))
                {
                    GameMgr.Ins.objsInWorldDict.Add(bly.objInWorldId, bly.spaceObject_Qi);
                }

                // Sit points are switched to HitObject after the instance's layer change, so their
                // layer is the last one written.
                var sitPointCtrls = bly.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                if (sitPointCtrls.Length > 0)
                {
                    for (int i = 0; i < sitPointCtrls.Length; i++)
                    {
                        sitPointCtrls[i].GetComponent<Collider>().enabled = true;
                        sitPointCtrls[i].gameObject.layer = (int)LayerID.HitObject;
                    }
                }
            }
        }

        #endregion
    }
