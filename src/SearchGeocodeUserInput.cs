/*
 * Moves the local player to a place typed as an address or as a "latitude,longitude" string. The
 * place is reached either by a flight over a Cesium globe or by re-centering a Mapbox map.
 * Requests arrive from the two InputFields (Enter only), the two teleport buttons, or the EventMgr
 * events registered in Awake. Each request is checked, the UI and the networked MirrorPlayer flags
 * are locked, and a place name is first geocoded through Google or Mapbox. The coordinates then go
 * to GetElevationOfLatlng or NoUseGoogleMapsTeleport, which either start a long
 * CesiumFlyToController flight (finished by FlyToController_OnFlightComplete and IEDelayComplete)
 * or tween the camera and player to a nearby target. GetLatlonForMapbox does the same on the
 * Mapbox map, and the field toLocation carries the flight target from its start to its completion
 * callbacks.
 */
using AtmosphericHeightFog;
using CesiumForUnity;
using DG.Tweening;
using MS;
using Mapbox.Geocoding;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Mapbox.Unity;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Unity.Mathematics;
using UnityEngine.Networking;


/// <summary>
/// Ins is assigned in Awake and points at the most recently awakened instance. The base class
/// CreateCustomObjects supplies OnCustomBuildingLoad, which receives the notice sent when a Mapbox
/// search returns nothing.
/// </summary>
public class SearchGeocodeUserInput : CreateCustomObjects
{
    public Image image;
    public InputField inputFieldAddress;
    public InputField inputFieldCoordinates;
    /// <summary>
    /// Fetched from GameStart in Awake, and only when PlayerRolesMaster.Ins exists at that moment.
    /// SendSwitchPlayerMsg is the only reader and checks IsSocketOpened before each send.
    /// </summary>
    BestHttpController networking;
    public static SearchGeocodeUserInput Ins { get; set; }

    /// <summary>
    /// One ForwardGeocodeResource serves every Mapbox forward query. Its Query property is
    /// overwritten just before each Geocode call, so any later search reuses and changes this same
    /// object.
    /// </summary>
    private ForwardGeocodeResource _resource;
    /// <summary>
    /// Built in Awake from Coordinate, which still holds the default Vector2d at that point because
    /// no reply has arrived yet.
    /// </summary>
    private ReverseGeocodeResource _reverse;
    /// <summary>
    /// Set by SearchLocation_OnGeocoderResponse to the center of the first feature in a successful
    /// Mapbox reply.
    /// </summary>
    private Vector2d lastSearchCenter;
    /// <summary>
    /// Holds the center of the first feature of the latest Mapbox reply that had any features. It
    /// is written by HandleGeocoderResponse and NoUseGoogleMapsGeoResp and read through Coordinate.
    /// </summary>
    private Vector2d _coordinate;
    [SerializeField]
    GameObject zoomMap;
    GameObject g;
    /// <summary>
    /// The current Cesium target as (longitude, latitude, height), matching the x, y, z order of
    /// CesiumGlobeAnchor.longitudeLatitudeHeight. It is written when a long flight starts and read
    /// by FlyToController_OnFlightComplete and IEDelayComplete after arrival. It is also compared
    /// with each new target to decide whether the CustomBuilding children are cleared.
    /// </summary>
    private double3 toLocation;
    private double3 lastLocation;
    private string lastLon;
    private string lastLat;
    /// <summary>
    /// Raised by OnFlyToPlaceEvent with toLocation as soon as a long Cesium flight reports
    /// completion, one second before IEDelayComplete re-anchors the camera.
    /// </summary>
    public event EventHandler<double3> FlyToPlaceEvent;
    public Vector2d Coordinate { get { return _coordinate; } }

    /// <summary>
    /// Starts with an empty delegate, so invoking it never hits a null reference even with no
    /// subscribers. Awake adds SearchLocation_OnGeocoderResponse as the real handler.
    /// </summary>
    public event Action<ForwardGeocodeResponse> OnGeocoderResponse = delegate (ForwardGeocodeResponse a) { };

    /// <summary>
    /// Cleared at the start of each teleport request that passes the player guards. Set again when
    /// a Mapbox reply reaches HandleGeocoderResponse or NoUseGoogleMapsGeoResp. Google replies
    /// leave it false.
    /// </summary>
    private bool _hasResponse;
    public bool HasResponse { get { return _hasResponse; } }
    /// <summary>
    /// The last Mapbox reply. HandleGeocoderResponse assigns it before raising OnGeocoderResponse,
    /// so handlers can read it during the event.
    /// </summary>
    public ForwardGeocodeResponse Response { get; private set; }
    public Button btnAddressTeleport;
    public Button btnLatLngTeleport;
    /// <summary>
    /// Ins is set before the check, so it is assigned in every scene. Everything else (field
    /// listeners, geocode resources, the response handler, the networking controller and the two
    /// EventMgr events) is wired only if PlayerRolesMaster.Ins is already non-null when this
    /// component awakes.
    /// </summary>
    void Awake()
    {
        Ins = this;
        if (PlayerRolesMaster.Ins != null)
        {
            // onEndEdit also fires when a field merely loses focus. Both handlers therefore test
            // for a held Enter key before doing anything.
            inputFieldAddress.onEndEdit.AddListener(HandleUserInputAddress);
            inputFieldCoordinates.onEndEdit.AddListener(HandleUserInputCoordinates);
            _resource = new ForwardGeocodeResource("");
            _reverse = new ReverseGeocodeResource(Coordinate);
            OnGeocoderResponse += SearchLocation_OnGeocoderResponse;
            networking = GameStart.getNetworkingController();
            // These two registrations are undone in OnDestroy, so a destroyed instance stops
            // receiving the bus events.
            EventMgr.Ins.AddEvent(EventTypes.BtnInputSearchGeocode, BtnInputSearchGeocode);
            EventMgr.Ins.AddEvent(EventTypes.WebClickAutoTransferAddress, WebClickAutoTransferAddress);
            // image is the overlay shown while the Mapbox map re-centers. FlyPath shows it, Wait
            // hides it five seconds later, and it starts hidden here.
            if (image != null)
            {
                image.gameObject.SetActive(false);
            }
        }
    }
    string currAddress;
    string currLatLng;
    /// <summary>
    /// The button listeners are added whether or not Awake wired the rest. Each button plays the
    /// click sound and passes its field's text to the same teleport method that Enter uses.
    /// </summary>
    void Start()
    {

        btnAddressTeleport.onClick.AddListener(() => {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            AddressTeleport(inputFieldAddress.text);
            
            Debugger.Log("btnAddressTeleport===========" + inputFieldCoordinates.text);
        });
        btnLatLngTeleport.onClick.AddListener(() => {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            LatLngTeleport(inputFieldCoordinates.text);
            Debugger.Log("btnLatLngTeleport===========" + inputFieldAddress.text);
        });
    }


    
    /// <summary>
    /// Filled lazily by Update. It is disabled while a long flight runs, and IEDelayComplete or the
    /// no-result branch of GetElevationOfLatlng enables it again.
    /// </summary>
    public HeightFogGlobal heightFogGlobal;
    /// <summary>
    /// isStartLerp, isEndLerp and startTime drive the two five-second Mapbox zoom ramps in
    /// LateUpdate. startTime must be set at the moment a ramp begins.
    /// </summary>
    bool isStartLerp;
    bool isEndLerp;
    float startTime;

    /// <summary>
    /// While isStartLerp is set, the map zoom runs from 18 down to 3 over five seconds. For
    /// example, 2.5 s after startTime the progress is 0.5 and the zoom is 10.5. Mathf.Lerp clamps
    /// its t, so the frame in which progress passes 1 still applies exactly 3.
    /// </summary>
    void LateUpdate()
    {
       
        if (isStartLerp)
        {
            float lerpProgress = (Time.time - startTime) / 5;
            float v = Mathf.Lerp(18, 3, lerpProgress);
            Debugger.Log("当前值为 = " + v.ToString());
            ZoomMapUsingTouchOrMouse(AbstractMap.Instance, v);
            // 确保过渡完成
            if (lerpProgress > 1)
            {
                isStartLerp = false;
                // Resetting startTime when the first ramp ends lets an isEndLerp ramp measure its
                // own five seconds from this moment instead of from the first ramp's start.
                startTime = Time.time;
            }
        }

        if (isEndLerp)
        {
            float lerpProgress = (Time.time - startTime) / 5;
            // Mirror of the first ramp, taking the zoom from 3 back up to 18. It clears its flag
            // once progress exceeds 1.
            ZoomMapUsingTouchOrMouse(AbstractMap.Instance, Mathf.Lerp(3f, 18f, lerpProgress));
            // 确保过渡完成
            if (lerpProgress > 1)
            {
                isEndLerp = false;
            }
        }
    }

    /// <summary>
    /// FindAnyObjectByType runs every frame until a HeightFogGlobal exists, then only the null
    /// check remains. If the fog object is destroyed later, Unity's null comparison makes the
    /// search start again.
    /// </summary>
    void Update()
    {
        if (heightFogGlobal == null)
        {
            heightFogGlobal = FindAnyObjectByType<HeightFogGlobal>();
        }
    }

    /// <summary>
    /// bool.Parse accepts "True" or "false" in any letter case, with surrounding spaces. Any other
    /// text throws FormatException, and a null args throws before parsing. Only the address field
    /// is toggled.
    /// </summary>
    void ActiveGeocodeInput(object args)
    {
        if (bool.Parse(args.ToString()))
        {
            inputFieldAddress.enabled = true;
        }
        else
        {
            inputFieldAddress.enabled = false;
        }
    }

    /// <summary>
    /// Creates a fresh copy of zoomMap and, if the copy has an AbstractMap, centers it on
    /// newCenter. The coroutine then ends after one frame.
    /// </summary>
    IEnumerator ShowMapLoading(Vector2d newCenter)
    {
        AbstractMap loc = Instantiate(zoomMap).GetComponent<AbstractMap>();
        if (loc != null)
        {
            loc.SetCenterLatitudeLongitude(newCenter);
        }
        yield return null;
    }

