/*
 * Process-wide game state held in static fields: startup role flags, PlayerPrefs key names, map
 * position, player control flags, the current space and the spaces around it, the current editing
 * selection, music, and the asset caches. The fields are read and written directly, with no
 * locking or validation, so any order of updates is up to the callers. Its one instance field is
 * reached through ins and holds the base props' product configs.
 */
global using LocalData = MS.LocalData;

using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace MS
{
    /// <summary>
    /// 本地数据：进程内共享的设置和状态（与 LocalDataOther 同类），全部是静态成员。
    /// Files outside namespace MS reach it through the global alias above.
    /// </summary>
    public class LocalData
    {
        #region 启动与网络
        // Startup copies its Mirror role flags here before the resource package starts.
        public static bool isServer = false;
        /// <summary>
        /// Each of the three role flags starts false until Startup copies the real values in.
        /// </summary>
        public static bool isHost = false;
        public static bool isClient = false;

        /// <summary>YooAsset 资源包名；Startup sets the same name again on start.</summary>
        public static string yooAssetPackageName = "WindowsPackage";

        /// <summary>config.txt [TeleportMethod] GoogleMapsTeleport; a missing key counts as true.</summary>
        public static bool isGoogleMapsTeleport = true;

        /// <summary>"pico" loads cached models as asset bundles; any other value loads model files.</summary>
        public static string ReadyModelLoadDevice = "";

        public static GameObject LeftHand;     // VR 左手控制器
        public static GameObject RightHand;    // VR 右手控制器
        #endregion

        #region PlayerPrefs 键名
        /// <summary>
        /// These strings are key names, not stored values. Each one equals its own field name and
        /// is handed to PlayerPrefs to read or write the saved value.
        /// </summary>
        public static string currLongitudePre = "currLongitudePre";
        public static string currLatitudePre = "currLatitudePre";
        public static string currHeightPre = "currHeightPre";
        public static string childLoginWinName = "childLoginWinName";
        public static string currCustomBGMInfoPre = "currCustomBGMInfoPre";
        public static string currSpaceBGMInfoPre = "currSpaceBGMInfoPre";
        #endregion

        #region 位置与地图
        /// <summary>
        /// The address and last longitude and latitude fields are kept as strings and start empty,
        /// not null.
        /// </summary>
        public static string currLocationAddress = "";
        public static string lastLocationAddress = "";
        public static string deliverableAddress = "";
        public static string lastLongitude = "";
        public static string lastLatitude = "";
        /// <summary>
        /// A double3 starts as (0, 0, 0) until it is assigned.
        /// </summary>
        public static double3 lastLocation;     // 经度、纬度、高度
        public static string currPlayerNationalFlagPre = "";   // 玩家国旗（国家名）

        public static bool isLoadComplete = false;       // 地图加载完成
        public static bool isRaySetDropPos = false;      // 用户位置初始化完成
        public static bool isFirstLoadPlayerMapsScene = true;
        public static bool isActiveMapBoxInputField = false;
        public static bool isStartDetectPlayerPos = false;
        #endregion

        #region 玩家
        /// <summary>
        /// currPlayer is null until assigned. The last position and rotation fields are Vector3
        /// values, so later movement of the player does not change them.
        /// </summary>
        public static Transform currPlayer;
        public static Vector3 playerLastPos;
        public static Vector3 playerLastRot;
        public static Vector3 camMainLastPos;
        public static Vector3 camMainLastEuler;

        public static bool isCanCtrlUser = true;           // 是否允许玩家移动
        public static bool isOtherInterac = false;         // 是否处于与NPC等的交互状态
        public static bool isCanDoubleClick = true;
        public static bool isAllowUseFlyMode = true;
        public static bool isCanSwitchPlayerState = true;
        public static bool isMove = false;                 // 计时线程据此增加积分
        public static bool isSitDown = false;
        public static bool isPlayDanceAnim = false;
        public static bool isHasAvatar = false;
        public static bool isFullScreen = false;
        public static bool isLoading = false;
        public static bool isClickObject = false;

        /// <summary>Clip names that end a group dance; a dance stops only on a listed name.</summary>
        public static string[] eachGroupDanceAnimEndNameArr = new string[0];

        /// <summary>
        /// These scene references become equal to null under Unity's check once their object is
        /// destroyed, so test them before each use.
        /// </summary>
        public static GameObject currTargetObj;
        public static GameObject currApproachAiPlayerObj;
        public static GameObject currEnterElevatorObj;
        public static int LeftAICallTimes = 0;             // AI 剩余调用次数
        #endregion

        #region 场景与界面
        /// <summary>"GROUND", "EDITORSPACE", "WATER" or "Texas Poker".</summary>
        public static string currSceneName = "GROUND";
        /// <summary>
        /// currUIType holds the enum's default value until it is set, and gameType starts at 0.
        /// </summary>
        public static UIType currUIType;
        public static int gameType = 0;
        #endregion

        #region 寻宝与问答
        /// <summary>
        /// All five quest flags start false.
        /// </summary>
        public static bool isStartGroundTreasHunt = false;
        public static bool isLookForNPC_WiseMan = false;
        public static bool isOpenTreasure = false;
        public static bool isStartAnswerQuest = false;
        public static bool isCompleteAnswerQuest = false;
        #endregion

        #region 空间（空岛）
        /// <summary>
        /// The space text fields start as empty strings rather than null, so concatenating or
        /// comparing them does not throw.
        /// </summary>
        public static string currSpaceId = "";
        public static string currTransmitSpaceId = "";
        public static string currSpaceName = "";
        public static string currSpaceDescription = "";
        public static string currSpaceAddress = "";
        public static string currSpaceCountry = "";
        public static string currEditSpaceName = "";
        public static string currSpaceTemplateColorHtml = "";
        public static string currSpaceTemplateBaseMaterialName = "";
        public static int testCreatedSpaceID = 0;

        /// <summary>
        /// These two NewSpaceData references stay null until assigned, unlike currTemplateData,
        /// which starts as an empty instance.
        /// </summary>
        public static NewSpaceData currNewSpaceData;
        public static NewSpaceData currReEditNewSpaceData;
        public static TemplateData currTemplateData = new TemplateData();   // a visitor entering a space fills its lists (MirrorPlayer.PlayerEnterSpace)
        public static ResumeData currEditSpaceResumeData;
        public static List<TemplateData> templatesDataList = new List<TemplateData>();

        /// <summary>
        /// The space object references and the thumbnail texture are null until set, and
        /// createSpaceThumbType starts as None.
        /// </summary>
        public static GameObject currEnterSpaceObj;
        public static GameObject currCreatedSpaceObj;
        public static Vector3 spaceCreatePos;
        public static CreateSpaceThumbType createSpaceThumbType = CreateSpaceThumbType.None;
        public static Texture2D spaceThumbTexture2D;

        // 空间内物体的根节点
        public static GameObject drawBoardsRoot;
        /// <summary>
        /// Each space built by MirrorPlayer gets its own roots of these kinds. These static fields
        /// hold only the set that is assigned here.
        /// </summary>
        public static GameObject picturesRoot;
        public static GameObject spaceObjsRoot;
        public static GameObject spaceLightRoot;
        public static GameObject customImgRoot;
        public static GameObject AIManagerRoot;

        // 周围的空间：key 为 spaceId
        public static List<string> currAroundSpacesIdList = new List<string>();
        /// <summary>
        /// In allAroundSpacesDict an id is added with a null value before its request is sent, and
        /// the value is filled in only if the request succeeds. A failed fetch therefore leaves a
        /// null entry, so check values for null before use.
        /// </summary>
        public static Dictionary<string, GameObject> allAroundSpacesDict = new Dictionary<string, GameObject>();
        public static Dictionary<string, GameObject> currNewDeployedSpacesIdDict = new Dictionary<string, GameObject>();
        public static Dictionary<string, GameObject> currUndeployedSpacesIdDict = new Dictionary<string, GameObject>();

        /// <summary>
        /// The space flags all start false, except isCanUpdateAroundSpaces_Objs, which starts true.
        /// </summary>
        public static bool isEnterSpace = false;
        public static bool isReEditSpace = false;
        public static bool isNeedCreateSpace = false;
        public static bool isEndDragSpace = false;
        public static bool isTouchOtherSpace = false;
        public static bool isCurrSpaceAdministrators = false;   // 是否为当前空间的管理员
        public static bool isCanUpdateAroundSpaces_Objs = true;
        public static bool isLoadObjFinished = false;

        // 空间功能开关，来自空间模板
        public static bool isSupportTips = false;
        public static bool isSupportDonation = false;
        public static bool isSupportTicket = false;
        public static bool isSupportPlayMusic = false;
        public static bool isSupportRadioStation = false;
        public static bool isSupportVoiceConference = false;

        /// <summary>
        /// The space data of the spaces around the player, keyed by spaceId (GameMgr keeps them).
        /// </summary>
        public static Dictionary<string, NewSpaceData> GetTempSpaceDatasDict()
        {
            // Returns GameMgr's dictionary itself, not a copy. MirrorPlayer clears and refills it
            // on each around-space update, so a caller holding it sees those changes.
            return GameMgr.Ins.currAroundSpacesDataDict;
        }
        #endregion

        #region 编辑中的物体
        /// <summary>
        /// The selection references stay null until the editor assigns them.
        /// </summary>
        public static GameObject currSelectedObj;
        public static GameObject lastSelectedObj;
        public static GameObject currSelecFloorTemplObj;
        public static GameObject currSelectAddImgFrame;
        public static Material currSelectedVideoMat;
        /// <summary>"LocalPicture" or "NFTPicture".</summary>
        public static string currSelectedArtPictType = "";
        public static PictDescribeAndUrlData currPictDescribeAndUrlData;
        /// <summary>
        /// These two start as empty instances, so callers can set their fields without a null
        /// check.
        /// </summary>
        public static PutFloorOnGridData putFloorOnGridData = new PutFloorOnGridData();
        public static UploadFileInfo uploadFileInfo = new UploadFileInfo();
        public static bool isSearchVideoSuccessed = false;

        // 默认图片、视频的资源名（YooAsset 包中的 Sprite）
        public static string[] defaultSpritesNames = new string[0];
        /// <summary>
        /// The name arrays start empty, not null, so loops over them run zero times until they are
        /// filled.
        /// </summary>
        public static string[] defaultVideoNames = new string[0];
        #endregion

        #region 音乐
        public static string[] groundBGMsName = new string[0];
        public static string[] underwaterBGMsName = new string[0];
        /// <summary>
        /// currBGMsIndex starts at 0, the first entry of a BGM name array once that array is
        /// filled.
        /// </summary>
        public static int currBGMsIndex = 0;
        public static string startBGMInfo = "";
        public static bool isStopEditSpaceMusic = false;
        /// <summary>
        /// Both clip dictionaries start empty.
        /// </summary>
        public static Dictionary<string, AudioClip> bGMClipDict = new Dictionary<string, AudioClip>();
        public static Dictionary<string, AudioClip> currSpaceMusicAudioClipsDict = new Dictionary<string, AudioClip>();
        public static List<string> defaultRadioUrlsList = new List<string>();
        #endregion

        #region 缓存池与管理组件
        // 容量以字节计（与文件大小 fileSize 同单位）
        public static ModelPrefabsCachePool modelPrefabsCachePool = new ModelPrefabsCachePool(1024UL * 1024 * 1024);
        /// <summary>
        /// Like the model pool, this pool is given 1024 × 1024 × 1024 = 1,073,741,824 bytes (1
        /// GiB). The UL suffix makes the whole product a ulong.
        /// </summary>
        public static AssetBundleCachePool assetBundlePrefabsCachePool = new AssetBundleCachePool(1024UL * 1024 * 1024);

        /// <summary>AssetBundle 下载记录（按文件名）。</summary>
        public static AssetBundleDownloadLoad AssetBundleDownloadLoadCom = new AssetBundleDownloadLoad();

        /// <summary>
        /// The backing field for the property below. It is null until the first get or set.
        /// </summary>
        private static GlobalObjectInWorldManager globalObjectInWorldManagerCom;
        /// <summary>The scene's GlobalObjectInWorldManager, looked up on first use.</summary>
        public static GlobalObjectInWorldManager GlobalObjectInWorldManagerCom
        {
            get
            {
                // Unity's null check is also true for a destroyed component, so after the manager
                // is destroyed the next read searches the scene again. If no manager exists, every
                // read repeats the search and returns null.
                if (globalObjectInWorldManagerCom == null)
                {
                    globalObjectInWorldManagerCom = Object.FindObjectOfType<GlobalObjectInWorldManager>();
                }
                return globalObjectInWorldManagerCom;
            }
            // Assigning a value skips the search, and assigning null makes the next read search
            // again.
            set { globalObjectInWorldManagerCom = value; }
        }

        /// <summary>Instance data: the product configs of the base props.</summary>
        public static LocalData ins = new LocalData();
        /// <summary>
        /// The only instance field. Reach it through ins, because every other member is static.
        /// </summary>
        public ProductConfigs productConfigs = new ProductConfigs();
        #endregion
    }

    /// <summary>
    /// AssetBundle 下载状态：准备下载、开始下载和下载失败的文件名。
    /// </summary>
    public class AssetBundleDownloadLoad
    {
        /// <summary>
        /// These are plain lists, so the same file name can be added more than once, and each
        /// Contains check walks the whole list.
        /// </summary>
        public List<string> readyDownloadList = new List<string>();
        public List<string> startDownloadList = new List<string>();
        public List<string> failedDownloadList = new List<string>();
    }

    /// <summary>
    /// 基础道具的产品配置列表。
    /// </summary>
    public class ProductConfigs
    {
        /// <summary>
        /// Starts as an empty list, so lookups find nothing until configs are added.
        /// </summary>
        public List<ProductConfig> productConfigs = new List<ProductConfig>();
    }

    /// <summary>
    /// Pairs an object name with its product id.
    /// </summary>
    public class ProductConfig
    {
        public string objectName;
        public int productId;
    }
}
