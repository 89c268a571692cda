// Stand-in for the HoverThrusters asset (global namespace, not available here): only the members this project uses.
// While enabled, each physics step it does the thrusters' work on its own Rigidbody (a kinematic one is not moved): it
// holds the body 1 m over the ground under it (a ray down onto the ground's layers, past triggers and its own colliders),
// rising or sinking to that height at up to 5 m/s (no ground under it: it keeps its height), and the keys push it: W and
// S (the Vertical axis) thrust it ahead and back along its forward, A and D (Horizontal) turn it at 60 degrees a second.
// The thrusters are sized for the 100 kg body the game lightens the car to (a lift of up to 2000 N, a thrust of 3000 N:
// with the game's drag of 2, some 15 m/s at full thrust; the car's 1600 kg, with gravity on, is not held up). Disabled,
// it does nothing. It keeps its car model.
using UnityEngine;

public class HoverThrusters : MonoBehaviour
{
    public GameObject carModel;

    const float HoverHeight = 1f, ClimbSpeed = 5f, MaxLift = 2000f, Thrust = 3000f, TurnSpeed = 60f;

    void FixedUpdate()
    {
        var body = GetComponent<Rigidbody>();
        if (body == null || body.isKinematic) return;
        float dt = Time.fixedDeltaTime, climb = 0f;
        RaycastHit ground = default;
        foreach (var hit in Physics.RaycastAll(new Ray(transform.position + Vector3.up * HoverHeight, Vector3.down), Mathf.Infinity, Physics.DefaultRaycastLayers))
            if (!hit.collider.isTrigger && !hit.collider.transform.IsChildOf(transform) && (ground.collider == null || hit.distance < ground.distance))
                ground = hit;
        // The rise (or fall) that closes the gap to the hover height, 2 m/s a metre of it; the lift that reaches it in the step.
        if (ground.collider != null) climb = Mathf.Clamp((ground.point.y + HoverHeight - transform.position.y) * 2f, -ClimbSpeed, ClimbSpeed);
        float lift = Mathf.Clamp(body.mass * ((climb - body.velocity.y) / dt + (body.useGravity ? 9.81f : 0f)), -MaxLift, MaxLift);
        body.rotation = Quaternion.AngleAxis(Input.GetAxis("Horizontal") * TurnSpeed * dt, Vector3.up) * body.rotation;
        body.AddForce(Vector3.up * lift + transform.forward * (Input.GetAxis("Vertical") * Thrust));
    }
}
