/*
 * Shows, in a Unity UI panel, the objects placed in the world, and lets the user view, save or
 * delete each one. The worldObjectType field picks one of three sources: a server-paged list of
 * every user's objects, the current user's list paged here at twelve per page, or the
 * nearby-object dictionary kept by GameMgr. Each refresh downloads or reads cached thumbnails,
 * then fills pooled list items keyed by object id, and each item's buttons call back into the
 * observe, save and delete handlers. Those handlers update the shared
 * LocalData/GlobalObjectInWorldManagerCom dictionaries and the server, then refresh the list. The
 * page and refresh buttons are disabled while a load runs and re-enabled when it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using Battlehub.RTHandles;
using System.Linq;
using CesiumForUnity;
using AYellowpaper.SerializedCollections;

/// <summary>
/// Panel component for one tab of the world-object browser. It owns a pool of list-item GameObjects
/// (objectItemInWorldsDict) keyed by object id; items are reused across pages and refreshes by
/// hiding and re-showing them, and are destroyed only when their object is deleted. Paging state
/// (pageCount, currPageIndex, pageIndexGreaterPageCountReason) is shared by the All and My refresh
/// paths and by the button handlers.
/// </summary>
public class WorldObjectContent : MonoBehaviour
{
    /// <summary>
    /// Selects the data source used by OnEnable and the button handlers: AllObejcts uses
    /// server-side paging, MyObejcts pages locally, NearbyObejcts reads GameMgr's nearby
    /// dictionary. It is also passed to every item's Init.
    /// </summary>
    public WorldObjectType worldObjectType = WorldObjectType.AllObejcts;

    /// <summary>
    /// Total pages from the last successful All or My refresh; the page buttons wrap currPageIndex
    /// within 1..pageCount.
    /// </summary>
    private int pageCount = 1;//页数
    /// <summary>
    /// One-based current page. It survives disable/enable, so reopening the panel reloads the same
    /// page.
    /// </summary>
    private int currPageIndex = 1;//当前页码

    /// <summary>
    /// Built-in icons searched by texture name against displayName in the nearby list, for objects
    /// whose fileID equals the fixed system marker.
    /// </summary>
    public List<Texture2D> photoBoothTexture2DsList = new List<Texture2D>();

    /// <summary>
    /// Built-in icons searched by texture name in the nearby list, for objects with an empty
    /// fileID; unmatched names fall back to defaultTexture2D.
    /// </summary>
    public List<Texture2D> stuff_FurnitureTexture2DsList = new List<Texture2D>();

    /// <summary>
    /// Holds a ReferenceCollector whose entries are looked up by displayName to get icons for
    /// system assets in the All and My lists.
    /// </summary>
    public GameObject systemAssetIconsContainer;
    /// <summary>
    /// Cached in Awake so the All and My refreshes can resolve system icons without repeated
    /// GetComponent calls.
    /// </summary>
    private ReferenceCollector systemAssetIconsReference;

    /// <summary>
    /// List-item template; it must carry an ObjectItemInWorld component, because each refresh calls
    /// GetComponent&lt;ObjectItemInWorld&gt;() on every instance.
    /// </summary>
    public GameObject objectItemPrefab;

    /// <summary>
    /// Parent for instantiated list items; OnEnable uses its child count to decide whether to show
    /// the loading indicator.
    /// </summary>
    public RectTransform content;

    /// <summary>
    /// Shows "current/total" and is only visible when the last successful refresh found more than
    /// one page; failures hide it.
    /// </summary>
    public Text pageIndexDisplay;

    public Button lastPageBtn;

    public Button nextPageBtn;

    /// <summary>
    /// Failure panel shown when a list refresh fails; OnDisable hides it again.
    /// </summary>
    public GameObject resfreshPanel;
    /// <summary>
    /// Retries the current tab's refresh without changing the page index.
    /// </summary>
    public Button refreshBtn;
    /// <summary>
    /// Loading indicator shown while a refresh is in progress and hidden when it ends.
    /// </summary>
    public GameObject refreshObj;

    //物体对象模型对象池字典
    public SerializedDictionary<string, GameObject> objectItemInWorldsDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Item count from the last refresh. In the All tab this is the number of records on the
    /// returned page; in the My tab it is the length of the whole list.
    /// </summary>
    private int TotalCount_Globals = 0; // 全局物体总数
    /// <summary>
    /// Page size used only by the My tab, which slices the full server list locally; the All tab
    /// takes its page size from the server response.
    /// </summary>
    private const int quantityPerPage_Globals = 12; // 每页显示数量
    //byte类型的值为0代表页码值大于等于总页数时强制将页码值初始化为1
    //byte类型的值为1代表页码值大于等于总页数时强制将页码值初始化为总页数
    private byte pageIndexGreaterPageCountReason = 0;

    /// <summary>
    /// Fallback icon for PhotoBooth system assets, failed or missing thumbnails, and unmatched
    /// nearby icons.
    /// </summary>
    public Texture2D defaultTexture2D;

    /// <summary>
    /// Wires the three buttons once per component lifetime. Because Awake runs before the first
    /// OnEnable, systemAssetIconsReference is ready before any refresh needs it.
    /// </summary>
    private void Awake()
    {
        // If the container has no ReferenceCollector this is null, and system-asset icon lookups
        // during the All and My refreshes would then throw.
        systemAssetIconsReference = systemAssetIconsContainer.GetComponent<ReferenceCollector>();
        // 上一页按钮添加点击监听
        lastPageBtn.onClick.AddListener(OnClicklastPageBtn);
        // 下一页按钮添加点击监听
        nextPageBtn.onClick.AddListener(OnClicknextPageBtn);
        refreshBtn.onClick.AddListener(OnClickRefreshBtn);
    }
    /// <summary>
    /// Runs each time the panel is shown. It clears the current selection and closes the space-info
    /// UI, then starts the refresh for the active tab. Refreshes are async void, so OnEnable
    /// returns before loading finishes, and the page index kept from earlier visits decides which
    /// page is requested.
    /// </summary>
    private void OnEnable()
    {
        // Resets the shared selection state so no world object stays selected while the list is
        // open.
        LocalData.currSelectedObj = null;
        LocalData.isClickObject = false;
        // Closes the space-info panel only if it is open; Close is not called when GetUI returns
        // null.
        UISetSpaceInfo  uiSetSpaceInfo=UIMgr.Ins.GetUI<UISetSpaceInfo>();
        if (uiSetSpaceInfo!=null)
        {
            UIMgr.Ins.Close(UIType.UISetSpaceInfo);
        }
        // An empty content means nothing has been loaded yet, so the spinner is shown. When pooled
        // items already exist they stay visible until the refresh hides or replaces them.
        if (content.transform.childCount == 0)
        {
            refreshObj.SetActive(true);
        }
        else
        {
            refreshObj.SetActive(false);
        }

        // Only the All tab disables the page buttons here; its refresh re-enables them when it
        // finishes.
        if (worldObjectType == WorldObjectType.AllObejcts)
        {
            //这两行是初始化显示界面时避免在初始化界面时点击上一页下一页按钮产生混乱
            lastPageBtn.interactable = false;
            nextPageBtn.interactable = false;

            // Requests the page stored in currPageIndex, 1 on first open.
            RefreshAllObjectsInWorldPanel(currPageIndex);
        }
        if (worldObjectType == WorldObjectType.MyObejcts)
        {
            RefreshMyObjectsInWorldPanel();
        }
        if (worldObjectType == WorldObjectType.NearbyObejcts)
        {
            RefreshNearbyObjectsInWorldPanel();
        }
    }





    /// <summary>
    /// Moves back one page, wrapping from page 1 to the last page, then hides all pooled items and
    /// reloads. With pageCount 3, pressing it on page 1 gives page 3. Only the All and My tabs are
    /// reloaded by this handler.
    /// </summary>
    private void OnClicklastPageBtn()
    {
        //点击上一页按钮时先将上一页下一页交互这两个按钮设置为不可交互，目的是为了加载期间避免点击上一页下一页按钮产生混乱
        lastPageBtn.interactable = false;
        nextPageBtn.interactable = false;
        // Reason 0 makes a refresh that finds currPageIndex past the new page count jump to page 1
        // rather than clamp to the last page.
        pageIndexGreaterPageCountReason = 0;
        currPageIndex--;
        // Wrap-around: stepping back from the first page lands on pageCount.
        if (currPageIndex < 1)
        {
            currPageIndex = pageCount;
        }
        pageIndexDisplay.text = string.Format("{0}/{1}", currPageIndex, pageCount);

        // Hides every pooled item so entries from the old page do not mix with the new page while
        // it loads; the refresh re-activates the ones it needs.
        if (objectItemInWorldsDict.Count > 0)
        {
            //先隐藏当前所有物体展示图
            foreach (KeyValuePair<string,GameObject> pair in objectItemInWorldsDict)
            {
                GameObject go = pair.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
        // Shows the spinner; the refresh methods hide it when they finish.
        refreshObj.SetActive(true);

        // The All tab passes the new index to the server request; the My tab reads currPageIndex
        // directly when slicing its list.
        if (worldObjectType == WorldObjectType.AllObejcts)
        {
            RefreshAllObjectsInWorldPanel(currPageIndex);
        }
        if (worldObjectType == WorldObjectType.MyObejcts)
        {
            RefreshMyObjectsInWorldPanel();
        }
    }
    /// <summary>
    /// Moves forward one page, wrapping from the last page back to page 1. With pageCount 3,
    /// pressing it on page 3 gives page 1. Like the previous-page handler, it hides all items and
    /// reloads only the All or My tab.
    /// </summary>
    private void OnClicknextPageBtn()
    {
        //点击下一页按钮时先将上一页下一页交互这两个按钮设置为不可交互，目的是为了加载期间避免点击上一页下一页按钮产生混乱
        lastPageBtn.interactable = false;
        nextPageBtn.interactable = false;
        // Reset to the wrap-to-first rule; a delete sets it to 1 to clamp instead.
        pageIndexGreaterPageCountReason = 0;
        currPageIndex++;
        // Wrap-around: stepping past pageCount returns to the first page.
        if (currPageIndex > pageCount)
        {
            currPageIndex = 1;
        }
        pageIndexDisplay.text = string.Format("{0}/{1}", currPageIndex, pageCount);
        if (objectItemInWorldsDict.Count>0)
        {
            //先隐藏所有当前物体展示图
            foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
            {
                GameObject go = pair.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
        refreshObj.SetActive(true);

        if (worldObjectType == WorldObjectType.AllObejcts)
        {
            RefreshAllObjectsInWorldPanel(currPageIndex);
        }
        if (worldObjectType == WorldObjectType.MyObejcts)
        {
            RefreshMyObjectsInWorldPanel();
        }
    }
    /// <summary>
    /// Reloads the current page after a failure or on demand. It leaves currPageIndex and the clamp
    /// reason untouched, and only the All and My tabs are reloaded.
    /// </summary>
    private void OnClickRefreshBtn()
    {
        //点击刷新按钮时先将上一页下一页交互这两个按钮设置为不可交互，目的是为了加载期间避免点击上一页下一页按钮产生混乱
        lastPageBtn.interactable = false;
        nextPageBtn.interactable = false;
        if (objectItemInWorldsDict.Count > 0)
        {
            //先隐藏所有当前物体展示图
            foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
            {
                GameObject go = pair.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
        refreshObj.SetActive(true);

        if (worldObjectType == WorldObjectType.AllObejcts)
        {
            RefreshAllObjectsInWorldPanel(currPageIndex);
        }
        if (worldObjectType == WorldObjectType.MyObejcts)
        {
            RefreshMyObjectsInWorldPanel();
        }
    }

    /// <summary>
    /// 刷新所有玩家曾经部署到世界中的所有全局物体信息面板，参数只对翻页后刷新物体列表时起作用
    /// </summary>
    async private void RefreshAllObjectsInWorldPanel(int pageIndex)
    {        
        // Refreshes the All tab: fetches one server page of every user's placed objects, builds
        // one thumbnail per record (built-in icon, local cache, or download), fills pooled list
        // items, and writes newly downloaded thumbnails to the cache. The page buttons are
        // re-enabled and the spinner hidden once the method finishes; a thrown exception skips
        // that step. Any tip left over from an earlier operation is closed first so it does not
        // overlap the results.
        UIMgr.Ins.Close(UIType.UIAnimTip2D);

        // The page index travels as a query parameter; paging for this tab is done by the server,
        // which also returns the page size.
        string url = $"https://www.calrinia.example/api/v1/game/editor/material/searchAllUsersInfo?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&page={pageIndex}";
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            // Every request in this class uses the same certificate handler and header set, and
            // sends the auth header computed by CommonFunction.RSAEncrypt from the NetData key
            // fields.
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            // UniTask's ToUniTask throws UnityWebRequestException for failed requests; catching it
            // lets request.result below decide between the success and failure branches.
            try
            {
                await request.SendWebRequest().ToUniTask();
            }
            catch (UnityWebRequestException)
            {
            }

            // Three outcomes: transport failure (else at the bottom), a reply whose status is not
            // "200", or success. Both failures show a tip, hide the page label and show the
            // refresh panel.
            if (request.result == UnityWebRequest.Result.Success)
            {
                // 获取后台返回的结果
                string result = request.downloadHandler.text;
                Debugger.Log("获取所有用户曾经部署到服务器上的所有全局物体的信息成功：" + result);

                // The response wraps paging info (currentPage, total, pageSize) and a list of
                // material records whose json field holds a serialized
                // SingleObjectTemplateDataInWorldMap.
                GetAllObjectsInWorldNetData getAllObjectsInWorlddata = JsonConvert.DeserializeObject<GetAllObjectsInWorldNetData>(result);

                // The status is compared as a string, so a numeric status in the JSON only matches
                // if it deserializes to the text "200".
                if (getAllObjectsInWorlddata.status == "200")
                {
                    int currentPage=getAllObjectsInWorlddata.data.currentPage;
                    int total = getAllObjectsInWorlddata.data.total;
                    int pageSize = getAllObjectsInWorlddata.data.pageSize;
                    // The page count is rounded up. Example: total 25 and pageSize 12 give 25/12 ≈
                    // 2.08, which rounds to 3 pages; total 24 gives exactly 2.
                    pageCount = Mathf.CeilToInt((float)total / pageSize);
                    Debugger.Log("All objects pageCount====="+ pageCount);

                    Debugger.Log("开始生成全局物体列表！");
                    List<GameEditorMaterialInfoVO> serverDataItems = getAllObjectsInWorlddata.data.materialInfoVO;
                    

                    // Counts only the records returned for this page, not the server-wide total.
                    TotalCount_Globals = serverDataItems.Count;
                    Debugger.Log(string.Format("服务器返回的全局物体总数量：{0}", TotalCount_Globals));
                    Debugger.Log(string.Format("服务器返回的全局物体总页数：{0}", pageCount));
                    // Logs the first display name of each record; every record's json is parsed
                    // again in the loop below.
                    foreach (GameEditorMaterialInfoVO gameEditorMaterialInfoVO in serverDataItems)
                    {
                        SingleObjectTemplateDataInWorldMap sotd = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(gameEditorMaterialInfoVO.json);
                        Debugger.Log(sotd.singleObjectsData[0].displayName);
                    }

                    //以下流程是不进行页码的数据缓存，直接每次刷新时都重新加载UI界面并从服务器请求数据缓存到本地后再读取本地缓存文件（PNG图片文件）
                    //当页码范围发生变化时需要将页码值重置（例如最后页有1000个物体，最后一页页码为100，这时如果在第100页删除了一个物体，那么最后一页（100）页数据就无效了，所以要将当前页码重置为pageCount总数）
                    if (currPageIndex > pageCount)
                    {
                        // Only reached when the current page no longer exists after the count
                        // changes. Reason 0 (set by page buttons) goes to page 1; reason 1 (set
                        // after a delete) goes to the new last page. Example: on page 3 of 3,
                        // deleting the last item there leaves pageCount 2, so reason 1 sets
                        // currPageIndex to 2.
                        switch (pageIndexGreaterPageCountReason)
                        {
                            case 0:
                                currPageIndex = 1;
                                break;
                            case 1:
                                currPageIndex = pageCount;
                                break;
                        }
                    }
                    // Guard for an index below 1, which the page handlers can produce when
                    // pageCount is 0.
                    if (currPageIndex < 1)
                    {
                        currPageIndex = pageCount;
                    }
                    //请求当前页所有全局物体缩略图数据并缓存到本地，已有数据则读取本地缓存
                    List<byte[]> imageDatas = new List<byte[]>();//表示某一物体通过下载服务器或已有图片获取到的图片二进制数据
                    // The following lists are parallel, one entry per record at index i: every
                    // branch of the loop adds exactly one entry to each list, so index i refers to
                    // the same object in all of them.
                    List<string> thumbnailsPaths = new List<string>();//表示某一物体缩略图资源在本地缓存的路径
                    List<bool> systemAsset = new List<bool>();//表示物体缩略图是否为系统图标类型（只记录数据，作用为下载完缩略图后判断是否要存储图片文件，决定拷贝数据并存储图片文件的操作是否被执行）
                    List<string> globalIDS = new List<string>();//表示物体的个数节点
                    List<string> objectTypes = new List<string>();//表示物体的类型
                    List<string> coordinates = new List<string>();//表示物体的坐标
                    // Sized to the record count so icons[i] lines up with the parallel lists.
                    Texture2D[] icons = new Texture2D[serverDataItems.Count];//表示物体的信息面板值显示的缩略图
                    List<string> displayNames = new List<string>();//表示物体的显示名称
                    // Read after the loop to choose between building the list and the failure
                    // branch that destroys the icons.
                    bool AllDownLoadSuccess = true;//全局物体记录是否全部下载成功了

                    // Builds display data for each returned record. The thumbnail downloads are
                    // awaited one after another, so a page with many uncached thumbnails loads
                    // serially.
                    for (int i = 0; i < serverDataItems.Count; i++)
                    {
                        GameEditorMaterialInfoVO materialInfoVO = serverDataItems[i];
                        // Each record carries its own template JSON; the first entry is the
                        // default description of the object.
                        SingleObjectTemplateDataInWorldMap singleObjectTemplateDataInWorldMap = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(materialInfoVO.json);
                        SingleObjectInWorld singleObject = singleObjectTemplateDataInWorldMap.singleObjectsData[0];

                        // The type string is matched against the enum names; a string that matches
                        // none leaves ObjectType.None.
                        ObjectType objectType = ObjectType.None;
                        if (singleObject.objectType == ObjectType.Stuff.ToString())
                        {
                            objectType = ObjectType.Stuff;
                        }
                        else if (singleObject.objectType == ObjectType.Furniture.ToString())
                        {
                            objectType = ObjectType.Furniture;
                        }
                        else if (singleObject.objectType == ObjectType.Chair.ToString())
                        {
                            objectType = ObjectType.Chair;
                        }
                        else if (singleObject.objectType == ObjectType.ThreeDLibrary.ToString())
                        {
                            objectType = ObjectType.ThreeDLibrary;
                        }
                        else if (singleObject.objectType == ObjectType.PhotoBooth.ToString())
                        {
                            objectType = ObjectType.PhotoBooth;
                        }
                        else if (singleObject.objectType == ObjectType.AssetBundle.ToString())
                        {
                            // Asset-bundle objects store one entry per build platform; the
                            // platform mark selects the entry whose file name contains it. Editor
                            // and player builds of the same OS share a mark.
                            objectType = ObjectType.AssetBundle;
                            string mark = string.Empty;
                            RuntimePlatform platform = Application.platform;
                            switch (platform)
                            {
                                case RuntimePlatform.WindowsPlayer:
                                    mark = "windows";
                                    break;
                                case RuntimePlatform.OSXPlayer:
                                    mark = "macos";
                                    break;
                                case RuntimePlatform.WindowsEditor:
                                    mark = "windows";
                                    break;
                                case RuntimePlatform.OSXEditor:
                                    mark = "macos";
                                    break;
                                case RuntimePlatform.Android:
                                    mark = "android";
                                    break;
                                case RuntimePlatform.IPhonePlayer:
                                    mark = "ios";
                                    break;
                                case RuntimePlatform.WebGLPlayer:
                                    mark = "webgl";
                                    break;
                                default:
                                    break;
                            }
                            // The first entry whose fileName contains the mark wins; if none
                            // matches, singleObject keeps the first entry.
                            foreach (SingleObjectInWorld item in singleObjectTemplateDataInWorldMap.singleObjectsData)
                            {
                                if (item.fileName.Contains(mark))
                                {
                                    singleObject = item;
                                    break;
                                }
                            }
                        }

                        // The record id, not the file id, is the key used for pooling and for the
                        // save and delete lookups.
                        string globalID = materialInfoVO.id;//表示物体的全局GUID
                        string objectType_Qi = objectType.ToString();//表示物体的类型
                        string coordinate = materialInfoVO.coordinate;//表示物体的坐标
                        string fileID = singleObject.fileID;//表示物体的fileID（若在服务器上可在资源库搜索到，通过这个ID可以下载资源）
                        string displayName = singleObject.displayName;//表示物体的显示名称
                        string fileName = singleObject.fileName;//表示物体的资源文件名称
                        ulong fileSize = singleObject.fileSize;//表示物体的资源文件大小
                        string describe = singleObject.describe;//表示物体的物体描述
                        string objectId = string.Empty;//表示物体的资源库用戶ID
                        string objectName = string.Empty;//表示物体的资源库用戶名称


                        // These four lists feed ObjectItemInWorld.Init after the loop.
                        globalIDS.Add(globalID);
                        objectTypes.Add(objectType_Qi);
                        coordinates.Add(coordinate);
                        displayNames.Add(displayName);


                        // An empty fileID or the fixed system marker means the icon ships with the
                        // client, so no download or cache file is involved and the path and image
                        // slots are filled with null.
                        if (string.IsNullOrEmpty(fileID) || fileID.Equals("00000"))//表示为系统资产库默认自带资产，不用走下载流程（系统默认为00000就是未作为User资产上传到服务器的系统物体）
                        {
                            imageDatas.Add(null);
                            thumbnailsPaths.Add(null);
                            systemAsset.Add(true);
                            if (objectType == ObjectType.PhotoBooth)
                            {
                                icons[i] = defaultTexture2D;
                            }
                            else
                            {
                                // System icons are found by display name in the
                                // ReferenceCollector; PhotoBooth uses defaultTexture2D instead.
                                icons[i] = systemAssetIconsReference.Get<Texture2D>(displayName);
                            }
                        }
                        else//表示为User工程里的附属资产
                        {
                            // User assets go through the per-user, per-type thumbnail cache below.
                            systemAsset.Add(false);
                            string cacheFolderPath = string.Empty;

                            Debugger.Log("objectType_Qi======================="+ objectType.ToString());
                            // Builds the cache folder
                            // DownloadTempFilePath/UserCahceData/<userId>/<type folder> and
                            // creates it if needed, so the later File.WriteAllBytes has a
                            // directory to write into.
                            switch (objectType)
                            {
                                case ObjectType.Stuff:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Stuff";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.Furniture:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Furniture";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.Chair:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Chair";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.ThreeDLibrary:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/ThreeDLibrary";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.PhotoBooth:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/PhotoBooth";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.AssetBundle:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                            }


                            // A second existence check after the switch, which also covers types
                            // that the switch does not handle.
                            if (!Directory.Exists(cacheFolderPath))//建议存储，如果文件夹不存在就创建文件夹
                            {
                                Directory.CreateDirectory(cacheFolderPath);
                            }
                            // The thumbnail is named after the asset file with its extension
                            // swapped: fileName "chair01.fbx" is cached as
                            // ".../Model3D_Chair/chair01.png".
                            string thumbnailsPath = cacheFolderPath+"/"+Path.GetFileNameWithoutExtension(fileName)+".png";
                            thumbnailsPaths.Add(thumbnailsPath);
                            byte[] imageData = null;
                            // A cache hit skips the network; the cached bytes are used as they
                            // are.
                            if (File.Exists(thumbnailsPath))//如果本地已存在该缩略图
                            {
                                imageData = File.ReadAllBytes(thumbnailsPath);
                            }
                            else
                            {
                                // The thumbnail is downloaded with the asset's fileID and
                                // thumbnail=True, which is what true.ToString() produces.
                                string postUrl_s = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileID + "&thumbnail=" + true.ToString();
                                
                                Debugger.Log("postUrl======== id=" + fileID);
                                try
                                {
                                    using (UnityWebRequest spriteRequest = UnityWebRequest.Get(postUrl_s))
                                    {
                                        spriteRequest.certificateHandler = new WebRequestCertHandle();
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                        spriteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                        spriteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                        spriteRequest.SetRequestHeader("content-type", "application/json");
                                        spriteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                        spriteRequest.useHttpContinue = false;
                                        // This await sits inside the try, so a thrown
                                        // UnityWebRequestException is caught below and imageData
                                        // stays null.
                                        await spriteRequest.SendWebRequest().ToUniTask();

                                        if (spriteRequest.result == UnityWebRequest.Result.Success)
                                        {
                                            imageData = spriteRequest.downloadHandler.data;
                                            Debugger.Log("全局物体下载资源：" + spriteRequest.downloadHandler.text);
                                            AllDownLoadSuccess = true;
                                        }
                                        else
                                        {
                                            Debugger.Log("全局物体下载资源库缩略图异常:" + spriteRequest.error);
                                            AllDownLoadSuccess = true;
                                        }
                                    }
                                }
                                catch(Exception e)
                                {
                                    Debugger.Log("全局物体下载资源库缩略图异常：" + e.Message);
                                    AllDownLoadSuccess = true;
                                }
                            }
                            Debugger.Log("全局物体下载资源库结束");

                            // The 150×150 size is only a starting size: LoadImage resizes the
                            // texture to match the decoded image.
                            Texture2D icon = new Texture2D(150, 150);
                            if (imageData != null)
                            {
                                // The bytes are kept in imageDatas so the cache write after the
                                // loop can store exactly what was shown.
                                icon.LoadImage(imageData);
                                imageDatas.Add(imageData);
                            }
                            else
                            {
                                icon = defaultTexture2D;
                                imageDatas.Add(null);
                            }
                            // When no bytes were obtained, icons[i] holds the shared
                            // defaultTexture2D instead of the new texture.
                            icons[i] = icon;
                            imageData = null;
                        }
                    }
                    //先隐藏之前查询并留在Hierarchy视图中的物体对象（此处是为修复一个bug：如果之前搜索的物体少于12个，保留在Hierarchy中，后面点击下一页按钮，如果仍然不足12个物体则会发生越界空引用）
                    if (objectItemInWorldsDict.Count > 0)
                    {
                        //先隐藏之前查询的物体展示图
                        foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
                        {
                            // Hides items from the previous query, so a page with fewer items than
                            // the last one does not leave stale entries visible.
                            GameObject go = pair.Value;
                            if (go.activeSelf)
                            {
                                go.SetActive(false);
                            }
                        }
                    }
                    //若AllDownLoadSuccess为true则表示图标全部加载成功了
                    if (AllDownLoadSuccess)
                    {
                        // One list item per record, in server order; reused items keep their
                        // current sibling position in content.
                        for (int i = 0; i < icons.Length; i++)
                        {
                            GameObject itemObj = null;
                            //内存中没有则实例化预制体使用
                            if (!objectItemInWorldsDict.ContainsKey(globalIDS[i]))
                            {
                                // New record ids get a fresh prefab instance that is added to the
                                // pool; known ids reuse their hidden item.
                                Debugger.Log("globalIDS[i]====="+globalIDS[i]);
                                // Instantiate parents the instance under content, which holds the
                                // list layout.
                                itemObj = GameObject.Instantiate(objectItemPrefab, content);
                                objectItemInWorldsDict.Add(globalIDS[i], itemObj);
                            }
                            else
                            {
                                // The item was hidden above, so it must be re-activated before
                                // Init.
                                itemObj = objectItemInWorldsDict[globalIDS[i]];
                                itemObj.SetActive(true);
                            }

                            // The same component receives the data, this panel, and the three
                            // button callbacks defined below.
                            ObjectItemInWorld objectItemInWorld = itemObj.GetComponent<ObjectItemInWorld>();
                            // objectTypes holds ObjectType.ToString() values, so Enum.Parse
                            // converts them back to the same enum values.
                            ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypes[i]);
                            // Passes worldObjectType so the item knows which tab it belongs to,
                            // and the observer, save and delete handlers of this panel as its
                            // callbacks.
                            objectItemInWorld.Init(globalIDS[i], coordinates[i], objectType, icons[i], displayNames[i], worldObjectType,
                                                                                this,
                                                                                OnClickItemObserverBtn,
                                                                                OnClickItemSaveBtn,
                                                                                OnClickItemDeleteBtn);
                        }

                        //当显示多余一页数据时显示页码输入框，否则隐藏页码输入框
                        if (pageCount > 1)
                        {
                            // The "current/total" label appears only when there is more than one
                            // page, and is refreshed here because clamping may have changed
                            // currPageIndex.
                            pageIndexDisplay.gameObject.SetActive(true);
                            pageIndexDisplay.text = string.Format("{0}/{1}", currPageIndex, pageCount);
                        }
                        else
                        {
                            pageIndexDisplay.gameObject.SetActive(false);
                        }

                        // Writes thumbnails to the cache only after the list is built, and only
                        // for user assets whose file does not exist yet and whose download
                        // returned data. A failed download therefore leaves no file, so a later
                        // refresh tries again.
                        for (int i = 0; i < systemAsset.Count; i++)
                        {
                            if (!systemAsset[i])//不是系统物体
                            {
                                //则项目已记录的物体对应的缩略图文件被存储到指定文件夹下
                                string thumbnailsLocalPath = thumbnailsPaths[i];
                                // Skipping existing files avoids rewriting thumbnails that were
                                // read from the cache.
                                if (!File.Exists(thumbnailsLocalPath))
                                {
                                    if (imageDatas[i]!=null)
                                    {
                                        File.WriteAllBytes(thumbnailsLocalPath, imageDatas[i]);
                                        Debugger.Log("存储缩略图数据为图片文件到本地缓存：" + Path.GetFileName(thumbnailsLocalPath));
                                    }
                                }
                            }
                        }
                    }
                    else//下载全局物体对应的缩略图出错，则下载全局物体失败（下载缩略图失败可能是网络不佳还可能是后台异常导致的）
                    {
                        // Failure branch: clears the gathered data and destroys the icon textures
                        // before showing the error tip and refresh panel.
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

                        // The tip text is fixed; the retry entry point is the refresh panel shown
                        // below.
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                        //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                        pageIndexDisplay.gameObject.SetActive(false);
                        resfreshPanel.SetActive(true);
                    }
                }
                else
                {
                    // The server answered but its status was not "200"; no pooled items are shown
                    // because all of them were hidden before the request.
                    Debugger.Log("获取所有用户曾经部署到服务器上的所有全局物体的信息服务器返回信息不正确！");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                    //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                    pageIndexDisplay.gameObject.SetActive(false);
                    resfreshPanel.SetActive(true);
                }
            }
            else
            {
                // 如果没有成功获取游戏图像页数即请求本身错误，则打印错误信息（有可能是因为对象没有找到、网络不通等问题导致的）
                Debugger.Log("获取所有用户曾经部署到服务器上的所有全局物体的信息出错: " + request.error);
                // Transport-level failure of the list request itself.
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                pageIndexDisplay.gameObject.SetActive(false);
                resfreshPanel.SetActive(true);
            }
        }

        //这两行是初始化显示界面时避免在初始化界面时点击上一页下一页按钮产生混乱
        lastPageBtn.interactable = true;
        // Runs after the using block on every path that returns normally, so the page buttons
        // become usable again and the spinner is hidden.
        nextPageBtn.interactable = true;
        refreshObj.SetActive(false);
    }
    /// <summary>
    /// 刷新自己拥有的曾经部署到世界中的所有曾经部署到世界中的全局物体信息面板
    /// </summary>
    async private void RefreshMyObjectsInWorldPanel()
    {
        // Refreshes the My tab. It fetches the current user's whole list in one request, slices
        // out twelve records for currPageIndex, and then follows the same thumbnail, pooling and
        // cache-writing steps as the All tab.
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        // No page parameter is sent; paging happens locally after the response.
        string url = "https://www.calrinia.example/api/v1/game/editor/material/searchUserInfo?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            try
            {
                await request.SendWebRequest().ToUniTask();
            }
            catch (UnityWebRequestException)
            {
            }

            if (request.result == UnityWebRequest.Result.Success)
            {
                // 获取后台返回的结果
                string result = request.downloadHandler.text;
                Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息成功：" + result);
                // Unlike the All tab, the records arrive directly as a list in data, without
                // paging fields.
                GetMyObjectsInWorldNetData getGlobalsData = JsonConvert.DeserializeObject<GetMyObjectsInWorldNetData>(result);

                // Set before the status check, then replaced below on success by the page count
                // computed from the list length.
                pageCount = getGlobalsData.total;
                Debugger.Log("My objects pageCount=====" + pageCount);

                if (getGlobalsData.status == "200")
                {
                    Debugger.Log("开始生成全局物体列表！");
                    List<GameEditorMaterialInfo> serverDataItems = getGlobalsData.data;



                    // The full list length is the basis for local paging.
                    TotalCount_Globals = serverDataItems.Count;
                    Debugger.Log(string.Format("服务器返回的全局物体总数量：{0}", TotalCount_Globals));
                    // Total pages for twelve items per page, computed by
                    // ToolMgr.CalculateTotalPages; for example 25 items give 3 pages if that
                    // helper rounds up.
                    pageCount = ToolMgr.Ins.CalculateTotalPages(TotalCount_Globals, quantityPerPage_Globals);
                    Debugger.Log(string.Format("服务器返回的全局物体总页数：{0}", pageCount));
                    foreach (GameEditorMaterialInfo gameEditorMaterialInfo in serverDataItems)
                    {
                        SingleObjectTemplateDataInWorldMap sotd = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(gameEditorMaterialInfo.json);
                        Debugger.Log(sotd.singleObjectsData[0].displayName);
                    }

                    //以下流程是不进行页码的数据缓存，直接每次刷新时都重新加载UI界面并从服务器请求数据缓存到本地后再读取本地缓存文件（PNG图片文件）
                    //当页码范围发生变化时需要将页码值重置（例如最后页有1000个物体，最后一页页码为100，这时如果在第100页删除了一个物体，那么最后一页（100）页数据就无效了，所以要将当前页码重置为pageCount总数）
                    if (currPageIndex > pageCount)
                    {
                        // Same clamp as the All tab: reason 0 goes to page 1, reason 1 (after a
                        // delete) goes to the new last page.
                        switch (pageIndexGreaterPageCountReason)
                        {
                            case 0:
                                currPageIndex = 1;
                                break;
                            case 1:
                                currPageIndex = pageCount;
                                break;
                        }
                    }
                    // Max keeps the index at 1 or more even when the list is empty and pageCount
                    // is 0.
                    if (currPageIndex < 1)
                    {
                        // With an empty list this leaves currPageIndex at 1 instead of 0.
                        currPageIndex = Mathf.Max(1, pageCount);
                    }
                    //计算当前页中具体的要展示记录数据
                    List<GameEditorMaterialInfo> currentPageGlobalsData = new List<GameEditorMaterialInfo>();
                    // Collects up to twelve records for the current page; the index check drops
                    // slots past the end, so the last page can be short.
                    for (int i = 1; i <= quantityPerPage_Globals; i++)
                    {
                        // Converts the page and slot into a zero-based list index. Example: page
                        // 2, slot i=1 gives (2-1)*12+1 = 13, then 12 after the decrement; slot 12
                        // gives 23. With 15 records, page 2 therefore shows indices 12, 13 and 14.
                        int index = (currPageIndex - 1) * quantityPerPage_Globals + i;
                        index--;
                        if (index < serverDataItems.Count)
                        {
                            currentPageGlobalsData.Add(serverDataItems[index]);
                        }
                    }

                    //请求当前页所有全局物体缩略图数据并缓存到本地，已有数据则读取本地缓存
                    List<byte[]> imageDatas = new List<byte[]>();//表示某一物体通过下载服务器或已有图片获取到的图片二进制数据
                    List<string> thumbnailsPaths = new List<string>();//表示某一物体缩略图资源在本地缓存的路径
                    List<bool> systemAsset = new List<bool>();//表示物体缩略图是否为系统图标类型（只记录数据，作用为下载完缩略图后判断是否要存储图片文件，决定拷贝数据并存储图片文件的操作是否被执行）
                    List<string> globalIDS = new List<string>();//表示物体的个数节点
                    List<string> objectTypes = new List<string>();//表示物体的类型
                    List<string> coordinates = new List<string>();//表示物体的坐标
                    // Sized to the page slice, not the whole list, so index i matches the slice
                    // and the parallel lists.
                    Texture2D[] icons = new Texture2D[currentPageGlobalsData.Count];//表示物体的信息面板值显示的缩略图
                    List<string> displayNames = new List<string>();//表示物体的显示名称
                    bool AllDownLoadSuccess = true;//全局物体记录是否全部下载成功了

                    // Same per-record processing as the All tab: resolve the type, choose the
                    // platform entry for asset bundles, then build the icon from a built-in,
                    // cached or downloaded thumbnail.
                    for (int i = 0; i < currentPageGlobalsData.Count; i++)
                    {
                        GameEditorMaterialInfo materialInfoVO = currentPageGlobalsData[i];
                        SingleObjectTemplateDataInWorldMap singleObjectTemplateDataInWorldMap = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(materialInfoVO.json);
                        SingleObjectInWorld singleObject = singleObjectTemplateDataInWorldMap.singleObjectsData[0];

                        ObjectType objectType = ObjectType.None;
                        if (singleObject.objectType == ObjectType.Stuff.ToString())
                        {
                            objectType = ObjectType.Stuff;
                        }
                        else if (singleObject.objectType == ObjectType.Furniture.ToString())
                        {
                            objectType = ObjectType.Furniture;
                        }
                        else if (singleObject.objectType == ObjectType.Chair.ToString())
                        {
                            objectType = ObjectType.Chair;
                        }
                        else if (singleObject.objectType == ObjectType.ThreeDLibrary.ToString())
                        {
                            objectType = ObjectType.ThreeDLibrary;
                        }
                        else if (singleObject.objectType == ObjectType.PhotoBooth.ToString())
                        {
                            objectType = ObjectType.PhotoBooth;
                        }
                        else if (singleObject.objectType == ObjectType.AssetBundle.ToString())
                        {
                            objectType = ObjectType.AssetBundle;
                            string mark = string.Empty;
                            RuntimePlatform platform = Application.platform;
                            switch (platform)
                            {
                                case RuntimePlatform.WindowsPlayer:
                                    mark = "windows";
                                    break;
                                case RuntimePlatform.OSXPlayer:
                                    mark = "macos";
                                    break;
                                case RuntimePlatform.WindowsEditor:
                                    mark = "windows";
                                    break;
                                case RuntimePlatform.OSXEditor:
                                    mark = "macos";
                                    break;
                                case RuntimePlatform.Android:
                                    mark = "android";
                                    break;
                                case RuntimePlatform.IPhonePlayer:
                                    mark = "ios";
                                    break;
                                case RuntimePlatform.WebGLPlayer:
                                    mark = "webgl";
                                    break;
                                default:
                                    break;
                            }
                            foreach (SingleObjectInWorld item in singleObjectTemplateDataInWorldMap.singleObjectsData)
                            {
                                if (item.fileName.Contains(mark))
                                {
                                    singleObject = item;
                                    break;
                                }
                            }
                        }

                        string globalID = materialInfoVO.id;//表示物体的全局GUID
                        string objectType_Qi = objectType.ToString();//表示物体的类型
                        string coordinate = materialInfoVO.coordinate;//表示物体的坐标
                        string fileID = singleObject.fileID;//表示物体的fileID（若在服务器上可在资源库搜索到，通过这个ID可以下载资源）
                        string displayName = singleObject.displayName;//表示物体的显示名称
                        string fileName = singleObject.fileName;//表示物体的资源文件名称
                        ulong fileSize = singleObject.fileSize;//表示物体的资源文件大小
                        string describe = singleObject.describe;//表示物体的物体描述
                        string objectId = string.Empty;//表示物体的资源库用戶ID
                        string objectName = string.Empty;//表示物体的资源库用戶名称


                        globalIDS.Add(globalID);
                        objectTypes.Add(objectType_Qi);
                        coordinates.Add(coordinate);
                        displayNames.Add(displayName);


                        // Built-in assets need no download or cache file; PhotoBooth uses
                        // defaultTexture2D and the rest are found by display name.
                        if (string.IsNullOrEmpty(fileID) || fileID.Equals("00000"))//表示为系统资产库默认自带资产，不用走下载流程（系统默认为00000就是未作为User资产上传到服务器的系统物体）
                        {
                            imageDatas.Add(null);
                            thumbnailsPaths.Add(null);
                            systemAsset.Add(true);
                            if (objectType == ObjectType.PhotoBooth)
                            {
                                icons[i] = defaultTexture2D;
                            }
                            else
                            {
                                icons[i] = systemAssetIconsReference.Get<Texture2D>(displayName);
                            }
                        }
                        else//表示为User工程里的附属资产
                        {
                            systemAsset.Add(false);
                            string cacheFolderPath = string.Empty;
                            switch (objectType)
                            {
                                case ObjectType.Stuff:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Stuff";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.Furniture:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Furniture";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.Chair:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Chair";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.ThreeDLibrary:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/ThreeDLibrary";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.PhotoBooth:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/PhotoBooth";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                                case ObjectType.AssetBundle:
                                    cacheFolderPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
                                    if (!Directory.Exists(cacheFolderPath))
                                    {
                                        Directory.CreateDirectory(cacheFolderPath);
                                    }
                                    break;
                            }

                            // The cache path follows the same per-user, per-type folder and .png
                            // naming as the All tab, so both tabs share cached thumbnails.
                            string thumbnailsPath = cacheFolderPath + "/" + Path.GetFileNameWithoutExtension(fileName) + ".png";
                            thumbnailsPaths.Add(thumbnailsPath);

                            byte[] imageData = null;
                            if (File.Exists(thumbnailsPath))//如果本地已存在该缩略图
                            {
                                imageData = File.ReadAllBytes(thumbnailsPath);
                            }
                            else
                            {
                                try
                                {
                                    string postUrl_s = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileID + "&thumbnail=" + true.ToString();
                                    Debugger.Log("1postUrl======== id=" + fileID);
                                    using (UnityWebRequest spriteRequest = UnityWebRequest.Get(postUrl_s))
                                    {
                                        spriteRequest.certificateHandler = new WebRequestCertHandle();
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                        spriteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                        spriteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                        spriteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                        spriteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                        spriteRequest.useHttpContinue = false;
                                        await spriteRequest.SendWebRequest().ToUniTask();

                                        if (spriteRequest.result == UnityWebRequest.Result.Success)
                                        {
                                            imageData = spriteRequest.downloadHandler.data;
                                            AllDownLoadSuccess = true;
                                        }
                                        else
                                        {
                                            Debugger.Log("全局物体下载资源库缩略图出错：" + spriteRequest.error);
                                            AllDownLoadSuccess = true;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debugger.Log("全局物体下载资源库缩略图异常：" + e.Message);
                                    AllDownLoadSuccess = true;
                                }
                            }

                            Texture2D icon = new Texture2D(150, 150);
                            if (imageData != null)
                            {
                                icon.LoadImage(imageData);
                                imageDatas.Add(imageData);
                            }
                            else
                            {
                                icon = defaultTexture2D;
                                imageDatas.Add(null);
                            }
                            icons[i] = icon;
                            imageData = null;
                        }
                    }

                    //若AllDownLoadSuccess为true则表示图标全部加载成功了
                    if (AllDownLoadSuccess)
                    {
                        // Binds one pooled item per record on the current page, reusing items
                        // already in objectItemInWorldsDict.
                        for (int i = 0; i < icons.Length; i++)
                        {
                            GameObject itemObj = null;
                            //内存中没有则实例化预制体使用
                            if (!objectItemInWorldsDict.ContainsKey(globalIDS[i]))
                            {
                                itemObj = GameObject.Instantiate(objectItemPrefab, content);
                                objectItemInWorldsDict.Add(globalIDS[i], itemObj);
                            }
                            else
                            {
                                itemObj = objectItemInWorldsDict[globalIDS[i]];
                                itemObj.SetActive(true);
                            }
                            ObjectItemInWorld objectItemInWorld = itemObj.GetComponent<ObjectItemInWorld>();
                            ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypes[i]);
                            objectItemInWorld.Init(globalIDS[i], coordinates[i], objectType, icons[i], displayNames[i], worldObjectType,
                                                                                this,
                                                                                OnClickItemObserverBtn,
                                                                                OnClickItemSaveBtn,
                                                                                OnClickItemDeleteBtn);
                        }

                        //当显示多余一页数据时显示页码输入框，否则隐藏页码输入框
                        if (pageCount > 1)
                        {
                            pageIndexDisplay.gameObject.SetActive(true);
                            pageIndexDisplay.text = string.Format("{0}/{1}", currPageIndex, pageCount);
                        }
                        else
                        {
                            pageIndexDisplay.gameObject.SetActive(false);
                        }

                        // Stores the newly downloaded thumbnails; the log runs even when there
                        // were no bytes to write.
                        for (int i = 0; i < systemAsset.Count; i++)
                        {
                            if (!systemAsset[i])//不是系统物体
                            {
                                //则项目已记录的物体对应的缩略图文件被存储到指定文件夹下
                                string thumbnailsLocalPath = thumbnailsPaths[i];
                                // Existing cache files are left unchanged.
                                if (!File.Exists(thumbnailsLocalPath))
                                {
                                    if (imageDatas [i]!=null)
                                    {
                                        File.WriteAllBytes(thumbnailsLocalPath, imageDatas[i]);
                                    }
                                    Debugger.Log("存储缩略图数据为图片文件到本地缓存：" + Path.GetFileName(thumbnailsLocalPath));
                                }
                            }
                        }

                    }
                    else//下载全局物体对应的缩略图出错，则下载全局物体失败（下载缩略图失败可能是网络不佳还可能是后台异常导致的）
                    {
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
                        //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                        pageIndexDisplay.gameObject.SetActive(false);
                        resfreshPanel.SetActive(true);
                    }
                }
                else
                {
                    Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息服务器返回信息不正确！");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                    //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                    pageIndexDisplay.gameObject.SetActive(false);
                    resfreshPanel.SetActive(true);
                }
            }
            else
            {
                // 如果没有成功获取游戏图像页数即请求本身错误，则打印错误信息（有可能是因为对象没有找到、网络不通等问题导致的）
                Debugger.Log("获取当前用户曾经部署到服务器上的所有全局物体的信息出错: " + request.error);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refresh GlobalObject Failed !");
                //下载全局物体失败后如果说之前存在的物体全部隐藏掉了，这里检查并清空掉页码输入框
                pageIndexDisplay.gameObject.SetActive(false);
                resfreshPanel.SetActive(true);
            }
        }

        //这两行是初始化显示界面时避免在初始化界面时点击上一页下一页按钮产生混乱
        lastPageBtn.interactable = true;
        nextPageBtn.interactable = true;
        refreshObj.SetActive(false);
    }
    /// <summary>
    /// 将附近全局物体的对象信息展示到UI界面
    /// </summary>
    async public void RefreshNearbyObjectsInWorldPanel()
    {
        // No nearby objects: hide every pooled item, hide the spinner and stop, without a tip or
        // failure panel.
        if (MS.GameMgr.Ins.currAroundObjsDataDict.Count == 0)
        {
            if (objectItemInWorldsDict.Count > 0)
            {
                foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
                {
                    GameObject go = pair.Value;
                    if (go.activeSelf)
                    {
                        go.SetActive(false);
                    }
                }
            }
            refreshObj.SetActive(false);
            return;
        }
        // Hides the previous list before rebuilding; the loop below re-activates the items that
        // are still nearby.
        if (objectItemInWorldsDict.Count > 0)
        {
            //先隐藏当前所有物体展示图
            foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
            {
                GameObject go = pair.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
        // Spinner stays on while thumbnails download and is hidden at the end of the method.
        refreshObj.SetActive(true);
        UIMgr.Ins.Close(UIType.UIAnimTip2D);


        // Keys of this dictionary combine an object id and its coordinate; values describe the
        // object. The list is not paged, so every nearby object gets an item.
        Dictionary<string, SingleObjectInWorld> currAroundObjsDataDict= GameMgr.Ins.currAroundObjsDataDict;
        foreach (KeyValuePair<string, SingleObjectInWorld> dic in currAroundObjsDataDict)
        {
            // Splits the key at underscores. Example: "abc_1,2,3" gives id "abc" and coordinate
            // "1,2,3"; a key with any other number of parts leaves both empty.
            string[] keyPart = dic.Key.Split('_');
            string objInWorldId = "";
            string coordinate = "";
            // Exactly two parts are required, so an id or coordinate containing an underscore is
            // not parsed.
            if (keyPart.Length==2)
            {
                objInWorldId = keyPart[0];
                coordinate = keyPart[1];
            }
            SingleObjectInWorld singleObjectInWorld= dic.Value;
            string fileId = singleObjectInWorld.fileID;
            string displayName = singleObjectInWorld.displayName;
            Debugger.Log("RefreshNearbyObjectsInWorldPanel objInWorldId=======" + objInWorldId);
            Debugger.Log("RefreshNearbyObjectsInWorldPanel fileId=======" + fileId +"       displayName======="+ displayName);
            Debugger.Log("RefreshNearbyObjectsInWorldPanel coordinate=======" + coordinate);
            //刷新物体缩略图
            Texture2D friconTexture2D=null;
            GameObject item = null;
            // New ids get an icon and a new item; ids already pooled only have their visibility
            // and coordinate updated in the else branch.
            if (!objectItemInWorldsDict.ContainsKey(objInWorldId))
            {
				// Empty fileId: the icon comes from stuff_FurnitureTexture2DsList by name match,
				// falling back to defaultTexture2D.
				if (string.IsNullOrEmpty(fileId))
                {
                    if (stuff_FurnitureTexture2DsList.Count > 0)
                    {
                        for (int i = 0; i < stuff_FurnitureTexture2DsList.Count; i++)
                        {
                            Texture2D t = stuff_FurnitureTexture2DsList[i];
                            if (t.name.Equals(displayName))
                            {
                                friconTexture2D = t;
                                break;
                            }
                        }
                    }
                    if (friconTexture2D == null)
                    {
                        friconTexture2D = defaultTexture2D;
                    }
                }
                else
                {
                    // The fixed system marker: the icon comes from photoBoothTexture2DsList by
                    // name, falling back to defaultTexture2D.
                    if (fileId.Equals("00000"))
                    {
                        if (photoBoothTexture2DsList.Count > 0)
                        {
                            for (int i = 0; i < photoBoothTexture2DsList.Count; i++)
                            {
                                Texture2D t = photoBoothTexture2DsList[i];
                                if (t.name.Equals(displayName))
                                {
                                    friconTexture2D = t;
                                    break;
                                }
                            }
                        }
                        if (friconTexture2D == null)
                        {
                            friconTexture2D = defaultTexture2D;
                        }
                    }
                    else
                    {
                        // Any other fileId downloads the thumbnail directly. This tab does not
                        // read or write the local thumbnail cache.
                        try
                        {
                            string postUrl_s = "https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileId + "&thumbnail=" + true.ToString();
                            Debugger.Log("1postUrl======== id=" + fileId);
                            using (UnityWebRequest spriteRequest = UnityWebRequest.Get(postUrl_s))
                            {
                                spriteRequest.certificateHandler = new WebRequestCertHandle();
                                spriteRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                spriteRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                spriteRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                spriteRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                spriteRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                spriteRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                spriteRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                spriteRequest.useHttpContinue = false;
                                await spriteRequest.SendWebRequest().ToUniTask();

                                if (spriteRequest.result == UnityWebRequest.Result.Success)
                                {
                                    byte[] imageData = spriteRequest.downloadHandler.data;
                                    // A new texture per downloaded thumbnail; LoadImage replaces
                                    // the 150×150 placeholder size with the image's size.
                                    friconTexture2D = new Texture2D(150, 150);
                                    friconTexture2D.LoadImage(imageData);
                                }
                                else
                                {
                                    Debugger.Log("全局物体下载资源库缩略图出错：" + spriteRequest.error);

                                    friconTexture2D = defaultTexture2D;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("全局物体下载资源库缩略图异常：" + e.Message);
                            friconTexture2D = defaultTexture2D;
                        }
                    }
                }
                

                // Instantiated under content and renamed to the prefab name to drop Unity's
                // "(Clone)" suffix.
                item = UnityEngine.Object.Instantiate(objectItemPrefab, content);
                item.name = objectItemPrefab.name;
                // Guards Add against a duplicate key, since the id check above happened before the
                // awaited download.
                if (!objectItemInWorldsDict.ContainsKey(objInWorldId))
                {
                    objectItemInWorldsDict.Add(objInWorldId, item);
                }

                // Remaps built-in PhotoBooth1 and PhotoWall1 to PhotoWall12 names to user-facing
                // "Media" labels. The icon lookups above ran first, so they still matched the
                // original names.
                if (displayName.Equals("PhotoBooth1"))
                {
                    displayName = "Media booth1";
                }
                if (displayName.Equals("PhotoWall1"))
                {
                    displayName = "Media wall1";
                }
                if (displayName.Equals("PhotoWall2"))
                {
                    displayName = "Media wall2";
                }
                if (displayName.Equals("PhotoWall3"))
                {
                    displayName = "Media wall3";
                }
                if (displayName.Equals("PhotoWall4"))
                {
                    displayName = "Media wall4";
                }
                if (displayName.Equals("PhotoWall5"))
                {
                    displayName = "Media wall5";
                }
                if (displayName.Equals("PhotoWall6"))
                {
                    displayName = "Media wall6";
                }
                if (displayName.Equals("PhotoWall7"))
                {
                    displayName = "Media wall7";
                }
                if (displayName.Equals("PhotoWall8"))
                {
                    displayName = "Media wall8";
                }
                if (displayName.Equals("PhotoWall9"))
                {
                    displayName = "Media wall9";
                }
                if (displayName.Equals("PhotoWall10"))
                {
                    displayName = "Media wall10";
                }
                if (displayName.Equals("PhotoWall11"))
                {
                    displayName = "Media wall11";
                }
                if (displayName.Equals("PhotoWall12"))
                {
                    displayName = "Media wall12";
                }

                // Binds the new item to this panel's observe, save and delete handlers.
                ObjectItemInWorld objectItemInWorld = item.GetComponent<ObjectItemInWorld>();
                // Parses the raw type string from the nearby data; Enum.Parse throws
                // ArgumentException if the string is not an ObjectType name.
                ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), singleObjectInWorld.objectType);
                objectItemInWorld.Init(objInWorldId, coordinate, objectType, friconTexture2D, displayName, worldObjectType,
                                                                    this,
                                                                    OnClickItemObserverBtn,
                                                                    OnClickItemSaveBtn,
                                                                    OnClickItemDeleteBtn);
            }
            else
            {
                // Pooled item: re-shown with its new coordinate. Its icon and display name are
                // kept from when it was first created.
                item = objectItemInWorldsDict[objInWorldId];
                //刷新物体位置及可见性
                item.SetActive(true);
                // Keeps the coordinate used by the observe handler in step with the object's
                // current position.
                item.GetComponent<ObjectItemInWorld>().coordinate= coordinate;
                
            }
        }

        // Reached after every nearby entry is processed; the early return above hides the spinner
        // on its own.
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Plays the close sound and hides the failure panel so it is not visible the next time the
    /// panel opens; paging state and pooled items are kept.
    /// </summary>
    private void OnDisable()
    {
        AudioMgr.Ins.PlayClickAudio("Close");
        resfreshPanel.SetActive(false);
    }

    /// <summary>
    /// 通过展示物体信息面板实现移动摄像机到全局物体左边位置处展示全局物体
    /// </summary>
    /// <param name="objectItemInWorld">要查看的全局物体的信息面板</param>
    private void OnClickItemObserverBtn(ObjectItemInWorld objectItemInWorld)
    {
        // The coordinate is expected as "longitude,latitude,altitude", the order written by the
        // save handler. Fewer than three comma-separated parts throw IndexOutOfRangeException
        // here.
        string[] coordinateArr = objectItemInWorld.coordinate.Split(',');
        string longitude = coordinateArr[0];
        string latitude = coordinateArr[1];
        string altitude = coordinateArr[2];

        // Reorders to latitude first for the geocode event. Example: "120.1,30.2,15" becomes
        // "30.2,120.1,15".
        string newCoordinate = $"{latitude},{longitude},{altitude}";

        //通知相机移动功能的Event跳转移动摄像机和显示界面
        EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, newCoordinate);
    }

    /// <summary>
    /// 保存选中的全局物体（如果这个物体在服务器上有记录，就更新记录，如果不存在服务器记录则为这个登记记录）
    /// 提示语单一固定，如果修改成功就提示修改成功，如果是保存则提示保存成功
    /// </summary>
    /// <param name="objectItemInWorld">要操作的物体的信息面板</param>
    async private void OnClickItemSaveBtn(ObjectItemInWorld objectItemInWorld)
    {
        // Shows a waiting hint for the whole save; every return path closes it.
        AudioMgr.Ins.PlayClickAudio("Click");
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading data .....");

        // Set only when the server replies with status "200"; it decides between the success and
        // failure tips below.
        bool bOperateSuccess = false;
        // Only objects listed in SrvPlayerNearbyGlobalsWithID can be saved; an unknown id fails at
        // once without a request.
        if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(objectItemInWorld.globalID))
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            return;
        }
        // The scene-side controller for the item; its anchor, transform and file data are
        // serialized below.
        ObjectCtrl selectedCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID];

        double longitude = 0f;
        double latitude = 0f;
        double altitude = 0f;

        // Reads the geographic position from the Cesium globe anchor (x longitude, y latitude, z
        // height), not from the Unity transform position.
        CesiumGlobeAnchor cesiumGlobeAnchor = selectedCtrl.gameObject.GetComponent<CesiumGlobeAnchor>();
        longitude = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
        latitude = cesiumGlobeAnchor.longitudeLatitudeHeight.y;
        altitude = cesiumGlobeAnchor.longitudeLatitudeHeight.z;


        //保存物体操作
        SingleObjectTemplateDataInWorldMap allObjectSelespaceJson = new SingleObjectTemplateDataInWorldMap();
        // Asset bundles save one entry per platform file in fileDataList, which is the structure
        // the list refresh later searches by platform mark; other types save a single entry.
        if (selectedCtrl.objectType==ObjectType.AssetBundle)
        {
            foreach (FileData item in selectedCtrl.fileDataList)
            {
                SingleObjectInWorld newObject = new SingleObjectInWorld();
                newObject.fileID = item.id;
                newObject.fileName = item.fileName;
                newObject.displayName = item.name;
                newObject.fileSize = item.fileSize;
                newObject.objectType = selectedCtrl.objectType.ToString();
                newObject.describe = item.description;
                // Every entry shares the controller's local rotation and its uniform scale, taken
                // from the x axis of localScale.
                newObject.rotaData.rotaX = selectedCtrl.transform.localEulerAngles.x;
                newObject.rotaData.rotaY = selectedCtrl.transform.localEulerAngles.y;
                newObject.rotaData.rotaZ = selectedCtrl.transform.localEulerAngles.z;
                newObject.scale = selectedCtrl.transform.localScale.x;
                allObjectSelespaceJson.singleObjectsData.Add(newObject);
            }
        }
        else
        {
            // Non-bundle objects take file and display data from the controller's own fields.
            SingleObjectInWorld newObject = new SingleObjectInWorld();
            newObject.fileID = selectedCtrl.fileID;
            newObject.fileName = selectedCtrl.fileName;
            newObject.displayName = selectedCtrl.spaceObjName;
            newObject.fileSize = selectedCtrl.fileSize;
            newObject.objectType = selectedCtrl.objectType.ToString();
            newObject.describe = selectedCtrl.describe;
            newObject.rotaData.rotaX = selectedCtrl.transform.localEulerAngles.x;
            newObject.rotaData.rotaY = selectedCtrl.transform.localEulerAngles.y;
            newObject.rotaData.rotaZ = selectedCtrl.transform.localEulerAngles.z;
            newObject.scale = selectedCtrl.transform.localScale.x;
            allObjectSelespaceJson.singleObjectsData.Add(newObject);
        }



        //上传要保存的物体坐标
        string coordinate = FormattableString.Invariant($"{longitude},{latitude},{altitude}");
        // Filled from the server reply; on success its data supplies the record that replaces the
        // local dictionary entries.
        GlobalObjectsInWorldNetData resultData = null;
        // Deployed objects already have a server record and are updated; any other state creates a
        // new record.
        if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[selectedCtrl] == ObjectInWorldType.Deployed)
        {
            //向服务器发起请求更新选中的物体坐标信息
            try
            {
                // Reverse lookup: SrvPlayerNearbyGlobals maps records to controllers, so the
                // record for this controller is found by scanning for its value.
                GameEditorMaterialInfo gameEditorMaterialInfo = null;
                //使用修改功能时没有进入界面查询可能导致服务器字典没有对应的field，所以从本地获取并发送到服务器
                foreach (KeyValuePair<GameEditorMaterialInfo, ObjectCtrl> item in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                {
                    if (selectedCtrl == item.Value)
                    {
                        gameEditorMaterialInfo = item.Key;
                        break;
                    }
                }
                //gameEditorMaterialInfo为null意思也就是已经执行了强制回收或者登录退出等操作导致SrvPlayerNearbyGlobals被clear了所以获取为null

                string postUrl = "https://www.calrinia.example/api/v1/game/editor/material/updateInfo";
                // The update carries the record id, the first entry's fileID as materialId, the
                // serialized template and the coordinate.
                Dictionary<string, string> postData = new Dictionary<string, string>
                {
                    { "id", gameEditorMaterialInfo.id },
                    { "userId", GameStart.CurrentUserId },
                    { "sessionId", GameStart.SessionId },
                    { "materialId", allObjectSelespaceJson.singleObjectsData.First().fileID },
                    { "json", JsonConvert.SerializeObject(allObjectSelespaceJson) },
                    { "coordinate", coordinate }
                };
                // UnityWebRequest.Post with a dictionary sends the fields as a form. A thrown
                // request error is caught by the outer catch and leaves bOperateSuccess false.
                using (UnityWebRequest request = UnityWebRequest.Post(postUrl, postData))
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
                        resultData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                        // On success the old record is removed from both lookup maps so it can be
                        // re-added with the server's updated record below.
                        if (resultData.status == "200")
                        {
                            bOperateSuccess = true;
                            // Removal uses the old record object as key, which is why the reverse
                            // lookup above had to find that exact instance.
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

            // Re-registers the controller under the returned record and clears the editor
            // selection so the saved object is no longer active in the runtime scene editor.
            if (bOperateSuccess)
            {
                //更新字典中这个物体的状态为Deployed/Local
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[selectedCtrl] = ObjectInWorldType.Deployed;
                // Dictionary.Add throws if the returned record or its id is already present.
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(resultData.data, selectedCtrl);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(resultData.data.id, selectedCtrl);
                // Clearing the shared selection flags mirrors what OnEnable does when the panel
                // opens.
                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                Debugger.Log("更新一个全局游戏物体的信息到服务器成功！");
                //提示更新成功了
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Successfully !");
            }
            else
            {
                //提示Hint:Network connetc fail !  OR server return error related to fail  OR something wrong !
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Update GlobalObject Failed !");
            }
        }
        else
        {
            //向服务器发起请求保存选中的物体坐标信息
            try
            {
                // Adding creates a new server record; no id is sent, and the server's reply
                // supplies it.
                string postUrl = "https://www.calrinia.example/api/v1/game/editor/material/addInfo";
                // Same form fields as the update except for the id.
                Dictionary<string, string> postData = new Dictionary<string, string>
                {
                    { "userId", GameStart.CurrentUserId },
                    { "sessionId", GameStart.SessionId },
                    { "materialId", allObjectSelespaceJson.singleObjectsData.First().fileID },
                    { "json", JsonConvert.SerializeObject(allObjectSelespaceJson) },
                    { "coordinate", coordinate }
                };
                using (UnityWebRequest request = UnityWebRequest.Post(postUrl, postData))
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

                        resultData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                        // Only a "200" status counts as saved; any other reply falls through to
                        // the failure tip.
                        if (resultData.status == "200")
                        {
                            bOperateSuccess = true;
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

            // On success the scene object is given its new id and owner through GlobalObjectItem,
            // marked Deployed, registered in both server maps and removed from the local-only
            // list.
            if (bOperateSuccess)
            {
                //更新字典中这个物体的状态为Deployed/Local
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID].gameObject.GetComponent<GlobalObjectItem>().Init(resultData.data.id, resultData.data.userId);
                // Marking it Deployed means the next save of the same controller goes down the
                // update path.
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[selectedCtrl] = ObjectInWorldType.Deployed;
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(resultData.data, selectedCtrl);
                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(resultData.data.id, selectedCtrl);
                // The object now has a server record, so it is no longer counted as local-only.
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(selectedCtrl);

                // Clears the selection and closes the info panel, as the update path does.
                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                Debugger.Log("添加一个全局游戏物体的信息到服务器成功！");
                //提示保存成功了
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Successfully !");
            }
            else
            {
                //提示Hint:Network connetc fail !  OR server return error related to fail  OR something wrong !
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save GlobalObject Failed !");
            }
        }
        // Closes the waiting hint after both the update and the add paths, including their failure
        // branches.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }



    /// <summary>
    /// 删除指定的全局物体（如果这个物体在服务器上有记录，需删除对应的全局物体记录及对应的文件资产，如果不存在服务器记录则直接删除本地即可）
    /// </summary>
    async private void OnClickItemDeleteBtn(ObjectItemInWorld objectItemInWorld)
    {
        // Deletes the object behind a list item. For objects in SrvPlayerNearbyGlobalsWithID it
        // deletes the server record when Deployed, or only drops the local entry otherwise. On
        // success it removes the scene object and the list item from every map, then reloads the
        // All or My list.
        AudioMgr.Ins.PlayClickAudio("Click");
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Deleting GlobalObject .....");

        // Decides between the success cleanup and the failure tip for both outer branches.
        bool bOperateSuccess = false;
        // Known controller: delete it locally and, if Deployed, also on the server. Unknown id:
        // the else branch asks the server to delete a record with that id directly.
        if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(objectItemInWorld.globalID))
        {
            ObjectCtrl selectedCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID[objectItemInWorld.globalID];

            // Only Deployed objects have a server record to delete.
            if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[selectedCtrl] == ObjectInWorldType.Deployed)
            {
                Debugger.Log("被删除物体存在于服务器，需删除服务器数据");
                //注意对字典的遍历的写法
                GameEditorMaterialInfo gameEditorMaterialInfo = null;
                // Finds the server record for this controller by value, because the record object
                // is the key of SrvPlayerNearbyGlobals.
                foreach (KeyValuePair<GameEditorMaterialInfo, ObjectCtrl> item in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                {
                    if (selectedCtrl == item.Value)
                    {
                        gameEditorMaterialInfo = item.Key;
                        break;
                    }
                }
                // Without a matching record no request is sent and the delete is reported as
                // failed.
                if (gameEditorMaterialInfo == null)
                {
                    Debugger.Log("获取该物体对应的全局物体记录信息失败，内容为null！");
                }
                else
                {
                    //向服务器发起删除物体的请求
                    string postUrl = "https://www.calrinia.example/api/v1/game/editor/material/deleteInfo";
                    // The delete request is identified by the record id together with the user and
                    // session.
                    Dictionary<string, string> postData = new Dictionary<string, string>
                    {
                        { "userId", GameStart.CurrentUserId },
                        { "sessionId", GameStart.SessionId },
                        { "id", gameEditorMaterialInfo.id }
                    };
                    try
                    {
                        using (UnityWebRequest request = UnityWebRequest.Post(postUrl, postData))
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
                                GlobalObjectsInWorldNetData globalObjectsInWorldData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                                if (globalObjectsInWorldData.status == "200")
                                {
                                    bOperateSuccess = true;
                                    // Both lookup maps drop the record only after the server
                                    // confirms the delete.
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
                // A local-only object has nothing on the server, so removing it from the local
                // list counts as success.
                bOperateSuccess = true;
                LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(selectedCtrl);
                Debugger.Log("被删除物体未在服务器保存，可直接删除");
            }

            // Shared cleanup: clear the selection, remove the controller from the type map and
            // from whichever GameMgr dictionaries hold its objInWorldId, destroy the scene object
            // and the list item, then reload the list.
            if (bOperateSuccess)
            {
                // Reason 1 makes the coming refresh clamp to the new last page if the current page
                // no longer exists, rather than jumping to page 1.
                pageIndexGreaterPageCountReason = 1;
                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                // The type map must drop the controller before it is destroyed, since the
                // controller is the key.
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(selectedCtrl);


                // The object may be registered under its objInWorldId in any of these three
                // GameMgr dictionaries; each is checked and cleaned.
                if (GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(selectedCtrl.objInWorldId))
                {
                    GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(selectedCtrl.objInWorldId);
                }
                if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(selectedCtrl.objInWorldId))
                {
                    GameMgr.Ins.photoBoothObjsInWorldDict.Remove(selectedCtrl.objInWorldId);
                }
                if (GameMgr.Ins.objsInWorldDict.ContainsKey(selectedCtrl.objInWorldId))
                {
                    GameMgr.Ins.objsInWorldDict.Remove(selectedCtrl.objInWorldId);
                }
                // Destroys the world object and the list item that triggered the delete.
                UnityEngine.Object.Destroy(selectedCtrl.gameObject);
                UnityEngine.Object.Destroy(objectItemInWorld.gameObject);//这个是选择面板中的图像对应的物体

                Debugger.Log("被选中的全局物体从本地删除成功！");
                //提示删除成功
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Successfully !");

                // Removes the id from the pool so the next refresh does not reuse a destroyed
                // item.
                if (objectItemInWorldsDict.ContainsKey(objectItemInWorld.globalID))
                {
                    UnityEngine.Object.Destroy(objectItemInWorldsDict[objectItemInWorld.globalID]);
                    objectItemInWorldsDict.Remove(objectItemInWorld.globalID);
                }

                // Hides the remaining items before the reload, as the page buttons do.
                if (objectItemInWorldsDict.Count > 0)
                {
                    //先隐藏当前所有物体展示图
                    foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
                    {
                        GameObject go = pair.Value;
                        if (go.activeSelf)
                        {
                            go.SetActive(false);
                        }
                    }
                }

                refreshObj.SetActive(true);
                // Reloads the current page for the All or My tab; the Nearby tab is not reloaded
                // here.
                if (worldObjectType == WorldObjectType.AllObejcts)
                {
                    RefreshAllObjectsInWorldPanel(currPageIndex);
                }
                if (worldObjectType == WorldObjectType.MyObejcts)
                {
                    RefreshMyObjectsInWorldPanel();
                }
            }
            else
            {
                //提示Hint:Network connetc fail !  OR server return error related to fail  OR something wrong !
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Failed !");
            }
        }
        else
        {
            //以下是针对非在线服务器登记过的本地物体的删除，没有使用强制更新时触发

            //向服务器发起删除物体的请求
            string postUrl = "https://www.calrinia.example/api/v1/game/editor/material/deleteInfo";
            // Server-only path: the list item's globalID is sent as the record id, because no
            // local controller exists for it.
            Dictionary<string, string> postData = new Dictionary<string, string>
            {
                { "userId", GameStart.CurrentUserId },
                { "sessionId", GameStart.SessionId },
                { "id", objectItemInWorld.globalID }
            };
            try
            {
                using (UnityWebRequest request = UnityWebRequest.Post(postUrl, postData))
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
                        GlobalObjectsInWorldNetData globalObjectsInWorldData = JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(request.downloadHandler.text);
                        // Only a "200" reply counts as deleted; there are no local maps to update
                        // on this path.
                        if (globalObjectsInWorldData.status == "200")
                        {
                            bOperateSuccess = true;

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

            // On success only the list item is removed and the list reloaded, since there is no
            // scene object to destroy.
            if (bOperateSuccess)
            {
                pageIndexGreaterPageCountReason = 1;
                LocalData.currSelectedObj = null;
                LocalData.isClickObject = false;
                UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                // Destroys the clicked list item; the pooled entry for the same id is removed just
                // below.
                UnityEngine.Object.Destroy(objectItemInWorld.gameObject);//这个是选择面板中的图像对应的物体

                //提示删除成功
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Successfully !");

                // Drops the pool entry so the refresh instantiates a new item if the record
                // appears again.
                if (objectItemInWorldsDict.ContainsKey(objectItemInWorld.globalID))
                {
                    UnityEngine.Object.Destroy(objectItemInWorldsDict[objectItemInWorld.globalID]);
                    objectItemInWorldsDict.Remove(objectItemInWorld.globalID);
                }

                if (objectItemInWorldsDict.Count > 0)
                {
                    //先隐藏当前所有物体展示图
                    foreach (KeyValuePair<string, GameObject> pair in objectItemInWorldsDict)
                    {
                        GameObject go = pair.Value;
                        if (go.activeSelf)
                        {
                            go.SetActive(false);
                        }
                    }
                }

                refreshObj.SetActive(true);
                if (worldObjectType == WorldObjectType.AllObejcts)
                {
                    RefreshAllObjectsInWorldPanel(currPageIndex);
                }
                if (worldObjectType == WorldObjectType.MyObejcts)
                {
                    RefreshMyObjectsInWorldPanel();
                }
            }
            else
            {
                //提示Hint:Network connetc fail !  OR server return error related to fail  OR something wrong !
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Delete GlobalObject Failed !");
            }
        }
        // Closes the waiting hint after every delete path, whether it succeeded or failed.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }
}
