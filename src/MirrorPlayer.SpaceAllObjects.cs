using Battlehub.RTCommon;
using Cysharp.Threading.Tasks;
using Mirror;
using MS;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TriLibCore;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using YooAsset;

public partial class MirrorPlayer : NetworkBehaviour
{
    // The coroutine that CreateSpaceAllObjs, RpcCreateSpaceAllObjs and the around-space loader start
    // as IECreateSpaceAllObjs(space, data) (it stood here as CreateSpaceAllObjs() reading this.data).
    IEnumerator IECreateSpaceAllObjs(GameObject space, TemplateData data) => IECreateSpaceAllObjs(space, data, pictSpritesList, isEnterSpace, SearchVideoSuccessedCallBack, spaceObj);

    // EditorSpaceMgr rebuilds a re-edited space with it too, from its own sprites, video callback and space; in the
    // editor scene the objects keep their ExposeToEditor, so they can be selected, moved and deleted there.
    internal static IEnumerator IECreateSpaceAllObjs(GameObject space, TemplateData data, List<Sprite> pictSpritesList, bool isEnterSpace,
        Action<GameObject> SearchVideoSuccessedCallBack, GameObject spaceObj)
    {
        // WaitForSeconds counts scaled game time, so the rebuild starts 0.2 seconds after the
        // coroutine is started, and it does not start at all while Time.timeScale is zero.
        yield return new WaitForSeconds(0.2f);
        // Shared prefab and material cache keyed by asset name. Every block below reads it first
        // and, on a miss, adds whatever YooAssets returned, so the dictionary keeps growing across
        // all calls and all coroutines that use it, not just this run.
        var assetObjsDict = AssetMgr.Ins.assetObjsDict;
        var artDatasList = data.art;
        var pictDatasList = data.picture;           //画框
        var spaceObjDatasList = data.spaceObj;      //点击行为的环境对象家具系统的 
        var threeDLibraryList = data.threeDLibrary; //点击行为的环境3d库家具 
        // Each list is read once here and processed in the block order below, so lights, for
        // example, are only created after every art board, picture and model entry before them has
        // finished its downloads and loads.
        var spaceLightDatasList = data.SpaceLight;
        var spaceAIRoleDatasList = data.SpaceAIRole;
        var customImgDatasList = data.customImg;
        var textDatasList = data.Text;
        var floorDatasList = data.floor;

        // E-book entries are handled last of all the lists; besides placing objects, their block
        // fills the static BookConstants page tables that other code reads.
        var eBookDatasList = data.eBookData;

        // One "seen" list per category. Each loop skips an entry already in its list, so an entry
        // that appears twice in the TemplateData is created once. List.Contains uses Equals, which
        // is reference identity unless the data type overrides it.
        List<ArtData> artDatasTempList = new List<ArtData>();
        List<PictureData> pictDatasTempList = new List<PictureData>();
        List<SpaceObjData> spaceObjDatasTempList = new List<SpaceObjData>();
        List<ThreeDLibraryData> threeDLibraryTempList = new List<ThreeDLibraryData>();
        List<SpaceLightData> spaceLightDatasTempList = new List<SpaceLightData>();
        List<AIRoleObjData> spaceAIRoleDatasTempList = new List<AIRoleObjData>();
        List<CustomImgData> customImgDatasTempList = new List<CustomImgData>();
        List<TextData> textDatasTempList = new List<TextData>();
        List<FloorData> floorDatasTempList = new List<FloorData>();
        
        List<EBookObjData> eBookDatasTempList = new List<EBookObjData>();

        // One request slot is reused by every download in the method; each use disposes it and
        // sets it back to null before the next request is created.
        UnityWebRequest _uwr = null;

        // Logged before any work starts, so the log shows how many custom images the data holds
        // even when an earlier block stops the coroutine.
        Debugger.Log("customImgDatasList========================" + customImgDatasList.Count);

        //Art
        if (artDatasList.Count > 0)
        {
            // Shared by all art entries and reassigned only when a sprite match, a cache file or a
            // download produces a texture; each board built below uses whatever the variable holds
            // at that moment.
            Texture2D imgTexture = null;
            for (int i = 0; i < artDatasList.Count; i++)
            {
                // The duplicate check comes before any download or instantiation, so a repeated
                // entry costs no request and creates no object.
                if (artDatasTempList.Contains(artDatasList[i])) continue;
                //防止重复添加
                if (!artDatasTempList.Contains(artDatasList[i]))
                {
                    artDatasTempList.Add(artDatasList[i]);
                }

                string abPath = "";
                // artType picks the content source. ArtNFTPict uses a remote image URL, entries
                // without artID use bundled sprites or StreamingAssets, and entries with an artID
                // use the per-user disk cache or the download endpoint.
                ArtType artType = artDatasList[i].artType;
                // An e-book on a board is made once, as the book, by the e-book part below from its eBookData entry.
                if (artType == ArtType.ArtEBook) continue;

                //NFT图片地址格式  拿图片地址 生成图片 
                if (artType == ArtType.ArtNFTPict)
                {
                    // The image comes straight from the imgURL saved with the art entry; nothing
                    // is written to disk for this type, so it is fetched again on every rebuild.
                    string imgUrl = artDatasList[i].imgURL;
                    Debugger.Log("<color=red>imgUrl============" + imgUrl + "++++++++++++++</color>");
                    _uwr = UnityWebRequest.Get(imgUrl);
                    _uwr.certificateHandler = new WebRequestCertHandle();
                    // The same block of Access-Control headers plus a JSON content type is set on
                    // each request this method sends.
                    _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                    _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    _uwr.SetRequestHeader("content-type", "application/json");
                    // The auth header is attached only when imgURL parses as an absolute https URI
                    // whose host equals one fixed host, compared case-insensitively; image URLs on
                    // any other host are requested without it.
                    if (Uri.TryCreate(imgUrl, UriKind.Absolute, out Uri nftUri) && nftUri.Scheme == Uri.UriSchemeHttps && string.Equals(nftUri.Host, "www.media-host.example", StringComparison.OrdinalIgnoreCase))
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    // Turns off the Expect: 100-continue handshake for this request, so the body
                    // is requested in one round trip.
                    _uwr.useHttpContinue = false;
                    // Suspends the coroutine until the request has finished, whether it succeeded
                    // or failed.
                    yield return _uwr.SendWebRequest();

                    try
                    {
                        // A failed request is only logged. imgTexture keeps its previous value and
                        // the board below is still created with it.
                        if (_uwr.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(_uwr.error);
                        }
                        else
                        {
                            byte[] results = _uwr.downloadHandler.data;
                            // The 100×100 size is a placeholder; LoadImage replaces size and
                            // format with those of the decoded PNG or JPG data.
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(results);
                            imgTexture = t;
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions while decoding are logged and swallowed so one bad image does
                        // not end the rebuild of the remaining objects.
                        Debugger.LogException(e);
                    }

                    // The request is disposed on both outcomes before the shared slot is cleared,
                    // so the next download starts with a fresh request.
                    _uwr.Dispose();
                    _uwr = null;
                }

                //非NFT图片格式
                if (artType == ArtType.Painting || artType == ArtType.Video || artType == ArtType.YoutubeVideo)
                {
                    //默认的图片视频
                    if (string.IsNullOrEmpty(artDatasList[i].artID))
                    {
                        // Entries without artID are built-in content. A painting takes the bundled
                        // sprite whose name equals artName, and a video plays from
                        // StreamingAssets. A YoutubeVideo needs nothing here because it is
                        // streamed by its url when the board is set up.
                        if (artType == ArtType.Painting)
                        {
                            // Linear search where the first sprite with a matching name wins; with
                            // no match imgTexture is left unchanged.
                            for (int j = 0; j < pictSpritesList.Count; j++)
                            {
                                if (artDatasList[i].artName == pictSpritesList[j].name)
                                {
                                    imgTexture = pictSpritesList[j].texture;
                                    break;
                                }
                            }
                        }

                        // For artName "Intro" the path becomes
                        // <streamingAssets>/DefaultVideo/Intro.mp4; whether that file exists is
                        // not checked here, the VideoPlayer simply gets the path.
                        if (artType == ArtType.Video)
                        {
                            //视频地址
                            abPath = Application.streamingAssetsPath + "/DefaultVideo/" + artDatasList[i].artName + ".mp4";
                        }
                    }
                    else //NFT 视频和图片
                    {
                        //NFT content
                        string nftContentFolderPath = "";
                        // Three per-user folders named after GameStart.username hold uploaded
                        // videos, full pictures and thumbnails; each is created when missing so
                        // the File.Exists checks and file writes below have a directory to work
                        // in.
                        nftContentFolderPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/" + GameStart.username;
                        if (!Directory.Exists(nftContentFolderPath))
                        {
                            Directory.CreateDirectory(nftContentFolderPath);
                        }

                        //NFT picture folder path
                        string picturesFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                        if (!Directory.Exists(picturesFolderPath))
                        {
                            Directory.CreateDirectory(picturesFolderPath);
                        }

                        //NFT thumbnail folder path
                        string thumbnailsFolderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                        if (!Directory.Exists(thumbnailsFolderPath))
                        {
                            Directory.CreateDirectory(thumbnailsFolderPath);
                        }

                        //视频地址
                        abPath = nftContentFolderPath + "/Video_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".mp4";

                        //默认缩略图
                        string thumbnailPath = "";

                        //原始视频图片
                        if (artType == ArtType.Painting)
                        {
                            // Cache names combine a type prefix, GameStart.CurrentUserId and
                            // artID. For user 7 and artID 42, a painting is cached as
                            // Picture_7_42.png in the pictures folder, while both video kinds keep
                            // only a thumbnail PNG in the thumbnails folder.
                            thumbnailPath = picturesFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }

                        //原始视频缩略图 
                        if (artType == ArtType.YoutubeVideo)
                        {
                            thumbnailPath = thumbnailsFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }

                        if (artType == ArtType.Video)
                        {
                            thumbnailPath = thumbnailsFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                        }

                        // A cached image is decoded from disk and no request is made for it.
                        if (File.Exists(thumbnailPath))
                        {
                            {
                                byte[] pngBytes2 = File.ReadAllBytes(thumbnailPath);
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(pngBytes2);
                                imgTexture = t;
                            }
                        }
                        else
                        {
                            // The thumbnail flag sent with the request is false for a painting,
                            // whose full image is the texture, and true for Video and
                            // YoutubeVideo, whose board shows only a preview picture.
                            bool newThumbnailVersion = false;

                            switch (artType)
                            {
                                case ArtType.Painting: newThumbnailVersion = false; break;
                                case ArtType.Video: newThumbnailVersion = true; break;
                                case ArtType.YoutubeVideo: newThumbnailVersion = true; break;
                            }

                            //缺失原始图片/原始视频缩略图  从OSS拿
                            string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
                                + "&sessionId=" + GameStart.SessionId + "&id=" + artDatasList[i].artID + "&thumbnail=" + newThumbnailVersion;

                            // Same download endpoint as the video, picture and model fetches
                            // further down, addressed by CurrentUserId, SessionId and artID.
                            _uwr = UnityWebRequest.Get(postUrl);
                            _uwr.certificateHandler = new WebRequestCertHandle();
                            _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                            _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            _uwr.SetRequestHeader("content-type", "application/json");
                            // Unlike the remote NFT image request, requests to this endpoint send
                            // the auth header without any host check.
                            _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            _uwr.useHttpContinue = false;
                            yield return _uwr.SendWebRequest();
                            try
                            {
                                if (_uwr.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log(_uwr.error);
                                }
                                else
                                {
                                    byte[] results = _uwr.downloadHandler.data;

                                    //设置图片文件输出
                                    Texture2D t = new Texture2D(100, 100);
                                    // The texture is assigned before the file is written, so the
                                    // board shows the downloaded image even if writing the cache
                                    // file throws.
                                    t.LoadImage(results);
                                    imgTexture = t;

                                    string outputPath = "";

                                    // The output path is rebuilt per type with the same prefixes
                                    // as the cache path checked above, so a later rebuild finds
                                    // the file and skips the request.
                                    switch (artType)
                                    {
                                        case ArtType.Painting:
                                            outputPath = picturesFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                            break;
                                        case ArtType.Video:
                                            outputPath = thumbnailsFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                            break;
                                        case ArtType.YoutubeVideo:
                                            outputPath = thumbnailsFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + artDatasList[i].artID + ".png";
                                            break;
                                    }

                                    // When artID holds a JSON object, the path built from it
                                    // contains '{'. The JSON is then parsed as UploadFileData and
                                    // its id goes into the file name instead; artID {"id":"42"}
                                    // gives Picture_7_42.png for user 7.
                                    if (outputPath.Contains("{"))
                                    {
                                        UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(artDatasList[i].artID);

                                        switch (artType)
                                        {
                                            case ArtType.Painting:
                                                outputPath = picturesFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                break;
                                            case ArtType.Video:
                                                outputPath = thumbnailsFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                break;
                                            case ArtType.YoutubeVideo:
                                                outputPath = thumbnailsFolderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + uploadFileData.id + ".png";
                                                break;
                                        }
                                    }


                                    // The containment check uses the folder that matches the
                                    // chosen path: the pictures folder for paintings, the
                                    // thumbnails folder for the two video kinds.
                                    string outputFolderPath = artType == ArtType.Painting ? picturesFolderPath : thumbnailsFolderPath;
                                    // Written only when the resolved path stays inside that folder
                                    // and no file exists yet. The bytes are the texture re-encoded
                                    // as PNG, not the bytes that came over the network.
                                    if (IsPathInside(outputFolderPath, outputPath) && !File.Exists(outputPath))
                                    {
                                        File.WriteAllBytes(outputPath, t.EncodeToPNG());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                            }

                            _uwr.Dispose();
                            _uwr = null;
                        }

                        //缺失视频文件 从OSS拿
                        if (artType == ArtType.Video && !File.Exists(abPath) && IsPathInside(nftContentFolderPath, abPath))
                        {
                            //缺失原始视频本体
                            string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
                                + "&sessionId=" + GameStart.SessionId + "&id=" + artDatasList[i].artID + "&thumbnail=" + false;

                            // Only Video entries with an artID fetch the video file itself. This
                            // happens when the file is missing from the per-user video folder and
                            // its path resolves inside that folder, and the request is sent with
                            // thumbnail=false.
                            _uwr = UnityWebRequest.Get(postUrl);
                            _uwr.certificateHandler = new WebRequestCertHandle();
                            _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                            _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            _uwr.SetRequestHeader("content-type", "application/json");
                            _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            _uwr.useHttpContinue = false;
                            yield return _uwr.SendWebRequest();
                            try
                            {
                                if (_uwr.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log(_uwr.error);
                                }
                                else
                                {
                                    byte[] results = _uwr.downloadHandler.data;

                                    // FileMode.Create truncates any existing file, and the
                                    // downloaded bytes are written unchanged, unlike the images
                                    // above, which are decoded and re-encoded.
                                    using (FileStream fileStream = new FileStream(abPath, FileMode.Create))//文件流
                                    {
                                        fileStream.Write(results, 0, results.Length);//写入
                                        fileStream.Close();//关闭
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                            }

                            _uwr.Dispose();
                            _uwr = null;
                        }
                    }
                }


                //创建3D物体
                string keyString = "ArtPrefab";

                GameObject artobj = null;
                // Cache-or-load pattern used for each prefab in this method. A hit in
                // assetObjsDict is cloned at once. A miss loads through YooAssets, waits on the
                // handle, stores the asset and then clones it. Renaming to the asset name drops
                // the "(Clone)" suffix that Instantiate adds.
                if (assetObjsDict.ContainsKey(keyString))
                {
                    artobj = Instantiate(assetObjsDict[keyString] as GameObject);
                    artobj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    // Checked again after the yield because another coroutine may have added the
                    // same key while this one waited, and Dictionary.Add throws on a duplicate
                    // key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    artobj = Instantiate(handle.AssetObject as GameObject);
                    artobj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Only the collider on the root object is switched on; colliders on children keep
                // the state the prefab gave them.
                if (artobj.GetComponent<Collider>() != null)
                {
                    artobj.GetComponent<Collider>().enabled = true;
                }

                // The downloads and loads above yield, so the space may have been destroyed
                // meanwhile, and Unity's overloaded == makes a destroyed object compare equal to
                // null. The new board is destroyed and the loop continues after one frame.
                if (space == null)
                {
                    Destroy(artobj);
                    yield return null;
                    continue;
                }

                // The space object must carry a SpaceTemplate; its root objects decide where each
                // kind of object is parented and its newSpaceData supplies the space id.
                SpaceTemplate spaceTemplate = space.GetComponent<SpaceTemplate>();

                //添加画板到模型根目录下
                GameObject boardObj = spaceTemplate.drawBoardsRootObj;

                artobj.transform.parent = boardObj.transform;
                // Position and rotation are local to drawBoardsRootObj, so the boards follow the
                // template wherever the space is placed.
                artobj.transform.localPosition = new Vector3(artDatasList[i].posData.posX, artDatasList[i].posData.posY, artDatasList[i].posData.posZ);
                artobj.transform.localEulerAngles = new Vector3(artDatasList[i].rotaData.rotaX, artDatasList[i].rotaData.rotaY, artDatasList[i].rotaData.rotaZ);
                // Art boards use half the saved scale: a saved scale of 2 gives a local scale of 1
                // on every axis.
                artobj.transform.localScale = Vector3.one * artDatasList[i].scale / 2;

                string artString = artType.ToString();
                // ArtType maps onto ObjectType by member name, for example Painting to Painting.
                // Enum.Parse throws ArgumentException when ObjectType has no member of that name,
                // and the exception would end the coroutine with the remaining objects unbuilt.
                ObjectType objType = (ObjectType)Enum.Parse(typeof(ObjectType), artString);
                ObjectCtrl objCtrl = artobj.GetComponent<ObjectCtrl>();
                objCtrl.objectType = objType;
                Debugger.Log("SetSpaceObjInfo productPrice==============");
                // Copies the entry's identity fields into the board's ObjectCtrl: space id, artID,
                // name, description, url, seo, object type and productPrice.
                objCtrl.SetSpaceObjInfo(spaceTemplate.newSpaceData.spaceId, artDatasList[i].artID, artDatasList[i].artName,
                    artDatasList[i].describe, artDatasList[i].url, artDatasList[i].seo, objType, artDatasList[i].productPrice);

                // The art prefab keeps its display surface as child 0; the material, video player,
                // size fit and frame scale below all act on this child.
                GameObject canvas = artobj.transform.GetChild(0).gameObject;

                List<double> meshSize = new List<double>();
                switch (artType)
                {
                    case ArtType.Painting:

                        // Paintings get a new material using Custom/NewSurfaceShader with a white
                        // _MainTint, so the texture is shown with its own colours.
                        Material newMat1 = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        newMat1.SetColor("_MainTint", Color.white);
                        canvas.GetComponent<MeshRenderer>().material = newMat1;
                        newMat1.mainTexture = imgTexture;
                        canvas.transform.localPosition = new Vector3(0f,0f,0f);
                        break;

                    case ArtType.ArtNFTPict:

                        // NFT boards are marked by the ArtNFTPict tag and by layer 20, and
                        // ObjectCtrl keeps imgURL and openSeaURL from the entry.
                        artobj.tag = "ArtNFTPict";
                        artobj.layer = 20;
                        objCtrl = artobj.GetComponent<ObjectCtrl>();
                        objCtrl.imgURL = artDatasList[i].imgURL;
                        objCtrl.openSeaURL = artDatasList[i].openSeaURL;

                        // This branch reuses the prefab's existing material. Reading
                        // Renderer.material gives this renderer its own copy, so other boards made
                        // from the prefab are not affected.
                        canvas.GetComponent<MeshRenderer>().material.mainTexture = imgTexture;
                        canvas.transform.localPosition = new Vector3(0f,0f,0f);
                        break;

                    case ArtType.Video:

                        // Video setup runs only while the board is active; an inactive board keeps
                        // the prefab's material and gets no player settings.
                        if (artobj.activeSelf)
                        {
                            Material newMat3 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                            canvas.GetComponent<MeshRenderer>().material = newMat3;

                            VideoPlayer vp = canvas.GetComponentInChildren<VideoPlayer>();
                            // The VideoPlayer plays abPath as a URL source, which is either the
                            // StreamingAssets default video or the per-user file cached by the
                            // download above.
                            vp.source = VideoSource.Url;

                            vp.url = abPath;
                            vp.aspectRatio = VideoAspectRatio.FitVertically;
                            // Audio track 0 is muted and the clip loops. Playback starts here only
                            // when isEnterSpace is true; otherwise the player is configured but
                            // not started.
                            vp.SetDirectAudioMute(0, true);
                            vp.isLooping = true;
                            if (isEnterSpace)
                            {
                                vp.Play();
                            }

                            // The player renders into the render texture held by ObjectCtrl, and
                            // that same texture becomes the main texture of the canvas material.
                            vp.targetTexture = objCtrl.videoRenderTexture;
                            canvas.GetComponent<MeshRenderer>().material.mainTexture = vp.targetTexture;
                            objCtrl.CreateUIInfoObj();
                        }

                        break;

                    case ArtType.YoutubeVideo:

                        // YoutubeVideo boards stream from the entry's url through
                        // SimpleYoutubeVideo, which is handed SearchVideoSuccessedCallBack. The
                        // stream is started only when both the board and its canvas are active.
                        if (artobj.activeSelf)
                        {
                            Material newMat2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                            canvas.GetComponent<MeshRenderer>().material = newMat2;
                            if (canvas.activeSelf)
                                canvas.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay(artDatasList[i].url, SearchVideoSuccessedCallBack);
                        }
                        break;
                }

                //缩放引用图片
                meshSize = ToolMgr.Ins.GetObjSize(canvas, imgTexture, false, 0.005f);


                //美术画框放一边加载好，否则需要多加一个对路径上的资源的管理器
                keyString = "DrawBoardPrefab1";

                // The frame is a second prefab, stored in the same cache and added as a child of
                // the art board.
                GameObject drawboard = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    drawboard = Instantiate(assetObjsDict[keyString] as GameObject);
                    drawboard.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    drawboard = Instantiate(handle.AssetObject as GameObject);
                    drawboard.name = handle.AssetObject.name;
                    handle = null;
                }

                //画布道具
                drawboard.transform.parent = artobj.transform;
                // Zero local rotation aligns the frame with the board now that it is the board's
                // child.
                drawboard.transform.localEulerAngles = Vector3.zero;

                objCtrl = artobj.GetComponent<ObjectCtrl>();

                // The frame copies the surface's y and z scale and keeps x at 1, so a surface
                // scale of (0.01, 1.5, 0.8) gives a frame scale of (1, 1.5, 0.8). The surface
                // scale is read after ToolMgr.Ins.GetObjSize has run on it, so this step must stay
                // after that call.
                var c = artobj.transform.GetChild(0);
                float x = c.localScale.y;
                float y = c.localScale.z;
                drawboard.transform.localScale = new Vector3(1, x, y);

                // The offset is chosen by the frame's name: DrawBoardPrefab2 sits 0.005 back along
                // local x, while DrawBoardPrefab1 and DrawBoardPrefab3 stay at the board origin.
                if (drawboard.name == "DrawBoardPrefab1")
                {
                    drawboard.transform.localPosition = Vector3.zero;
                }
                if (drawboard.name == "DrawBoardPrefab2")
                {
                    drawboard.transform.localPosition = new Vector3(-0.005f, 0, 0);
                }
                if (drawboard.name == "DrawBoardPrefab3")
                {
                    drawboard.transform.localPosition = new Vector3(0, 0, 0);
                }

                if (meshSize.Count > 0)
                {
                    // When GetObjSize returned values and the first is larger than the second, the
                    // frame's first child is turned to -90 degrees about x; otherwise it keeps the
                    // rotation the prefab gave it.
                    if (meshSize[0] > meshSize[1])
                    {
                        drawboard.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90f, 0, 0);
                    }
                }
                meshSize = null;
            }

            //清除内存
            imgTexture = null;
        }


        //照片GameObject 画框外挂的图片 和真实模型直接渲染出来的
        if (pictDatasList.Count > 0)
        {
            // Shared across all picture entries, like the art texture above, and replaced only
            // when a sprite, cache file or download yields a new texture.
            Texture2D imgTexture = null;

            for (int i = 0; i < pictDatasList.Count; i++)
            {
                if (pictDatasTempList.Contains(pictDatasList[i])) continue;
                //防止重复添加的设置
                if (!pictDatasTempList.Contains(pictDatasList[i]))
                {
                    pictDatasTempList.Add(pictDatasList[i]);
                }

                //NFT Picture
                ObjectType objType = pictDatasList[i].objectType;
                // Remote NFT picture: fetched from its own imgURL on every rebuild, with the same
                // header rules as NFT art, including the host check before the auth header.
                if (objType == ObjectType.ObjNFTPict)
                {
                    string imgUrl = pictDatasList[i].imgURL;

                    _uwr = UnityWebRequest.Get(imgUrl);
                    _uwr.certificateHandler = new WebRequestCertHandle();
                    _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                    _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    _uwr.SetRequestHeader("content-type", "application/json");
                    // Same host rule as for NFT art: only an absolute https URL on the one fixed
                    // host gets the auth header.
                    if (Uri.TryCreate(imgUrl, UriKind.Absolute, out Uri nftUri) && nftUri.Scheme == Uri.UriSchemeHttps && string.Equals(nftUri.Host, "www.media-host.example", StringComparison.OrdinalIgnoreCase))
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    _uwr.useHttpContinue = false;
                    yield return _uwr.SendWebRequest();

                    try
                    {
                        if (_uwr.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(_uwr.error);
                        }
                        else
                        {
                            byte[] results = _uwr.downloadHandler.data;
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(results);
                            imgTexture = t;
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                    }

                    _uwr.Dispose();
                    _uwr = null;
                }

                // Only ObjectType.Picture entries look for a local or uploaded image; other types
                // go straight to the prefab with the texture from the NFT download or from a
                // previous entry.
                if (objType == ObjectType.Picture)
                {
                    // Pictures without pictureID use the bundled sprite whose name equals
                    // pictureName, with the first match winning.
                    if (string.IsNullOrEmpty(pictDatasList[i].pictureID))
                    {
                        //默认的图片
                        for (int j = 0; j < pictSpritesList.Count; j++)
                        {
                            if (pictDatasList[i].pictureName == pictSpritesList[j].name)
                            {
                                imgTexture = pictSpritesList[j].texture;
                                break;
                            }
                        }
                    }
                    else
                    {
                        string texFolderPath = "";
                        //在线图片
                        if (objType == ObjectType.Picture)
                        {
                            // Uploaded pictures share the per-user UploadedPictures folder and
                            // file naming with art paintings, so a picture and a painting with the
                            // same ID read and write the same Picture_<user>_<id>.png.
                            texFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                            if (!Directory.Exists(texFolderPath))
                            {
                                Directory.CreateDirectory(texFolderPath);
                            }
                        }

                        //在线图片
                        string texPath = texFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + pictDatasList[i].pictureID + ".png";

                        // A cached PNG is decoded from disk; otherwise the full image is requested
                        // with thumbnail=false and written back under the same name.
                        if (File.Exists(texPath))
                        {
                            //从本地加载
                            byte[] pngBytes2 = File.ReadAllBytes(texPath);
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(pngBytes2);
                            imgTexture = t;
                        }
                        else
                        {
                            //从在线下载
                            //缺失画框模型图片贴图 从OSS拿
                            string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id="
                                + pictDatasList[i].pictureID + "&thumbnail=" + false;

                            // Same download endpoint and headers as the art downloads, addressed
                            // by CurrentUserId, SessionId and pictureID.
                            _uwr = UnityWebRequest.Get(postUrl);
                            _uwr.certificateHandler = new WebRequestCertHandle();
                            _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                            _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            _uwr.SetRequestHeader("content-type", "application/json");
                            _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            _uwr.useHttpContinue = false;
                            yield return _uwr.SendWebRequest();
                            try
                            {
                                if (_uwr.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log(_uwr.error);
                                }
                                else
                                {
                                    byte[] results = _uwr.downloadHandler.data;

                                    //设置图片文件输出
                                    Texture2D t = new Texture2D(100, 100);
                                    t.LoadImage(results);
                                    imgTexture = t;

                                    //输出
                                    string outputPath = texFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + pictDatasList[i].pictureID + ".png";
                                    // Written only when the path resolves inside the folder and no
                                    // file is there yet, so an existing cache file is not
                                    // overwritten by this step.
                                    if (IsPathInside(texFolderPath, outputPath) && !File.Exists(outputPath))
                                    {
                                        File.WriteAllBytes(outputPath, t.EncodeToPNG());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                            }

                            _uwr.Dispose();
                            _uwr = null;
                        }
                    }
                }

                // Every picture entry, NFT or not, uses the same PicturePrefab; the NFT branch
                // further down only changes its collider, tag, layer and URLs.
                string keyString = "PicturePrefab";

                GameObject pictobj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    pictobj = Instantiate(assetObjsDict[keyString] as GameObject);
                    pictobj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    pictobj = Instantiate(handle.AssetObject as GameObject);
                    pictobj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Outside the EditorSpace scene the ExposeToEditor component is destroyed so the
                // runtime editor does not treat the picture as editable; in the editor scene the
                // component stays so the picture can be selected and moved.
                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && pictobj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(pictobj.GetComponent<ExposeToEditor>());
                }

                // Same destroyed-space check as for art boards: the clone is destroyed and the
                // next entry follows one frame later.
                if (space == null)
                {
                    Destroy(pictobj);
                    yield return null;
                    continue;
                }
                SpaceTemplate spaceTemplate = space.GetComponent<SpaceTemplate>();
                GameObject picturesRootObj = spaceTemplate.picturesRootObj;
                pictobj.transform.parent = picturesRootObj.transform;
                pictobj.transform.localPosition = new Vector3(pictDatasList[i].posData.posX, pictDatasList[i].posData.posY, pictDatasList[i].posData.posZ);
                pictobj.transform.localEulerAngles = new Vector3(pictDatasList[i].rotaData.rotaX, pictDatasList[i].rotaData.rotaY, pictDatasList[i].rotaData.rotaZ);
                // Pictures use the saved scale as is on all three axes, unlike art boards, which
                // halve it.
                pictobj.transform.localScale = new Vector3(pictDatasList[i].scale, pictDatasList[i].scale, pictDatasList[i].scale);

                // objectType is set before SetSpaceObjInfo, and the same value is passed to it as
                // well, so both paths into ObjectCtrl agree on the picture's type.
                pictobj.GetComponent<ObjectCtrl>().objectType = objType;
                Debugger.Log("SetSpaceObjInfo productPrice==============");
                pictobj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(spaceTemplate.newSpaceData.spaceId, pictDatasList[i].pictureID, pictDatasList[i].pictureName,
                    pictDatasList[i].describe, pictDatasList[i].url, pictDatasList[i].seo, objType, pictDatasList[i].productPrice);

                // Layer 17 is the default layer for placed pictures; the NFT branch below moves
                // NFT pictures to layer 20.
                int assetLayer = 17;
                pictobj.layer = assetLayer;

                // All root colliders become solid first; the NFT branch below then makes its
                // BoxCollider a trigger again, so the order of these two steps matters.
                Collider[] cols = pictobj.GetComponents<Collider>();
                if (cols.Length > 0)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        cols[j].isTrigger = false;
                    }
                }

                // Child 0 is the picture surface and child 1 a slightly larger backing that is
                // fitted to the surface at the end of the loop.
                GameObject canvas = pictobj.transform.GetChild(0).gameObject;
                GameObject canvas2 = pictobj.transform.GetChild(1).gameObject;

                Material newMat2 = new Material(Shader.Find("Custom/NewSurfaceShader"));
                newMat2.SetColor("_MainTint", Color.white);
                canvas.GetComponent<MeshRenderer>().material = newMat2;

                newMat2.mainTexture = imgTexture;

                // Fits the surface to the texture with flag true and factor 0.05; the sizes it
                // returns are not used for pictures.
                ToolMgr.Ins.GetObjSize(canvas, imgTexture, true, 0.05f);

                //NFT Picture
                if (objType == ObjectType.ObjNFTPict)
                {
                    // NFT pictures need a BoxCollider. One is added if the prefab lacks it, and it
                    // is made a trigger in either case.
                    var boxCol = pictobj.GetComponent<BoxCollider>();
                    if (boxCol == null)
                    {
                        boxCol = pictobj.AddComponent<BoxCollider>();
                    }
                    boxCol.isTrigger = true;
                    pictobj.tag = "ObjNFTPict";
                    pictobj.layer = 20;
                    ObjectCtrl objectCtrl = pictobj.GetComponent<ObjectCtrl>();
                    objectCtrl.imgURL = pictDatasList[i].imgURL;
                    objectCtrl.openSeaURL = pictDatasList[i].openSeaURL;
                }

                // The backing takes the surface's pose and its scale minus 0.01 in x and plus 0.01
                // in y and z, so a surface of (0.05, 1.2, 0.8) gives a backing of (0.04, 1.21,
                // 0.81).
                canvas2.transform.localPosition = canvas.transform.localPosition;
                canvas2.transform.localEulerAngles = canvas.transform.localEulerAngles;
                canvas2.transform.localScale = new Vector3(canvas.transform.localScale.x - 0.01f, canvas.transform.localScale.y + 0.01f, canvas.transform.localScale.z + 0.01f);
            }

            //清掉图片资源
            imgTexture = null;
        }

        //家具和资源包
        if (spaceObjDatasList.Count > 0)
        {
            // TriLib loader options are fetched once and reused for every model this block loads
            // from a file.
            var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();

            // The SpaceTemplate is read once before the loop and used for the pools, the placement
            // and the data passed to ObjectCtrl.
            var spaceTemplate = space.GetComponent<SpaceTemplate>();
            for (int i = 0; i < spaceObjDatasList.Count; i++)
            {
                if (spaceObjDatasTempList.Contains(spaceObjDatasList[i])) continue;
                //防止重复添加的设置
                if (!spaceObjDatasTempList.Contains(spaceObjDatasList[i]))
                {
                    spaceObjDatasTempList.Add(spaceObjDatasList[i]);
                }

                SpaceObjData spaceObjData = spaceObjDatasList[i];

                // objectType arrives as a string and is matched against ObjectType member names.
                // An unknown string leaves ObjectType.None, for which nothing is created when the
                // entry has a fileID.
                ObjectType objectType = ObjectType.None;
                if (spaceObjData.objectType == ObjectType.Stuff.ToString())
                {
                    objectType = ObjectType.Stuff;
                }
                else if (spaceObjData.objectType == ObjectType.Furniture.ToString())
                {
                    objectType = ObjectType.Furniture;
                }
                else if (spaceObjData.objectType == ObjectType.Chair.ToString())
                {
                    objectType = ObjectType.Chair;
                }
                else if (spaceObjData.objectType == ObjectType.ZoomVideoMeeting.ToString())
                {
                    objectType = ObjectType.ZoomVideoMeeting;
                }
                else if (spaceObjData.objectType == ObjectType.AssetBundle.ToString())
                {
                    objectType = ObjectType.AssetBundle;

                    //如果物体类型是文件包资源AssetBundle类型的话  判断是不是match 更改SpaceObjData 来从模型包创建
                    //依然使用spaceObjData来判断
                    string platformName = string.Empty;
                    // Maps the running platform to the lowercase tag expected in bundle file
                    // names. Platforms not listed leave the empty string, and because
                    // string.Contains("") is true, the first variant in the list is then chosen.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                            platformName = "windows";
                            break;
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.OSXEditor:
                            platformName = "macos";
                            break;
                        case RuntimePlatform.Android:
                            platformName = "android";
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            platformName = "ios";
                            break;
                        case RuntimePlatform.WebGLPlayer:
                            platformName = "webgl";
                            break;
                    }

                    // data.spaceObjDataList_AB is indexed with the same i as data.spaceObj, so the
                    // two lists must stay aligned. The first variant whose fileName contains the
                    // platform tag replaces spaceObjData, and from here on its fileID, fileName,
                    // size and transform are used.
                    foreach (var item in data.spaceObjDataList_AB[i])
                    {
                        if (item.fileName.Contains(platformName))
                        {
                            spaceObjData = item;
                            break;
                        }
                    }
                }

                string fileID = spaceObjData.fileID;
                string spaceObjName = spaceObjData.spaceObjName;
                string fileName = spaceObjData.fileName;
                var fileSize = spaceObjData.fileSize;
                string describe = spaceObjData.describe;
                string url = spaceObjData.url;
                string seo = spaceObjData.seo;

                GameObject assetMeshObj = null;//模型对象

                // An empty fileID marks a built-in model: it is loaded by spaceObjName from the
                // shared cache or YooAssets, with no download involved.
                if (string.IsNullOrEmpty(fileID))
                {
                    Debugger.Log(string.Format("生成系统模型资源：{0}   ID为空：{1}", spaceObjName, fileID == string.Empty));

                    #region  从模型包创建家具系统模型配对   
                    if (assetObjsDict.ContainsKey(spaceObjName))
                    {
                        // A key stored with a null value leaves assetMeshObj null, and no object
                        // is placed for this entry.
                        if (assetObjsDict[spaceObjName] != null)
                        {
                            assetMeshObj = Instantiate(assetObjsDict[spaceObjName] as GameObject);
                            assetMeshObj.name = assetObjsDict[spaceObjName].name;
                        }
                    }
                    else
                    {
                        AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(spaceObjName);
                        yield return handle;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjName))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(spaceObjName, handle.AssetObject);
                        }

                        assetMeshObj = Instantiate(handle.AssetObject as GameObject);
                        assetMeshObj.name = handle.AssetObject.name;
                        handle = null;
                    }
                    #endregion
                }
                else
                {
                    #region  有ID的话  到本地缓存里面加载
                    // With a fileID, the in-memory pools are checked first: modelPrefabsCachePool
                    // for Stuff, Furniture and Chair, assetBundlePrefabsCachePool for AssetBundle.
                    // Other types never hit a pool.
                    bool hasContainsValue = false;
                    if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                    {
                        hasContainsValue = LocalData.modelPrefabsCachePool.Contains(fileID);
                    }
                    else if (objectType == ObjectType.AssetBundle)
                    {
                        hasContainsValue = LocalData.assetBundlePrefabsCachePool.Contains(fileID);
                    }

                    if (hasContainsValue)
                    {
                        Debugger.Log("从内存池获取预制体，生成家具零件！");
                        switch (objectType)
                        {
                            case ObjectType.Stuff:
                                // Pool hits are cloned, then activated below. Model templates are
                                // kept inactive in the pool, so each clone has to be switched on.
                                assetMeshObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(fileID));
                                break;
                            case ObjectType.Furniture:
                                assetMeshObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(fileID));
                                break;
                            case ObjectType.Chair:
                                assetMeshObj = Instantiate(LocalData.modelPrefabsCachePool.GetModelPrefab(fileID));
                                break;
                            case ObjectType.AssetBundle:
                                assetMeshObj = Instantiate(LocalData.assetBundlePrefabsCachePool.GetAssetBundlePrefab(fileID));
                                break;
                        }
                        assetMeshObj.SetActive(true);
                    }
                    else
                    {
                        // Locals shared with the download callbacks further down. downloading and
                        // downloadResult are written by the completion lambda and polled by the
                        // wait loop, and downloadProgress receives the progress callback's value.
                        string modelFilePath = string.Empty;
                        bool downloading = false;
                        bool downloadResult = false;
                        int downloadProgress = 0;
                        GameObject modelPrefab = null;
                        AssetBundle assetBundle = null;

                        #region  保存模型到本地
                        string modelFileType = string.Empty;
                        // The cache folder depends on the file type: for user 7, a Furniture file
                        // chair.fbx lives at
                        // <DownloadTempFilePath>/UserCahceData/7/Model3D_Furniture/chair.fbx.
                        switch (objectType)
                        {
                            case ObjectType.Stuff:
                                modelFileType = FileType.Model3D_Stuff.ToString();
                                break;
                            case ObjectType.Furniture:
                                modelFileType = FileType.Model3D_Furniture.ToString();
                                break;
                            case ObjectType.Chair:
                                modelFileType = FileType.Model3D_Chair.ToString();
                                break;
                            case ObjectType.AssetBundle:
                                modelFileType = FileType.AssetBundle.ToString();
                                break;
                        }
                        string modelFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/" + modelFileType;
                        modelFilePath = modelFolderPath + "/" + fileName;
                        #endregion

                        #region  检查本地下载目录
                        //本地磁盘上已经存储该文件，则直接进行加载。
                        bool checkIntact = false;
                        // A disk copy is used only when it exists, FileHelper reports it intact,
                        // and its length equals the saved fileSize. Any other case falls through
                        // to the download branch, which first deletes a partial file.
                        var fileLength = FileHelper.GetFileSize(modelFilePath, out checkIntact);
                        if (File.Exists(modelFilePath) && checkIntact && fileLength == fileSize)
                        {
                            WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
                            switch (objectType)
                            {
                                case ObjectType.Stuff:
                                case ObjectType.Furniture:
                                case ObjectType.Chair:

                                    // LoadModel_Qi carries the flags for this one load. The
                                    // coroutine polls LoadingModel every frame and keeps the
                                    // loaded root object only when LoadModelFromDiskResult is
                                    // true.
                                    LoadModel_Qi tlLoader = new LoadModel_Qi();
                                    tlLoader.LoadingModel = true;
                                    tlLoader.LoadModelFromDiskResult = false;

                                    // TriLib loads the file with the shared options. Its onLoad
                                    // callback parks the new root at height 1000 with zero scale
                                    // while loading continues, and the root is set back to unit
                                    // scale when it is moved into the pool.
                                    var loaderOptions_Qi = AssetLoader.LoadModelFromFile(modelFilePath, assetLoaderContext =>
                                    {
                                        var model = assetLoaderContext.RootGameObject;
                                        model.transform.position = new Vector3(0f, 1000f, 0f);
                                        model.transform.localScale = Vector3.zero;
                                    }, tlLoader.LoadModelFromDiskCallback, null, tlLoader.OnError, null, assetLoaderOptions, null, false, null, false);

                                    // The wait ends only when LoadingModel becomes false, which is
                                    // left to the loader's callbacks passed to TriLib.
                                    while (tlLoader.LoadingModel == true)
                                    {
                                        yield return waitForEndOfFrame;
                                    }

                                    if (tlLoader.LoadModelFromDiskResult)
                                    {
                                        modelPrefab = loaderOptions_Qi.RootGameObject;
                                    }

                                    tlLoader = null;
                                    loaderOptions_Qi = null;
                                    break;
                                case ObjectType.AssetBundle:

                                    //ABName包含多个资源（多层 prefab）
                                    string prefabName = Path.GetFileNameWithoutExtension(modelFilePath).Split('_').Last();

                                    // The prefab name is the last underscore-separated part of the
                                    // file name without extension, so shop_webgl_Lamp.ab gives
                                    // Lamp. Bundles are tracked in MS.GameMgr.Ins.assetBundlesDict
                                    // by fileName because Unity cannot load the same bundle file
                                    // twice at once, so a known bundle is reused and only the
                                    // prefab is loaded from it.
                                    if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileName))//没加载过，加载
                                    {
                                        var createRequest = AssetBundle.LoadFromFileAsync(modelFilePath);

                                        yield return createRequest.ToUniTask();

                                        AssetBundle loadedBundle = createRequest.assetBundle;
                                        if (loadedBundle != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            var loadAssetAsync = loadedBundle.LoadAssetAsync<GameObject>(prefabName);

                                            yield return loadAssetAsync.ToUniTask();

                                            GameObject abAsset = loadAssetAsync.asset as GameObject;
                                            if (abAsset != null)
                                            {
                                                // The bundle is registered only after its prefab has
                                                // loaded; the next entry with the same fileName then
                                                // takes the reuse branch.
                                                MS.GameMgr.Ins.assetBundlesDict.Add(fileName, loadedBundle);
                                                Debugger.Log("从ab包生成游戏物体成功");
                                                modelPrefab = abAsset;
                                                assetBundle = loadedBundle;
                                            }
                                        }
                                    }
                                    else//加载过
                                    {
                                        //从包中获取资源包
                                        AssetBundle loadedBundle = MS.GameMgr.Ins.assetBundlesDict[fileName];
                                        if (loadedBundle != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            //根据名字获取资源包中的东西
                                            //LoadAsset跨域问题 使用LoadAssetAsync或者UniTask替代
                                            var loadAssetAsync = loadedBundle.LoadAssetAsync<GameObject>(prefabName);

                                            yield return loadAssetAsync.ToUniTask();

                                            GameObject abAsset = loadAssetAsync.asset as GameObject;
                                            if (abAsset != null)
                                            {
                                                Debugger.Log("从ab包生成游戏物体成功");
                                                modelPrefab = abAsset;
                                                assetBundle = loadedBundle;
                                            }
                                        }
                                    }

                                    break;
                            }

                            #region  放置模型
                            // Turns the loaded model into a pooled template. It gets its name, an
                            // ObjectCtrl and an ExposeToEditor and goes into the matching pool; a
                            // clone of it becomes the object placed in the space.
                            if (modelPrefab != null)
                            {
                                modelPrefab.name = spaceObjName;
                                var objectCtrl = modelPrefab.AddComponent<ObjectCtrl>();
                                modelPrefab.AddComponent<ExposeToEditor>();

                                if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                                {
                                    // Model templates are hidden and parked under the pool root at
                                    // unit scale, undoing the zero scale set during loading. Later
                                    // entries with the same fileID are then cloned from memory.
                                    modelPrefab.SetActive(false);
                                    modelPrefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                    modelPrefab.transform.localPosition = Vector3.zero;
                                    modelPrefab.transform.localScale = Vector3.one;

                                    Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                    model3DPrefabData.id = fileID;
                                    model3DPrefabData.size = fileSize;
                                    // creationTime records when the template entered the pool,
                                    // next to its id and byte size.
                                    model3DPrefabData.creationTime = DateTime.Now;
                                    model3DPrefabData.prefab = modelPrefab;
                                    LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                }
                                else if (objectType == ObjectType.AssetBundle)
                                {
                                    // Bundle objects record each platform variant of the entry as
                                    // FileData, with the objectType strings mapped to FileType
                                    // names; an unmatched string leaves fileType unset.
                                    List<FileData> tempFileData = new List<FileData>();
                                    foreach (var item in data.spaceObjDataList_AB[i])
                                    {
                                        FileData fileInfo = new FileData();
                                        fileInfo.id = item.fileID;
                                        fileInfo.name = item.spaceObjName;

                                        fileInfo.fileName = item.fileName;
                                        fileInfo.fileSize = item.fileSize;

                                        switch (item.objectType)
                                        {
                                            case "Stuff":
                                                fileInfo.fileType = FileType.Model3D_Stuff.ToString();
                                                break;
                                            case "Furniture":
                                                fileInfo.fileType = FileType.Model3D_Furniture.ToString();
                                                break;
                                            case "Chair":
                                                fileInfo.fileType = FileType.Model3D_Chair.ToString();
                                                break;
                                            case "AssetBundle":
                                                fileInfo.fileType = FileType.AssetBundle.ToString();
                                                break;
                                        }
                                        fileInfo.description = item.describe;
                                        tempFileData.Add(fileInfo);
                                    }

                                    // SetSpaceObjInfo_Qi fills the template's ObjectCtrl with that
                                    // variant list and the chosen variant's data. The pool entry
                                    // also keeps the AssetBundle next to the prefab.
                                    objectCtrl.SetSpaceObjInfo_Qi(tempFileData, "", fileID, spaceObjName, fileName, fileSize, describe, url, seo, objectType);

                                    AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                                    assetBundlePrefabData.id = fileID;
                                    assetBundlePrefabData.size = fileSize;
                                    assetBundlePrefabData.creationTime = DateTime.Now;
                                    assetBundlePrefabData.prefab = modelPrefab;
                                    assetBundlePrefabData.AB = assetBundle;
                                    LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                                }

                                // Added to the template before cloning, so every clone made from
                                // it carries the component as well.
                                modelPrefab.AddComponent<SpaceObj_Life_Qi>().Init(fileID, objectType, false);

                                //赋值包围盒
                                if (objectType != ObjectType.PhotoBooth)
                                {
                                    //photo booth 不赋值碰撞体
                                    ToolMgr.Ins.AddEnclosingBoxCollider(modelPrefab);
                                }
                                // The clone's fileDataList is assigned from the template's
                                // ObjectCtrl, so both refer to the same list object.
                                assetMeshObj = Instantiate(modelPrefab);
                                assetMeshObj.GetComponent<ObjectCtrl>().fileDataList = objectCtrl.fileDataList;

                                //激活新生成的装置
                                assetMeshObj.SetActive(true);
                            }
                            #endregion
                        }
                        #endregion

                        #region  本地没文件 生成模型
                        else
                        {
                            // No usable disk copy. Model types first try a built-in prefab named
                            // spaceObjName, and when one exists it is placed right here and
                            // nothing is downloaded.
                            if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                            {
                                if (assetObjsDict.ContainsKey(spaceObjName))
                                {
                                    if (assetObjsDict[spaceObjName] != null)
                                    {
                                        assetMeshObj = Instantiate(assetObjsDict[spaceObjName] as GameObject);
                                        assetMeshObj.name = assetObjsDict[spaceObjName].name;
                                    }
                                }
                                else
                                {
                                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(spaceObjName);
                                    yield return handle;
                                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjName))
                                    {
                                        // A failed load still stores its null result under the
                                        // name, so later entries with that name skip YooAssets and
                                        // find the null at the check above.
                                        AssetMgr.Ins.assetObjsDict.Add(spaceObjName, handle.AssetObject);
                                    }

                                    if (handle.AssetObject != null)
                                    {
                                        assetMeshObj = Instantiate(handle.AssetObject as GameObject);
                                        assetMeshObj.name = handle.AssetObject.name;
                                    }
                                    handle = null;
                                }

                                if (assetMeshObj != null)
                                {
                                assetMeshObj.AddComponent<ModelViewTrigger>();
                                // SpaceObjectItem gets the space id and the space owner's user id
                                // as text, and ModelViewTrigger is added alongside it.
                                assetMeshObj.AddComponent<SpaceObjectItem>().Init(spaceTemplate.spaceId, spaceTemplate.newSpaceData.userId.ToString());
                                GameObject spaceRootObj = spaceTemplate.spaceObjsRootObj;
                                assetMeshObj.transform.parent = spaceRootObj.transform;
                                assetMeshObj.transform.localPosition = new Vector3(spaceObjData.posData.posX, spaceObjData.posData.posY, spaceObjData.posData.posZ);
                                assetMeshObj.transform.localEulerAngles = new Vector3(spaceObjData.rotaData.rotaX, spaceObjData.rotaData.rotaY, spaceObjData.rotaData.rotaZ);
                                // Placed under spaceObjsRootObj with the saved local position,
                                // rotation and uniform scale, then moved to layer 17 through
                                // ToolMgr.Ins.ChangeLayer.
                                assetMeshObj.transform.localScale = Vector3.one * spaceObjData.scale;

                                ToolMgr.Ins.ChangeLayer(assetMeshObj, 17);

                                if (objectType == ObjectType.ZoomVideoMeeting)
                                {
                                    assetMeshObj.transform.localScale = assetMeshObj.transform.localScale / 100;
                                }

                                if (objectType != ObjectType.AssetBundle)
                                {
                                    Collider[] cols = assetMeshObj.GetComponents<Collider>();
                                    if (cols.Length > 0)
                                    {
                                        for (int j = 0; j < cols.Length; j++)
                                        {
                                            Bounds colSize = cols[j].bounds;
                                            // Only colliders whose world bounds are under 20 units
                                            // on every axis become solid. A collider measuring
                                            // (25, 3, 0.2) keeps its trigger setting.
                                            if (Math.Abs(colSize.size.x) < 20 && Math.Abs(colSize.size.y) < 20 && Math.Abs(colSize.size.z) < 20)
                                            {
                                                cols[j].isTrigger = false;
                                            }
                                        }
                                    }
                                    ObjectCtrl objectCtrl = assetMeshObj.GetComponent<ObjectCtrl>();
                                    var newSpaceData = spaceTemplate.newSpaceData;
                                    objectCtrl.SetSpaceObjInfo(newSpaceData.spaceId, spaceObjData.spaceObjID,
                                    "", spaceObjData.spaceObjName, spaceObjData.describe, spaceObjData.url, spaceObjData.seo, objectType);
                                }

                                //座位
                                var sitPoints = assetMeshObj.GetComponentsInChildren<SitPointCtrl>();
                                if (sitPoints.Length > 0)
                                {
                                    for (int cc = 0; cc < sitPoints.Length; cc++)
                                    {
                                        // Each SitPointCtrl in the hierarchy gets its collider
                                        // enabled and is moved to layer 21.
                                        sitPoints[cc].GetComponent<Collider>().enabled = true;
                                        sitPoints[cc].gameObject.layer = 21;
                                    }
                                }
                                }
                            }

