using UnityEngine;

/// <summary>
/// 视角转动
/// </summary>
public class RotateCamera : MonoBehaviour
{
    // 鼠标灵敏度
    private float MouseRotateSpeed = 80.0f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // 鼠标X轴移动
        float mouseX = Input.GetAxis("Mouse X") * MouseRotateSpeed * Time.deltaTime;
        // 鼠标Y轴移动
        float mouseY = Input.GetAxis("Mouse Y") * MouseRotateSpeed * Time.deltaTime;


        // 旋转父物体
        transform.Rotate(-mouseY, mouseX, 0);
        // 获取主相机的所有欧拉角
        Vector3 childEulerAngles = Camera.main.transform.eulerAngles;

        // 父物体的X、Y轴欧拉角取主相机的值，Z轴归零
        transform.eulerAngles = new Vector3(childEulerAngles.x, childEulerAngles.y, 0);
    }

}
