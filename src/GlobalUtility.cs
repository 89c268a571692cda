/// <summary>
/// 全局常量：游戏接口的路径前缀（hostUrl + ApiMain + "/editor/..."）。
/// </summary>
public static class GlobalUtility
{
    public const string ApiMain = "/api/v1/game";
}
