/*
 * Shows a resume's file name on a panel and lets the user open or save that PDF. Open takes a
 * ResumeData from its first argument, shortens the name for display and keeps the record and its
 * original path for the button coroutines. Opening tries the original path under
 * Application.dataPath, then a per-user cache folder, and otherwise downloads the file by ID,
 * caches it and hands it to the OS. Saving skips the original path, reuses or fills the same
 * cache, and passes the bytes to ToolMgr's PDF save, whose callback shows a tip and closes the
 * wait hint half a second later.
 */
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using MS;
using Mapbox.Unity.Utilities;
using LitJson;
using System;

public class UISpaceResume : UIBase
{
    public Button btnClose;
    public Button btnOpenSpaceResume;
    /// <summary>
    /// Found on the open button in Awake, and Open writes the shortened file name into it, so that
    /// button needs a Text component or Open throws.
    /// </summary>
    Text txtSpaceResume;
    public Button btnDownloadSpaceResume;
    /// <summary>
    /// Set by Open from args[0]. Both coroutines read its fileName and fileID, so neither may start
    /// before Open has run.
    /// </summary>
    private ResumeData resumeData;
    private string fileOriginalPath;
    /// <summary>
    /// Both coroutines set this path, yield on the web request, and then write to or log the path
    /// held here once the request returns.
    /// </summary>
    private string resumePersiDataFullPath;
    private string fileNewPath;
    /// <summary>
    /// Names of this length or longer are cut to this many characters plus an ellipsis. For
    /// example, "QuarterlyReport" (15 characters) shows as "QuarterlyRe….pdf", while a 10-character
    /// name keeps its full text plus ".pdf".
    /// </summary>
    private int maxResumeNameLength = 11;
    protected override void Awake()
    {
        base.Awake();
        txtSpaceResume = btnOpenSpaceResume.GetComponent<Text>();
        btnClose.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        btnOpenSpaceResume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // The coroutine is started by its string name, so renaming the method breaks this call
            // without a compile error.
            StartCoroutine("IEOpenLocalResume");
        });
        btnDownloadSpaceResume.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio("Click");
            // Same string-based start as above, and the string must match IESaveResumeFile
            // exactly.
            StartCoroutine("IESaveResumeFile");

        });
    }
    public override void Open(params object[] args)
    {
        base.Open(args);
        // The as-cast yields null for any other argument type, and the next line then throws, so
        // callers must pass a ResumeData first.
        resumeData = args[0] as ResumeData;
        // A null or empty name leaves the label blank instead of showing a bare ".pdf".
        if (string.IsNullOrEmpty(resumeData.fileName))
        {
            txtSpaceResume.text = "";
        }
        else
        {
            if (resumeData.fileName.Length >= maxResumeNameLength)
            {
                string fileName = resumeData.fileName.Substring(0, maxResumeNameLength);
                txtSpaceResume.text = fileName + "….pdf";
            }
            else
            {
                string fileName = resumeData.fileName;
                txtSpaceResume.text = fileName + ".pdf";
            }
        }
        // Kept in its own field so IEOpenLocalResume can test for an original path before choosing
        // its branch.
        fileOriginalPath = resumeData.fileOriginalPath;
    }

    IEnumerator IEOpenLocalResume()
    {
        // Waits a hundredth of a second, so the file work starts on a later frame than the click.
        yield return new WaitForSeconds(0.01f);
        string applicationPath = Application.dataPath;
        resumePersiDataFullPath = "";
        // A non-empty original path is tried first, relative to the game data folder. Without one,
        // the else branch starts from the data folder itself.
        if (!string.IsNullOrEmpty(fileOriginalPath))
        {
            resumePersiDataFullPath = System.IO.Path.Combine(applicationPath, fileOriginalPath);
            // GetFullPath resolves ".." segments, so "../Resumes/a.pdf" ends up beside the data
            // folder, not inside it.
            resumePersiDataFullPath = System.IO.Path.GetFullPath(resumePersiDataFullPath);
            if (File.Exists(resumePersiDataFullPath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));
            }
            else
            {
                // This is a per-user cache folder. The download below writes here, so the next
                // open or save finds the file without a request.
                string resumeTempFilePath = ConstDef.DownloadTempFilePath + "/UploadedResume/" + GameStart.username;

                if (!Directory.Exists(resumeTempFilePath))
                {
                    Directory.CreateDirectory(resumeTempFilePath);
                }
                // The cache name includes both the name and the ID, sanitized as one segment. For
                // example, fileName "cv/v2" with fileID 57 gives "Resume_cv_v2_57.pdf".
                resumePersiDataFullPath = resumeTempFilePath + "/" + ToFileNameSegment("Resume_" + resumeData.fileName + "_" + resumeData.fileID + ".pdf");
                if (File.Exists(resumePersiDataFullPath))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));
                }
                else
                {
                    // Requests the full file by ID, with thumbnail set to "False", and passes the
                    // current user and session in the query string.
                    string postUrl = "https://www.metaworld.example/api/v1/game/editor/material/download?userId="
                        + GameStart.CurrentUserId + "&sessionId="
                        + GameStart.SessionId
                        + "&id=" + resumeData.fileID
                        + "&thumbnail=" + false.ToString();
                    Debugger.Log("<color=red>eBookDatasTempList postUrl============: id=" + resumeData.fileID + "++++++++++++++</color>");

                    using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
                    {
                        /// certificateHandler解决https请求中SSL、TLS安全证书串问题，如果不设置就不能使用https请求
                        request.certificateHandler = new WebRequestCertHandle();
                        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        request.SetRequestHeader("content-type", "application/json");
                        // The auth header is built for each request by passing NetData's key
                        // values to CommonFunction.RSAEncrypt.
                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        request.useHttpContinue = false;
                        // Suspends the coroutine until the transfer ends. Leaving the using block
                        // disposes the request together with its certificate handler.
                        yield return request.SendWebRequest();

                        // Network, HTTP and protocol failures all end here. The user sees a tip,
                        // and nothing is written to the cache.
                        if (request.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(request.error);
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                            Debugger.LogError("pdf file not found: " + resumePersiDataFullPath);

                        }
                        else
                        {
                            // Creating the folder, writing the file or launching it can throw. Any
                            // of these shows the same not-found tip instead of ending the
                            // coroutine with an unhandled exception.
                            try
                            {
                                byte[] pdfStreamData = request.downloadHandler.data;
                                // Checked again because the folder may have been removed while the
                                // request was in flight.
                                if (!Directory.Exists(resumeTempFilePath))
                                {
                                    Directory.CreateDirectory(resumeTempFilePath);
                                }
                                Debugger.Log("<color=red>resumePersiDataPath============:" + resumeTempFilePath + "++++++++++++++</color>");
                                // WriteAllBytes replaces any file already at this cache path.
                                System.IO.File.WriteAllBytes(resumePersiDataFullPath, pdfStreamData);
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));//根据路径打开对应文件，会自动调用对应的应用打开它
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                            }
                        }
                    }

                }
            }
        }
        else//服务器下载下来的数据
        {

            // With no original path, this combines to the data folder itself. File.Exists is false
            // for a directory, so control falls to the cache lookup below. The ?? keeps a null
            // from reaching Path.Combine, which throws on null.
            resumePersiDataFullPath = System.IO.Path.Combine(applicationPath, resumeData.fileOriginalPath ?? "");
            resumePersiDataFullPath = System.IO.Path.GetFullPath(resumePersiDataFullPath);
            if (File.Exists(resumePersiDataFullPath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));
            }
            else
            {
                // From here on this branch follows the same steps as the one above: cache folder,
                // cached copy, then download.
                string resumeTempFilePath = ConstDef.DownloadTempFilePath + "/UploadedResume/" + GameStart.username;
                if (!Directory.Exists(resumeTempFilePath))
                {
                    Directory.CreateDirectory(resumeTempFilePath);
                }
                resumePersiDataFullPath = resumeTempFilePath + "/" + ToFileNameSegment("Resume_" + resumeData.fileName + "_" + resumeData.fileID + ".pdf");
                if (File.Exists(resumePersiDataFullPath))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));
                }
                else
                {
                    string postUrl = "https://www.metaworld.example/api/v1/game/editor/material/download?userId="
                        + GameStart.CurrentUserId + "&sessionId="
                        + GameStart.SessionId
                        + "&id=" + resumeData.fileID
                        + "&thumbnail=" + false.ToString();
                    Debugger.Log("<color=red>load resume pdf postUrl============: id=" + resumeData.fileID + "++++++++++++++</color>");

                    using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
                    {
                        /// certificateHandler解决https请求中SSL、TLS安全证书串问题，如果不设置就不能使用https请求
                        request.certificateHandler = new WebRequestCertHandle();
                        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        request.SetRequestHeader("Access-Control-Max-Age", "3600");
                        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        request.SetRequestHeader("content-type", "application/json");
                        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        request.useHttpContinue = false;
                        Debugger.Log("<color=red>request.downloadHandler.text============:" + request.downloadHandler.text + "++++++++++++++</color>");
                        yield return request.SendWebRequest();
                        if (request.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(request.error);
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                            Debugger.LogError("Resume file not found:");

                        }
                        else
                        {
                            try
                            {
                                byte[] pdfStreamData = request.downloadHandler.data;
                                if (!Directory.Exists(resumeTempFilePath))
                                {
                                    Directory.CreateDirectory(resumeTempFilePath);
                                }
                                resumePersiDataFullPath = resumeTempFilePath + "/" + ToFileNameSegment("Resume_" + resumeData.fileName + "_" + resumeData.fileID + ".pdf");
                                Debugger.Log("<color=red>resumePersiDataPath============:" + resumeTempFilePath + "++++++++++++++</color>");
                                System.IO.File.WriteAllBytes(resumePersiDataFullPath, pdfStreamData);
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(resumePersiDataFullPath));//根据路径打开对应文件，会自动调用对应的应用打开它
                            }
                            catch (Exception e)
                            {
                                Debugger.LogException(e);
                                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Saving never looks at the original path. It only uses the cache and fills it from the server
    /// when the file is missing.
    /// </summary>
    IEnumerator IESaveResumeFile()
    {
        string resumeTempFilePath = ConstDef.DownloadTempFilePath + "/UploadedResume/" + GameStart.username;
        if (!Directory.Exists(resumeTempFilePath))
        {
            Directory.CreateDirectory(resumeTempFilePath);
        }
        resumePersiDataFullPath = resumeTempFilePath + "/" + ToFileNameSegment("Resume_" + resumeData.fileName + "_" + resumeData.fileID + ".pdf");
        // A cached copy is read back into memory because SavePDFFile takes bytes, not a path.
        if (File.Exists(resumePersiDataFullPath))
        {
            byte[] pdfStreamData = File.ReadAllBytes(resumePersiDataFullPath);
            // Completion comes back through SavePDFFileCallBack, which closes the wait hint.
            ToolMgr.Ins.SavePDFFile(pdfStreamData, SavePDFFileCallBack);
        }
        else
        {
            // This is the same download request that IEOpenLocalResume builds.
            string postUrl = "https://www.metaworld.example/api/v1/game/editor/material/download?userId="
                + GameStart.CurrentUserId + "&sessionId="
                + GameStart.SessionId
                + "&id=" + resumeData.fileID
                + "&thumbnail=" + false.ToString();
            Debugger.Log("<color=red>eBookDatasTempList postUrl============: id=" + resumeData.fileID + "++++++++++++++</color>");

            using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
            {
                /// certificateHandler解决https请求中SSL、TLS安全证书串问题，如果不设置就不能使用https请求
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                request.SetRequestHeader("content-type", "application/json");
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                request.useHttpContinue = false;
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(request.error);
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                    Debugger.LogError("pdf file not found: " + resumePersiDataFullPath);

                }
                else
                {
                    try
                    {
                        byte[] pdfStreamData = request.downloadHandler.data;
                        if (!Directory.Exists(resumeTempFilePath))
                        {
                            Directory.CreateDirectory(resumeTempFilePath);
                        }
                        Debugger.Log("<color=red>resumePersiDataPath============:" + resumeTempFilePath + "++++++++++++++</color>");
                        // Writing the cache before the hand-off lets a later open or save of the
                        // same resume skip the download.
                        System.IO.File.WriteAllBytes(resumePersiDataFullPath, pdfStreamData);
                        ToolMgr.Ins.SavePDFFile(pdfStreamData, SavePDFFileCallBack);
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                    }
                }
            }

        }

    }
    /// <summary>
    /// Passed to ToolMgr as the completion callback from both paths of IESaveResumeFile.
    /// </summary>
    private void SavePDFFileCallBack(string fileNewPath)
    {
        this.fileNewPath = fileNewPath;
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save resume file sucessed!");

        // The close of the wait hint is delayed 0.5 s through Invoke by name, and OnDisable
        // cancels it if the panel is disabled first.
        this.Invoke("DelayCloseUIOperateWaitHint", 0.5f);
    }

    void DelayCloseUIOperateWaitHint()
    {
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }

    /// <summary>
    /// Replaces every character that cannot appear in a single file name with '_', keeping the
    /// length unchanged, so the name never adds folders to the cache path. Slashes are checked
    /// explicitly because GetInvalidFileNameChars differs by platform. For example, "a\b:c" gives
    /// "a_b_c" on Windows and "a_b:c" elsewhere. An empty string comes back empty.
    /// </summary>
    private static string ToFileNameSegment(string name)
    {
        char[] invalid = Path.GetInvalidFileNameChars();
        char[] chars = name.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == '/' || chars[i] == '\\' || Array.IndexOf(invalid, chars[i]) >= 0)
            {
                chars[i] = '_';
            }
        }
        return new string(chars);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops a pending DelayCloseUIOperateWaitHint, so a disabled panel cannot close the wait
        // hint later.
        CancelInvoke("DelayCloseUIOperateWaitHint");
    }

}
