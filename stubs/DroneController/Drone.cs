// Stand-in for the Drone Controller kit's scripts (DroneMovement, DroneCamera, DronePropelers; global namespace;
// not available here, src/DroneController holds one of its files): only the members this project uses, written from
// the game's callers. DroneMovement flies its own Rigidbody by forces in FixedUpdate while enabled: it holds it up
// against gravity, rises and sinks with I/K (or the on-screen Upward/Downward buttons), leans forward/back and
// sideways with the movement keys (W/S, A/D or the arrows) and moves along its yaw by that lean, and turns with J/L
// (or LeftRotate/RightRotate). DroneCamera keeps the camera behind the picked drone in LateUpdate. The propellers do
// not spin.
using System.Collections.Generic;
using UnityEngine;

public class DroneMovement : MonoBehaviour
{
    // Yaw in degrees: the wanted one follows the rotate input, the current one eases to it and turns the body.
    public float wantedYRotation;
    public float currentYRotation;
    // The lean in degrees (forward positive, right positive) and how fast it changes (degrees a second); the drone
    // moves by its lean, so clearing these (as the game does after placing it) stops it.
    public float tiltAmountForward;
    public float tiltVelocityForward;
    public float tiltAmountSideways;
    public float tiltVelocitySideways;

    const float MaxTilt = 20f, LeanTime = 0.25f, MaxSpeed = 20f, ClimbSpeed = 8f, TurnSpeed = 90f, TurnEase = 5f;
    // The rotors are sized for the drone the game makes (a 10 kg body): they carry its weight and push it by up to
    // 20 m/s² more. The body made heavier in another mode (the car's 1600 kg) is barely moved by them.
    const float DroneMass = 10f, MaxPush = 20f;

    readonly HashSet<DroneInputType> pressed = new HashSet<DroneInputType>();

    // On-screen buttons press and release the drone's inputs.
    public void DroneBtnInput(DroneInputType inputType, bool isDown)
    {
        if (isDown) pressed.Add(inputType); else pressed.Remove(inputType);
    }

    float Held(KeyCode key, DroneInputType button) => Input.GetKey(key) || pressed.Contains(button) ? 1f : 0f;

    void FixedUpdate()
    {
        var body = GetComponent<Rigidbody>();
        // A kinematic body is not moved by forces (the game holds the drone so while it places it).
        if (body == null || body.isKinematic) return;
        float dt = Time.deltaTime;

        wantedYRotation += (Held(KeyCode.L, DroneInputType.RightRotate) - Held(KeyCode.J, DroneInputType.LeftRotate)) * TurnSpeed * dt;
        currentYRotation += Mathf.DeltaAngle(currentYRotation, wantedYRotation) * Mathf.Min(1f, TurnEase * dt);
        body.rotation = Quaternion.Euler(0f, currentYRotation, 0f);

        tiltVelocityForward = (Input.GetAxis("Vertical") * MaxTilt - tiltAmountForward) / LeanTime;
        tiltAmountForward += tiltVelocityForward * dt;
        tiltVelocitySideways = (Input.GetAxis("Horizontal") * MaxTilt - tiltAmountSideways) / LeanTime;
        tiltAmountSideways += tiltVelocitySideways * dt;

        float climb = Held(KeyCode.I, DroneInputType.Upward) - Held(KeyCode.K, DroneInputType.Downward);
        Vector3 wanted = body.rotation * new Vector3(tiltAmountSideways, 0f, tiltAmountForward) * (MaxSpeed / MaxTilt) + Vector3.up * climb * ClimbSpeed;
        // The push that brings the drone to the wanted velocity within the step, as far as the rotors reach, and the lift.
        Vector3 push = (wanted - body.velocity) / dt;
        if (push.magnitude > MaxPush) push = push.normalized * MaxPush;
        body.AddForce(DroneMass * (push + (body.useGravity ? Vector3.up * 9.81f : Vector3.zero)));
    }
}

public class DroneCamera : MonoBehaviour
{
    public GameObject ourDrone;
    public bool pickedMyDrone;
    public Vector3 positionBehindDrone = new Vector3(0, 2, -4);
    // The pitch at which the view from 4 m behind, 3.7 m up looks at 2 m over the drone, where the game's returns to
    // this camera look before easing to this pitch (UIMain, MirrorPlayer.DelayedMovesAndFlyMode): atan(1.7 / 4), until the slider sets it.
    public float currDroneCamRotateX = 23f;
    public float minDroneCamRotateX = -10f;
    public float maxDroneCamRotateX = 70f;
    public float zScrollValue;
    public float yScrollValue;
    public float zScrollAmountSensitivityTemp;
    public float yScrollAmountSensitivityTemp;

    // The camera sits at positionBehindDrone (shifted by the scroll values) in the drone's yaw, pitched by currDroneCamRotateX.
    void LateUpdate()
    {
        if (!pickedMyDrone || ourDrone == null) return;
        var yaw = Quaternion.Euler(0f, ourDrone.transform.eulerAngles.y, 0f);
        transform.position = ourDrone.transform.position + yaw * (positionBehindDrone + new Vector3(0f, yScrollValue, zScrollValue));
        transform.rotation = yaw * Quaternion.Euler(currDroneCamRotateX, 0f, 0f);
    }
}

public class DronePropelers : MonoBehaviour
{
}
