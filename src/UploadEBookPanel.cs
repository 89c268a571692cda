/*
 * Lets the user pick local image files, lists their names as preview items, and uploads each one
 * to the server's e-book save endpoint as a multipart POST. The result is then registered as a
 * description page or as an e-book list entry. The toggles can set the type fields at any time,
 * and Open records which screen opened the panel. selectImage fills the shared
 * BookConstants.fileFullNames list, which uploadImage later reads and posts file by file through
 * HttpUpload, collecting the returned page ids into BookConstants before reloading the description
 * art or starting setEBookInfo. The other request helpers send blocking POSTs and only log the
 * JSON they get back.
 */
using AYellowpaper.SerializedCollections;
using MS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using YooAsset;
using System.Linq;
using System.Collections.Specialized;
using System.Net.Http;
using Newtonsoft.Json;

public class UploadEBookPanel : UIBase
{
    public Button btnClose;
    public Button selectImageBtn;
    public Button uploadBtn;
    /// <summary>
    /// Parent transform of the preview rows; selectImage adds one child per chosen file through
    /// setImageList, and Open and selectImage destroy all of them.
    /// </summary>
    public GameObject eBookListItemObj;
    public GameObject imageItemPrefab;
    public Toggle pptImageToggle;
    public Toggle bookImageToggle;
    public Toggle descriptionImageToggle;
    public InputField textBookName;
    /// <summary>
    /// Sent as the fileType form field on each upload; "0" means description, "1" PPT and "2" book,
    /// as set by the toggle handlers in Awake. The default of "0" matches the description type.
    /// </summary>
    string eBookType = "0";
    /// <summary>
    /// Enum twin of eBookType, kept in step by the same toggle handlers; uploadImage copies it to
    /// BookConstants.eBookType, and setEBookInfo writes its text into FileData.fileType.
    /// </summary>
    ObjectType eBookTypes = ObjectType.EDescription;
    /// <summary>
    /// Set by uploadImage and read later by setEBookInfo, which runs as a separate coroutine after
    /// the upload loop, so the name has to outlive the upload method.
    /// </summary>
    string eBookName = "";
    /// <summary>
    /// Takes the first Open argument as text; setEBookInfo compares it with "art" and "object" to
    /// decide which screen's e-book list gets the new item.
    /// </summary>
    string openType = "";

    /// <summary>
    /// Wires the three buttons and the three type toggles once per panel instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(Close);
        selectImageBtn.onClick.AddListener(selectImage);
        uploadBtn.onClick.AddListener(loadUpload);

        // Each toggle handler acts only when its own toggle becomes on, so a toggle turning off
        // never changes the type; the toggle turned on last decides eBookType and eBookTypes.
        descriptionImageToggle.onValueChanged.AddListener((arg0) =>
        {
            if (descriptionImageToggle.isOn)
            {
                eBookType = "0";
                eBookTypes = ObjectType.EDescription;
                Debugger.Log("descriptionImageToggle  is tuue ");
            }
        });
        pptImageToggle.onValueChanged.AddListener((arg0) =>
        {
            if (pptImageToggle.isOn)
            {
                eBookType = "1";
                eBookTypes = ObjectType.EPPT;
                Debugger.Log("pptImageToggle  is tuue ");
            }
        });

