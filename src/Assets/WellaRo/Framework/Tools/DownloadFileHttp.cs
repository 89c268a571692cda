/*
 * Downloads one file over HTTP straight to disk with UnityWebRequest and a file download handler,
 * reporting progress and the outcome through callbacks. A caller runs StartDownloadFileFromServer,
 * which checks its arguments, stores the callbacks and the expected size, starts the
 * DownloadFileFromServer coroutine and schedules CheckDownloadState every 0.1 seconds. That check
 * samples the downloaded bytes, feeds DownloadProgress and ProgressUpdate, and aborts the request
 * if the count stops growing for about five seconds. When the request ends, the coroutine fires
 * success or failure, resets its state and destroys its own GameObject, so each component serves a
 * single download.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.WellaRo.Framework.Tools
{
    /// <summary>
    /// HTTP协议下载大文件对象
    /// </summary>
    public class DownloadFileHttp : MonoBehaviour
    {
        string TAG = "DownloadFileHttp";
        UnityWebRequest DownLoadBigFileRequest;
        bool cancel = false;
        public bool isDownloadingFile = false;

        /// <summary>
        /// Byte count seen at the previous check, compared with the current count to detect a
        /// stalled transfer.
        /// </summary>
        ulong lastFrameDownloadBytes = 0;
        ulong currentFrameDownloadBytes = 0;
        /// <summary>
        /// Seconds without byte growth, summed in checkCycle steps; with a 0.1 step and a limit of
        /// 5, about fifty unchanged checks in a row trigger the abort.
        /// </summary>
        float downloadStagnationTimer = 0f;
        float downloadStagnationMax = 5f;//当前大于这个数值则代表下载卡顿
        float checkCycle = 0.1f;//下载状态检测的时间
        /// <summary>
        /// Last sampled byte count, refreshed only by CheckDownloadState, so DownloadProgress lags
        /// the transfer by up to one check cycle.
        /// </summary>
        ulong downloadBytes = 0;
        /// <summary>
        /// Expected total size in bytes, passed in by the caller rather than read from the
        /// response; zero keeps DownloadProgress at 0.
        /// </summary>
        ulong fileSize = 0;

        /// <summary>
        /// Fraction of the file received, from the last sampled bytes over the caller's file size;
        /// for example, 25,000,000 of 100,000,000 bytes gives 0.25. It is 0 when no download is
        /// running, when the request or its handler is gone, or when the size is zero.
        /// </summary>
        public double DownloadProgress
        {
            get
            {
                if (isDownloadingFile)
                {
                    if (DownLoadBigFileRequest != null)
                    {
                        if (DownLoadBigFileRequest.downloadHandler != null)
                        {
                            if (fileSize > 0)
                            {
                                return (double)downloadBytes / (double)fileSize;
                            }
                        }
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// 下载进度委托对象
        /// </summary>
        public Action<float> ProgressUpdate;
        /// <summary>
        /// 大文件下载成功后的委托事件
        /// </summary>
        public Action BigFileDownloadSuccess;
        /// <summary>
        /// 大文件下载失败后的委托事件
        /// </summary>
        public Action<int> BigFileDownloadFailed;

        void Start()
        {

        }

        /// <summary>
        /// Runs repeatedly through InvokeRepeating while a download is scheduled. It samples the
        /// request's downloaded bytes, grows the stall timer when nothing arrived since the last
        /// call and resets it otherwise, and cancels the download once the timer passes its limit.
        /// It reports progress on every call, including calls made before the coroutine marks the
        /// download as running, when the value is 0.
        /// </summary>
        private void CheckDownloadState()
        {
            if (isDownloadingFile)
            {
                if (DownLoadBigFileRequest != null)
                {
                    //记录当前字节数
                    if (DownLoadBigFileRequest.downloadHandler != null)
                    {
                        currentFrameDownloadBytes = DownLoadBigFileRequest.downloadedBytes;
                        //对比本帧与上帧已下载的字节数
                        if (currentFrameDownloadBytes == lastFrameDownloadBytes)
                        {
                            downloadStagnationTimer += checkCycle;
                        }
                        else
                        {
                            downloadStagnationTimer = 0;
                        }

                    }
                    if (downloadStagnationTimer > downloadStagnationMax)
                    {
                        Debugger.Log("Download error, possibly due to network disconnection or poor network connectivity .");
                        //下载卡顿超过指定时间，取消下载
                        CancelDownloadFileFromServer();
                    }
                    lastFrameDownloadBytes = currentFrameDownloadBytes;
                    downloadBytes = currentFrameDownloadBytes;
                }
            }
            ProgressUpdate?.Invoke((float)DownloadProgress);
        }
        /// <summary>
        /// 开始从远程HTTP服务器下载大文件
        /// </summary>
        /// <param name="url">目标网址</param>
        /// <param name="saveFilePath">保存路径</param>
        /// <param name="BigFileDownloadSuccess_P">成功下载后触发的事件</param>
        /// <param name="BigFileDownloadFailed_P">下载失败时触发的事件</param>
        /// <param name="ProgressUpdate_P">下载进度挂接</param>
        public void StartDownloadFileFromServer(ulong fileSize_P, HttpDownloadBigFileParam httpDownloadBigFileParam, Action BigFileDownloadSuccess_P, Action<int> BigFileDownloadFailed_P, Action<float> ProgressUpdate_P)
        {
            Debugger.Log(TAG + "->从文件服务器下载大文件过程开始！");
            // Argument failures are reported synchronously through the failure callback with
            // distinct codes: -3 for a missing parameter object, -4 for an empty URL, -5 for an
            // empty save path; no download starts in these cases.
            if (httpDownloadBigFileParam == null)
            {
                if (BigFileDownloadFailed_P != null)
                {
                    BigFileDownloadFailed_P(-3);
                }
                return;
            }
            else
            {
                if (httpDownloadBigFileParam.url == string.Empty || httpDownloadBigFileParam.url == null)
                {
                    if (BigFileDownloadFailed_P != null)
                    {
                        BigFileDownloadFailed_P(-4);
                    }
                    return;
                }
                if (httpDownloadBigFileParam.saveFilePath == string.Empty || httpDownloadBigFileParam.saveFilePath == null)
                {
                    if (BigFileDownloadFailed_P != null)
                    {
                        BigFileDownloadFailed_P(-5);
                    }
                    return;
                }
            }
           
            // These replace any callbacks stored earlier; the coroutine clears the success and
            // failure callbacks again when it finishes.
            this.BigFileDownloadSuccess = BigFileDownloadSuccess_P;
            this.BigFileDownloadFailed = BigFileDownloadFailed_P;
            this.ProgressUpdate = ProgressUpdate_P;
            this.fileSize = fileSize_P;
            // The coroutine is started by name; the state check first runs one checkCycle later
            // and repeats at that interval until it is cancelled.
            StartCoroutine("DownloadFileFromServer", httpDownloadBigFileParam);
            InvokeRepeating("CheckDownloadState", checkCycle, checkCycle);

        }
        /// <summary>
        /// 取消下载大文件
        /// </summary>
        public void CancelDownloadFileFromServer()
        {
            // The repeating check is stopped on every call, but the abort runs once and only for a
            // running request; the cancel flag lets the coroutine report the end as a cancel with
            // code 0 instead of an error.
            CancelInvoke("CheckDownloadState");
            if (DownLoadBigFileRequest != null && !cancel && isDownloadingFile)
            {
                cancel = true;
                DownLoadBigFileRequest.Abort();
            }
        }
        /// <summary>
        /// 下载大文件的具体实现
        /// </summary>
        private IEnumerator DownloadFileFromServer(HttpDownloadBigFileParam httpDownloadBigFileParam)
        {
            // Waits to the end of the frame before marking the download as running, so
            // CheckDownloadState reports zero progress until then.
            yield return new WaitForEndOfFrame();
            isDownloadingFile = true;
            cancel = false;
            // The using block disposes the request when the transfer ends, and the dispose flags
            // set below make that also dispose the file and certificate handlers.
            using (DownLoadBigFileRequest = UnityWebRequest.Get(httpDownloadBigFileParam.url))
            {
                Debugger.Log("httpDownloadBigFileParam.url========="+httpDownloadBigFileParam.url);
                Debugger.Log("httpDownloadBigFileParam.saveFilePath========="+httpDownloadBigFileParam.saveFilePath);
                // 将大文件下载到本地位置，而不是下载到
                //内存中后再存储到文件，可以有效节省内存
                DownloadHandlerFile DownLoadBigFileHandler = new DownloadHandlerFile(httpDownloadBigFileParam.saveFilePath, false);
                // The handler above was created with append set to false, so it overwrites any
                // existing file at the save path.
                DownLoadBigFileRequest.downloadHandler = DownLoadBigFileHandler;
                // Certificate checks for this request are delegated to WebRequestCertHandle.
                DownLoadBigFileRequest.certificateHandler = new WebRequestCertHandle();
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                DownLoadBigFileRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The authorization header carries the result of CommonFunction.RSAEncrypt over
                // two NetData values.
                DownLoadBigFileRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                DownLoadBigFileRequest.disposeCertificateHandlerOnDispose = true;
                DownLoadBigFileRequest.disposeDownloadHandlerOnDispose = true;
                DownLoadBigFileRequest.disposeUploadHandlerOnDispose = true;
                // An aborted transfer deletes its partial file, so a cancel leaves nothing at the
                // save path.
                DownLoadBigFileHandler.removeFileOnAbort = true;
                UnityWebRequestAsyncOperation op = DownLoadBigFileRequest.SendWebRequest();
                // 当大文件下载完成后执行后续操作
                yield return op;
                // 无论成功与否，都会返回这个请求结束的标识
                if (DownLoadBigFileRequest.isDone)
                {
                    // The outcome is chosen in order: success fires the success callback;
                    // otherwise a set cancel flag means the abort came from
                    // CancelDownloadFileFromServer and reports 0; any other result logs the
                    // request's error and reports -1.
                    if (DownLoadBigFileRequest.result == UnityWebRequest.Result.Success)
                    {
                        bool result = false;
                       // 获取获取文件大小
                        FileHelper.GetFileSize(httpDownloadBigFileParam.saveFilePath, out result);
                        Debugger.Log(TAG + "->从文件服务器下载大文件成功！");
                        if (BigFileDownloadSuccess != null)
                        {
                            BigFileDownloadSuccess();
                        }
                        CancelInvoke("CheckDownloadState");
                    }
                    else if (cancel)
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件时中断:人为中止！");
                        if (BigFileDownloadFailed != null)
                        {
                            BigFileDownloadFailed(0);
                        }
                    }
                    else
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件时出错:" + DownLoadBigFileRequest.result + "    " + DownLoadBigFileRequest.error + "！");
                        if (BigFileDownloadFailed != null)
                        {
                            BigFileDownloadFailed(-1);
                        }
                        CancelInvoke("CheckDownloadState");
                    }
                }
            }
            // This reset runs after the using block has disposed the request. It clears the
            // callbacks so a later start stores fresh ones, and then the component's GameObject is
            // destroyed.
            isDownloadingFile = false;
            cancel = false;
            BigFileDownloadSuccess = null;
            BigFileDownloadFailed = null;
            this.DownLoadBigFileRequest = null;
            Debugger.Log(TAG + "->下载大文件这一过程已经结束！");
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Destroying the object mid-download aborts the request; after a normal finish,
        /// isDownloadingFile is already false, so this call only stops the repeating check.
        /// </summary>
        private void OnDestroy()
        {
            CancelDownloadFileFromServer();
        }
    }
}
