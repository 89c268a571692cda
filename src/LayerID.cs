/// <summary>
/// 层级编号：下载到场景中的可点击物体在 17 层，座位点在 21 层（与 ToolMgr.ChangeLayer(obj, 17) 等处一致）。
/// </summary>
public enum LayerID
{
    ClickableObject = 17,
    HitObject = 21,
}

/// <summary>
/// 可交互物体的层级编号。
/// </summary>
public enum SInteractLayerIndex
{
    PlayerModelLayer = 17,
}
