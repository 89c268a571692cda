/*
 * Computes where a player stands relative to a seat: offsetDis units along the chosen local axis
 * of this transform, plus the world offset offsetPos.
 */
using UnityEngine;

public class SitPointCtrl : MonoBehaviour
{
    public StandDirection
        standDirection = StandDirection.Forward;

    public float offsetDis = 1f;
    public Vector3 offsetPos = Vector3.zero;

    public Vector3 GetPlayerStandTargetPos()
    {
        Vector3 targetPos = Vector3.zero;
        // Example: Forward, a seat at the origin facing +z, offsetDis 1 and offsetPos (0, 0.5, 0)
        // give (0, 0.5, 1). Any enum value not listed returns the zero vector.
        switch (standDirection)
        {
            case StandDirection.Left:
                targetPos = transform.position - transform.right * offsetDis + offsetPos;
                break;
            case StandDirection.Right:
                targetPos = transform.position + transform.right * offsetDis + offsetPos;
                break;
            case StandDirection.Back:
                targetPos = transform.position - transform.forward * offsetDis + offsetPos;
                break;
            case StandDirection.Forward:
                targetPos = transform.position + transform.forward * offsetDis + offsetPos;
                break;
        }

        return targetPos;
    }

    private void Update()
    {
    }
}
