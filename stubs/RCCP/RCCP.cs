// Stand-in for BoneCracker's Realistic Car Controller Pro (RCCP_*, global namespace; not available here): only the
// members this project calls, built on the project's IRCCP_Component. Settings set on the controller and its parts are
// kept and read back. The car is plain: while its controller drives (canControl), a wheel over ground within its
// suspension's reach stands the car's body on that ground instead of letting gravity pull it through, and on the ground
// the keyboard drives the car's own Rigidbody (no engine, gears or suspension); absoluteSpeed is that body's.
using System.Collections.Generic;
using UnityEngine;

public class RCCP_Component : MonoBehaviour, IRCCP_Component
{
    public RCCP_CarController CarController { get; private set; }

    public void Initialize(RCCP_CarController connectedCarController)
    {
        CarController = connectedCarController;
    }
}

public class RCCP_CarController : MonoBehaviour
{
    public bool canControl = true;
    // km/h along the car's forward, whichever way it goes, from its own Rigidbody's velocity (0 without one).
    public float absoluteSpeed;

    // The parts live on the car's children; a car built at run time without them gets them added on first use.
    public RCCP_Engine Engine => Part<RCCP_Engine>();
    public RCCP_AeroDynamics AeroDynamics => Part<RCCP_AeroDynamics>();
    public RCCP_Audio Audio => Part<RCCP_Audio>();
    public RCCP_WheelCollider[] AllWheelColliders => GetComponentsInChildren<RCCP_WheelCollider>(true);

    void Awake()
    {
        foreach (var part in GetComponentsInChildren<IRCCP_Component>(true))
            part.Initialize(this);
    }

    // Only while it drives and a wheel stands it on the ground: W and S (the Vertical axis) speed the car up along its
    // forward and, against its way, brake it (S, stopped, backs it); Space (the handbrake) stops it; with neither it rolls
    // out. A and D (Horizontal) steer its front wheels, which turn it as it rolls, no faster than its tyres' grip lets it
    // (8 m/s² sideways); they hold it from sliding sideways.
    const float Acceleration = 5f, Braking = 10f, RollOut = 1f, MaxSpeed = 55f, MaxReverse = 8f, MaxSteer = 35f, WheelBase = 2.6f, Grip = 8f;

    void FixedUpdate()
    {
        var body = GetComponent<Rigidbody>();
        if (body == null) { absoluteSpeed = 0f; return; }
        bool grounded = false;
        foreach (var wheel in AllWheelColliders) grounded |= wheel.grounded && wheel.isActiveAndEnabled;
        if (canControl && grounded && !body.isKinematic)
        {
            float throttle = Input.GetAxis("Vertical"), dt = Time.fixedDeltaTime, speed = Vector3.Dot(body.velocity, transform.forward);
            bool handbrake = Input.GetKey(KeyCode.Space);
            float aim = handbrake || throttle == 0f ? 0f : throttle > 0f ? MaxSpeed : -MaxReverse;
            float rate = (handbrake || throttle * speed < 0f ? Braking : throttle == 0f ? RollOut : Acceleration) * dt;
            speed += Mathf.Clamp(aim - speed, -rate, rate);
            float turn = speed * Mathf.Tan(Input.GetAxis("Horizontal") * MaxSteer * Mathf.Deg2Rad) / WheelBase, grip = Grip / Mathf.Abs(speed);
            body.rotation = Quaternion.AngleAxis(Mathf.Clamp(turn, -grip, grip) * Mathf.Rad2Deg * dt, Vector3.up) * body.rotation;
            body.velocity = transform.forward * speed + Vector3.up * body.velocity.y;
        }
        absoluteSpeed = Mathf.Abs(Vector3.Dot(body.velocity, transform.forward)) * 3.6f;
    }

    T Part<T>() where T : RCCP_Component
    {
        var part = GetComponentInChildren<T>(true);
        if (part == null)
        {
            part = gameObject.AddComponent<T>();
            part.Initialize(this);
        }
        return part;
    }
}

public class RCCP_Engine : RCCP_Component
{
    public float minEngineRPM = 750f;
    public float maxEngineRPM = 7000f;
    public float maxTorqueAtRPM = 5500f;
    public float maximumTorqueAsNM = 300f;
    public bool turboCharged;
    public float maxTurboChargePsi = 6f;
    public float turboChargerCoEfficient = 1.5f;
    public float engineAccelerationRate = 0.75f;
    public float engineDecelerationRate = 0.35f;
}

public class RCCP_AeroDynamics : RCCP_Component
{
}

public class RCCP_Audio : RCCP_Component
{
    [System.Serializable]
    public class EngineSound
    {
        public float maxVolume = 1f;
    }

    public EngineSound[] engineSounds = new EngineSound[0];
}

public class RCCP_WheelCollider : RCCP_Component
{
    public bool alignWheels = true;
    public Transform wheelModel;
    public AudioSource skidAudioSource;
    const float SuspensionDistance = 0.2f;
    internal bool grounded;   // in the last physics step

    void FixedUpdate()
    {
        grounded = false;
        var car = GetComponentInParent<RCCP_CarController>();
        var body = car != null && car.canControl ? car.GetComponent<Rigidbody>() : null;
        if (body == null || body.isKinematic) return;
        Vector3 top = transform.position + Vector3.up * SuspensionDistance;
        RaycastHit ground = default;
        float reach = 2f * SuspensionDistance - Mathf.Min(0f, body.velocity.y) * Time.fixedDeltaTime;   // and this step's fall
        foreach (var hit in Physics.RaycastAll(new Ray(top, Vector3.down), reach, Physics.DefaultRaycastLayers))
            if (!hit.collider.isTrigger && !hit.collider.transform.IsChildOf(car.transform) && (ground.collider == null || hit.distance < ground.distance))
                ground = hit;
        if (ground.collider == null) return;
        grounded = true;
        body.transform.position += Vector3.up * (ground.point.y - transform.position.y);
        if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
    }
}

public class RCCP_SceneManager : MonoBehaviour
{
    public static RCCP_SceneManager Ins;

    public RCCP_CarController activePlayerVehicle;
    public readonly List<RCCP_CarController> allVehicles = new List<RCCP_CarController>();

    void Awake() { Ins = this; }

    public void RegisterPlayer(RCCP_CarController playerVehicle)
    {
        activePlayerVehicle = playerVehicle;
        if (playerVehicle != null && !allVehicles.Contains(playerVehicle)) allVehicles.Add(playerVehicle);
    }
}
