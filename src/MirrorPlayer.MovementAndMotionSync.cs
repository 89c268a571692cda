/*
 * Moves and animates a networked player avatar. Start makes the first local instance the scene's
 * own player and picks the character model by gender, while copies that are not the local player
 * rebuild their vehicle body and switch off the front camera. Each frame, Update runs the control
 * part, refreshes the camera references, checks for chat input to set canControl, attaches VR
 * hands once when asked, passes the synced motion item to the model controller, and sets the
 * animator's speed parameter. SingleMove and RotationPlayer2 take a direction index into the input
 * manager's vectors, scale it by frame time, walking speed, parcel speed and map scale, and pass
 * it through the georeference before moving or turning. SyncMotion drives the animator's upper and
 * lower layers from a motion item's state names.
 */
using System;
using UnityEngine;
using Mirror;
using Dorsalin;
using TriLibCore;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using Battlehub.RTCommon;
using System.Collections;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using CesiumForUnity;
using Unity.Mathematics;
using YoutubePlayer;
using MS;


public partial class MirrorPlayer : NetworkBehaviour
{
    [HideInInspector] [SyncVar] public bool OwnerIsPresent = false;

    public CharacterController cc;

    public GameObject standCam;

    public GameObject firstPersonCam;

    public GameObject thirdPersonCam;

    /// <summary>
    /// Update sets this every frame from Camera.current, or from Camera.main when that is null; if
    /// both are null it keeps its previous value.
    /// </summary>
    public Transform theCam; //当前启用的摄像机

    public bool isLocal; //是否是本地玩家

    public bool viewLocal;


    public ulong playerNetId;
    public ulong serverNetId;

    [SyncVar] [HideInInspector]
    public Vector3 synLinkPos;

    [SyncVar] [HideInInspector]
    public Vector3 synLinkOffSetPos;


    [SyncVar] [HideInInspector]
    public bool isLinked = false;

    [SyncVar] public string synLinkSitPointName = "";

    [SyncVar] [HideInInspector]
    public string synParentAvatarName;


    [SyncVar] public string synLinkRoledName = "";

    [SyncVar] [HideInInspector]
    public string synParentRoledName;

    [SyncVar] public string synLinkVehicleName = "";

    [SyncVar] [HideInInspector]
    public string synParentVehicleName;


    /// <summary>
    /// Read-only alias of the synced isLinked flag.
    /// </summary>
    public bool isLinked_Qi
    {
        get { return isLinked; }
    }

    [SerializeField] public bool canControl;

    public bool isJumping;

    public float maxWalkingSpeed;

    /// <summary>
    /// Defaults to the same 0.05 as rotationSpeed_Normal; rotationSpeed_Sit holds the slower 0.02.
    /// </summary>
    public float rotationSpeed = 0.05f;

    private float rotationSpeed_Normal = 0.05f;
    private float rotationSpeed_Sit = 0.02f;

    /// <summary>
    /// Filled by GetPlayerPositionsCo about every 0.05 s, so up to 20 times a second while that
    /// coroutine runs.
    /// </summary>
    [SyncVar]
    public Vector3 playerPositionVector3;

    [SyncVar] public Quaternion playerSynNewRota;

