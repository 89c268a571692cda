using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using AYellowpaper.SerializedCollections;
using Cysharp.Threading.Tasks;
using MetaMask.Unity;
using MetaMask.Transports.Unity.UI;
using Battlehub.RTCommon;
using DG.Tweening;
using Mapbox.Json;
using Mapbox.Json.Linq;
using MS;
using TriLibCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Sits on the grid container whose children are the items. The model and AssetBundle flows treat
/// its first child as a fixed "add" item and the rest of its original children as built-in items.
/// The e-book flow keeps only the first child. Paging code reaches the ListHelper_CreateSpace that
/// must sit somewhere under the transform three parents up.
/// </summary>
public class ObjectContent : MonoBehaviour
{
    /// <summary>
    /// Chooses which branch Awake, OnEnable, OnDisable and IECreateUIObjectItems take. Only Stuff,
    /// Furniture and AssetBundle get a cache folder in Awake, so only those types should reach
    /// GetCacheFilePath or the thumbnail paths built on userCacheDataPath.
    /// </summary>
    public ObjectType objectType;

    /// <summary>
    /// Progress counter for picture and e-book item creation. DownloadSpaceFiles resets it to 0,
    /// and each finished IECreateUIObjectItem or IECreateEBookUIObjectItem adds one; once it
    /// reaches totalDownloadFilesCount the module's toggles come back on.
    /// </summary>
    private int currDownloadFilesCount;
    /// <summary>
    /// Set by DownloadSpaceFiles to the number of listed files not yet in objectItemsDict. Example:
    /// 5 files with 2 already shown gives 3, so the toggles return after the third new item is
    /// built.
    /// </summary>
    private int totalDownloadFilesCount;

    //用户默认下载的缓存数据存储目录
    private string userCacheDataPath;
    //是否正在加载模型文件中
    private bool LoadingModel;

    //加载模型的结果是否成功
    private bool LoadModelFromDiskResult;

    /// <summary>
    /// ObjectItem components created by the picture and e-book flows, in creation order. OnDisable
    /// clears this list for the Picture and EBook types, but their GameObjects and objectItemsDict
    /// entries stay.
    /// </summary>
    public List<ObjectItem> objectItemsList = new List<ObjectItem>();
    /// <summary>
    /// Built items keyed by default sprite name, uploaded file id or NFT name. The picture and NFT
    /// paths check this dictionary first and skip any key already present, which is what keeps a
    /// second enable from duplicating items.
    /// </summary>
    public SerializedDictionary<string, GameObject> objectItemsDict = new SerializedDictionary<string, GameObject>();

    #region Model3D_Stuff类型资源数据缓存

    //是否可以加载Stuff页签的数据
    private bool openStuffPageNeedServerData = true;

    //主面板分页，资源库界面显示第几个文件
    private int currentPageIndex_Stuff = 1;
    //是否在分页过程中,正在通过分页获得服务器数据
    private bool paging_Stuff = false;
    /// <summary>
    /// Slots per Stuff page, counting the built-in items that fill the first slots of page one.
    /// Page p covers list indices (p-1)*23 through p*23-1, so index 30 falls on page 2.
    /// </summary>
    private const int quantityPerPage_Stuff = 23;
    /// <summary>
    /// Total list length including the null placeholders, and the page count that
    /// ToolMgr.CalculateTotalPages derives from it. Both are zeroed at each fetch and recomputed
    /// only when the fetch succeeds.
    /// </summary>
    private int modelTotalCount_Stuff;
    private int modelPageCount_Stuff;
    /// <summary>
    /// Page asked for by the last flip; NextPage_Stuff and LastPage_Stuff compute it before they
    /// copy it into currentPageIndex_Stuff.
    /// </summary>
    private int targetPageIndex_Stuff;

    /// <summary>
    /// Outcome of the last Stuff list fetch. GetUserModel3DData_Stuff_IE writes it and
    /// OnGetUserModel3DDataEnd_Stuff reads it right afterwards to choose between building the page
    /// and showing the retry button.
    /// </summary>
    private bool result_GetUserStuffModel3DData = false;
    /// <summary>
    /// Merged Stuff list used for paging: one null for each built-in child, then each server file
    /// whose fileType is Model3D_Stuff, in server order. The spawn step reads a null entry as a
    /// built-in slot.
    /// </summary>
    private SpaceFiles spaceFiles_Stuff = new SpaceFiles();
    /// <summary>
    /// First child captured on the first enable. Page rebuilds leave it alone, so it stays in front
    /// of every page.
    /// </summary>
    private GameObject stuff_AddModelUIItem;
    //0：刷新界面  1：删除模型数据  2：上传模型数据
    private int addOrDelete_Stuff;
    /// <summary>
    /// Id whose pooled prefab is dropped from LocalData.modelPrefabsCachePool once a
    /// delete-triggered refetch (operation 1) succeeds.
    /// </summary>
    private string willDeleteStuffId;

    /// <summary>
    /// The other original children, captured once. Each page rebuild hides all of them and
    /// reactivates only those whose slot indices fall on the current page.
    /// </summary>
    private List<GameObject> stuff_SystemModelsUIItem = new List<GameObject>();

    #endregion

    #region AssetBundle类型资源数据缓存
    /// <summary>
    /// AssetBundle UI items keyed by file id. SpawnAssetBundleUIItem reactivates an id already
    /// present instead of creating a second item, and RefreshCurrentPage_AssetBundle removes ids as
    /// it destroys their items.
    /// </summary>
    public SerializedDictionary<string, GameObject> assetBundleItemsDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Fallback icon for an AssetBundle item when no thumbnail bytes are available. No thumbnail
    /// file is written for such an item.
    /// </summary>
    public Sprite objDefaultSprite;


    #region Model3D_Furniture类型资源数据缓存

    //是否可以加载Furniture页签的数据
    private bool openFurniturePageNeedServerData = true;
    //主面板Furniture分页，资源库界面显示第几个文件
    private int currentPageIndex_Furniture = 1;
    //是否在分页过程中,正在通过分页获得服务器数据
    private bool paging_Furniture = false;
    /// <summary>
    /// Same 23-slot layout as Stuff: the built-in Furniture items fill the first slots of page one
    /// and uploads follow.
    /// </summary>
    private const int quantityPerPage_Furniture = 23;
    /// <summary>
    /// Total length of the Furniture list including placeholders, and its page count; both are
    /// zeroed at each fetch and recomputed on success.
    /// </summary>
    private int modelTotalCount_Furniture;
    private int modelPageCount_Furniture;
    private int targetPageIndex_Furniture;

    /// <summary>
    /// Outcome of the last Furniture list fetch, read right after by
    /// OnGetUserModel3DDataEnd_Furniture.
    /// </summary>
    private bool result_GetUserFurnitureModel3DData = false;
    /// <summary>
    /// Furniture list laid out like the Stuff one: one null per built-in Furniture item, then the
    /// Model3D_Furniture server files.
    /// </summary>
    private SpaceFiles spaceFiles_Furniture = new SpaceFiles();
    /// <summary>
    /// First child captured on the first Furniture enable; page rebuilds do not destroy it.
    /// </summary>
    private GameObject furniture_AddModelUIItem;
    //0：刷新界面  1：删除模型数据  2：上传模型数据
    private int addOrDelete_Furniture;
    /// <summary>
    /// Id whose pooled prefab is removed after a successful delete-triggered Furniture refetch.
    /// </summary>
    private string willDeleteFurnitureId;

    /// <summary>
    /// Built-in Furniture children captured once and reactivated per page by slot index.
    /// </summary>
    private List<GameObject> furniture_SystemModelsUIItem = new List<GameObject>();

    #endregion

    //是否可以加载AssetBundle页签的数据
    private bool openAssetBundlePageNeedServerData = true;
    //主面板分页，资源库界面显示第几个文件
    private int currentPageIndex_AssetBundle = 1;
    //是否在分页过程中,正在通过分页获得服务器数据
    private bool paging_AssetBundle = false;
    /// <summary>
    /// Slots per AssetBundle page. SpawnAssetBundleUIItem gives each matching bundle a running
    /// position that starts after the built-in items and puts the bundle on the page that owns that
    /// position.
    /// </summary>
    private const int quantityPerPage_AssetBundle = 23;
    /// <summary>
    /// Length of spaceFiles_AssetBundle after a fetch, placeholders included, and the page count
    /// derived from it.
    /// </summary>
    private int assetBundleTotalCount;
    private int assetBundlePageCount;
    private int targetPageIndex_AssetBundle;

    /// <summary>
    /// Set by both AssetBundle fetch coroutines, GetUserAssetBundleData_IE and the fetch inside
    /// SpawnAssetBundleUIItem.
    /// </summary>
    public bool result_GetUserAssetBundleData = false;
    /// <summary>
    /// AssetBundle files built for the running platform, after one null per built-in AssetBundle
    /// item. Both fetches append to it and skip files it already contains.
    /// </summary>
    private SpaceFiles spaceFiles_AssetBundle = new SpaceFiles();
    /// <summary>
    /// For each bundle id, the files whose names contain that bundle's base name (the last
    /// underscore segment). It is passed to ObjectCtrl.SetSpaceObjInfo_Qi. Once an id is stored its
    /// list is not replaced until GetUserAssetBundleData clears the map.
    /// </summary>
    private Dictionary<string, List<FileData>> fileDataDic_AssetBundle = new Dictionary<string, List<FileData>>();
    /// <summary>
    /// First child captured on the first AssetBundle enable; page rebuilds skip it.
    /// </summary>
    private GameObject assetBundle_AddUIItem;
    //0：刷新界面  1：删除模型数据  2：上传模型数据
    private int addOrDelete_AssetBundle;
    /// <summary>
    /// Id whose pooled AssetBundle prefab is dropped after a delete-triggered refetch.
    /// </summary>
    private string willDeleteAssetBundleId;

    /// <summary>
    /// Built-in AssetBundle children captured once; page rebuilds hide them and skip entries that
    /// already compare equal to null.
    /// </summary>
    private List<GameObject> assetBundle_SystemUIItem = new List<GameObject>();
    #endregion


    /// <summary>
    /// Filled in by LoadServerABFile from PlayerRolesMaster.Ins.localPlayer when it is still null.
    /// mirrorPlayer is then read from the same object if that object has the component.
    /// </summary>
    public Transform player;
    public MirrorPlayer mirrorPlayer;

    /// <summary>
    /// Chooses a per-user cache folder for the model and AssetBundle types and creates it if
    /// missing, so the File.Exists, ReadAllBytes and WriteAllBytes calls later have a directory.
    /// Example: Furniture for user 42 gets
    /// &lt;DownloadTempFilePath&gt;/UserCahceData/42/Model3D_Furniture. GameStart.CurrentUserId is
    /// read only here, so the folder stays fixed for this component's lifetime.
    /// </summary>
    private void Awake()
    {
        switch (objectType)
        {
            case ObjectType.Stuff:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Stuff";
                if (!Directory.Exists(userCacheDataPath))
                    Directory.CreateDirectory(userCacheDataPath);
                break;
            case ObjectType.Furniture:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Furniture";
                if (!Directory.Exists(userCacheDataPath))
                    Directory.CreateDirectory(userCacheDataPath);
                break;
            case ObjectType.AssetBundle:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
                if (!Directory.Exists(userCacheDataPath))
                    Directory.CreateDirectory(userCacheDataPath);
                break;
        }
    }

    /// <summary>
    /// The NFT panel builds items straight from the collection NetData already holds. Every other
    /// type goes through IECreateUIObjectItems, which is started by its name string, so that method
    /// must keep its exact name.
    /// </summary>
    private void OnEnable()
    {
        if (objectType == ObjectType.ObjNFTPict)
        {
            // Builds only when some NFT still lacks an item, counting one child beyond the NFT
            // items. Example: 5 NFTs with 6 children builds nothing; with 4 children it builds,
            // and IEGetHttpObjectNFTImg skips names that already have items.
            if (NetData.calriNiaNFTCollection.nfts.Count > 0 && transform.childCount < NetData.calriNiaNFTCollection.nfts.Count + 1)
            {
                CreateUIObjectNFTPictItems(NetData.calriNiaNFTCollection);
            }
        }
        else
        {
            StartCoroutine("IECreateUIObjectItems");
        }
    }

    /// <summary>
    /// Releases per type what was opened for it. The NFT panel ends the wallet session and hides
    /// the wallet-connect canvas. Stuff, Furniture, AssetBundle and ThreeDLibrary close the shared
    /// flip-page and refresh controls. Picture and EBook only clear objectItemsList.
    /// </summary>
    private void OnDisable()
    {
        if (objectType == ObjectType.ObjNFTPict)
        {
            MetaMaskController.Ins.EndSession();
            //连接钱包的界面
            MetaMaskUnityUIHandler unityUI =
                FindObjectOfType<MetaMaskUnityUIHandler>();
            // Only the Canvas component is disabled; the handler's GameObject stays active and is
            // found again by type on the next disable.
            if (unityUI != null)
            {
                unityUI.GetComponent<Canvas>().enabled = false;
            }
        }
        else if (objectType == ObjectType.Stuff)
        {
            OnDisableHandler_Stuff();
            Debugger.Log("关闭stuff界面");
        }
        else if (objectType == ObjectType.Furniture)
        {
            OnDisableHandler_Furniture();
            Debugger.Log("关闭furniture界面");
        }
        else if (objectType == ObjectType.AssetBundle)
        {
            OnDisableHandler_AssetBundle();
            Debugger.Log("关闭assetBundle界面");
        }
        else if (objectType == ObjectType.ThreeDLibrary)
        {
            OnDisableHandler_3DLibrary();
            Debugger.Log("关闭3DLibrary界面");
        }
        else if (objectType == ObjectType.Picture)
        {
            objectItemsList.Clear();
        }
        else if (objectType == ObjectType.EBook)
        {
            objectItemsList.Clear();
        }
    }

