using ThirdPersonCamera;
using Mirror;
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CesiumForUnity;
using LorriRo;
using UnityEngine.UI;
using TriLibCore.General;

public partial class MirrorPlayer : NetworkBehaviour
{
    public void SwitchToDriveWarjet(string airplaneName)
    {
        // No mode change is allowed while the camera is orbiting the player.
        if (isRotateAroundPlayer)
        {
            return;
        }
        // The mode switch runs only when leaving another mode. Without this guard, a repeated call
        // would reapply camera and rigidbody settings in the middle of a flight.
        if (!currentDriveWarjet.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            currentDriveWarjet.SetActive(true);
            // The clone is first parented back under the player root, so that a parent from a
            // previous ride or ski pose cannot leave it behind.
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();
            if (MS.UIMgr.Ins.GetUI<UIMobileInputController>() != null)
            {
                FlyVehicleFunction flyVehicleFunction = MS.UIMgr.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                flyVehicleFunction.sliderAdjustSpeed.maxValue = driveWarjet.maxSpeed;
                flyVehicleFunction.sliderAdjustSpeed.minValue = driveWarjet.minSpeed;
                flyVehicleFunction.sliderAdjustSpeed.value = driveWarjet.airplaneSpeed;
            }
            currPlayerStateObj = currentDriveWarjet;
            transform.GetComponent<DroneMovement>().enabled = false;
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null)
            {
                Destroy(rCCP_CarController);
            }
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            transform.GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            if (MS.UIMgr.Ins.GetUI<UICarController>() != null)
            {
                MS.UIMgr.Ins.Close(UIType.UICarController);
            }
            if (MS.UIMgr.Ins.GetUI<UIHelicopterController>() != null)
            {
                MS.UIMgr.Ins.Close(UIType.UIHelicopterController);
            }
            MS.UIMgr.Ins.Open2DUI(UIType.UIWarjetController);
            if (MS.UIMgr.Ins.GetUI<UIMain>() != null)
            {
                MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                MS.UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.target = transform;
            camFollowPlayer.currDis = 16;
            camFollowPlayer.minDis = 2;
            camFollowPlayer.maxDis = 20;
            camFollowPlayer.height = 3;
            camFollowPlayer.offsetPos = Vector3.up * 4;
            camFollowPlayer.enabled = true;
            // Only the yaw is kept. Pitch and roll from the previous mode are cleared so the jet
            // starts level.
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            rigidbody.useGravity = true;
            rigidbody.mass = 1;
            rigidbody.drag = 0.02f;
            rigidbody.angularDrag = 0.05f;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            // Freezing both rotation and position pins the root in place, so the rigidbody no
            // longer moves it. Any movement in this mode must come from code that sets the
            // transform directly.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            AudioMgr.Ins.PlayBGM("military", true);
            if (isEnterSpace)
            {
                transform.position = transform.position;
            }
            else
            {
                // On the ground the avatar is lifted 10 units before the jet takes over. In space
                // it stays where it is.
                transform.position = transform.position + Vector3.up * 10;
            }
            SwitchPlayerState("DriveWarjet");
            CmdInitPlayerState("DriveWarjet");
        }
        // This runs even when the jet is already active, so picking another airplane name only
        // swaps the model on every client.
        playerVehicleController.CmdSetAirplaneName(airplaneName);
        CmdCreateAirplane(airplaneName);
    }

