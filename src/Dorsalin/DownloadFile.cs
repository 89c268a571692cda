using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Dorsalin
{
    /// <summary>
    /// 下载一个文件到本地磁盘。Load() starts the download; when it finishes, state becomes End,
    /// the callback given to Start() gets the result, and GameMgr.Update calls completeCallback.
    /// A failed download leaves no file behind, so File.Exists means a finished download.
    /// </summary>
    public class DownloadFile
    {
        public enum StateType
        {
            Ready,          // 未开始
            Downloading,    // 下载中
            End,            // 已结束（成功或失败）
        }

        public string url;
        public string savePath;
        public StateType state = StateType.Ready;

        /// <summary>Called with this file once it has ended (GameMgr polls state).</summary>
        public Action<DownloadFile> completeCallback;

        private Action<bool> resultCallback;
        private UnityWebRequest request;

        public DownloadFile(string url, string savePath)
        {
            this.url = url;
            this.savePath = savePath;
        }

        /// <summary>
        /// Starts the download and calls back with true on success, false on failure.
        /// </summary>
        public void Start(Action<bool> callback)
        {
            resultCallback = callback;
            Load();
        }

        /// <summary>
        /// Starts the download; a second call while it runs or after it ended does nothing.
        /// </summary>
        public void Load()
        {
            if (state != StateType.Ready)
                return;
            state = StateType.Downloading;
            try
            {
                string dir = Path.GetDirectoryName(savePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
                request.downloadHandler = new DownloadHandlerFile(savePath) { removeFileOnAbort = true };
                request.SendWebRequest().completed += OnRequestCompleted;
            }
            catch (Exception ex)
            {
                Finish(false, ex.Message);
            }
        }

        private void OnRequestCompleted(AsyncOperation operation)
        {
            bool success = request.result == UnityWebRequest.Result.Success;
            string message = request.error;
            request.Dispose();
            request = null;
            Finish(success, message);
        }

        private void Finish(bool success, string message)
        {
            if (!success)
            {
                Debugger.LogError("DownloadFile failed: " + url + " " + message);
                try
                {
                    if (File.Exists(savePath)) File.Delete(savePath);
                }
                catch (Exception)
                {
                }
            }
            state = StateType.End;
            resultCallback?.Invoke(success);
        }
    }
}