                            // Download path, entered only when nothing has been created yet, the
                            // type is a model or a bundle, and the cache path resolves inside its
                            // folder.
                            if (assetMeshObj == null && (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair || objectType == ObjectType.AssetBundle) && IsPathInside(modelFolderPath, modelFilePath))
                            {
                                #region  对象下载存储文件从OSS拿
                                //如果存在 包存在了
                                if (File.Exists(modelFilePath))
                                {
                                    Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                                    // A file present here has already failed the size or integrity
                                    // check above, so it is deleted before it is fetched again.
                                    File.Delete(modelFilePath);
                                }

                                string assetBundlePath = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
                                    + "&sessionId=" + GameStart.SessionId + "&id=" + fileID + "&thumbnail=" + false;
                                downloading = true;
                                downloadResult = false;
                                // A new GameObject named downloader hosts the HttpDownloadBigFile
                                // component, since a MonoBehaviour needs an object in the scene to
                                // run on.
                                GameObject obj = new GameObject("downloader");

                                HttpDownloadBigFile httpDownloadBigFile = obj.AddComponent<HttpDownloadBigFile>();

                                //开启下载协程
                                yield return new WaitForEndOfFrame();
                                // Downloads to modelFilePath with the expected fileSize. Only the
                                // completion callback clears downloading and sets downloadResult;
                                // the progress callback stores the reported value in
                                // downloadProgress, and no error callback is given.
                                httpDownloadBigFile.StartDownloadFileFromServer(fileSize,
                                    new HttpDownloadBigFileParam(assetBundlePath, modelFilePath),
                                    () =>
                                    {
                                        downloading = false;
                                        downloadResult = true;
                                    },
                                    (progressValue) =>
                                    {
                                        downloadProgress = progressValue;
                                    }
                                    , null);

                                WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
                                // Polls once per frame until the completion callback has run; no
                                // other code clears this flag.
                                while (downloading == true)
                                {
                                    yield return waitForEndOfFrame;
                                }
                                // After a completed download the new file is loaded exactly as in
                                // the disk-cache branch: TriLib for model types, and the bundle
                                // dictionary plus LoadAssetAsync for bundles.
                                if (downloadResult)
                                {
                                    switch (objectType)
                                    {
                                        case ObjectType.Stuff:
                                        case ObjectType.Furniture:
                                        case ObjectType.Chair:

                                            LoadModel_Qi tlLoader = new LoadModel_Qi();
                                            tlLoader.LoadingModel = true;
                                            tlLoader.LoadModelFromDiskResult = false;

                                            var loaderOptions_Qi = AssetLoader.LoadModelFromFile(modelFilePath, assetLoaderContext =>
                                            {
                                                var model = assetLoaderContext.RootGameObject;
                                                model.transform.position = new Vector3(0f, 1000f, 0f);
                                                model.transform.localScale = Vector3.zero;
                                            }, tlLoader.LoadModelFromDiskCallback, null, tlLoader.OnError, null, assetLoaderOptions, null, false, null, false);
                                            while (tlLoader.LoadingModel == true)
                                            {
                                                yield return waitForEndOfFrame;
                                            }

                                            if (tlLoader.LoadModelFromDiskResult)
                                            {
                                                modelPrefab = loaderOptions_Qi.RootGameObject;
                                            }
                                            tlLoader = null;
                                            loaderOptions_Qi = null;
                                            break;
                                        case ObjectType.AssetBundle:

                                            //ABName包含多个资源（多层 prefab）
                                            string prefabName = Path.GetFileNameWithoutExtension(modelFilePath).Split('_').Last();

                                            if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileName))//没加载过，加载
                                            {
                                                var createRequest = AssetBundle.LoadFromFileAsync(modelFilePath);
                                                yield return createRequest.ToUniTask();

                                                AssetBundle loadedBundle = createRequest.assetBundle;
                                                if (loadedBundle != null)
                                                {
                                                    Debugger.Log("获取ab包成功");
                                                    var loadAssetAsync = loadedBundle.LoadAssetAsync<GameObject>(prefabName);

                                                    yield return loadAssetAsync.ToUniTask();

                                                    GameObject abAsset = loadAssetAsync.asset as GameObject;
                                                    if (abAsset != null)
                                                    {
                                                        MS.GameMgr.Ins.assetBundlesDict.Add(fileName, loadedBundle);
                                                        Debugger.Log("从ab包生成游戏物体成功");
                                                        modelPrefab = abAsset;
                                                        assetBundle = loadedBundle;
                                                    }
                                                }
                                            }
                                            else//加载过
                                            {
                                                //从包中获取资源包
                                                AssetBundle loadedBundle = MS.GameMgr.Ins.assetBundlesDict[fileName];
                                                if (loadedBundle != null)
                                                {
                                                    Debugger.Log("获取ab包成功");
                                                    //根据名字获取资源包中的东西
                                                    //LoadAsset跨域问题 使用LoadAssetAsync或者UniTask替代
                                                    var loadAssetAsync = loadedBundle.LoadAssetAsync<GameObject>(prefabName);

                                                    yield return loadAssetAsync.ToUniTask();
                                                    GameObject abAsset = loadAssetAsync.asset as GameObject;
                                                    if (abAsset != null)
                                                    {
                                                        Debugger.Log("从ab包生成游戏物体成功");
                                                        modelPrefab = abAsset;
                                                        assetBundle = loadedBundle;
                                                    }
                                                }
                                            }

                                            break;
                                    }

