/*
 * Switches the local player between on-foot modes (walking and superhero flight) and ridden or
 * driven modes (dragon, helicopter and car). Each switch method toggles which child object is
 * visible, sets the shared rigidbody's physics for that mode, and turns the matching movement
 * components and camera rigs on or off. Each method also opens or closes the UIMgr vehicle panels,
 * picks background music, and ends by naming the new state through SwitchPlayerState and
 * CmdInitPlayerState. Every switch returns at once while isRotateAroundPlayer is set.
 */
using UnityEngine;
using Mirror;
using DG.Tweening;
using MS;

/// <summary>
/// 玩家状态管理器
/// </summary>

public partial class MirrorPlayer : NetworkBehaviour
{
    #region 飞行角色切换
    /// <summary>
    /// 切换飞行模式
    /// </summary>
    public void SwitchToSuperheroFlyMode()
    {
        // No mode change is allowed while isRotateAroundPlayer is set; the method returns before
        // touching any state.
        if (isRotateAroundPlayer) return;

        // Both on-foot modes drive currentRunPlayer. Without an avatar, the user gets a tip
        // instead, and nothing else changes.
        if (currentRunPlayer == null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Your account does not have an avatar. Please create it on the CalriNia Metaverse official website.");
            return;
        }

        // The full teardown runs only when coming from a non-avatar mode. If the avatar is already
        // shown (walk or fly), the else branch swaps only the controller and the constraints.
        if (!currentRunPlayer.activeSelf)
        {
            // Exactly one of the six visual children stays active; here it is the walking avatar.
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(true);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);


            // Any rider clone is put back under the player root and hidden, so a clone left over
            // from another mode does not stay visible.
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);


            currPlayerStateObj = currentRunPlayer;


            // The body is made kinematic while mass, drag and constraints are rewritten, and it is
            // released again as the last step of this branch.
            rigidbody.isKinematic = true;
            rigidbody.useGravity = true;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            // FreezeAll means physics neither moves nor turns the body on its own in flight mode.
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;

            // The avatar is re-centred on the root, because the root transform is what the camera
            // and network follow.
            currentRunPlayer.transform.localPosition = Vector3.zero;

            // Only the yaw is kept: a heading of (20, 135, 5) becomes (0, 135, 0), so the player
            // stands upright after a tilted vehicle.
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;

            // Flight uses PlayerFly on the avatar and disables NetPlayerControl, so only one input
            // controller moves the player.
            currentRunPlayer.GetComponent<PlayerFly>().enabled = true;
            GetComponent<NetPlayerControl>().enabled = false;
            GetComponent<NetPlayerControl>().m_isGrounded = false;

            // The drone camera loses its drone, and the follow camera is turned off, before the
            // third-person rig takes over further down.
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;

            // rCCP_CarController is removed as a component rather than disabled, so the car mode
            // must supply it again.
            if (rCCP_CarController != null)
                Destroy(rCCP_CarController);

            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            // Vehicle panels are closed only if they are open, because GetUI returns null for
            // panels that are not shown.
            if (UIMgr.Ins.GetUI<UICarController>() != null)
                UIMgr.Ins.Close(UIType.UICarController);

            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                UIMgr.Ins.Close(UIType.UIWarjetController);

            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
                UIMgr.Ins.Close(UIType.UIHelicopterController);

            // The third-person rig targets the root with its pivot 1.3 units up and a 2-unit
            // distance; FreeForm limits zoom to between 1.2 and 5.
            var mainCam = Camera.main.GetComponent<ThirdPersonCamera.CameraController>();
            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                // The main UI's drone-overlook button and camera-height slider are hidden; this
                // runs only when UIMain is present.
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            mainCam.enabled = true;
            mainCam.InitFromTarget(transform);
            mainCam.offsetVector = Vector3.up * 1.3f;
            mainCam.desiredDistance = 2;
            var freeForm = Camera.main.GetComponent<ThirdPersonCamera.FreeForm>();
            freeForm.enabled = true;
            freeForm.minDistance = 1.2f;
            freeForm.maxDistance = 5;

            // NetPlayerControl is handed the visible avatar's Animator, so its animation calls
            // reach the shown model.
            GetComponent<NetPlayerControl>().m_animator = currentRunPlayer.GetComponent<Animator>();
            GetComponent<DriveDragonManager_Elvinix>().enabled = false;

            GetComponent<CharacterController>().enabled = false;

            ToolMgr.Ins.PlaySelectedBGM();