    /// <summary>
    /// 获取玩家坐标
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetPlayerPositionsCo()
    {
        // The loop has no exit of its own; it ends only when the coroutine is stopped or its
        // GameObject is deactivated or destroyed.
        while (true)
        {
            playerPositionVector3 = this.transform.position;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Start()
    {
        if (isLocal)
        {
            // Only the first local instance claims PlayersInScene.mine, so OnCreatePlayerAvatarEnd
            // runs once, not for each later local instance.
            if (PlayersInScene.mine == null)
            {
                PlayersInScene.mine = this;
                MenuMgr.Ins.OnCreatePlayerAvatarEnd();
            }


            if (GameMgr.Ins.playerAvatarDataFromServer.isFemale)
            {
                // Exceptions from setting the character are swallowed, so a failure here does not
                // stop the rest of Start.
                try
                {
                    WavesGraphicsSettings.Qi_SetPlayerCharacter("woman");
                }
                catch (Exception e)
                {
                }
            }
            else
            {
                try
                {
                    WavesGraphicsSettings.Qi_SetPlayerCharacter("man");
                }
                catch (Exception e)
                {
                }
            }
        }

        // MirrorPlayer.cs's part of Start: remote players rebuild their vehicle body and turn off the front camera.
        if (!isLocalPlayer)
        {
            // Both checks use Contains on the same state string, so a state holding both "Warjet"
            // and "Car" builds both vehicles.
            if (currPlayerState.Contains("Warjet"))
            {
                InitAirplane(playerVehicleController.currAirplaneName);
            }

            if (currPlayerState.Contains("Car"))
            {
                InitCar(playerVehicleController.currCarName);
            }
            // The render texture is detached before the camera object is deactivated.
            camPlayerFront.targetTexture = null;
            camPlayerFront.gameObject.SetActive(false);
        }
    }


    public Animator ani;

    public int standAni = 0;

    public Collider rightArmTrigger;

    public PlayerName playerName;

    //玩家模型控制（身上的动作、手持道具的动作）
    public PlayerModelCrt playerModelCrt;

    public bool IsUsingRightHandToTouchObj = false;


    private float LegStateChangeSpeed = 3.5f;

    public float hurt = 0;

    public Transform playerLookAtTarget;

    public float velY;

    //摄像机是否可以旋转  如果进入编辑模式，会暂时锁定
    public bool camRotationEnable = true;

    //  个人花园的位置
    public GameObject gardenPos;

    //观赏模式
    public static bool gazeMode;


    /// <summary>
    /// 检测玩家是否正在输入，是则禁止控制
    /// </summary>
    public void CheckInput()
    {
        // Update calls this twice per frame for the local player, and once for every other player.
        if (CtrlLibrary.IsInputActived)
        {
            canControl = false; //如果玩家正在输入聊天内容，将禁止控制鼠标和键盘输入的信息
            return;
        }
        else
        {
            canControl = true;
        }
    }


    public void SingleMove(int directionIndex)
    {
        if (canControl)
        {
            // Example with a unit direction vector, deltaTime 0.02, WalkingSpeed 2,
            // ParcelsSpeedProportion 1 and mapScale 1: the step is 0.02 × 2 × 1 × 1 × 3 = 0.12
            // units this frame.
            var s = InputMgr.Ins.vectors[directionIndex] * Time.deltaTime * MS.MotionOfPlayer.WalkingSpeed *
                    LandShare.ParcelsSpeedProportion *
                    PlayerCoordinates.Ins.mapScale * 3f;
            // The step goes through the georeference's TransformDirection, then through the
            // CharacterController, so collisions still apply.
            var horizontalV = PlayerCoordinates.Ins.georeference.TransformDirection(s);
            cc.Move(horizontalV);

            // If the move takes the player below y = 0, they are put back at y = 5 with x and z
            // unchanged.
            if (this.transform.position.y < 0)
            {
                this.transform.position = new Vector3(this.transform.position.x, 5, this.transform.position.z);
            }
        }
    }

    /// <summary>
    /// Zeroes gravity and vertical velocity; JumpForSomeTimeFinish only clears isJumping and leaves
    /// gravity as it is.
    /// </summary>
    public void JumpForSomeTime()
    {
        isJumping = true;
        gravity = 0;
        velY = 0;
    }

    public void JumpForSomeTimeFinish()
    {
        isJumping = false;
    }

    //游标模式下，玩家头部持续跟随玩家鼠标指针的屏幕位置
    public Vector3 lookAtPosFromCursor;

    /// <summary>
    /// 把视线目标点调到玩家视线的高度，头部平视而不俯仰。
    /// </summary>
    public Vector3 AdjustPosition(Vector3 pos)
    {
        // Example: pos (3, 0, 7) with the look target at y 1.6 gives (3, 1.6, 7).
        return new Vector3(pos.x, playerLookAtTarget.position.y, pos.z);
    }


    public void RotationPlayer2(int directionIndex)
    {
        //按键旋转玩家
        if (canControl)
        {
            //游标模式是按管理器实时鼠标对象所在的世界位置
            lookAtPosFromCursor = TouchManagerGT.Ins.currWorldPoint;
            //而第一人称、FPS模式下，默认是玩家面朝方向的远处
            if (lookAtPosFromCursor == Vector3.zero)
            {
                // A zero world point counts as no cursor hit; the fallback is 5 units ahead of the
                // look target, flattened to its own height.
                lookAtPosFromCursor = PlayersInScene.mine.AdjustPosition(
                    PlayersInScene.mine.playerLookAtTarget.transform.position +
                    PlayersInScene.mine.playerLookAtTarget.transform.forward * 5);
            }

            //start 拍全身照的时候，游标强制向上看
            if (MenuMgr.Ctrl.IsFaceCamera)
            {
                // In full-body photo mode this takes priority: a point 10 units out along a
                // direction pitched 30° upward in the HUD camera's space.
                lookAtPosFromCursor = MenuMgr.Ctrl.CameraHUD.transform.TransformPoint(Quaternion.Euler(-30f, 0, 0) *
                                                                                      Vector3.forward * 10);
            }
            //end 拍全身照的时候，游标强制向上看


            //start旋转头部
            playerLookAtTarget.DOKill();
            // DOKill on the line before cancels any running head tween, so calls every frame
            // restart one 0.25 s turn instead of stacking tweens.
            playerLookAtTarget.DOLookAt(
                lookAtPosFromCursor, 0.25f).OnComplete(() =>
            {
            });
            //end旋转头部
            var hmd_y = PlayerCoordinates.Ins.georeference.TransformDirection(InputMgr.Ins.vectors[directionIndex] *
                Time.deltaTime * 1.25f * MS.MotionOfPlayer.WalkingSpeed *
                LandShare.ParcelsSpeedProportion * PlayerCoordinates.Ins.mapScale * 5f);

            // The body turns toward its position plus the input vector, scaled by 1.25 × 5 = 6.25
            // instead of the 3 used for moving; only the vector's direction decides the facing.
            var look = this.transform.position;
            transform.DOKill();
            transform.DOLookAt(
                look + hmd_y, 0.25f).OnComplete(() =>
            {
            });

            // When root and body positions match, speed is set to 0 and isRun to false, so turning
            // in place does not play a run.
            if (PlayersInScene.mine.ani.rootPosition == PlayersInScene.mine.ani.bodyPosition)
            {
                PlayersInScene.mine.ani.SetFloat("speed", 0);
                PlayersInScene.mine.ani.SetBool("isRun", false);
            }
        }
    }

    public Transform nearestRoomPoint;

    public float gravity;

    private float tempOrbitRadius = 0;
    private bool hasZoomByScroll;

    private void Update()
    {
        // MirrorPlayer.PlayerControlUpdate.cs's part: its early returns (remote players, loading) end only that part.
        UpdatePlayerCtrl();

        // These references are copied from PlayerCoordinates every frame and overwrite whatever
        // the inspector set.
        standCam = PlayerCoordinates.Ins.standCam;
        firstPersonCam = PlayerCoordinates.Ins.firstPersonCam;
        thirdPersonCam = PlayerCoordinates.Ins.thirdPersonCam;
        // In Update, Camera.current is normally null because it is set only during rendering, so
        // Camera.main is usually used.
        var currentCam = Camera.current != null ? Camera.current : Camera.main;
        if (currentCam != null) theCam = currentCam.transform;
        if (isLocal)
        {
            CheckInput();


            //进入vr模式
            if (ToolMgr.IsStartVR)
            {
                // The hands are reparented under the look target's LeftController and
                // RightController children with zeroed local pose, then the flag is cleared so
                // this runs once per request.
                var left = LocalData.LeftHand;
                var right = LocalData.RightHand;
                left.transform.SetParent(PlayersInScene.mine.playerLookAtTarget.transform.Find("LeftController"));
                right.transform.SetParent(PlayersInScene.mine.playerLookAtTarget.transform.Find("RightController"));
                left.transform.localPosition = Vector3.zero;
                left.transform.localRotation = Quaternion.Euler(Vector3.zero);
                right.transform.localPosition = Vector3.zero;
                right.transform.localRotation = Quaternion.Euler(Vector3.zero);
                ToolMgr.IsStartVR = false;
            }


            if (isLocal)
            {
                SyncServerMotionsAniComponentOnPlayer();
            }
        }

        //开启角色旋转动画修正
        if (isOwned)
            if (ani != null)
            {
                // Runs only for the owned player, and only when it has an animator.
                VelDampTimeSettingAniForRootRotationFix();
            }

        CheckInput();
    }

    private void VelDampTimeSettingAniForRootRotationFix()
    {
        // Choice of the speed parameter: 1.42 if the ghost flag is set, bodyLeaning (default
        // 0.5487) for the two idle or run-ready state names, otherwise megumin (default 0).
        if (CommandSettingFromBt.IsGhostChanged)
        {
            ani.SetFloat("speed", 1.42f);
        }
        else if (MotionOfPlayer.currMotionItem.animatorState[0] is "跑步准备" or "Idle (idle状态)")
        {
            ani.SetFloat("speed", bodyLeaning);
        }
        else
        {
            ani.SetFloat("speed", megumin);
        }


        // Writes animator velocity and root-motion values to the log every frame.
        Debugger.Log("ANIVELOCITY:" + ani.velocity + "........" + ani.deltaRotation +
                     "........" + ani.deltaSpeed + "........" + ani.deltaRootRotation + "....."
                     + ani.applyRootMotion + ani.humanScale);
    }


    public void SyncServerMotionsAniComponentOnPlayer()
    {
        // Copies the synced motion only when one exists and the model controller is assigned.
        if (MotionOfPlayer.synMotionItem != null)
        {
            if (playerModelCrt == null) return;
            playerModelCrt.TopComponent.MotionItem = MotionOfPlayer.synMotionItem;
        }
    }

    public bool syncJumpOnce;

    private void SetAniState(string stateName)
    {
        // State names not found on the upper layer are ignored, with no crossfade.
        var isAble = ani.CheckStateExistOnAnimatorUpperLayer(stateName);
        if (isAble)
        {
            ani.CrossFadeInFixedTime(stateName, 0.2f);
        }
    }

    /// <summary>
    /// The upper layer reads animatorState[0] and the lower layer reads animatorState[1], so the
    /// array needs at least two entries.
    /// </summary>
    public void SyncMotion(MotionItem motionItem)
    {
        SetUpperLayerAni(motionItem);
        SetLowerLayerAni(motionItem);
    }


    private void SetUpperLayerAni(MotionItem motionItem)
    {
        // The weight is raised first and dropped to 0 if the state is missing, so an absent upper
        // motion leaves that layer with no effect.
        ani.SetLayerWeight(1, 1);
        var isAble = ani.CheckStateExistOnAnimatorUpperLayer(motionItem.animatorState[0]);
        if (isAble)
        {
            // While the jump motion plays, only the jump flags change and the crossfade is
            // skipped.
            if (MenuMgr.Ctrl.playingJumpMotion)
            {
                ani.SetBool(AniStatesInAni.JumpEnd, false);
                ani.SetBool(AniStatesInAni.JumpStart, true);
            }
            else
            {
                ani.SetBool(AniStatesInAni.JumpStart, false);
                ani.SetBool(AniStatesInAni.JumpEnd, false);
                ani.CrossFadeInFixedTime(motionItem.animatorState[0], 0.3f);
            }
        }
        else
        {
            ani.SetLayerWeight(1, 0);
        }
    }

    private void SetLowerLayerAni(MotionItem motionItem)
    {
//检测是否存在下半部的动作
        ani.SetLayerWeight(2, 1);
        var lowerMotion = ani.CheckStateExistOnAnimatorLowerLayer(motionItem.animatorState[1]);
        if (lowerMotion)
        {
            Debug.Log("状态名：" + motionItem.animatorState[1]);
            // During a jump this layer leaves the jump flags as the upper layer set them.
            if (MenuMgr.Ctrl.playingJumpMotion)
            {
            }
            else
            {
                ani.SetBool(AniStatesInAni.JumpStart, false);
                ani.SetBool(AniStatesInAni.JumpEnd, false);
                ani.CrossFadeInFixedTime(motionItem.animatorState[1], 0.3f);
            }
        }
        else
        {
            ani.SetLayerWeight(2, 0);
        }
    }


    /// <summary>
    /// Uses animatorState[2] on layer 3, but its log line prints animatorState[0].
    /// </summary>
    private void SetFingerLayerAni(MotionItem motionItem)
    {
        ani.SetLayerWeight(3, 1);
        //检测是否存在手部的动作
        var fingerMotion = ani.CheckStateExistOnAnimatorFingerLayer(motionItem.animatorState[2]);
        if (fingerMotion)
        {
            Debug.Log("获取手部动作成功：" + motionItem.animatorState[0]);
            ani.CrossFadeInFixedTime(motionItem.animatorState[2], 0.3f);
        }
        else
        {
            ani.SetLayerWeight(3, 0);
        }
    }

    public string aniStateName;


    public void ResetPropComponent()
    {
        // Setting null before prop066 means the assignment always starts from an empty value, even
        // when prop066 was already set.
        playerModelCrt.propComponent.MotionItem = null;
        playerModelCrt.propComponent.MotionItem = MotionOfPlayer.prop066;
    }

    public void SyncCurrRoom(RoomGroup roomGroup)
    {
        // Dims all meeting-room brick nodes to alpha 0.17 before storing the room group for the
        // edit-permission UI.
        ToolMgr.Ins.SetAllMeetingRoomBricesNodesModelAlpha(
            0.17f);

        EditPermissionUI.Ins.currRoomGroup = roomGroup;
    }

    public void SyncBodyPart(BodyPart bodyPart)
    {
        this.GetComponentInChildren<RootBone>().GetAva();
    }

    public float currSpeed;

    [HideInInspector] public bool isMoving;

    /// <summary>
    /// Only bodyLeaning gets an initializer; megumin starts at 0, which
    /// VelDampTimeSettingAniForRootRotationFix uses as the speed for most states.
    /// </summary>
    [HideInInspector]
    public float megumin, bodyLeaning = 0.5487f;
}
