using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using AtmosphericHeightFog;
using CesiumForUnity;
using DG.Tweening;
using Mapbox.Json.Linq;
using MS;
using Newtonsoft.Json;
using ThirdPersonCamera;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameRoomItem : MonoBehaviour
{
    public GameBattleType gameBattleType;
    public Button btnSelectGameRoom;
    public Text textGameRoomName;
    public string gameRoomName;
    private double3 toLocation;
    private double3 lastLocation;
    public HeightFogGlobal heightFogGlobal;
    public event EventHandler<double3> FlyToPlaceEvent;

    private void Awake()
    {
        textGameRoomName.text = gameRoomName;
        heightFogGlobal = FindAnyObjectByType<HeightFogGlobal>();
        btnSelectGameRoom.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            var gameListWin = SingletonMono<UIMgr>.Ins.GetUI<UIJoinOrCreateGame>();
            Debugger.Log("GameGameRoomItemItem  Awake gameBattleType：" + gameBattleType.ToString());
            switch (gameBattleType)
            {
                case GameBattleType.Online:
                    if (gameListWin != null)
                    {
                        gameListWin.gameRoomListContentObj.SetActive(false);
                        gameListWin.gameListContentObj.SetActive(true);
                        gameListWin.scrollRect.content = gameListWin.gameListContentObj.GetComponent<RectTransform>();
                        gameListWin.SetTitle("Select the game you want to play");
                    }
                    break;
                case GameBattleType.Offline:
                    if (gameListWin != null)
                    {
                        gameListWin.gameRoomListContentObj.SetActive(false);
                        gameListWin.gameListContentObj.SetActive(true);
                        gameListWin.scrollRect.content = gameListWin.gameListContentObj.GetComponent<RectTransform>();
                        gameListWin.SetTitle("Select the game you want to play");
                    }
                    break;
                case GameBattleType.fortuneWheel:
                    Debugger.Log("GameItem  Awake fortuneWheel !");
                    if (gameListWin != null)
                    {
                        //需要先清理场景
                        SingletonMono<UIMgr>.Ins.Close(UIType.UIJoinOrCreateGame);
                        ConstDef.IsEnterFortuneWheelSpace = true;
                        ConstDef.IsEnterFortuneWheelSpaceWalkMode = false;
                        //获取大转盘空间地址
                        var address = "36.066135,120.38401,3.995888";
                        StartCoroutine(GetEnterFortuneWheelSpace((t) =>
                        {
                            var roulettespace = t;
                            Debugger.Log("GameItem  Awake fortuneWheel !roulettespace:" + roulettespace);
                            if ("error".Equals(roulettespace))
                            {
                                MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, " Loading error, please contact the administrator.");
                                return;
                            }
                            else
                            {
                                address = roulettespace;
                            }

                            Debugger.Log("GameItem  Awake fortuneWheel !address:" + address);
                            EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, address);
                        }));
                    }
                    break;
                case GameBattleType.TexasHoldemPoker:
                    //进入德州扑克游戏
                    Debugger.Log("load TexasHoldemPoker============111111111111111");
                    //1.清空之前的数据
                    var allSpaces = FindObjectsOfType<SpaceTemplate>();
                    if (allSpaces.Length > 0)
                    {
                        for (int i = 0; i < allSpaces.Length; i++)
                        {
                            Destroy(allSpaces[i].gameObject);
                        }
                    }

                    //2.设置数据
                    LocalData.currEditSpaceName = "";
                    LocalData.currEditSpaceResumeData = null;
                    LocalData.currSceneName = "Texas Poker"; //此值控制玩家只能查看映出相关空间(进入相关场景)
                    LocalData.currSpaceName = "";
                    LocalData.currReEditNewSpaceData = null;
                    LocalData.currSpaceDescription = "";
                    LocalData.currSpaceCountry = "";
                    LocalData.currSpaceAddress = "";
                    LocalData.spaceThumbTexture2D = null;
                    LocalData.createSpaceThumbType = CreateSpaceThumbType.None;
                    NetData.isStartCreateCoins = false;
                    LocalData.isSupportPlayMusic = false;
                    LocalData.isSupportRadioStation = false;
                    LocalData.isSupportVoiceConference = false;
                    LocalData.isSupportDonation = false;
                    LocalData.isSupportTips = false;
                    LocalData.isSupportTicket = false;
                    MathCalc.IsFlyMode = false;
                    LocalData.isCanCtrlUser = false;
                    LocalData.isOtherInterac = true;
                    Debugger.Log("load texasHoldemPoker============22222222222222222");
                    var player = PlayerRolesMaster.Ins.localPlayer;
                    if (player != null && player.GetComponent<MirrorPlayer>() != null) //初始化玩家设置为飞行器
                    {
                        var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(true);
                        mirrorPlayer.CmdSetCanCtrlUserBool(false);
                        mirrorPlayer.CmdSetEnterSpaceBool(false);
                        mirrorPlayer.CmdSetCanDoubleClickBool(true);
                        mirrorPlayer.CmdSetCurrPlayerState("Fly");
                        mirrorPlayer.CmdInitPlayerState("PlayerFly");
                        mirrorPlayer.CmdSetLoadingBool(true);
                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                        player.GetComponent<PlayerVehicleController>().CmdSetAirplaneName("J31");
                    }

                    Debugger.Log("load texasHoldemPoker============3333333333333333333333");

                    LocalData.isEnterSpace = true;
                    LocalData.isCanDoubleClick = true;
                    LocalData.currSelectedObj = null;
                    LocalData.currEnterSpaceObj = null;
                    LocalData.currUndeployedSpacesIdDict.Clear();
                    LocalData.currNewDeployedSpacesIdDict.Clear();
                    LocalData.allAroundSpacesDict.Clear();
                    LocalData.lastLatitude = "";
                    LocalData.lastLongitude = "";
                    LocalData.currSpaceTemplateBaseMaterialName = "Sand (Beach)";
                    LocalData.isCurrSpaceAdministrators = true;

                    TreasureMgr.Ins.DestroyAllTreasureBox();
                    TreasureMgr.Ins.DestroyKey();
                    TreasureMgr.Ins.DestroyOldMan();
                    CarMgr.Ins.DestroyCar();
                    NetData.gameDifficValue = 1;

                    SingletonMono<UIMgr>.Ins.CloseAll(true);
                    LocalData.isLoading = true;
                    LocalData.isStartDetectPlayerPos = false;

                    SingletonMono<UIMgr>.Ins.GetUI<UILoading>().Init();
                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode = PlayMapsMode.Run;

                    AudioMgr.Ins.StopUploadedAudio();
                    AudioMgr.Ins.PauseBGM();
                    Debugger.Log("load texasHoldemPoker============444444444444444444444444444");
                    //3.登录
                    LocalData.lastLocation = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                    var cesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
                    var doubleX = cesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
                    var doubleY = cesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
                    var doubleZ = cesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
                    //存储数据
                    PlayerPrefs.SetString(LocalData.currLongitudePre, doubleX);
                    PlayerPrefs.SetString(LocalData.currLatitudePre, doubleY);
                    PlayerPrefs.SetString(LocalData.currHeightPre, doubleZ);
                    Debugger.Log("load texasHoldemPoker============555555555555555555555");
                    StopAllCoroutines();
                    Invoke(nameof(DelayStopConnectMirror), 0f);

                    if (ConstDef.loginType != LoginType.Visitor)
                    {
                        //如果不是游客登录
                        GameStart.INSTANCE.LoadJoinTexasHoldemPoker();
                        #region 横屏

                        Screen.fullScreen = false;
                        Screen.SetResolution(960, 540, false);
                        LocalData.isFullScreen = true;
#if UNITY_ANDROID
                            Screen.fullScreen = false;
#endif

                        #endregion
                        SceneManager.LoadScene("Texas Poker", LoadSceneMode.Additive);
                        Debugger.Log("加载德州扑克");
                    }

                    Debugger.Log("load texasHoldemPoker============666666666666666666666666");
                    break;
            }

            BattleMgr.Ins.gameBattleType = gameBattleType;
            GameData.currRoomData.battleResultData.gameBattleType = gameBattleType;
            btnSelectGameRoom.enabled = false;
        });
    }

    private void DelayStopConnectMirror()
    {
        if (LocalData.isHost)
            MyNetworkManager.Ins.StopHost();
        if (LocalData.isServer)
            MyNetworkManager.Ins.StopServer();
        if (LocalData.isClient)
            MyNetworkManager.Ins.StopClient();
    }

    IEnumerator GetEnterFortuneWheelSpace(Action<string> action)
    {
        var roulettespace = "error";
        string responseText = "";
        UnityWebRequest webRequest = null;

        try
        {
            string requestJson =
                "https://www.roulette-space.example/api/v1/roulette/space/roulettespace?userId=" + GameStart.CurrentUserId +
                "&sessionId=" + GameStart.SessionId;
            Debugger.Log(" GetEnterFortuneWheelSpace serverUrl:" +
                         requestJson.Split(new[] { "&sessionId=" }, StringSplitOptions.None)[0]);
            var serverUrl = requestJson;

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(CheckValidationResult);
            webRequest = new UnityWebRequest(serverUrl, "POST");
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
        }
        catch (Exception ex)
        {
            Debugger.Log(" GetEnterFortuneWheelSpace error:ex!" + ex);
        }

        if (webRequest != null)
        {
            //获取http请求的返回结果
            yield return webRequest.SendWebRequest();
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                responseText = webRequest.downloadHandler.text;
            }
            else
            {
                Debugger.Log(" GetEnterFortuneWheelSpace error:ex!" + webRequest.error);
            }

            webRequest.Dispose();
        }

        yield return 0;

        Debugger.Log(" GetEnterFortuneWheelSpace requestJosn:" + responseText);
        try
        {
            JObject o = JObject.Parse(responseText);
            var data = o["data"].ToString();
            var message = o["message"].ToString();
            if ("OK".Equals(message))
            {
                if (!string.IsNullOrEmpty(data))
                {
                    //36.066135,120.38401,3.995888
                    var coordinateParams = data.Split(',');
                    var newAddress = coordinateParams[1] + "," + coordinateParams[0] + "," + coordinateParams[2];
                    roulettespace = newAddress;
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" GetEnterFortuneWheelSpace info error:ex!" + ex);
        }

        action(roulettespace);
    }

    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    public class AcceptAllCertificates : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            return true;
        }
    }

    void BtnInputSearchGeocode(object args)
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }

        if (player.GetComponent<MirrorPlayer>().isLoading)
        {
            return;
        }

        //纬度;经度;超高 36.0977351331317;120.38039127027993;350
        string address = args.ToString();
        Debugger.Log("address   ==========================" + address);
        if (!string.IsNullOrEmpty(address))
        {
            LocalData.currLocationAddress = address;
            LocalData.lastLocationAddress = address;
            string[] coordinateParams = address.Split(',');
            LocalData.isLoading = true;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "HideBG");
            SingletonMono<UIMgr>.Ins.SetActiveInputFields(false);
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
                mirrorPlayer.CmdSetLoadingBool(true);
            }

            if (coordinateParams != null && coordinateParams.Length > 1 && !string.IsNullOrEmpty(coordinateParams[0]) &&
                !string.IsNullOrEmpty(coordinateParams[1]))
            {
                if (Regex.IsMatch(coordinateParams[0], @"^[-+]?\d+(\.\d*)?$") &&
                    Regex.IsMatch(coordinateParams[1], @"^[-+]?\d+(\.\d*)?$"))
                {
                    StopAllCoroutines();
                    StartCoroutine(GetElevationOfLatlng(double.Parse(coordinateParams[1]),
                        double.Parse(coordinateParams[0]), coordinateParams.Length > 2 ? coordinateParams[2] : ""));
                    Debugger.Log("数字");
                    PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
                    PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
                    return;
                }

                Debugger.Log("The content on both sides is incorrect");
                MS.UIMgr.Ins.Close(UIType.UILoading);
                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
            }
            else
            {
                MS.UIMgr.Ins.Close(UIType.UILoading);
                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;

                if (player != null && player.GetComponent<MirrorPlayer>() != null)
                {
                    var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
            }
        }
    }

    IEnumerator GetElevationOfLatlng(double lng, double lat, string hei)
    {
        double latitude = 37.7749;
        double longitude = -122.4194;
        latitude = lat;
        longitude = lng;
        Transform player = null;
        string url =
            $"https://maps.googleapis.com/maps/api/elevation/json?locations={latitude.ToString(CultureInfo.InvariantCulture)},{longitude.ToString(CultureInfo.InvariantCulture)}&key={GameStart.googleMapKey}";
        Debugger.Log("elevationUrl:" + url.Split(new[] { "&key=" }, StringSplitOptions.None)[0]);
        UnityWebRequest request = UnityWebRequest.Get(url);
       
        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE"); // 允许的HTTP方法
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*"); // 允许的域名跨域请求
        request.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("content-type", "application/json");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        request.useHttpContinue = false;
        yield return request.SendWebRequest();

        try
        {
            Debugger.Log("GetElavationOfLatlng   2222222222222222222222222222" + request.downloadHandler.text);

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                MS.UIMgr.Ins.Close(UIType.UILoading);
                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                Transform player2 = PlayerRolesMaster.Ins.localPlayer;
                if (player2 != null && player2.GetComponent<MirrorPlayer>() != null)
                {
                    var mirrorPlayer = player2.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
            }
            else
            {
                Debugger.Log("GetElavationOfLatlng   444444444444444444444444444444444444");
                ElevationResponse response =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<ElevationResponse>(request.downloadHandler.text);
                if (response.Status == "OK" && response.Results.Count > 0)
                {
                    double elevation = response.Results[0].Elevation;
                    Debugger.Log($"Elevation: {elevation} meters");
                    double haiba = 0;
                    if (string.IsNullOrEmpty(hei))
                    {
                        haiba = elevation + 100;
                    }
                    else
                    {
                        haiba = double.Parse(hei);
                    }

                    double3 location = new double3(longitude, latitude, haiba);
                    player = PlayerRolesMaster.Ins.localPlayer.transform;
                    Camera cam = Camera.main;
                    double currentLongitude = 0;
                    double currentLatitude = 0;
                    double currentHeight = 0;
                    var currentCoor = cam.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                    currentLongitude = currentCoor.x;
                    currentLatitude = currentCoor.y;
                    currentHeight = currentCoor.z;
                    double cha_x = currentLongitude - longitude;
                    double cha_y = currentLatitude - latitude;
                    Camera.main.GetComponent<DroneCamera>().enabled = true; //解決player.drone為null的BUG
                    Camera.main.GetComponent<CamDroneOverlook>().enabled = false; //解決player.drone為null的BUG
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        var viewImage = SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform
                            .GetChild(1).GetComponent<Image>(); // //鹰眼视角正在开启中
                        if (viewImage.enabled == false)
                        {
                            viewImage.enabled = true;
                            Camera.main.transform.position = player.position + player.forward * -4 + Vector3.up * 3.7f;
                            Camera.main.transform.LookAt(player.position + Vector3.up * 2);
                        }
                    }


                    PlayerPrefs.SetString(LocalData.currLongitudePre, longitude.ToString());
                    PlayerPrefs.SetString(LocalData.currLatitudePre, latitude.ToString());
                    PlayerPrefs.SetString(LocalData.currHeightPre, haiba.ToString());
                    MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    if (Math.Abs(cha_x) >= 0.1 || Math.Abs(cha_y) >= 0.1)
                    {
                        //飞机和汽车飞行模式
                        if (mirrorPlayer.currPlayerState == "Fly")
                        {
                            //把"我的"无人机从DroneCamera参数里移除
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                        }

                        Camera.main.transform.parent = null;
                        Camera.main.nearClipPlane = 130;
                        Camera.main.farClipPlane = 100000000;
                        heightFogGlobal.enabled = false;
                        PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
                        PlayerRolesMaster.Ins.localPlayer.transform.localScale = Vector3.zero;
                        PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().SwitchToFlyMode();
                        if (toLocation.Equals(location) == false)
                        {
                            //移除自定义建筑物
                            var customBuilding = GameObject.FindGameObjectWithTag("CustomBuilding");
                            if (customBuilding != null)
                            {
                                foreach (Transform t in customBuilding.GetComponentInChildren<Transform>())
                                {
                                    Destroy(t.gameObject);
                                }
                            }
                        }
                        if (GameStart.isMapbox == false)
                        {
                            PlayerRolesMaster.Ins.HideAllEarthSpaceObjs();
                            PlayerRolesMaster.Ins.HideAllEarthABObjs_EffectObjs();
                        }
                        toLocation = location;
                        SingletonMono<UIMgr>.Ins.CloseAll(true);
                        LocalData.isLoading = true;
                        LocalData.isStartDetectPlayerPos = false;
                        player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                        player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                        LocalData.isAllowUseFlyMode = true;
                        LocalData.currTargetObj = null;
                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "HideBG");
                        SingletonMono<UIMgr>.Ins.SetActiveInputFields(false);
                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);
                        SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                        SingletonMono<UIMgr>.Ins.GetUI<UIChat>().isOpenChatWin = true;
                        SingletonMono<UIMgr>.Ins.Close(UIType.UITeleportTreaHunt);
                        NetData.isStartCreateCoins = false;
                        TreasureMgr.Ins.DestroyOldMan();
                        TreasureMgr.Ins.DestroyKey();
                        PlayerRolesMaster.Ins.DestroyDemoHall();
                        CarMgr.Ins.DestroyCar();
                        TreasureMgr.Ins.DestroyAllTreasureBox();
                        TreasureMgr.Ins.DestroyCelebrateEffect();
                        TreasureMgr.Ins.DestroyCoins();
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                        PlayerRolesMaster.Ins.ResetLocaData();
                        if (LocalData.isStartGroundTreasHunt)
                            LocalData.isLookForNPC_WiseMan = false;
                        Debugger.Log("location.x=====" + location.x.ToString());
                        Debugger.Log("location.y=====" + location.y.ToString());
                        Debugger.Log("location.z=====" + location.z.ToString());
                        MathCalc.IsMapFlyFinish = false;
                        CesiumFlyToController sc =
                            PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumFlyToController>();
                        sc.OnFlightComplete -= FlyToController_OnFlightComplete;
                        sc.OnFlightComplete += FlyToController_OnFlightComplete;
                        sc.FlyToLocationLongitudeLatitudeHeight(location, 185, 22.5f);
                        Debugger.Log("8888888888888888888888flying");
                    }
                    else
                    {
                        //位置挨的比较近直接飞过去,缩短飞行时间
                        if (mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Car" ||
                            mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter" ||
                            mirrorPlayer.currPlayerState == "ClonePlayer")
                        {
                            mirrorPlayer.SwitchToFlyMode();
                        }

                        var transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
                        var targetPointObjCesiumGlobeAnchor = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
                        transTargetPointObj.SetActive(true);
                        targetPointObjCesiumGlobeAnchor.longitudeLatitudeHeight =
                            new double3(location.x, location.y, location.z);
                        transTargetPointObj.transform.eulerAngles = Vector3.zero;
                        var posList = ToolMgr.Ins.SetFullCirclePointsPos(transTargetPointObj.transform, 150, 72);
                        if (Vector3.Distance(PlayerRolesMaster.Ins.localPlayer.transform.position,
                                transTargetPointObj.transform.position) >= 300)
                        {
                            SingletonMono<UIMgr>.Ins.CloseAll(true);
                            LocalData.isLoading = true;
                            LocalData.isStartDetectPlayerPos = false;
                            player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                            player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                            LocalData.isAllowUseFlyMode = true;
                            LocalData.currTargetObj = null;
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "HideBG");
                            SingletonMono<UIMgr>.Ins.SetActiveInputFields(false);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);
                            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                            SingletonMono<UIMgr>.Ins.GetUI<UIChat>().isOpenChatWin = true;
                            SingletonMono<UIMgr>.Ins.Close(UIType.UITeleportTreaHunt);
                            NetData.isStartCreateCoins = false;
                            TreasureMgr.Ins.DestroyOldMan();
                            TreasureMgr.Ins.DestroyKey();
                            PlayerRolesMaster.Ins.DestroyDemoHall();
                            CarMgr.Ins.DestroyCar();
                            TreasureMgr.Ins.DestroyAllTreasureBox();
                            TreasureMgr.Ins.DestroyCelebrateEffect();
                            TreasureMgr.Ins.DestroyCoins();
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>()
                                .alpha = 0;
                            PlayerRolesMaster.Ins.ResetLocaData();
                            if (LocalData.isStartGroundTreasHunt)
                                LocalData.isLookForNPC_WiseMan = false;
                            player.transform.localScale = Vector3.zero;
                            player.GetComponent<MirrorPlayer>().SwitchToFlyMode();
                            player.GetComponent<Rigidbody>().isKinematic = true;
                            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                            player.GetComponent<DroneMovement>().enabled = false;
                            Dictionary<int, float> disPointDic = new Dictionary<int, float>();
                            List<float> disPointList = new List<float>();
                            if (posList.Count > 0)
                            {
                                for (int i = 0; i < posList.Count; i++)
                                {
                                    float dis = Vector3.Distance(Camera.main.transform.position, posList[i]);
                                    if (disPointDic.ContainsKey(i) == false)
                                    {
                                        disPointDic.Add(i, dis);
                                    }

                                    if (disPointList.Contains(dis) == false)
                                    {
                                        disPointList.Add(dis);
                                    }
                                }
                            }

                            // 对列表进行升序排序
                            disPointList.Sort();

                            int closeIndex = 0;
                            foreach (KeyValuePair<int, float> pair in disPointDic)
                            {
                                int key = pair.Key;
                                if (pair.Value == disPointList[0])
                                {
                                    closeIndex = key;
                                    break;
                                }
                            }

                            var closePos = posList[closeIndex] + Vector3.up * 20;
                            Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 5);
                            Camera.main.transform.DOMove(closePos, 5, false).OnComplete(() =>
                            {
                                player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                                if (mirrorPlayer.currPlayerState == "Fly")
                                {
                                    player.transform.position = Camera.main.transform.position - Vector3.up * 3.7f;
                                }

                                player.transform.LookAt(transTargetPointObj.transform.position);
                                player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                player.localScale = Vector3.one;
                                var endPos = player.position + player.forward * 4;
                                player.DOMove(endPos, 1, false).OnComplete(() =>
                                {
                                    Camera.main.transform.DODynamicLookAt(
                                        player.Find("PlayerFly").transform.position + Vector3.up * 2, 1).OnComplete(
                                        () =>
                                        {
                                            Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position +
                                                                         Vector3.up * 2); //确保角色像前后退
                                            var dm = player.GetComponent<DroneMovement>();
                                            var dc = Camera.main.GetComponent<DroneCamera>();
                                            var rb = player.GetComponent<Rigidbody>();
                                            dm.currentYRotation = player.localEulerAngles.y;
                                            dm.wantedYRotation = player.localEulerAngles.y;
                                            dm.tiltAmountSideways = 0;
                                            dm.tiltVelocitySideways = 0;
                                            dm.tiltAmountForward = 0;
                                            dm.tiltVelocityForward = 0;
                                            dc.zScrollValue = 0;
                                            dc.yScrollValue = 0;
                                            dc.zScrollAmountSensitivityTemp = 0;
                                            dc.yScrollAmountSensitivityTemp = 0;
                                            dc.ourDrone = player.gameObject;
                                            dc.pickedMyDrone = true;
                                            dm.enabled = true;
                                            rb.isKinematic = false;
                                            LocalData.isOtherInterac = false;
                                            LocalData.isCanCtrlUser = true;
                                            if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                            {
                                                var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                                mirrorPlayer.CmdSetLoadingBool(false);
                                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                            }

                                            SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                                            SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                                            LocalData.isLoading = false;
                                            LocalData.isStartDetectPlayerPos = true;
                                            PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                                            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
                                            SaveLonLatHeightPrefs();
                                            LocalData.isCanSwitchPlayerState = true;
                                        });
                                });
                            });
                        }
                        else
                        {
                            SingletonMono<UIMgr>.Ins.CloseAll(true);
                            LocalData.isLoading = true;
                            LocalData.isStartDetectPlayerPos = false;
                            player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                            player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                            LocalData.isAllowUseFlyMode = true;
                            LocalData.currTargetObj = null;
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "HideBG");
                            SingletonMono<UIMgr>.Ins.SetActiveInputFields(false);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);
                            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                            SingletonMono<UIMgr>.Ins.GetUI<UIChat>().isOpenChatWin = true;
                            SingletonMono<UIMgr>.Ins.Close(UIType.UITeleportTreaHunt);
                            NetData.isStartCreateCoins = false;
                            TreasureMgr.Ins.DestroyOldMan();
                            TreasureMgr.Ins.DestroyKey();
                            PlayerRolesMaster.Ins.DestroyDemoHall();
                            CarMgr.Ins.DestroyCar();
                            TreasureMgr.Ins.DestroyAllTreasureBox();
                            TreasureMgr.Ins.DestroyCelebrateEffect();
                            TreasureMgr.Ins.DestroyCoins();
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>()
                                .alpha = 0;
                            PlayerRolesMaster.Ins.ResetLocaData();
                            if (LocalData.isStartGroundTreasHunt)
                                LocalData.isLookForNPC_WiseMan = false;
                            player.transform.localScale = Vector3.zero;
                            if (mirrorPlayer.currPlayerState == "Fly")
                            {
                                player.GetComponent<Rigidbody>().isKinematic = true;
                                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                player.GetComponent<DroneMovement>().enabled = false;
                            }

                            if (mirrorPlayer.currPlayerState == "Run")
                            {
                                Camera.main.GetComponent<CameraController>().enabled = false;
                                Camera.main.GetComponent<FreeForm>().enabled =
                                    false; //退出大地瞭望模式, 让CameraController恢复跟随
                            }

                            Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 2)
                                .OnComplete(() =>
                                {
                                    player.transform.position = Camera.main.transform.position +
                                                                Camera.main.transform.forward * 4 - Vector3.up * 2;
                                    player.LookAt(transTargetPointObj.transform.position);
                                    player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                    player.transform.localScale = Vector3.one;
                                    if (mirrorPlayer.currPlayerState == "Fly")
                                    {
                                        player.transform.position = Camera.main.transform.position +
                                                                    Camera.main.transform.forward * 4 -
                                                                    Vector3.up * 3.7f;
                                        Camera.main.transform.DODynamicLookAt(
                                            player.Find("PlayerFly").transform.position + Vector3.up * 2, 1).OnComplete(
                                            () =>
                                            {
                                                Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position +
                                                                             Vector3.up * 2); //确保角色像前后退
                                                var dm = player.GetComponent<DroneMovement>();
                                                var dc = Camera.main.GetComponent<DroneCamera>();
                                                var rb = player.GetComponent<Rigidbody>();
                                                dm.currentYRotation = player.localEulerAngles.y;
                                                dm.wantedYRotation = player.localEulerAngles.y;
                                                dm.tiltAmountSideways = 0;
                                                dm.tiltVelocitySideways = 0;
                                                dm.tiltAmountForward = 0;
                                                dm.tiltVelocityForward = 0;
                                                dc.zScrollValue = 0;
                                                dc.yScrollValue = 0;
                                                dc.zScrollAmountSensitivityTemp = 0;
                                                dc.yScrollAmountSensitivityTemp = 0;
                                                dc.ourDrone = player.gameObject;
                                                dc.pickedMyDrone = true;
                                                dm.enabled = true;
                                                rb.isKinematic = false;
                                                LocalData.isOtherInterac = false;
                                                LocalData.isCanCtrlUser = true;
                                                if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                                {
                                                    var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                                    mirrorPlayer.CmdSetOtherInteracBool(false);
                                                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                                    mirrorPlayer.CmdSetLoadingBool(false);
                                                    mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                                    mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                                }

                                                SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                                                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                                                LocalData.isLoading = false;
                                                LocalData.isStartDetectPlayerPos = true;
                                                PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                                                LocalData.isCanSwitchPlayerState = true;
                                                SaveLonLatHeightPrefs();
                                            });
                                    }

                                    if (mirrorPlayer.currPlayerState == "Run")
                                    {
                                        Camera.main.transform.DODynamicLookAt(player.transform.position, 1)
                                            .OnComplete(() =>
                                            {
                                                Camera.main.GetComponent<CameraController>().enabled = true;
                                                Camera.main.GetComponent<FreeForm>().enabled = true;
                                                //退出大地瞭望模式, 让CameraController恢复跟随
                                                SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                                                SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                                                LocalData.isLoading = false;
                                                LocalData.isStartDetectPlayerPos = true;
                                                PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                                                LocalData.isOtherInterac = false;
                                                LocalData.isCanCtrlUser = true;
                                                if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                                {
                                                    var mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                                    mirrorPlayer.CmdSetOtherInteracBool(false);
                                                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                                    mirrorPlayer.CmdSetLoadingBool(false);
                                                    mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                                    mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                                }

                                                LocalData.isCanSwitchPlayerState = true;
                                                SaveLonLatHeightPrefs();
                                            });
                                    }
                                });
                        }

                        LocalData.lastLatitude = latitude.ToString();
                        LocalData.lastLongitude = longitude.ToString();
                    }
                }
                else
                {
                    //输入的地址错误
                    Debugger.Log("GetElavationOfLatlng   666666666666666666666666666666");
                    Debugger.Log("No results found.");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                    Camera.main.nearClipPlane = 0.5f;
                    Camera.main.farClipPlane = 2000;
                    heightFogGlobal.enabled = true;
                    PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
                    Transform mainPlayer = PlayerRolesMaster.Ins.localPlayer;
                    mainPlayer.localScale = Vector3.one;
                    if (mainPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                    {
                        Camera.main.GetComponent<DroneCamera>().ourDrone =
                            PlayerRolesMaster.Ins.localPlayer.gameObject;
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                    }

                    SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                    SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);
                    SingletonMono<UIMgr>.Ins.Close(UIType.UITeleportTreaHunt);
                    LocalData.isLoading = false;
                    LocalData.isStartDetectPlayerPos = true;
                    if (LocalData.isStartGroundTreasHunt)
                    {
                        LocalData.isStartGroundTreasHunt = false;
                        LocalData.isCompleteAnswerQuest = false;
                        LocalData.isStartAnswerQuest = false;
                        TreasureMgr.Ins.CamReFollowPlayer();
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D,
                            "The treasure chest address is incorrect. Please try again.");
                    }

                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    if (mainPlayer != null && mainPlayer.GetComponent<MirrorPlayer>() != null)
                    {
                        var mirrorPlayer = mainPlayer.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                        mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                    }

                    LocalData.isCanSwitchPlayerState = true;
                }

                MathCalc.IsResRequestFinish = true;
            }
        }

        catch (Exception e)
        {
            Debugger.Log("GetElavationOfLatlng   7777777777777777777777777777777777");
            Debugger.LogException(e);
            MS.UIMgr.Ins.Close(UIType.UILoading);
            SingletonMono<UIMgr>.Ins.SetActiveInputFields(true);
            LocalData.isLoading = false;
            LocalData.isCanCtrlUser = true;
            LocalData.isOtherInterac = false;
            Transform player3 = PlayerRolesMaster.Ins.localPlayer;
            if (player3 != null && player3.GetComponent<MirrorPlayer>() != null)
            {
                var mirrorPlayer = player3.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetLoadingBool(false);
            }
        }

        request.Dispose();
    }

    private void FlyToController_OnFlightComplete()
    {
        Debugger.Log("toLocation.x=====" + toLocation.x.ToString());
        Debugger.Log("toLocation.y=====" + toLocation.y.ToString());
        Debugger.Log("toLocation.z=====" + toLocation.z.ToString());
        Debugger.Log("fly end");
        var pilotController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumCameraController>();
        pilotController.enableMovement = false;
        pilotController.enableRotation = false;
        StartCoroutine(IEDelayComplete());
        OnFlyToPlaceEvent(toLocation);
    }

    private void SaveLonLatHeightPrefs()
    {
        var cesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
        var doubleX = cesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
        var doubleY = cesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
        var doubleZ = cesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
        //存储数据
        PlayerPrefs.SetString(LocalData.currLongitudePre, doubleX);
        PlayerPrefs.SetString(LocalData.currLatitudePre, doubleY);
        PlayerPrefs.SetString(LocalData.currHeightPre, doubleZ);
    }

    IEnumerator IEDelayComplete()
    {
        yield return new WaitForSeconds(1f);
        var targetObj = PlayerCoordinates.Ins.transmitTargetPointObj;
        targetObj.SetActive(true);
        var targetPointObjCesiumGlobeAnchor = targetObj.GetComponent<CesiumGlobeAnchor>();
        targetPointObjCesiumGlobeAnchor.longitudeLatitudeHeight = new double3(toLocation.x, toLocation.y, toLocation.z);
        targetPointObjCesiumGlobeAnchor.transform.position = Vector3.zero;
        Camera.main.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        targetObj.transform.eulerAngles = Vector3.zero;
        var targetPos = targetObj.transform.position;
        var camPos = Camera.main.transform.position;
        Camera.main.transform.position = new Vector3(camPos.x, targetPos.y + 20, 
            camPos.z);
        Camera.main.transform.LookAt(targetObj.transform.position);
        var com = Camera.main.GetComponent<CesiumGlobeAnchor>();
        com.rotationEastUpNorth = new quaternion(0, com.rotationEastUpNorth.value.y, 0, 1);

        com.scaleEastUpNorth =  new double3(1,1,1);
        MathCalc.IsMapFlyFinish = true;
        LocalData.isLoadComplete = true;
        LocalData.isLoading = false;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
        }

        Camera.main.nearClipPlane = 0.5f;
        SaveLonLatHeightPrefs();
        Camera.main.farClipPlane = 2000;
        heightFogGlobal.enabled = true;
    }
    
    private void OnFlyToPlaceEvent(double3 location)
    {
        FlyToPlaceEvent?.Invoke(this, location);
    }

    private void OnEnable()
    {
        btnSelectGameRoom.enabled = true;
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(DelayStopConnectMirror));
    }
}
