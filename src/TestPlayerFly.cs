/*
 * Drives a flying character from keyboard input relative to the main camera. The target is moved
 * and turned, while this body gets a roll tilt and is tweened back to its local rest pose. The
 * animator's FlyingFloat follows input strength, and root motion is switched on near rest. Q and E
 * step the target's height down or up by a fixed amount per frame, kept at least minHoverAltitude
 * above any ground within 500 units below. Target and animator must be set, in the inspector or
 * via SetTargetAndAnim, before Update uses them.
 */
using UnityEngine;
using DG.Tweening;

public class TestPlayerFly : MonoBehaviour
{
    public Animator animator;
    public Transform target;
    public float moveSpeed = 20.0f;    //角色移动速度
    public float rotateSpeed = 10.0f;   //角色转向速度
    public float smoothTime = 0.5f;     //时间阀值

    // 高度速率
    public float hoverAltitudeRate = 50f;
    public float hoverAltitude = -23.01014f;

    // 最低悬浮高度
    public float minHoverAltitude = 0.5f;

    // 最高悬浮高度
    public float maxHoverAltitude = 1000f;

    private float vRate;
    private float hRate;
    private float moveRate = 1f;
    private float m_walkScale = 0.6f;
    private Vector3 direction;
    private Vector3 m_currentDirection = Vector3.zero;
    private float m_currentV;
    private float m_currentH;
    private float m_interpolation = 15;
    public float m_moveSpeed = 150f;

        [Header("飞行身体倾斜设置")]
    
    public float maxTiltAngle = 50f; // 最大倾斜角度(度)
    public float tiltSmoothSpeed = 8f; // 倾斜平滑速度
    public float tiltDamp = 0.7f; // 倾斜阻尼(0-1)

    private DG.Tweening.Tween tweenBodyMove;
    private DG.Tweening.Tween tweenBodyRotate;
    private float currentTilt = 0f;
    //启动移动时间
    private float maxStartMovetime = 0.4f;
    //当前启动移动的时间
    private float currStartMoveTime = 0f;

    void Start()
    {


        // timeScale is global, so starting this component resets the speed of the whole game to
        // normal.
        Time.timeScale=1f;
        currentTilt = 0f;
    }
   void OnEnable()
    {

        currentTilt = 0f;
        
    }
    public void SetTargetAndAnim(Transform target, Animator animator)
    {
        this.target = target;
        this.animator = animator;
    }

    void Update()
    {

        hRate = Input.GetAxis("Horizontal");
        vRate = Input.GetAxis("Vertical");
        vRate *= moveRate;
        hRate *= moveRate;
        Transform cam = Camera.main.transform;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Dividing by 0.6 boosts input: a full axis value of 1 becomes about 1.67 while
            // LeftShift is held.
            vRate = vRate / m_walkScale;
            hRate = hRate / m_walkScale;
        }

