using UnityEngine;

/// <summary>
/// 无人机俯视相机：悬停在本地玩家正上方 currHeightOffset 处，向下俯视（pitch 90），保持玩家的朝向。
/// The mouse wheel raises or lowers the height between minHeightOffset and maxHeightOffset.
/// UIMain tweens the camera into place before it enables this component.
/// </summary>
public class CamDroneOverlook : MonoBehaviour
{
    public float currHeightOffset = 30f;
    public float minHeightOffset = 10f;
    public float maxHeightOffset = 200f;
    public float zoomSpeed = 20f;
    public float damping = 5f;

    void LateUpdate()
    {
        Transform player = PlayerRolesMaster.Ins != null ? PlayerRolesMaster.Ins.localPlayer : null;
        if (player == null)
            return;

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0f)
        {
            currHeightOffset = Mathf.Clamp(currHeightOffset - scroll * zoomSpeed, minHeightOffset, maxHeightOffset);
        }

        Vector3 targetPos = player.position + Vector3.up * currHeightOffset;
        transform.position = Vector3.Lerp(transform.position, targetPos, Mathf.Clamp01(damping * Time.deltaTime));
        transform.rotation = Quaternion.Euler(90f, player.eulerAngles.y, 0f);
    }
}
