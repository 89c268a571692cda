/*
 * Moves this object from the Vertical and Horizontal axes relative to the main camera, and each
 * frame puts the main camera at a fixed offset behind it. FixedUpdate smooths the input across
 * steps in m_currentV, m_currentH and m_currentDirection. Update positions the camera from the
 * result.
 */
using UnityEngine;

public class droneControl : MonoBehaviour
{
    /// <summary>
    /// 移动速度
    /// </summary>
    [SerializeField] private float m_moveSpeed = 2f;
    /// <summary>
    /// 转向角度
    /// </summary>
    [SerializeField] private float m_turnSpeed = 200f;
    /// <summary>
    /// 平滑
    /// </summary>
    private readonly float m_interpolation = 15f;
    /// <summary>
    /// 行走速度的倍数
    /// </summary>
    private readonly float m_walkScale = 0.33f;
    /// <summary>
    /// 反方向行走
    /// </summary>
    private readonly float m_backwardsWalkScale = 0.16f;
    /// <summary>
    /// 反方向运行
    /// </summary>
    private readonly float m_backwardRunScale = 0.66f;
    /// <summary>
    /// 当前垂直速度
    /// </summary>
    private float m_currentV;
    /// <summary>
    /// 当前水平速度
    /// </summary>
    private float m_currentH;
    /// <summary>
    /// 距离
    /// </summary>
    private float m_distance = 2f;
    /// <summary>
    /// 高度
    /// </summary>
    private float m_height = 1f;
    /// <summary>
    /// 围绕角度查找 背对视角
    /// </summary>
    private float m_lookAtAroundAngle = 180f;
    /// <summary>
    /// 当前方向为0
    /// </summary>
    private Vector3 m_currentDirection = Vector3.zero;

    /// <summary>
    /// 动作控制器
    /// </summary>
    public Animator animator;//动画状态机组件
    
    void Start()
    {
    }
    private void Update()
    {
        // Rotating forward by 180° gives (0,0,-1), so with distance 2 the camera sits 2 units
        // along world +Z and 1 unit above, looking at a point 1 unit above the object; the offset
        // ignores the object's rotation.
        var camera_y = transform.position.y + m_height;
        var cur_hAngle = m_lookAtAroundAngle;
        var rotation = Quaternion.Euler(0, cur_hAngle, 0);
        var cameraPos = transform.position;
        cameraPos -= rotation * Vector3.forward * m_distance;
        cameraPos.y = camera_y;
        Camera.main.transform.position = cameraPos;
        Camera.main.transform.LookAt(transform.position + new Vector3(0, m_height, 0));
    }

    private void FixedUpdate()
    {
        DirectUpdate();   
        
    }


    public void CustomUpdate(float curV, float curH, PlayerCMD cmd)
    {
        
    }


    private void DirectUpdate()    
    {

        float v =Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");
        Transform camera = Camera.main.transform;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            v *= m_walkScale;
            h *= m_walkScale;
        }
        // Inside FixedUpdate, Time.deltaTime equals the fixed step; at 0.02 the factor is 0.3, so
        // each step closes 30% of the gap to the raw input.
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);
        // Dropping y and restoring the original length keeps speed independent of the camera's
        // pitch.
        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;
        float directionLength = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * directionLength;
        // Movement happens only while smoothed input is nonzero; a shift key alone moves nothing.
        if (direction != Vector3.zero)
        {

            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
            // LeftShift also scales input by 0.33, yet then replaces the direction with straight
            // up; RightShift replaces it with straight down, both at unit length.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                m_currentDirection = Vector3.up;
            }
            else if (Input.GetKey(KeyCode.RightShift))
            {
                m_currentDirection = Vector3.down;
            }



            // World-space step of m_moveSpeed units per second times the direction's length, e.g.
            // 2 × 0.02 = 0.04 units per step at full input.
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;
        }


    }
}
