/*
 * Awake stores each instance in the static Ins, so Ins refers to the latest one awakened.
 */
using UnityEngine;

/// <summary>
/// 编辑权限界面：currRoomGroup 是当前所在的会议室分组。
/// </summary>
public class EditPermissionUI : MonoBehaviour
{
    public static EditPermissionUI Ins { get; private set; }

    public RoomGroup currRoomGroup;

    private void Awake()
    {
        Ins = this;
    }
}
