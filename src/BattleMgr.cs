/*
 * Runs the battle modes and address teleports for both the local client and the server. Online
 * battles keep their shared state in Mirror SyncVars: the start flag, remaining seconds, player
 * and camp counts and kill sums. Clients change these through Commands that need no authority, and
 * lists and dictionaries that are not SyncVars are copied to clients by paired Cmd and Rpc calls.
 * Offline battles run locally: StartOfflineBattle resets the level and counters, a countdown
 * coroutine leads into a coroutine that spawns a ring of enemies, and FixedUpdate advances
 * whichever timer gameBattleType selects. Teleports geocode a typed address through Mapbox or the
 * Google geocoding and elevation services, then either fly the Cesium camera to far places or
 * tween the camera and player to near ones, and their completion callbacks restore the control
 * flags and call OpenPlayGameUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AtmosphericHeightFog;
using AYellowpaper.SerializedCollections;
using CesiumForUnity;
using DG.Tweening;
using LorriRo;
using Mapbox.Geocoding;
using Mapbox.Unity;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Mirror;
using MS;
using Newtonsoft.Json;
using ThirdPersonCamera;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Works as a scene singleton reached through Ins. Server-side Commands write the SyncVars, and the
/// plain fields hold each client's local copy of timers, lists and offline enemies.
/// </summary>
public class BattleMgr : NetworkBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake becomes the one every other script reaches.
    /// </summary>
    public static BattleMgr Ins;
    /// <summary>
    /// Chooses which timer FixedUpdate advances; both Stop methods put it back to None, which makes
    /// FixedUpdate do nothing.
    /// </summary>
    public GameBattleType gameBattleType;
    /// <summary>
    /// The local player's transform, cached by Update from PlayerRolesMaster. Most battle entry
    /// points return early while it is still null.
    /// </summary>
    public Transform player;
    PlayerGameController playerGameController;
    WarjetController warjetController;
    MirrorPlayer mirrorPlayer;
    public Transform bulletsContainer;

    /// <summary>
    /// Local flag that gates FixedUpdate. It is separate from syncStartBattle, which is the server
    /// copy shared by all clients.
    /// </summary>
    public bool isStartBattle;
    public WaypointsTool waypointsTool;
    public HeightFogGlobal heightFogGlobal;

    /// <summary>
    /// Set true by the first player to join (AddOnlineBattlePlayer) and false when the countdown
    /// reaches zero. OpenPlayGameUI refuses to put the player into a warjet while it is false.
    /// </summary>
    [SyncVar]
    public bool syncStartBattle;
    /// <summary>
    /// Fraction of the current second, pushed to the server every physics step so that a client
    /// starting later (StartOnlineBattle) resumes mid-second instead of from zero.
    /// </summary>
    [SyncVar]
    public float syncOneSecondTime;
    /// <summary>
    /// Local accumulator of elapsed time; one whole second is taken off currOnlineBattleTime each
    /// time it passes 1.
    /// </summary>
    public float currOnlineBattleOneSecondTime;
    /// <summary>
    /// Remaining online battle seconds, counting down from maxOnlineBattleTime to 0.
    /// </summary>
    public int currOnlineBattleTime;
    /// <summary>
    /// Server copy of the remaining seconds, which late starters adopt in StartOnlineBattle.
    /// </summary>
    [SyncVar]
    public int syncOnlineBattleTime;

    /// <summary>
    /// Number of players in the online battle, never let below 0. Zero tells AddOnlineBattlePlayer
    /// that the next joiner is first and must start the clock.
    /// </summary>
    [SyncVar]
    public int syncBattlePlayersCount = 0;
    /// <summary>
    /// Sent with the UpdateLocationInfo event at each far teleport; the reset methods clear it.
    /// </summary>
    [SyncVar]
    public string syncOnlineBattleLocation;
    [Header("联网对战相关数据变量")]
    public List<string> onlineBattlePlayerName_CampsList = new List<string>();
    /// <summary>
    /// Battle stats keyed by user id. Offline mode writes into the same dictionary through the
    /// Offline helper methods.
    /// </summary>
    public SerializedDictionary<string, BattlePlayerData> onlineBattlePlayerDatasDict = new SerializedDictionary<string, BattlePlayerData>();
    /// <summary>
    /// Keyed by the same "name_camp" strings as onlineBattlePlayerName_CampsList; a disconnect
    /// removes the entry.
    /// </summary>
    public SerializedDictionary<string, GameObject> battlePlayerItemsDict = new SerializedDictionary<string, GameObject>();
    public SerializedDictionary<string, GameObject> playerMapWarjetsIconDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Player objects on the local player's side. When the countdown ends, each has its name and HP
    /// colour reset and its missile lock cleared.
    /// </summary>
    public List<GameObject> ourSidePlayersList = new List<GameObject>();
    public List<GameObject> enemyPlayersList = new List<GameObject>();

    /// <summary>
    /// Used with syncCampTwoPlayersCount to balance teams: AddOnlineBattlePlayer puts a newcomer on
    /// the side that is not larger.
    /// </summary>
    [SyncVar]
    public int syncCampOnePlayersCount = 0;
    [SyncVar]
    public int syncCampTwoPlayersCount = 0;
    /// <summary>
    /// Team kill totals, only ever raised by one through the Add commands and zeroed by the resets.
    /// </summary>
    [SyncVar]
    public int syncCampOneKillSum = 0;
    [SyncVar]
    public int syncCampTwoKillSum = 0;
    /// <summary>
    /// Starting value of the online countdown in seconds: 330 seconds shows as 5:30.
    /// </summary>
    int maxOnlineBattleTime = 330;

    int maxOfflineBattleTime =330;
    [Space()]
    [Header("人机对战相关数据变量")]
    public float currOfflineBattleOneSecondTime;
    /// <summary>
    /// Whole seconds elapsed in the current offline battle, shown by UIPlayGame.
    /// </summary>
    public int currOfflineBattleTime;
    public float oneSecondTime;
    /// <summary>
    /// Level whose wave spawns next. It starts at 1, is raised by IECreateEnemys once a wave is
    /// chosen, and is capped at the length of the enemy count table. A value of 2 or more makes
    /// CreateOfflineBattleEnemys offer continue-or-quit instead of spawning.
    /// </summary>
    public int offlineBattleLevel = 1;
    public string offlineBattleLocation;
    /// <summary>
    /// Radius of the spawn ring around the player in world units.
    /// </summary>
    float enemySpawnDist = 1400;
    /// <summary>
    /// How far above the player the waypoints tool is moved for each wave.
    /// </summary>
    float waypointsHeightOffset = 100;
    GameObject playerMapWarjetObj;
    /// <summary>
    /// Seconds of "enemies coming" countdown before the first wave. It is set to 0 after that wave,
    /// so later waves skip the countdown, and both Start and Stop set it back to 3.
    /// </summary>
    int createEnemyCountdown = 3;
    /// <summary>
    /// Enemies still in play, keyed by string id. While it is non-empty, CreateOfflineBattleEnemys
    /// will not spawn a new wave.
    /// </summary>
    public SerializedDictionary<string, GameObject> offlineBattleAliveEnemysDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Enemy battle stats kept for the ranking panel; cleared together with the alive enemies on
    /// stop.
    /// </summary>
    public SerializedDictionary<string, BattlePlayerData> offlineBattleEnemyDatasDict = new SerializedDictionary<string, BattlePlayerData>();
    /// <summary>
    /// Running counter for enemy ids. It is raised before each spawn, so the first id is 1, and ids
    /// stay unique across waves until the battle is stopped.
    /// </summary>
    int enemyId;

    public SerializedDictionary<string, Sprite> airplaneIconsDict = new SerializedDictionary<string, Sprite>();

    /// <summary>
    /// Destination of the last far teleport as longitude, latitude and height. It starts as all
    /// zeros, is compared with a new destination to decide whether custom buildings must be
    /// cleared, and is read again when the flight finishes.
    /// </summary>
    double3 toLocation;
    /// <summary>
    /// Raised with toLocation each time a Cesium flight completes.
    /// </summary>
    public event EventHandler<double3> FlyToPlaceEvent;
    string currAddress;

    /// <summary>
    /// One reusable Mapbox forward-geocode request; its Query is replaced before every lookup.
    /// </summary>
    ForwardGeocodeResource _resource;
    Vector2d _coordinate;
    private bool _hasResponse;
    /// <summary>
    /// Sets the singleton, finds the scene's height fog for teleports to switch off and on, and
    /// creates the geocode request object.
    /// </summary>
    private void Awake()
    {
        Ins = this;
        heightFogGlobal = FindAnyObjectByType<HeightFogGlobal>();
        _resource = new ForwardGeocodeResource("");
    }
    /// <summary>
    /// Only runs Mirror's base server start-up.
    /// </summary>
    public override void OnStartServer()
    {
        base.OnStartServer();
    }
    #region 联网对战开始, 对战时间同步
    /// <summary>
    /// requiresAuthority = false lets any client call this; it runs on the server, and the SyncVar
    /// write then reaches every client.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetCurrOneSecondTime(float currOneSecondTime)
    {
        syncOneSecondTime = currOneSecondTime;
    }

    /// <summary>
    /// Receives the remaining seconds from whichever client is ticking the countdown.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetCurrGameTime(int currGameTime)
    {
        syncOnlineBattleTime = currGameTime;
    }
    #endregion  联网对战开始
    #region 联网对战倒计时00-5:00完成初始
    /// <summary>
    /// Server write of the shared start flag; called with true by the first joiner and with false
    /// when time runs out.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetBoolStartBattle(bool isStartBattle)
    {
        syncStartBattle = isStartBattle;
    }
    #region 联网对战人数增减

    /// <summary>
    /// Raised once per join at the end of AddOnlineBattlePlayer.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAddBattlePlayersCount()
    {
        syncBattlePlayersCount = syncBattlePlayersCount + 1;
    }
    /// <summary>
    /// Lowers the count but keeps it at zero or above: with a count of 0 the decrement gives -1,
    /// which is put back to 0.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdReduceBattlePlayersCount()
    {
        syncBattlePlayersCount = syncBattlePlayersCount - 1;
        if (syncBattlePlayersCount <= 0)
        {
            syncBattlePlayersCount = 0;
        }
    }
    #endregion 联网对战人数增减
    #region 联网对战地点
    /// <summary>
    /// Stores the online location on the server; SetBattleLocation below is the offline counterpart
    /// and stays local.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetBattleLocation(string battleLocation)
    {
        syncOnlineBattleLocation = battleLocation;
    }
    /// <summary>
    /// Local only and not replicated; ResetBattleData clears it.
    /// </summary>
    public void SetBattleLocation(string battleLocation)
    {
        offlineBattleLocation = battleLocation;
    }
    #endregion
    #region 联网对战A,B阵营人数增减
    /// <summary>
    /// Camp one count used for team balancing. It is kept at zero or above like the total, and the
    /// Set variant overwrites it outright.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAddCampOnePlayersCount()
    {
        syncCampOnePlayersCount = syncCampOnePlayersCount + 1;
    }
    [Command(requiresAuthority = false)]
    public void CmdReduceCampOnePlayersCount()
    {
        syncCampOnePlayersCount = syncCampOnePlayersCount - 1;
        if (syncCampOnePlayersCount <= 0)
        {
            syncCampOnePlayersCount = 0;
        }
    }
    [Command(requiresAuthority = false)]
    public void CmdSetCampOnePlayersCount(int count)
    {
        syncCampOnePlayersCount = count;
    }

    /// <summary>
    /// Camp two uses the same add, floored-reduce and set rules as camp one.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAddCampTwoPlayersCount()
    {
        syncCampTwoPlayersCount = syncCampTwoPlayersCount + 1;
    }
    [Command(requiresAuthority = false)]
    public void CmdReduceCampTwoPlayersCount()
    {
        syncCampTwoPlayersCount = syncCampTwoPlayersCount - 1;
        if (syncCampTwoPlayersCount <= 0)
        {
            syncCampTwoPlayersCount = 0;
        }
    }
    [Command(requiresAuthority = false)]
    public void CmdSetCampTwoPlayersCount(int count)
    {
        syncCampTwoPlayersCount = count;
    }

    /// <summary>
    /// Resets every shared battle value on the server. The two collections are not SyncVars, so
    /// each is cleared on the server and then by an Rpc on every client; the countdown's end relies
    /// on this.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdResetBattleData()
    {
        Debugger.Log("CmdResetBattleData");

        syncOnlineBattleTime = 0;
        syncStartBattle = false;

        syncBattlePlayersCount = 0;
        syncCampOnePlayersCount = 0;
        syncCampTwoPlayersCount = 0;
        syncCampOneKillSum = 0;
        syncCampTwoKillSum = 0;
        syncOnlineBattleLocation = "";
        onlineBattlePlayerName_CampsList.Clear();
        RpcClearOnlineBattlePlayerName_CampsList();

        onlineBattlePlayerDatasDict.Clear();
        RpcClearOnlineBattlePlayerDatasDict();
    }

    /// <summary>
    /// Client half of the name list reset sent by CmdResetBattleData.
    /// </summary>
    [ClientRpc]
    public void RpcClearOnlineBattlePlayerName_CampsList()
    {
        onlineBattlePlayerName_CampsList.Clear();
    }

    #endregion 联网对战A,B阵营人数增减
    #region 联网对战A,B阵营击杀数增减
    /// <summary>
    /// Adds one kill to a camp's total; each call is one kill.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAddCampOneKillSum()
    {
        syncCampOneKillSum = syncCampOneKillSum + 1;
    }
    [Command(requiresAuthority = false)]
    public void CmdAddCampTwoKillSum()
    {
        syncCampTwoKillSum = syncCampTwoKillSum + 1;
    }
    #endregion 联网对战A,B阵营击杀数增减

    /// <summary>
    /// Clears only the offline location; online state is reset by CmdResetBattleData.
    /// </summary>
    public void ResetBattleData()
    {
        offlineBattleLocation = "";
    }
    #endregion 联网对战倒计时00-5:00完成初始
    /// <summary>
    /// Runs every frame, but only looks up the player while the cached transform is null.
    /// </summary>
    private void Update()
    {
        #region 玩家获取相关组件
        // Unity's null check is also true after the object is destroyed, so a replaced local
        // player is found again on a later frame.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;

            if (player != null)
            {
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer = player.GetComponent<MirrorPlayer>();
                }

                if (player.GetComponent<PlayerGameController>() != null)
                {
                    playerGameController = player.GetComponent<PlayerGameController>();
                }

                if (player.GetComponent<WarjetController>() != null)
                {
                    warjetController = player.GetComponent<WarjetController>();
                }
            }
        }
        #endregion 玩家获取相关组件
    }

    /// <summary>
    /// Calls DestroyBulletsCollider on every enemy still in the alive dictionary; each entry is
    /// expected to carry an EnemyCtrl.
    /// </summary>
    public void DestroyEnemysBulletsCollider()
    {
        #region 销毁所有未被摧毁的敌机子弹,控制碰撞层级
        if (offlineBattleAliveEnemysDict.Count > 0)
        {
            foreach (var enemyObj in offlineBattleAliveEnemysDict)
            {
                enemyObj.Value.GetComponent<EnemyCtrl>().DestroyBulletsCollider();
            }
        }
        #endregion 销毁所有未被摧毁的敌机子弹,控制碰撞层级
    }

    /// <summary>
    /// Advances the battle clock on the physics step and only while a battle has started.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isStartBattle)
        {
            return;
        }
        // None, and any other value, leaves both clocks untouched.
        switch (gameBattleType)
        {
            case GameBattleType.Online:
                OnlineBattleCountDown();
                break;
            case GameBattleType.Offline:
                OfflineBattleTimeUpdate();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Fills the shared room result object in place and sends it off. The player must exist because
    /// its kill, death and assist counts are copied.
    /// </summary>
    public void SaveBattleResultData()
    {
        if (player == null)
        {
            return;
        }
        PlayerGameController playerGameCtrl = player.GetComponent<PlayerGameController>();
        BattleResultData battleResultData = GameData.currRoomData.battleResultData;
        battleResultData.battleLocation = PlayerCoordinates.Ins.currLocation;
        // This path always records a win and rank 1.
        battleResultData.isWin = "1";
        battleResultData.ourSideKillSum = playerGameCtrl.killCount;
        int enemySum = 0;
        // Uses 0 enemy kills when the play UI is not open.
        if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
        {
            enemySum = UIMgr.Ins.GetUI<UIPlayGame>().enemyPlayers.killSum;
        }
        battleResultData.enemyKillSum = enemySum;
        battleResultData.rank = 1;

        battleResultData.killCount = playerGameCtrl.killCount;
        battleResultData.deathCount = playerGameCtrl.deathCount;
        battleResultData.assistCount = playerGameCtrl.assistCount;
        battleResultData.level = offlineBattleLevel;

        // The save is asynchronous; the callback below receives the battle id.
        ToolMgr.Ins.HttpSaveBattleResultData(battleResultData, HttpSaveBattleResultDataCallBack);
    }
    /// <summary>
    /// Stores the id from the server only when one came back, so an empty reply leaves the old id
    /// in place.
    /// </summary>
    void HttpSaveBattleResultDataCallBack(string battleId)
    {
        if (string.IsNullOrEmpty(battleId))
        {
            return;
        }
        GameData.currRoomData.battleResultData.battleId = battleId;
    }
    #region 人机对战
    /// <summary>
    /// Starts the next offline wave, but only when the player exists, no enemy from the last wave
    /// is alive and the play UI is open.
    /// </summary>
    public void CreateOfflineBattleEnemys()
    {
        if (player == null)
        {
            return;
        }

        if (offlineBattleAliveEnemysDict.Count > 0)
        {
            return;
        }

        #region 计时器,延时生成人机玩家
        if (UIMgr.Ins.GetUI<UIPlayGame>() == null)
        {
            return;
        }
        #region 每次都是重新生成敌人,最后一关失败,允许退出关卡,并选择继续挑战上次失败的等级
        // From level 2 onward this entry point does not spawn. It opens the continue-or-quit panel
        // after 3.5 seconds instead, and CreateNextLevelBattleEnemys is the route that spawns
        // later waves.
        if (offlineBattleLevel >=2)
        {
            // Invoke finds the method by name, so renaming
            // DelayOpenUIContinueOrQuitOfflineBattleUI breaks the delayed call.
            Invoke("DelayOpenUIContinueOrQuitOfflineBattleUI", 3.5f);
            return;
        }
        #endregion 
        // Started by string name so that StopOfflineBattle can stop it by the same name; a
        // coroutine started from an IEnumerator would not be stopped that way.
        StartCoroutine(nameof(IECreateOfflineBattleEnemys));
        #endregion 计时器,延时生成人机玩家
    }

    private void DelayOpenUIContinueOrQuitOfflineBattleUI()
    {
        UIMgr.Ins.Open2DUI(UIType.UIContinueOrQuitOfflineBattle);
    }

    /// <summary>
    /// Spawns the next wave with none of the checks above: it does not look at the player, alive
    /// enemies or the level.
    /// </summary>
    public void CreateNextLevelBattleEnemys()
    {
        #region 计时器,延时生成人机玩家
        StartCoroutine(nameof(IECreateOfflineBattleEnemys));
        #endregion 计时器,延时生成人机玩家
    }
    /// <summary>
    /// Shows the "enemies coming" countdown, then hands over to IECreateEnemys.
    /// </summary>
    IEnumerator IECreateOfflineBattleEnemys()
    {
        // Waits one frame before touching the UI.
        yield return new WaitForSeconds(0);
        UIPlayGame uiGamePlay = UIMgr.Ins.GetUI<UIPlayGame>();
        // Hides any leftover countdown display before the loop shows a new one.
        uiGamePlay.UpdateCreateEnemyCountDown(false, 1, 0);
        // With createEnemyCountdown at 3, the loop shows 3, 2 and 1, one second apart. With 0 the
        // loop body never runs.
        for (int i = createEnemyCountdown; i >= 1; i--)
        {
            uiGamePlay.UpdateCreateEnemyCountDown(true, offlineBattleLevel, i);
            yield return new WaitForSeconds(1);
        }
        // Set to 0 so that later waves in the same battle skip the countdown.
        createEnemyCountdown = 0;
        uiGamePlay.UpdateCreateEnemyCountDown(false, 1, 0);

        StartCoroutine(nameof(IECreateEnemys));
    }
    /// <summary>
    /// Spawns one wave for the level held in offlineBattleLevel and registers every enemy for the
    /// defeat check and the ranking.
    /// </summary>
    IEnumerator IECreateEnemys()
    {
        yield return new WaitForSeconds(0);
        UIPlayGame uiGamePlay = UIMgr.Ins.GetUI<UIPlayGame>();
        #region 创建敌机
        RoomData roomData = GameData.currRoomData;
        // Level tables are read at index level-1, so level 1 uses the first entry of each array.
        int[] enemysCount = OfflineBattleData.enemysCount;
        float[] enemyHp = OfflineBattleData.enemyHp;
        float[] enemyDamage = OfflineBattleData.enemyDamage;
        float[] enemySpeed = OfflineBattleData.enemySpeed;

        string gameName = roomData.gameName;
        string[] enemysName = null;
        // Enemy model names are only filled for the "Air battle" game.
        if (gameName == "Air battle")
        {
            enemysName = OfflineBattleData.airplanesName;
        }
        int enemyCount = 0;
        // currlevel keeps the level being spawned, and offlineBattleLevel moves on to the next
        // one. From level 1, this wave uses the first table entries and the field becomes 2.
        int currlevel = 1;
        currlevel = offlineBattleLevel;
        int lastlevel = 1;
        lastlevel = offlineBattleLevel;
        offlineBattleLevel += 1;
        Debugger.Log("offlineBattleLevel====" + offlineBattleLevel);
        enemyCount = enemysCount[currlevel - 1];
        // Caps the next level at the table length. With 5 entries, after level 5 the field would
        // be 6, is set back to 5, and the last level repeats.
        if (offlineBattleLevel > enemysCount.Length)
        {
            offlineBattleLevel = enemysCount.Length;
        }

        // A temporary anchor at the player's position with zero rotation, so the spawn ring is
        // laid out flat whatever way the player faces. It is used straight away and destroyed
        // after 2 seconds.
        GameObject playerPointObj = new GameObject("PlayerPoint");
        playerPointObj.transform.position = player.position;
        playerPointObj.transform.eulerAngles = Vector3.zero;
        playerPointObj.transform.localScale = Vector3.one;
        Destroy(playerPointObj, 2f);
        // One ring point per enemy at enemySpawnDist (1400) from the player.
        List<Vector3> enemysSpawnPos = ToolMgr.Ins.SetFullCirclePointsPos(playerPointObj.transform, enemySpawnDist, enemyCount);

        // Moves the waypoints tool 100 units above the player so this wave's patrol points follow
        // the player.
        waypointsTool.transform.position = player.position + Vector3.up * waypointsHeightOffset;

        // Loaded prefabs shared through AssetMgr, so a model already loaded is not fetched again.
        Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
        for (int i = 0; i < enemyCount; i++)
        {
            // Raised before use, so ids count 1, 2, 3 across all waves.
            enemyId++;
            Vector3 enemyPos = enemysSpawnPos[i];
            // Casts straight down from height 10000 over each ring point with the given mask. On a
            // hit the enemy spawns 200 units above the surface; on a miss it keeps the ring point.
            Ray ray = new Ray(new Vector3(enemyPos.x, 10000, enemyPos.z), -Vector3.up);
            RaycastHit hit;
            LayerMask mask = -4353;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
            {
                enemyPos = hit.point + Vector3.up * 200;
            }
            else
            {
                enemyPos = enemysSpawnPos[i];
            }

            GameObject enemyObj = null;
            // Random.Range with integers excludes the upper bound, so any model name in the array
            // can be picked.
            string enemyName = enemysName[UnityEngine.Random.Range(0, enemysName.Length)];
            // Cache hit: the model is created in the same frame.
            if (dict.ContainsKey(enemyName))
            {
                enemyObj = Instantiate(dict[enemyName] as GameObject);
                enemyObj.name = dict[enemyName].name;
            }
            else
            {
                // Cache miss: the asset loads asynchronously, so later enemies in this loop can
                // appear in later frames.
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(enemyName);
                yield return handle;
                // Checked again after the wait, because another load may have cached the same name
                // while this one was pending.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(enemyName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(enemyName, handle.AssetObject);
                }
                enemyObj = Instantiate(handle.AssetObject as GameObject);
                enemyObj.name = handle.AssetObject.name;
            }
            // Tags the root and every child collider as "Enemy", so a hit on any part of the model
            // is recognised by tag.
            enemyObj.tag = "Enemy";
            Collider[] enemyColliders = enemyObj.GetComponentsInChildren<Collider>();
            if (enemyColliders.Length > 0)
            {
                for (int j = 0; j < enemyColliders.Length; j++)
                {
                    enemyColliders[j].tag = "Enemy";
                }
            }
            // Turns on every weapon in the model so the enemy can fire.
            IWeapon[] iWeapons = enemyObj.GetComponentsInChildren<IWeapon>();
            if (iWeapons.Length > 0)
            {
                for (int j = 0; j < iWeapons.Length; j++)
                {
                    iWeapons[j].isActive = true;
                }
            }

            string enemyId_Str = ToolMgr.Ins.IntIdToStringId(enemyId);
            EnemyCtrl enemyCtrl = enemyObj.GetComponent<EnemyCtrl>();
            // Passes the level, that level's HP, damage and speed, and the player transform to the
            // enemy.
            enemyCtrl.InitEnemy(enemyId_Str, enemyObj.name, currlevel, enemyHp[currlevel - 1], enemyDamage[currlevel - 1], enemySpeed[currlevel - 1], player);

            // Parented to this object. The position written next is a world position, and only the
            // yaw of the prefab's rotation is kept.
            enemyObj.transform.parent = transform;
            enemyObj.transform.position = enemyPos;
            enemyObj.transform.localEulerAngles = new Vector3(0, enemyObj.transform.localEulerAngles.y, 0);
            enemyObj.transform.localScale = Vector3.one;

            #region 保存当前在场时敌机字典，用来判断是否失败使用
            // Guarded add: an id can only appear once, and the enemy counter makes ids unique
            // within a battle.
            if (!offlineBattleAliveEnemysDict.ContainsKey(enemyId_Str))
            {
                offlineBattleAliveEnemysDict.Add(enemyId_Str, enemyObj);
            }
            #endregion 保存当前在场时敌机字典，用来判断是否失败使用
            #region 保存在场时敌机玩家数据，用来排行榜使用
            if (!offlineBattleEnemyDatasDict.ContainsKey(enemyId_Str))
            {
                offlineBattleEnemyDatasDict.Add(enemyId_Str, enemyCtrl.battlePlayerData);
            }
            // If the ranking panel is open, adds a row for the new enemy at once; otherwise only
            // the data dictionary keeps its stats.
            if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
            {
                UIBattleRanking uiBattleRanking = UIMgr.Ins.GetUI<UIBattleRanking>();
                if (uiBattleRanking.gameObject.activeSelf)
                {
                    uiBattleRanking.enemyBattleRanking.CreateBattleRankingItemUI(enemyCtrl.battlePlayerData);
                }
            }
            #endregion 保存在场时敌机玩家数据，用来排行榜使用
        }

        // Tells the play UI how many enemies this wave has, once the loop is done.
        uiGamePlay.enemyPlayers.SetPlayersCount(enemyCount);
        #endregion 创建敌机
    }
    /// <summary>
    /// Starts the online clock for a client from the server's current values, so a late joiner
    /// shares the same remaining time.
    /// </summary>
    public void StartOnlineBattle()
    {
        Debugger.Log("StartGame");

        currOnlineBattleOneSecondTime = syncOneSecondTime;
        currOnlineBattleTime = syncOnlineBattleTime;
        isStartBattle = true;

        // Pushes the values back so the server stays in step with this client from the first tick.
        CmdSetCurrOneSecondTime(currOnlineBattleOneSecondTime);
        CmdSetCurrGameTime(currOnlineBattleTime);

        #region 初始化联网对战模式玩家头顶血条值
        // Shows the starting time at once instead of waiting for the first tick.
        if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
        {
            UIMgr.Ins.GetUI<UIPlayGame>().UpdateGameTime(currOnlineBattleTime);
        }
        // Shows the player's overhead HP bar and the map for the battle.
        if (playerGameController != null)
        {
            GameObject playerHpObj = playerGameController.playerUIInfoObj.GetComponent<PlayerUIInfo>().playerHpObj;
            if (!playerHpObj.activeSelf)
            {
                playerHpObj.SetActive(true);
            }
        }

        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
        {
            if (!UIMgr.Ins.GetUI<UIWarjetController>().mapObj.activeSelf)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().mapObj.SetActive(true);
            }
        }
        #endregion 初始化联网对战模式玩家头顶血条值

    }
    /// <summary>
    /// Stops the local online clock and hides the battle HUD pieces; uses the warjet controller
    /// cached by Update.
    /// </summary>
    public void StopOnlineBattle()
    {
        isStartBattle = false;
        gameBattleType = GameBattleType.None;
        warjetController.StopWarningVoice();

        #region 初始化联网对战模式玩家头顶血条值
        if (playerGameController != null)
        {
            GameObject playerHpObj = playerGameController.playerUIInfoObj.GetComponent<PlayerUIInfo>().playerHpObj;
            if (playerHpObj.activeSelf)
            {
                playerHpObj.SetActive(false);
            }
        }

        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
        {
            if (UIMgr.Ins.GetUI<UIWarjetController>().mapObj.activeSelf)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().mapObj.SetActive(false);
            }
        }
        #endregion 初始化联网对战模式玩家头顶血条值
    }
    /// <summary>
    /// Resets every offline counter before spawning, because CreateOfflineBattleEnemys only spawns
    /// when the level is below 2.
    /// </summary>
    public void StartOfflineBattle()
    {
        currOfflineBattleTime = 0;
        currOfflineBattleOneSecondTime = 0;
        oneSecondTime = 0;
        offlineBattleLevel = 1;
        createEnemyCountdown = 3;
        enemyId = 0;
        isStartBattle = true;

        // Shows the waypoints tool that the enemy waves are placed around.
        waypointsTool.gameObject.SetActive(true);

        #region 初始化单机对战模式玩家头顶血条值
        if (playerGameController != null)
        {
            GameObject playerHpObj = playerGameController.playerUIInfoObj.GetComponent<PlayerUIInfo>().playerHpObj;
            if (!playerHpObj.activeSelf)
            {
                playerHpObj.SetActive(true);
            }
        }

        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
        {
            if (!UIMgr.Ins.GetUI<UIWarjetController>().mapObj.activeSelf)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().mapObj.SetActive(true);
            }
        }
        #endregion 初始化单机对战模式玩家头顶血条值

        // Spawns the first wave, then creates the map icon for the player's warjet.
        CreateOfflineBattleEnemys();
        CreatePlayerMapWarjet();
    }
    /// <summary>
    /// Ends the offline battle: resets the counters to their start values, destroys enemies and
    /// their projectiles, stops the spawn coroutines and hides the HUD pieces.
    /// </summary>
    public void StopOfflineBattle()
    {
        #region 清除人机对战相关数据
        currOfflineBattleTime = 0;
        currOfflineBattleOneSecondTime = 0;
        oneSecondTime = 0;
        offlineBattleLevel = 1;
        createEnemyCountdown = 3;
        enemyId = 0;
        isStartBattle = false;
        #endregion 清除人机对战相关数据

        waypointsTool.gameObject.SetActive(false);
        gameBattleType = GameBattleType.None;
        warjetController.StopWarningVoice();

        #region 销毁当前存在的敌机        
        if (offlineBattleAliveEnemysDict.Count > 0)
        {
            // Copies the distinct enemy objects into a list first, so nothing is destroyed while
            // the dictionary is being enumerated.
            List<GameObject> enemysList = new List<GameObject>();
            foreach (var enemyObj in offlineBattleAliveEnemysDict)
            {
                GameObject go = enemyObj.Value;
                if (!enemysList.Contains(go))
                {
                    enemysList.Add(go);
                }
            }
            for (int i = 0; i < enemysList.Count; i++)
            {
                EnemyCtrl enemyCtrl = enemysList[i].GetComponent<EnemyCtrl>();
                // Each enemy's bullets, missiles and flame bombs are destroyed before the enemy
                // itself.
                enemyCtrl.DestroyAllBullets();
                enemyCtrl.DestroyAllMissiles();
                enemyCtrl.DestroyAllHotFlameBombs();
                Destroy(enemysList[i]);
            }
        }
        offlineBattleAliveEnemysDict.Clear();
        offlineBattleEnemyDatasDict.Clear();
        // Stops both spawn coroutines by the names they were started with, so a pending countdown
        // or a wave waiting on an asset load cannot spawn after the battle has ended.
        StopCoroutine(nameof(IECreateOfflineBattleEnemys));
        StopCoroutine(nameof(IECreateEnemys));
        #endregion 销毁当前存在的敌机

        #region 初始化单机对战模式玩家头顶血条值
        if (playerGameController != null)
        {
            GameObject playerHpObj = playerGameController.playerUIInfoObj.GetComponent<PlayerUIInfo>().playerHpObj;
            if (playerHpObj.activeSelf)
            {
                playerHpObj.SetActive(false);
            }
        }

        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
        {
            if (UIMgr.Ins.GetUI<UIWarjetController>().mapObj.activeSelf)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().mapObj.SetActive(false);
            }
        }

        if (playerMapWarjetObj != null)
        {
            Destroy(playerMapWarjetObj);
        }
        #endregion 初始化单机对战模式玩家头顶血条值
        // Last, asks the player controller to reset its offline battle values.
        playerGameController.InitOfflineBattlePlayerVariableData();
    }

    /// <summary>
    /// Starts an asynchronous load of the map icon; the callback creates it.
    /// </summary>
    public void CreatePlayerMapWarjet()
    {
        if (player == null)
        {
            return;
        }

        string assetName = "PlayerMapWarjet";
        MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadPlayerMapWarjetCompletedCallBack);
    }
    /// <summary>
    /// Creates the map icon under the singleton at this object's position, zeroes its yaw, scales
    /// it by 200 and binds it to the player in cyan.
    /// </summary>
    void LoadPlayerMapWarjetCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }
        Transform parTf = Ins.transform;
        playerMapWarjetObj = Instantiate(assetObj as GameObject);
        playerMapWarjetObj.name = assetObj.name;
        playerMapWarjetObj.transform.parent = parTf;
        playerMapWarjetObj.transform.position = transform.position;
        playerMapWarjetObj.transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
        playerMapWarjetObj.transform.localScale = Vector3.one * 200;
        playerMapWarjetObj.GetComponent<PlayerMapWarjet>().SetPlayerMapWarjetInfo(player, Color.cyan);
    }
      #endregion 人机对战
    #region 联网对战倒计时00-5:00循环
    /// <summary>
    /// Called every physics step during an online battle. It counts seconds down, ends the battle
    /// at zero and pushes the timer to the server on every step.
    /// </summary>
    void OnlineBattleCountDown()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so this adds one physics step of
        // time per call.
        currOnlineBattleOneSecondTime += Time.deltaTime;
        // Once a second has built up and time remains, one second is taken off and the fraction
        // starts again from zero. For example, 1.01 seconds of build-up turns 42 into 41 and sets
        // the fraction to 0.
        if (currOnlineBattleOneSecondTime >= 1 && currOnlineBattleTime > 0)
        {
            currOnlineBattleTime -= 1;
            currOnlineBattleOneSecondTime = 0;

            // Reaching zero opens the ranking panel. If the local player exists, it also clears
            // the battle colours and locks, leaves the battle and resets the shared data.
            if (currOnlineBattleTime <= 0)
            {
                #region 倒计时到0打开类型
                #region  打开结算面板
                UIMgr.Ins.Open2DUI(UIType.UIBattleRanking);
                if (player!=null)
                {
                    #region 清空所有敌方玩家头顶昵称和血条颜色并清除导弹锁定
                    // Both loops set every listed player back to cyan and clear missile locks.
                    // Enemies also lose their locked flag.
                    if (ourSidePlayersList.Count > 0)
                    {
                        for (int i = 0; i < ourSidePlayersList.Count; i++)
                        {
                            PlayerGameController playerGameCtrl = Ins.ourSidePlayersList[i].GetComponent<PlayerGameController>();
                            playerGameCtrl.SetPlayerNameAndHpColor(Color.cyan);
                            playerGameCtrl.GetComponent<WarjetController>().CmdSetMissileLockedPlayer(null);
                        }
                    }
                    if (enemyPlayersList.Count > 0)
                    {
                        for (int i = 0; i < enemyPlayersList.Count; i++)
                        {
                            PlayerGameController playerGameCtrl = Ins.enemyPlayersList[i].GetComponent<PlayerGameController>();
                            playerGameCtrl.SetPlayerNameAndHpColor(Color.cyan);
                            WarjetController warjetCtrl = playerGameCtrl.GetComponent<WarjetController>();
                            warjetCtrl.CmdSetMissileLockedPlayer(null);
                            warjetCtrl.isLocked = false;
                        }
                    }
                    #endregion 清空所有敌方玩家头顶昵称和血条颜色并清除导弹锁定
                    #region 清除对战数据和退出对战
                    // Removes this player's name_camp entry and camp on the server before the
                    // shared reset.
                    PlayerGameController playerCtrl = player.GetComponent<PlayerGameController>();
                    playerCtrl.CmdRemoveOnlineBattlePlayerName_Camp();
                    playerCtrl.CmdSetCampName("");

                    // Stops the local clock first, so FixedUpdate stops calling this, then
                    // publishes the stop and resets every shared value.
                    isStartBattle = false;
                    CmdSetBoolStartBattle(isStartBattle);
                    CmdResetBattleData();
                    #endregion 清除对战数据和退出对战
                    #region  重置图标倒计时
                    if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
                    {
                        UIMgr.Ins.GetUI<UIPlayGame>().UpdateGameTime(0);
                    }
                    #endregion 重置图标倒计时
                }
                #endregion  打开结算面板
                #endregion 倒计时到0打开类型
            }
        }
        // Runs on every physics step, so two Commands go to the server per step while the battle
        // runs.
        CmdSetCurrOneSecondTime(currOnlineBattleOneSecondTime);
        CmdSetCurrGameTime(currOnlineBattleTime);
        if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
        {
            UIMgr.Ins.GetUI<UIPlayGame>().UpdateGameTime(currOnlineBattleTime);
        }
    }

    /// <summary>
    /// Unlike the other Commands here, this one keeps Mirror's default need for authority. It
    /// zeroes the three player counts on the server and then asks clients to do the same.
    /// </summary>
    [Command]
    public void CmdResetBattlePlayersData()
    {
        syncCampTwoPlayersCount = 0;
        syncCampOnePlayersCount = 0;
        syncBattlePlayersCount = 0;
        RpcRemoveDisconnectPlayerData();
    }
    
    /// <summary>
    /// Writes zeros into the client-side values of the three count SyncVars.
    /// </summary>
    [ClientRpc]
    void RpcRemoveDisconnectPlayerData()
    {
        int campTwoPlayersCount = 0;
        int campOnePlayersCount = 0;
        int playerCount = 0;
        #region 当两方队伍人数都为0时，清除数据
        syncCampTwoPlayersCount = campTwoPlayersCount;
        syncCampOnePlayersCount = campOnePlayersCount;
        syncBattlePlayersCount = playerCount;
        #endregion 当两方队伍人数都为0时，清除数据
    }
    #endregion 联网对战倒计时00-5:00循环
    #region 人机对战倒计时00-5:00循环
    /// <summary>
    /// Counts the offline battle up in whole seconds and refreshes the on-screen time on every
    /// physics step.
    /// </summary>
    void OfflineBattleTimeUpdate()
    {
        currOfflineBattleOneSecondTime += Time.deltaTime;
      
        // The fraction goes back to 0 instead of subtracting 1, so time past the second is
        // dropped. For example, 1.02 seconds gives one more second and 0.02 is discarded.
        if (currOfflineBattleOneSecondTime >= 1)
        {
            currOfflineBattleTime+= 1;
            currOfflineBattleOneSecondTime = 0;
        }
        
        #region 更新倒计时显示
        if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
        {
            UIMgr.Ins.GetUI<UIPlayGame>().UpdateGameTime(currOfflineBattleTime);
        }
        #endregion 更新倒计时显示
     
    }
    #endregion 人机对战倒计时00-5:00循环
    #region 输入传送位置名称(方式一，用于在线传送)
    /// <summary>
    /// Teleports the local player to a typed address. It checks that the player can move, locks
    /// input, shows the loading UI and starts Google or Mapbox geocoding.
    /// </summary>
    public void BattleLocationTeleport(string searchString)
    {
        Debugger.Log("searchString=======" + searchString);
        Debugger.Log("Google map go to new place.");
        // Local variables shadow the player and mirrorPlayer fields here.
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        // Ignored while a load is already in progress.
        if (mirrorPlayer.isLoading)
        {
            return;
        }
        // Refuses the teleport and shows a tip while the player is inside a car.
        if (mirrorPlayer.rCCP_CarController != null)
        {
            #region 状态网络相关文字提示
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
            #endregion
            return;
        }
        if (!string.IsNullOrEmpty(searchString))
        {
            searchString.Trim();
            string newSearchString = "";
            // Google mode removes every space. The regex then turns each run of non-word
            // characters into one space. For example, "Paris, France" becomes "Paris,France" and
            // then "Paris France"; in Mapbox mode the text is used as typed.
            if (LocalData.isGoogleMapsTeleport)
            {
                newSearchString = searchString.Replace(" ", "");
            }
            else
            {
                newSearchString = searchString;
            }
            string newString = new Regex(@"\W+").Replace(newSearchString, " ");
            // The current and last address both keep the text before the regex step.
            LocalData.currLocationAddress = newSearchString;
            LocalData.lastLocationAddress = newSearchString;

            // Locks local control and sends the same loading flags to the server so other clients
            // see the player as busy.
            LocalData.isLoading = true;
            LocalData.isCanCtrlUser = false;
            #region 更改其它交互操作变量
            LocalData.isOtherInterac = true;
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
            mirrorPlayer.CmdSetLoadingBool(true);
            #endregion
            #region 打开加载UI
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            #endregion 打开加载UI
            Debugger.Log("newSearchString=======" + newSearchString);
            // Any address containing "megacity" loads the demo scene instead of geocoding.
            if (newSearchString.Contains("megacity"))
            {
                SceneManager.LoadScene("Scenes/CscapeDemo");
                return;
            }
            if (LocalData.isGoogleMapsTeleport)
            {
                StartCoroutine(GetLatlngFromGoogle(newString));
            }
            else
            {
                // Mapbox mode: reuses the single request object, and NoUseGoogleMapsGeoResp
                // receives the reply.
                _resource.Query = newSearchString;
                MapboxAccess.Instance.Geocoder.Geocode(_resource, NoUseGoogleMapsGeoResp);
            }
            // Turns the coordinate tracker on for the coming move.
            PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
            PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
        }
    }

    /// <summary>
    /// Holds the last Mapbox reply, whatever it was.
    /// </summary>
    public ForwardGeocodeResponse Response { get; private set; }
    /// <summary>
    /// Mapbox geocode callback. A null reply shows an error and gives control back; a reply with
    /// features starts the teleport to the first feature's centre.
    /// </summary>
    void NoUseGoogleMapsGeoResp(ForwardGeocodeResponse res)
    {
        _hasResponse = true;

        // No reply: closes the loading UI, reopens input and chat, and restores every control flag
        // locally and on the server.
        if (res == null)
        {
            Debugger.Log("No results found.");
            #region 无效地址错误
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
            #endregion

            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.SetActiveInputFields(true);
            UIMgr.Ins.Open2DUI(UIType.UIChat);
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);

            LocalData.isLoading = false;
            LocalData.isStartDetectPlayerPos = true;

            Transform player = PlayerRolesMaster.Ins.localPlayer;

            // A treasure-hunt teleport with a bad address also cancels the hunt and points the
            // camera back at the player.
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isStartGroundTreasHunt = false;
                LocalData.isCompleteAnswerQuest = false;
                LocalData.isStartAnswerQuest = false;
                TreasureMgr.Ins.CamReFollowPlayer();
                #region 无效地址错误
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
                #endregion
            }

            #region 更改其它交互操作变量
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            if (player != null && player.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetLoadingBool(false);
                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
            }
            #endregion
        }
        else if (res.Features != null && res.Features.Count > 0)
        {
            var center = res.Features[0].Center;
            _coordinate = res.Features[0].Center;
            Debugger.Log("NoUseGoogleMapsGeocResp PlaceName=========" + res.Features[0].PlaceName + "       _coordinate=========" + _coordinate);
            // The centre's y is used as longitude and x as latitude; height is 0.
            double longitude = _coordinate.y;
            double latitude = _coordinate.x;
            StartCoroutine(NoUseGoogleMapsTeleport(longitude, latitude, 0));
        }
        Response = res;
    }
    /// <summary>
    /// Moves the player to a geocoded point. A coordinate change of at least 0.1 degrees triggers a
    /// Cesium flight; anything nearer uses camera and player tweens around the target.
    /// </summary>
    IEnumerator NoUseGoogleMapsTeleport(double longitude, double latitude,double height)
    {
        yield return new WaitForSeconds(0);

        // Ordered as longitude, latitude, height, which matches
        // CesiumGlobeAnchor.longitudeLatitudeHeight.
        Unity.Mathematics.double3 location = new Unity.Mathematics.double3(longitude, latitude, height);

        Transform player = PlayerRolesMaster.Ins.localPlayer.transform;
        Camera mainCam = Camera.main;
        double lon;
        double lat;
        double hei;
        CesiumGlobeAnchor camCesiumGlobeAnchor = mainCam.GetComponent<CesiumGlobeAnchor>();
        lon = camCesiumGlobeAnchor.longitudeLatitudeHeight.x;
        lat = camCesiumGlobeAnchor.longitudeLatitudeHeight.y;
        hei = camCesiumGlobeAnchor.longitudeLatitudeHeight.z;

        // Degree offsets between the camera and the target. For example, from longitude 2.30 to
        // 2.45 the offset is 0.15, which takes the flight path.
        double searchLon = lon - longitude;
        double searchLat = lat - latitude;

        #region  判断是否切换摄像机视角
        // Forces the drone camera view. If the view-switch image is off, it turns it on and places
        // the camera 4 units behind and 3.7 above the player, looking at the player.
        Camera.main.GetComponent<DroneCamera>().enabled = true;
        Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
        if (UIMgr.Ins.GetUI<UIMain>() != null)
        {
            Image camSwitchImg = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
            if (!camSwitchImg.enabled)
            {
                camSwitchImg.enabled = true;
                mainCam.transform.position = player.position + player.forward * -4f + Vector3.up * 3.7f;
                mainCam.transform.LookAt(player.position + Vector3.up * 2);
            }
        }
        #endregion  判断是否切换摄像机视角

        #region 位置浏览器列表存储
        // Stores the target in PlayerPrefs at once. SaveLonLatHeightPrefs overwrites it with the
        // camera's real position after arrival.
        PlayerPrefs.SetString(LocalData.currLongitudePre, longitude.ToString());
        PlayerPrefs.SetString(LocalData.currLatitudePre, latitude.ToString());
        PlayerPrefs.SetString(LocalData.currHeightPre, height.ToString());
        #endregion 位置浏览器列表存储
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        // Far branch: takes the camera off the player and flies it across the globe.
        if (Math.Abs(searchLon) >= 0.1 || Math.Abs(searchLat) >= 0.1)
        {
            if (mirrorPlayer.currPlayerState == "Fly")
            {
                mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                mainCam.GetComponent<DroneCamera>().ourDrone = null;
            }

            #region 判断是否为跑步状态
            if (mirrorPlayer.currPlayerState == "Run")
            {
            }
            #endregion 判断是否为跑步状态

            #region 摄像机取消父级
            // Unparents the camera so the flight can move it freely. It widens the clip planes for
            // the high view, hides the fog and the target marker, and hides the player by scaling
            // it to zero.
            mainCam.transform.parent = null;
            #endregion
            mainCam.nearClipPlane = 130;
            mainCam.farClipPlane = 100000000;
            heightFogGlobal.enabled = false;
            PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
            PlayerRolesMaster.Ins.localPlayer.transform.localScale = Vector3.zero;
            PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().SwitchToFlyMode();
            #region 切换地图之前销毁之前地图创建的建筑
            // Clears custom buildings only for a new destination.
            // GetComponentInChildren<Transform> returns the object's own transform, so the loop
            // destroys its direct children.
            if (toLocation.Equals(location) == false)
            {
                GameObject customBuilding = GameObject.FindGameObjectWithTag("CustomBuilding");
                if (customBuilding != null)
                {
                    foreach (Transform child in customBuilding.GetComponentInChildren<Transform>())
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
            #endregion 切换地图之前销毁之前地图创建的建筑
            if (!GameStart.isMapbox)
            {
                PlayerRolesMaster.Ins.HideAllEarthSpaceObjs();
            }
            PlayerRolesMaster.Ins.HideAllEarthABObjs_EffectObjs();
            // Stores the destination before flying; FlyToController_OnFlightComplete and
            // IEDelayComplete read it on arrival.
            toLocation = location;
            // Rebuilds the base UI under a loading screen and destroys the treasure, car and
            // demo-hall objects tied to the old location.
            UIMgr.Ins.CloseAll(true);
            LocalData.isLoading = true;
            LocalData.isStartDetectPlayerPos = false;
            PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
            PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
            LocalData.isAllowUseFlyMode = true;
            LocalData.currTargetObj = null;
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.Open2DUI(UIType.UIMain);
            UIMgr.Ins.Open2DUI(UIType.UIChat);
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
            UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
            UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            NetData.isStartCreateCoins = false;
            TreasureMgr.Ins.DestroyOldMan();
            TreasureMgr.Ins.DestroyKey();
            PlayerRolesMaster.Ins.DestroyDemoHall();
            CarMgr.Ins.DestroyCar();
            TreasureMgr.Ins.DestroyAllTreasureBox();
            TreasureMgr.Ins.DestroyCelebrateEffect();
            TreasureMgr.Ins.DestroyCoins();
            UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
            #region NoUseGoogleMapsTeleport
            PlayerRolesMaster.Ins.ResetLocaData();
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isLookForNPC_WiseMan = false;
            }
            #endregion
            Debugger.Log("location.x=====" + location.x);
            Debugger.Log("location.y=====" + location.y);
            Debugger.Log("location.z=====" + location.z);
            // Stays false until IEDelayComplete has placed the camera after the flight.
            MathCalc.IsMapFlyFinish = false;
            CesiumFlyToController cesiumFlyToController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumFlyToController>();
            // Removes the handler before adding it, so repeated teleports never subscribe it
            // twice.
            cesiumFlyToController.OnFlightComplete -= FlyToController_OnFlightComplete;
            cesiumFlyToController.OnFlightComplete += new CesiumFlyToController.CompletedFlightDelegate(FlyToController_OnFlightComplete);
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo, syncOnlineBattleLocation);
            // Starts the Cesium flight to the destination with the given flight settings; arrival
            // comes back through OnFlightComplete.
            cesiumFlyToController.FlyToLocationLongitudeLatitudeHeight(location, 185, 22.5f, false);



            Debugger.Log("8888888888888888888888flying");
        }
        else
        {
            // Near branch: a local function tweens the camera and player to the target without a
            // globe flight.
            FlyToLocationByOrientationData();
            void FlyToLocationByOrientationData()
            {
                #region 切换为驾驶飞机状态，再切换为跑步状态
                // Vehicle and clone states are switched to fly mode before the move.
                if (mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Car" || mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter" || mirrorPlayer.currPlayerState == "ClonePlayer")
                {
                    mirrorPlayer.SwitchToFlyMode();
                }
                #endregion
                GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
                var cesiumCamera = PlayerCoordinates.Ins.CesiumDynamicCam.gameObject;
                CesiumGlobeAnchor transTargetPointCesiumGlobeAnchor = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
                transTargetPointObj.SetActive(true);
                // Puts the target marker at the destination through its globe anchor, so its Unity
                // position becomes the point the tweens aim at.
                transTargetPointCesiumGlobeAnchor.longitudeLatitudeHeight = new Unity.Mathematics.double3(location.x, location.y, location.z);
                // Builds 72 points on a 150-unit circle around the marker; the camera will move to
                // the nearest one.
                List<Vector3> searchPointsPosList = ToolMgr.Ins.SetFullCirclePointsPos(transTargetPointObj.transform, 150, 72);
                #region 产生特效展现给玩家看，传送点位置，且玩家面向360
                // Beyond 5000 world units the camera travels to the marker over 5 seconds; nearer
                // targets use the shorter look-and-place sequence below.
                if (Vector3.Distance(PlayerRolesMaster.Ins.localPlayer.transform.position, transTargetPointObj.transform.position) >= 5000)
                {
                    UIMgr.Ins.CloseAll(true);
                    LocalData.isLoading = true;
                    LocalData.isStartDetectPlayerPos = false;
                    player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                    LocalData.isAllowUseFlyMode = true;
                    LocalData.currTargetObj = null;
                    UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                    UIMgr.Ins.SetActiveInputFields(false);
                    UIMgr.Ins.Open2DUI(UIType.UIMain);
                    UIMgr.Ins.Open2DUI(UIType.UIChat);
                    UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
                    UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                    UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                    UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                    UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                    UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                    NetData.isStartCreateCoins = false;
                    TreasureMgr.Ins.DestroyOldMan();
                    TreasureMgr.Ins.DestroyKey();
                    PlayerRolesMaster.Ins.DestroyDemoHall();
                    CarMgr.Ins.DestroyCar();
                    TreasureMgr.Ins.DestroyAllTreasureBox();
                    TreasureMgr.Ins.DestroyCelebrateEffect();
                    TreasureMgr.Ins.DestroyCoins();
                    UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
                    #region NoUseGoogleMapsTeleport
                    PlayerRolesMaster.Ins.ResetLocaData();
                    if (LocalData.isStartGroundTreasHunt)
                    {
                        LocalData.isLookForNPC_WiseMan = false;
                    }
                    #endregion
                    // Hides the player and freezes its drone physics and control while the camera
                    // moves.
                    player.transform.localScale = Vector3.zero;
                    player.GetComponent<MirrorPlayer>().SwitchToFlyMode();
                    player.GetComponent<Rigidbody>().isKinematic = true;
                    mainCam.GetComponent<DroneCamera>().ourDrone = null;
                    mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                    player.GetComponent<DroneMovement>().enabled = false;

                    // Finds the circle point nearest the camera: each index's distance is stored,
                    // the distinct distances are sorted, and the first entry equal to the smallest
                    // is used. For example, distances 30, 12, 12, 40 give index 1.
                    Dictionary<int, float> dictDistance = new Dictionary<int, float>();
                    List<float> distanceList = new List<float>();
                    if (searchPointsPosList.Count > 0)
                    {
                        for (int i = 0; i < searchPointsPosList.Count; i++)
                        {
                            float dist = Vector3.Distance(Camera.main.transform.position, searchPointsPosList[i]);
                            if (!dictDistance.ContainsKey(i))
                            {
                                dictDistance.Add(i, dist);
                            }
                            if (!distanceList.Contains(dist))
                            {
                                distanceList.Add(dist);
                            }
                        }
                    }
                    distanceList.Sort();
                    int index = 0;
                    foreach (var item in dictDistance)
                    {
                        var key = item.Key;
                        if (item.Value == distanceList[0])
                        {
                            index = key;
                            break;
                        }
                    }
                    // The camera stops 20 units above that circle point.
                    var nearestPos = searchPointsPosList[index] + Vector3.up * 20f;

                    // The camera turns toward the marker while moving to the stop point; both
                    // tweens take 5 seconds.
                    Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position + Vector3.zero, 5f);
                    Camera.main.transform.DOMove(nearestPos, 5)
                        .OnComplete(() =>
                        {
                            // After arrival the player is placed 2 units below the camera (3.7 in
                            // fly mode), faces the marker with yaw only, becomes visible, and
                            // glides 4 units forward in 1 second.
                            player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                            if (mirrorPlayer.currPlayerState == "Fly")
                            {
                                player.transform.position = Camera.main.transform.position - Vector3.up * 3.7f;
                            }
                            player.transform.LookAt(transTargetPointObj.transform.position + Vector3.zero);
                            player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                            player.localScale = Vector3.one;
                            Vector3 playerFinishPos = player.position + player.forward * 4;
                            player.DOMove(playerFinishPos, 1).OnComplete(() =>
                            {
                                // Turns the camera onto the "PlayerFly" child, 2 units up; that
                                // child must exist under the player.
                                Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1)
                                .OnComplete(() =>
                                {
                                    Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);

                                    #region 无人机控制相关摄像机
                                    // Zeroes drone tilt and scroll state and sets its heading to
                                    // the player's yaw, so control resumes level and facing the
                                    // marker.
                                    DroneMovement dMovement = player.GetComponent<DroneMovement>();
                                    DroneCamera dCamera = Camera.main.GetComponent<DroneCamera>();
                                    Rigidbody rb = player.GetComponent<Rigidbody>();
                                    dMovement.currentYRotation = player.localEulerAngles.y;
                                    dMovement.wantedYRotation = player.localEulerAngles.y;
                                    dMovement.tiltAmountSideways = 0;
                                    dMovement.tiltVelocitySideways = 0;
                                    dMovement.tiltAmountForward = 0;
                                    dMovement.tiltVelocityForward = 0;
                                    dCamera.zScrollValue = 0;
                                    dCamera.yScrollValue = 0;
                                    dCamera.zScrollAmountSensitivityTemp = 0;
                                    dCamera.yScrollAmountSensitivityTemp = 0;
                                    dCamera.ourDrone = player.gameObject;
                                    dCamera.pickedMyDrone = true;
                                    dMovement.enabled = true;
                                    rb.isKinematic = false;
                                    #endregion 无人机控制相关摄像机

                                    // Gives control back locally and on the server, closes the
                                    // loading UI, saves the camera's coordinates and reopens the
                                    // battle UI.
                                    LocalData.isOtherInterac = false;
                                    LocalData.isCanCtrlUser = true;
                                    if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                    {
                                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                        mirrorPlayer.CmdSetOtherInteracBool(false);
                                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                        mirrorPlayer.CmdSetLoadingBool(false);
                                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                        mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                    }
                                    #region 关闭加载UI
                                    UIMgr.Ins.Close(UIType.UILoading);
                                    UIMgr.Ins.SetActiveInputFields(true);
                                    #endregion 关闭加载UI
                                    LocalData.isLoading = false;
                                    LocalData.isStartDetectPlayerPos = true;
                                    #region 当是无人机状态下，角色位置和镜头重新设置
                                    PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                                    PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                                    #endregion 当是无人机状态下，角色位置和镜头重新设置
                                    SaveLonLatHeightPrefs();

                                    LocalData.isCanSwitchPlayerState = true;
                                    OpenPlayGameUI();
                                });
                            });
                        });
                }
                else
                {
                    // Short-distance branch: the camera stays where it is, turns to the marker and
                    // puts the player in front of itself.
                    UIMgr.Ins.CloseAll(true);
                    LocalData.isLoading = true;
                    LocalData.isStartDetectPlayerPos = false;
                    player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                    LocalData.isAllowUseFlyMode = true;
                    LocalData.currTargetObj = null;
                    UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                    UIMgr.Ins.SetActiveInputFields(false);
                    UIMgr.Ins.Open2DUI(UIType.UIMain);
                    UIMgr.Ins.Open2DUI(UIType.UIChat);
                    UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
                    UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                    UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                    UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                    UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                    UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                    NetData.isStartCreateCoins = false;
                    TreasureMgr.Ins.DestroyOldMan();
                    TreasureMgr.Ins.DestroyKey();
                    PlayerRolesMaster.Ins.DestroyDemoHall();
                    CarMgr.Ins.DestroyCar();
                    TreasureMgr.Ins.DestroyAllTreasureBox();
                    TreasureMgr.Ins.DestroyCelebrateEffect();
                    TreasureMgr.Ins.DestroyCoins();
                    UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
                    #region NoUseGoogleMapsTeleport
                    PlayerRolesMaster.Ins.ResetLocaData();
                    if (LocalData.isStartGroundTreasHunt)
                    {
                        LocalData.isLookForNPC_WiseMan = false;
                    }
                    #endregion
                    player.transform.localScale = Vector3.zero;

                    // Freezes the drone in fly mode, or the third-person camera scripts in run
                    // mode, for the duration of the turn.
                    if (mirrorPlayer.currPlayerState == "Fly")
                    {
                        player.GetComponent<Rigidbody>().isKinematic = true;
                        mainCam.GetComponent<DroneCamera>().ourDrone = null;
                        mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                        player.GetComponent<DroneMovement>().enabled = false;
                    }
                    if (mirrorPlayer.currPlayerState == "Run")
                    {
                        Camera.main.GetComponent<CameraController>().enabled = false;
                        Camera.main.GetComponent<FreeForm>().enabled = false;
                    }
                    // Restarts the delayed reset, so flags are given back 2 and 3 seconds later
                    // even if no completion callback below runs.
                    StopCoroutine(nameof(IEDelayResetPlayerInfo));
                    StartCoroutine(nameof(IEDelayResetPlayerInfo));
                    // After a 2 second turn, the player is placed 4 units in front of the camera
                    // and 2 below (3.7 below in fly mode), facing the marker.
                    mainCam.transform.DODynamicLookAt(transTargetPointObj.transform.position + Vector3.zero, 2f).OnComplete(() =>
                    {
                        player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4f - Vector3.up * 2;
                        player.LookAt(transTargetPointObj.transform.position + Vector3.zero);
                        player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                        player.transform.localScale = Vector3.one;
                        if (mirrorPlayer.currPlayerState == "Fly")
                        {
                            player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4f - Vector3.up * 3.7f;
                            Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1)
                                .OnComplete(FlyCameraPlayerInfoWhetherCanCtrl);
                        }
                        if (mirrorPlayer.currPlayerState == "Run")
                        {
                            Camera.main.transform.DODynamicLookAt(player.transform.position, 1).OnComplete(RunCameraPlayerInfoWhetherCanCtrl);
                        }
                    });
                }
                #endregion 产生特效展现给玩家看，传送点位置，且玩家面向360
                // Records the destination as the last coordinates, whichever near path ran.
                LocalData.lastLatitude = latitude.ToString();
                LocalData.lastLongitude = longitude.ToString();
            }
        }
        // Completion for fly mode on the near path: resets the drone state, restores control and
        // reopens the battle UI.
        void FlyCameraPlayerInfoWhetherCanCtrl()
        {
            #region 无人机控制相关摄像机
            DroneMovement dMovement = player.GetComponent<DroneMovement>();
            DroneCamera dCamera = Camera.main.GetComponent<DroneCamera>();
            Rigidbody rb = player.GetComponent<Rigidbody>();
            dMovement.currentYRotation = player.localEulerAngles.y;
            dMovement.wantedYRotation = player.localEulerAngles.y;
            dMovement.tiltAmountSideways = 0;
            dMovement.tiltVelocitySideways = 0;
            dMovement.tiltAmountForward = 0;
            dMovement.tiltVelocityForward = 0;
            dCamera.zScrollValue = 0;
            dCamera.yScrollValue = 0;
            dCamera.zScrollAmountSensitivityTemp = 0;
            dCamera.yScrollAmountSensitivityTemp = 0;
            dCamera.ourDrone = player.gameObject;
            dCamera.pickedMyDrone = true;
            dMovement.enabled = true;
            rb.isKinematic = false;
            #endregion 无人机控制相关摄像机

            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            if (player != null && player.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetLoadingBool(false);
                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
            }
            #region 关闭加载UI
            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.SetActiveInputFields(true);
            #endregion 关闭加载UI
            LocalData.isLoading = false;
            LocalData.isStartDetectPlayerPos = true;
            #region 当是无人机状态下，角色位置和镜头重新设置
            PlayerRolesMaster.Ins.ResetPlayerRunInfo();
            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
            #endregion 当是无人机状态下，角色位置和镜头重新设置
            SaveLonLatHeightPrefs();

            LocalData.isCanSwitchPlayerState = true;
            OpenPlayGameUI();
        }

        // Completion for run mode: turns the third-person camera scripts back on, closes loading
        // and reopens the battle UI.
        void RunCameraPlayerInfoWhetherCanCtrl()
        {
            Camera.main.GetComponent<CameraController>().enabled = true;
            Camera.main.GetComponent<FreeForm>().enabled = true;
            #region 关闭加载UI
            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.SetActiveInputFields(true);
            #endregion 关闭加载UI
            OpenPlayGameUI();
        }
    }
    #endregion 输入传送位置名称(方式一，用于在线传送)
    #region 输入传送位置名称(Google方式二，用于在线传送)
    /// <summary>
    /// Asks the Google geocoding service for the address and passes the first result's latitude and
    /// longitude on to GetElevationOfLatlng.
    /// </summary>
    public IEnumerator GetLatlngFromGoogle(string address)
    {
        // The address is escaped for the query string, and the key comes from GameStart.
        string geocodeUrl = "https://maps.googleapis.com/maps/api/geocode/json?address=" + Uri.EscapeDataString(address) + "&key=" + GameStart.googleMapKey;
        Debugger.Log("geocodeAddress:" + address);
        using (UnityWebRequest webRequest = UnityWebRequest.Get(geocodeUrl))
        {
            // Every request is sent with the same fixed set of headers.
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            webRequest.SetRequestHeader("content-type", "application/json");
            webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            webRequest.useHttpContinue = false;
            // The request is awaited outside the try block, because C# does not allow yield return
            // inside a try that has a catch.
            yield return webRequest.SendWebRequest();

            try
            {
                // A network failure closes loading, restores input and control flags locally and
                // on the server, and reopens the battle UI.
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(webRequest.error);
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    LocalData.isStartDetectPlayerPos = true;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    Transform player = PlayerRolesMaster.Ins.localPlayer;
                    if (player != null && player.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                    }
                    OpenPlayGameUI();
                }
                else
                {
                    GeocodingResponse result = JsonConvert.DeserializeObject<GeocodingResponse>(webRequest.downloadHandler.text);
                    // Only "OK" with at least one result counts. The empty height string tells
                    // GetElevationOfLatlng to use ground elevation plus 100.
                    if (result.Status == "OK" && result.Results.Count > 0)
                    {
                        Location location = result.Results[0].Geometry.Location;
                        double latitude = location.Lat;
                        double longitude = location.Lng;
                        Debugger.Log(string.Format("Latitude: {0}", latitude));
                        Debugger.Log(string.Format("Longitude: {0}", longitude));
                        StartCoroutine(GetElevationOfLatlng(longitude, latitude, ""));
                    }
                    else
                    {
                        Debugger.Log("No results found.");
                        #region 无效地址错误
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                        #endregion
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        UIMgr.Ins.Open2DUI(UIType.UIChat);
                        UIMgr.Ins.Close(UIType.UITeleportTreaHunt);

                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;

                        Transform player = PlayerRolesMaster.Ins.localPlayer;

                        if (LocalData.isStartGroundTreasHunt)
                        {
                            LocalData.isStartGroundTreasHunt = false;
                            LocalData.isCompleteAnswerQuest = false;
                            LocalData.isStartAnswerQuest = false;
                            TreasureMgr.Ins.CamReFollowPlayer();
                            #region 无效地址错误
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
                            #endregion
                        }

                        #region 更改其它交互操作变量
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            mirrorPlayer.CmdSetLoadingBool(false);
                            mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                        }
                        #endregion
                        OpenPlayGameUI();
                    }
                    // Marked finished only when an HTTP reply arrived, whether or not it held a
                    // result.
                    MathCalc.IsResRequestFinish = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception while handling the reply is only logged, so the loading UI can
                // remain open.
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Looks up ground elevation for the point, then runs the same far-flight or near-tween
    /// teleport as NoUseGoogleMapsTeleport with the computed height.
    /// </summary>
    IEnumerator GetElevationOfLatlng(double lng, double lat, string hei)
    {
        double latitude = 37.7749; // 示例纬度  
        double longitude = -122.4194; // 示例经度  

        // The arguments replace the initial values before the request is built.
        latitude = lat;
        longitude = lng;

        // Invariant culture keeps a dot as the decimal separator, as the query needs. The service
        // takes latitude first, then longitude.
        string elevationUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture, "https://maps.googleapis.com/maps/api/elevation/json?locations={0},{1}&key={2}", latitude, longitude, GameStart.googleMapKey);
        Debugger.Log(string.Format("elevationLocation:{0},{1}", latitude, longitude));
        using (UnityWebRequest webRequest = UnityWebRequest.Get(elevationUrl))
        {
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            //你需要设置的实际域名供其他人请求  
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            //允许的请求、标头  
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            webRequest.SetRequestHeader("content-type", "application/json");
            webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            webRequest.useHttpContinue = false;
            yield return webRequest.SendWebRequest();

            try
            {
                // Failed elevation request: shows the bad-address tip and restores loading, input
                // and control flags.
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(webRequest.error);
                    #region 无效地址错误
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                    #endregion
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    #region 更改其它交互操作变量
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    Transform player = PlayerRolesMaster.Ins.localPlayer;
                    if (player != null && player.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                    }
                    #endregion
                    OpenPlayGameUI();
                }
                else
                {
                    ElevationResponse result = JsonConvert.DeserializeObject<ElevationResponse>(webRequest.downloadHandler.text);
                    // 检查是否有结果  
                    if (result.Status == "OK" && result.Results.Count > 0)
                    {
                        double elevation = result.Results[0].Elevation;
                        Debugger.Log(string.Format("Elevation: {0} meters", elevation));
                        double hei2 = 0;
                        // An empty height puts the player 100 above the ground; otherwise the
                        // given text is parsed. For example, an elevation of 35.2 gives a height
                        // of 135.2.
                        if (string.IsNullOrEmpty(hei))
                        {
                            hei2 = elevation + 100;
                        }
                        else
                        {
                            hei2 = double.Parse(hei);
                        }

                        #region USE_GOOGLE_MAPS_GEOCODING
                        Unity.Mathematics.double3 location = new Unity.Mathematics.double3(longitude, latitude, hei2);
                        #endregion USE_GOOGLE_MAPS_GEOCODING

                        Transform player = PlayerRolesMaster.Ins.localPlayer.transform;
                        Camera mainCam = Camera.main;
                        double lon;
                        double camLat;
                        double searchHei;
                        CesiumGlobeAnchor camCesiumGlobeAnchor = mainCam.GetComponent<CesiumGlobeAnchor>();
                        lon = camCesiumGlobeAnchor.longitudeLatitudeHeight.x;
                        camLat = camCesiumGlobeAnchor.longitudeLatitudeHeight.y;
                        searchHei = camCesiumGlobeAnchor.longitudeLatitudeHeight.z;

                        // Degree offsets from the camera; the same 0.1 threshold as the Mapbox
                        // path picks the flight or the near tweens.
                        double searchLon = lon - longitude;
                        double searchLat = camLat - latitude;

                        #region  判断是否切换摄像机视角
                        Camera.main.GetComponent<DroneCamera>().enabled = true;
                        Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
                        if (UIMgr.Ins.GetUI<UIMain>() != null)
                        {
                            Image camSwitchImg = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
                            if (!camSwitchImg.enabled)
                            {
                                camSwitchImg.enabled = true;
                                mainCam.transform.position = player.position + player.forward * -4f + Vector3.up * 3.7f;
                                mainCam.transform.LookAt(player.position + Vector3.up * 2);
                            }
                        }
                        #endregion  判断是否切换摄像机视角
                        #region 位置浏览器列表存储
                        // The saved height is the computed one, not the raw elevation.
                        PlayerPrefs.SetString(LocalData.currLongitudePre, longitude.ToString());
                        PlayerPrefs.SetString(LocalData.currLatitudePre, latitude.ToString());
                        PlayerPrefs.SetString(LocalData.currHeightPre, hei2.ToString());
                        #endregion 位置浏览器列表存储
                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        if (Math.Abs(searchLon) >= 0.1 || Math.Abs(searchLat) >= 0.1)
                        {
                            if (mirrorPlayer.currPlayerState == "Fly")
                            {
                                mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                                mainCam.GetComponent<DroneCamera>().ourDrone = null;
                            }

                            #region 判断是否为跑步状态
                            if (mirrorPlayer.currPlayerState == "Run")
                            {
                            }
                            #endregion 判断是否为跑步状态

                            #region 摄像机取消父级
                            // Frees the camera, widens the clip planes, hides fog, the marker and
                            // the player, and enters fly mode before the globe flight.
                            mainCam.transform.parent = null;
                            #endregion
                            mainCam.nearClipPlane = 130;
                            mainCam.farClipPlane = 100000000;
                            heightFogGlobal.enabled = false;
                            PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
                            player.transform.localScale = Vector3.zero;
                            player.GetComponent<MirrorPlayer>().SwitchToFlyMode();
                            #region 切换地图之前销毁之前地图创建的建筑
                            // Clears the direct children of the CustomBuilding object only when
                            // the destination changed.
                            if (toLocation.Equals(location) == false)
                            {
                                GameObject customBuilding = GameObject.FindGameObjectWithTag("CustomBuilding");
                                if (customBuilding != null)
                                {
                                    foreach (Transform child in customBuilding.GetComponentInChildren<Transform>())
                                    {
                                        Destroy(child.gameObject);
                                    }
                                }
                            }
                            #endregion 切换地图之前销毁之前地图创建的建筑
                            if (!GameStart.isMapbox)
                            {
                                PlayerRolesMaster.Ins.HideAllEarthSpaceObjs();
                            }
                            PlayerRolesMaster.Ins.HideAllEarthABObjs_EffectObjs();
                            // Stores the destination for the flight-complete handlers before the
                            // flight starts.
                            toLocation = location;
                            UIMgr.Ins.CloseAll(true);
                            LocalData.isLoading = true;
                            LocalData.isStartDetectPlayerPos = false;
                            player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                            player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                            LocalData.isAllowUseFlyMode = true;
                            LocalData.currTargetObj = null;
                            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                            UIMgr.Ins.SetActiveInputFields(false);
                            UIMgr.Ins.Open2DUI(UIType.UIMain);
                            UIMgr.Ins.Open2DUI(UIType.UIChat);
                            UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
                            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                            UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                            UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                            UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                            NetData.isStartCreateCoins = false;
                            TreasureMgr.Ins.DestroyOldMan();
                            TreasureMgr.Ins.DestroyKey();
                            PlayerRolesMaster.Ins.DestroyDemoHall();
                            CarMgr.Ins.DestroyCar();
                            TreasureMgr.Ins.DestroyAllTreasureBox();
                            TreasureMgr.Ins.DestroyCelebrateEffect();
                            TreasureMgr.Ins.DestroyCoins();
                            UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
                            #region 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                            PlayerRolesMaster.Ins.ResetLocaData();
                            if (LocalData.isStartGroundTreasHunt)
                            {
                                LocalData.isLookForNPC_WiseMan = false;
                            }
                            #endregion 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                            Debugger.Log("location.x=====" + location.x);
                            Debugger.Log("location.y=====" + location.y);
                            Debugger.Log("location.z=====" + location.z);
                            MathCalc.IsMapFlyFinish = false;
                            CesiumFlyToController cesiumFlyToController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumFlyToController>();
                            // Unsubscribing first keeps exactly one completion handler attached.
                            cesiumFlyToController.OnFlightComplete -= FlyToController_OnFlightComplete;
                            cesiumFlyToController.OnFlightComplete += new CesiumFlyToController.CompletedFlightDelegate(FlyToController_OnFlightComplete);
                            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo, syncOnlineBattleLocation);
                            cesiumFlyToController.FlyToLocationLongitudeLatitudeHeight(location, 185, 22.5f, false);
                            Debugger.Log("8888888888888888888888flying");
                        }
                        else
                        {
                            // Near target: tweens instead of a globe flight, using the same steps
                            // as the Mapbox near path.
                            FlyToLocationByOrientationData();
                            void FlyToLocationByOrientationData()
                            {
                                #region 切换为驾驶飞机状态，再切换为跑步状态
                                if (mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Car" || mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter" || mirrorPlayer.currPlayerState == "ClonePlayer")
                                {
                                    mirrorPlayer.SwitchToFlyMode();
                                }
                                #endregion
                                GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
                                var cesiumCamera = PlayerCoordinates.Ins.CesiumDynamicCam.gameObject;
                                CesiumGlobeAnchor transTargetPointCesiumGlobeAnchor = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
                                transTargetPointObj.SetActive(true);
                                transTargetPointCesiumGlobeAnchor.longitudeLatitudeHeight = new Unity.Mathematics.double3(location.x, location.y, location.z);
                                List<Vector3> searchPointsPosList = ToolMgr.Ins.SetFullCirclePointsPos(transTargetPointObj.transform, 150, 72);
                                #region 产生特效展现给玩家看，传送点位置，且玩家面向360
                                // Uses the same 5000-unit split between the long camera approach
                                // and the short look-and-place.
                                if (Vector3.Distance(PlayerRolesMaster.Ins.localPlayer.transform.position, transTargetPointObj.transform.position) >= 5000)
                                {
                                    UIMgr.Ins.CloseAll(true);
                                    LocalData.isLoading = true;
                                    LocalData.isStartDetectPlayerPos = false;
                                    player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                                    LocalData.isAllowUseFlyMode = true;
                                    LocalData.currTargetObj = null;
                                    UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                                    UIMgr.Ins.SetActiveInputFields(false);
                                    UIMgr.Ins.Open2DUI(UIType.UIMain);
                                    UIMgr.Ins.Open2DUI(UIType.UIChat);
                                    UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
                                    UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                                    UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                                    UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                                    UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                                    UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                                    NetData.isStartCreateCoins = false;
                                    TreasureMgr.Ins.DestroyOldMan();
                                    TreasureMgr.Ins.DestroyKey();
                                    PlayerRolesMaster.Ins.DestroyDemoHall();
                                    CarMgr.Ins.DestroyCar();
                                    TreasureMgr.Ins.DestroyAllTreasureBox();
                                    TreasureMgr.Ins.DestroyCelebrateEffect();
                                    TreasureMgr.Ins.DestroyCoins();
                                    UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
                                    #region 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                                    PlayerRolesMaster.Ins.ResetLocaData();
                                    if (LocalData.isStartGroundTreasHunt)
                                    {
                                        LocalData.isLookForNPC_WiseMan = false;
                                    }
                                    #endregion 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                                    player.transform.localScale = Vector3.zero;
                                    player.GetComponent<MirrorPlayer>().SwitchToFlyMode();
                                    player.GetComponent<Rigidbody>().isKinematic = true;
                                    mainCam.GetComponent<DroneCamera>().ourDrone = null;
                                    mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                                    player.GetComponent<DroneMovement>().enabled = false;

                                    // Picks the circle point nearest the camera, keeping the first
                                    // index whose distance is the smallest.
                                    Dictionary<int, float> dictDistance = new Dictionary<int, float>();
                                    List<float> distanceList = new List<float>();
                                    if (searchPointsPosList.Count > 0)
                                    {
                                        for (int i = 0; i < searchPointsPosList.Count; i++)
                                        {
                                            float dist = Vector3.Distance(Camera.main.transform.position, searchPointsPosList[i]);
                                            if (!dictDistance.ContainsKey(i))
                                            {
                                                dictDistance.Add(i, dist);
                                            }
                                            if (!distanceList.Contains(dist))
                                            {
                                                distanceList.Add(dist);
                                            }
                                        }
                                    }
                                    distanceList.Sort();
                                    int index = 0;
                                    foreach (var item in dictDistance)
                                    {
                                        var key = item.Key;
                                        if (item.Value == distanceList[0])
                                        {
                                            index = key;
                                            break;
                                        }
                                    }
                                    // Camera goal is 20 units above the chosen circle point.
                                    var nearestPos = searchPointsPosList[index] + Vector3.up * 20f;

                                    Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position + Vector3.zero, 5f);
                                    Camera.main.transform.DOMove(nearestPos, 5)
                                        .OnComplete(() =>
                                        {
                                            // Places the player below the camera, facing the
                                            // marker with yaw only, then moves it 4 units forward.
                                            player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                                            if (mirrorPlayer.currPlayerState == "Fly")
                                            {
                                                player.transform.position = Camera.main.transform.position - Vector3.up * 3.7f;
                                            }
                                            player.transform.LookAt(transTargetPointObj.transform.position + Vector3.zero);
                                            player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                            player.localScale = Vector3.one;
                                            Vector3 playerFinishPos = player.position + player.forward * 4;
                                            player.DOMove(playerFinishPos, 1).OnComplete(() =>
                                            {
                                                Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1)
                                                .OnComplete(() =>
                                                {
                                                    Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);

                                                    #region 无人机控制相关摄像机
                                                    // Resets the drone so the player starts level, still
                                                    // and facing the marker.
                                                    DroneMovement dMovement = player.GetComponent<DroneMovement>();
                                                    DroneCamera dCamera = Camera.main.GetComponent<DroneCamera>();
                                                    Rigidbody rb = player.GetComponent<Rigidbody>();
                                                    dMovement.currentYRotation = player.localEulerAngles.y;
                                                    dMovement.wantedYRotation = player.localEulerAngles.y;
                                                    dMovement.tiltAmountSideways = 0;
                                                    dMovement.tiltVelocitySideways = 0;
                                                    dMovement.tiltAmountForward = 0;
                                                    dMovement.tiltVelocityForward = 0;
                                                    dCamera.zScrollValue = 0;
                                                    dCamera.yScrollValue = 0;
                                                    dCamera.zScrollAmountSensitivityTemp = 0;
                                                    dCamera.yScrollAmountSensitivityTemp = 0;
                                                    dCamera.ourDrone = player.gameObject;
                                                    dCamera.pickedMyDrone = true;
                                                    dMovement.enabled = true;
                                                    rb.isKinematic = false;
                                                    #endregion 无人机控制相关摄像机

                                                    // Hands control back on both the local and server
                                                    // flags.
                                                    LocalData.isOtherInterac = false;
                                                    LocalData.isCanCtrlUser = true;
                                                    if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                                    {
                                                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                                        mirrorPlayer.CmdSetOtherInteracBool(false);
                                                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                                        mirrorPlayer.CmdSetLoadingBool(false);
                                                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                                        mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                                    }
                                                    #region 关闭加载UI
                                                    UIMgr.Ins.Close(UIType.UILoading);
                                                    UIMgr.Ins.SetActiveInputFields(true);
                                                    #endregion 关闭加载UI
                                                    LocalData.isLoading = false;
                                                    LocalData.isStartDetectPlayerPos = true;
                                                    #region 当是无人机状态下，角色位置和镜头重新设置
                                                    PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                                                    PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                                                    #endregion 当是无人机状态下，角色位置和镜头重新设置
                                                    SaveLonLatHeightPrefs();

                                                    LocalData.isCanSwitchPlayerState = true;
                                                    OpenPlayGameUI();
                                                });
                                            });
                                        });
                                }
                                else
                                {
                                    // Short-distance tween: hides the player and pauses whichever
                                    // controller the current state uses.
                                    UIMgr.Ins.CloseAll(true);
                                    LocalData.isLoading = true;
                                    LocalData.isStartDetectPlayerPos = false;
                                    player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                                    LocalData.isAllowUseFlyMode = true;
                                    LocalData.currTargetObj = null;
                                    UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                                    UIMgr.Ins.SetActiveInputFields(false);
                                    UIMgr.Ins.Open2DUI(UIType.UIMain);
                                    UIMgr.Ins.Open2DUI(UIType.UIChat);
                                    UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
                                    UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                                    UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                                    UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                                    UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                                    UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                                    NetData.isStartCreateCoins = false;
                                    TreasureMgr.Ins.DestroyOldMan();
                                    TreasureMgr.Ins.DestroyKey();
                                    PlayerRolesMaster.Ins.DestroyDemoHall();
                                    CarMgr.Ins.DestroyCar();
                                    TreasureMgr.Ins.DestroyAllTreasureBox();
                                    TreasureMgr.Ins.DestroyCelebrateEffect();
                                    TreasureMgr.Ins.DestroyCoins();
                                    UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0f;
                                    #region 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                                    PlayerRolesMaster.Ins.ResetLocaData();
                                    if (LocalData.isStartGroundTreasHunt)
                                    {
                                        LocalData.isLookForNPC_WiseMan = false;
                                    }
                                    #endregion 清除之前方式传送玩家进入场景后当前存在的所有数据，比如：旧的建筑等
                                    player.transform.localScale = Vector3.zero;

                                    if (mirrorPlayer.currPlayerState == "Fly")
                                    {
                                        player.GetComponent<Rigidbody>().isKinematic = true;
                                        mainCam.GetComponent<DroneCamera>().ourDrone = null;
                                        mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
                                        player.GetComponent<DroneMovement>().enabled = false;
                                    }
                                    if (mirrorPlayer.currPlayerState == "Run")
                                    {
                                        Camera.main.GetComponent<CameraController>().enabled = false;
                                        Camera.main.GetComponent<FreeForm>().enabled = false;
                                    }

                                    // Restarts the 3 second delayed reset as a fallback for flags
                                    // and prefs.
                                    StopCoroutine(nameof(IEDelayResetPlayerInfo));
                                    StartCoroutine(nameof(IEDelayResetPlayerInfo));

                                    // Turns the camera to the marker over 2 seconds, then places
                                    // the player 4 units ahead of it.
                                    mainCam.transform.DODynamicLookAt(transTargetPointObj.transform.position + Vector3.zero, 2f).OnComplete(() =>
                                    {
                                        player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4f - Vector3.up * 2;
                                        player.LookAt(transTargetPointObj.transform.position + Vector3.zero);
                                        player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                        player.transform.localScale = Vector3.one;
                                        if (mirrorPlayer.currPlayerState == "Fly")
                                        {
                                            player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4f - Vector3.up * 3.7f;
                                            Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1)
                                                .OnComplete(FlyCameraPlayerInfoWhetherCanCtrl);
                                        }
                                        if (mirrorPlayer.currPlayerState == "Run")
                                        {
                                            Camera.main.transform.DODynamicLookAt(player.transform.position, 1).OnComplete(RunCameraPlayerInfoWhetherCanCtrl);
                                        }
                                    });
                                }
                                #endregion 产生特效展现给玩家看，传送点位置，且玩家面向360
                                LocalData.lastLatitude = latitude.ToString();
                                LocalData.lastLongitude = longitude.ToString();
                            }
                        }
                        // Fly-mode completion for the elevation path; it matches the one in
                        // NoUseGoogleMapsTeleport.
                        void FlyCameraPlayerInfoWhetherCanCtrl()
                        {
                            #region 无人机控制相关摄像机
                            DroneMovement dMovement = player.GetComponent<DroneMovement>();
                            DroneCamera dCamera = Camera.main.GetComponent<DroneCamera>();
                            Rigidbody rb = player.GetComponent<Rigidbody>();
                            dMovement.currentYRotation = player.localEulerAngles.y;
                            dMovement.wantedYRotation = player.localEulerAngles.y;
                            dMovement.tiltAmountSideways = 0;
                            dMovement.tiltVelocitySideways = 0;
                            dMovement.tiltAmountForward = 0;
                            dMovement.tiltVelocityForward = 0;
                            dCamera.zScrollValue = 0;
                            dCamera.yScrollValue = 0;
                            dCamera.zScrollAmountSensitivityTemp = 0;
                            dCamera.yScrollAmountSensitivityTemp = 0;
                            dCamera.ourDrone = player.gameObject;
                            dCamera.pickedMyDrone = true;
                            dMovement.enabled = true;
                            rb.isKinematic = false;
                            #endregion 无人机控制相关摄像机

                            LocalData.isOtherInterac = false;
                            LocalData.isCanCtrlUser = true;
                            if (player != null && player.GetComponent<MirrorPlayer>() != null)
                            {
                                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                mirrorPlayer.CmdSetLoadingBool(false);
                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                            }
                            #region 关闭加载UI
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);
                            #endregion 关闭加载UI
                            LocalData.isLoading = false;
                            LocalData.isStartDetectPlayerPos = true;
                            #region 当是无人机状态下，角色位置和镜头重新设置
                            PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                            #endregion 当是无人机状态下，角色位置和镜头重新设置
                            SaveLonLatHeightPrefs();

                            LocalData.isCanSwitchPlayerState = true;
                            OpenPlayGameUI();
                        }

                        // Run-mode completion: re-enables the third-person camera scripts and
                        // closes loading.
                        void RunCameraPlayerInfoWhetherCanCtrl()
                        {
                            Camera.main.GetComponent<CameraController>().enabled = true;
                            Camera.main.GetComponent<FreeForm>().enabled = true;
                            #region 关闭加载UI
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);
                            #endregion 关闭加载UI
                            OpenPlayGameUI();
                        }
                    }
                    else
                    {
                        // No elevation result: restores the normal clip planes (0.5 to 2000) and
                        // fog, hides the marker, shows the player again and, in fly mode, gives
                        // the drone camera back to the player.
                        Debugger.Log("GetElavationOfLatlng   666666666666666666666666666666");
                        Debugger.Log("No results found.");
                        #region 无效地址错误
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                        #endregion
                        Camera.main.nearClipPlane = 0.5f;
                        Camera.main.farClipPlane = 2000f;
                        heightFogGlobal.enabled = true;
                        PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
                        Transform player = PlayerRolesMaster.Ins.localPlayer;
                        player.localScale = Vector3.one;
                        #region 无人机控制相关摄像机
                        if (player.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                        {
                            Camera.main.GetComponent<DroneCamera>().ourDrone = PlayerRolesMaster.Ins.localPlayer.gameObject;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                        }
                        #endregion 无人机控制相关摄像机
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        UIMgr.Ins.Open2DUI(UIType.UIChat);
                        UIMgr.Ins.Close(UIType.UITeleportTreaHunt);

                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;

                        // Cancels an active treasure hunt whose address failed and refocuses the
                        // camera on the player.
                        if (LocalData.isStartGroundTreasHunt)
                        {
                            LocalData.isStartGroundTreasHunt = false;
                            LocalData.isCompleteAnswerQuest = false;
                            LocalData.isStartAnswerQuest = false;
                            TreasureMgr.Ins.CamReFollowPlayer();
                            #region 无效地址错误
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
                            #endregion
                        }

                        #region 更改其它交互操作变量
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            mirrorPlayer.CmdSetLoadingBool(false);
                            mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                            mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                        }
                        #endregion
                        LocalData.isCanSwitchPlayerState = true;
                        OpenPlayGameUI();
                    }
                    // Marks the request finished after any HTTP reply.
                    MathCalc.IsResRequestFinish = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the coroutine ends.
                Debugger.Log("GetElavationOfLatlng   7777777777777777777777777777777777");
                Debugger.LogException(ex);
                yield break;
            }
        }
    }
    #endregion 输入传送位置名称(Google方式二，用于在线传送)
    /// <summary>
    /// Fallback for the short teleport: after 2 seconds it restores the local flags, and after
    /// another second it syncs them to the server and saves the camera coordinates.
    /// </summary>
    IEnumerator IEDelayResetPlayerInfo()
    {
        yield return new WaitForSeconds(2f);
        LocalData.isLoading = false;
        LocalData.isStartDetectPlayerPos = true;
        PlayerRolesMaster.Ins.ResetPlayerRunInfo();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        yield return new WaitForSeconds(1f);
        Transform player = PlayerRolesMaster.Ins.localPlayer.transform;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetLoadingBool(false);
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
            mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
            mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
        }
        LocalData.isCanSwitchPlayerState = true;
        SaveLonLatHeightPrefs();
    }
    /// <summary>
    /// Runs when the Cesium flight lands. It freezes the Cesium camera controls, starts
    /// IEDelayComplete to place the camera and player, and raises FlyToPlaceEvent.
    /// </summary>
    void FlyToController_OnFlightComplete()
    {
        Debugger.Log("toLocation.x=====" + toLocation.x);
        Debugger.Log("toLocation.y=====" + toLocation.y);
        Debugger.Log("toLocation.z=====" + toLocation.z);

        Debugger.Log("fly end");
        CesiumCameraController cesiumCameraController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumCameraController>();
        // Movement and rotation stay off so the user cannot move the globe camera while the scene
        // is rebuilt.
        cesiumCameraController.enableMovement = false;
        cesiumCameraController.enableRotation = false;
        StartCoroutine(IEDelayComplete());

        OnFlyToPlaceEvent(toLocation);
    }
    /// <summary>
    /// The null-conditional call means no listeners is not an error.
    /// </summary>
    void OnFlyToPlaceEvent(double3 location)
    {
        FlyToPlaceEvent?.Invoke(this, location);
    }
    /// <summary>
    /// One second after landing, places the marker at the destination, brings the camera down near
    /// it and restores normal rendering and control.
    /// </summary>
    IEnumerator IEDelayComplete()
    {
        yield return new WaitForSeconds(1f);
        GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
        transTargetPointObj.SetActive(true);
        CesiumGlobeAnchor transTargetPointCesiumGlobeAnchor = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
        transTargetPointObj.transform.eulerAngles = Vector3.zero;
        // Anchors the marker at the stored destination with zero rotation.
        transTargetPointCesiumGlobeAnchor.longitudeLatitudeHeight = new double3(toLocation.x, toLocation.y, toLocation.z);

        transTargetPointCesiumGlobeAnchor.transform.position = Vector3.zero;
        transTargetPointObj.transform.eulerAngles = Vector3.zero;
        Vector3 tranPointPos = transTargetPointObj.transform.position;
        Vector3 mainCamPos = Camera.main.transform.position;

        Camera.main.transform.position = Vector3.zero;
        // Keeps the camera's x and z but sets it 20 units above the marker's height.
        Camera.main.transform.position = new Vector3(mainCamPos.x, tranPointPos.y + 20, mainCamPos.z);
        // Parents the camera to the georeference so it stays fixed to the globe.
        Camera.main.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        Camera.main.transform.LookAt(transTargetPointObj.transform.position);
        CesiumGlobeAnchor mainCamCesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
        // Keeps only the y part of the anchor's east-up-north rotation, and resets the scale to 1.
        mainCamCesiumGlobeAnchor.rotationEastUpNorth = new Unity.Mathematics.quaternion(0, mainCamCesiumGlobeAnchor.rotationEastUpNorth.value.y, 0, 1);
        mainCamCesiumGlobeAnchor.scaleEastUpNorth = new double3(1, 1, 1);

        // Marks the flight finished and clears loading locally and on the server.
        MathCalc.IsMapFlyFinish = true;

        LocalData.isLoadComplete = true;
        LocalData.isLoading = false;
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
        }
        // Restores the near and far clip planes and the fog that the flight changed.
        Camera.main.nearClipPlane = 0.5f;
        SaveLonLatHeightPrefs();
        Camera.main.farClipPlane = 2000f;
        heightFogGlobal.enabled = true;
        OpenPlayGameUI();
    }
    /// <summary>
    /// Writes the current position to PlayerPrefs: in Cesium mode from the camera's globe anchor,
    /// in Mapbox mode from the map centre.
    /// </summary>
    void SaveLonLatHeightPrefs()
    {
        string longit = "";
        string latitu = "";
        string hei = "";
        if (!GameStart.isMapbox)
        {
            CesiumGlobeAnchor camCesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
            longit = camCesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
            latitu = camCesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
            hei = camCesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
        }
        else
        {
            // Mapbox centre y is saved as longitude, x as latitude, and the height as "0".
            longit = AbstractMap.Instance.CenterLatitudeLongitude.y.ToString();
            latitu = AbstractMap.Instance.CenterLatitudeLongitude.x.ToString();
            hei = "0";
        }
        PlayerPrefs.SetString(LocalData.currLongitudePre, longit);
        PlayerPrefs.SetString(LocalData.currLatitudePre, latitu);
        PlayerPrefs.SetString(LocalData.currHeightPre, hei);
    }
    #region 联网对战玩家进入后，更新相关联网对战数据
    /// <summary>
    /// Adds the local player to the online battle. It starts the clock if the player is first,
    /// picks a camp, builds the stats record and registers all of it on the server.
    /// </summary>
    public void AddOnlineBattlePlayer()
    {
        if (player==null)
        {
            return;
        }

        #region 初始化对战时间和获取对战玩家昵称和阵营
        // Takes one snapshot of the SyncVars. The Commands below only change them after the server
        // replies, so every decision uses this snapshot.
        int battlePlayersCount = syncBattlePlayersCount;
        int campOnePlayersCount = syncCampOnePlayersCount;
        int campTwoPlayersCount = syncCampTwoPlayersCount;
        // The first player starts the battle and sets the full 330 second timer on the server.
        if (battlePlayersCount == 0)
        {
            CmdSetBoolStartBattle(true);

            currOnlineBattleOneSecondTime = 0;
            currOnlineBattleTime = maxOnlineBattleTime;
            CmdSetCurrOneSecondTime(currOnlineBattleOneSecondTime);
            CmdSetCurrGameTime(currOnlineBattleTime);
        }
        #endregion 初始化对战时间和获取对战玩家昵称和阵营
        #region 获取玩家昵称和阵营昵称
        string camp = "";
        // Joins the camp that is not larger, with ties going to Camp1. For example, counts 2 and 2
        // give Camp1, and 3 and 2 give Camp2. The two tests cannot both be true.
        if (campOnePlayersCount <= campTwoPlayersCount)
        {
            camp = "Camp1";
            CmdAddCampOnePlayersCount();
        }
        if (campOnePlayersCount > campTwoPlayersCount)
        {
            camp = "Camp2";
            CmdAddCampTwoPlayersCount();
        }
        // Builds the "name_CampN" key used by the name list and the icon dictionaries.
        string playerName_Camp = playerGameController.playerName + "_" + camp;
        string userId = mirrorPlayer.serverUserId;
        Debugger.Log("AddOnlineBattlePlayer       userId======" + userId);
        Debugger.Log("AddOnlineBattlePlayer       mirrorPlayer.playerNameAndSkinCode======" + mirrorPlayer.playerNameAndSkinCode);
        // The code is split on underscores. The first piece is the name, and the pieces between
        // the first and the last form the skin. For example, "ace_red_wing_7" gives the name "ace"
        // and the skin "red_wing".
        string[] player_Name_Skin = mirrorPlayer.playerNameAndSkinCode.Split('_');
        BattlePlayerData battlePlayerData = new BattlePlayerData()
        {
            playerId = userId,
            playerName = player_Name_Skin[0],
            skin = string.Join("_", player_Name_Skin, 1, player_Name_Skin.Length - 2),
            killCount = 0,
            deathCount = 0,
            assistCount = 0,
        };

        #region 添加联网对战应有玩家数据和玩家昵称和阵营
        // Registers name, camp and stats on the player object, then asks for its overhead item,
        // map icon and ranking row.
        playerGameController.CmdSetOnlineBattlePlayerName_Camp(playerName_Camp);
        playerGameController.CmdSetCampName(camp);
        playerGameController.CmdSetBattlePlayerData(battlePlayerData);
        playerGameController.CmdCreateBattlePlayerItem();
        playerGameController.CmdCreatePlayerMapWarjet();
        playerGameController.CmdCreateBattleRankingItem();
        #region  全局变量联网对战玩家数据
        // Adds the player to the global name list and stats dictionary on the server and every
        // client.
        CmdAddOnlineBattlePlayerName_CampsList(playerName_Camp);
        CmdAddOnlineBattlePlayerDatasDict(userId, battlePlayerData);
        #endregion 全局变量联网对战玩家数据
        #endregion 添加联网对战应有玩家数据和玩家昵称和阵营
        #endregion 获取玩家昵称和阵营昵称
        #region 设置玩家相关数据
        // The total is raised last, after the camp and data registrations.
        CmdAddBattlePlayersCount();
        #endregion 设置玩家相关数据
    }
    #endregion 联网对战玩家进入后，更新相关联网对战数据
    #region 获取人机对战玩家数据
    /// <summary>
    /// Builds the same stats record for offline play and stores it on the player controller only,
    /// with no network calls.
    /// </summary>
    public void AddOfflineBattlePlayer()
    {
        if (player==null)
        {
            return;
        }
        string userId = mirrorPlayer.serverUserId;
        string[] player_Name_Skin = mirrorPlayer.playerNameAndSkinCode.Split('_');
       
        BattlePlayerData battlePlayerData = new BattlePlayerData()
        {
            playerId = userId,
            playerName = player_Name_Skin[0],
            skin = string.Join("_", player_Name_Skin, 1, player_Name_Skin.Length - 2),
            killCount = 0,
            deathCount = 0,
            assistCount = 0,
        };
        playerGameController.SetBattlePlayerData(battlePlayerData);
    }
    #endregion 获取人机对战玩家数据
    /// <summary>
    /// Waits 500 ms. If the battle is still on, it puts the player in their current warjet and
    /// opens the play UI; otherwise it explains that the battle has ended.
    /// </summary>
    public async void OpenPlayGameUI()
    {
        await System.Threading.Tasks.Task.Delay(500);
        // The end-of-battle tip stays up for 10 seconds.
        if (!syncStartBattle)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The battle game has ended, you need to click the play button again to enter the battle game.", 10f);
            return;
        }
        if (player == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        PlayerVehicleController playerVehicleCt = player.GetComponent<PlayerVehicleController>();
        // Uses the airplane name held by the vehicle controller.
        mirrorPlayer.SwitchToDriveWarjet(playerVehicleCt.currAirplaneName);
        UIMgr.Ins.Open2DUI(UIType.UIPlayGame);
    }


    /// <summary>
    /// Adds a "name_camp" key only once, so repeated Cmd or Rpc deliveries do not create
    /// duplicates.
    /// </summary>
    public void AddOnlineBattlePlayerName_CampsList(string playerName_Camp)
    {
        if (!onlineBattlePlayerName_CampsList.Contains(playerName_Camp))
        {
            onlineBattlePlayerName_CampsList.Add(playerName_Camp);
        }
    }

    /// <summary>
    /// Updates the server copy and then every client's copy, since the list is not a SyncVar.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAddOnlineBattlePlayerName_CampsList(string playerName_Camp)
    {
        AddOnlineBattlePlayerName_CampsList(playerName_Camp);
        RpcAddOnlineBattlePlayerName_CampsList(playerName_Camp);
    }

    [ClientRpc]
    public void RpcAddOnlineBattlePlayerName_CampsList(string playerName_Camp)
    {
        AddOnlineBattlePlayerName_CampsList(playerName_Camp);
    }
    #region 全局变量联网对战玩家数据
    /// <summary>
    /// Keeps the first record for an id; later adds with the same id are ignored.
    /// </summary>
    public void AddOnlineBattlePlayerDatasDict(string playerId, BattlePlayerData battlePlayerData)
    {
        if (!onlineBattlePlayerDatasDict.ContainsKey(playerId))
        {
            onlineBattlePlayerDatasDict.Add(playerId, battlePlayerData);
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdAddOnlineBattlePlayerDatasDict(string playerId, BattlePlayerData battlePlayerData)
    {
        AddOnlineBattlePlayerDatasDict(playerId, battlePlayerData);
        RpcAddOnlineBattlePlayerDatasDict(playerId, battlePlayerData);
    }

    [ClientRpc]
    public void RpcAddOnlineBattlePlayerDatasDict(string playerId, BattlePlayerData battlePlayerData)
    {
        AddOnlineBattlePlayerDatasDict(playerId, battlePlayerData);
    }

    /// <summary>
    /// Removes on the server, then on every client.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdRemoveOnlineBattlePlayerDatasDict(string playerId)
    {
        if (onlineBattlePlayerDatasDict.ContainsKey(playerId))
        {
            onlineBattlePlayerDatasDict.Remove(playerId);
        }
        RpcRemoveOnlineBattlePlayerDatasDict(playerId);
    }


    [ClientRpc]
    public void RpcRemoveOnlineBattlePlayerDatasDict(string playerId)
    {
        if (onlineBattlePlayerDatasDict.ContainsKey(playerId))
        {
            onlineBattlePlayerDatasDict.Remove(playerId);
        }
    }

    /// <summary>
    /// Client half of the dictionary reset in CmdResetBattleData.
    /// </summary>
    [ClientRpc]
    public void RpcClearOnlineBattlePlayerDatasDict()
    {
        onlineBattlePlayerDatasDict.Clear();
    }

    /// <summary>
    /// The offline helpers write into the same dictionary that online play uses.
    /// </summary>
    public void AddOfflineBattlePlayerDatasDict(string playerId, BattlePlayerData battlePlayerData)
    {
        if (!onlineBattlePlayerDatasDict.ContainsKey(playerId))
        {
            onlineBattlePlayerDatasDict.Add(playerId, battlePlayerData);
        }
    }

    public void RemoveOfflineBattlePlayerDatasDict(string playerId)
    {
        if (onlineBattlePlayerDatasDict.ContainsKey(playerId))
        {
            onlineBattlePlayerDatasDict.Remove(playerId);
        }
    }
    #endregion 全局变量联网对战玩家数据

    /// <summary>
    /// Server-only cleanup for a player who left during a battle. An empty name_camp means they
    /// were not in one, so nothing is done.
    /// </summary>
    public void RemoveDisconnectBattlePlayerData(string playerName_Camp, GameObject player)
    {
        if (!isServer)
        {
            return;
        }
        if (string.IsNullOrEmpty(playerName_Camp))
        {
            return;
        }
        #region 当联网玩家意外掉线时，需要清除当前玩家的相关昵称和人数数据
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        PlayerGameController playerGameCtrl = player.GetComponent<PlayerGameController>();
        // Removes the player's stats by user id, lowers the counts, and tells clients to drop the
        // same entries.
        string userId = mirrorPlayer.serverUserId;
        if (onlineBattlePlayerDatasDict.ContainsKey(userId))
        {
            onlineBattlePlayerDatasDict.Remove(userId);
        }
        RemoveVariableData(playerName_Camp);
        RpcRemoveDisconnectBattlePlayer(playerName_Camp, player, userId);
        #endregion 当联网玩家意外掉线时，需要清除当前玩家的相关昵称和人数数据
    }
    /// <summary>
    /// Removes the player from the name list, item and icon dictionaries, side lists and stats, and
    /// deletes their rows from both ranking tables if the panel exists.
    /// </summary>
    [ClientRpc]
    public void RpcRemoveDisconnectBattlePlayer(string playerName_Camp, GameObject player, string userId)
    {
        #region 销毁当前玩家的头顶图标和地图图标
        if (onlineBattlePlayerName_CampsList.Contains(playerName_Camp))
        {
            onlineBattlePlayerName_CampsList.Remove(playerName_Camp);
        }
        if (battlePlayerItemsDict.ContainsKey(playerName_Camp))
        {
            battlePlayerItemsDict.Remove(playerName_Camp);
        }
        if (playerMapWarjetsIconDict.ContainsKey(playerName_Camp))
        {
            playerMapWarjetsIconDict.Remove(playerName_Camp);
        }
        #endregion 销毁当前玩家的头顶图标和地图图标
        #region 移除当前在场玩家的对战数据
        if (ourSidePlayersList.Contains(player))
        {
            ourSidePlayersList.Remove(player);
        }
        if (enemyPlayersList.Contains(player))
        {
            enemyPlayersList.Remove(player);
        }
        if (onlineBattlePlayerDatasDict.ContainsKey(userId))
        {
            onlineBattlePlayerDatasDict.Remove(userId);
        }
        if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
        {
            UIMgr.Ins.GetUI<UIBattleRanking>().ourSideBattleRanking.DestroyBattleRankingItem(userId);
            UIMgr.Ins.GetUI<UIBattleRanking>().enemyBattleRanking.DestroyBattleRankingItem(userId);
        }
        #endregion 移除当前在场玩家的对战数据
    }
    /// <summary>
    /// Lowers the total and the player's camp count, both kept at zero or above, and removes the
    /// name key on the server.
    /// </summary>
    void RemoveVariableData(string playerName_Camp)
    {
        syncBattlePlayersCount = syncBattlePlayersCount - 1;
        Debugger.Log("RemoveData");
        // When the last player leaves, the shared timer, kill sums and location are reset for the
        // next battle.
        if (syncBattlePlayersCount <= 0)
        {
            #region 重置网络联机数据
            syncOneSecondTime = 0;
            syncBattlePlayersCount = 0;
            syncCampOneKillSum = 0;
            syncCampTwoKillSum = 0;
            syncOnlineBattleTime = 0;
            syncOnlineBattleLocation = "";
            #endregion 重置网络联机数据
        }
        // The second underscore-separated piece is read as the camp. For example, "ace_Camp2"
        // gives "Camp2".
        string[] campName = playerName_Camp.Split('_');
        #region 当玩家离线后，统计当前阵营存在玩家数
        if (campName[1] == "Camp1")
        {
            syncCampOnePlayersCount = syncCampOnePlayersCount - 1;
            if (syncCampOnePlayersCount <= 0)
            {
                syncCampOnePlayersCount = 0;
            }
        }

        if (campName[1] == "Camp2")
        {
            syncCampTwoPlayersCount = syncCampTwoPlayersCount - 1;

            if (syncCampTwoPlayersCount <= 0)
            {
                syncCampTwoPlayersCount = 0;
            }
        }
        #endregion 当玩家离线后，统计当前阵营存在玩家数
        if (onlineBattlePlayerName_CampsList.Contains(playerName_Camp))
        {
            onlineBattlePlayerName_CampsList.Remove(playerName_Camp);
        } 
    }
}
