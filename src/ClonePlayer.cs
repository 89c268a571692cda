/*
 * Keeps a transform glued to a target: SetTarget copies the full pose once, then Update copies
 * position and only yaw each frame, keeping it upright.
 */
using UnityEngine;
/// <summary>
/// 克隆一个替身 给相机跟随
/// </summary>
public class ClonePlayer : MonoBehaviour
{
    public Transform player;
    public Transform target;

    public void SetTarget(Transform player, Transform target)
    {
        this.player = player;
        this.target = target;

        player.transform.position = target.position;
        player.transform.eulerAngles = target.eulerAngles;
    }

    private void Update()
    {
        if (target == null) return;

        player.transform.position = target.position;
        player.transform.eulerAngles = new Vector3(0,target.eulerAngles.y,0);
    }

    /// <summary>
    /// Clearing target stops following until SetTarget is called again.
    /// </summary>
    private void OnDisable()
    {
        target = null;
    }
}
