/// <summary>
/// 场景里的玩家：mine 是本机玩家的 MirrorPlayer（本地玩家 Start 时登记一次）。
/// </summary>
public static class PlayersInScene
{
    public static MirrorPlayer mine;
}
