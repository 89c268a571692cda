using UnityEngine;

/// <summary>
/// 设置空间位置时的镜头：CamLookAtSpacePos moves the camera to look at the selected object and
/// then enables this. Holding the right mouse button orbits around the point the camera looks at,
/// and the wheel moves toward or away from it.
/// </summary>
public class SetSpacePosCam : MonoBehaviour
{
    public float rotateSpeed = 3f;
    public float zoomSpeed = 20f;
    public float minDistance = 2f;

    private Vector3 pivot;
    private float distance;

    private void OnEnable()
    {
        GameObject selected = LocalData.currSelectedObj;
        if (selected != null)
        {
            pivot = selected.transform.position;
            distance = Vector3.Distance(transform.position, pivot);
        }
        else
        {
            distance = 10f;
            pivot = transform.position + transform.forward * distance;
        }
    }

    private void LateUpdate()
    {
        if (Input.GetMouseButton(1))
        {
            transform.RotateAround(pivot, Vector3.up, Input.GetAxis("Mouse X") * rotateSpeed);
            transform.RotateAround(pivot, transform.right, -Input.GetAxis("Mouse Y") * rotateSpeed);
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0f)
        {
            distance = Mathf.Max(minDistance, distance - scroll * zoomSpeed);
        }
        transform.position = pivot - transform.forward * distance;
    }
}
