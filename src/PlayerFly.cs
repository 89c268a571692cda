/*
 * Drives a flying character from input relative to the main camera. Smoothed axis values give a
 * flattened direction that turns the target transform and, after a short start delay, moves it.
 * This object's own local tilt, pose tweens, wind zone and animator blend value follow that
 * motion. Q and E step the target's height against a downward raycast to the ground. Update does
 * nothing until the local player and an animator are known, and it reads input only while the
 * MirrorPlayer flags allow control.
 */
using UnityEngine;
using MagicaCloth2;
using Mirror;
using DG.Tweening;

public class PlayerFly : MonoBehaviour
{
    public Animator animator;
    public float moveSpeed = 20;
    public Transform target;
    public float rotateSpeed = 10;
    public float smoothTime = 0.5f;
    public float hoverAltitudeRate = 50;
    /// <summary>
    /// Overwritten from the target's height on each Q or E press before it is used.
    /// </summary>
    public float hoverAltitude = -23.01014f;
    public float minHoverAltitude = 0.5f;
    public float maxHoverAltitude = 1000;

    private float vRate;
    private float hRate;
    private float moveRate = 1.0f;
    /// <summary>
    /// Divides the input rates while Left Shift is held, so full input becomes about 1.67.
    /// </summary>
    private float m_walkScale = 0.6f;
    private Vector3 direction;
    private float m_currentV = 0;
    private float m_currentH = 0;
    private Vector3 m_currentDirection = Vector3.zero;
    private float m_interpolation = 15f;
    private Tween tweenBodyMove;
    private Tween tweenBodyRotate;

    public float m_moveSpeed = 150;

    [Header("飞行身体倾斜设置")]
    public float maxTiltAngle = 50;
    public float tiltSmoothSpeed = 8;
    public float tiltDamp = 0.7f;

    private float currentTilt;
    /// <summary>
    /// Seconds of continuous nonzero direction before the target starts moving.
    /// </summary>
    private float maxStartMovetime = 0.4f;
    private float currStartMoveTime;

    public GameObject capeObj;
    public GameObject magicaWindZoneObj;
    public MagicaCapsuleCollider[] magicaCapsuleColliders;

    public Transform player;
    public MirrorPlayer mirrorPlayer;

    void Start()
    {
        // Sets the global time scale, which affects every object, not only this one.
        Time.timeScale = 1;

        currentTilt = 0;
    }

    private void OnEnable()
    {
        currentTilt = 0;
        WhetherShowCape(true);
    }

    public void WhetherShowCape(bool isShow)
    {
        // Toggles the cape along with every listed collider, so these stay in step with OnEnable
        // and OnDisable.
        capeObj.SetActive(isShow);
        if(magicaCapsuleColliders.Length > 0)
        {
            for(int i=0;  i< magicaCapsuleColliders.Length; i++)
            {
                magicaCapsuleColliders[i].gameObject.SetActive(isShow);
            }
        }
    }

    public void SetTargetAndAnim(Transform target, Animator animator)
    {
        this.target = target;
        this.animator=animator;
    }

    void Update()
    {
        if (player == null)
        {
            // The local player may not exist yet, so it is looked up each frame until found; that
            // frame then ends without input handling.
            player = PlayerRolesMaster.Ins.localPlayer;
            if (player != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }
        if (animator == null) return;

        if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
        {
            hRate = Input.GetAxis("Horizontal");
            vRate = Input.GetAxis("Vertical");
            vRate *= moveRate;
            hRate *= moveRate;

            var cameraTransform = Camera.main.transform;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                vRate /= m_walkScale;
                hRate /= m_walkScale;
            }

            m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);
            m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);
            direction = cameraTransform.forward * m_currentV + cameraTransform.right * m_currentH;

            float directionMagnitude = direction.magnitude;
            direction.y = 0;
            // Dropping the vertical part and restoring the old length keeps speed independent of
            // camera pitch. For example, a length-1 direction angled 30° downward stays length 1
            // on the horizontal plane.
            direction = direction.normalized * directionMagnitude;

            float targetTilt = 0f;
            bool isDiagonalMovement = Mathf.Abs(m_currentH) > 0.05f && Mathf.Abs(m_currentV) > 0.05f;

            if (direction.magnitude > 0.01f & isDiagonalMovement)
            {
                float moveDirSign = Vector3.Dot(m_currentDirection, cameraTransform.forward) >= 0 ? 1 : -1;
                // Tilt applies only to diagonal input. With m_currentH at 1, the target is -1 × 50
                // × 0.7 = -35°, flipped when moving against the camera's forward.
                targetTilt = -m_currentH * maxTiltAngle * tiltDamp * moveDirSign;
            }