    bool IsTest()
    {
        //坐标预置为null，说明未调用搜索功能
        if (g == null)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Runs from OnGeocoderResponse, which only HandleGeocoderResponse raises (the Mapbox-mode
    /// address search). A reply with at least one feature resets the scene and forwards the first
    /// feature's center to LatLngTeleport. The return after that call means only a null or empty
    /// reply reaches the no-response notice at the end.
    /// </summary>
    private void SearchLocation_OnGeocoderResponse(ForwardGeocodeResponse response)
    {
        string jsonData = Mapbox.Json.JsonConvert.SerializeObject(Response, Mapbox.Json.Formatting.Indented, Mapbox.Utils.JsonConverters.JsonConverters.Converters);
        if (response != null && response.Features != null && response.Features.Count > 0)
        {
            // Shared reset step, repeated before every teleport: close all UI, reopen loading,
            // main, 3D container and player info, and destroy the treasure-hunt objects, car and
            // demo hall. Here it also disables player control through WhetherCanCtrlPlayer(false).
            UIMgr.Ins.CloseAll();
            LocalData.isLoading = true;
            LocalData.isStartDetectPlayerPos = false;
            PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);

            #region 释放资源
            LocalData.isAllowUseFlyMode = true;
            LocalData.currTargetObj = null;
            MathCalc.IsFlyMode = true;
            MathCalc.currPlayerState = "Fly";
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.Open2DUI(UIType.UIMain);
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
            UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
            UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            NetData.isStartCreateCoins = false;
            TreasureMgr.Ins.DestroyOldMan();
            TreasureMgr.Ins.DestroyKey();
            PlayerRolesMaster.Ins.DestroyDemoHall();
            //车辆销毁
            CarMgr.Ins.DestroyCar();
            TreasureMgr.Ins.DestroyAllTreasureBox();
            TreasureMgr.Ins.DestroyCelebrateEffect();
            TreasureMgr.Ins.DestroyCoins();
            UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;

            PlayerRolesMaster.Ins.ResetLocaData();
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isLookForNPC_WiseMan = false;
            }
            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(false);
            #endregion

            // Only the first feature is used. Its place name becomes LocalData.deliverableAddress.
            Vector2d latlon = response.Features[0].Center;
            LocalData.deliverableAddress = response.Features[0].PlaceName;
            lastSearchCenter = latlon;
            

            // The string puts Center.y first and Center.x second, the same order
            // NoUseGoogleMapsGeoResp uses. LatLngTeleport then sends the first field through the
            // longitude path.
            LatLngTeleport(response.Features[0].Center.y + "," + response.Features[0].Center.x);
            return;
        }
        else
        {
            // Empty or null reply: show the tip, close loading, re-enable input, and send the
            // loading, position-detection, interaction and control flags back to their idle values
            // locally and through the MirrorPlayer commands.
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.SetActiveInputFields(true);
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            LocalData.isLoading = false;
            LocalData.isStartDetectPlayerPos = true;
            Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
            localPlayerTs.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
            localPlayerTs.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
            LocalData.isCanCtrlUser = true;
            LocalData.isOtherInterac = false;
            localPlayerTs.GetComponent<MirrorPlayer>().CmdSetOtherInteracBool(false);
            localPlayerTs.GetComponent<MirrorPlayer>().CmdSetCanCtrlUserBool(true);
            #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
            // A ground treasure hunt in progress is cancelled, its quest flags are cleared, and
            // the camera follows the player again.
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isStartGroundTreasHunt = false;
                LocalData.isCompleteAnswerQuest = false;
                LocalData.isStartAnswerQuest = false;
                TreasureMgr.Ins.CamReFollowPlayer();
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
            }
            #endregion
        }

