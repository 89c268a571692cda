using System;

namespace Dorsalin
{
    /// <summary>
    /// 一个要下载到本地磁盘的世界物体：its file (the model or asset bundle), the low-quality
    /// temporary file shown first, and the object's data in the world map.
    /// </summary>
    public class DownloadItem
    {
        public FileData file;
        public FileData tempFile;
        public SingleObjectInWorld objectInWorld;
        /// <summary>When the download of an asset bundle started.</summary>
        public DateTime startTime;
    }
}
