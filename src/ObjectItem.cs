/*
 * Backs one entry in an object list whose parent holds an ObjectContent. The entry shows an icon
 * and a name, reacts to clicks on its add, download, delete and NFT buttons, and turns a drag that
 * starts on the entry into a scene object. One of the setters SetModelInfo, SetABInfo,
 * SetObjectInfo or SetObjectNFTPictInfo has to run before Start, because Start wires the buttons
 * from the objectType and fileData that the setter stored. A drag runs through three handlers:
 * OnBeginDrag creates the object in obj or starts loading it, OnDrag moves it to the point where
 * the mouse ray hits, and OnEndDrag registers it and releases obj. Asset-bundle entries load
 * asynchronously: OnBeginDrag shows a load effect and arms a timer, and Update uses that timer to
 * call LoadAB until an instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using YooAsset;
using Mirror;
using System;
using UnityEngine.Networking;
using System.Text;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using System.Runtime.InteropServices;
using Google.Protobuf.Collections;
using CesiumForUnity;
using TriLibCore;
using Mapbox.Json.Linq;
using AYellowpaper.SerializedCollections;

/// <summary>
/// A UI list entry that implements the three drag handler interfaces, so the EventSystem calls
/// OnBeginDrag, OnDrag and OnEndDrag when the pointer drags from this entry. Cached files live in
/// per-user folders below ConstDef.DownloadTempFilePath. Shared caches in LocalData, GameMgr and
/// AssetMgr are read and updated by the download, delete and load paths.
/// </summary>
public class ObjectItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Icon image. Start takes the Button on it for the click handler. OnBeginDrag turns its
    /// raycastTarget off for non-bundle types, and the code that creates the dragged object turns
    /// it back on.
    /// </summary>
    public Image imgObjectIcon;

    private Button btnObject;
    public Button downloadBtn;
    public Button btnDelete;
    /// <summary>
    /// Display name. For AIManager entries Start rewrites it. For built-in models, photo booths and
    /// the default drag case, OnBeginDrag loads the prefab asset by this name.
    /// </summary>
    public string objectName;
    public Text txtFileName;
    public ObjectType objectType;
    /// <summary>
    /// Scene object made by the current drag. OnBeginDrag destroys any leftover one for non-bundle
    /// types, the load callbacks fill it, and OnEndDrag sets it back to null.
    /// </summary>
    public GameObject obj;
    /// <summary>
    /// Server id of the entry. It is empty for built-in items, and in that case the setters hide
    /// the delete button and placed objects get no id.
    /// </summary>
    public string fileId;
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    /// <summary>
    /// Starts as an empty FileData, so the display-name checks in the setters only see null if a
    /// caller assigns null to the field. The setters replace it only when they are given a non-null
    /// value.
    /// </summary>
    public FileData fileData = new FileData();
    public Button btnCastingNFT;
    public Button btnShowNFT;
    /// <summary>
    /// Parent list component. The Add button handlers look it up lazily, or SetABInfo passes it in.
    /// The download and delete coroutines call its refresh methods, so it must be set before they
    /// finish.
    /// </summary>
    ObjectContent objectContent;

    /// <summary>
    /// Fixed length that is passed to ToolMgr.Ins.SetRelativeLength whenever a setter resizes the
    /// icon rect.
    /// </summary>
    private float maxLength = 90;
    /// <summary>
    /// Image link and OpenSea link for NFT picture entries. SetObjectNFTPictInfo sets them, and
    /// LoadObjectCompleteCallBack hands them to ObjectCtrl.SetObjNFTPictInfo.
    /// </summary>
    public string imgURL = "";
    public string openSeaURL = "";
    public string fileName;
    public Transform player;
    public MirrorPlayer mirrorPlayer;
    /// <summary>
    /// For AIManager entries, Start copies the unmodified objectName here before rewriting the
    /// display name. OnBeginDrag then loads the agent prefab by this stored name, not by the name
    /// shown.
    /// </summary>
    private string prefabName = string.Empty;
    /// <summary>
    /// Path of the model file that LoadCachedFBX passes to the TriLib loader when hasModelCache is
    /// 1 and no prefab is kept yet.
    /// </summary>
    public string localModelFilePath = string.Empty;
    /// <summary>
    /// Load indicator shown while an asset bundle is fetched. It is created on the first bundle
    /// drag from the ObjLoadEffect asset and parented under the UIContainer3D panel, not under this
    /// entry.
    /// </summary>
    GameObject objLoadEffectObj;
    /// <summary>
    /// Together with isLoadedABObj, this gates the retry timer in Update. LoadAB is retried only
    /// while loading has started and no instance has been produced yet. LoadAB and OnBeginDrag
    /// reset both flags.
    /// </summary>
    public bool isStartLoadAB;
    public bool isLoadedABObj;
    /// <summary>
    /// Keyed by file id. After a successful bundle delete, DeleteAssetBundleFile_IE removes fileId
    /// from this map and then sends a server DELETE for each key that remains.
    /// </summary>
    public SerializedDictionary<string, string> allPlatformABIds = new SerializedDictionary<string, string>();
    /// <summary>
    /// Passed whole to ObjectCtrl.SetSpaceObjInfo_Qi for every instance created from a bundle or
    /// from a cached model.
    /// </summary>
    public List<FileData> fileDataList = new List<FileData>();
    /// <summary>
    /// Timer for LoadAB retries. It starts at 1 and fires at maxLoadABTimeInterval (2), so the
    /// first attempt comes about one second after loading is armed. After each attempt it is reset
    /// to 0, so later attempts come about two seconds apart.
    /// </summary>
    public float currLoadABTimeInterval = 1;
    public float maxLoadABTimeInterval = 2;
    /// <summary>
    /// Chooses how Stuff and Furniture drags get their model in OnBeginDrag: 0 loads a built-in
    /// asset by objectName, 1 goes through LoadCachedFBX, and 2 instantiates model3DPrefab
    /// directly. SetModelInfo overwrites the default of 1.
    /// </summary>
    public int hasModelCache = 1;
    public int hasABCache = 1;

    /// <summary>
    /// Prefab kept for a cached model. SetModelInfo sets it, LoadCachedFBX fills it after a
    /// successful first load, and a successful stuff delete clears it.
    /// </summary>
    GameObject model3DPrefab;
    public GameObject Model3D { get { return model3DPrefab; } }

    /// <summary>
    /// Bundle prefab stored by SetABInfo. A successful bundle delete sets it to null before the
    /// list is refreshed.
    /// </summary>
    public GameObject abPrefab;
    public GameObject ABPrefab { get { return abPrefab; } }

    /// <summary>
    /// Wires the listeners once, using objectType and fileData as they are when Start runs. If
    /// objectType changes later, the listeners added here are not rewired.
    /// </summary>
    private void Start()
    {
        if (objectType != ObjectType.AddVideo || objectType != ObjectType.AddObjNFTPict || objectType != ObjectType.AddPicture)
        {
            if (!string.IsNullOrEmpty(objectName))
            {
                TextCarousel textCarousel = GetComponentInChildren<TextCarousel>();
                if (textCarousel != null)
                {
                    textCarousel.SetTextStartPos();
                }
            }
        }

        if (objectType == ObjectType.AIManager)
        {
            // Keeps the unmodified name in prefabName, then derives the display name. Example:
            // "OpenAIManager 2" becomes "AI Agent 2". A plain "OpenAIManager" becomes "AI Agent",
            // and the next check turns that into "AI Agent 1"; trailing spaces are ignored by the
            // Trim.
            prefabName = objectName;
            objectName = objectName.Replace("OpenAIManager", "AI Agent");
            if (objectName.Trim().Equals("AI Agent"))
            {
                objectName = "AI Agent 1";
            }
            if (objectName.Trim().Equals("AI Agent 4"))
            {
                // Puts the "AI Agent 4" entry at sibling index 3, the fourth slot in the parent's
                // layout, whatever order the entries were created in.
                transform.SetSiblingIndex(3);
            }
        }
        // The icon image must carry a Button. The handler always plays the click sound and records
        // the UI type. After that it acts only for AddPicture, AddObjNFTPict, AddStuff,
        // AddFurniture, AddAssetBundle and AddEBook; the separate if blocks match at most one of
        // these types.
        btnObject = imgObjectIcon.GetComponent<Button>();

        btnObject.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            // Records the object module as the current UI type before an action opens any other
            // panel.
            LocalData.currUIType = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIObjectModule>().Type;
            if (objectType == ObjectType.AddPicture)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Uploading, please wait......" });
                LocalData.uploadFileInfo.uploadFileType = UploadFileType.ObjectPict;
                // uploadFileType is set before IEDelayUploadFile waits 0.3 s and calls
                // ToolMgr.UploadFile with UploadFileCallBack. The wait hint opened just above is
                // not closed in this method.
                StartCoroutine(IEDelayUploadFile());
            }
            if (objectType == ObjectType.AddObjNFTPict)
            {
                // Starts a wallet connection through MetaMaskController. If a MetaMask UI handler
                // exists in the scene, its Canvas is enabled so its panel can be seen.
                MetaMaskController.Ins.Connect();
                var metaMaskUnityUIHandler = FindObjectOfType<MetaMask.Transports.Unity.UI.MetaMaskUnityUIHandler>();
                if (metaMaskUnityUIHandler != null)
                {
                    metaMaskUnityUIHandler.GetComponent<Canvas>().enabled = true;
                }
            }
            if (objectType == ObjectType.AddStuff)
            {
                OnClickAddStuffBtn();
            }
            if (objectType == ObjectType.AddFurniture)
            {
                OnClickAddFurnitureBtn();
            }
            if (objectType == ObjectType.AddAssetBundle)
            {
                OnClickAddABBtn();
            }
            if (objectType == ObjectType.AddEBook)
            {
                Debugger.Log(" ObjectItem AddEBook  !");
                OnClickAddEBook();
            }
        });

        // For the three cached types, this checks whether the file is already in the per-user type
        // folder. If there is no file, the download button gets the matching download coroutine
        // and is shown. Other types leave the button untouched.
        if (downloadBtn != null)
        {
            switch (objectType)
            {
                case ObjectType.Stuff:
                    // Example: user 42 with fileName "chair.fbx" gives
                    // <DownloadTempFilePath>/UserCahceData/42/Model3D_Stuff/chair.fbx.
                    // GetCacheFilePath keeps the result inside that folder.
                    string stuffModelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Stuff", fileData.fileName);
                    if (File.Exists(stuffModelFilePath))
                    {
                        bool IOException = false;
                        // GetFileSize reports a flag through its out argument. The empty branch
                        // runs only when that flag is true and the size on disk equals
                        // fileData.fileSize. In that case no listener is added and the button is
                        // left as it is.
                        ulong localFileSize = FileHelper.GetFileSize(stuffModelFilePath, out IOException);
                        if (IOException && localFileSize == fileData.fileSize)
                        {

                        }
                        else
                        {
                            Debugger.Log($"本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            // The file is deleted before the download is offered, so the next
                            // download writes a new copy instead of reusing this one.
                            File.Delete(stuffModelFilePath);
                            downloadBtn.onClick.AddListener(DownloadStuffModel3D);
                            downloadBtn.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        downloadBtn.onClick.AddListener(DownloadStuffModel3D);
                        downloadBtn.gameObject.SetActive(true);
                    }
                    break;
                case ObjectType.Furniture:
                    string furnitureModelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Furniture", fileData.fileName);
                    if (File.Exists(furnitureModelFilePath))
                    {
                        bool IOException = false;
                        ulong localFileSize = FileHelper.GetFileSize(furnitureModelFilePath, out IOException);
                        if (IOException && localFileSize == fileData.fileSize)
                        {

                        }
                        else
                        {
                            Debugger.Log($"本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            File.Delete(furnitureModelFilePath);
                            downloadBtn.onClick.AddListener(DownloadFurnitureModel3D);
                            downloadBtn.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        downloadBtn.onClick.AddListener(DownloadFurnitureModel3D);
                        downloadBtn.gameObject.SetActive(true);
                    }
                    break;
                case ObjectType.AssetBundle:
                    // Bundle files are checked in the per-user AssetBundle folder. This is the
                    // same path that LoadAB and the bundle download coroutine use.
                    string assetBundleFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle", fileData.fileName);
                    if (File.Exists(assetBundleFilePath))
                    {
                        bool IOException = false;
                        ulong localFileSize = FileHelper.GetFileSize(assetBundleFilePath, out IOException);
                        if (IOException && localFileSize == fileData.fileSize)
                        {

                        }
                        else
                        {
                            Debugger.Log($"本AB包已在本地拥有缓存文件，但是不完整，错误文件！");
                            downloadBtn.onClick.AddListener(DownloadAssetBundle);
                            downloadBtn.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        downloadBtn.onClick.AddListener(DownloadAssetBundle);
                        downloadBtn.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        // Delete is routed by type. Cached Stuff, Furniture and bundle files go through server
        // DELETE coroutines that check references first. E-books delete each page on the server.
        // All other types use ToolMgr.DeleteSpaceFile, whose success callback removes the local
        // copies and this entry.
        if (btnDelete != null)
        {
            btnDelete.onClick.AddListener(() =>
            {
                MS.AudioMgr.Ins.PlayClickAudio("Click");
                if (objectType == ObjectType.Stuff)
                {
                    DeleteStuffModel3DFile();
                }
                else if (objectType == ObjectType.Furniture)
                {
                    DeleteFurnitureModel3DFile();
                }
                else if (objectType == ObjectType.AssetBundle)
                {
                    DeleteAssetBundleFile();
                }
                else if (objectType == ObjectType.EBook)
                {
                    // DeleteSpaceFileCallBack is passed in and is called once for each page whose
                    // server response is "OK".
                    StartCoroutine(deleteBookImages(fileId, DeleteSpaceFileCallBack));
                }
                else
                {
                    ToolMgr.Ins.DeleteSpaceFile(fileId, DeleteSpaceFileCallBack, DeleteSpaceFileErrorCallBack);
                }
            });
        }
        // Clicking runs CastingNFT, which makes a blocking HTTP request on the main thread before
        // it returns.
        if (btnCastingNFT != null)
        {
            Debugger.Log("btnCastingNFT：");
            btnCastingNFT.onClick.AddListener(() =>
            {
                Debugger.Log("btnCastingNFT onClick !");
                MS.AudioMgr.Ins.PlayClickAudio("Click");

                CastingNFT();
            });
        }
    }
    /// <summary>
    /// Error callback for ToolMgr.DeleteSpaceFile. It only shows a tip and keeps the entry, so the
    /// user can press delete again.
    /// </summary>
    private void DeleteSpaceFileErrorCallBack()
    {
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Failed to delete the file, please try again" });
    }

    /// <summary>
    /// Joins the folder and the name. If the joined path would resolve outside the folder, it falls
    /// back to the bare file name. Example: folder C:/cache/AB with name ../../x.bundle resolves to
    /// C:\x.bundle, which lacks the prefix C:\cache\AB\, so the result is C:/cache/AB/x.bundle. The
    /// separator added to the prefix stops a sibling folder such as C:\cache\ABX from matching. The
    /// comparison ignores case.
    /// </summary>
    private static string GetCacheFilePath(string folderPath, string name)
    {
        string filePath = folderPath + "/" + name;
        string fullFolder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (!Path.GetFullPath(filePath).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
        {
            filePath = folderPath + "/" + Path.GetFileName(name);
        }
        return filePath;
    }

    /// <summary>
    /// Fills a model entry. It sizes the icon, copies the name, type, id and file metadata, and
    /// stores the prefab and cache mode that OnBeginDrag uses later. A null fileData keeps the
    /// previous one, so describe, url and seo keep their old values as well. The shown text is
    /// fileData.fileName, or objectName when that is empty. The delete button is shown only for a
    /// non-empty id.
    /// </summary>
    public void SetModelInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData, string id, GameObject model, int hasModelCache)
    {
        imgObjectIcon.sprite = sprite;
        // SetNativeSize first sizes the rect to the sprite. The sizeDelta set two lines below then
        // replaces that size with the scaled width and height from ToolMgr.
        imgObjectIcon.SetNativeSize();
        Texture texture = imgObjectIcon.sprite.texture;
        int[] widthHeights = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(widthHeights[0], widthHeights[1]);
        this.objectName = objectName;
        this.objectType = objectType;
        fileId = id;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
        }
        if (this.fileData == null)
        {
            txtFileName.text = objectName;
        }
        else
        {
            if (string.IsNullOrEmpty(this.fileData.fileName))
            {
                txtFileName.text = objectName;
            }
            else
            {
                txtFileName.text = this.fileData.fileName;
            }
        }
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
        this.hasModelCache = hasModelCache;
        this.model3DPrefab = model;

    }

    /// <summary>
    /// Finds the parent ObjectContent if it is not set yet. It then opens the stuff upload panel
    /// with FileType.Model3D_Stuff and the list's GetUserModel3DData_Stuff as the callback the
    /// panel receives.
    /// </summary>
    private void OnClickAddStuffBtn()
    {
        if (objectContent == null)
        {
            objectContent = transform.parent.GetComponent<ObjectContent>();
        }
        Action<int, string> CallBack = objectContent.GetUserModel3DData_Stuff;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UploadModel3DPanel_Stuff_Furniture, new object[] { FileType.Model3D_Stuff, CallBack });
    }

    private void DownloadStuffModel3D()
    {
        StartCoroutine(nameof(DownloadStuffModel3D_IE));
    }

    /// <summary>
    /// Downloads the stuff model into the stuff cache folder through an HttpDownloadBigFile
    /// component on a new "downloader" object. The progress panel gets the component's cancel
    /// method as its cancel action, and its UpdateProgress method as the progress callback.
    /// </summary>
    private IEnumerator DownloadStuffModel3D_IE()
    {
        // bool.ToString() yields "False", so the query ends in thumbnail=False. The same URL shape
        // is used by every download in this class.
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false.ToString();

        string modelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Stuff", fileData.fileName);
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.AudioMgr.Ins.PlayClickAudio("Click");
        GameObject downloader = new GameObject("downloader");
        HttpDownloadBigFile httpDownloadBigFile = downloader.AddComponent<HttpDownloadBigFile>();
        UnityEngine.Events.UnityAction Cancel = httpDownloadBigFile.CancelDownloadFileFromServer;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHintWithProgress, new object[] { "Downloading stuff model .....", true, Cancel });
        // The panel's UpdateProgress is turned into a delegate when the download starts, and
        // making a delegate from a null panel would throw. The loop therefore waits frame by frame
        // until UIMgr returns the opened panel.
        while (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        // Passes the expected size from fileData together with the URL and the target path. It
        // then gives a success handler, a failure handler and the progress callback.
        httpDownloadBigFile.StartDownloadFileFromServer(fileData.fileSize, new HttpDownloadBigFileParam(postUrl, modelFilePath), () =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            // On success the progress panel closes and the parent list reloads stuff data with
            // argument 0. objectContent must already be set at this point, for example by
            // OnClickAddStuffBtn.
            objectContent.GetUserModel3DData_Stuff(0);
        }, (errorcode) =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Download stuff model failed !" });
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            // On failure, any partial file is removed. The next Start then finds no file and
            // offers the download again instead of checking a broken copy.
            if (File.Exists(modelFilePath))
            {
                File.Delete(modelFilePath);
            }
        }, MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>().UpdateProgress);

    }

    private void DeleteStuffModel3DFile()
    {
        StartCoroutine(nameof(DeleteStuffModel3DFile_IE));
    }

    /// <summary>
    /// Deletes a stuff model in three stages: a local reference check, a server DELETE, then local
    /// cleanup and a list refresh. hasReference records why a delete was refused: 2 when the local
    /// prefab pool still counts references to fileId, 1 when the server answers status 1018, and 0
    /// for any other failure.
    /// </summary>
    private IEnumerator DeleteStuffModel3DFile_IE()
    {
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Delete stuff model ....." });
        // Yields one frame after the wait hint opens and before the request is built and sent.
        yield return new WaitForEndOfFrame();
        string deleteUrl = "https://www.server.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id;
        bool DeleteResult = false;
        int hasReference = 0;
        // If the model prefab pool holds fileId with a reference count above zero, the delete
        // stops here without contacting the server.
        if (LocalData.modelPrefabsCachePool.Contains(fileId) && LocalData.modelPrefabsCachePool.GetReferenceCount(fileId) > 0)
        {
            Debugger.Log("Stuff模型无法删除，因为其被当前制作的场景引用！");
            DeleteResult = false;
            hasReference = 2;
        }
        else
        {
            UnityWebRequest deleteRequest = UnityWebRequest.Delete(deleteUrl);
            // Uses the project's certificate handler. The request carries CORS-style headers and
            // one header whose value comes from CommonFunction.RSAEncrypt over the two NetData key
            // fields. All delete requests in this class are built in the same way.
            deleteRequest.certificateHandler = new WebRequestCertHandle();
            deleteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            deleteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            deleteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            deleteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            // UnityWebRequest.Delete creates a request with no download handler. A buffer handler
            // is attached so that the JSON body can be read below.
            deleteRequest.downloadHandler = new DownloadHandlerBuffer();
            yield return deleteRequest.SendWebRequest();

            if (deleteRequest.isDone)
            {
                // Connection, data-processing and HTTP errors are only logged. DeleteResult stays
                // false and hasReference stays 0, which leads to the generic failure tip.
                if (deleteRequest.result == UnityWebRequest.Result.ConnectionError || deleteRequest.result == UnityWebRequest.Result.DataProcessingError || deleteRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debugger.Log("删除Stuff模型资源时出错:" + deleteRequest.result.ToString() + "    " + deleteRequest.error + "！");
                }
                else
                {
                    try
                    {
                        Debugger.Log(deleteRequest.downloadHandler.text);
                        // The body must be a JSON object with status and message. A missing key
                        // makes the indexer return null and the ToString call throw, and the catch
                        // turns that into a failed delete.
                        var rootNode = JObject.Parse(deleteRequest.downloadHandler.text);
                        if (rootNode != null)
                        {
                            var status = rootNode["status"].ToString();
                            var message = rootNode["message"].ToString();
                            // Status is compared as the text of the token, so both a numeric 200
                            // and the string "200" count as success.
                            if (status.Equals("200"))
                            {
                                DeleteResult = true;
                            }
                            //被保存在地图里或是当前的空间场景里引用，不允许删除
                            else if (status.Equals("1018"))
                            {
                                Debugger.Log("Stuff模型无法删除，因为其被已保存或已发布的场景引用！");
                                DeleteResult = false;
                                hasReference = 1;
                            }
                            else
                            {
                                Debugger.Log("服务器出现其他故障！");
                                DeleteResult = false;
                            }
                        }
                        else
                        {
                            Debugger.Log("解析服务器针对客户端删除Stuff模型的命令所返回的消息为空 ！");
                            DeleteResult = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("解析服务器针对客户端删除Stuff模型的命令所返回的消息时出错:" + ex.Message + " ！");
                        DeleteResult = false;
                    }
                }
            }
            // The request is disposed on every path that created it, including parse failures,
            // because the try and catch sit inside this block.
            deleteRequest.Dispose();
            deleteRequest = null;
        }

        // On success the cached model and the PNG with the same base name are deleted. Example:
        // fileName "lamp.fbx" removes lamp.fbx and lamp.png from the stuff folder.
        if (DeleteResult)
        {
            string stuffModelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Stuff", fileData.fileName);
            string stuffModelPictFilePath = ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Stuff/" + Path.GetFileNameWithoutExtension(fileData.fileName) + ".png";
            if (File.Exists(stuffModelFilePath))
            {
                File.Delete(stuffModelFilePath);
            }
            if (File.Exists(stuffModelPictFilePath))
            {
                File.Delete(stuffModelPictFilePath);
            }
            // Drops the kept prefab reference. The list is then refreshed with argument 1 and the
            // deleted id.
            model3DPrefab = null;
            objectContent.GetUserModel3DData_Stuff(1, fileData.id);
        }
        else
        {
            if (hasReference == 1)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete in reference ....." });
            }
            else if (hasReference == 2)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete, local scene references this model ....." });
            }
            else
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Delete stuff model failed ....." });
            }
        }
        // Closes the wait hint after both the success path and every refusal path.
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Same as OnClickAddStuffBtn, but it uses FileType.Model3D_Furniture and the list's furniture
    /// callback.
    /// </summary>
    private void OnClickAddFurnitureBtn()
    {
        if (objectContent == null)
        {
            objectContent = transform.parent.GetComponent<ObjectContent>();
        }
        Action<int, string> CallBack = objectContent.GetUserModel3DData_Furniture;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UploadModel3DPanel_Stuff_Furniture, new object[] { FileType.Model3D_Furniture, CallBack });
    }

    private void DownloadFurnitureModel3D()
    {
        StartCoroutine(nameof(DownloadFurnitureModel3D_IE));
    }

    /// <summary>
    /// Same flow as DownloadStuffModel3D_IE, but it writes to the furniture cache folder and
    /// refreshes through GetUserModel3DData_Furniture(0).
    /// </summary>
    private IEnumerator DownloadFurnitureModel3D_IE()
    {
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false.ToString();

        string modelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Furniture", fileData.fileName);
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.AudioMgr.Ins.PlayClickAudio("Click");
        GameObject downloader = new GameObject("downloader");
        HttpDownloadBigFile httpDownloadBigFile = downloader.AddComponent<HttpDownloadBigFile>();
        UnityEngine.Events.UnityAction Cancel = httpDownloadBigFile.CancelDownloadFileFromServer;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHintWithProgress, new object[] { "Downloading furniture model .....", true, Cancel });
        while (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        httpDownloadBigFile.StartDownloadFileFromServer(fileData.fileSize, new HttpDownloadBigFileParam(postUrl, modelFilePath), () =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            objectContent.GetUserModel3DData_Furniture(0);
        }, (errorcode) =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Download furniture model failed !" });
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            if (File.Exists(modelFilePath))
            {
                File.Delete(modelFilePath);
            }
        }, MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>().UpdateProgress);

    }

    private void DeleteFurnitureModel3DFile()
    {
        StartCoroutine(nameof(DeleteFurnitureModel3DFile_IE));
    }

    /// <summary>
    /// Same three stages and hasReference codes as DeleteStuffModel3DFile_IE, applied to the
    /// furniture folder and refresh callback. Unlike the stuff version, it leaves model3DPrefab
    /// set.
    /// </summary>
    private IEnumerator DeleteFurnitureModel3DFile_IE()
    {
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Delete furniture model ....." });
        yield return new WaitForEndOfFrame();
        string deleteUrl = "https://www.server.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id;
        bool DeleteResult = false;
        int hasReference = 0;
        if (LocalData.modelPrefabsCachePool.Contains(fileId) && LocalData.modelPrefabsCachePool.GetReferenceCount(fileId) > 0)
        {
            Debugger.Log("Furniture模型无法删除，因为其被当前制作的场景引用！");
            DeleteResult = false;
            hasReference = 2;
        }
        else
        {
            UnityWebRequest deleteRequest = UnityWebRequest.Delete(deleteUrl);
            deleteRequest.certificateHandler = new WebRequestCertHandle();
            deleteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            deleteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            deleteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            deleteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            deleteRequest.downloadHandler = new DownloadHandlerBuffer();
            yield return deleteRequest.SendWebRequest();

            if (deleteRequest.isDone)
            {
                if (deleteRequest.result == UnityWebRequest.Result.ConnectionError || deleteRequest.result == UnityWebRequest.Result.DataProcessingError || deleteRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debugger.Log("删除Furniture模型资源时出错:" + deleteRequest.result.ToString() + "    " + deleteRequest.error + "！");
                }
                else
                {
                    try
                    {
                        var rootNode = JObject.Parse(deleteRequest.downloadHandler.text);
                        if (rootNode != null)
                        {
                            var status = rootNode["status"].ToString();
                            var message = rootNode["message"].ToString();
                            if (status.Equals("200"))
                            {
                                DeleteResult = true;
                            }
                            //被保存在地图里或是当前的空间场景里引用，不允许删除
                            else if (status.Equals("1018"))
                            {
                                Debugger.Log("Furniture模型无法删除，因为其被已保存或已发布的场景引用！");
                                DeleteResult = false;
                                hasReference = 1;
                            }
                            else
                            {
                                Debugger.Log("服务器出现其他故障！");
                                DeleteResult = false;
                            }
                        }
                        else
                        {
                            Debugger.Log("解析服务器针对客户端删除Furniture模型的命令所返回的消息为空 ！");
                            DeleteResult = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("解析服务器针对客户端删除Furniture模型的命令所返回的消息时出错:" + ex.Message + " ！");
                        DeleteResult = false;
                    }
                }
            }
            deleteRequest.Dispose();
            deleteRequest = null;
        }

        if (DeleteResult)
        {
            string stuffModelFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Furniture", fileData.fileName);
            string stuffModelPictFilePath = ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/Model3D_Furniture/" + Path.GetFileNameWithoutExtension(fileData.fileName) + ".png";
            if (File.Exists(stuffModelFilePath))
            {
                File.Delete(stuffModelFilePath);
            }
            if (File.Exists(stuffModelPictFilePath))
            {
                File.Delete(stuffModelPictFilePath);
            }
            objectContent.GetUserModel3DData_Furniture(1, fileData.id);
        }
        else
        {
            if (hasReference == 1)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete in reference ....." });
            }
            else if (hasReference == 2)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete, local scene references this model ....." });
            }
            else
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Delete furniture model failed ....." });
            }
        }
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Bundle last used by IELoadCacheABFile, IELoadLocalABFile or AsyncLoadServerABFile to create
    /// obj.
    /// </summary>
    AssetBundle ab_Qi;
    /// <summary>
    /// Fills an asset-bundle entry. Besides the fields SetModelInfo sets, it stores the parent
    /// list, the id map used when the bundle is deleted, and the FileData list passed to spawned
    /// ObjectCtrl components. fileName is read from fileData before the null check, so fileData
    /// must not be null here.
    /// </summary>
    public void SetABInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData, string id, GameObject abPrefab, int hasABCache, ObjectContent objectContent, SerializedDictionary<string, string> allPlatformABIds, List<FileData> fileDataList)
    {
        imgObjectIcon.sprite = sprite;
        imgObjectIcon.SetNativeSize();
        Texture texture = imgObjectIcon.sprite.texture;
        int[] widthHeights = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(widthHeights[0], widthHeights[1]);
        this.objectName = objectName;
        this.objectType = objectType;
        fileId = id;
        this.fileName = fileData.fileName;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
        }
        if (this.fileData == null)
        {
            txtFileName.text = objectName;
        }
        else
        {
            if (string.IsNullOrEmpty(this.fileData.fileName))
            {
                txtFileName.text = objectName;
            }
            else
            {
                txtFileName.text = this.fileData.fileName;
            }
        }
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
        this.hasABCache = hasABCache;
        this.abPrefab = abPrefab;
        this.objectContent = objectContent;
        this.allPlatformABIds = allPlatformABIds;
        this.fileDataList = fileDataList;
    }

    /// <summary>
    /// Finds the parent ObjectContent if it is not set yet, then opens the bundle upload panel with
    /// FileType.AssetBundle and GetUserAssetBundleData as the callback.
    /// </summary>
    private void OnClickAddABBtn()
    {
        if (objectContent == null)
        {
            objectContent = transform.parent.GetComponent<ObjectContent>();
        }
        Action<int, string> CallBack = objectContent.GetUserAssetBundleData;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UploadABPanel, new object[] { FileType.AssetBundle, CallBack });
    }

    private void DownloadAssetBundle()
    {
        StartCoroutine(nameof(DownloadAssetBundle_IE));
    }

    /// <summary>
    /// Same download flow as the model variants, but it writes into the AssetBundle cache folder
    /// and refreshes through GetUserAssetBundleData(0).
    /// </summary>
    private IEnumerator DownloadAssetBundle_IE()
    {
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false.ToString();
        string assetBundleFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle", fileData.fileName);
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.AudioMgr.Ins.PlayClickAudio("Click");
        GameObject downloader = new GameObject("downloader");
        HttpDownloadBigFile httpDownloadBigFile = downloader.AddComponent<HttpDownloadBigFile>();
        UnityEngine.Events.UnityAction Cancel = httpDownloadBigFile.CancelDownloadFileFromServer;
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHintWithProgress, new object[] { "Downloading assetBundle model .....", true, Cancel });
        while (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        httpDownloadBigFile.StartDownloadFileFromServer(fileData.fileSize, new HttpDownloadBigFileParam(postUrl, assetBundleFilePath), () =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            objectContent.GetUserAssetBundleData(0);
        }, (errorcode) =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Download assetBundle failed !" });
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            if (File.Exists(assetBundleFilePath))
            {
                File.Delete(assetBundleFilePath);
            }
        }, MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>().UpdateProgress);
    }

    /// <summary>
    /// Retry loop for bundle loading. It runs only for AssetBundle entries, from the moment loading
    /// is armed until LoadAB sets isLoadedABObj. LoadAB is async void and is not awaited, so a slow
    /// attempt can still be running when the next one fires. LoadAB reuses a download already
    /// registered in GameMgr.loadingFilesDict.
    /// </summary>
    private void Update()
    {
        if (objectType == ObjectType.AssetBundle && isStartLoadAB && !isLoadedABObj)
        {
            currLoadABTimeInterval += Time.deltaTime;
            if (currLoadABTimeInterval >= maxLoadABTimeInterval)
            {
                LoadAB();
                currLoadABTimeInterval = 0;
            }
        }
    }

    private void DeleteAssetBundleFile()
    {
        StartCoroutine(nameof(DeleteAssetBundleFile_IE));
    }

    /// <summary>
    /// Deletes a bundle entry. It follows the model delete flow but checks
    /// LocalData.assetBundlePrefabsCachePool for references. On success it also deletes the
    /// bundle's other ids on the server, clears local files and dictionaries, unloads the loaded
    /// bundle and destroys this entry. Refusals map to the same tips as the model deletes.
    /// </summary>
    private IEnumerator DeleteAssetBundleFile_IE()
    {
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Delete assetBundle ....." });
        yield return new WaitForEndOfFrame();
        string deleteUrl = "https://www.server.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id;
        bool DeleteResult = false;
        int hasReference = 0;
        if (LocalData.assetBundlePrefabsCachePool.Contains(fileId) && LocalData.assetBundlePrefabsCachePool.GetReferenceCount(fileId) > 0)
        {
            Debugger.Log("AssetBundleAB包无法删除，因为其被当前制作的场景引用！");
            DeleteResult = false;
            hasReference = 2;
        }
        else
        {
            UnityWebRequest deleteRequest = UnityWebRequest.Delete(deleteUrl);
            deleteRequest.certificateHandler = new WebRequestCertHandle();
            deleteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            deleteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            deleteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            deleteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            deleteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            deleteRequest.downloadHandler = new DownloadHandlerBuffer();
            yield return deleteRequest.SendWebRequest();

            if (deleteRequest.isDone)
            {
                if (deleteRequest.result == UnityWebRequest.Result.ConnectionError || deleteRequest.result == UnityWebRequest.Result.DataProcessingError || deleteRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debugger.Log("删除AssetBundleAB包资源时出错:" + deleteRequest.result.ToString() + "    " + deleteRequest.error + "！");
                }
                else
                {
                    try
                    {
                        Debugger.Log(deleteRequest.downloadHandler.text);
                        var rootNode = JObject.Parse(deleteRequest.downloadHandler.text);
                        if (rootNode != null)
                        {
                            var status = rootNode["status"].ToString();
                            var message = rootNode["message"].ToString();
                            if (status.Equals("200"))
                            {
                                DeleteResult = true;
                            }
                            //被保存在地图里或是当前的空间场景里引用，不允许删除
                            else if (status.Equals("1018"))
                            {
                                Debugger.Log("AssetBundle包无法删除，因为其被已保存或已发布的场景引用！");
                                DeleteResult = false;
                                hasReference = 1;
                            }
                            else
                            {
                                Debugger.Log("服务器出现其他故障！");
                                DeleteResult = false;
                            }
                        }
                        else
                        {
                            Debugger.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息为空 ！");
                            DeleteResult = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息时出错:" + ex.Message + " ！");
                        DeleteResult = false;
                    }
                }
            }
            deleteRequest.Dispose();
            deleteRequest = null;
        }

        if (DeleteResult)
        {
            string assetBundleFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle", fileData.fileName);
            // The preview PNG is named after the last underscore-separated part of the bundle's
            // base name. Example: "u42_scene_Tower.ab" gives Tower.png in the AssetBundle folder.
            string assetBundlePictFilePath = ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle/" + Path.GetFileNameWithoutExtension(fileData.fileName).Split('_').Last() + ".png";

            if (File.Exists(assetBundleFilePath))
            {
                File.Delete(assetBundleFilePath);
            }

            if (File.Exists(assetBundlePictFilePath))
            {
                File.Delete(assetBundlePictFilePath);
            }

            // fileId is removed before the loop so that the id already deleted above is not sent a
            // second time.
            allPlatformABIds.Remove(fileId);

            // Each remaining id gets its own DELETE, one after another. The results are only
            // logged and do not change DeleteResult, so a failure here still counts the entry as
            // deleted.
            foreach (KeyValuePair<string, string> pair in allPlatformABIds)
            {
                string serverDeleteFileUrl = "https://www.server.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + pair.Key;
                UnityWebRequest deleteRequest = UnityWebRequest.Delete(serverDeleteFileUrl);
                deleteRequest.certificateHandler = new WebRequestCertHandle();
                deleteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                deleteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                deleteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                deleteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                deleteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                deleteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                deleteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                deleteRequest.downloadHandler = new DownloadHandlerBuffer();
                yield return deleteRequest.SendWebRequest();

                if (deleteRequest.isDone)
                {
                    if (deleteRequest.result == UnityWebRequest.Result.ConnectionError || deleteRequest.result == UnityWebRequest.Result.DataProcessingError || deleteRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        Debugger.Log("删除AssetBundleAB包资源时出错:" + deleteRequest.result.ToString() + "    " + deleteRequest.error + "！");
                    }
                    else
                    {
                        try
                        {
                            var rootNode = JObject.Parse(deleteRequest.downloadHandler.text);
                            if (rootNode != null)
                            {
                                var status = rootNode["status"].ToString();
                                var message = rootNode["message"].ToString();
                                if (status.Equals("200"))
                                {
                                    Debugger.Log("删除AB包成功");
                                }
                                //被保存在地图里或是当前的空间场景里引用，不允许删除
                                else if (status.Equals("1018"))
                                {
                                    Debugger.Log("AssetBundle包无法删除，因为其被已保存或已发布的场景引用！");
                                }
                                else
                                {
                                    Debugger.Log("服务器出现其他故障！");
                                }
                            }
                            else
                            {
                                Debugger.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息为空 ！");
                            }
                        }
                        catch (Exception ex)
                        {
                            Debugger.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息时出错:" + ex.Message + " ！");
                        }
                    }
                }
                deleteRequest.Dispose();
                deleteRequest = null;
            }

            // If the parent has an ObjectContent, the entry is removed from its
            // assetBundleItemsDict under fileData.id.
            Transform objectContentTra = transform.parent;
            if (objectContentTra.GetComponent<ObjectContent>() != null)
            {
                ObjectContent objectContentObＪ = objectContentTra.GetComponent<ObjectContent>();
                if (objectContentObＪ.assetBundleItemsDict.ContainsKey(fileData.id))
                {
                    objectContentObＪ.assetBundleItemsDict.Remove(fileData.id);
                }
            }

            this.abPrefab = null;
            // The refresh goes through objectContent, the instance stored by SetABInfo or found by
            // OnClickAddABBtn, with argument 1 and the deleted id.
            objectContent.GetUserAssetBundleData(1, fileData.id);
        }
        else
        {
            if (hasReference == 1)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete in reference ....." });
            }
            else if (hasReference == 2)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Unable to delete, local scene references this assetBundle ....." });
            }
            else
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Delete assetBundle failed ....." });
            }
        }
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
        // After the hint closes, a successful delete unloads the bundle with Unload(false) and
        // removes it from GameMgr's dictionary. Unload(false) releases the bundle itself but
        // leaves assets already loaded from it, so objects placed earlier keep their content. A
        // later LoadAB will not find the old entry.
        if (DeleteResult && MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
        {
            MS.GameMgr.Ins.assetBundlesDict[fileData.fileName].Unload(false);
            MS.GameMgr.Ins.assetBundlesDict.Remove(fileData.fileName);
        }

        if (DeleteResult)
        {
            // The entry destroys itself last. Destroy takes effect at the end of the frame.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// casting NFT
    /// </summary>
    private void CastingNFT()
    {
        try
        {
            // Asks the order-detail endpoint about this buyer and fileId with a blocking
            // HttpWebRequest POST on the main thread. It then reads initStatus from the JSON
            // inside the response's data field. Every failure ends in a log entry.
            string serverUrl = "https://www.server.example/api/v1/order/client/list/detail" + "?buyerId=" + GameStart.CurrentUserId + "&" + "sessionId=" + GameStart.SessionId +
            "&fileId=" + fileId;
            Debugger.Log("ObjectItem CastingNFT  serverUrl :" + serverUrl.Split('?')[0]);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                // ServicePointManager settings are process-wide. These lines enable TLS 1.0 to 1.2
                // and install CheckValidationResult for every HttpWebRequest made afterwards, not
                // just this one.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }
                StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding));
                requestJson = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                // A failed request is only logged. requestJson stays empty, JObject.Parse then
                // throws on the empty string, and the outer catch logs the failure again.
                Debugger.Log(" ObjectItem CastingNFT error:ex!" + ex.ToString());
            }
            Debugger.Log(" ObjectItem CastingNFT requestJosn:" + requestJson);
            // The response must be an object with a data field. When data is not empty it is
            // parsed again, so it must itself hold a JSON object.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" ObjectItem CastingNFT data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                string initStatus = JObject.Parse(data)["initStatus"].ToString();
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("ObjectItem  CastingNFT errror ! error：" + ex.ToString());
        }
    }

    /// <summary>
    /// Makes the same blocking request as CastingNFT. It returns true only when data is non-empty
    /// and parses as an object that has a code field. Any network, parse or missing-key failure
    /// ends in the catch and leaves the result false. SetObjectInfo uses the result to choose which
    /// NFT button to show.
    /// </summary>
    private bool GetCastNFTInfo()
    {
        bool hasCastingInfo = false;
        try
        {
            string serverUrl = "https://www.server.example/api/v1/order/client/list/detail" + "?buyerId=" + GameStart.CurrentUserId + "&" + "sessionId=" + GameStart.SessionId +
                        "&fileId=" + fileId;
            Debugger.Log("ObjectItem GetCastNFTInfo  serverUrl :" + serverUrl.Split('?')[0]);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }
                StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding));
                requestJson = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" ObjectItem GetCastNFTInfo error:ex!" + ex.ToString());
            }
            Debugger.Log(" ObjectItem GetCastNFTInfo requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" ObjectItem GetCastNFTInfo data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                string code = JObject.Parse(data)["code"].ToString();
                hasCastingInfo = true;
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("ObjectItem  CastingNFT errror ! error：" + ex.ToString());
        }
        return hasCastingInfo;
    }

    /// <summary>
    /// Certificate callback installed on ServicePointManager. It accepts a server certificate only
    /// when the policy check reports SslPolicyErrors.None.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// Opens the e-book upload panel with the single argument "object".
    /// </summary>
    private void OnClickAddEBook()
    {
        Debugger.Log(" ObjectItem OnClickAddEBook  !");
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UploadEBookPanel, new object[] { "object" });
    }

    /// <summary>
    /// Deletes an e-book page by page. url holds the page ids separated by '|', so "a|b|c" gives
    /// three requests. After one frame, every request runs synchronously in that same frame. Each
    /// response whose message is "OK" calls the callback. With an empty url nothing is sent and the
    /// entry stays.
    /// </summary>
    IEnumerator deleteBookImages(string guids, Action DeleteSpaceFileCallBack)
    {
        yield return null;
        if (!string.IsNullOrEmpty(url))
        {
            string[] guidList = url.Split('|');
            Debugger.Log("deleteBookImages  url :" + url + "   guidList.Length:" + guidList.Length);
            foreach (string guid in guidList)
            {
                try
                {
                    string serverUrl = "https://www.server.example/api/v1/game/ebook/delete" + "?userId=" + GameStart.CurrentUserId + "&" + "sessionId=" + GameStart.SessionId +
                   "&guid=null&deleteAllBook=1&pageUuid=" + guid;
                    Debugger.Log("deleteBookImages  serverUrl :" + serverUrl.Split('?')[0]);

                    string requestJson = "";
                    try
                    {
                        string url = serverUrl;
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                        System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                        request.Method = "POST";
                        request.ContentType = "application/json";
                        System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                        string encoding = response.ContentEncoding;
                        if (encoding == null || encoding.Length < 1)
                        {
                            encoding = "UTF-8"; //默认编码
                        }
                        StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding));
                        requestJson = reader.ReadToEnd();
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log(" deleteBookImages error:ex!" + ex.ToString());
                    }
                    Debugger.Log(" deleteBookImages requestJosn:" + requestJson);
                    string message = JObject.Parse(requestJson)["message"].ToString();
                    // Each confirmed page calls DeleteSpaceFileCallBack, which deletes local files
                    // and destroys the entry. The remaining pages are still requested in this
                    // frame, because Destroy only takes effect at the end of the frame.
                    if ("OK".Equals(message))
                    {
                        DeleteSpaceFileCallBack();
                    }
                    Debugger.Log(" getBookImages message:" + message);

                }
                catch (Exception ex)
                {

                    Debugger.Log("deleteBookImages  error ! error:" + ex);
                }
            }
        }

    }



    /// <summary>
    /// Builds a sprite from an image file on disk and loads the "ObjectItem" prefab through
    /// YooAssets. The asset object is cached in AssetMgr.assetObjsDict the first time. It then
    /// spawns a sibling entry at unit scale, set up as an EBook through the six-argument
    /// SetObjectInfo with an empty id.
    /// </summary>
    IEnumerator setEBookInfo()
    {
        string filePath = "D\\:1745916456502.png";
        filePath = Path.GetFullPath(@"D:\1745916456502.png");
        Debugger.Log(" ObjectItem setEBookInfo  !");
        if (File.Exists(filePath))
        {
            Debugger.Log(" ObjectItem setEBookInfo  !filePath:" + filePath);

            byte[] fileBytes = File.ReadAllBytes(filePath);
            Texture2D texture2D = new Texture2D(120, 120);
            texture2D.LoadImage(fileBytes);
            Sprite sprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

            string pictAssetName = "ObjectItem";
            // The coroutine waits on the YooAssets handle before it reads AssetObject.
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
            yield return handle;
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(pictAssetName, handle.AssetObject);
            }
            GameObject obj_Pic = Instantiate(handle.AssetObject as GameObject);
            obj_Pic.name = "202506";
            obj_Pic.transform.parent = transform.parent;
            obj_Pic.transform.localScale = Vector3.one;
            obj_Pic.GetComponent<ObjectItem>().SetObjectInfo(sprite, "202506", ObjectType.EBook, null, "", "");

        }
        else
        {
            Console.WriteLine("文件不存在！");
        }
    }


    /// <summary>
    /// Waits 0.3 s and starts a picture upload. It then prepares an e-book upload: it reads an
    /// image file, makes a thumbnail, saves it, stores the image, thumbnail and file info in
    /// LocalData.uploadFileInfo, opens the describe panel and locks player control.
    /// </summary>
    IEnumerator IEDelayUploadEBook()
    {
        yield return new WaitForSeconds(0.3f);
        ToolMgr.Ins.UploadFile(FileType.Picture, UploadFileCallBack);

        string filePath = Path.GetFullPath(@"D:\1745916456502.png");


        OpenFileName ofn = new OpenFileName();
        // structSize comes from Marshal.SizeOf. file and fileTitle are NUL-filled buffers of 256
        // and 64 characters, and their lengths are stored in maxFile and maxFileTitle.
        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;
        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] fileBytes = new byte[fs.Length];
        fs.Read(fileBytes, 0, (Int32)fs.Length);
        fs.Close();
        fs.Dispose();
        int i_width = 100;
        int i_height = 100;
        Texture2D texture2D = new Texture2D(i_width, i_height);
        texture2D.LoadImage(fileBytes);
        Sprite sprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        int[] widthHeights = SetRelativeLength(120, sprite.texture);

        // Resizes the image by blitting it into a temporary RenderTexture of the target size and
        // reading it back with ReadPixels, which copies from RenderTexture.active. Point filtering
        // is set on both sides. With a fixed length of 120, a 600x400 image becomes 120x80.
        texture2D.filterMode = FilterMode.Point;
        RenderTexture temprt = RenderTexture.GetTemporary(widthHeights[0], widthHeights[1]);
        temprt.filterMode = FilterMode.Point;
        RenderTexture.active = temprt;
        Graphics.Blit(texture2D, temprt);
        Texture2D texture2D_1 = new Texture2D(widthHeights[0], widthHeights[1]);
        texture2D_1.ReadPixels(new Rect(0.0f, 0.0f, widthHeights[0], widthHeights[1]), 0, 0);
        texture2D_1.Apply();
        string[] splitStrs = ofn.fileTitle.Split('.');
        string thumbnailName = "Picture thumbnail_" + splitStrs[0];
        string folderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        string thumbnailPath = folderPath + "/" + thumbnailName + ".png";
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        // An existing thumbnail with the same name is kept and not overwritten.
        if (!File.Exists(thumbnailPath))
        {
            File.WriteAllBytes(thumbnailPath, texture2D_1.EncodeToPNG());
        }
        Debugger.Log("thumbnailPath=======" + thumbnailPath);
        fs.Close();

        Debugger.Log("SavePicture  start  !");
        LocalData.uploadFileInfo.texture2D = texture2D_1;
        LocalData.uploadFileInfo.fileBytes = fileBytes;
        LocalData.uploadFileInfo.openFileName = ofn;
        LocalData.uploadFileInfo.fileType = FileType.EBook;

        LocalData.uploadFileInfo.thumbnailPath = thumbnailPath;

        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UISetPictDescribeAndUrl, null);


        // Blocks other interaction and user control while the describe panel is open. The two
        // Mirror Cmd calls send both flags for the local player to the server.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorTemp = player.GetComponent<MirrorPlayer>();
            mirrorTemp.CmdSetOtherInteracBool(true);
            mirrorTemp.CmdSetCanCtrlUserBool(false);
        }



    }

    /// <summary>
    /// 设置图片缩放
    /// </summary>
    /// <param name="fixedLength">固定边的长度</param>
    /// <param name="origTexture">用于缩放的图片数据</param>
    public int[] SetRelativeLength(float fixedLength, Texture origTexture)
    {
        // Scales the texture so its longer side equals fixedLength and the other side keeps the
        // aspect ratio, then truncates both. Example: 120 with 300x200 gives 120 and 200*120/300 =
        // 80. A 200x300 texture gives 80 and 120. 90 with 333x100 gives 90 and 27.03, truncated to
        // 27. Exactly one branch applies, and a 0x0 texture takes the square branch and returns
        // fixedLength twice.
        float wResult = 0;
        float hResult = 0;
        //获取宽高
        var origWidth = origTexture.width;
        var origHeight = origTexture.height;
        if (origWidth > origHeight)
        {
            wResult = fixedLength;
            hResult = origHeight * fixedLength / origWidth;
        }
        if (origHeight > origWidth)
        {
            hResult = fixedLength;
            wResult = origWidth * fixedLength / origHeight;
        }
        if (origWidth == origHeight)
        {
            wResult = hResult = fixedLength;
        }
        return new int[] { (int)Math.Truncate(wResult), (int)Math.Truncate(hResult) };
    }


    IEnumerator IEDelayUploadFile()
    {
        yield return new WaitForSeconds(0.3f);
        ToolMgr.Ins.UploadFile(FileType.Picture, UploadFileCallBack);
    }

    /// <summary>
    /// Upload callback shared by both delayed upload coroutines. It only logs which file type was
    /// uploaded.
    /// </summary>
    private void UploadFileCallBack(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log($"Upload {fileType.ToString()} success");
    }

    /// <summary>
    /// Success callback for server deletes of pictures and e-books. It removes the cached picture
    /// and thumbnail named from the user id and fileId, creating the two folders first if needed,
    /// and then destroys the entry. Example: user 42 and fileId "f9" remove Picture_42_f9.png and
    /// "Picture thumbnail_42_f9.png".
    /// </summary>
    private void DeleteSpaceFileCallBack()
    {
        string folderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        string thumbnailFolderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(thumbnailFolderPath))
        {
            Directory.CreateDirectory(thumbnailFolderPath);
        }
        string pictPath = folderPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
        string thumbnailPath = thumbnailFolderPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + fileId + ".png";
        if (File.Exists(pictPath))
        {
            File.Delete(pictPath);
        }
        if (File.Exists(thumbnailPath))
        {
            File.Delete(thumbnailPath);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Fills a general entry and also sets productPrice. With a non-empty id it shows the delete
    /// button and sets the NFT buttons. EBook entries hide both NFT buttons. Other types call
    /// GetCastNFTInfo, one blocking request per entry, and show btnCastingNFT when it returns true,
    /// otherwise btnShowNFT. With an empty id the NFT buttons are left unchanged, and both buttons
    /// must be assigned when an id is given.
    /// </summary>
    public void SetObjectInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData, string id)
    {
        Debugger.Log("ObjectItem  SetObjectInf fileId：" + fileId + " objectType:" + objectType.ToString());
        imgObjectIcon.sprite = sprite;
        imgObjectIcon.SetNativeSize();
        Texture texture = imgObjectIcon.sprite.texture;
        int[] widthHeights = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(widthHeights[0], widthHeights[1]);
        this.objectName = objectName;
        this.objectType = objectType;
        fileId = id;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
            productPrice = fileData.unitPrice;
            Debugger.Log("SetObjectInfo===unitPrice===" + fileData.unitPrice);
        }
        if (this.fileData == null)
        {
            txtFileName.text = objectName;
        }
        else
        {
            if (string.IsNullOrEmpty(this.fileData.fileName))
            {
                txtFileName.text = objectName;
            }
            else
            {
                txtFileName.text = this.fileData.fileName;
            }
        }
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);

            Debugger.Log("ObjectItem  SetObjectInf fileId：" + fileId + " objectType:" + objectType.ToString());
            if (objectType == ObjectType.EBook)
            {
                btnCastingNFT.gameObject.SetActive(false);
                btnShowNFT.gameObject.SetActive(false);
                btnDelete.gameObject.SetActive(true);
            }
            else
            {
                Debugger.Log("ObjectItem  SetObjectInf fileId：" + fileId + " objectType:" + objectType.ToString());
                //显示已经铸造的信息

                if (GetCastNFTInfo())
                {
                    btnCastingNFT.gameObject.SetActive(true);
                    btnShowNFT.gameObject.SetActive(false);
                }
                else
                {
                    btnShowNFT.gameObject.SetActive(true);
                    btnCastingNFT.gameObject.SetActive(false);
                }

            }

        }
    }

    /// <summary>
    /// Fills the same display fields and price as the five-argument overload, but leaves the delete
    /// and NFT buttons untouched. setEBookInfo uses it.
    /// </summary>
    public void SetObjectInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData, string id, string flag)
    {
        imgObjectIcon.sprite = sprite;
        imgObjectIcon.SetNativeSize();
        Texture texture = imgObjectIcon.sprite.texture;
        int[] widthHeights = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(widthHeights[0], widthHeights[1]);
        this.objectName = objectName;
        this.objectType = objectType;
        fileId = id;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
            productPrice = fileData.unitPrice;
            Debugger.Log("SetObjectInfo===unitPrice===" + fileData.unitPrice);


        }
        if (this.fileData == null)
        {
            txtFileName.text = objectName;
        }
        else
        {
            if (string.IsNullOrEmpty(this.fileData.fileName))
            {
                txtFileName.text = objectName;
            }
            else
            {
                txtFileName.text = this.fileData.fileName;
            }
        }

    }

    /// <summary>
    /// Fills an NFT picture entry. artName becomes both objectName and the shown text, and imgURL
    /// and openSeaURL are kept for the placed object. fileData is not changed, and the delete
    /// button follows whether id is empty.
    /// </summary>
    public void SetObjectNFTPictInfo(Sprite sprite, string artName, ObjectType objectType, string imgURL, string openSeaURL, string id = "")
    {

        imgObjectIcon.sprite = sprite;
        imgObjectIcon.SetNativeSize();
        Texture texture = imgObjectIcon.sprite.texture;
        int[] widthHeights = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgObjectIcon.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(widthHeights[0], widthHeights[1]);
        objectName = artName;
        txtFileName.text = artName;
        this.objectType = objectType;
        this.imgURL = imgURL;
        this.openSeaURL = openSeaURL;
        fileId = id;
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Completion callback for AssetMgr.LoadAsset. It instantiates the loaded prefab into obj,
    /// names it after the asset, then parents and configures it by objectType. Types that none of
    /// the branches below list are only instantiated. The icon raycast target, turned off in
    /// OnBeginDrag, is turned back on at the end.
    /// </summary>
    private void LoadObjectCompleteCallBack(UnityEngine.Object assetObj)
    {
        obj = Instantiate(assetObj as GameObject);
        obj.name = assetObj.name;
        if (objectType == ObjectType.Picture)
        {
            obj.transform.parent = LocalData.picturesRoot.transform;
            GameObject artQuadObj = obj.transform.GetChild(0).gameObject;
            GameObject artFrameObj = obj.transform.GetChild(1).gameObject;

            // Pictures get a new material on the Custom/NewSurfaceShader shader with a white
            // _MainTint. The icon's texture is applied first and stays until the full image is
            // read from disk or downloaded.
            Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
            material.SetColor("_MainTint", Color.white);
            artQuadObj.GetComponent<MeshRenderer>().material = material;

            material.mainTexture = imgObjectIcon.sprite.texture;
            ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.05f);
            obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, objectName, describe, url, seo, objectType, productPrice);

            string folderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // With a file id, the full image is read from the per-user cache as
            // Picture_<userId>_<fileId>.png when that file exists. Otherwise it is downloaded, and
            // DownloadSpacePictFileCallBack applies it and caches it. Entries without an id keep
            // the icon texture.
            if (!string.IsNullOrEmpty(fileId))
            {
                string pictPath = folderPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                if (File.Exists(pictPath))
                {
                    byte[] fileBytes = File.ReadAllBytes(pictPath);
                    Texture2D texture2D = new Texture2D(100, 100);
                    texture2D.LoadImage(fileBytes);
                    artQuadObj.GetComponent<MeshRenderer>().material.mainTexture = texture2D;
                    ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.05f);
                    obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, objectName, describe, url, seo, objectType, productPrice);
                }
                else
                {
                    ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpacePictFileCallBack);
                }
            }

            // The frame copies the quad's local position and rotation. Its scale is 0.01 smaller
            // than the quad on x and 0.01 larger on y and z. Example: quad scale (1, 0.5, 0.01)
            // gives frame scale (0.99, 0.51, 0.02).
            artFrameObj.transform.localPosition = artQuadObj.transform.localPosition;
            artFrameObj.transform.localEulerAngles = artQuadObj.transform.localEulerAngles;
            artFrameObj.transform.localScale = new Vector3(artQuadObj.transform.localScale.x - 0.01f, artQuadObj.transform.localScale.y + 0.01f,
                artQuadObj.transform.localScale.z + 0.01f);
        }
        // NFT pictures keep the prefab's existing material, swap in the icon texture, size the
        // quad with factor 0.005, and pass imgURL and openSeaURL to ObjectCtrl.SetObjNFTPictInfo.
        if (objectType == ObjectType.ObjNFTPict)
        {
            obj.transform.parent = LocalData.picturesRoot.transform;
            GameObject artQuadObj = obj.transform.GetChild(0).gameObject;
            artQuadObj.GetComponent<MeshRenderer>().material.mainTexture = imgObjectIcon.sprite.texture;
            ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.005f);
            obj.GetComponent<ObjectCtrl>().SetObjNFTPictInfo(fileId, objectName, objectType, imgURL, openSeaURL);
        }
        // The scene name decides the parent. EditorSpace uses spaceObjsRoot. PlayerMaps and
        // PlayerMapsMapBox use the PlayerCoordinates georeference and also create the camera-view
        // detection cube. In any other scene the object stays unparented.
        if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
        {
            string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            if (currSceneName == "EditorSpace")
            {
                obj.transform.parent = LocalData.spaceObjsRoot.transform;
            }
            if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
            {
                obj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                objectCtrl.CreateCamViewDetectCube();
            }
            objectCtrl.SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
            if (string.IsNullOrEmpty(fileId))
            {
                //一般这种情况下,此物体默认使用预制体上设置的物体图标
                if (obj.GetComponent<ObjectCtrl>().itemIcon == null)
                {
                    obj.GetComponent<ObjectCtrl>().itemIcon = imgObjectIcon.sprite;
                }
            }
        }
        // Spot and point lights go under spaceLightRoot, in every scene.
        if (objectType == ObjectType.SpotLight || objectType == ObjectType.PointLight)
        {
            obj.transform.parent = LocalData.spaceLightRoot.transform;
            obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
        }
        if (objectType == ObjectType.AIManager)
        {
            obj.transform.parent = LocalData.AIManagerRoot.transform;
            // Agents are scaled to 0.8, and their ObjectCtrl is found with GetComponentInChildren
            // instead of on the root.
            obj.transform.localScale = Vector3.one * 0.8f;
            obj.GetComponentInChildren<ObjectCtrl>().SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
        }
        // Video and meeting objects go under spaceObjsRoot whatever the scene is.
        if (objectType == ObjectType.ZoomVideoMeeting || objectType == ObjectType.Video)
        {
            obj.transform.parent = LocalData.spaceObjsRoot.transform;
            obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
        }

        // EBook, EDescription and EPPT use the picture setup with scene-dependent parenting. Their
        // cached image is looked up as EBook_<userId>_<fileId>.png.
        if (objectType == ObjectType.EBook || objectType == ObjectType.EDescription || objectType == ObjectType.EPPT)
        {
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.1 !");
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
            if (currSceneName == "EditorSpace")
            {
                obj.transform.parent = LocalData.picturesRoot.transform;
            }
            if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
            {
                obj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                objectCtrl.CreateCamViewDetectCube();
            }
            GameObject artQuadObj = obj.transform.GetChild(0).gameObject;
            GameObject artFrameObj = obj.transform.GetChild(1).gameObject;
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.2 !");
            Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
            material.SetColor("_MainTint", Color.white);
            artQuadObj.GetComponent<MeshRenderer>().material = material;
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.3 !");
            material.mainTexture = imgObjectIcon.sprite.texture;

            ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.05f);
            objectCtrl.SetSpaceObjInfo("", fileId, objectName, describe, url, seo, objectType, productPrice);
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.4 !");
            string folderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.5 !folderPath:" + folderPath);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.6 !fileId:" + fileId);
            if (!string.IsNullOrEmpty(fileId))
            {
                string pictPath = folderPath + "/EBook_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                Debugger.Log("LoadObjectCompleteCallBack EBook 1.7 !pictPath:" + pictPath);
                if (File.Exists(pictPath))
                {
                    byte[] fileBytes = File.ReadAllBytes(pictPath);
                    Texture2D texture2D = new Texture2D(100, 100);
                    texture2D.LoadImage(fileBytes);
                    Debugger.Log("LoadObjectCompleteCallBack EBook 1.8 !");
                    artQuadObj.GetComponent<MeshRenderer>().material.mainTexture = texture2D;
                    ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.05f);
                    Debugger.Log("LoadObjectCompleteCallBack EBook 1.9 !");
                    obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, objectName, describe, url, seo, objectType, productPrice);
                }
                else
                {
                    Debugger.Log("LoadObjectCompleteCallBack EBook 1.10 !");
                    ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpacePictFileCallBack);
                }
            }
            Debugger.Log("LoadObjectCompleteCallBack EBook 1.11 !");
            artFrameObj.transform.localPosition = artQuadObj.transform.localPosition;
            artFrameObj.transform.localEulerAngles = artQuadObj.transform.localEulerAngles;
            artFrameObj.transform.localScale = new Vector3(artQuadObj.transform.localScale.x - 0.01f, artQuadObj.transform.localScale.y + 0.01f,
                artQuadObj.transform.localScale.z + 0.01f);
            // Raises the box collider's centre by half the quad height. Example: a quad y scale of
            // 1.2 gives centre (0, 0.6, 0).
            obj.GetComponent<BoxCollider>().center = Vector3.up * (artQuadObj.transform.localScale.y / 2.0f);
        }
        // Photo booths use the same scene-based parenting as Stuff, and pass "123" as the first
        // argument of SetSpaceObjInfo.
        if (objectType == ObjectType.PhotoBooth)
        {
            string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            if (currSceneName == "EditorSpace")
            {
                obj.transform.parent = LocalData.spaceObjsRoot.transform;
            }
            if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
            {
                obj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                objectCtrl.CreateCamViewDetectCube();
            }
            objectCtrl.SetSpaceObjInfo("123", fileId, obj.name, describe, url, seo, objectType, productPrice);
        }
        imgObjectIcon.raycastTarget = true;
    }

    /// <summary>
    /// Applies a downloaded picture to the current obj and caches it, returning at once if obj is
    /// null. The bytes are decoded, then copied through a temporary RenderTexture into a second
    /// texture. That second texture is saved as Picture_&lt;userId&gt;_&lt;id&gt;.png unless the
    /// file exists, while the quad shows the decoded texture.
    /// </summary>
    private void DownloadSpacePictFileCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        if (obj == null)
        {
            return;
        }
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);
        RenderTexture temprt = RenderTexture.GetTemporary(texture2D.width, texture2D.height);
        temprt.filterMode = FilterMode.Point;
        RenderTexture.active = temprt;
        Graphics.Blit(texture2D, temprt);
        Texture2D texture2D_1 = new Texture2D(texture2D.width, texture2D.height);
        texture2D_1.ReadPixels(new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), 0, 0);
        texture2D_1.Apply();
        string folderPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        string pictPath = folderPath + "/Picture_" + GameStart.CurrentUserId + "_" + id + ".png";
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        if (!File.Exists(pictPath))
        {
            File.WriteAllBytes(pictPath, texture2D_1.EncodeToPNG());
        }
        GameObject artQuadObj = obj.transform.GetChild(0).gameObject;
        artQuadObj.GetComponent<MeshRenderer>().material.mainTexture = texture2D;
        ToolMgr.Ins.GetObjSize(artQuadObj, imgObjectIcon.sprite.texture, true, 0.05f);
        obj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, objectName, describe, url, seo, objectType, productPrice);
    }

    /// <summary>
    /// Takes the object as a parameter instead of reading the field, because OnEndDrag sets obj to
    /// null right after starting this coroutine. It opens the agent input panel, waits 0.2 s and
    /// then until both the panel and an ObjectCtrl on the object exist, and finally hands that
    /// ObjectCtrl to the panel.
    /// </summary>
    IEnumerator OpenUserNameInputUI(GameObject obj)
    {
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAIAgentInput);

        yield return new WaitForSeconds(0.2f);

        yield return new WaitUntil(() => IsUIOpenDone(obj));

        ObjectCtrl objectCtrl = obj.GetComponentInChildren<ObjectCtrl>();
        if (objectCtrl != null && MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIAIAgentInput>() != null)
        {
            MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIAIAgentInput>().objectCtrlAIAgent = objectCtrl;
        }
    }

    /// <summary>
    /// Condition polled by the WaitUntil in OpenUserNameInputUI, once per frame.
    /// </summary>
    bool IsUIOpenDone(GameObject obj)
    {
        if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIAIAgentInput>() != null &&
            obj.GetComponentInChildren<ObjectCtrl>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the object to drag or starts loading it. Most types load a prefab through AssetMgr,
    /// and LoadObjectCompleteCallBack builds obj from it. Stuff and Furniture follow hasModelCache.
    /// Bundles show the load effect and arm the Update timer instead of creating obj here.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (objectType != ObjectType.AssetBundle)
        {
            imgObjectIcon.raycastTarget = false;
            if (obj != null)
            {
                Debugger.Log("删除ab模型");
                Destroy(obj);
                obj = null;
            }
        }

        Debugger.Log("启用模型拖拽系统");

        // These add entries act through their click handler, so dragging from them creates
        // nothing. For non-bundle types, any leftover obj has already been destroyed above.
        if (objectType == ObjectType.AddPicture || objectType == ObjectType.AddObjNFTPict)
        {
            Debugger.Log("启用模型拖拽系统失败1！");
            return;
        }
        // In EditorSpace a drag needs at least one of picturesRoot or spaceObjsRoot; it stops only
        // when both are null. OnDrag and OnEndDrag repeat the same check.
        string currentScene = MS.SceneMgr.Ins.GetCurrSceneName();
        if (currentScene == "EditorSpace" && LocalData.picturesRoot == null && LocalData.spaceObjsRoot == null)
        {
            Debugger.Log("启用模型拖拽系统失败2！");
            return;
        }


        // Pictures and NFT pictures share the PicturePrefab asset, and the callback tells them
        // apart by objectType.
        if (objectType == ObjectType.Picture || objectType == ObjectType.ObjNFTPict)
        {
            string assetName = "PicturePrefab";
            MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjectCompleteCallBack);
        }
        else if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture)
        {
            // A hasModelCache value outside 0 to 2 creates nothing, and the icon raycast target
            // stays off.
            switch (hasModelCache)
            {
                case 0:
                    Debugger.Log("开始拖拽系统资源模型");
                    MS.AssetMgr.Ins.LoadAsset<GameObject>(objectName, LoadObjectCompleteCallBack);
                    break;
                //本地没有
                case 1:
                    Debugger.Log("自定义资源模型未下载或缓存丢失");
                    StartCoroutine(LoadCachedFBX());
                    break;
                //本地有
                case 2:
                    // Mode 2 instantiates synchronously, so the raycast target is restored here
                    // instead of in a load callback.
                    obj = Instantiate(model3DPrefab);
                    obj.name = fileData.name;
                    if (currentScene == "EditorSpace")
                    {
                        obj.transform.parent = LocalData.spaceObjsRoot.transform;
                    }
                    obj.SetActive(true);
                    imgObjectIcon.raycastTarget = true;
                    Debugger.Log("开始拖拽自定义资源模型");
                    break;
            }
        }
        else if (objectType == ObjectType.AssetBundle)
        {
            // For bundles, obj is not cleared above. With no instance yet, the load effect is
            // loaded once through ObjLoadEffect, whose callback arms the timer, or an existing
            // effect is shown again and the timer re-armed at 1. With an instance, the effect is
            // hidden and the timer stopped.
            if (obj == null)
            {
                if (objLoadEffectObj == null)
                {
                    string assetName = "ObjLoadEffect";
                    MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjLoadEffectObjCompleteCallBack);
                }
                else
                {
                    objLoadEffectObj.SetActive(true);
                    isStartLoadAB = true;
                    isLoadedABObj = false;
                    currLoadABTimeInterval = 1;
                }
            }
            else
            {
                objLoadEffectObj.SetActive(false);
                isStartLoadAB = false;
                isLoadedABObj = true;
                currLoadABTimeInterval = 1;
            }
        }
        else if (objectType == ObjectType.ZoomVideoMeeting)
        {
            // ZoomVideoMeeting, EBook and Video each load one fixed prefab name. PhotoBooth loads
            // by objectName.
            string assetName = "ZoomVideoMeeting";
            MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjectCompleteCallBack);
        }
        else if (objectType == ObjectType.PhotoBooth)
        {
            MS.AssetMgr.Ins.LoadAsset<GameObject>(objectName, LoadObjectCompleteCallBack);
        }
        else if (objectType == ObjectType.EBook)
        {
            string assetName = "EBookPrefab";
            MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjectCompleteCallBack);
        }
        else if (objectType == ObjectType.Video)
        {
            string assetName = "NetworkVideo";
            MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjectCompleteCallBack);
        }
        else if (objectType == ObjectType.AIManager)
        {
            if (EditorSpaceMgr.Ins.aiPlayersCount > 50)
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Only one AI player is allowed in the space, and you have already generated one AI player." });
            }
            else
            {
                MS.AssetMgr.Ins.LoadAsset<GameObject>(prefabName, LoadObjectCompleteCallBack);
            }
        }
        else
        {
            Debugger.Log("开始拖拽系统资源模型");
            MS.AssetMgr.Ins.LoadAsset<GameObject>(objectName, LoadObjectCompleteCallBack);
        }
    }

    /// <summary>
    /// Instantiates the load effect under UIContainer3D.additionalUIPar at 0.2 scale, at the
    /// mouse's screen position. It hands the effect the bundle id, name, cache path and size, then
    /// arms the Update timer at 1, so the first LoadAB runs about a second later.
    /// </summary>
    private void LoadObjLoadEffectObjCompleteCallBack(UnityEngine.Object assetObj)
    {
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false.ToString();
        string assetBundleFilePath = GetCacheFilePath(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle", fileData.fileName);
        objLoadEffectObj = Instantiate(assetObj as GameObject);
        objLoadEffectObj.name = assetObj.name;
        Transform containerTra = null;
        containerTra = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
        objLoadEffectObj.transform.SetParent(containerTra, false);
        objLoadEffectObj.transform.localScale = Vector3.one * 0.2f;
        objLoadEffectObj.transform.position = Input.mousePosition;
        objLoadEffectObj.GetComponent<ObjLoadEffect>().SetObjLoadEffectInfo(fileId, fileData.fileName, assetBundleFilePath, fileData.fileSize);
        string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
        isStartLoadAB = true;
        isLoadedABObj = false;
        currLoadABTimeInterval = 1;
    }

    /// <summary>
    /// Tries once to produce the bundle instance. The source depends on state: a bundle already in
    /// GameMgr.assetBundlesDict, a cached file whose size equals fileData.fileSize, or a server
    /// download shared through GameMgr.loadingFilesDict. When an instance is created, it is set up
    /// as a placed global object and the retry flags are cleared. Otherwise the Update timer calls
    /// again.
    /// </summary>
    public async void LoadAB()
    {
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false.ToString();
        string assetBundleFolderPath = ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle";
        string assetBundleFilePath = GetCacheFilePath(assetBundleFolderPath, fileData.fileName);
        // The asset name is the last underscore-separated part of the file's base name. For
        // example, "u42_scene_Tower.ab" loads the asset "Tower". The download handlers below take
        // the first asset instead.
        string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
        bool ioResult = false;
        GameObject prefab_Qi = null;
        Dorsalin.DownloadFile fileDownload = null;

        if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
        {
            if (File.Exists(assetBundleFilePath))
            {
                ulong localFileSize = FileHelper.GetFileSize(assetBundleFilePath, out ioResult);
                Debugger.Log("local file size=====" + localFileSize.ToString() + "    server file size=====" + fileData.fileSize.ToString() + "    " + fileData.id + "    " + fileData.fileName);
                // A size mismatch, for example from an earlier partial download, sends the load
                // down the server path instead of opening the file.
                if (localFileSize == fileData.fileSize)
                {
                    Debugger.Log("download ab:从本地下载=====" + fileData.id + "    " + fileData.fileName);
                    AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                    await abcr.ToUniTask();
                    AssetBundle ab = abcr.assetBundle;
                    if (ab != null)
                    {
                        Debugger.Log("download ab:获取ab包成功");
                        AssetBundleRequest abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                        await abr.ToUniTask();
                        GameObject prefab = abr.asset as GameObject;
                        if (prefab != null)
                        {
                            // The bundle is added to the dictionary only when the named prefab
                            // loads. The next call can then reuse it without reading the file
                            // again.
                            MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, ab);
                            Debugger.Log("download ab:从本地下载成功");
                            prefab_Qi = prefab;
                            Debugger.Log("download ab:解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                        }
                        else
                        {
                            Debugger.Log("download ab:从本地下载失败   " + DateTime.Now.ToString() + "！");
                        }
                    }
                    else
                    {
                        Debugger.Log("download ab:从本地下载失败   " + DateTime.Now.ToString() + "！");
                    }
                }
                else
                {
                    bool downloadResult = false;
                    Debugger.Log("download ab:本地文件大小不符，从服务器下载=====" + fileData.id + "    " + fileData.fileName);
                    try
                    {
                        // A download already registered under this file name is reused, so
                        // repeated timer calls do not start parallel downloads of the same file.
                        // Each call replaces that download's completeCallback with its own
                        // handler.
                        if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
                        {
                            fileDownload = new Dorsalin.DownloadFile(postUrl, assetBundleFilePath);
                            fileDownload.Load();
                            if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
                            {
                                MS.GameMgr.Ins.loadingFilesDict.Add(fileData.fileName, fileDownload);
                            }
                        }
                        else
                        {
                            fileDownload = MS.GameMgr.Ins.loadingFilesDict[fileData.fileName];
                        }
                        // The completion handler waits 200 ms, opens the downloaded file as a
                        // bundle, and takes the first of all its assets. On success it also adds
                        // the bundle to GameMgr.assetBundlesDict.
                        fileDownload.completeCallback = async (@file) =>
                        {
                            await Task.Delay(200);
                            Debugger.Log("download ab:下载低清文件到本地磁盘成功 " + DateTime.Now.ToString() + "！");
                            AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                            await abcr.ToUniTask();
                            AssetBundle ab = abcr.assetBundle;
                            if (ab != null)
                            {
                                Debugger.Log("download ab:获取低清ab包成功");
                                AssetBundleRequest abr = ab.LoadAllAssetsAsync();
                                await abr.ToUniTask();
                                GameObject prefab = abr.allAssets[0] as GameObject;
                                if (prefab != null)
                                {
                                    downloadResult = true;
                                    Debugger.Log("download ab:从低清ab包生成游戏物体成功");
                                    prefab_Qi = prefab;
                                    MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, ab);
                                    Debugger.Log("download ab:解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                }
                                else
                                {
                                    downloadResult = false;
                                    Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                                }
                            }
                            else
                            {
                                downloadResult = false;
                                Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                            }
                        };
                    }
                    catch (Exception ex)
                    {
                        downloadResult = false;
                        Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！" + ex?.ToString());
                    }
                    // Waits 500 ms and then continues either way. If the completion handler has
                    // not set prefab_Qi by then, this call ends without an instance. A later timer
                    // call finds the bundle in assetBundlesDict once the handler has added it
                    // there.
                    await Task.Delay(500);
                    if (!downloadResult)
                    {
                        Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                    }
                }
            }
            else
            {
                bool downloadResult = false;
                Debugger.Log("download ab:从服务器下载=======" + fileData.id + "    " + fileData.fileName);
                try
                {
                    if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
                    {
                        fileDownload = new Dorsalin.DownloadFile(postUrl, assetBundleFilePath);
                        fileDownload.Load();
                        if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
                        {
                            MS.GameMgr.Ins.loadingFilesDict.Add(fileData.fileName, fileDownload);
                        }
                    }
                    else
                    {
                        fileDownload = MS.GameMgr.Ins.loadingFilesDict[fileData.fileName];
                    }
                    fileDownload.completeCallback = async (@file) =>
                    {
                        await Task.Delay(200);
                        Debugger.Log("download ab:下载低清文件到本地磁盘成功 " + DateTime.Now.ToString() + "！");
                        AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                        await abcr.ToUniTask();
                        AssetBundle ab = abcr.assetBundle;
                        if (ab != null)
                        {
                            Debugger.Log("download ab:获取低清ab包成功");
                            AssetBundleRequest abr = ab.LoadAllAssetsAsync();
                            await abr.ToUniTask();
                            GameObject prefab = abr.allAssets[0] as GameObject;
                            if (prefab != null)
                            {
                                downloadResult = true;
                                Debugger.Log("download ab:从低清ab包生成游戏物体成功");
                                prefab_Qi = prefab;
                                MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, ab);
                                Debugger.Log("download ab:解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                            }
                            else
                            {
                                downloadResult = false;
                                Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                            }
                        }
                        else
                        {
                            downloadResult = false;
                            Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                        }
                    };
                }
                catch (Exception ex)
                {
                    downloadResult = false;
                    Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！" + ex?.ToString());
                }
                await Task.Delay(500);
                if (!downloadResult)
                {
                    Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！");
                }
            }
        }
        else
        {
            Debugger.Log("download ab:从ab包字典里下载=======" + fileData.id + "    " + fileData.fileName);
            AssetBundle ab = MS.GameMgr.Ins.assetBundlesDict[fileData.fileName];
            if (ab != null)
            {
                Debugger.Log("获取ab包成功");
                AssetBundleRequest abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                await abr.ToUniTask();
                GameObject prefab = abr.asset as GameObject;
                if (prefab != null)
                {
                    Debugger.Log("download ab:从ab包字典里下载成功");
                    prefab_Qi = prefab;
                    Debugger.Log("解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                }
                else
                {
                    Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now.ToString() + "！");
                }
            }
            else
            {
                Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now.ToString() + "！");
            }
        }

        // Setup shared by the bundle loading paths. It adds a view trigger and a globe anchor,
        // parents the object under the georeference, and gives it an ObjectCtrl with file info and
        // a back-reference to this entry. It also adds editor exposure, the ClickableObject layer
        // and a GlobalObjectItem, and registers the object as Undeployed with its position in the
        // global object manager's maps. Existing components are kept and not added twice.
        if (prefab_Qi != null)
        {
            obj = Instantiate(prefab_Qi);
            if (obj != null)
            {
                if (obj.GetComponent<ModelViewTrigger>() == null)
                {
                    obj.AddComponent<ModelViewTrigger>();
                }
                if (obj.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() == null)
                {
                    obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                }
                Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
                obj.transform.parent = playerGeoreferenceTra;
                obj.name = fileData.name;
                ObjectCtrl objectCtrl = null;
                List<FileData> geoJsonFileDatas = new List<FileData>();
                geoJsonFileDatas.Add(fileData);
                if (obj.GetComponent<ObjectCtrl>() == null)
                {
                    objectCtrl = obj.AddComponent<ObjectCtrl>();
                    // A newly added ObjectCtrl gets 100 ms before SetSpaceObjInfo_Qi is called on
                    // it. An existing one is configured right away.
                    await Task.Delay(100);
                }
                else
                {
                    objectCtrl = obj.GetComponent<ObjectCtrl>();
                }
                Debugger.Log("download ab:从ab包字典里下载成功   " + DateTime.Now.ToString() + "！objectCtrl.SetSpaceObjInfo_Qi");
                objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
                objectCtrl.objectItem = this;
                objectCtrl.CreateCamViewDetectCube();
                if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
                {
                    obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                }
                objLoadEffectObj.SetActive(false);
                ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);

                if (obj.GetComponent<GlobalObjectItem>() == null)
                {
                    obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
                }
                // Both manager maps are keyed by the object's ObjectCtrl. The ContainsKey checks
                // skip keys that are already present.
                if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
                }
                if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
                }
                if (objLoadEffectObj != null)
                {
                    objLoadEffectObj.SetActive(false);
                }
                // Clearing the flags stops the Update retries. OnEndDrag later sets obj to null.
                isLoadedABObj = true;
                isStartLoadAB = false;
                currLoadABTimeInterval = 1;
            }
        }
    }

    /// <summary>
    /// Creates the object from a bundle that must already be in GameMgr.assetBundlesDict under
    /// fileData.fileName. Unlike LoadAB, it neither downloads nor reads the file.
    /// </summary>
    private void LoadCacheABFile()
    {
        StartCoroutine(nameof(IELoadCacheABFile));
    }

    private IEnumerator IELoadCacheABFile()
    {
        string ABResourceName = Path.GetFileNameWithoutExtension(ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle" + "/" + fileData.fileName).Split('_').Last();
        AssetBundle ab = MS.GameMgr.Ins.assetBundlesDict[fileData.fileName];
        if (ab != null)
        {
            Debugger.Log("获取ab包成功");
            AssetBundleRequest abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
            yield return abr.ToUniTask();
            GameObject prefab = abr.asset as GameObject;

            if (prefab != null)
            {
                Debugger.Log("从ab包生成游戏物体成功");
                obj = Instantiate(prefab);
                this.ab_Qi = ab;
                Debugger.Log("302-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
            }
            else
            {
                Debugger.Log("302-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
            }
        }
        else
        {
            Debugger.Log("302-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
        }
        if (obj != null)
        {
            if (obj.GetComponent<ModelViewTrigger>() == null)
            {
                obj.AddComponent<ModelViewTrigger>();
            }
            if (obj.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() == null)
            {
                obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
            }
            Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
            obj.transform.parent = playerGeoreferenceTra;
            obj.name = fileData.name;
            ObjectCtrl objectCtrl = null;
            if (obj.GetComponent<ObjectCtrl>() == null)
            {
                List<FileData> geoJsonFileDatas = new List<FileData>();
                geoJsonFileDatas.Add(fileData);
                objectCtrl = obj.AddComponent<ObjectCtrl>();
                // When ObjectCtrl is added here, 0.1 s passes before the detection cube is created
                // and the file info is set.
                yield return new WaitForSeconds(0.1f);
                objectCtrl.CreateCamViewDetectCube();
                objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
            }
            if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
            {
                obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
            }
            objLoadEffectObj.SetActive(false);
            ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);

            if (obj.GetComponent<GlobalObjectItem>() == null)
            {
                obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
            }
            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
            {
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
            }
            if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
            {
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
            }
        }
    }

    private void LoadLocalABFile()
    {
        StartCoroutine(IELoadLocalABFile());
    }

    /// <summary>
    /// Opens the cached file as a bundle, or uses GameMgr.assetBundlesDict when the bundle is
    /// already loaded. If the bundle cannot be opened, it deletes the file and falls back to
    /// LoadServerABFile. After the object is created, the setup matches the steps in LoadAB.
    /// </summary>
    private IEnumerator IELoadLocalABFile()
    {
        string assetBundleFilePath = ConstDef.DownloadTempFilePath + $"/UserCahceData/" + GameStart.CurrentUserId + $"/AssetBundle";
        assetBundleFilePath = GetCacheFilePath(assetBundleFilePath, fileData.fileName);
        string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();

        Debugger.Log("assetBundleFilePath=========" + assetBundleFilePath);
        Debugger.Log("ABResourceName=========" + ABResourceName);

        if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
        {
            AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
            yield return abcr.ToUniTask();
            AssetBundle ab = abcr.assetBundle;
            if (ab != null)
            {
                Debugger.Log("获取ab包成功");
                AssetBundleRequest abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                yield return abr.ToUniTask();
                GameObject prefab = abr.asset as GameObject;
                if (prefab != null)
                {
                    MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, ab);
                    Debugger.Log("从ab包生成游戏物体成功");
                    obj = Instantiate(prefab);
                    this.ab_Qi = ab;
                    Debugger.Log("302-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                }
                else
                {
                    Debugger.Log("302-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                }
            }
            else
            {
                Debugger.Log("302-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                // A file that does not open as a bundle is deleted so that the server download
                // writes a new copy in its place.
                File.Delete(assetBundleFilePath);
                LoadServerABFile();
            }
            if (obj != null)
            {
                if (obj.GetComponent<ModelViewTrigger>() == null)
                {
                    obj.AddComponent<ModelViewTrigger>();
                }
                if (obj.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() == null)
                {
                    obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                }
                Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
                obj.transform.parent = playerGeoreferenceTra;
                obj.name = fileData.name;
                if (obj.GetComponent<ObjectCtrl>() == null)
                {
                    List<FileData> geoJsonFileDatas = new List<FileData>();
                    geoJsonFileDatas.Add(fileData);
                    ObjectCtrl objectCtrl = obj.AddComponent<ObjectCtrl>();
                    yield return new WaitForSeconds(0.1f);
                    objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
                    objectCtrl.CreateCamViewDetectCube();
                }
                if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
                {
                    obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                }
                objLoadEffectObj.SetActive(false);
                ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);

                if (obj.GetComponent<GlobalObjectItem>() == null)
                {
                    obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
                }
                if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
                }
                if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
                }
            }

        }
        else
        {
            AssetBundle ab = MS.GameMgr.Ins.assetBundlesDict[fileData.fileName];
            if (ab != null)
            {
                Debugger.Log("获取ab包成功");
                AssetBundleRequest abr = ab.LoadAssetAsync<GameObject>(ABResourceName);
                yield return abr.ToUniTask();
                GameObject prefab = abr.asset as GameObject;

                if (prefab != null)
                {
                    Debugger.Log("从ab包生成游戏物体成功");
                    obj = Instantiate(prefab);
                    this.ab_Qi = ab;
                    Debugger.Log("302-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                }
                else
                {
                    Debugger.Log("302-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                }
            }
            else
            {
                Debugger.Log("302-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                // A dictionary entry that compares equal to null, as a Unity object does once
                // destroyed, counts as broken. The file is deleted, the entry is removed from the
                // dictionary, and the bundle is fetched from the server again.
                File.Delete(assetBundleFilePath);
                if (MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
                {
                    ab = MS.GameMgr.Ins.assetBundlesDict[fileData.fileName];
                    ab.Unload(true);
                    MS.GameMgr.Ins.assetBundlesDict.Remove(fileData.fileName);
                }
                LoadServerABFile();
            }
            if (obj != null)
            {
                if (obj.GetComponent<ModelViewTrigger>() == null)
                {
                    obj.AddComponent<ModelViewTrigger>();
                }
                ObjectCtrl objectCtrl = null;
                if (obj.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() == null)
                {
                    obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                }
                Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
                obj.transform.parent = playerGeoreferenceTra;
                if (obj.GetComponent<ObjectCtrl>() == null)
                {
                    objectCtrl = obj.AddComponent<ObjectCtrl>();
                }
                obj.name = fileData.name;
                List<FileData> geoJsonFileDatas = new List<FileData>();
                geoJsonFileDatas.Add(fileData);
                objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
                if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
                {
                    obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                }
                objLoadEffectObj.SetActive(false);
                ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);
                if (obj.GetComponent<GlobalObjectItem>() == null)
                {
                    obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
                }
                objectCtrl.CreateCamViewDetectCube();
                if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
                }
                if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                {
                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
                }
            }

        }

    }

    /// <summary>
    /// Looks up the local player and its MirrorPlayer when they are not cached. Without a
    /// MirrorPlayer it returns and nothing is downloaded. The async download is started without
    /// being awaited.
    /// </summary>
    private void LoadServerABFile()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }
        if (mirrorPlayer == null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            else
            {
                return;
            }
        }
        AsyncLoadServerABFile();
    }

    /// <summary>
    /// 下载服务器AB包
    /// </summary>
    async Task AsyncLoadServerABFile()
    {
        string assetBundleFilePath = string.Empty;
        bool downloadResult = false;
        GameObject prefab_Qi = null;
        GameObject lowQuaObj = null;
        // The target folder uses objectType's enum name, so an AssetBundle entry writes to
        // .../UserCahceData/<userId>/AssetBundle/<fileName>, the same place LoadAB reads. The name
        // comes from the fileName field that SetABInfo copies.
        assetBundleFilePath = GetCacheFilePath(string.Format("{0}/UserCahceData/{1}/{2}", ConstDef.DownloadTempFilePath, GameStart.CurrentUserId, objectType), fileName);
        string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
        // Any existing file is deleted first, so the download always writes a new copy.
        if (File.Exists(assetBundleFilePath))
        {
            File.Delete(assetBundleFilePath);
        }
        string postUrl = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileId + "&thumbnail=" + false.ToString();

        Debugger.Log("888 低清存储地址 " + assetBundleFilePath + "  " + DateTime.Now.ToString() + "！");
        Debugger.Log("999 低清下载地址 " + postUrl.Split('?')[0] + "  " + DateTime.Now.ToString() + "！");

        Dorsalin.DownloadFile fileDownload = new Dorsalin.DownloadFile(postUrl, assetBundleFilePath);
        fileDownload.Load();

        // The download is registered under the file name unless one is already there. LoadAB
        // reuses entries from this map.
        if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
        {
            MS.GameMgr.Ins.loadingFilesDict.Add(fileData.fileName, fileDownload);
        }

        // downloadResult is set before the handler is attached, so the handler always takes its
        // load branch.
        downloadResult = true;
        fileDownload.completeCallback = async (@file) =>
        {

            if (downloadResult)
            {
                await Task.Delay(100);
                Debugger.Log("下载低清文件到本地磁盘成功 " + DateTime.Now.ToString() + "！");
                AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                await abcr.ToUniTask();
                AssetBundle ab = abcr.assetBundle;
                if (ab != null)
                {
                    Debugger.Log("获取低清ab包成功");
                    //低清资源请求
                    AssetBundleRequest abr = ab.LoadAllAssetsAsync();
                    await abr.ToUniTask();
                    GameObject prefab = abr.allAssets[0] as GameObject;
                    if (prefab != null)
                    {
                        Debugger.Log("从低清ab包生成游戏物体成功");
                        prefab_Qi = prefab;
                        if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
                        {
                            MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, ab);
                        }
                        this.ab_Qi = ab;

                        Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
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
                if (prefab_Qi != null)
                {
                    // Renaming the prefab changes the name the instance inherits. Because
                    // Instantiate appends "(Clone)", the object is named "temp" + objectName +
                    // "(Clone)".
                    prefab_Qi.name = "temp" + objectName;
                    obj = Instantiate(prefab_Qi);
                    obj.SetActive(true);
                    Debugger.Log("407   低清物体实例化结束   " + DateTime.Now.ToString() + "！");

                    if (obj != null)
                    {
                        if (obj.GetComponent<ModelViewTrigger>() == null)
                        {
                            obj.AddComponent<ModelViewTrigger>();
                        }
                        if (obj.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() == null)
                        {
                            obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
                        }
                        Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
                        obj.transform.parent = playerGeoreferenceTra;
                        if (obj.GetComponent<ObjectCtrl>() == null)
                        {
                            List<FileData> geoJsonFileDatas = new List<FileData>();
                            geoJsonFileDatas.Add(fileData);
                            ObjectCtrl objectCtrl = obj.AddComponent<ObjectCtrl>();
                            await Task.Delay(100);
                            objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
                            objectCtrl.CreateCamViewDetectCube();
                        }
                        if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
                        {
                            obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                        }
                        objLoadEffectObj.SetActive(false);
                        ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);

                        if (obj.GetComponent<GlobalObjectItem>() == null)
                        {
                            obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
                        }
                        if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
                        }
                        if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
                        }
                    }
                    lowQuaObj = obj;
                }

            }
            else
            {
                Debugger.Log("下载低清文件到本地磁盘失败   " + DateTime.Now.ToString() + "！");
            }
        };
    }

    /// <summary>
    /// Mode 1 of Stuff and Furniture drags. The first time, it loads localModelFilePath with
    /// TriLib, keeps the result as model3DPrefab in the model prefab cache pool, and then
    /// instantiates it. Only that first load places the instance at the mouse ray hit and registers
    /// it as a global object here. Later drags reuse model3DPrefab without a new load.
    /// </summary>
    private IEnumerator LoadCachedFBX()
    {
        bool LoadModelFromDiskResult = false;
        if (model3DPrefab == null)
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Loading FBX....,Please wait a moment." });
            bool LoadingModel = true;
            AssetLoaderOptions assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
            // The TriLib callbacks in order: onLoad moves the root to y = 1000 with zero scale so
            // it cannot be seen while materials load; onMaterialsLoad marks success; onError marks
            // failure. Both onMaterialsLoad and onError end the polling loop.
            AssetLoaderContext asyncResult = AssetLoader.LoadModelFromFile(localModelFilePath,
            (g) =>
            {
                Vector3 modelFarPos = new Vector3(0, 1000f, 0);
                g.RootGameObject.transform.position = modelFarPos;
                g.RootGameObject.transform.localScale = Vector3.zero;
            },
            (i) =>
            {
                LoadingModel = false;
                LoadModelFromDiskResult = true;
            }, null, (error) =>
            {
                LoadingModel = false;
                LoadModelFromDiskResult = false;
                Debugger.Log("加载缓存模型失败：" + error);
            }, null, assetLoaderOptions);
            // Polls once per second, so a load that has finished can wait up to a second before
            // the code continues.
            while (LoadingModel)
            {
                yield return new WaitForSeconds(1);
            }
            if (LoadModelFromDiskResult)
            {
                model3DPrefab = asyncResult.RootGameObject;
                yield return new WaitForEndOfFrame();
                // The loaded root becomes a prefab. It gets ObjectCtrl and ExposeToEditor, is
                // placed at the origin of the pool's PrefabsRoot at unit scale, gets an enclosing
                // box collider, and is then recorded in the pool with its id, size and load time.
                model3DPrefab.AddComponent<ObjectCtrl>();
                model3DPrefab.name = fileData.name;
                model3DPrefab.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                model3DPrefab.transform.SetParent(LocalData.modelPrefabsCachePool.PrefabsRoot, false);
                model3DPrefab.transform.localPosition = Vector3.zero;
                model3DPrefab.transform.localScale = Vector3.one;
                ToolMgr.Ins.AddEnclosingBoxCollider(model3DPrefab);
                Debugger.Log("Load fbx from cache success.");


                Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                model3DPrefabData.id = fileData.id;
                model3DPrefabData.size = fileData.fileSize;
                model3DPrefabData.creationTime = DateTime.Now;
                model3DPrefabData.prefab = model3DPrefab;
                LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);


                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "FBX loaded succeed." });
            }
        }
        if (model3DPrefab != null)
        {
            obj = Instantiate(model3DPrefab);
            string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
            if (currSceneName == "EditorSpace")
            {
                obj.transform.parent = LocalData.spaceObjsRoot.transform;
            }
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            objectCtrl.SetSpaceObjInfo_Qi(fileDataList, "", fileData.id, fileData.name, fileData.fileName, fileData.fileSize, fileData.description, fileData.url, fileData.seo, objectType);
            objectCtrl.SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
            if (string.IsNullOrEmpty(fileId))
            {
                //一般这种情况下,此物体默认使用预制体上设置的物体图标
                if (objectCtrl.itemIcon == null)
                {
                    objectCtrl.itemIcon = imgObjectIcon.sprite;
                }
            }
            if (LoadModelFromDiskResult)
            {
                if (obj != null)
                {
                    Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // The mask covers layers 3, 17 and 18, that is 8 + 131072 + 262144 = 393224.
                    // Every drag raycast in this class uses the same mask.
                    LayerMask terrainMask = 1 << 3 | 1 << 17 | 1 << 18;
                    RaycastHit hit;
                    if (Physics.Raycast(screenRay, out hit, float.PositiveInfinity, terrainMask))
                    {
                        obj.transform.position = hit.point;
                    }
                }
                // A fresh load registers the instance as a global object with an empty id, adds a
                // globe anchor, parents it under the georeference, and adds it to both manager
                // maps.
                obj.AddComponent<GlobalObjectItem>().Init(string.Empty, GameStart.CurrentUserId);
                if (obj.GetComponent<CesiumGlobeAnchor>() == null)
                {
                    obj.AddComponent<CesiumGlobeAnchor>();
                }
                Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
                obj.transform.parent = playerGeoreferenceTra;
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
            }

            imgObjectIcon.raycastTarget = true;
        }
        else
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Cannot load FBX...." });
        }
    }

    /// <summary>
    /// Moves the dragged object along the mouse ray on each drag event. EBook objects can snap into
    /// a frame that carries ArtCtrl, hiding that frame's own content while it is hovered. Other
    /// objects sit at the hit point. While a bundle is still loading and obj is null, the load
    /// effect follows the pointer instead.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (objectType == ObjectType.AddPicture || objectType == ObjectType.AddObjNFTPict)
        {
            return;
        }
        string currentScene = MS.SceneMgr.Ins.GetCurrSceneName();
        if (currentScene == "EditorSpace" && LocalData.picturesRoot == null && LocalData.spaceObjsRoot == null)
        {
            return;
        }

        if (obj != null)
        {
            if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
            {
                obj.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
            }
            if (objectType == ObjectType.EBook)
            {
                Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                LayerMask artMask = 1 << 3 | 1 << 17 | 1 << 18;
                RaycastHit hit;
                if (Physics.Raycast(screenRay, out hit, float.PositiveInfinity, artMask))
                {
                    if (obj.GetComponent<ObjectCtrl>().objectType == ObjectType.EBook)
                    {
                        if (hit.collider.GetComponent<ArtCtrl>() != null)
                        {
                            currRayArtCollider = hit.collider;
                            // When the pointer moves from one frame to another, the previous frame
                            // is restored. If it already has a target, the target is shown and its
                            // placeholders hidden; otherwise the placeholders are shown again.
                            if (lastRayArtCollider != null)
                            {
                                if (lastRayArtCollider != currRayArtCollider)
                                {
                                    ArtCtrl lastArtCtrl = lastRayArtCollider.GetComponent<ArtCtrl>();
                                    if (lastArtCtrl.targetObj != null)
                                    {
                                        lastArtCtrl.targetObj.SetActive(true);
                                        if (lastArtCtrl.artObj != null)
                                        {
                                            lastArtCtrl.artObj.SetActive(false);
                                        }
                                        if (lastArtCtrl.addArtObj != null)
                                        {
                                            lastArtCtrl.addArtObj.SetActive(false);
                                        }
                                    }
                                    else
                                    {
                                        if (lastArtCtrl.artObj != null)
                                        {
                                            lastArtCtrl.artObj.SetActive(true);
                                        }
                                        if (lastArtCtrl.addArtObj != null)
                                        {
                                            lastArtCtrl.addArtObj.SetActive(true);
                                        }
                                    }
                                }
                            }
                            //画框
                            ArtCtrl artCtrl = hit.collider.GetComponent<ArtCtrl>();
                            if (artCtrl.targetObj != null)
                            {
                                artCtrl.targetObj.SetActive(false);
                            }
                            if (artCtrl.artObj != null)
                            {
                                artCtrl.artObj.SetActive(false);
                            }
                            if (artCtrl.addArtObj != null)
                            {
                                artCtrl.addArtObj.SetActive(false);
                            }
                            // A snapped book goes into the frame's ArtRoot child, which the frame
                            // must have. It sits 0.02 along local x, unrotated and scaled by
                            // artScale, and its quad and frame are reset to the root. The frame is
                            // then remembered as lastRayArtCollider.
                            Transform artRoot = hit.collider.transform.Find("ArtRoot");
                            obj.transform.parent = artRoot.transform;
                            obj.transform.localPosition = new Vector3(0.02f, 0, 0);
                            obj.transform.localEulerAngles = Vector3.zero;
                            obj.transform.localScale = Vector3.one * artCtrl.artScale;
                            Transform quad = obj.transform.GetChild(0);
                            Transform frame = obj.transform.GetChild(1);
                            quad.transform.localPosition = Vector3.zero;
                            frame.transform.localPosition = Vector3.zero;
                            lastRayArtCollider = currRayArtCollider;
                        }
                        else
                        {
                            // Away from a frame, the book goes under picturesRoot, or under the
                            // georeference when there is none. Its quad and frame are raised by
                            // half the quad height so the base rests on the hit point. Example: a
                            // quad y scale of 1.2 lifts both by 0.6.
                            if (LocalData.picturesRoot == null)
                            {
                                obj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                            }
                            else
                            {
                                obj.transform.parent = LocalData.picturesRoot.transform;
                            }
                            obj.transform.position = hit.point;
                            Transform quad = obj.transform.GetChild(0);
                            Transform frame = obj.transform.GetChild(1);
                            quad.transform.localPosition = Vector3.up * (quad.transform.localScale.y / 2.0f);
                            frame.transform.localPosition = Vector3.up * (quad.transform.localScale.y / 2.0f);
                            // Leaving a frame restores it as above and clears currRayArtCollider,
                            // so OnEndDrag will not attach the book to that frame.
                            if (currRayArtCollider != null)
                            {
                                if (currRayArtCollider.GetComponent<ArtCtrl>() != null)
                                {
                                    ArtCtrl artCtrl = currRayArtCollider.GetComponent<ArtCtrl>();
                                    if (artCtrl.targetObj != null)
                                    {
                                        artCtrl.targetObj.SetActive(true);
                                        if (artCtrl.artObj != null)
                                        {
                                            artCtrl.artObj.SetActive(false);
                                        }
                                        if (artCtrl.addArtObj != null)
                                        {
                                            artCtrl.addArtObj.SetActive(false);
                                        }
                                    }
                                    else
                                    {
                                        if (artCtrl.artObj != null)
                                        {
                                            artCtrl.artObj.SetActive(true);
                                        }
                                        if (artCtrl.addArtObj != null)
                                        {
                                            artCtrl.addArtObj.SetActive(true);
                                        }
                                    }
                                    currRayArtCollider = null;
                                }

                            }
                        }
                    }
                }
            }
            else
            {
                Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                LayerMask terrainMask = 1 << 3 | 1 << 17 | 1 << 18;
                RaycastHit hit;
                if (Physics.Raycast(screenRay, out hit, float.PositiveInfinity, terrainMask))
                {
                    obj.SetActive(true);
                    obj.transform.position = hit.point;
                    // Photo booths are placed 0.2 above the hit point.
                    if (objectType == ObjectType.PhotoBooth)
                    {
                        obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y + 0.2f, obj.transform.position.z);
                    }
                }
            }
        }
        else
        {
            // While a bundle is loading, obj is null, and only the load effect moves to the hit
            // point.
            if (objectType == ObjectType.AssetBundle)
            {
                if (objLoadEffectObj != null)
                {
                    Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    LayerMask terrainMask = 1 << 3 | 1 << 17 | 1 << 18;
                    RaycastHit hit;
                    if (Physics.Raycast(screenRay, out hit, float.PositiveInfinity, terrainMask))
                    {
                        objLoadEffectObj.transform.position = hit.point;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finishes the drag for an existing obj. It adds the view trigger and switches the object to
    /// the ClickableObject layer, then runs the type-specific steps, registers the object globally
    /// outside EditorSpace, and attaches it to a frame that is still hovered.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (obj == null)
        {
            return;
        }
        if (objectType == ObjectType.AddPicture || objectType == ObjectType.AddObjNFTPict)
        {
            return;
        }
        string currentScene = MS.SceneMgr.Ins.GetCurrSceneName();
        if (currentScene == "EditorSpace" && LocalData.picturesRoot == null && LocalData.spaceObjsRoot == null)
        {
            return;
        }
        if (obj.GetComponent<ModelViewTrigger>() == null)
        {
            obj.AddComponent<ModelViewTrigger>();
        }
        ToolMgr.Ins.ChangeLayer(obj, (int)LayerID.ClickableObject);

        if (objectType == ObjectType.AIManager)
        {
            // Each dropped agent raises EditorSpaceMgr's agent count, which OnBeginDrag checks
            // before loading another agent.
            EditorSpaceMgr.Ins.aiPlayersCount++;
            StartCoroutine(OpenUserNameInputUI(obj));
        }
        else if (objectType != ObjectType.AssetBundle)
        {
            // Colliders whose bounds are under 20 on every axis become solid, and larger ones keep
            // their trigger setting. Example: a 2 x 3 x 1 box is made solid, while a 25 x 1 x 1
            // one is not.
            Collider[] cols = obj.GetComponents<Collider>();
            if (cols.Length > 0)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    if (Math.Abs(cols[i].bounds.size.x) < 20 && Math.Abs(cols[i].bounds.size.y) < 20 && Math.Abs(cols[i].bounds.size.z) < 20)
                    {
                        cols[i].isTrigger = false;
                    }
                }
            }
        }

        // Outside EditorSpace the drop becomes a global object under the georeference. It gets a
        // GlobalObjectItem with an empty id, a globe anchor, object info and a detection cube, and
        // is added to the manager's maps unless already present. obj must carry an ObjectCtrl for
        // these steps.
        if (currentScene != "EditorSpace")
        {

            if (obj.GetComponent<GlobalObjectItem>() == null)
            {
                obj.AddComponent<GlobalObjectItem>().Init(string.Empty, GameStart.CurrentUserId);
            }
            if (obj.GetComponent<CesiumGlobeAnchor>() == null)
            {
                obj.AddComponent<CesiumGlobeAnchor>();
            }
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            Transform playerGeoreferenceTra = PlayerCoordinates.Ins.georeference.transform;
            obj.transform.parent = playerGeoreferenceTra;
            objectCtrl.SetSpaceObjInfo("", fileId, obj.name, describe, url, seo, objectType, productPrice);
            objectCtrl.CreateCamViewDetectCube();
            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(obj.GetComponent<ObjectCtrl>()))
            {
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(obj.GetComponent<ObjectCtrl>(), ObjectInWorldType.Undeployed);
            }
            if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(obj.GetComponent<ObjectCtrl>()))
            {
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(obj.GetComponent<ObjectCtrl>(), obj.transform.position);
            }
        }
        if (obj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
            // A frame still hovered at the drop takes the object permanently. The frame's content
            // is hidden, and the object is parented and scaled into ArtRoot. Its editor exposure
            // and one collider are removed, the frame's targetObj is set to it, and the object's
            // type becomes ArtEBook.
            if (currRayArtCollider != null)
            {
                if (currRayArtCollider.GetComponent<ArtCtrl>() != null)
                {
                    ArtCtrl artCtrl = currRayArtCollider.GetComponent<ArtCtrl>();
                    if (artCtrl.targetObj != null)
                    {
                        artCtrl.targetObj.SetActive(false);
                    }
                    if (artCtrl.artObj != null)
                    {
                        artCtrl.artObj.SetActive(false);
                    }
                    if (artCtrl.addArtObj != null)
                    {
                        artCtrl.addArtObj.SetActive(false);
                    }
                    Transform artRoot = currRayArtCollider.transform.Find("ArtRoot");
                    obj.transform.parent = artRoot.transform;
                    obj.transform.localPosition = new Vector3(0.02f, 0, 0);
                    obj.transform.localEulerAngles = Vector3.zero;
                    obj.transform.localScale = Vector3.one * artCtrl.artScale;
                    if (obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() != null)
                    {
                        Destroy(obj.GetComponent<Battlehub.RTCommon.ExposeToEditor>());
                    }
                    Destroy(obj.GetComponent<Collider>());
                    artCtrl.targetObj = obj;
                    objectCtrl.objectType = ObjectType.ArtEBook;
                }
                currRayArtCollider = null;

            }
        }
        obj = null;   // 放下的物体留在原处，下次拖拽另生成一个
    }
    /// <summary>
    /// The load effect sits under a UI container and not under this entry, so destroying the entry
    /// would not remove it. It is destroyed here explicitly.
    /// </summary>
    private void OnDestroy()
    {
        if (objLoadEffectObj != null)
        {
            Destroy(objLoadEffectObj);
        }
    }
    /// <summary>
    /// Frame collider under the pointer during the current EBook drag. OnEndDrag attaches the book
    /// to it if it is still set.
    /// </summary>
    Collider currRayArtCollider;
    /// <summary>
    /// Frame collider hovered on an earlier drag event. It is used to restore that frame when the
    /// pointer moves to a different one.
    /// </summary>
    Collider lastRayArtCollider;

    /// <summary>
    /// Waits 3 s of unscaled real time, so Time.timeScale does not stretch the wait, then calls
    /// MathCalc.AddGroundToSpace with the given id and space object.
    /// </summary>
    IEnumerator AddSpaceGround(string spaceId, GameObject space)
    {
        yield return new WaitForSecondsRealtime(3);
        MathCalc.AddGroundToSpace(spaceId, space);
    }
}
