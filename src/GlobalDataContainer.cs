using System.Collections.Generic;

/// <summary>
/// 全局数据容器：downloadedFileInfoDict 按文件 id 记下已下载到本地的大世界物体文件的信息
/// （物体 id、放置者、坐标和物体数据），MirrorPlayer 定时据此把它们生成到大世界里。
/// </summary>
public class GlobalDataContainer
{
    public static GlobalDataContainer Ins { get; } = new GlobalDataContainer();

    public Dictionary<string, DownloadedFileInfo> downloadedFileInfoDict = new Dictionary<string, DownloadedFileInfo>();
}

/// <summary>
/// 一个已下载文件对应的大世界物体。
/// </summary>
public class DownloadedFileInfo
{
    public string objInWorldId;
    public string userId;
    public string coordinate; //"纬度,经度,高度"
    public SingleObjectInWorld objectInWorldFileInfo;
}
