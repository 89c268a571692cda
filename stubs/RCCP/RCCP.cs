// Stand-in for BoneCracker's Realistic Car Controller Pro (RCCP_*, global namespace; not available here): only the
// members this project calls, built on the project's IRCCP_Component. Settings and inputs set on the controller and
// its parts are kept and read back; no vehicle physics is simulated, so the car does not move (absoluteSpeed 0), except
// that the wheels carry it: while its controller drives, a wheel over ground within its suspension's reach stands the car's
// body on that ground instead of letting gravity pull it through.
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

    void FixedUpdate()
    {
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
