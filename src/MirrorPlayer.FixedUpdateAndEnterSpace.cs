using System;
using System.Collections;
using System.Collections.Generic;
using Battlehub.RTHandles;
using DG.Tweening;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UnityEngine.Video;
using YoutubePlayer;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region mono回调函数

    void FixedUpdate()
    {
        if (!isLocalPlayer) return; 

        if (isRotateAroundPlayer)
        {
            rotateTime += Time.deltaTime;
            // Time.deltaTime inside FixedUpdate returns the fixed step, so the orbit speed stays
            // in degrees per second whatever the frame rate.
            Camera.main.transform.RotateAround(this.transform.position, Vector3.up, oneSecondRotateAngle * Time.deltaTime);
            Camera.main.transform.LookAt(this.transform.position + Vector3.up * 0.6f);
            // The orbit ends half a second before a full turn. For example, at 30 degrees per
            // second a full circle takes 12 s, so it stops at 11.5 s, leaving the 1 s tween below
            // to finish the swing.
            if (rotateTime >= 360 / oneSecondRotateAngle - 0.5f)
            {
                NetworkisRotateAroundPlayer = false;
                CmdSetRotateAroundPlayerBool(false);

                // The tween target is 8 m behind and 3 m above the player. This matches the
                // currDis and height given to CamFollowPlayer below, so the follow camera takes
                // over without a jump.
                Vector3 targetPos = this.transform.position + this.transform.forward * (-8) + Vector3.up * 3;
                Camera.main.transform.DOMove(targetPos, 1, false);
                // Control only returns to the user when the look-at tween completes. Until then
                // the raycast mask stays open and input stays locked.
                Camera.main.transform.DODynamicLookAt(this.transform.position + Vector3.up * 2f, 1).OnComplete(() =>
                {
                    // Local flags and their server commands are set as a pair so that this client
                    // and the server agree on the interaction state.
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    CmdSetOtherInteracBool(false);
                    CmdSetCanCtrlUserBool(true);

                    CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                    camFollowPlayer.target = this.transform;
                    camFollowPlayer.currDis = 8f;
                    camFollowPlayer.minDis = 5f;
                    camFollowPlayer.maxDis = 12f;
                    camFollowPlayer.height = 3;
                    camFollowPlayer.offsetPos = Vector3.up * 2f;
                    camFollowPlayer.enabled = true;

                    // This assumes currentDriveCar is set and has a DriveCar whenever the orbit
                    // runs.
                    currentDriveCar.GetComponent<DriveCar>().ResetCarState();

                    SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
                });

            }
        }

        //保存玩家角色最后存在点位
        PlayerMapsMgr.Ins.lastConnectPos = transform.position;
        PlayerMapsMgr.Ins.lastConnectEuler = transform.eulerAngles;
        if (!isLoading)
        {
            // The 50-metre tip is rate limited. It can only show again once
            // maxShow50MetersUIAnimaTipTime has passed since it was last shown or reset.
            if (!isStart50MetersUIAnimaTip)
            {
                currShow50MetersUIAnimaTipTime += Time.deltaTime;
                if (currShow50MetersUIAnimaTipTime >= maxShow50MetersUIAnimaTipTime)
                {
                    currShow50MetersUIAnimaTipTime = 0;
                    isStart50MetersUIAnimaTip = true;
                }
            }
            currAdjustPosTimeInterv += Time.deltaTime;
            // Ground height is sampled on a timer instead of every step, which keeps the raycast
            // and UI update cost down.
            if (currAdjustPosTimeInterv >= maxAdjustPosTimeInterv)
            {
                var currPos = transform.position;
                RaycastHit hit;
                LayerMask mask = 1 << 3;
                // The ray starts at y = 10000 and points straight down, so it finds the highest
                // surface on layer 3 (mask value 8) under the player. Ground above 10000 is never
                // hit.
                Ray myRay = new Ray(new Vector3(currPos.x, 10000, currPos.z), -Vector3.up);
                Debug.DrawRay(new Vector3(currPos.x, 10000, currPos.z), -Vector3.up * 11000, Color.red);
                currAdjustPosTimeInterv = 0;

                // If nothing on layer 3 is under the player, the height, clip plane and height
                // label all keep their previous values.
                if (Physics.Raycast(myRay, out hit, Mathf.Infinity, mask))
                {
                    // This fires when the player is more than 2 m below the ground or more than
                    // 500 m above it.
                    if (hit.point.y - currPos.y > 2f || currPos.y - hit.point.y > 500)
                    {
                        LocalData.isStartDetectPlayerPos = false;
                        var pos = transform.position;
                        LocalData.isStartDetectPlayerPos = true;
                        CmdSetStartDetectPlayerPosBool(true);
                    }

                    // This height is negative when the player is below the hit surface.
                    currHeight = this.transform.position.y - hit.point.y;

                    // The drone is only pushed up in Run mode, with nothing selected in the
                    // runtime editor, while the fly object is active, outside any space, and at or
                    // below 50 m.
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null &&
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().playMode == PlayMapsMode.Run && 
                        RuntimeSceneComponent.Ins.Selection.activeTransform == null &&
                        currentFlyPlayer.activeSelf &&
                        !isEnterSpace &&
                       currHeight <= 50)
                    {
                        DroneCamera droneCam = Camera.main.GetComponent<DroneCamera>();
                        DroneMovement drones = this.GetComponent<DroneMovement>();
                        Rigidbody rd = this.GetComponent<Rigidbody>();
                        // The body is kinematic and the movement script is disabled while the
                        // position is set, so physics and drone input do not act on the teleport
                        // halfway through.
                        rd.isKinematic = true;
                        drones.enabled = false;
                        droneCam.ourDrone = null;
                        droneCam.pickedMyDrone = false;

                        if (isStart50MetersUIAnimaTip)
                        {
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Please fly drone 50 meters above the ground." });
                            currShow50MetersUIAnimaTipTime = 0;
                            isStart50MetersUIAnimaTip = false;
                        }
                        // The drone is placed at 51 m, one metre over the limit, so the next check
                        // (<= 50) does not fire again straight away.
                        transform.position = new Vector3(transform.position.x, hit.point.y + 51, transform.position.z);
                        // The camera is put back at the drone's offset so it does not lag behind
                        // the jump.
                        Camera.main.transform.position = transform.position + transform.forward * droneCam.positionBehindDrone.z + Vector3.up * droneCam.positionBehindDrone.y;
                        // Tilt, velocity and scroll state are cleared so the drone does not keep
                        // the momentum it had before the push.
                        drones.tiltAmountSideways = 0;
                        drones.tiltVelocitySideways = 0;
                        drones.tiltAmountForward = 0.0f;
                        drones.tiltVelocityForward = 0.0f;
                        droneCam.zScrollValue = 0f;
                        droneCam.yScrollValue = 0f;
                        droneCam.zScrollAmountSensitivityTemp = 0f;
                        droneCam.yScrollAmountSensitivityTemp = 0f;
                        // The camera and drone are reconnected only after all state has been
                        // reset.
                        droneCam.pickedMyDrone = true;
                        droneCam.ourDrone = this.gameObject;
                        drones.enabled = true;
                        rd.isKinematic = false;
                        droneCam.enabled = true;
                        rd.isKinematic = false;
                    }

                    //更新裁切面
                    if (currHeight >= 10000) currHeight = 9999.99f;   //显示最大值为9999.99米
                    string str = "<color=cyan>Player height=====" + currHeight.ToString("0.00") + "</color><color=white> m</color>";

                    //这样就有一个问题，假如空间太很大，然后你在空间飞行时，摄像机远裁切面的距离会越来越远，这就会导致畅游的空间被其他低分辨率的模型填充，这样就会有撕裂感，
                    //有些时候因为这些高空的低分辨率模型阻碍了上面高分辨率物体的显示
                    Camera.main.farClipPlane = farClipPlaneOffset + Math.Abs(currHeight) * 10;

                    // The height goes to the battle UI during a battle and to the main UI
                    // otherwise. Either UI may be closed, so both are null-checked.
                    if(!BattleMgr.Ins.isStartBattle)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().UpdatePlayerHeight(currHeight.ToString("0.00"));
                        }
                    }
                    else
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>() != null)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>().UpdatePlayerHeight(currHeight.ToString("0.00"));
                        }
                    }
                }
            }
            // The drop check runs once per arming. After maxdropDetectTime it picks a target and
            // disarms itself.
            if (isStartDropDetect)
            {
                currdropDetectTime += Time.deltaTime;
                if (currdropDetectTime >= maxdropDetectTime)
                {
                    targetPos = Vector3.zero;

                    // If dropDetectObj has fallen more than 0.3 m since the check started, the
                    // player moves to distIntervalPos. Otherwise the player moves to hitPointPos.
                    if (startDropDetectHeight - dropDetectObj.transform.position.y > 0.3f) targetPos = distIntervalPos;
                    else targetPos = hitPointPos;

                    isStartDropDetect = false;
                    currdropDetectTime = 0;
                    StartCoroutine(IEDelayMoveToTargetPos(targetPos));
                }
            }
        }
    }
    #endregion

    #region 获取空间
    void GetPlayerAroundSpacesDataCallBack(AroundSpacesId aroundSpacesId)
    {
        StartCoroutine(IECreatePlayerAroundSpaceObjs(aroundSpacesId));
    }
    #endregion 

    #region 火球攻击
