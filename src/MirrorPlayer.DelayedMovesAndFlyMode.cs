/*
 * Moves the local player and the main camera to a picked point, then gives control back, and also
 * switches the player into its drone form. IEDelayMoveToTargetPos checks which child form is
 * active (drone, car or runner) and sets the shared targetPos, lookAtOffset and look target from
 * it. A runner whose target is 200 units or more away is lifted, animated and tweened over
 * flyTime, while IEDelayStopFlying brings the camera in and restores control near the end. Every
 * other case teleports at once and only the camera is tweened. All paths end the same way: they
 * clear the LocalData interaction flags, mirror them to the server through the Cmd methods,
 * re-enable btnDroneOverlook and save the lon/lat/height prefs. The two Enter/Exit coroutines fly
 * the camera to a "Child Point" child of this object and then destroy it.
 */
using System.Collections;
using Mirror;
using UnityEngine;
using DG.Tweening;
using ThirdPersonCamera;
using UnityEngine.UI;
using MS;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Waits 0.3 s, then tweens the camera over 1 s to the position and rotation of this object's
    /// own "Child Point" child. Only the move uses easeType; the rotation uses the default ease.
    /// The completion callback then restores control for whichever form is active.
    /// </summary>
    IEnumerator IEDelayMoveToEnterTargetPos()
    {
        yield return new WaitForSeconds(0.3f);
        // Find returns null when this object has no "Child Point" child, and the next line then
        // throws on childPoint.eulerAngles.
        Transform childPoint = transform.Find("Child Point");
        Camera.main.transform.DORotate(childPoint.eulerAngles, 1f);
        Camera.main.transform.DOMove(childPoint.position, 1f).SetEase(easeType).OnComplete(() =>
        {
            if (currentFlyPlayer.activeSelf)
            {
                // Keeps the camera's current yaw and roll but replaces its pitch with the
                // DroneCamera's currDroneCamRotateX, so the drone camera takes over without a
                // pitch jump.
                var targetRotateValue = new Vector3(Camera.main.GetComponent<DroneCamera>().currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                Camera.main.transform.DORotate(targetRotateValue, 0.3f).OnComplete(() =>
                {
                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                    Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                    rigidbody.useGravity = true;
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    CmdSetOtherInteracBool(false);
                    CmdSetCanCtrlUserBool(true);
                    CmdSetCanDoubleClickBool(true);
                    LocalData.isCanDoubleClick = true;
                    var btnDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                    if (btnDroneOverlook != null)
                    {
                        btnDroneOverlook.interactable = true;
                    }
                    // 保存当前精纬度坐标
                    SaveLonLatHeightPrefs();

                    // The marker is used up here, so the next run of this coroutine needs a new
                    // "Child Point" under this transform.
                    Destroy(childPoint.gameObject);
                    SwitchToWalkMode();
                });
                // The drone branch finishes inside its own nested callback after the extra 0.3 s
                // rotation. Returning here keeps the shared restore steps below from running a
                // second time, and too early.
                return;
            }
            else if (currentRunPlayer.activeSelf)
            {
                Camera.main.GetComponent<CameraController>().enabled = true;
                Camera.main.GetComponent<FreeForm>().enabled = true;
            }
            // This is a separate if, not an else-if, so the car check also runs after the runner
            // branch.
            if (currentDriveCar.activeSelf)
            {
                Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
            }
            rigidbody.useGravity = true;
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            CmdSetOtherInteracBool(false);
            CmdSetCanCtrlUserBool(true);
            CmdSetCanDoubleClickBool(true);
            LocalData.isCanDoubleClick = true;
            var btnDroneOverlook1 = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
            if (btnDroneOverlook1 != null)
            {
                btnDroneOverlook1.interactable = true;
            }
            // 保存当前精纬度坐标
            SaveLonLatHeightPrefs();
            // Runner and car paths remove the marker at once, since they have no follow-up tween.
            Destroy(childPoint.gameObject);
        });
    }

    /// <summary>
    /// Same camera flight as IEDelayMoveToEnterTargetPos, with two differences. The drone path does
    /// not call SwitchToWalkMode. The runner path calls SwitchToFlyMode instead of re-enabling the
    /// orbit cameras.
    /// </summary>
    IEnumerator IEDelayMoveToExitTargetPos()
    {
        yield return new WaitForSeconds(0.3f);
        Transform childPoint = transform.Find("Child Point");
        Camera.main.transform.DORotate(childPoint.eulerAngles, 1f);
        Camera.main.transform.DOMove(childPoint.position, 1f).SetEase(easeType).OnComplete(() =>
        {
            if (currentFlyPlayer.activeSelf)
            {
                var targetRotateValue = new Vector3(Camera.main.GetComponent<DroneCamera>().currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                Camera.main.transform.DORotate(targetRotateValue, 0.3f).OnComplete(() =>
                {
                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                    Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                    rigidbody.useGravity = true;
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    CmdSetOtherInteracBool(false);
                    CmdSetCanCtrlUserBool(true);
                    CmdSetCanDoubleClickBool(true);
                    LocalData.isCanDoubleClick = true;
                    var btnDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                    if (btnDroneOverlook != null)
                    {
                        btnDroneOverlook.interactable = true;
                    }
                    // 保存当前精纬度坐标
                    SaveLonLatHeightPrefs();
                    Destroy(childPoint.gameObject);
                });
                return;
            }
            else if (currentRunPlayer.activeSelf)
            {
                // SwitchToFlyMode hides currentDriveCar, so the car check right below is false
                // after it. If isRotateAroundPlayer is set, SwitchToFlyMode does nothing and the
                // runner stays as it is.
                SwitchToFlyMode();
            }
            if (currentDriveCar.activeSelf)
            {
                Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
            }
            rigidbody.useGravity = true;
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            CmdSetOtherInteracBool(false);
            CmdSetCanCtrlUserBool(true);
            CmdSetCanDoubleClickBool(true);
            LocalData.isCanDoubleClick = true;
            var btnDroneOverlook1 = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
            if (btnDroneOverlook1 != null)
            {
                btnDroneOverlook1.interactable = true;
            }
            // 保存当前精纬度坐标
            SaveLonLatHeightPrefs();
            Destroy(childPoint.gameObject);
        });
    }

    /// <summary>
    /// Three steps. First, each active form sets targetPos, lookAtOffset and lookAtTarget and turns
    /// off its own controls. Then a long runner move flies, and anything else teleports. Last, the
    /// camera tweens to a mode-specific spot and the callback turns the controls back on.
    /// </summary>
    IEnumerator IEDelayMoveToTargetPos(Vector3 hitPointPos)
    {
        Transform lookAtTarget = null;
        bool isNeedFlying = false;

        if (currentFlyPlayer.activeSelf)
        {
            isNeedFlying = false;
            // Releases the drone from the camera and stops DroneMovement, so neither fights the
            // teleport or the camera tween.
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            GetComponent<DroneMovement>().enabled = false;
            lookAtOffset = Vector3.up * 2f;
            targetPos = hitPointPos + Vector3.up * 2f;
            lookAtTarget = transform.Find("PlayerFly");
        }

        if (currentDriveCar.activeSelf)
        {
            isNeedFlying = false;
            lookAtOffset = Vector3.up * 0f;
            targetPos = hitPointPos + Vector3.up * 2f;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            // 隐藏载具相机视角
            currentDriveCar.GetComponent<DriveCar>().HideCarCam();
            // isRunState decides which vehicle controller is halted here, and the same check
            // re-enables it in the final callback.
            if (playerVehicleController.isRunState)
            {
                 // 位移
                if (rCCP_CarController != null)
                {
                    rCCP_CarController.canControl = false;
                }
            }
            else
            {
                // 位移
                hoverThrusters.enabled = false;
            }
            lookAtTarget = transform.Find("DriveCar");
        }

        if (currentRunPlayer.activeSelf)
        {
            lookAtOffset = Vector3.up * 1.3f;
            // 如果移动目标坐标和当前坐标的距离长度达到 200米 则开启飞行模式传送
            bool isFlyTransport = Vector3.Distance(transform.position, hitPointPos) >= 200f;
            if (isFlyTransport)
            {
                isNeedFlying = true;
                targetPos = hitPointPos + Vector3.up * 5f;
                transform.LookAt(targetPos);
                // Turns toward the target on yaw only, so the body does not tilt up or down toward
                // the raised target.
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                // toolPointObj is created once, at scene root, with a single "Child Point" child,
                // and is reused by later calls.
                if (toolPointObj == null)
                {
                    toolPointObj = new GameObject("Tool Point");
                    toolPointObj.transform.parent = null;
                    if (toolPointObj.transform.childCount == 0)
                    {
                        GameObject childPointObj = new GameObject("Child Point");
                        childPointObj.transform.parent = toolPointObj.transform;
                        childPointObj.transform.localScale = Vector3.one;
                        childPointObj.transform.localPosition = Vector3.zero;
                        childPointObj.transform.localEulerAngles = Vector3.zero;
                    }
                }
                toolPointObj.transform.position = transform.position;
                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;

                GetComponent<NetPlayerControl>().enabled = false;
                Camera.main.GetComponent<FreeForm>().enabled = false;
                toolPointObj.transform.position = targetPos;
                GetComponent<NetworkAnimator>().animator.SetBool("Grounded", false);
                // Lifts the body 5 units over 0.5 s. CameraController is switched off only when
                // the lift ends.
                transform.DOLocalMoveY(transform.localPosition.y + 5f, 0.5f).OnComplete(() =>
                {
                    Camera.main.GetComponent<CameraController>().enabled = false;
                });
                yield return new WaitForSeconds(0.3f);
                yield return new WaitForSeconds(0.1f);
                // The flying animation starts 0.4 s after the lift begins, and the coroutine goes
                // on after 0.5 s in total.
                PlayFlyingAnim();
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                isNeedFlying = false;
                targetPos = hitPointPos + Vector3.up * 0.3f;
                Camera.main.GetComponent<CameraController>().enabled = false;
                Camera.main.GetComponent<FreeForm>().enabled = false;
                GetComponent<NetPlayerControl>().enabled = false;
                GetComponent<NetworkAnimator>().animator.SetBool("Grounded", false);
            }
            lookAtTarget = transform;
        }

        // Only the long runner move sets isNeedFlying; drone, car and short runner moves take the
        // teleport branch.
        if (isNeedFlying)
        {
            if (!currentFlyPlayer.activeSelf)
            {
                StopCoroutine(IEDelayStopFlying());
                // IEDelayStopFlying is timed against flyTime, so its camera catch-up starts one
                // second before this flyTime-long move ends.
                StartCoroutine(IEDelayStopFlying());
                transform.DOMove(targetPos, flyTime).SetEase(easeType);
                // The camera stays where it is and only turns to follow the player over 2 s;
                // IEDelayStopFlying moves it later.
                Camera.main.transform.DODynamicLookAt(targetPos, 2f);
            }
        }
        else
        {
            if (toolPointObj == null)
            {
                toolPointObj = new GameObject("Tool Point");
                toolPointObj.transform.parent = null;
                if (toolPointObj.transform.childCount == 0)
                {
                    GameObject childPointObj = new GameObject("Child Point");
                    childPointObj.transform.parent = toolPointObj.transform;
                    childPointObj.transform.localScale = Vector3.one;
                    childPointObj.transform.localPosition = Vector3.zero;
                    childPointObj.transform.localEulerAngles = Vector3.zero;
                }
            }
            toolPointObj.transform.position = transform.position;
            // Records the camera's offset from the player before the teleport, as in the flying
            // branch.
            toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
            // Teleport: the body jumps at once, and only the camera is tweened afterwards.
            transform.position = targetPos;
            toolPointObj.transform.position = targetPos;
            DG.Tweening.Tween firstTween = null;
            DG.Tweening.Tween secondTween = null;
            Vector3 targetCamPos = Vector3.zero;
            if (currentFlyPlayer.activeSelf)
            {
                targetCamPos = transform.position - transform.forward * 4f + Vector3.up * 3.7f;
            }
            if (currentDriveCar.activeSelf)
            {
                targetCamPos = transform.position - transform.forward * 8f + Vector3.up * 3f;
            }
            if (currentRunPlayer.activeSelf)
            {
                // The runner reuses the recorded camera offset moved to the destination, so the
                // view is framed as it was before the jump.
                targetCamPos = toolPointObj.transform.Find("Child Point").position;
            }
            firstTween = Camera.main.transform.DOMove(targetCamPos, 1f).SetEase(easeType);
            // The 1.2 s look-at outlasts the 1 s move. Its completion, not the move's, triggers
            // the restore callback.
            secondTween = Camera.main.transform.DODynamicLookAt(lookAtTarget.transform.position + lookAtOffset, 1.2f, AxisConstraint.None, null).OnComplete(() =>
            {
                if (currentFlyPlayer.activeSelf)
                {
                    DroneCamera droneCamComp = Camera.main.GetComponent<DroneCamera>();
                    // Same pitch alignment as the Enter coroutine, before the drone is handed back
                    // to DroneCamera.
                    var targetRotateValue = new Vector3(droneCamComp.currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                    Camera.main.transform.DORotate(targetRotateValue, 0.3f).OnComplete(() =>
                    {
                        // Resets the camera's scroll values and their temp sensitivities, so the
                        // drone camera starts from zero after the jump.
                        droneCamComp.zScrollValue = 0;
                        droneCamComp.yScrollValue = 0;
                        droneCamComp.zScrollAmountSensitivityTemp = 0;
                        droneCamComp.yScrollAmountSensitivityTemp = 0;
                        droneCamComp.ourDrone = gameObject;
                        droneCamComp.pickedMyDrone = true;
                        GetComponent<DroneMovement>().enabled = true;
                        LocalData.isCanDoubleClick = true;
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        CmdSetOtherInteracBool(false);
                        CmdSetCanCtrlUserBool(true);
                        CmdSetCanDoubleClickBool(true);
                        var btnDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                        if (btnDroneOverlook != null)
                        {
                            btnDroneOverlook.interactable = true;
                        }
                        rigidbody.isKinematic = false;
                        // 保存当前精纬度坐标
                        SaveLonLatHeightPrefs();
                        UIMgr.Ins.SetActiveInputFields(true);
                    });
                    // The drone path ends in the nested callback; this return skips the shared
                    // restore below.
                    return;
                }
                else if (currentDriveCar.activeSelf)
                {
                    Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
                    if (playerVehicleController.isRunState)
                    {
                        // 位移
                        if (rCCP_CarController != null)
                        {
                            rCCP_CarController.canControl = true;
                        }
                    }
                    else
                    {
                        // 位移
                        hoverThrusters.enabled = true;
                    }
                }
                // This is a separate if, not an else-if, so it is also checked after the car
                // branch.
                if (currentRunPlayer.activeSelf)
                {
                    Camera.main.GetComponent<CameraController>().enabled = true;
                    Camera.main.GetComponent<FreeForm>().enabled = true;
                    GetComponent<NetPlayerControl>().enabled = true;
                }
                LocalData.isCanDoubleClick = true;
                LocalData.isOtherInterac = false;
                LocalData.isCanCtrlUser = true;
                CmdSetOtherInteracBool(false);
                CmdSetCanCtrlUserBool(true);
                CmdSetCanDoubleClickBool(true);
                var btnDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                if (btnDroneOverlook != null)
                {
                    btnDroneOverlook.interactable = true;
                }
                // Leaves physics driving the body from here on.
                rigidbody.isKinematic = false;
                // 保存当前精纬度坐标
                SaveLonLatHeightPrefs();
                UIMgr.Ins.SetActiveInputFields(true);
            });
        }
    }

    private void onVirtualUpdate(Vector3 camPos)
    {
    }

    /// <summary>
    /// Runs alongside the flyTime move from IEDelayMoveToTargetPos. Example with flyTime = 3: at 2
    /// s the camera starts a 1.5 s tween to the Child Point, at 2.5 s the flying animation stops,
    /// and at 3.5 s control is restored.
    /// </summary>
    IEnumerator IEDelayStopFlying()
    {
        yield return new WaitForSeconds(flyTime - 1f);
        // Depends on toolPointObj and its "Child Point" having been placed by the flying branch of
        // IEDelayMoveToTargetPos.
        Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1.5f);
        Vector3 lookAtOffsetVal = Vector3.up * 1.3f;
        // Uses the runner's 1.3 look-at height, because only runners take this flying path.
        Camera.main.transform.DODynamicLookAt(targetPos + lookAtOffsetVal, 1.5f);

        yield return new WaitForSeconds(0.5f);
        StopFlyingAnim();
        yield return new WaitForSeconds(1f);
        LocalData.isCanDoubleClick = true;
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        CmdSetOtherInteracBool(false);
        CmdSetCanCtrlUserBool(true);
        CmdSetCanDoubleClickBool(true);
        var btnDroneOverlook = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
        if (btnDroneOverlook != null)
        {
            btnDroneOverlook.interactable = true;
        }
        rigidbody.isKinematic = false;
        Debugger.Log("this.transform.eulerAngles======="+ this.transform.eulerAngles);
        // Clears m_currentV and m_currentH before NetPlayerControl is re-enabled, so it starts
        // from zero.
        GetComponent<NetPlayerControl>().m_currentV = 0;
        GetComponent<NetPlayerControl>().m_currentH = 0;
        GetComponent<NetPlayerControl>().enabled = true;
        Camera.main.GetComponent<CameraController>().enabled = true;
        Camera.main.GetComponent<FreeForm>().enabled = true;
        // 保存当前精纬度坐标
        SaveLonLatHeightPrefs();
        UIMgr.Ins.SetActiveInputFields(true);
    }

    /// <summary>
    /// Does nothing while isRotateAroundPlayer is set or the drone form is already active.
    /// Otherwise it shows only the drone form, sets up the rigidbody and drone scripts, places the
    /// drone in front of the camera, tears down vehicle controls and their UIs, and records the
    /// state locally and on the server.
    /// </summary>
    public void SwitchToFlyMode()
    {
        if (isRotateAroundPlayer)
        {
            return;
        }
        if (!currentFlyPlayer.activeSelf)
        {
            currentFlyPlayer.SetActive(true);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            // The clone is parented here and hidden, so it moves with the drone while not in use.
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            currPlayerStateObj = currentFlyPlayer;
            rigidbody.useGravity = true;
            rigidbody.mass = 10f;
            rigidbody.drag = 0.0f;
            rigidbody.angularDrag = 0.05f;   
            rigidbody.interpolation = RigidbodyInterpolation.None;

            transform.GetComponent<DroneMovement>().currentYRotation = Camera.main.transform.localEulerAngles.y;
            // Seeds both current and wanted yaw from the camera, so DroneMovement does not turn
            // the drone when it is enabled.
            transform.GetComponent<DroneMovement>().wantedYRotation = Camera.main.transform.localEulerAngles.y;
            transform.GetComponent<DroneMovement>().enabled = true;
            transform.GetComponent<DronePropelers>().enabled = true;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 2;
            // Drops pitch and roll and keeps only yaw.
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            Camera.main.transform.LookAt(transform.transform.position + Vector3.up * 0.3f);
            Camera.main.GetComponent<DroneCamera>().zScrollValue = 0;
            Camera.main.GetComponent<DroneCamera>().yScrollValue = 0;
            Camera.main.GetComponent<DroneCamera>().zScrollAmountSensitivityTemp = 0;
            Camera.main.GetComponent<DroneCamera>().yScrollAmountSensitivityTemp = 0;
            Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            Camera.main.GetComponent<DroneCamera>().enabled = true;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            transform.GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null)
            {
                // The car controller component is destroyed, not disabled. Once the frame ends,
                // the null checks on rCCP_CarController in this file treat it as gone.
                Destroy(rCCP_CarController);
            }
            if (UIMgr.Ins.GetUI<UICarController>() != null)
            {
                UIMgr.Ins.Close(UIType.UICarController);
            }
            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIWarjetController);
            }
            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIHelicopterController);
            }

            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(true);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(true);
            }
            // The bitwise complement clears the position bits and sets every other bit, including
            // all rotation freezes. The drone can move on every axis, while physics cannot rotate
            // it.
            rigidbody.constraints = ~RigidbodyConstraints.FreezePosition;
            ToolMgr.Ins.PlaySelectedBGM();
            if (isEnterSpace)
            {
                transform.position = transform.position + Vector3.up * 1f;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 10f;
            }
            // Applies the "PlayerFly" state locally, and CmdInitPlayerState then sends the same
            // state name to the server.
            SwitchPlayerState("PlayerFly");

            CmdInitPlayerState("PlayerFly");
        }

    }
}
