/*
 * Keeps the identity, text and type of one placed object in a space or on the globe, and builds
 * the extra objects that its ObjectType calls for. The setter overloads store metadata. Depending
 * on the type, they then create a 1920×1920 video render texture, an ObjUIInfo panel, a
 * likes-and-views widget, or a camera-view detection cube. Those prefabs load through YooAssets
 * and are cached by name in AssetMgr.Ins.assetObjsDict. The widgets and cubes are recorded in
 * GameMgr registries, and OnDestroy removes them again. OnEnable, OnDisable and Update keep the
 * panel attached, pin the pose of framed media, spin photo booths and keep videos playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;
using MS;
using Battlehub.RTCommon;
using CesiumForUnity;
using UnityEngine.Video;


public class ObjectCtrl : MonoBehaviour
{
    /// <summary>
    /// Per-instance world id. Wherever it is empty, fileID takes its place as the key into
    /// GameMgr.Ins.ABObjLikesAndViewsObjsDict. When the cube loads, only objects with a non-empty
    /// value get their active state set from camera visibility.
    /// </summary>
    public string objInWorldId;
    public string spaceId;
    public string userID;
    public string fileID;
    public string spaceObjID;
    public string spaceObjName;
    /// <summary>
    /// Selects which extra objects the setters build and which branches OnEnable,
    /// UpdateObjectPos_Euler, Update and OnDestroy run.
    /// </summary>
    public ObjectType objectType;
    public Light spaceLight;
  
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    /// <summary>
    /// Only SetObjNFTPictInfo writes imgURL and openSeaURL; no other shown method reads them.
    /// </summary>
    public string imgURL = "";
    public string openSeaURL = "";
    public string photoBoothDescribe;
    /// <summary>
    /// The info panel is parented under UIContainer3D.additionalUIPar rather than under this
    /// object. Disabling or destroying this object therefore does not reach it, which is why
    /// OnEnable, OnDisable and OnDestroy handle it explicitly.
    /// </summary>
    public GameObject uIInfoObj;
    [HideInInspector]
    public RenderTexture videoRenderTexture;
    /// <summary>
    /// StartPos and StartEuler hold the local pose that UpdateObjectPos_Euler keeps restoring. A
    /// zero StartPos means nothing has been captured yet.
    /// </summary>
    Vector3 StartPos;
    Vector3 StartEuler;
    public GameObject touchArtCtrlObj;
    public Transform artRootPar;
    public string authorID;
    public GameObject camViewDetectCubeObj;
    public GameObject ABObjLikesAndViewsObj;
    /// <summary>
    /// For PhotoBooth, this value sizes the detection cube in place of transform.localScale.x. It
    /// stays at 1 unless SetPhotoBoothInfo sets it.
    /// </summary>
    public float scale = 1f;
    public bool isAutoRotate;
    public bool isRotate;
    /// <summary>
    /// Degrees per second around local up, used by Update. The setters lower it to 10 when a photo
    /// booth auto-rotates.
    /// </summary>
    public float rotateSpeed = 200f;
    public int likes;
    public int views;
    /// <summary>
    /// A non-empty list means the panel has already been built. CreateUIInfoObj and
    /// DelayCreateUIInfoObj then reuse uIInfoObj instead of instantiating a new one.
    /// </summary>
    public List<GameObject> uIInfoObjList = new List<GameObject>(); //分享功能
    public ObjectItem objectItem;
    /// <summary>
    /// Decides which GameMgr list, deployed or undeployed, receives this object's detection cube.
    /// </summary>
    public bool isDeployed;
    public List<ArtCtrl> artCtrlsList = new List<ArtCtrl>();
    public List<TextCtrl> textCtrlsList = new List<TextCtrl>();
    public List<FileData> fileDataList = new List<FileData>();
    /// <summary>
    /// Distinct FileData ids collected by SetSpaceObjInfo_Qi, in first-seen order.
    /// </summary>
    public List<string>  fileDataIdsList = new List<string>();
    public string allUrl;
    private ExposeToEditor exposeToEditor;
    private ObjectCtrl objectCtrl;
    private Transform player;
    private MirrorPlayer mirrorPlayer;
    public string fileName;
    public ulong fileSize;
    public Sprite itemIcon;
    /// <summary>
    /// Set by Update before it asks AssetMgr for the cube and cleared in
    /// LoadAssetCompletedCallBack. While it is set, Update starts no second load.
    /// </summary>
    private bool isCamViewDetectCubeLoading;
    /// <summary>
    /// Stores the identity and text fields, then adds extras by type: Video gets a render texture;
    /// Picture, Painting and CustomImg get the info panel. AssetBundle gets the likes widget, but
    /// only if none exists yet and the current scene is named "PlayerMaps".
    /// </summary>
    public void SetSpaceObjInfo(string spaceId, string id, string userId, string name, string describe, string url, string seo, ObjectType objectType)
    {
        this.spaceId = spaceId;
        fileID = id;
        userID = userId;
        spaceObjName = name;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            // Three arguments: width, height and depth-buffer bits. Create allocates the GPU
            // texture right away instead of on first use.
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
        if (objectType == ObjectType.AssetBundle)
        {
            if (ABObjLikesAndViewsObj == null)
            {
                if (SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
                {
                    CreateABObjLikesAndViewsObj();
                }
            }
        }
    }

    /// <summary>
    /// Overload that also stores productPrice, which the panel receives through SetUIInfo. It
    /// leaves userID as it was. It builds the panel for three more types: EBook, EDescription and
    /// ArtEBook. A photo booth with isAutoRotate set starts spinning here.
    /// </summary>
    public void SetSpaceObjInfo(string spaceId, string id, string name, string describe, string url, string seo, ObjectType objectType,string productPrice)
    {
        Debugger.Log("SetSpaceObjInfo productPrice==============" + productPrice);
        this.spaceId = spaceId;
        fileID = id;
        spaceObjName = name;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.productPrice = productPrice;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
            case ObjectType.EBook:
            case ObjectType.EDescription:
            case ObjectType.ArtEBook:
                CreateUIInfoObj();
                break;

        }
        if (objectType == ObjectType.AssetBundle)
        {
            if (ABObjLikesAndViewsObj == null)
            {
                if (SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
                {
                    CreateABObjLikesAndViewsObj();
                }
            }
        }
        if (objectType == ObjectType.PhotoBooth)
        {
            if (isAutoRotate)
            {
                isRotate = true;
                // Update multiplies this by Time.deltaTime. At 10 degrees per second a full turn
                // takes 36 s, against 1.8 s at the default of 200.
                rotateSpeed = 10;
            }
        }

    }

    //空间库
    /// <summary>
    /// 大世界里本地生成的物体（艺术品、电子书、拍照亭）：物体 id、所属玩家、名称和描述
    /// </summary>
    public void SetLocalInfo(string id, string userId, string name, string describe)
    {
        fileID = id;
        userID = userId;
        spaceObjName = name;
        this.describe = describe;
    }

    /// <summary>
    /// Overload for 3D library items. It records the world id and file name and size, then runs the
    /// same by-type steps as the first SetSpaceObjInfo.
    /// </summary>
    public void SetThreeDLibraryInfo(string objInWorldId, string userId, string spaceId, string id, string fileName, string fileSize, string objName, string describe, string url, string seo, ObjectType objectType)
    {
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        fileID = id;

        this.fileName = fileName;
        // ulong.Parse throws on an empty, negative or non-numeric string, for example "" or "-5".
        // The fields after this line would then keep their old values. "2048" becomes 2048.
        this.fileSize = ulong.Parse(fileSize);

        spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
        if (objectType == ObjectType.AssetBundle)
        {
            if (ABObjLikesAndViewsObj == null)
            {
                if (SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
                {
                    CreateABObjLikesAndViewsObj();
                }
            }
        }
    }

    //Art视频
    public void SetArtVideoInfo(string objInWorldId, string spaceId, string id, string fileName, string fileSize, string objName, string describe, string url, string seo, ObjectType objectType)
    {
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        fileID = id;
        this.fileName = fileName;
        this.fileSize = ulong.Parse(fileSize);

        spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
        if (objectType == ObjectType.AssetBundle)
        {
            if (ABObjLikesAndViewsObj == null)
            {
                if (SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
                {
                    CreateABObjLikesAndViewsObj();
                }
            }
        }
    }

    //家具、摆件
    public void SetPhotoBoothInfo(string userID, string objInWorldId, string spaceId, string id, string fileName,string fileSize, string objName, string describe, float scale, string url, string seo, string photoBoothDescribe, ObjectType objectType)
    {
        this.userID = userID;
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        fileID = id;

        this.fileName = fileName;
        this.fileSize = ulong.Parse(fileSize);

        spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.photoBoothDescribe = photoBoothDescribe;
        // This must be assigned before CreateCamViewDetectCube below: for PhotoBooth,
        // LoadAssetCompletedCallBack sizes the cube from this field.
        this.scale = scale;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
        if (objectType == ObjectType.PhotoBooth)
        {
            if (isAutoRotate)
            {
                isRotate = true;
                rotateSpeed = 10;
            }         
            // When the prefab is already cached, the cube is built before this call returns.
            // Otherwise it is built after the asynchronous load finishes.
            CreateCamViewDetectCube();
        }
        if (objectType == ObjectType.AssetBundle)
        {
            if (ABObjLikesAndViewsObj == null)
            {
                if (SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
                {
                    CreateABObjLikesAndViewsObj();
                }
            }
        }
    }
    

    /// <summary>
    /// async void, so callers cannot await it or catch its exceptions. It does nothing while a cube
    /// exists. A cached prefab goes straight to LoadAssetCompletedCallBack; otherwise YooAssets
    /// loads it, the result is cached, and the same callback runs.
    /// </summary>
    public async void CreateCamViewDetectCube()
    {


        if (camViewDetectCubeObj == null)
        {

            string assetName = "CamViewDetectCube";
            Dictionary<string, Object> dictionary = AssetMgr.Ins.assetObjsDict;
            if (dictionary.ContainsKey(assetName))
            {
                LoadAssetCompletedCallBack(dictionary[assetName]);
            }
            else
            {
              
                var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                await handle.Task;
                // Another load of the same name may have filled the cache during the await.
                // Dictionary.Add would throw on the duplicate key, hence the recheck.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                }
                LoadAssetCompletedCallBack(handle.AssetObject);
            }
        }
    }

    /// <summary>
    /// Spawns the detection cube under PlayerCoordinates.Ins.camViewDetectCubeRoot with this
    /// object's world position and rotation, then sizes it. It links the cube to this object when a
    /// CesiumGlobeAnchor is present and registers it in the matching GameMgr list. Objects with a
    /// world id then get their active state from visibility.
    /// </summary>
    private void LoadAssetCompletedCallBack(Object obj)
    {
        // Clearing the flag lets Update start a fresh load if the cube is lost later.
        isCamViewDetectCubeLoading = false;
        camViewDetectCubeObj = GameObject.Instantiate(obj as GameObject);
        camViewDetectCubeObj.name = obj.name;
        camViewDetectCubeObj.transform.parent = PlayerCoordinates.Ins.camViewDetectCubeRoot;
        camViewDetectCubeObj.transform.position = transform.position;
        camViewDetectCubeObj.transform.eulerAngles = transform.eulerAngles;
        // Only the x component is used, so a non-uniform scale is treated as uniform.
        Vector3 targetScale = transform.localScale;
        // GetComponentInChildren checks this object first, then its active children, and returns
        // the first BoxCollider it finds.
        BoxCollider boxCollider = GetComponentInChildren<BoxCollider>();
        // The cube's scale is the collider size times a factor. For example, a collider size of
        // (2,1,3) with factor 1.5 gives a cube scaled (3,1.5,4.5). The factor is the scale field
        // for PhotoBooth and the transform's x scale otherwise. Without a collider, the cube keeps
        // unit scale.
        if (objectType == ObjectType.PhotoBooth)
        {
            if (boxCollider != null)
            {
                camViewDetectCubeObj.transform.localScale = boxCollider.size * scale;
            }
            else
            {
                camViewDetectCubeObj.transform.localScale = Vector3.one;
            }
        }
        else
        {
            if (boxCollider != null)
            {
                camViewDetectCubeObj.transform.localScale = boxCollider.size * targetScale.x;
            }
            else
            {
                camViewDetectCubeObj.transform.localScale = Vector3.one;
            }
        }
        CamViewDetectCube camViewDetectCube = camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
        // The ObjectCtrl check always passes because this component sits on gameObject, so the
        // globe anchor alone decides. Without an anchor, this object is deactivated instead of
        // being linked to the cube.
        if (gameObject.GetComponent<ObjectCtrl>() != null && gameObject.GetComponent<CesiumForUnity.CesiumGlobeAnchor>() != null)
        {
            Vector3 positionOffset = Vector3.zero;
            if (objectType == ObjectType.AssetBundle)
            {
                if (boxCollider != null)
                {
                    Bounds meshBounds = camViewDetectCubeObj.GetComponent<MeshFilter>().mesh.bounds;
                    // This local scale shadows the field of the same name. It holds the cube's y
                    // scale, not the photo booth factor.
                    float scale = camViewDetectCubeObj.transform.localScale.y;
                    Debugger.Log("camViewDetectCubeObj.transform.localScale.y======" + scale);
                    Debugger.Log("bounds.size.y / 2f======" + (meshBounds.size.y / 2f));
                    // Offset is the collider centre moved down by half the cube's scaled mesh
                    // height. With a 1-unit-high mesh, y scale 2 and centre (0,1,0), that gives
                    // (0,1,0)+(0,−1,0)=(0,0,0).
                    positionOffset = boxCollider.center + -Vector3.up * scale * meshBounds.size.y / 2f;
                }
                else
                {
                    positionOffset = Vector3.zero;
                }
            }
            else
            {
                positionOffset = Vector3.zero;
            }
            // The anchor's position as double-precision longitude, latitude and height, handed to
            // the cube together with the target and offset.
            Unity.Mathematics.double3 d3 = gameObject.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
            camViewDetectCube.SetTargetAndOffsetPos(gameObject, positionOffset, d3);

        }
        else
        {
            gameObject.SetActive(false);
        }

        // The Contains checks keep a cube from entering the same list twice. OnDestroy removes it
        // from both lists.
        if (isDeployed)
        {
            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObj);
            }
        }
        else
        {
            if (!GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                GameMgr.Ins.undeployedCamViewDetectCubesList.Add(camViewDetectCubeObj);

            }
        }
        // ToolMgr.IsModelInView tests the cube's renderer against Camera.main and switches this
        // object on or off to match. Deactivating it also stops its Update and invoke timers.
        if (!string.IsNullOrEmpty(objInWorldId))
        {
            Renderer rend = camViewDetectCube.GetComponent<Renderer>();

            if (ToolMgr.Ins.IsModelInView(Camera.main, rend))
            {
                transform.gameObject.SetActive(true);
            }
            else
            {
                transform.gameObject.SetActive(false);

            }


        }
    }

    /// <summary>
    /// When touchArtCtrlObj points at an object named "ArtPrefab", the reference is dropped.
    /// OnDisable therefore never activates that object.
    /// </summary>
    private void Awake()
    {
        if(touchArtCtrlObj != null&& touchArtCtrlObj.gameObject.name == "ArtPrefab")
        {
            touchArtCtrlObj = null;
        }

    }

    public void CreateABObjLikesAndViewsObj()
    {
        // Starting by name means StopCoroutine with the same string could stop it.
        StartCoroutine("IECreateABObjLikesAndViewsObj");
    }
    /// <summary>
    /// Coroutine that instantiates the likes-and-views widget from the cache or a YooAssets load.
    /// It places the widget under UIMain.likeAndViewsPar and fills it with this object's identity,
    /// location, scale and counts. The widget is then registered in GameMgr under the world id or,
    /// failing that, fileID.
    /// </summary>
    IEnumerator IECreateABObjLikesAndViewsObj()
    {
        Dictionary<string, Object> dictionary = AssetMgr.Ins.assetObjsDict;
        string assetName = "ABObjLikesAndViews";
        if (dictionary.ContainsKey(assetName)) //已有
        {
            ABObjLikesAndViewsObj = Instantiate(dictionary[assetName] as GameObject);
            ABObjLikesAndViewsObj.name = dictionary[assetName].name;
        }
        else  //没有
        {
       
            var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
            }
            ABObjLikesAndViewsObj = Instantiate(handle.AssetObject as GameObject);
            ABObjLikesAndViewsObj.name = handle.AssetObject.name;
        }
        ABObjLikesAndViewsObj.transform.SetParent(SingletonMono<UIMgr>.Ins.GetUI<UIMain>().likeAndViewsPar.transform, false);
        ABObjLikesAndViewsObj.transform.localPosition = Vector3.zero;
        // The first child starts 10000 units up along local y from the widget's root.
        ABObjLikesAndViewsObj.transform.GetChild(0).transform.localPosition = Vector3.up * 10000f;
        ABObjLikesAndViewsObj.transform.localScale = Vector3.one;
        ABObjLikesAndViews aBObjLikesAndViews = ABObjLikesAndViewsObj.GetComponent<ABObjLikesAndViews>();
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        // Borrows GlobalObjectItem.ID when no world id was set. This writes the field, so the
        // registry key below and OnDestroy's lookups use the borrowed value.
        if (string.IsNullOrEmpty(objInWorldId))
        {
            if (GetComponent<GlobalObjectItem>() != null)
            {
                GlobalObjectItem globalObjectItem = GetComponent<GlobalObjectItem>();
                objInWorldId = globalObjectItem.ID;
            }
        }
        string longitude = "";
        string latitude = "";
        string altitude = "";
        string scale = transform.localScale.x.ToString();
        // With a globe anchor, the three strings hold longitude, latitude and height. Without one,
        // they hold the Unity world x, y and z instead. float.ToString and double.ToString follow
        // the current culture's number format.
        if (GetComponent<CesiumForUnity.CesiumGlobeAnchor>() != null)
        {
            var cesiumGlobeAnchor = GetComponent<CesiumForUnity.CesiumGlobeAnchor>();

            longitude = (cesiumGlobeAnchor.longitudeLatitudeHeight.x).ToString();
            latitude = (cesiumGlobeAnchor.longitudeLatitudeHeight.y).ToString();
            altitude = (cesiumGlobeAnchor.longitudeLatitudeHeight.z).ToString();
        }
        else
        {
            longitude = (transform.position.x).ToString();
            latitude = (transform.position.y).ToString();
            altitude = (transform.position.z).ToString();
        }

        aBObjLikesAndViews.SetABObjLikesAndViewsInfo(gameObject, player.gameObject, objInWorldId, fileID, spaceObjName, describe, url, seo, longitude, latitude, altitude, scale, likes, views);

        // Example: with an empty objInWorldId and fileID "f1", the key is "f1".
        string objSign = objInWorldId;
        if (string.IsNullOrEmpty(objInWorldId))
        {
            objSign = fileID;
        }
        // A widget already stored under the same key is destroyed and removed first, because
        // Dictionary.Add throws on an existing key.
        if (GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey(objSign))
        {
            GameObject obj = GameMgr.Ins.ABObjLikesAndViewsObjsDict[objSign];
            if (obj != null)
            {
                Destroy(obj);
            }
            GameMgr.Ins.ABObjLikesAndViewsObjsDict.Remove(objSign);
        }
        GameMgr.Ins.ABObjLikesAndViewsObjsDict.Add(objSign, ABObjLikesAndViewsObj);
    } //AB包物体点赞和分享

    /// <summary>
    /// Re-parents an existing panel under the 3D UI container and refreshes its data. For picture
    /// and video types it schedules DelayCreateUIInfoObj 5 s later. When enabled for the first
    /// time, uIInfoObj is usually still null, so only the timers start.
    /// </summary>
    void OnEnable()
    {
        if (uIInfoObj != null)
        {
            uIInfoObj.SetActive(true);
            Transform parent = null;
            parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
            uIInfoObj.transform.SetParent(parent, false);
            uIInfoObj.transform.localScale = Vector3.one;
            uIInfoObj.transform.localPosition = Vector3.zero;
            ObjUIInfo objUIControl = uIInfoObj.GetComponent<ObjUIInfo>();
            objUIControl.targetObj = gameObject;
            Debugger.Log("OnEnable productPrice==============" + productPrice);
            Debugger.Log("OnEnable objectType==============" + objectType.ToString());

            objUIControl.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
        }
        if (objectType == ObjectType.Picture || objectType == ObjectType.Video || objectType == ObjectType.Painting || objectType == ObjectType.CustomImg || objectType == ObjectType.YoutubeVideo)
        {
            // OnDisable cancels this timer by name, so a disable within the 5 s stops the delayed
            // panel work.
            Invoke("DelayCreateUIInfoObj", 5f);
        }
        // Starts the pin timer, first run at 0.2 s and then every 0.5 s. Nothing here cancels it,
        // because OnDisable only cancels DelayCreateUIInfoObj. Unity stops invoke timers while
        // the behaviour is disabled, though, so each OnEnable adds a fresh timer.
        InvokeRepeating("UpdateObjectPos_Euler", 0.2f, 0.5f);

    }

    /// <summary>
    /// Shows or hides the add-text affordance only for text entries whose describe is empty.
    /// Entries with text keep their current state.
    /// </summary>
    public void ShowOrHideAddTextObjs(bool isShow)
    {
        if (textCtrlsList.Count > 0)
        {
            for (int i = 0; i < textCtrlsList.Count; i++)
            {
                if (string.IsNullOrEmpty(textCtrlsList[i].describe))
                {
                    textCtrlsList[i].addTextObj.SetActive(isShow);
                }
            }
        }
    }

    /// <summary>
    /// Every 0.5 s, puts Painting, ArtNFTPict, Video, YoutubeVideo and ArtEBook objects back to
    /// their first recorded local pose. Example: captured at (1,2,3) and later moved to (5,2,3),
    /// the object snaps back on the next tick.
    /// </summary>
    void UpdateObjectPos_Euler()
    {

        if (objectType == ObjectType.Painting || objectType == ObjectType.ArtNFTPict || objectType == ObjectType.Video || objectType == ObjectType.YoutubeVideo || objectType == ObjectType.ArtEBook)
        {
            // The pose is captured on the first tick. If the local position really is zero, it is
            // captured again on every tick, so nothing is pinned.
            if (StartPos == Vector3.zero)
            {
                StartPos = transform.localPosition;
                StartEuler = transform.localEulerAngles;
            }
            transform.localPosition = StartPos;
            transform.localEulerAngles = StartEuler;
        }


    }


    /// <summary>
    /// Cancels the pending delayed panel call, reactivates touchArtCtrlObj and hides the panel. The
    /// panel has to be hidden here because it lives under a different parent.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("DelayCreateUIInfoObj");
        if (touchArtCtrlObj != null)
        {
            touchArtCtrlObj.SetActive(true);
        }
        if (uIInfoObj != null)
        {

            uIInfoObj.SetActive(false);
        }

    }
    /// <summary>
    /// Reuses the panel if uIInfoObjList records one and pushes fresh data into it; otherwise it
    /// builds the panel through CreateUIInfoObj.
    /// </summary>
    private void DelayCreateUIInfoObj()
    {
        Debugger.Log("DelayCreateUIInfojObj objectType==============" + objectType.ToString());
        if (uIInfoObjList.Count > 0)
        {
            uIInfoObj.SetActive(true);
            Debugger.Log("DelayCreateUIInfojObj productPrice==============" + productPrice);
            Transform parent = null;

            parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
            uIInfoObj.transform.SetParent(parent, false);
            uIInfoObj.transform.localScale = Vector3.one;
            uIInfoObj.transform.localPosition = Vector3.zero;
            ObjUIInfo objUIControl = uIInfoObj.GetComponent<ObjUIInfo>();
            objUIControl.targetObj = gameObject;
            objUIControl.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
        }
        else
        {
            CreateUIInfoObj();
        }
    }
    /// <summary>
    /// When the list already records a panel, it just reactivates uIInfoObj. Otherwise it
    /// instantiates the ObjUIInfo prefab, synchronously from the cache or in a YooAssets Completed
    /// callback. It then places the panel under the 3D UI container, binds it to this object and
    /// records it in uIInfoObjList.
    /// </summary>
    public void CreateUIInfoObj()
    {
        Debugger.Log("uIInfoObjList.Count====="+ uIInfoObjList.Count);
        if (uIInfoObjList.Count > 0)
        {
            uIInfoObj.SetActive(true);
        }
        else
        {
            string objUIInfoAssetName = "ObjUIInfo";
            Dictionary<string, Object> dictionary = AssetMgr.Ins.assetObjsDict;
            if (dictionary.ContainsKey(objUIInfoAssetName)) //已有
            {
                Object obj2 = dictionary[objUIInfoAssetName];
                uIInfoObj = Instantiate(obj2 as GameObject);
                uIInfoObj.name = objUIInfoAssetName;
                Transform parent = null;
                parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                uIInfoObj.transform.SetParent(parent, false);
                uIInfoObj.transform.localScale = Vector3.one;
                uIInfoObj.transform.localPosition = Vector3.zero;
                ObjUIInfo objUIControl0 = uIInfoObj.GetComponent<ObjUIInfo>();
                objUIControl0.targetObj = gameObject;
                Debugger.Log("CreateUIInfojObj===productPrice==="+productPrice);
                objUIControl0.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
                // Adding the panel to the list marks it as built, so later calls and
                // DelayCreateUIInfoObj reuse it.
                uIInfoObjList.Add(uIInfoObj);
            }
            else  //没有
            {
                var handle = YooAssets.LoadAssetAsync<GameObject>(objUIInfoAssetName);
                // The callback runs after the load finishes, so uIInfoObj stays unset until then.
                // It rechecks the cache key because Dictionary.Add throws on duplicates.
                handle.Completed += (handle) =>
                {
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(objUIInfoAssetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(objUIInfoAssetName, handle.AssetObject);
                    }
                    uIInfoObj = Instantiate(handle.AssetObject as GameObject);
                    uIInfoObj.name = objUIInfoAssetName;
                    Transform parent = null;

                    parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;

                    uIInfoObj.transform.SetParent(parent, false);
                    uIInfoObj.transform.localScale = Vector3.one;
                    uIInfoObj.transform.localPosition = Vector3.zero;
                    ObjUIInfo objUIControl0 = uIInfoObj.GetComponent<ObjUIInfo>();
                    objUIControl0.targetObj = gameObject;
                    Debugger.Log("CreateUIInfojObj    productPrice===" + productPrice);
                    objUIControl0.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
                    uIInfoObjList.Add(uIInfoObj);
                };
            }
        }
    }//物体模型，上创建UI界面

    /// <summary>
    /// Coroutine form of the panel build that yields on the YooAssets handle. Unlike
    /// CreateUIInfoObj, it does not add the panel to uIInfoObjList, so the list-based checks still
    /// see no panel.
    /// </summary>
    IEnumerator IECreateUIInfoObj()
    {
        string objUIInfoAssetName = "ObjUIInfo";
        Dictionary<string, Object> dictionary = AssetMgr.Ins.assetObjsDict;
        if (dictionary.ContainsKey(objUIInfoAssetName)) //已有
        {
     
            uIInfoObj = Instantiate(dictionary[objUIInfoAssetName] as GameObject);
        }
        else  //没有
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(objUIInfoAssetName);

            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(objUIInfoAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(objUIInfoAssetName, handle.AssetObject);
            }
            uIInfoObj = Instantiate(handle.AssetObject as GameObject);

        }
        uIInfoObj.name = objUIInfoAssetName;
        string curSceneName = SceneMgr.Ins.GetCurrSceneName();
        Transform parent = null;
        parent = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;

        uIInfoObj.transform.SetParent(parent, false);
        uIInfoObj.transform.localScale = Vector3.one;
        uIInfoObj.transform.localPosition = Vector3.zero;
        ObjUIInfo objUIControl0 = uIInfoObj.GetComponent<ObjUIInfo>();
        objUIControl0.targetObj = gameObject;
        Debugger.Log("IECreateUIInfojObj === productPrice==="+ productPrice);
        objUIControl0.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
    }



    // NFT碎片
    public void SetObjNFTPictInfo(string id, string name, ObjectType objectType, string imgURL, string openSeaURL)
    {
        this.fileID = id;
        spaceObjName = name;
        this.objectType = objectType;
        this.imgURL = imgURL;
        this.openSeaURL = openSeaURL;
    }

    /// <summary>
    /// Frees what this object created elsewhere: the video texture, the detection cube and its
    /// GameMgr list entries, and the info panel. For AssetBundle it also frees the likes widget and
    /// the load effects registered under its id.
    /// </summary>
    private void OnDestroy()
    {
        if (videoRenderTexture != null)
        {
            // Release frees the GPU memory. Nulling the field keeps this block from running twice.
            videoRenderTexture.Release();
            videoRenderTexture = null;
        }
        //使用过的和可以用的从集合中移出去
        if (camViewDetectCubeObj != null)
        {
            if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                GameMgr.Ins.deployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
            }
            if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
            }
            Destroy(camViewDetectCubeObj);
        }
        if (uIInfoObj != null)
        {
            Destroy(uIInfoObj);
            uIInfoObj = null;
            // The list is cleared together with the panel, so a later CreateUIInfoObj would build
            // a new one.
            uIInfoObjList.Clear();
        }
        if (objectType == ObjectType.AssetBundle)
        {
            string objSign = objInWorldId;
            if (string.IsNullOrEmpty(objInWorldId))
            {
                objSign = fileID;
            }
            if (ABObjLikesAndViewsObj != null && objSign != null)
            {
                // The registry entry is removed by key without checking that it maps to this
                // object's widget.
                if (GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey(objSign))
                {
                    GameMgr.Ins.ABObjLikesAndViewsObjsDict.Remove(objSign);
                    Destroy(ABObjLikesAndViewsObj);
                }
            }
            // Load effects are looked up by objInWorldId alone, with no fileID fallback.
            if (GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(objInWorldId))
            {
                List<GameObject> effectsList = GameMgr.Ins.ABPoints_LoadEfectsDict[objInWorldId];
                if (effectsList.Count > 0)
                {
                    for (int i = 0; i < effectsList.Count; i++)
                    {
                        Destroy(effectsList[i]);
                    }
                }
                GameMgr.Ins.ABPoints_LoadEfectsDict.Remove(objInWorldId);
            }

        }
    }

    // Start is called before the first frame update
    void Start()
    {
        exposeToEditor = GetComponent<ExposeToEditor>();
        objectCtrl = GetComponent<ObjectCtrl>();
    }
    private void OnMouseDown()
    {
    }

    /// <summary>
    /// E-book setter. It keeps the caller's list reference, not a copy, so the caller's later
    /// changes show here. It also stores allUrl, then runs the Video and picture steps.
    /// </summary>
    public void SetSpaceObjInfo_EBook(List<FileData> fileDataList_P, string spaceId, string fileID, string objName, string fileName, ulong fileSize, string describe, string url, string seo, ObjectType objectType, string allUrl)
    {
        fileDataList = fileDataList_P;
        if (fileDataList != null)
        {
            Debugger.Log(string.Format("ab包系列数据量：{0}", fileDataList.Count));
        }
        this.spaceId = spaceId;
        this.fileID = fileID;
        this.spaceObjName = objName;
        this.fileName = fileName;
        this.fileSize = fileSize;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.allUrl = allUrl;
        Debugger.Log("SetSpaceObjInfo_EBook================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
    }

    /// <summary>
    /// Replaces the file list and rebuilds the distinct id list. For Stuff, Furniture and Chair, it
    /// also requests the detection cube.
    /// </summary>
    public void SetSpaceObjInfo_Qi(List<FileData> fileDataList_P, string spaceId, string fileID, string objName, string fileName, ulong fileSize, string describe, string url, string seo, ObjectType objectType)
    {
        // Clear empties the list object held before this call. After an earlier call, that object
        // is the caller's own list.
        fileDataList.Clear();
        fileDataIdsList.Clear();
        fileDataList = fileDataList_P;
        if (fileDataList_P != null)
        {
            if(fileDataList_P.Count> 0)
            {
                for (int i = 0; i < fileDataList_P.Count; i++)
                {
                    // Duplicate ids are skipped. For example, ids [a, b, a] give [a, b].
                    if (!fileDataIdsList.Contains(fileDataList_P[i].id))
                    {
                        fileDataIdsList.Add(fileDataList_P[i].id);
                    }
                }
            }
        }

        
        if (fileDataList != null)
        {
            Debugger.Log(string.Format("ab包系列数据量：{0}", fileDataList.Count));
        }
        this.spaceId = spaceId;
        this.fileID = fileID;
        this.spaceObjName = objName;
        this.fileName = fileName;
        this.fileSize = fileSize;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        if (objectType == ObjectType.Video)
        {
            videoRenderTexture = new RenderTexture(1920, 1920, 16);
            videoRenderTexture.Create();
        }
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfoObj();
                break;
        }
        if (objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
        {
            CreateCamViewDetectCube();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This starts one load when camViewDetectCubeObj is missing and waits for the callback
        // before starting another.
        if (objectType == ObjectType.AssetBundle && camViewDetectCubeObj == null && !isCamViewDetectCubeLoading)
        {
            isCamViewDetectCubeLoading = true;
            string assetBundlePath = "CamViewDetectCube";
            // AssetMgr's loader is used instead of YooAssets directly. The same callback then does
            // the sizing and registration and clears the flag.
            AssetMgr.Ins.LoadAsset<GameObject>(assetBundlePath, LoadAssetCompletedCallBack);
        }
        if (objectType == ObjectType.PhotoBooth)
        {
            if (isAutoRotate)
            {
                if (isRotate)
                {
                    // Degrees per frame are rotateSpeed × deltaTime. For example, 200 × 0.016 ≈
                    // 3.2° at 60 fps.
                    transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);
                }
            }

        }
        if (objectType == ObjectType.Video || objectType == ObjectType.YoutubeVideo)
        {
            // The player is looked up again each frame. A player with a URL that is not playing is
            // started again on the next frame, so a pause from elsewhere lasts at most one frame.
            VideoPlayer player = GetComponentInChildren<VideoPlayer>();
            if (!string.IsNullOrEmpty(player.url))
            {
                if (!player.isPlaying)
                {
                    player.Play();
                }
            }

        }


    }
}