    /// <summary>
    /// Waits 0.1 s after enable, then dispatches by type. Pictures and custom images first build
    /// the default sprites and then request uploaded files. EBook removes its old items and
    /// refetches. Stuff, Furniture and AssetBundle hand over to their paging handlers.
    /// </summary>
    IEnumerator IECreateUIObjectItems()
    {
        yield return new WaitForSeconds(0.1f);
        if (objectType == ObjectType.Picture || objectType == ObjectType.CustomImg)
        {
            // Toggles stay off while items are built. DownloadSpaceFiles turns them back on when
            // it has nothing new to build, and otherwise IECreateUIObjectItem does so after the
            // last new item.
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(false);

            // 默认下载的图
            foreach (var spriteName in LocalData.defaultSpritesNames)
            {
                // A default sprite whose name is already a key was built on an earlier enable and
                // is skipped, so enabling the panel again does not duplicate it.
                if (!objectItemsDict.ContainsKey(spriteName))
                {
                    //加载pictItemObj
                    GameObject pictItemObj;
                    const string pictAssetName = "ObjectItem";
                    var dict = AssetMgr.Ins.assetObjsDict;
                    // The ObjectItem prefab is loaded through YooAssets only while
                    // AssetMgr.Ins.assetObjsDict lacks it. The ContainsKey check after the yield
                    // is needed because another coroutine may have added the same key while this
                    // one waited, and Add would throw on a duplicate key.
                    if (dict.ContainsKey(pictAssetName))
                    {
                        pictItemObj = Instantiate(dict[pictAssetName] as GameObject);
                        pictItemObj.name = pictAssetName;
                    }
                    else
                    {
                        var assetHandle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
                        yield return assetHandle;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetHandle.AssetObject);
                        }
                        pictItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                        pictItemObj.name = assetHandle.AssetObject.name;
                    }
                    // Assigning transform.parent keeps the world scale, so localScale is reset to
                    // one afterwards to fit the layout.
                    pictItemObj.transform.parent = transform;
                    pictItemObj.transform.localScale = Vector3.one;

                    //加载Sprite
                    Sprite sprite = null;
                    string pictSpriteName = spriteName;
                    // Sprites are cached in the same dictionary under their own names. A cached
                    // sprite is cloned with Instantiate and renamed, because the clone's name gets
                    // a "(Clone)" suffix and the name is used as the label.
                    if (dict.ContainsKey(pictSpriteName))
                    {
                        sprite = Instantiate(dict[pictSpriteName] as Sprite);
                        sprite.name = pictSpriteName;
                    }
                    else
                    {
                        var assetHandle = YooAssets.LoadAssetAsync<Sprite>(pictSpriteName);
                        yield return assetHandle;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictSpriteName))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(pictSpriteName, assetHandle.AssetObject);
                        }
                        sprite = assetHandle.AssetObject as Sprite;
                        sprite.name = pictSpriteName;
                    }

                    // Built-in sprites carry no FileData and an empty id; the sprite name serves
                    // as both the item label and the objectItemsDict key.
                    pictItemObj.GetComponent<ObjectItem>()
                        .SetObjectInfo(sprite, sprite.name, objectType,null,"");
                    objectItemsList.Add(pictItemObj.GetComponent<ObjectItem>());
                    objectItemsDict.Add(spriteName, pictItemObj);
                }
            }

            // Uploaded pictures are requested only after every default item has been built in this
            // pass.
            CreateUploadedFilesUIObjectItems();
        }
        else if (objectType == ObjectType.Stuff)
        {
            OnEnableHandler_Stuff();
        }
        else if (objectType == ObjectType.Furniture)
        {
            OnEnableHandler_Furniture();
        }
        else if (objectType == ObjectType.AssetBundle)
        {
            OnEnableHandler_AssetBundle();
        }
        else if (objectType == ObjectType.EBook)
        {
            // Child 0 is kept and every other child destroyed before the refetch. Destroy is
            // deferred to the end of the frame, so childCount and the indices stay stable while
            // this loop runs.
            if (transform.childCount > 1)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (i != 0)
                    {
                        Destroy(transform.GetChild(i).gameObject);
                    }
                }
            }
            // Runs async and is not awaited; e-book items appear as their requests finish, after
            // this coroutine has ended.
            GetAllEbooks();
        }
    }

    /// <summary>
    /// Asks ToolMgr for the user's Picture files; the list arrives in GetSpaceFilesDataCallBack.
    /// </summary>
    void CreateUploadedFilesUIObjectItems()
    {
        ToolMgr.Ins.GetSpaceFilesData(FileType.Picture, GetSpaceFilesDataCallBack);
    }

    /// <summary>
    /// Runs ServerSpaceDataRequester.GetSpaceProductsData on this component, passing
    /// DownloadSpaceFiles as the callback that receives the list and the thumbnail flag.
    /// </summary>
    private void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
    {
        Debugger.Log("Get space file success");
        var serverRequester = new ServerSpaceDataRequester();
        StartCoroutine(serverRequester.GetSpaceProductsData(spaceFiles, DownloadSpaceFiles));
    }

    /// <summary>
    /// Counts the files not yet shown, then for each one builds its item from a disk-cached
    /// thumbnail or asks ToolMgr to download the thumbnail. When isDownloadThumbnailFile is false
    /// no item is built for any file, and only the toggle check at the end runs.
    /// </summary>
    public void DownloadSpaceFiles(SpaceFiles spaceFiles, bool isDownloadThumbnailFile)
    {
        Debugger.Log("DownloadSpaceFiles  Constant.productDict.Count：" + Constant.productDict.Count);
        if (spaceFiles.data.Count > 0)
        {
            if(Constant.productDict.Count > 0)
            {
                Debugger.Log("DownloadSpaceFiles  Constant.productDict.cout:" + Constant.productDict.Count);
            }
            var fileDatas = spaceFiles.data;
            // The total has to be set before any item is built, because IECreateUIObjectItem
            // compares the running counter with it to decide when to turn the toggles back on.
            totalDownloadFilesCount = fileDatas.Count(f => !objectItemsDict.ContainsKey(f.id));
            
            Debugger.Log("totalDownloadFilesCount====" + totalDownloadFilesCount.ToString());
            currDownloadFilesCount = 0;

            for (int i = 0; i < fileDatas.Count; i++)
            {
                if (!objectItemsDict.ContainsKey(fileDatas[i].id))
                {
                    Debugger.Log("fileData[i].id==========" + fileDatas[i].id);
                    
                    // Only the exact strings "Picture" and "Video" map to enum values; any other
                    // fileType stays FileType.None.
                    FileType fileType = FileType.None;
                    if (fileDatas[i].fileType == "Picture")     
                    {
                        fileType = FileType.Picture;
                    }
                    else if (fileDatas[i].fileType == "Video")
                    {
                        fileType = FileType.Video;
                    }

                    if (isDownloadThumbnailFile)
                    {
                        Debugger.Log("DownloadSpaceFiles isDownloadThumbnailFile ");

                        // The thumbnail folder is named by username while the file name carries
                        // the user id, for example "Picture thumbnail_<userId>_<fileId>.png".
                        // IECreateUIObjectItem writes to the same path, so on the next visit the
                        // thumbnail is read from disk.
                        string thumbnailLocalSaveFolderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                        if (!Directory.Exists(thumbnailLocalSaveFolderPath))
                        {
                            Directory.CreateDirectory(thumbnailLocalSaveFolderPath);
                        }
                        string thumbnailFileLocalSavePath = "";
                        Debugger.Log("DownloadSpaceFiles isDownloadThumbnailFile fileData[i].id:"+ fileDatas[i].id);

                        // Copies the matching product's unitPrice onto the file data as a string,
                        // so the item built from it carries that price.
                        if (Constant.productDict.ContainsKey(fileDatas[i].id))
                        {
                            SpaceProduct productModel = Constant.productDict[fileDatas[i].id];

                            Debugger.Log("DownloadSpaceFiles  model.unitPrice.ToString():" + productModel.unitPrice.ToString());
                            Debugger.Log("DownloadSpaceFiles  spaceFiles.data[i].unitPrice：" + spaceFiles.data[i].unitPrice);

                            fileDatas[i].unitPrice = productModel.unitPrice.ToString();

                            Debugger.Log("DownloadSpaceFiles   fileData[i].unitPrice：" + fileDatas[i].unitPrice);
                        }

                        switch (fileDatas[i].fileType)
                        {
                            case "Picture":     
                                thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + fileDatas[i].id +".png" ;
                                break;
                            case "Video":      
                                thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + fileDatas[i].id + ".png";
                                break;
                        }
                        // For a type other than Picture or Video the path stays empty, File.Exists
                        // returns false, and the thumbnail is requested from the server.
                        if (File.Exists(thumbnailFileLocalSavePath))
                        {
                            byte[] thumbnailFileDownloadResult = File.ReadAllBytes(thumbnailFileLocalSavePath);
                                    
                            // Texture2D.LoadImage replaces the 100×100 placeholder size with the
                            // image's own size.
                            Texture2D texture2D = new Texture2D(100, 100);
                            texture2D.LoadImage(thumbnailFileDownloadResult);
                            CreateUIObjectItem(fileType, spaceFiles.data[i], fileDatas[i].id, texture2D);
                        }
                        else
                        {
                            // ToolMgr downloads the thumbnail and passes type, file data, id and
                            // bytes to DownloadSpaceThumbnailCallBack.
                            ToolMgr.Ins.DownloadSpaceFile(fileType, spaceFiles.data[i], fileDatas[i].id, isDownloadThumbnailFile, DownloadSpaceThumbnailCallBack);
                        }
                    }
                }
            }
        }
        // When the list is empty or every file is already shown, no new item will turn the toggles
        // back on, so it is done here.
        if ((spaceFiles.data.Count == 0 || totalDownloadFilesCount == 0) && MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
            MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
    }

    /// <summary>
    /// Decodes the downloaded bytes into a texture and forwards it to CreateUIObjectItem; the log
    /// lines only record the file's fields.
    /// </summary>
    private void DownloadSpaceThumbnailCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        Debugger.Log("fileData===id===" + fileData.id);
        Debugger.Log("fileData===description===" + fileData.description);
        Debugger.Log("fileData===url===" + fileData.url);
        Debugger.Log("fileData===seo===" + fileData.seo);
        Debugger.Log("fileData===productPrice===" + fileData.unitPrice);

        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);
        CreateUIObjectItem(fileType, fileData, id, texture2D);
    }

    /// <summary>
    /// Skips ids already in objectItemsDict. The entry itself is added only at the end of
    /// IECreateUIObjectItem, after its yields.
    /// </summary>
    public void CreateUIObjectItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        if (!objectItemsDict.ContainsKey(fileData.id))
        {
            StartCoroutine(IECreateUIObjectItem(fileType, fileData, id, texture2D));
        }
    }

    /// <summary>
    /// Waits 10 ms, instantiates an item, makes a sprite from the texture, and writes the texture
    /// as a PNG to the thumbnail cache if that file is missing. It then labels the item
    /// "&lt;type&gt;-&lt;id&gt;" (for example "Video-17"), counts progress, and registers the item
    /// under fileData.id.
    /// </summary>
    private IEnumerator IECreateUIObjectItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {

        yield return new WaitForSeconds(0.01f);

        GameObject newObject = null;
        string pictAssetName = "ObjectItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(pictAssetName))
        {
            newObject = Instantiate(dict[pictAssetName] as GameObject);
            newObject.name = pictAssetName;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetHandle.AssetObject);
            }
            newObject = Instantiate(assetHandle.AssetObject as GameObject);
            newObject.name = assetHandle.AssetObject.name;
        }
        newObject.transform.parent = transform;
        newObject.transform.localScale = Vector3.one;
        // The rect spans the whole texture and the (0.5, 0.5) pivot centres the sprite.
        Sprite newSprite = Sprite.Create(texture2D,
            new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

        // Stays empty for FileType.None, giving a label like "-17" and an empty cache path.
        string nameHead = "";
        string thumbnailLocalSaveFolderPath =
            ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(thumbnailLocalSaveFolderPath))
        {
            Directory.CreateDirectory(thumbnailLocalSaveFolderPath);
        }
        string thumbnailFileLocalSavePath = "";
        switch (fileType)
        {
            case FileType.Picture:
                nameHead = "Picture";
                thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + id +".png";
                break;
            case FileType.Video:
                nameHead = "Video";
                thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
        }

        // EncodeToPNG re-encodes whatever LoadImage decoded, so the cache file is always PNG
        // whatever the source format.
        if (!File.Exists(thumbnailFileLocalSavePath))
        {
            File.WriteAllBytes(thumbnailFileLocalSavePath, texture2D.EncodeToPNG());
        }

        nameHead = nameHead + "-" + id;
        newObject.GetComponent<ObjectItem>().SetObjectInfo(newSprite, nameHead, objectType, fileData, id);
        objectItemsList.Add(newObject.GetComponent<ObjectItem>());

        // Progress for the toggle rule: when the counter reaches totalDownloadFilesCount from
        // DownloadSpaceFiles, the module's toggles turn back on.
        currDownloadFilesCount++;

        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
        }

        // Registered last, after the item is fully set up; CreateUIObjectItem checks this
        // dictionary.
        objectItemsDict.Add(fileData.id, newObject);
    }

    /// <summary>
    /// Starts the NFT image coroutine on this component; the collection is read while the coroutine
    /// runs, not copied.
    /// </summary>
    public void CreateUIObjectNFTPictItems(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        StartCoroutine(IEGetHttpObjectNFTImg(calriNiaNFTCollection));
    }

    /// <summary>
    /// Downloads each NFT image in turn from its image_url. A failed request is logged and the loop
    /// moves on to the next NFT.
    /// </summary>
    private IEnumerator IEGetHttpObjectNFTImg(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        for (int i = 0; i < calriNiaNFTCollection.nfts.Count; i++)
        {
            // NFTs are keyed by name, so two NFTs sharing a name get a single item.
            if (objectItemsDict.ContainsKey(calriNiaNFTCollection.nfts[i].name))
            {
                continue;
            }

            Debugger.Log(i + "         image_url============" + calriNiaNFTCollection.nfts[i].image_url);
            Debugger.Log(i + "         OpenSeaNFTBuyUrl============" + calriNiaNFTCollection.nfts[i].OpenSeaNFTBuyUrl);
            string imageUrl = calriNiaNFTCollection.nfts[i].image_url;

            using (UnityWebRequest request = UnityWebRequest.Get(imageUrl))
            {
                // Every request in this class sets a WebRequestCertHandle and this same set of
                // headers, including an auth header computed by CommonFunction.RSAEncrypt from
                // NetData values.
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers",
                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                yield return request.SendWebRequest();

                try
                {
                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(request.error);
                    }
                    else
                    {
                        byte[] bytesImg = request.downloadHandler.data;
                        // Each success starts its own item coroutine, so the loop can go on to the
                        // next download while items are still being built.
                        StartCoroutine(IECreateUIObjectNFTPictItem(bytesImg, calriNiaNFTCollection.nfts[i]));
                    }
                }
                catch (Exception ex)
                {
                    Debugger.LogException(ex);
                }
            }
        }
    }

    /// <summary>
    /// Builds one NFT item. LoadImage resizes the 120×120 placeholder to the image's size, and the
    /// item receives the NFT's name, image URL and buy URL and is registered under the name.
    /// </summary>
    private IEnumerator IECreateUIObjectNFTPictItem(byte[] bytesImg, CalriNiaNFT calriNiaNFT)
    {
        Texture2D texture2D = new Texture2D(120, 120);
        texture2D.LoadImage(bytesImg);
        Sprite sprite = Sprite.Create(texture2D,
            new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

        string objectItemName = "ObjectItem";
        GameObject newObject = null;
        var dict = AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(objectItemName))
        {
            newObject = Instantiate(dict[objectItemName] as GameObject);
            newObject.name = objectItemName;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(objectItemName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(objectItemName))
            {
                AssetMgr.Ins.assetObjsDict.Add(objectItemName, assetHandle.AssetObject);
            }
            newObject = Instantiate(assetHandle.AssetObject as GameObject);
            newObject.name = assetHandle.AssetObject.name;
        }
        newObject.transform.parent = transform;
        newObject.transform.localScale = Vector3.one;

        newObject.GetComponent<ObjectItem>().SetObjectNFTPictInfo(sprite, calriNiaNFT.name, ObjectType.ObjNFTPict,
            calriNiaNFT.image_url, calriNiaNFT.OpenSeaNFTBuyUrl, "");
        // The name key is what lets a later OnEnable skip this NFT.
        objectItemsDict.Add(calriNiaNFT.name, newObject);
    }

    /// <summary>
    /// Entry point used by downloadImage; it only starts the coroutine that builds the e-book item.
    /// </summary>
    public void CreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log(" CreateEBookUIObjectItem ObjectItem  !");
        StartCoroutine(IECreateEBookUIObjectItem(fileData, id, texture2D));
    }

    /// <summary>
    /// Builds an e-book item the same way as an uploaded picture, with three differences. The cover
    /// is cached as "EBook_&lt;userId&gt;_&lt;id&gt;.png" under UploadedPictures, the label is
    /// fileData.fileName, and no objectItemsDict entry is made, because the EBook flow removes old
    /// children before each refetch instead.
    /// </summary>
    private IEnumerator IECreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem 1.0.1 !");
        yield return new WaitForSeconds(0.01f);

        GameObject newObject = null;
        string pictAssetName = "ObjectItem";
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem 1.0 !");
        var dict = AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(pictAssetName))
        {
            Debugger.Log(" IECreateEBookUIObjectItem ObjectItem 1.1 !");
            newObject = Instantiate(dict[pictAssetName] as GameObject);
            newObject.name = pictAssetName;
        }
        else
        {
            Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.2!");
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetHandle.AssetObject);
            }
            newObject = Instantiate(assetHandle.AssetObject as GameObject);
            newObject.name = assetHandle.AssetObject.name;
        }
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.3!");
        newObject.transform.parent = transform;
        newObject.transform.localScale = Vector3.one;
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.4!");
        Sprite newSprite = Sprite.Create(texture2D,
            new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

        string thumbnailLocalSaveFolderPath =
            ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(thumbnailLocalSaveFolderPath))
        {
            Directory.CreateDirectory(thumbnailLocalSaveFolderPath);
        }
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.5!");
        string thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + id + ".png";
        // downloadImage uses this same path, so a cover it already saved is not written again.
        if (!File.Exists(thumbnailFileLocalSavePath))
        {
            File.WriteAllBytes(thumbnailFileLocalSavePath, texture2D.EncodeToPNG());
        }
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.7 !thumbnailPath：" + thumbnailFileLocalSavePath);

        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.7.1 !objectType：" + objectType.ToString());
        newObject.GetComponent<ObjectItem>().SetObjectInfo(newSprite, fileData.fileName, objectType, fileData, id);
        objectItemsList.Add(newObject.GetComponent<ObjectItem>());
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.8!");

        // Counted against the shared totalDownloadFilesCount, as in IECreateUIObjectItem, to
        // decide when the toggles come back.
        currDownloadFilesCount++;
        Debugger.Log(" IECreateEBookUIObjectItem ObjectItem  1.9!");

        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
        }
    }

    /// <summary>
    /// On the first enable, splits the existing children into the add item (first child) and the
    /// built-in items; the lists are not rebuilt after that. It then binds the flip buttons,
    /// disables them until a page is built, and fetches the list, or rebuilds the current page from
    /// the kept list when a previous fetch succeeded.
    /// </summary>
    private void OnEnableHandler_Stuff()
    {
        if (stuff_SystemModelsUIItem.Count == 0 && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                stuff_SystemModelsUIItem.Add(transform.GetChild(i).gameObject);
            }
            stuff_SystemModelsUIItem.Remove(gameObject);
            stuff_AddModelUIItem = stuff_SystemModelsUIItem[0];
            stuff_SystemModelsUIItem.RemoveAt(0);
        }

        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        // The flip callbacks become this type's methods. The Furniture and AssetBundle handlers
        // rebind the same helper to their own methods when their panels open.
        helper.OpenFlipPage(LastPage_Stuff, NextPage_Stuff);
        helper.SetFlipPageButtonState(false, false);
        if (openStuffPageNeedServerData)
        {
            GetUserModel3DData_Stuff(0);
        }
        else
        {
            RefreshCurrentPage_Stuff();
        }
    }

    /// <summary>
    /// Closes the shared flip and refresh controls so another panel's callbacks are not left bound
    /// to this one.
    /// </summary>
    private void OnDisableHandler_Stuff()
    {
        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.CloseFlipPage();
        helper.CloseRefreshPanel();
    }

    /// <summary>
    /// Wraps after the last page: with 3 pages, Next on page 3 goes to page 1 and Next on page 2
    /// goes to page 3. Each branch rebuilds the page.
    /// </summary>
    private void NextPage_Stuff()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_Stuff = currentPageIndex_Stuff + 1;
        if (targetPageIndex_Stuff > modelPageCount_Stuff)
        {
            targetPageIndex_Stuff = 1;
            currentPageIndex_Stuff = targetPageIndex_Stuff;
            RefreshCurrentPage_Stuff();
        }
        else if (currentPageIndex_Stuff != targetPageIndex_Stuff)
        {
            currentPageIndex_Stuff = targetPageIndex_Stuff;
            RefreshCurrentPage_Stuff();
        }
    }

    /// <summary>
    /// Wraps before the first page: with 3 pages, Last on page 1 goes to page 3 and Last on page 3
    /// goes to page 2.
    /// </summary>
    private void LastPage_Stuff()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_Stuff = currentPageIndex_Stuff - 1;
        if (targetPageIndex_Stuff < 1)
        {
            targetPageIndex_Stuff = modelPageCount_Stuff;
            currentPageIndex_Stuff = targetPageIndex_Stuff;
            RefreshCurrentPage_Stuff();
        }
        else if (currentPageIndex_Stuff != targetPageIndex_Stuff)
        {
            currentPageIndex_Stuff = targetPageIndex_Stuff;
            RefreshCurrentPage_Stuff();
        }
    }

    /// <summary>
    /// 从服务器获取Model3D_Stuff类型文件资源列表
    /// </summary>
    /// <param name="operationType">加载服务器数据需要的页面刷新操作类型：0.为刷新界面 1.删除模型数据 2.上传模型数据</param>
    /// <param name="willDeleteStuffId_P">删除操作需要的别删除的模型的id</param>
    public void GetUserModel3DData_Stuff(int operationType, string willDeleteStuffId_P = "")
    {
        // Resets the list and adds one null per built-in item before the coroutine appends server
        // files, so built-ins always fill the first slots. Example: with 4 built-ins the first
        // upload sits at index 4.
        spaceFiles_Stuff.status = 0;
        spaceFiles_Stuff.message = "";
        spaceFiles_Stuff.timestamp = 0;
        spaceFiles_Stuff.data.Clear();
        foreach (var obj in stuff_SystemModelsUIItem)
        {
            spaceFiles_Stuff.data.Add(null);
        }

        // Counts stay zero until OnGetUserModel3DDataEnd_Stuff recomputes them from the new list.
        modelTotalCount_Stuff = 0;
        modelPageCount_Stuff = 0;
        addOrDelete_Stuff = operationType;
        willDeleteStuffId = willDeleteStuffId_P;

        // Started by name, so the coroutine method must keep this exact name.
        StartCoroutine("GetUserModel3DData_Stuff_IE");
    }

    /// <summary>
    /// 获取Model3D_Stuff类型文件资源
    /// </summary>
    /// <returns></returns>
    IEnumerator GetUserModel3DData_Stuff_IE()
    {
        // Replaces any tip with the waiting hint and lets three frames end before the request is
        // sent.
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Requests the user's full file list. The Stuff, Furniture and AssetBundle flows all send
        // this same request and filter the result on the client by fileType.
        string postUrl = "https://www.metaspace.example/api/v1/game/editor/material?userId=" +
                         GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取用户资源库Stuff模型列表数据时与服务器通信出错：" + request.error);
                result_GetUserStuffModel3DData = false;
            }
            else
            {
                try
                {
                    string requestJson = request.downloadHandler.text;

                    // Success is detected from the raw text before deserializing: the body must
                    // contain the text that opens a status-200 response.
                    if (requestJson.Contains("{\"status\":200"))
                    {
                        var model3DFilesJObject = JsonConvert.DeserializeObject<SpaceFiles>(requestJson);
                        var fileDatas = model3DFilesJObject.data;
                        Debugger.Log("当前用户上传文件总数：" + fileDatas.Count);

                        string fileType_Stuff = FileType.Model3D_Stuff.ToString();
                        if (fileDatas.Count > 0)
                        {
                            for (int i = 0; i < fileDatas.Count; i++)
                            {

                                // Only files whose fileType equals the enum name "Model3D_Stuff"
                                // are appended after the placeholders; status, message and
                                // timestamp are copied from the response on each match.
                                if (fileDatas[i].fileType == fileType_Stuff)
                                {
                                    spaceFiles_Stuff.status = model3DFilesJObject.status;
                                    spaceFiles_Stuff.message = model3DFilesJObject.message;
                                    spaceFiles_Stuff.timestamp = model3DFilesJObject.timestamp;
                                    spaceFiles_Stuff.data.Add(fileDatas[i]);
                                }
                            }
                        }
                        // The logged upload count subtracts the placeholders from the list length.
                        Debugger.Log("当前用户上传Stuff模型文件总数：" +
                                  (spaceFiles_Stuff.data.Count - stuff_SystemModelsUIItem.Count));
                        result_GetUserStuffModel3DData = true;
                    }
                    else
                    {
                        Debugger.Log("获取用户资源库Stuff模型列表数据服务器返回错误信息：" + requestJson);
                        result_GetUserStuffModel3DData = false;
                    }
                }
                catch (Exception ex)
                {
                    Debugger.Log("获取用户资源库Stuff模型列表数据出错：" + ex.Message);
                    result_GetUserStuffModel3DData = false;
                }

                request.Dispose();
            }

            // The hint and the refresh indicator are closed on every outcome, before the End
            // handler decides what to show.
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
            OnGetUserModel3DDataEnd_Stuff();
        }
    }

    /// <summary>
    /// On success, recomputes counts, applies the operation code, resets it to 0, marks the list as
    /// loaded so the next enable skips the fetch, and rebuilds the page. On failure, shows an error
    /// tip, opens a refresh button that refetches with operation 0, disables the flip buttons, and
    /// keeps the flag set so the next enable fetches again.
    /// </summary>
    private void OnGetUserModel3DDataEnd_Stuff()
    {
        if (result_GetUserStuffModel3DData)
        {
            Debugger.Log("获取Stuff模型数据成功啦！");
            modelTotalCount_Stuff = spaceFiles_Stuff.data.Count;
            modelPageCount_Stuff = ToolMgr.Ins.CalculateTotalPages(modelTotalCount_Stuff, quantityPerPage_Stuff);
            switch (addOrDelete_Stuff)
            {
                // After a delete the page count can shrink. Example: on page 3 with 2 pages left,
                // the view moves to page 2. The deleted model's prefab is also dropped from the
                // cache pool.
                case 1:
                    //删除模型数据
                    if (currentPageIndex_Stuff > modelPageCount_Stuff)
                    {
                        currentPageIndex_Stuff = modelPageCount_Stuff;
                    }

                    if (LocalData.modelPrefabsCachePool.Contains(willDeleteStuffId))
                    {
                        LocalData.modelPrefabsCachePool.RemoveModelPrefab(willDeleteStuffId);
                    }
                    break;
                // Uploads are appended at the end of the server list, so the view jumps to the
                // last page, where the new model appears.
                case 2:
                    //上传模型数据
                    currentPageIndex_Stuff = modelPageCount_Stuff;
                    break;
                case 0:
                    //刷新界面
                    break;
            }

            Debugger.Log($"资源库Stuff模型元素总数：{modelTotalCount_Stuff}  Stuff模型页数：{modelPageCount_Stuff}  当前页数：{currentPageIndex_Stuff}");

            addOrDelete_Stuff = 0;
            openStuffPageNeedServerData = false;
            RefreshCurrentPage_Stuff();
        }
        else
        {
            Debugger.Log("获取Stuff模型数据失败啦！");
            MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
            MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
            var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
            helper.OpenRefreshPanel(() =>
            {
                GetUserModel3DData_Stuff(0);
                AudioMgr.Ins.PlayClickAudio("Click");
            });
            helper.SetFlipPageButtonState(false, false);
            openStuffPageNeedServerData = true;
        }
    }

    /// <summary>
    /// Destroys every child that is neither the add item nor a built-in item, together with its
    /// icon sprite. Those sprites come from Sprite.Create and are separate objects that are not
    /// freed with the GameObject. Built-ins are only hidden. SpawnModel3DUIItem_Stuff then builds
    /// the current page.
    /// </summary>
    private void RefreshCurrentPage_Stuff()
    {
        Debugger.Log($"前往第{currentPageIndex_Stuff}页");
        paging_Stuff = true;

        List<GameObject> _spawnedModelsUIItem = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            _spawnedModelsUIItem.Add(transform.GetChild(i).gameObject);
        }

        _spawnedModelsUIItem.Remove(gameObject);
        _spawnedModelsUIItem.Remove(stuff_AddModelUIItem);
        foreach (var item in stuff_SystemModelsUIItem)
        {
            item.SetActive(false);
            _spawnedModelsUIItem.Remove(item);
        }

        for (int i = 0; i < _spawnedModelsUIItem.Count; i++)
        {
            Sprite itemSprite = _spawnedModelsUIItem[i].GetComponent<ObjectItem>().imgObjectIcon.sprite;
            if (itemSprite != null)
            {
                Destroy(itemSprite);
            }

            Destroy(_spawnedModelsUIItem[i]);
        }

        // Started by name; the coroutine waits for frames before building, by which point the
        // deferred Destroy calls above have completed.
        StartCoroutine("SpawnModel3DUIItem_Stuff");
    }

    //通过分页获得的数据刷新3D模型ui
    IEnumerator SpawnModel3DUIItem_Stuff()
    {
        // Builds the current page in three passes: load or download every thumbnail, sort each
        // model by local cache state, then instantiate the items and save new thumbnails. The
        // waiting hint is shown for the whole run.
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        List<FileData> fileDatas = new List<FileData>();
        List<int> spaceFiles_Stuff_data_index_arr = new List<int>();
        // Picks the slots for the current page. Example: page 2 takes indices 23 to 45, and with
        // 30 entries it stops at index 29, giving 7 slots.
        for (int i = 1; i <= quantityPerPage_Stuff; i++)
        {
            //currentPageIndex：当前页码
            //quantityPerPage：每页文件数量
            //spaceFiles_Stuff.data.Count：全部文件数量
            int spaceFiles_Stuff_data_index = (currentPageIndex_Stuff - 1) * quantityPerPage_Stuff + i - 1;
            if (spaceFiles_Stuff_data_index < spaceFiles_Stuff.data.Count)
            {
                fileDatas.Add(spaceFiles_Stuff.data[spaceFiles_Stuff_data_index]);
                spaceFiles_Stuff_data_index_arr.Add(spaceFiles_Stuff_data_index);
            }
        }

        // These arrays and thumbnailFileDatas stay index-aligned with fileDatas, so index i means
        // the same slot in every pass.
        Sprite[] sprites = new Sprite[fileDatas.Count];
        bool[] hasSprite = new bool[fileDatas.Count];
        List<byte[]> thumbnailFileDatas = new List<byte[]>();
        bool downLoadSpriteResult = true;

        //加载预制体缓存

        GameObject[] model3DPrefabObjs = new GameObject[fileDatas.Count];
        ulong[] assetFileSize = new ulong[fileDatas.Count];
        // 0 marks a built-in slot, 1 a model that still has to be loaded from disk or downloaded,
        // and 2 a model whose prefab LocalData.modelPrefabsCachePool already holds.
        // ObjectItem.SetModelInfo receives the value.
        int[] hasModelCache = new int[fileDatas.Count];

        bool downLoadModelFromServerResult = true;

        //优先加载缩略图，界面不进行等待即可展示
        for (int i = 0; i < fileDatas.Count; i++)
        {
            // A null entry is a built-in slot. Adding a null to thumbnailFileDatas keeps that list
            // aligned with fileDatas.
            if (fileDatas[i] == null)
            {
                sprites[i] = null;
                thumbnailFileDatas.Add(null);
                hasSprite[i] = false;
                continue;
            }

            // Thumbnails are cached by file name without extension: "chair.fbx" is cached as
            // "<cache>/chair.png".
            string thumbnailFileLocalSavePath =
                userCacheDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName) + ".png";

            byte[] thumbnailFileDownloadResult = null;

            if (File.Exists(thumbnailFileLocalSavePath))
            {
                thumbnailFileDownloadResult = File.ReadAllBytes(thumbnailFileLocalSavePath);
            }
            else
            {
                //从服务器下载模型缩略图
                string postUrl_Thumbnail = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" +
                                           GameStart.CurrentUserId +
                                           "&sessionId=" + GameStart.SessionId + "&id=" + fileDatas[i].id +
                                           "&thumbnail=" +
                                           true;

                // Asks the download endpoint for the thumbnail (thumbnail=true). Any failure sets
                // downLoadSpriteResult to false and breaks out of the whole loop, so the page is
                // abandoned and the error branch below runs.
                using (UnityWebRequest request_Thumbnail = UnityWebRequest.Get(postUrl_Thumbnail))
                {
                    request_Thumbnail.certificateHandler = new WebRequestCertHandle();
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Methods",
                        "POST, GET, OPTIONS, DELETE");
                    request_Thumbnail.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Headers",
                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request_Thumbnail.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request_Thumbnail.SetRequestHeader("X-Calrinia-Auth",
                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    yield return request_Thumbnail.SendWebRequest();

                    if (request_Thumbnail.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("下载资源库Stuff模型缩略图出错：" + request_Thumbnail.error);
                        downLoadSpriteResult = false;
                        request_Thumbnail.Dispose();
                        break;
                    }
                    else
                    {
                        try
                        {
                            thumbnailFileDownloadResult = request_Thumbnail.downloadHandler.data;
                        }
                        catch (Exception ex)
                        {
                            Debugger.Log("下载资源库Stuff模型缩略图异常：" + ex.Message);
                            downLoadSpriteResult = false;
                            request_Thumbnail.Dispose();
                            break;
                        }

                        request_Thumbnail.Dispose();
                    }
                }
            }

            // LoadImage resizes the 150×150 placeholder to the thumbnail's real size.
            Texture2D texture2D = new Texture2D(150, 150);
            texture2D.LoadImage(thumbnailFileDownloadResult);
            Sprite newSprite = Sprite.Create(texture2D,
                new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            sprites[i] = newSprite;
            thumbnailFileDatas.Add(thumbnailFileDownloadResult);

            hasSprite[i] = true;
        }

        //将缩略图全部加载出来之后 加载预制体缓存或者下载预制体
        if (downLoadSpriteResult)
        {
            ToolMgr.Ins.GetAssetLoaderOptions();
            string assetBundleFilePath = string.Empty;
            for (int i = 0; i < fileDatas.Count; i++)
            {
                if (hasSprite[i])
                {
                    // The model file is cached under its bare file name, so "a/b/chair.fbx" maps
                    // to "<cache>/chair.fbx".
                    assetBundleFilePath = GetCacheFilePath(fileDatas[i].fileName);
                    if (File.Exists(assetBundleFilePath))
                    {
                        bool isSuccess = false;
                        var fileSize = FileHelper.GetFileSize(assetBundleFilePath, out isSuccess);
                        // A local copy counts only if its size matches the server's fileSize. A
                        // mismatched file is deleted, so it will be fetched again.
                        if (isSuccess && fileSize == fileDatas[i].fileSize)
                        {
                            //检查模型prefab缓存池有没有缓存prefab
                            if (LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                            {
                                hasModelCache[i] = 2;
                                assetFileSize[i] = fileSize;
                                model3DPrefabObjs[i] = LocalData.modelPrefabsCachePool.GetModelPrefab(fileDatas[i].id);
                                assetBundleFilePath = string.Empty;
                            }
                            else //模型缓存池没有
                            {
                                // A valid file without a pooled prefab keeps its path, which
                                // becomes the item's localModelFilePath, and LoadingModel is set.
                                LoadingModel = true;
                                hasModelCache[i] = 1;
                                model3DPrefabObjs[i] = null;
                                assetFileSize[i] = fileSize;
                            }
                        }
                        else
                        {
                            Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            File.Delete(assetBundleFilePath);
                            hasModelCache[i] = 1;
                            model3DPrefabObjs[i] = null;
                            assetBundleFilePath = string.Empty;
                        }
                    }
                    else
                    {
                        hasModelCache[i] = 1;
                        model3DPrefabObjs[i] = null;
                        assetBundleFilePath = string.Empty;
                    }

                    // FileData.temp carries the chosen path from this pass to the instantiation
                    // pass; an empty string means no local file is used.
                    fileDatas[i].temp = assetBundleFilePath;
                }
                else
                {
                    hasModelCache[i] = 0;
                    model3DPrefabObjs[i] = null;
                }
            }

            //检查是否执行下载或者缓存预制体，全部执行完毕，或者跳过   缓存到内存池和物体展现
            if (downLoadModelFromServerResult)
            {
                GameObject objectItem = null;
                ObjectItem objItemTemp = null;
                var spriteName = "ObjectItem";
                var dict = AssetMgr.Ins.assetObjsDict;
                for (int i = 0; i < sprites.Length; i++)
                {
                    //缓存新Stuff项到内存池
                    if (hasSprite[i])
                    {
                        // Same lookup as elsewhere: YooAssets loads the ObjectItem prefab only if
                        // the shared dictionary lacks it.
                        if (dict.ContainsKey(spriteName))
                        {
                            objectItem = Instantiate(dict[spriteName] as GameObject);
                            objectItem.name = spriteName;
                        }
                        else
                        {
                            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(spriteName);
                            yield return assetHandle;
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spriteName))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(spriteName, assetHandle.AssetObject);
                            }
                            objectItem = Instantiate(assetHandle.AssetObject as GameObject);
                            objectItem.name = assetHandle.AssetObject.name;
                        }
                        objectItem.transform.SetParent(transform);
                        objectItem.transform.localScale = Vector3.one;

                        objItemTemp = objectItem.GetComponent<ObjectItem>();
                        objItemTemp.SetModelInfo(sprites[i], fileDatas[i].name, objectType,
                            fileDatas[i], fileDatas[i].id, model3DPrefabObjs[i], hasModelCache[i]);
                        // Only a kept path is set, so items for pooled, missing or mismatched
                        // files keep whatever localModelFilePath the prefab default holds.
                        if (!string.IsNullOrEmpty(fileDatas[i].temp))
                        {
                            objItemTemp.localModelFilePath = fileDatas[i].temp;
                        }

                        // A prefab marked as cached is added to the pool if the pool no longer
                        // holds its id, and it gets SpaceObj_Life_Qi initialised with this panel's
                        // type.
                        if (hasModelCache[i] == 2 && !LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                        {
                            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                            model3DPrefabData.id = fileDatas[i].id;
                            model3DPrefabData.size = assetFileSize[i];
                            model3DPrefabData.creationTime = DateTime.Now;
                            model3DPrefabData.prefab = model3DPrefabObjs[i];
                            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                            model3DPrefabObjs[i].AddComponent<SpaceObj_Life_Qi>().Init(fileDatas[i].id, this.objectType, false);
                        }
                    }
                    else //展示系统资源的Stuff项
                    {
                        // Built-in slot: its index in the full list is also its index in
                        // stuff_SystemModelsUIItem, because the placeholders were added in that
                        // order. Example: index 2 reactivates the third built-in item.
                        var systemShowItems = stuff_SystemModelsUIItem[spaceFiles_Stuff_data_index_arr[i]];

                        systemShowItems.SetActive(true);
                        systemShowItems.GetComponent<ObjectItem>().hasModelCache = hasModelCache[i];
                    }
                }

                //将本次所有object的缩略图文件缓存
                for (int i = 0; i < thumbnailFileDatas.Count; i++)
                {
                    try
                    {
                        if (hasSprite[i])
                        {
                            string thumbnailFileLocalSavePath =
                                userCacheDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName) + ".png";
                            if (!File.Exists(thumbnailFileLocalSavePath))
                            {
                                File.WriteAllBytes(thumbnailFileLocalSavePath, thumbnailFileDatas[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("缓存Stuff模型缩略图出错：" + ex.Message);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Cache thumbnail error !");
                    }
                }

                ListHelper_CreateSpace helper =
                    transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
                // A single page disables both flip buttons; any other page count enables both,
                // matching the wrap-around paging.
                if (modelPageCount_Stuff == 1)
                    helper.SetFlipPageButtonState(false, false);
                else if (currentPageIndex_Stuff == 1)
                    helper.SetFlipPageButtonState(true, true);
                else if (currentPageIndex_Stuff == modelPageCount_Stuff)
                    helper.SetFlipPageButtonState(true, true);
                else
                    helper.SetFlipPageButtonState(true, true);

                objectItem = null;
                spriteName = null;
                dict = null;
            }
            else
            {
                // Destroys this page's sprites and any loaded prefab the pool does not own, then
                // opens a retry button that rebuilds the same page.
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (sprites[i] != null)
                    {
                        Destroy(sprites[i]);
                    }
                }

                sprites = null;
                for (int i = 0; i < model3DPrefabObjs.Length; i++)
                {
                    if (model3DPrefabObjs[i] != null && !LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                    {
                        Destroy(model3DPrefabObjs[i]);
                    }
                }

                model3DPrefabObjs = null;
                Debugger.Log("缓存Stuff模型到内存池失败啦！");
                MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
                var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
                helper.OpenRefreshPanel(() =>
                {
                    RefreshCurrentPage_Stuff();
                    AudioMgr.Ins.PlayClickAudio("Click");
                });
                helper.SetFlipPageButtonState(false, false);
            }
        }
        else
        {
            // Thumbnail failure: the sprites made so far are destroyed, and the retry button
            // rebuilds the same page from the kept list without refetching it.
            foreach (var _sprite in sprites)
            {
                if (_sprite != null)
                {
                    Destroy(_sprite);
                }
            }

            sprites = null;
            MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
            var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
            helper.OpenRefreshPanel(() =>
            {
                RefreshCurrentPage_Stuff();
                AudioMgr.Ins.PlayClickAudio("Click");
            });
            helper.SetFlipPageButtonState(false, false);
        }

        // Runs on every path: closes the hint, clears the paging flag and sets the page label,
        // e.g. "2/3".
        MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
        paging_Stuff = false;
        transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>().SetPageInfo(
            $"{currentPageIndex_Stuff}/{modelPageCount_Stuff}");
    }

    /// <summary>
    /// Furniture counterpart of OnEnableHandler_Stuff. It captures its own add and built-in items
    /// on its first enable, binds the flip buttons to the Furniture methods, and fetches or
    /// rebuilds according to openFurniturePageNeedServerData.
    /// </summary>
    private void OnEnableHandler_Furniture()
    {
        if (furniture_SystemModelsUIItem.Count == 0 && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                furniture_SystemModelsUIItem.Add(transform.GetChild(i).gameObject);
            }
            furniture_SystemModelsUIItem.Remove(gameObject);
            furniture_AddModelUIItem = furniture_SystemModelsUIItem[0];
            furniture_SystemModelsUIItem.RemoveAt(0);
        }

        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.OpenFlipPage(LastPage_Furniture, NextPage_Furniture);
        helper.SetFlipPageButtonState(false, false);
        if (openFurniturePageNeedServerData)
        {
            GetUserModel3DData_Furniture(0);
        }
        else
        {
            RefreshCurrentPage_Furniture();
        }
    }

    /// <summary>
    /// Closes the shared flip and refresh controls when the Furniture panel is hidden.
    /// </summary>
    private void OnDisableHandler_Furniture()
    {
        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.CloseFlipPage();
        helper.CloseRefreshPanel();
    }

    /// <summary>
    /// Past the last Furniture page wraps to page 1; otherwise it moves forward one page and
    /// rebuilds.
    /// </summary>
    private void NextPage_Furniture()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_Furniture = currentPageIndex_Furniture + 1;
        if (targetPageIndex_Furniture > modelPageCount_Furniture)
        {
            targetPageIndex_Furniture = 1;
            currentPageIndex_Furniture = targetPageIndex_Furniture;
            RefreshCurrentPage_Furniture();
        }
        else if (currentPageIndex_Furniture != targetPageIndex_Furniture)
        {
            currentPageIndex_Furniture = targetPageIndex_Furniture;
            RefreshCurrentPage_Furniture();
        }
    }

    /// <summary>
    /// Before page 1 wraps to the last Furniture page; otherwise it moves back one page and
    /// rebuilds.
    /// </summary>
    private void LastPage_Furniture()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_Furniture = currentPageIndex_Furniture - 1;
        if (targetPageIndex_Furniture < 1)
        {
            targetPageIndex_Furniture = modelPageCount_Furniture;
            currentPageIndex_Furniture = targetPageIndex_Furniture;
            RefreshCurrentPage_Furniture();
        }
        else if (currentPageIndex_Furniture != targetPageIndex_Furniture)
        {
            currentPageIndex_Furniture = targetPageIndex_Furniture;
            RefreshCurrentPage_Furniture();
        }
    }

    /// <summary>
    /// 从服务器获取Model3D_Furniture类型文件资源列表
    /// </summary>
    /// <param name="operationType">加载服务器数据需要的页面刷新操作类型：0.为刷新界面 1.删除模型数据 2.上传模型数据</param>
    /// <param name="willDeleteFurnitureId_P">删除操作需要的别删除的模型的id</param>
    public void GetUserModel3DData_Furniture(int operationType, string willDeleteFurnitureId_P = "")
    {
        // Resets the Furniture list with one null per built-in Furniture item, so those items keep
        // the first slots after the fetch appends uploads.
        spaceFiles_Furniture.status = 0;
        spaceFiles_Furniture.message = "";
        spaceFiles_Furniture.timestamp = 0;
        spaceFiles_Furniture.data.Clear();
        foreach (var obj in furniture_SystemModelsUIItem)
        {
            spaceFiles_Furniture.data.Add(null);
        }

        modelTotalCount_Furniture = 0;
        modelPageCount_Furniture = 0;
        addOrDelete_Furniture = operationType;
        willDeleteFurnitureId = willDeleteFurnitureId_P;

        // Started by name, so the coroutine method must keep this exact name.
        StartCoroutine("GetUserModel3DData_Furniture_IE");
    }

    /// <summary>
    /// 获取Model3D_Furniture类型文件资源
    /// </summary>
    /// <returns></returns>
    IEnumerator GetUserModel3DData_Furniture_IE()
    {
        // Sends the same full-list request as the Stuff flow, keeps only Model3D_Furniture files,
        // and leaves the verdict in result_GetUserFurnitureModel3DData for the End handler.
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        string postUrl = "https://www.metaspace.example/api/v1/game/editor/material?userId=" +
                         GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;

        using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取用户资源库Furniture模型列表数据时与服务器通信出错：" + request.error);
                result_GetUserFurnitureModel3DData = false;
            }
            else
            {
                try
                {
                    string requestJson = request.downloadHandler.text;

                    if (requestJson.Contains("{\"status\":200"))
                    {
                        var model3DFilesJObject = JsonConvert.DeserializeObject<SpaceFiles>(requestJson);
                        var fileDatas = model3DFilesJObject.data;
                        Debugger.Log("当前用户上传文件总数：" + fileDatas.Count);

                        string fileType_Furniture = FileType.Model3D_Furniture.ToString();
                        if (fileDatas.Count > 0)
                        {
                            for (int i = 0; i < fileDatas.Count; i++)
                            {

                                // Matches the enum name "Model3D_Furniture" against each file's
                                // fileType string; the response's status, message and timestamp
                                // are copied on each match.
                                if (fileDatas[i].fileType == fileType_Furniture)
                                {
                                    spaceFiles_Furniture.status = model3DFilesJObject.status;
                                    spaceFiles_Furniture.message = model3DFilesJObject.message;
                                    spaceFiles_Furniture.timestamp = model3DFilesJObject.timestamp;
                                    spaceFiles_Furniture.data.Add(fileDatas[i]);
                                }
                            }
                        }
                        Debugger.Log("当前用户上传Furniture模型文件总数：" +
                                  (spaceFiles_Furniture.data.Count - furniture_SystemModelsUIItem.Count));
                        result_GetUserFurnitureModel3DData = true;
                    }
                    else
                    {
                        Debugger.Log("获取用户资源库Furniture模型列表数据服务器返回错误信息：" + requestJson);
                        result_GetUserFurnitureModel3DData = false;
                    }
                }
                catch (Exception ex)
                {
                    Debugger.Log("获取用户资源库Furniture模型列表数据出错：" + ex.Message);
                    result_GetUserFurnitureModel3DData = false;
                }

                request.Dispose();
            }

            // Hint and refresh indicator are closed before the End handler runs, whatever the
            // outcome.
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
            OnGetUserModel3DDataEnd_Furniture();
        }
    }

    /// <summary>
    /// On success, recomputes counts, applies the operation, clears it and marks the list as loaded
    /// before rebuilding. On failure, shows a tip, opens a refetch button and forces a fetch on the
    /// next enable.
    /// </summary>
    private void OnGetUserModel3DDataEnd_Furniture()
    {
        if (result_GetUserFurnitureModel3DData)
        {
            Debugger.Log("获取Furniture模型数据成功啦！");
            modelTotalCount_Furniture = spaceFiles_Furniture.data.Count;
            modelPageCount_Furniture = ToolMgr.Ins.CalculateTotalPages(modelTotalCount_Furniture, quantityPerPage_Furniture);
            switch (addOrDelete_Furniture)
            {
                // After a delete the current page is clamped to the new page count, and the
                // deleted model's pooled prefab is dropped.
                case 1:
                    //删除模型数据
                    if (currentPageIndex_Furniture > modelPageCount_Furniture)
                    {
                        currentPageIndex_Furniture = modelPageCount_Furniture;
                    }

                    if (LocalData.modelPrefabsCachePool.Contains(willDeleteFurnitureId))
                    {
                        LocalData.modelPrefabsCachePool.RemoveModelPrefab(willDeleteFurnitureId);
                    }
                    break;
                // An upload lands at the end of the list, so the view moves to the last page.
                case 2:
                    //上传模型数据
                    currentPageIndex_Furniture = modelPageCount_Furniture;
                    break;
                case 0:
                    //刷新界面
                    break;
            }

            Debugger.Log($"资源库Furniture模型元素总数：{modelTotalCount_Furniture}  Furniture模型页数：{modelPageCount_Furniture}  当前页数：{currentPageIndex_Furniture}");

            addOrDelete_Furniture = 0;
            openFurniturePageNeedServerData = false;
            RefreshCurrentPage_Furniture();
        }
        else
        {
            Debugger.Log("获取Furniture模型数据失败啦！");
            MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
            MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
            var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
            helper.OpenRefreshPanel(() =>
            {
                GetUserModel3DData_Furniture(0);
                AudioMgr.Ins.PlayClickAudio("Click");
            });
            helper.SetFlipPageButtonState(false, false);
            openFurniturePageNeedServerData = true;
        }
    }

    /// <summary>
    /// Hides the built-in Furniture items, destroys the other items with their runtime sprites, and
    /// starts the spawn coroutine by name.
    /// </summary>
    private void RefreshCurrentPage_Furniture()
    {
        Debugger.Log($"前往第{currentPageIndex_Furniture}页");
        paging_Furniture = true;

        List<GameObject> _spawnedModelsUIItem = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            _spawnedModelsUIItem.Add(transform.GetChild(i).gameObject);
        }

        _spawnedModelsUIItem.Remove(gameObject);
        _spawnedModelsUIItem.Remove(furniture_AddModelUIItem);
        foreach (var item in furniture_SystemModelsUIItem)
        {
            item.SetActive(false);
            _spawnedModelsUIItem.Remove(item);
        }

        for (int i = 0; i < _spawnedModelsUIItem.Count; i++)
        {
            Sprite itemSprite = _spawnedModelsUIItem[i].GetComponent<ObjectItem>().imgObjectIcon.sprite;
            if (itemSprite != null)
            {
                Destroy(itemSprite);
            }

            Destroy(_spawnedModelsUIItem[i]);
        }

        StartCoroutine("SpawnModel3DUIItem_Furniture");
    }

    //通过分页获得的数据刷新3D模型ui
    IEnumerator SpawnModel3DUIItem_Furniture()
    {
        // Same three passes as the Stuff spawn: thumbnails, cache classification, then item
        // creation and thumbnail saving, using the Furniture list and built-in items.
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        List<FileData> fileDatas = new List<FileData>();
        List<int> spaceFiles_Furniture_data_index_arr = new List<int>();
        // Page p covers indices (p-1)*23 through p*23-1, cut off at the end of the Furniture list.
        for (int i = 1; i <= quantityPerPage_Furniture; i++)
        {
            //currentPageIndex：当前页码
            //quantityPerPage：每页文件数量
            //spaceFiles_Furniture.data.Count：全部文件数量
            int spaceFiles_Furniture_data_index = (currentPageIndex_Furniture - 1) * quantityPerPage_Furniture + i - 1;
            if (spaceFiles_Furniture_data_index < spaceFiles_Furniture.data.Count)
            {
                fileDatas.Add(spaceFiles_Furniture.data[spaceFiles_Furniture_data_index]);
                spaceFiles_Furniture_data_index_arr.Add(spaceFiles_Furniture_data_index);
            }
        }

        Sprite[] sprites = new Sprite[fileDatas.Count];
        bool[] hasSprite = new bool[fileDatas.Count];
        List<byte[]> thumbnailFileDatas = new List<byte[]>();
        bool downLoadSpriteResult = true;

        //加载预制体缓存

        //未来创建3D模型预制物体
        GameObject[] model3DPrefabObjs = new GameObject[fileDatas.Count];
        ulong[] assetFileSize = new ulong[fileDatas.Count];
        //用来监测预制体缓存池是否有相关缓存资源  0：不做任何操作（比如contentType为图片，系统资源物体数据等等），1：不存在，需要本地磁盘加载AB包或者从服务器下载AB包，2：存在
        int[] hasModelCache = new int[fileDatas.Count];

        bool downLoadModelFromServerResult = true;

        for (int i = 0; i < fileDatas.Count; i++)
        {
            // Built-in slot: no sprite, and a null is added to keep thumbnailFileDatas aligned
            // with fileDatas.
            if (fileDatas[i] == null)
            {
                sprites[i] = null;
                thumbnailFileDatas.Add(null);
                hasSprite[i] = false;
                continue;
            }

            string thumbnailFileLocalSavePath =
                userCacheDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName) + ".png";

            byte[] thumbnailFileDownloadResult = null;

            if (File.Exists(thumbnailFileLocalSavePath))
            {
                thumbnailFileDownloadResult = File.ReadAllBytes(thumbnailFileLocalSavePath);
            }
            else
            {
                //从服务器下载模型缩略图
                string postUrl_Thumbnail = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" +
                                           GameStart.CurrentUserId +
                                           "&sessionId=" + GameStart.SessionId + "&id=" + fileDatas[i].id +
                                           "&thumbnail=" +
                                           true;

                // Downloads a missing thumbnail. Any failure sets downLoadSpriteResult to false
                // and breaks out of the whole loop, so the error branch below runs.
                using (UnityWebRequest request_Thumbnail = UnityWebRequest.Get(postUrl_Thumbnail))
                {
                    request_Thumbnail.certificateHandler = new WebRequestCertHandle();
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Methods",
                        "POST, GET, OPTIONS, DELETE");
                    request_Thumbnail.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Headers",
                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request_Thumbnail.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request_Thumbnail.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request_Thumbnail.SetRequestHeader("X-Calrinia-Auth",
                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    yield return request_Thumbnail.SendWebRequest();

                    if (request_Thumbnail.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log("下载资源库Furniture模型缩略图出错：" + request_Thumbnail.error);
                        downLoadSpriteResult = false;
                        request_Thumbnail.Dispose();
                        break;
                    }
                    else
                    {
                        try
                        {
                            thumbnailFileDownloadResult = request_Thumbnail.downloadHandler.data;
                        }
                        catch (Exception ex)
                        {
                            Debugger.Log("下载资源库Furniture模型缩略图异常：" + ex.Message);
                            downLoadSpriteResult = false;
                            request_Thumbnail.Dispose();
                            break;
                        }

                        request_Thumbnail.Dispose();
                    }
                }
            }

            Texture2D texture2D = new Texture2D(150, 150);
            texture2D.LoadImage(thumbnailFileDownloadResult);
            Sprite newSprite = Sprite.Create(texture2D,
                new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            sprites[i] = newSprite;
            thumbnailFileDatas.Add(thumbnailFileDownloadResult);

            hasSprite[i] = true;
        }

        //将缩略图全部加载出来之后 加载预制体缓存或者下载预制体
        if (downLoadSpriteResult)
        {
            ToolMgr.Ins.GetAssetLoaderOptions();
            string assetBundleFilePath = string.Empty;
            for (int i = 0; i < fileDatas.Count; i++)
            {
                if (hasSprite[i])
                {
                    // Looks for the cached model under its bare file name in the Furniture cache
                    // folder.
                    assetBundleFilePath = GetCacheFilePath(fileDatas[i].fileName);
                    if (File.Exists(assetBundleFilePath))
                    {
                        bool isSuccess = false;
                        var fileSize = FileHelper.GetFileSize(assetBundleFilePath, out isSuccess);
                        // Only a file whose size equals the server's fileSize is used; otherwise
                        // it is deleted and the slot is marked 1.
                        if (isSuccess && fileSize == fileDatas[i].fileSize)
                        {
                            //检查模型prefab缓存池有没有缓存prefab
                            if (LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                            {
                                hasModelCache[i] = 2;
                                assetFileSize[i] = fileSize;
                                model3DPrefabObjs[i] = LocalData.modelPrefabsCachePool.GetModelPrefab(fileDatas[i].id);
                                assetBundleFilePath = string.Empty;
                            }
                            else //模型缓存池没有
                            {
                                // No pooled prefab: the slot is marked 1 and the path is kept for
                                // the item's localModelFilePath.
                                LoadingModel = true;
                                hasModelCache[i] = 1;
                                model3DPrefabObjs[i] = null;
                            }
                        }
                        else
                        {
                            Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            File.Delete(assetBundleFilePath);
                            hasModelCache[i] = 1;
                            model3DPrefabObjs[i] = null;
                            assetBundleFilePath = string.Empty;
                        }
                    }
                    else
                    {
                        hasModelCache[i] = 1;
                        model3DPrefabObjs[i] = null;
                        assetBundleFilePath = string.Empty;
                    }

                    // Hands the chosen path, or an empty string, to the instantiation pass through
                    // FileData.temp.
                    fileDatas[i].temp = assetBundleFilePath;
                }
                else
                {
                    hasModelCache[i] = 0;
                    model3DPrefabObjs[i] = null;
                }
            }

            //检查是否执行下载或者缓存预制体，全部执行完毕，或者跳过   缓存到内存池和物体展现
            if (downLoadModelFromServerResult)
            {
                GameObject objectItem = null;
                ObjectItem objItemTemp = null;
                var spriteName = "ObjectItem";
                var dict = AssetMgr.Ins.assetObjsDict;
                for (int i = 0; i < sprites.Length; i++)
                {
                    //缓存新Furniture项到内存池
                    if (hasSprite[i])
                    {
                        if (dict.ContainsKey(spriteName))
                        {
                            objectItem = Instantiate(dict[spriteName] as GameObject);
                            objectItem.name = spriteName;
                        }
                        else
                        {
                            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(spriteName);
                            yield return assetHandle;
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spriteName))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(spriteName, assetHandle.AssetObject);
                            }
                            objectItem = Instantiate(assetHandle.AssetObject as GameObject);
                            objectItem.name = assetHandle.AssetObject.name;
                        }

                        objectItem.transform.SetParent(transform);
                        objectItem.transform.localScale = Vector3.one;

                        objItemTemp = objectItem.GetComponent<ObjectItem>();
                        objItemTemp.SetModelInfo(sprites[i], fileDatas[i].name, objectType,
                            fileDatas[i], fileDatas[i].id, model3DPrefabObjs[i], hasModelCache[i]);
                        if (!string.IsNullOrEmpty(fileDatas[i].temp))
                        {
                            objItemTemp.localModelFilePath = fileDatas[i].temp;
                        }

                        // A prefab marked as cached but missing from the pool is added with its
                        // id, size and time, and gets SpaceObj_Life_Qi.
                        if (hasModelCache[i] == 2 && !LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                        {
                            Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                            model3DPrefabData.id = fileDatas[i].id;
                            model3DPrefabData.size = assetFileSize[i];
                            model3DPrefabData.creationTime = DateTime.Now;
                            model3DPrefabData.prefab = model3DPrefabObjs[i];
                            LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                            model3DPrefabObjs[i].AddComponent<SpaceObj_Life_Qi>().Init(fileDatas[i].id, this.objectType, false);
                        }
                    }
                    else //展示系统资源的Furniture项
                    {
                        // A built-in slot's list index doubles as its index into
                        // furniture_SystemModelsUIItem.
                        var systemShowItems = furniture_SystemModelsUIItem[spaceFiles_Furniture_data_index_arr[i]];

                        systemShowItems.SetActive(true);
                        systemShowItems.GetComponent<ObjectItem>().hasModelCache = hasModelCache[i];
                    }
                }

                //将本次所有object的缩略图文件缓存
                for (int i = 0; i < thumbnailFileDatas.Count; i++)
                {
                    try
                    {
                        if (hasSprite[i])
                        {
                            string thumbnailFileLocalSavePath =
                                userCacheDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName) + ".png";
                            if (!File.Exists(thumbnailFileLocalSavePath))
                            {
                                File.WriteAllBytes(thumbnailFileLocalSavePath, thumbnailFileDatas[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("缓存Furniture模型缩略图出错：" + ex.Message);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Cache thumbnail error !");
                    }
                }

                ListHelper_CreateSpace helper =
                    transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
                // One page disables both flip buttons; more pages enable both.
                if (modelPageCount_Furniture == 1)
                    helper.SetFlipPageButtonState(false, false);
                else if (currentPageIndex_Furniture == 1)
                    helper.SetFlipPageButtonState(true, true);
                else if (currentPageIndex_Furniture == modelPageCount_Furniture)
                    helper.SetFlipPageButtonState(true, true);
                else
                    helper.SetFlipPageButtonState(true, true);

                objectItem = null;
                spriteName = null;
                dict = null;
            }
            else
            {
                // Frees this page's sprites and any unpooled prefab, then offers a retry that
                // rebuilds the page.
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (sprites[i] != null)
                    {
                        Destroy(sprites[i]);
                    }
                }

                sprites = null;
                for (int i = 0; i < model3DPrefabObjs.Length; i++)
                {
                    if (model3DPrefabObjs[i] != null && !LocalData.modelPrefabsCachePool.Contains(fileDatas[i].id))
                    {
                        Destroy(model3DPrefabObjs[i]);
                    }
                }

                model3DPrefabObjs = null;
                Debugger.Log("缓存Furniture模型到内存池失败啦！");
                MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
                var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
                helper.OpenRefreshPanel(() =>
                {
                    RefreshCurrentPage_Furniture();
                    AudioMgr.Ins.PlayClickAudio("Click");
                });
                helper.SetFlipPageButtonState(false, false);
            }
        }
        else
        {
            // Thumbnail failure: frees the sprites made so far and offers a retry that rebuilds
            // the same page.
            foreach (var _sprite in sprites)
            {
                if (_sprite != null)
                {
                    Destroy(_sprite);
                }
            }

            sprites = null;
            Debugger.Log("获取Furniture模型缩略图失败啦！");
            MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Refreshing Page Error !");
            var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
            helper.OpenRefreshPanel(() =>
            {
                RefreshCurrentPage_Furniture();
                AudioMgr.Ins.PlayClickAudio("Click");
            });
            helper.SetFlipPageButtonState(false, false);
        }

        // Final step on every path: closes the hint, clears the paging flag and sets the page
        // label.
        MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
        paging_Furniture = false;
        transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>().SetPageInfo(
            $"{currentPageIndex_Furniture}/{modelPageCount_Furniture}");
    }


    /// <summary>
    /// Captures the add and built-in items on the first enable like the model types, but requests
    /// the list on every enable; openAssetBundlePageNeedServerData is not read here.
    /// </summary>
    private void OnEnableHandler_AssetBundle()
    {
        if (assetBundle_SystemUIItem.Count == 0 && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                assetBundle_SystemUIItem.Add(transform.GetChild(i).gameObject);
            }

            assetBundle_SystemUIItem.Remove(gameObject);
            assetBundle_AddUIItem = assetBundle_SystemUIItem[0];
            assetBundle_SystemUIItem.RemoveAt(0);
        }

        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.OpenFlipPage(LastPage_AssetBundle, NextPage_AssetBundle);
        helper.SetFlipPageButtonState(false, false);
        GetUserAssetBundleData(0);
    }

    /// <summary>
    /// Closes the shared paging controls when the AssetBundle panel is hidden.
    /// </summary>
    private void OnDisableHandler_AssetBundle()
    {
        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.CloseFlipPage();
        helper.CloseRefreshPanel();
    }

    /// <summary>
    /// ThreeDLibrary has no enable handler in this class; on disable it closes the same shared
    /// controls.
    /// </summary>
    private void OnDisableHandler_3DLibrary()
    {
        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        helper.CloseFlipPage();
        helper.CloseRefreshPanel();
    }

    /// <summary>
    /// Past the last AssetBundle page wraps to page 1; otherwise it moves forward one page.
    /// </summary>
    private void NextPage_AssetBundle()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_AssetBundle = currentPageIndex_AssetBundle + 1;
        if (targetPageIndex_AssetBundle > assetBundlePageCount)
        {
            targetPageIndex_AssetBundle = 1;
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
        else if (currentPageIndex_AssetBundle != targetPageIndex_AssetBundle)
        {
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
    }

    /// <summary>
    /// Before page 1 wraps to the last AssetBundle page; otherwise it moves back one page.
    /// </summary>
    private void LastPage_AssetBundle()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_AssetBundle = currentPageIndex_AssetBundle - 1;
        if (targetPageIndex_AssetBundle < 1)
        {
            targetPageIndex_AssetBundle = assetBundlePageCount;
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
        else if (currentPageIndex_AssetBundle != targetPageIndex_AssetBundle)
        {
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
    }

    /// <summary>
    /// 从服务器获取资源库AssetBundle列表
    /// </summary>
    /// <param name="operationType">加载服务器数据需要的页面刷新操作类型：0.为刷新界面 1.删除模型数据 2.上传模型数据</param>
    /// <param name="willDeleteAssetBundleId_P">删除操作需要的别删除的模型的id</param>
    public void GetUserAssetBundleData(int operationType, string willDeleteAssetBundleId_P = "")
    {
        // Clears the list and the per-id sibling map, adds one null per built-in item, destroys
        // every child except the first, and empties assetBundleItemsDict, so the next page build
        // creates every item again.
        spaceFiles_AssetBundle.status = 0;
        spaceFiles_AssetBundle.message = "";
        spaceFiles_AssetBundle.timestamp = 0;
        spaceFiles_AssetBundle.data.Clear();
        fileDataDic_AssetBundle.Clear();
        foreach (var obj in assetBundle_SystemUIItem)
        {
            spaceFiles_AssetBundle.data.Add(null);
        }

        assetBundleTotalCount = 0;
        assetBundlePageCount = 0;
        addOrDelete_AssetBundle = operationType;
        willDeleteAssetBundleId = willDeleteAssetBundleId_P;

        // Child 0 survives. Destroy is deferred to the end of the frame, so the loop sees a stable
        // childCount.
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i != 0)
                    Destroy(transform.GetChild(i).gameObject);
            }
        }

        assetBundleItemsDict.Clear();
        StartCoroutine("GetUserAssetBundleData_IE");
    }

    /// <summary>
    /// Requests the full list, keeps the AssetBundle files built for this runtime, and maps each
    /// kept bundle id to every listed file whose name contains the bundle's base name.
    /// </summary>
    IEnumerator GetUserAssetBundleData_IE()
    {
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        string postUrl = "https://www.metaspace.example/api/v1/game/editor/material?userId=" +
                         GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        // Only the part before "?" is logged, so the user and session ids in the query stay out of
        // the log.
        Debugger.Log(postUrl.Split('?')[0]);
        using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return request.SendWebRequest();

            try
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("获取用户资源库AssetBundle列表数据时与服务器通信出错：" + request.error);
                    result_GetUserAssetBundleData = false;
                }
                else
                {
                    string requestJson = request.downloadHandler.text;

                    if (requestJson.Contains("{\"status\":200"))
                    {
                        var model3DFilesJObject = JsonConvert.DeserializeObject<SpaceFiles>(requestJson);
                        var fileDatas = model3DFilesJObject.data;
                        Debugger.Log($"当前用户上传文件总数：{fileDatas.Count}");
 
                        string fileType_AssetBundle = FileType.AssetBundle.ToString();
                        string thisPlatform = string.Empty;
                        // Maps the runtime to the platform tag used in bundle file names; each
                        // editor maps to its desktop tag, and any other runtime leaves the tag
                        // empty.
                        switch (Application.platform)
                        {
                            case RuntimePlatform.OSXEditor:
                                thisPlatform = "macos";
                                break;
                            case RuntimePlatform.OSXPlayer:
                                thisPlatform = "macos";
                                break;
                            case RuntimePlatform.WindowsPlayer:
                                thisPlatform = "windows";
                                break;
                            case RuntimePlatform.WindowsEditor:
                                thisPlatform = "windows";
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                thisPlatform = "ios";
                                break;
                            case RuntimePlatform.Android:
                                thisPlatform = "android";
                                break;
                            case RuntimePlatform.WebGLPlayer:
                                thisPlatform = "webgl";
                                break;
                        }
                        
                        Debugger.Log($"222");
                        if (fileDatas.Count > 0)
                        {
                            for (int i = 0; i < fileDatas.Count; i++)
                            {
                                if (fileDatas[i].fileType == fileType_AssetBundle)
                                {
                                    // The platform tag is either the first or the second
                                    // underscore segment: "windows_chair.ab" matches on segment 0
                                    // and "m_windows_chair.ab" on segment 1.
                                    if (fileDatas[i].fileName.Split('_')[0] == thisPlatform ||
                                        fileDatas[i].fileName.Split('_')[1] == thisPlatform)
                                    {
                                        Debugger.Log("fileDatas[i].id=======" + fileDatas[i].id +
                                                     "       fileTypeAssetBundle=======" + fileType_AssetBundle +
                                                     "       platform=========" + thisPlatform + "       " + i);
                                        spaceFiles_AssetBundle.status = model3DFilesJObject.status;
                                        spaceFiles_AssetBundle.message = model3DFilesJObject.message;
                                        spaceFiles_AssetBundle.timestamp = model3DFilesJObject.timestamp;
                                        if (!spaceFiles_AssetBundle.data.Contains(fileDatas[i]))
                                        {
                                            spaceFiles_AssetBundle.data.Add(fileDatas[i]);
                                        }
                                    }
                                }
                            }
                            
                            Debugger.Log($"333");
                            Debugger.Log($"spaceFiles_AssetBundle.data.Count========{spaceFiles_AssetBundle.data.Count}");
                            foreach (var fileData in spaceFiles_AssetBundle.data)
                            {
                                Debugger.Log($"333--1");
                                
                                var id_temp = fileData.id;
                                Debugger.Log($"id_temp========{fileData.id}");

                                Debugger.Log($"333--2");
                                
                                // The base name is the last underscore segment without extension:
                                // "m_windows_chair.ab" gives "chair".
                                var fileName_Temp =
                                    Path.GetFileNameWithoutExtension(fileData.fileName).Split('_').Last();
                                Debugger.Log($"fileName_Temp========{fileName_Temp}");
                              
                                Debugger.Log($"333--3");

                                List<FileData> fileDatas_temp = new List<FileData>();
                                
                                Debugger.Log($"333--4");

                                foreach (var fileData_all in fileDatas)
                                {
                                    Debugger.Log($"333--5");
                                    
                                    // A substring test on the full file name, over every file in
                                    // the response, whatever its type or platform.
                                    if (fileData_all.fileName.Contains(fileName_Temp))
                                    {
                                        fileDatas_temp.Add(fileData_all);
                                        Debugger.Log($"{fileData_all.fileName}");
                                    }
                                    
                                    Debugger.Log($"333--6");
                                }

                                // The first list stored for an id is kept until
                                // GetUserAssetBundleData clears the map.
                                if (!fileDataDic_AssetBundle.ContainsKey(id_temp))
                                {
                                    fileDataDic_AssetBundle.Add(id_temp, fileDatas_temp);
                                }
                                Debugger.Log($"同名的AB包数量：{fileDatas_temp.Count}");

                                Debugger.Log($"333--7");
                            }
                        }

                        Debugger.Log($"444");
                        Debugger.Log($"当前用户上传AssetBundle文件总数：{spaceFiles_AssetBundle.data.Count - assetBundle_SystemUIItem.Count}");
                        result_GetUserAssetBundleData = true;
                    }
                    else
                    {
                        Debugger.Log("获取用户资源库AssetBundle列表数据服务器返回错误信息：" + requestJson);
                        result_GetUserAssetBundleData = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log("获取用户资源库AssetBundle列表数据出错：" + ex.Message);
                result_GetUserAssetBundleData = false;
            }
        }

        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
        OnGetUserAssetBundleDataEnd();
    }

    /// <summary>
    /// Sets counts from spaceFiles_AssetBundle and applies the operation code. A delete clamps the
    /// page and drops the pooled bundle prefab; an upload jumps to the last page. It then rebuilds
    /// the page and leaves a refresh button open that refetches the list.
    /// </summary>
    private void OnGetUserAssetBundleDataEnd()
    {
        var helper = transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        Debugger.Log("获取AssetBundle数据成功啦！");
        assetBundleTotalCount = spaceFiles_AssetBundle.data.Count;
        assetBundlePageCount = ToolMgr.Ins.CalculateTotalPages(assetBundleTotalCount, quantityPerPage_AssetBundle);
        switch (addOrDelete_AssetBundle)
        {
            case 1:
                //删除模型数据
                if (currentPageIndex_AssetBundle > assetBundlePageCount)
                {
                    currentPageIndex_AssetBundle = assetBundlePageCount;
                }

                if (LocalData.assetBundlePrefabsCachePool.Contains(willDeleteAssetBundleId))
                {
                    LocalData.assetBundlePrefabsCachePool.RemoveAssetBundlePrefab(willDeleteAssetBundleId);
                }
                break;
            case 2:
                //上传模型数据
                currentPageIndex_AssetBundle = assetBundlePageCount;
                break;
            case 0:
                break;
        }

        Debugger.Log($"资源库AssetBundle元素总数：{assetBundleTotalCount}  AssetBundle页数：{assetBundlePageCount}  当前页数：{currentPageIndex_AssetBundle}");

        addOrDelete_AssetBundle = 0;

        openAssetBundlePageNeedServerData = false;
        RefreshCurrentPage_AssetBundle();
        helper.OpenRefreshPanel(() =>
        {
            GetUserAssetBundleData(0);
            AudioMgr.Ins.PlayClickAudio("Click");
        });
    }

    /// <summary>
    /// Hides the built-in items, skipping entries that compare equal to null as destroyed Unity
    /// objects do. It destroys the other items with their sprites and removes their ids from
    /// assetBundleItemsDict, so SpawnAssetBundleUIItem creates them again.
    /// </summary>
    private void RefreshCurrentPage_AssetBundle()
    {
        Debugger.Log($"前往第{currentPageIndex_AssetBundle}页");
        paging_AssetBundle = true;

        List<GameObject> _spawnedAssetBundleUIItem = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            _spawnedAssetBundleUIItem.Add(transform.GetChild(i).gameObject);
        }

        _spawnedAssetBundleUIItem.Remove(gameObject);
        _spawnedAssetBundleUIItem.Remove(assetBundle_AddUIItem);

        if (assetBundle_SystemUIItem.Count > 0)
        {
            foreach (var item in assetBundle_SystemUIItem)
            {
                if (item != null)
                {
                    item.SetActive(false);
                    _spawnedAssetBundleUIItem.Remove(item);
                }
            }
        }

        if (_spawnedAssetBundleUIItem.Count > 0)
        {
            for (int i = 0; i < _spawnedAssetBundleUIItem.Count; i++)
            {
                var _itemScript = _spawnedAssetBundleUIItem[i].GetComponent<ObjectItem>();
                Sprite itemSprite = _itemScript.imgObjectIcon.sprite;
                if (itemSprite != null)
                {
                    Destroy(itemSprite);
                }

                Destroy(_spawnedAssetBundleUIItem[i]);
                // fileId can still be read after Destroy because the destruction is deferred to
                // the end of the frame.
                if (assetBundleItemsDict.ContainsKey(_itemScript.fileId))
                {
                    assetBundleItemsDict.Remove(_itemScript.fileId);
                }
            }
        }

        StartCoroutine("SpawnAssetBundleUIItem");
    }

    //通过分页获得的数据刷新AssetBundleui
    IEnumerator SpawnAssetBundleUIItem()
    {
        // Requests the list again, picks this page's bundles, and groups every file by platform
        // tag. For each bundle on the page it loads a thumbnail, loads or schedules the prefab,
        // and creates or reactivates the item. Loaded prefabs are then pooled and new thumbnails
        // saved.
        MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
        MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        List<FileData> fileDatas = new List<FileData>();
        //windows、macos、android、ios、webgl
        Dictionary<string, FileData> windowsFileDatas = new Dictionary<string, FileData>();
        Dictionary<string, FileData> macosFileDatas = new Dictionary<string, FileData>();
        Dictionary<string, FileData> androidFileDatas = new Dictionary<string, FileData>();
        Dictionary<string, FileData> iosFileDatas = new Dictionary<string, FileData>();
        Dictionary<string, FileData> webglFileDatas = new Dictionary<string, FileData>();
        // Positions in the full list that belong to the current page; bundles are matched to them
        // by running position below.
        List<int> spaceFiles_AssetBundle_data_index_arr = new List<int>();
        for (int i = 1; i <= quantityPerPage_AssetBundle; i++)
        {
            //currentPageIndex：当前页码
            //quantityPerPage：每页文件数量
            //spaceFiles_AssetBundle.data.Count：全部文件数量
            int spaceFiles_AssetBundle_data_index =
                (currentPageIndex_AssetBundle - 1) * quantityPerPage_AssetBundle + i - 1;
            // Same slot rule as the model pages: page p holds positions (p-1)*23 through p*23-1
            // that exist in the list.
            if (spaceFiles_AssetBundle_data_index < spaceFiles_AssetBundle.data.Count)
            {
                spaceFiles_AssetBundle_data_index_arr.Add(spaceFiles_AssetBundle_data_index);
            }
        }

        // The list is requested again here instead of reusing spaceFiles_AssetBundle; matching
        // bundles are appended to that list only when they are not already in it.
        string postUrl = "https://www.metaspace.example/api/v1/game/editor/material?userId=" +
                         GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log(postUrl.Split('?')[0]);
        using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return request.SendWebRequest();

            try
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("获取用户资源库AssetBundle列表数据时与服务器通信出错：" + request.error);
                    result_GetUserAssetBundleData = false;
                }
                else
                {
                    string requestJson = request.downloadHandler.text;
                    if (requestJson.Contains("{\"status\":200"))
                    {
                        var model3DFilesJObject = JsonConvert.DeserializeObject<SpaceFiles>(requestJson);
                        var allFileDatas = model3DFilesJObject.data;
                        Debugger.Log($"当前用户上传文件总数：{fileDatas.Count}");

                        string fileType_AssetBundle = FileType.AssetBundle.ToString();
                        string thisPlatform = string.Empty;
                        switch (Application.platform)
                        {
                            case RuntimePlatform.OSXEditor:
                                thisPlatform = "macos";
                                break;
                            case RuntimePlatform.OSXPlayer:
                                thisPlatform = "macos";
                                break;
                            case RuntimePlatform.WindowsPlayer:
                                thisPlatform = "windows";
                                break;
                            case RuntimePlatform.WindowsEditor:
                                thisPlatform = "windows";
                                break;
                            case RuntimePlatform.IPhonePlayer:
                                thisPlatform = "ios";
                                break;
                            case RuntimePlatform.Android:
                                thisPlatform = "android";
                                break;
                            case RuntimePlatform.WebGLPlayer:
                                thisPlatform = "webgl";
                                break;
                        }

                        Debugger.Log($"222");
                        if (allFileDatas.Count > 0)
                        {
                            // Bundle positions start after the built-in placeholders. Example:
                            // with 2 built-ins, page 1 (positions 0 to 22) takes the first 21
                            // matching bundles at positions 2 to 22, and page 2 starts at position
                            // 23.
                            int platformBundleIndex = assetBundle_SystemUIItem.Count;
                            for (int i = 0; i < allFileDatas.Count; i++)
                            {
                                // The platform tag depends on the name's shape: "windows_chair.ab"
                                // uses segment 0 and "m_windows_chair.ab" uses segment 1; other
                                // shapes get no platform bucket.
                                string[] fileNameParts = allFileDatas[i].fileName.Split('_');

                                //按平台归类文件
                                string platformPart = null;
                                if (fileNameParts.Length == 2)
                                    platformPart = fileNameParts[0];
                                if (fileNameParts.Length == 3)
                                    platformPart = fileNameParts[1];

                                Dictionary<string, FileData> platformFileDatas = null;
                                switch (platformPart)
                                {
                                    case "windows":
                                        platformFileDatas = windowsFileDatas;
                                        break;
                                    case "macos":
                                        platformFileDatas = macosFileDatas;
                                        break;
                                    case "android":
                                        platformFileDatas = androidFileDatas;
                                        break;
                                    case "ios":
                                        platformFileDatas = iosFileDatas;
                                        break;
                                    case "webgl":
                                        platformFileDatas = webglFileDatas;
                                        break;
                                }

                                // Every file with a recognised tag is bucketed by id, whatever its
                                // fileType, so the sibling lookup below can find it.
                                if (platformFileDatas != null && !platformFileDatas.ContainsKey(allFileDatas[i].id))
                                {
                                    platformFileDatas.Add(allFileDatas[i].id, allFileDatas[i]);
                                }

                                if (allFileDatas[i].fileType == fileType_AssetBundle)
                                {
                                    if (fileNameParts[0] == thisPlatform || fileNameParts[1] == thisPlatform)
                                    {
                                        Debugger.Log("fileDatas[i].id=======" + allFileDatas[i].id +
                                                     "       fileTypeAssetBundle=======" + fileType_AssetBundle +
                                                     "       platform=========" + thisPlatform + "       " + i);
                                        spaceFiles_AssetBundle.status = model3DFilesJObject.status;
                                        spaceFiles_AssetBundle.message = model3DFilesJObject.message;
                                        spaceFiles_AssetBundle.timestamp = model3DFilesJObject.timestamp;
                                        if (!spaceFiles_AssetBundle.data.Contains(allFileDatas[i]))
                                        {
                                            spaceFiles_AssetBundle.data.Add(allFileDatas[i]);
                                        }

                                        // A bundle goes on this page only if its running position
                                        // is one of the page's positions; the position advances
                                        // for every bundle that matches the platform.
                                        if (!fileDatas.Contains(allFileDatas[i]) &&
                                            spaceFiles_AssetBundle_data_index_arr.Contains(platformBundleIndex))
                                        {
                                            fileDatas.Add(allFileDatas[i]);
                                        }
                                        platformBundleIndex++;
                                    }
                                }
                            }

                            Debugger.Log($"333");
                            Debugger.Log($"spaceFiles_AssetBundle.data.Count========{spaceFiles_AssetBundle.data.Count}");
                            foreach (var fileData in spaceFiles_AssetBundle.data)
                            {
                                Debugger.Log($"333--1");
                                var id_temp = fileData.id;
                                Debugger.Log($"id_temp========{fileData.id}");
                                Debugger.Log($"333--2");
                                var fileName_Temp =
                                    Path.GetFileNameWithoutExtension(fileData.fileName).Split('_').Last();
                                Debugger.Log($"fileName_Temp========{fileName_Temp}");
                                Debugger.Log($"333--3");
                                List<FileData> fileDatas_temp = new List<FileData>();
                                Debugger.Log($"333--4");
                                // Here the sibling lists are built from this page's bundles only.
                                foreach (var fileData_page in fileDatas)
                                {
                                    Debugger.Log($"333--5");
                                    if (fileData_page.fileName.Contains(fileName_Temp))
                                    {
                                        fileDatas_temp.Add(fileData_page);
                                        Debugger.Log($"{fileData_page.fileName}");
                                    }
                                    Debugger.Log($"333--6");
                                }

                                if (!fileDataDic_AssetBundle.ContainsKey(id_temp))
                                {
                                    fileDataDic_AssetBundle.Add(id_temp, fileDatas_temp);
                                }
                                Debugger.Log($"同名的AB包数量：{fileDatas_temp.Count}");
                                Debugger.Log($"333--7");
                            }
                        }

                        Debugger.Log($"444");
                        Debugger.Log($"当前用户上传AssetBundle文件总数：{spaceFiles_AssetBundle.data.Count - assetBundle_SystemUIItem.Count}");
                        result_GetUserAssetBundleData = true;
                    }
                    else
                    {
                        Debugger.Log("获取用户资源库AssetBundle列表数据服务器返回错误信息：" + requestJson);
                        result_GetUserAssetBundleData = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log("获取用户资源库AssetBundle列表数据出错：" + ex.Message);
                result_GetUserAssetBundleData = false;
            }
        }

        // All arrays are sized to the bundles on this page and indexed like fileDatas.
        Sprite[] sprites = new Sprite[fileDatas.Count];
        bool[] hasSprite = new bool[fileDatas.Count];
        List<byte[]> thumbnailFileDatas = new List<byte[]>();

        //未来创建AssetBundle预制物体
        GameObject[] assetBundlePrefabObjs = new GameObject[fileDatas.Count];
        UnityEngine.AssetBundle[] assetBundleResources = new UnityEngine.AssetBundle[fileDatas.Count];
        ulong[] assetFileSize = new ulong[fileDatas.Count];
        //用来监测预制体缓存池是否有相关缓存资源  0：不做任何操作（比如contentType为图片，系统资源物体数据等等），1：不存在，需要本地磁盘加载AB包或者从服务器下载AB包，2：存在
        int[] hasAssetBundleCache = new int[fileDatas.Count];
        Debugger.Log("fileDatas.Count=========" + fileDatas.Count);

        // The same shared dictionary that caches the ObjectItem prefab.
        var dict_AssetBundleDatas = AssetMgr.Ins.assetObjsDict;
        if (fileDatas.Count > 0)
        {
            Debugger.Log("winPlatformFileIds.Count=========" + windowsFileDatas.Count);
            Debugger.Log("macosPlatformFileIds.Count=========" + macosFileDatas.Count);
            Debugger.Log("androidPlatformFileIds.Count=========" + androidFileDatas.Count);
            Debugger.Log("iosPlatformFileIds.Count=========" + iosFileDatas.Count);
            Debugger.Log("webglPlatformFileIds.Count=========" + webglFileDatas.Count);

            // Parallel arrays: platformNames[p] is the tag stored in platformFileDataDicts[p].
            Dictionary<string, FileData>[] platformFileDataDicts =
                { windowsFileDatas, macosFileDatas, androidFileDatas, iosFileDatas, webglFileDatas };
            string[] platformNames = { "windows", "macos", "android", "ios", "webgl" };

            for (int i = 0; i < fileDatas.Count; i++)
            {
                //收集同名的各平台AB包
                SerializedDictionary<string, string> abPackageFileNames = new SerializedDictionary<string, string>();
                List<FileData> abPackageFileDatas = new List<FileData>();
                // Finds the other platform builds of this bundle by rebuilding the expected name
                // for each platform. Example: "m_windows_chair.ab" looks for "m_windows_chair.ab",
                // "m_macos_chair.ab", "m_android_chair.ab", "m_ios_chair.ab" and
                // "m_webgl_chair.ab"; matches are keyed by file id.
                string[] fileNameParts = fileDatas[i].fileName.Split('_');
                string namePrefix = null;
                string nameSuffix = null;
                if (fileNameParts.Length == 2)
                {
                    namePrefix = "";
                    nameSuffix = fileNameParts[1];
                }
                if (fileNameParts.Length == 3)
                {
                    namePrefix = "m_";
                    nameSuffix = fileNameParts[2];
                }

                if (nameSuffix != null)
                {
                    for (int p = 0; p < platformFileDataDicts.Length; p++)
                    {
                        foreach (var platformFileData in platformFileDataDicts[p])
                        {
                            string platformFileName = platformFileData.Value.fileName;
                            if (platformFileName.Equals(namePrefix + platformNames[p] + "_" + nameSuffix) &&
                                !abPackageFileNames.ContainsKey(platformFileData.Key))
                            {
                                abPackageFileNames.Add(platformFileData.Key, platformFileName);
                                abPackageFileDatas.Add(platformFileData.Value);
                            }
                        }
                    }
                }

                Debugger.Log("fileDatas.id=========" + fileDatas[i].id);
                if (fileDatas[i] == null)
                {
                    Debugger.Log("fileDatas[i] == null");
                    sprites[i] = null;
                    thumbnailFileDatas.Add(null);
                    hasSprite[i] = false;
                }
                else
                {
                    // Thumbnails are cached by base name, so every platform build of "chair"
                    // shares "<cache>/chair.png".
                    string thumbnailFileLocalSavePath =
                        userCacheDataPath + "/" +
                        Path.GetFileNameWithoutExtension(fileDatas[i].fileName).Split('_').Last() + ".png";

                    byte[] thumbnailFileDownloadResult = null;

                    if (File.Exists(thumbnailFileLocalSavePath))
                    {
                        Debugger.Log("thumbnailsPath=========" + thumbnailFileLocalSavePath);
                        thumbnailFileDownloadResult = File.ReadAllBytes(thumbnailFileLocalSavePath);
                    }
                    else
                    {
                        Debugger.Log("thumbnailsPath=========null");
                        //从服务器下载缩略图
                        string postUrl_Thumbnail = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" +
                                                   GameStart.CurrentUserId +
                                                   "&sessionId=" + GameStart.SessionId + "&id=" + fileDatas[i].id +
                                                   "&thumbnail=" + true;
                        Debugger.Log("postUrl=========" + postUrl_Thumbnail.Split('?')[0]);

                        // A failed thumbnail download breaks out of the page loop, so the rest of
                        // this page's bundles are skipped, but pooling, thumbnail saving and the
                        // final steps below still run.
                        bool downLoadSpriteResult = true;
                        using (UnityWebRequest request_Thumbnail = UnityWebRequest.Get(postUrl_Thumbnail))
                        {
                            request_Thumbnail.certificateHandler = new WebRequestCertHandle();
                            request_Thumbnail.SetRequestHeader("Access-Control-Allow-Methods",
                                "POST, GET, OPTIONS, DELETE");
                            request_Thumbnail.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request_Thumbnail.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request_Thumbnail.SetRequestHeader("Access-Control-Allow-Headers",
                                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request_Thumbnail.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request_Thumbnail.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            request_Thumbnail.SetRequestHeader("X-Calrinia-Auth",
                                CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            yield return request_Thumbnail.SendWebRequest();

                            try
                            {
                                if (request_Thumbnail.result != UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log("下载资源库AssetBundle缩略图出错：" + request_Thumbnail.error);
                                    downLoadSpriteResult = false;
                                }
                                else
                                {
                                    Debugger.Log("成功下载资源库AssetBundle缩略图");
                                    thumbnailFileDownloadResult = request_Thumbnail.downloadHandler.data;
                                }
                            }
                            catch (Exception ex)
                            {
                                Debugger.Log("下载资源库AssetBundle缩略图异常：" + ex.Message);
                                downLoadSpriteResult = false;
                            }
                        }

                        if (!downLoadSpriteResult)
                        {
                            break;
                        }
                    }

                    Texture2D texture2D = new Texture2D(150, 150);
                    Sprite newSprite = null;
                    // When no bytes are available the item shows objDefaultSprite, and the null
                    // entry keeps anything from being written to disk.
                    if (thumbnailFileDownloadResult != null)
                    {
                        texture2D.LoadImage(thumbnailFileDownloadResult);
                        newSprite = Sprite.Create(texture2D,
                            new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                        thumbnailFileDatas.Add(thumbnailFileDownloadResult);
                    }
                    else
                    {
                        newSprite = objDefaultSprite;
                        thumbnailFileDatas.Add(null);
                    }

                    sprites[i] = newSprite;
                    hasSprite[i] = true;
                }

                if (hasSprite[i])
                {
                    // Bundles are cached under their bare file name in the AssetBundle cache
                    // folder; LoadServerABFile downloads to the same path.
                    string assetBundleFilePath = GetCacheFilePath(fileDatas[i].fileName);
                    Debugger.Log($"assetBundleFilePath=====111111111{assetBundleFilePath}");
                    if (File.Exists(assetBundleFilePath))
                    {
                        Debugger.Log($"assetBundleFilePath=====33333333{assetBundleFilePath}");
                        bool isSuccess = false;
                        var fileSize = FileHelper.GetFileSize(assetBundleFilePath, out isSuccess);
                        // The local file is used only when its size equals the server's fileSize;
                        // otherwise the slot is marked 1 with no prefab.
                        if (isSuccess && fileSize == fileDatas[i].fileSize)
                        {
                            //检查AB包prefab缓存池有没有缓存prefab
                            if (LocalData.assetBundlePrefabsCachePool.Contains(fileDatas[i].id))
                            {
                                hasAssetBundleCache[i] = 2;
                                assetFileSize[i] = fileSize;
                                assetBundlePrefabObjs[i] =
                                    LocalData.assetBundlePrefabsCachePool.GetAssetBundlePrefab(fileDatas[i].id);
                                Debugger.Log($"fileDatas[i].id====={fileDatas[i].id}");
                            }
                            else //缓存池没有
                            {
                                // Not pooled yet. The bundle is opened from disk, or taken from
                                // MS.GameMgr.Ins.assetBundlesDict when one with that file name is
                                // already open, and the prefab named by the base name is loaded
                                // from it. The slot is marked 2 first and set back to 1 if loading
                                // fails.
                                hasAssetBundleCache[i] = 2;
                                assetFileSize[i] = fileSize;

                                bool loadPrefabSuccess = false;
                                UnityEngine.AssetBundle assetBundle = null;
                                string ABResourceName =
                                    Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
                                Debugger.Log($"ABResourceName====={ABResourceName}");

                                if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileDatas[i].fileName))
                                {
                                    AssetBundleCreateRequest createRequest =
                                        UnityEngine.AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                                    yield return createRequest.ToUniTask();
                                    assetBundle = createRequest.assetBundle;
                                    if (assetBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功！");
                                        AssetBundleRequest assetBundleRequest =
                                            assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                        yield return assetBundleRequest.ToUniTask();
                                        GameObject assetBundlePrefab = assetBundleRequest.asset as GameObject;
                                        if (assetBundlePrefab != null)
                                        {
                                            Debugger.Log("从ab包生成游戏物体成功" + assetBundlePrefab.name);
                                            loadPrefabSuccess = true;
                                            assetBundlePrefabObjs[i] = assetBundlePrefab;
                                            // A newly opened bundle is registered under its file
                                            // name only after its prefab has loaded.
                                            MS.GameMgr.Ins.assetBundlesDict.Add(fileDatas[i].fileName, assetBundle);
                                            assetBundleResources[i] = assetBundle;
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log("获取ab包不成功！");
                                    }
                                }
                                else
                                {
                                    assetBundle = MS.GameMgr.Ins.assetBundlesDict[fileDatas[i].fileName];
                                    if (assetBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功！");
                                        AssetBundleRequest assetBundleRequest =
                                            assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                        yield return assetBundleRequest.ToUniTask();
                                        GameObject assetBundlePrefab = assetBundleRequest.asset as GameObject;
                                        if (assetBundlePrefab != null)
                                        {
                                            Debugger.Log("从ab包生成游戏物体成功" + assetBundlePrefab.name);
                                            loadPrefabSuccess = true;
                                            assetBundlePrefabObjs[i] = assetBundlePrefab;
                                            assetBundleResources[i] = assetBundle;
                                        }
                                    }
                                    else
                                    {
                                        Debugger.Log("获取ab包不成功！");
                                    }
                                }

                                if (loadPrefabSuccess)
                                {
                                    // The loaded asset is renamed after the file and given an
                                    // ObjectCtrl if it has none, then an ExposeToEditor component,
                                    // and after one frame a box collider fitted by ToolMgr.
                                    assetBundlePrefabObjs[i].name = fileDatas[i].name;
                                    if (assetBundlePrefabObjs[i].GetComponent<ObjectCtrl>() == null)
                                    {
                                        // Reads fileDataDic_AssetBundle by this id, which the
                                        // grouping step above fills for each bundle on the page.
                                        assetBundlePrefabObjs[i].AddComponent<ObjectCtrl>().SetSpaceObjInfo_Qi(
                                            fileDataDic_AssetBundle[fileDatas[i].id], "", fileDatas[i].id,
                                            fileDatas[i].name, fileDatas[i].fileName, fileDatas[i].fileSize,
                                            fileDatas[i].description, fileDatas[i].url, fileDatas[i].seo,
                                            objectType);
                                    }

                                    assetBundlePrefabObjs[i].AddComponent<ExposeToEditor>();
                                    yield return new WaitForEndOfFrame();
                                    ToolMgr.Ins.AddEnclosingBoxCollider(assetBundlePrefabObjs[i]);
                                }
                                else
                                {
                                    hasAssetBundleCache[i] = 1;
                                    assetBundlePrefabObjs[i] = null;
                                    assetBundleResources[i] = null;
                                }
                            }
                        }
                        else
                        {
                            Debugger.Log("本AB包模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            hasAssetBundleCache[i] = 1;
                            assetBundlePrefabObjs[i] = null;
                            assetBundleResources[i] = null;
                        }
                    }
                    else
                    {
                        // No local file: the download is started without being awaited, and this
                        // pass marks the slot 1 with no prefab. When the download completes,
                        // LoadServerABFile opens the bundle into assetBundlesDict.
                        LoadServerABFile(fileDatas[i]);
                        Debugger.Log("没缓存无需加载模型到内存========                " + i);
                        hasAssetBundleCache[i] = 1;
                        assetBundlePrefabObjs[i] = null;
                        assetBundleResources[i] = null;
                    }

                    GameObject objectItem = null;
                    var spriteName = "ObjectItem";
                    Debugger.Log("sprites.Length=============        " + i);
                    //缓存新AssetBundle项到内存池
                    if (!assetBundleItemsDict.ContainsKey(fileDatas[i].id))
                    {
                        Debugger.Log("hasSprite[i]=============" + hasSprite[i] + "        " + i);
                        if (hasSprite[i])
                        {
                            Debugger.Log("hasAssetBundleCache[i] == 2========" + i);
                            if (dict_AssetBundleDatas.ContainsKey(spriteName))
                            {
                                objectItem = Instantiate(dict_AssetBundleDatas[spriteName] as GameObject);
                                objectItem.name = spriteName;
                            }
                            else
                            {
                                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(spriteName);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spriteName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(spriteName, assetHandle.AssetObject);
                                }
                                objectItem = Instantiate(assetHandle.AssetObject as GameObject);
                                objectItem.name = assetHandle.AssetObject.name;
                            }

                            objectItem.transform.SetParent(transform);
                            objectItem.transform.localScale = Vector3.one;

                            // The item receives this component, the map of sibling file ids to
                            // names, and the sibling file list gathered above.
                            objectItem.GetComponent<ObjectItem>().SetABInfo(sprites[i], fileDatas[i].name, objectType,
                                fileDatas[i], fileDatas[i].id, assetBundlePrefabObjs[i], hasAssetBundleCache[i],
                                this, abPackageFileNames, abPackageFileDatas);
                            assetBundleItemsDict.Add(fileDatas[i].id, objectItem);
                        }
                        else //展示系统资源的AssetBundle项
                        {
                            // Built-in slot: the slot index selects the matching built-in item,
                            // which is shown and given the cache state.
                            var systemShowItems = assetBundle_SystemUIItem[spaceFiles_AssetBundle_data_index_arr[i]];

                            systemShowItems.SetActive(true);
                            systemShowItems.GetComponent<ObjectItem>().hasABCache = hasAssetBundleCache[i];
                        }
                    }
                    else
                    {
                        if (assetBundleItemsDict[fileDatas[i].id] != null)
                        {
                            objectItem = assetBundleItemsDict[fileDatas[i].id];
                            objectItem.SetActive(true);
                        }
                    }
                }
                else
                {
                    // Reached when the thumbnail step produced no sprite; the slot is reset to
                    // state 0 with nothing loaded.
                    Debugger.Log("系统资源拥有预制体，无需加载模型是，设置为空========                " + i);
                    hasAssetBundleCache[i] = 0;
                    assetBundlePrefabObjs[i] = null;
                    assetBundleResources[i] = null;
                }
            }
        }

        // Every prefab loaded on this page that the pool lacks is added with its bundle, file size
        // and creation time, and gets SpaceObj_Life_Qi.
        for (int i = 0; i < fileDatas.Count; i++)
        {
            if (!LocalData.assetBundlePrefabsCachePool.Contains(fileDatas[i].id) &&
                assetBundlePrefabObjs[i] != null)
            {
                AssetBundlePrefabData assetBundlePrefabData = new AssetBundlePrefabData();
                assetBundlePrefabData.id = fileDatas[i].id;
                assetBundlePrefabData.size = assetFileSize[i];
                assetBundlePrefabData.creationTime = DateTime.Now;
                assetBundlePrefabData.prefab = assetBundlePrefabObjs[i];
                assetBundlePrefabData.AB = assetBundleResources[i];
                LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(assetBundlePrefabData);
                assetBundlePrefabObjs[i].AddComponent<SpaceObj_Life_Qi>().Init(fileDatas[i].id, this.objectType, false);
            }
        }

        Debugger.Log("sprites.Length=====" + sprites.Length);

        //缓存从服务器下载的AssetBundle缩略图
        for (int i = 0; i < thumbnailFileDatas.Count; i++)
        {
            try
            {
                if (hasSprite[i])
                {
                    string thumbnailFileLocalSavePath =
                        userCacheDataPath + "/" +
                        Path.GetFileNameWithoutExtension(fileDatas[i].fileName).Split('_').Last() + ".png";
                    if (!File.Exists(thumbnailFileLocalSavePath) && thumbnailFileDatas[i] != null)
                    {
                        File.WriteAllBytes(thumbnailFileLocalSavePath, thumbnailFileDatas[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log("缓存AssetBundle缩略图出错：" + ex.Message);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Cache thumbnail error !");
            }
        }

        ListHelper_CreateSpace helper =
            transform.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>();
        // One page disables both flip buttons; more pages enable both for wrap-around paging.
        if (assetBundlePageCount == 1)
            helper.SetFlipPageButtonState(false, false);
        else if (currentPageIndex_AssetBundle == 1)
            helper.SetFlipPageButtonState(true, true);
        else if (currentPageIndex_AssetBundle == assetBundlePageCount)
            helper.SetFlipPageButtonState(true, true);
        else
            helper.SetFlipPageButtonState(true, true);

        // Closes the hint, clears the paging flag and writes the page label, e.g. "1/2".
        MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        MS.UIMgr.Ins.GetUI<UIObjectModule>().refreshObj.SetActive(false);
        paging_AssetBundle = false;
        helper.SetPageInfo($"{currentPageIndex_AssetBundle}/{assetBundlePageCount}");
    }

    /// <summary>
    /// 从服务器下载低清AB包文件并加载
    /// </summary>
    private async Task LoadServerABFile(FileData fileData)
    {
        // Deletes any old cache file, then downloads the bundle to the cache path with
        // Dorsalin.DownloadFile and records the download in MS.GameMgr.Ins.loadingFilesDict by
        // file name. The method has no await of its own, so it returns once the download has
        // started; loading happens in completeCallback.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }

        if (mirrorPlayer == null && player.GetComponent<MirrorPlayer>() != null)
        {
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
        }

        bool downloadResult = false;
        GameObject prefab_Qi = null;
        // Same path that SpawnAssetBundleUIItem checks with File.Exists, so the next page build
        // finds the downloaded file.
        string assetBundleFilePath = GetCacheFilePath(fileData.fileName);
        // thumbnail=false asks the download endpoint for the bundle file itself rather than its
        // thumbnail.
        string downloadUrl = "https://www.metaspace.example/api/v1/game/editor/material/download?userId=" +
                             GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id +
                             "&thumbnail=" + false;
        Debugger.Log("888 低清存储地址 " + assetBundleFilePath + "  " + DateTime.Now + "！");
        Debugger.Log("999 低清下载地址 " + downloadUrl.Split('?')[0] + "  " + DateTime.Now + "！");

        if (File.Exists(assetBundleFilePath))
        {
            File.Delete(assetBundleFilePath);
        }

        // The asset name inside the bundle is the base name: "windows_chair.ab" gives "chair".
        string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
        Dorsalin.DownloadFile downloadFile = new Dorsalin.DownloadFile(downloadUrl, assetBundleFilePath);
        downloadFile.Load();
        // Only the first download for a file name is recorded in loadingFilesDict.
        if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
        {
            MS.GameMgr.Ins.loadingFilesDict.Add(fileData.fileName, downloadFile);
        }

        downloadResult = true;
        // When the download completes, waits 100 ms, then opens the bundle unless one with this
        // file name is already open, and loads its prefab. A newly opened bundle is registered in
        // assetBundlesDict only when that prefab loads, so later page builds reuse it.
        downloadFile.completeCallback = async file =>
        {
            if (downloadResult)
            {
                await Task.Delay(100);
                Debugger.Log("下载低清文件到本地磁盘成功 " + DateTime.Now + "！");
                UnityEngine.AssetBundle assetBundle;
                if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
                {
                    AssetBundleCreateRequest createRequest = UnityEngine.AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                    await createRequest.ToUniTask();
                    assetBundle = createRequest.assetBundle;
                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");
                        // A freshly opened bundle loads all its assets and takes the first; an
                        // already open one loads the asset named by the base name.
                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAllAssetsAsync();
                        await assetBundleRequest.ToUniTask();
                        GameObject loadedPrefab = assetBundleRequest.allAssets[0] as GameObject;
                        if (loadedPrefab != null)
                        {
                            Debugger.Log("从低清ab包生成游戏物体成功");
                            prefab_Qi = loadedPrefab;
                            MS.GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, assetBundle);
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now + "！");
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now + "！");
                        }
                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now + "！");
                    }
                }
                else
                {
                    assetBundle = MS.GameMgr.Ins.assetBundlesDict[fileData.fileName];
                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");
                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                        await assetBundleRequest.ToUniTask();
                        GameObject loadedPrefab = assetBundleRequest.allAssets[0] as GameObject;
                        if (loadedPrefab != null)
                        {
                            Debugger.Log("从低清ab包生成游戏物体成功");
                            prefab_Qi = loadedPrefab;
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now + "！");
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now + "！");
                        }
                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now + "！");
                    }
                }
            }
        };
    }

    /// <summary>
    /// Drops any directory part of the server file name: "x/chair.ab" maps to
    /// "&lt;cache&gt;/chair.ab". It relies on the cache folder chosen in Awake.
    /// </summary>
    private string GetCacheFilePath(string fileName)
    {
        return userCacheDataPath + "/" + Path.GetFileName(fileName);
    }

    /// <summary>
    /// Accepts a certificate only when there are no SSL policy errors. The signature matches
    /// RemoteCertificateValidationCallback.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Posts the user and session ids as a JSON body and calls getBookImages for each returned
    /// e-book with a non-empty guid. It is async void, so callers cannot await it and items appear
    /// as requests finish.
    /// </summary>
    private async void GetAllEbooks()
    {
        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/userEBookInfo?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;

        Debugger.Log("getAllEooks  serverUrl :" + postUrl.Split('?')[0]);

        string requestJson = "";

        var getAllEbookData = "{ \"userId\": " + '\"' + GameStart.CurrentUserId + '\"' + "," +
                              "\"sessionId\": " + '\"' + GameStart.SessionId + '\"' + "}";

        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(postUrl, getAllEbookData))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // Declares the body as JSON.
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            await request.SendWebRequest().ToUniTask();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("getAllEooks error: " + request.error);
            }
            else
            {
                requestJson = request.downloadHandler.text;
                Debugger.Log("requestJson=====" + requestJson);


                // The text that opens a status-200 response is also a prefix of one with status
                // 2001, so 2001 is excluded explicitly.
                if (requestJson.Contains("{\"status\":200") && !requestJson.Contains("{\"status\":2001"))
                {
                    string allEbookDatas = JObject.Parse(requestJson)["data"].ToString();

                    Debugger.Log(" getAllEBooks data:" + allEbookDatas);

                    JArray allEbookDatasTempList = JArray.Parse(allEbookDatas);

                    if (allEbookDatasTempList.Count > 0)
                    {
                        foreach (var ebook in allEbookDatasTempList)
                        {
                            JObject ebookTemp = (JObject)ebook;
                            Debugger.Log("getAllEooks Ebook: " + ebookTemp);
                            string guid = ebookTemp["guid"].ToString();
                            Debugger.Log("getAllEooks guid: " + guid);
                            // Each e-book's pages are fetched by its own async call, so covers can
                            // arrive in any order.
                            if (!String.IsNullOrEmpty(guid))
                            {
                                getBookImages(guid);
                            }
                        }
                    }
                }

                if (requestJson.Contains("{\"status\":2004"))
                {
                    Debugger.Log("getAllEooks is  error !error:" + requestJson);
                }

                if (requestJson.Contains("{\"status\":2005"))
                {
                    Debugger.Log("getAllEooks is  error !error:" + requestJson);
                }
            }

        }
    }

    /// <summary>
    /// Loads an e-book cover from disk, or downloads it by the first page's uuid and caches it as a
    /// PNG. It then passes a FileData it builds to CreateEBookUIObjectItem: url holds every page
    /// uuid joined by "|", id holds the first page uuid, and fileName holds the first page's name.
    /// </summary>
    IEnumerator downloadImage(string guid, string ebookName, string allFileFull)
    {
        Texture2D texture2D = new Texture2D(100, 100);
        //从服务器下载图
        string thumbnailLocalSaveFolderPath =
            ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(thumbnailLocalSaveFolderPath))
        {
            Directory.CreateDirectory(thumbnailLocalSaveFolderPath);
        }

        // Keyed by user id and first-page uuid, the same path IECreateEBookUIObjectItem checks
        // before writing.
        string thumbnailFileLocalSavePath = thumbnailLocalSaveFolderPath + "/EBook_" + GameStart.CurrentUserId + "_" + guid + ".png";
        byte[] thumbnailFileDownloadResult = null;
        if (File.Exists(thumbnailFileLocalSavePath))
        {
            thumbnailFileDownloadResult = File.ReadAllBytes(thumbnailFileLocalSavePath);
            Texture2D texture2D2 = new Texture2D(100, 100);
            texture2D2.LoadImage(thumbnailFileDownloadResult);
            texture2D = texture2D2;
        }
        else
        {

            string postUrl = "https://www.metaspace.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId +
                             "&sessionId=" + GameStart.SessionId + "&pageUuid=" + guid;


            Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + postUrl.Split('?')[0] + "++++++++++++++</color>");

            using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
            {
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers",
                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("content-type", "application/json");
                request.SetRequestHeader("X-Calrinia-Auth",
                    CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                // Turning off useHttpContinue stops the request from sending an "Expect:
                // 100-continue" header.
                request.useHttpContinue = false;
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(request.error);
                }
                else
                {
                    try
                    {
                        thumbnailFileDownloadResult = request.downloadHandler.data;

                        Texture2D texture2D2 = new Texture2D(100, 100);
                        texture2D2.LoadImage(thumbnailFileDownloadResult);
                        texture2D = texture2D2;

                        if (!File.Exists(thumbnailFileLocalSavePath))
                        {
                            File.WriteAllBytes(thumbnailFileLocalSavePath, texture2D2.EncodeToPNG());
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.LogException(ex);
                    }

                    request.Dispose();
                }
            }
        }

        // If neither the cache nor the download gave an image, the blank 100×100 texture created
        // at the start is used.
        FileData fileInfo = new FileData();

        fileInfo.url = allFileFull;
        fileInfo.id = guid;
        fileInfo.fileType = "EBook";
        fileInfo.fileName = ebookName;

        CreateEBookUIObjectItem(fileInfo, fileInfo.id, texture2D);

    }

    /// <summary>
    /// Fetches one e-book's page list. The first page supplies the cover uuid and the name, and all
    /// page uuids are joined. Example: pages a, b and c give "a|b|c" once the trailing "|" is cut.
    /// </summary>
    private async void getBookImages(string guid)
    {
        string postUrl = "https://www.metaspace.example/api/v1/game/ebook/ebookInfo?userId=" + GameStart.CurrentUserId +
                         "&sessionId=" + GameStart.SessionId + "&guid=" + guid;

        Debugger.Log("getBookImages  serverUrl :" + postUrl.Split('?')[0]);

        string requestJson = "";

        var God = "{ \"userId\": " + '\"' + GameStart.CurrentUserId + '\"' + "," +
                              "\"sessionId\": " + '\"' + GameStart.SessionId + '\"'  + "," +
                              "\"guid\": " + '\"' + guid + '\"'  + "}";


        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(postUrl,God))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            await request.SendWebRequest().ToUniTask();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("getBookImages error: " + request.error);
            }
            else
            {
                requestJson = request.downloadHandler.text;

                Debugger.Log("requestJson=====" + requestJson);
                                          
                if (requestJson.Contains("{\"status\":200") && !requestJson.Contains("{\"status\":2001"))
                {
                    string imgListData = JObject.Parse(requestJson)["data"].ToString();
                    Debugger.Log(" getBookImages data:" + imgListData);

                    JArray jsonpointsObj = JArray.Parse(imgListData);

                    if (jsonpointsObj.Count > 0)
                    {
                        string filedGUIDS = "";
                        string guid2 = "";
                        string ebName = "";
                        bool isFirstPage = true;
                        foreach (var ebook in jsonpointsObj)
                        {
                            JObject ebookTemp = (JObject)ebook;
                            Debugger.Log("getBookImages Ebook: " + ebookTemp);
                            string guid3 = ebookTemp["pageUuid"].ToString();
                            Debugger.Log("getBookImages guid: " + guid);
                             
                            filedGUIDS = filedGUIDS + guid3 + "|";
                            if (isFirstPage)
                            {
                                isFirstPage = false;
                                guid2 = guid3;
                                ebName = ebookTemp["pageName"].ToString();
                            }
                           
                        }

                        // The list holds at least one page here, so there is always a trailing "|"
                        // to cut.
                        filedGUIDS = filedGUIDS.Substring(0, filedGUIDS.Length - 1);
                        StartCoroutine(downloadImage(guid2, ebName, filedGUIDS));
                    }
                }

                if (requestJson.Contains("{\"status\":2004"))
                {
                    Debugger.Log("getBookImages is  error !error:" + requestJson);
                }

                if (requestJson.Contains("{\"status\":2005"))
                {
                    Debugger.Log("getBookImages is  error !error:" + requestJson);
                }
            }
        }
    }

    /// <summary>
    /// 从本地磁盘加载资源库模型
    /// </summary>
    /// <param name="assetLoaderContext"></param>
    private void LoadModelComplete(AssetLoaderContext assetLoaderContext)
    {
        // Moves a loaded model's root to (0, 1000, 0) with zero scale so it is not visible; the
        // parameter is TriLib's AssetLoaderContext.
        Vector3 hidePosi = new Vector3(0, 1000, 0);

        assetLoaderContext.RootGameObject.transform.position = hidePosi;
        assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
    }

    private void LoadModelWithMaterialComplete(AssetLoaderContext assetLoaderContext)
    {
        // Clears LoadingModel and records success once the model and its materials have loaded.
        LoadingModel = false;
        LoadModelFromDiskResult = true;
    }

    private void LoadModelWithMaterialError(IContextualizedError error)
    {
        // Clears LoadingModel, records failure and logs TriLib's error.
        LoadingModel = false;
        LoadModelFromDiskResult = false;
        Debugger.Log("加载缓存模型失败：" + error);
    }
}
