using System.Collections.Generic;

namespace Dorsalin
{
    /// <summary>
    /// Keeps the downloads a player started: every DownloadFile is registered here before its
    /// Start is called, once per file.
    /// </summary>
    public class downloadManager
    {
        private readonly List<DownloadFile> downloadFiles = new List<DownloadFile>();

        public void AddDownloadFile(DownloadFile file)
        {
            if (file != null && !downloadFiles.Contains(file))
            {
                downloadFiles.Add(file);
            }
        }
    }
}
