using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using Unity.Mathematics;
using UnityEngine.UI;
using MS;
using TMPro;
using Mirror;
using Mirror.RemoteCalls;
using MetaMask.Unity;
using MetaMask.Transports;
using MetaMask.Transports.Unity.UI;
using UnityEngine.Video;
using YooAsset;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using RenderHeads.Media.AVProVideo;
#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class MirrorPlayer : NetworkBehaviour
{
    private List<Collider> m_collisions = new List<Collider>();

    public float boold = 10f;
    #region 同步人物材质
    [SyncVar(hook = nameof(ProcessAvatarSkin))] public string avatarSkin = string.Empty;
    #endregion
    #region Space3DAudioLink
    public SyncList<string> playerList = new SyncList<string>();
    #endregion

    public List<Sprite> pictSpritesList = new List<Sprite>();
    #region Chat
    private double3 location = double3.zero;
    #endregion
    #region 3DPlayerList
    public Dictionary<string, GameObject> voicePlayerItemsDict = new Dictionary<string, GameObject>();
    #endregion
    #region XR Rotate Around LocalAvatar
    [SyncVar]
    public bool isRotateAroundPlayer = true;
    private float oneSecondRotateAngle = 60;
    #endregion


    [SyncVar]
    public bool isLoading = true;
    #region 玩家需要检测到旁边有玩家 根据交互关系进行绕场的代码逻辑

    private float currAdjustPosTimeInterv = -3;
    private float maxAdjustPosTimeInterv = 0.5f;
    private float maxShow50MetersUIAnimaTipTime = 30f;
    #endregion
    public float farClipPlaneOffset = 650f;
    #region  共享空间 label 排序功能

    [SyncVar(hook = nameof(SyncPlayerCurrState))]
    public string playerCurrState = "";
    #endregion

    #region 人物在空间里 被拖拽到其他空间飞行过度代码

    private Vector3 targetPos = Vector3.zero;
    private float flyTime = 4f;
    public Ease easeType = Ease.OutBounce;
    #endregion

    private float timeInterval = 0.2f;
    # region 人物掉落检测

    Dictionary<string, AudioClip> dict = new Dictionary<string, AudioClip>();
    float maxdropDetectTime = 0.5f;
    private Vector3 hitPointPos = Vector3.zero;
    Vector3 distIntervalPos = Vector3.zero;
    private float distIntervalOffset = 2f;
    private List<string> lastAroundSpacesIdList = new List<string>();
    #endregion

    #region 播放背景音乐
    ServerCurrPlayingMusicInfo info = new();
    # endregion

    // The sync var hooks as delegates, set by the constructor below, used by the NetworkX setters.
    private Action<string, string> _Mirror_SyncVarHookDelegate_playerNameAndSkinCode;
    private Action<string, string> _Mirror_SyncVarHookDelegate_avatarSkin;
    private Action<string, string> _Mirror_SyncVarHookDelegate_playerCurrState;
    private Action<string, string> _Mirror_SyncVarHookDelegate_spaceId;
    private Action<Vector3, Vector3> _Mirror_SyncVarHookDelegate_currSpacePos;

    public MirrorPlayer()
    {
        InitSyncObject(playerList);
        _Mirror_SyncVarHookDelegate_playerNameAndSkinCode = new Action<string, string>(SyncPlayerNameAndSkinCode);
        _Mirror_SyncVarHookDelegate_avatarSkin = new Action<string, string>(ProcessAvatarSkin);
        _Mirror_SyncVarHookDelegate_playerCurrState = new Action<string, string>(SyncPlayerCurrState);
        _Mirror_SyncVarHookDelegate_spaceId = new Action<string, string>(SyncSpaceId);
        _Mirror_SyncVarHookDelegate_currSpacePos = new Action<Vector3, Vector3>(SyncSpacePos);
    }
    public override bool Weaved()
    {
        return true;
    }
    #region Sync status
    public string NetworkplayerNameAndSkinCode { get { return playerNameAndSkinCode; } [param: In] set { GeneratedSyncVarSetter(value, ref playerNameAndSkinCode, 0x1UL, _Mirror_SyncVarHookDelegate_playerNameAndSkinCode); } }
    public string NetworkplayerAnimState { get { return playerAnimState; } [param: In] set { GeneratedSyncVarSetter(value, ref playerAnimState, 0x2UL, null); } }
    public Vector3 NetworkplayerSitPos { get { return playerSitPos; } [param: In] set { GeneratedSyncVarSetter(value, ref playerSitPos, 0x4UL, null); } }
    public string NetworkavatarSkin { get { return avatarSkin; } [param: In] set { GeneratedSyncVarSetter(value, ref avatarSkin, 0x8UL, _Mirror_SyncVarHookDelegate_avatarSkin); } }

    public string NetworkserverUserId { get { return serverUserId; } [param: In] set { GeneratedSyncVarSetter(value, ref serverUserId, 0x10UL, null); } }
    public string NetworkserverSessionId { get { return serverSessionId; } [param: In] set { GeneratedSyncVarSetter(value, ref serverSessionId, 0x20UL, null); } }

    public bool NetworkisEnterSpace { get { return isEnterSpace; } [param: In] set { GeneratedSyncVarSetter(value, ref isEnterSpace, 0x40UL, null); } }
    public bool NetworkisCanDoubleClick { get { return isCanDoubleClick; } [param: In] set { GeneratedSyncVarSetter(value, ref isCanDoubleClick, 0x80UL, null); } }
    public bool NetworkisRotateAroundPlayer { get { return isRotateAroundPlayer; } [param: In] set { GeneratedSyncVarSetter(value, ref isRotateAroundPlayer, 0x100UL, null); } }

    public bool NetworkisOtherInterac { get { return isOtherInterac; } [param: In] set { GeneratedSyncVarSetter(value, ref isOtherInterac, 0x200UL, null); } }
    public bool NetworkisCanCtrlUser { get { return isCanCtrlUser; } [param: In] set { GeneratedSyncVarSetter(value, ref isCanCtrlUser, 0x400UL, null); } }
    public string NetworkcurrPlayerState { get { return currPlayerState; } [param: In] set { GeneratedSyncVarSetter(value, ref currPlayerState, 0x800UL, null); } }
    public bool NetworkisLoading { get { return isLoading; } [param: In] set { GeneratedSyncVarSetter(value, ref isLoading, 0x1000UL, null); } }
    public bool NetworkisStartDetectPlayerPos { get { return isStartDetectPlayerPos; } [param: In] set { GeneratedSyncVarSetter(value, ref isStartDetectPlayerPos, 0x2000UL, null); } }
    public bool NetworkisCanSwitchPlayerState { get { return isCanSwitchPlayerState; } [param: In] set { GeneratedSyncVarSetter(value, ref isCanSwitchPlayerState, 0x4000UL, null); } }
    public bool NetworkisEndDragSpace { get { return isEndDragSpace; } [param: In] set { GeneratedSyncVarSetter(value, ref isEndDragSpace, 0x8000UL, null); } }
    public bool NetworkisPlayDanceAnim { get { return isPlayDanceAnim; } [param: In] set { GeneratedSyncVarSetter(value, ref isPlayDanceAnim, 0x10000UL, null); } }
    public bool NetworkisSitDown { get { return isSitDown; } [param: In] set { GeneratedSyncVarSetter(value, ref isSitDown, 0x20000UL, null); } }
    public string NetworkplayerCurrState { get { return playerCurrState; } [param: In] set { GeneratedSyncVarSetter(value, ref playerCurrState, 0x40000UL, _Mirror_SyncVarHookDelegate_playerCurrState); } }
    public string NetworkspaceId { get { return spaceId; } [param: In] set { GeneratedSyncVarSetter(value, ref spaceId, 0x80000UL, _Mirror_SyncVarHookDelegate_spaceId); } }
    public Vector3 NetworkcurrSpacePos { get { return currSpacePos; } [param: In] set { GeneratedSyncVarSetter(value, ref currSpacePos, 0x100000UL, _Mirror_SyncVarHookDelegate_currSpacePos); } }

    protected void UserCode_CmdSetUserId__String(string userId)
    {
        NetworkserverUserId = userId;
    }

    protected static void InvokeUserCode_CmdSetUserId__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetUserId called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdSetUserId__String(reader.ReadString());
    }

    protected void UserCode_CmdSetSessionId__String(string SsssionId)
    {
        NetworkserverSessionId = SsssionId;
    }

    protected static void InvokeUserCode_CmdSetSessionId__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetSessionId called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetSessionId__String(reader.ReadString());
    }

    protected void UserCode_CmdSetEnterSpaceBool__Boolean(bool isEnterSpace)
    {
        NetworkisEnterSpace = isEnterSpace;
        BookConstants.isDeployedOfEBook = this.isEnterSpace;
    }

    protected static void InvokeUserCode_CmdSetEnterSpaceBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetEnterSpaceBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetEnterSpaceBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetCanDoubleClickBool__Boolean(bool isCanDoubleClick)
    {
        NetworkisCanDoubleClick = isCanDoubleClick;
    }

    protected static void InvokeUserCode_CmdSetCanDoubleClickBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCanDoubleClickBool called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdSetCanDoubleClickBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetRotateAroundPlayerBool__Boolean(bool isRotateAroundPlayer)
    {
        NetworkisRotateAroundPlayer = isRotateAroundPlayer;
    }

    protected static void InvokeUserCode_CmdSetRotateAroundPlayerBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetRotateAroundPlayerBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetRotateAroundPlayerBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetOtherInteracBool__Boolean(bool isOtherInterac)
    {
        NetworkisOtherInterac = isOtherInterac;
    }

    protected static void InvokeUserCode_CmdSetOtherInteracBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetOtherInteracBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetOtherInteracBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetCanCtrlUserBool__Boolean(bool isCanCtrlUser)
    {
        NetworkisCanCtrlUser = isCanCtrlUser;
        Debugger.Log("isCanCtrlUser=========" + isCanCtrlUser);
    }

    protected static void InvokeUserCode_CmdSetCanCtrlUserBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCanCtrlUserBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetCanCtrlUserBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetCurrPlayerState__String(string currPlayerState)
    {
        NetworkcurrPlayerState = currPlayerState;
    }

    protected static void InvokeUserCode_CmdSetCurrPlayerState__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCurrPlayerState called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetCurrPlayerState__String(reader.ReadString());
    }

    protected void UserCode_CmdSetLoadingBool__Boolean(bool isLoading)
    {
        NetworkisLoading = isLoading;
        if (isLoading)
            CmdSetCanSwitchPlayerStateBool(false);
        else
            CmdSetCanSwitchPlayerStateBool(true);
    }

    protected static void InvokeUserCode_CmdSetLoadingBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetLoadingBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetLoadingBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetStartDetectPlayerPosBool__Boolean(bool isStartDetectPlayerPos)
    {
        NetworkisStartDetectPlayerPos = isStartDetectPlayerPos;
    }

    protected static void InvokeUserCode_CmdSetStartDetectPlayerPosBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetStartDetectPlayerPosBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetStartDetectPlayerPosBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetCanSwitchPlayerStateBool__Boolean(bool isCanSwitchPlayerState)
    {
        NetworkisCanSwitchPlayerState = isCanSwitchPlayerState;
    }

    protected static void InvokeUserCode_CmdSetCanSwitchPlayerStateBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetCanSwitchPlayerStateBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetCanSwitchPlayerStateBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetEndDragSpaceBool__Boolean(bool isEndDragSpace)
    {
        NetworkisEndDragSpace = isEndDragSpace;
    }

    protected static void InvokeUserCode_CmdSetEndDragSpaceBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetEndDragSpaceBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetEndDragSpaceBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetPlayDanceAnimBool__Boolean(bool isPlayDanceAnim)
    {
        NetworkisPlayDanceAnim = isPlayDanceAnim;
    }

    protected static void InvokeUserCode_CmdSetPlayDanceAnimBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetPlayDanceAnimBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetPlayDanceAnimBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdSetSitDownBool__Boolean(bool isSitDown)
    {
        NetworkisSitDown = isSitDown;
    }

    protected static void InvokeUserCode_CmdSetSitDownBool__Boolean(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetSitDownBool called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdSetSitDownBool__Boolean(reader.ReadBool());
    }

    protected void UserCode_CmdInitUIVoicePlayerListItems()
    {
        RpcInitUIVoicePlayerListItems();
    }

    protected static void InvokeUserCode_CmdInitUIVoicePlayerListItems(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdInitUIVoicePlayerListItems called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdInitUIVoicePlayerListItems();
    }

    protected void UserCode_RpcInitUIVoicePlayerListItems() { StartCoroutine(IEInitUIVoicePlayerListItems()); }

    protected static void InvokeUserCode_RpcInitUIVoicePlayerListItems(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcInitUIVoicePlayerListItems called on server.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_RpcInitUIVoicePlayerListItems();
    }

    protected void UserCode_CmdCreateUIVoicePlayerItem()
    {
        RpcCreateUIVoicePlayerItem();
    }

    protected static void InvokeUserCode_CmdCreateUIVoicePlayerItem(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateUIVoicePlayerItem called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdCreateUIVoicePlayerItem();
    }

    protected void UserCode_RpcCreateUIVoicePlayerItem()
    {
        CreateUIVoicePlayerItem();
    }

    protected static void InvokeUserCode_RpcCreateUIVoicePlayerItem(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCreateUIVoicePlayerItem called on server.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_RpcCreateUIVoicePlayerItem();
    }

    protected void UserCode_CmdSetLocalPlayerParent__Vector3(Vector3 scale)
    {

    }

    protected static void InvokeUserCode_CmdSetLocalPlayerParent__Vector3(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetLocalPlayerParent called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdSetLocalPlayerParent__Vector3(reader.ReadVector3());
    }

    protected void UserCode_RpcSetLocalPlayerScale__Vector3(Vector3 scale)
    {
        transform.localScale = scale;
    }

    protected static void InvokeUserCode_RpcSetLocalPlayerScale__Vector3(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetLocalPlayerScale called on server.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_RpcSetLocalPlayerScale__Vector3(reader.ReadVector3());
    }

    protected void UserCode_CmdRemoveUIVoicePlayerItem()
    {
        RpcRemoveUIVoicePlayerItem();
    }

    protected static void InvokeUserCode_CmdRemoveUIVoicePlayerItem(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRemoveUIVoicePlayerItem called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdRemoveUIVoicePlayerItem();
    }

    protected void UserCode_RpcRemoveUIVoicePlayerItem()
    {
        RemoveUIVoicePlayerItem();
    }

    protected static void InvokeUserCode_RpcRemoveUIVoicePlayerItem(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcRemoveUIVoicePlayerItem called on server.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_RpcRemoveUIVoicePlayerItem();
    }

    protected void UserCode_AddNewPlayerLink__String(string urlLink)
    {
        playerList.Add(urlLink);
        Debugger.Log("playerList.Count========="+ playerList.Count);
    }

    protected static void InvokeUserCode_AddNewPlayerLink__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command AddNewPlayerLink called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_AddNewPlayerLink__String(reader.ReadString());
    }

    protected void UserCode_ChangeSkin__String(string skin)
    {
        NetworkavatarSkin = skin; // this calls the Hook, switching skins
    }

    protected static void InvokeUserCode_ChangeSkin__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command ChangeSkin called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_ChangeSkin__String(reader.ReadString());
    }

    protected void UserCode_CmdInitPlayerState__String(string playerStateName)
    {
        NetworkplayerCurrState = playerStateName;
    }

    protected static void InvokeUserCode_CmdInitPlayerState__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdInitPlayerState called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdInitPlayerState__String(reader.ReadString());
    }

    protected void UserCode_CmdCreateCar__String(string carName)
    {
        RpcCreateCar(carName);
    }


    protected static void InvokeUserCode_CmdCreateCar__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdCreateCar called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdCreateCar__String(reader.ReadString());
    }

    protected void UserCode_RpcCreateCar__String(string carName)
    {
        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();
        if (driveCar.transform.Find(carName) == null)
        {
            if (isLocalPlayer)
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask, null);

            CarCtrl[] carCtrls = currentDriveCar.GetComponentsInChildren<CarCtrl>();
            if (carCtrls.Length > 0)
            {
                for (int i = 0; i < carCtrls.Length; i++)
                {
                    UnityEngine.Object.Destroy(carCtrls[i].gameObject);
                }
            }

            if (driveCar.bodyObj != null)
            {
                driveCar.bodyObj = null;
            }
            driveCar.SetCarPlayerPosAndRotate(carName);
            rigidbody.useGravity = false;

            rotateAroundPlayerTimes++;
            if (rotateAroundPlayerTimes <= 1)
            {
                if (isLocalPlayer)
                {
                    LocalData.isOtherInterac = true;
                    LocalData.isCanCtrlUser = false;
                    CmdSetOtherInteracBool(true);
                    CmdSetCanCtrlUserBool(false);
                    CmdSetRotateAroundPlayerBool(true);
                }
            }
            else
            {
                if (isLocalPlayer)
                {
                    CamFollowPlayer followPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                    followPlayer.target = this.transform;
                    followPlayer.currDis = 8;
                    followPlayer.minDis = 5;
                    followPlayer.maxDis = 12;
                    followPlayer.height = 3;
                    followPlayer.offsetPos = Vector3.up * 2;
                    followPlayer.enabled = true;
                }
            }

            if (rCCP_CarController != null)
            {
                UnityEngine.Object.Destroy(rCCP_CarController);
            }
            StartCoroutine(IECreateCar(carName));
        }
    }

    protected static void InvokeUserCode_RpcCreateCar__String(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCreateCar called on server.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_RpcCreateCar__String(reader.ReadString());
    }
    protected void UserCode_CmdPlayDriveCarAnim()
    {
        RpcPlayDriveCarAnim();
    }

    protected static void InvokeUserCode_CmdPlayDriveCarAnim(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdPlayDriveCarAnim called on client.");
            return;
        }

        ((MirrorPlayer)obj).UserCode_CmdPlayDriveCarAnim();
    }

#if false // UserCode_RpcPlayDriveCarAnim is built once, in MirrorPlayer.VehicleCreationAndSitting.cs
    protected void UserCode_RpcPlayDriveCarAnim()
    {
        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();
        driveCar.clonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
    }
#endif

    protected static void InvokeUserCode_RpcPlayDriveCarAnim(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPlayDriveCarAnim called on server.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_RpcPlayDriveCarAnim();
    }

    protected void UserCode_CmdPlayDriveHelicopterAnim()
    {
        RpcPlayDriveHelicopterAnim();
    }

    protected static void InvokeUserCode_CmdPlayDriveHelicopterAnim(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdPlayDriveHelicopterAnim called on client.");
            return;
        }
        ((MirrorPlayer)obj).UserCode_CmdPlayDriveHelicopterAnim();
    }

    protected void UserCode_RpcPlayDriveHelicopterAnim()
    {
        DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();
        driveHelicopter.clonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
    }

    #endregion
}
