using System;

/// <summary>
/// 游戏的服务器设置：接口服务器地址（ToolMgr 拼接 GlobalUtility.ApiMain 和接口路径）。
/// </summary>
[Serializable]
public class GameSetting
{
    public string hostUrl = "https://www.calrinia.example";
}
