/*
 * Drives the map scene. Awake opens the base UIs and sets the tileset URL, the voice app id and
 * the socket controller. Start's coroutine reads the server address from config.txt and starts
 * host, server or client according to the LocalData flags. FixedUpdate moves shared LocalData
 * flags from load-complete to drop, then after about a second hands the local player to
 * IEReControlPlayer, which tweens the drone into place, restores control and calls
 * AutoTransferAddress. Releasing the mouse schedules IEDelayJudgeWhetherClickObject to swap
 * selection panels. Once FixedUpdate sets _isInitialized, LateUpdate sends the camera's globe
 * position at intervals, and OnDisable stops the network roles that were started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Battlehub.RTHandles;
using CesiumForUnity;
using DG.Tweening;
using Mapbox.Geocoding;
using Mapbox.Json;
using Mapbox.Json.Linq;
using Mapbox.Map;
using Mapbox.Unity.Location;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using Mapbox.Utils.JsonConverters;
using Photon.Voice.Unity;
using TriLibCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static ConstDef;

namespace MS
{
    /// <summary>
    /// 玩家地图场景
    /// </summary>
    public class PlayerMapsMgr : Entity
    {
    #region 变量
        /// <summary>
        /// 单例自己
        /// </summary>
        public static PlayerMapsMgr Ins
        {
            get
            {
                // Returns the instance kept by the generic Singleton<PlayerMapsMgr> holder instead
                // of a field of this class, so static callers reach one shared object.
                return Singleton<PlayerMapsMgr>.Ins;
            }
        }


        private string mapUpdateCustomUrl = "";

        private Vector2dBounds currentBounds;
        private bool IsMapInitialized = false;
        /// <summary>
        /// Set to true by _map_OnUpdated and set back to false whenever FixedUpdate closes out a
        /// load check, in either the finished path or the timeout path.
        /// </summary>
        private bool isOnUpdated = false;

        /// <summary>
        /// Seconds the drop branch of FixedUpdate waits, summed from fixed steps in
        /// currTimeInterval, before it places the player. Both drop branches rewrite it to 1.0 on
        /// every step, so changing this initializer alone changes nothing.
        /// </summary>
        private float maxTimeInterval = 1.0f;          //设定的间隔时间
        /// <summary>
        /// Timeout for the waiting path of the load check in FixedUpdate. IEStartupGame sets it to
        /// 0, so after startup any positive countdown already exceeds it.
        /// </summary>
        private float maxRefreshCountdown = 20.0f;     //最大刷新倒计时
        /// <summary>
        /// Accumulator for maxTimeInterval. It is reset to 0 by IEStartupGame, by both load-check
        /// paths and when a drop finishes, so each drop starts counting from zero.
        /// </summary>
        private float currTimeInterval = 0;            //当前的间隔时间
        /// <summary>
        /// Set by FixedUpdate on any step where the cached player is not loading, and never cleared
        /// in this class. LateUpdate sends no position reports until it is true.
        /// </summary>
        private bool _isInitialized = false;

        /// <summary>
        /// Counts tiles finished while the player is loading. _map_OnTilesStarting and every load
        /// hand-off reset it to 0, and _map_OnTileFinished is the only place that raises it.
        /// </summary>
        private int currMapTilesNum = 0;               //当前加载的地图Tiles数量
        /// <summary>
        /// Size of the latest tile batch given to _map_OnTilesStarting while loading; it is stored
        /// but not compared against anything here.
        /// </summary>
        private int maxMapTilesNum = 0;                //当前加载的地图Tiles数量上限
        private UnwrappedTileId oldCenterTile;
        /// <summary>
        /// Location provider object.
        /// </summary>
        private ILocationProvider _locationProvider;
        /// <summary>
        /// Gets the location provider.
        /// </summary>
        /// <value>The location provider.</value>
        private ILocationProvider LocationProvider
        {
            get
            {
                // Resolved lazily on first read from LocationProviderFactory.Instance and then
                // cached. If the factory returns null, the next read asks it again.
                if (_locationProvider == null)
                {
                    _locationProvider = LocationProviderFactory.Instance.TransformLocationProvider;
                }

                return _locationProvider;
            }
        }
        /// <summary>
        /// Socket controller taken from GameStart in Awake. LateUpdate checks IsSocketOpened before
        /// each send, so a closed socket silently skips that report.
        /// </summary>
        private BestHttpController networking;

        /// <summary>
        /// Seconds since the last tile activity. _map_OnTilesStarting, _map_OnTileFinished and
        /// _map_OnUpdated all reset it, and the waiting path of the load check compares it with
        /// maxRefreshCountdown.
        /// </summary>
        private float currRefreshCountdown = 0;        //当前刷新倒计时

        /// <summary>
        /// Frame-time accumulator for the coordinate report in LateUpdate. When the report fires,
        /// uptoTime is subtracted instead of zeroing the timer, so the remainder carries into the
        /// next interval.
        /// </summary>
        private float passedTime = 0f;                 //检测飞机坐标时间
        /// <summary>
        /// Separate accumulator for the slower HandleUserInput cycle in LateUpdate, advanced by the
        /// same frame time.
        /// </summary>
        private float passedTimeAddr = 0f;             //检测飞机坐标时间
        /// <summary>
        /// Report period in seconds, serialized so the scene can override the default of 3.
        /// </summary>
        [SerializeField] float uptoTime = 3f;
        /// <summary>
        /// HandleUserInput period in seconds, serialized so the scene can override the default of
        /// 15.
        /// </summary>
        [SerializeField] float uptoTimeAddr = 15f;

        /// <summary>
        /// Reset to 0 on every fixed step while the player is loading.
        /// </summary>
        private float currAdjustPosTimeInterv = 0;     //当前待调整的间隔时间
        private float maxAdjustPosTimeInterv = 2.0f;   //设定待调整的间隔时间
        [SerializeField] public RuntimeSceneInput runtimeSceneInput;
        GameObject spaceObj = null;
        GameObject assetObj = null;
        public GameObject georeferenceObj;
        public Cesium3DTileset cesium3DTileset;
        public List<Sprite> pictSpritesList = new List<Sprite>();

        public VoiceConnection unityVoiceClient;

        private GameObject lastSelectedZoomObject = null;

        public Vector3 lastConnectPos = Vector3.zero;
        public Vector3 lastConnectEuler = Vector3.zero;
        /// <summary>
        /// Client-only timer advanced in FixedUpdate. At each threshold the connection is checked
        /// and the timer goes back to 0 whether or not a reconnect was attempted.
        /// </summary>
        public float reConnectTimeInterval = 0;                //重新连接的时间
        /// <summary>
        /// Reconnect check period in seconds. With Unity's default 0.02 s fixed step, that is one
        /// check every 150 fixed steps.
        /// </summary>
        private float maxReConnectTimeInterval = 3;

    #endregion 变量

        #region 生成树会
        /// <summary>
        /// Transform of the local player, cached by FixedUpdate from PlayerRolesMaster once the
        /// drop flag is up. Until then it is null, which keeps the loading checks in FixedUpdate,
        /// LateUpdate and AdjustPlayerPos idle.
        /// </summary>
        Transform player;                   //玩家
        /// <summary>
        /// Cached in the drop branch of FixedUpdate. The click handler null-checks it before
        /// reading isEnterSpace, because clicks can arrive before any drop has happened.
        /// </summary>
        MirrorPlayer mirrorPlayer;
        #endregion 生成树会

        #region 事件接口
        /// <summary>
        /// 当接收到2维坐标查询响应时触发
        /// </summary>
        public event EventHandler<EventArgs> OnGeocoderResponse;

        private Vector3 _targetPosition;
        private Vector2d _coordinate;
        /// <summary>
        /// Cleared by HandleUserInput and set by HandleGeocoderResponse. HasResponse exposes it
        /// read-only.
        /// </summary>
        private bool _hasResponse;
        public bool HasResponse
        {
            get { return _hasResponse; }
        }
        /// <summary>
        /// Last reverse-geocode result. It is written only by HandleGeocoderResponse and read by
        /// SearchLocation_OnGeocoderResponse when the event fires.
        /// </summary>
        public ReverseGeocodeResponse Response { get; private set; }
    #endregion 事件接口

        #region 显示最新自己的坐标

        public event EventHandler<InformationEventArgs> ShowUserLocationXYZ;
        /// <summary>
        /// Raises ShowUserLocationXYZ only when a handler is attached. Awake attaches
        /// ShowUserLocationInfo_CustomBuildingLoad, and LateUpdate calls this once per report
        /// interval with the camera's local position.
        /// </summary>
        public void OnShowUserLocationXYZ(InformationEventArgs infoArgs)
        {
            if (ShowUserLocationXYZ != null)
            {
                ShowUserLocationXYZ(this, infoArgs);
            }
        }
        #endregion

        #region 生命周期

        protected override void Awake()
        {
            base.Awake();

            // Background music starts only when this instance is host or client, so a server-only
            // instance stays silent.
            if (LocalData.isHost || LocalData.isClient)
            {
                ToolMgr.Ins.PlaySelectedBGM();
            }

            // Activates the georeference object and points the Cesium tileset at
            // GameStart.googleMapKeyUrl before any frame renders.
            georeferenceObj.SetActive(true);
            cesium3DTileset.url = GameStart.googleMapKeyUrl;
            
            Debugger.Log("Application.platform：" + Application.platform);

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);

            LocalData.currBGMsIndex = 0;
            
            // CamDroneOverlook is added to the main camera only when it is missing, so entering
            // the scene again does not stack a second copy. In either case the component is left
            // disabled.
            CamDroneOverlook camDroneOverlook = Camera.main.gameObject.GetComponent<CamDroneOverlook>();
            if (camDroneOverlook == null)
            {
                camDroneOverlook = Camera.main.gameObject.AddComponent<CamDroneOverlook>();
            }
            camDroneOverlook.enabled = false;

            Debugger.Log("googleMapKeyUrl=======" + GameStart.googleMapKeyUrl);
            // Copies the voice app id from GameStart into the voice client's settings during
            // Awake, ahead of Start.
            unityVoiceClient.Settings.AppIdVoice = GameStart.photonMeetingKey;
            networking = GameStart.getNetworkingController();

            // Both events are raised and handled by this same instance: HandleGeocoderResponse
            // raises the first and LateUpdate the second.
            OnGeocoderResponse += SearchLocation_OnGeocoderResponse;

            ShowUserLocationXYZ += ShowUserLocationInfo_CustomBuildingLoad;
        }

        protected override void Start()
        {
            // Stopping by name before starting keeps only one IEStartupGame running. Unity's
            // string-based StopCoroutine affects only coroutines started with the same string,
            // which is why both calls use the name.
            StopCoroutine("IEStartupGame");
            StartCoroutine("IEStartupGame");

            // The login UI, if it still exists, is hidden by zeroing its scale rather than through
            // UIMgr.Close, so its object stays active in the scene.
            if (SingletonMono<UIMgr>.Ins.GetUI<UILogin>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UILogin>().transform.localScale = Vector3.zero;
            }

            Debugger.Log("GoogleMaps teleport=====" + LocalData.isGoogleMapsTeleport);
        }

        IEnumerator IEStartupGame()
        {
            // Waits 0.1 s before naming the player and starting networking, so the rest of the
            // scene's Awake and Start calls run first.
            yield return new WaitForSeconds(0.1f);
            // The name passed on is username, skin and the current local time joined by
            // underscores. For example, username "player1" with skin "2" gives "player1_2_"
            // followed by the DateTime.Now text.
            ChatAuthenticator.Ins.SetPlayerNameAndSkinCode(GameStart.username + "_" + GameStart.skin + "_" + System.DateTime.Now.ToString());
            Debugger.Log("username+skin=====" + GameStart.username + "_" + GameStart.skin);

            // Opens config.txt under StreamingAssets with the INI parser. The server address must
            // be set on MyNetworkManager before any Start* call below.
            INIParser ini = new INIParser();
            ini.Open(Application.streamingAssetsPath + "/config.txt");
            // The current GameStart.serverAddress is passed as the default value, so if the
            // MirrorStarter section or the ServerAddress key is missing, the address stays
            // unchanged.
            GameStart.serverAddress = ini.ReadValue("MirrorStarter", "ServerAddress", GameStart.serverAddress);   //主机地址
            MyNetworkManager.Ins.SetHostname(GameStart.serverAddress);

            // Each role flag is tested on its own, so several Start* calls can fire if more than
            // one flag is set. OnDisable stops the roles using the same three flags.
            if (LocalData.isHost)
            {
                MyNetworkManager.Ins.StartHost();
            }

            if (LocalData.isServer)
            {
                MyNetworkManager.Ins.StartServer();
            }
            //client == player
            if (LocalData.isClient)
            {
                MyNetworkManager.Ins.StartClient();
            }

            // Raising isLoadComplete while isRaySetDropPos is false lets the load check in
            // FixedUpdate run on the next fixed step. isFirstLoadPlayerMapsScene sends that first
            // drop through the first-load branch.
            LocalData.isLoadComplete = true;          //地图加载完成
            LocalData.isRaySetDropPos = false;
            LocalData.isFirstLoadPlayerMapsScene = true;
            currTimeInterval = 0;                     //地图加载计时
            currMapTilesNum = 0;
            // Zeroing the refresh timeout means that, from here on, the waiting path of the load
            // check times out on its first step.
            maxRefreshCountdown = 0;
        }

        private void ShowUserLocationInfo_CustomBuildingLoad(object sender, InformationEventArgs e)
        {
            string s = e.Information + "\r\n";
        }

        protected override void OnDestroy()
        {

        }
        #endregion



        /// <summary>
        /// 显示所以地图加载部分,做测试用
        /// </summary>
        public void ShowAllMapParts()
        {

        }

        private void LoadTestAssetsCompleteCallBack(UnityEngine.Object assetObj)
        {
            // The loaded asset is cast to GameObject before Instantiate. Setting the parent to
            // null makes the zero localPosition below equal to the world origin.
            GameObject loadAssetObj = Instantiate(assetObj as GameObject);
            loadAssetObj.transform.parent = null;
            loadAssetObj.transform.localPosition = Vector3.zero;
            loadAssetObj.transform.localScale = Vector3.one;
        }

        #region 更新
        protected override void FixedUpdate()
        {
            // Only client instances run the reconnect timer. Host and server instances skip it.
            if (LocalData.isClient)
            {
                /// <summary>
                ///  检测连接服务器状态
                /// </summary>
                reConnectTimeInterval += Time.deltaTime;
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. With a 0.02 s step, 3
                // s of accumulated time means 150 steps.
                if (reConnectTimeInterval >= maxReConnectTimeInterval)
                {
                    // StartClient is called again only if the client is still disconnected at the
                    // check. The timer resets either way, so the next attempt comes one full
                    // interval later.
                    if (!MyNetworkManager.Ins.isClientConnected)
                    {
                        MyNetworkManager.Ins.StartClient();
                    }
                    reConnectTimeInterval = 0;
                }
            }


            /// <summary>
            ///  检测地图是否加载完成
            /// </summary>
            if (LocalData.isLoadComplete && !LocalData.isRaySetDropPos)
            {
                // This path resets all load counters, raises isRaySetDropPos and lowers
                // isLoadComplete. The block therefore runs once per load, and because the drop
                // check comes later in this same method, the drop branch begins on the same step.
                if (currMapTilesNum >= 0)
                {
                    Debugger.Log("<color=yellow>加载完成=" + currMapTilesNum + "</color>");
                    currTimeInterval = 0;
                    currRefreshCountdown = 0;
                    currMapTilesNum = 0;
                    isOnUpdated = false;
                    LocalData.isRaySetDropPos = true;
                    LocalData.isLoadComplete = false;
                }
                else
                {
                    // Waiting path: it accumulates time since the last tile activity and performs
                    // the same hand-off once that time passes maxRefreshCountdown.
                    Debugger.Log("RefreshCountdown=" + currRefreshCountdown);
                    currRefreshCountdown += Time.deltaTime;
                    if (currRefreshCountdown > maxRefreshCountdown)
                    {
                        currTimeInterval = 0;
                        currRefreshCountdown = 0;
                        currMapTilesNum = 0;
                        isOnUpdated = false;
                        LocalData.isRaySetDropPos = true;
                        LocalData.isLoadComplete = false;
                    }
                }
            }

            /// 切换玩家视角和位置
            if (LocalData.isRaySetDropPos)
            {
                // The drop branch waits until PlayerRolesMaster has a local player. Until then it
                // does nothing and the flag stays raised for later steps.
                if (PlayerRolesMaster.Ins.localPlayer != null)
                {
                    player = PlayerRolesMaster.Ins.localPlayer;

                    if (player != null)
                    {
                        mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        // This return exits the whole FixedUpdate, so loading, click and selection
                        // handling are all skipped for this step until the player's
                        // currentRunPlayer exists.
                        if (mirrorPlayer.currentRunPlayer == null)
                        {
                            return;
                        }

                        // During the drop the player is hidden by zero scale, made kinematic and
                        // detached from DroneCamera and DroneMovement. IEReControlPlayer later
                        // restores the scale, the physics and the control.
                        player.transform.localScale = Vector3.zero;
                        player.GetComponent<Rigidbody>().isKinematic = true;
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                        player.GetComponent<DroneMovement>().enabled = false;
                        player.GetComponent<Rigidbody>().isKinematic = true;

                        // First-load branch: it waits maxTimeInterval, then places the player
                        // once, two units below the camera, and zeroes the camera rotation. The
                        // else branch below pins the player under the camera on every step while
                        // it waits.
                        if (LocalData.isFirstLoadPlayerMapsScene)
                        {
                            maxTimeInterval = 1.0f;          //设定的间隔时间
                            currTimeInterval += Time.deltaTime;
                            // With a 0.02 s fixed step, this fires on the 50th step after the drop
                            // begins.
                            if (currTimeInterval >= maxTimeInterval)
                            {
                                Debugger.Log("<color=yellow>用户位置初始化完成</color>=" + LocalData.isRaySetDropPos);

                                // Vector3.up * 2 puts the player straight below the camera. For
                                // example, a camera at (10, 50, 3) puts the player at (10, 48, 3).
                                player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                                Camera.main.transform.eulerAngles = Vector3.zero;

                                // Stopping by name first means a repeated drop restarts
                                // IEReControlPlayer instead of running two copies that would both
                                // move the player.
                                StopCoroutine("IEReControlPlayer");
                                StartCoroutine("IEReControlPlayer");

                                StopCoroutine("IEResetWaterTile");
                                StartCoroutine("IEResetWaterTile");

                                currRefreshCountdown = 0f;
                                currTimeInterval = 0;                     //地图加载计时
                                currMapTilesNum = 0;

                                // Clearing isRaySetDropPos ends the drop branch. Clearing
                                // isFirstLoadPlayerMapsScene sends every later drop through the
                                // else branch, which does not reset the camera rotation.
                                SingletonMono<UIMgr>.Ins.Close(UIType.UIRefreshHint);
                                LocalData.isRaySetDropPos = false;
                                LocalData.isFirstLoadPlayerMapsScene = false;
                            }
                        }
                        else
                        {
                            // In later drops the player follows the camera on every fixed step
                            // until the one-second wait ends, so the camera can keep moving
                            // meanwhile.
                            player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                            maxTimeInterval = 1.0f;          //设定的间隔时间
                            currTimeInterval += Time.deltaTime;
                            if (currTimeInterval >= maxTimeInterval)
                            {
                                Debugger.Log("<color=yellow>用户位置初始化完成</color>=" + LocalData.isRaySetDropPos);

                                StopCoroutine("IEReControlPlayer");
                                StartCoroutine("IEReControlPlayer");

                                StopCoroutine("IEResetWaterTile");
                                StartCoroutine("IEResetWaterTile");

                                currRefreshCountdown = 0f;
                                currTimeInterval = 0;                     //地图加载计时
                                currMapTilesNum = 0;

                                SingletonMono<UIMgr>.Ins.Close(UIType.UIRefreshHint);
                                LocalData.isRaySetDropPos = false;
                            }
                        }
                    }
                }
            }

            // player stays null until the first drop runs, so the loading checks below start only
            // after that.
            if (player != null)
            {
                // This branch runs on every fixed step while loading. It locks state switching,
                // closes the direct tip and the add-image panel, and stops position detection both
                // locally and through a server command.
                if (player.GetComponent<MirrorPlayer>().isLoading) //当主角在加载时
                {
                    LocalData.isCanSwitchPlayerState = false;

                    if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIDirectTip);
                        }
                    }

                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().addImgFuncUIObj.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().addImgFuncUIObj.SetActive(false);
                        }
                    }

                    LocalData.isStartDetectPlayerPos = false;
                    // The server command is sent again on every fixed step for as long as
                    // isLoading stays true.
                    player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                    currAdjustPosTimeInterv = 0;     //当前待调整的间隔时间

                }
                else                      //当主角不在加载时
                {
                    // When not loading, both initialization flags are set on every step.
                    // _isInitialized is the gate LateUpdate checks before it sends reports.
                    MathCalc.IsGameInitialized = true;
                    _isInitialized = true;

                    // The loading UI closes only if it exists and is currently visible, so
                    // repeated steps cost only the lookups.
                    if (SingletonMono<UIMgr>.Ins.GetUI<UILoading>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UILoading>().gameObject.activeSelf)
                        {
                            SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                        }
                    }
                }
            }

            // The add-image UI position event is sent on every fixed step: with the selected
            // frame's transform if there is one, otherwise with false and null.
            if (LocalData.currSelectAddImgFrame != null)
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, true, LocalData.currSelectAddImgFrame.transform);
            }
            else
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, false, null);
            }

            // Left-click handling: a general raycast for picture links, a UI check that can clear
            // the click flag, and, inside a space, a raycast for clickable objects.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray;

                // Bitwise NOT of bits 8 and 16 to 19 gives a mask of every layer except those
                // five. For example, a collider on layer 17 is ignored, while one on layer 0 can
                // be hit.
                LayerMask layerMask = ~(1 << 8 | 1 << 16 | 1 << 17 | 1 << 18 | 1 << 19);

                // Find the ray
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                //== Using Physics.Raycast
                RaycastHit hit;

                // With infinite range, Physics.Raycast reports only the nearest collider that
                // passes the mask, so a nearer untagged collider hides a picture behind it.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                {
                    // Colliders with either picture tag must carry an ObjectCtrl, because its
                    // openSeaURL is read without a null check.
                    if (hit.collider.tag == "ArtNFTPict" || hit.collider.tag == "ObjNFTPict")
                    {
                        Application.OpenURL(hit.collider.GetComponent<ObjectCtrl>().openSeaURL);
                    }

                }

                // IsPointerOverGameObject is true when the pointer is over UI. Only a selected UI
                // object tagged SetObjectInfo clears the click flag, which stops the selection
                // sync further down.
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    GameObject currentSelectedObj = EventSystem.current.currentSelectedGameObject;
                    if (currentSelectedObj != null)
                    {
                        if (currentSelectedObj.tag == "SetObjectInfo")
                        {
                            LocalData.isClickObject = false;
                        }
                    }
                }

                // Inside a space, a second ray is limited to the ClickableObject layer. It reuses
                // hit, so the result of the first raycast is overwritten.
                if ((mirrorPlayer != null) && (mirrorPlayer.isEnterSpace))
                {
                    Ray ray1;
                    ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // The LayerID value is cast to an int layer index and shifted into a
                    // single-bit mask.
                    LayerMask layerMask1 = (1 << (int)LayerID.ClickableObject);

                    if (Physics.Raycast(ray1, out hit, Mathf.Infinity, layerMask1))
                    {   //当点击youtube时
                        if (hit.collider.tag == "YoutubeVideo")
                        {
                            ObjectCtrl objectCtrl = hit.collider.GetComponent<ObjectCtrl>();
                            Debugger.Log("objectCtrl.url==============" + objectCtrl.url);
                            Application.OpenURL(objectCtrl.url);
                        }
                    }
                }
            }

            // On release, any pending judgement is stopped and a new one scheduled, so quick
            // repeated clicks produce one evaluation 0.2 s after the last release.
            if (Input.GetMouseButtonUp(0))
            {
                StopCoroutine("IEDelayJudgeWhetherClickObject");
                StartCoroutine("IEDelayJudgeWhetherClickObject");
            }



            // While the click flag is up, currSelectedObj follows the runtime selection on each
            // step. The flag drops when the selection is cleared or its object is deactivated, and
            // that ends this sync.
            if (LocalData.isClickObject && RuntimeSceneComponent.Ins != null)
            {
                if (RuntimeSceneComponent.Ins.Selection.activeTransform != null)
                {
                    LocalData.currSelectedObj = RuntimeSceneComponent.Ins.Selection.activeTransform.gameObject;

                    if (!RuntimeSceneComponent.Ins.Selection.activeTransform.gameObject.activeSelf)
                    {
                        LocalData.isClickObject = false;
                    }
                }
                else
                {
                    LocalData.isClickObject = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles the lottery result from the server. A null or empty winner name means no winner,
        /// and nothing changes.
        /// </summary>
        private void DetectLotteryCallBack(ServerLotteryData serverLotteryData)
        {
            string winningName = serverLotteryData.data.username;

            if (string.IsNullOrEmpty(winningName))
            {
                return;
            }

            // The winner's name is stored in NetData before UILottery opens, so the panel can read
            // it. The animated tip is then closed if it exists.
            NetData.winningLotteryPlayerName = winningName;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILottery);

            if (SingletonMono<UIMgr>.Ins.GetUI<UIAnimTip2D>() != null)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);
            }

            Debugger.Log("Detect lottery success!");
        }

        IEnumerator IEDelayJudgeWhetherClickObject()
        {
            // The selection is read 0.2 s after the mouse is released, so the check sees the
            // selection as it stands at that moment.
            yield return new WaitForSeconds(0.2f);
            if (RuntimeSceneComponent.Ins != null)
            {
                // A selected object leads to the teardown-then-open path. No selection leads to
                // the full teardown in the else block, which also clears the stored selections.
                if (RuntimeSceneComponent.Ins.Selection.activeGameObject != null)
                {
                    LocalData.currSelectedObj = RuntimeSceneComponent.Ins.Selection.activeGameObject;
                    Debugger.Log("1LocalData.currSelectedObject.name=============" + LocalData.currSelectedObj.name);
                    if (LocalData.lastSelectedObj != null)
                    {
                        // Teardown of the previous selection runs only when one exists and differs
                        // from the new one. The first selection, or clicking the same object
                        // again, skips it. The blocks below are keyed first on the new selection's
                        // type, then on the previous one's.
                        if (LocalData.lastSelectedObj != LocalData.currSelectedObj)
                        {
                            //*****点击上一次选中的物体******//
                            if (LocalData.currSelectedObj.tag == "Space")
                            {
                                // When the new selection is a Space and the previous one had
                                // ObjectCtrl or ArtCtrl, the info panel is closed. An AssetBundle
                                // object also hides the player button and resets the look-at
                                // camera, and a Text object closes the text panel.
                                if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null)
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                    }

                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null)
                                    {
                                        ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();

                                        if (objectCtrl.objectType == ObjectType.AssetBundle)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }

                                        if (objectCtrl.objectType == ObjectType.Text)
                                        {
                                            if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                            {
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                            }
                                        }
                                    }
                                }

                                if (LocalData.lastSelectedObj.GetComponent<TextCtrl>() != null)
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                    }
                                }
                            }

                            //*****点击当前选中的物体******//
                            if ((LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null) || (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null))
                            {
                                // When the new selection has ObjectCtrl or ArtCtrl and the
                                // previous one was a Space, the space data panel closes, the
                                // player button is hidden, the camera is reset and the space's
                                // auto-rotation resumes.
                                if (LocalData.lastSelectedObj.tag == "Space")
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                    }

                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();

                                    SpaceTemplate lastSpaceTemp = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    // Every object tagged Space is expected to carry
                                    // SpaceTemplate. Its GetComponent result is used without a
                                    // null check here and in the other Space branches.
                                    if (lastSpaceTemp.isAutoRotate)
                                    {
                                        lastSpaceTemp.isRotate = true;
                                    }
                                }

                                if (LocalData.lastSelectedObj.GetComponent<TextCtrl>() != null)
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                    }
                                }

                                if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null)
                                {
                                    ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();

                                    if (objectCtrl.objectType == ObjectType.Text)
                                    {
                                        if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                        }
                                    }
                                }
                            }

                            //*****点击当前选中的物体******//
                            if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                            {
                                // When the new selection has TextCtrl, a previous Space is torn
                                // down as above. Otherwise, a previous ObjectCtrl or ArtCtrl
                                // closes the info panel and, if it was an AssetBundle, resets the
                                // player button and camera.
                                if (LocalData.lastSelectedObj.tag == "Space")
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                    }

                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();

                                    SpaceTemplate lastSpaceTemp = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    if (lastSpaceTemp.isAutoRotate)
                                    {
                                        lastSpaceTemp.isRotate = true;
                                    }
                                }
                                else if ((LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null))
                                {
                                    if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf))
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                    }

                                    if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null)
                                    {
                                        ObjectCtrl objectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                        if (objectCtrl.objectType == ObjectType.AssetBundle)
                                        {
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }
                                    }
                                }
                            }

                            //*****点击当前选中的文字物体******//
                            ObjectCtrl currTextObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                            // A new selection whose ObjectCtrl is of type Text also matched the
                            // earlier ObjectCtrl case, so the same teardown steps can run twice
                            // for it. The Close calls are guarded by activeSelf; the ResetCam
                            // calls are not.
                            if (currTextObjectCtrl != null && currTextObjectCtrl.objectType == ObjectType.Text)
                            {
                                if (LocalData.lastSelectedObj.tag == "Space")
                                {
                                    UISetSpaceGoData setSpaceGoData = SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>();
                                    if (setSpaceGoData != null && setSpaceGoData.gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                    }

                                    UIMain uiMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
                                    uiMain.btnShowOrHidePlayer.gameObject.SetActive(false);
                                    uiMain.camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();

                                    SpaceTemplate lastTextSpaceTemp = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                    if (lastTextSpaceTemp.isAutoRotate)
                                    {
                                        lastTextSpaceTemp.isRotate = true;
                                    }
                                }
                                else if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null)
                                {
                                    UISetSpaceInfo setSpaceInfo = SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>();
                                    if (setSpaceInfo != null && setSpaceInfo.gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                    }

                                    ObjectCtrl lastTextObjectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                    if (lastTextObjectCtrl != null && lastTextObjectCtrl.objectType == ObjectType.AssetBundle)
                                    {
                                        UIMain uiMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
                                        uiMain.btnShowOrHidePlayer.gameObject.SetActive(false);
                                        uiMain.camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                    }
                                }
                            }

                            // Whatever the new selection is, a previous Space resumes
                            // auto-rotation if it has that enabled.
                            if (LocalData.lastSelectedObj.tag == "Space")
                            {
                                SpaceTemplate lastSpaceTemp = LocalData.lastSelectedObj.GetComponent<SpaceTemplate>();
                                if (lastSpaceTemp.isAutoRotate)
                                {
                                    lastSpaceTemp.isRotate = true;
                                }
                            }

                            if (LocalData.lastSelectedObj.GetComponent<ObjectCtrl>() != null)
                            {
                                ObjectCtrl lastObjectCtrl = LocalData.lastSelectedObj.GetComponent<ObjectCtrl>();
                                // A previous PhotoBooth ObjectCtrl resumes auto-rotation when that
                                // is enabled, and its extra text objects are hidden.
                                if (lastObjectCtrl.objectType == ObjectType.PhotoBooth)
                                {
                                    if (lastObjectCtrl.isAutoRotate)
                                    {
                                        lastObjectCtrl.isRotate = true;
                                    }

                                    lastObjectCtrl.ShowOrHideAddTextObjs(false);
                                }
                            }

                            if (LocalData.lastSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                ArtCtrl lastArtCtrl = LocalData.lastSelectedObj.GetComponent<ArtCtrl>();
                                if (lastArtCtrl.artType == ArtType.PhotoBooth)
                                {
                                    // A PhotoBooth art piece keeps its ObjectCtrl on its parent,
                                    // and that parent is used without a null check. The art
                                    // piece's own position, rotation and scale are then reset.
                                    Transform lastObjectCtrlTransform = LocalData.lastSelectedObj.transform.parent;
                                    ObjectCtrl lastObjectCtrl = lastObjectCtrlTransform.GetComponent<ObjectCtrl>();

                                    if (lastObjectCtrl.isAutoRotate)
                                    {
                                        lastObjectCtrl.isRotate = true;
                                    }

                                    lastObjectCtrl.ShowOrHideAddTextObjs(false);
                                    lastArtCtrl.ResetPos_Euler_Scale();
                                }
                            }

                            if (LocalData.lastSelectedObj.GetComponent<TextCtrl>() != null)
                            {
                                TextCtrl lastTextCtrl = LocalData.lastSelectedObj.GetComponent<TextCtrl>();
                                if (lastTextCtrl.artType == ArtType.Text)
                                {
                                    Transform lastObjectCtrlTransform = LocalData.lastSelectedObj.transform.parent;
                                    ObjectCtrl lastObjectCtrl = null;
                                    // For a previous Text TextCtrl, the parent's ObjectCtrl is
                                    // optional here. The rotation, the text objects and the text's
                                    // transform are reset only when the parent has one.
                                    if (lastObjectCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                    {
                                        lastObjectCtrl = lastObjectCtrlTransform.GetComponent<ObjectCtrl>();

                                        if (lastObjectCtrl.isAutoRotate)
                                        {
                                            lastObjectCtrl.isRotate = true;
                                        }

                                        lastObjectCtrl.ShowOrHideAddTextObjs(false);
                                        lastTextCtrl.ResetPos_Euler_Scale();
                                    }

                                }
                            }
                        }
                    }

                    // Inactive objects and any object named AIGirl open no panel and leave
                    // isClickObject unchanged, yet lastSelectedObj is still updated at the end.
                    if ((LocalData.currSelectedObj.activeSelf) && (LocalData.currSelectedObj.name != "AIGirl"))
                    {
                        LocalData.isClickObject = true;

                        // An object with exactly this name opens the info panel in any play mode,
                        // even before the Space and Edit checks below.
                        if (LocalData.currSelectedObj.name == "ZoomVideoMeeting")
                        {
                            ObjectType objType = ObjectType.None;
                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                            {
                                objType = LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType;
                            }

                            if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                string artTypeStr = LocalData.currSelectedObj.GetComponent<ArtCtrl>().artType.ToString();
                                // Enum.Parse converts the ArtType name to the ObjectType member
                                // with the same name; for example, ArtType.PhotoBooth becomes
                                // ObjectType.PhotoBooth. It is case-sensitive and throws
                                // ArgumentException when no member matches, so the two enums must
                                // share names. If both components are present, the ArtCtrl result
                                // wins.
                                objType = (ObjectType)Enum.Parse(typeof(ObjectType), artTypeStr);
                            }

                            // Open-or-update pattern used throughout: a hidden panel is opened
                            // with the new object, a visible one is retargeted through
                            // UpdateCurrSelectedObj, and a null lookup also leads to Open2DUI.
                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                            {
                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                                }
                                else
                                {
                                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objType, LocalData.currSelectedObj);
                                }
                            }
                            else
                            {
                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                            }
                        }

                        //******************选中Space物体******************//
                        if (LocalData.currSelectedObj.tag == "Space")
                        {
                            // A selected Space stops auto-rotating and opens or retargets
                            // UISetSpaceGoData in every play mode.
                            SpaceTemplate spaceTemp = LocalData.currSelectedObj.GetComponent<SpaceTemplate>();
                            if (spaceTemp.isAutoRotate)
                            {
                                spaceTemp.isRotate = false;
                            }

                            //自由输入
                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null)
                            {
                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceGoData, LocalData.currSelectedObj);
                                }
                                else
                                {
                                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().UpdateCurrSelectedObj(LocalData.currSelectedObj);
                                }
                            }
                            else
                            {
                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceGoData, LocalData.currSelectedObj);
                            }


                            // The player button and the look-at widget are switched on only when
                            // they are hidden, so selecting again does not reset an already
                            // visible button.
                            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                            {
                                if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(true);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isShowPlayer = false;
                                    // Collapsing the button's second child requires the button to
                                    // have at least two children. isShowPlayer is set to false at
                                    // the same moment so the two stay consistent.
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.zero;
                                }

                                if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.SetActive(true);
                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.transform.localScale = Vector3.one * 0.6f;
                                }
                            }

                        }
                        else
                        {
                            // These locals are reassigned several times below, depending on which
                            // components the selected object or its parent carries.
                            ObjectCtrl currObjectCtrl = null;
                            ArtCtrl currArtCtrl = null;

                            //******************选中Object3D物体******************//
                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                // Components on the selected object: a PhotoBooth pauses
                                // auto-rotation and shows its extra text objects, and an
                                // AssetBundle shows the player button and the look-at widget at
                                // 0.6 scale.
                                if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                                {
                                    currObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                                    if (currObjectCtrl.objectType == ObjectType.PhotoBooth)
                                    {
                                        if (currObjectCtrl.isAutoRotate)
                                        {
                                            currObjectCtrl.isRotate = false;
                                        }

                                        currObjectCtrl.ShowOrHideAddTextObjs(true);
                                    }

                                    //2D-->3打开播放器的按钮
                                    if (currObjectCtrl.objectType == ObjectType.AssetBundle)
                                    {
                                        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                                        {
                                            if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(true);
                                                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isShowPlayer = false;
                                                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.zero;
                                            }



                                            if (!SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.gameObject.SetActive(true);
                                                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.transform.localScale = Vector3.one * 0.6f;
                                            }
                                        }
                                    }
                                }

                                Transform currArtCtrlTransform = null;

                                if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                                {
                                    currArtCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                                    currArtCtrlTransform = LocalData.currSelectedObj.transform.parent;

                                    if (currArtCtrl.artType == ArtType.PhotoBooth)
                                    {
                                        // For a PhotoBooth art piece, the ObjectCtrl comes from
                                        // the parent, and the parent must have one, since it is
                                        // used without a null check.
                                        currObjectCtrl = currArtCtrlTransform.GetComponent<ObjectCtrl>();

                                        if (currObjectCtrl.isAutoRotate)
                                        {
                                            currObjectCtrl.isRotate = false;
                                        }

                                        currObjectCtrl.ShowOrHideAddTextObjs(true);
                                    }
                                }
                                //****************修改******************//
                                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode == PlayMapsMode.Edit)
                                {
                                    // Edit mode has three paths. An object with GlobalObjectItem
                                    // opens the info panel only for its owner. An ArtCtrl object
                                    // without GlobalObjectItem follows targetObj or its art type.
                                    // Any other object uses its own ObjectCtrl type.
                                    if (LocalData.currSelectedObj.GetComponent<GlobalObjectItem>() != null)
                                    {
                                        // Ownership compares GlobalObjectItem.UserID with
                                        // GameStart.CurrentUserId. Items owned by another user
                                        // open no panel in Edit mode.
                                        if (LocalData.currSelectedObj.GetComponent<GlobalObjectItem>().UserID == GameStart.CurrentUserId)
                                        {
                                            ObjectType objType = ObjectType.None;
                                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                                            {
                                                currObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                                                objType = currObjectCtrl.objectType;
                                            }

                                            if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                                            {
                                                currArtCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                                                string artTypeStr = currArtCtrl.artType.ToString();
                                                // ArtCtrl is read after ObjectCtrl, so on an object
                                                // with both components the parsed art type decides
                                                // which panel layout is used.
                                                objType = (ObjectType)Enum.Parse(typeof(ObjectType), artTypeStr);
                                            }

                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                            {
                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                                            }
                                        }
                                    }
                                    else if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                                    {
                                        currArtCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();

                                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>().targetObj != null)
                                        {
                                            // targetObj must carry an ObjectCtrl. The panel uses
                                            // the target's objectType but is bound to the selected
                                            // art object.
                                            currObjectCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>().targetObj.GetComponent<ObjectCtrl>();
                                            // A target with an empty userID is open to anyone. A
                                            // non-empty one opens the panel only when it matches
                                            // the current user exactly, since string.Equals is
                                            // ordinal and case-sensitive.
                                            if (string.IsNullOrEmpty(currObjectCtrl.userID))
                                            {
                                                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                                {
                                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                    }
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                if (currObjectCtrl.userID.Equals(GameStart.CurrentUserId))
                                                {
                                                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                                    {
                                                        if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                        {
                                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                        }
                                                        else
                                                        {
                                                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ObjectType objType = ObjectType.None;
                                            // ArtType.Art maps straight to ObjectType.Art. Any
                                            // other art type goes through Enum.Parse and needs an
                                            // ObjectType member of the same name.
                                            if (currArtCtrl.artType == ArtType.Art)
                                            {
                                                objType = ObjectType.Art;
                                            }
                                            else
                                            {
                                                string artTypeStr = currArtCtrl.artType.ToString();
                                                objType = (ObjectType)Enum.Parse(typeof(ObjectType), artTypeStr);
                                            }


                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                            {
                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(objType, LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, objType, LocalData.currSelectedObj);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reaching this else means the object has no
                                        // GlobalObjectItem and no ArtCtrl, so the outer condition
                                        // guarantees an ObjectCtrl here.
                                        currObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();

                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
                                        {
                                            if (!SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                            }
                                            else
                                            {
                                                SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().UpdateCurrSelectedObj(currObjectCtrl.objectType, LocalData.currSelectedObj);
                                            }
                                        }
                                        else
                                        {
                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetSpaceInfo, currObjectCtrl.objectType, LocalData.currSelectedObj);
                                        }
                                    }
                                }

                                // In Run mode the panels of the new selection are closed instead
                                // of opened. An AssetBundle object also hides the player button
                                // and resets the look-at camera.
                                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode == PlayMapsMode.Run)
                                {
                                    if (LocalData.currSelectedObj.tag == "Space")
                                    {
                                        if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf))
                                        {
                                            SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                        }
                                    }
                                    else
                                    {
                                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                                        {
                                            if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf))
                                            {
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                            }

                                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                                            {
                                                currObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();

                                                if (currObjectCtrl.objectType == ObjectType.AssetBundle)
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                                }
                                            }

                                            if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                                            {
                                                currArtCtrlTransform = LocalData.currSelectedObj.transform.parent;
                                                if (currArtCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                                {
                                                    currObjectCtrl = currArtCtrlTransform.GetComponent<ObjectCtrl>();
                                                }
                                            }
                                        }

                                        // A text object selected in Run mode closes the text
                                        // editing panel, so text can only be edited in Edit mode.
                                        if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                                        {
                                            if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                            {
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                            }

                                            currArtCtrlTransform = LocalData.currSelectedObj.transform.parent;
                                            if (currArtCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                            {
                                                currObjectCtrl = currArtCtrlTransform.GetComponent<ObjectCtrl>();
                                            }
                                        }
                                    }
                                }
                            }

                            // Any TextCtrl object that is not a Space reaches this block, even one
                            // without ObjectCtrl or ArtCtrl. Its parent's ObjectCtrl, if present,
                            // pauses auto-rotation and shows the extra text objects.
                            if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                            {
                                TextCtrl textCtrl = LocalData.currSelectedObj.GetComponent<TextCtrl>();

                                // The text's parent is read without a check, so a TextCtrl object
                                // must have a parent transform.
                                Transform currObjectCtrlTransform = LocalData.currSelectedObj.transform.parent;
                                if (currObjectCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                {
                                    currObjectCtrl = currObjectCtrlTransform.GetComponent<ObjectCtrl>();
                                    if (currObjectCtrl.isAutoRotate)
                                    {
                                        currObjectCtrl.isRotate = false;
                                    }

                                    currObjectCtrl.ShowOrHideAddTextObjs(true);
                                }

                                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode == PlayMapsMode.Edit)
                                {
                                    // In Edit mode the text panel opens with the fixed title and
                                    // textCtrl.describe when there was no previous selection or it
                                    // differs from this one. Clicking the same text object again
                                    // leaves the open panel as it is.
                                    if (LocalData.lastSelectedObj != null)
                                    {
                                        if (LocalData.lastSelectedObj != LocalData.currSelectedObj)
                                        {
                                            if (currObjectCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                            {
                                                currObjectCtrl = currObjectCtrlTransform.GetComponent<ObjectCtrl>();
                                            }

                                            if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null)
                                            {
                                                if (!SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                                {
                                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                                }
                                                else
                                                {
                                                    SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                                }
                                            }
                                            else
                                            {
                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (currObjectCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                        {
                                            currObjectCtrl = currObjectCtrlTransform.GetComponent<ObjectCtrl>();
                                        }

                                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null)
                                        {
                                            if (!SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf)
                                            {
                                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                            }
                                            else
                                            {
                                                SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().UpdateCurrSelectedObj("Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                            }
                                        }
                                        else
                                        {
                                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetObjTextContent, "Brand Name", textCtrl.describe, LocalData.currSelectedObj);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The new object is stored as the previous selection for the next release,
                    // whichever branch ran, including the AIGirl and inactive cases.
                    LocalData.lastSelectedObj = LocalData.currSelectedObj;
                }
                else
                {
                    // Nothing is selected now, so everything tied to the last stored selection is
                    // torn down, and then all selection state is cleared.
                    if (LocalData.currSelectedObj != null)
                    {
                        // A Space closes its data panel, hides the player button, resets the
                        // look-at camera and resumes auto-rotation if that is enabled.
                        if (LocalData.currSelectedObj.tag == "Space")
                        {
                            if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf))
                            {
                                SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceGoData);
                            }

                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                            SpaceTemplate currSpaceTemp = LocalData.currSelectedObj.GetComponent<SpaceTemplate>();
                            if (currSpaceTemp.isAutoRotate)
                            {
                                currSpaceTemp.isRotate = true;
                            }
                        }
                        else
                        {
                            // An ObjectCtrl or ArtCtrl object closes the info panel. An
                            // AssetBundle also resets the player button and camera, and a TextCtrl
                            // object closes the text panel.
                            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null || LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                            {
                                if ((SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf))
                                {
                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetSpaceInfo);
                                }

                                if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                                {
                                    ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();

                                    if (objectCtrl.objectType == ObjectType.AssetBundle)
                                    {
                                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
                                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
                                    }
                                }
                            }

                            if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                            {
                                if ((SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>() != null) && (SingletonMono<UIMgr>.Ins.GetUI<UISetObjTextContent>().gameObject.activeSelf))
                                {
                                    SingletonMono<UIMgr>.Ins.Close(UIType.UISetObjTextContent);
                                }
                            }
                        }

                        // A PhotoBooth ObjectCtrl resumes auto-rotation and hides its extra text
                        // objects, mirroring what selecting it turned on.
                        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                        {
                            ObjectCtrl currObjectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                            if (currObjectCtrl.objectType == ObjectType.PhotoBooth)
                            {
                                if (currObjectCtrl.isAutoRotate)
                                {
                                    currObjectCtrl.isRotate = true;
                                }

                                currObjectCtrl.ShowOrHideAddTextObjs(false);
                            }
                        }

                        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>() != null)
                        {
                            ArtCtrl currArtCtrl = LocalData.currSelectedObj.GetComponent<ArtCtrl>();
                            if (currArtCtrl.artType == ArtType.PhotoBooth)
                            {
                                // A PhotoBooth art piece restores its parent's ObjectCtrl. As when
                                // it was selected, the parent must carry one.
                                Transform currObjectCtrlTransform = LocalData.currSelectedObj.transform.parent;
                                ObjectCtrl currObjectCtrl = currObjectCtrlTransform.GetComponent<ObjectCtrl>();

                                if (currObjectCtrl.isAutoRotate)
                                {
                                    currObjectCtrl.isRotate = true;
                                }

                                currObjectCtrl.ShowOrHideAddTextObjs(false);
                            }
                        }

                        if (LocalData.currSelectedObj.GetComponent<TextCtrl>() != null)
                        {
                            TextCtrl currTextCtrl = LocalData.currSelectedObj.GetComponent<TextCtrl>();
                            if (currTextCtrl.artType == ArtType.Text)
                            {
                                Transform currObjectCtrlTransform = LocalData.currSelectedObj.transform.parent;
                                ObjectCtrl currObjectCtrl = null;
                                // For a Text TextCtrl the parent's ObjectCtrl is optional, and
                                // rotation and text objects are restored only when it is found.
                                if (currObjectCtrlTransform.GetComponent<ObjectCtrl>() != null)
                                {
                                    currObjectCtrl = currObjectCtrlTransform.GetComponent<ObjectCtrl>();

                                    if (currObjectCtrl.isAutoRotate)
                                    {
                                        currObjectCtrl.isRotate = true;
                                    }

                                    currObjectCtrl.ShowOrHideAddTextObjs(false);
                                }
                            }
                        }
                    }

                    // Clearing all three values means the next selection starts with no previous
                    // object, so the teardown comparison is skipped for it.
                    LocalData.isClickObject = false;
                    LocalData.currSelectedObj = null;
                    LocalData.lastSelectedObj = null;
                }
            }
        }


        private void GetAllSpaceDataCallBack(NewServerSpacesData newServerSpacesData)
        {
        }

        private void DeleteSpaceDataCallBack()
        {
        }


        private void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
        {
            Debugger.Log("Get space file success");
            Debugger.Log("Count" + spaceFiles.data.Count);

            // Every file listed in the response goes on to DownloadSpaceFiles with thumbnails
            // enabled by default.
            DownloadSpaceFiles(spaceFiles);
        }


        public void DownloadSpaceFiles(SpaceFiles spaceFiles, bool isDownloadThumbnailFile = true)
        {
            // Only a non-empty list is processed. spaceFiles.data itself is dereferenced for the
            // count, so it must not be null.
            if (spaceFiles.data.Count > 0)
            {
                List<FileData> fileDataList = spaceFiles.data;
                for (int i = 0; i < fileDataList.Count; i++)
                {
                    FileType fileType = FileType.None;
                    // Exact, case-sensitive string match: "Picture" and "Video" map to their enum
                    // values, and any other text stays FileType.None but is still passed on to
                    // download.
                    switch (fileDataList[i].fileType)
                    {
                        case "Picture":
                            fileType = FileType.Picture;
                            break;

                        case "Video":
                            fileType = FileType.Video;
                            break;
                    }

                    // Each file is requested with its own id and the thumbnail callback. Results
                    // arrive per file through DownloadSpaceThumbnailCallBack, in whatever order
                    // the downloads finish.
                    ToolMgr.Ins.DownloadSpaceFile(fileType, fileDataList[i], fileDataList[i].id, isDownloadThumbnailFile, DownloadSpaceThumbnailCallBack);
                }
            }
        }


        private void DownloadSpaceThumbnailCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
        {
            // Each downloaded file creates a new root GameObject with a SpriteRenderer that shows
            // the image.
            GameObject test = new GameObject("123");
            SpriteRenderer spriteRenderer = test.AddComponent<SpriteRenderer>();

            // Texture2D.LoadImage resizes the texture to the decoded image's size, so the 100 by
            // 100 start size is only a placeholder. The sprite then covers the whole texture with
            // a centered pivot.
            Texture2D t = new Texture2D(100, 100);
            t.LoadImage(bytes);


            Sprite sprite = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), new Vector2(0.5f, 0.5f));
            spriteRenderer.sprite = sprite;
        }

        private void DownloadSpacePictFileCallBack(FileType fileType, string id, byte[] bytes)
        {
        }

        /// <summary>
        /// /// 加载更新自己的状态坐标并提需要更新的坐标
        /// </summary>
        private void LateUpdate()
        {
            // Reporting runs only when a player is cached, is not loading and FixedUpdate has set
            // _isInitialized.
            if (player != null)
            {
                if (!player.GetComponent<MirrorPlayer>().isLoading)
                {
                    try
                    {
                        if (_isInitialized)
                        {
                            // destination stays Vector2d.zero unless the coordinate report fires
                            // in the same frame, and the HandleUserInput call below receives that
                            // value.
                            Vector2d destination = Vector2d.zero;

                            float deltaTime = Time.deltaTime;

                            // Accumulates real frame time. Unlike in FixedUpdate, Time.deltaTime
                            // here is the rendered frame's duration.
                            passedTime += deltaTime;
                            if (passedTime >= uptoTime)
                            {
                                // The message carries the camera's local x, y and z after two
                                // spaces; for example, position (12.5, 30, -4) gives "  12.5, 30,
                                // -4".
                                InformationEventArgs infodest = new InformationEventArgs("  " + Camera.main.transform.localPosition.x + ", " + Camera.main.transform.localPosition.y + ", " + Camera.main.transform.localPosition.z);        //地图坐标 x,y,z
                                OnShowUserLocationXYZ(infodest);

                                // The camera's globe anchor holds its place on the globe; the
                                // report carries it as a latitude/longitude pair.
                                var lngLatHeight = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                                // In Cesium's double3, x is longitude and y is latitude, so
                                // destination.x holds latitude. For example, (116.4, 39.9, 50)
                                // becomes (39.9, 116.4).
                                destination = new Vector2d(lngLatHeight.y, lngLatHeight.x);

                                // 更新自己的状态
                                if (networking.IsSocketOpened)
                                {
                                    // The JSON command holds the RequestCoordinate cmd, the user
                                    // id and val as "lat,lng", for example "39.9,116.4". If the
                                    // socket is closed, the timer is still reduced below, so that
                                    // report is dropped rather than retried on the next frame.
                                    string posData = JsonUtility.ToJson(new CommandMessage() { cmd = PlayerCMD.RequestCoordinate, id = GameStart.CurrentUserId, val = destination.x + "," + destination.y });
                                    networking.SendMsg(posData);
                                }

                                // Subtracting keeps the overshoot. For example, 3.016 s becomes
                                // 0.016, which keeps the long-run period at uptoTime rather than
                                // drifting later by a frame each time.
                                passedTime -= uptoTime;
                            }

                            deltaTime = Time.deltaTime;
                            passedTimeAddr += deltaTime;
                            // On its own 15 s cycle this calls HandleUserInput, which only clears
                            // _hasResponse.
                            if (passedTimeAddr >= uptoTimeAddr)
                            {
                                HandleUserInput(destination);
                                passedTimeAddr -= uptoTimeAddr;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the block, such as a main camera without
                        // CesiumGlobeAnchor, silently ends this frame's update. Timer increments
                        // made before the throw are kept.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 分析并显示各个URl请求结果
        /// </summary>
        /// <param name="searchLatlng"></param>
        private void HandleUserInput(Vector2d searchLatlng)
        {
            // Resets the response flag so HasResponse reads false until HandleGeocoderResponse
            // stores a new result.
            _hasResponse = false;
        }

        private void HandleGeocoderResponse(ReverseGeocodeResponse res)
        {
            // The flag and Response are stored before the event is raised, so handlers such as
            // SearchLocation_OnGeocoderResponse see HasResponse as true and can read the new
            // result.
            _hasResponse = true;
            Response = res;
            if (OnGeocoderResponse != null)
            {
                OnGeocoderResponse(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 搜索位置响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchLocation_OnGeocoderResponse(object sender, EventArgs e)
        {
            // Runs only when the player is not loading. player must already be cached, because it
            // is dereferenced without a null check.
            if (!player.GetComponent<MirrorPlayer>().isLoading)
            {
                // Response is serialized to indented JSON with the Mapbox converters and then read
                // token by token.
                string featureJson = JsonConvert.SerializeObject(Response, Formatting.Indented, JsonConverters.Converters);
                JsonReader reader = new JsonTextReader(new StringReader(featureJson));
                bool shouldRead = false;
                // Any token whose value contains "place_name", usually the property name, raises
                // the flag. The next token's value is logged and the method returns, so only the
                // first match is logged. Without a match, the loop just runs to the end.
                while (reader.Read())
                {
                    if (shouldRead == true)
                    {
                        Debugger.Log(reader.Value.ToString());
                        return;
                    }
                    if (reader.Value != null)
                    {
                        if (reader.Value.ToString().Contains("place_name"))
                        {
                            shouldRead = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs about six seconds in timed steps: tips, placement and a chained tween that hands
        /// back control, then clearing the loading state locally and on the server, then
        /// AutoTransferAddress, and last the NPC load. The tweens run on their own timeline next to
        /// these waits.
        /// </summary>
        public IEnumerator IEReControlPlayer()
        {
            // Waits one second after FixedUpdate starts the coroutine before showing any tip or
            // moving the player.
            yield return new WaitForSeconds(1.0f);

            // The NPC locating tip appears only while searching for the NPC outside a treasure
            // hunt, and only when the current address equals one of the five listed strings
            // exactly.
            if (LocalData.isLookForNPC_WiseMan && !LocalData.isStartGroundTreasHunt)
            {
                if (LocalData.currLocationAddress == "Athens Greece" || LocalData.currLocationAddress == "New York America"
                    || LocalData.currLocationAddress == "Beijing China" || LocalData.currLocationAddress == "Cape Town South Africa"
                    || LocalData.currLocationAddress == "Dubai United Arab Emirates")
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Locating NPC, please wait.");
                }
            }


            // During a ground treasure hunt, arriving at the same address as
            // NetData.currNetAddress opens UINoUseFlyMode.
            if (LocalData.isStartGroundTreasHunt && !LocalData.isLookForNPC_WiseMan)
            {
                if (LocalData.currLocationAddress == NetData.currNetAddress)
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UINoUseFlyMode);
                }
            }



            Camera.main.transform.eulerAngles = Vector3.zero;

            // When the teleport target marker is active, the player is placed relative to it and
            // then turned to face it. Otherwise the camera copies the player's rotation.
            if (PlayerCoordinates.Ins.transmitTargetPointObj.activeSelf)
            {
                player.transform.position = Vector3.zero;

                //随机分布飞机的位置
                bool isEnterFortuneWheelSpace = ConstDef.IsEnterFortuneWheelSpace;
                // The fortune-wheel flag is consumed here (set back to false), so the small ring
                // is used for only one teleport.
                if (isEnterFortuneWheelSpace)
                {
                    Debugger.Log(" isEnterFortuneWheelSpace =" + isEnterFortuneWheelSpace);
                    ConstDef.IsEnterFortuneWheelSpace = false;

                    // UnityEngine.Random.Range with int bounds excludes the upper bound, so the
                    // index stays within 0 to Count-1; for example, 72 points give indices 0 to
                    // 71. An empty list would throw. The chosen point is raised 20 units.
                    List<Vector3> centerPointsList = ToolMgr.Ins.SetFullCirclePointsPos(player, 1f, 1);
                    player.transform.position = centerPointsList[UnityEngine.Random.Range(0, centerPointsList.Count)] + Vector3.up * 20;
                }
                else
                {
                    List<Vector3> centerPointsList = ToolMgr.Ins.SetFullCirclePointsPos(player, 150f, 72);
                    player.transform.position = centerPointsList[UnityEngine.Random.Range(0, centerPointsList.Count)] + Vector3.up * 20;
                }

                // This overwrite puts the player two units below the camera, so the ring position
                // chosen above is not the one it keeps.
                player.transform.position = Camera.main.transform.position - Vector3.up * 2;

                //飞机lookat
                Camera.main.transform.LookAt(PlayerCoordinates.Ins.transmitTargetPointObj.transform.position);
                // Player and camera both face the marker. DroneMovement's current and wanted yaw
                // are then set to the new heading, so the two start from it.
                player.transform.LookAt(PlayerCoordinates.Ins.transmitTargetPointObj.transform.position);

                player.GetComponent<DroneMovement>().currentYRotation = player.localEulerAngles.y;
                player.GetComponent<DroneMovement>().wantedYRotation = player.localEulerAngles.y;
            }
            else
            {
                // Without a teleport target, the camera takes the player's full rotation, and the
                // flattening below then keeps only its yaw.
                Camera.main.transform.eulerAngles = player.transform.eulerAngles;
            }

            // Only yaw is kept for camera and player; for example, (15, 90, 5) becomes (0, 90, 0),
            // so the drone starts level.
            Camera.main.transform.eulerAngles = new Vector3(
                    0,
                    Camera.main.transform.localEulerAngles.y,
                    0);

            player.localEulerAngles = new Vector3(
                  0,
                  player.localEulerAngles.y,
                  0);

            // Restores the scale that the drop branch of FixedUpdate set to zero, so the player
            // becomes visible again.
            player.localScale = Vector3.one;

            Debugger.Log("<color=red>=============IEReControlPlayer11111111111111============</color>");

            #region 切换主角的状态
            // targetPos is four units along the player's forward axis; for example, a player at
            // (0, 10, 0) facing +z gets (0, 10, 4).
            DroneMovement droneMovement = player.GetComponent<DroneMovement>();
            DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
            Rigidbody rigidbody = player.GetComponent<Rigidbody>();

            //初始面对飞机							
            Vector3 targetPos = player.position + player.forward * 4;  //自己的伟大目标点

            // Control stays detached and the body kinematic while the tween runs, so physics and
            // input cannot fight the DOMove.
            droneCamera.ourDrone = null;
            droneCamera.pickedMyDrone = false;
            droneMovement.enabled = false;
            rigidbody.isKinematic = true;

            // DOMove carries the player to targetPos in 1 s. Its completion starts a 1 s
            // DODynamicLookAt that turns the camera toward a point 2 units above the PlayerFly
            // child, and the final callback hands control back.
            player.DOMove(targetPos, 1f).OnComplete(() =>
                {
                    player.position = targetPos;

                    // Both callbacks snap the player to targetPos, and the camera's final LookAt
                    // fixes any leftover offset. The player must have a child named PlayerFly,
                    // since Find is not null-checked.
                    Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1f).OnComplete(() =>
                    {
                        player.position = targetPos;
                        Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);

                        // Tilts, tilt velocities and camera scroll values are zeroed, so leftover
                        // input from before the drop does not move the drone once it is
                        // re-enabled.
                        droneMovement.tiltAmountSideways = 0;
                        droneMovement.tiltVelocitySideways = 0;
                        droneMovement.tiltAmountForward = 0;
                        droneMovement.tiltVelocityForward = 0;
                        droneCamera.zScrollValue = 0f;
                        droneCamera.yScrollValue = 0f;
                        droneCamera.zScrollAmountSensitivityTemp = 0f;
                        droneCamera.yScrollAmountSensitivityTemp = 0f;
                        // Physics resumes with gravity and a mass of 10. Only after that are the
                        // camera and movement components reattached to this player.
                        rigidbody.useGravity = true;
                        rigidbody.isKinematic = false;
                        rigidbody.mass = 10.0f;

                        droneCamera.ourDrone = player.gameObject;
                        droneCamera.pickedMyDrone = true;
                        droneMovement.enabled = true;     //主角飞机移动组件

                        // Local control and state switching come back here. An online battle also
                        // opens its game UI at this point.
                        PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                        LocalData.isCanCtrlUser = true;
                        LocalData.isOtherInterac = false;
                        LocalData.isCanSwitchPlayerState = true;

                        if (BattleMgr.Ins.gameBattleType == GameBattleType.Online)
                        {
                            BattleMgr.Ins.OpenPlayGameUI();
                        }
                    });
                });

            // These two waits cover roughly the two one-second tweens. The step below is not tied
            // to the tween callbacks, so it may run slightly before or after control returns.
            yield return new WaitForSeconds(1.0f);

            yield return new WaitForSeconds(1.0f);

            // Checked again after the waits, because the player may have been destroyed while the
            // coroutine was suspended.
            if (player != null && player.GetComponent<MirrorPlayer>() != null)     //已经进入地图场景的时候
            {
                NetData.serverTreasureBoxObj = null;

                SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);

                Component playerComs = PlayerRolesMaster.Ins.localPlayer;
                LocalData.isLoading = false;
                // Loading is cleared and position detection switched on both locally and through
                // the player's server commands, so other clients see the same state.
                LocalData.isStartDetectPlayerPos = true;
                playerComs.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
                playerComs.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
            }
            yield return new WaitForSeconds(1.0f);

            // Set one second later whether or not the player still exists, allowing nearby spaces
            // and objects to update.
            LocalData.isCanUpdateAroundSpaces_Objs = true;
            if (player != null && player.GetComponent<MirrorPlayer>() != null)     //已经进入地图场景的时候
            {
                // This local mirrorPlayer shadows the field of the same name. The commands
                // re-enable control, clear other interaction and restart the 50-meter detection
                // timer.
                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                mirrorPlayer.ResetDetect50MetersTime();
                Debugger.Log("mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);");
            }
            #endregion

            yield return new WaitForSeconds(1.0f);
            // AutoTransferAddress runs about five seconds after the coroutine starts, after
            // control has been handed back.
            AutoTransferAddress();
            yield return new WaitForSeconds(1.0f);

            // The NPC loads one second later for the same five addresses. Unlike the tip above,
            // this check ignores the treasure-hunt flag.
            if (LocalData.isLookForNPC_WiseMan)
            {
                if (LocalData.currLocationAddress == "Athens Greece" || LocalData.currLocationAddress == "New York America"
                    || LocalData.currLocationAddress == "Beijing China" || LocalData.currLocationAddress == "Cape Town South Africa"
                    || LocalData.currLocationAddress == "Dubai United Arab Emirates")
                {
                    TreasureMgr.Ins.LoadOldMan();
                }
            }
        }

        /// <summary>
        /// Consumes GameStart.CurrentSpaceId in one of two forms after its prefix: a 6-character
        /// space id resolved through ToolMgr, or a "lng,lat[,height]" coordinate sent directly as a
        /// transfer event.
        /// </summary>
        private void AutoTransferAddress()
        {
            Debugger.Log("GameStart.CurrentSpaceId======== " + GameStart.CurrentSpaceId);
            // A null or empty id means there is nothing to transfer. Apart from the log line
            // above, the method does nothing.
            if (string.IsNullOrEmpty(GameStart.CurrentSpaceId))
            {
                return;
            }

            // Startup (deep link, start argument) and MyWebSocketServer store the id under these prefixes.
            string messageData = System.Text.RegularExpressions.Regex.Replace(GameStart.CurrentSpaceId, "mylandmetaverse:|[Cc]alriniaMetaverse:", "DalroNia:");
            // The regex replaces both recognized prefixes with one shared form. Regex is
            // case-sensitive by default, so the all-lowercase form is not rewritten and is handled
            // by the second block.
            if (messageData.Contains("DalroNia:"))
            {
                messageData = messageData.Replace("DalroNia:", "");
                Debugger.Log("messageData =======" + messageData);
                Debugger.Log("messageData.Length =======" + messageData.Length);

                // Exactly six characters after the prefix are treated as a space id. A 6-character
                // coordinate such as "1.2,34" also takes this path. The GetSpaceData callbacks
                // clear CurrentSpaceId on error and on success, but not when the space has no
                // status.
                if (messageData.Length == 6)
                {
                    ToolMgr.Ins.GetSpaceData(messageData, GetAutoTransSpaceDataCallBack, GetErrorAutoTransSpaceDataCallBack);
                }
                else if (messageData.Contains(","))
                {
                    // Two parts get a default height of "100", and three parts use the third. With
                    // more than three parts the height stays empty, and double.Parse then throws
                    // FormatException.
                    string[] lnglat = messageData.Split(',');
                    string hei = "";
                    if (lnglat.Length == 2)
                    {
                        hei = "100";
                    }
                    if (lnglat.Length == 3)
                    {
                        hei = lnglat[2];
                    }
                    Debugger.Log("DalroNia：   lnglat[0] =======" + lnglat[0] + "    lnglat[1] =======" + lnglat[1] + "    hei =======" + hei);
                    // The order is swapped on output to "lat,lng,height". For example,
                    // "DalroNia:116.4,39.9" becomes "39.9,116.4,100". double.Parse throws on text
                    // that is not a number.
                    string addr = double.Parse(lnglat[1]).ToString() + "," + double.Parse(lnglat[0]).ToString() + "," + double.Parse(hei).ToString();
                    // The event receives "lat,lng,height". CurrentSpaceId is cleared right after,
                    // so the same coordinate is not sent again on a later call.
                    EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress, addr);
                    GameStart.CurrentSpaceId = "";
                }
            }

            // This test reads messageData after the first block. If that block ran, its prefix has
            // already been removed, so only an id that still carries the all-lowercase prefix
            // enters here.
            if (messageData.Contains("dalronia:"))
            {

                Debugger.Log("ToolMgr.Ins.GetSpaceData: " + messageData);
                messageData = messageData.Replace("dalronia:", "");
                Debugger.Log("messageData =======" + messageData);
                Debugger.Log("messageData.Length =======" + messageData.Length);
                if (messageData.Length == 6)
                {
                    ToolMgr.Ins.GetSpaceData(messageData, GetAutoTransSpaceDataCallBack, GetErrorAutoTransSpaceDataCallBack);
                }
                else if (messageData.Contains(","))
                {
                    string[] lnglat = messageData.Split(',');
                    string hei = "";
                    Debugger.Log("lnglat.Length =======" + lnglat.Length);
                    if (lnglat.Length == 2)
                    {
                        hei = "100";
                    }
                    if (lnglat.Length == 3)
                    {
                        hei = lnglat[2];
                    }
                    Debugger.Log("dalronia：   lnglat[0] =======" + lnglat[0] + "    lnglat[1] =======" + lnglat[1] + "    hei =======" + hei);
                    // Same swap as the first block; for example, "116.4,39.9,20" becomes
                    // "39.9,116.4,20".
                    string addr = double.Parse(lnglat[1]).ToString() + "," + double.Parse(lnglat[0]).ToString() + "," + double.Parse(hei).ToString();
                    EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress, addr);
                    GameStart.CurrentSpaceId = "";
                }
            }
        }

        private void GetAutoTransSpaceDataCallBack(NewSpaceData newSpaceData)
        {
            Debugger.Log("newSpaceData.status========" + newSpaceData.status);
            // An empty status means the space is not placed on the map. The method only logs and
            // returns, and CurrentSpaceId stays set.
            if (string.IsNullOrEmpty(newSpaceData.status))
            {
                Debugger.Log("This Space is not deployed on Earth, please try again");
                return;
            }
            Debugger.Log("Search success!");

            // The output order is posY, posX, posZ; for example, posX "116.4", posY "39.9", posZ
            // "50" give "39.9,116.4,50". A non-numeric field throws from double.Parse.
            string addr = double.Parse(newSpaceData.posY).ToString() + "," + double.Parse(newSpaceData.posX).ToString() + "," + double.Parse(newSpaceData.posZ).ToString();
            EventMgr.Ins.ExecuteEvent(EventTypes.WebClickAutoTransferAddress, addr);
            GameStart.CurrentSpaceId = "";
        }

        private void GetErrorAutoTransSpaceDataCallBack()
        {
            // The id is cleared on error, so a wrong or unknown space id is not requested again.
            Debugger.Log("Space ID is incorrect or not exist.");
            GameStart.CurrentSpaceId = "";
        }

        /// <summary>
        /// 开始生成宝物盒子
        /// </summary>
        public void StartCreateTreasBox()
        {
            // Restarting by name means a second request during the wait cancels the first, so the
            // treasure is set up only once.
            StopCoroutine("IEStartCreateTreasBox");
            StartCoroutine("IEStartCreateTreasBox");
        }

        IEnumerator IEStartCreateTreasBox()
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Generating treasure chest, please wait.");
            // NetData.tipTreasureBoxData is read only after the 5 s wait, so data stored during
            // the wait is the data used.
            yield return new WaitForSeconds(5.0f);
            TreasureMgr.Ins.SetTreasureModelsByTip(NetData.tipTreasureBoxData.data);
        }


        /// <summary>
        /// 调整玩家的位置
        /// </summary>
        private void AdjustPlayerPos()
        {
            // 1 << 3 equals 8, a mask that hits only layer 3.
            LayerMask layerMask = (1 << 3);
            RaycastHit hit;

            // The position comes from this component's own transform, and the height,
            // repositioning and physics below also act on this object rather than on player.
            Vector3 pos = this.transform.position;

            // Nothing happens until a player is cached and not loading, in the same order
            // FixedUpdate sets those up.
            if (player == null)
            {
                return;
            }

            if (mirrorPlayer == null)
            {
                return;
            }

            if (mirrorPlayer.isLoading)
            {
                return;
            }

            // The ray starts at y = 10000 above the sampled x/z and points down, so only ground
            // below that height can be found. The debug line is visible in the Scene view only.
            Ray ray = new Ray(new Vector3(pos.x, 10000, pos.z), -Vector3.up);
            Debug.DrawRay(new Vector3(pos.x, 10000, pos.z), -Vector3.up * 11000, Color.red);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                // Detection is switched back on when the ground is more than 2 units above the
                // object or more than 500 below it; for example, a gap of 600 turns it on.
                if (hit.point.y - pos.y > 2.0f || pos.y - hit.point.y > 500f)               // 玩家大范围调整高度
                {
                    LocalData.isStartDetectPlayerPos = false;
                    LocalData.isStartDetectPlayerPos = true;
                    mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                }

                // Height above ground is the y difference; for example, 120 minus 20 gives 100. It
                // can be negative when the object is below the hit point.
                mirrorPlayer.currHeight = this.transform.position.y - hit.point.y;

                // Lifting happens only in Run mode with nothing selected, outside a space, while
                // the fly model is active and the height is at or below setSpaceHeight.
                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode == PlayMapsMode.Run)
                {
                    if (RuntimeSceneComponent.Ins.Selection.activeTransform == null)
                    {
                        if (!mirrorPlayer.isEnterSpace)
                        {
                            if (mirrorPlayer.currentFlyPlayer.activeSelf)
                            {
                                if (mirrorPlayer.currHeight <= ConstDef.setSpaceHeight)
                                {
                                    DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                                    // DroneMovement and Rigidbody are fetched from this object, so
                                    // it must carry both. Control is detached before the move and
                                    // reattached after it, in the same order IEReControlPlayer
                                    // uses.
                                    DroneMovement droneMovement = this.GetComponent<DroneMovement>();
                                    Rigidbody playerRigidbody = this.GetComponent<Rigidbody>();
                                    playerRigidbody.isKinematic = true;
                                    droneMovement.enabled = false;
                                    droneCamera.ourDrone = null;
                                    droneCamera.pickedMyDrone = false;
                                    // The new y is the ground height plus setSpaceHeight plus 1;
                                    // for example, ground at 20 gives 21 + setSpaceHeight, which
                                    // puts the object back above the threshold just tested.
                                    this.transform.position = new Vector3(this.transform.position.x, hit.point.y + ConstDef.setSpaceHeight + 1, this.transform.position.z);
                                    // The camera goes along forward by positionBehindDrone.z and
                                    // up by positionBehindDrone.y; for example, z = -6 and y = 3
                                    // put it 6 units behind and 3 units above.
                                    Camera.main.transform.position = this.transform.position + this.transform.forward * droneCamera.positionBehindDrone.z + Vector3.up * droneCamera.positionBehindDrone.y;
                                    droneMovement.tiltAmountSideways = 0;
                                    droneMovement.tiltVelocitySideways = 0;
                                    droneMovement.tiltAmountForward = 0;
                                    droneMovement.tiltVelocityForward = 0;
                                    droneCamera.zScrollValue = 0f;
                                    droneCamera.yScrollValue = 0f;
                                    droneCamera.zScrollAmountSensitivityTemp = 0f;
                                    droneCamera.yScrollAmountSensitivityTemp = 0f;
                                    droneCamera.pickedMyDrone = true;
                                    droneCamera.ourDrone = this.gameObject;
                                    droneMovement.enabled = true;
                                    playerRigidbody.isKinematic = false;
                                    droneCamera.enabled = true;
                                    playerRigidbody.isKinematic = false;
                                }
                            }

                        }
                    }
                }

                // Heights of 10000 or more are clamped to 9999.99. Negative heights are not
                // clamped.
                if (mirrorPlayer.currHeight >= 10000)               //超出了检测的最大高度
                {
                    mirrorPlayer.currHeight = 9999.99f;
                }

                // The far clip grows with height: 850 + |h| × 10, so h = 100 gives 1850, and the
                // clamped maximum gives about 100850.
                Camera.main.farClipPlane = 850 + Math.Abs(mirrorPlayer.currHeight) * 10;

                // The height appears with two decimals, for example "100.00": in UIMain outside a
                // battle and in UIPlayGame during one.
                if (!BattleMgr.Ins.isStartBattle)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().UpdatePlayerHeight(mirrorPlayer.currHeight.ToString("0.00"));
                    }
                }
                else
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>() != null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>().UpdatePlayerHeight(mirrorPlayer.currHeight.ToString("0.00"));
                    }
                }
            }
        }

        #region 地图 Tiles侦听响应
        private void _map_OnInitialized()
        {

        }
        /// <summary>
        /// While loading, a new tile batch restarts the count and the idle countdown and records
        /// the batch size. IEResetWaterTile is restarted in every case.
        /// </summary>
        private void _map_OnTilesStarting(List<UnwrappedTileId> list)
        {
            if (player.GetComponent<MirrorPlayer>().isLoading)
            {
                currMapTilesNum = 0;                  //再次开始加载,重置加载计数为0
                currRefreshCountdown = 0;             //重置刷新时间
                maxMapTilesNum = list.Count;
            }

            Debugger.Log("<color=yellow>++++++++++++++++_map_OnTilesStarting++++++++++++++++</color>" + list.Count);
            StopCoroutine("IEResetWaterTile");
            StartCoroutine("IEResetWaterTile");
        }

        IEnumerator IEResetWaterTile()
        {
            yield return new WaitForSeconds(2.0f);
        }
        private void _map_OnTileFinished(UnityTile obj)
        {
            // Counts finished tiles only while loading, and each finished tile resets the idle
            // countdown. Both handlers need a cached player, since it is dereferenced directly.
            if (player.GetComponent<MirrorPlayer>().isLoading)
            {
                currMapTilesNum++;
                currRefreshCountdown = 0;
                Debugger.Log("<color=orange>++++++++++++++++_map_OnTileFinished++++++++++++++++</color>" + currMapTilesNum);
            }
        }

        private bool IsMapInited()
        {
            return IsMapInitialized;
        }

        /// <summary>
        /// A map update also counts as activity, so it resets the idle countdown.
        /// </summary>
        private void _map_OnUpdated()
        {
            isOnUpdated = true;
            currRefreshCountdown = 0;
            Debugger.Log("<color=cyan>++++++++++++++++_map_OnUpdated++++++++++++++++</color>");
        }

        #endregion

        protected override void OnDisable()
        {
            base.OnDisable();
            // After Entity's OnDisable, the roles started in IEStartupGame are stopped using the
            // same three flags.
            if (LocalData.isHost)
            {
                MyNetworkManager.Ins.StopHost();
            }

            if (LocalData.isServer)
            {
                MyNetworkManager.Ins.StopServer();
            }
            //client == player
            if (LocalData.isClient)
            {
                MyNetworkManager.Ins.StopClient();
            }
        }
    }
}