    public void SwitchToPlaySpecifyAnimByName(Transform target, Transform parent, Vector3 scale, Vector3 pos, Vector3 eulerAngles, string animName)
    {
        if (isRotateAroundPlayer)
        {
            return;
        }
        // The switch runs only if the clone is hidden, so a second call while posing changes
        // nothing, including the target, parent and animation.
        if (!clonePlayerObj.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.SetActive(true);

            // The speed slider takes its range from the helicopter, even though this mode shows
            // the clone.
            if (MS.UIMgr.Ins.GetUI<UIMobileInputController>() != null)
            {
                FlyVehicleFunction flyVehicleFunction = MS.UIMgr.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();
                flyVehicleFunction.sliderAdjustSpeed.maxValue = driveHelicopter.maxSpeed;
                flyVehicleFunction.sliderAdjustSpeed.minValue = driveHelicopter.minSpeed;
                flyVehicleFunction.sliderAdjustSpeed.value = driveHelicopter.airplaneSpeed;
            }
            currPlayerStateObj = clonePlayerObj;
            transform.GetComponent<DroneMovement>().enabled = false;
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            isSuperheroFlyMode = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null)
            {
                Destroy(rCCP_CarController);
            }
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            transform.GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            if (MS.UIMgr.Ins.GetUI<UICarController>() != null)
            {
                MS.UIMgr.Ins.Close(UIType.UICarController);
            }
            if (MS.UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                MS.UIMgr.Ins.Close(UIType.UIWarjetController);
            }
            if (MS.UIMgr.Ins.GetUI<UIHelicopterController>() != null)
            {
                MS.UIMgr.Ins.Close(UIType.UIHelicopterController);
            }
            if (MS.UIMgr.Ins.GetUI<UIMain>() != null)
            {
                MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                MS.UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                MS.UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
                MS.UIMgr.Ins.GetUI<UIMain>().heightLineObj.gameObject.SetActive(false);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;

            var cameraController = Camera.main.GetComponent<ThirdPersonCamera.CameraController>();
            var freeForm = Camera.main.GetComponent<ThirdPersonCamera.FreeForm>();
            cameraController.enabled = true;
            // Camera distances are set after InitFromTarget, so these values override whatever
            // that call derives from the target.
            cameraController.InitFromTarget(transform);
            // Only "Ride" and "Ski" get camera distances. Any other name leaves the distances from
            // InitFromTarget, and FreeForm keeps its previous state.
            if (animName == "Ride")
            {
                cameraController.offsetVector = Vector3.up * 3;
                cameraController.desiredDistance = 10;
                freeForm.enabled = true;
                freeForm.minDistance = 5f;
                freeForm.maxDistance = 15f;
            }
            if (animName == "Ski")
            {
                cameraController.offsetVector = Vector3.up * 2;
                cameraController.desiredDistance = 15;
                freeForm.enabled = true;
                freeForm.minDistance = 5f;
                freeForm.maxDistance = 25f;
            }
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            rigidbody.useGravity = true;
            rigidbody.mass = 1;
            rigidbody.drag = 0.02f;
            rigidbody.angularDrag = 0.05f;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            // The clone is reparented under the given parent, and the local scale, position and
            // angles are read in that parent's space. The order matters because setting the parent
            // first keeps the world pose and changes the local values.
            clonePlayerObj.GetComponent<ClonePlayer>().SetTarget(transform, target);
            clonePlayerObj.transform.localScale = scale;
            clonePlayerObj.transform.parent = parent;
            clonePlayerObj.transform.localPosition = pos;
            clonePlayerObj.transform.localEulerAngles = eulerAngles;
            // This sets a bool with the same name as animName. The Animator needs a parameter of
            // that exact name.
            clonePlayerObj.GetComponent<Animator>().SetBool(animName, true);
            AudioMgr.Ins.StopBGM();
            SwitchPlayerState("ClonePlayer");
            CmdInitPlayerState("ClonePlayer");
        }
    }

    /// <summary>
    /// This toggles superhero flight. true freezes the rigidbody completely and gives PlayerFly
    /// control with root motion. false frees position and gives control back to NetPlayerControl.
    /// </summary>
    public void WhetherAllowPlayerFly(bool isAllow)
    {
        if (isAllow)
        {
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = true;
            currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
            GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
            currentRunPlayer.GetComponent<Animator>().applyRootMotion = true;
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 0.8f;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            // The name tag sits higher while flying (2.23) than while walking (2.05), to match the
            // flight pose.
            playerNameTf.transform.localPosition = Vector3.up * 2.23f;
        }
        else
        {
            rigidbody.interpolation = RigidbodyInterpolation.None;
            // Only rotation stays frozen, so walking can move the body through physics.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            transform.GetComponent<NetPlayerControl>().enabled = true;
            currentRunPlayer.GetComponent<PlayerFly>().enabled = false;
            currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
            GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
            currentRunPlayer.GetComponent<Animator>().applyRootMotion = false;
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 0.8f;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            playerNameTf.transform.localPosition = Vector3.up * 2.05f;
        }
    }

