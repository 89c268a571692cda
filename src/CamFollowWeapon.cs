/*
 * Moves a chase camera each frame toward a spot behind and above the followed target and turns it
 * to face the target. Both moves are eased over time, and nothing happens while no target is set.
 */
using UnityEngine;

/// <summary>
/// 跟随武器（导弹、子弹）的镜头：stays currDis behind and height above target, eased by
/// moveAcceleration, and turns to look at target plus offsetPos.
/// </summary>
public class CamFollowWeapon : MonoBehaviour
{
    public Transform target;
    public float currDis = 13f;
    public float height = 2f;
    public float moveAcceleration = 10f;
    public float rotateAcceleration = 10f;
    public Vector3 offsetPos = Vector3.zero;

    private void LateUpdate()
    {
        if (target == null)
            return;

        // For example, a target at the origin facing +Z with the default values gives a goal
        // position of (0, 2, -13).
        Vector3 targetPos = target.position - target.forward * currDis + Vector3.up * height + offsetPos;
        // With moveAcceleration 10 at 60 fps, the camera covers about a sixth of the remaining gap
        // each frame.
        transform.position = Vector3.Lerp(transform.position, targetPos, Mathf.Clamp01(moveAcceleration * Time.deltaTime));

        Vector3 lookDir = target.position + offsetPos - transform.position;
        // This guard avoids LookRotation on a zero vector when the camera already sits on the look
        // point.
        if (lookDir != Vector3.zero)
        {
            Quaternion targetRot = Quaternion.LookRotation(lookDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Mathf.Clamp01(rotateAcceleration * Time.deltaTime));
        }
    }
}
