/// <summary>
/// 层级编号：下载到场景中的可点击物体在 17 层，座位点在 21 层（ToolMgr.ChangeLayer 与射线遮罩等处按这两个值设层）。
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