            // Without diagonal input the target is 0 and the tilt returns at double speed.
            float targetTiltSpeed = isDiagonalMovement ? tiltSmoothSpeed : tiltSmoothSpeed * 2f;

            currentTilt = Mathf.Lerp(currentTilt, targetTilt, Time.deltaTime * targetTiltSpeed);
            var currentTilt2 = transform.localEulerAngles;
            currentTilt2.z = currentTilt;
            transform.localEulerAngles = currentTilt2;

            if (direction != Vector3.zero)
            {
                // The facing direction itself is slerped, so the target turns gradually and moves
                // along the smoothed heading, not the raw input.
                m_currentDirection = Vector3.Slerp(m_currentDirection,direction, Time.deltaTime * m_interpolation);
                target.transform.rotation = Quaternion.LookRotation(m_currentDirection);

                currStartMoveTime += Time.deltaTime;
                if (currStartMoveTime >= maxStartMovetime)
                {
                    // The target moves at m_moveSpeed × 0.4, which is 60 units per second per unit
                    // of direction. Meanwhile this object is tweened back to its local origin,
                    // pitched -15° with the current tilt.
                    target.transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 0.4f;
                    tweenBodyMove = transform.DOLocalMove(Vector3.zero, 0.1f);
                    tweenBodyRotate = transform.DOLocalRotate(new Vector3(-15f, 0, currentTilt), 0.1f);
                    magicaWindZoneObj.SetActive(true);
                }

                var moveMagnitude = Mathf.Abs(direction.magnitude);
                // Near-zero input counts as stopping. It resets the start delay, hands movement
                // back to root motion, and eases the pose upright over 0.5 s, keeping local height
                // and yaw.
                if (moveMagnitude < 0.1f)
                {
                    currStartMoveTime = 0;
                    animator.applyRootMotion = true;
                    var localPos = transform.localPosition.y;
                    var localRotY = transform.localEulerAngles.y;

                    tweenBodyMove = transform.DOLocalMove(new Vector3(0,localPos,0), 0.5f);
                    tweenBodyRotate = transform.DOLocalRotate(new Vector3(0, localRotY, 0), 0.5f);

                    magicaWindZoneObj.SetActive(false);
                }
                if (moveMagnitude >= 0.1f)
                {
                    animator.applyRootMotion = false;
                }
                if (moveMagnitude >= 1)
                {
                    // Shift can push the magnitude above 1, so the animator parameter is capped at
                    // 1.
                    moveMagnitude = 1;
                }

                animator.SetFloat("FlyingFloat", moveMagnitude);
            }
            else
            {
                currentTilt = Mathf.Lerp(currentTilt, 0f, Time.deltaTime * tiltSmoothSpeed * 2.5f);
            }

            if (Input.GetKey(KeyCode.Q))
            {
                hoverAltitude = target.transform.position.y;
                // Each frame held moves 0.01 × hoverAltitudeRate, which is 0.5 units by default,
                // not scaled by time.
                hoverAltitude -= 0.01f * hoverAltitudeRate;
                RaycastHit hit;
                if (Physics.Raycast(target.transform.position, -Vector3.up, out hit, 500))
                {
                    if (target.transform.position.y - hit.point.y <= minHoverAltitude)
                    {
                        // When ground is found within 500 units and the gap is at most
                        // minHoverAltitude, the descent stops at that height above the hit point.
                        hoverAltitude = hit.point.y + minHoverAltitude;
                    }
                }
                // Lerp clamps t to 1, so the new height is applied at once.
                target.transform.position = Vector3.Lerp(target.transform.position, new Vector3(target.transform.position.x, hoverAltitude, target.transform.position.z), 10);
            }

            if (Input.GetKey(KeyCode.E))
            {
                hoverAltitude = target.transform.position.y;
                hoverAltitude += 0.01f * hoverAltitudeRate;
                RaycastHit hit;
                if (Physics.Raycast(target.transform.position, -Vector3.up, out hit, 500))
                {
                    if (target.transform.position.y - hit.point.y >= maxHoverAltitude)
                    {
                        // The climb is capped at maxHoverAltitude above the hit point, but only
                        // when the ray finds ground within 500 units.
                        hoverAltitude = hit.point.y + maxHoverAltitude;
                    }
                }
                target.transform.position = Vector3.Lerp(target.transform.position, new Vector3(target.transform.position.x, hoverAltitude, target.transform.position.z), 10);
            }
        }
    }

    private void OnDisable()
    {
        WhetherShowCape(false);
        // The wind zone is also switched off here, since only movement past the start delay turns
        // it back on.
        magicaWindZoneObj.SetActive(false);
    }
}