    /// <summary>
    /// The client asks the server, and the server tells every client to build the car, so each copy
    /// of this player gets the same model.
    /// </summary>
    [Command]
    public void CmdCreateCar(string carName)
    {
        RpcCreateCar(carName);
    }

    [ClientRpc]
    public void RpcCreateCar(string carName)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.WriteString(carName);
        SendRPCInternal("System.Void MirrorPlayer::RpcCreateCar(System.String)", 1349686730, writer, 0, true);
    }

    /// <summary>
    /// This builds the car body on one client. The car controller is added only for the local
    /// player. Other clients get the visual body alone.
    /// </summary>
    IEnumerator IECreateCar(string carName)
    {
        // The two 0.1 s waits split the work across frames. The controller is added first, and the
        // body is attached a frame or more later.
        yield return new WaitForSeconds(0.1f);
        if (isLocalPlayer)
        {
            rCCP_CarController = gameObject.AddComponent<RCCP_CarController>();
            // The controller starts without input. It is enabled only in run state, below, or
            // through CmdPlayDriveCarAnim.
            rCCP_CarController.canControl = false;
        }
        yield return new WaitForSeconds(0.1f);
        Dictionary<string, Object> dict = AssetMgr.Ins.assetObjsDict;
        GameObject bodyObj = null;
        // This is a cache hit, so it instantiates at once without going through YooAsset.
        if (dict.ContainsKey(carName))
        {
            bodyObj = Instantiate(dict[carName] as GameObject);
            bodyObj.name = dict[carName].name;
        }
        else
        {
            var assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(carName);
            yield return assetHandle;
            // The cache is checked again after the await, because another coroutine may have added
            // the same key during the load. Dictionary.Add throws on a duplicate key.
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(carName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(carName, assetHandle.AssetObject);
            }
            bodyObj = Instantiate(assetHandle.AssetObject as GameObject);
            bodyObj.name = assetHandle.AssetObject.name;
        }
        bodyObj.transform.parent = currentDriveCar.transform;
        bodyObj.transform.localPosition = Vector3.zero;
        bodyObj.transform.localEulerAngles = Vector3.zero;
        bodyObj.transform.localScale = Vector3.one;
        if (isLocalPlayer)
        {
            playerVehicleController.rCCP_CarController = rCCP_CarController;
            playerVehicleController.carOrientTf = bodyObj.transform;
            hoverThrusters.carModel = currentDriveCar;
            DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();
            CarCtrl carCtrl = bodyObj.GetComponent<CarCtrl>();
            driveCar.rCCP_CarController = rCCP_CarController;
            driveCar.bodyObj = bodyObj;
            driveCar.carCtrl = carCtrl;
            carCtrl.rccpBodyObj.SetActive(true);
            if (MS.UIMgr.Ins.GetUI<UICarController>() != null)
            {
                MS.UIMgr.Ins.GetUI<UICarController>().UpdateSwitchSoundUI(rCCP_CarController);
            }
            // Physics is configured only after the camera has orbited the player more than once.
            // Before that, the body is only attached and the raycast mask stays open.
            if (rotateAroundPlayerTimes > 1)
            {
                // There are two physics setups. Run state is a wheeled car: mass 1600, gravity on,
                // nothing frozen. Otherwise it is a hover car: mass 100, drag 2, no gravity,
                // continuous collision, held up by the thrusters.
                if (playerVehicleController.isRunState)
                {
                    driveCar.SetCarEngineInfo(bodyObj.name, rCCP_CarController);
                    rCCP_CarController.canControl = true;
                    hoverThrusters.enabled = false;
                    capsuleCollider.enabled = false;
                    rigidbody.useGravity = true;
                    rigidbody.mass = 1600;
                    rigidbody.drag = 0.0025f;
                    rigidbody.angularDrag = 0.35f;
                    rigidbody.automaticCenterOfMass = true;
                    rigidbody.automaticInertiaTensor = true;
                    rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                    rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    // ~FreezeAll clears every constraint bit, so the car can move and rotate
                    // freely.
                    rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;
                    rCCP_CarController.AeroDynamics.enabled = true;
                    var wheelColliders = rCCP_CarController.AllWheelColliders;
                    if (wheelColliders.Length != 0)
                    {
                        for (int i = 0; i < wheelColliders.Length; i++)
                        {
                            wheelColliders[i].alignWheels = true;
                        }
                    }
                    carCtrl.flameThrowerRootObj.SetActive(false);
                    var engineSounds = rCCP_CarController.Audio.engineSounds;
                    if (engineSounds.Length != 0 && volumeAdjustedCarController != rCCP_CarController)
                    {
                        volumeAdjustedCarController = rCCP_CarController;
                        for (int i = 0; i < engineSounds.Length; i++)
                        {
                            // Each engine sound is halved and then lowered by 0.1. For example,
                            // 1.0 becomes 0.4. This is done only once per controller.
                            engineSounds[i].maxVolume = engineSounds[i].maxVolume / 2 - 0.1f;
                        }
                    }
                }
                else
                {
                    rCCP_CarController.canControl = false;
                    hoverThrusters.enabled = true;
                    rigidbody.angularDrag = 2;
                    rigidbody.mass = 100;
                    rigidbody.drag = 2;
                    // Automatic center of mass and inertia are turned off here, so the values from
                    // the wheeled setup stay in force while hovering.
                    rigidbody.automaticCenterOfMass = false;
                    rigidbody.automaticInertiaTensor = false;
                    rigidbody.interpolation = RigidbodyInterpolation.None;
                    capsuleCollider.enabled = true;
                    rigidbody.useGravity = false;
                    rigidbody.interpolation = RigidbodyInterpolation.None;
                    rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                    rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;
                    rCCP_CarController.AeroDynamics.enabled = false;
                    var wheelColliders = rCCP_CarController.AllWheelColliders;
                    if (wheelColliders.Length != 0)
                    {
                        for (int i = 0; i < wheelColliders.Length; i++)
                        {
                            wheelColliders[i].alignWheels = false;
                        }
                    }
                    carCtrl.flameThrowerRootObj.SetActive(true);
                }
                // This closes the raycast mask only on the paths that reached this point, meaning
                // more than one orbit.
                MS.UIMgr.Ins.Close(UIType.UIRaycastMask);
            }
        }
    }

    RCCP_CarController volumeAdjustedCarController;

    IEnumerator IEDelayAddCarController()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.AddComponent<RCCP_CarController>();
    }
    #region 飞车交互操作函数

    /// <summary>
    /// BUG，在这里调用客户端操作汽车控制器才正常，在本地控制客户端汽车不加速，在这个函数调用，在网通函数绑定属性才正常
    /// </summary>
    [Command]
    public void CmdPlayDriveCarAnim()
    {
        RpcPlayDriveCarAnim();
    }

    [ClientRpc]
    void RpcPlayDriveCarAnim()
    {
        SendRPCInternal("System.Void MirrorPlayer::RpcPlayDriveCarAnim()", -788673327, new NetworkWriter(), 0, true);
    }

    protected void UserCode_RpcPlayDriveCarAnim()
    {
        // This runs on every client, but IECreateCar adds the car controller only for the local
        // player, so copies without it stop here.
        if (rCCP_CarController == null)
        {
            return;
        }
        rCCP_CarController.canControl = true;
        hoverThrusters.enabled = false;
        capsuleCollider.enabled = false;
        var engineSounds = rCCP_CarController.Audio.engineSounds;
        if (engineSounds.Length != 0 && volumeAdjustedCarController != rCCP_CarController)
        {
            volumeAdjustedCarController = rCCP_CarController;
            for (int i = 0; i < engineSounds.Length; i++)
            {
                engineSounds[i].maxVolume = engineSounds[i].maxVolume / 2 - 0.1f;
            }
        }
        rCCP_CarController.AeroDynamics.enabled = true;
        var wheelColliders = rCCP_CarController.AllWheelColliders;
        if (wheelColliders.Length != 0)
        {
            for (int i = 0; i < wheelColliders.Length; i++)
            {
                wheelColliders[i].alignWheels = true;
            }
        }
        // This assumes the first child of the car root is the body carrying CarCtrl.
        var resetObj = currentDriveCar.transform.GetChild(0).gameObject;
        resetObj.GetComponent<CarCtrl>().flameThrowerRootObj.SetActive(false);
    }

    [Command]
    public void CmdPlayDriveHelicopterAnim()
    {
        RpcPlayDriveHelicopterAnim();
    }

    [ClientRpc]
    void RpcPlayDriveHelicopterAnim()
    {
        // It acts on the helicopter controller's car controller in the same way as the car path,
        // halving the engine volume each time it runs.
        playerHelicopterController.rCCP_CarController.canControl = true;
        hoverThrusters.enabled = false;
        capsuleCollider.enabled = false;
        var engineSounds = playerHelicopterController.rCCP_CarController.Audio.engineSounds;
        if (engineSounds.Length != 0)
        {
            for (int i = 0; i < engineSounds.Length; i++)
            {
                engineSounds[i].maxVolume = engineSounds[i].maxVolume / 2 - 0.1f;
            }
        }
        playerHelicopterController.rCCP_CarController.AeroDynamics.enabled = true;
        var wheelColliders = playerHelicopterController.rCCP_CarController.AllWheelColliders;
        if (wheelColliders.Length != 0)
        {
            for (int i = 0; i < wheelColliders.Length; i++)
            {
                wheelColliders[i].alignWheels = true;
            }
        }
        var resetObj = currentDriveHelicopter.transform.GetChild(0).gameObject;
        resetObj.GetComponent<CarCtrl>().flameThrowerRootObj.SetActive(false);
    }