            // Physics resumes only after every setting above is in place.
            rigidbody.isKinematic = false;
        }
        else
        {
            // Already on foot: the body stays frozen for flight, and control moves from
            // NetPlayerControl to PlayerFly.
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            currentRunPlayer.GetComponent<PlayerFly>().enabled = true;
            GetComponent<NetPlayerControl>().enabled = false;
        }

        // The flag is set after either branch, so it reflects flight mode even when the avatar was
        // already active.
        isSuperheroFlyMode = true;

        // Both on-foot modes report the same "PlayerRun" state; they differ only in
        // isSuperheroFlyMode.
        SwitchPlayerState("PlayerRun");
        CmdInitPlayerState("PlayerRun");
    }
    /// <summary>
    /// 切换走路状态
    /// </summary>
    public void SwitchToWalkMode()
    {
        // Same guards as flight mode: no switch during rotation, and an avatar is required.
        if (isRotateAroundPlayer) return;

        if (currentRunPlayer == null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Your account does not have an avatar. Please create it on the CalriNia Metaverse official website.");
            return;
        }

        // This branch mirrors flight mode, but leaves interpolation unchanged and enables
        // NetPlayerControl instead of PlayerFly.
        if (!currentRunPlayer.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(true);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);

            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);

            currPlayerStateObj = currentRunPlayer;

            rigidbody.isKinematic = true;
            rigidbody.useGravity = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;



            currentRunPlayer.transform.localPosition = Vector3.zero;

            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;

            // Walking is driven by NetPlayerControl, so PlayerFly is turned off to keep a single
            // controller.
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            GetComponent<NetPlayerControl>().enabled = true;
            // m_isGrounded starts false, so the ground state is worked out again after the switch.
            GetComponent<NetPlayerControl>().m_isGrounded = false;

            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;

            if (rCCP_CarController != null)
                Destroy(rCCP_CarController);

            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            if (UIMgr.Ins.GetUI<UICarController>() != null)
                UIMgr.Ins.Close(UIType.UICarController);

            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                UIMgr.Ins.Close(UIType.UIWarjetController);

            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
                UIMgr.Ins.Close(UIType.UIHelicopterController);

            var mainCam = Camera.main.GetComponent<ThirdPersonCamera.CameraController>();
            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            mainCam.enabled = true;
            mainCam.InitFromTarget(transform);
            mainCam.offsetVector = Vector3.up * 1.3f;
            mainCam.desiredDistance = 2;
            var freeForm = Camera.main.GetComponent<ThirdPersonCamera.FreeForm>();
            freeForm.enabled = true;
            freeForm.minDistance = 1.2f;
            freeForm.maxDistance = 5;

            GetComponent<NetPlayerControl>().m_animator = currentRunPlayer.GetComponent<Animator>();

            // The second assignment replaces the first, so the body ends with position free and
            // rotation frozen, which lets gravity move a walking player without tipping it over.
            rigidbody.constraints = RigidbodyConstraints.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

            GetComponent<DriveDragonManager_Elvinix>().enabled = false;

            GetComponent<CharacterController>().enabled = false;

            ToolMgr.Ins.PlaySelectedBGM();

            rigidbody.isKinematic = false;
        }
        else
        {
            // Coming from flight, only the constraints and the controllers change; the rigidbody
            // keeps its other settings.
            rigidbody.constraints = RigidbodyConstraints.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;


            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            GetComponent<NetPlayerControl>().enabled = true;
        }

        // The flag is cleared on both paths; the dragon, helicopter and car switches clear it too.
        isSuperheroFlyMode = false;

        SwitchPlayerState("PlayerRun");
        CmdInitPlayerState("PlayerRun");
    }
    /// <summary>
    /// 切换驾驶飞龙
    /// </summary>
    public void SwitchToDriveDragon()
    {
        // The dragon uses a clone of the walking avatar as its rider, so an avatar is required.
        if (isRotateAroundPlayer) return;

        // The avatar check happens before any visual is toggled, so a failed switch leaves the
        // current mode untouched.
        if (currentRunPlayer == null)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Your account does not have an avatar. Please create it on the CalriNia Metaverse official website.");
            return;
        }

        // There is no else branch. Calling this while the dragon is already shown does nothing and
        // sends no state.
        if (!currentDriveDragon.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(true);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);

            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);

            // currPlayerStateObj records which child is the active mode object.
            currPlayerStateObj = currentDriveDragon;


            DriveDragon driveDragon = currentDriveDragon.GetComponent<DriveDragon>();
            // The rider clone is made once and cached on the DriveDragon component; later switches
            // reuse it.
            if (driveDragon.clonePlayerObj == null)
            {
                // This local variable hides the class field of the same name. The new clone is
                // stored only on driveDragon, not in the field that is reset above.
                GameObject clonePlayerObj = Instantiate(currentRunPlayer);
                clonePlayerObj.name = "ClonePlayer";
                clonePlayerObj.transform.parent = driveDragon.clonePlayerRoot;
                // The offset, the 90° X turn and the 0.01 scale fit the clone to clonePlayerRoot's
                // local space, so one avatar unit becomes 0.01 units under that root.
                clonePlayerObj.transform.localPosition = new Vector3(-0.00021f, 0.00006f, 0.00364f);
                clonePlayerObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                clonePlayerObj.transform.localScale = Vector3.one * 0.01f;
                clonePlayerObj.SetActive(true);
                // clonePlayerAnimatorCtrl replaces the copied controller so that the "Sit" bool
                // set below exists on the clone.
                clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;

                driveDragon.clonePlayerObj = clonePlayerObj;
            }
            // The clone is set to sit on every switch, whether it was just made or reused.
            driveDragon.clonePlayerObj.GetComponent<Animator>().SetBool("Sit", true);


            //机身正对
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;

            // Gravity is off so the dragon holds its height without constant lift.
            rigidbody.useGravity = false;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;

            // The complement of FreezePosition clears the three position flags and sets the
            // rotation flags, so the dragon moves freely but does not spin from collisions.
            rigidbody.constraints = ~RigidbodyConstraints.FreezePosition;

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;

            GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;

            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;

            if (rCCP_CarController != null)
                Destroy(rCCP_CarController);

            // The third-person rig and drone overlook are turned off, so CamFollowPlayer is the
            // only active camera controller.
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            if (UIMgr.Ins.GetUI<UICarController>() != null)
                UIMgr.Ins.Close(UIType.UICarController);

            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                UIMgr.Ins.Close(UIType.UIWarjetController);

            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
                UIMgr.Ins.Close(UIType.UIHelicopterController);

            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }

            // The follow camera starts 12 units from the root and 6 up, and allows zoom between 7
            // and 15.
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.target = transform;
            camFollowPlayer.currDis = 12;
            camFollowPlayer.minDis = 7;
            camFollowPlayer.maxDis = 15;
            camFollowPlayer.height = 6;
            camFollowPlayer.offsetPos = Vector3.zero;
            camFollowPlayer.enabled = true;

            // The dragon is the only mode here that enables DriveDragonManager_Elvinix and the
            // CharacterController; every other switch disables both.
            GetComponent<DriveDragonManager_Elvinix>().enabled = true;

            GetComponent<CharacterController>().enabled = true;


            ToolMgr.Ins.PlaySelectedBGM();

            // Outside space, the player is lifted 10 units, so the dragon starts clear of the
            // ground.
            if (isEnterSpace)
            {
                transform.position = transform.position;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 10;
            }

            SwitchPlayerState("DriveDragon");
            CmdInitPlayerState("DriveDragon");
        }
    }

    /// <summary>
    /// 切换驾驶直升机
    /// </summary>
    public void SwitchToDriveHelicopter()
    {
        // Unlike the dragon, this mode has no avatar check, because the helicopter does not clone
        // currentRunPlayer.
        if (isRotateAroundPlayer) return;

        if (!currentDriveHelicopter.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(true);

            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            // The driving animation is requested through the Cmd call right after the helicopter
            // becomes visible.
            CmdPlayDriveHelicopterAnim();

            // When the mobile input panel is open, its speed slider takes the helicopter's min and
            // max as its range and its current airplaneSpeed as its value.
            if (UIMgr.Ins.GetUI<UIMobileInputController>() != null)
            {
                FlyVehicleFunction flyVehicleFunction = UIMgr.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();
                flyVehicleFunction.sliderAdjustSpeed.maxValue = driveHelicopter.maxSpeed;
                flyVehicleFunction.sliderAdjustSpeed.minValue = driveHelicopter.minSpeed;
                flyVehicleFunction.sliderAdjustSpeed.value = driveHelicopter.airplaneSpeed;
            }

            currPlayerStateObj = currentDriveHelicopter;

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;

            GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;

            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;

            if (rCCP_CarController != null)
                Destroy(rCCP_CarController);
            // The dragon manager and CharacterController are disabled, so they cannot keep moving
            // the root while the helicopter flies.
            GetComponent<DriveDragonManager_Elvinix>().enabled = false;

            GetComponent<CharacterController>().enabled = false;

            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            if (UIMgr.Ins.GetUI<UICarController>() != null)
                UIMgr.Ins.Close(UIType.UICarController);

            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                UIMgr.Ins.Close(UIType.UIWarjetController);


            // The helicopter panel is opened, while the car and warjet panels are closed above.
            UIMgr.Ins.Open2DUI(UIType.UIHelicopterController, null);

            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }

            // The follow camera aims 2.5 units above the root, 10 units away, with zoom between 5
            // and 15.
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.target = transform;
            camFollowPlayer.currDis = 10;
            camFollowPlayer.minDis = 5;
            camFollowPlayer.maxDis = 15;
            camFollowPlayer.height = 2;
            camFollowPlayer.offsetPos = Vector3.up * 2.5f;
            camFollowPlayer.enabled = true;

            //机身正对
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;

            // The light mass of 1 and small drag apply to the body, but FreezeAll below keeps
            // physics from moving it.
            rigidbody.useGravity = true;
            rigidbody.mass = 1;
            rigidbody.drag = 0.02f;
            rigidbody.angularDrag = 0.05f;


            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            // This mode plays the fixed "military" track instead of the selected one that the
            // other modes use.
            AudioMgr.Ins.PlayBGM("military", true);

            // Outside space, the helicopter starts 10 units higher, as the dragon does.
            if (isEnterSpace)
            {
                transform.position = transform.position;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 10;
            }

            SwitchPlayerState("DriveHelicopter");
            CmdInitPlayerState("DriveHelicopter");
        }
    }

    /// <summary>
    /// 切换驾驶汽车
    /// </summary>
    public void SwitchToDriveCar(string carName)
    {
        // The body is rebuilt only when the car is not already shown, but the car name and
        // creation request at the end run on every call.
        if (isRotateAroundPlayer) return;

        if (!currentDriveCar.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(true);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);

            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);

            currPlayerStateObj = currentDriveCar;

            // Car physics settings: mass 1600, low linear drag, higher angular drag, and
            // interpolation on to smooth visual motion.
            rigidbody.useGravity = false;
            rigidbody.mass = 1600;
            rigidbody.drag = 0.0025f;
            rigidbody.angularDrag = 0.35f;
            rigidbody.automaticCenterOfMass = true;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            // The complement of FreezeAll sets no position or rotation flags. It is replaced by
            // the assignment further down before the method returns.
            rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;


            // The car driving animation is requested through its Cmd call, in the same way the
            // helicopter mode does it.
            CmdPlayDriveCarAnim();

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;

            // Unlike the other switches, this one does not destroy rCCP_CarController and does not
            // turn off hoverThrusters.
            GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;

            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;

            GetComponent<CharacterController>().enabled = false;

            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                UIMgr.Ins.Close(UIType.UIWarjetController);

            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
                UIMgr.Ins.Close(UIType.UIHelicopterController);


            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }

            // The car panel is opened after the warjet and helicopter panels are closed.
            UIMgr.Ins.Open2DUI(UIType.UICarController, null);

            if (isEnterSpace)
            {
                transform.position = transform.position;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 0;
            }

            // The state is reported before the final rigidbody and camera adjustments below.
            SwitchPlayerState("DriveCar");
            CmdInitPlayerState("DriveCar");

            ToolMgr.Ins.PlaySelectedBGM();

            // FreezePosition (14), FreezePositionY (4) and FreezeRotation (112) combine to 126,
            // which equals FreezeAll, so the car's rigidbody ends up fully frozen.
            rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            // The whole rotation is zeroed here, not only tilt, so the car always faces world
            // forward; the model under hoverThrusters is zeroed too when present.
            transform.eulerAngles = Vector3.zero;
            if (hoverThrusters.carModel != null)
            {
                hoverThrusters.carModel.transform.eulerAngles = Vector3.zero;
            }

            // The camera is placed 6 units behind the root and 2 up. With the root at (0, 0, 0)
            // facing +Z, this gives (0, 2, -6).
            Camera.main.transform.position = transform.position + transform.forward * -6 + Vector3.up * 2;
            // rotateTime restarts from zero for the new car.
            rotateTime = 0;
        }

        // The car name is set and a car is requested even when the car was already active, so
        // calling again with another name requests that car.
        playerVehicleController.CmdSetCarName(carName);
        CmdCreateCar(carName);
    }
}
#endregion
