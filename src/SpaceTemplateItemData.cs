using System;

/// <summary>
/// 模板里保存的一件空间物体的本地变换，向量存成字符串（由 DataTypeTran.StringToV3 解析）。
/// </summary>
[Serializable]
public class SpaceTemplateItemData
{
    public string localPosition;
    public string localScale;
    public string localEulerAngle;
}

/// <summary>
/// 基础道具：name 是道具的 AssetBundle 物体名（ProductCtrl.baseProductConfigInfos 的 AssetBundleObjName）。
/// </summary>
[Serializable]
public class BasePropCart : SpaceTemplateItemData
{
    public string name;
}

/// <summary>
/// 图片资产：尺寸、名称和链接。
/// </summary>
[Serializable]
public class ImgData : SpaceTemplateItemData
{
    public float width;
    public float height;
    public string name;
    public string link;
}

/// <summary>
/// 视频资产：尺寸、名称和链接。
/// </summary>
[Serializable]
public class VideoData : SpaceTemplateItemData
{
    public float width;
    public float height;
    public string name;
    public string link;
}

/// <summary>视频会议室</summary>
[Serializable]
public class VideoConferenceData : SpaceTemplateItemData
{
}

/// <summary>电台</summary>
[Serializable]
public class RadioStationData : SpaceTemplateItemData
{
}

/// <summary>画板</summary>
[Serializable]
public class DrawBoardData : SpaceTemplateItemData
{
}
