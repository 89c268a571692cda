/*
 * Handles the local player's per-frame input and the visibility of nearby space objects for a
 * networked Mirror player. UpdatePlayerCtrl runs on every player instance, but after pinning the
 * run model and turning the name tag toward the camera it returns early for remote players and
 * while loading. For the local player it maps F, G, H, Y and U to movement-mode switches, and
 * treats a quick second left click as a request to move toward, drop a detector at, or sit at the
 * clicked point. Each interaction writes its locks into LocalData and mirrors them to the server
 * through the Cmd* calls. Sitting down and standing up hand control back only in the completion
 * callback of a DOTween camera move.
 */
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Battlehub.RTCommon;
using DG.Tweening;
using MS;
using Cysharp.Threading.Tasks;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region 实时判断玩家是否被遮挡

    /// <summary>
    /// Shows or hides each object in LocalData.allAroundSpacesDict every time it is called. An
    /// object in front of the camera stays active up to 10000 units away. An object behind the
    /// camera stays active only while the player is inside its SpaceTemplate radius scaled by
    /// localScale.x. Any other object behind the camera is hidden.
    /// </summary>
    void RealTimeShowOrHidePlayerAroundObjs()
    {
        // Nothing is toggled while loading, so objects keep whatever active state they already
        // had.
        if (isLoading)
        {
            return;
        }

        // In Mapbox mode the nearby-space objects are left untouched.
        if (GameStart.isMapbox)
        {
            return;
        }

        if (LocalData.allAroundSpacesDict.Count > 0)
        {

            foreach (var keyValue in LocalData.allAroundSpacesDict)
            {
                GameObject aroundObj = keyValue.Value;
                // Entries whose object has been destroyed are skipped rather than removed from the
                // dictionary.
                if (aroundObj != null)
                {
                    // IsModelInView only checks which side of the camera the object is on, so an
                    // object far off to the side of the screen still counts as in view.
                    if (IsModelInView(aroundObj.transform))
                    {
                        if (Vector3.Distance(aroundObj.transform.position, this.transform.position) > 10000)
                        {
                            aroundObj.SetActive(false);
                        }
                        else
                        {
                            aroundObj.SetActive(true);
                        }
                    }
                    else if (aroundObj.GetComponent<SpaceTemplate>() != null)
                    {
                        // Example: centerToEdgeLength 50 and localScale.x 2 give a 100-unit
                        // threshold. A player 120 units from the space's origin then hides it, and
                        // one 80 units away keeps it shown. Only the x scale is used, even for
                        // non-uniform scales.
                        float radius = aroundObj.GetComponent<SpaceTemplate>().centerToEdgeLength;
                        if (Vector3.Distance(aroundObj.transform.position, this.transform.position) > (radius * aroundObj.transform.localScale.x))
                        {
                            aroundObj.SetActive(false);
                        }
                        else
                        {
                            aroundObj.SetActive(true);
                        }
                    }
                    else
                    {
                        // An object behind the camera with no SpaceTemplate has no radius to test
                        // against, so it is always hidden.
                        aroundObj.SetActive(false);
                    }

                }
            }


        }
    }

    #endregion


    void Start50MetersUIAnimaTip()
    {
        // While loading this returns at once; past that check the method does nothing.
        if (isLoading)
        {
            return;
        }


    }

    public void ResetDetect50MetersTime()
    {
        // Puts the three 50-meter tip fields back to fixed starting values: interval -5, tip time
        // 10, and the tip marked as not started.
        currAdjustPosTimeInterv = -5;
        currShow50MetersUIAnimaTipTime = 10;
        isStart50MetersUIAnimaTip = false;
    }

    public bool IsModelInView(Transform target)
    {
        // Uses the main camera's world position. If the target sits exactly on the camera, the
        // direction normalizes to zero, the dot product is 0, and the method returns false.
        Vector3 dirCameraToModel = (target.position - Camera.main.transform.position).normalized;

        // A positive dot product means the angle between the camera's forward vector and the
        // target is under 90 degrees. Example: a target straight ahead gives 1 (true); one
        // directly behind gives -1 (false); one exactly to the side gives 0 (false).
        if (Vector3.Dot(Camera.main.transform.forward, dirCameraToModel) > 0)
        {

            return true;
        }

        return false;
    }

    // MirrorPlayer.PlayerControlUpdate.cs's part of Update (the Update in MirrorPlayer.MovementAndMotionSync.cs calls it first).
    void UpdatePlayerCtrl()
    {
        // Each frame the walking model is snapped back onto the player root at 0.8 scale, so any
        // offset or rotation picked up by the model itself is discarded while NetPlayerControl is
        // active.
        if (currentRunPlayer != null && currentRunPlayer.activeSelf && GetComponent<NetPlayerControl>().enabled)
        {
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 0.8f;
        }

        // This runs for remote players too, before the local-player check, so the tag is aimed at
        // this client's camera even on the frame it gets hidden.
        playerNameTf.transform.LookAt(Camera.main.transform.position);


        // Remote instances stop here. Everything below reads this client's keyboard and mouse and
        // must only drive the local player.
        if (this.isLocalPlayer == false)
        {
            playerNameTf.gameObject.SetActive(false);
            return;
        }


        // This runs before the loading check, so name-tag visibility keeps updating during
        // loading.
        ShowOrHidePlayerNameObj();    //显示隐藏玩家名称Tip面板


        // While loading, no mode switching, clicking or stand-up input is processed.
        if (isLoading)
        {
            return;
        }


        #region 角色状态切换

        // Mode keys work only when switching is allowed and a BattleMgr exists with no battle
        // started. If BattleMgr.Ins is null, all five keys are ignored.
        if (isCanSwitchPlayerState && BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle == false)
        {
            // The keys form an else-if chain, so only one mode switch is handled per frame,
            // checked in the order F, G, H, Y, U.
            if (Input.GetKeyDown(KeyCode.F))
            {
                Debugger.Log("MirrorPlayer  Update  ==========================================================================================  F");
                if (isOtherInterac == false && isCanCtrlUser)
                {
                    // F is refused when the current state object is hidden, unless that object is
                    // the fly model itself. The return leaves UpdatePlayerCtrl entirely, so click
                    // handling is also skipped that frame.
                    if (currPlayerStateObj.activeSelf == false && currPlayerStateObj != currentFlyPlayer)
                    {
                        return;
                    }
                    SwitchToFlyMode();

                }
            }
            else if (Input.GetKeyDown(KeyCode.G))
            {
                Debugger.Log("MirrorPlayer  Update ==========================================================================================  G");
                if (isOtherInterac == false && isCanCtrlUser)
                {
                    // Same guard as for F, but the exception is the walk model.
                    if (currPlayerStateObj.activeSelf == false && currPlayerStateObj != currentRunPlayer)
                    {
                        return;
                    }
                    SwitchToWalkMode();

                }
            }
            else if (Input.GetKeyDown(KeyCode.H))
            {
                if (isOtherInterac == false && isCanCtrlUser)
                {
                    // The helicopter switch has no state-object guard; only the interaction and
                    // control flags are checked.
                    SwitchToDriveHelicopter();

                }
            }
            else if (Input.GetKeyDown(KeyCode.Y))
            {
                if (isOtherInterac == false && isCanCtrlUser)
                {
                    SwitchToDriveCar(playerVehicleController.currCarName);  //默认首次SwitchToDriveCar这里是spawn调用的UpdateCurrCarForNetPlayAsset，点击后可以再切换

                }
            }
            else if (Input.GetKeyDown(KeyCode.U))
            {
                if (isOtherInterac == false && isCanCtrlUser)
                {
                    // Same guard as for F, with the warjet as the exception.
                    if (currPlayerStateObj.activeSelf == false && currPlayerStateObj != currentDriveWarjet)
                    {
                        return;
                    }
                    SwitchToDriveWarjet(playerVehicleController.currAirplaneName);

                }
            }

        }

        #endregion






        #region 双击鼠标左键激活空间物体

        // Inside a space, a double click can also seat the player, a single click can open an
        // e-book, and movement keys stand a seated player up. Outside, only the terrain and object
        // moves are available.
        if (isEnterSpace)
        {

            #region 在空间中移动时双击鼠标左键激活某个物体

            if (Input.GetMouseButtonDown(0))
            {
                // While an interaction is running, isCanDoubleClick is false, so clicks neither
                // count toward a double click nor update lastClickTime.
                if (isCanDoubleClick)
                {
                    // A click counts as a double click when it comes within timeInterval seconds
                    // of the last recorded click. Example: with timeInterval 0.3, clicks at 10.0 s
                    // and 10.2 s trigger it, while 10.0 s and 10.5 s do not. Real time is used, so
                    // time scale does not affect this.
                    if ((Time.realtimeSinceStartup - lastClickTime) < timeInterval)
                    {
                        Debugger.Log("Double click");
                        // Clicks that land on UI are ignored and do not reset lastClickTime.
                        if (ToolMgr.Ins.WhetherSelectedUI())
                        {
                            return;
                        }

                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // Only layer 19 is tested first. A hit there takes priority over the
                        // object layers and the sit check below, because this branch ends with a
                        // return.
                        LayerMask LTerrainMask = 1 << 19;
                        if (Physics.Raycast(ray, out RaycastHit terrainHit, float.PositiveInfinity, LTerrainMask))
                        {
                            hitPointPos = terrainHit.point;

                            // Points more than 5000 units from the player are ignored, and the
                            // return again skips updating lastClickTime.
                            if (Vector3.Distance(this.transform.position, hitPointPos) > 5000)
                            {
                                return;
                            }

                            // Each lock is written locally in LocalData and also sent to the
                            // server through the matching Cmd call, so other clients see the same
                            // flags.
                            LocalData.isCanDoubleClick = false;
                            LocalData.isOtherInterac = true;
                            LocalData.isCanCtrlUser = false;
                            CmdSetCanCtrlUserBool(false);
                            CmdSetOtherInteracBool(true);
                            CmdSetCanDoubleClickBool(false);

                            // Gravity is switched off before the camera controllers are released,
                            // so the player does not fall while input is locked.
                            rigidbody.useGravity = false;

                            // Only the camera controller for the active mode is released. The
                            // drone camera is unlinked from its drone rather than disabled.
                            if (currentFlyPlayer.activeSelf)
                            {
                                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                            }
                            if (currentRunPlayer.activeSelf)
                            {
                                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                            }
                            if (currentDriveCar.activeSelf)
                            {
                                Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
                            }

                            // Records the camera's current pose as a child of the player, so the
                            // camera's position and rotation relative to the player are kept with
                            // it.
                            GameObject ChildPointObj = new GameObject("Child Point");
                            ChildPointObj.transform.parent = this.transform;
                            ChildPointObj.transform.localScale = Vector3.one;
                            ChildPointObj.transform.position = Camera.main.transform.position;
                            ChildPointObj.transform.eulerAngles = Camera.main.transform.eulerAngles;

                            return;
                        }

                        // This ray is built the same way as the first ray, from the same mouse
                        // position.
                        Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // Layers 3, 17, 18 and 23 are the clickable surfaces for moving. A hit
                        // here sets the locks, but execution continues into the sit check below.
                        LayerMask LMask = (1 << 3) | (1 << 17) | (1 << 18) | (1 << 23);
                        if (Physics.Raycast(ray1, out RaycastHit raycastHit, float.PositiveInfinity, LMask))
                        {
                            Debugger.Log("Double click " + raycastHit.collider.name);
                            hitPointPos = raycastHit.point;
                            if (Vector3.Distance(this.transform.position, hitPointPos) > 5000)
                            {
                                return;
                            }
                            LocalData.isCanDoubleClick = false;
                            LocalData.isOtherInterac = true;
                            LocalData.isCanCtrlUser = false;
                            CmdSetCanCtrlUserBool(false);
                            CmdSetOtherInteracBool(true);
                            CmdSetCanDoubleClickBool(false);

                            // The drone overlook button is disabled for the duration of the move,
                            // if the main UI has one.
                            Button btnDroneOverlook = MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                            if (btnDroneOverlook != null)
                            {
                                btnDroneOverlook.interactable = false;
                            }

                            // The player body is made kinematic and text input is turned off, so
                            // neither physics nor typing moves the player during the interaction.
                            rigidbody.isKinematic = true;
                            UIMgr.Ins.SetActiveInputFields(false);

                            {
                                string key = "DropDetect";
                                // The drop detector is created once from the preloaded
                                // "DropDetect" asset and reused afterwards. A reused one is made
                                // kinematic first so it can be repositioned without physics acting
                                // on it.
                                if (dropDetectObj == null)
                                {
                                    dropDetectObj = Object.Instantiate(AssetMgr.Ins.assetObjsDict[key] as GameObject);
                                    dropDetectObj.name = key;
                                }
                                else
                                {
                                    dropDetectObj.GetComponent<Rigidbody>().isKinematic = true;
                                }

                                float lenInterv = 0.1f;
                                Vector3 dir = (this.transform.position - raycastHit.point).normalized;
                                // The detector is placed 0.1 units in front of the hit point,
                                // toward the player. Example: player at (0,0,10) and hit at
                                // (0,0,0) give dir (0,0,1), targetPos (0,0,0.1), and
                                // distIntervalPos (0,0,distIntervalOffset).
                                Vector3 targetPos = dir * lenInterv + raycastHit.point;
                                distIntervalPos = dir * distIntervalOffset + raycastHit.point;


                                dropDetectObj.transform.position = targetPos;
                                // The detector's starting height is stored before it is released
                                // to physics, so how far it drops can be measured against it.
                                startDropDetectHeight = targetPos.y;

                                // Making the detector non-kinematic only after it is moved means
                                // it starts simulating from targetPos.
                                dropDetectObj.GetComponent<Rigidbody>().isKinematic = false;

                                isStartDropDetect = true;

                            }
                        }

                        // Fly mode cannot sit, so the sit check below is skipped. Any move started
                        // by the object hit above still goes ahead.
                        if (currentFlyPlayer.activeSelf)
                        {
                            return;
                        }

                        #region ... 发射一条射线检测是否有坐下的点


                        // The sit check reuses the first ray and tests layers 3 and 21; only
                        // colliders tagged "Sit" are acted on.
                        LayerMask LMask3 = (1 << 3) | (1 << 21);

                        if (Physics.Raycast(ray, out RaycastHit raycastHit3, float.PositiveInfinity, LMask3))
                        {
                            if (raycastHit3.collider.tag == "Sit")
                            {
                                // Any dance animation still playing is switched off before
                                // sitting, and the dance flag is cleared locally and on the
                                // server.
                                if (MS.UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null)
                                {
                                    string lastDanceAnimName = MS.UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;
                                    if (string.IsNullOrEmpty(lastDanceAnimName) == false)
                                    {
                                        GetComponent<NetworkAnimator>().animator.SetBool(lastDanceAnimName, false);
                                    }

                                }

                                LocalData.isPlayDanceAnim = false;
                                CmdSetPlayDanceAnimBool(false);

                                // Sit points are hidden by scaling them to zero. The previously
                                // chosen point is restored to full size before the new one is
                                // hidden.
                                if (currSitPointObj != null)
                                {
                                    currSitPointObj.transform.localScale = Vector3.one;
                                }
                                currSitPointObj = raycastHit3.collider.gameObject;
                                currSitPointObj.transform.localScale = Vector3.zero;



                                // The server is told the new state and the seat position before
                                // the local transforms are moved.
                                CmdSetPlayerState("Sit");
                                CmdSetPlayerSitPos(raycastHit3.collider.transform.position);



                                rigidbody.isKinematic = true;
                                // Movement input, physics and the player's collider stay off for
                                // the whole time the player is seated. Only the stand-up
                                // completion below turns them back on.
                                GetComponent<NetPlayerControl>().enabled = false;
                                UIMgr.Ins.SetActiveInputFields(false);

                                LocalData.isOtherInterac = true;
                                LocalData.isCanCtrlUser = false;
                                CmdSetOtherInteracBool(true);
                                CmdSetCanCtrlUserBool(false);

                                CmdShowOrHideCurrSitPoint(false);//隐藏坐下选择的点物体

                                LocalData.isCanDoubleClick = false;
                                CmdSetCanDoubleClickBool(false);

                                currSitPointObj = raycastHit3.collider.gameObject;

                                // The player's collider stays disabled until the stand-up tween
                                // completes.
                                this.GetComponent<Collider>().enabled = false;

                                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                                // The player takes the sit point's facing, so the sit animation
                                // plays aligned with the seat.
                                this.transform.eulerAngles = currSitPointObj.transform.eulerAngles;

                                // Tool Point is created once at the scene root with a single Child
                                // Point. It is reused by every later sit and stand-up.
                                if (toolPointObj == null)
                                {
                                    toolPointObj = new GameObject("Tool Point");
                                    toolPointObj.transform.parent = null;


                                    if (toolPointObj.transform.childCount == 0)
                                    {
                                        GameObject ChildPointObj = new GameObject("Child Point");
                                        ChildPointObj.transform.parent = toolPointObj.transform;
                                        ChildPointObj.transform.localScale = Vector3.one;
                                        ChildPointObj.transform.localPosition = Vector3.zero;
                                        ChildPointObj.transform.localEulerAngles = Vector3.zero;
                                    }
                                }

                                toolPointObj.transform.position = this.transform.position;
                                // Tool Point goes to the player and Child Point to the camera, so
                                // Child Point's local offset equals the camera's offset from the
                                // player.
                                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;




                                this.transform.position = currSitPointObj.transform.position;
                                // Moving the player and Tool Point to the seat carries the camera
                                // offset along. Example: player at (0,0,0), camera at (0,2,-4) and
                                // seat at (5,0,5) put the camera target at (5,2,1).
                                toolPointObj.transform.position = currSitPointObj.transform.position;

                                PlaySitAnim();

                                // The camera aims 1.3 units above the player's origin.
                                Vector3 targetLookAtPos = Vector3.up * 1.3f;

                                // The move lasts 1 s and the look-at 1.2 s, so the completion
                                // callback fires after the camera has arrived.
                                Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1).SetEase(Ease.InOutCubic);
                                Camera.main.transform.DODynamicLookAt(this.transform.position + targetLookAtPos, 1.2f).OnComplete(() =>
                                {

                                    // When the tween completes, the camera orbit and double-click
                                    // come back and isSitDown is set. Movement control stays
                                    // locked until the player stands up.
                                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;

                                    LocalData.isCanDoubleClick = true;
                                    CmdSetCanDoubleClickBool(true);

                                    LocalData.isSitDown = true;
                                    CmdSetSitDownBool(true);

                                    UIMgr.Ins.SetActiveInputFields(true);

                                });
                            }

                        }

                        #endregion

                    }

                    // Only clicks that do not leave early update lastClickTime, which is the
                    // reference time for the next double click.
                    lastClickTime = Time.realtimeSinceStartup;
                }




                #region ... 发射一条射线检测是否有物体  电子书

                // This e-book ray runs on every accepted left click inside a space, single or
                // double, as long as nothing above returned earlier.
                Ray ray4 = Camera.main.ScreenPointToRay(Input.mousePosition);

                LayerMask LMask4 = 1 << (int)LayerID.ClickableObject;
                if (Physics.Raycast(ray4, out RaycastHit raycastHit4, float.PositiveInfinity, LMask4))
                {
                    Debugger.Log("raycastHit.collider.tag=====" + raycastHit4.collider.tag);
                    Debugger.Log("raycastHit.collider.name=====" + raycastHit4.collider.name);
                    // Only colliders whose name contains "EBookPrefab" are handled. objCtrl is
                    // read without a null check, so such a collider must carry ObjectCtrl.
                    if (raycastHit4.collider.name.Contains("EBookPrefab"))
                    {
                        ObjectCtrl objCtrl = raycastHit4.collider.GetComponent<ObjectCtrl>();
                        ExposeToEditor editor = raycastHit4.collider.GetComponent<ExposeToEditor>();
                        // EBook and ArtEBook types open the e-book control panel for this fileID.
                        // Other types only have their transform handles turned off.
                        if (objCtrl.objectType == ObjectType.EBook || objCtrl.objectType == ObjectType.ArtEBook)
                        {
                            Debugger.Log("raycastHit.collider.name=====" + raycastHit4.collider.name);
                            Debugger.Log("OnMouseDown: " + gameObject.name);
                            Debugger.Log("OnMouseDown objectType: " + objCtrl.objectType.ToString());
                            Debugger.Log("OnMouseDown isDeployed: " + BookConstants.isDeployedOfEBook.ToString());
                            Debugger.Log("OnMouseDown isDeployedOfEBookFlag: " + BookConstants.isDeployedOfEBookFlag.ToString());
                            Debugger.Log("OnMouseDown url: " + objCtrl.url);
                            Debugger.Log("OnMouseDown obj.fileID: " + objCtrl.fileID);
                            Debugger.Log("OnMouseDown LocalData.currSpaceId: " + LocalData.currSpaceId);
                            Debugger.Log("OnMouseDown GameStart.CurrentUserId: " + GameStart.CurrentUserId);
                            Debugger.Log("OnMouseDown LocalData.currNewSpaceData.userId: " + LocalData.currNewSpaceData?.userId);

                            Debugger.Log("OnMouseDown fileID: " + objCtrl.fileID + "  弹出3D方向键");

                            AudioMgr.Ins.PlayClickAudio("Click", false);
                            UIMgr.Ins.Open2DUI(UIType.UIEBookControl, objCtrl.fileID);

                            // Both branches set CanTransform to false whenever ExposeToEditor is
                            // present, so clicking an e-book object does not leave it movable in
                            // the editor.
                            if (editor != null)
                            {
                                editor.CanTransform = false;
                                Debugger.Log("OnMouseDown 点击电子书时，屏蔽掉弹出3D方向键");
                            }
                            else
                            {
                                Debugger.Log("OnMouseDown 点击电子书时，弹出3D方向键");
                            }
                        }
                        else
                        {
                            Debugger.Log("OnMouseDown fileID: " + objCtrl.fileID + "  未弹出电子书时");

                            if (editor != null)
                            {
                                editor.CanTransform = false;
                                Debugger.Log("OnMouseDown isDeployed  点击电子书时，屏蔽掉弹出3D方向键");
                            }
                            else
                            {
                                Debugger.Log("OnMouseDown isDeployed，弹出3D方向键");
                            }
                        }
                    }
                }
                #endregion
            }

            #endregion




            #region 上下左右移动取消玩家坐姿

            // Any movement key or Space stands up a seated player, inside a space only. GetKeyDown
            // reacts only on the frame the key is pressed.
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Space))
            {
                Debugger.Log("MirrorPlayer  Update ==========================================================================================  " + Input.GetKeyDown(KeyCode.W));
                if (isSitDown)
                {
                    // The server is told the player is standing and the sit point is shown again
                    // for everyone, before the local camera move starts.
                    CmdSetPlayerState("Stand");

                    CmdShowOrHideCurrSitPoint(true);//显示坐下选择的点物体

                    StopSitAnim();

                    // Camera controllers and input fields stay off until the stand-up tween
                    // completes, so the camera tween is not overridden.
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;


                    UIMgr.Ins.SetActiveInputFields(false);

                    if (toolPointObj == null)
                    {
                        toolPointObj = new GameObject("Tool Point");
                        toolPointObj.transform.parent = null;

                        if (toolPointObj.transform.childCount == 0)
                        {
                            GameObject ChildPointObj = new GameObject("Child Point");
                            ChildPointObj.transform.parent = toolPointObj.transform;
                            ChildPointObj.transform.localScale = Vector3.one;
                            ChildPointObj.transform.localPosition = Vector3.zero;
                            ChildPointObj.transform.localEulerAngles = Vector3.zero;
                        }
                    }

                    toolPointObj.transform.position = this.transform.position;
                    toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;


                    // The player and Tool Point move to the stand position given by the sit
                    // point's SitPointCtrl, so the camera keeps the same offset it had while
                    // seated.
                    this.transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                    toolPointObj.transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();

                    Vector3 targetLookAtPos = Vector3.up * 1.3f;

                    // The stand-up tweens are shorter than the sit-down ones: 0.4 s to move and
                    // 0.5 s to look.
                    Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 0.4f);
                    Camera.main.transform.DODynamicLookAt(this.transform.position + targetLookAtPos, 0.5f).OnComplete(() =>
                    {
                        // All the locks set when sitting are released here, in the reverse role:
                        // physics, collider, control flags, sit point size, isSitDown, camera and
                        // movement input.
                        rigidbody.isKinematic = false;
                        GetComponent<Collider>().enabled = true;

                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        CmdSetOtherInteracBool(false);
                        CmdSetCanCtrlUserBool(true);

                        currSitPointObj.transform.localScale = Vector3.one;
                        // Clearing currSitPointObj means the next sit will not resize this point
                        // again.
                        currSitPointObj = null;

                        LocalData.isSitDown = false;
                        CmdSetSitDownBool(false);

                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                        GetComponent<NetPlayerControl>().enabled = true;

                        UIMgr.Ins.SetActiveInputFields(true);

                    });

                    // Returning after starting the stand-up stops any further handling this frame.
                    return;

                }

            }

            #endregion

        #endregion
        }
        else
        {
            // Outside a space, a double click only moves the player: no sitting and no e-book
            // clicks.
            if (Input.GetMouseButtonDown(0))
            {
                if (isCanDoubleClick)
                {
                    if ((Time.realtimeSinceStartup - lastClickTime) < timeInterval)
                    {
                        // If the current state object is hidden, the double click is ignored
                        // without updating lastClickTime.
                        if (currPlayerStateObj.activeSelf == false)
                        {
                            return;
                        }
                        Debugger.Log("Double click");
                        // Double-click moves are refused while flying the warjet or the
                        // helicopter.
                        if (currentDriveWarjet.activeSelf || currentDriveHelicopter.activeSelf)
                        {
                            return;
                        }

                        if (ToolMgr.Ins.WhetherSelectedUI())
                        {
                            return;
                        }

                        #region 检测地形，无碰撞

                        {
                            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                            // As inside a space, a hit on layer 19 takes priority and returns
                            // before the object-layer ray is tried.
                            LayerMask TerrainMask = 1 << 19;


                            if (Physics.Raycast(ray, out RaycastHit terrainHit, float.PositiveInfinity, TerrainMask))
                            {
                                Debugger.Log("Double click " + terrainHit.collider.name);
                                hitPointPos = terrainHit.point;

                                if (Vector3.Distance(this.transform.position, hitPointPos) > 5000)
                                {
                                    return;
                                }

                                LocalData.isCanDoubleClick = false;
                                LocalData.isOtherInterac = true;
                                LocalData.isCanCtrlUser = false;
                                CmdSetCanCtrlUserBool(false);
                                CmdSetOtherInteracBool(true);
                                CmdSetCanDoubleClickBool(false);

                                // Unlike the in-space terrain path, this path also disables the
                                // drone overlook button.
                                Button btnDroneOverlook = MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                                if (btnDroneOverlook != null)
                                {
                                    btnDroneOverlook.interactable = false;
                                }

                                rigidbody.useGravity = false;

                                if (currentFlyPlayer.activeSelf)
                                {
                                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                    Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                                }
                                if (currentRunPlayer.activeSelf)
                                {
                                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                                }
                                if (currentDriveCar.activeSelf)
                                {
                                    Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
                                }

                                // The camera pose is recorded as a child of the player, the same
                                // way as in the in-space terrain path.
                                GameObject ChildPointObj = new GameObject("Child Point");
                                ChildPointObj.transform.parent = this.transform;
                                ChildPointObj.transform.localScale = Vector3.one;
                                ChildPointObj.transform.position = Camera.main.transform.position;
                                ChildPointObj.transform.eulerAngles = Camera.main.transform.eulerAngles;

                                return;
                            }
                        }



                        #endregion


                        #region 有碰撞检测的，不包括地形

                        Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // Same object layers and drop-detector setup as inside a space, but
                        // nothing runs after it, so there is no sit check here.
                        LayerMask LMask = (1 << 3) | (1 << 17) | (1 << 18) | (1 << 23);
                        if (Physics.Raycast(ray1, out RaycastHit raycastHit, float.PositiveInfinity, LMask))
                        {
                            Debugger.Log("Double click " + raycastHit.collider.name);
                            hitPointPos = raycastHit.point;
                            if (Vector3.Distance(this.transform.position, hitPointPos) > 5000)
                            {
                                return;
                            }
                            LocalData.isCanDoubleClick = false;
                            LocalData.isOtherInterac = true;
                            LocalData.isCanCtrlUser = false;
                            CmdSetCanCtrlUserBool(false);
                            CmdSetOtherInteracBool(true);
                            CmdSetCanDoubleClickBool(false);

                            Button btnDroneOverlook = MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                            if (btnDroneOverlook != null)
                            {
                                btnDroneOverlook.interactable = false;
                            }

                            rigidbody.isKinematic = true;
                            UIMgr.Ins.SetActiveInputFields(false);

                            {
                                string key = "DropDetect";
                                if (dropDetectObj == null)
                                {
                                    dropDetectObj = Object.Instantiate(AssetMgr.Ins.assetObjsDict[key] as GameObject);
                                    dropDetectObj.name = key;
                                }
                                else
                                {
                                    dropDetectObj.GetComponent<Rigidbody>().isKinematic = true;
                                }

                                float lenInterv = 0.1f;
                                Vector3 dir = (this.transform.position - raycastHit.point).normalized;
                                Vector3 targetPos = dir * lenInterv + raycastHit.point;
                                distIntervalPos = dir * distIntervalOffset + raycastHit.point;


                                dropDetectObj.transform.position = targetPos;
                                startDropDetectHeight = targetPos.y;

                                dropDetectObj.GetComponent<Rigidbody>().isKinematic = false;

                                isStartDropDetect = true;

                            }
                        }
                        #endregion




                    }

                    // lastClickTime is only updated while double-click is enabled, matching the
                    // in-space branch.
                    lastClickTime = Time.realtimeSinceStartup;
                }
            }
        }

    }

    void DoubleClickEnterOrExitObj()
    {
    }
}