        // Reached only by the failure branch, because the success branch returns. The base class
        // is told through OnCustomBuildingLoad that no geocode response arrived.
        InformationEventArgs eventArgs = new InformationEventArgs("no geocode response");
        OnCustomBuildingLoad(eventArgs);
        Debugger.Log("no geocode response");
    }

    public void RefreshMap()
    {
    }

    void ClearGameObjects()
    {
    }

    /// <summary>
    /// Nothing is sent unless the socket is open. When it is, two JSON CommandMessages go out under
    /// the current user id: RequestCoordinate with the new center, then OthersPrepare with the
    /// center followed by a comma and the avatar skin.
    /// </summary>
    void SendSwitchPlayerMsg(string newCenterLatlng)
    {
        if (networking.IsSocketOpened)
        {
            string requestCoordinateMsg = JsonUtility.ToJson(new CommandMessage { cmd = PlayerCMD.RequestCoordinate, val = newCenterLatlng, id = GameStart.CurrentUserId });
            Debugger.Log(requestCoordinateMsg);
            networking.SendMsg(requestCoordinateMsg);
            string othersPrepareMsg = JsonUtility.ToJson(new CommandMessage { cmd = PlayerCMD.OthersPrepare, val = newCenterLatlng + "," + GameStart.AvatarSkin, id = GameStart.CurrentUserId });
            networking.SendMsg(othersPrepareMsg);
        }
    }

    public void OnValueChanged(string text)
    {
    }

    /// <summary>
    /// EventMgr handler whose argument's text is the request. The guards run in this order: missing
    /// player, missing MirrorPlayer, or a player already loading all return silently, and a player
    /// inside a car gets a tip instead.
    /// </summary>
    void BtnInputSearchGeocode(object args)
    {
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs == null)
        {
            return;
        }
        if (localPlayerTs.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
        //加载中断绝响应
        if (localPlayerTs.GetComponent<MirrorPlayer>().isLoading)
        {
            return;
        }
        if (mirrorPlayer.rCCP_CarController != null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
            return;
        }

        // args.ToString() is called unconditionally, so a null argument throws before any state
        // changes.
        string address = args.ToString();
        _hasResponse = false;
        Debugger.Log("address   ==========================" + address);
        if (!string.IsNullOrEmpty(address))
        {
            // Both address fields record the raw input before any validation, so rejected input is
            // stored too.
            LocalData.currLocationAddress = address;
            LocalData.lastLocationAddress = address;
            string[] splitArr = address.Split(',');
            // The lock is applied before the input is classified. Each rejecting branch below
            // undoes it.
            LocalData.isLoading = true;
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            if (localPlayerTs.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
                mirrorPlayer.CmdSetLoadingBool(true);
            }
            // The first two fields must be non-empty before the number check runs. A single value
            // with no comma is a place name, geocoded below.
            if (splitArr != null && splitArr.Length > 1 && !string.IsNullOrEmpty(splitArr[0]) && !string.IsNullOrEmpty(splitArr[1]))
            {
                // The pattern allows an optional sign, digits, and an optional decimal part, so
                // "39.9", "-74" and "12." pass while ".5", "1e3" and " 116.4" fail. This method
                // does not strip spaces, so "39.9, 116.4" is rejected here, while LatLngTeleport
                // accepts it.
                if (Regex.IsMatch(splitArr[0], "^[-+]?\\d+(\\.\\d*)?$") && Regex.IsMatch(splitArr[1], "^[-+]?\\d+(\\.\\d*)?$"))
                {
                    inputFieldCoordinates.DeactivateInputField();
                    // StopAllCoroutines cancels every pending coroutine on this component,
                    // including an earlier elevation request, IEDelayResetPlayerInfo and a Mapbox
                    // Wait. Only the newest request keeps running.
                    StopAllCoroutines();
                    if (LocalData.isGoogleMapsTeleport)
                    {
                        // This path reads a third comma field as the height, and the second field
                        // is passed as the first argument. A missing third field is treated as an
                        // empty height.
                        StartCoroutine(GetElevationOfLatlng(double.Parse(splitArr[1]), double.Parse(splitArr[0]), splitArr.Length > 2 ? splitArr[2] : ""));
                    }
                    else
                    {
                        // The optional third field is parsed here, before the coroutine starts, so
                        // it must be a valid double. Tracing "39.9,116.4,500" gives
                        // NoUseGoogleMapsTeleport(116.4, 39.9, 500), which puts 116.4 in x and
                        // 39.9 in y of the Cesium double3.
                        StartCoroutine(NoUseGoogleMapsTeleport(double.Parse(splitArr[1]), double.Parse(splitArr[0]), splitArr.Length > 2 ? double.Parse(splitArr[2]) : 0));
                    }
                    Debugger.Log("数字");
                    // The coordinate display is shown once a teleport has actually been started.
                    PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
                    PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
                }
                else
                {
                    // Two non-empty fields that are not both numbers: release the lock locally and
                    // over the network, then show the format tip.
                    Debugger.Log("The content on both sides is incorrect");
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    if (localPlayerTs.GetComponent<MirrorPlayer>() != null)
                    {
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                    }
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
                }
            }
            else if (splitArr.Length == 1)
            {
                // A place name (UITreaHuntHint's cities, "Athens Greece") is geocoded as the address search does;
                // currLocationAddress keeps the name as sent, which the landing compares.
                StopAllCoroutines();
                // Google mode resolves the name through GetLatlngFromGoogle. Otherwise the Mapbox
                // geocoder is called with NoUseGoogleMapsGeoResp, which goes straight to
                // NoUseGoogleMapsTeleport.
                if (LocalData.isGoogleMapsTeleport)
                {
                    StartCoroutine(GetLatlngFromGoogle(address));
                }
                else
                {
                    // Overwrites the shared _resource query just before the request is sent.
                    _resource.Query = address;
                    MapboxAccess.Instance.Geocoder.Geocode(_resource, NoUseGoogleMapsGeoResp);
                }
                PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
                PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
            }
            else
            {
                // Reached when the input has commas but field 0 or field 1 is empty, for example
                // ",116.4" or "39.9,".
                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
            }
        }
    }

    /// <summary>
    /// Same guards and coordinate handling as BtnInputSearchGeocode, but there is no place-name
    /// branch. Input without two non-empty comma fields always gets the format tip.
    /// </summary>
    void WebClickAutoTransferAddress(object args)
    {
        Debugger.Log("Google map go to new place");
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs == null)
        {
            return;
        }
        if (localPlayerTs.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
        //加载中断绝响应
        if (localPlayerTs.GetComponent<MirrorPlayer>().isLoading)
        {
            return;
        }
        if (mirrorPlayer.rCCP_CarController != null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
            return;
        }
        string address = args.ToString();
        _hasResponse = false;
        Debugger.Log("address   ==========================" + address);
        if (!string.IsNullOrEmpty(address))
        {
            LocalData.currLocationAddress = address;
            LocalData.lastLocationAddress = address;
            string[] splitArr = address.Split(',');
            LocalData.isLoading = true;
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            if (localPlayerTs.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
                mirrorPlayer.CmdSetLoadingBool(true);
            }
            // The checks match BtnInputSearchGeocode: two non-empty fields, both matching the
            // unsigned-or-signed decimal pattern, with no space stripping.
            if (splitArr != null && splitArr.Length > 1 && !string.IsNullOrEmpty(splitArr[0]) && !string.IsNullOrEmpty(splitArr[1]))
            {
                if (Regex.IsMatch(splitArr[0], "^[-+]?\\d+(\\.\\d*)?$") && Regex.IsMatch(splitArr[1], "^[-+]?\\d+(\\.\\d*)?$"))
                {
                    inputFieldCoordinates.DeactivateInputField();
                    StopAllCoroutines();
                    if (LocalData.isGoogleMapsTeleport)
                    {
                        // The field order is the same as in BtnInputSearchGeocode: the second
                        // field goes first, and an optional third field becomes the height.
                        StartCoroutine(GetElevationOfLatlng(double.Parse(splitArr[1]), double.Parse(splitArr[0]), splitArr.Length > 2 ? splitArr[2] : ""));
                    }
                    else
                    {
                        StartCoroutine(NoUseGoogleMapsTeleport(double.Parse(splitArr[1]), double.Parse(splitArr[0]), splitArr.Length > 2 ? double.Parse(splitArr[2]) : 0));
                    }
                    Debugger.Log("数字");
                    PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
                    PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
                }
                else
                {
                    Debugger.Log("The content on both sides is incorrect");
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    if (localPlayerTs.GetComponent<MirrorPlayer>() != null)
                    {
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                    }
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
                }
            }
            else
            {
                // Covers both input without a comma and input with an empty first or second field.
                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
            }
        }
    }

    /// <summary>
    /// Input.GetKey reports a key held during the frame in which onEndEdit fires. Clicking away
    /// from the field therefore ends editing without teleporting.
    /// </summary>
    public void HandleUserInputCoordinates(string searchString)
    {
        if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            LatLngTeleport(searchString);
        }
    }
    /// <summary>
    /// Entry point for the coordinate field, its button, and SearchLocation_OnGeocoderResponse.
    /// Unlike BtnInputSearchGeocode it strips spaces, ignores any third field (passing an empty or
    /// zero height), and routes Mapbox mode to GetLatlonForMapbox.
    /// </summary>
    public void LatLngTeleport(string searchString)
    {
        Debugger.Log("Google map go to new place.");
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs == null)
        {
            return;
        }
        if (localPlayerTs.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
        //加载中断绝响应
        if (mirrorPlayer.isLoading)
        {
            return;
        }
        if (mirrorPlayer.rCCP_CarController != null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
            return;
        }
        // An empty string leaves everything untouched. The lock is applied only after this check
        // passes.
        _hasResponse = false;
        if (!string.IsNullOrEmpty(searchString))
        {
            LocalData.currLocationAddress = searchString;
            LocalData.lastLocationAddress = searchString;
            LocalData.isLoading = true;
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
            mirrorPlayer.CmdSetLoadingBool(true);
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            string[] splitArr = searchString.Split(',');
            if (splitArr != null)
            {
                if (splitArr.Length > 1)
                {
                    string latitude = splitArr[1];
                    string longitude = splitArr[0];
                    // Only space characters are removed, wherever they appear, so "39.9, 116.4"
                    // becomes "39.9" and "116.4". Tabs are kept and would fail the pattern.
                    string latitudeWhiteSpace = latitude.Replace(" ", "");
                    string longitudeWhiteSpace = longitude.Replace(" ", "");
                    if (!string.IsNullOrEmpty(longitudeWhiteSpace) && !string.IsNullOrEmpty(latitudeWhiteSpace))
                    {
                        if (Regex.IsMatch(longitudeWhiteSpace, "^[-+]?\\d+(\\.\\d*)?$") && Regex.IsMatch(latitudeWhiteSpace, "^[-+]?\\d+(\\.\\d*)?$"))
                        {
                            Debugger.Log("Both sides are decimals");
                            inputFieldCoordinates.DeactivateInputField();
                            // Cesium mode: the Google flag decides whether an elevation lookup
                            // runs first. Mapbox mode skips both coroutines.
                            if (!GameStart.isMapbox)
                            {
                                if (LocalData.isGoogleMapsTeleport)
                                {
                                    // For "39.9,116.4" this calls GetElevationOfLatlng(116.4,
                                    // 39.9, ""). The elevation URL then asks for
                                    // locations=39.9,116.4, the double3 gets x = 116.4, and the
                                    // empty height becomes elevation + 100.
                                    StartCoroutine(GetElevationOfLatlng(double.Parse(latitudeWhiteSpace), double.Parse(longitudeWhiteSpace), ""));
                                }
                                else
                                {
                                    // Without the elevation lookup the target height is exactly 0.
                                    StartCoroutine(NoUseGoogleMapsTeleport(double.Parse(latitudeWhiteSpace), double.Parse(longitudeWhiteSpace), 0));
                                }
                            }
                            else
                            {
                                Debugger.Log("经纬度搜索!!!!!!!");
                                // SpaceParentMapbox is raised before the map moves. The Vector2d
                                // is built as (field 1, field 0), the same swapped order used on
                                // the Cesium path.
                                EventMgr.Ins.ExecuteEvent(EventTypes.SpaceParentMapbox);
                                GetLatlonForMapbox(new Vector2d(double.Parse(latitudeWhiteSpace), double.Parse(longitudeWhiteSpace)));
                            }
                            PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
                            PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
                        }
                        else
                        {
                            // Both fields are non-empty after stripping, but at least one is not a
                            // number.
                            Debugger.Log("The content on both sides is incorrect");
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);
                            LocalData.isLoading = false;
                            LocalData.isCanCtrlUser = true;
                            LocalData.isOtherInterac = false;
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            mirrorPlayer.CmdSetLoadingBool(false);
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
                        }
                    }
                    else
                    {
                        // One field is empty after stripping spaces, for example " ,116.4".
                        Debugger.Log("Incorrect format");
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        LocalData.isLoading = false;
                        LocalData.isCanCtrlUser = true;
                        LocalData.isOtherInterac = false;
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
                    }
                }
                else
                {
                    // No comma, so there is only one field.
                    Debugger.Log("Incorrect format");
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
                }
            }
            else
            {
                Debugger.Log("Incorrect format");
                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetLoadingBool(false);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.");
            }
        }
    }

    /// <summary>
    /// Teleports on the Cesium globe with the first argument as x and the second as y of the anchor
    /// coordinates. It compares the target with the camera's current globe position: a difference
    /// of 0.1 degree or more in either axis starts a long flight, otherwise the player is moved
    /// locally. For example, with the camera at (116.40, 39.90), a target of (116.45, 39.95)
    /// differs by 0.05 on both axes and takes the local path, while (116.60, 39.90) differs by 0.2
    /// and flies.
    /// </summary>
    private IEnumerator NoUseGoogleMapsTeleport(double longitude, double latitude, double height)
    {
        // A zero-second wait still defers the body to a later frame, so the caller's lock and UI
        // calls have finished before any of this runs.
        yield return new WaitForSeconds(0);
        Unity.Mathematics.double3 doubleData = new Unity.Mathematics.double3(longitude, latitude, height);
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        Camera cam = Camera.main;
        double currPlayerLongitude = 0;
        double currPlayerLatitude = 0;
        double subX = 0;
        double subY = 0;
        // The main camera must carry a CesiumGlobeAnchor. Its longitudeLatitudeHeight x and y give
        // the current position used in the distance test.
        CesiumForUnity.CesiumGlobeAnchor cesiumGlobeAnchor = cam.GetComponent<CesiumForUnity.CesiumGlobeAnchor>();
        currPlayerLongitude = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
        currPlayerLatitude = cesiumGlobeAnchor.longitudeLatitudeHeight.y;
        subX = currPlayerLongitude - longitude;
        subY = currPlayerLatitude - latitude;
        // The drone camera is switched on and the overhead view off. If the overhead button's icon
        // (child 1) was hidden, it is shown and the camera is placed 4 units behind and 3.7 above
        // the player, looking at a point 2 units above it.
        Camera.main.GetComponent<DroneCamera>().enabled = true;
        Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
        if (UIMgr.Ins.GetUI<UIMain>() != null)
        {
            Image imgDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
            if (imgDroneOverlook.enabled == false)
            {
                imgDroneOverlook.enabled = true;
                Camera.main.transform.position = player.position + player.forward * -4 + Vector3.up * 3.7f;
                Camera.main.transform.LookAt(player.position + Vector3.up * 2);
            }
        }

        Debugger.Log("longitude:" + longitude + " latitude:" + latitude + " height:" + height);
        // The requested target is saved first. SaveLonLatHeightPrefs later overwrites these keys
        // with the camera's actual position after arrival.
        PlayerPrefs.SetString(LocalData.currLongitudePre, longitude.ToString());
        PlayerPrefs.SetString(LocalData.currLatitudePre, latitude.ToString());
        PlayerPrefs.SetString(LocalData.currHeightPre, height.ToString());

        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        // A player inside a space object leaves it before any movement starts.
        if (LocalData.currEnterSpaceObj != null)
        {
            mirrorPlayer.PlayerExitSpace(LocalData.currEnterSpaceObj);
        }

        if (Math.Abs(subX) >= 0.1 || Math.Abs(subY) >= 0.1)
        {
            // In Fly state the drone is detached from the camera, so DroneCamera stops tracking it
            // during the flight.
            if (mirrorPlayer.currPlayerState == "Fly")
            {
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;

                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            }

            // The camera is unparented for the flight, and IEDelayComplete parents it back under
            // the georeference. The wide clip range lets the globe be drawn from high altitude
            // until IEDelayComplete resets it.
            Camera.main.transform.parent = null;
            Camera.main.nearClipPlane = 130;
            Camera.main.farClipPlane = 100000000;
            if (heightFogGlobal != null)
            {
                heightFogGlobal.enabled = false;
            }
            PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
            // The player is hidden by scaling it to zero for the flight.
            PlayerRolesMaster.Ins.localPlayer.transform.localScale = Vector3.zero;

            // The fortune-wheel walk flag is consumed once: it selects walk mode for this trip and
            // is then cleared. Otherwise the player goes to fly mode.
            if (ConstDef.IsEnterFortuneWheelSpaceWalkMode)
            {
                mirrorPlayer.SwitchToWalkMode();
                ConstDef.IsEnterFortuneWheelSpaceWalkMode = false;
            }
            else
            {
                mirrorPlayer.SwitchToFlyMode();
            }

            // Only a different target clears the custom buildings, and double3.Equals compares all
            // three components. GetComponentInChildren<Transform> returns the tagged object's own
            // Transform, and enumerating a Transform yields its direct children, so exactly those
            // children are destroyed.
            if (!toLocation.Equals(doubleData))
            {
                GameObject customBuilding = GameObject.FindGameObjectWithTag("CustomBuilding");
                if (customBuilding != null)
                {
                    foreach (Transform item in customBuilding.GetComponentInChildren<Transform>())
                    {
                        Destroy(item.gameObject);
                    }
                }
            }
            // In Cesium mode the earth space objects and the effect objects are hidden before
            // leaving.
            if (!GameStart.isMapbox)
            {
                PlayerRolesMaster.Ins.HideAllEarthSpaceObjs();
                PlayerRolesMaster.Ins.HideAllEarthABObjs_EffectObjs();
            }
            
            // toLocation is written before the flight starts, so the completion callback and
            // IEDelayComplete read this target.
            toLocation = doubleData;

            // isLoadComplete stays false until IEDelayComplete finishes the arrival.
            LocalData.isLoadComplete = false;
            UIMgr.Ins.CloseAll();
            LocalData.isLoading = true;
            LocalData.isStartDetectPlayerPos = false;
            mirrorPlayer.CmdSetLoadingBool(true);
            mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);

            #region 释放资源
            LocalData.isAllowUseFlyMode = true;
            LocalData.currTargetObj = null;
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.Open2DUI(UIType.UIMain);
            UIMgr.Ins.Open2DUI(UIType.UIChat);
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
            UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
            UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            NetData.isStartCreateCoins = false;
            TreasureMgr.Ins.DestroyOldMan();
            TreasureMgr.Ins.DestroyKey();
            PlayerRolesMaster.Ins.DestroyDemoHall();
            //车辆销毁
            CarMgr.Ins.DestroyCar();
            TreasureMgr.Ins.DestroyAllTreasureBox();
            TreasureMgr.Ins.DestroyCelebrateEffect();
            TreasureMgr.Ins.DestroyCoins();
            // Only the long-flight variant of the reset step calls ResetDetect50MetersTime.
            mirrorPlayer.ResetDetect50MetersTime();
            UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;

            PlayerRolesMaster.Ins.ResetLocaData();
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isLookForNPC_WiseMan = false;
            }
            #endregion

            Debugger.Log("location.x=====" + toLocation.x);
            Debugger.Log("location.y=====" + toLocation.y);
            Debugger.Log("location.z=====" + toLocation.z);
            // IsMapFlyFinish remains false until IEDelayComplete sets it after the one-second
            // settle.
            MathCalc.IsMapFlyFinish = false;
            CesiumFlyToController cesiumFlyToController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumFlyToController>();
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // flights. Removing a handler that is not subscribed does nothing.
            cesiumFlyToController.OnFlightComplete -= FlyToController_OnFlightComplete;
            cesiumFlyToController.OnFlightComplete += FlyToController_OnFlightComplete;
            // Sends the coordinate field's current text, whatever the source of this request was.
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo, inputFieldCoordinates.text);
            // The two floats are the yaw and pitch that CesiumFlyToController applies at the
            // destination.
            cesiumFlyToController.FlyToLocationLongitudeLatitudeHeight(toLocation, 185.0f, 22.5f);
            Debugger.Log("8888888888888888888888flying");
        }
        else
        {
            // Local path. Dragon, car, warjet, helicopter and clone states are first switched to
            // fly mode; Run and Fly keep their state.
            if (mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Car" || mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter" || mirrorPlayer.currPlayerState == "ClonePlayer")
            {
                mirrorPlayer.SwitchToFlyMode();
            }
            // The target marker is anchored at the target coordinates with zero rotation, so the
            // approach points and distances below are measured around it.
            GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
            CesiumGlobeAnchor transTargetPointObj_Globe = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
            transTargetPointObj.SetActive(true);
            transTargetPointObj_Globe.longitudeLatitudeHeight = new Unity.Mathematics.double3(doubleData.x, doubleData.y, doubleData.z);
            transTargetPointObj.transform.eulerAngles = Vector3.zero;

            // ToolMgr builds the candidate approach points around the marker from the arguments
            // 150 and 72. Only the point closest to the camera is used.
            List<Vector3> positions = ToolMgr.Ins.SetFullCirclePointsPos(transTargetPointObj.transform, 150, 72);
            // At 300 units or more from the marker, the camera tweens to an approach point and the
            // player is placed there. Closer targets get a short turn-in-place sequence instead.
            if (Vector3.Distance(PlayerRolesMaster.Ins.localPlayer.transform.position, transTargetPointObj.transform.position) >= 300)
            {
                UIMgr.Ins.CloseAll();
                LocalData.isLoading = true;
                LocalData.isStartDetectPlayerPos = false;
                mirrorPlayer.CmdSetLoadingBool(true);
                mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                #region 释放资源
                LocalData.isAllowUseFlyMode = true;
                LocalData.currTargetObj = null;
                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                UIMgr.Ins.SetActiveInputFields(false);
                UIMgr.Ins.Open2DUI(UIType.UIMain);
                UIMgr.Ins.Open2DUI(UIType.UIChat);
                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                NetData.isStartCreateCoins = false;
                TreasureMgr.Ins.DestroyOldMan();
                TreasureMgr.Ins.DestroyKey();
                PlayerRolesMaster.Ins.DestroyDemoHall();
                //车辆销毁
                CarMgr.Ins.DestroyCar();
                TreasureMgr.Ins.DestroyAllTreasureBox();
                TreasureMgr.Ins.DestroyCelebrateEffect();
                TreasureMgr.Ins.DestroyCoins();
                UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                PlayerRolesMaster.Ins.ResetLocaData();
                if (LocalData.isStartGroundTreasHunt)
                {
                    LocalData.isLookForNPC_WiseMan = false;
                }
                #endregion
                // The player is hidden, forced into fly mode, made kinematic and detached from the
                // drone camera, so neither physics nor input moves it during the tweens.
                player.transform.localScale = Vector3.zero;

                mirrorPlayer.SwitchToFlyMode();
                player.GetComponent<Rigidbody>().isKinematic = true;
                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                player.GetComponent<DroneMovement>().enabled = false;

                //获取最近距离的出生点
                Dictionary<int, float> distInfos = new Dictionary<int, float>();
                // distInfos maps each point index to its distance, and tempDists keeps each
                // distance once. After sorting, tempDists[0] is the minimum, and the loop takes
                // the first enumerated index with that distance. With distances {0:420, 1:380,
                // 2:380} it picks index 1. The list must contain at least one point for
                // tempDists[0] and positions[index] to exist.
                List<float> tempDists = new List<float>();
                if (positions.Count > 0)
                {
                    for (int i = 0; i < positions.Count; i++)
                    {
                        float dist = Vector3.Distance(Camera.main.transform.position, positions[i]);
                        if (!distInfos.ContainsKey(i))
                        {
                            distInfos.Add(i, dist);
                        }
                        if (!tempDists.Contains(dist))
                        {
                            tempDists.Add(dist);
                        }
                    }
                }
                tempDists.Sort();
                int index = 0;
                foreach (KeyValuePair<int, float> item in distInfos)
                {
                    int key = item.Key;
                    if (item.Value == tempDists[0])
                    {
                        index = key;
                        break;
                    }
                }
                // The camera's goal is 20 units above the chosen point.
                Vector3 start = positions[index] + Vector3.up * 20;
                // The look-at and move tweens run together for five seconds. Only the move's
                // completion continues the chain.
                Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 5f, AxisConstraint.None);
                Camera.main.transform.DOMove(start, 5).OnComplete(() =>
                {
                    // The player appears 2 units below the camera, or 3.7 below in Fly state, then
                    // faces the marker.
                    player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                    //飞行模式
                    if (mirrorPlayer.currPlayerState == "Fly")
                    {
                        player.transform.position = Camera.main.transform.position - Vector3.up * 3.7f;
                    }
                    player.transform.LookAt(transTargetPointObj.transform.position);
                    // Pitch and roll are dropped so only the heading remains, and the player
                    // becomes visible again at normal scale.
                    player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                    player.localScale = Vector3.one;
                    Vector3 target = player.position + player.forward * 4;
                    // The player slides 4 units forward over one second. The camera then turns
                    // over one second toward 2 units above the child named "PlayerFly", which must
                    // exist for Find to return it.
                    player.DOMove(target, 1).OnComplete(() =>
                    {
                        Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1, AxisConstraint.None).OnComplete(() =>
                        {
                            // Before control returns, the drone's rotation targets are set to the
                            // player's heading and all tilt and scroll values are zeroed, so the
                            // drone starts level with no leftover input.
                            Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);
                            DroneMovement droneMovement = player.GetComponent<DroneMovement>();
                            DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                            Rigidbody rigidbody = player.GetComponent<Rigidbody>();
                            droneMovement.currentYRotation = player.localEulerAngles.y;
                            droneMovement.wantedYRotation = player.localEulerAngles.y;
                            droneMovement.tiltAmountSideways = 0;
                            droneMovement.tiltVelocitySideways = 0;
                            droneMovement.tiltAmountForward = 0;
                            droneMovement.tiltVelocityForward = 0;
                            droneCamera.zScrollValue = 0;
                            droneCamera.yScrollValue = 0;
                            droneCamera.zScrollAmountSensitivityTemp = 0;
                            droneCamera.yScrollAmountSensitivityTemp = 0;
                            droneCamera.ourDrone = player.gameObject;
                            droneCamera.pickedMyDrone = true;
                            droneMovement.enabled = true;
                            rigidbody.isKinematic = false;
                            LocalData.isOtherInterac = false;
                            LocalData.isCanCtrlUser = true;

                            // The network flags are released only at the end of the chain: about
                            // seven seconds from five of camera travel, one of player travel and
                            // one of camera turn.
                            if (player != null && player.GetComponent<MirrorPlayer>() != null)
                            {
                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                mirrorPlayer.CmdSetLoadingBool(false);
                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                            }
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);

                            LocalData.isLoading = false;
                            LocalData.isStartDetectPlayerPos = true;
                            PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);

                            // Saves the camera's actual globe position as the next starting point.
                            SaveLonLatHeightPrefs();
                            LocalData.isCanSwitchPlayerState = true;
                        });
                    });
                });
            }
            else
            {
                // Within 300 units the same reset step runs, but the player stays in its current
                // state: Fly loses its drone link and Run loses its third-person camera until the
                // tweens finish.
                UIMgr.Ins.CloseAll();
                LocalData.isLoading = true;
                LocalData.isStartDetectPlayerPos = false;
                mirrorPlayer.CmdSetLoadingBool(true);
                mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                #region 释放资源
                LocalData.isAllowUseFlyMode = true;
                LocalData.currTargetObj = null;
                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                UIMgr.Ins.SetActiveInputFields(false);
                UIMgr.Ins.Open2DUI(UIType.UIMain);
                UIMgr.Ins.Open2DUI(UIType.UIChat);
                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                NetData.isStartCreateCoins = false;
                TreasureMgr.Ins.DestroyOldMan();
                TreasureMgr.Ins.DestroyKey();
                PlayerRolesMaster.Ins.DestroyDemoHall();
                //车辆销毁
                CarMgr.Ins.DestroyCar();
                TreasureMgr.Ins.DestroyAllTreasureBox();
                TreasureMgr.Ins.DestroyCelebrateEffect();
                TreasureMgr.Ins.DestroyCoins();
                UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                PlayerRolesMaster.Ins.ResetLocaData();
                if (LocalData.isStartGroundTreasHunt)
                {
                    LocalData.isLookForNPC_WiseMan = false;
                }
                #endregion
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
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                }


                //延迟启用玩家信息
                StopCoroutine("IEDelayResetPlayerInfo");
                // StopCoroutine with a string only stops coroutines started through the string
                // overload, so both calls use the name. A repeated short hop restarts the
                // three-second delay.
                StartCoroutine("IEDelayResetPlayerInfo");
                // The camera turns toward the marker for two seconds. The player is then placed 4
                // units in front of the camera and 2 below it.
                Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 2f, AxisConstraint.None).OnComplete(() =>
                {
                    player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 2;
                    player.LookAt(transTargetPointObj.transform.position);
                    player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                    player.transform.localScale = Vector3.one;
                    //飞行模式
                    if (mirrorPlayer.currPlayerState == "Fly")
                    {
                        player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 3.7f;
                        // In Fly state the player sits 3.7 below instead, and the drone is handed
                        // back after the camera's one-second turn. The network flags are left to
                        // IEDelayResetPlayerInfo.
                        Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1, AxisConstraint.None).OnComplete(() =>
                        {
                            Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);
                            DroneMovement droneMovement = player.GetComponent<DroneMovement>();
                            DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                            Rigidbody rigidbody = player.GetComponent<Rigidbody>();
                            droneMovement.currentYRotation = player.localEulerAngles.y;
                            droneMovement.wantedYRotation = player.localEulerAngles.y;
                            droneMovement.tiltAmountSideways = 0;
                            droneMovement.tiltVelocitySideways = 0;
                            droneMovement.tiltAmountForward = 0;
                            droneMovement.tiltVelocityForward = 0;
                            droneCamera.zScrollValue = 0;
                            droneCamera.yScrollValue = 0;
                            droneCamera.zScrollAmountSensitivityTemp = 0;
                            droneCamera.yScrollAmountSensitivityTemp = 0;
                            droneCamera.ourDrone = player.gameObject;
                            droneCamera.pickedMyDrone = true;
                            droneMovement.enabled = true;
                            rigidbody.isKinematic = false;
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);
                        });
                    }
                    // Only the Fly and Run callbacks close UILoading and re-enable input fields.
                    // IEDelayResetPlayerInfo clears the flags for every state.
                    if (mirrorPlayer.currPlayerState == "Run")
                    {
                        Camera.main.transform.DODynamicLookAt(player.transform.position, 1, AxisConstraint.None).OnComplete(() =>
                        {
                            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                            UIMgr.Ins.Close(UIType.UILoading);
                            UIMgr.Ins.SetActiveInputFields(true);
                        });
                    }
                });
            }

            // Recorded only on the local path, from the parameters: lastLatitude takes the second
            // argument and lastLongitude the first.
            LocalData.lastLatitude = latitude.ToString();
            LocalData.lastLongitude = longitude.ToString();
        }
    }

    /// <summary>
    /// Delayed release for the short hop. The local flags clear at two seconds and the networked
    /// MirrorPlayer flags at three seconds, then the camera's position is saved.
    /// </summary>
    IEnumerator IEDelayResetPlayerInfo()
    {
        yield return new WaitForSeconds(2);
        LocalData.isLoading = false;
        LocalData.isStartDetectPlayerPos = true;
        PlayerRolesMaster.Ins.ResetPlayerRunInfo();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        yield return new WaitForSeconds(1);
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer.transform;
        if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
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
    /// Mapbox counterpart of the Cesium teleport. PlayerCoordinates.HandleUserInput converts latlon
    /// and hands the result to the callback. FlyPath re-centers the map and runs the action five
    /// seconds later, which rebuilds the scene and places the player in front of the camera.
    /// </summary>
    void GetLatlonForMapbox(Vector2d latlon)
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        StartCoroutine(PlayerCoordinates.Ins.HandleUserInput(latlon, (v) =>
        {
            Debugger.Log("设置经纬度");
            // Read before FlyPath moves the map, so the log shows the old and new centers.
            Vector2d startLatlon = AbstractMap.Instance.CenterLatitudeLongitude;
            Vector2d targetLatlon = v;
            Debugger.Log("起始经纬度 = " + startLatlon.ToString());
            Debugger.Log("目标经纬度 = " + targetLatlon.ToString());
            StartCoroutine(FlyPath(targetLatlon, () =>
            {
                UnityEventCenter.DistributeEvent(EnumDefine.EventKey.UpdateSpaceMapPos, null, null);
                // The reset step runs after the five-second wait, not when the request starts.
                UIMgr.Ins.CloseAll();
                LocalData.isLoading = true;
                LocalData.isStartDetectPlayerPos = false;
                player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                #region 释放资源
                LocalData.isAllowUseFlyMode = true;
                LocalData.currTargetObj = null;
                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                UIMgr.Ins.SetActiveInputFields(false);
                UIMgr.Ins.Open2DUI(UIType.UIMain);
                UIMgr.Ins.Open2DUI(UIType.UIChat);
                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                NetData.isStartCreateCoins = false;
                TreasureMgr.Ins.DestroyOldMan();
                TreasureMgr.Ins.DestroyKey();
                PlayerRolesMaster.Ins.DestroyDemoHall();
                //车辆销毁
                CarMgr.Ins.DestroyCar();
                TreasureMgr.Ins.DestroyAllTreasureBox();
                TreasureMgr.Ins.DestroyCelebrateEffect();
                TreasureMgr.Ins.DestroyCoins();
                UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                PlayerRolesMaster.Ins.ResetLocaData();
                if (LocalData.isStartGroundTreasHunt)
                {
                    LocalData.isLookForNPC_WiseMan = false;
                }
                #endregion
                // The scale is set to zero and back to one within the same callback, before any
                // tween begins.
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
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                }
                // The player is placed 4 units ahead of the camera and 2 below it, or 3.7 below in
                // Fly state.
                player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 2;
                player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                player.transform.localScale = Vector3.one;
                //飞行模式
                if (mirrorPlayer.currPlayerState == "Fly")
                {
                    player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 3.7f;
                    DroneMovement droneMovement = player.GetComponent<DroneMovement>();
                    DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                    droneMovement.currentYRotation = player.localEulerAngles.y;
                    droneMovement.wantedYRotation = player.localEulerAngles.y;
                    droneMovement.tiltAmountSideways = 0;
                    droneMovement.tiltVelocitySideways = 0;
                    droneMovement.tiltAmountForward = 0;
                    droneMovement.tiltVelocityForward = 0;
                    droneCamera.zScrollValue = 0;
                    droneCamera.yScrollValue = 0;
                    droneCamera.zScrollAmountSensitivityTemp = 0;
                    droneCamera.yScrollAmountSensitivityTemp = 0;
                    // In Fly state, physics and the drone link return only after the camera's
                    // one-second turn. The flags, loading UI and saved position are released in
                    // that callback.
                    Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1, AxisConstraint.None).OnComplete(() =>
                    {
                        player.GetComponent<Rigidbody>().isKinematic = false;
                        droneCamera.ourDrone = player.gameObject;
                        droneCamera.pickedMyDrone = true;
                        droneMovement.enabled = true;
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;
                        PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer localMirrorPlayer = player.GetComponent<MirrorPlayer>();
                            localMirrorPlayer.CmdSetOtherInteracBool(false);
                            localMirrorPlayer.CmdSetCanCtrlUserBool(true);
                            localMirrorPlayer.CmdSetLoadingBool(false);
                            localMirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                            localMirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                        }
                        LocalData.isCanSwitchPlayerState = true;
                        SaveLonLatHeightPrefs();
                    });
                }
                // Run state re-enables the third-person camera components after the turn and
                // releases the same flags.
                if (mirrorPlayer.currPlayerState == "Run")
                {
                    Camera.main.transform.DODynamicLookAt(player.transform.position, 1, AxisConstraint.None).OnComplete(() =>
                    {
                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;
                        PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer localMirrorPlayer = player.GetComponent<MirrorPlayer>();
                            localMirrorPlayer.CmdSetOtherInteracBool(false);
                            localMirrorPlayer.CmdSetCanCtrlUserBool(true);
                            localMirrorPlayer.CmdSetLoadingBool(false);
                            localMirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                            localMirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                        }
                        LocalData.isCanSwitchPlayerState = true;
                        SaveLonLatHeightPrefs();
                    });
                }
                RaycastHit raycastHit;
                // This upward raycast runs immediately, before either tween finishes, with no
                // distance limit. If any collider lies above the new position, the player is
                // lifted to 5 units above the hit point.
                bool isHit = Physics.Raycast(player.transform.position, Vector3.up, out raycastHit);
                if (isHit)
                {
                    Debugger.Log("经纬度跳转后 = " + raycastHit.point);
                    player.transform.position = raycastHit.point + Vector3.up * 5;
                }
            }));
        }));
    }

    /// <summary>
    /// Shows the overlay, re-centers and redraws the map, updates PlayerCoordinates, and starts
    /// Wait as a separate coroutine. FlyPath itself ends one frame later. A StopAllCoroutines
    /// during the five seconds cancels Wait, and the action never runs.
    /// </summary>
    private IEnumerator FlyPath(Vector2d endLatLong, Action action)
    {
        if(image!=null)
        {
            image.gameObject.SetActive(true);
        }
        AbstractMap.Instance.SetCenterLatitudeLongitude(endLatLong);
        AbstractMap.Instance.UpdateMap();
        PlayerCoordinates.Ins.UpdateLocation();
        PlayerCoordinates.Ins.UpdateLocationPrompt(endLatLong);
        StartCoroutine(Wait(5, action));
        yield return null;
    }

    /// <summary>
    /// After the wait the overlay is hidden and then the action runs, so the overlay is gone before
    /// the scene reset starts.
    /// </summary>
    IEnumerator Wait(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        // Like FlyPath, this checks image for null.
        if (image != null)
        {
            image.gameObject.SetActive(false);
        }
        action();
    }

    /// <summary>
    /// The zoom is clamped to the range 0 to 21, so 25 becomes 21 and -2 becomes 0. The map is
    /// redrawn only when the clamped value differs from the current zoom.
    /// </summary>
    private void ZoomMapUsingTouchOrMouse(AbstractMap abstractMap,float zoomFactor)
    {
        var newZoom = Mathf.Max(0, Mathf.Min(zoomFactor, 21f));
        if (Math.Abs(newZoom - abstractMap.Zoom) > 0)
        {
            abstractMap.UpdateMap(abstractMap.CenterLatitudeLongitude, newZoom);
        }
    }

    /// <summary>
    /// Uses the same held-Enter test as HandleUserInputCoordinates, so losing focus does not start
    /// a search.
    /// </summary>
    public void HandleUserInputAddress(string searchString)
    {
        if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            AddressTeleport(searchString);
        }
    }
    /// <summary>
    /// Entry point for the address field and its button. It runs the same player guards as the
    /// coordinate path, normalizes the text, and sends it to one of three geocoders depending on
    /// the Mapbox and Google flags.
    /// </summary>
    public void AddressTeleport(string searchString)
    {
        Debugger.Log("Google map go to new place.");
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs == null)
        {
            return;
        }
        if (localPlayerTs.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
        //加载中断绝响应
        if (mirrorPlayer.isLoading)
        {
            return;
        }
        if (mirrorPlayer.rCCP_CarController != null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
            return;
        }
        // An empty string returns after the guards without locking anything.
        _hasResponse = false;
        if (!string.IsNullOrEmpty(searchString))
        {
            searchString.Trim();
            string newSearchString = "";
            // Google mode removes spaces before \W+ runs, so "Paris, France" becomes
            // "Paris,France" and then newAddress "Paris France". Without Google, "Paris, France"
            // gives newAddress "Paris France", but the Mapbox query uses the unchanged
            // newSearchString.
            if (LocalData.isGoogleMapsTeleport)
            {
                newSearchString = searchString.Replace(" ", "");
            }
            else
            {
                newSearchString = searchString;
            }
            string newAddress = new Regex("\\W+").Replace(newSearchString, " ");
            Debugger.Log("newSearchString========" + newSearchString + "        newAddress=========" + newAddress);

            // The stored address is newSearchString, not the punctuation-free newAddress.
            LocalData.currLocationAddress = newSearchString;
            LocalData.lastLocationAddress = newSearchString;
            inputFieldAddress.DeactivateInputField();
            LocalData.isLoading = true;
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            // Only the interaction and control commands go out here. The loading command is sent
            // later by the teleport code once coordinates are known.
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
            UIMgr.Ins.SetActiveInputFields(false);
            UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
            // The substring test is case-sensitive. A match loads the CscapeDemo scene and returns
            // before the coordinate display is enabled.
            if (newSearchString.Contains("megacity"))
            {
                SceneManager.LoadScene("Scenes/CscapeDemo");
                return;
            }
            else
            {
                if (GameStart.isMapbox)
                {
                    Debugger.LogError("这里是Mapbox的地址搜索功能 = " + newSearchString);
                    _resource.Query = newSearchString;
                    // Mapbox mode takes HandleGeocoderResponse, which raises OnGeocoderResponse
                    // and ends in LatLngTeleport.
                    MapboxAccess.Instance.Geocoder.Geocode(_resource, HandleGeocoderResponse);
                }
                else
                {
                    if (LocalData.isGoogleMapsTeleport)
                    {
                        // Google receives the punctuation-free newAddress, and GetLatlngFromGoogle
                        // escapes it for the URL.
                        StartCoroutine(GetLatlngFromGoogle(newAddress));
                    }
                    else
                    {
                        _resource.Query = newSearchString;
                        // Cesium mode without Google still geocodes through Mapbox, but replies go
                        // to NoUseGoogleMapsGeoResp and skip the elevation lookup.
                        MapboxAccess.Instance.Geocoder.Geocode(_resource, NoUseGoogleMapsGeoResp);
                    }
                }
            }

            PlayerRolesMaster.Ins.playerCoordinates.gameObject.SetActive(true);
            PlayerRolesMaster.Ins.playerCoordinates.enabled = true;
        }
    }
    /// <summary>
    /// Takes coordinates that are already split, with no player guards and no loading UI.
    /// StartCoroutine runs GetElevationOfLatlng up to its first yield, the web request, before the
    /// lock lines below execute.
    /// </summary>
    public void AutoTransferAddress(double lng,double lat,string hei)
    {
        Debugger.Log("Google map go to new place");
        // lng becomes x and lat becomes y of the Cesium target. hei may be empty, which means
        // elevation plus 100.
        StartCoroutine(GetElevationOfLatlng(lng, lat, hei));
        LocalData.isCanCtrlUser = false;
        LocalData.isOtherInterac = true;
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }
    }

    

    /// <summary>
    /// Looks up the ground elevation for the point, derives the camera height, then teleports
    /// exactly as NoUseGoogleMapsTeleport does with that height. The remove-tiles call and the
    /// request setup run synchronously inside the caller's StartCoroutine.
    /// </summary>
    IEnumerator GetElevationOfLatlng(double lng, double lat, string hei)
    {
        double longitude = lng;
        double latitude = lat;
        // Both coordinates are passed as strings, latitude first.
        ServerResRequester.GetRemovedTilesFromServerSync(latitude.ToString(), longitude.ToString());

        // Invariant formatting keeps '.' as the decimal separator. The URL always reads
        // locations=39.9,116.4, even under a culture that writes 39,9.
        string elevationUrl = FormattableString.Invariant($"https://maps.googleapis.com/maps/api/elevation/json?locations={latitude},{longitude}&key={GameStart.googleMapKey}");
        using (UnityWebRequest webRequest = UnityWebRequest.Get(elevationUrl))
        {
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            webRequest.SetRequestHeader("content-type", "application/json");
            // The auth header is rebuilt for every request from the NetData values through
            // CommonFunction.RSAEncrypt.
            webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            // Turns off the Expect: 100-continue handshake for this request.
            webRequest.useHttpContinue = false;
            // The yield sits outside the try because C# forbids yield return inside a try block
            // that has a catch clause. The try below therefore covers only response handling, not
            // exceptions raised later inside the tween callbacks it schedules.
            yield return webRequest.SendWebRequest();

            try
            {
                // Transport or HTTP failure: tip, close loading, and release the local and
                // networked flags. IsResRequestFinish is not set on this path.
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(webRequest.error);
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    LocalData.isLoading = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                    if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                    }
                }
                else
                {
                    // Only the first result is used, and only when Status is "OK" with at least
                    // one result. A body whose JSON does not match throws and lands in the catch.
                    ElevationResponse elevationResponse = JsonConvert.DeserializeObject<ElevationResponse>(webRequest.downloadHandler.text);
                    if (elevationResponse.Status == "OK" && elevationResponse.Results.Count > 0)
                    {
                        double elevation = elevationResponse.Results[0].Elevation; // 获取海拔高度
                        Debugger.Log($"Elevation: {elevation} meters");

                        double cameraHeight = 0d;
                        // An empty height puts the camera 100 above the ground, so an elevation of
                        // 52.3 gives a height of 152.3.
                        if (string.IsNullOrEmpty(hei))
                        {
                            cameraHeight = elevation + 100;
                        }
                        else
                        {
                            // A non-empty height is used as is and replaces the elevation. It must
                            // parse as a double, or the catch below logs the error and unlocks the UI.
                            cameraHeight = double.Parse(hei);
                        }
                        // x is longitude and y is latitude, the order CesiumGlobeAnchor expects.
                        Unity.Mathematics.double3 doubleData = new Unity.Mathematics.double3(longitude, latitude, cameraHeight);

                        Transform player = PlayerRolesMaster.Ins.localPlayer;
                        Camera cam = Camera.main;
                        double currPlayerLongitude = 0;
                        double currPlayerLatitude = 0;
                        double subX = 0;
                        double subY = 0;
                        // From here the steps match NoUseGoogleMapsTeleport, using cameraHeight as
                        // the height.
                        CesiumForUnity.CesiumGlobeAnchor cesiumGlobeAnchor = cam.GetComponent<CesiumForUnity.CesiumGlobeAnchor>();
                        currPlayerLongitude = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
                        currPlayerLatitude = cesiumGlobeAnchor.longitudeLatitudeHeight.y;
                        subX = currPlayerLongitude - longitude;
                        subY = currPlayerLatitude - latitude;

                        // Drone camera on, overhead view off, and the camera repositioned behind
                        // the player if the overhead icon was hidden.
                        Camera.main.GetComponent<DroneCamera>().enabled = true;
                        Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
                        if (UIMgr.Ins.GetUI<UIMain>() != null)
                        {
                            Image imgDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
                            if (imgDroneOverlook.enabled == false)
                            {
                                imgDroneOverlook.enabled = true;
                                Camera.main.transform.position = player.position + player.forward * -4 + Vector3.up * 3.7f;
                                Camera.main.transform.LookAt(player.position + Vector3.up * 2);
                            }
                        }

                        Debugger.Log("longitude:" + longitude + " latitude:" + latitude + " height:" + cameraHeight);
                        // The requested target is stored first and replaced by the camera's real
                        // position after arrival.
                        PlayerPrefs.SetString(LocalData.currLongitudePre, longitude.ToString());
                        PlayerPrefs.SetString(LocalData.currLatitudePre, latitude.ToString());
                        PlayerPrefs.SetString(LocalData.currHeightPre, cameraHeight.ToString());

                        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        if (LocalData.currEnterSpaceObj != null)
                        {
                            mirrorPlayer.PlayerExitSpace(LocalData.currEnterSpaceObj);
                        }

                        // The threshold is 0.1 degree in either axis, as in
                        // NoUseGoogleMapsTeleport.
                        if (Math.Abs(subX) >= 0.1 || Math.Abs(subY) >= 0.1)
                        {
                            if (mirrorPlayer.currPlayerState == "Fly")
                            {
                                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;

                                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                            }

                            Camera.main.transform.parent = null;
                            // For the long flight the near plane moves to 130 and the far plane to
                            // 1e8, so the globe can be drawn from orbit. IEDelayComplete restores
                            // 0.5 and 2000 when the flight ends.
                            Camera.main.nearClipPlane = 130;
                            Camera.main.farClipPlane = 100000000;
                            if (heightFogGlobal != null)
                            {
                                heightFogGlobal.enabled = false;
                            }
                            PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);
                            PlayerRolesMaster.Ins.localPlayer.transform.localScale = Vector3.zero;

                            if (ConstDef.IsEnterFortuneWheelSpaceWalkMode)
                            {
                                mirrorPlayer.SwitchToWalkMode();
                                ConstDef.IsEnterFortuneWheelSpaceWalkMode = false;
                            }
                            else
                            {
                                mirrorPlayer.SwitchToFlyMode();
                            }

                            // A new target clears the direct children of the CustomBuilding
                            // object; an identical double3 keeps them.
                            if (!toLocation.Equals(doubleData))
                            {
                                GameObject customBuilding = GameObject.FindGameObjectWithTag("CustomBuilding");
                                if (customBuilding != null)
                                {
                                    foreach (Transform item in customBuilding.GetComponentInChildren<Transform>())
                                    {
                                        Destroy(item.gameObject);
                                    }
                                }
                            }
                            if (!GameStart.isMapbox)
                            {
                                PlayerRolesMaster.Ins.HideAllEarthSpaceObjs();
                                PlayerRolesMaster.Ins.HideAllEarthABObjs_EffectObjs();
                            }
                            // Stored before the flight so the completion callbacks use this
                            // target.
                            toLocation = doubleData;

                            UIMgr.Ins.CloseAll();
                            LocalData.isLoading = true;
                            LocalData.isStartDetectPlayerPos = false;
                            mirrorPlayer.CmdSetLoadingBool(true);
                            mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                            #region 释放资源
                            LocalData.isAllowUseFlyMode = true;
                            LocalData.currTargetObj = null;
                            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                            UIMgr.Ins.SetActiveInputFields(false);
                            UIMgr.Ins.Open2DUI(UIType.UIMain);
                            UIMgr.Ins.Open2DUI(UIType.UIChat);
                            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                            UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                            UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                            UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                            UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                            NetData.isStartCreateCoins = false;
                            TreasureMgr.Ins.DestroyOldMan();
                            TreasureMgr.Ins.DestroyKey();
                            PlayerRolesMaster.Ins.DestroyDemoHall();
                            //车辆销毁
                            CarMgr.Ins.DestroyCar();
                            TreasureMgr.Ins.DestroyAllTreasureBox();
                            TreasureMgr.Ins.DestroyCelebrateEffect();
                            TreasureMgr.Ins.DestroyCoins();
                            mirrorPlayer.ResetDetect50MetersTime();
                            UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;

                            PlayerRolesMaster.Ins.ResetLocaData();
                            if (LocalData.isStartGroundTreasHunt)
                            {
                                LocalData.isLookForNPC_WiseMan = false;
                            }
                            #endregion

                            Debugger.Log("location.x=====" + toLocation.x);
                            Debugger.Log("location.y=====" + toLocation.y);
                            Debugger.Log("location.z=====" + toLocation.z);
                            MathCalc.IsMapFlyFinish = false;
                            CesiumFlyToController cesiumFlyToController = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent< CesiumFlyToController>();
                            // The handler is removed and re-added so one flight completion
                            // triggers one callback.
                            cesiumFlyToController.OnFlightComplete -= FlyToController_OnFlightComplete;
                            cesiumFlyToController.OnFlightComplete += FlyToController_OnFlightComplete;
                            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo, inputFieldCoordinates.text);
                            // Same destination yaw 185 and pitch 22.5 as the flight in
                            // NoUseGoogleMapsTeleport.
                            cesiumFlyToController.FlyToLocationLongitudeLatitudeHeight(toLocation, 185.0f, 22.5f);
                            Debugger.Log("8888888888888888888888flying");
                        }
                        else
                        {
                            // Local path: vehicle and creature states switch to fly mode first.
                            if (mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Car" || mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter" || mirrorPlayer.currPlayerState == "ClonePlayer")
                            {
                                mirrorPlayer.SwitchToFlyMode();
                            }
                            GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
                            CesiumGlobeAnchor transTargetPointObj_Globe = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
                            transTargetPointObj.SetActive(true);
                            transTargetPointObj_Globe.longitudeLatitudeHeight = new Unity.Mathematics.double3(doubleData.x, doubleData.y, doubleData.z);
                            transTargetPointObj.transform.eulerAngles = Vector3.zero;

                            // Approach points are generated around the marker with the same 150
                            // and 72 arguments as in NoUseGoogleMapsTeleport.
                            List<Vector3> positions = ToolMgr.Ins.SetFullCirclePointsPos(transTargetPointObj.transform, 150, 72);

                            // The 300-unit boundary separates the approach-and-slide sequence from
                            // the turn-in-place sequence.
                            if (Vector3.Distance(PlayerRolesMaster.Ins.localPlayer.transform.position, transTargetPointObj.transform.position) >= 300)
                            {
                                #region 释放资源
                                UIMgr.Ins.CloseAll();
                                LocalData.isLoading = true;
                                LocalData.isStartDetectPlayerPos = false;
                                mirrorPlayer.CmdSetLoadingBool(true);
                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                                LocalData.isAllowUseFlyMode = true;
                                LocalData.currTargetObj = null;
                                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                                UIMgr.Ins.SetActiveInputFields(false);
                                UIMgr.Ins.Open2DUI(UIType.UIMain);
                                UIMgr.Ins.Open2DUI(UIType.UIChat);
                                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                                UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                                UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                                UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                                UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                                NetData.isStartCreateCoins = false;
                                TreasureMgr.Ins.DestroyOldMan();
                                TreasureMgr.Ins.DestroyKey();
                                PlayerRolesMaster.Ins.DestroyDemoHall();
                                //车辆销毁
                                CarMgr.Ins.DestroyCar();
                                TreasureMgr.Ins.DestroyAllTreasureBox();
                                TreasureMgr.Ins.DestroyCelebrateEffect();
                                TreasureMgr.Ins.DestroyCoins();
                                UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                                PlayerRolesMaster.Ins.ResetLocaData();
                                if (LocalData.isStartGroundTreasHunt)
                                {
                                    LocalData.isLookForNPC_WiseMan = false;
                                }
                                #endregion
                                player.transform.localScale = Vector3.zero;

                                mirrorPlayer.SwitchToFlyMode();
                                player.GetComponent<Rigidbody>().isKinematic = true;
                                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                player.GetComponent<DroneMovement>().enabled = false;

                                //获取最近距离的出生点
                                Dictionary<int, float> distInfos = new Dictionary<int, float>();
                                // Nearest-point choice as in NoUseGoogleMapsTeleport: minimum
                                // distance, first matching index, at least one point required.
                                List<float> tempDists = new List<float>();
                                if (positions.Count > 0)
                                {
                                    for (int i = 0; i < positions.Count; i++)
                                    {
                                        float dist = Vector3.Distance(Camera.main.transform.position, positions[i]);
                                        if (!distInfos.ContainsKey(i))
                                        {
                                            distInfos.Add(i, dist);
                                        }
                                        if (!tempDists.Contains(dist))
                                        {
                                            tempDists.Add(dist);
                                        }
                                    }
                                }
                                tempDists.Sort();
                                int index = 0;
                                foreach (KeyValuePair<int, float> item in distInfos)
                                {
                                    int key = item.Key;
                                    if (item.Value == tempDists[0])
                                    {
                                        index = key;
                                        break;
                                    }
                                }
                                // The camera travels to 20 units above the nearest approach point.
                                Vector3 start = positions[index] + Vector3.up * 20;
                                Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 5f, AxisConstraint.None);
                                // Five-second camera move, then the player is placed, faces the
                                // marker and slides forward for one second.
                                Camera.main.transform.DOMove(start, 5).OnComplete(() =>
                                {
                                    player.transform.position = Camera.main.transform.position - Vector3.up * 2;
                                    //飞行模式
                                    if (mirrorPlayer.currPlayerState == "Fly")
                                    {
                                        player.transform.position = Camera.main.transform.position - Vector3.up * 3.7f;
                                    }
                                    player.transform.LookAt(transTargetPointObj.transform.position);
                                    player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                    player.localScale = Vector3.one;
                                    Vector3 target = player.position + player.forward * 4;
                                    player.DOMove(target, 1).OnComplete(() =>
                                    {
                                        // The "PlayerFly" child must exist, because its position
                                        // is the final look target before control returns.
                                        Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1, AxisConstraint.None).OnComplete(() =>
                                        {
                                            Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);
                                            DroneMovement droneMovement = player.GetComponent<DroneMovement>();
                                            DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                                            Rigidbody rigidbody = player.GetComponent<Rigidbody>();
                                            droneMovement.currentYRotation = player.localEulerAngles.y;
                                            droneMovement.wantedYRotation = player.localEulerAngles.y;
                                            droneMovement.tiltAmountSideways = 0;
                                            droneMovement.tiltVelocitySideways = 0;
                                            droneMovement.tiltAmountForward = 0;
                                            droneMovement.tiltVelocityForward = 0;
                                            droneCamera.zScrollValue = 0;
                                            droneCamera.yScrollValue = 0;
                                            droneCamera.zScrollAmountSensitivityTemp = 0;
                                            droneCamera.yScrollAmountSensitivityTemp = 0;
                                            droneCamera.ourDrone = player.gameObject;
                                            droneCamera.pickedMyDrone = true;
                                            droneMovement.enabled = true;
                                            rigidbody.isKinematic = false;
                                            LocalData.isOtherInterac = false;
                                            LocalData.isCanCtrlUser = true;

                                            // The networked flags are cleared only after the whole
                                            // chain has run.
                                            if (player != null && player.GetComponent<MirrorPlayer>() != null)
                                            {
                                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                                                mirrorPlayer.CmdSetLoadingBool(false);
                                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                                                mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                                            }
                                            UIMgr.Ins.Close(UIType.UILoading);
                                            UIMgr.Ins.SetActiveInputFields(true);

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
                                #region 释放资源
                                UIMgr.Ins.CloseAll();
                                LocalData.isLoading = true;
                                LocalData.isStartDetectPlayerPos = false;
                                mirrorPlayer.CmdSetLoadingBool(true);
                                mirrorPlayer.CmdSetStartDetectPlayerPosBool(false);
                                LocalData.isAllowUseFlyMode = true;
                                LocalData.currTargetObj = null;
                                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
                                UIMgr.Ins.SetActiveInputFields(false);
                                UIMgr.Ins.Open2DUI(UIType.UIMain);
                                UIMgr.Ins.Open2DUI(UIType.UIChat);
                                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
                                UIMgr.Ins.Open2DUI(UIType.UIPlayerInfo);
                                UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
                                UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                                UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;
                                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                                NetData.isStartCreateCoins = false;
                                TreasureMgr.Ins.DestroyOldMan();
                                TreasureMgr.Ins.DestroyKey();
                                PlayerRolesMaster.Ins.DestroyDemoHall();
                                //车辆销毁
                                CarMgr.Ins.DestroyCar();
                                TreasureMgr.Ins.DestroyAllTreasureBox();
                                TreasureMgr.Ins.DestroyCelebrateEffect();
                                TreasureMgr.Ins.DestroyCoins();
                                UIMgr.Ins.GetUI<UIMain>().rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
                                PlayerRolesMaster.Ins.ResetLocaData();
                                if (LocalData.isStartGroundTreasHunt)
                                {
                                    LocalData.isLookForNPC_WiseMan = false;
                                }
                                #endregion
                                player.transform.localScale = Vector3.zero;

                                // Fly loses its drone link and Run its third-person camera until
                                // the turn finishes.
                                if (mirrorPlayer.currPlayerState == "Fly")
                                {
                                    player.GetComponent<Rigidbody>().isKinematic = true;
                                    Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                    player.GetComponent<DroneMovement>().enabled = false;
                                }
                                if (mirrorPlayer.currPlayerState == "Run")
                                {
                                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                                }


                                //延迟启用玩家信息
                                StopCoroutine("IEDelayResetPlayerInfo");
                                // Restarts the named delay so the flags are released three seconds
                                // after this hop.
                                StartCoroutine("IEDelayResetPlayerInfo");
                                // Two-second turn toward the marker, then the player is placed in
                                // front of the camera.
                                Camera.main.transform.DODynamicLookAt(transTargetPointObj.transform.position, 2f, AxisConstraint.None).OnComplete(() =>
                                {
                                    player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 2;
                                    player.LookAt(transTargetPointObj.transform.position);
                                    player.localEulerAngles = new Vector3(0, player.localEulerAngles.y, 0);
                                    player.transform.localScale = Vector3.one;
                                    //飞行模式
                                    if (mirrorPlayer.currPlayerState == "Fly")
                                    {
                                        player.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 3.7f;
                                        Camera.main.transform.DODynamicLookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2, 1, AxisConstraint.None).OnComplete(() =>
                                        {
                                            Camera.main.transform.LookAt(player.Find("PlayerFly").transform.position + Vector3.up * 2);
                                            DroneMovement droneMovement = player.GetComponent<DroneMovement>();
                                            DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
                                            Rigidbody rigidbody = player.GetComponent<Rigidbody>();
                                            droneMovement.currentYRotation = player.localEulerAngles.y;
                                            droneMovement.wantedYRotation = player.localEulerAngles.y;
                                            droneMovement.tiltAmountSideways = 0;
                                            droneMovement.tiltVelocitySideways = 0;
                                            droneMovement.tiltAmountForward = 0;
                                            droneMovement.tiltVelocityForward = 0;
                                            droneCamera.zScrollValue = 0;
                                            droneCamera.yScrollValue = 0;
                                            droneCamera.zScrollAmountSensitivityTemp = 0;
                                            droneCamera.yScrollAmountSensitivityTemp = 0;
                                            droneCamera.ourDrone = player.gameObject;
                                            droneCamera.pickedMyDrone = true;
                                            droneMovement.enabled = true;
                                            rigidbody.isKinematic = false;
                                            UIMgr.Ins.Close(UIType.UILoading);
                                            UIMgr.Ins.SetActiveInputFields(true);
                                        });
                                    }
                                    if (mirrorPlayer.currPlayerState == "Run")
                                    {
                                        Camera.main.transform.DODynamicLookAt(player.transform.position, 1, AxisConstraint.None).OnComplete(() =>
                                        {
                                            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                                            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                                            UIMgr.Ins.Close(UIType.UILoading);
                                            UIMgr.Ins.SetActiveInputFields(true);
                                        });
                                    }
                                });
                            }

                            // Written only for the local path, from this coroutine's lat and lng.
                            LocalData.lastLatitude = latitude.ToString();
                            LocalData.lastLongitude = longitude.ToString();
                        }
                    }
                    else
                    {
                        // The elevation service had no result. Clip planes and fog return to
                        // ground values, the marker is hidden, the player is shown and reattached
                        // to the drone in Fly state, and all flags are released.
                        Debugger.Log("No results found.");
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                        // The same near 0.5 and far 2000 values that IEDelayComplete sets after a
                        // flight.
                        Camera.main.nearClipPlane = 0.5f;
                        Camera.main.farClipPlane = 2000;
                        if (heightFogGlobal != null)
                        {
                            heightFogGlobal.enabled = true;
                        }
                        PlayerCoordinates.Ins.transmitTargetPointObj.SetActive(false);

                        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                        localPlayerTs.localScale = Vector3.one;
                        // Only Fly state reconnects the drone camera to the player.
                        if (localPlayerTs.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                        {
                            Camera.main.GetComponent<DroneCamera>().ourDrone = PlayerRolesMaster.Ins.localPlayer.gameObject;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                        }
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);

                        UIMgr.Ins.Open2DUI(UIType.UIChat);
                        UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;
                        #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
                        // A ground treasure hunt in progress is cancelled and its quest flags are
                        // cleared.
                        if (LocalData.isStartGroundTreasHunt)
                        {
                            LocalData.isStartGroundTreasHunt = false;
                            LocalData.isCompleteAnswerQuest = false;
                            LocalData.isStartAnswerQuest = false;
                            TreasureMgr.Ins.CamReFollowPlayer();
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
                        }
                        #endregion
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;

                        if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            mirrorPlayer.CmdSetLoadingBool(false);
                            mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                            mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);
                        }
                        LocalData.isCanSwitchPlayerState = true;
                    }
                    // Set after both the success and the no-result branches. A failed request or
                    // an exception leaves it unchanged.
                    MathCalc.IsResRequestFinish = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the response handling, including an unparseable non-empty
                // height, shows the tip and releases the local and networked flags.
                Debugger.LogException(ex);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.SetActiveInputFields(true);
                LocalData.isLoading = false;
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                }
            }
        }
    }
    void FlyToController_OnFlightComplete()
    {
        Debugger.Log("toLocation.x=====" + toLocation.x);
        Debugger.Log("toLocation.y=====" + toLocation.y);
        Debugger.Log("toLocation.z=====" + toLocation.z);
        Debugger.Log("fly end");
        CesiumCameraController cameraControllerFly = PlayerCoordinates.Ins.CesiumDynamicCam.GetComponent<CesiumCameraController>();
        cameraControllerFly.enableMovement = false;
        cameraControllerFly.enableRotation = false;
        // The fly controller's own movement and rotation are disabled first. IEDelayComplete then
        // re-anchors the camera after a 1-second wait.
        StartCoroutine(IEDelayComplete());
        // The event fires immediately with toLocation, before IEDelayComplete's one-second wait.
        OnFlyToPlaceEvent(toLocation);
    }
    /// <summary>
    /// Stores the current position as the next starting point. Cesium mode reads the camera's globe
    /// anchor, so it saves where the camera actually is, not the requested target.
    /// </summary>
    void SaveLonLatHeightPrefs()
    {
        #region 保存上次传送点为下一次的开始点
        string lon1;
        string lat1;
        string hei1;
        if (!GameStart.isMapbox)
        {
            // The main camera must carry a CesiumGlobeAnchor. Longitude, latitude and height are
            // each stored as the double's default string.
            CesiumGlobeAnchor cesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
            lon1 = cesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
            lat1 = cesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
            hei1 = cesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
            PlayerPrefs.SetString(LocalData.currLongitudePre, lon1);
            PlayerPrefs.SetString(LocalData.currLatitudePre, lat1);
            PlayerPrefs.SetString(LocalData.currHeightPre, hei1);
        }
        else
        {
            // Mapbox mode writes only the two components of the map center and no height.
            lat1 = AbstractMap.Instance.CenterLatitudeLongitude.y.ToString();
            lon1 = AbstractMap.Instance.CenterLatitudeLongitude.x.ToString();
            PlayerPrefs.SetString(LocalData.currLongitudePre, lat1);
            PlayerPrefs.SetString(LocalData.currLatitudePre, lon1);
        }
        #endregion
    }
    /// <summary>
    /// Settles the camera one second after a flight ends: the marker and camera are anchored at
    /// toLocation, the camera is parented back under the georeference, and the flags, clip planes
    /// and fog return to ground values.
    /// </summary>
    IEnumerator IEDelayComplete()
    {
        yield return new WaitForSeconds(1);
        GameObject transTargetPointObj = PlayerCoordinates.Ins.transmitTargetPointObj;
        transTargetPointObj.SetActive(true);
        CesiumGlobeAnchor transTargetPointObj_Globe = transTargetPointObj.GetComponent<CesiumGlobeAnchor>();
        // The marker is anchored at the flight target with zero rotation and becomes the camera's
        // look target.
        transTargetPointObj_Globe.longitudeLatitudeHeight = new double3(toLocation.x, toLocation.y, toLocation.z);
        transTargetPointObj_Globe.transform.position = Vector3.zero;
        // The camera rejoins the georeference it was removed from when the flight started.
        Camera.main.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        transTargetPointObj.transform.eulerAngles = Vector3.zero;
        Vector3 targetPos = transTargetPointObj.transform.position;
        CesiumGlobeAnchor camGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
        // The camera anchor is placed at the same coordinates as the marker.
        camGlobeAnchor.longitudeLatitudeHeight = new double3(toLocation.x, toLocation.y, toLocation.z);
        camGlobeAnchor.transform.position = Vector3.zero;
        // Only the y component of the current east-up-north rotation is kept, with w fixed at 1,
        // and the scale is reset to one.
        camGlobeAnchor.rotationEastUpNorth = new quaternion(0f, camGlobeAnchor.rotationEastUpNorth.value.y, 0f, 1f);
        camGlobeAnchor.scaleEastUpNorth = new double3(1, 1, 1);
        Camera.main.transform.eulerAngles = Vector3.zero;
        // The position is zeroed and then read back, so camPos is (0, 0, 0). The camera ends at
        // (150, targetPos.y + 50, 0) looking at the marker; with targetPos.y = 12 that is (150,
        // 62, 0).
        Camera.main.transform.position = Vector3.zero;
        Vector3 camPos = Camera.main.transform.position;
        Camera.main.transform.position = new Vector3(camPos.x + 150, targetPos.y + 50, camPos.z);
        Camera.main.transform.LookAt(transTargetPointObj.transform.position);
        // Marks the flight and load as complete and clears the loading flag locally and over the
        // network.
        MathCalc.IsMapFlyFinish = true;
        LocalData.isLoadComplete = true;
        LocalData.isLoading = false;
        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTs != null)
        {
            localPlayerTs.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
        }
        // Ground-level clip planes return. The camera position is saved between the two clip-plane
        // assignments.
        Camera.main.nearClipPlane = 0.5f;
        SaveLonLatHeightPrefs();
        Camera.main.farClipPlane = 2000;
        if (heightFogGlobal != null)
        {
            heightFogGlobal.enabled = true;
        }
        // Every deployed detect cube with a target moves that target to the cube's position and
        // rotation, realigning them after the camera has been re-anchored.
        if (GameMgr.Ins.deployedCamViewDetectCubesList.Count > 0)
        {
            for (int i = 0; i < GameMgr.Ins.deployedCamViewDetectCubesList.Count; i++)
            {
                CamViewDetectCube camViewDetectCube = GameMgr.Ins.deployedCamViewDetectCubesList[i].GetComponent<CamViewDetectCube>();
                if (camViewDetectCube.targetObj != null)
                {
                    Transform targetTs = camViewDetectCube.targetObj.transform;
                    targetTs.position = camViewDetectCube.transform.position;
                    targetTs.eulerAngles = camViewDetectCube.transform.eulerAngles;
                }
            }
        }
    }

    /// <summary>
    /// The null check avoids invoking FlyToPlaceEvent when it has no subscribers.
    /// </summary>
    void OnFlyToPlaceEvent(double3 location)
    {
        if (FlyToPlaceEvent != null)
        {
            FlyToPlaceEvent(this, location);
        }
    }

    /// <summary>
    /// Geocodes an address through the Google Geocoding API. On success it starts
    /// GetElevationOfLatlng with the first result and an empty height. On failure it shows a tip,
    /// cancels a ground treasure hunt, and releases the flags.
    /// </summary>
    public IEnumerator GetLatlngFromGoogle(string address)
    {
        // Uri.EscapeDataString encodes the address, so "Athens Greece" becomes "Athens%20Greece".
        string geoCodingLogUrl = $"https://maps.googleapis.com/maps/api/geocode/json?address={ Uri.EscapeDataString(address)}";
        // The key is appended only to the request URL, so the logged URL below does not contain
        // it.
        string geoCodingUrl = $"{geoCodingLogUrl}&key={GameStart.googleMapKey}";
        Debugger.Log(geoCodingLogUrl);
        using (UnityWebRequest request = UnityWebRequest.Get(geoCodingUrl))
        {
            // 设置请求的头
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("content-type", "application/json");
            // The auth header is computed per request from the NetData values.
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            //解决超时问题
            request.useHttpContinue = false;
            // As in GetElevationOfLatlng, the yield is outside the try, which covers only response
            // handling.
            yield return request.SendWebRequest();

            // Network or HTTP failure shows the network tip with 8f as the extra argument and
            // releases the flags. IsResRequestFinish is not set here.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
                Debugger.Log("No results found.");
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "There are some issues with the network signal. Please ensure that the network signal is good and try again later.", 8f);
                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.SetActiveInputFields(true);
                UIMgr.Ins.Open2DUI(UIType.UIChat);
                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                LocalData.isLoading = false;
                LocalData.isStartDetectPlayerPos = true;
                Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
                if (LocalData.isStartGroundTreasHunt)
                {
                    LocalData.isStartGroundTreasHunt = false;
                    LocalData.isCompleteAnswerQuest = false;
                    LocalData.isStartAnswerQuest = false;
                    TreasureMgr.Ins.CamReFollowPlayer();
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "There are some issues with the network signal. Please ensure that the network signal is good and try again later.", 8f);
                }
                #endregion
                LocalData.isOtherInterac = false;
                LocalData.isCanCtrlUser = true;
                if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    mirrorPlayer.CmdSetLoadingBool(false);
                    mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                }
            }
            else
            {
                try
                {
                    // 处理响应数据
                    GeocodingResponse geoResponse = JsonConvert.DeserializeObject<GeocodingResponse>(request.downloadHandler.text);
                    if (geoResponse.Status == "OK" && geoResponse.Results.Count > 0)
                    {
                        // Only the first result's geometry location is used.
                        Location location = geoResponse.Results[0].Geometry.Location;
                        double latitude = location.Lat;
                        double longitude = location.Lng;
                        Debugger.Log($"Latitude: {latitude}");
                        Debugger.Log($"Longitude: {longitude}");
                        // Google returns lat/lng. Longitude is passed first to match
                        // GetElevationOfLatlng's parameter order, with an empty height.
                        StartCoroutine(GetElevationOfLatlng(longitude, latitude, ""));
                    }
                    else
                    {
                        Debugger.Log("No results found.");
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.SetActiveInputFields(true);
                        UIMgr.Ins.Open2DUI(UIType.UIChat);
                        UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;
                        Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                        #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
                        if (LocalData.isStartGroundTreasHunt)
                        {
                            LocalData.isStartGroundTreasHunt = false;
                            LocalData.isCompleteAnswerQuest = false;
                            LocalData.isStartAnswerQuest = false;
                            TreasureMgr.Ins.CamReFollowPlayer();
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
                        }
                        #endregion
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            mirrorPlayer.CmdSetLoadingBool(false);
                            mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                        }
                    }

                    // Set after both the success and the no-result branches, but not after an
                    // exception.
                    MathCalc.IsResRequestFinish = true;
                }
                catch (Exception ex)
                {
                    // Parse or handling errors show the network tip, not the address tip, and
                    // release the flags.
                    Debugger.LogException(ex);
                    Debugger.Log("No results found.");
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "There are some issues with the network signal. Please ensure that the network signal is good and try again later.", 8f);
                    UIMgr.Ins.Close(UIType.UILoading);
                    UIMgr.Ins.SetActiveInputFields(true);
                    UIMgr.Ins.Open2DUI(UIType.UIChat);
                    UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
                    LocalData.isLoading = false;
                    LocalData.isStartDetectPlayerPos = true;
                    Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
                    #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
                    if (LocalData.isStartGroundTreasHunt)
                    {
                        LocalData.isStartGroundTreasHunt = false;
                        LocalData.isCompleteAnswerQuest = false;
                        LocalData.isStartAnswerQuest = false;
                        TreasureMgr.Ins.CamReFollowPlayer();
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "There are some issues with the network signal. Please ensure that the network signal is good and try again later.", 8f);
                    }
                    #endregion
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        mirrorPlayer.CmdSetLoadingBool(false);
                        mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mapbox-mode reply handler. A null reply writes the placeholder text into the address field.
    /// Response is assigned and OnGeocoderResponse raised in every case, so
    /// SearchLocation_OnGeocoderResponse handles both success and failure.
    /// </summary>
    void HandleGeocoderResponse(ForwardGeocodeResponse res)
    {
        _hasResponse = true;
        if (res == null)
        {
            inputFieldAddress.text = "no geocode response";
        }
        else if (res.Features != null && res.Features.Count > 0)
        {
            // Only the first feature's center is kept.
            _coordinate = res.Features[0].Center;

            Debugger.Log(res.Features[0].PlaceName);
        }
        Response = res;
        OnGeocoderResponse(res);
    }

    /// <summary>
    /// Reply handler for Cesium mode without Google. On success it goes straight to
    /// NoUseGoogleMapsTeleport with height 0. OnGeocoderResponse is not raised, so
    /// SearchLocation_OnGeocoderResponse does not run for these replies.
    /// </summary>
    void NoUseGoogleMapsGeoResp(ForwardGeocodeResponse res)
    {
        _hasResponse = true;
        if (res == null || res.Features == null || res.Features.Count == 0)
        {
            // A null reply, or one with no features, writes a placeholder into the address field
            // and resets every loading and control flag.
            inputFieldAddress.text = "no geocode response";
            Debugger.Log("No results found.");
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The address you entered is incorrect. Please try again.");
            UIMgr.Ins.Close(UIType.UILoading);
            UIMgr.Ins.SetActiveInputFields(true);
            UIMgr.Ins.Open2DUI(UIType.UIChat);
            UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            LocalData.isLoading = false;
            LocalData.isStartDetectPlayerPos = true;
            Transform localPlayerTs = PlayerRolesMaster.Ins.localPlayer;
            #region 更正搜索发送网络服务器交易Key获取地址停止继续执行
            if (LocalData.isStartGroundTreasHunt)
            {
                LocalData.isStartGroundTreasHunt = false;
                LocalData.isCompleteAnswerQuest = false;
                LocalData.isStartAnswerQuest = false;
                TreasureMgr.Ins.CamReFollowPlayer();
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is incorrect. Please try again.");
            }
            #endregion
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            if (localPlayerTs != null && localPlayerTs.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayerTs.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                mirrorPlayer.CmdSetLoadingBool(false);
                mirrorPlayer.CmdSetStartDetectPlayerPosBool(true);
            }
        }
        else if (res.Features != null && res.Features.Count > 0)
        {
            _coordinate = res.Features[0].Center;
            Debugger.Log("NoUseGoogleMapsGeocResp PlaceName=========" + res.Features[0].PlaceName + "       _coordinate=========" + _coordinate);
            double longitude = _coordinate.x;
            double latitude = _coordinate.y;
            // The center's y is passed first and x second, the same order
            // SearchLocation_OnGeocoderResponse builds for LatLngTeleport.
            StartCoroutine(NoUseGoogleMapsTeleport(latitude, longitude, 0));
        }
        // Response is updated for both failure and success replies.
        Response = res;
    }
    /// <summary>
    /// Removes the two EventMgr handlers that Awake registered, so the bus no longer calls into a
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        EventMgr.Ins.RemoveEvent(EventTypes.BtnInputSearchGeocode);
        EventMgr.Ins.RemoveEvent(EventTypes.WebClickAutoTransferAddress);
    }
}
