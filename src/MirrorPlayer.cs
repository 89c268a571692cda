/*
 * Networked player component that keeps the player's shared state in Mirror SyncVars and sets up
 * the local player's world, physics, camera and timers. The server fills the name/skin code from
 * the connection's authentication data. The owning client changes every other synced flag through
 * Command methods, which assign the SyncVar on the server so the new value reaches all clients.
 * OnStartLocalPlayer first destroys every tracked world object, then pushes a fixed set of
 * starting values, then starts the repeating refresh timers. Voice-conference list items follow a
 * Command to ClientRpc to coroutine path, loading the item prefab from a shared cache or through
 * YooAsset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using MetaMask;
using MetaMask.Transports;
using MetaMask.Transports.Unity.UI;
using MetaMask.Unity;
using MS;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using Unity.Mathematics;
using System;
using YooAsset;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// The hook runs on clients whenever the server changes this value; OnStartServer is where the
    /// server first sets it.
    /// </summary>
    [SyncVar(hook = nameof(SyncPlayerNameAndSkinCode))]
    public string playerNameAndSkinCode;

    public Transform playerNameTf;

    [SerializeField] private RuntimeAnimatorController runPlayerAnimatorCtrl;
    [SerializeField] private RuntimeAnimatorController flyPlayerAnimatorCtrl;
    [SerializeField] private RuntimeAnimatorController driveDragonAnimatorCtrl;
    [SerializeField] private RuntimeAnimatorController clonePlayerAnimatorCtrl;
    [SerializeField] private RuntimeAnimatorController superheroFlyAnimatorCtrl;
    [SerializeField] private GameObject HealthObject;
    public Canvas canvas;

    public GameObject fireBall;
    public Transform castPostion;

    private RaycastHit hitinfo;

    public int hurtTimes = 0;

    private float timeWait;

    public static MirrorPlayer Ins { get; set; }

    public GameObject currentFlyPlayer;
    public GameObject currentDriveDragon;
    public GameObject currentDriveCar;
    public GameObject currentDriveWarjet;
    public GameObject currentDriveHelicopter;
    public GameObject currentRunPlayer;
    public GameObject clonePlayerObj;

    private GameObject currentFlyPlayerCameraRoot;
    private GameObject currentRunPlayerCameraRoot;
    private bool isUnderGround = false;

    /// <summary>
    /// Hook for playerNameAndSkinCode; the label shows only the text before the first underscore,
    /// so "Pilot_12" shows "Pilot", and a value with no underscore is shown whole.
    /// </summary>
    private void SyncPlayerNameAndSkinCode(string oldPlayerName, string newPlayerName)
    {
        var temp = newPlayerName.Split("_", System.StringSplitOptions.None);
        // Writes to the first TextMesh found under playerNameTf, including the transform itself.
        playerNameTf.GetComponentInChildren<TextMesh>().text = temp[0];
    }

    public NetPlayerControl netPlayerControl;

    private GameObject currSitPointObj;

    public Rigidbody rigidbody;
    public CapsuleCollider capsuleCollider;

    private Animator animator;

    /// <summary>
    /// Written on the server by CmdSetUserId, which the local player calls with
    /// GameStart.CurrentUserId during OnStartLocalPlayer; serverSessionId is filled the same way by
    /// CmdSetSessionId.
    /// </summary>
    [SyncVar]
    public string serverUserId;
    [SyncVar]
    public string serverSessionId;

    [SyncVar]
    public bool isEnterSpace = false;

    [SyncVar]
    public bool isCanDoubleClick = true;

    public int rotateAroundPlayerTimes = 0;

    private float rotateTime = default;

    /// <summary>
    /// Takes the (old, new) pair of a SyncVar hook; it logs both values and hands only the new
    /// value to UpdatePlayerList.
    /// </summary>
    public async void ProcessAvatarSkin (string oldValue, string newValue)
    {
        Debugger.Log("SyncVar oldValue:" + oldValue + ",newValue:" + newValue);

        UpdatePlayerList(newValue);
    }

    public GameObject currPlayerStateObj;

    private bool isNowPayTicket;
    private bool isQueryuPayTicket;

    /// <summary>
    /// These synced flags are written only on the server by the matching Cmd methods below, and
    /// reach clients through replication; a plain assignment on a client is not sent anywhere.
    /// </summary>
    [SyncVar]
    public bool isOtherInterac = false;

    [SyncVar]
    public bool isCanCtrlUser = true;

    [SyncVar]
    public string currPlayerState;


    [SyncVar]
    public bool isStartDetectPlayerPos = false;

    [SyncVar]
    public string playerAnimState;

    [SyncVar]
    public bool isCanSwitchPlayerState = true;

    [SyncVar]
    public bool isEndDragSpace = false;

    [SyncVar]
    public bool isPlayDanceAnim;

    [SyncVar]
    public bool isSitDown;

    [SyncVar]
    public Vector3 playerSitPos;

    private void SyncPlayerState(string oldPlayerState, string newPlayerState)
    {
    }

    public PlayerVehicleController playerVehicleController;
    public PlayerVehicleController playerHelicopterController;
    public WarjetController warjetController;
    public HoverThrusters hoverThrusters;
    public RCCP_CarController rCCP_CarController;

    /// <summary>
    /// Runs on the server when this player object spawns for a connection.
    /// </summary>
    public override void OnStartServer()
    {
        // Takes the string the authenticator stored on the connection; the `as` cast gives null
        // when that data is missing or not a string.
        NetworkplayerNameAndSkinCode = connectionToClient.authenticationData as string;
        base.OnStartServer();
    }

    /// <summary>
    /// Runs on every client for every player object, not only the local one, so these component
    /// references exist on remote copies as well.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        warjetController = GetComponent<WarjetController>();
        hoverThrusters = GetComponent<HoverThrusters>();
    }

    public float currHeight;
    public Camera camPlayerFront;


    private float currShow50MetersUIAnimaTipTime;
    private bool isStart50MetersUIAnimaTip;

    private int loadIndex;
    private int initAirplaneIndex;
    private Vector3 lookAtOffset;
    private double lastClickTime;
    private GameObject toolPointObj;
    private Camera toolCam;
    public bool isSuperheroFlyMode;
    private GameObject raySitPointObj;
    public GameObject spaceObj;

    /// <summary>
    /// The hook runs on clients when the server changes the space id; currSpacePos below works the
    /// same way.
    /// </summary>
    [SyncVar(hook = nameof(SyncSpaceId))]
    public string spaceId;

    [SyncVar(hook = nameof(SyncSpacePos))]
    public Vector3 currSpacePos;

    private bool isStartDropDetect;
    private GameObject dropDetectObj;
    private float currdropDetectTime;
    private float startDropDetectHeight;
    private bool hasDestroyed;

    /// <summary>
    /// Runs only on the owning client, so the Cmd calls in here come from the object's owner.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        isLocal = true;
        // Clears the world before the timers started further down begin filling it again, so
        // nothing created earlier stays behind.
        ClearAllObjsInWorld();

        // The fly-to-place handler only sets the manager's flag so the next refresh fetches global
        // objects again.
        SearchGeocodeUserInput.Ins.FlyToPlaceEvent += Ins_FlyToPlaceEvent1;
        playerList.Callback += PlayerList_Callback;
        lastClickTime = Time.realtimeSinceStartup;
        // float.Parse uses the current culture and throws if GameStart.rotat_y is null or not a
        // number.
        transform.localEulerAngles = new Vector3(0, float.Parse(GameStart.rotat_y), 0);
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(LocalData.currHeightPre, "")))
        {
            _ = GameStart.height;
        }
        // Drops the player to height 0 first; the saved position restored further down may replace
        // this.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        PlayerRolesMaster.Ins.localPlayer = transform;
        // Assumes the first child of this transform is the player state object.
        currPlayerStateObj = transform.GetChild(0).gameObject;
        timeWait = Time.time;
        // Link string is skin and net id joined by ';', for example skin "A3" with netId 7 gives
        // "A3;7".
        AddNewPlayerLink(GameStart.AvatarSkin + ";" + netId.ToString());
        // Local LocalData copies and the server-side SyncVars are given the same starting values,
        // so both start in fly mode with control enabled.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        MathCalc.currPlayerState = "Fly";
        MathCalc.IsFlyMode = true;
        CmdSetOtherInteracBool(false);
        CmdSetCanCtrlUserBool(true);
        CmdInitPlayerState("PlayerFly");
        CmdSetCurrPlayerState("Fly");
        CmdSetCanDoubleClickBool(true);
        CmdSetEnterSpaceBool(false);
        CmdSetRotateAroundPlayerBool(false);

        // The loading flag follows whether this is the first load of the maps scene.
        if (LocalData.isFirstLoadPlayerMapsScene)
        {
            CmdSetLoadingBool(true);
        }
        else
        {
            CmdSetLoadingBool(false);
        }
        CmdSetStartDetectPlayerPosBool(true);
        CmdSetCanSwitchPlayerStateBool(true);
        CmdSetPlayDanceAnimBool(false);
        CmdSetSitDownBool(false);
        // In the code here these drone components are switched on only on the local player's
        // object.
        GetComponent<DroneMovement>().enabled = true;
        GetComponent<DronePropelers>().enabled = true;
        // Makes the main camera follow this object from 3.7 units up and 4 units behind.
        Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
        Camera.main.GetComponent<DroneCamera>().positionBehindDrone = new Vector3(0, 3.7f, -4);
        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;

        // Turns on physics for the local player with gravity and a mass of 10.
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        rigidbody.mass = 10;

        SendChatMessage.localPlayerNameAndSkinCode = playerNameAndSkinCode;
        Debugger.Log("OnStartLocalPlayer");

        // InvokeRepeating looks the method up by name, so a rename stops the timer without any
        // error; the first call comes after 3 s, then one every 5 s.
        InvokeRepeating("RealTimeGetPlayerAroundSpacesData", 3f, 5f);

        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
        // First world-object refresh after 1.5 s, then every 6 s; the flag set just above lets the
        // first one fetch global objects.
        InvokeRepeating("RealTimeGenerateObjectsInWorld", 1.5f, 6);

        // NetPlayerControl must sit on the same GameObject; its sit point and animator are copied
        // here for later use.
        netPlayerControl = GetComponent<NetPlayerControl>();
        currSitPointObj = netPlayerControl.currSitPointObj;

        animator = netPlayerControl.m_animator;
        CmdSetUserId(GameStart.CurrentUserId);
        CmdSetSessionId(GameStart.SessionId);

        // A saved position at the origin with zero rotation counts as nothing saved, so the spawn
        // position is kept.
        if (PlayerMapsMgr.Ins.lastConnectPos != Vector3.zero || PlayerMapsMgr.Ins.lastConnectEuler != Vector3.zero)
        {
            transform.position = PlayerMapsMgr.Ins.lastConnectPos;
            transform.eulerAngles = PlayerMapsMgr.Ins.lastConnectEuler;
        }

        // GetUI can return null, and the drone buttons are shown only when the main UI exists.
        UIMain uiMain = UIMgr.Ins.GetUI<UIMain>();
        if (uiMain != null)
        {
            uiMain.btnDroneOverlook.gameObject.SetActive(true);
            uiMain.sliderDroneCamHeight.gameObject.SetActive(true);
        }

        camPlayerFront.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns early while loading or during a battle; otherwise it allows global objects to be
    /// fetched again.
    /// </summary>
    void RealTimeUpdateGenerateObjectsInWorldBool()
    {
        if (isLoading)
        {
            return;
        }

        if (BattleMgr.Ins.isStartBattle)
        {
            return;
        }

        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
    }

    private void Ins_FlyToPlaceEvent1(object sender, double3 e)
    {
        LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
    }

    /// <summary>
    /// Handles six dictionaries the same way: collect the distinct GameObject values, since one
    /// object can be stored under several keys, destroy each once, then empty the dictionary. After
    /// that it destroys every ObjectCtrl object in the scene. Destroy takes effect at the end of
    /// the frame, so the objects can still be found until then.
    /// </summary>
    public void ClearAllObjsInWorld()
    {
        if (LocalData.allAroundSpacesDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = LocalData.allAroundSpacesDict.GetEnumerator();
            while (dict.MoveNext())
            {
                // Skips duplicates so that a value stored under two keys is not passed to Destroy
                // twice.
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            LocalData.allAroundSpacesDict.Clear();
        }

        if (LocalData.currUndeployedSpacesIdDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = LocalData.currUndeployedSpacesIdDict.GetEnumerator();
            while (dict.MoveNext())
            {
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            LocalData.currUndeployedSpacesIdDict.Clear();
        }

        if (LocalData.currNewDeployedSpacesIdDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = LocalData.currNewDeployedSpacesIdDict.GetEnumerator();
            while (dict.MoveNext())
            {
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            LocalData.currNewDeployedSpacesIdDict.Clear();
        }

        if (GameMgr.Ins.threeDLibraryObjsInWorldDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = GameMgr.Ins.threeDLibraryObjsInWorldDict.GetEnumerator();
            while (dict.MoveNext())
            {
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            GameMgr.Ins.threeDLibraryObjsInWorldDict.Clear();
        }

        if (GameMgr.Ins.photoBoothObjsInWorldDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = GameMgr.Ins.photoBoothObjsInWorldDict.GetEnumerator();
            while (dict.MoveNext())
            {
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            GameMgr.Ins.photoBoothObjsInWorldDict.Clear();
        }

        if (GameMgr.Ins.objsInWorldDict.Count > 0)
        {
            List<GameObject> temp = new();
            var dict = GameMgr.Ins.objsInWorldDict.GetEnumerator();
            while (dict.MoveNext())
            {
                if (!temp.Contains(dict.Current.Value))
                {
                    temp.Add(dict.Current.Value);
                }
            }

            if (temp.Count > 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }

                temp.Clear();
            }

            GameMgr.Ins.objsInWorldDict.Clear();
        }


        // FindObjectsOfType returns only active objects, so inactive ObjectCtrl objects survive
        // this pass.
        var globalObjsInWorld = FindObjectsOfType<ObjectCtrl>();

        if (globalObjsInWorld.Length > 0)
        {
            List<GameObject> temp = new();
            for (int j = 0; j < globalObjsInWorld.Length; j++)
            {
                if (!temp.Contains(globalObjsInWorld[j].gameObject))
                {
                    temp.Add(globalObjsInWorld[j].gameObject);
                }
            }

            if (temp.Count > 0)
            {
                for (int j = 0; j < temp.Count; j++)
                {
                    Destroy(temp[j]);
                }

                temp.Clear();
            }

            // The manager's four collections are cleared only when at least one ObjectCtrl was
            // found.
            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Clear();
            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Clear();
            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Clear();
            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Clear();

            globalObjsInWorld = null;
        }
    }

    /// <summary>
    /// Commands run on the server; by default Mirror accepts them only from the client that owns
    /// this object.
    /// </summary>
    [Command]
    void CmdSetUserId(string userId)
    {
        serverUserId = userId;
    }

    [Command]
    void CmdSetSessionId(string SsssionId)
    {
        serverSessionId = SsssionId;
    }

    /// <summary>
    /// The parameter has the same name as the field, so `this.` is required; without it the
    /// parameter would assign to itself and the SyncVar would not change.
    /// </summary>
    [Command]
    public void CmdSetEnterSpaceBool(bool isEnterSpace)
    {
        this.isEnterSpace = isEnterSpace;
    }

    [Command]
    public void CmdSetCanDoubleClickBool(bool isCanDoubleClick)
    {
        this.isCanDoubleClick = isCanDoubleClick;
    }

    [Command]
    public void CmdSetRotateAroundPlayerBool(bool isRotateAroundPlayer)
    {
        this.isRotateAroundPlayer = isRotateAroundPlayer;
    }

    [Command]
    public void CmdSetOtherInteracBool(bool isOtherInterac)
    {
        this.isOtherInterac = isOtherInterac;
    }

    [Command]
    public void CmdSetCanCtrlUserBool(bool isCanCtrlUser)
    {
        this.isCanCtrlUser = isCanCtrlUser;
    }

    [Command]
    public void CmdSetCurrPlayerState(string currPlayerState)
    {
        this.currPlayerState = currPlayerState;
    }

    [Command]
    public void CmdSetLoadingBool(bool isLoading)
    {
        this.isLoading = isLoading;
    }

    [Command]
    public void CmdSetStartDetectPlayerPosBool(bool isStartDetectPlayerPos)
    {
        this.isStartDetectPlayerPos = isStartDetectPlayerPos;
    }

    [Command]
    public void CmdSetCanSwitchPlayerStateBool(bool isCanSwitchPlayerState)
    {
        this.isCanSwitchPlayerState = isCanSwitchPlayerState;
    }

    [Command]
    public void CmdSetEndDragSpaceBool(bool isEndDragSpace)
    {
        this.isEndDragSpace = isEndDragSpace;
    }

    [Command]
    public void CmdSetPlayDanceAnimBool(bool isPlayDanceAnim)
    {
        this.isPlayDanceAnim = isPlayDanceAnim;
    }

    [Command]
    public void CmdSetSitDownBool(bool isSitDown)
    {
        this.isSitDown = isSitDown;
    }

    /// <summary>
    /// A client asks the server, and the server tells every client to rebuild its voice player
    /// list.
    /// </summary>
    [Command]
    public void CmdInitUIVoicePlayerListItems()
    {
        Debugger.Log("CmdInitUIVoicePlayerListItems");

        RpcInitUIVoicePlayerListItems();
    }

    [ClientRpc]
    void RpcInitUIVoicePlayerListItems()
    {
        Debugger.Log("RpcInitUIVoicePlayerListItems");

        StartCoroutine(IEInitUIVoicePlayerListItems());
    }

    /// <summary>
    /// Adds one list item for each key in voicePlayerItemsDict; it does nothing when the dictionary
    /// is empty.
    /// </summary>
    IEnumerator IEInitUIVoicePlayerListItems()
    {
        if (voicePlayerItemsDict.Count > 0)
        {
            string assetName = "VoicePlayerItem";
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            Transform voicePlayerPar = UIMgr.Ins.GetUI<UIVoiceConference>().voicePlayerParent;

            GameObject voicePlayerItem = null;
            var etor = voicePlayerItemsDict.GetEnumerator();
            while (etor.MoveNext())
            {
                string key = etor.Current.Key;

                // dict is the same object as AssetMgr.Ins.assetObjsDict, so once the first loop
                // caches the prefab, later loops take this branch and do not load again.
                if (dict.ContainsKey(assetName))
                {
                    voicePlayerItem = Instantiate(dict[assetName] as GameObject);
                    voicePlayerItem.name = dict[assetName].name;
                }
                else
                {
                    // Suspends the coroutine until YooAsset finishes loading.
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return handle;

                    // Checks again because another coroutine may have cached the same asset while
                    // this one waited.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                    }

                    voicePlayerItem = Instantiate(handle.AssetObject as GameObject);
                    voicePlayerItem.name = handle.AssetObject.name;
                }

                // Setting transform.parent keeps the world position; only the local rotation and
                // scale are reset after it.
                voicePlayerItem.transform.parent = voicePlayerPar.transform;
                voicePlayerItem.transform.localEulerAngles = Vector3.zero;
                voicePlayerItem.transform.localScale = Vector3.one;
                VoicePlayerItem item = voicePlayerItem.GetComponent<VoicePlayerItem>();
                string voicePlayerId = key;
                // Each item gets its dictionary key as its voice player id.
                item.SetVoicePlayerInfo( voicePlayerId);
            }
        }
    }


    [Command]
    public void CmdCreateUIVoicePlayerItem()
    {
        Debugger.Log("CmdCreateUIVoicePlayerItem");
        RpcCreateUIVoicePlayerItem();
    }

    [ClientRpc]
    void RpcCreateUIVoicePlayerItem()
    {
        Debugger.Log("RpcCreateUIVoicePlayerItem");
        StartCoroutine(IECreateUIVoicePlayerItem());
    }

    /// <summary>
    /// Runs the same creation coroutine on this client only, with no network round trip.
    /// </summary>
    void CreateUIVoicePlayerItem()
    {
        StartCoroutine(IECreateUIVoicePlayerItem());
    }

    /// <summary>
    /// The server only forwards the scale to every client's copy of this player.
    /// </summary>
    [Command]
    public void CmdSetLocalPlayerParent(Vector3 scale)
    {
        Debugger.Log($"CmdSetLocalPlayerParent");
        RpcSetLocalPlayerScale(scale);
    }

    [ClientRpc]
    public void RpcSetLocalPlayerScale(Vector3 scale)
    {
        Debugger.Log($"RpcSetLocalPlayerParent");
        // Assumes a hierarchy at least two levels deep: first child, then its first child.
        transform.GetChild(0).GetChild(0).localScale = scale;
    }
}