        // Exponential smoothing: at 60 fps the factor is about 0.25, so each frame closes a
        // quarter of the gap to the raw input.
        m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);

        direction = cam.forward * m_currentV + cam.right * m_currentH;
        float directionLength = direction.magnitude;
        direction.y = 0;
        // Flattening to the ground plane but restoring the original length keeps speed the same
        // when the camera looks up or down.
        direction = direction.normalized * directionLength;

        //判断是否水平和垂直都移动
        float targetTilt = 0f;
        // Both axes must exceed 0.05, so only diagonal input produces a roll tilt.
        bool isMoving = Mathf.Abs(m_currentH) > 0.05f && Mathf.Abs(m_currentV) > 0.05f; // 设置移动阈值
        
        if (direction.magnitude > 0.01f&&isMoving)
        {
            // 计算倾斜方向(侧向)
            float dirFactor = Vector3.Dot(m_currentDirection, cam.forward) >= 0 ? 1f : -1f;
            // Example: with full right input and a heading along the camera, roll is -1 * 50 * 0.7
            // = -35 degrees; dirFactor flips the sign when the current heading points away from
            // the camera.
            targetTilt = -m_currentH * maxTiltAngle * tiltDamp * dirFactor;
        }
        
        // 平滑过渡倾斜角度
        float smoothTime = isMoving ? tiltSmoothSpeed : tiltSmoothSpeed * 2f; // 不移动时更快回正
        currentTilt = Mathf.Lerp(currentTilt, targetTilt, Time.deltaTime * smoothTime);
        
        // 应用倾斜(Z轴旋转)
        Vector3 originalEuler = transform.localEulerAngles;
        originalEuler.z = currentTilt;
        transform.localEulerAngles = originalEuler;

        if (direction != Vector3.zero)
        {
            //角的四元数向量
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
            //target表示目的物体
            target.transform.rotation = Quaternion.LookRotation(m_currentDirection);
            
            currStartMoveTime += Time.deltaTime;
            // The target only moves after 0.4 seconds of continuous input; at full input it then
            // travels 150 * 0.4 = 60 units per second.
            if (currStartMoveTime >= maxStartMovetime)
            {
                target.transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime*0.4f;
                // 将孩子相对父节点复位
                tweenBodyMove = transform.DOLocalMove( Vector3.zero, 0.1f);
                tweenBodyRotate = transform.DOLocalRotate(new Vector3(-15,0,currentTilt), 0.1f);
            }
            float value = Mathf.Abs(direction.magnitude);
            Debug.Log("value======" + value);

            
            // Near rest (magnitude under 0.1), the startup delay resets, root motion takes over,
            // and the body eases back to level over 0.5 seconds, keeping its local height and yaw.
            if (value < 0.1f)
            {
                currStartMoveTime = 0;                
                animator.applyRootMotion = true;
                
                float localY= transform.localPosition.y;
                float localYEuler= transform.localEulerAngles.y;

                tweenBodyMove = transform.DOLocalMove( new Vector3(0f,localY,0), 0.5f);
                tweenBodyRotate = transform.DOLocalRotate(new Vector3(0,localYEuler,0), 0.5f);
            }

            //不等于0为让其恢复到fly的默认动作,为默认状态0则停止移动
            if (value >= 0.1f)
            {
                animator.applyRootMotion = false;
            }

            if (value >= 1f)
            {
                // FlyingFloat is capped at 1, although Shift can push the magnitude above it.
                value = 1;
            }
            animator.SetFloat("FlyingFloat", value);
            
        }
        else
        {
            // 不移动时继续平滑回正
            currentTilt = Mathf.Lerp(currentTilt, 0f, Time.deltaTime * tiltSmoothSpeed * 2.5f);
        }

        if(Input.GetKey(KeyCode.Q))
        {
            hoverAltitude=target.transform.position.y;
            // Each frame the key is held lowers the goal by 0.01 * 50 = 0.5 units, so the rate
            // depends on frame rate: 30 units per second at 60 fps.
            hoverAltitude -= 0.01f * hoverAltitudeRate;
            // 高度做减法
                            //创建射线
            RaycastHit hit;
            if(Physics.Raycast(target.transform.position,-Vector3.up,out hit, 500)){
               
               //同时要求 参考高度 大于一定的值
               if(target.transform.position.y-hit.point.y <=minHoverAltitude)
               {  //不能贴地飞行
                   // Example: at y 10.3 over ground at 10.0, the gap of 0.3 is within 0.5, so the
                   // goal becomes 10.5 and the target is pushed up.
                   hoverAltitude=hit.point.y + minHoverAltitude;
               }
                
            }
            // Lerp clamps its factor of 10 to 1, so the target jumps straight to the goal height.
            target.transform.position = Vector3.Lerp(target.transform.position,
                                               new Vector3(target.transform.position.x, hoverAltitude,
                                                           target.transform.position.z), 10);
        }
        if(Input.GetKey(KeyCode.E))
        {
            hoverAltitude=target.transform.position.y;
            hoverAltitude += 0.01f * hoverAltitudeRate;
            // 高度做加法
                  //创建射线
            RaycastHit hit;
            if(Physics.Raycast(target.transform.position,-Vector3.up,out hit, 500)){
               if(target.transform.position.y-hit.point.y >=maxHoverAltitude)
               {
                   hoverAltitude=hit.point.y + maxHoverAltitude;
               }
            }
            
            target.transform.position = Vector3.Lerp(target.transform.position,
                                               new Vector3(target.transform.position.x, hoverAltitude,
                                                           target.transform.position.z), 10);
        }

    }



}
