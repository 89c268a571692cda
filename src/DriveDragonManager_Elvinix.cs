/*
 * Flies a dragon driven by a CharacterController from the keyboard: each Update runs
 * DragonFlyControl, which turns key presses into a forward speed, a yaw step and a pitch step,
 * passes them to the animator, rotates the dragon and moves it along its nose. Speed lives only in
 * the public speed field, which collisions reduce through OnControllerColliderHit. Enabling the
 * component resets the camera to the full-body view, and disabling it frees the cursor.
 * CameraControl orbits a camera around target from the mouse and pulls it in front of obstacles,
 * using the distance and angles that the flight code and AutoReset set.
 */
using UnityEngine;

/// <summary>
/// 飞龙操作相机的类型
/// </summary>
public enum DragonCameraType
{
    /// <summary>
    /// 半自由状态
    /// </summary>
    HalfFree,
    /// <summary>
    /// 操作镜头锁定状态
    /// </summary>
    CameraControllerLocked
}

public class DriveDragonManager_Elvinix : MonoBehaviour
{

    [Header("飞龙相机操作模式")]
    public DragonCameraType dragonCameraType = DragonCameraType.HalfFree;

    [Header("镜头水平移动速度")]
    public float xSpeed = 200.0f;
    [Header("镜头垂直移动速度")]
    public float ySpeed = 200.0f;
    [Header("镜头垂直移动最小视野")]
    public float yMinLimit = -50f;
    [Header("镜头垂直移动最大视野")]
    public float yMaxLimit = 50f;
    [Header("当前相机与人物的真实距离")]
    public float distance = 10f;
    [Header("当前相机与人物的目标距离")]
    public float targetDistance = 10f;
    [Header("全身观察视角距离")]
    public float godPerspective = 10f;
    [Header("越肩观察视角距离")]
    public float overTheShoulderPerspective = 10f;
    [Header("观察视角切换插值速度")]
    public float perspectiveDamping = 5f;

    [Header("飞龙普通飞行加速度")]
    public float flyAcceleration = 30f;
    [Header("飞龙冲刺飞行加速度")]
    public float superFlyAcceleration = 45f;
    [Header("飞龙最大飞行速度")]
    public float maxFlySpeed = 60f;
    [Header("飞龙最大冲刺飞行速度")]
    public float maxSuperFlySpeed = 100f;
    [Header("空气阻力")]
    public float airResistance = 10f;
    [Header("最大转弯速度")]
    public float maxTurningSpeed = 30f;
    [Header("最小转弯速度")]
    public float minTurningSpeed = 10f;

    [Space(40)]
    [Header("飞龙加速键")]
    public KeyCode accelerateKey = KeyCode.W;
    [Header("飞龙冲刺加速键")]
    public KeyCode superAccelerateKey = KeyCode.Space;
    [Header("飞龙减速键")]
    public KeyCode decelerationKey = KeyCode.S;
    [Header("飞龙左转键")]
    public KeyCode turnLeftKey = KeyCode.A;
    [Header("飞龙右转键")]
    public KeyCode turnRightKey = KeyCode.D;
    [Header("飞龙爬升键")]
    public KeyCode climbingKey = KeyCode.E;
    [Header("飞龙俯冲键")]
    public KeyCode subductionKey = KeyCode.Q;

    [Header("飞龙本身")]
    public Transform player;
    [Header("玩家运动组件")]
    public CharacterController playerMovement;
    [Header("飞龙动画控制器")]
    public Animator anim;

    [Header("相机矩阵组件")]
    public Transform cameraTrans;
    [Header("相机观察对象")]
    public Transform target;
    [Header("相机当前是否可控")]
    public bool canControlCamera = false;

    private float x_Camera = 0;          // 相机水平旋转值
    private float y_Camera = 0;          // 相机垂直旋转值
    RaycastHit hitInfo;