        bookImageToggle.onValueChanged.AddListener((arg0) =>
        {
            if (bookImageToggle.isOn)
            {
                eBookType = "2";
                eBookTypes = ObjectType.EBook;
                Debugger.Log("bookImageToggle  is tuue ");
            }
        });
    }

    /// <summary>
    /// Needs at least one argument, since args[0] is read without a length check and an empty call
    /// throws. Each opening clears the name field and the preview rows from any earlier selection.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        openType = args[0].ToString();
        textBookName.text = "";
        // Unity's Destroy is deferred to the end of the frame, so the children stay in place and
        // indexing up to childCount visits every one of them.
        for (int i = 0; i < eBookListItemObj.transform.childCount; i++)
        {
            Destroy(eBookListItemObj.transform.GetChild(i).gameObject);
        }
    }

  
    /// <summary>
    /// Hands control back by resetting the shared LocalData flags when the panel loses focus.
    /// </summary>
    public override void FocusOut()
    {
        base.FocusOut();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
    }

    /// <summary>
    /// Sends one blocking POST with no body to the ebookInfo endpoint using a fixed guid, and only
    /// logs the "data" field of the reply. Nothing is returned or stored.
    /// </summary>
    void getBookImages()
    {
        try
        {
            string guid = "7046b58f-5210-427a-9e2a-5f8983c92365";
            string serverUrl = Constant.processUrl + "/game/ebook/ebookInfo?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&guid=" + guid;
            Debugger.Log("getBookImages  serverUrl :" + serverUrl);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                // ServicePointManager settings are process-wide, so the protocol mask and the
                // validation callback set here apply to every later HttpWebRequest in the process,
                // HttpUpload included.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc0 | 0xc00 | 0x300 | 0x30);
                // CheckValidationResult accepts a server certificate only when the TLS stack
                // reports no policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse rep = (HttpWebResponse)req.GetResponse();
                string content = rep.ContentEncoding;
                // Falls back to UTF-8 when the response names no content encoding, so
                // Encoding.GetEncoding always gets a non-empty name.
                if ((content == null) || (content.Length < 1))
                {
                    content = "UTF-8";
                }
                requestJson = new StreamReader(rep.GetResponseStream(), Encoding.GetEncoding(content)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getBookImages requestJosn:" + requestJson);
            // If the inner request failed, requestJson is still empty, Parse throws, and the outer
            // catch logs the error instead of letting it reach Unity.
            JObject jsonObj = JObject.Parse(requestJson);
            string data = jsonObj["data"].ToString();
            Debugger.Log(" getBookImages data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("appAfterPay  error ! error:" + ex);
        }
    }

    /// <summary>
    /// Same blocking POST pattern as getBookImages, aimed at the update endpoint with a fixed guid,
    /// pageUuid and indexId in the query string; only the reply's data field is logged.
    /// </summary>
    void updateBookImages()
    {

        try
        {
            string guid = "ca18ca1c-af28-44a9-9c7f-1945e3cca410";
            string serverUrl = Constant.processUrl + "/game/ebook/update?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&guid=" + guid + "&pageUuid=df4bda0b3234450a8c4100c246dd53c1&indexId=4";
            Debugger.Log("getBookImages  serverUrl :" + serverUrl);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc0 | 0xc00 | 0x300 | 0x30);
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse rep = (HttpWebResponse)req.GetResponse();
                string content = rep.ContentEncoding;
                if ((content == null) || (content.Length < 1))
                {
                    content = "UTF-8";
                }
                requestJson = new StreamReader(rep.GetResponseStream(), Encoding.GetEncoding(content)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getBookImages requestJosn:" + requestJson);
            JObject jsonObj = JObject.Parse(requestJson);
            string data = jsonObj["data"].ToString();
            Debugger.Log(" getBookImages data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("appAfterPay  error ! error:" + ex);
        }
    }


    /// <summary>
    /// Same pattern again for the delete endpoint, passing deleteFile=1 and a fixed pageUuid
    /// together with the fixed guid; the reply is only logged.
    /// </summary>
    void deleteBookImages()
    {

        try
        {
            string guid = "7046b58f-5210-427a-9e2a-5f8983c92365";
            string serverUrl = Constant.processUrl + "/game/ebook/delete?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&guid=" + guid + "&deleteFile=1&pageUuid=4";
            Debugger.Log("getBookImages  serverUrl :" + serverUrl);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc0 | 0xc00 | 0x300 | 0x30);
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse rep = (HttpWebResponse)req.GetResponse();
                string content = rep.ContentEncoding;
                if ((content == null) || (content.Length < 1))
                {
                    content = "UTF-8";
                }
                requestJson = new StreamReader(rep.GetResponseStream(), Encoding.GetEncoding(content)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getBookImages requestJosn:" + requestJson);
            JObject jsonObj = JObject.Parse(requestJson);
            string data = jsonObj["data"].ToString();
            Debugger.Log(" getBookImages data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("appAfterPay  error ! error:" + ex);
        }
    }

    /// <summary>
    /// Asks the userEBookInfo endpoint for the current user's e-books using just the user and
    /// session ids; the data field is logged and nothing else is kept.
    /// </summary>
    void getAllEooks()
    {
        try
        {
            string serverUrl = Constant.processUrl + "/game/ebook/userEBookInfo?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            Debugger.Log("getAllEooks  serverUrl :" + serverUrl);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc0 | 0xc00 | 0x300 | 0x30);
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse rep = (HttpWebResponse)req.GetResponse();
                string content = rep.ContentEncoding;
                if ((content == null) || (content.Length < 1))
                {
                    content = "UTF-8";
                }
                requestJson = new StreamReader(rep.GetResponseStream(), Encoding.GetEncoding(content)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getAllEooks requestJosn:" + requestJson);
            JObject jsonObj = JObject.Parse(requestJson);
            string data = jsonObj["data"].ToString();
            Debugger.Log(" getAllEooks data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("getAllEooks  error ! error:" + ex);
        }
    }



    /// <summary>
    /// Upload button handler; runs uploadImage as a coroutine so it can wait frames for the wait
    /// hint to appear before the blocking uploads start.
    /// </summary>
    void loadUpload()
    {
        StartCoroutine(uploadImage());
    }
    /// <summary>
    /// Uploads every path in BookConstants.fileFullNames one after another and then records what
    /// came back. The per-file HTTP calls block the main thread, which is why the wait hint is
    /// opened and awaited first. With an empty list, it only closes the hint and shows a "no
    /// select" tip.
    /// </summary>
    IEnumerator uploadImage()
    {
        // The panel closes itself before doing any work, so only the wait hint stays visible
        // during the upload.
        Close();
        UIMgr.Ins.Close(UIType.UploadEBookPanel);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
        yield return null;
        // Keeps yielding one frame at a time until the wait hint exists, so it has been shown
        // before the blocking requests freeze the frame.
        while (UIMgr.Ins.GetUI<UIOperateWaitHint>() == null)
            yield return null;
        Debugger.Log("UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint !");
        int index = 0;
        string eBookName = "";
        // A blank name falls back to the current local date as an eight-digit year, month and day
        // string, with no separators.
        if (string.IsNullOrEmpty(textBookName.text))
        {
            eBookName = System.DateTime.Now.ToString("yyyyMMdd");
        }
        else
        {
            eBookName = textBookName.text;
        }
        this.eBookName = eBookName;
        // A fresh random id names a new e-book; it is replaced below when the selected world
        // object already carries an objInWorldId.
        string guid = System.Guid.NewGuid().ToString();

        if (LocalData.currSelectedObj != null)
        {
            ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
            if (objectCtrl != null)
            {
                //不为空，是已存储的对象（该对象存在数据库，也就意味着此时有objInWorldId）
                if (objectCtrl.objInWorldId != null)
                {
                    guid = objectCtrl.objInWorldId.ToString();
                }
            }
        }
        string imageFileUrl = "";
        Debugger.Log("uploadImage BookConstants.fileFullNames.Coun:" + BookConstants.fileFullNames.Count);
        // Clearing eBookObjDataList here means the list describes only the files that succeeded in
        // this run, in upload order.
        if (BookConstants.fileFullNames.Count > 0)
        {
            BookConstants.eBookObjDataList.Clear();
            string imageFileFulls = "";
            foreach (string sFile in BookConstants.fileFullNames)
            {
                // indexId is 1-based and follows the order of fileFullNames, so with three files
                // the pages are sent as 1, 2 and 3.
                index++;
                string sName = Path.GetFileName(sFile);
                string url = Constant.processUrl + "/game/ebook/save?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
                // This replaces the query-string URL built on the line above, so the user and
                // session ids reach the server only as form fields in headers.
                url = Constant.processUrl + "/game/ebook/save";
                Debugger.Log("uploadImage url:" + url);
                // Despite its name, the collection becomes multipart form fields in HttpUpload
                // rather than HTTP headers.
                NameValueCollection headers = new NameValueCollection();
                headers.Add("userId", GameStart.CurrentUserId);
                headers.Add("sessionId", GameStart.SessionId);
                headers.Add("guid", guid);
                headers.Add("pageName", eBookName);
                headers.Add("name", eBookName);
                headers.Add("fileType", eBookType);
                headers.Add("indexId", index.ToString());
                Debugger.Log("uploadImage eBookType:" + eBookType);
                imageFileUrl = Path.GetFullPath(sFile);
                Debugger.Log("uploadImage fileUrl:" + imageFileUrl);
                FileStream file = new FileStream(imageFileUrl, FileMode.Open, FileAccess.Read);
                try
                {
                    // Passes "file" as both the form field name and the part's Content-Type text.
                    // HttpUpload returns an empty string on a failed request, in which case Parse
                    // throws and the empty catch below moves on to the next file.
                    string result = HttpUpload(url, imageFileUrl, "file", "file", headers);
                    Debugger.Log("uploadImage result :" + result);
                    JObject jsonObj = JObject.Parse(result);
                    Debugger.Log("jsonObj=" + jsonObj.ToString());
                    if (jsonObj != null)
                    {
                        string message = "";
                        string status = jsonObj["status"].ToString();
                        string data = jsonObj["data"].ToString();
                        message = jsonObj["message"].ToString();
                        // Status is compared as text, so the JSON value must read exactly 200; any
                        // other status only logs the server's message and adds no entry.
                        if (status.Equals("200"))
                        {
                            EBookObjData ebookdata = new EBookObjData();
                            JObject dataJson = JObject.Parse(data);
                            ebookdata.fileID = dataJson["pageUuid"].ToString();
                            ebookdata.fileName = dataJson["fileName"].ToString();
                            ebookdata.fileSize = UInt64.Parse(dataJson["fileSize"].ToString());
                            BookConstants.eBookObjDataList.Add(ebookdata);
                            // Each successful page id is followed by a "|"; for example, ids a and
                            // b build "a|b|", which the trim after the loop turns into "a|b".
                            imageFileFulls = imageFileFulls + dataJson["pageUuid"].ToString() + "|";
                        }
                        else
                        {
                            Debugger.Log("Add image checkImage is  error !error:" + message);
                        }
                    }
                }
                catch
                {
                }
            }
            // The first selected path is used for the list thumbnail even if that particular file
            // failed to upload.
            string imagePath = BookConstants.fileFullNames[0];
            if (imageFileFulls.Length > 0)
            {
                imageFileFulls = imageFileFulls.Substring(0, imageFileFulls.Length - 1);
            }
            BookConstants.allFileFull = imageFileFulls;
            BookConstants.eBookType = eBookTypes;
            // The selected object takes the joined page ids in allUrl, tying the uploaded pages to
            // that world object.
            if (LocalData.currSelectedObj != null && LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
                LocalData.currSelectedObj.GetComponent<ObjectCtrl>().allUrl = imageFileFulls;
            // Type "0" (description) only reloads the description screen's art. Every other type
            // builds a list item in setEBookInfo, which keeps running after the wait hint closes
            // on the lines below.
            if (eBookType == "0" && !string.IsNullOrEmpty(guid))
            {
                //描述页
                UIMgr.Ins.GetUI<UISetSpaceInfo>().PhotoBoothContent.ReloadArt();
            }
            else
            {
                StartCoroutine(setEBookInfo(imagePath));
            }
            Debugger.Log("UIMgr.Ins.Close(UIType.UIOperateWaitHint !");
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        }
        else
        {
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, " Image is null or  no select  !");
        }
    }
    /// <summary>
    /// Reads the local image into a texture, waits for the "ObjectItem" asset to load, and then
    /// adds an entry to the e-book list of the screen named by openType. It needs at least one
    /// successful upload: with an empty eBookObjDataList, index 0 throws inside the coroutine.
    /// </summary>
    IEnumerator setEBookInfo(string filePath)
    {
        Debugger.Log(" ObjectItem setEBookInfo  !");
        // 检查文件是否存在  
        if (File.Exists(filePath))
        {
            Debugger.Log(" ObjectItem setEBookInfo  !filePath:" + filePath);
            // 读取文件内容  
            byte[] data = System.IO.File.ReadAllBytes(filePath);
            // The 120 by 120 size is only a starting size; LoadImage resizes the texture to the
            // decoded image, so the sprite rectangle uses the real width and height.
            Texture2D texture2D = new Texture2D(120, 120);
            //load texture data
            texture2D.LoadImage(data);
            //create sprite for image
            Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            string pictAssetName = "ObjectItem";
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
            // Yielding the handle pauses the coroutine until the asset load finishes, and only
            // then is the list item built.
            yield return handle;
            Debugger.Log(" ObjectItem setEBookInfo  !pictAssetName:" + pictAssetName);
            Int64 timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            FileData filedata = new FileData();
            // url carries all uploaded page ids joined by "|", while id is the id of the first
            // successful page.
            filedata.url = BookConstants.allFileFull;
            filedata.id = BookConstants.eBookObjDataList[0].fileID;
            filedata.fileType = eBookTypes.ToString();
            filedata.fileName = eBookName;
            // Any openType other than "art" or "object" adds no list item.
            if (openType.Equals("art"))
            {
                UIMgr.Ins.GetUI<UISetSpaceInfo>().eBookListContent.CreateEBookUIObjectItem(filedata, filedata.id, texture2D);
            }
            else if (openType.Equals("object"))
            {
                UIMgr.Ins.GetUI<UIObjectModule>().eBookListContent.CreateEBookUIObjectItem(filedata, filedata.id, texture2D);
            }
        }
        else
        {
            Console.WriteLine("文件不存在！");
        }
    }

    #region 通过httpPost方式上传单个或多个文件
    /// <summary>  
    /// 通过HttpPost方式上传文件  
    /// </summary>  
    /// <param name="url">上传目标地址</param>  
    /// <param name="filePath">上传源文件绝对路径</param>  
    /// <param name="paramName">name属性值</param>  
    /// <param name="contentType">Content-Type</param>  
    /// <param name="nameValueCollection">其他表单数据</param>  
    /// <returns>响应结果</returns>  
    public string HttpUpload(string url, string filePath, string paramName, string contentType, NameValueCollection nameValueCollection)
    {
        string responseContent = "";

        // The boundary is the current tick count in hex behind a run of dashes, so it changes on
        // every call.
        string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        // Each part starts with CRLF, two dashes and the boundary; the leading CRLF in front of
        // the first part ends up as a blank preamble line that multipart parsers skip.
        byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
        httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
        httpWebRequest.Method = "POST";
        httpWebRequest.KeepAlive = true;
        httpWebRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

        System.IO.Stream requestStream = httpWebRequest.GetRequestStream();

        string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
        foreach (string key in nameValueCollection.Keys)
        {
            requestStream.Write(boundarybytes, 0, boundarybytes.Length);
            string formitem = string.Format(formdataTemplate, key, nameValueCollection[key]);
            // The sessionId value is masked as *** in the log, while every other field is logged
            // as is.
            Debugger.Log("HttpUpload     key:" + key + "  value :" + (key == "sessionId" ? "***" : nameValueCollection[key]));
            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
            requestStream.Write(formitembytes, 0, formitembytes.Length);
        }
        // Boundary line in front of the single file part that follows the form fields.
        requestStream.Write(boundarybytes, 0, boundarybytes.Length);
        string fileName = "";
        // GetFileName can throw on a malformed path; in that case the filename attribute stays
        // empty, but opening the file below still uses the full path.
        try
        {
            fileName = Path.GetFileName(filePath);
        }
        catch { }
        string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
        string header = string.Format(headerTemplate, paramName, fileName, contentType);
        byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
        requestStream.Write(headerbytes, 0, headerbytes.Length);
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] buffer = new byte[4096];
        int bytesRead = 0;
        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
        {
            requestStream.Write(buffer, 0, bytesRead);
        }
        fileStream.Close();

        // The closing boundary ends with two extra dashes, which marks the end of the multipart
        // body.
        byte[] endbytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        requestStream.Write(endbytes, 0, endbytes.Length);
        // Closing the request stream finishes the body; GetResponse then sends it and waits for
        // the reply.
        requestStream.Close();
        WebResponse webResponse = null;
        try
        {
            webResponse = httpWebRequest.GetResponse();
            responseContent = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            Debugger.Log("HttpUpload  end  ! result:" + responseContent);
        }
        catch (Exception e)
        {
            Debugger.Log("HttpUpload  error  ! error:" + e);
            if (webResponse != null)
            {
                webResponse.Close();
                webResponse = null;
            }
        }
        finally
        {
            httpWebRequest = null;
        }

        return responseContent;
    }


    #region 同时上传文件和缩略图
    /// <summary>  
    /// 上传文件和缩略图 
    /// </summary>  
    /// <param name="url">上传目标地址</param>  
    /// <param name="paramName">name属性值</param>  
    /// <param name="filePath">上传源文件绝对路径(param name="fileName")</param>  
    /// <param name="thumbnailPath">缩略图绝对路径(param name="thumbnail")</param>  
    /// <param name="nameValueCollection">其他表单数据</param>  
    /// <returns>响应结果</returns>  
    public string HttpUploadFile(string url, string paramName, string filePath, string thumbnailPath, NameValueCollection nameValueCollection)
    {
        //如果上传多个文件，可以传入字符数组path，然后通过循环读取  
        List<string> filePaths = new List<string>();
        if (!string.IsNullOrEmpty(filePath))
        {
            filePaths.Add(filePath);
        }
        if (!string.IsNullOrEmpty(thumbnailPath))
        {
            filePaths.Add(thumbnailPath);
        }
        string strResult = "";
        //时间戳，用做boundary  
        string strBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        byte[] byteBoundary = Encoding.ASCII.GetBytes("\r\n--" + strBoundary + "\r\n");

        var req = (HttpWebRequest)WebRequest.Create(url);
        req.ContentType = "multipart/form-data; boundary=" + strBoundary;
        req.Method = "POST";
        req.KeepAlive = true;
        req.Credentials = System.Net.CredentialCache.DefaultCredentials;
        Stream stream = req.GetRequestStream();

        //这一部分是普通的参数
        string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
        foreach (string key in nameValueCollection.Keys)
        {
            Debugger.Log("HttpUploadFile    ! " + key + ":" + (key == "sessionId" ? "***" : nameValueCollection[key]));
            stream.Write(byteBoundary, 0, byteBoundary.Length);
            string formitem = string.Format(formdataTemplate, key,
                nameValueCollection[key]);
            byte[] byteFromitem = Encoding.UTF8.GetBytes(formitem);
            stream.Write(byteFromitem, 0, byteFromitem.Length);
        }
        // Boundary written after the last form field; the file loop below then writes its own "--"
        // boundary line ahead of each file part.
        stream.Write(byteBoundary, 0, byteBoundary.Length);
        //开始标志，第一个boundary前面不需要添加换行符，标准规定的  
        byte[] byteNew = Encoding.UTF8.GetBytes("--" + strBoundary + "\r\n");
        //结束标志，boundary前面需要添加换行符，标准规定的  
        byte[] byteEnd = Encoding.UTF8.GetBytes("\r\n--" + strBoundary + "--\r\n");
        //换行符，用在 “标志” 与 “附加头” 之间  
        byte[] byteEnter = Encoding.UTF8.GetBytes("\r\n");
        int cnt = 0;
        foreach (string file in filePaths)
        {
            string strName = new FileInfo(file).Name;
            //第一个content-disposition前面需要就添加boundary，其余的通过换行符区分开了  
            if (cnt == 0)
            {
                // The part name depends only on the position in filePaths, so with an empty
                // filePath the thumbnail is sent under the name "file".
                paramName = "file";
            }
            if (cnt == 1)
            {
                paramName = "thumbnail";
            }
            string header = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", paramName, strName);
            byte[] byteHeader = Encoding.UTF8.GetBytes(header);
            //写上换行符，其实就是附加头信息通过标准 换行 的形式写到请求流中  
            if (cnt > 0)
            {
                stream.Write(byteEnter, 0, byteEnter.Length);
            }

            //写上标志或者boundary  
            stream.Write(byteNew, 0, byteNew.Length);

            //写上附加头  
            stream.Write(byteHeader, 0, byteHeader.Length);

            //接下来写数据  
            int bytesRead;
            byte[] pBuffer = new byte[1024];

            FileStream inStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            while ((bytesRead = inStream.Read(pBuffer, 0, pBuffer.Length)) != 0)
            {
                stream.Write(pBuffer, 0, bytesRead);
            }

            //如果上传多个文件，这继续进行文件上传，否则可以直接写入结束标志进行终结  
            cnt++;
        }

        //写入结束标志  
        stream.Write(byteEnd, 0, byteEnd.Length);

        WebResponse wr = null;
        try
        {
            wr = req.GetResponse();
            Debugger.Log("HttpUploadFile  end  ! result:" + wr);
            strResult = new StreamReader(wr.GetResponseStream()).ReadToEnd();
            Debugger.Log("HttpUploadFile  end  ! result:" + strResult);
        }
        catch (Exception e)
        {
            Debugger.Log("HttpUploadFile  error  ! error:" + e);
            if (wr != null)
            {
                wr.Close();
                wr = null;
            }
        }
        finally
        {
            req = null;
        }

        return strResult;
    }

    /// <summary>
    /// Certificate validation callback registered by the request helpers; it passes a certificate
    /// only when SslPolicyErrors is None.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
    #endregion
    #endregion
    /// <summary>
    /// Opens the native file dialog, turns the returned buffer into paths in
    /// BookConstants.fileFullNames, and rebuilds the preview rows. On cancel or error the list
    /// stays empty, so a later upload shows the "no select" tip.
    /// </summary>
    void selectImage()
    {
        Debugger.Log("selectImage LoadBookClick 1.1 !");
        BookConstants.fileFullNames.Clear(); //防止上次选中了图片，下次再选择变成了新增
        try
        {
            Debugger.Log("selectImage 1.1");
            OpenImageFileName openfilename = new OpenImageFileName();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            // The filter holds the display text and the pattern list, separated by a null
            // character.
            openfilename.filter = "image files(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;
            openfilename.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径
            openfilename.title = "Select image files";
            openfilename.flags = 0x81A0C;
            // The result buffer is 2048 characters, and maxFile reports that same length to the
            // dialog.
            string path = new string(new char[2048]);
            openfilename.file = Marshal.StringToBSTR(path);
            openfilename.maxFile = path.Length;
            Debugger.Log("selectImage 1.1.1 path: " + openfilename.file);
            if (WindowDllS.GetOpenFileName(openfilename))
            {
                Debugger.Log("selectImage 1.1.2");
                List<string> selectedFilesList = new List<string>();
                // The buffer is read as UTF-16 strings packed one after another. Each step skips
                // the string's characters and its terminator, at two bytes each: a 6-character
                // string moves the pointer by 6*2+2 = 14 bytes. An empty string ends the walk.
                long v = (long)openfilename.file;
                string first_path = Marshal.PtrToStringAuto(openfilename.file);
                Debugger.Log("Selected picture with full path: " + first_path);
                while (first_path.Length > 0)
                {
                    selectedFilesList.Add(first_path);
                    v += (first_path.Length * 2) + 2;
                    openfilename.file = (IntPtr)v;
                    first_path = Marshal.PtrToStringAuto(openfilename.file);
                }
                Debugger.Log("selectImage 1.1.3 ");
                for (int i = 0; i < eBookListItemObj.transform.childCount; i++)
                {
                    Destroy(eBookListItemObj.transform.GetChild(i).gameObject);
                }
                // With one entry the string is taken as a full file path. With more, entry 0 is
                // taken as the folder and each later entry as a file name inside it: folder D with
                // names a.png and b.png gives D\a.png and D\b.png.
                if (selectedFilesList.Count == 1)
                {
                    BookConstants.fileFullNames = selectedFilesList;
                    Debugger.Log("selectImage 1.1.4  selectedFilesList：" + selectedFilesList[0] + "   " + selectedFilesList[0]
                    );
                    string imageName = Path.GetFileName(selectedFilesList[0]);
                    List<string> imagenames = new List<string>();
                    imagenames.Add(imageName);
                    // Preview rows are numbered from 1, both here and in the loop below.
                    setImageList(imageName, "1");
                }
                else
                {
                    string[] images = new string[selectedFilesList.Count - 1];
                    for (int i = 0; i < images.Length; i++)
                    {
                        images[i] = Path.Combine(selectedFilesList[0], selectedFilesList[i + 1]);
                        setImageList(selectedFilesList[i + 1], (i + 1).ToString());
                    }
                    BookConstants.fileFullNames = new List<string>(images);
                }
            }
            Debugger.Log("selectImage 1.1.5  Count:" + BookConstants.fileFullNames.Count);
        }
        catch (Exception ex)
        {
            Debugger.Log(" get selectImage error ! error:" + ex);
        }

    }

    /// <summary>
    /// Same dialog and buffer parsing as selectImage, but it leaves the existing preview rows in
    /// place, adds no row for a single file, and numbers the multi-file rows from 0.
    /// </summary>
    void LoadBookClick()
    {
        Debugger.Log("TestScene LoadBookClick 1.1 !");
        BookConstants.fileFullNames.Clear(); //防止上次选中了图片，下次再选择变成了新增
        try
        {
            Debugger.Log("UploadPicture 1.1");
            OpenImageFileName openfilename = new OpenImageFileName();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            openfilename.filter = "image files(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;
            openfilename.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//默认路径
            openfilename.title = "Select image files";
            openfilename.flags = 0x81A0C;
            string path = new string(new char[2048]);
            openfilename.file = Marshal.StringToBSTR(path);
            openfilename.maxFile = path.Length;
            Debugger.Log("UploadPicture 1.1.1 path: " + openfilename.file);
            if (WindowDllS.GetOpenFileName(openfilename))
            {
                Debugger.Log("UploadPicture 1.1.2");
                List<string> selectedFilesList = new List<string>();
                long v = (long)openfilename.file;
                string first_path = Marshal.PtrToStringAuto(openfilename.file);
                Debugger.Log("Selected picture with full path: " + first_path);
                while (first_path.Length > 0)
                {
                    selectedFilesList.Add(first_path);
                    v += (first_path.Length * 2) + 2;
                    openfilename.file = (IntPtr)v;
                    first_path = Marshal.PtrToStringAuto(openfilename.file);
                }
                Debugger.Log("UploadPicture 1.1.3 ");
                if (selectedFilesList.Count == 1)
                {
                    BookConstants.fileFullNames = selectedFilesList;
                }
                else
                {
                    string[] images = new string[selectedFilesList.Count - 1];
                    for (int i = 0; i < images.Length; i++)
                    {
                        images[i] = Path.Combine(selectedFilesList[0], selectedFilesList[i + 1]);
                        setImageList(selectedFilesList[i + 1], (i).ToString());
                    }
                    BookConstants.fileFullNames = new List<string>(images);
                }
            }
            Debugger.Log("UploadPicture 1.1.5  Count:" + BookConstants.fileFullNames.Count);
        }
        catch (Exception ex)
        {
            Debugger.Log(" get picture error ! error:" + ex);
        }

    }

    /// <summary>
    /// Creates one preview row under eBookListItemObj; the prefab must carry an EBooktem component,
    /// or the GetComponent result is null and Init throws.
    /// </summary>
    void setImageList(string imageName, string index)
    {
        Debugger.Log("selectImage 1.1.4 imageName:" + imageName + "  index:" + index);

        GameObject go = Instantiate(imageItemPrefab, eBookListItemObj.transform);
        go.GetComponent<EBooktem>().Init(index, imageName);
    }

    /// <summary>
    /// Every close, including the one at the start of uploadImage, plays the "Close" click sound
    /// before the base close runs.
    /// </summary>
    public override void Close()
    {
        AudioMgr.Ins.PlayClickAudio("Close");
        base.Close();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Start and Update are empty, so the panel does no work per frame.
    /// </summary>
    void Start()
    {

    }

    void Update()
    {

    }
}
