/*
 * Holds the program-wide constants and a few writable static settings, and defines a small record
 * for one custom building placed by latitude and longitude. The slash-prefixed API paths here have
 * no host, so callers must join them to a server base, while the later endpoint strings are
 * already full URLs. The building record turns its coordinate string into a Mapbox
 * latitude/longitude and a tile id, using the shared CurrentZoom.
 */
using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine;

public class ConstDef
{
    public const string ResourceServerUrl = "https://www.geoverse.example";
    public const string ZoomTokenServer = "http://tokenservice.example:4000";
    /// <summary>
    /// Returns the persistent data folder on each read, so files saved here survive restarts rather
    /// than living in a temporary folder.
    /// </summary>
    public static string DownloadTempFilePath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    public const string WebSocketServerAddr = "ws://127.0.0.1:9527/";
    /// <summary>
    /// These four entries begin with a slash and carry no host, so a caller has to put a server
    /// address in front of them.
    /// </summary>
    public const string ModelQueryAPI = "/api/v1/upload3d/publish";
    public const string ImageQueryAPI = "/api/v1/upload/image/query";
    public const string ModelDownloadAPI = "/api/v1/upload3d/publish/download";
    public const string ImageDownloadAPI = "/api/v1/upload/image";

    public const string AssetServerUrl = "https://game.geoverse.example:19528/game";    //资源服务器地址
    public const string FlyModeGameObjectName = "PlayerFly";
    public const string RunModeGameObjectName = "PlayerRun";
    /// <summary>
    /// Static and writable: any change affects tile ids that CustomSingleBuilding computes
    /// afterwards, and that code casts it to int, so 1.9 becomes zoom 1.
    /// </summary>
    public static float CurrentZoom = 1f;
    public static bool IsDestroyMode = false;//是否销毁建筑模式

    #region 大模型API
    //将本地文档上传至服务器并保存的接口
    public const string AITrainAPI = "/api/v1/game/ai/train";
    //大模型问答交互的接口
    public const string AISearchAPI = "/api/v1/game/ai/prompt";
    //获取文件列表接口
    public const string AIGetFiles = "/api/v1/game/ai/docs";
    //保存自定义瓦片接口
    public const string SaveCustomTiles = "/api/v1/game/tile";

    public const string ZoomMeetingAPI = "/api/v1/game/meeting/zoom";
    #endregion

    #region 登入
    /// <summary>
    /// Writable global login choice, starting as platform login.
    /// </summary>
    public static LoginType loginType = LoginType.PlatformLogin;
    #endregion
    public const string Fly = "Fly";
    public const string Run = "Run";
    public const string AICallCheck = "/api/v1/game/editor/space/callcheck";
    public const string AICallAdd = "/api/v1/game/editor/space/calladd";


    //判断是否运行全局物体NPC逻辑的最低距离
    public const float ExtendValue = 30f;
    //飞行模式下（空间外）低于此高度会被抬到此高度之上
    public const float setSpaceHeight = 50f;
    /// <summary>
    /// Plain static flags shared by every reader; nothing in this class resets them, so whoever
    /// sets one must clear it.
    /// </summary>
    public static bool IsEnterFortuneWheelSpace = false;
    public static bool IsEnterFortuneWheelSpaceWalkMode = false;
    public const string GoogleAPIKey = "YOUR_GOOGLE_API_KEY";
    public const string ChatgptKey = "YOUR_OPENAI_API_KEY";

    public const int MiniBoundsX = 10;
    public const int MiniBoundsZ = 10;
    public static bool IsRaceMode = false;

    /// <summary>
    /// Three comma-separated numbers kept as one string; readers must split and parse it
    /// themselves.
    /// </summary>
    public const string FortuneWheelSpaceValue = "36.066135,120.38401,9.995888";

    /// <summary>
    /// Unlike the relative paths above, these entries already hold scheme and host and can be
    /// requested as they are.
    /// </summary>
    public const string PlayerScanRange_GlobalObjects = "https://www.geoverse.example/api/v1/game/editor/material/materialRangeMeters";
    public const string AddObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/addInfo";
    public const string DeleteObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/deleteInfo";
    public const string UpdateObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/updateInfo";
    public const string GetSrvPlayerNearbyGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchInfo";
    public const string GetMyDeployedGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchUserInfo";
    public const string GetAllPlayersDeployedGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchAllUsersInfo";


    public const string SaveCoinUrl = "https://www.geoverse.example/api/v1/game/treasure/coin";
    public const string GenerateChestUrl = "https://www.geoverse.example/api/v1/space/treasure/into";
    public const string OpenChestUrl = "https://www.geoverse.example/api/v1/space/treasure/open";
    public const string TreasureListUrl = "https://www.geoverse.example/api/v1/space/treasure/bag";
    public const string SpacePartyUrl = "https://www.geoverse.example/api/v1/space/treasure/intoParty";




}

public class CustomSingleBuilding
{

    public string BuildingName { get; set; }
    public string StrLatLng { get; set; }
    public string PrefabPath { get; set; }

    public string GltfUrl { get; set; }
    public byte[] GltfBytes { get; set; }


    /// <summary>
    /// Starts as (1, 1) but is overwritten on every LatLng read, so that start value is never
    /// returned.
    /// </summary>
    private Vector2d _latLng = Vector2d.one;
    public Vector2d LatLng
    {
        get
        {
            // Parses StrLatLng again on each access, so edits to StrLatLng show up here at once; a
            // null or badly formed string is passed to the Mapbox parser unchecked.
            _latLng = Mapbox.Unity.Utilities.Conversions.StringToLatLon(StrLatLng);
            return _latLng;
        }
    }
    /// <summary>
    /// Empty means not yet computed; the first read fills it and later reads return the cached
    /// text.
    /// </summary>
    private string _unwrappedTileId = string.Empty;
    public string UnwrappedTileId
    {
        get
        {
            if (string.IsNullOrEmpty(_unwrappedTileId))
            {
                // Computed once, from the position and zoom at the first read; later changes to
                // StrLatLng or CurrentZoom do not refresh this cached id. LatLng.x goes in as
                // latitude and LatLng.y as longitude.
                _unwrappedTileId = Mapbox.Unity.Utilities.Conversions.LatitudeLongitudeToTileId(LatLng.x, LatLng.y, (int)ConstDef.CurrentZoom).ToString();
            }
            return _unwrappedTileId;
        }
    }
}
