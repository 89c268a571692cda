/// <summary>
/// 界面音效名（AudioMgr.PlayClickAudio 的参数）。
/// </summary>
public enum AudioName
{
    Click,
    Close,
}

/// <summary>
/// 寻宝工具（TreasureMgr.SelectTool 按名字加载工具资源）。
/// </summary>
public enum EnumTreasType
{
    Key,
}
