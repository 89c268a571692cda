/*
 * Flies the parent transform as a simple helicopter: Q and E change a clamped forward speed, the
 * input axes turn and pitch it with a banking roll, and Left Shift adds a temporary boost. Update
 * acts only while this object's direct parent is the local player, and moves that parent directly
 * rather than through physics. When isActive is false, the attitude is zeroed and the rotors wind
 * down, while FixedUpdate keeps spinning them at whatever speed remains. The C key cycles a camera
 * through two poses and back to the follow camera.
 */
using UnityEngine;

public class DriveHelicopter : MonoBehaviour
{
    public Transform mainRotorTf;
    public Transform tailSlurryTf;
    public bool isActive;
    /// <summary>
    /// Rotor speed in degrees per second; the tail rotor turns ten times faster. At 100000 with a
    /// 0.02 s step, the main rotor turns 2000 degrees per step.
    /// </summary>
    public float fanRotateSpeed = 100000f;
    public float maxFanRotateSpeed = 100000f;
    public float airplaneSpeed;
    public float minSpeed;
    public float maxSpeed = 100f;
    public float speedAcceleration = 3;
    public float rotateSpeed = 20f;
    public float minRollAngle = -45f;
    public float maxRollAngle = 45f;
    public float minPitchAngle = -45f;
    public float maxPitchAngle = 45f;
    public float resetRotationSpeed = 100f;

    /// <summary>
    /// Extra forward speed. It rises by 10 per frame up to half of maxSpeed while Left Shift is
    /// held, and falls by 10 per frame otherwise.
    /// </summary>
    private float boostValue = 0;
    private float yaw = 0;
    private float pitch = 0;
    private float roll = 0;

    public Camera helicopterCam;
    int camIndex;
    public GameObject clonePlayerObj;
    public CapsuleCollider capsuleCollider;
    private Transform player;

    void OnEnable()
    {
        isActive = true;
        HideCarCam();
    }

    void OnDisable()
    {
        capsuleCollider.enabled = true;
    }

    /// <summary>
    /// Resets the view cycle. Only when the camera was showing does it hide the camera and hand the
    /// main camera back to the follow script.
    /// </summary>
    public void HideCarCam()
    {
        camIndex = 0;
        if (helicopterCam.gameObject.activeSelf)
        {
            helicopterCam.gameObject.SetActive(false);
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    void Update()
    {
        player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null) return;

        // All movement is applied to transform.parent, so input is handled only when that parent
        // is the local player's transform.
        if (transform.parent != player) return;

        if (helicopterCam.gameObject.activeSelf)
        {
            Camera.main.transform.position = helicopterCam.transform.position;
            Camera.main.transform.eulerAngles = helicopterCam.transform.eulerAngles;
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            ChangeHelicopterView();
        }

        if (!isActive)
        {
            yaw = 0;
            pitch = 0;
            roll = 0;
            // Rotors lose 100 per frame while the speed is positive. Once it reaches or passes 0,
            // the next frame sets it to exactly 0.
            if (fanRotateSpeed > 0)
            {
                fanRotateSpeed -= 100;
            }
            else
            {
                fanRotateSpeed = 0;
            }
            return;
        }
        // While active, the rotors return straight to full speed, with no spin-up.
        fanRotateSpeed = maxFanRotateSpeed;


        // Speed changes by 30 per second while Q or E is held. Example: holding E for 2 s from 0
        // gives 60, capped by maxSpeed.
        if (Input.GetKey(KeyCode.Q))
        {
            airplaneSpeed -= Time.deltaTime * 30;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }
        if (Input.GetKey(KeyCode.E))
        {
            airplaneSpeed += Time.deltaTime * 30;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }
        // Movement uses the boost from the previous frame, because handleBoost runs last.
        applyForwardMovement();
        handleRotation();
        handleBoost();
    }

    /// <summary>
    /// Steps 1 and 2 place the camera at fixed local poses and hide the follow script; step 3 wraps
    /// to 0 and restores the follow camera.
    /// </summary>
    public void ChangeHelicopterView()
    {
        camIndex++;
        if (camIndex == 1)
        {
            helicopterCam.transform.localPosition = new Vector3(-0.14f, 0.090f, 2.690f);
            helicopterCam.transform.localEulerAngles = Vector3.zero;

            if (!helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex == 2)
        {
            helicopterCam.transform.localPosition = new Vector3(0, 0.2f, 3.579f);
            helicopterCam.transform.localEulerAngles = new Vector3(10f, 0, 0);

            if (!helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex > 2)
        {
            camIndex = 0;
            if (helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(false);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    void FixedUpdate()
    {
        mainRotorTf.Rotate(Vector3.forward, -Time.deltaTime * fanRotateSpeed, Space.Self);
        tailSlurryTf.Rotate(Vector3.up, Time.deltaTime * fanRotateSpeed * 10, Space.Self);
    }

    void applyForwardMovement()
    {
        // Boost is added only while speed is positive, so a zero or reverse speed is never
        // boosted.
        transform.parent.position += transform.parent.forward * (airplaneSpeed + (airplaneSpeed > 0 ? boostValue : 0)) * Time.deltaTime;
    }

    void handleRotation()
    {
        float rotationX = 0;
        float rotationY = 0;
        rotationX = Input.GetAxis("Horizontal");
        rotationY = -Input.GetAxis("Vertical");


        // Pitch and yaw build at rotateSpeed degrees per second at full input, but roll adds the
        // raw axis value each frame, so full input adds 1 degree per frame before the ±45 clamp.
        pitch += rotationY * rotateSpeed * Time.deltaTime;
        yaw += rotationX * rotateSpeed * Time.deltaTime;

        roll += rotationX;

        // With no horizontal input, roll moves toward 0 by at most resetRotationSpeed × deltaTime
        // without overshooting. Example: roll 3 with a step of 1.6 becomes 1.4, then 0.
        if (rotationX == 0)
        {
            float resetRotationStep = resetRotationSpeed * Time.deltaTime;
            roll = roll > 0 ? roll - Mathf.Min(roll, resetRotationStep) : roll + Mathf.Min(-roll, resetRotationStep);
        }

        roll = Mathf.Clamp(roll, minRollAngle, maxRollAngle);
        pitch = Mathf.Clamp(pitch, minPitchAngle, maxPitchAngle);

        // Roll is negated as the Z angle. The slerp factor deltaTime × 100 reaches 1 at frame
        // times of 0.01 s or more, and the parent then takes the target rotation outright.
        Quaternion quaternion = Quaternion.Euler(new Vector3(pitch, yaw, -roll));
        transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, quaternion, Time.deltaTime * resetRotationSpeed);
    }

    void handleBoost()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            boostValue = Mathf.Clamp(boostValue + 10, 0, maxSpeed * 0.5f);
        }
        else
        {
            boostValue = Mathf.Max(0, boostValue - 10);
        }
    }

    /// <summary>
    /// Sets speed and limits with no clamping, so a speed outside the new range stays until Q or E
    /// is next held.
    /// </summary>
    public void setSpeedValues(float airplaneSpeed, float minSpeed, float maxSpeed)
    {
        this.airplaneSpeed = airplaneSpeed;
        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }
}