#if false // CmdCreateAirplane and RpcCreateAirplane are built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    public void CmdCreateAirplane(string airplaneName)
    {
        RpcCreateAirplane(airplaneName);
    }

    [ClientRpc]
    public void RpcCreateAirplane(string airplaneName)
    {
        StartCoroutine(IECreateAirplane(airplaneName));
    }
#endif
    #endregion
    /// <summary>
    /// This rebuilds the body only if no child already has this name. The body keeps its asset
    /// name, so the same car is not created twice.
    /// </summary>
    public void InitCar(string carName)
    {
        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();
        if (driveCar.transform.Find("VisionAVTR") != null)
        {
            // Any child named "VisionAVTR" is always removed before the check, whatever car is
            // requested.
            Destroy(driveCar.transform.Find("VisionAVTR").gameObject);
        }
        if (driveCar.transform.Find(carName) == null)
        {
            if (driveCar.bodyObj != null)
            {
                Destroy(driveCar.bodyObj);
            }
            StartCoroutine(IECreateCar(carName));
        }
    }

    public void InitAirplane(string airplaneName)
    {
        DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();
        if (driveWarjet.transform.Find("J31") != null)
        {
            // Any child named "J31" is always removed before the name check.
            Destroy(driveWarjet.transform.Find("J31").gameObject);
        }
        if (driveWarjet.transform.Find(airplaneName) == null)
        {
            if (driveWarjet.bodyObj != null)
            {
                Destroy(driveWarjet.bodyObj);
            }
            StartCoroutine(IECreateAirplane(airplaneName));
        }
    }

    IEnumerator IECreateAirplane(string airplaneName)
    {
        // Waiting zero seconds still yields until the next frame.
        yield return new WaitForSeconds(0.0f);
        Dictionary<string, Object> dict = AssetMgr.Ins.assetObjsDict;
        GameObject bodyObj = null;
        if (dict.ContainsKey(airplaneName))
        {
            bodyObj = Instantiate(dict[airplaneName] as GameObject);
            bodyObj.name = dict[airplaneName].name;
        }
        else
        {
            var assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(airplaneName);
            yield return assetHandle;
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(airplaneName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(airplaneName, assetHandle.AssetObject);
            }
            bodyObj = Instantiate(assetHandle.AssetObject as GameObject);
            bodyObj.name = assetHandle.AssetObject.name;
        }
        // The prefab's own flight, Rigidbody and EnemyCtrl parts are stripped. That way the jet is
        // driven only by DriveWarjet and the player's rigidbody. Destroy takes effect at the end
        // of the frame.
        if (bodyObj.GetComponent<LorriRo2>() != null)
        {
            Destroy(bodyObj.GetComponent<LorriRo2>());
        }
        if (bodyObj.GetComponent<Rigidbody>() != null)
        {
            Destroy(bodyObj.GetComponent<Rigidbody>());
        }
        if (bodyObj.GetComponent<EnemyCtrl>() != null)
        {
            Destroy(bodyObj.GetComponent<EnemyCtrl>());
        }
        DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();
        if (driveWarjet.bodyObj != null)
        {
            Destroy(driveWarjet.bodyObj);
        }
        driveWarjet.bodyObj = bodyObj;
        // The prefab must keep the shoot point as child 0 and the flame bomb point as child 1, or
        // GetChild puts weapons in the wrong place or throws.
        Transform shootPointTf = bodyObj.transform.GetChild(0);
        GetComponent<WarjetController>().ResetShootPoint(shootPointTf);
        Transform hotFlameBombPointTf = bodyObj.transform.GetChild(1);
        GetComponent<WarjetController>().ResetHotFlameBombPoint(hotFlameBombPointTf);
        // The body is parented after the points are handed over, and the local transform is reset
        // so it lines up with the jet root.
        bodyObj.transform.parent = driveWarjet.transform;
        bodyObj.transform.localPosition = Vector3.zero;
        bodyObj.transform.localEulerAngles = Vector3.zero;
        bodyObj.transform.localScale = Vector3.one;
    }

