/*
 * Downloads one file per instance with UnityWebRequest straight to disk, checks the saved size
 * against the expected one and reports the outcome through callbacks. StartDownloadFileFromServer
 * validates the parameters, stores the callbacks and expected size, and starts the
 * DownloadFileFromServer coroutine and a repeating CheckDownloadState tick. Both are started by
 * method name, so renaming either method breaks them. The tick updates the byte count behind
 * DownloadProgress and aborts the request after about five seconds without new bytes. The
 * coroutine then reports the result, clears its state and destroys its own GameObject, whose
 * OnDestroy stops the tick.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

//从服务器下载大文件
public class HttpDownloadBigFile : MonoBehaviour
{
    private string TAG = "HttpDownloadBigFile";

    /// <summary>
    /// Set by the coroutine while a request is alive and set back to null when it ends; the other
    /// members check it for null before use.
    /// </summary>
    private UnityWebRequest DownLoadBigFileRequest;

    //中途是否取消了下载
    private bool cancel = false;

    //标识当期下载状态
    public bool isDownloadingFile = false;

    //防止下载过程中的假死==开始
    //防止假死状态认定的时间（大于该时间认为假死，将断开下载）
    private float downloadStagnationMax = 5.0f;
    //检查周期（防止下载过程中的假死）
    private float checkCycle = 0.1f;
    //一帧下载的字节数大小（防止下载过程中的假死）
    private ulong lastFrameDownloadBytes = 0;
    //当前帧下载的字节数大小（防止下载过程中的假死）
    private ulong currentFrameDownloadBytes = 0;
    //下载过程计时（防止下载过程中的假死）
    private float downloadStagnationTimer = 0;

    //已经下载文件的字节数大小
    private ulong downloadBytes = 0;
    //防止下载过程中的假死==终止


    //总文件的大小
    private ulong fileSize = 0;

    //获取进度条反馈
    public Action<float> ProgressUpdate;
    /// <summary>
    /// Progress is a fraction of the expected size, so 25 MB of 100 MB gives 0.25. It is 0 outside
    /// a download or when the expected size is 0. It moves only when CheckDownloadState copies the
    /// byte count, so it can lag by up to one tick.
    /// </summary>
    public double DownloadProgress
    {
        get
        {
            if(isDownloadingFile && DownLoadBigFileRequest != null && DownLoadBigFileRequest.downloadHandler != null && fileSize > 0)
            {
                return downloadBytes / (double)fileSize;
            }
            else
            {
                return 0;
            }
        }
    }


    //大文件下载成功
    public Action BigFileDownloadSuccess;
    //大文件下载失败
    public Action<int> BigFileDownloadFailed;

    private void Start()
    {
    }

    //防止下载过程中的假死
    private void CheckDownloadState()
    {
        // Each tick compares downloadedBytes with the previous tick's value. Every unchanged tick
        // adds checkCycle (0.1 s) to the stall timer and any change resets it, so about fifty
        // unchanged ticks in a row, roughly five seconds, pass the 5 s limit.
        if(isDownloadingFile && DownLoadBigFileRequest != null && DownLoadBigFileRequest.downloadHandler != null)
        {
            currentFrameDownloadBytes = DownLoadBigFileRequest.downloadedBytes;
            if (currentFrameDownloadBytes == lastFrameDownloadBytes)
            {
                downloadStagnationTimer += checkCycle;
            }
            else
            {
                downloadStagnationTimer = 0;
            }

            if (downloadStagnationTimer > downloadStagnationMax)
            {
                Debugger.Log("下载出错，可能是断网或网络不畅！");
                // The abort makes the coroutine finish with cancel set, so a stalled download
                // reports 0 to the failure callback, the same code as a user cancel.
                CancelDownloadFileFromServer();
            }

            lastFrameDownloadBytes = currentFrameDownloadBytes;

            downloadBytes = currentFrameDownloadBytes;
        }
        // Progress is also reported while no request is running, for example in the first frame
        // before the coroutine starts it, and it then reads 0.
        ProgressUpdate?.Invoke((float)DownloadProgress);
    }

    /// <summary>
    /// 从服务器下载大文件
    /// </summary>
    /// <param name="httpDownloadBigFileParam"></param>
    /// <param name="BigFileDownloadSuccess_P"></param>
    /// <param name="BigFileDownloadFailed_P"></param>
    /// <param name="ProgressUpdate_P"></param>
    public void StartDownloadFileFromServer(ulong fileSize_P, HttpDownloadBigFileParam httpDownloadBigFileParam, Action BigFileDownloadSuccess_P, Action<int> BigFileDownloadFailed_P, Action<float> ProgressUpdate_P)
    {
        Debugger.Log(TAG + "->从文件服务器下载大文件过程开始！");

        // Each parameter check reports its own failure code before anything starts: -3 for a null
        // parameter object, -4 for an empty url, -5 for an empty save path. No coroutine or tick
        // is started and the GameObject is not destroyed.
        if (httpDownloadBigFileParam == null)
        {
            BigFileDownloadFailed_P?.Invoke(-3);
            return;
        }
        if (httpDownloadBigFileParam.url == string.Empty || httpDownloadBigFileParam.url == null)
        {
            
            BigFileDownloadFailed_P?.Invoke(-4);
            return;
        }
        if (httpDownloadBigFileParam.saveFilePath == string.Empty || httpDownloadBigFileParam.saveFilePath == null)
        {
            BigFileDownloadFailed_P?.Invoke(-5);
            return;
        }

        BigFileDownloadSuccess = BigFileDownloadSuccess_P;
        BigFileDownloadFailed = BigFileDownloadFailed_P;
        ProgressUpdate = ProgressUpdate_P;

        // fileSize_P is the exact size the finished file must have. A value of 0 keeps the
        // progress fraction at 0, and success then requires an empty file.
        fileSize = fileSize_P;

        // The tick starts at once, but isDownloadingFile stays false until the coroutine's first
        // frame has passed, so early ticks only report 0 progress.
        StartCoroutine("DownloadFileFromServer", httpDownloadBigFileParam);
        InvokeRepeating("CheckDownloadState", checkCycle, checkCycle);
    }

    /// <summary>
    /// 从服务器下载大文件--取消下载
    /// </summary>
    public void CancelDownloadFileFromServer()
    {
        // The repeating tick is always stopped, but the request is aborted only while a download
        // is running and not already cancelled. Repeated calls, including the one from OnDestroy
        // after completion, therefore do nothing more.
        CancelInvoke("CheckDownloadState");
        if(DownLoadBigFileRequest != null && cancel == false && isDownloadingFile == true)
        {
            cancel = true;
            DownLoadBigFileRequest.Abort();
        }
    }

    /// <summary>
    /// 从服务器下载大文件
    /// </summary>
    /// <param name="httpDownloadBigFileParam"></param>
    /// <returns></returns>
    private IEnumerator DownloadFileFromServer(HttpDownloadBigFileParam httpDownloadBigFileParam)
    {
        // Waiting for the end of the frame delays the request. A cancel during this wait only
        // stops the tick, because isDownloadingFile is still false.
        yield return new WaitForEndOfFrame();

        isDownloadingFile = true;
        cancel = false;
        // The using block disposes the request when it exits, and through the dispose flags set
        // below, its download and certificate handlers with it.
        using (DownLoadBigFileRequest = UnityWebRequest.Get(httpDownloadBigFileParam.url))
        {
            Debugger.Log("httpDownloadBigFileParam.url========="+ httpDownloadBigFileParam.url);
            Debugger.Log("httpDownloadBigFileParam.saveFilePath========="+ httpDownloadBigFileParam.saveFilePath);

            // append is false, so any existing file at saveFilePath is written over from the
            // start.
            DownloadHandlerFile downloadHandlerData = new DownloadHandlerFile(httpDownloadBigFileParam.saveFilePath, false);
            
            DownLoadBigFileRequest.downloadHandler = downloadHandlerData;
            DownLoadBigFileRequest.certificateHandler = new WebRequestCertHandle();
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            DownLoadBigFileRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            DownLoadBigFileRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            DownLoadBigFileRequest.disposeCertificateHandlerOnDispose = true;
            DownLoadBigFileRequest.disposeDownloadHandlerOnDispose = true;
            DownLoadBigFileRequest.disposeUploadHandlerOnDispose = true;
            // On Abort the partly written file is removed, so a stalled or cancelled download
            // leaves no partial file behind.
            downloadHandlerData.removeFileOnAbort = true;
            yield return DownLoadBigFileRequest.SendWebRequest();

            if (DownLoadBigFileRequest.isDone)
            {
                if (DownLoadBigFileRequest.result == UnityWebRequest.Result.Success)
                {
                    bool result = false;
                    var fileSizeNow = FileHelper.GetFileSize(httpDownloadBigFileParam.saveFilePath, out result);
                    // Success needs both a completed request and a file on disk of exactly the
                    // expected byte count. A size mismatch or a failed size read reports -1.
                    if (result && fileSizeNow == fileSize)
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件成功！");
                        BigFileDownloadSuccess?.Invoke();
                    }
                    else
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件时出错:已下载完成的文件大小与服务器给的文件大小不匹配！");
                        BigFileDownloadFailed?.Invoke(-1);
                    }
                    CancelInvoke("CheckDownloadState");
                }    
                else
                {
                    // cancel is true only after CancelDownloadFileFromServer aborted the request,
                    // which already stopped the tick, so only the other branch needs CancelInvoke.
                    if (cancel)
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件时中断:人为中止！");
                        BigFileDownloadFailed?.Invoke(0);
                    }
                    else
                    {
                        Debugger.Log(TAG + "->从文件服务器下载大文件时出错:" + DownLoadBigFileRequest.result.ToString() + "    " + DownLoadBigFileRequest.error + "！");
                        BigFileDownloadFailed?.Invoke(-1);
                        CancelInvoke("CheckDownloadState");
                    }
                }
            }
        }
        // The flags, callbacks and request reference are reset for every outcome before the object
        // destroys itself; ProgressUpdate is left as it is.
        isDownloadingFile = false;
        cancel = false;
        BigFileDownloadSuccess = null;
        BigFileDownloadFailed = null;
        DownLoadBigFileRequest = null;
        Debugger.Log(TAG + "->下载大文件这一过程已经结束！");

        //资源加载结束，释放自身
        Destroy(this.gameObject);
    }

    /// <summary>
    /// When the coroutine's own Destroy triggers this, the request is already null and only the
    /// tick is cancelled. If the object is destroyed during a download, a running request is
    /// aborted through the same cancel path.
    /// </summary>
    private void OnDestroy()
    {
        CancelDownloadFileFromServer();
    }
}

/// <summary>
/// A plain holder for the source url and the local target path; the empty-string defaults are
/// rejected by StartDownloadFileFromServer with codes -4 and -5.
/// </summary>
public class HttpDownloadBigFileParam
{
    public string url = string.Empty;

    public string saveFilePath = string.Empty;

    public HttpDownloadBigFileParam() { }
    public HttpDownloadBigFileParam(string url, string saveFilePath)
    {
        this.url = url;
        this.saveFilePath = saveFilePath;
    }
}