#if false // FireballAttack is built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void FireballAttack(Vector3 hitInfoPoint)
    {
    }
#endif

    IEnumerator ClientFireballAttack(float delay, Vector3 hitPoint)
    {
        yield return new WaitForSeconds(delay);
    }
    #endregion

    #region 鼠标检测
    /// <summary>
    /// This stores the hit under the mouse in hitinfo for 鼠标响应 to read.
    /// </summary>
    void 实时鼠标射线检测()
    {
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitinfo);
    }

    void 鼠标响应()
    {
        if (Input.GetMouseButtonDown(0) && hitinfo.collider != null && hitinfo.collider.gameObject.tag.Equals("Chest"))
        {
            float distance = Vector3.Distance(this.transform.position, hitinfo.collider.gameObject.transform.position);
        }
    }
    #endregion

    #region 玩家状态同步
#if false // SwitchPlayerState and SendPlayerStateToClient are built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void SwitchPlayerState(string playerStateName)
    {
    }

    [ClientRpc]
    void SendPlayerStateToClient(string gameObjectName)
    {
    }
#endif
    #endregion

    #region 进入空间
    /// <summary>
    /// Entering a space only acts for the local player and only when the object carries a
    /// SpaceTemplate. It copies the space's template data and flags into LocalData before the UI
    /// reads them.
    /// </summary>
    public void PlayerEnterSpace(GameObject spaceObj)
    {
        if (!isLocalPlayer) return;
        var objInstance = spaceObj.transform.gameObject;
        SpaceTemplate spaceTemplate = null;
        if (objInstance.GetComponent<SpaceTemplate>() != null)
        {
            spaceTemplate = objInstance.GetComponent<SpaceTemplate>();
        }
        if (spaceTemplate == null) return;

        CmdSetEnterSpaceBool(true);                  //设置空间 已进入

        // Background music is paused so it does not overlap the space's own music, radio or video.
        AudioMgr.Ins.PauseBGM();

        LocalData.currEnterSpaceObj = objInstance;

        spaceTemplate.spaceLikesAndViews.isEnterSpace = true;
        spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Exit");
        spaceTemplate.ShowOrHideFoundAndStairs(true);

        LocalData.currTemplateData.customImg = spaceTemplate.templateData.customImg;
        LocalData.currTemplateData.art = spaceTemplate.templateData.art;
        LocalData.currTemplateData.picture = spaceTemplate.templateData.picture;
        LocalData.currTemplateData.spaceObj = spaceTemplate.templateData.spaceObj;
        LocalData.currTemplateData.eBookData = spaceTemplate.templateData.eBookData;

        LocalData.isSupportDonation = spaceTemplate.isSupportDonation;
        LocalData.isSupportTips = spaceTemplate.isSupportTips;
        LocalData.isSupportTicket = spaceTemplate.isSupportTicket;

        if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnBuyProduct != null)
        {
            if (getSpaceFilesInfo())
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnBuyProduct.gameObject.SetActive(true);
            }
        }

        if (spaceTemplate.isSupportTips)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().tipsObj.SetActive(true);
        }

        if (spaceTemplate.isSupportDonation)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().donationObj.SetActive(true);
        }

        #region 赌博
        try
        {
            // Opening the roulette UI is wrapped in try/catch, so a failure there is only logged
            // and the rest of entering the space still runs.
            if (spaceTemplate.gameType == 1)  //gameType == 1
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rouletteObj.SetActive(true);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UICarryChips);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UICarryChips);
            }
        }
        catch (Exception e)
        {
            Debugger.Log("Get gameType  error ! error:" + e.ToString());
        }
        #endregion
        LocalData.currSpaceId = spaceTemplate.spaceId;

        Debugger.Log("spaceTemplate.newSpaceData.userId.ToString()===========" + spaceTemplate.newSpaceData.userId.ToString());
        Debugger.Log("GameStart.CurrentUserId===========" + GameStart.CurrentUserId);
        // Owner tools are shown only when the space owner's id, as a string, equals the current
        // user id.
        if (!string.IsNullOrEmpty(spaceTemplate.newSpaceData.userId.ToString()))
        {
            if (spaceTemplate.newSpaceData.userId.ToString().Equals(GameStart.CurrentUserId))
            {
                LocalData.isCurrSpaceAdministrators = true;
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(true);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(true);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(true);
            }
            else
            {
                LocalData.isCurrSpaceAdministrators = false;
            }
        }

        // The AI talk button and allowed-time check appear only when the space contains at least
        // one AIPlayerCtrl.
        if (objInstance.GetComponentsInChildren<AIPlayerCtrl>().Length > 0)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAITalk.gameObject.SetActive(true);
            StartCoroutine(CheckUserAllowedTalkTime(spaceTemplate.spaceId));
        }
        // The search includes inactive objects because the intro screen is activated from the
        // button.
        var introScreen = objInstance.GetComponentInChildren<IntroScreen>(true);
        if (introScreen != null)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnZoomMeeting.gameObject.SetActive(true);
            // Old listeners are removed first, so entering spaces again does not stack handlers on
            // the same button.
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnZoomMeeting.onClick.RemoveAllListeners();
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnZoomMeeting.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                // A parent scaled below 1 is multiplied up by 100 before the screen is shown.
                if (introScreen.gameObject.transform.parent.localScale.x < 1)
                    introScreen.gameObject.transform.parent.localScale = introScreen.gameObject.transform.parent.localScale * 100;
                introScreen.gameObject.SetActive(true);
                // Each click toggles between a full-screen overlay and a world-space panel at
                // 0.004 scale that is attached to the main camera.
                if (introScreen.mainCanvas.renderMode == RenderMode.WorldSpace)
                {
                    introScreen.mainCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
                    var canvasScaler = introScreen.mainCanvas.GetComponent<CanvasScaler>();
                    canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
                    canvasScaler.matchWidthOrHeight = 0.4f;
                }
                else
                {
                    introScreen.mainCanvas.renderMode = RenderMode.WorldSpace;
                    introScreen.mainCanvas.worldCamera = Camera.main;
                    introScreen.mainCanvas.gameObject.transform.localPosition = Vector3.zero;
                    introScreen.mainCanvas.gameObject.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);
                }
            });
            if (LocalData.isCurrSpaceAdministrators)
            {
                introScreen.createBtnObj.SetActive(true);
                introScreen.inviteBtnObj.SetActive(true);
            }
            else
            {
                introScreen.createBtnObj.SetActive(false);
                introScreen.inviteBtnObj.SetActive(false);
            }
        }
        // Playback starts before the music, radio and view-count requests below.
        var objectCtrls = objInstance.GetComponentsInChildren<ObjectCtrl>();
        //先控制播放
        if (objectCtrls.Length > 0)
        {
            for (int i = 0; i < objectCtrls.Length; i++)
            {
                if (objectCtrls[i].objectType == ObjectType.Video)
                {
                    var videos = objectCtrls[i].GetComponentsInChildren<VideoPlayer>();
                    if (videos.Length > 0)
                        for (int j = 0; j < videos.Length; j++)
                            videos[j].Play();
                }

                #region Youtube视频控制
                else if (objectCtrls[i].objectType == ObjectType.YoutubeVideo)
                {
                    var ytbVideos = objectCtrls[i].GetComponentsInChildren<VideoPlayer>();
                    if (ytbVideos.Length > 0)
                    {
                        for (int j = 0; j < ytbVideos.Length; j++)
                        {
                            // An empty url means the YouTube source has not been resolved yet. It
                            // is prepared from the ObjectCtrl url, and any player that already has
                            // a url just resumes.
                            if (string.IsNullOrEmpty(ytbVideos[j].url))
                                ytbVideos[j].GetComponent<SimpleYoutubeVideo>().VideoPreparePlay(objectCtrls[i].url, EnterSpaceSearchVideoSuccessedCallBack);
                            else
                                ytbVideos[j].Play();
                        }
                    }
                }
                #endregion
            }
        }

        #region 设置 音乐空间
        if (spaceTemplate.isSupportPlayMusic)
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlaySpaceMusic, spaceTemplate.spaceId);
            Debugger.Log("music count==========" + spaceTemplate.templateData.musicModels.Count);
        }
        #endregion

        #region 设置 广播电台
        if (spaceTemplate.isSupportRadioStation)
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlaySpaceRadio, spaceTemplate.spaceId);
        }
        #endregion
        //和服务器同步进入次数
        ToolMgr.Ins.AddSpaceViews(spaceTemplate.spaceId, AddSpaceViewsCallBack);

        ToolMgr.Ins.PlayerIntoSpace(spaceTemplate.spaceId, PlayerIntoSpaceCallBack);

        #region 设置 语音会议
        if (spaceTemplate.isSupportVoiceConference)
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIVoiceConference, spaceTemplate.spaceId);
        }
        #endregion

        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSpaces.gameObject.SetActive(false);
        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSearchSpace.gameObject.SetActive(false);
        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(false);

        if (SingletonMono<UIMgr>.Ins.GetUI<UIMySpaces>() != null)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIMySpaces);
        }
        if (SingletonMono<UIMgr>.Ins.GetUI<UISearchSpace>() != null)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UISearchSpace);
        }

        // Spaces flagged to remove their portals keep their enter and exit objects as they are.
        if (!spaceTemplate.isNeedRemoveEnterObjsAndExitObjs)
        {
            spaceTemplate.ShowOrHideAllEnterObjs(false);
            spaceTemplate.ShowOrHideAllExitObjs(true);
        }

        CmdSetEnterSpaceBool(true);                  //设置空间 已进入
    }
    #endregion

    #region 进入离开 空间 处理

    /// <summary>
    /// Only the local player handles triggers. Tags are tested one after another, and the tag of
    /// the collider decides which branch runs.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!isLocalPlayer) return;
        Debugger.Log("OnTriggerEnter");
        if (other.tag == "Space")
        {
            Debugger.Log("OnTriggerEnter Space !");
            PlayerEnterSpace(other.gameObject);
        }
        if (other.tag == "Enter")
        {
            Debugger.Log("OnTriggerEnter Enter !");
            var enterOrExit = other.transform.parent.GetComponent<EnterOrExit>();
            // A portal moves the player only when it is marked as auto-enter. Otherwise the rest
            // of this handler is skipped.
            if (!enterOrExit.isAutoEnterSpace) return;

            transform.position = enterOrExit.spaceTemplate.playerEnterPointTf.transform.position;
          
            // The integral value is added only when the player passes an auto-enter portal.
            ToolMgr.Ins.AddIntegralValue("5");
        }

        if (other.tag == "Exit")
        {
            Debugger.Log("OnTriggerEnter Exit !");
            var enterOrExit = other.transform.parent.GetComponent<EnterOrExit>();
            if (!enterOrExit.isAutoEnterSpace) return;

            // The player is moved to the exit point before leaving, so the Space trigger's exit
            // does not run first at the old position.
            transform.position = enterOrExit.spaceTemplate.playerExitPointTf.transform.position;

            PlayerExitSpace(enterOrExit.spaceTemplate.gameObject);
        }

        #region 双开门
        if (other.tag == "Door")
        {
            // Which door animation plays depends on whether the player is currently inside a
            // space.
            if (!isEnterSpace)
            {
                var doorCtrls = other.transform.GetComponentsInChildren<DoorCtrl>();
                if (doorCtrls.Length > 0)
                {
                    for (int i = 0; i < doorCtrls.Length; i++)
                    {
                        doorCtrls[i].PlayEnterAnim();
                    }
                }
            }
            else
            {
                var doorCtrlsExit = other.transform.GetComponentsInChildren<DoorCtrl>();
                if (doorCtrlsExit.Length > 0)
                {
                    for (int i = 0; i < doorCtrlsExit.Length; i++)
                    {
                        doorCtrlsExit[i].PlayExitAnim();
                    }
                }
            }

        }
        #endregion

        #region 电梯
        if (other.tag == "Elevetor")
        {
            // The elevator object is stored so the elevator UI knows which elevator to drive. It
            // is cleared on trigger exit.
            LocalData.currEnterElevatorObj = other.transform.gameObject;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIElevatorControl);
        }
        #endregion

        #region 透明遮挡
        if (other.tag == "TranspOcclus")
        {
            Debugger.Log("OnTriggerEnter TranspOcclus !");
            // The terrain mesh collider is turned off so the player can pass through while inside
            // this volume. OnTriggerExit turns it back on.
            other.transform.parent.GetComponent<SpaceTemplate>().terrainToMeshObj.GetComponent<MeshCollider>().enabled = false;
            return;
        }
        #endregion

        Debugger.Log("OnTriggerEnter other !");
    }

    void OnTriggerStay(Collider other)
    {
        if (!isLocalPlayer) return;

    }

    /// <summary>
    /// Each tag branch returns, so at most one exit action runs per collider.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (!isLocalPlayer) return;


        if (other.tag == "Space")
        {
            Debugger.Log("OnTriggerExit Exit !");
            PlayerExitSpace(other.gameObject);

            return;
        }

        #region 双开门
        if (other.tag == "Door")
        {
            var doorCtrls = other.transform.GetComponentsInChildren<DoorCtrl>();
            if (doorCtrls.Length > 0)
            {
                for (int i = 0; i < doorCtrls.Length; i++)
                {
                    doorCtrls[i].PlayCloseDoorAnim();
                }
            }
            return;
        }
        #endregion

        #region 电梯
        if (other.tag == "Elevetor")
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIElevatorControl);
            LocalData.currEnterElevatorObj = null;
            return;
        }
        #endregion

        #region 透明遮挡
        if (other.tag == "TranspOcclus")
        {
            // This turns back on the terrain collider that was disabled on entry.
            other.transform.parent.GetComponent<SpaceTemplate>().terrainToMeshObj.GetComponent<MeshCollider>().enabled = true;
        }
        #endregion
    }
    #endregion

}