                                    #region  对象下载存储文件从OSS拿逻辑 生成模型

                                    // Same pooling and cloning steps as for a disk copy, so the
                                    // next entry with this fileID is served from the pool without
                                    // another download.
                                    if (modelPrefab != null)
                                    {
                                        modelPrefab.name = spaceObjName;
                                        var objectCtrl = modelPrefab.AddComponent<ObjectCtrl>();
                                        modelPrefab.AddComponent<ExposeToEditor>();

                                        if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
                                        {
                                            modelPrefab.SetActive(false);
                                            modelPrefab.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                            modelPrefab.transform.localPosition = Vector3.zero;
                                            modelPrefab.transform.localScale = Vector3.one;

                                            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                            model3DPrefabData.id = fileID;
                                            model3DPrefabData.size = fileSize;
                                            model3DPrefabData.creationTime = DateTime.Now;
                                            model3DPrefabData.prefab = modelPrefab;
                                            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                        }
                                        else if (objectType == ObjectType.AssetBundle)
                                        {
                                            List<FileData> tempFileData = new List<FileData>();
                                            foreach (var item in data.spaceObjDataList_AB[i])
                                            {
                                                FileData fileInfo = new FileData();
                                                fileInfo.id = item.fileID;
                                                fileInfo.name = item.spaceObjName;
                                                fileInfo.fileName = item.fileName;
                                                fileInfo.fileSize = item.fileSize;
                                                switch (item.objectType)
                                                {
                                                    case "Stuff":
                                                        fileInfo.fileType = FileType.Model3D_Stuff.ToString();
                                                        break;
                                                    case "Furniture":
                                                        fileInfo.fileType = FileType.Model3D_Furniture.ToString();
                                                        break;
                                                    case "Chair":
                                                        fileInfo.fileType = FileType.Model3D_Chair.ToString();
                                                        break;
                                                    case "AssetBundle":
                                                        fileInfo.fileType = FileType.AssetBundle.ToString();
                                                        break;
                                                }
                                                fileInfo.description = item.describe;
                                                tempFileData.Add(fileInfo);
                                            }

                                            objectCtrl.SetSpaceObjInfo_Qi(tempFileData, "", fileID, spaceObjName, fileName, fileSize, describe, url, seo, objectType);

                                            AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                                            assetBundlePrefabData.id = fileID;
                                            assetBundlePrefabData.size = fileSize;
                                            assetBundlePrefabData.creationTime = DateTime.Now;
                                            assetBundlePrefabData.prefab = modelPrefab;
                                            assetBundlePrefabData.AB = assetBundle;
                                            LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                                        }

                                        modelPrefab.AddComponent<SpaceObj_Life_Qi>().Init(fileID, objectType, false);

                                        //赋值包围盒
                                        if (objectType != ObjectType.PhotoBooth)
                                        {
                                            //photo booth 不赋值碰撞体
                                            ToolMgr.Ins.AddEnclosingBoxCollider(modelPrefab);
                                        }
                                        assetMeshObj = Instantiate(modelPrefab);
                                        assetMeshObj.GetComponent<ObjectCtrl>().fileDataList = objectCtrl.fileDataList;

                                        //激活新生成的装置
                                        assetMeshObj.SetActive(true);
                                    }

