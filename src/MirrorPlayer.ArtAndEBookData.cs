/*
 * Builds art pieces in the networked scene and fetches e-book cover images, using coroutines that
 * download, cache and place content. GetArtData gets a texture and, for videos, a local file. NFT
 * pictures come straight from their URL. Paintings, videos and YouTube entries are read from
 * per-user folders on disk, or downloaded and saved there. It then instantiates the shared
 * ArtPrefab under the given parent, dresses it for its art type, adds a frame board sized to the
 * content, and switches off the parent's placement controls. Prefabs are cached by name in
 * MS.AssetMgr.Ins.assetObjsDict. Every file read or write is first checked with
 * IsPathInsideFolder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.Video;
using System;
using System.IO;
using Debug = Debugger;
using UnityEngine.Networking;
using YooAsset;
using UnityEngine.UI;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using System.Linq;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Returns true only when path resolves to somewhere strictly under folder. GetFullPath
    /// collapses ".." segments. The trailing separator on the base stops sibling prefixes from
    /// matching: folder "C:\a\b" becomes "C:\a\b\", so "C:\a\bc\x.png" fails while "C:\a\b\x.png"
    /// passes. Passing the folder itself also returns false.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string path)
    {
        try
        {
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Ordinal comparison is case-sensitive, so two spellings of a path that differ only in
            // letter case do not count as inside.
            return full.StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Malformed or unresolvable paths make GetFullPath throw, and they are treated as
            // outside the folder rather than let through.
            return false;
        }
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. It yields on each web request and each
    /// uncached prefab load, so parentObj can be destroyed while it waits; that case is checked
    /// only after the prefab is spawned. A missing or failed image leaves img null, and the piece
    /// is still built without a texture.
    /// </summary>
    IEnumerator GetArtData(ArtData artData, GameObject parentObj)
    {
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;
        // imgData
        Texture img = null;
        string videoUrl = "";
        ArtType atType = artData.artType;
        // NFT pictures are fetched from the URL stored on the art data and are never cached on
        // disk.
        if (atType == ArtType.ArtNFTPict)
        {
            string imgUrl = artData.imgURL;
            Debug.Log("<color=red>imgUrl============" + imgUrl + "++++++++++++++</color>");
            UnityWebRequest www_ = UnityWebRequest.Get(imgUrl);
            www_.certificateHandler = new WebRequestCertHandle();
            www_.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            www_.SetRequestHeader("Access-Control-Max-Age", "3600");
            www_.SetRequestHeader("Access-Control-Allow-Origin", "*");
            www_.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            www_.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            www_.SetRequestHeader("Access-Control-Expose-Headers", "*");
            www_.SetRequestHeader("content-type", "application/json");
            // The auth header is added only for an absolute HTTPS URL whose host matches the fixed
            // media host, ignoring case, so the encrypted value is not sent to any other NFT image
            // host.
            if (Uri.TryCreate(imgUrl, UriKind.Absolute, out Uri nftUri) && nftUri.Scheme == Uri.UriSchemeHttps && string.Equals(nftUri.Host, "www.media-host.example", StringComparison.OrdinalIgnoreCase))
                www_.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey,NetData.rsaKeyValue));
            www_.useHttpContinue = false;
            yield return www_.SendWebRequest();
            try
            {
                if (www_.result == UnityWebRequest.Result.Success)
                {
                    byte[] bytes = www_.downloadHandler.data;
                    // The 100x100 size is only a starting size: LoadImage replaces the texture's
                    // dimensions with those of the decoded image.
                    Texture2D texture = new Texture2D(100, 100);
                    ImageConversion.LoadImage(texture, bytes);
                    img = texture;
                }
                else
                {
                    Debug.Log(www_.error);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            // Disposal runs after the try/catch, so the request is released whether the download
            // succeeded, failed or threw.
            www_.Dispose();
            www_ = null;
        }

        // painting or video or youtube video
        if (atType == ArtType.Painting || atType == ArtType.Video || atType == ArtType.YoutubeVideo)
        {
            // With no artID the piece is a built-in sample. The video path points into
            // StreamingAssets by art name, and the picture comes from the first entry in
            // pictSpritesList with the same name. If no name matches, img stays null.
            if (string.IsNullOrEmpty(artData.artID))
            { 
                videoUrl = Application.streamingAssetsPath + "/DefaultVideo/" + artData.artName + ".mp4";
                for (int i = 0; i < pictSpritesList.Count; i++)
                {
                    if (artData.artName == pictSpritesList[i].name)
                    {
                        img = pictSpritesList[i].texture;
                        break;
                    }
                }

            }
            else
            {
                string downloadTempDir = "";
                // Videos, painting images and thumbnails each get their own folder per username.
                // The folders are created before any file under them is read or written.
                downloadTempDir = ConstDef.DownloadTempFilePath + "/UploadedVideos/" + GameStart.username;
                if (!Directory.Exists(downloadTempDir))
                {
                    Directory.CreateDirectory(downloadTempDir);
                }
                string previewImgPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                if (!Directory.Exists(previewImgPath))
                {
                    Directory.CreateDirectory(previewImgPath);
                }
                string thumbnailImgPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                if (!Directory.Exists(thumbnailImgPath))
                {
                    Directory.CreateDirectory(thumbnailImgPath);
                }
                // The local video path is always computed, but it is only downloaded to for
                // ArtType.Video. For example, user 7 and artID "42" give ".../Video_7_42.mp4".
                videoUrl = downloadTempDir + "/Video_" + GameStart.CurrentUserId + "_" + artData.artID + ".mp4";
                string imgPath = "";
                if (atType == ArtType.Painting)
                {
                    imgPath = previewImgPath + "/Picture_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }
                if (atType == ArtType.YoutubeVideo)
                {
                    imgPath = thumbnailImgPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }
                if (atType == ArtType.Video)
                {
                    imgPath = thumbnailImgPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                }
                // The folder to check against matches the one used to build imgPath, so the
                // containment check and the file name stay consistent per type.
                string imgDir = atType == ArtType.Painting ? previewImgPath : thumbnailImgPath;
                // A cached image on disk is used instead of a download when it exists and stays
                // inside its folder. An artID containing path characters fails the check and falls
                // through to the download branch.
                if (IsPathInsideFolder(imgDir, imgPath) && File.Exists(imgPath))
                {
                    byte[] bytes = File.ReadAllBytes(imgPath);
                    Texture2D texture = new Texture2D(100, 100);
                    ImageConversion.LoadImage(texture, bytes);
                    img = texture;
                }
                else
                {
                    // Only paintings ask the server for the full image. Video and YouTube entries
                    // request a thumbnail by passing thumbnail=True.
                    bool isThumbnail = false;
                    switch (atType)
                    {
                        case ArtType.Painting:
                            isThumbnail = false;
                            break;
                        case ArtType.Video:
                            isThumbnail = true;
                            break;
                        case ArtType.YoutubeVideo:
                            isThumbnail = true;
                            break;
                    }
                    // The bool is concatenated with its .NET string form, so the query ends in
                    // "&thumbnail=True" or "&thumbnail=False".
                    string imgUrl = "https://www.media-host.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artData.artID + "&thumbnail=" + isThumbnail;
                    UnityWebRequest www_ = UnityWebRequest.Get(imgUrl);
                    www_.certificateHandler = new WebRequestCertHandle();
                    www_.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www_.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www_.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www_.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www_.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www_.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www_.SetRequestHeader("content-type", "application/json");
                    www_.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    www_.useHttpContinue = false;
                    yield return www_.SendWebRequest();
                    try
                    {
                        if (www_.result == UnityWebRequest.Result.Success)
                        {
                            byte[] bytes = www_.downloadHandler.data;
                            Texture2D texture = new Texture2D(100, 100);
                            ImageConversion.LoadImage(texture, bytes);
                            img = texture;
                            // The save path is rebuilt with the same per-type naming as imgPath,
                            // so the next run finds this file in the cache check above.
                            string path = "";
                            switch (atType)
                            {
                                case ArtType.Painting:
                                    path = previewImgPath + "/Picture_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                    break;
                                case ArtType.Video:
                                    path = thumbnailImgPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                    break;
                                case ArtType.YoutubeVideo:
                                    path = thumbnailImgPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artData.artID + ".png";
                                    break;
                            }
                            // When the built path contains "{", artID is treated as JSON. It is
                            // parsed as UploadFileData, and its id field replaces the raw artID in
                            // the file name. A non-JSON artID with a brace makes DeserializeObject
                            // throw, which the catch below logs.
                            if (path.Contains("{"))
                            {
                                UploadFileData uploadFile = JsonConvert.DeserializeObject<UploadFileData>(artData.artID);
                                switch (atType)
                                {
                                    case ArtType.Painting:
                                        path = previewImgPath + "/Picture_" + GameStart.CurrentUserId + "_" + uploadFile.id + ".png";
                                        break;
                                    case ArtType.Video:
                                        path = thumbnailImgPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFile.id + ".png";
                                        break;
                                    case ArtType.YoutubeVideo:
                                        path = thumbnailImgPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFile.id + ".png";
                                        break;
                                }
                            }
                            if (!IsPathInsideFolder(imgDir, path))
                            {
                                Debug.Log("Image path is outside of its download folder: " + path);
                            }
                            else if (!File.Exists(path))
                            {
                                // The saved file is a PNG re-encoded from the decoded texture, not
                                // the downloaded bytes. An existing file is never overwritten.
                                File.WriteAllBytes(path, texture.EncodeToPNG());
                            }
                        }
                        else
                        {
                            Debug.Log(www_.error);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                    www_.Dispose();
                    www_ = null;
                }
                // The video file is downloaded only when it is not already on disk, so each video
                // is fetched once per user and artID.
                if (atType == ArtType.Video && !File.Exists(videoUrl))
                {
                    // Same endpoint as the image request, but with thumbnail=False to get the full
                    // media file.
                    string videoUrl_ = "https://www.media-host.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + artData.artID + "&thumbnail=" + false;
                    UnityWebRequest www_ = UnityWebRequest.Get(videoUrl_);
                    www_.certificateHandler = new WebRequestCertHandle();
                    www_.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www_.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www_.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www_.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www_.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www_.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www_.SetRequestHeader("content-type", "application/json");
                    www_.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    www_.useHttpContinue = false;
                    yield return www_.SendWebRequest();
                    try
                    {
                        if (www_.result == UnityWebRequest.Result.Success)
                        {
                            byte[] videoBytes = www_.downloadHandler.data;
                            // The video is written only when its path stays inside the user's
                            // video folder. FileMode.Create truncates any existing file at that
                            // path.
                            if (IsPathInsideFolder(downloadTempDir, videoUrl))
                            {
                                using (FileStream Stream = new FileStream(videoUrl, FileMode.Create))
                                {
                                    Stream.Write(videoBytes, 0, videoBytes.Length);
                                    Stream.Close();
                                }
                            }
                            else
                            {
                                Debug.Log("Video path is outside of its download folder: " + videoUrl);
                            }
                        }
                        else
                        {
                            Debug.Log(www_.error);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }

                    www_.Dispose();
                    www_ = null;
                }
                downloadTempDir = null;
                previewImgPath = null;
                thumbnailImgPath = null;
            }
        }
        // obj
        string artPrefab = "ArtPrefab";
        GameObject spawnObj = null;
        // The prefab is looked up in the shared asset cache first. Otherwise it is loaded through
        // YooAssets and stored under the same name for later calls.
        if (assetObjsDict.ContainsKey(artPrefab))
        {
            spawnObj = Instantiate(assetObjsDict[artPrefab] as GameObject);
            spawnObj.name = assetObjsDict[artPrefab].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(artPrefab);
            yield return handle;
            // The key is checked again after the yield because another coroutine may have cached
            // the same name during the load, and Dictionary.Add would throw on a duplicate.
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(artPrefab))
                MS.AssetMgr.Ins.assetObjsDict.Add(artPrefab, handle.AssetObject);
            spawnObj = Instantiate(handle.AssetObject as GameObject);
            spawnObj.name = handle.AssetObject.name;
        }

        // The spawned piece's collider is turned off as soon as it is created.
        if (spawnObj.GetComponent<Collider>() != null)
        {
            spawnObj.GetComponent<Collider>().enabled = false;
        }
        // If the parent was destroyed during the downloads, the new instance is removed and the
        // coroutine ends without touching any placement UI.
        if (parentObj == null)
        {
            Destroy(spawnObj);
            yield return null;
            yield break;
        }
        spawnObj.transform.parent = parentObj.transform;

        // The piece is parented to the parent's ArtRoot child when one exists, and otherwise stays
        // directly under the parent.
        Transform ArtRootObj = parentObj.transform.Find("ArtRoot");
        if (ArtRootObj != null)
        {
            spawnObj.transform.parent = ArtRootObj;
        }
        else
        {
            Debug.Log("ArtPrefab's child ArtRoot is null.");
        }
        spawnObj.transform.localPosition = Vector3.zero;
        spawnObj.transform.localEulerAngles = new Vector3(artData.rotaData.rotaX, artData.rotaData.rotaY, artData.rotaData.rotaZ);
        // Stored scale is halved, so artData.scale 2 gives localScale (1, 1, 1).
        spawnObj.transform.localScale = Vector3.one * artData.scale / 2;
        string artType = atType.ToString();
        // The art type's name must also be a member name of ObjectType. Enum.Parse throws
        // ArgumentException otherwise, which would stop the coroutine here.
        ObjectType objectType = (ObjectType)System.Enum.Parse(typeof(ObjectType), artType);
        spawnObj.GetComponent<ObjectCtrl>().objectType = objectType;
        Debug.Log("SetSpaceObjInfo productPrice==============");
        spawnObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", artData.artID, artData.artName, artData.describe, artData.url, artData.seo, objectType,artData.productPrice);
        // The prefab's first child is the surface that receives the texture, video or YouTube
        // player, so the prefab must have at least one child.
        GameObject objGO = spawnObj.transform.GetChild(0).gameObject;
        List<double> objSizeList = new List<double>();
        switch (atType)
        {
            case ArtType.Painting:
                // Paintings get a fresh material with a white tint, so the texture shows in its
                // own colours, and each painting has its own material instance.
                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                mat.SetColor("_MainTint", Color.white);
                objGO.GetComponent<MeshRenderer>().material = mat;
                mat.mainTexture = img;
                objGO.transform.localPosition = new Vector3(0, 0.0f, 0);
                break;
            case ArtType.ArtNFTPict:
                // NFT pieces are tagged and put on layer 20 so they can be told apart from other
                // art. Their image and marketplace URLs are kept on ObjectCtrl.
                spawnObj.tag = "ArtNFTPict";
                spawnObj.layer = 20;
                ObjectCtrl objectCtrl = spawnObj.GetComponent<ObjectCtrl>();
                objectCtrl.imgURL = artData.imgURL;
                objectCtrl.openSeaURL = artData.openSeaURL;
                objGO.GetComponent<MeshRenderer>().material.mainTexture = img;
                objGO.transform.localPosition = new Vector3(0, 0.0f, 0);
                break;
            case ArtType.Video:
                // Video setup runs only when the spawned object is active.
                if (spawnObj.activeSelf)
                {
                    // The local file plays muted and looped. Frames go into ObjectCtrl's
                    // videoRenderTexture, and that texture is shown on the surface material.
                    objGO.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    VideoPlayer video = objGO.GetComponentInChildren<VideoPlayer>();
                    video.source = VideoSource.Url;
                    video.url = videoUrl;
                    video.aspectRatio = VideoAspectRatio.FitVertically;
                    video.SetDirectAudioMute(0, true);
                    video.isLooping = true;
                    video.Play();
                    video.targetTexture = spawnObj.GetComponent<ObjectCtrl>().videoRenderTexture;
                    objGO.GetComponent<MeshRenderer>().material.mainTexture = video.targetTexture;
                    spawnObj.GetComponent<ObjectCtrl>().CreateUIInfoObj();
                }
                break;
            case ArtType.YoutubeVideo:
                if (spawnObj.activeSelf)
                {
                    objGO.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    // YouTube playback is handed to the player component with the stored URL, and
                    // SearchVideoSuccessedCallBack is passed as its callback.
                    objGO.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay(artData.url, SearchVideoSuccessedCallBack);
                }
                break;
        }
        // The first two entries of the returned size list are compared to pick the frame board. An
        // empty list means no board is added.
        objSizeList = ToolMgr.Ins.GetObjSize(objGO, img, false, 0.005f);
        if (objSizeList.Count > 0)
        {
            string drawObjName = "";
            // A side more than twice the other picks board 2, a smaller difference picks board 3,
            // and equal sides pick board 1. For example, 3 by 1 gives 3-1=2 > 1, so board 2. 3 by
            // 2 gives 1 > 2 false, so board 3. Exactly 2 by 1 gives 1 > 1 false, so also board 3.
            if (objSizeList[0] > objSizeList[1])
            {
                if (objSizeList[0] - objSizeList[1] > objSizeList[1])
                {
                    drawObjName = "DrawBoardPrefab2";
                }
                else
                {
                    drawObjName = "DrawBoardPrefab3";
                }
            }
            else if (objSizeList[0] < objSizeList[1])
            {
                if (objSizeList[1] - objSizeList[0] > objSizeList[0])
                {
                    drawObjName = "DrawBoardPrefab2";
                }
                else
                {
                    drawObjName = "DrawBoardPrefab3";
                }
            }
            else
            {
                drawObjName = "DrawBoardPrefab1";
            }
            GameObject drawPrefab = null;
            // Board prefabs use the same cache-then-YooAssets path as ArtPrefab, including the
            // recheck after the yield.
            if (assetObjsDict.ContainsKey(drawObjName))
            {
                drawPrefab = Instantiate(assetObjsDict[drawObjName] as GameObject);
                drawPrefab.name = assetObjsDict[drawObjName].name;
            }
            else
            {
                var handle3 = YooAssets.LoadAssetAsync<GameObject>(drawObjName);
                yield return handle3;
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(drawObjName))
                    MS.AssetMgr.Ins.assetObjsDict.Add(drawObjName, handle3.AssetObject);
                drawPrefab = Instantiate(handle3.AssetObject as GameObject);
                drawPrefab.name = handle3.AssetObject.name;
            }
            // The board is a child of the art piece, so it follows the piece's position, rotation
            // and scale. Only board 2 gets a small negative X offset.
            drawPrefab.transform.parent = spawnObj.transform;
            drawPrefab.transform.localEulerAngles = Vector3.zero;
            drawPrefab.transform.localScale = Vector3.one;
            if (drawPrefab.name == "DrawBoardPrefab1")
            {
                drawPrefab.transform.localPosition = new Vector3(0, 0, 0);
            }
            if (drawPrefab.name == "DrawBoardPrefab2")
            {
                drawPrefab.transform.localPosition = new Vector3(-0.005f, 0, 0);
            }
            if (drawPrefab.name == "DrawBoardPrefab3")
            {
                drawPrefab.transform.localPosition = new Vector3(0, 0, 0);
            }
            // When the first size entry is larger, the board's first child is turned -90 degrees
            // about X. Equal or taller content keeps the default orientation.
            if (objSizeList.Count > 0 && objSizeList[0] > objSizeList[1])
            {
                drawPrefab.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
            }
        }

        // DisableUI
        ArtCtrl ac = parentObj.GetComponent<ArtCtrl>();
        // Once a piece is placed, the parent's add-art and add-text controls, its ObjectCtrl and
        // its BoxCollider are disabled. Each one is skipped if the parent lacks that component.
        if (ac != null)
        {
            ac.DisableAddArt();
            ac.enabled = false;
        }
        TextCtrl tc = parentObj.GetComponent<TextCtrl>();
        if (tc != null)
        {
            tc.DisableAddText();
            tc.enabled = false;
        }
        ObjectCtrl oc = parentObj.GetComponent<ObjectCtrl>();
        if (oc != null)
        {
            oc.enabled = false;
        }
        BoxCollider bc = parentObj.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.enabled = false;
        }

    }
    /// <summary>
    /// Coroutine that downloads an e-book image from eBookObjData.url. If the first request does
    /// not give a texture, it retries once with ".png" appended.
    /// </summary>
    IEnumerator GetEBookObjData(EBookObjData eBookObjData, GameObject parentObj)
    {
        Texture img = null;
        Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;
        string eBookPath = eBookObjData.url;
        UnityWebRequest www_1 = UnityWebRequest.Get(eBookPath);
        www_1.certificateHandler = new WebRequestCertHandle();
        www_1.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www_1.SetRequestHeader("Access-Control-Max-Age", "3600");
        www_1.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www_1.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www_1.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www_1.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www_1.SetRequestHeader("content-type", "application/json");
        www_1.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        www_1.useHttpContinue = false;
        yield return www_1.SendWebRequest();
        try
        {
            // LoadImage's return value is not checked, so any successful response sets img, even
            // when the bytes are not a decodable image. In that case the .png retry does not run.
            if (www_1.result == UnityWebRequest.Result.Success)
            {
                byte[] bytes = www_1.downloadHandler.data;
                Texture2D texture = new Texture2D(100, 100);
                ImageConversion.LoadImage(texture, bytes);
                img = texture;
            }
            else
            {
                Debug.Log(www_1.error);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
        // The fallback runs only when the first request failed or threw. For example,
        // ".../book/12" is retried as ".../book/12.png".
        if (img == null)
        {
            UnityWebRequest www_2 = UnityWebRequest.Get(eBookPath + ".png");
            www_2.certificateHandler = new WebRequestCertHandle();
            www_2.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            www_2.SetRequestHeader("Access-Control-Max-Age", "3600");
            www_2.SetRequestHeader("Access-Control-Allow-Origin", "*");
            www_2.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            www_2.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            www_2.SetRequestHeader("Access-Control-Expose-Headers", "*");
            www_2.SetRequestHeader("content-type", "application/json");
            www_2.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            www_2.useHttpContinue = false;
            yield return www_2.SendWebRequest();
            try
            {
                if (www_2.result == UnityWebRequest.Result.Success)
                {
                    Texture2D texture_2 = new Texture2D(100, 100);
                    ImageConversion.LoadImage(texture_2, www_2.downloadHandler.data);
                    img = texture_2;
                }
                else
                {
                    Debug.Log(www_2.error);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            www_2.Dispose();
            www_2 = null;
            Debug.Log("img" + img);
        }
        // The first request is released only after any fallback request has finished, so both are
        // freed before the coroutine ends.
        www_1.Dispose();
        www_1 = null;
    }
}