    [Space(40)]
    [Header("当前飞龙速度")]
    public float speed = 0;
    [Header("当前转弯速度")]
    public float turningSpeed = 0f;
    private float horizontal = 0f;           // 玩家快捷键-水平平动速度
    private float vertical = 0f;             // 玩家快捷键-纵向平动速度
    private float x_Dragon = 0f;
    private float y_Dragon = 0f;
    private Vector3 flyDir = Vector3.zero;
    /// <summary>
    /// False对应上下极限位置并且有垂直速度，以此判断是否生效转弯
    /// </summary>
    private bool UpOrDown = false;

    public float bankRotationAcceleration;

    public float bankRotationAngle = 33f;

    public float bankRotationSpeed = 0.2f;
    void Start()
    {
        // Start runs after OnEnable, so the AutoReset values are already in place when the main
        // camera is taken here; a camera tagged MainCamera must exist, or Camera.main is null.
        Init(Camera.main.transform);
    }

    private void OnEnable()
    {
        // Runs on each enable, so every re-enable puts the camera back at the full-body distance,
        // with yaw 0 and pitch 30.
        AutoReset();
    }


    private void OnDisable()
    {
        // Hands the cursor back to the system when dragon control stops.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="cameraTrans_P"></param>
    public void Init(Transform cameraTrans_P)
    {
        cameraTrans = cameraTrans_P;
    }

    /// <summary>
    /// Reset the camera state
    /// </summary>
    private void AutoReset()
    {
        canControlCamera = true;
        targetDistance = godPerspective;
        distance = targetDistance;

        x_Camera = 0f;
        y_Camera = 30f;
    }


    void Update()
    {
        DragonFlyControl();
    }

    void FixedUpdate()
    {

    }

    void LateUpdate()
    {

    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Angle between the nose and the contact point; a small angle means a head-on hit, which
        // stops the dragon outright.
        float angle = Vector3.Angle(player.forward, hit.point - player.position);
        if (angle < 50)
        {
            speed = 0;
        }
        else if (angle >= 50 && angle < 90)
        {
            // Braking falls linearly from superFlyAcceleration at 50 degrees to a tenth of it at
            // 90; with the default 45 that is 45 per second at 50, 24.75 at 70 and 4.5 near 90.
            speed -= (superFlyAcceleration - (superFlyAcceleration - superFlyAcceleration * 0.1f) * ((angle - 50) / 40)) * Time.deltaTime;
        }
        else
        {
            // Side or rear contacts only shave off a tenth of flyAcceleration per second, 3 with
            // the defaults.
            speed -= flyAcceleration * 0.1f * Time.deltaTime;
        }
    }

    private void DragonFlyControl()
    {
        // Pitch and yaw are per-frame steps in degrees, so they start from zero on each call.
        x_Dragon = 0f;
        y_Dragon = 0f;

        //飞速计算控制
        if (Input.GetKey(accelerateKey))
        {
            // The sprint key only counts while the accelerate key is held.
            if (Input.GetKey(superAccelerateKey))
            {
                vertical = 2f;
                // The cap is checked before adding, so speed can pass the maximum by one frame's
                // increment. After a sprint, holding only the accelerate key neither adds to nor
                // removes speed above maxFlySpeed.
                if (speed < maxSuperFlySpeed)
                {
                    speed += Time.deltaTime * superFlyAcceleration;
                }
            }
            else
            {
                vertical = 1f;
                if (speed < maxFlySpeed)
                {
                    speed += Time.deltaTime * flyAcceleration;
                }
            }
        }
        else if (Input.GetKey(decelerationKey))
        {
            // vertical (-1 to 2) and horizontal (-1 to 1) go to the animator, and when both are
            // zero the full-body camera distance is chosen below.
            vertical = -1;
            if (speed > 0)
            {
                speed -= Time.deltaTime * flyAcceleration;
            }
        }
        else
        {
            vertical = 0;
            if (speed > 0f)
            {
                // With no throttle key, speed bleeds away at airResistance per second while it is
                // positive.
                speed -= Time.deltaTime * airResistance;
            }
        }

        //转弯速度控制
        float remainingSpeedMultiple = 1 - (speed / maxFlySpeed);
        // Turning slows as speed rises: at speed 0 the rate is maxTurningSpeed (30); at 30 of a 60
        // maximum it is 10 + 20 * 0.5 = 20; at or past maxFlySpeed the factor is floored to 0.05,
        // giving 11 degrees per second.
        if (remainingSpeedMultiple <= 0)
        {
            remainingSpeedMultiple = 0.05f;
        }
        turningSpeed = minTurningSpeed + ((maxTurningSpeed - minTurningSpeed) * remainingSpeedMultiple);

        //飞龙转弯控制
        if (Input.GetKey(turnLeftKey))
        {
            // Yaw step for this frame; a negative value turns left around the dragon's own up
            // axis.
            y_Dragon = -turningSpeed * Time.deltaTime;
            horizontal = -1f;
        }
        else if (Input.GetKey(turnRightKey))
        {
            y_Dragon = turningSpeed * Time.deltaTime;
            horizontal = 1f;
        }
        else
        {
            y_Dragon = 0f;
            horizontal = 0f;
        }

        float angle = 0;
        bool stopRolling = false;
        //爬升降落飞行控制
        if (Input.GetKey(climbingKey))
        {
            // Angle from straight up to the nose. Climbing continues only while the nose is more
            // than 40 degrees from vertical and the dragon is moving, and a negative Euler X step
            // raises the nose.
            angle = Vector3.Angle(Vector3.up, player.forward);
            Debugger.Log("up   elevationAngle===========" + angle.ToString());

            if (angle > 40 && speed > 0)
            {
                x_Dragon = -turningSpeed * Time.deltaTime;
            }
            else
            {
                x_Dragon = 0;
            }
            // Set whenever a pitch key is held, even at the 40-degree limit, which keeps the
            // auto-levelling below from acting.
            UpOrDown = true;
        }
        else if (Input.GetKey(subductionKey))
        {
            // Mirrors the climb: the angle is measured from straight down, and a positive X step
            // lowers the nose.
            angle = Vector3.Angle(Vector3.down, player.forward);
            Debugger.Log("down   elevationAngle===========" + angle.ToString());

            if (angle > 40 && speed > 0)
            {
                x_Dragon = turningSpeed * Time.deltaTime;
            }
            else
            {
                x_Dragon = 0;
            }
            UpOrDown = true;
        }
        else
        {
            x_Dragon = 0f;
            UpOrDown = false;
            angle = 0;
        }



        //当前相机操作类型为飞龙半自由状态时
        //设置当前飞龙的观察距离和视角
        if (dragonCameraType == DragonCameraType.HalfFree)
        {
            // Mathf.SmoothStep clamps its t to 0..1, so with perspectiveDamping at the default 5
            // the distance jumps straight to the target instead of easing toward it.
            if (horizontal == 0f && vertical == 0f)
            {
                canControlCamera = true;
                targetDistance = Mathf.SmoothStep(targetDistance, godPerspective, perspectiveDamping);
            }
            else
            {
                // While the dragon is steering or throttling, the camera is taken off the mouse
                // and held at the over-the-shoulder distance.
                canControlCamera = false;
                targetDistance = Mathf.SmoothStep(targetDistance, overTheShoulderPerspective, perspectiveDamping);
            }
        }
        anim.SetFloat("horizontal", horizontal);
        anim.SetFloat("vertical", vertical);
        //根据当前飞行的速度播放相关动画
        anim.SetFloat("speed", speed);

        // Auto-levelling runs when no pitch key is held or when the dragon is almost still.
        if (!UpOrDown || speed < 0.01f)
        {
            angle = Vector3.Angle(Vector3.up, player.forward);
            // Above 92 degrees from up the nose points below the horizon and is raised; below 88
            // it is lowered. Each correction is half of min plus max turning speed, 20 degrees per
            // second with the defaults. Between 88 and 92 the dragon counts as level.
            if (angle > 92)
            {
                x_Dragon = -0.5f * (minTurningSpeed + maxTurningSpeed) * Time.deltaTime;
            }
            else if (angle < 88)
            {
                x_Dragon = 0.5f * (minTurningSpeed + maxTurningSpeed) * Time.deltaTime;
            }
            else
            {
                stopRolling = true;
            }
        }


        //计算出当前飞龙所应朝向 然后翻转到相应的角度
        flyDir = player.TransformDirection(Quaternion.Euler(x_Dragon, y_Dragon, 0) * Vector3.forward);
        // Once level, the vertical part of the new heading is flattened, here straight to 0
        // because SmoothStep clamps t.
        if (stopRolling)
        {
            flyDir.y = Mathf.SmoothStep(flyDir.y, 0, perspectiveDamping);
        }

        // The heading comes from the local pitch and yaw steps turned into world space; dropping
        // the Z Euler angle next removes any roll that LookRotation leaves.
        Quaternion targetRotation = Quaternion.LookRotation(flyDir, player.up);
        player.rotation = Quaternion.Euler(targetRotation.eulerAngles.x, targetRotation.eulerAngles.y, 0);

        // CharacterController.Move resolves collisions, which is what raises
        // OnControllerColliderHit.
        playerMovement.Move(player.forward.normalized * speed * Time.deltaTime);
    }

    /// <summary>
    /// Control the dragon's camera
    /// </summary>
    private void CameraControl()
    {
        // Needs both the camera and the followed target; otherwise it only logs errors and leaves
        // the camera where it is.
        if (cameraTrans != null && target != null)
        {
            distance = targetDistance;

            Vector3 targetDir;
            Quaternion cameraTargetRotation;
            Vector3 cameraTargetPosition;

            if (canControlCamera)
            {
                // Mouse deltas are scaled by speed times 0.02, so at 200 one unit of mouse axis
                // turns the camera 4 degrees.
                x_Camera += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y_Camera -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

                y_Camera = ClampAngle(y_Camera, yMinLimit, yMaxLimit);


                targetDir = target.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;
                cameraTargetRotation = Quaternion.LookRotation(targetDir, target.up);
                cameraTargetPosition = target.position + ((-targetDir) * distance);
            }
            else
            {
                // Without mouse control the view returns behind the target at pitch 28; the
                // clamped SmoothStep makes this immediate with damping 5.
                x_Camera = Mathf.SmoothStep(x_Camera, 0, (perspectiveDamping));
                y_Camera = Mathf.SmoothStep(y_Camera, 28, (perspectiveDamping));

                targetDir = target.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;
                cameraTargetRotation = Quaternion.LookRotation(targetDir, target.up);
                cameraTargetPosition = target.position + ((-targetDir) * distance);
            }

            //相机遮挡修复
            if (Physics.Raycast(target.position, cameraTargetPosition - target.position, out hitInfo, targetDistance))
            {
                // A wall between the target and the camera pulls the camera to just in front of
                // the hit: a hit 6 units away gives a distance of 5.99.
                distance = Vector3.Distance(hitInfo.point, target.position) - 0.01f;
                cameraTargetPosition = target.position + ((-targetDir) * distance);
            }

            cameraTrans.rotation = cameraTargetRotation;
            cameraTrans.position = cameraTargetPosition;
        }
        else
        {
            if (cameraTrans == null)
            {
                Debugger.LogError("DriveDragonManager_Elvinix:没有相机在观察飞龙！");
            }
            if (target == null)
            {
                Debugger.LogError("DriveDragonManager_Elvinix:相机没有观察对象！");
            }
        }
    }

    private float ClampAngle(float angle, float min, float max)
    {
        // Wraps once by 360 before clamping, so -370 becomes -10 and 400 becomes 40, and both are
        // then clamped to the min..max range.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }

}
