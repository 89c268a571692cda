/*
 * Third-person control for a Rigidbody character. FixedUpdate moves it relative to the camera's
 * yaw. Update handles zoom, sprint, jump and quit. LateUpdate drags the camera by the player's
 * displacement and orbits it while the left mouse button is held. Movement state goes to
 * OpenAIStatic, and movement is blocked while OpenAIStatic.isTaking is set. cameraRotate links the
 * two halves: it changes only while the camera is rotated, and Move reads it on each physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{

    public int speed = 5;      //移动速度
    public int shiftRate = 5;          //加速
    Camera cam;
    private float rotateSpeed = 1f;    //视角旋转速度
    public float jumpSpeed = 10;           //跳跃速度
    public float minimumY = -30f;          //限制视角
    public float maximumY = 45f;
    public bool canJump = true;
    public Camera myCamera;
    Rigidbody myRigidbody;
    /// <summary>
    /// Player position at the previous camera update, used to move the camera by the same
    /// displacement.
    /// </summary>
    Vector3 offset;
    /// <summary>
    /// Camera yaw in radians, e.g. 90 degrees is π/2; it stays 0 until the first left-drag, so
    /// until then input maps straight onto world axes.
    /// </summary>
    float cameraRotate;                //摄像机转向
    Animator anim;
    public AudioSource audioSource;

    [Range(1f, 50f)]
    public float zoomSpeed = 10f; // 缩放速度

    public float minFOV = 20f; // 最小畸变程度
    public float maxFOV = 60f; // 最大畸变程度
    public float rotationSpeed = 1f;
    private float baseFOV;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        camMainLastEuler = Camera.main.transform.localEulerAngles;
        camMainLastPos = Camera.main.transform.localPosition;

        myRigidbody = GetComponent<Rigidbody>();
        offset = transform.position;
        anim = GetComponent<Animator>();
        cam = myCamera.GetComponent<Camera>();
    }

    void FixedUpdate()
    {
        Move();     //移动
    }

    void Jump()            //跳跃
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            anim.Play("Jump");

            Vector2 speed = new Vector2(0, jumpSpeed);
            // The Vector2 product keeps only the vertical part and z becomes 0, so velocity is (0,
            // jumpSpeed, 0) and horizontal motion stops until Move writes velocity again.
            myRigidbody.velocity = (speed * Vector2.up);
        }
    }

    void Move()            //移动
    {
        Vector3 velocity = myRigidbody.velocity;        //获取刚体的值       
        float moveY = Input.GetAxis("Vertical");              //读取键盘上的移动按键
        float moveX = Input.GetAxis("Horizontal");
        // Includes vertical velocity, so the animator Speed rises while falling or jumping even
        // with no input.
        OpenAIStatic.move = new Vector3(moveX, velocity.y, moveY);         //运动方向                   
        UpdateAnim();               

        // 0.05 is the dead zone on both input axes.
        if ((Mathf.Abs(moveX) > 0.05f || Mathf.Abs(moveY) > 0.05f) && !OpenAIStatic.isTaking)             //如果有按任何键
        {
            OpenAIStatic.isRunning = true;

            float distY = Mathf.Sin(cameraRotate);
            float distX = Mathf.Cos(cameraRotate);
            // Rotates the input by the yaw; e.g. yaw π/2 (sin 1, cos 0) with forward input moveY 1
            // gives x = 1 and z = 0, so the player moves along +X.
            myRigidbody.velocity = new Vector3((moveY * distY + moveX * distX) * speed, velocity.y, (moveY * distX - moveX * distY) * speed);             //将移动的方向转为世界坐标，乘上速度，并且保留原来的y轴的值（由重力获得），赋给速度

            // Runs only with input above the dead zone, so LookRotation never gets a zero vector.
            transform.rotation = Quaternion.LookRotation(new Vector3(moveY * distY + moveX * distX, 0, moveY * distX - moveX * distY));       //保证人物的旋转朝向正确
        }
        else
        {
            if (OpenAIStatic.isRunning)
                OpenAIStatic.isRunning = false;
        }
    }

    void Update()
    {
        ScrollWheel();

        FastRun();

        if (canJump == true)
            Jump();             //跳跃

        // Quits on every frame the key is held; in the editor Application.Quit has no effect.
        if (Input.GetKey(KeyCode.Escape))          //退出游戏
        {
            Application.Quit();
        }
    }

    public static Vector3 camMainLastEuler;
    public static Vector3 camMainLastPos;

    void ScrollWheel()        //滚轮实现视角大小
    {
        float scrollWheel = Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;

        // Example: FOV 60, scroll 0.1 and zoomSpeed 10 give 59, clamped to [minFOV, maxFOV].
        float newFOV = Camera.main.fieldOfView - scrollWheel;
        newFOV = Mathf.Clamp(newFOV, minFOV, maxFOV);

        Camera.main.fieldOfView = newFOV;
    }
    private bool isZoomedOut = false;
    /// <summary>
    /// The first scroll down snaps to maxFOV and the next scroll up snaps to minFOV; further
    /// scrolling in the same direction changes FOV gradually within limits.
    /// </summary>
    void zoomFOV()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        float scrollWheel = scroll * zoomSpeed;

        // 检查滚轮方向
        if (scroll < 0 && !isZoomedOut)
        {
            // 如果滚动方向是向下且未处于缩小状态，则缩小视野
            isZoomedOut = true;
            Camera.main.fieldOfView = maxFOV;
        }
        else if (scroll > 0 && isZoomedOut)
        {
            // 如果滚动方向是向上且处于缩小状态，则放大视野
            isZoomedOut = false;
            Camera.main.fieldOfView = minFOV;
        }
        else
        {
            //已经缩小了屏幕还向下滑
            //已经放大了屏幕还向上滑
            float newFOV = Camera.main.fieldOfView - scrollWheel;
            newFOV = Mathf.Clamp(newFOV, minFOV, maxFOV);

            Camera.main.fieldOfView = newFOV;
        }

    }
    /// <summary>
    /// Only objects tagged Ground re-enable jumping; other contacts leave canJump unchanged.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        
        //检测碰撞的目标
        Debugger.Log("谁进入了" + collision.gameObject.name);

        //检测碰撞的目标的标签
        if (collision.gameObject.tag == "Ground")
        {
            Debugger.Log("接触地面了");
            canJump = true;
        }

    }

    private void OnCollisionExit(Collision collision)
    {
        // Leaving any Ground object disables jumping, even if another Ground object is still
        // touched.
        if (collision.gameObject.tag != "Ground")
            return;
        canJump = false;
        Debugger.Log("离开地面了");
    }

    void LateUpdate()           //视角旋转操作
    {
        CameraRotate();
    }

    void CameraRotate()          //摄像机跟随
    {
        // Moves the camera by the player's movement since the last frame, which keeps the orbit
        // distance.
        myCamera.transform.position += transform.position - offset;
        offset = transform.position;

        if (Input.GetMouseButton(0))             //	左键控制视角旋转
        {
            float mouseX = Input.GetAxis("Mouse X") * rotateSpeed;
            float mouseY = Input.GetAxis("Mouse Y") * rotateSpeed;
            // The stronger mouse axis wins: a mostly horizontal drag orbits around world up,
            // otherwise the camera pitches around its own right axis.
            if (Mathf.Abs(mouseY) < Mathf.Abs(mouseX))             //控制左右移动
            {
                myCamera.transform.RotateAround(transform.position, Vector3.up, mouseX);
            }
            else              //控制上下移动，并限制上下移动范围
            {
                Vector3 tempPos = myCamera.transform.position;
                Quaternion tempQua = myCamera.transform.rotation;

                myCamera.transform.RotateAround(transform.position, myCamera.transform.right, mouseY);
                float mineulerAnglesX = myCamera.transform.eulerAngles.x;
                // Euler x is in 0..360; values above 300 are shifted so e.g. 350 reads as -10
                // before comparing with minimumY.
                if (mineulerAnglesX > 300)
                {
                    mineulerAnglesX -= 360;
                }
                // A pitch outside the limits is undone by restoring the saved pose.
                if (mineulerAnglesX < minimumY || mineulerAnglesX > maximumY)
                {
                    myCamera.transform.position = tempPos;
                    myCamera.transform.rotation = tempQua;
                }
            }
            cameraRotate = myCamera.transform.eulerAngles.y / 180f * Mathf.PI;
        }
    }

    void UpdateAnim()           //刷新动画        
    {
        anim.SetFloat("Speed", OpenAIStatic.move.magnitude);
    }

    void FastRun()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Example: speed 5 and shiftRate 5 give 25 on press and 5 on release; the int math is
            // exact only if speed is not changed while Shift is held.
            speed = speed * shiftRate;
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            speed = speed / shiftRate;
            anim.SetTrigger("Walk");
        }
    }
}
