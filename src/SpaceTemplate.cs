/*
 * Drives a placed space template. Awake gathers the renderers that get tinted, builds a
 * three-level LOD group from the detail parents, and starts an async loop that spawns coins and
 * chests at child points once per second of game time. SetSpaceTemplateInfo stores the space's
 * data and tints the listed renderers; the overload with gameType also loads a detection cube,
 * which the load callback sizes from the template's collider and records in one of GameMgr's two
 * cube lists, and OnDestroy takes it out again. Each frame, Update keeps an undeployed template
 * snapped above the ground with a downward raycast on layer 3. For ground models, OnEnable adds
 * tile-exclusion bounds to MathCalc.customTileBounds after a delay, and OnDisable removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Mirror;
using YooAsset;
using Newtonsoft.Json;
using Battlehub.RTCommon;
using Cysharp.Threading.Tasks;
using MS;
using Random = System.Random;

using Network = UnityEngine.Networking;

public class SpaceTemplate : MonoBehaviour
{
    public GameObject spaceEffectObj;

    public List<GameObject> enterObjsList = new List<GameObject>();
    public List<GameObject> exitObjsList = new List<GameObject>();

    public List<MeshRenderer> colorMeshRenderersList = new List<MeshRenderer>();//模板在放进来后需要变色的模型

    public string spaceId;
    public string templateId;
    public string templateName;

    public bool isSupportPlayMusic;
    public bool isSupportRadioStation;
    public bool isSupportVoiceConference;
    public bool isSupportTips;
    public bool isSupportDonation;
    public bool isSupportTicket;
    public bool isSupportRoulette;

    /// <summary>
    /// Set only by the SetSpaceTemplateInfo overload that takes gameType.
    /// </summary>
    public int gameType;

    public Transform playerEnterPointTf;
    public Transform playerExitPointTf;
    public GameObject doorObj;
    private GameObject teleportEnterObj;
    /// <summary>
    /// Update moves the teleport entry object onto the ground only while this is true.
    /// </summary>
    public bool isNeedUpdateTeleportPos;

    public SpaceLikesAndViews spaceLikesAndViews;

    public GameObject drawBoardsRootObj;
    public GameObject picturesRootObj;
    public GameObject spaceObjsRootObj;
    public GameObject spaceLightRootObj;
    public GameObject customImgRootObj;
    public GameObject AIManagerRootObj;

    public GridFloorRoot gridFloorRoot;

    public TemplateData templateData;
    public NewSpaceData newSpaceData;

    public GameObject terrainToMeshObj;
    public GameObject transpOcclusObj;
    /// <summary>
    /// When true, Update stops snapping the template to the ground. The load callback then puts the
    /// detection cube in GameMgr's deployed list instead of the undeployed one.
    /// </summary>
    public bool isDeployed;
    /// <summary>
    /// When true, InitDetailFunction shows the exit objects and then empties both enter and exit
    /// lists, so the ShowOrHideAll methods later find nothing to toggle.
    /// </summary>
    public bool isNeedRemoveEnterObjsAndExitObjs;
    public GameObject foundationObj;
    public bool isCanScale;
    public string SurfaceImageID;
    /// <summary>
    /// Added to lodObjectSizeOffset to give the LOD group its size in InitLodGroup.
    /// </summary>
    public float centerToEdgeLength;
    /// <summary>
    /// Cached by Update the first frame the local player exists; mirrorPlayer is read from it and
    /// used by DestroySelf.
    /// </summary>
    Transform player;
    MirrorPlayer mirrorPlayer;
    public GameObject camViewDetectCubeObj;

    /// <summary>
    /// Passed to MathCalc.GetObjectBounds in DelayCreateBound. It is replaced by templateData's
    /// value in both SetSpaceTemplateInfo overloads when templateData is given.
    /// </summary>
    public float RemoveTileCalcPara = 1;

    /// <summary>
    /// Negative depth used by UpdateSpaceObjPos. With -4.5 the origin is kept at least 4.5 units
    /// above the ground hit: a hit at y 10 with the origin at y 12 lifts the origin to y 14.5,
    /// while an origin at y 20 is left alone.
    /// </summary>
    public float spaceGroundOffsetHeight = -4.5f;

    public GameObject highDetailRenderersParObj;
    public GameObject mediumDetailRenderersParObj;
    public GameObject lowDetailRenderersParObj;

    public GameObject noCombineMeshObj;
    public GameObject alreadyCombinedMeshObj;

    /// <summary>
    /// Example: a centerToEdgeLength of 40 gives an LOD group size of 50.
    /// </summary>
    public float lodObjectSizeOffset = 10f;

    /// <summary>
    /// When true, the gameType overload of SetSpaceTemplateInfo replaces the parsed tint with a
    /// fixed cyan-like color on every listed renderer.
    /// </summary>
    public bool isCanSetTransparentBase;

    public bool isCanSetFoundAndStairsObjActive;
    public GameObject foundAndStairsObj;

    public GameObject artBoardsObj;

    /// <summary>
    /// Update rotates the template only when both isAutoRotate and isRotate are true. Awake
    /// overwrites rotateSpeed with 10, so the inspector value of 200 is not used at run time.
    /// </summary>
    public bool isAutoRotate;
    public bool isRotate;

    public float rotateSpeed = 200f;

    /// <summary>
    /// Replaced from templateData's party or normal config each time the party state is polled.
    /// SpawnTreasure clamps its fields in place on every tick.
    /// </summary>
    [Space(100f)]
    [Header("当前模板场景宝物生成配置数据")]
    public SpaceSpawnTreasureConfiguration currentSpaceConfig;

    [Space(50f)]
    [Header("是否为大世界")]
    public bool isWorld;
    /// <summary>
    /// Lets one spawn attempt happen even when the config's repeateSpawn is off. It is cleared only
    /// when a roll succeeds, so failed rolls keep retrying.
    /// </summary>
    [Header("是否为第一次生成宝物")]
    public bool firstSpawn = true;
    /// <summary>
    /// True from the start of a spawn cycle until its items are gone or the empty-cycle wait ends.
    /// While it is true, no new roll is made.
    /// </summary>
    [Header("宝物周期")]
    public bool treasuring;
    /// <summary>
    /// Counts loop ticks, about one per second, toward currentSpaceConfig.repeateSpawnTime.
    /// </summary>
    [Header("间隙计时器")]
    public float repeateSpawnTimer;
    /// <summary>
    /// Counts ticks of a cycle that spawned nothing, until currentSpaceConfig.zeroTreasureTime is
    /// passed.
    /// </summary>
    [Header("占位计时器")]
    public float zeroTreasureTimer;
    /// <summary>
    /// Starts equal to the rate, so the first eligible tick raises it to 61 and polls the party
    /// state at once.
    /// </summary>
    [Header("获取开会状态计时器")]
    public float getPartyStateTimer = 60f;
    private float getPartyStateRate = 60f;

    Transform treasuresPointsRoot_V;
    /// <summary>
    /// Looks up the child named SpawnChestPoints lazily. A missing child leaves the cache null, so
    /// the search runs again on each access.
    /// </summary>
    public Transform TreasuresPointsRoot
    {
        get
        {
            if (treasuresPointsRoot_V == null)
            {
                treasuresPointsRoot_V = transform.Find("SpawnChestPoints");
            }
            return treasuresPointsRoot_V;
        }
    }

    Transform[] treasuresPoints_V;
    /// <summary>
    /// Builds the point array once from the root's children. If the root has no children, the cache
    /// stays null and is rebuilt on the next access. Callers check TreasuresPointsRoot first,
    /// because a missing root would throw on childCount here.
    /// </summary>
    public Transform[] TreasuresPoints
    {
        get
        {
            if (treasuresPoints_V == null)
            {
                if (TreasuresPointsRoot.childCount > 0)
                {
                    treasuresPoints_V = new Transform[TreasuresPointsRoot.childCount];
                    for (int i = 0; i < treasuresPoints_V.Length; i++)
                    {
                        treasuresPoints_V[i] = TreasuresPointsRoot.GetChild(i);//实际上是坐标点，但其子对象父对象就是自己，故这么遍历
                    }
                }
            }
            return treasuresPoints_V;
        }
    }
    /// <summary>
    /// How many points the current cycle chose. Zero sends the cycle down the empty-cycle timer
    /// path instead of waiting for treasureList to empty.
    /// </summary>
    private int treasureSpawnCount;
    private List<Transform> coins;
    private List<Transform> chests;

    /// <summary>
    /// Spawned coins and chests that are still alive. Each item removes itself through
    /// OnDestroyTreasureItem, and an empty list ends a non-empty cycle.
    /// </summary>
    private List<Transform> treasureList = new List<Transform>();

    /// <summary>
    /// Finds the enter, exit and foundation children, collects tint renderers for one template id,
    /// then starts the treasure loop and the LOD setup.
    /// </summary>
    void Awake()
    {
        playerEnterPointTf=transform.Find("PlayerEnterPoint");
        playerExitPointTf=transform.Find("PlayerExitPoint");

        if (transform.Find("FoundAndStairs") != null)
        {
            foundAndStairsObj = transform.Find("FoundAndStairs").gameObject;
        }

        // Only this template id adds its detail renderers to the tint list. Find(...).gameObject
        // throws if any of the three parents is missing, so this template must have all of them.
        // The Contains checks keep a renderer that is already listed from being added twice.
        if (templateId == "00001")
        {
            highDetailRenderersParObj = transform.Find("HighDetailRenderersPar").gameObject;
            mediumDetailRenderersParObj = transform.Find("MediumDetailRenderersPar").gameObject;
            lowDetailRenderersParObj = transform.Find("LowDetailRenderersPar").gameObject;

            MeshRenderer[] highDetailMeshRenderers = highDetailRenderersParObj.GetComponentsInChildren<MeshRenderer>();
            MeshRenderer[] mediumDetailMeshRenderers = mediumDetailRenderersParObj.GetComponentsInChildren<MeshRenderer>();
            MeshRenderer[] lowDetailMeshRenderers = lowDetailRenderersParObj.GetComponentsInChildren<MeshRenderer>();

            if (highDetailMeshRenderers.Length != 0)
            {
                for (int i = 0; i < highDetailMeshRenderers.Length; i++)
                {
                    if (!colorMeshRenderersList.Contains(highDetailMeshRenderers[i]))
                    {
                        colorMeshRenderersList.Add(highDetailMeshRenderers[i]);
                    }
                }
            }
            if (mediumDetailMeshRenderers.Length != 0)
            {
                for (int i = 0; i < mediumDetailMeshRenderers.Length; i++)
                {
                    if (!colorMeshRenderersList.Contains(mediumDetailMeshRenderers[i]))
                    {
                        colorMeshRenderersList.Add(mediumDetailMeshRenderers[i]);
                    }
                }
            }
            if (lowDetailMeshRenderers.Length != 0)
            {
                for (int i = 0; i < lowDetailMeshRenderers.Length; i++)
                {
                    if (!colorMeshRenderersList.Contains(lowDetailMeshRenderers[i]))
                    {
                        colorMeshRenderersList.Add(lowDetailMeshRenderers[i]);
                    }
                }
            }
        }       

        if (transform.Find("GridFloorRoot") != null)
        {
            gridFloorRoot = transform.Find("GridFloorRoot").GetComponent<GridFloorRoot>();
        }

        // Sets isWorld before the loop starts, though the loop also waits one second before its
        // first check.
        CheckIsWorld();

        // SpawnTreasure is async void and returns at its first await, so Awake goes on to
        // InitLodGroup without waiting for the loop.
        SpawnTreasure();

        InitLodGroup();

        rotateSpeed = 10f;
    }

    /// <summary>
    /// Hides by scaling to zero rather than deactivating, so the art boards stay active while
    /// invisible.
    /// </summary>
    public void ShowOrHideArtBoards(bool isShow)
    {
        if (artBoardsObj == null)
        {
            return;
        }
        if (isShow)
        {
            artBoardsObj.transform.localScale = Vector3.one;
        }
        else
        {
            artBoardsObj.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// In PlayerMaps the non-combined mesh copy is destroyed, and in EditorSpace the combined copy
    /// is destroyed. If the template has an LODGroup, the method then fills it with the high,
    /// medium and low detail renderers.
    /// </summary>
    void InitLodGroup()
    {
        string currSceneName = SceneMgr.Ins.GetCurrSceneName();

        if (currSceneName == "PlayerMaps" && noCombineMeshObj != null)
        {           
            noCombineMeshObj.transform.parent = transform;
            Destroy(noCombineMeshObj);              
        }

        if (currSceneName == "EditorSpace" && alreadyCombinedMeshObj != null)
        {
            alreadyCombinedMeshObj.transform.parent = transform;
            Destroy(alreadyCombinedMeshObj);           
        }

        if (GetComponent<LODGroup>() == null)
        {
            return;
        }

        LODGroup lodGroup = GetComponent<LODGroup>();

        // Fills any detail parent that Awake did not set, which is every template other than the
        // special id. These lookups also throw if a parent is missing.
        if (highDetailRenderersParObj == null)
        {
            highDetailRenderersParObj = transform.Find("HighDetailRenderersPar").gameObject;
        }
        if (mediumDetailRenderersParObj == null)
        {
            mediumDetailRenderersParObj = transform.Find("MediumDetailRenderersPar").gameObject;
        }
        if (lowDetailRenderersParObj == null)
        {
            lowDetailRenderersParObj = transform.Find("LowDetailRenderersPar").gameObject;
        }

        Renderer[] highDetailRenderers = highDetailRenderersParObj.GetComponentsInChildren<Renderer>();
        Renderer[] mediumDetailRenderers = mediumDetailRenderersParObj.GetComponentsInChildren<Renderer>();
        Renderer[] lowDetailRenderers = lowDetailRenderersParObj.GetComponentsInChildren<Renderer>();

        // Screen-height thresholds 0.6, 0.3 and 0.05. Below 5% of the screen height nothing from
        // these groups renders.
        LOD[] lods = new LOD[3];
        lods[0] = new LOD(0.6f, highDetailRenderers);
        lods[1] = new LOD(0.3f, mediumDetailRenderers);
        lods[2] = new LOD(0.05f, lowDetailRenderers);

        lodGroup.fadeMode = LODFadeMode.CrossFade;
        lodGroup.animateCrossFading = false;
        lods[0].fadeTransitionWidth = 0.05f;
        lods[1].fadeTransitionWidth = 0.1f;
        lods[2].fadeTransitionWidth = 0.3f;
        lodGroup.SetLODs(lods);

        lodGroup.RecalculateBounds();//确保修改后的LOD设置能够正确显示

        lodGroup.enabled = true;
        // Set after RecalculateBounds, so this explicit size replaces the size that call computed
        // from the renderers.
        lodGroup.size = centerToEdgeLength + lodObjectSizeOffset;
    }

    /// <summary>
    /// Does nothing unless isCanSetFoundAndStairsObjActive is set or no foundation child was found.
    /// InitDetailFunction calls it with false.
    /// </summary>
    public void ShowOrHideFoundAndStairs(bool isShow)
    {
        if (!isCanSetFoundAndStairsObjActive)
        {
            return;
        }
        if (foundAndStairsObj != null)
        {
            if (isShow)
            {
                foundAndStairsObj.SetActive(true);
            }
            else
            {
                foundAndStairsObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each enable starts a fresh delayed bounds check, so re-enabling a ground model re-adds the
    /// bounds that OnDisable removed.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(DelayCreateBound());
    }

    /// <summary>
    /// Rotation runs on every frame. The ground snapping and teleport placement below wait until
    /// the local player is known and its MirrorPlayer has finished loading.
    /// </summary>
    void Update()
    {
        if (isAutoRotate && isRotate)
        {
            transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);//左右旋转
        }

        if (PlayerRolesMaster.Ins.localPlayer == null)
        {
            return;
        }
        // The frame that first finds the local player only caches it and returns, so the position
        // work starts on the next frame.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }

        if (mirrorPlayer != null && mirrorPlayer.isLoading)
        {
            return;
        }

        // Templates whose prefab name, with "(Clone)" stripped, is in GroundModelNames are never
        // snapped to the ground.
        if (!GameStart.GroundModelNames.Contains(gameObject.name.Replace("(Clone)", "")))
        {
            UpdateSpaceObjPos();          
        }       

        if (teleportEnterObj == null)
        {
            return;
        }

        if (!isNeedUpdateTeleportPos)
        {
            return;
        }

        // Casts down from y 10000 against layer 3 only (mask value 8). A hit on a collider tagged
        // Space leaves the object where it is. No hit at all parks it at y -1000.
        RaycastHit hitInfo;
        LayerMask mask = 1 << 3;
        if (Physics.Raycast(new Ray(new Vector3(teleportEnterObj.transform.position.x, 10000, teleportEnterObj.transform.position.z), -Vector3.up), out hitInfo, Mathf.Infinity, mask))
        {
            if (hitInfo.collider.tag != "Space")
            {               
                teleportEnterObj.transform.position = hitInfo.point + Vector3.up * 0.25f;
            }
        }
        else
        {
            teleportEnterObj.transform.position = new Vector3(teleportEnterObj.transform.position.x, -1000f, teleportEnterObj.transform.position.z);
        }
    }

    /// <summary>
    /// Keeps an undeployed template between 4.5 and 500 units above the first layer-3 surface below
    /// it. Example: with a hit at y 10, an origin at y 600 is pulled down to y 510.
    /// </summary>
    void UpdateSpaceObjPos()
    {
        if (isDeployed)
        {
            return;
        }

        RaycastHit hitInfo;

        LayerMask mask = 1 << 3;

        if (Physics.Raycast(new Ray(new Vector3(transform.position.x, 10000, transform.position.z), -Vector3.up), out hitInfo, Mathf.Infinity, mask))
        {
            // Skips hits on this template's own direct child colliders, so it does not snap onto
            // itself.
            if (hitInfo.collider.transform.parent != transform)
            {            
                if (hitInfo.point.y - transform.position.y > spaceGroundOffsetHeight)
                {
                    transform.position = hitInfo.point - Vector3.up * spaceGroundOffsetHeight;
                }
                
                if (transform.position.y - hitInfo.point.y > 500)
                {
                    transform.position = hitInfo.point + Vector3.up * 500;
                }               
            }
        }
    }

    /// <summary>
    /// Tints every listed renderer with one shared new Standard material made from the hex color,
    /// which is given without its leading '#'. It then stores the feature flags, the content root
    /// objects and the space data.
    /// </summary>
    public void SetSpaceTemplateInfo(string spaceName,string colorHtml, bool isSupportPlayMusic, bool isSupportRadioStation,bool isSupportVoiceConference, bool isSupportTips,bool isSupportDonation,bool isSupportTicket, GameObject drawBoardsRoot,GameObject picturesRoot, GameObject spaceObjsRoot,GameObject spaceLightRoot,GameObject customImgRoot, GameObject aiRoleRoot,TemplateData templateData, NewSpaceData newSpaceData,string spaceId = "")
    {
        ColorUtility.TryParseHtmlString("#" + colorHtml, out Color spaceColorHtml);
        Material newMat = new Material(Shader.Find("Standard"));
        newMat.color = spaceColorHtml;

        if (colorMeshRenderersList.Count > 0)
        {
            for (int i = 0; i < colorMeshRenderersList.Count; i++)
            {
                colorMeshRenderersList[i].material = newMat;
            }
        }        

        this.isSupportPlayMusic = isSupportPlayMusic;
        this.isSupportRadioStation = isSupportRadioStation;
        this.isSupportVoiceConference = isSupportVoiceConference;
        this.isSupportTips = isSupportTips;
        this.isSupportDonation = isSupportDonation;
        this.isSupportTicket = isSupportTicket;

        drawBoardsRootObj = drawBoardsRoot;
        picturesRootObj=picturesRoot;
        spaceObjsRootObj = spaceObjsRoot;
        spaceLightRootObj = spaceLightRoot;
        customImgRootObj = customImgRoot;
        AIManagerRootObj = aiRoleRoot;
        this.templateData = templateData;
        this.newSpaceData = newSpaceData;
        this.spaceId = spaceId;

        // Without templateData, RemoveTileCalcPara and SurfaceImageID keep their current values.
        if (templateData != null)
        {
            RemoveTileCalcPara = templateData.RemoveTileCalcPara;
            SurfaceImageID = templateData.SurfaceImageID;
        }       
    }

    /// <summary>
    /// Does the same as the other overload and also stores gameType. It only requests the detection
    /// cube when none exists yet, and the cube is built later in LoadAssetCompletedCallBack.
    /// </summary>
    public void SetSpaceTemplateInfo(string spaceName, string colorHtml, bool isSupportPlayMusic, bool isSupportRadioStation, bool isSupportVoiceConference, bool isSupportTips, bool isSupportDonation, bool isSupportTicket, GameObject drawBoardsRoot, GameObject picturesRoot, GameObject spaceObjsRoot, GameObject spaceLightRoot, GameObject customImgRoot, GameObject aiRoleRoot, TemplateData templateData, NewSpaceData newSpaceData, int gameType,string spaceId = "")
    {
        ColorUtility.TryParseHtmlString("#" + colorHtml, out Color spaceColorHtml);
        Material newMat = new Material(Shader.Find("Standard"));
        newMat.color = spaceColorHtml;
        if (colorMeshRenderersList.Count > 0)
        {
            for (int i = 0; i < colorMeshRenderersList.Count; i++)
            {
                colorMeshRenderersList[i].material = newMat;
                // Applied after the shared material is assigned, so with this flag the parsed hex
                // color is overridden on each renderer.
                if (isCanSetTransparentBase)
                {
                    colorMeshRenderersList[i].material.color = new Color(30f/255f,1,1, 1);
                }
            }
        }

        this.isSupportPlayMusic = isSupportPlayMusic;
        this.isSupportRadioStation = isSupportRadioStation;
        this.isSupportVoiceConference = isSupportVoiceConference;
        this.isSupportTips = isSupportTips;
        this.isSupportDonation = isSupportDonation;
        this.isSupportTicket = isSupportTicket;

        drawBoardsRootObj = drawBoardsRoot;
        picturesRootObj = picturesRoot;
        spaceObjsRootObj = spaceObjsRoot;
        spaceLightRootObj = spaceLightRoot;
        customImgRootObj = customImgRoot;
        AIManagerRootObj = aiRoleRoot;
        this.templateData = templateData;
        this.newSpaceData = newSpaceData;
        this.spaceId = spaceId;
        this.gameType = gameType;

        if (templateData != null)
        {
            RemoveTileCalcPara = templateData.RemoveTileCalcPara;
        }

        Debugger.Log("RemoveTileCalcPara:" + RemoveTileCalcPara);

        if (camViewDetectCubeObj == null)
        {
            string detectObjPath = "CamViewDetectCube";
            AssetMgr.Ins.LoadAsset<GameObject>(detectObjPath, LoadAssetCompletedCallBack);
        }
    }

    /// <summary>
    /// Builds the cube that detects when the camera can see this space. It sizes the cube from the
    /// template's collider times localScale.x, links it to newSpaceData's position, and records it
    /// in GameMgr. newSpaceData must already be set when the load completes.
    /// </summary>
    void LoadAssetCompletedCallBack(UnityEngine.Object obj)
    {
        camViewDetectCubeObj = Instantiate(obj as GameObject);
        camViewDetectCubeObj.name = obj.name;
        camViewDetectCubeObj.transform.parent = PlayerCoordinates.Ins.camViewDetectCubeRoot;//作为检测进入Space的检测体空间容器的子类
        camViewDetectCubeObj.transform.position = transform.position;
        camViewDetectCubeObj.transform.eulerAngles = transform.eulerAngles;
        Vector3 spaceLocalScale = transform.localScale;
        
        float moveOffset = 20;
        if (GetComponent<BoxCollider>() != null)
        {
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            // The box gets 20·√2 ≈ 28.28 added on x and z and 3 on y. A 100×10×100 box at scale 1
            // gives a 128.28×13×128.28 cube.
            double hypotenuseLength = moveOffset * Math.Sqrt(2);
            Vector3 boxColLocalScale = new Vector3((boxCollider.size.x + float.Parse(hypotenuseLength.ToString())),
                (boxCollider.size.y + 3) ,
                (boxCollider.size.z + float.Parse(hypotenuseLength.ToString())));
            camViewDetectCubeObj.transform.localScale = boxColLocalScale * spaceLocalScale.x;
        }
        // Checks run box, then capsule, then sphere, so on a template with several colliders the
        // last match sets the scale. A capsule with radius 10 and height 20 gives 50×20×20. A
        // sphere with radius 10 gives 50 on every axis.
        if (GetComponent<CapsuleCollider>() != null)
        {
            CapsuleCollider boxCollider = GetComponent<CapsuleCollider>();
            float capsuleColRadius = boxCollider.radius;
            float capsuleColHeight = boxCollider.height;
            camViewDetectCubeObj.transform.localScale = new Vector3((capsuleColRadius + 15) * 2, capsuleColHeight, capsuleColRadius * 2) * spaceLocalScale.x;
        }
        if (GetComponent<SphereCollider>() != null)
        {
            float sphereColRadius = GetComponent<SphereCollider>().radius;
            camViewDetectCubeObj.transform.localScale = Vector3.one * (sphereColRadius + 15) * 2 * spaceLocalScale.x;
        }

        CamViewDetectCube cmDetect = camViewDetectCubeObj.GetComponent<CamViewDetectCube>();

        // The position parts are turned to text and parsed with the invariant culture to build the
        // double-precision offset for the cube.
        double x = double.Parse(newSpaceData.posX.ToString(), CultureInfo.InvariantCulture);
        double y = double.Parse(newSpaceData.posY.ToString(), CultureInfo.InvariantCulture);
        double z = double.Parse(newSpaceData.posZ.ToString(), CultureInfo.InvariantCulture);
        Unity.Mathematics.double3 offsetPos = new Unity.Mathematics.double3(x, y, z);
        cmDetect.SetTargetAndOffsetPos(gameObject, Vector3.zero, offsetPos);

        // The list is chosen by isDeployed at the moment the load completes.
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
        
        Renderer camViewDetectCubeRenderer = cmDetect.GetComponent<Renderer>();
        //Space进入摄像机视口才激活，不在视口中则不激活
        if (!GameStart.isMapbox)
        {
            if (ToolMgr.Ins.IsModelInView(UnityEngine.Camera.main, camViewDetectCubeRenderer))
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }       
    }

    /// <summary>
    /// Before destroying a template that the local player is inside, the player is made to exit it.
    /// This needs mirrorPlayer to have been cached by Update whenever this object is
    /// LocalData.currEnterSpaceObj.
    /// </summary>
    public void DestroySelf()
    {
        Debugger.Log("LocalData.isEnterSpace:" + LocalData.isEnterSpace);
        if (LocalData.currEnterSpaceObj != null)
        {
            Debugger.Log("LocalData.currEnterSpaceObj:" + LocalData.currEnterSpaceObj.name);
            if (gameObject == LocalData.currEnterSpaceObj && mirrorPlayer.isEnterSpace)
            {
                mirrorPlayer.PlayerExitSpace(gameObject);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Switches the template into its entered layout: the door is hidden; the enter objects, the
    /// effect and the collider are switched on; and the foundation is hidden if that is allowed.
    /// </summary>
    public void InitDetailFunction()
    {
        if (doorObj != null)
        {
            doorObj.SetActive(false);
        }

        if (enterObjsList.Count > 0)
        {
            for (int i = 0; i < enterObjsList.Count; i++)
            {
                if (!enterObjsList[i].gameObject.activeSelf)
                {
                    enterObjsList[i].gameObject.SetActive(true);
                }
            }
        }

        if (spaceEffectObj != null)
        {
            spaceEffectObj.SetActive(true);
        }

        if (GetComponent<Collider>() != null)
        {
            if (GetComponent<Collider>().enabled == false)
            {
                GetComponent<Collider>().enabled = true;
            }
        }

        // Exit objects are shown before both lists are cleared. After this, neither list can be
        // toggled again.
        if (isNeedRemoveEnterObjsAndExitObjs)
        {
            if (exitObjsList.Count > 0)
            {
                for (int i = 0; i < exitObjsList.Count; i++)
                {
                    if (!exitObjsList[i].gameObject.activeSelf)
                    {
                        exitObjsList[i].gameObject.SetActive(true);
                    }
                }
            }

            enterObjsList.Clear();
            exitObjsList.Clear();
        }

        ShowOrHideFoundAndStairs(false);
    }

    /// <summary>
    /// Changes only objects whose active state differs from the request. An empty list does
    /// nothing.
    /// </summary>
    public void ShowOrHideAllEnterObjs(bool isShow)
    {
        if (enterObjsList.Count > 0)
        {
            for (int i = 0; i < enterObjsList.Count; i++)
            {
                if (isShow)
                {
                    if (!enterObjsList[i].activeSelf)
                    {
                        enterObjsList[i].SetActive(true);
                    }
                }
                else
                {
                    if (enterObjsList[i].activeSelf)
                    {
                        enterObjsList[i].SetActive(false);
                    }
                }
             
            }
        }
    }

    /// <summary>
    /// Same pattern as ShowOrHideAllEnterObjs, applied to the exit objects.
    /// </summary>
    public void ShowOrHideAllExitObjs(bool isShow)
    {
        if (exitObjsList.Count > 0)
        {
            for (int i = 0; i < exitObjsList.Count; i++)
            {
                if (isShow)
                {
                    if (!exitObjsList[i].activeSelf)
                    {
                        exitObjsList[i].SetActive(true);
                    }
                }
                else
                {
                    if (exitObjsList[i].activeSelf)
                    {
                        exitObjsList[i].SetActive(false);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Removes this ground model's tile-exclusion bounds while it is disabled. DelayCreateBound
    /// adds them back three seconds after the next enable.
    /// </summary>
    private void OnDisable()
    {
        if (GameStart.GroundModelNames.Contains(gameObject.name.Replace("(Clone)", "")) && !string.IsNullOrEmpty(spaceId) && MathCalc.customTileBounds.ContainsKey(spaceId))
        {
            MathCalc.customTileBounds.Remove(spaceId);
            Debugger.Log("MathCalc.customTileBounds.Remove " + gameObject.name);
        }
    }

    private void OnDestroy()
    {
        // A cube destroyed before its space (a scene unload destroys both) still leaves GameMgr's lists.
        if (!ReferenceEquals(camViewDetectCubeObj, null))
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

        // Only the list is emptied; the renderers themselves are left untouched.
        if (colorMeshRenderersList.Count > 0)
        {
            colorMeshRenderersList.Clear();
        }
    }

    /// <summary>
    /// Three seconds after enable, for ground models with space data and no entry yet, stores flat
    /// bounds around the template. The bounds are centred on its position, take x and z sizes from
    /// MathCalc.GetObjectBounds, and are 1000 tall. They are also set as the excluder's single
    /// CustomBounds, so the template that runs this last wins there.
    /// </summary>
    IEnumerator DelayCreateBound()
    {
        yield return new WaitForSeconds(3f);

        if (GameStart.GroundModelNames.Contains(gameObject.name.Replace("(Clone)", "")))
        {
            Debugger.Log(gameObject.name + " SpaceTemplate Set bounds");
            if (!MathCalc.customTileBounds.ContainsKey(spaceId) && newSpaceData != null)
            {
                Bounds objectBounds = MathCalc.GetObjectBounds(transform, RemoveTileCalcPara);
                // A zero-size result, such as from an object with nothing to measure, stores
                // nothing, and the check is not retried until the next enable.
                if (objectBounds.size != Vector3.zero)
                {
                    Debugger.Log(gameObject.name + " SpaceTemplate Set bounds:" + objectBounds.ToString());
                    Bounds customBounds = new Bounds(transform.position, new Vector3(objectBounds.size.x, 1000f, objectBounds.size.z));
                    CesiumBoxExcluder.Instance.CustomBounds = customBounds;
                    MathCalc.customTileBounds.Add(newSpaceData.spaceId, customBounds);
                }
            }
        }
    }

    /// <summary>
    /// Passed to every spawned coin and chest. Its removals are what let a non-empty cycle end.
    /// </summary>
    private void OnDestroyTreasureItem(Transform treasure)
    {
        treasureList.Remove(treasure);
    }

    /// <summary>
    /// Every scene other than EditorSpace counts as the world, and only the world spawns treasure.
    /// </summary>
    private void CheckIsWorld()
    {
        if(SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            isWorld = false;
        }
        else
        {
            isWorld = true;
        }
    }
    /// <summary>
    /// Runs once per second until the component is destroyed. Every 60 ticks it picks the party or
    /// normal config from the server, then clamps that config. It then either advances the current
    /// cycle or counts down to a new random spawn of coins and server-registered chests.
    /// </summary>
    public async void SpawnTreasure()
    {
        while (true)
        {
            await UniTask.Delay(1000);

            // Unity's overloaded equality makes a destroyed component compare equal to null, which
            // ends the loop after the template is destroyed.
            if (this == null)
            {
                return;
            }

            if (isWorld == false)
            {
                continue;
            }

            // Templates carrying the runtime editor's ExposeToEditor component never spawn
            // treasure.
            if (GetComponent<Battlehub.RTCommon.ExposeToEditor>() != null)
            {
                continue;
            }

            if (TreasuresPointsRoot == null)
            {
                continue;
            }

            if (TreasuresPoints == null || TreasuresPoints.Length == 0)
            {
                continue;
            }

            getPartyStateTimer += 1;

            // Asks the server whether this space is in a party state, sending the user, session
            // and space ids in the query string. Only a "200" status with data true selects the
            // party config. Any other reply, a failed request or an exception selects the normal
            // config.
            if (getPartyStateTimer >= getPartyStateRate)
            {
                try
                {
                    string url = "https://www.spaceworld.example/api/v1/space/treasure/intoParty?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceid=" + spaceId;
                    using (Network.UnityWebRequest unityWebRequest = Network.UnityWebRequest.Get(url))
                    {
                        unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                        unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        // The auth header value is produced by CommonFunction.RSAEncrypt from the
                        // NetData key fields.
                        unityWebRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                        // Request and wait for the desired page.
                        await unityWebRequest.SendWebRequest().ToUniTask();

                        if (unityWebRequest.result == Network.UnityWebRequest.Result.Success)
                        {
                            SpaceMeetingNetData response = JsonConvert.DeserializeObject<SpaceMeetingNetData>(unityWebRequest.downloadHandler.text);
                            if (response.status == "200")
                            {
                                if (response.data == true)
                                {
                                    currentSpaceConfig = templateData.partySpaceConfig;
                                }
                                else
                                {
                                    currentSpaceConfig = templateData.normalSpaceConfig;
                                }
                            }
                            else
                            {
                                currentSpaceConfig = templateData.normalSpaceConfig;
                            }

                        }
                        else
                        {
                            currentSpaceConfig = templateData.normalSpaceConfig;
                            Debugger.LogError(spaceId + " 开会的通信出错: " + unityWebRequest.error);
                        }
                    }
                }
                catch (Exception e)
                {
                    currentSpaceConfig = templateData.normalSpaceConfig;
                    Debugger.LogError(spaceId + " 开会的通信出现恐怖错误：" + e.Message);
                }              
                // Reset whether or not the request succeeded, so the next poll comes 60 ticks
                // later.
                getPartyStateTimer = 0;
            }

            // Clamps the config: spawn ratio and both timers at least 0, minimum ratio 1 to 9,
            // maximum ratio 2 to 10, chest ratio 0 to 10. An inverted pair such as min 9 and max 2
            // becomes min 9 and max 10. Equal values are kept.
            if (currentSpaceConfig.treasureSpawnRatio < 0)
            {
                currentSpaceConfig.treasureSpawnRatio = 0;
            }
            if (currentSpaceConfig.repeateSpawnTime < 0)
            {
                currentSpaceConfig.repeateSpawnTime = 0;
            }
            if (currentSpaceConfig.zeroTreasureTime < 0)
            {
                currentSpaceConfig.zeroTreasureTime = 0;
            }
            if (currentSpaceConfig.treasureSpawnRatio_Min < 1)
            {
                currentSpaceConfig.treasureSpawnRatio_Min = 1;
            }
            else if (currentSpaceConfig.treasureSpawnRatio_Min > 9)
            {
                currentSpaceConfig.treasureSpawnRatio_Min = 9;
            }
            if (currentSpaceConfig.treasureSpawnRatio_Max < 2)
            {
                currentSpaceConfig.treasureSpawnRatio_Max = 2;
            }
            else if (currentSpaceConfig.treasureSpawnRatio_Max > 10)
            {
                currentSpaceConfig.treasureSpawnRatio_Max = 10;
            }
            if (currentSpaceConfig.treasureSpawnRatio_Min > currentSpaceConfig.treasureSpawnRatio_Max)
            {
                currentSpaceConfig.treasureSpawnRatio_Max = currentSpaceConfig.treasureSpawnRatio_Min + 1;
            }
            if (currentSpaceConfig.chestRatio < 0)
            {
                currentSpaceConfig.chestRatio = 0;
            }
            else if (currentSpaceConfig.chestRatio > 10)
            {
                currentSpaceConfig.chestRatio = 10;
            }

            // A cycle that spawned items ends once treasureList is empty. A cycle that spawned
            // nothing ends after more than zeroTreasureTime ticks. Both reset zeroTreasureTimer.
            if (treasuring)
            {
                if (treasureSpawnCount > 0)
                {
                    if (treasureList.Count <= 0)
                    {
                        zeroTreasureTimer = 0;
                        treasuring = false;
                    }
                }
                else
                {
                    zeroTreasureTimer += 1;
                    if (zeroTreasureTimer > currentSpaceConfig.zeroTreasureTime)
                    {
                        zeroTreasureTimer = 0;
                        treasuring = false;
                    }
                }
            }
            else if (currentSpaceConfig.repeateSpawn || firstSpawn)
            {
                repeateSpawnTimer += 1;
                if (repeateSpawnTimer > currentSpaceConfig.repeateSpawnTime)
                {
                    repeateSpawnTimer = 0;
                    Random ra = new Random();
                    if (ra.Next(1, 11) <= currentSpaceConfig.treasureSpawnRatio)
                    {
                        if (firstSpawn)
                        {
                            firstSpawn = false;
                        }

                        treasuring = true;
                        Debugger.Log(spaceId + " 开始生成宝物！");

                        // The count is drawn from min up to max - 1. With 20 points, min ratio 3
                        // and max ratio 6, this gives min 6 and exclusive max 13, so 6 to 12
                        // items. A max ratio of at most 10 keeps the count at or below the number
                        // of points.
                        int treasuresSpawnMin = (int)(currentSpaceConfig.treasureSpawnRatio_Min * 0.1f * TreasuresPoints.Length);
                        int treasuresSpawnMax = (int)(currentSpaceConfig.treasureSpawnRatio_Max * 0.1f * TreasuresPoints.Length) + 1;
                        Random rd = new Random();
                        treasureSpawnCount = rd.Next(treasuresSpawnMin, treasuresSpawnMax);
                        Debugger.Log(string.Format("宝物实际生成数量：{0}", treasureSpawnCount));

                        await UniTask.Delay(10);

                        List<int> indexList = new List<int>();
                        for (int i = 0; i < TreasuresPoints.Length; i++)
                        {
                            indexList.Add(i);
                        }
                        Random rTemp = new Random();
                        // A Fisher–Yates shuffle of the point indices. Taking the first
                        // treasureSpawnCount indices gives that many distinct random points.
                        for (int i = indexList.Count - 1; i > 0; i--)
                        {
                            int j = rTemp.Next(0, i + 1);
                            int temp = indexList[i];
                            indexList[i] = indexList[j];
                            indexList[j] = temp;
                        }
                        List<Transform> tempTreasurePointsList = new List<Transform>();
                        for (int i = 0; i < treasureSpawnCount; i++)
                        {
                            tempTreasurePointsList.Add(TreasuresPoints[indexList[i]]);
                        }

                        await UniTask.Delay(10);

                        rd = new Random();
                        if (tempTreasurePointsList.Count > 0)
                        {
                            // Each chosen point becomes a chest with probability chestRatio/10.
                            // With ratio 0, every point gets a coin.
                            if (currentSpaceConfig.chestRatio == 0)
                            {
                                coins = tempTreasurePointsList;
                                chests = new List<Transform>();
                            }
                            else
                            {
                                coins = new List<Transform>();
                                chests = new List<Transform>();
                                foreach (Transform treasure in tempTreasurePointsList)
                                {
                                    int random = rd.Next(1, 11);
                                    if (random <= currentSpaceConfig.chestRatio)
                                    {
                                        chests.Add(treasure);
                                    }
                                    else
                                    {
                                        coins.Add(treasure);
                                    }    
                                }
                            }
                        }
                        else
                        {
                            coins = new List<Transform>();
                            chests = new List<Transform>();
                        }

                        await UniTask.Delay(10);

                        // This is the same dictionary object AssetMgr holds, so an asset cached by
                        // one iteration is found by the next.
                        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
                        string coinPath = "CoinItem_Qi";
                        for (int i = 0;i < coins.Count; i++)
                        {
                            if (assetObjsDict.ContainsKey(coinPath))
                            {
                                GameObject go = Instantiate(assetObjsDict[coinPath] as GameObject);
                                Transform transform = go.transform;
                                transform.parent = coins[i];
                                transform.localPosition = Vector3.zero;
                                transform.localEulerAngles = Vector3.zero;
                                // Each coin is initialised with a random integer from -10 to 10
                                // inclusive and the removal callback.
                                go.GetComponent<CoinItem_Qi>().Init(rd.Next(-10, 11), OnDestroyTreasureItem);
                                treasureList.Add(transform);
                            }
                            else
                            {
                                // On a cache miss the coin prefab is loaded through YooAssets and
                                // cached before it is instantiated.
                                AssetHandle assetObj = YooAssets.LoadAssetAsync<GameObject>(coinPath);
                                await assetObj;

                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(coinPath))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(coinPath, assetObj.AssetObject);
                                }

                                GameObject go = Instantiate(assetObjsDict[coinPath] as GameObject);
                                Transform transform = go.transform;
                                transform.parent = coins[i];
                                transform.localPosition = Vector3.zero;
                                transform.localEulerAngles = Vector3.zero;
                                go.GetComponent<CoinItem_Qi>().Init(rd.Next(-10, 11), OnDestroyTreasureItem);
                                treasureList.Add(transform);
                            }
                        }

                        string chestPath = "TreasureBoxItem_Qi";
                        // Each chest is registered with the server first. A failed request or a
                        // non-"200" status only logs an error and skips that point, and that chest
                        // is not added to treasureList.
                        for (int i = 0; i < chests.Count; i++)
                        {
                            string spawnChestViewId = string.Empty;
                            string url = "https://www.spaceworld.example/api/v1/space/treasure/into?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
                            using (Network.UnityWebRequest unityWebRequest = Network.UnityWebRequest.Get(url))
                            {
                                unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                                unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                                unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                unityWebRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                                // Request and wait for the desired page.
                                try
                                {
                                    // A UnityWebRequestException from the await is swallowed, so
                                    // the failure is handled by the result check below and the
                                    // loop moves on to the next chest.
                                    await unityWebRequest.SendWebRequest().ToUniTask();
                                }
                                catch (UnityWebRequestException)
                                {
                                }

                                if (unityWebRequest.result == Network.UnityWebRequest.Result.Success)
                                {
                                    Debugger.Log("生成宝箱的通信成功：" + unityWebRequest.downloadHandler.text);
                                    SpawnChestNetData response = JsonConvert.DeserializeObject<SpawnChestNetData>(unityWebRequest.downloadHandler.text);
                                    if (response.status == "200")
                                    {
                                        Debugger.Log("生成宝箱完全成功：" + response.data.summaryId);
                                        // The server's summary id is the only data passed to the
                                        // chest's Init.
                                        spawnChestViewId = response.data.summaryId;//后面将使用spawnChestViewId对宝箱配置信息动态赋值
                                        if (assetObjsDict.ContainsKey(chestPath))
                                        {
                                            GameObject go = Instantiate(assetObjsDict[chestPath] as GameObject);
                                            Transform transform = go.transform;
                                            transform.parent = chests[i];
                                            transform.localPosition = Vector3.zero;
                                            transform.localEulerAngles = Vector3.zero;
                                            go.GetComponent<ChestItem_Qi>().Init(spawnChestViewId, OnDestroyTreasureItem);
                                            treasureList.Add(transform);
                                        }
                                        else
                                        {
                                            AssetHandle assetObj = YooAssets.LoadAssetAsync<GameObject>(chestPath);
                                            await assetObj;

                                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(chestPath))
                                            {
                                                AssetMgr.Ins.assetObjsDict.Add(chestPath, assetObj.AssetObject);
                                            }

                                            GameObject go = Instantiate(assetObj.AssetObject as GameObject);
                                            Transform transform = go.transform;
                                            transform.parent = chests[i];
                                            transform.localPosition = Vector3.zero;
                                            transform.localEulerAngles = Vector3.zero;
                                            go.GetComponent<ChestItem_Qi>().Init(spawnChestViewId, OnDestroyTreasureItem);
                                            treasureList.Add(transform);
                                        }
                                    }
                                    else
                                    {
                                        Debugger.LogError("生成宝箱时服务器返回代码不成功：" + response.message + "！");
                                    }
                                }
                                else
                                {
                                    Debugger.LogError("生成宝箱时出错: " + unityWebRequest.error);
                                }
                            }
                        }

                        tempTreasurePointsList = null;
                        rd = null;
                        assetObjsDict = null;
                        coinPath = null;
                        chestPath = null;
                    }
                    else
                    {
                        // A failed roll still starts a cycle, but with zero items, so the next
                        // spawn roll only comes after the empty-cycle wait and then the repeat
                        // wait.
                        treasuring = true;
                        treasureSpawnCount = 0;
                        Debugger.Log(spaceId + " Space不生成宝物！");
                    }
                }
            }
        }
    }
}
