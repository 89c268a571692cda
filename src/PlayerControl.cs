/*
 * Moves a rigidbody player relative to a following camera: FixedUpdate applies axis input rotated
 * by the camera yaw, Update quits or jumps, and LateUpdate shifts the camera by the player's
 * displacement and orbits it while the right mouse button is held. cameraRotate, set in
 * LateUpdate, is what ties the camera orbit to the movement direction.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class PlayerControl : MonoBehaviour
{
    private int speed = 5;                  // 玩家移动速度
    public Camera myCamera;             // 玩家自己的摄像机属性
    private Rigidbody myRigidbody;      // 玩家自己的刚体属性
    private Vector3 offset;             // 玩家和摄像机的偏差量
    private float rotateSpeed = 1;     // 摄像机绕着人物旋转的角度速度
    private float cameraRotate;         // 摄像机的转动角度，用以确定跟随玩家
    private float jumpSpeed = 10;
    private Animator anim;
    private Vector3 move;

    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        offset = transform.position;          // 初始化位置
        GameObject MainCamera = GameObject.FindWithTag("MainCamera");
        anim = this.GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        Vector3 velocity = myRigidbody.velocity;
        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");
        Debugger.Log("v:  " + v.ToString() + " h:" + h.ToString());
        move = new Vector3(h, velocity.y, v);
        Debugger.Log("是否移动：" + move);
        // ZAixs向前为Axial
        if (Mathf.Abs(h) > 0.05f || Mathf.Abs(v) > 0.05f)
        {
            UpdateAnim();
            // 当移动的时候角色面向移动速度的方向转动
            // 这里的速度是相对于自己的朝向而言的，根据相对于自己朝向的速度和自己朝向确定绝对朝向
            float sinA = Mathf.Sin(cameraRotate);
            float cosA = Mathf.Cos(cameraRotate);
            Debugger.Log("moveRate:" + move);
            // Rotates input (h, v) by the camera yaw: with cameraRotate at π/2 (yaw 90°), v=1 and
            // h=0, the velocity is (speed, y, 0), world +x; vertical velocity is kept so gravity
            // still acts.
            myRigidbody.velocity = new Vector3((v * sinA + h * cosA) * speed, velocity.y, (v * cosA - h * sinA) * speed);
            transform.rotation = Quaternion.LookRotation(new Vector3(v * sinA + h * cosA, 0, v * cosA - h * sinA));
        }
        else
        {
            // Reached when both axes are within the 0.05 dead zone, so the animator is put back to
            // state value 1.
            if (anim.GetInteger("animation") != 1)
            {
                anim.SetInteger("animation", 1);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Edit——Project Settings——player 中添加Quit Support属性
            Debugger.Log("exit");
            Application.Quit();  // 退出
        }
        // 人物跳起
        if (Input.GetKeyDown(KeyCode.Space))
        {
            anim.SetInteger("animation", 13);
            Vector2 jumpVelocity = new Vector2(0, jumpSpeed);     // 向上的速度
            // Vector2 multiplication is component-wise, giving (0, jumpSpeed), so the whole
            // velocity, horizontal motion included, is replaced by a straight upward one.
            myRigidbody.velocity = Vector2.up * jumpVelocity;           // 刚体给予向上的速度
        }
    }

    void LateUpdate()
    {
        // 因为摄像机和角色自身会不断的移动，即位移的合计体现在摄像机上
        // 这里相当于将offset加到摄像机上
        myCamera.transform.position += transform.position - offset;
        // Because Start seeded offset with the spawn position, the first LateUpdate adds a zero
        // delta and the camera keeps its scene placement.
        offset = transform.position;               // 每次记录玩家当前位置，作为下一个循环的上一次的offest
        // 进行摄像机角度的计算
        if (Input.GetMouseButton(1))
        {
            // With rotateSpeed 1, each unit of Mouse X orbits one degree; the resulting camera yaw
            // in degrees is then converted to radians, so 180° becomes π.
            float mouseX = Input.GetAxis("Mouse X") * rotateSpeed;
            // 让摄像机绕人物中心旋转，同时自动调整摄像机角度  
            myCamera.transform.RotateAround(transform.position, //  让物体绕自己的坐标系y轴旋转
             Vector3.up, mouseX);
            // 记录摄像机偏移的角度，就知道实际朝向
            cameraRotate = myCamera.transform.eulerAngles.y / 180 * Mathf.PI;
        }
    }

    //人物移动一段距离后触发动画
    void UpdateAnim()
    {
        anim.SetInteger("animation", 10); // 行走动画
    }
}
