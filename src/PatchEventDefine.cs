/// <summary>
/// 资源更新流程的事件数据。
/// </summary>
public class PatchEventDefine
{
    /// <summary>
    /// 发现需要下载的更新文件：文件数和总字节数。
    /// </summary>
    public class FoundUpdateFiles
    {
        public int TotalCount;
        public long TotalSizeBytes;
    }
}
