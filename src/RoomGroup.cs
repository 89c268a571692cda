/// <summary>
/// 会议室分组（EditPermissionUI 的当前分组）。Nothing in the code reads its content yet.
/// </summary>
public class RoomGroup
{
}
