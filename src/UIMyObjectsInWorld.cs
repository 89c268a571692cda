/*
 * Shows the current user's global objects stored on the server as a paged list of 12 items and
 * lets the user view, save or delete each one. Open and every page, refresh or delete action call
 * RefreshGlobalsPanel. It destroys the old item views, fetches every record, clamps the page
 * index, slices out one page and finds an icon for each entry. The icon comes from the built-in
 * icon collector, a cached PNG or a thumbnail download. The save and delete callbacks read and
 * change the dictionaries of LocalData.GlobalObjectInWorldManagerCom, so they only work on records
 * whose scene object is listed there. currentPageIndex_Globals and pageIndexGreaterPageCountReason
 * carry paging state from one refresh to the next.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using Battlehub.RTHandles;
using Battlehub.RTCommon;
using Cysharp.Threading.Tasks;
using CesiumForUnity;

/// <summary>
/// Each item view in objectItemInWorlds reports back through the observe, save and delete callbacks
/// passed to ObjectItemInWorld.Init in RefreshGlobalsPanel.
/// </summary>
public class UIMyObjectsInWorld : UIBase
{
    /// <summary>
    /// Holds a ReferenceCollector of icon textures for entries that have no uploaded file; icons
    /// are looked up by display name.
    /// </summary>
    public GameObject systemAssetIconsContainer;

    /// <summary>
    /// Set in Awake, which must run before the first refresh looks up system-asset icons.
    /// </summary>
    private ReferenceCollector systemAssetIconsReference;
    /// <summary>
    /// Instantiated once per entry on the current page, parented under content.
    /// </summary>
    public GameObject objectItemPrefab;
    public RectTransform content;
    /// <summary>
    /// Shows "page/total", and only while there is more than one page.
    /// </summary>
    public Text pageIndexDisplay;
    public Button lastPageBtn;
    public Button nextPageBtn;
    /// <summary>
    /// Shown on every failed refresh. It is hidden again by refreshBtn and by Close.
    /// </summary>
    public GameObject resfreshPanel;
    public Button refreshBtn;

    /// <summary>
    /// Number of records in the last successful list response, across all pages.
    /// </summary>
    private int TotalCount_Globals;
    /// <summary>
    /// One-based page number. The paging buttons change it without bounds checks, and
    /// RefreshGlobalsPanel pulls it back into range. It is not reset on Open or Close, so reopening
    /// the panel returns to the last page viewed, clamped.
    /// </summary>
    private int currentPageIndex_Globals = 1;
    /// <summary>
    /// Page size used both to compute the page count and to slice the record list.
    /// </summary>
    private const int quantityPerPage_Globals = 12;
    /// <summary>
    /// Result of ToolMgr.CalculateTotalPages for the last response; zero before any successful
    /// refresh.
    /// </summary>
    private int globalsPageCount = 0;
    /// <summary>
    /// Chooses how an index past the last page is clamped. 0, set by the paging buttons, wraps to
    /// page 1. 1, set after a successful delete, moves to the new last page. It stays 1 until a
    /// paging button is pressed, and other values leave the index alone.
    /// </summary>
    private byte pageIndexGreaterPageCountReason = 0;
    /// <summary>
    /// Item views currently shown. They are destroyed and the list cleared before each rebuild and
    /// on Close, so it never holds views from two pages.
    /// </summary>
    private List<ObjectItemInWorld> objectItemInWorlds = new List<ObjectItemInWorld>();

    /// <summary>
    /// Icon used for photo booth entries that have no uploaded file; those entries skip the
    /// collector lookup.
    /// </summary>
    public Texture2D photoBoothPic;

    /// <summary>
    /// Passed unchanged to every item view's Init.
    /// </summary>
    public WorldObjectType worldObjectType;

    /// <summary>
    /// Listeners are added here rather than in Open, so each button gets one handler however often
    /// the panel opens.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        systemAssetIconsReference = systemAssetIconsContainer.GetComponent<ReferenceCollector>();
        lastPageBtn.onClick.AddListener(OnClicklastPageBtn);
        nextPageBtn.onClick.AddListener(OnClicknextPageBtn);
        refreshBtn.onClick.AddListener(OnClickRefreshBtn);
    }

    /// <summary>
    /// Clears any current object selection and closes the space-info panel if it is open. Only then
    /// does it open the panel and start a refresh, so no selected object stays highlighted behind
    /// the list.
    /// </summary>
    public override void Open(params object[] args)
    {
        LocalData.currSelectedObj = null;
        LocalData.isClickObject = false;
        if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
        {
            UIMgr.Ins.Close(UIType.UISetSpaceInfo);
        }
        RuntimeSceneComponent.Ins.Selection.activeGameObject = null;

        base.Open(args);

        RefreshGlobalsPanel();
    }

    /// <summary>
    /// No lower bound. Going back from page 1 gives 0, and the refresh turns that into Mathf.Max(1,
    /// pageCount), so with 3 pages it wraps from 1 to 3.
    /// </summary>
    private void OnClicklastPageBtn()
    {
        // Resets the clamp mode so that a delete earlier in the session does not change how paging
        // wraps.
        pageIndexGreaterPageCountReason = 0;
        currentPageIndex_Globals--;

        RefreshGlobalsPanel();
    }

    /// <summary>
    /// No upper bound. From the last page the index passes the page count, and with the reason at 0
    /// the refresh wraps it to 1; with 3 pages that is 3 to 4 to 1.
    /// </summary>
    private void OnClicknextPageBtn()
    {
        pageIndexGreaterPageCountReason = 0;
        currentPageIndex_Globals++;

        RefreshGlobalsPanel();
    }

    /// <summary>
    /// Hides the failure panel and repeats the whole fetch with the page index unchanged.
    /// </summary>
    private void OnClickRefreshBtn()
    {
        resfreshPanel.SetActive(false);

        RefreshGlobalsPanel();
    }

    /// <summary>
    /// Async void, so callers do not wait for it. It shows the wait hint, tears down the old views
    /// and GETs every record for the user and session. It then clamps the page, resolves icons for
    /// the page slice and builds the views. On a bad status, parse error, network error or
    /// thumbnail failure it shows the failure tip, hides the page label and shows the refresh
    /// panel. The wait hint is closed at the end on each of these paths.
    /// </summary>
    private async void RefreshGlobalsPanel()
    {
        // Dismisses any earlier tip so it does not overlap the wait hint.
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refresh Globals .....");

        // Old views are removed before the request starts, so the list stays empty, not stale,
        // while waiting for the response.
        if (objectItemInWorlds.Count > 0)
        {
            foreach (var item in objectItemInWorlds)
            {
                item.DestroySelf();
            }
            objectItemInWorlds.Clear();
        }

        string url = string.Format("https://www.worldspace.example/api/v1/game/editor/material/searchUserInfo?userId={0}&sessionId={1}",
             GameStart.CurrentUserId, GameStart.SessionId);

        // The using block disposes the request once the response has been handled, including on
        // the failure branches.
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            // Every request in this class gets this same certificate handler and header block. The
            // X-Calrinia-Auth value is recomputed for each request by CommonFunction.RSAEncrypt
            // from NetData.rsaKey and NetData.rsaKeyValue.
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            // UniTask's ToUniTask throws UnityWebRequestException when the request ends in a
            // connection or protocol error. Catching it here lets the result check below handle
            // both kinds of failure in one place.
            try
            {
                await request.SendWebRequest().ToUniTask();
            }
            catch (UnityWebRequestException)
            {
            }
            if (request.result == UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息成功：" + request.downloadHandler.text);

                try
                {
                    GetMyObjectsInWorldNetData getMyObjectsInWorldNetData = JsonConvert.DeserializeObject<GetMyObjectsInWorldNetData>(request.downloadHandler.text);

                    // The status is compared as the string "200" in the response body, separate
                    // from the HTTP result checked above.
                    if (getMyObjectsInWorldNetData.status == "200")
                    {
                        Debugger.Log("开始生成全局物体列表！");
                        List<GameEditorMaterialInfo> listAll = getMyObjectsInWorldNetData.data;
                        // The total covers all records, not just the current page; the slice below
                        // indexes into this same list.
                        TotalCount_Globals = listAll.Count;
                        Debugger.Log(string.Format("服务器返回的全局物体总数量：{0}", TotalCount_Globals));

                        globalsPageCount = ToolMgr.Ins.CalculateTotalPages(TotalCount_Globals, quantityPerPage_Globals);
                        Debugger.Log(string.Format("服务器返回的全局物体总页数：{0}", globalsPageCount));

                        // Every record's json is parsed here before any view is built. A record
                        // that fails to parse, or whose singleObjectsData is empty, therefore
                        // sends the whole refresh to the outer catch.
                        foreach (var tempData in listAll)
                        {
                            SingleObjectTemplateDataInWorldMap singleObjectTemplateData = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(tempData.json);
                            Debugger.Log(singleObjectTemplateData.singleObjectsData[0].displayName);
                        }

                        // With reason 0 a too-large index resets to 1. With reason 1 it becomes
                        // the last page: 25 records shown on page 3 after the last page drops to 2
                        // moves to page 2. An empty list gives a page count of 0, so reason 1 sets
                        // the index to 0 and the next check raises it to 1.
                        if (currentPageIndex_Globals > globalsPageCount)
                        {
                            switch (pageIndexGreaterPageCountReason)
                            {
                                case 0:
                                    currentPageIndex_Globals = 1;
                                    break;
                                case 1:
                                    currentPageIndex_Globals = globalsPageCount;
                                    break;
                            }
                        }
                        // Catches the 0 left by the previous-page button and the 0 from an empty
                        // list. Mathf.Max keeps the result at 1 or more when the page count is 0.
                        if (currentPageIndex_Globals < 1)
                        {
                            currentPageIndex_Globals = Mathf.Max(1, globalsPageCount);
                        }

                        // Page p covers zero-based indices (p-1)*12 to p*12-1. With 30 records,
                        // page 3 takes indices 24 to 29, and the bounds check skips 30 to 35, so
                        // the last page may be short.
                        List<GameEditorMaterialInfo> currentPageGlobalsData = new List<GameEditorMaterialInfo>();
                        for (int i = 1; i <= quantityPerPage_Globals; i++)
                        {
                            int currentIndex = (currentPageIndex_Globals - 1) * quantityPerPage_Globals + i;
                            currentIndex -= 1;

                            if (currentIndex < listAll.Count)
                            {
                                currentPageGlobalsData.Add(listAll[currentIndex]);
                            }
                        }

                        // These parallel collections are indexed by position on the page. Index i
                        // in each one describes the same entry, and icons has exactly one slot per
                        // entry.
                        List<byte[]> imageDatas = new List<byte[]>();
                        List<string> thumbnailsPaths = new List<string>();
                        List<bool> systemAsset = new List<bool>();
                        List<string> globalIDS = new List<string>();
                        List<string> objectTypes = new List<string>();
                        List<string> coordinates = new List<string>();
                        Texture2D[] icons = new Texture2D[currentPageGlobalsData.Count];
                        List<string> displayNames = new List<string>();
                        // Set to false when a thumbnail download fails. In that case no views are
                        // built and the textures gathered so far are destroyed.
                        bool loadIconResult = true;
                        for (int i = 0; i < currentPageGlobalsData.Count; i++)
                        {
                            var tempData = currentPageGlobalsData[i];

                            // The first entry is the default source for file details. Only
                            // AssetBundle records may switch to another entry below.
                            SingleObjectTemplateDataInWorldMap singleObjectTemplateData = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(tempData.json);
                            SingleObjectInWorld singleObject = singleObjectTemplateData.singleObjectsData[0];

                            // Matches the stored type string against enum names; an unmatched or
                            // missing string leaves the type at None.
                            ObjectType thisObjType = ObjectType.None;
                            if (ObjectType.Stuff.ToString() == singleObject.objectType)
                            {
                                thisObjType = ObjectType.Stuff;
                            }
                            else if (ObjectType.Furniture.ToString() == singleObject.objectType)
                            {
                                thisObjType = ObjectType.Furniture;
                            }
                            else if (ObjectType.ThreeDLibrary.ToString() == singleObject.objectType)
                            {
                                thisObjType = ObjectType.ThreeDLibrary;
                            }
                            else if (ObjectType.PhotoBooth.ToString() == singleObject.objectType)
                            {
                                thisObjType = ObjectType.PhotoBooth;
                            }
                            else if (ObjectType.AssetBundle.ToString() == singleObject.objectType)
                            {
                                // AssetBundle records hold one entry per platform. The first entry
                                // whose fileName contains the platform tag is used; if none
                                // contains it, the first entry stays.
                                thisObjType = ObjectType.AssetBundle;

                                string curPlatformStr = string.Empty;
                                // Platforms not listed keep an empty tag. string.Contains("") is
                                // true, so the loop below then picks the first entry.
                                switch (Application.platform)
                                {
                                    case RuntimePlatform.WindowsPlayer:
                                        curPlatformStr = "windows";
                                        break;
                                    case RuntimePlatform.OSXPlayer:
                                        curPlatformStr = "macos";
                                        break;
                                    case RuntimePlatform.WindowsEditor:
                                        curPlatformStr = "windows";
                                        break;
                                    case RuntimePlatform.OSXEditor:
                                        curPlatformStr = "macos";
                                        break;
                                    case RuntimePlatform.Android:
                                        curPlatformStr = "android";
                                        break;
                                    case RuntimePlatform.IPhonePlayer:
                                        curPlatformStr = "ios";
                                        break;
                                    case RuntimePlatform.WebGLPlayer:
                                        curPlatformStr = "webgl";
                                        break;
                                }

                                foreach (var tempSingle in singleObjectTemplateData.singleObjectsData)
                                {
                                    if (tempSingle.fileName.Contains(curPlatformStr))
                                    {
                                        singleObject = tempSingle;

                                        break;
                                    }
                                }
                            }

                            // The record id and coordinate come from the server record; the file
                            // details come from the chosen entry.
                            string globalID = tempData.id;
                            string objectType = thisObjType.ToString();
                            string coordinate = tempData.coordinate;

                            string fileID = singleObject.fileID;
                            string displayName = singleObject.displayName;
                            string fileName = singleObject.fileName;
                            ulong fileSize = singleObject.fileSize;
                            string describe = singleObject.describe;

                            string localThumbnailDataDir = string.Empty;

                            // These four lists get one entry per page item on every path through
                            // the loop, so they stay aligned with icons.
                            globalIDS.Add(globalID);
                            objectTypes.Add(objectType);
                            coordinates.Add(coordinate);
                            displayNames.Add(displayName);
                            // An empty fileID or the marker value "00000" marks a built-in asset.
                            // It has no thumbnail path or bytes, and systemAsset keeps the later
                            // cache-writing loop away from it.
                            if (string.IsNullOrEmpty(fileID) || fileID.Equals("00000"))
                            {
                                imageDatas.Add(null);
                                thumbnailsPaths.Add(null);

                                systemAsset.Add(true);

                                if (thisObjType == ObjectType.PhotoBooth)
                                {
                                    icons[i] = photoBoothPic;
                                }
                                else
                                {
                                    icons[i] = systemAssetIconsReference.Get<Texture2D>(displayName);
                                }
                            }
                            else
                            {
                                systemAsset.Add(false);

                                // Each object type has its own cache folder, named after the user
                                // id under ConstDef.DownloadTempFilePath, and the folder is
                                // created on first use.
                                switch (thisObjType)
                                {
                                    case ObjectType.Stuff:
                                        localThumbnailDataDir = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Stuff";
                                        if (!Directory.Exists(localThumbnailDataDir))
                                        {
                                            Directory.CreateDirectory(localThumbnailDataDir);
                                        }
                                        break;
                                    case ObjectType.Furniture:
                                        localThumbnailDataDir = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Furniture";
                                        if (!Directory.Exists(localThumbnailDataDir))
                                        {
                                            Directory.CreateDirectory(localThumbnailDataDir);
                                        }
                                        break;
                                    case ObjectType.ThreeDLibrary:
                                        localThumbnailDataDir = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/ThreeDLibrary";
                                        if (!Directory.Exists(localThumbnailDataDir))
                                        {
                                            Directory.CreateDirectory(localThumbnailDataDir);
                                        }
                                        break;
                                    case ObjectType.AssetBundle:
                                        localThumbnailDataDir = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
                                        if (!Directory.Exists(localThumbnailDataDir))
                                        {
                                            Directory.CreateDirectory(localThumbnailDataDir);
                                        }
                                        break;
                                }

                                // The cached thumbnail takes the file's name with its extension
                                // swapped, so "chair.fbx" is cached as "chair.png".
                                string thumbnailPath = localThumbnailDataDir + "/" + Path.GetFileNameWithoutExtension(fileName) + ".png";
                                thumbnailsPaths.Add(thumbnailPath);

                                byte[] data = null;

                                // A cached PNG is read from disk, which saves one request per item
                                // on later refreshes.
                                if (File.Exists(thumbnailPath))
                                {
                                    data = File.ReadAllBytes(thumbnailPath);
                                }
                                else
                                {
                                    // The thumbnail flag is sent as true.ToString(), which gives
                                    // "True".
                                    string spritUrl = string.Format("https://www.worldspace.example/api/v1/game/editor/material/download?userId={0}&sessionId={1}&id={2}&thumbnail={3}",
                                        GameStart.CurrentUserId, GameStart.SessionId, fileID, true.ToString());

                                    using (UnityWebRequest spriteRequest = UnityWebRequest.Get(spritUrl))
                                    {
                                        spriteRequest.certificateHandler = new WebRequestCertHandle();
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                        spriteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                        spriteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                        spriteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                                        // A failed download usually throws from this await into
                                        // the outer catch, which shows the failure tip and refresh
                                        // panel. The result check below handles requests that
                                        // finish without throwing.
                                        await spriteRequest.SendWebRequest().ToUniTask();

                                        try
                                        {
                                            if (spriteRequest.result != UnityWebRequest.Result.Success)
                                            {
                                                Debugger.Log("全局物体下载资源库缩略图出错：" + spriteRequest.error);
                                                loadIconResult = false;
                                                // This break leaves the loop over page items, so no
                                                // later item is processed once one thumbnail fails.
                                                break;
                                            }

                                            data = spriteRequest.downloadHandler.data;
                                        }
                                        catch (Exception e)
                                        {
                                            Debugger.Log("全局物体下载资源库缩略图异常：" + e.Message);
                                            loadIconResult = false;
                                            break;
                                        }
                                    }
                                }

                                // LoadImage replaces the 150x150 starting size with the decoded
                                // image's own size.
                                Texture2D texture2D = new Texture2D(150, 150);
                                texture2D.LoadImage(data);
                                icons[i] = texture2D;

                                // The bytes are kept so that downloaded thumbnails can be written
                                // to the cache once the views exist.
                                imageDatas.Add(data);
                            }
                        }

                        // Views are built only when every icon for the page resolved.
                        if (loadIconResult)
                        {
                            for (int i = 0; i < icons.Length; i++)
                            {
                                ObjectItemInWorld objectItemInWorld = Instantiate(objectItemPrefab, content).GetComponent<ObjectItemInWorld>();
                                // Turns the stored type name back into the enum; None round-trips
                                // because it was written with ToString.
                                ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypes[i]);
                                // Hands each view its id, coordinate, type, icon and name, plus
                                // this class's observe, save and delete handlers.
                                objectItemInWorld.Init(globalIDS[i], coordinates[i], objectType,
                                    icons[i], displayNames[i], worldObjectType, null, OnClickItemObserverBtn, OnClickItemSaveBtn, OnClickItemDeleteBtn);
                                objectItemInWorlds.Add(objectItemInWorld);
                            }

                            if (globalsPageCount > 1)
                            {
                                pageIndexDisplay.gameObject.SetActive(true);
                                pageIndexDisplay.text = string.Format("{0}/{1}", currentPageIndex_Globals, globalsPageCount);
                            }
                            else
                            {
                                pageIndexDisplay.gameObject.SetActive(false);
                            }

                            // Only non-built-in entries are written. The File.Exists check skips
                            // thumbnails that came from the cache, so only fresh downloads are
                            // saved.
                            for (int i = 0; i < systemAsset.Count; i++)
                            {
                                if (!systemAsset[i])
                                {
                                    string picFilePath = thumbnailsPaths[i];
                                    if (!File.Exists(picFilePath))
                                    {
                                        File.WriteAllBytes(picFilePath, imageDatas[i]);
                                        Debugger.Log("存储缩略图数据为图片文件到本地缓存：" + Path.GetFileName(picFilePath));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Failure path: the metadata lists are cleared and every icon gathered
                            // before the failure is destroyed, so no view is built from a partial
                            // page.
                            globalIDS.Clear();
                            coordinates.Clear();
                            displayNames.Clear();
                            for (int i = 0; i < icons.Length; i++)
                            {
                                if (icons[i] != null)
                                {
                                    UnityEngine.Object.Destroy(icons[i]);
                                }
                            }
                            icons = null;

                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                            pageIndexDisplay.gameObject.SetActive(false);

                            resfreshPanel.SetActive(true);
                        }
                    }
                    else
                    {
                        // The HTTP request succeeded, but the body's status was not "200".
                        Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息服务器返回信息不正确！");

                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                        pageIndexDisplay.gameObject.SetActive(false);

                        resfreshPanel.SetActive(true);
                    }
                }
                catch (Exception e)
                {
                    Debugger.Log("解析当前用户曾经部署到服务器上的所有全局物体的信息出错: " + e.Message);

                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                    pageIndexDisplay.gameObject.SetActive(false);

                    resfreshPanel.SetActive(true);
                }
            }
            else
            {
                // Network or protocol failure of the list request, which the empty catch above let
                // fall through.
                Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息出错: " + request.error);

                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                pageIndexDisplay.gameObject.SetActive(false);

                resfreshPanel.SetActive(true);
            }
        }

        // Reached on every path of this method that does not throw outside the try blocks.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Destroys the current views and hides the failure panel before closing. The page index and
    /// page count are kept for the next Open.
    /// </summary>
    public override void Close()
    {
        AudioMgr.Ins.PlayClickAudio("Close", false);
        if (objectItemInWorlds.Count > 0)
        {
            foreach (var item in objectItemInWorlds)
            {
                item.DestroySelf();
            }
            objectItemInWorlds.Clear();
        }
        resfreshPanel.SetActive(false);
        base.Close();
    }

    /// <summary>
    /// Splits the stored coordinate on commas and swaps the first two fields before raising
    /// BtnInputSearchGeocode: "10,20,5" is sent as "20,10,5". A string with fewer than three fields
    /// throws IndexOutOfRangeException.
    /// </summary>
    private void OnClickItemObserverBtn(ObjectItemInWorld objectItemInWorld)
    {
        string[] strArray = objectItemInWorld.coordinate.Split(',');
        string lat = strArray[0];
        string lon = strArray[1];
        string height = strArray[2];

        string coordinate = lon + "," + lat + "," + height;
        EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, coordinate);
    }

    /// <summary>
    /// Saves the scene object behind a list item using its current globe position, local rotation
    /// and x scale. It sends updateInfo if the object is already deployed and addInfo if not. On
    /// success it re-keys the manager dictionaries with the returned record, clears the selection
    /// and shows a result tip.
    /// </summary>
    private async void OnClickItemSaveBtn(ObjectItemInWorld objectItemInWorld)
    {
        AudioMgr.Ins.PlayClickAudio("Click", false);

        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading data .....");

        bool result = false;

        // Only items whose global id maps to a loaded scene object can be saved. Other items fail
        // at once, and this branch closes the wait hint itself.
        if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(objectItemInWorld.globalID))
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            return;
        }

        ObjectCtrl thisObjCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID];

        double lon = 0;
        double lat = 0;
        double height = 0;

        // CesiumGlobeAnchor.longitudeLatitudeHeight holds longitude in x, latitude in y and height
        // in z.
        CesiumGlobeAnchor thisObjCesiumGlobeAnchor = thisObjCtrl.gameObject.GetComponent<CesiumGlobeAnchor>();
        lon = thisObjCesiumGlobeAnchor.longitudeLatitudeHeight.x;
        lat = thisObjCesiumGlobeAnchor.longitudeLatitudeHeight.y;
        height = thisObjCesiumGlobeAnchor.longitudeLatitudeHeight.z;

        SingleObjectTemplateDataInWorldMap curPlayerObjData = new SingleObjectTemplateDataInWorldMap();
        // AssetBundle objects store one entry per file in fileDataList, and each entry carries the
        // same transform data. Other types store a single entry.
        if (thisObjCtrl.objectType == ObjectType.AssetBundle)
        {
            foreach (var tempData in thisObjCtrl.fileDataList)
            {
                SingleObjectInWorld singleObjectInWorld = new SingleObjectInWorld();
                singleObjectInWorld.fileID = tempData.id;
                singleObjectInWorld.fileName = tempData.fileName;
                singleObjectInWorld.displayName = tempData.name;
                singleObjectInWorld.fileSize = tempData.fileSize;
                singleObjectInWorld.objectType = thisObjCtrl.objectType.ToString();
                singleObjectInWorld.describe = tempData.description;

                singleObjectInWorld.rotaData.rotaX = thisObjCtrl.transform.localEulerAngles.x;
                singleObjectInWorld.rotaData.rotaY = thisObjCtrl.transform.localEulerAngles.y;
                singleObjectInWorld.rotaData.rotaZ = thisObjCtrl.transform.localEulerAngles.z;

                // Only the x component of the local scale is saved.
                singleObjectInWorld.scale = thisObjCtrl.transform.localScale.x;

                curPlayerObjData.singleObjectsData.Add(singleObjectInWorld);
            }
        }
        else
        {
            SingleObjectInWorld singleObjectInWorld = new SingleObjectInWorld();
            singleObjectInWorld.fileID = thisObjCtrl.fileID;
            singleObjectInWorld.fileName = thisObjCtrl.fileName;
            singleObjectInWorld.displayName = thisObjCtrl.spaceObjName;
            singleObjectInWorld.fileSize = thisObjCtrl.fileSize;
            singleObjectInWorld.objectType = thisObjCtrl.objectType.ToString();
            singleObjectInWorld.describe = thisObjCtrl.describe;

            singleObjectInWorld.rotaData.rotaX = thisObjCtrl.transform.localEulerAngles.x;
            singleObjectInWorld.rotaData.rotaY = thisObjCtrl.transform.localEulerAngles.y;
            singleObjectInWorld.rotaData.rotaZ = thisObjCtrl.transform.localEulerAngles.z;

            singleObjectInWorld.scale = thisObjCtrl.transform.localScale.x;

            curPlayerObjData.singleObjectsData.Add(singleObjectInWorld);
        }

        // Invariant culture keeps '.' as the decimal mark, so 120.5 is never written as "120,5",
        // which would clash with the comma separator.
        string coordinate = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", lon, lat, height);

        GlobalObjectsInWorldNetData globalObjectsInWorldNetData = null;

        // Indexing TypeOfAllGlobalObjects throws KeyNotFoundException if the object has no entry;
        // that happens outside the try blocks below.
        if (ObjectInWorldType.Deployed == LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[thisObjCtrl])
        {
            try
            {
                // Finds the server record by searching for the dictionary key whose value is this
                // object.
                GameEditorMaterialInfo gameEditorMaterialInfo = null;
                foreach (var tempData in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                {
                    if (thisObjCtrl == tempData.Value)
                    {
                        gameEditorMaterialInfo = tempData.Key;
                        break;
                    }
                }

                string url = "https://www.worldspace.example/api/v1/game/editor/material/updateInfo";

                // materialId comes from the first entry; the whole entry list is sent as JSON.
                Dictionary<string, string> form = new Dictionary<string, string>()
                    {
                        { "id", gameEditorMaterialInfo.id},
                        { "userId",GameStart.CurrentUserId },
                        { "sessionId",GameStart.SessionId },
                        { "materialId",curPlayerObjData.singleObjectsData.First().fileID },
                        { "json", JsonConvert.SerializeObject(curPlayerObjData) },
                        { "coordinate", coordinate }
                    };

                using (var request = UnityWebRequest.Post(url, form))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                    await request.SendWebRequest().ToUniTask();
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                        globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);

                        if (globalObjectsInWorldNetData.status == "200")
                        {
                            result = true;

                            // The old record is removed from both dictionaries on success. The
                            // returned record is then added at the lines after this try, and
                            // Dictionary.Add would throw if the same key were still present.
                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(gameEditorMaterialInfo);
                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(gameEditorMaterialInfo.id);

                            Debugger.Log("解析返回信息成功成功！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " + request.error);
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " + e.Message);
            }

            // The manager dictionaries change only after a confirmed "200" status; a failed update
            // leaves them as they were.
            if (result)
            {
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[thisObjCtrl] = ObjectInWorldType.Deployed;
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(globalObjectsInWorldNetData.data, thisObjCtrl);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(globalObjectsInWorldNetData.data.id, thisObjCtrl);

                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);

                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                Debugger.Log("更新一个全局游戏物体的信息到服务器成功！");

                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Successfully !");
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Failed !");
            }
        }
        else
        {
            // Not deployed yet: the object is sent to addInfo without a record id, and the server
            // returns the new record.
            try
            {
                string url = "https://www.worldspace.example/api/v1/game/editor/material/addInfo";

                Dictionary<string, string> form = new Dictionary<string, string>()
                    {
                        { "userId",GameStart.CurrentUserId },
                        { "sessionId",GameStart.SessionId },
                        { "materialId",curPlayerObjData.singleObjectsData.First().fileID },
                        { "json", JsonConvert.SerializeObject(curPlayerObjData) },
                        { "coordinate", coordinate }
                    };

                using (var request = UnityWebRequest.Post(url, form))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                    await request.SendWebRequest().ToUniTask();
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("添加一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                        globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);

                        if (globalObjectsInWorldNetData.status == "200")
                        {
                            result = true;

                            Debugger.Log("解析返回信息成功成功！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("添加一个全局游戏物体的信息到服务器网络出错: " + request.error);
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogError("添加一个全局游戏物体的信息到服务器出错: " + e.Message);
            }

            if (result)
            {
                // Passes the new server id and user id to the object's GlobalObjectItem component.
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID].gameObject.GetComponent<GlobalObjectItem>().Init(globalObjectsInWorldNetData.data.id, globalObjectsInWorldNetData.data.userId);

                // The object moves from the local collection to the server collections, keyed by
                // both the returned record and its id.
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[thisObjCtrl] = ObjectInWorldType.Deployed;
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(globalObjectsInWorldNetData.data, thisObjCtrl);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(globalObjectsInWorldNetData.data.id, thisObjCtrl);
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(thisObjCtrl);

                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);

                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;

                Debugger.Log("添加一个全局游戏物体的信息到服务器成功！");

                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Successfully !");
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
            }
        }

        // Closes the wait hint on both the update and add paths; the early return above closes it
        // on its own.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Deletes the record behind a list item. If the item's id maps to a loaded scene object,
    /// deployed objects are deleted on the server and undeployed ones only locally, and then the
    /// scene object is removed. Otherwise only the server record is deleted. Each success sets the
    /// clamp mode to 1 and refreshes the list.
    /// </summary>
    private async void OnClickItemDeleteBtn(ObjectItemInWorld objectItemInWorld)
    {
        AudioMgr.Ins.PlayClickAudio("Click", false);

        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Deleting GlobalObject .....");

        bool result = false;

        if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(objectItemInWorld.globalID))
        {
            ObjectCtrl thisObjCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID];

            // Deployed objects need a server delete first; result stays false if that fails, and
            // nothing local is touched.
            if (ObjectInWorldType.Deployed == LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[thisObjCtrl])
            {
                Debugger.Log("被删除物体存在于服务器，需删除服务器数据");

                GameEditorMaterialInfo gameEditorMaterialInfo = null;
                foreach (var tempData in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                {
                    if (thisObjCtrl == tempData.Value)
                    {
                        gameEditorMaterialInfo = tempData.Key;
                        break;
                    }
                }
                // If no record maps to this object, no request is sent, result stays false and the
                // failure tip is shown.
                if (null == gameEditorMaterialInfo)
                {
                    Debugger.Log("获取该物体对应的全局物体记录信息失败，内容为null！");
                }
                else
                {
                    string url = "https://www.worldspace.example/api/v1/game/editor/material/deleteInfo";

                    Dictionary<string, string> form = new Dictionary<string, string>()
                    {
                        { "userId",GameStart.CurrentUserId },
                        { "sessionId",GameStart.SessionId },
                        { "id",gameEditorMaterialInfo.id },
                    };

                    try
                    {

                        using (var request = UnityWebRequest.Post(url, form))
                        {
                            request.certificateHandler = new WebRequestCertHandle();
                            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            request.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                            await request.SendWebRequest().ToUniTask();
                            if (request.result == UnityWebRequest.Result.Success)
                            {
                                Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                                GlobalObjectsInWorldNetData globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);

                                if (globalObjectsInWorldNetData.status == "200")
                                {
                                    result = true;

                                    // The record is removed from both server dictionaries only
                                    // after the server confirms with status "200".
                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(gameEditorMaterialInfo);
                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(gameEditorMaterialInfo.id);

                                    Debugger.Log("被选中的全局物体从服务器删除成功！");
                                }
                                else
                                {
                                    Debugger.LogError("被选中的全局物体从服务器删除失败！");
                                }
                            }
                            else
                            {
                                Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " + request.error);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogError("删除一个全局游戏物体时出错: " + e.Message);
                    }

                }
            }
            else
            {
                // The object was never saved to the server, so removing it from the local
                // collection is enough.
                result = true;
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(thisObjCtrl);
                Debugger.Log("被删除物体未在服务器保存，可直接删除");
            }

            if (result)
            {
                // Makes the next refresh clamp to the new last page. Deleting the only item on
                // page 3 of 3 leaves 2 pages, and the index moves from 3 to 2 instead of wrapping
                // to 1.
                pageIndexGreaterPageCountReason = 1;

                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;

                // Removes the object from the type map and from each GameMgr dictionary keyed by
                // its objInWorldId before destroying it, so nothing keeps a destroyed object.
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(thisObjCtrl);
                if (GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(thisObjCtrl.objInWorldId))
                {
                    GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(thisObjCtrl.objInWorldId);
                }
                if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(thisObjCtrl.objInWorldId))
                {
                    GameMgr.Ins.photoBoothObjsInWorldDict.Remove(thisObjCtrl.objInWorldId);
                }
                if (GameMgr.Ins.objsInWorldDict.ContainsKey(thisObjCtrl.objInWorldId))
                {
                    GameMgr.Ins.objsInWorldDict.Remove(thisObjCtrl.objInWorldId);
                }
                Destroy(thisObjCtrl.gameObject);
                Destroy(objectItemInWorld.gameObject);

                Debugger.Log("被选中的全局物体从本地删除成功！");
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Successfully !");

                // Rebuilds the list from the server, so the deleted entry disappears and the page
                // index is clamped.
                RefreshGlobalsPanel();
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Failed !");
            }
        }
        else
        {
            // No loaded scene object matches this id, so only the server record is deleted, using
            // the item's own global id.
            string url = "https://www.worldspace.example/api/v1/game/editor/material/deleteInfo";

            Dictionary<string, string> form = new Dictionary<string, string>()
            {
                { "userId",GameStart.CurrentUserId },
                { "sessionId",GameStart.SessionId },
                { "id",objectItemInWorld.globalID },
            };

            try
            {
                using (var request = UnityWebRequest.Post(url, form))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                    await request.SendWebRequest().ToUniTask();
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + request.downloadHandler.text);

                        GlobalObjectsInWorldNetData globalObjectsInWorldNetData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);

                        if (globalObjectsInWorldNetData.status == "200")
                        {
                            result = true;

                            Debugger.Log("被选中的全局物体从服务器删除成功！");
                        }
                        else
                        {
                            Debugger.LogError("被选中的全局物体从服务器删除失败！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " + request.error);
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogError("删除一个全局游戏物体时出错: " + e.Message);
            }

            if (result)
            {
                pageIndexGreaterPageCountReason = 1;

                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;

                // Only the list view is destroyed here, since there is no scene object to remove.
                Destroy(objectItemInWorld.gameObject);

                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Successfully !");

                RefreshGlobalsPanel();
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Failed !");
            }
        }

        // Closes the wait hint on both delete paths, whether they succeeded or failed.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }
}
