/*
 * Downloads remote files over HTTP into a Resources folder under ConstDef.DownloadTempFilePath,
 * either one file or a deduplicated batch handled one after another. Each download first sends a
 * HEAD request to read Content-Length. It then fetches the body into memory with a GET and reports
 * progress through DownloadTracker snapshots, and finally writes the bytes to disk in chunks.
 * Callers chain OnStart, then DownloadFileAsync or DownloadMultipleFileAsync, then OnComplete; the
 * work runs fire-and-forget, so results arrive only through the callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine.Networking;
using Object = System.Object;

internal class Downloader
{
    /// <summary>
    /// Immutable progress snapshot with sizes in megabytes and progress as a 0 to 1 fraction;
    /// snapshots sent during the disk write carry zero for both sizes.
    /// </summary>
    public class DownloadTracker
    {
        private readonly float m_TotalSize;
        private readonly float m_CurrentSize;
        private readonly float m_CurrentProgress;

        public DownloadTracker(float totalSize, float currentSize, float currentProgress)
        {
            this.m_TotalSize = totalSize;
            this.m_CurrentSize = currentSize;
            this.m_CurrentProgress = currentProgress;
        }
        
        public float GetProgress()
        {
            return m_CurrentProgress;
        }

        public float GetTotalSize()
        {
            return m_TotalSize;
        }

        public float GetCurrentSize()
        {
            return m_CurrentSize;
        }
    }

    private Action onStart;
    private Action onComplete;
    /// <summary>
    /// Counts files saved by batch downloads; it is set to zero only in Init and is compared with
    /// the batch size in DownloadMultipleFiles.
    /// </summary>
    private int filesCount;

    public Downloader()
    {
        Init();
    }

    /// <summary>
    /// The Resources directory must exist because WriteFile rejects any save path whose directory
    /// is missing.
    /// </summary>
    private void Init()
    {
        filesCount = 0;
        if (!Directory.Exists(ConstDef.DownloadTempFilePath + "/Resources"))
        {
            Directory.CreateDirectory(ConstDef.DownloadTempFilePath + "/Resources");
        }
    }

    /// <summary>
    /// Must be set before a download call, since onStart is read synchronously as the download
    /// begins.
    /// </summary>
    public Downloader OnStart(Action startDownload)
    {
        onStart = startDownload;
        return this;
    }

    public Downloader DownloadFileAsync(string url, Action<DownloadTracker> downloadTracker = null, Action<string> downLoadError = null)
    {
        DownloadFile(url, PathConfig.ResSavePath(url), downloadTracker, downLoadError).Forget();

        return this;
    }

    public Downloader DownloadMultipleFileAsync(List<string> urls, Action<int, int> currentDownloadCount = null, Action<DownloadTracker> downloadTracker = null, Action<string> downLoadError = null)
    {
        DownloadMultipleFiles(urls, currentDownloadCount, downloadTracker, downLoadError).Forget();

        return this;
    }

    /// <summary>
    /// Returns void, so it ends the fluent chain.
    /// </summary>
    public void OnComplete(Action complete)
    {
        onComplete = complete;
    }

    /// <summary>
    /// Failure is reported in three ways: a negative size, a non-success request result, or any
    /// exception, including the ArgumentException from WriteFile. A size of exactly zero takes
    /// neither branch, so no callback fires. When isMultiple is set, success only bumps filesCount
    /// and leaves onComplete to the batch loop.
    /// </summary>
    private async UniTask DownloadFile(string url, string savePath, Action<DownloadTracker> currentTracker, Action<string> downLoadError, bool isMultiple = false)
    {
        onStart?.Invoke();
        try
        {
            var fileSize = await GetFileSize(url);
            if (fileSize > 0f)
            {
                using (UnityWebRequest request = UnityWebRequest.Get(url))
                {
                    request.downloadHandler = new DownloadHandlerBuffer();
                    UnityWebRequestAsyncOperation asyncOperation = request.SendWebRequest();

                    // Polls once per frame; progress above 0.99 is reported as 1, so 0.995 shows
                    // as complete.
                    while (!asyncOperation.isDone)
                    {
                        float downloadProgress = request.downloadProgress;
                        float currentSize = BytesToMB(request.downloadedBytes);
                        currentTracker?.Invoke(new DownloadTracker(fileSize, currentSize, downloadProgress > 0.99f ? 1 : downloadProgress));
                        await UniTask.Yield();
                    }

                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.LogError($"Error downloading: " + request.error);
                        downLoadError?.Invoke(request.error);
                        return;
                    }

                    await WriteFile(request.downloadHandler.data, savePath, currentTracker);
                    Debugger.Log("File saved to: " + savePath);

                    if (isMultiple)
                    {
                        Interlocked.Increment(ref filesCount);
                    }
                    else
                    {
                        // Because of this yield, onComplete is read at least one frame after
                        // DownloadFileAsync returns, so a handler attached by OnComplete right
                        // after that call is seen.
                        await UniTask.Yield();
                        onComplete?.Invoke();
                    }
                }
            }
            else if (fileSize < 0f)
            {
                downLoadError?.Invoke("获取文件失败");
            }
        }
        catch (Exception ex)
        {
            Debugger.LogError($"DownloadFile exception: {ex.Message}");
            downLoadError?.Invoke(ex.Message);
        }
    }

    /// <summary>
    /// Each URL is awaited before the next starts. Distinct drops repeats, so two identical URLs
    /// make the counter callback receive (1, 1). On a fresh Downloader, one failed file leaves
    /// filesCount short and onComplete does not fire. onStart fires here and again inside each
    /// DownloadFile call.
    /// </summary>
    private async UniTask DownloadMultipleFiles(List<string> urls, Action<int, int> currentDownloadCount, Action<DownloadTracker> downloadTracker, Action<string> downLoadError)
    {
        if (urls == null || urls.Count == 0)
        {
            return;
        }

        List<string> resUrls = urls.Distinct().ToList();
        onStart?.Invoke();

        for (int i = 0; i < resUrls.Count; i++)
        {
            currentDownloadCount?.Invoke(i+1, resUrls.Count);
            await DownloadFile(resUrls[i], PathConfig.ResSavePath(resUrls[i]), downloadTracker, downLoadError, true);
        }

        if (filesCount >= resUrls.Count)
        {
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Returns Content-Length in megabytes, so 2097152 bytes gives 2.0. It returns -1 for a
    /// malformed URL, a failed request, an unparsable header or an exception.
    /// </summary>
    private async UniTask<float> GetFileSize(string url)
    {
        try
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Debugger.LogError("Invalid URL");
                return -1;
            }

            using (UnityWebRequest headRequest = UnityWebRequest.Head(url))
            {
                UnityWebRequestAsyncOperation asyncOperation = headRequest.SendWebRequest();
                await UniTask.WaitUntil(() => asyncOperation.isDone);

                if (headRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.LogError($"Request failed: " + headRequest.error);
                    return -1;
                }

                if (long.TryParse(headRequest.GetResponseHeader("Content-Length"), out long fileSizeBytes))
                {
                    float fileSize = fileSizeBytes / (1024f * 1024f);
                    Debugger.Log($"File size: {fileSize} MB");
                    return fileSize;
                }
                else
                {
                    Debugger.LogError("Error parsing file size");
                    return -1;
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogError($"Exception occurred: {e.Message}");
            return -1;
        }
    }
    /// <summary>
    /// Writes in 400 KB chunks and reports progress after each: 1,000,000 bytes go out as 409600,
    /// 409600 and 180800, for progress of about 0.41, 0.82 and 1.0. IO, access and cancellation
    /// errors are logged and rethrown to DownloadFile.
    /// </summary>
    private async UniTask WriteFile(byte[] data, string savePath, Action<DownloadTracker> downloadTracker)
    {
        if (!Path.IsPathRooted(savePath) || !Directory.Exists(Path.GetDirectoryName(savePath)))
        {
            throw new ArgumentException("Invalid save path.", nameof(savePath));
        }

        int chunkSize = 400 * 1024; // 定义区块大小（400KB）
        int totalBytesWritten = 0;

        try
        {
            await using (FileStream fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 4096))
            {
                while (totalBytesWritten < data.Length)
                {
                    int remainingBytes = data.Length - totalBytesWritten; // 计算剩余字节数
                    int bytesToWrite = Math.Min(chunkSize, remainingBytes); // 确定本次写入的字节数

                    // 写入数据块
                    await fileStream.WriteAsync(data, totalBytesWritten, bytesToWrite);
                    totalBytesWritten += bytesToWrite; // 累加已写入字节数

                    // 计算进度并通知更新UI
                    var progress = (float)totalBytesWritten / data.Length;
                    downloadTracker?.Invoke(new DownloadTracker(0,0,progress));
                }
            }
        }
        catch (IOException ioEx)
        {
            Debugger.LogError($"File write error: {ioEx.Message}");
            throw;
        }
        catch (UnauthorizedAccessException uaEx)
        {
            Debugger.LogError($"Unauthorized access error: {uaEx.Message}");
            throw;
        }
        catch (OperationCanceledException)
        {
            Debugger.LogError("Write operation cancelled.");
            throw;
        }
    }

    /// <summary>
    /// Uses 1024-based units, so 5242880 bytes gives 5.0.
    /// </summary>
    private float BytesToMB(ulong bytes)
    {
        return bytes / (1024f * 1024f);
    }

    public static class PathConfig
    {
        /// <summary>
        /// URLs whose paths share a last segment map to the same file.
        /// </summary>
        public static string ResSavePath(string url)
        {
            return $"{ConstDef.DownloadTempFilePath}/Resources/{ExtractFileNameFromUrl(url)}";
        }

        /// <summary>
        /// Returns the last segment of the URI path without query or fragment, so a path of
        /// /a/b/pack.zip yields pack.zip. Null, empty or relative URLs and paths ending in a slash
        /// give an empty string.
        /// </summary>
        private static string ExtractFileNameFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;

            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                string path = uri.AbsolutePath;
                int lastSlashIndex = path.LastIndexOf('/');
                if (lastSlashIndex >= 0 && lastSlashIndex < path.Length - 1)
                {
                    return path.Substring(lastSlashIndex + 1);
                }
            }

            return string.Empty;
        }
    }
}
