/*
 * Builds a placed photo booth in the geo-referenced world as a coroutine, then fills its art and
 * text slots from the booth's stored item list. loadSceneObject takes the booth prefab from the
 * asset manager's dictionary, or loads it through YooAsset and caches it there. It anchors the
 * instance at a "longitude,latitude,height" string and registers it with the game manager, the
 * model prefab cache and the global object manager. For each painting, video or YouTube item it
 * finds a texture from bundled sprites, a per-user file cache or a download, fetches a video file
 * when needed, and mounts an art prefab and a drawing board in the slot given by artCtrlIndex;
 * text items get a 3D text prefab in the slot given by textCtrlIndex. If the id is already in
 * objsInWorldDict, the coroutine only re-enables that object's camera view detection cube, and
 * IsPathInsideDir gates both file writes so they land under the expected per-user directories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CesiumForUnity;
using MText;
using Mirror;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using YooAsset;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Runs as a Unity coroutine, so each yield below spreads the work over later frames.
    /// coordinate must hold at least three comma-separated numbers, and userId decides whether the
    /// booth's colliders stay enabled for the local player.
    /// </summary>
    private IEnumerator loadSceneObject(SingleObjectInWorld singleObjectInWorld, string coordinate, string objInWorldId,
        string userId)
    {
        // A zero-second wait still suspends once, so the body below runs only after the coroutine
        // first yields.
        yield return new WaitForSeconds(0f);
        string fileID = singleObjectInWorld.fileID;

        string displayName = singleObjectInWorld.displayName;
        string fileName = singleObjectInWorld.fileName;
        string fileSize = singleObjectInWorld.fileSize.ToString();

        string objectType = singleObjectInWorld.objectType;
        string describe = singleObjectInWorld.describe;
        Rota rotaData = singleObjectInWorld.rotaData;
        float scale = singleObjectInWorld.scale;

        // The booth's item list must be non-null, since its Count is read unconditionally further
        // down.
        List<PhotoBoothObjData> photoBoothObjsDataList = singleObjectInWorld.photoBoothObjsData.data;

        // Records the items placed during this call, so an entry that List.Contains finds already
        // placed is skipped. The list starts empty on every call.
        List<PhotoBoothObjData> loadedList = new List<PhotoBoothObjData>();
        // Shared cache from asset name to loaded asset. The booth prefab, "ArtPrefab",
        // "DrawBoardPrefab1" and "TextPrefab" are all looked up here before falling back to
        // YooAsset.
        var assetObjsDict_PhotoBooth = AssetMgr.Ins.assetObjsDict;

        // Example: "120.5,30.25,12" splits into lon "120.5", lat "30.25" and height "12". A string
        // with fewer than three parts throws IndexOutOfRangeException here.
        string[] coordinateArray = coordinate.Split(',');
        string lon = coordinateArray[0];
        string lat = coordinateArray[1];
        string height = coordinateArray[2];
        // The display name doubles as the asset address of the booth prefab in both the cache and
        // YooAsset.
        string versionString = displayName;
        // Only an id not yet registered is built; a known id goes to the else branch. The id is
        // added to objsInWorldDict only at the very end, after several yields, which is why that
        // Add is also guarded with ContainsKey.
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
        {
            GameObject objInWorldGlobal = null;
            // A cache hit instantiates synchronously. The name is copied from the asset so the
            // instance does not keep Unity's "(Clone)" suffix.
            if (assetObjsDict_PhotoBooth.ContainsKey(versionString))
            {
                objInWorldGlobal =
                    Instantiate(assetObjsDict_PhotoBooth[versionString] as GameObject);
                objInWorldGlobal.name = assetObjsDict_PhotoBooth[versionString].name;
            }
            else
            {
                // Cache miss: the handle is yielded until the asset finishes loading.
                AssetHandle handle1 = YooAssets.LoadAssetAsync<GameObject>(versionString);
                yield return handle1;
                // Another coroutine may have cached the same asset while this one waited, so the
                // Add is guarded to avoid a duplicate-key exception.
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(versionString))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(versionString, handle1.AssetObject);
                }

                objInWorldGlobal = Object.Instantiate(handle1.AssetObject as GameObject);
                objInWorldGlobal.name = handle1.AssetObject.name;
                // Only the local reference is cleared; the loaded asset stays reachable through
                // the dictionary entry added above.
                handle1 = null;
            }



            // A booth owned by another user has every collider under its first child turned off.
            // An empty or null userId, or the current user's own id, leaves them enabled. The
            // prefab must have at least one child.
            if (!string.IsNullOrEmpty(userId))
            {
                if (!userId.Equals(GameStart.CurrentUserId))
                {
                    Collider[] colliders = objInWorldGlobal.transform.GetChild(0).GetComponentsInChildren<Collider>();
                    if (colliders.Length > 0)
                    {
                        for (int j = 0; j < colliders.Length; j++)
                        {
                            colliders[j].enabled = false;
                        }
                    }
                }
            }

            // The booth is listed in photoBoothObjsInWorldDict right away, before its items load,
            // whereas objsInWorldDict gets it only after all items are placed.
            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, objInWorldGlobal);
            }

            // Parenting under the Cesium georeference comes before setting the anchor, so the
            // globe anchor resolves the coordinates in that frame.
            Transform oss = PlayerCoordinates.Ins.georeference.transform;
            objInWorldGlobal.transform.parent = oss;
            CesiumGlobeAnchor cesiumGlobeAnchor = objInWorldGlobal.GetComponent<CesiumGlobeAnchor>();
            // Position is reset and then overwritten by the anchor, which moves the object to the
            // parsed longitude, latitude and height. Non-numeric parts make double.Parse throw and
            // end the coroutine.
            objInWorldGlobal.transform.position = Vector3.zero;
            cesiumGlobeAnchor.longitudeLatitudeHeight =
                new Unity.Mathematics.double3(double.Parse(lon),
                    double.Parse(lat), double.Parse(height));

            // Only the Y rotation from the stored data is applied; X and Z are forced to zero.
            objInWorldGlobal.transform.localEulerAngles = new Vector3(0, rotaData.rotaY, 0);
            // The booth stays at a tiny 0.001 scale while its items are attached, and the stored
            // scale is applied at the end. For example, a stored scale of 2 reads 0.001 during
            // loading and 2 afterwards.
            objInWorldGlobal.transform.localScale = Vector3.one * 0.001f;

            // objectType must name an ObjectType member exactly, or Enum.Parse throws and the
            // coroutine stops with the booth already registered in photoBoothObjsInWorldDict.
            ObjectType type = (ObjectType)System.Enum.Parse(typeof(ObjectType), objectType);
            ObjectCtrl objInWorldCtrl = objInWorldGlobal.GetComponent<ObjectCtrl>();
            Debugger.Log("SetSpaceObjInfo productPrice==============");
            objInWorldCtrl.isDeployed = true;

            // The three empty strings after scale occupy the positions where art items pass url,
            // seo and photoBoothDescribe in their own SetPhotoBoothInfo calls further down.
            objInWorldCtrl.SetPhotoBoothInfo(userId, objInWorldId, "", fileID, fileName, fileSize, displayName,
                describe, scale, "", "", "", type);
            objInWorldGlobal.AddComponent<GlobalObjectItem>().Init(objInWorldId, GameStart.CurrentUserId);

            // Cache entry keyed by fileID. The size is parsed back from the string made from
            // singleObjectInWorld.fileSize, and the creation time is local time.
            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
            model3DPrefabData.id = fileID;
            model3DPrefabData.size = ulong.Parse(fileSize);
            model3DPrefabData.creationTime = DateTime.Now;
            model3DPrefabData.prefab = objInWorldGlobal;
            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
            //GlobalObjectInWorldStorageAndManager
            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objInWorldCtrl))
            {
                // The global manager keys the booth by its controller and marks it as Deployed.
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objInWorldCtrl,
                    ObjectInWorldType.Deployed);
            }


            // Stores the world position reached after anchoring, not the raw coordinates.
            if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(objInWorldCtrl))
            {
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(objInWorldCtrl,
                    objInWorldGlobal.transform.position);
            }


            // Items are handled in list order. Each may yield on a download or an asset load, so
            // the booth fills over several frames.
            if (photoBoothObjsDataList.Count > 0)
            {
                Debugger.Log("photoBoothObjsDataList.Count=========" + photoBoothObjsDataList.Count);
                for (int i = 0; i < photoBoothObjsDataList.Count; i++)
                {
                    PhotoBoothObjData photoBoothObjData = photoBoothObjsDataList[i];
                    // An entry already placed in this call is not placed a second time.
                    if (loadedList.Contains(photoBoothObjData))
                        continue;
                    // tx stays null if no texture is found, for example after a failed download;
                    // the surface then gets no texture.
                    Texture tx = null;
                    string playUrl = "";
                    // Painting, Video and YouTube items get media and an art prefab. objectType
                    // must parse as an ArtType member, or Enum.Parse throws.
                    if (System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.Painting ||
                        System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.Video ||
                        System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.YoutubeVideo)
                    {
                        // An empty fileID marks a built-in default. The video path becomes
                        // StreamingAssets/DefaultVideo/<fileName>.mp4 and the texture comes from
                        // the pictSpritesList sprite with the same name; for example, fileName
                        // "Lake" gives ".../DefaultVideo/Lake.mp4" and the sprite named "Lake".
                        if (string.IsNullOrEmpty(photoBoothObjData.fileID))
                        {
                            playUrl = Application.streamingAssetsPath + "/DefaultVideo/" + photoBoothObjData.fileName + ".mp4";

                            // The first sprite whose name matches wins.
                            for (int j = 0; j < pictSpritesList.Count; j++)
                            {
                                if (photoBoothObjData.fileName == pictSpritesList[j].name)
                                {
                                    tx = pictSpritesList[j].texture;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Uploaded items use three per-user directories under
                            // DownloadTempFilePath: videos, pictures and thumbnails. Each is
                            // created if it is missing.
                            string uploadedVideoFilePath = "";
                            uploadedVideoFilePath = ConstDef.DownloadTempFilePath + "/UploadedVideos/" +
                                                    GameStart.username;
                            if (!Directory.Exists(uploadedVideoFilePath))
                            {
                                Directory.CreateDirectory(uploadedVideoFilePath);
                            }

                            string downloadDir = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                            if (!Directory.Exists(downloadDir))
                            {
                                Directory.CreateDirectory(downloadDir);
                            }

                            string downloadVideoThumbnailDir = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" +
                                                        GameStart.username;
                            if (!Directory.Exists(downloadVideoThumbnailDir))
                            {
                                Directory.CreateDirectory(downloadVideoThumbnailDir);
                            }

                            // Example: CurrentUserId "u1" and fileID "abc" give
                            // ".../UploadedVideos/<username>/Video_u1_abc.mp4". The directory uses
                            // the username, while the file name uses the user id.
                            playUrl = uploadedVideoFilePath + "/" + "Video_" + GameStart.CurrentUserId + "_" +
                                      photoBoothObjData.fileID + ".mp4";
                            // Only Painting, Video and YouTube reach here, so exactly one of the
                            // three assignments below sets this path.
                            string saveThumbnailPath = "";
                            // 判断本地是否已经下载过
                            if (System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.Painting)
                            {
                                saveThumbnailPath = downloadDir + "/" + "Picture_" + GameStart.CurrentUserId + "_" +
                                                    photoBoothObjData.fileID + ".png";
                            }

                            if (System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.YoutubeVideo)
                            {
                                saveThumbnailPath = downloadVideoThumbnailDir + "/" + "Youtube video thumbnail_" +
                                                    GameStart.CurrentUserId + "_" + photoBoothObjData.fileID + ".png";
                            }

                            if (System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.Video)
                            {
                                saveThumbnailPath = downloadVideoThumbnailDir + "/" + "Video thumbnail_" +
                                                    GameStart.CurrentUserId + "_" + photoBoothObjData.fileID + ".png";
                            }

                            // Cache hit: the stored PNG is read from disk. The 100x100 size is
                            // only a starting size, because LoadImage replaces it with the image's
                            // own dimensions.
                            if (File.Exists(saveThumbnailPath))
                            {
                                byte[] bytes = File.ReadAllBytes(saveThumbnailPath);
                                Texture2D texture2D = new Texture2D(100, 100);
                                texture2D.LoadImage(bytes);
                                tx = texture2D;
                            }
                            else
                            {
                                // Asks the server for a thumbnail only for Video and YouTube; a
                                // Painting downloads the full image, which is its own picture.
                                // Concatenation writes the flag as "True" or "False".
                                bool video_is_Thumbnail = false;
                                switch (System.Enum.Parse<ArtType>(photoBoothObjData.objectType))
                                {
                                    case ArtType.Painting:
                                        video_is_Thumbnail = false;
                                        break;
                                    case ArtType.Video:
                                        video_is_Thumbnail = true;
                                        break;
                                    case ArtType.YoutubeVideo:
                                        video_is_Thumbnail = true;
                                        break;
                                }

                                // The query string carries the current user id, session id, item
                                // fileID and thumbnail flag.
                                var url =
                                    "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" +
                                    GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" +
                                    photoBoothObjData.fileID + "&thumbnail=" + video_is_Thumbnail;
                                // The using block disposes the request when the block ends, which
                                // happens only after the yield below resumes.
                                using (UnityWebRequest uwrThread = UnityWebRequest.Get(url))
                                {
                                    uwrThread.certificateHandler = new WebRequestCertHandle();
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Methods",
                                        "POST, GET, OPTIONS, DELETE");
                                    uwrThread.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    uwrThread.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    uwrThread.SetRequestHeader("content-type", "application/json");
                                    uwrThread.SetRequestHeader("X-Calrinia-Auth",
                                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    uwrThread.useHttpContinue = false;
                                    // The coroutine waits here until the response or a network
                                    // error arrives.
                                    yield return uwrThread.SendWebRequest();

                                    // C# forbids yield return inside a try that has a catch
                                    // clause, so the request is sent before the try and only the
                                    // processing of the response is guarded.
                                    try
                                    {
                                        // On failure the error is only logged. tx stays null,
                                        // nothing is saved, and the item still gets its prefab
                                        // further down.
                                        if (uwrThread.result != UnityWebRequest.Result.Success)
                                        {
                                            Debugger.Log(uwrThread.error);
                                        }
                                        else
                                        {
                                            byte[] bytes = uwrThread.downloadHandler.data;
                                            Texture2D texture2D = new Texture2D(100, 100);
                                            texture2D.LoadImage(bytes);
                                            tx = texture2D;

                                            // Rebuilds the same per-type cache path chosen before
                                            // the download.
                                            switch (System.Enum.Parse<ArtType>(photoBoothObjData.objectType))
                                            {
                                                case ArtType.Painting:
                                                    saveThumbnailPath = downloadDir + "/" + "Picture_" +
                                                                        GameStart.CurrentUserId + "_" +
                                                                        photoBoothObjData.fileID + ".png";
                                                    break;
                                                case ArtType.Video:
                                                    saveThumbnailPath = downloadVideoThumbnailDir +
                                                                        "/" + "Video thumbnail_" +
                                                                        GameStart.CurrentUserId + "_" +
                                                                        photoBoothObjData.fileID + ".png";
                                                    break;
                                                case ArtType.YoutubeVideo:
                                                    saveThumbnailPath = downloadVideoThumbnailDir +
                                                                        "/" + "Youtube video thumbnail_" +
                                                                        GameStart.CurrentUserId + "_" +
                                                                        photoBoothObjData.fileID + ".png";
                                                    break;
                                            }
                                            
                                            //从第三方Art landscape artom下载，返回的还是{}对象，这里得转换
                                            if (saveThumbnailPath.Contains("{"))
                                            {
                                                // When the path contains "{", fileID holds a JSON
                                                // object. It is deserialized as UploadFileData and
                                                // its id replaces the raw fileID in the file name;
                                                // for example, a fileID whose JSON has id "42" gives
                                                // "Picture_u1_42.png".
                                                UploadFileData uploadFileData =
                                                    JsonConvert.DeserializeObject<UploadFileData>(photoBoothObjData.fileID);
                                                switch (System.Enum.Parse<ArtType>(photoBoothObjData.objectType))
                                                {
                                                    case ArtType.Painting:
                                                        saveThumbnailPath = downloadDir + "/" + "Picture_" +
                                                                            GameStart.CurrentUserId + "_" +
                                                                            uploadFileData.id + ".png";
                                                        break;
                                                    case ArtType.Video:
                                                        saveThumbnailPath = downloadVideoThumbnailDir +
                                                                            "/" + "Video thumbnail_" +
                                                                            GameStart.CurrentUserId + "_" +
                                                                            uploadFileData.id + ".png";
                                                        break;
                                                    case ArtType.YoutubeVideo:
                                                        saveThumbnailPath = downloadVideoThumbnailDir +
                                                                            "/" + "Youtube video thumbnail_" +
                                                                            GameStart.CurrentUserId + "_" +
                                                                            uploadFileData.id + ".png";
                                                        break;
                                                }
                                            }

                                            // The file is written only if its resolved full path
                                            // lies inside the pictures or thumbnails directory and
                                            // the file does not exist yet. A fileID that resolves
                                            // outside both directories leaves the texture in
                                            // memory only.
                                            if ((IsPathInsideDir(saveThumbnailPath, downloadDir) ||
                                                 IsPathInsideDir(saveThumbnailPath, downloadVideoThumbnailDir)) &&
                                                !File.Exists(saveThumbnailPath))
                                            {
                                                // The cache file holds the texture re-encoded as
                                                // PNG, not the raw response bytes, so the
                                                // File.Exists branch above can reload it with
                                                // LoadImage.
                                                File.WriteAllBytes(saveThumbnailPath, texture2D.EncodeToPNG());
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // Any exception during decoding, JSON parsing or writing
                                        // is logged and the item continues. tx may already be set
                                        // by then.
                                        Debugger.LogException(e);
                                    }
                                }
                            }


                            // Only Video items need the full file, and it is fetched only when it
                            // is not already on disk and playUrl resolves inside the
                            // uploaded-videos directory. YouTube items play from their url, and
                            // paintings need only the image.
                            if ((System.Enum.Parse<ArtType>(photoBoothObjData.objectType) == ArtType.Video) &&
                                !File.Exists(playUrl) && IsPathInsideDir(playUrl, uploadedVideoFilePath))
                            {
                                string fileUrl =
                                    "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" +
                                    GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" +
                                    photoBoothObjData.fileID + "&thumbnail=" + false;
                                using (UnityWebRequest uwrThread = UnityWebRequest.Get(fileUrl))
                                {
                                    uwrThread.certificateHandler = new WebRequestCertHandle();
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Methods",
                                        "POST, GET, OPTIONS, DELETE");
                                    uwrThread.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    uwrThread.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    uwrThread.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    uwrThread.SetRequestHeader("content-type", "application/json");
                                    uwrThread.SetRequestHeader("X-Calrinia-Auth",
                                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    uwrThread.useHttpContinue = false;
                                    yield return uwrThread.SendWebRequest();
                                    try
                                    {
                                        if (uwrThread.result != UnityWebRequest.Result.Success)
                                        {
                                            Debugger.Log(uwrThread.error);
                                        }
                                        else
                                        {
                                            byte[] bytes = uwrThread.downloadHandler.data;
                                            // FileMode.Create overwrites any partial file. The
                                            // bytes are written as received and later played from
                                            // this path.
                                            using (FileStream fs = new FileStream(playUrl, FileMode.Create))
                                            {
                                                fs.Write(bytes, 0, bytes.Length);
                                                fs.Close();
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debugger.LogException(e);
                                    }
                                }
                            }
                            
                            downloadDir = null;
                            downloadVideoThumbnailDir = null;
                        }

                        // The art prefab follows the same cache-or-load pattern as the booth
                        // prefab.
                        string artPrefabName = "ArtPrefab";
                        GameObject artPrefab = null;
                        if (assetObjsDict_PhotoBooth.ContainsKey(artPrefabName))
                        {
                            artPrefab = Instantiate(assetObjsDict_PhotoBooth[artPrefabName] as GameObject);
                            artPrefab.name = assetObjsDict_PhotoBooth[artPrefabName].name;
                        }
                        else
                        {
                            AssetHandle handle1 = YooAssets.LoadAssetAsync<GameObject>(artPrefabName);
                            yield return handle1;
                            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(artPrefabName))
                            {
                                MS.AssetMgr.Ins.assetObjsDict.Add(artPrefabName, handle1.AssetObject);
                            }

                            artPrefab = Object.Instantiate(handle1.AssetObject as GameObject);
                            artPrefab.name = handle1.AssetObject.name;
                            handle1 = null;
                        }

                        // The art prefab's own root collider is turned off; only its root is
                        // checked.
                        if (artPrefab.GetComponent<Collider>() != null)
                        {
                            artPrefab.GetComponent<Collider>().enabled = false;
                        }

                        // artCtrlIndex must be a valid index into the booth's artCtrlsList. The
                        // slot keeps the new prefab as its target, and the slot's placeholder and
                        // its optional add object are hidden.
                        int artCtrlIndex = photoBoothObjData.artCtrlIndex;
                        objInWorldCtrl.artCtrlsList[artCtrlIndex].targetObj = artPrefab;
                        objInWorldCtrl.artCtrlsList[artCtrlIndex].artObj.SetActive(false);
                        if (objInWorldCtrl.artCtrlsList[artCtrlIndex].addArtObj != null)
                        {
                            objInWorldCtrl.artCtrlsList[artCtrlIndex].addArtObj.SetActive(false);
                        }

                        // The art sits at the slot root with zero local position and rotation,
                        // scaled uniformly by the item's scale.
                        artPrefab.transform.parent = objInWorldCtrl.artCtrlsList[artCtrlIndex].artRootObj.transform;
                        artPrefab.transform.localPosition = Vector3.zero;
                        artPrefab.transform.localEulerAngles = Vector3.zero;
                        artPrefab.transform.localScale = Vector3.one * photoBoothObjData.scale;

                        // The ArtType name is parsed again as an ObjectType, so ObjectType needs a
                        // member with the same name. For example, "Video" becomes ArtType.Video,
                        // then "Video", then ObjectType.Video.
                        string objectType1 = System.Enum.Parse<ArtType>(photoBoothObjData.objectType).ToString();
                        ObjectType type1 = (ObjectType)System.Enum.Parse(typeof(ObjectType), objectType1);
                        ObjectCtrl objCtrl1 = artPrefab.GetComponent<ObjectCtrl>();
                        // artRootPar points back to the slot's transform.
                        objCtrl1.artRootPar = objInWorldCtrl.artCtrlsList[artCtrlIndex].transform;
                        objCtrl1.objectType = type1;
                        Debugger.Log("SetSpaceObjInfo productPrice==============" + objectType1);
                        objCtrl1.SetPhotoBoothInfo(photoBoothObjData.userID, objInWorldId, "",
                            photoBoothObjData.fileID, photoBoothObjData.fileName, photoBoothObjData.fileSize.ToString(),
                            photoBoothObjData.fileName, photoBoothObjData.describe,
                            photoBoothObjData.scale, photoBoothObjData.url, photoBoothObjData.seo,
                            photoBoothObjData.photoBoothDescribe, type1);

                        // The prefab's first child is the display surface that receives materials
                        // and is measured below.
                        GameObject gobj = artPrefab.transform.GetChild(0).gameObject;
                        List<double> sizeList = new List<double>();
                        switch (System.Enum.Parse<ArtType>(photoBoothObjData.objectType))
                        {
                            // Paintings get a fresh material on the custom shader with a white
                            // tint and tx as the main texture.
                            case ArtType.Painting:
                                Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));

                                material.SetColor("_MainTint", Color.white);
                                gobj.GetComponent<MeshRenderer>().material = material;
                                material.mainTexture = tx;
                                gobj.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            case ArtType.ArtNFTPict:
                                artPrefab.tag = "ArtNFTPict";
                                artPrefab.layer = 20;

                                objCtrl1.imgURL = photoBoothObjData.url;
                                objCtrl1.openSeaURL = photoBoothObjData.seo;

                                gobj.GetComponent<MeshRenderer>().material.mainTexture = tx;
                                gobj.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            // A video plays only if the art prefab is active. The VideoPlayer
                            // reads playUrl (the default or downloaded file), mutes audio track 0,
                            // loops, and renders into the controller's videoRenderTexture, which
                            // then becomes the surface texture.
                            case ArtType.Video:
                                if (artPrefab.activeSelf)
                                {
                                    Material material1 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                                    gobj.GetComponent<MeshRenderer>().material = material1;
                                    gobj.SetActive(false);
                                    gobj.SetActive(true);
                                    UnityEngine.Video.VideoPlayer videoPlayer = gobj.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
                                    videoPlayer.source = UnityEngine.Video.VideoSource.Url;
                                    videoPlayer.url = playUrl;
                                    videoPlayer.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitVertically;
                                    videoPlayer.SetDirectAudioMute(0, true);
                                    videoPlayer.isLooping = true;
                                    videoPlayer.Play();

                                    videoPlayer.targetTexture = objCtrl1.videoRenderTexture;
                                    gobj.GetComponent<MeshRenderer>().material.mainTexture =
                                            videoPlayer.targetTexture;


                                    //加载弹出物体
                                    objCtrl1.CreateUIInfoObj();
                                }
                                break;
                            case ArtType.YoutubeVideo:

                                // YouTube items pass their url and
                                // SearchPhotoBoothVideoSuccessedCallBack to
                                // SimpleYoutubeVideo.VideoPreparePlay. Both happen only while the
                                // art prefab is active.
                                if (artPrefab.activeSelf)
                                {
                                    Material material1 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                                    gobj.GetComponent<MeshRenderer>().material = material1;

                                    gobj.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay(photoBoothObjData.url,SearchPhotoBoothVideoSuccessedCallBack);
                                }

                                break;
                        }

                        // ToolMgr.GetObjSize measures the surface together with tx. Its result
                        // later decides whether the drawing board is rotated.
                        sizeList = ToolMgr.Ins.GetObjSize(gobj, tx);
                        // The drawing board uses the same cache-or-load pattern, always with the
                        // "DrawBoardPrefab1" asset.
                        string drawBoardName = "DrawBoardPrefab1";
                        GameObject drawBoard = null;
                        if (assetObjsDict_PhotoBooth.ContainsKey(drawBoardName))
                        {
                            drawBoard = Instantiate(assetObjsDict_PhotoBooth[drawBoardName] as GameObject);
                            drawBoard.name = assetObjsDict_PhotoBooth[drawBoardName].name;
                        }
                        else
                        {
                            AssetHandle handle1 = YooAssets.LoadAssetAsync<GameObject>(drawBoardName);
                            yield return handle1;
                            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(drawBoardName))
                            {
                                MS.AssetMgr.Ins.assetObjsDict.Add(drawBoardName, handle1.AssetObject);
                            }

                            drawBoard = Object.Instantiate(handle1.AssetObject as GameObject);
                            drawBoard.name = handle1.AssetObject.name;
                            handle1 = null;
                        }

                        // The board hangs under the art prefab and copies the surface's Y and Z
                        // scale with X fixed at 1. For example, a surface scale of (0.1, 1.6, 0.9)
                        // gives a board scale of (1, 1.6, 0.9).
                        drawBoard.transform.parent = artPrefab.transform;
                        drawBoard.transform.localEulerAngles = Vector3.zero;

                        Transform art_Child = artPrefab.transform.GetChild(0);
                        float y = art_Child.localScale.y;
                        float z = art_Child.localScale.z;
                        drawBoard.transform.localScale = new Vector3(1, y, z);

                        // The offset is chosen by the board's name, which was copied from the
                        // loaded asset above.
                        if (drawBoard.name == "DrawBoardPrefab1")
                        {
                            drawBoard.transform.localPosition = Vector3.zero;
                        }

                        if (drawBoard.name == "DrawBoardPrefab2")
                        {
                            drawBoard.transform.localPosition = new Vector3(-0.005f, 0, 0);
                        }

                        if (drawBoard.name == "DrawBoardPrefab3")
                        {
                            drawBoard.transform.localPosition = new Vector3(0, 0, 0);
                        }

                        // When the first size value is larger than the second, such as 1.6 against
                        // 0.9, the board's first child is turned -90 degrees around X.
                        if ((sizeList.Count > 0) && sizeList[0] > sizeList[1])
                        {
                            drawBoard.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
                        }
                    }

                    // Text items are handled in this separate switch after the media branch. Types
                    // handled by neither branch place nothing but are still recorded as loaded.
                    switch (System.Enum.Parse<ArtType>(photoBoothObjData.objectType))
                    {
                        case ArtType.Text:
                            string textPrefabName = "TextPrefab";
                            GameObject textPrefab = null;
                            if (assetObjsDict_PhotoBooth.ContainsKey(textPrefabName))
                            {
                                textPrefab = Instantiate(assetObjsDict_PhotoBooth[textPrefabName] as GameObject);
                                textPrefab.name = assetObjsDict_PhotoBooth[textPrefabName].name;
                            }
                            else
                            {
                                AssetHandle handle1 = YooAssets.LoadAssetAsync<GameObject>(textPrefabName);
                                yield return handle1;
                                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(textPrefabName))
                                {
                                    MS.AssetMgr.Ins.assetObjsDict.Add(textPrefabName, handle1.AssetObject);
                                }

                                textPrefab = Object.Instantiate(handle1.AssetObject as GameObject);
                                textPrefab.name = handle1.AssetObject.name;
                                handle1 = null;
                            }

                            if (textPrefab.GetComponent<Collider>() != null)
                            {
                                textPrefab.GetComponent<Collider>().enabled = false;
                            }

                            // textCtrlIndex must be a valid index into textCtrlsList. The slot
                            // stores the item's describe text, and its placeholder and optional
                            // add object are hidden.
                            int texCtrlIndex = photoBoothObjData.textCtrlIndex;
                            objInWorldCtrl.textCtrlsList[texCtrlIndex].targetObj = textPrefab;
                            objInWorldCtrl.textCtrlsList[texCtrlIndex].describe = photoBoothObjData.describe;
                            objInWorldCtrl.textCtrlsList[texCtrlIndex].artObj.SetActive(false);
                            if (objInWorldCtrl.textCtrlsList[texCtrlIndex].addTextObj != null)
                            {
                                objInWorldCtrl.textCtrlsList[texCtrlIndex].addTextObj.SetActive(false);
                            }

                            textPrefab.transform.parent =
                                objInWorldCtrl.textCtrlsList[texCtrlIndex].artRootObj.transform;
                            textPrefab.transform.localPosition = Vector3.zero;
                            textPrefab.transform.localEulerAngles = Vector3.zero;
                            textPrefab.transform.localScale = Vector3.one * photoBoothObjData.scale;

                            string objectType2 = System.Enum.Parse<ArtType>(photoBoothObjData.objectType).ToString();
                            ObjectType type2 = (ObjectType)System.Enum.Parse(typeof(ObjectType), objectType2);
                            // As with art, the ArtType name must also parse as an ObjectType.
                            ObjectCtrl objCtrl2 = textPrefab.GetComponent<ObjectCtrl>();
                            objCtrl2.artRootPar = objInWorldCtrl.textCtrlsList[texCtrlIndex].transform;
                            Debugger.Log("SetSpaceObjInfo productPrice==============" + objectType2);
                            objCtrl2.SetPhotoBoothInfo(photoBoothObjData.userID, objInWorldId, "",
                                photoBoothObjData.fileID, photoBoothObjData.fileName,
                                photoBoothObjData.fileSize.ToString(), photoBoothObjData.fileName,
                                photoBoothObjData.describe,
                                photoBoothObjData.scale, photoBoothObjData.url, photoBoothObjData.seo,
                                photoBoothObjData.photoBoothDescribe, type2);

                            // The item's describe string becomes the visible 3D text.
                            textPrefab.GetComponentInChildren<Modular3DText>().Text = photoBoothObjData.describe;
                            break;
                    }

                    // The entry is recorded so a repeat later in the same list is skipped.
                    loadedList.Add(photoBoothObjData);
                }
            }

            // The real stored scale replaces the 0.001 loading scale only after all items are
            // attached.
            objInWorldGlobal.transform.localScale = Vector3.one * scale;
            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, objInWorldGlobal);
            }
        }
        else
        {
            // Known id: nothing is reloaded. Only the stored object's camera view detection is
            // switched back on.
            Debugger.Log("download ab:从存储在大世界的物体字典里显示出来======" + fileID + "    " + fileName);
            // Unity's == null is also true for a destroyed GameObject, so a stale entry is
            // skipped.
            if(GameMgr.Ins.objsInWorldDict[objInWorldId]!=null)
            {
                ObjectCtrl objInWorldCtrl=GameMgr.Ins.objsInWorldDict[objInWorldId].GetComponent<ObjectCtrl>();
                if(objInWorldCtrl.camViewDetectCubeObj!=null)
                {
                    // The cube's renderer and component are re-enabled. The cube is added to
                    // deployedCamViewDetectCubesList at most once.
                    var camViewDetectCube=objInWorldCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                    camViewDetectCube.GetComponent<Renderer>().enabled = true;
                    camViewDetectCube.enabled = true;
                    if(!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objInWorldCtrl.camViewDetectCubeObj))
                    {
                        GameMgr.Ins.deployedCamViewDetectCubesList.Add(objInWorldCtrl.camViewDetectCubeObj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form and tests whether path lies under dir. A separator is
    /// appended to dir so a sibling such as ".../bob2/x.png" does not match ".../bob". The
    /// comparison is ordinal and case-sensitive, and any exception from Path.GetFullPath, such as
    /// on null or an invalid path, returns false. For example, dir "/t/U/bob" with path
    /// "/t/U/bob/../x.png" resolves to "/t/U/x.png" and returns false.
    /// </summary>
    private static bool IsPathInsideDir(string path, string dir)
    {
        try
        {
            string fullDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                             Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullDir, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
