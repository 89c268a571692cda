/*
 * Switches a vehicle between two physics setups, a driven wheeled car and a hover mode, and
 * manages its camera views and wheel spin. ResetCarState reads the local player's
 * PlayerVehicleController.isRunState. In run state it hands control to the car controller, with
 * gravity, 1600 mass and aerodynamics. Otherwise it turns control off and enables the hover
 * thrusters and capsule collider. Update and FixedUpdate first resolve the missing player, then
 * the missing controller, one per frame, before doing other work. Outside run state FixedUpdate
 * spins the wheel models from velocity and recent movement, and the C key cycles a car camera
 * through two body-specific poses and back to the follow camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class DriveCar : MonoBehaviour
{
    public HoverThrusters hoverThrusters;
    /// <summary>
    /// If left null, this is filled from the player's own components, not from this object, and the
    /// frame that fills it does nothing else.
    /// </summary>
    public RCCP_CarController rCCP_CarController;
    public Rigidbody rigbody;
    public CapsuleCollider capsuleCollider;
    public GameObject bodyObj;
    public GameObject clonePlayerObj;
    /// <summary>
    /// Local player transform, taken from PlayerRolesMaster on the first Update or FixedUpdate that
    /// finds it null; ResetCarState and ChangeCarView do nothing until it is set.
    /// </summary>
    private Transform player;
    /// <summary>
    /// Snapshot of each engine sound's maxVolume taken before the run-state reduction; it is
    /// rebuilt only when null or when the number of engine sounds changes.
    /// </summary>
    private float[] baseEngineVolumes;
    public CarCtrl carCtrl;


    /// <summary>
    /// Starts the wheel animation once on every CarWheel found under this object.
    /// </summary>
    private void Start()
    {
        var allCarWheels = GetComponentsInChildren<CarWheel>();
        if (allCarWheels.Length > 0)
        {
            for (int i = 0; i < allCarWheels.Length; i++)
            {
                allCarWheels[i].PlayWheelAnim(true);
            }
        }
    }

    /// <summary>
    /// Each enable turns the car camera off and resets the view cycle, leaving the follow camera in
    /// charge.
    /// </summary>
    private void OnEnable()
    {
        HideCarCam();
    }

    /// <summary>
    /// Direction of travel from the last moving physics step, "Forward" or "Back"; an empty
    /// lastDirection means the car was at rest or the history was cleared.
    /// </summary>
    private string currDirection = "";
    private string lastDirection = "";

    /// <summary>
    /// Once at least 0.2 s has built up, FixedUpdate compares the distance moved since the previous
    /// physics step with 0.1 units.
    /// </summary>
    private float maxRunTimeInterval = 0.2f;
    private float maxRunDistance = 0.1f;
    /// <summary>
    /// Player positions from this and the previous moving step; Vector3.zero in lastPos marks that
    /// no previous position is known.
    /// </summary>
    Vector3 currPos = Vector3.zero;
    Vector3 lastPos = Vector3.zero;

    /// <summary>
    /// Applies the physics setup that matches the player's current isRunState. A call made while
    /// the controller is null only looks it up and returns, so the setup needs a second call.
    /// </summary>
    public void ResetCarState()
    {
        if (player == null) return;
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
        }
        else
        {
            HideCarCam();
            // The center mirror is shown only in the first car view, so it is hidden along with
            // the car camera.
            carCtrl.centerRareMirrorObj.SetActive(false);
            // The sound UI is refreshed only when the UI manager currently returns a
            // UICarController.
            if (MS.UIMgr.Ins.GetUI<UICarController>() != null)
            {
                MS.UIMgr.Ins.GetUI<UICarController>().UpdateSwitchSoundUI(rCCP_CarController);
            }

            if (player.GetComponent<PlayerVehicleController>().isRunState)
            {
                // Engine values are picked by the body object's name; a name outside the six known
                // ones leaves the engine settings as they were.
                SetCarEngineInfo(bodyObj.name, rCCP_CarController);
                rCCP_CarController.canControl = true;

                // Run state turns off the thrusters and capsule collider, so only the car
                // controller's wheels carry the body.
                hoverThrusters.enabled = false;
                capsuleCollider.enabled = false;

                // Driving physics: gravity on, 1600 mass with very light drag, automatic center of
                // mass and inertia, and interpolation to smooth motion between physics steps.
                rigbody.useGravity = true;
                rigbody.mass = 1600f;
                rigbody.drag = 0.0025f;
                rigbody.angularDrag = 0.35f;
                rigbody.automaticCenterOfMass = true;
                rigbody.automaticInertiaTensor = true;
                rigbody.interpolation = RigidbodyInterpolation.Interpolate;
                rigbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                rigbody.constraints = ~(
                        RigidbodyConstraints.FreezePositionX
                        | RigidbodyConstraints.FreezePositionY
                        | RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationX
                        | RigidbodyConstraints.FreezeRotationY
                        | RigidbodyConstraints.FreezeRotationZ
                    );

                rCCP_CarController.AeroDynamics.enabled = true;

                // alignWheels is on while driving and off in hover mode, where FixedUpdate rotates
                // the wheel models itself.
                var allWheelColliders = rCCP_CarController.AllWheelColliders;
                if (allWheelColliders.Length > 0)
                {
                    for (int i = 0; i < allWheelColliders.Length; i++)
                    {
                        allWheelColliders[i].alignWheels = true;
                    }
                }

                // The flamethrower root is hidden while driving and shown again in hover mode.
                carCtrl.flameThrowerRootObj.SetActive(false);
                var engineSounds = rCCP_CarController.Audio.engineSounds;
                if (baseEngineVolumes == null || baseEngineVolumes.Length != engineSounds.Length)
                {
                    baseEngineVolumes = new float[engineSounds.Length];
                    for (int i = 0; i < engineSounds.Length; i++)
                    {
                        baseEngineVolumes[i] = engineSounds[i].maxVolume;
                    }
                }
                if (engineSounds.Length > 0)
                {
                    for (int i = 0; i < engineSounds.Length; i++)
                    {
                        // Runs on every call in run state, always from the first-seen volumes:
                        // 1.0 becomes 0.4.
                        engineSounds[i].maxVolume = baseEngineVolumes[i] / 2f - 0.1f;
                    }
                }
            }
            else
            {
                // Hover mode: the car controller stops driving, the thrusters and capsule collider
                // take over, and the body becomes a 100 mass with drag 2 and no gravity.
                rCCP_CarController.canControl = false;

                hoverThrusters.enabled = true;
                rigbody.angularDrag = 2f;
                rigbody.mass = 100f;
                rigbody.drag = 2f;
                rigbody.automaticCenterOfMass = false;
                rigbody.automaticInertiaTensor = false;
                rigbody.interpolation = RigidbodyInterpolation.None;
                capsuleCollider.enabled = true;
                rigbody.useGravity = false;
                rigbody.interpolation = RigidbodyInterpolation.None;
                // Hover mode uses continuous dynamic collision detection, where run state uses
                // discrete.
                rigbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

                rCCP_CarController.AeroDynamics.enabled = false;

                var allWheelColliders = rCCP_CarController.AllWheelColliders;
                if (allWheelColliders.Length > 0)
                {
                    for (int i = 0; i < allWheelColliders.Length; i++)
                    {
                        allWheelColliders[i].alignWheels = false;
                    }
                }

                carCtrl.flameThrowerRootObj.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Places the cloned player model in the seat of the named body with a per-body local offset,
    /// tilt and scale, after resetting the car camera. An unknown name leaves the clone's transform
    /// unchanged.
    /// </summary>
    public void SetCarPlayerPosAndRotate(string carName)
    {
        if (clonePlayerObj == null) return;

        HideCarCam();

        if (carName == "BMWRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.445f, 0.176f, 0.380f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-15, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "LamboYRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.483f, 0.222f, 0.816f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-25, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "NissanBlueR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(0.532f, 0.155f, 0.104f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-15, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "TeslaRedR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.431f, 0.338f, 0.360f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-20, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "ViperRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.491f, 0.175f, -0.024f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-25, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "VisionAVTR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.445f, 0.086f, 0.687f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-30, 0, 0);
            // This is the only body that squashes the clone, to 0.85 on Y.
            clonePlayerObj.transform.localScale = new Vector3(1, 0.85f, 1);
        }
    }

    /// <summary>
    /// Writes a fixed engine profile for the named body into the given controller. All six share
    /// min RPM 750 and rates 0.75 and 0.35, and differ in RPM range, peak torque and turbo. The
    /// parameter hides the field of the same name, so the caller picks which controller changes.
    /// </summary>
    public void SetCarEngineInfo(string carName, RCCP_CarController rCCP_CarController)
    {
        if (carName == "BMWRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6750;
            rCCP_CarController.Engine.maxTorqueAtRPM = 6000;
            // Only turbocharged profiles set a boost pressure and coefficient; the others set both
            // to zero.
            rCCP_CarController.Engine.turboCharged = true;
            rCCP_CarController.Engine.maxTurboChargePsi = 12f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 3f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 600f;
        }
        else if (carName == "LamboYRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 7100;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5900;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 580f;
        }
        else if (carName == "NissanBlueR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6800;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5800;
            rCCP_CarController.Engine.turboCharged = true;
            rCCP_CarController.Engine.maxTurboChargePsi = 12f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 3f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 632f;
        }
        else if (carName == "TeslaRedR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 13000;
            rCCP_CarController.Engine.maxTorqueAtRPM = 10000;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 1666.67f;
        }
        else if (carName == "ViperRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6700;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5500;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 814f;
        }
        else if (carName == "VisionAVTR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 18000;
            rCCP_CarController.Engine.maxTorqueAtRPM = 15000;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0f;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 477;
        }
    }

    /// <summary>
    /// Resets the view cycle to 0 even without a car camera, so the next C press always starts at
    /// the first car view. The follow camera is re-enabled only when the car camera was active.
    /// </summary>
    public void HideCarCam()
    {
        camIndex = 0;
        if (carCam == null) return;
        if (carCam.gameObject.activeSelf)
        {
            carCam.gameObject.SetActive(false);
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    /// <summary>
    /// Returns the rigidbody to an unconstrained, collider-backed state, then destroys the body
    /// object and every CarCtrl child. After that, bodyObj and carCtrl refer to destroyed objects
    /// until new ones are assigned.
    /// </summary>
    private void OnDisable()
    {
        capsuleCollider.enabled = true;
        hoverThrusters.enabled = false;
        rigbody.constraints = RigidbodyConstraints.None;
        if (bodyObj != null) GameObject.Destroy(bodyObj);
        var allCarCtrls = GetComponentsInChildren<CarCtrl>();
        if (allCarCtrls.Length > 0)
        {
            for (int i = 0; i < allCarCtrls.Length; i++)
            {
                GameObject.Destroy(allCarCtrls[i].gameObject);
            }
        }
    }

    public Camera carCam;
    /// <summary>
    /// View cycle: 0 is the follow camera, 1 the first car pose with the center mirror, 2 the
    /// second car pose.
    /// </summary>
    int camIndex;
    /// <summary>
    /// Advances the view cycle by one. It waits until player, body and controller all exist, and it
    /// is ignored when neither the car controller nor the hover thrusters are enabled.
    /// </summary>
    public void ChangeCarView()
    {
        if (player == null) return;
        if (bodyObj == null) return;
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            return;
        }

        if (!rCCP_CarController.canControl && !hoverThrusters.enabled) return;

        // Example: from 0, presses give 1 (first pose), then 2 (second pose), then 3, which falls
        // into the last branch and resets to 0.
        camIndex++;
        if (camIndex == 1)
        {
            carCtrl.centerRareMirrorObj.SetActive(true);
            // Camera poses are keyed by body name; an unknown name leaves the camera where it was
            // last placed.
            if (bodyObj.name == "BMWRigged")
            {
                carCam.transform.localPosition = new Vector3(-0.400f, 1.400f, 0.270f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "LamboYRigged")
            {
                carCam.transform.localPosition = new Vector3(-0.438f, 1.422f, 0.734f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "NissanBlueR")
            {
                carCam.transform.localPosition = new Vector3(0.622f, 1.458f, 0.315f);
                carCam.transform.localEulerAngles = new Vector3(-8.51f, 0, 0);
            }
            else if (bodyObj.name == "TeslaRedR")
            {
                carCam.transform.localPosition = new Vector3(-0.456f, 1.634f, 0.326f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "ViperRigged")
            {
                carCam.transform.localPosition = new Vector3(-0.443f, 1.443f, -0.289f);
                carCam.transform.localEulerAngles = new Vector3(-3.13f, 0, 0);
            }
            else if (bodyObj.name == "VisionAVTR")
            {
                carCam.transform.localPosition = new Vector3(-0.22f, 1.100f, 0.14f);
                carCam.transform.localEulerAngles = new Vector3(-5f, 0, 0);
            }

            if (!carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(true);
            }
            // The follow script is disabled so it does not pull the main camera away from the pose
            // that Update copies from carCam.
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex == 2)
        {
            carCtrl.centerRareMirrorObj.SetActive(false);
            if (bodyObj.name == "BMWRigged")
            {
                carCam.transform.localPosition = new Vector3(0, 1.263f, 1.990f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "LamboYRigged")
            {
                carCam.transform.localPosition = new Vector3(0, 0.960f, 2.89f);
                carCam.transform.localEulerAngles = new Vector3(0f, 0, 0);
            }
            else if (bodyObj.name == "NissanBlueR")
            {
                carCam.transform.localPosition = new Vector3(0, 1.24f, 2.20f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "TeslaRedR")
            {
                carCam.transform.localPosition = new Vector3(0, 1.5f, 2.437f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "ViperRigged")
            {
                carCam.transform.localPosition = new Vector3(0, 1.557f, 1.525f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (bodyObj.name == "VisionAVTR")
            {
                carCam.transform.localPosition = new Vector3(0, 1.0f, 1.816f);
                carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
            }

            if (!carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex > 2)
        {
            carCtrl.centerRareMirrorObj.SetActive(false);
            camIndex = 0;
            if (carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(false);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    /// <summary>
    /// The first frames each fill one missing reference (player, then controller) and return, so
    /// camera copying and the C key work only once both are found.
    /// </summary>
    private void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            return;
        }

        // While the car camera is active, the main camera is moved onto its world position and
        // rotation every frame.
        if (carCam.gameObject.activeSelf)
        {
            Camera.main.transform.position = carCam.transform.position;
            Camera.main.transform.eulerAngles = carCam.transform.eulerAngles;
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            ChangeCarView();
        }

        if (rCCP_CarController == null)
        {
            Debugger.Log("DriveCar rCCP_CarController is null");
        }
    }

    /// <summary>
    /// Wheel model spin in degrees per second. Each ease moves it halfway toward 0 or 700, and
    /// dotProduct sets its sign when it is applied.
    /// </summary>
    private float wheelRotateSpeed;
    /// <summary>
    /// Counts consecutive steps whose direction differs from the step before. Spin is zeroed only
    /// when the count is 1, meaning the first change after a steady direction or rest.
    /// </summary>
    private int index;
    /// <summary>
    /// Time built up since the last distance check; it is cleared on each check and when the car
    /// stops.
    /// </summary>
    float currRunTimeInterval;
    /// <summary>
    /// Animates wheel models only outside run state, where the car controller's wheel alignment is
    /// off.
    /// </summary>
    private void FixedUpdate()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            return;
        }


        var targetPlayerCtrl = player.GetComponent<PlayerVehicleController>();
        if (!targetPlayerCtrl.isRunState)
        {
            var allWheels = rCCP_CarController.AllWheelColliders;
            Vector3 velocity = rigbody.velocity;
            var dotProduct = 0f;
            // Zero velocity takes the else branch, which eases speed toward 0 and clears all
            // history. dotProduct stays 0 there, so the wheels stop turning at once.
            if (velocity != Vector3.zero)
            {
                var velocityDirection = velocity.normalized;
                var facingVector = transform.forward;
                currPos = player.position;
                //判断方向是否重叠，重叠为1，垂直为0，相反为-1
                dotProduct = Vector3.Dot(facingVector, velocityDirection);

                Debugger.Log("dotProduct======" + dotProduct);

                // A dot above 0.5 (within 60 degrees of facing) counts as forward, and any value
                // below 0.5, sideways included, counts as back. Exactly 0.5 matches neither and
                // leaves the direction state as it was.
                if (dotProduct > 0.5f)
                {
                    currDirection = "Forward";
                    // A change of direction resets spin to 0, so the wheels start from rest in the
                    // new direction.
                    if (!string.IsNullOrEmpty(currDirection) && !lastDirection.Equals(currDirection))
                    {
                        index++;
                        if (index <= 1)
                        {
                            wheelRotateSpeed = 0f;
                        }
                    }
                    else
                    {
                        index = 0;
                    }
                    lastDirection = currDirection;
                }
                if (dotProduct < 0.5f)
                {
                    currDirection = "Back";
                    if (!string.IsNullOrEmpty(currDirection) && !lastDirection.Equals(currDirection))
                    {
                        index++;
                        if (index <= 1)
                        {
                            wheelRotateSpeed = 0f;
                        }
                    }
                    else
                    {
                        index = 0;
                    }
                    lastDirection = currDirection;
                }


                // A non-zero lastPos means a previous moving step exists. Each 0.2 s check eases
                // toward 0 if the step moved less than 0.1 units, otherwise toward 700. Example:
                // from 0, three checks toward 700 give 350, 525 and 612.5.
                if (lastPos != Vector3.zero)
                {
                    currRunTimeInterval += Time.deltaTime;

                    if (currRunTimeInterval >= maxRunTimeInterval)
                    {
                        var currDistance = Vector3.Distance(lastPos, currPos);
                        if (currDistance < maxRunDistance)
                        {
                            wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 0f, 0.5f);
                        }
                        else
                        {
                            wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 700f, 0.5f);
                        }
                        currRunTimeInterval = 0f;
                    }
                }
                else
                {
                    // With no previous position, spin eases toward 700 at once on the first moving
                    // step.
                    wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 700f, 0.5f);
                }

                // lastPos is refreshed on every moving step, so each check measures only the last
                // single step.
                lastPos = currPos;
            }
            else
            {
                wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 0f, 0.5f);
                lastDirection = "";
                index = 0;
                currRunTimeInterval = 0f;
                lastPos = Vector3.zero;
            }

            if (allWheels.Length > 0)
            {
                for (int i = 0; i < allWheels.Length; i++)
                {
                    // Each wheel model turns about its local X axis by dotProduct × speed × step
                    // time. Example: dot 1, speed 700 and a 0.02 s step give 14 degrees, and a
                    // negative dot turns it backward.
                    allWheels[i].wheelModel.transform.Rotate(Vector3.right, dotProduct * wheelRotateSpeed * Time.deltaTime, Space.Self);
                }
            }
        }
    }
}
