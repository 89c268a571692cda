/*
 * Keeps its own yaw and pitch, seeded from the rotation on enable. While the right button is held,
 * it rebuilds the rotation from them, so roll is dropped and pitch stays within ±89 degrees.
 */
using UnityEngine;

/// <summary>
/// 拍照的镜头：自由移动的相机。WASD (Horizontal/Vertical) moves, Q/E lowers and raises, the
/// wheel moves forward, and holding the right mouse button turns the view.
/// </summary>
public class TakePhotosCam : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float rotateSpeed = 3f;
    public float zoomSpeed = 20f;

    private float yaw;
    private float pitch;

    private void OnEnable()
    {
        Vector3 euler = transform.eulerAngles;
        yaw = euler.y;
        // Unity reports x in 0..360, so 350 becomes -10. Without this, the clamp would snap a view
        // tilted up by 10 degrees to 89.
        pitch = euler.x > 180f ? euler.x - 360f : euler.x;
    }

    private void Update()
    {
        if (Input.GetMouseButton(1))
        {
            yaw += Input.GetAxis("Mouse X") * rotateSpeed;
            pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * rotateSpeed, -89f, 89f);
            transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
        }

        Vector3 move = transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical");
        if (Input.GetKey(KeyCode.E)) move += Vector3.up;
        if (Input.GetKey(KeyCode.Q)) move -= Vector3.up;
        transform.position += move * moveSpeed * Time.deltaTime;
        // The wheel step is not scaled by deltaTime, so each wheel notch moves the same distance
        // at any frame rate.
        transform.position += transform.forward * Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
    }
}
