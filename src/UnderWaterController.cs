/*
 * Swimming-style controller: FixedUpdate moves the rigidbody from axis input rotated by
 * cameraRotate, Update handles Left Shift sprinting and Space rises, and collisions with objects
 * tagged Groud return the animator to idle. The rigidbody reference is fetched again in both
 * update loops if it is missing.
 */
using UnityEngine;

public class UnderWaterController : MonoBehaviour
{
    public int speed = 5;                  // 玩家移动速度
    private Rigidbody myRigidbody;      // 玩家自己的刚体属性
    public int shiftRate = 5;
    private Vector3 offset;             // 玩家和摄像机的偏差量
    private float cameraRotate;         // 摄像机的转动角度，用以确定跟随玩家
    public float jumpSpeed = 10;
    private Animator anim;
    private Vector3 move;

    public float minimumY = -30;

    public float maximumY = 45;
    private float baseFOV;

    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        offset = transform.position;          // 初始化位置
         anim = this.GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        if (myRigidbody == null)
        {
            myRigidbody = GetComponent<Rigidbody>();
        }
        Move();
    }

    // 移动
    void Move()
    {
        Vector3 velocity = myRigidbody.velocity;
        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");
        move = new Vector3(h, velocity.y, v);
        // Speed receives the magnitude of (h, vertical velocity, v) every step, so sinking or
        // rising drives the animation even with no input.
        UpdateAnim();
        // ZAixs向前为Axial
        if (Mathf.Abs(h) > 0.05f || Mathf.Abs(v) > 0.05f)
        {
            // 当移动的时候角色面向移动速度的方向转动
            // 这里的速度是相对于自己的朝向而言的，根据相对于自己朝向的速度和自己朝向确定绝对朝向
            float sinA = Mathf.Sin(cameraRotate);
            float cosA = Mathf.Cos(cameraRotate);
            // Horizontal input is rotated by cameraRotate; at 0 the velocity is simply (h·speed,
            // y, v·speed), with vertical velocity kept.
            myRigidbody.velocity = new Vector3((v * sinA + h * cosA) * speed, velocity.y, (v * cosA - h * sinA) * speed);
            transform.rotation = Quaternion.LookRotation(new Vector3(v * sinA + h * cosA, 0, v * cosA - h * sinA));
        }
    }

    void Update()
    {
        if (myRigidbody == null)
        {
            myRigidbody = GetComponent<Rigidbody>();
        }
        FastRun();
        // 人物跳起
        if (Input.GetKeyDown(KeyCode.Space))
        {
            anim.Play("Swimming");
            Vector2 jumpVelocity = new Vector2(0, jumpSpeed);     // 向上的速度
            // Replaces the whole velocity with (0, jumpSpeed, 0), dropping any horizontal motion.
            myRigidbody.velocity = Vector2.up * jumpVelocity;           // 刚体给予向上的速度
        }


    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Groud")
        {
            anim.Play("BasicMotions@Idle01");
        }
    }

    //人物移动一段距离后触发动画
    void UpdateAnim()
    {
        anim.SetFloat("Speed", move.magnitude); // 奔跑动画
    }

    void FastRun()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            Debugger.Log("GetKeyDown");
            // Press and release must pair up: with speed 5 and shiftRate 5, key down gives 25 and
            // key up integer-divides back to 5.
            speed *= shiftRate;
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            Debugger.Log("GetKeyUp");
            speed /= shiftRate;
        }
    }
}
