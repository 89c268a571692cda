/*
 * Downloads an art texture file by id through one authenticated GET request inside a coroutine. On
 * success it writes the bytes to a temp file named after the id and registers them with TextureMgr
 * as Base64. The resulting DownloadArtTexture is then passed to the callback. The singleton
 * instance holds no state of its own.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine.Networking;

namespace xiazai
{
    /// <summary>
    /// 下载艺术品贴图：从服务器按 id 下载文件到 ConstDef.DownloadTempFilePath/id，
    /// 记进 TextureMgr，然后回调。
    /// </summary>
    public class ArtSpaceTextureDownWeb
    {
        public static ArtSpaceTextureDownWeb Instance { get; } = new ArtSpaceTextureDownWeb();

        /// <summary>
        /// 在协程里 yield 它：下载完成才继续。success、errorMessage 是调用者的初值，
        /// 这里记下下载结果并写日志；只有下载成功才回调。
        /// </summary>
        public IEnumerator DownloadTempFileFromKY(string id, bool success, string errorMessage, Action<DownloadArtTexture> callback)
        {
            string url = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
                + "&sessionId=" + GameStart.SessionId + "&id=" + id + "&thumbnail=" + false;
            UnityWebRequest uwr = UnityWebRequest.Get(url);
            // This request gets its own certificate handler instead of the default validation.
            uwr.certificateHandler = new WebRequestCertHandle();
            uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return uwr.SendWebRequest();
            DownloadArtTexture artTexture = null;
            // success and errorMessage are by-value parameters, so these assignments stay inside
            // the coroutine and the caller's variables do not change.
            success = uwr.result == UnityWebRequest.Result.Success;
            errorMessage = uwr.error;
            if (success)
            {
                try
                {
                    byte[] bytes = uwr.downloadHandler.data;
                    Directory.CreateDirectory(ConstDef.DownloadTempFilePath);
                    File.WriteAllBytes(ConstDef.DownloadTempFilePath + "/" + id, bytes);
                    // A non-numeric id throws here after the file has already been written. The
                    // catch then turns the whole download into a failure.
                    artTexture = TextureMgr.Ins.SetArtTexture(int.Parse(id), Convert.ToBase64String(bytes));
                }
                catch (Exception e)
                {
                    success = false;
                    errorMessage = e.Message;
                }
            }
            // The request is disposed before the callback runs, so the callback must not depend on
            // uwr.
            uwr.Dispose();
            if (success)
            {
                // The callback runs only after a successful download and save. A null callback is
                // skipped.
                callback?.Invoke(artTexture);
            }
            else
            {
                Debugger.LogError("download art texture " + id + " error:" + errorMessage);
            }
        }
    }
}