                                    #endregion

                                }
                                assetBundlePath = null;
                                httpDownloadBigFile = null;
                                #endregion
                            }
                        }
                        #endregion
                    }
                    #endregion
                }

                #region  环境对象家具系统的 设置
                // Final placement for objects cloned from a pool or a loaded file and for built-in
                // models found by name. It runs only when the spaceObj argument and the new object
                // are both set.
                if (spaceObj != null && assetMeshObj != null)
                {
                    // Same rule as for pictures: ExposeToEditor is kept only in the EditorSpace
                    // scene.
                    if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && assetMeshObj.GetComponent<ExposeToEditor>() != null)
                    {
                        Destroy(assetMeshObj.GetComponent<ExposeToEditor>());
                    }

                    // The space can be destroyed during any of the loads above; the object is
                    // dropped and the loop continues one frame later.
                    if (space == null)
                    {
                        Destroy(assetMeshObj);
                        yield return null;
                        continue;
                    }

                    assetMeshObj.AddComponent<ModelViewTrigger>();
                    assetMeshObj.AddComponent<SpaceObjectItem>().Init(spaceTemplate.spaceId, spaceTemplate.newSpaceData.userId.ToString());
                    GameObject spaceRootObj = spaceTemplate.spaceObjsRootObj;
                    assetMeshObj.transform.parent = spaceRootObj.transform;
                    assetMeshObj.transform.localPosition = new Vector3(spaceObjData.posData.posX, spaceObjData.posData.posY, spaceObjData.posData.posZ);
                    assetMeshObj.transform.localEulerAngles = new Vector3(spaceObjData.rotaData.rotaX, spaceObjData.rotaData.rotaY, spaceObjData.rotaData.rotaZ);
                    assetMeshObj.transform.localScale = Vector3.one * spaceObjData.scale;

                    ToolMgr.Ins.ChangeLayer(assetMeshObj, 17);

                    if (objectType == ObjectType.ZoomVideoMeeting)
                    {
                        // ZoomVideoMeeting objects are shrunk 100 times after the saved scale is
                        // applied, so a saved scale of 1 ends up as 0.01.
                        assetMeshObj.transform.localScale = assetMeshObj.transform.localScale / 100;
                    }

                    // Bundle objects keep their colliders as shipped and skip SetSpaceObjInfo;
                    // their ObjectCtrl data comes from SetSpaceObjInfo_Qi on the pooled template.
                    if (objectType != ObjectType.AssetBundle)
                    {
                        //继续添加和设置其他内容
                        Collider[] cols = assetMeshObj.GetComponents<Collider>();
                        if (cols.Length > 0)
                        {
                            for (int j = 0; j < cols.Length; j++)
                            {
                                Bounds colSize = cols[j].bounds;
                                //AB的话 限制size==20 视为正常墙体 
                                if (Math.Abs(colSize.size.x) < 20 && Math.Abs(colSize.size.y) < 20 && Math.Abs(colSize.size.z) < 20)
                                {
                                    cols[j].isTrigger = false;
                                }
                            }
                        }
                        ObjectCtrl objectCtrl = assetMeshObj.GetComponent<ObjectCtrl>();
                        var newSpaceData = spaceTemplate.newSpaceData;
                        objectCtrl.SetSpaceObjInfo(newSpaceData.spaceId, spaceObjData.spaceObjID,
                        "", spaceObjData.spaceObjName, spaceObjData.describe, spaceObjData.url, spaceObjData.seo, objectType);
                    }

                    //座位
                    var sitPoints = assetMeshObj.GetComponentsInChildren<SitPointCtrl>();
                    if (sitPoints.Length > 0)
                    {
                        for (int cc = 0; cc < sitPoints.Length; cc++)
                        {
                            sitPoints[cc].GetComponent<Collider>().enabled = true;
                            sitPoints[cc].gameObject.layer = 21;
                        }
                    }
                }
                #endregion
            }
            assetLoaderOptions = null;
            spaceTemplate = null;
        }

        //点击行为的环境3d库家具
        if (threeDLibraryList.Count > 0)
        {
            var spaceTemplate = space.GetComponent<SpaceTemplate>();
            for (int i = 0; i < threeDLibraryList.Count; i++)
            {
                if (threeDLibraryTempList.Contains(threeDLibraryList[i])) continue;

                // A new ThreeDLibraryLoader per entry holds the shell object. Its OnLoad and
                // OnProgress callbacks receive the model loaded from the download at the end of
                // this iteration.
                ThreeDLibraryLoader threeDLibraryLoader = new ThreeDLibraryLoader();

                //防止重复添加的设置
                if (!threeDLibraryTempList.Contains(threeDLibraryList[i]))
                {
                    threeDLibraryTempList.Add(threeDLibraryList[i]);
                }
                string keyString = "3DLibraryPrefab";

                GameObject threeDLibraryObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    try
                    {
                        threeDLibraryObj = Instantiate(assetObjsDict[keyString] as GameObject);
                    }
                    catch { }
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }
                    threeDLibraryObj = Instantiate(handle.AssetObject as GameObject);
                    handle = null;
                }
                threeDLibraryLoader.threeDLibraryObj = threeDLibraryObj;

                // The shell is named after the saved spaceObjName rather than the asset name.
                threeDLibraryObj.name = threeDLibraryList[i].spaceObjName;

                //关闭外壳框
                SpriteRenderer spriteRenderer = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
                // Only the first SpriteRenderer found in the shell's hierarchy is hidden; any
                // other sprites stay visible.
                if (spriteRenderer != null)
                {
                    spriteRenderer.gameObject.SetActive(false);
                }

                //去掉可编辑组件
                ExposeToEditor[] exposeToEditors = threeDLibraryObj.GetComponentsInChildren<ExposeToEditor>();
                // Outside the EditorSpace scene, each ExposeToEditor in the whole hierarchy is
                // removed, not only the one on the root.
                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && exposeToEditors.Length > 0)
                {
                    for (int y = 0; y < exposeToEditors.Length; y++)
                    {
                        Destroy(exposeToEditors[y]);
                    }
                }

                // There is no continue after the destroy, so the model download below still runs
                // for this entry.
                if (space == null)
                {
                    Destroy(threeDLibraryObj);
                    yield return null;
                }
                else
                {
                    GameObject spaceRootObj = spaceTemplate.spaceObjsRootObj;
                    threeDLibraryObj.transform.parent = spaceRootObj.transform;

                    int assetLayer = 17;
                    threeDLibraryObj.layer = assetLayer;

                    threeDLibraryObj.transform.localPosition = new Vector3(threeDLibraryList[i].posData.posX, threeDLibraryList[i].posData.posY, threeDLibraryList[i].posData.posZ);
                    threeDLibraryObj.transform.localEulerAngles = new Vector3(threeDLibraryList[i].rotaData.rotaX, threeDLibraryList[i].rotaData.rotaY, threeDLibraryList[i].rotaData.rotaZ);
                    Debugger.Log("spaceAIRoleDatasList[i].scale=============" + threeDLibraryList[i].scale);
                    threeDLibraryObj.transform.localScale = Vector3.one * threeDLibraryList[i].scale;

                    ObjectCtrl spaceobj = threeDLibraryObj.GetComponent<ObjectCtrl>();
                    if (spaceobj != null)
                    {
                        // Stores the file ID, name, size and descriptive fields on the shell's
                        // ObjectCtrl, with GameStart.CurrentUserId and ObjectType.ThreeDLibrary.
                        spaceobj.SetThreeDLibraryInfo("", GameStart.CurrentUserId, "", threeDLibraryList[i].fileID, threeDLibraryList[i].fileName, threeDLibraryList[i].fileSize,
                            threeDLibraryList[i].spaceObjName, threeDLibraryList[i].describe, threeDLibraryList[i].url, threeDLibraryList[i].seo, ObjectType.ThreeDLibrary);
                    }

                    #region  点击互动行为
                    Collider[] cols = threeDLibraryObj.GetComponents<Collider>();
                    if (cols.Length > 0)
                    {
                        for (int j = 0; j < cols.Length; j++)
                        {
                            // All root colliders become triggers here, unlike furniture, where
                            // small colliders are made solid.
                            cols[j].isTrigger = true;
                        }
                    }

                    //座位
                    var sitPoints = threeDLibraryObj.GetComponentsInChildren<SitPointCtrl>();
                    if (sitPoints.Length > 0)
                    {
                        for (int cc = 0; cc < sitPoints.Length; cc++)
                        {
                            sitPoints[cc].GetComponent<Collider>().enabled = true;
                            sitPoints[cc].gameObject.layer = 21;
                        }
                    }
                    #endregion
                }


                #region  下载存储文件从OSS拿
                // The model is downloaded on every rebuild and never written to disk in this
                // block; the bytes go to the loader through a MemoryStream.
                string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
                    + "&sessionId=" + GameStart.SessionId + "&id=" + threeDLibraryList[i].fileID + "&thumbnail=" + false;

                _uwr = UnityWebRequest.Get(postUrl);
                _uwr.certificateHandler = new WebRequestCertHandle();
                _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                yield return _uwr.SendWebRequest();
                try
                {
                    if (_uwr.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(_uwr.error);
                    }
                    else
                    {
                        // The stream wraps the downloaded byte array, and TriLib reads the model
                        // from it in memory.
                        var memoryStream = new MemoryStream(_uwr.downloadHandler.data);
                        var extension = string.Empty;

                        // TriLib needs an extension. An empty fileName falls back to fbx;
                        // otherwise the second dot-separated part is used, so sofa.glb gives glb.
                        if (string.IsNullOrEmpty(threeDLibraryList[i].fileName))
                        {
                            extension = "fbx";
                        }
                        else
                        {
                            var splitArr = threeDLibraryList[i].fileName.Split('.');
                            if (splitArr.Length > 0)
                            {
                                extension = splitArr[1];
                            }
                        }
                        threeDLibraryLoader.loadIndex = 0;
                        var loaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
                        // The load is started but not waited on. The coroutine disposes the
                        // request and moves to the next entry while TriLib reports through OnLoad,
                        // OnProgress and the error logger.
                        AssetLoader.LoadModelFromStream(memoryStream, threeDLibraryList[i].fileName, extension, new Action<AssetLoaderContext>(threeDLibraryLoader.OnLoad), null,
                            new Action<AssetLoaderContext, float>(threeDLibraryLoader.OnProgress), (IContextualizedError obj) =>
                            {
                                Debugger.LogError($"OnError   An error occurred while loading your Model: {obj.GetInnerException()}");
                            }, null, loaderOptions, null, false, null, false);
                    }
                }
                catch (Exception e)
                {
                    Debugger.LogException(e);
                }

                _uwr.Dispose();
                _uwr = null;
                threeDLibraryObj = null;
                threeDLibraryLoader = null;
                keyString = null;
                #endregion
            }
            spaceTemplate = null;
        }

        //灯光
        if (spaceLightDatasList.Count > 0)
        {
            var spaceTemplate = space.GetComponent<SpaceTemplate>();
            for (int i = 0; i < spaceLightDatasList.Count; i++)
            {
                if (spaceLightDatasTempList.Contains(spaceLightDatasList[i])) continue;
                //防止重复添加的设置
                if (!spaceLightDatasTempList.Contains(spaceLightDatasList[i]))
                {
                    spaceLightDatasTempList.Add(spaceLightDatasList[i]);
                }

                // Each light kind is its own prefab, looked up by spaceLightName in the shared
                // cache or YooAssets.
                string keyString = spaceLightDatasList[i].spaceLightName;

                GameObject spaceLightObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    spaceLightObj = Instantiate(assetObjsDict[keyString] as GameObject);
                    spaceLightObj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    spaceLightObj = Instantiate(handle.AssetObject as GameObject);
                    spaceLightObj.name = handle.AssetObject.name;
                    handle = null;
                }

                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && spaceLightObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(spaceLightObj.GetComponent<ExposeToEditor>());
                }

                if (space == null)
                {
                    Destroy(spaceLightObj);
                    yield return null;
                    continue;
                }

                GameObject spaceLightRootObj = spaceTemplate.spaceLightRootObj;
                spaceLightObj.transform.parent = spaceLightRootObj.transform;
                spaceLightObj.transform.localPosition = new Vector3(spaceLightDatasList[i].posData.posX, spaceLightDatasList[i].posData.posY, spaceLightDatasList[i].posData.posZ);
                spaceLightObj.transform.localEulerAngles = new Vector3(spaceLightDatasList[i].rotaData.rotaX, spaceLightDatasList[i].rotaData.rotaY, spaceLightDatasList[i].rotaData.rotaZ);
                spaceLightObj.transform.localScale = Vector3.one * spaceLightDatasList[i].scale;

                int assetLayer = 17;
                spaceLightObj.layer = assetLayer;

                ObjectCtrl spaceLightctrl = spaceLightObj.GetComponent<ObjectCtrl>();

                NewSpaceData newSpaceData = spaceTemplate.newSpaceData;

                // ObjectCtrl receives the space id and the light name directly, instead of through
                // SetSpaceObjInfo as the other kinds do.
                spaceLightctrl.spaceId = spaceTemplate.spaceId;
                spaceLightctrl.spaceObjName = spaceLightDatasList[i].spaceLightName;

                #region  灯光设置
                // The Light comes from ObjectCtrl.spaceLight. When that is null, the saved light
                // values are ignored and the prefab's own settings stay.
                Light spaceLight = spaceLightctrl.spaceLight;
                if (spaceLight != null)
                {
                    spaceLight.range = spaceLightDatasList[i].lightRange;
                    // Spot angle is applied only to spot lights; range and intensity are set for
                    // any light type.
                    if (spaceLight.type == LightType.Spot)
                    {
                        spaceLight.spotAngle = spaceLightDatasList[i].spotAngle;
                    }
                    spaceLight.intensity = spaceLightDatasList[i].intensity;

                    //lightColorHtml uniApp
                    Color outputColor = new Color();
                    // The saved colour is a hex string without '#', such as FFCC00, so the prefix
                    // is added before parsing; the result is assigned whether or not parsing
                    // succeeded.
                    ColorUtility.TryParseHtmlString("#" + spaceLightDatasList[i].lightColorHtml, out outputColor);
                    spaceLight.color = outputColor;
                }

                // Light colliders are made solid.
                Collider[] cols = spaceLightObj.GetComponents<Collider>();
                if (cols.Length > 0)
                {
                    for (int j = 0; j < cols.Length; j++)
                    {
                        cols[j].isTrigger = false;
                    }
                }

                #endregion
            }
            spaceTemplate = null;
        }

        //自定义的图片
        if (customImgDatasList.Count > 0)
        {
            // Starts as a blank 100×100 texture rather than null, so Sprite.Create below always
            // has a texture to wrap. An entry that finds no image of its own reuses the previous
            // entry's image.
            Texture2D imgTexture = new Texture2D(100, 100);
            for (int i = 0; i < customImgDatasList.Count; i++)
            {
                if (customImgDatasTempList.Contains(customImgDatasList[i])) continue;
                //防止重复添加的设置
                if (!customImgDatasTempList.Contains(customImgDatasList[i]))
                {
                    customImgDatasTempList.Add(customImgDatasList[i]);
                }

                ObjectType objectType = customImgDatasList[i].objectType;

                // Only CustomImg entries look for an image; entries of other types reuse whatever
                // imgTexture already holds.
                if (objectType == ObjectType.CustomImg)
                {
                    if (string.IsNullOrEmpty(customImgDatasList[i].customImgID))
                    {
                        //默认的图片
                        for (int j = 0; j < pictSpritesList.Count; j++)
                        {
                            if (customImgDatasList[i].customImgName == pictSpritesList[j].name)
                            {
                                imgTexture = pictSpritesList[j].texture;
                                break;
                            }
                        }
                    }
                    else
                    {
                        //NFT picture folder path
                        string picturesFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                        if (!Directory.Exists(picturesFolderPath))
                        {
                            Directory.CreateDirectory(picturesFolderPath);
                        }

                        //NFT picture data
                        string picturePath = picturesFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + customImgDatasList[i].customImgID + ".png";


                        // Custom images share the Picture_<user>_<id>.png cache name in
                        // UploadedPictures with pictures and paintings, so the same ID maps to the
                        // same file across all three kinds.
                        if (File.Exists(picturePath))
                        {
                            {
                                byte[] pngBytes2 = File.ReadAllBytes(picturePath);
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(pngBytes2);
                                imgTexture = t;
                            }
                        }
                        else
                        {
                            //缺失原始图片  从OSS拿
                            string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id="
                                + customImgDatasList[i].customImgID + "&thumbnail=" + false;

                            // Same endpoint, headers and thumbnail=false as the picture download,
                            // addressed by customImgID.
                            _uwr = UnityWebRequest.Get(postUrl);
                            _uwr.certificateHandler = new WebRequestCertHandle();
                            _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                            _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            _uwr.SetRequestHeader("content-type", "application/json");
                            _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            _uwr.useHttpContinue = false;
                            yield return _uwr.SendWebRequest();
                            try
                            {
                                if (_uwr.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log(_uwr.error);
                                }
                                else
                                {
                                    byte[] results = _uwr.downloadHandler.data;

                                    //设置图片文件输出
                                    Texture2D t = new Texture2D(100, 100);
                                    t.LoadImage(results);
                                    imgTexture = t;

                                    string outputPath = picturesFolderPath + "/Picture_" + GameStart.CurrentUserId + "_" + customImgDatasList[i].customImgID + ".png";
                                    // Written only when the path resolves inside the pictures
                                    // folder and no file exists yet.
                                    if (IsPathInside(picturesFolderPath, outputPath) && !File.Exists(outputPath))
                                    {
                                        File.WriteAllBytes(outputPath, t.EncodeToPNG());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                            }

                            _uwr.Dispose();
                            _uwr = null;
                        }
                    }
                }

                string keyString = "CustomImgPrefab";

                GameObject customImgObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    customImgObj = Instantiate(assetObjsDict[keyString] as GameObject);
                    customImgObj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    customImgObj = Instantiate(handle.AssetObject as GameObject);
                    customImgObj.name = handle.AssetObject.name;
                    handle = null;
                }

                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && customImgObj.GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(customImgObj.GetComponent<ExposeToEditor>());
                }

                if (space == null)
                {
                    Destroy(customImgObj);
                    yield return null;
                    continue;
                }

                GameObject customImgRootObj = space.GetComponent<SpaceTemplate>().customImgRootObj;
                customImgObj.transform.parent = customImgRootObj.transform;

                #region 处理图片资源

                var spriteRenderer = customImgObj.transform.GetChild(0).gameObject;

                // Wraps the whole texture in a sprite with a centred pivot and Unity's default 100
                // pixels per unit, so a 400×200 image measures 4×2 units at unit scale.
                Sprite newSprite = Sprite.Create(imgTexture, new Rect(0, 0, imgTexture.width, imgTexture.height), new Vector2(0.5f, 0.5f));
                spriteRenderer.GetComponent<SpriteRenderer>().sprite = newSprite;

                var spriteBounds = spriteRenderer.GetComponent<SpriteRenderer>().bounds;

                // Fits the longer side to 2 units. For bounds of 4×2: goalX is 2, the rate 0.5 and
                // goalY 1, so the sprite is scaled by 0.5 and raised by 0.5, which puts its bottom
                // edge at the object's origin. A square image passes both checks with the same
                // result. Bounds are in world space, so the parents' scale enters the fit.
                var ObjX = spriteBounds.size.x;
                var ObjY = spriteBounds.size.y;
                float goalX = 0;
                float goalY = 0;
                float rateTemp = 0;
                if (ObjX >= ObjY)
                {
                    goalX = 2f;
                    rateTemp = goalX / ObjX;
                    goalY = ObjY * goalX / ObjX;
                }
                if (ObjY >= ObjX)
                {
                    goalY = 2f;
                    rateTemp = goalY / ObjY;
                    goalX = ObjX * goalY / ObjY;
                }

                spriteRenderer.transform.localScale = Vector3.one * rateTemp;
                spriteRenderer.transform.localPosition = Vector3.up * goalY / 2f;

                // The BoxCollider is sized to the fitted image, 0.01 deep, and centred at half its
                // height, matching the raised sprite.
                customImgObj.GetComponent<BoxCollider>().size = new Vector3(goalX, goalY, 0.01f);
                customImgObj.GetComponent<BoxCollider>().center = Vector3.up * goalY / 2f;


                Debugger.Log("SetSpaceObjInfo productPrice==============");
                customImgObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(space.GetComponent<SpaceTemplate>().newSpaceData.spaceId, customImgDatasList[i].customImgID, customImgDatasList[i].customImgName,
                        customImgDatasList[i].describe, customImgDatasList[i].url, customImgDatasList[i].seo, objectType, customImgDatasList[i].productPrice);

                #endregion

                // The saved transform is applied after the fit, so the saved scale multiplies the
                // 2-unit size: a scale of 1.5 makes the longer side 3 units.
                customImgObj.transform.localPosition = new Vector3(customImgDatasList[i].posData.posX, customImgDatasList[i].posData.posY, customImgDatasList[i].posData.posZ);
                customImgObj.transform.localEulerAngles = new Vector3(customImgDatasList[i].rotaData.rotaX, customImgDatasList[i].rotaData.rotaY, customImgDatasList[i].rotaData.rotaZ);
                customImgObj.transform.localScale = Vector3.one * customImgDatasList[i].scale;
            }

            //清掉图片资源
            imgTexture = null;
        }


        //AI角色
        if (spaceAIRoleDatasList.Count > 0)
        {
            var spaceTemplate = space.GetComponent<SpaceTemplate>();
            for (int i = 0; i < spaceAIRoleDatasList.Count; i++)
            {
                if (spaceAIRoleDatasTempList.Contains(spaceAIRoleDatasList[i])) continue;
                //防止重复添加的设置
                if (!spaceAIRoleDatasTempList.Contains(spaceAIRoleDatasList[i]))
                {
                    spaceAIRoleDatasTempList.Add(spaceAIRoleDatasList[i]);
                }

                // AI roles use spaceObjName as the prefab key, so each role kind is its own asset.
                string keyString = spaceAIRoleDatasList[i].spaceObjName;

                GameObject spaceAIRoleObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    try
                    {
                        spaceAIRoleObj = Instantiate(assetObjsDict[keyString] as GameObject);
                        spaceAIRoleObj.name = assetObjsDict[keyString].name;
                    }
                    catch { }
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    spaceAIRoleObj = Instantiate(handle.AssetObject as GameObject);
                    spaceAIRoleObj.name = handle.AssetObject.name;
                    handle = null;
                }


                //去掉可编辑组件
                ExposeToEditor[] exposeToEditors = spaceAIRoleObj.GetComponentsInChildren<ExposeToEditor>();
                // As for 3D library objects, every ExposeToEditor in the role's hierarchy is
                // removed outside the EditorSpace scene.
                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && exposeToEditors.Length > 0)
                {
                    for (int y = 0; y < exposeToEditors.Length; y++)
                    {
                        Destroy(exposeToEditors[y]);
                    }
                }

                if (space == null)
                {
                    Destroy(spaceAIRoleObj);
                    yield return null;
                    continue;
                }

                // The role is parented under AIManagerRootObj; its final local transform is the
                // saved position, rotation and scale applied a few lines below.
                GameObject AIManagerRootObj = spaceTemplate.AIManagerRootObj;
                spaceAIRoleObj.transform.parent = AIManagerRootObj.transform;
                spaceAIRoleObj.transform.localPosition = Vector3.zero;
                spaceAIRoleObj.transform.localEulerAngles = Vector3.zero;
                spaceAIRoleObj.transform.localScale = Vector3.one;

                int assetLayer = 17;
                spaceAIRoleObj.layer = assetLayer;

                spaceAIRoleObj.transform.localPosition = new Vector3(spaceAIRoleDatasList[i].posData.posX, spaceAIRoleDatasList[i].posData.posY, spaceAIRoleDatasList[i].posData.posZ);
                spaceAIRoleObj.transform.localEulerAngles = new Vector3(spaceAIRoleDatasList[i].rotaData.rotaX, spaceAIRoleDatasList[i].rotaData.rotaY, spaceAIRoleDatasList[i].rotaData.rotaZ);
                Debugger.Log("spaceAIRoleDatasList[i].scale=============" + spaceAIRoleDatasList[i].scale);
                spaceAIRoleObj.transform.localScale = Vector3.one * spaceAIRoleDatasList[i].scale;


                ObjectCtrl spaceobj = spaceAIRoleObj.GetComponent<ObjectCtrl>();
                if (spaceobj != null)
                {
                    // ObjectCtrl.describe takes the agent name and spaceObjName the prefab key; no
                    // other ObjectCtrl fields are filled for roles.
                    spaceobj.describe = spaceAIRoleDatasList[i].aiAgentName;
                    spaceobj.spaceObjName = spaceAIRoleDatasList[i].spaceObjName;
                }
                {
                    Collider[] cols = spaceAIRoleObj.GetComponents<Collider>();
                    if (cols.Length > 0)
                    {
                        for (int j = 0; j < cols.Length; j++)
                        {
                            // Role colliders all become triggers, while their sit points are
                            // enabled on layer 21 like furniture seats.
                            cols[j].isTrigger = true;
                        }
                    }

                    //座位
                    var sitPoints = spaceAIRoleObj.GetComponentsInChildren<SitPointCtrl>();
                    if (sitPoints.Length > 0)
                    {
                        for (int cc = 0; cc < sitPoints.Length; cc++)
                        {
                            sitPoints[cc].GetComponent<Collider>().enabled = true;
                            sitPoints[cc].gameObject.layer = 21;
                        }
                    }
                }
            }
            spaceTemplate = null;
        }

        //3D文字
        if (textDatasList.Count > 0)
        {
            var spaceTemplate = space.GetComponent<SpaceTemplate>();
            for (int i = 0; i < textDatasList.Count; i++)
            {
                if (textDatasTempList.Contains(textDatasList[i])) continue;
                //防止重复添加的设置
                if (!textDatasTempList.Contains(textDatasList[i]))
                {
                    textDatasTempList.Add(textDatasList[i]);
                }

                // The text prefab is chosen by textName, so each text style is its own asset.
                string keyString = textDatasList[i].textName;

                GameObject textObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    textObj = Instantiate(assetObjsDict[keyString] as GameObject);
                    textObj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    textObj = Instantiate(handle.AssetObject as GameObject);
                    textObj.name = handle.AssetObject.name;
                    handle = null;
                }

                //添加碰撞体  
                if (textObj.GetComponent<Collider>() != null)
                {
                    // Enables the root collider, if the prefab has one.
                    textObj.GetComponent<Collider>().enabled = true;
                }

                //去掉可编辑组件
                ExposeToEditor exposeToEditor = textObj.GetComponent<ExposeToEditor>();
                // The editor component is kept only in the EditorSpace scene, as for the other
                // object kinds.
                if (SceneMgr.Ins.GetCurrSceneName() != "EditorSpace" && exposeToEditor != null)
                {
                    Destroy(exposeToEditor);
                }

                if (space == null)
                {
                    Destroy(textObj);
                    yield return null;
                    continue;
                }

                GameObject boardObj = spaceTemplate.drawBoardsRootObj;
                textObj.transform.parent = boardObj.transform;
                textObj.transform.localPosition = new Vector3(textDatasList[i].posData.posX, textDatasList[i].posData.posY, textDatasList[i].posData.posZ);
                textObj.transform.localEulerAngles = new Vector3(textDatasList[i].rotaData.rotaX, textDatasList[i].rotaData.rotaY, textDatasList[i].rotaData.rotaZ);
                // Text hangs under drawBoardsRootObj with half the saved scale, the same rule as
                // for art boards.
                textObj.transform.localScale = Vector3.one * textDatasList[i].scale / 2;


                int assetLayer = 17;
                textObj.layer = assetLayer;

                // The saved string goes to the first Modular3DText found in the hierarchy.
                textObj.GetComponentInChildren<MText.Modular3DText>().Text = textDatasList[i].textContent;


                textObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(spaceTemplate.spaceId, "", "",
                        textDatasList[i].textName, textDatasList[i].textContent, "", "", ObjectType.Text);

                //编辑器里文字回到它所在的文字板上（与 UISetObjTextContent 放置文字一样）
                TextCtrl textCtrl = SceneMgr.Ins.GetCurrSceneName() == "EditorSpace" ? space.GetComponentsInChildren<TextCtrl>().FirstOrDefault(t => t.artRootObj.transform.position == textObj.transform.position) : null;
                // The match is only searched for in EditorSpace, using Vector3 ==, which counts
                // positions within 1e-5 of each other as equal; in other scenes textCtrl is null
                // and the text stays under drawBoardsRootObj.
                if (textCtrl != null)
                {
                    // Each existing child of the text board's root and its artObj are hidden
                    // before the text is moved under the root and becomes the board's targetObj.
                    for (int j = 0; j < textCtrl.artRootObj.transform.childCount; j++) textCtrl.artRootObj.transform.GetChild(j).gameObject.SetActive(false);
                    textCtrl.artObj.SetActive(false);
                    textObj.transform.parent = textCtrl.artRootObj.transform;
                    textCtrl.targetObj = textObj;
                    textCtrl.describe = textDatasList[i].textContent;
                }
            }
            spaceTemplate = null;
        }


        //系统自己的地板等东西 
        if (floorDatasList.Count > 0)
        {
            var spaceTemplate = space.GetComponent<SpaceTemplate>();

            //加载游戏地图地板平面
            for (int i = 0; i < floorDatasList.Count; i++)
            {
                if (floorDatasTempList.Contains(floorDatasList[i])) continue;
                //防止重复添加的设置
                if (!floorDatasTempList.Contains(floorDatasList[i]))
                {
                    floorDatasTempList.Add(floorDatasList[i]);
                }
                // Floor tiles use floorName as their prefab key.
                string keyString = floorDatasList[i].floorName;

                GameObject floorObj = null;
                if (assetObjsDict.ContainsKey(keyString))
                {
                    floorObj = Instantiate(assetObjsDict[keyString] as GameObject);
                    floorObj.name = assetObjsDict[keyString].name;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                    yield return handle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                    }

                    floorObj = Instantiate(handle.AssetObject as GameObject);
                    floorObj.name = handle.AssetObject.name;
                    handle = null;
                }

                // Enables the first collider found in the floor's hierarchy, the root included.
                if (floorObj.GetComponentInChildren<Collider>() != null)
                {
                    floorObj.GetComponentInChildren<Collider>().enabled = true;
                }

                if (space == null)
                {
                    Destroy(floorObj);
                    yield return null;
                    continue;
                }

                GameObject gridFloorObj = null;
                // Tiles hang under gridFloorRoot. When the template has none, a GridFloorRoot
                // object is created under the template at local (-5, 0.015, -5) with no rotation
                // and unit scale.
                if (spaceTemplate.gridFloorRoot != null)
                {
                    gridFloorObj = spaceTemplate.gridFloorRoot.gameObject;
                }
                else
                {
                    gridFloorObj = new GameObject("GridFloorRoot");
                    gridFloorObj.transform.parent = spaceTemplate.transform;
                    gridFloorObj.transform.localPosition = new Vector3(-5, 0.015f, -5);
                    gridFloorObj.transform.localEulerAngles = Vector3.zero;
                    gridFloorObj.transform.localScale = Vector3.one;

                }
                floorObj.transform.parent = gridFloorObj.transform;
                floorObj.transform.localPosition = new Vector3(floorDatasList[i].posData.posX, floorDatasList[i].posData.posY, floorDatasList[i].posData.posZ);
                floorObj.transform.localEulerAngles = new Vector3(floorDatasList[i].rotaData.rotaX, floorDatasList[i].rotaData.rotaY, floorDatasList[i].rotaData.rotaZ);
                floorObj.transform.localScale = Vector3.one * floorDatasList[i].scale;

                int assetLayer = 17;
                floorObj.layer = assetLayer;

                //贴图材质修改
                string mapsName = floorDatasList[i].mapsName;
                // The material key is the last path segment without ".mat", so Floors/Wood01.mat
                // gives Wood01. Split always returns at least one part, so a name without '/' is
                // kept as it is.
                var mapsNameArr = mapsName.Split('/');
                if (mapsNameArr.Length > 0)
                {
                    mapsName = mapsNameArr[mapsNameArr.Length - 1];
                }

                if (mapsName.Contains(".mat"))
                {
                    mapsName = mapsName.Replace(".mat", "");
                }

                UnityEngine.Material m = null;
                // Materials share assetObjsDict with prefabs; the as-cast yields null when the
                // stored object is not a Material.
                if (assetObjsDict.ContainsKey(mapsName))
                {
                    m = assetObjsDict[mapsName] as Material;
                }
                else
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetAsync<Material>(mapsName);
                    yield return handle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(mapsName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(mapsName, handle.AssetObject);
                    }

                    m = handle.AssetObject as Material;
                    handle = null;
                }
                // The material goes onto the first MeshRenderer in the floor's hierarchy.
                floorObj.GetComponentInChildren<MeshRenderer>().material = m;
            }
            spaceTemplate = null;
        }


        #region  生成环境3d库电子书
        // Logged even when the list is empty, marking that the e-book stage was reached.
        Debugger.Log("IECreateSpaceAllObjs eBookDatasList.Count:" + eBookDatasList.Count);
        if (eBookDatasList.Count > 0)
        {
            // Shared across e-book entries and replaced only when a cover or page image decodes;
            // each page download overwrites it too.
            Texture2D imgTexture2D = new Texture2D(100, 100);

            for (int i = 0; i < eBookDatasList.Count; i++)
            {
                // Same duplicate guard as the other blocks; after it the entry is added without a
                // second check.
                if (eBookDatasTempList.Contains(eBookDatasList[i])) continue;
                //防止重复添加的设置
                eBookDatasTempList.Add(eBookDatasList[i]);

                // The type string comes from the seen list at the same index and decides which of
                // the two layouts below is built.
                string eBookType = eBookDatasTempList[i].objectType;

                // ArtEBook entries hang under drawBoardsRootObj at half scale with a centred
                // surface. Other types hang under picturesRootObj at full scale with the surface
                // raised. Both kinds fetch a cover and every page.
                if (eBookType == EBookType.ArtEBook.ToString())
                {
                    string eBookFilesFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                    if (!Directory.Exists(eBookFilesFolderPath))
                    {
                        Directory.CreateDirectory(eBookFilesFolderPath);
                    }

                    // The cover is cached as EBook_<user>_<fileID>.png in UploadedPictures; user 7
                    // and fileID abc give EBook_7_abc.png.
                    string eBookPath = eBookFilesFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasTempList[i].fileID + ".png";
                    Debugger.Log("<color=red>eBookDatasTempList EBook============:" + eBookPath + "++++++++++++++</color>");
                    Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                    + "&pageUuid=" + eBookDatasList[i].fileID + "++++++++++++++</color>");
                    // A cached cover is decoded from disk; otherwise it is downloaded and written
                    // to the same path.
                    if (File.Exists(eBookPath))
                    {
                        //从本地加载
                        byte[] pngBytes2 = File.ReadAllBytes(eBookPath);
                        Texture2D t = new Texture2D(100, 100);
                        t.LoadImage(pngBytes2);
                        imgTexture2D = t;
                    }
                    else
                    {
                        //缺失电子书图片贴图 从OSS拿
                        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                    + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookDatasList[i].fileID;
                        Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                    + "&pageUuid=" + eBookDatasList[i].fileID + "++++++++++++++</color>");
                        // Covers come from the e-book endpoint, with fileID sent as pageUuid
                        // together with the user and session ids.
                        _uwr = UnityWebRequest.Get(postUrl);
                        _uwr.certificateHandler = new WebRequestCertHandle();
                        _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                        _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        _uwr.SetRequestHeader("content-type", "application/json");
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        _uwr.useHttpContinue = false;
                        yield return _uwr.SendWebRequest();
                        try
                        {
                            if (_uwr.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log(_uwr.error);
                            }
                            else
                            {
                                byte[] results = _uwr.downloadHandler.data;

                                //设置图片文件输出
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(results);
                                imgTexture2D = t;

                                //输出
                                string outputFilePath = eBookFilesFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";
                                Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + eBookFilesFolderPath + "++++++++++++++</color>");
                                // Written only when inside the folder and absent, so an existing
                                // cover is not overwritten.
                                if (IsPathInside(eBookFilesFolderPath, outputFilePath) && !File.Exists(outputFilePath))
                                {
                                    File.WriteAllBytes(outputFilePath, t.EncodeToPNG());
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.LogException(e);
                        }

                        _uwr.Dispose();
                        _uwr = null;
                    }


                    // Both e-book kinds use the same EBookPrefab.
                    string keyString = "EBookPrefab";

                    GameObject EBookObj = null;
                    if (assetObjsDict.ContainsKey(keyString))
                    {
                        EBookObj = Instantiate(assetObjsDict[keyString] as GameObject);
                        EBookObj.name = assetObjsDict[keyString].name;
                    }
                    else
                    {
                        AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                        yield return handle;

                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                        }

                        EBookObj = Instantiate(handle.AssetObject as GameObject);
                        EBookObj.name = handle.AssetObject.name;
                        handle = null;
                    }
                    //VRBook为了方便预制体条件判断设置
                    EBookObj.tag = "ArtEBook";

                    // Both e-book kinds get the ArtEBook tag, and transform editing is turned off
                    // in the runtime editor while the component itself stays.
                    ExposeToEditor artEBook = EBookObj.GetComponent<ExposeToEditor>();
                    if (artEBook != null)
                    {
                        artEBook.CanTransform = false;
                    }

                    // As for 3D library objects, a destroyed space does not skip the page
                    // downloads below.
                    if (space == null)
                    {
                        Destroy(EBookObj);
                        yield return null;
                    }
                    else
                    {
                        SpaceTemplate spaceTemplate = space.GetComponent<SpaceTemplate>();
                        GameObject drawBoardsRootObj = spaceTemplate.drawBoardsRootObj;
                        EBookObj.transform.parent = drawBoardsRootObj.transform;
                        EBookObj.transform.localPosition = new Vector3(eBookDatasList[i].posData.posX, eBookDatasList[i].posData.posY, eBookDatasList[i].posData.posZ);
                        EBookObj.transform.localEulerAngles = new Vector3(eBookDatasList[i].rotaData.rotaX, eBookDatasList[i].rotaData.rotaY, eBookDatasList[i].rotaData.rotaZ);
                        // Half the saved scale, the same rule as art boards on the same root.
                        EBookObj.transform.localScale = Vector3.one * eBookDatasList[i].scale / 2;

                        Debugger.Log("localPosition:" + eBookDatasList[i].posData.posX + ": :" + eBookDatasList[i].posData.posY + ": :" + eBookDatasList[i].posData.posZ + "</color>");
                        Debugger.Log("localEulerAngles:" + eBookDatasList[i].rotaData.rotaX + ": :" + eBookDatasList[i].rotaData.rotaY + ": :" + eBookDatasList[i].rotaData.rotaZ + "</color>");

                        // In this branch eBookType is the ArtEBook string, so objType is
                        // ObjectType.ArtEBook and the centred layout at the end applies.
                        ObjectType objType = (ObjectType)Enum.Parse(typeof(ObjectType), eBookType);

                        // ObjectCtrl.objectType is set to EBook, while SetSpaceObjInfo receives
                        // the parsed objType.
                        EBookObj.GetComponent<ObjectCtrl>().objectType = ObjectType.EBook;
                        EBookObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(spaceTemplate.newSpaceData.spaceId, eBookDatasList[i].fileID, eBookDatasList[i].spaceObjName,
                            eBookDatasList[i].describe, eBookDatasList[i].url, eBookDatasList[i].seo, objType, "");

                        int assetLayer = 17;
                        EBookObj.layer = assetLayer;

                        Collider[] cols = EBookObj.GetComponents<Collider>();
                        if (cols.Length > 0)
                        {
                            for (int j = 0; j < cols.Length; j++)
                            {
                                cols[j].isTrigger = false;
                            }
                        }
                        // Child 0 serves as both canvas and imgCube, so both material assignments
                        // reach the same renderer; child 1 is the backing.
                        GameObject canvas = EBookObj.transform.GetChild(0).gameObject;
                        GameObject canvas2 = EBookObj.transform.GetChild(1).gameObject;
                        GameObject imgCube = EBookObj.transform.GetChild(0).gameObject;
                        List<double> meshSize = new List<double>();

                        Material newMat2 = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        newMat2.SetColor("_MainTint", Color.white);
                        imgCube.GetComponent<MeshRenderer>().material = newMat2;
                        newMat2.mainTexture = imgTexture2D;
                        canvas.GetComponent<MeshRenderer>().material = newMat2;

                        // Fits the canvas to the cover texture with the same flag and factor as
                        // pictures.
                        ToolMgr.Ins.GetObjSize(canvas, imgTexture2D, true, 0.05f);
                        canvas2.transform.localEulerAngles = canvas.transform.localEulerAngles;
                        // The backing matches the canvas in y and z plus 0.01, but its x is (x −
                        // 0.01) × 0.001, nearly flat: a canvas x of 0.05 gives 0.00004.
                        canvas2.transform.localScale = new Vector3((canvas.transform.localScale.x - 0.01f) * 0.001f, canvas.transform.localScale.y + 0.01f, canvas.transform.localScale.z + 0.01f);

                        imgCube.transform.localPosition = new Vector3(0, 0f, 0f);
                        var boxCol = EBookObj.GetComponent<BoxCollider>();
                        // EBook layout lifts canvas, backing and collider centre by half the
                        // canvas height so the book stands on its pivot; a y scale of 1.4 puts the
                        // centre at 0.7.
                        if (objType == ObjectType.EBook)
                        {
                            canvas.transform.localPosition = Vector3.up * (canvas.transform.localScale.y / 2);
                            canvas2.transform.localPosition = Vector3.up * (canvas2.transform.localScale.y / 2);

                            boxCol.center = Vector3.up * (canvas.transform.localScale.y / 2);
                        }
                        // ArtEBook layout keeps canvas, backing and collider centre at the origin.
                        if (objType == ObjectType.ArtEBook)
                        {
                            canvas.transform.localPosition = Vector3.zero;
                            canvas2.transform.localPosition = Vector3.zero;

                            boxCol.center = Vector3.zero;
                        }
                    }

                    //电子书分页图片
                    BookConstants.eBookImageList.Clear();
                    // BookConstants.eBookImageList, cleared just above, is a shared static buffer:
                    // it is filled with this book's page paths and then copied into
                    // eBookDictionary.
                    string allUrl = eBookDatasTempList[i].url;
                    // url holds page UUIDs separated by '|', so "p1|p2|p3" yields three page
                    // downloads in that order.
                    string[] pageUuids = allUrl.Split('|');

                    Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
                    Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length + "++++++++++++++</color>");

                    for (int j = 0; j < pageUuids.Length; j++)
                    {
                        string pageUuid = pageUuids[j];
                        Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);

                        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                        + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;

                        Debugger.Log("<color=red>eBookDatasTempList postUrls============:https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                        + "&pageUuid=" + pageUuid + "++++++++++++++</color>");
                        _uwr = UnityWebRequest.Get(postUrl);
                        _uwr.certificateHandler = new WebRequestCertHandle();
                        _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                        _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        _uwr.SetRequestHeader("content-type", "application/json");
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        _uwr.useHttpContinue = false;
                        // Every page is requested on each rebuild, even when its PNG already
                        // exists; an existing file is then listed without being rewritten.
                        yield return _uwr.SendWebRequest();

                        try
                        {
                            if (_uwr.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log(" get UnityWebRequest.Result error!error:" + _uwr.error);
                            }
                            else
                            {
                                byte[] results = _uwr.downloadHandler.data;

                                //设置图片文件输出
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(results);
                                imgTexture2D = t;

                                //输出
                                string outputFilePath = eBookFilesFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                                Debugger.Log("eBookDatasTempList newPictPath:" + outputFilePath);
                                // A page whose path leaves the folder is logged and left out of
                                // the list; otherwise its path is listed, after writing the PNG if
                                // it was missing. Failed requests add nothing, so the list holds
                                // only pages that downloaded.
                                if (!IsPathInside(eBookFilesFolderPath, outputFilePath))
                                {
                                    Debugger.Log("eBookDatasTempList pageUuid path out of folder:" + pageUuid);
                                }
                                else if (!File.Exists(outputFilePath))
                                {
                                    File.WriteAllBytes(outputFilePath, t.EncodeToPNG());
                                    BookConstants.eBookImageList.Add(outputFilePath);
                                }
                                else
                                {
                                    BookConstants.eBookImageList.Add(outputFilePath);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("eBookDatasList:" + e);
                        }

                        _uwr.Dispose();
                        _uwr = null;
                    }
                    // A copy is stored so the next book's Clear leaves this list intact.
                    List<string> newPictList = new List<string>(BookConstants.eBookImageList);
                    // The first list stored for a fileID is kept; a later book with the same
                    // fileID does not replace it.
                    if (!BookConstants.eBookDictionary.ContainsKey(eBookDatasTempList[i].fileID))
                    {
                        BookConstants.eBookDictionary.Add(eBookDatasTempList[i].fileID, newPictList);
                    }
                }
                else
                {
                    // Every other e-book type, EBook included, repeats the cover and page steps
                    // but is placed on the pictures root at full scale.
                    string eBookFolderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                    if (!Directory.Exists(eBookFolderPath))
                    {
                        Directory.CreateDirectory(eBookFolderPath);
                    }

                    // Same cache name as the ArtEBook branch, so both kinds share cover files for
                    // the same fileID.
                    string eBookPath = eBookFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasTempList[i].fileID + ".png";

                    if (File.Exists(eBookPath))
                    {
                        //从本地加载
                        byte[] pngBytes2 = File.ReadAllBytes(eBookPath);
                        Texture2D t = new Texture2D(100, 100);
                        t.LoadImage(pngBytes2);
                        imgTexture2D = t;
                    }
                    else
                    {
                        //缺失电子书图片贴图 从OSS拿
                        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                    + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookDatasList[i].fileID;

                        _uwr = UnityWebRequest.Get(postUrl);
                        _uwr.certificateHandler = new WebRequestCertHandle();
                        _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                        _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        _uwr.SetRequestHeader("content-type", "application/json");
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        _uwr.useHttpContinue = false;
                        yield return _uwr.SendWebRequest();
                        try
                        {
                            if (_uwr.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log(_uwr.error);
                            }
                            else
                            {
                                byte[] results = _uwr.downloadHandler.data;

                                //设置图片文件输出
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(results);
                                imgTexture2D = t;

                                //输出
                                string outputFilePath = eBookFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookDatasList[i].fileID + ".png";
                                if (IsPathInside(eBookFolderPath, outputFilePath) && !File.Exists(outputFilePath))
                                {
                                    File.WriteAllBytes(outputFilePath, t.EncodeToPNG());
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.LogException(e);
                        }

                        _uwr.Dispose();
                        _uwr = null;
                    }

                    string keyString = "EBookPrefab";

                    GameObject spaceAIRoleObj = null;
                    if (assetObjsDict.ContainsKey(keyString))
                    {
                        spaceAIRoleObj = Instantiate(assetObjsDict[keyString] as GameObject);
                        spaceAIRoleObj.name = assetObjsDict[keyString].name;
                    }
                    else
                    {
                        AssetOperationHandle handle = YooAssets.LoadAssetAsync<GameObject>(keyString);
                        yield return handle;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(keyString))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(keyString, handle.AssetObject);
                        }

                        spaceAIRoleObj = Instantiate(handle.AssetObject as GameObject);
                        spaceAIRoleObj.name = handle.AssetObject.name;
                        handle = null;
                    }
                    // Same tag and editor setting as the ArtEBook branch.
                    spaceAIRoleObj.tag = "ArtEBook";

                    ExposeToEditor artEBook = spaceAIRoleObj.GetComponent<ExposeToEditor>();
                    if (artEBook != null)
                    {
                        artEBook.CanTransform = false;
                    }

                    if (space == null)
                    {
                        Destroy(spaceAIRoleObj);
                        yield return null;
                    }
                    else
                    {
                        SpaceTemplate spaceTemplate = space.GetComponent<SpaceTemplate>();
                        GameObject picturesRootObj = spaceTemplate.picturesRootObj;
                        // Parented under picturesRootObj instead of the boards root.
                        spaceAIRoleObj.transform.parent = picturesRootObj.transform;
                        spaceAIRoleObj.transform.localPosition = new Vector3(eBookDatasList[i].posData.posX, eBookDatasList[i].posData.posY, eBookDatasList[i].posData.posZ);
                        spaceAIRoleObj.transform.localEulerAngles = new Vector3(eBookDatasList[i].rotaData.rotaX, eBookDatasList[i].rotaData.rotaY, eBookDatasList[i].rotaData.rotaZ);
                        // The saved scale is used unchanged on all axes, unlike the ArtEBook
                        // branch, which halves it.
                        spaceAIRoleObj.transform.localScale = new Vector3(eBookDatasList[i].scale, eBookDatasList[i].scale, eBookDatasList[i].scale);

                        ObjectCtrl objectCtrl = spaceAIRoleObj.GetComponent<ObjectCtrl>();
                        // objectType is set to EBook before the layout check below, so the raised
                        // layout applies.
                        objectCtrl.objectType = ObjectType.EBook;

                        spaceAIRoleObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(spaceTemplate.newSpaceData.spaceId, eBookDatasList[i].fileID, eBookDatasList[i].fileName,
                            eBookDatasList[i].describe, eBookDatasList[i].url, eBookDatasList[i].seo, ObjectType.EBook, eBookDatasList[i].seo);

                        int assetLayer = 17;
                        spaceAIRoleObj.layer = assetLayer;

                        Collider[] cols = spaceAIRoleObj.GetComponents<Collider>();
                        if (cols.Length > 0)
                        {
                            for (int j = 0; j < cols.Length; j++)
                            {
                                cols[j].isTrigger = false;
                            }
                        }

                        GameObject canvas = spaceAIRoleObj.transform.GetChild(0).gameObject;
                        GameObject canvas2 = spaceAIRoleObj.transform.GetChild(1).gameObject;

                        Material newMat2 = new Material(Shader.Find("Custom/NewSurfaceShader"));
                        newMat2.SetColor("_MainTint", Color.white);
                        canvas.GetComponent<MeshRenderer>().material = newMat2;
                        newMat2.mainTexture = imgTexture2D;

                        ToolMgr.Ins.GetObjSize(canvas, imgTexture2D, true, 0.05f);
                        canvas2.transform.localPosition = canvas.transform.localPosition;
                        canvas2.transform.localEulerAngles = canvas.transform.localEulerAngles;
                        // Same nearly flat backing as in the ArtEBook branch: x becomes (x − 0.01)
                        // × 0.001, while y and z grow by 0.01.
                        canvas2.transform.localScale = new Vector3((canvas.transform.localScale.x - 0.01f) * 0.001f, canvas.transform.localScale.y + 0.01f, canvas.transform.localScale.z + 0.01f);

                        var boxCol = spaceAIRoleObj.GetComponent<BoxCollider>();
                        // With objectType EBook, canvas, backing and collider centre are lifted by
                        // half the canvas height; the ArtEBook case after it centres them instead.
                        if (objectCtrl.objectType == ObjectType.EBook)
                        {
                            canvas.transform.localPosition = Vector3.up * (canvas.transform.localScale.y / 2);
                            canvas2.transform.localPosition = Vector3.up * (canvas2.transform.localScale.y / 2);

                            boxCol.center = Vector3.up * (canvas.transform.localScale.y / 2);
                        }
                        if (objectCtrl.objectType == ObjectType.ArtEBook)
                        {
                            canvas.transform.localPosition = Vector3.zero;
                            canvas2.transform.localPosition = Vector3.zero;

                            boxCol.center = Vector3.zero;
                        }
                    }

                    //电子书分页图片
                    BookConstants.eBookImageList.Clear();
                    // Same '|' separated page list and download loop as the ArtEBook branch,
                    // writing into the same folder.
                    string[] pageUuids = eBookDatasTempList[i].url.Split('|');

                    for (int j = 0; j < pageUuids.Length; j++)
                    {
                        string pageUuid = pageUuids[j];
                        Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);

                        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId
                                        + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;

                        _uwr = UnityWebRequest.Get(postUrl);
                        _uwr.certificateHandler = new WebRequestCertHandle();
                        _uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        _uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                        _uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        _uwr.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        _uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        _uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        _uwr.SetRequestHeader("content-type", "application/json");
                        _uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        _uwr.useHttpContinue = false;
                        // Each page is requested in order, one at a time; the coroutine waits for
                        // each before starting the next.
                        yield return _uwr.SendWebRequest();

                        try
                        {
                            if (_uwr.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log(" get UnityWebRequest.Result error!error:" + _uwr.error);
                            }
                            else
                            {
                                byte[] results = _uwr.downloadHandler.data;

                                //设置图片文件输出
                                Texture2D t = new Texture2D(100, 100);
                                t.LoadImage(results);
                                imgTexture2D = t;

                                //输出
                                string outputFilePath = eBookFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + pageUuid + ".png";
                                Debugger.Log("eBookDatasTempList newPictPath:" + outputFilePath);
                                // A path that resolves outside the folder is logged and the page
                                // is skipped; otherwise the path is listed, written first if
                                // missing.
                                if (!IsPathInside(eBookFolderPath, outputFilePath))
                                {
                                    Debugger.Log("eBookDatasTempList pageUuid path out of folder:" + pageUuid);
                                }
                                else if (!File.Exists(outputFilePath))
                                {
                                    File.WriteAllBytes(outputFilePath, t.EncodeToPNG());
                                    BookConstants.eBookImageList.Add(outputFilePath);
                                }
                                else
                                {
                                    BookConstants.eBookImageList.Add(outputFilePath);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("eBookDatasList:" + e);
                        }

                        _uwr.Dispose();
                        _uwr = null;
                    }

                    Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
                    foreach (string item in BookConstants.eBookImageList)
                    {
                        Debugger.Log("eBookDatasTempList[i].fileID:" + eBookDatasTempList[i].fileID + "   BookConstants.eBookImageListpaths:" + item);
                    }
                    // The list is copied before storing, and the first list for a fileID is kept,
                    // exactly as in the ArtEBook branch.
                    List<string> newPictList = new List<string>(BookConstants.eBookImageList);
                    if (!BookConstants.eBookDictionary.ContainsKey(eBookDatasTempList[i].fileID))
                    {
                        BookConstants.eBookDictionary.Add(eBookDatasTempList[i].fileID, newPictList);
                    }
                }
            }

            //清掉图片资源
            imgTexture2D = null;
        }
        #endregion

        // After all lists are processed, the SpaceTemplate is read once more for its surface image
        // id.
        SpaceTemplate surfaceSpaceTemplate = space.GetComponent<SpaceTemplate>();
        if (!string.IsNullOrEmpty(surfaceSpaceTemplate.SurfaceImageID))
        {
            // A space whose SpaceTemplate has a SurfaceImageID gets that surface added through
            // MathCalc.AddSurfaceToSpace, with its space id, the space object and false.
            MathCalc.AddSurfaceToSpace(surfaceSpaceTemplate.spaceId, space, false, surfaceSpaceTemplate.SurfaceImageID);
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks that the file path starts with the folder
    /// plus one separator, compared ordinally and so case-sensitively. The trailing separator keeps
    /// sibling folders out: folder /tmp/a accepts /tmp/a/x.png but rejects /tmp/ab/x.png and
    /// /tmp/a/../b.png.
    /// </summary>
    private static bool IsPathInside(string folderPath, string filePath)
    {
        try
        {
            // TrimEnd followed by one added separator makes a folder given with or without a
            // trailing slash produce the same prefix.
            string folderFull = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(folderFull, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Any exception from path resolution, such as invalid characters in a path, makes the
            // check return false, so the caller skips the write.
            return false;
        }
    }
}
