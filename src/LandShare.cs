/// <summary>
/// 地块设置：ParcelsSpeedProportion 是在地块上行走的速度比例（1 为原速）。
/// </summary>
public static class LandShare
{
    public static float ParcelsSpeedProportion = 1f;
}