#if false // CmdShowOrHideCurrSitPoint, RpcShowOrHideCurrSitPoint, CmdHideSitPointObj and RpcHideSitPointObj are built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void CmdShowOrHideCurrSitPoint(bool isShow)
    {
        RpcShowOrHideCurrSitPoint(isShow);
    }

    [ClientRpc]
    void RpcShowOrHideCurrSitPoint(bool isShow)
    {
        // Only the first "Sit" object within 3.5 units of the player is shown or hidden. Its scale
        // is set to one or zero, so it stays active and keeps its tag.
        GameObject[] sitGoArr = GameObject.FindGameObjectsWithTag("Sit");
        for (int i = 0; i < sitGoArr.Length; i++)
        {
            if (Vector3.Distance(transform.position, sitGoArr[i].transform.position) <= 3.5f)
            {
                if (isShow)
                {
                    sitGoArr[i].transform.localScale = Vector3.one;
                }
                else
                {
                    sitGoArr[i].transform.localScale = Vector3.zero;
                }
                break;
            }
        }
    }

    [Command]
    void CmdHideSitPointObj()
    {
        RpcHideSitPointObj();
    }

    [ClientRpc]
    void RpcHideSitPointObj()
    {
        HideSitPointObj();
    }
#endif

    void HideSitPointObj()
    {
        var playerSitPosTemp = playerSitPos;
        Debugger.Log("sitPointPos=============================+" + playerSitPos);
        // The ray starts at height 10000 above the sit position and casts straight down. It hits
        // the first collider on the masked layer, so the topmost sit point in that column is the
        // one found.
        Ray ray = new Ray(new Vector3(playerSitPosTemp.x, 10000, playerSitPosTemp.z), -Vector3.up);
        // This bit mask selects layer 21 only.
        LayerMask layerMask = 1 << (int)LayerID.HitObject;
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity, layerMask))
        {
            // A hit on layer 21 without the "Sit" tag does nothing, and raySitPointObj keeps its
            // old value.
            if (raycastHit.collider.tag == "Sit")
            {
                raySitPointObj = raycastHit.collider.gameObject;
                raySitPointObj.transform.localScale = Vector3.zero;
            }
        }
    }

    public void PlaySitAnim()
    {
        // Root motion is turned off first, so the sit animation cannot move the body away from the
        // seat.
        GetComponent<NetworkAnimator>().animator.applyRootMotion = false;
        GetComponent<NetworkAnimator>().animator.SetBool("Sitting Idle", true);
    }
}
