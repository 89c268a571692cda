/// <summary>
/// 按钮发出的指令设置：IsGhostChanged 为 true 时玩家已变为幽灵形态，动作速度固定。
/// </summary>
public static class CommandSettingFromBt
{
    public static bool IsGhostChanged;
}
