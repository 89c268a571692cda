/*
 * Moves the parent transform in a flying style from keyboard input while active and parented
 * directly under PlayerRolesMaster.Ins.localPlayer. Each frame, Q and E set the cruise speed,
 * forward motion and rotation are written to the parent, and Left Shift builds or drains a boost.
 * The body child is also shaken at random intervals. The yaw, pitch and roll angles build up
 * across frames and are zeroed whenever isActive is false.
 */
using DG.Tweening;
using MetaMask.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DriveWarjet : MonoBehaviour
{
    public bool isActive = false;
    public float maxSpeed = 100f;
    public float airplaneSpeed;
    public float minSpeed;
    public float speedAcceleration = 3f;
    public float rotateSpeed = 20f;

    /// <summary>
    /// Extra speed from Left Shift, from 0 to half of maxSpeed. It is added only while
    /// airplaneSpeed is positive.
    /// </summary>
    private float boostValue;

    public float minRollAngle = -45f;
    public float maxRollAngle = 45f;
    public float minPitchAngle = -45f;
    public float maxPitchAngle = 45f;
    public float resetRotationSpeed = 100f;
    private float yaw;
    private float pitch;
    private float roll;
    public GameObject bodyObj;
    private float currShakeTimeInterval;
    private float maxShakeTimeInterval = 20f;
    private Tween tweenShake;

    private void OnEnable()
    {
        isActive = true;
    }

    private void Update()
    {
        if (!isActive)
        {
            yaw = 0f;
            pitch = 0f;
            roll = 0f;
            currShakeTimeInterval = 0f;
            return;
        }

        Transform playerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (playerTransform == null) return;
        // Movement and rotation are written to transform.parent, so it only runs when that parent
        // is the local player.
        if (transform.parent != playerTransform) return;
        if (Input.GetKey(KeyCode.Q))
        {
            // Holding Q or E changes speed by 30 units per second, clamped into
            // minSpeed..maxSpeed.
            airplaneSpeed = airplaneSpeed - Time.deltaTime * 30f;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }
        if (Input.GetKey(KeyCode.E))
        {
            airplaneSpeed = airplaneSpeed + Time.deltaTime * 30f;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }

        applyForwardMovement();
        handleRotation();
        handleBoost();

        BodyShake();
    }

    private void BodyShake()
    {
        if (bodyObj == null) return;

        currShakeTimeInterval += Time.deltaTime;
        if (currShakeTimeInterval >= maxShakeTimeInterval)
        {
            // The int overload of Random.Range excludes the upper bound, so the next wait is 20 to
            // 29 seconds.
            maxShakeTimeInterval = Random.Range(20, 30);
            tweenShake = bodyObj.transform.DOShakeRotation(3f, new Vector3(0, 0, 5), 10, 90f, true);
            currShakeTimeInterval = 0;
        }
    }

    private void applyForwardMovement()
    {
        transform.parent.position = transform.parent.position + transform.parent.forward * (airplaneSpeed + (airplaneSpeed > 0 ? boostValue : 0)) * Time.deltaTime;
    }

    private void handleRotation()
    {
        float yawInput = 0;
        float pitchInput = 0;

        yawInput = Input.GetAxis("Horizontal");
        pitchInput = -Input.GetAxis("Vertical");

        pitch += pitchInput * rotateSpeed * Time.deltaTime;
        yaw += yawInput * rotateSpeed * Time.deltaTime;
        // Roll grows by the raw axis value each frame, not scaled by time. With no yaw input it
        // eases back toward 0 without overshoot: roll 10 at deltaTime 0.02 becomes 8, and roll 1
        // becomes 0.
        roll += yawInput;
        if (yawInput == 0f)
        {
            float increment = resetRotationSpeed * Time.deltaTime;
            roll = roll > 0f ? roll - Mathf.Min(roll, increment) : roll + Mathf.Min(-roll, increment);
        }
        roll = Mathf.Clamp(roll, minRollAngle, maxRollAngle);
        pitch = Mathf.Clamp(pitch, minPitchAngle, maxPitchAngle);

        Quaternion newRotation = Quaternion.Euler(new Vector3(pitch, yaw, -roll));
        // Slerp clamps t to 1, so with resetRotationSpeed 100, any frame of 0.01 s or longer
        // applies newRotation outright.
        transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, newRotation, Time.deltaTime * resetRotationSpeed);
    }


    private void handleBoost()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Boost changes by 10 per frame, not per second; with maxSpeed 100 it caps at 50.
            boostValue = Mathf.Clamp(boostValue + 10f, 0, maxSpeed * 0.5f);
        }
        else
        {
            boostValue = Mathf.Max(0f, boostValue - 10f);
        }
    }

    public void setSpeedValues(float airplaneSpeed, float minSpeed, float maxSpeed)
    {
        this.airplaneSpeed = airplaneSpeed;
        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }
}
