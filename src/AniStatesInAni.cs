/// <summary>
/// 动画控制器里的参数名。
/// </summary>
public static class AniStatesInAni
{
    /// <summary>
    /// Each value must match an Animator parameter name exactly.
    /// </summary>
    public const string JumpStart = "JumpStart";
    public const string JumpEnd = "JumpEnd";
}
