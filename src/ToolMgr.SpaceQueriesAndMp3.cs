using UnityEngine;
using UnityEngine.Networking;


using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Specialized;

using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using System.Net.Http;
using Debug = UnityEngine.Debug;
using System.Runtime.InteropServices;
using MS;

public partial class ToolMgr : MS.Entity
{
    /// <summary>服务器设置（3D 库查询的地址）</summary>
    public GameSetting gameSetting = new GameSetting();

    public void HttpGet3DLibraryData(string modeltype, int pageNum, Action<string> HttpGet3DLibraryDataCallBack, Action HttpGet3DLibraryDataErrorCallBack)
    {
        StartCoroutine(IEHttpGet3DLibraryData(modeltype, pageNum, HttpGet3DLibraryDataCallBack,HttpGet3DLibraryDataErrorCallBack));
    }

    public IEnumerator IEHttpGet3DLibraryData(string modeltype, int pageNum, Action<string> HttpGet3DLibraryDataCallBack, Action HttpGet3DLibraryDataErrorCallBack)
    {
        string url = gameSetting.hostUrl + GlobalUtility.ApiMain + "/editor/model/search?modelType=" + modeltype + "&pageNumber=" + pageNum + "&pageSize=100";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();

            // ConnectionError and ProtocolError go to the error callback. Other results, such as
            // DataProcessingError, fall through to the success path.
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
            {
                Debugger.Log("Error: " + webRequest.error);
                HttpGet3DLibraryDataErrorCallBack.Invoke();
            }
            else
            {
                Debugger.Log("Received: " + webRequest.downloadHandler.text);
                HttpGet3DLibraryDataCallBack.Invoke(webRequest.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Get Player Around Spaces Data
    /// </summary>
    public void GetPlayerAroundSpacesData(string lon,string lat, Action<AroundSpacesId> GetPlayerAroundSpacesDataCallBack)
    {
        StartCoroutine(IEGetPlayerAroundSpacesData(lon,lat, GetPlayerAroundSpacesDataCallBack));
    }
    /// <summary>
    /// Get Player Around Spaces Data
    /// </summary>
    private IEnumerator IEGetPlayerAroundSpacesData(string lon, string lat, Action<AroundSpacesId> GetPlayerAroundSpacesDataCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        // A new requester is made per call, so no state carries over between requests.
        yield return StartCoroutine(dataRequester.GetPlayerAroundSpacesData(lon,lat ,GetPlayerAroundSpacesDataCallBack));
    }
    public void HttpGetPlayerAroundSpacesData(string lon, string lat, Action<List<string>> GetPlayerAroundSpacesDataCallBack)
    {
        string result = string.Empty;
        // URL of the server script
        string url = "https://www.gameserver.example/api/v1/game/editor/space/search";
        Debugger.Log("HttpGetPlayerAroundSpacesData" + url + "lat:"+lat+ ",lng:" + lon);
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "userId", GameStart.CurrentUserId },
            { "sessionId", GameStart.SessionId },
            { "x", lat },
            { "y", lon },
        };
        JObject jsonObj = null;
        try
        {
            // Encode the POST data
            var content = new FormUrlEncodedContent(parameters);

            // Send the POST request
            using (var httpClient = new HttpClient())
            {
                // Waiting on the task blocks the calling thread until the POST completes. When this is called
                // from Unity's main thread, the frame freezes for the whole round trip.
                var response = httpClient.PostAsync(url, content).GetAwaiter().GetResult();

                // Get the response content
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException ex)
        {
            result = ex.ToString();
        }
        Debugger.Log("HttpGetPlayerAroundSpacesData update space data result :" + result);
        // If the request failed, result holds either an empty string or exception text. Neither is
        // JSON, so Parse throws here and the method returns without invoking the callback.
        try
        {
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpGetPlayerAroundSpacesData parse error:" + ex.ToString());
            return;
        }
        if (jsonObj != null)
        {
            string message = "";
            string status = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (status.Equals("200"))
            {
                Debugger.Log("dataInfo:" + dataInfo);
                List<string> nearbySpacesData = new List<string>();
                // The callback always gets an empty list. dataInfo is only logged and is not
                // parsed into it.
                GetPlayerAroundSpacesDataCallBack.Invoke(nearbySpacesData);
            }
            else
            {
                Debugger.Log("Add image checkImage is  error !error:" + message);
            }

        }
    }



    public void HttpDeleteSpaceData(string spaceId,Action<string> HttpDeleteSpaceDataCallBack)
    {
        string result = string.Empty;
        // URL of the server script
        string url = "https://www.gameserver.example/api/v1/game/editor/space/delete";

        // Data to be sent
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "userId", GameStart.CurrentUserId },
            { "sessionId", GameStart.SessionId },
            { "spaceId", spaceId },
        };
        JObject jsonObj = null;
        try
        {
            // Encode the POST data
            var content = new FormUrlEncodedContent(parameters);

            // Send the POST request
            using (var httpClient = new HttpClient())
            {
                var response = httpClient.PostAsync(url, content).GetAwaiter().GetResult();
              
                // Get the response content
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException ex)
        {
            result = ex.ToString();
        }
        Debugger.Log("update space data result :" + result);
        // A failed or non-success response is not JSON, so Parse throws here and the method
        // returns without invoking the callback.
        try
        {
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpDeleteSpaceData parse error:" + ex.ToString());
            return;
        }
        Debugger.Log("jsonObj=" + jsonObj.ToString());
        if (jsonObj != null)
        {
            string message = "";
            string status = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (status.Equals("200"))
            {
                Debugger.Log("dataInfo:" + dataInfo);
                HttpDeleteSpaceDataCallBack.Invoke(spaceId);
            }
            else
            {
                Debugger.Log("Add image checkImage is  error !error:" + message);
            }

        }
    }




    /// <summary>
    /// Get Space Data
    /// </summary>
    public void GetSpaceData(string spaceId, Action<NewSpaceData> GetSpaceDataCallBack, Action GetErrorSpaceDataCallBack = null)
    {
        StartCoroutine(IEGetSpaceData(spaceId, GetSpaceDataCallBack, GetErrorSpaceDataCallBack));
    }
    /// <summary>
    /// Search Space Data
    /// </summary>
    private IEnumerator IEGetSpaceData(string spaceId, Action<NewSpaceData> GetSpaceDataCallBack, Action GetErrorSpaceDataCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.GetSpaceData(spaceId, GetSpaceDataCallBack, GetErrorSpaceDataCallBack));
    }

    public void HttpGetMyAllSpaceData(Action<NewServerSpacesData> HttpGetMyAllSpaceDataCallBack)
    {
        StartCoroutine(IEHttpGetMyAllSpaceData(HttpGetMyAllSpaceDataCallBack));
    }

    /// <summary>
    /// Get My All Space Data
    /// </summary>
    private IEnumerator IEHttpGetMyAllSpaceData(Action<NewServerSpacesData> GetAllPlayersSpaceDataCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.GetMyAllSpaceData(GetAllPlayersSpaceDataCallBack));
    }

    public void HttpGetAllDeployedSpacesData(int pageIndex, Action<AllDeployedSpacesData> GetAllDeployedSpacesDataCallBack)
    {
        StartCoroutine(IEHttpGetAllDeployedSpacesData(pageIndex, GetAllDeployedSpacesDataCallBack));
    }

    /// <summary>
    /// Get All Deployed Spaces Data
    /// </summary>
    private IEnumerator IEHttpGetAllDeployedSpacesData(int pageIndex, Action<AllDeployedSpacesData> GetAllDeployedSpacesDataCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.GetAllDeployedSpacesData(pageIndex, GetAllDeployedSpacesDataCallBack));
    }

    /// <summary>
    /// Get file list space form server, which info contained in the fileType.
    /// </summary>
    public void GetSpaceFilesData(FileType fileType, Action<SpaceFiles> GetSpaceFilesDataCallBack)
    {
        StartCoroutine(IEGetSpaceFilesData(fileType, GetSpaceFilesDataCallBack));
    }
    /// <summary>
    /// Get file list space form server, which info contained in the fileType.
    /// </summary>
    private IEnumerator IEGetSpaceFilesData(FileType fileType, Action<SpaceFiles> GetSpaceFilesDataCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.GetSpaceFilesData(fileType, GetSpaceFilesDataCallBack));
    }

    /// <summary>
    /// Download space file from server.
    /// </summary>
    public void DownloadSpaceFile(FileType fileType, FileData fileData,string id,bool isDownloadThumbnailFile, Action<FileType, FileData, string,byte[]> DownloadSpaceFileCallBack)
    {
        StartCoroutine(IEDownloadSpaceFile(fileType, fileData,id, isDownloadThumbnailFile, DownloadSpaceFileCallBack));
    }
    /// <summary>
    /// Download space file from server.
    /// </summary>
    private IEnumerator IEDownloadSpaceFile(FileType fileType, FileData fileData,string id,bool isDownloadThumbnailFile, Action<FileType, FileData,string,byte[]> DownloadSpaceFileCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.DownloadSpaceFile(fileType, fileData,id,isDownloadThumbnailFile, DownloadSpaceFileCallBack));
    }

    /// <summary>
    /// Download 3D library file from server.
    /// </summary>
    public void Download3DLibraryFile(ThreeDLibraryInfo threeDLibraryInfo, bool isDownloadThumbnailFile, Action<ThreeDLibraryInfo, byte[]> DownloadSpaceFileCallBack)
    {
        StartCoroutine(IEDownload3DLibraryFile(threeDLibraryInfo, isDownloadThumbnailFile, DownloadSpaceFileCallBack));
    }
    /// <summary>
    /// Download 3D library file from server.
    /// </summary>
    private IEnumerator IEDownload3DLibraryFile(ThreeDLibraryInfo threeDLibraryInfo, bool isDownloadThumbnailFile, Action<ThreeDLibraryInfo, byte[]> DownloadSpaceFileCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.Download3DLibraryFile(threeDLibraryInfo, isDownloadThumbnailFile, DownloadSpaceFileCallBack));
    }

    /// <summary>
    /// Delete space file from server.
    /// </summary>
    public void DeleteSpaceFile(string id, Action DeleteSpaceFileCallBack, Action DeleteSpaceFileErrorCallBack)
    {
        StartCoroutine(IEDeleteSpaceFile(id, DeleteSpaceFileCallBack, DeleteSpaceFileErrorCallBack));
    }
    /// <summary>
    /// Delete space file from server.
    /// </summary>
    private IEnumerator IEDeleteSpaceFile(string id, Action DeleteSpaceFileCallBack, Action DeleteSpaceFileErrorCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.DeleteSpaceFile(id, DeleteSpaceFileCallBack, DeleteSpaceFileErrorCallBack));
    }

    /// <summary>
    /// Add space views
    /// </summary>
    public void AddSpaceViews(string spaceId, Action<string> AddSpaceViewsCallBack)
    {
        StartCoroutine(IEAddSpaceViews(spaceId, AddSpaceViewsCallBack));
    }
    /// <summary>
    /// Add space views
    /// </summary>
    private IEnumerator IEAddSpaceViews(string spaceId, Action<string> AddSpaceViewsCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.AddSpaceViews(spaceId, AddSpaceViewsCallBack));
    }

    /// <summary>
    /// Space like of no like
    /// </summary>
    public void SpaceLikeOrNoLike(string spaceId, Action<string> SpaceLikeOrNoLikeCallBack)
    {
        StartCoroutine(IESpaceLikeOrNoLike(spaceId, SpaceLikeOrNoLikeCallBack));
    }
    public void CheckWhetherLikeSpace(string spaceId, Action<string, bool> CheckWhetherLikeSpaceCallBack)
    {
        StartCoroutine(IECheckWhetherLikeSpace(spaceId, CheckWhetherLikeSpaceCallBack));
    }
    /// <summary>
    /// Space like of no like
    /// </summary>
    private IEnumerator IESpaceLikeOrNoLike(string spaceId, Action<string> SpaceLikeOrNoLikeCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.SpaceLikeOrNoLike(spaceId, SpaceLikeOrNoLikeCallBack));
    }

    /// <summary>
    /// Check whether like space
    /// </summary>
    private IEnumerator IECheckWhetherLikeSpace(string spaceId, Action<string, bool> CheckWhetherLikeSpaceCallBack)
    {
        ServerSpaceDataRequester dataRequester = new ServerSpaceDataRequester();
        yield return StartCoroutine(dataRequester.CheckWhetherLikeSpace(spaceId, CheckWhetherLikeSpaceCallBack));
    }







    //----------------------------------------------上传文件---------------------------------------
    public void UploadMusic(Action UploadMusicCallBack)
    {
        List<string> filesList = new List<string>();

        OpenMusicName dlg = new OpenMusicName();
        // The dialog API reads structSize to know the layout. It must equal the marshalled size of
        // OpenMusicName, so it is set before any other field.
        dlg.structSize = Marshal.SizeOf(dlg);
        // The filter is a display label and a pattern list, each ending in '\0'. The string
        // literal adds the final terminator.
        dlg.filter = "(*.mp3,*.wav)\0*.mp3;*.wav\0";
        dlg.fileTitle = new string(new char[64]);
        dlg.maxFileTitle = dlg.fileTitle.Length;
        dlg.title = "select music file!";

        // The flags OR together the explorer style with the no-change-dir, file-must-exist,
        // hide-readonly, path-must-exist and allow-multiselect options, as the trailing comment
        // lists. The parsing loop below relies on the explorer-style null-separated result that
        // multiselect gives.
        dlg.flags = 0x00080000 /*OFN_EXPLORER*/ | 0x00000008 | 0x00001000 | 0x00000004 | 0x00000800 | 0x00000200;  //OFN_EXPLORER|OFN_NOCHANGEDIR|OFN_FILEMUSTEXIST|OFN_HIDEREADONLY|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT
        Debugger.Log("updateMusic   1.1   ");

        string fileTemp = (new string(new char[2048]));
        // The buffer is 2048 chars, and maxFile is set from the same string so the dialog never
        // writes past it. Many long names in one selection can fill it, and the dialog then fails
        // instead of returning a partial list.
        dlg.file = Marshal.StringToBSTR(fileTemp);		//存放文件的缓冲区
        dlg.maxFile = fileTemp.Length;
        Debugger.Log("updateMusic   1.2   ");

        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        if (LocalDialog.GetOpenFileName(ref dlg))
        {
            List<string> selectedFilesList = new List<string>();
            Debugger.Log("updateMusic   1.3   ");
            long pointer = (long)dlg.file;
            string selectedFile = Marshal.PtrToStringAuto(dlg.file);
            while (selectedFile.Length > 0)
            {
                Debugger.Log("updateMusic   1.4   ");
                Debugger.Log("Selected file with full path: " + selectedFile);
                selectedFilesList.Add(selectedFile);
                // Each name in the returned buffer is a null-terminated UTF-16 string, so the next
                // one starts Length * 2 + 2 bytes further on. For example "C:\Music" (8 chars)
                // moves the pointer 18 bytes. An empty string marks the double-null end of the
                // list.
                pointer += selectedFile.Length * 2 + 2;
                dlg.file = (IntPtr)pointer;
                selectedFile = Marshal.PtrToStringAuto(dlg.file);
            }
            Debugger.Log("selectedFilesList.Count      " + selectedFilesList.Count.ToString());

            // With multi-select, a single pick comes back as one full path. Several picks come
            // back as the folder first and then the bare file names. The else branch joins the
            // folder to each name, so picking a.mp3 and b.wav in C:\Music gives "C:\Music\a.mp3"
            // and "C:\Music\b.wav".
            if (selectedFilesList.Count == 1)
            {
                Debugger.Log("updateMusic   1.5   ");
                filesList = selectedFilesList;
            }
            else
            {
                Debugger.Log("updateMusic   1.6   ");
                string[] input = new string[selectedFilesList.Count - 1];
                for (var i = 0; i < input.Length; i++)
                {
                    input[i] = Path.Combine(selectedFilesList[0], selectedFilesList[i + 1]);
                }
                filesList = new List<string>(input);
            }

            if (filesList.Count > 0)
            {
                Debugger.Log("updateMusic   1.7   ");
                foreach (var image in filesList)
                {

                    string[] strlist = dlg.fileTitle.Split('.');
                    string path = image;
                    string extensions = path.Substring(path.LastIndexOf('.') + 1, path.Length - (path.LastIndexOf('.') + 1));
                    Debugger.Log("updateMusic   1.7.1   filePath：" + image);
                    string[] strtest = ReadMp3(image, extensions);
                    // Index 0 is the title (TIT2) and index 1 is the artist (TPE1), both from
                    // ReadFrame. For a file with no ID3 tag both are null, and the name becomes "
                    // - ".
                    string musicName = $"{strtest[0]} - {strtest[1]}";
                    // Indexes 4 and 5 are overwritten by ReadMp3 with minutes and seconds from the
                    // decoded length, which replaces the COMM and TLEN text. A 3 min 7 s file
                    // gives "03:7", because seconds are not zero-padded.
                    string musicLength = $"{strtest[4]}:{strtest[5]}";
                    Debugger.Log(" musicName:" + musicName + " musicLength:" + musicLength);

                    NameValueCollection valueCollection = new NameValueCollection();
                    valueCollection.Add("userId", GameStart.CurrentUserId);
                    valueCollection.Add("sessionId", GameStart.SessionId);
                    valueCollection.Add("name", musicName);
                    valueCollection.Add("duration", musicLength);

                    // 4.接口地址
                    string imageUploadApiPath = "https://www.gameserver.example/api/v1/game/music";
                    Debugger.Log("updateMusic    ! url:" + imageUploadApiPath + " imageUrl:" + image);

                    // HttpUploadMusic adds integral value once after a successful response.
                    HttpUploadMusic(imageUploadApiPath, image, "file", "file", valueCollection, UploadMusicCallBack);
                }
            }
        }
    }
    //----------------------------------------------------
    //--------------------http post 上传文件---------------------
    public string HttpUploadMusic(string url, string filePath, string paramName, string contentType, System.Collections.Specialized.NameValueCollection nameValueCollection, Action UploadMusicCallBack)
    {
        string result = "";

        // 1.加载input数据
        string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
        // 2.使用HttpWebRequest发出POST请求
        HttpWebRequest webrequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
        webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
        webrequest.Method = "POST";
        webrequest.KeepAlive = true;
        webrequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

        // 3.写入请求流
        // (1).Input数据
        Stream requestStream = webrequest.GetRequestStream();
        string formitemTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
        foreach (string key in nameValueCollection.Keys)
        {
            requestStream.Write(boundarybytes, 0, boundarybytes.Length);
            string formitem = string.Format(formitemTemplate, key, nameValueCollection[key]);
            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
            requestStream.Write(formitembytes, 0, formitembytes.Length);
        }

        // The fields are written as boundary, then field, then boundary. This last boundary opens
        // the file part, so the file header must follow it directly.
        requestStream.Write(boundarybytes, 0, boundarybytes.Length);

        // (2).文件
        string fileName = "";
        try
        {
            fileName = Path.GetFileName(filePath);
        }
        catch { }

        string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
        string header = string.Format(headerTemplate, paramName, fileName, contentType);
        byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
        requestStream.Write(headerbytes, 0, headerbytes.Length);

        // (3).byte[]写入
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

        byte[] buffer = new byte[4096];
        int bytesRead = 0;

        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
        {
            requestStream.Write(buffer, 0, bytesRead);
        }
        fileStream.Close();

        // The closing boundary ends in "--", which tells the server the multipart body is
        // complete. Without it the upload can be rejected.
        byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        requestStream.Write(trailer, 0, trailer.Length);
        requestStream.Close();

        // 5.读取返回值
        WebResponse response = null;

        try
        {
            // GetResponse throws on a non-success HTTP status, so the callback and the integral
            // increment only run when the server accepts the upload. On failure the caller gets an
            // empty string.
            response = webrequest.GetResponse();
            StreamReader reader = new StreamReader(response.GetResponseStream());
            result = reader.ReadToEnd();
            reader.Close();
            response.Close();
            response = null;

            ToolMgr.Ins.AddIntegralValue("8");

            Debugger.Log("HttpUploadFile  end  ! result:" + result);
            UploadMusicCallBack.Invoke();
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpUploadFile  error  ! error:" + ex.ToString());
            if (response != null)
            {
                response.Close();
                response = null;
            }
        }
        finally
        {
            webrequest = null;
        }
        return result;
    }


    public float GetMusicLength(string path, string musicExtensions)
    {
        float length = 0;
        try
        {
            Debugger.Log("getMusiceLength  ! path:" + path);
            FileInfo fileInfo = new FileInfo(path);

            byte[] audio = new byte[fileInfo.Length];
            FileStream file = fileInfo.OpenRead();
            // This reads the whole file into memory so NAudio can decode it. A single Read call
            // may return fewer bytes than the file length.
            file.Read(audio, 0, Convert.ToInt32(file.Length));
            file.Close();
            length = NAudioPlayer.FromWavData(audio, musicExtensions.ToLower()).length;

            Debugger.Log("getMusiceLength  ! length:" + length.ToString());
        }
        catch (Exception ex)
        {
            Debugger.Log("getMusiceLength   error!ex:" + ex.ToString());
        }

        return length;
    }


    //ReadMp3
    public static string[] ReadMp3(string path, string musicExtensions)
    {
        Debugger.Log("ReadMp3   1.0   path：" + path + "  musicExtensions:" + musicExtensions);
        MP3 MP3 = new MP3();
        string[] tags = new string[6];
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        //ID3V2------------------------------------------------------------------------------
        byte[] ID3V2 = new byte[10];
        //Seek设置文件的位置
        fs.Seek(0, SeekOrigin.Begin);
        //Read读取字节块
        fs.Read(ID3V2, 0, 10);
        //表示整个附加标签的大小，包括标签头和所有的标签帧和填充数据的字节总数；
        //这个字节总数不包括任何添加的页脚的大小或者标签头的10个字节的大小
        int ID3V2_frame_size = (ID3V2[6] & 0x7F) * 2097152 + (ID3V2[7] & 0x7F) * 16384 +
        (ID3V2[8] & 0x7F) * 128 + ID3V2[9];
        //IDV3为mp3的版本信息*************************************************
        string str_TAG = Encoding.Default.GetString(ID3V2, 0, 3);
        if (str_TAG.Equals("ID3", StringComparison.OrdinalIgnoreCase))
        {
            // Bit 0x40 of the flags byte means an extended header follows. It is skipped as a
            // fixed 10 bytes, and the same amount is taken off the remaining frame budget.
            if ((ID3V2[5] & 0x40) != 0)
            {
                fs.Seek(10, SeekOrigin.Current);
                //解析帧头
                ID3V2_frame_size -= 10;
            }
            //解析帧中的内容
            tags = ReadFrame(fs, ID3V2_frame_size);
        }
        //FrameHeader------------------------------------------------------
        byte[] FrameHeader = new byte[10];
        fs.Seek(0, SeekOrigin.Begin);
        fs.Read(FrameHeader, 0, 10);
        long fileLength = fs.Length;//文件长度
        //文件信息-------------------------------------------------------
        if (str_TAG.Substring(0, 3) == "ID3")
        {
            // The same syncsafe size is rebuilt with OR. Each term occupies separate bits, so OR
            // gives the same result as adding. For bytes 00 00 02 01 the tag is 2*128+1 = 257
            // bytes, and audio starts at 257+10.
            int audio_offset = (FrameHeader[6] & 0x7F) * 2097152 | (FrameHeader[7] & 0x7F) * 16384 | (FrameHeader[8] & 0x7F) * 128 | FrameHeader[9] & 0x7F;
            byte[] header = new byte[4];
            fs.Seek(audio_offset + 10, SeekOrigin.Begin);//跳转到FrameHeader
            fs.Read(header, 0, 4);
            fs.Close();
            GetTimeInfo(path, ref MP3, header, audio_offset, fileLength, musicExtensions);
            // Minutes below 10 get a leading zero, so 5 shows as "05" and 10 as "10".
            tags[4] = MP3.minutes > 9 ? MP3.minutes.ToString() : ("0" + MP3.minutes.ToString());
            tags[5] = MP3.seconds.ToString();
            Debugger.Log("1tags[4]=============" + tags[4]);
            Debugger.Log("1tags[5]=============" + tags[5]);
        }
        else
        {
            byte[] header = new byte[4];
            fs.Seek(0, SeekOrigin.Begin);
            fs.Read(header, 0, 4);
            fs.Close();
            GetTimeInfo(path, ref MP3, header, 0, fileLength, musicExtensions);
            tags[4] = MP3.minutes > 9 ? MP3.minutes.ToString() : ("0" + MP3.minutes.ToString());
            tags[5] = MP3.seconds.ToString();
            Debugger.Log("2tags[4]=============" + tags[4]);
            Debugger.Log("2tags[5]=============" + tags[5]);
        }
        foreach (var temp in tags)
        {
            Console.WriteLine("name:" + temp);
        }
        return tags;
    }

    private static void GetTimeInfo(string filePath, ref MP3 paramMP3, byte[] FrameHeader, int ID3V2_frame_size, long fileLength, string musicExtensions)
    {
        Debugger.Log("GetTimeInfo 6 !filePath:" + filePath);
        paramMP3.FileLength = fileLength;
        Mp3Frame mp3Frame = getFrameInfo(FrameHeader);
        //计算1桢大小
        mp3Frame.CalcFrameSize();
        double secs = 0;
        // The duration comes from decoding the whole file with NAudio. The frame header fields
        // above do not feed it. If decoding fails, GetMusicLength returns 0 and the time is 0:0.
        secs = double.Parse(ToolMgr.Ins.GetMusicLength(filePath, musicExtensions).ToString());

        Debugger.Log("GetTimeInfo secs ！ secs:" + secs.ToString());

        // The int cast truncates before the division. For example 3725.9 s gives 1 h, 2 min, 5 s.
        paramMP3.hours = (int)secs / 3600;
        paramMP3.minutes = ((int)secs % 3600) / 60;
        paramMP3.seconds = ((int)secs % 3600) % 60;
    }

    private static Mp3Frame getFrameInfo(byte[] FrameHeader)
    {
        //Bitrate 顶级索引表
        int[,] table_bitrate = {	{    0,   0,   0,  0,   0,   0 },       //free 备用
       { 32,  32,  32, 32,  32,   8 },
       { 64,  48,  40, 64,  48,  16 },
       { 64,  48,  40, 64,  48,  16 },
       { 96,  56,  48, 96,  56,  24 },
       {128,  64,  56,128,  64,  32 },
       {160,  80,  64,160,  80,  64 },
       {192,  96,  80,192,  96,  80 },
       {224, 112,  96,224, 112,  52 },
       {256, 128, 112,256, 128,  64 },
       {288, 160, 128,288, 160, 128 },
       {320, 192, 160,320, 192, 160 },
       {352, 320, 192,352, 320, 112 },
       {384, 256, 224,384, 256, 128 },
       {448, 384, 320,448, 384, 320 },
       {  0,   0,   0,  0,   0,   0 }          //bad  不合法
   };
        //Simpling rate 索引表  
        int[,] table_sampling_rate = { { 44100, 22050, 11025 },
       { 48000, 24000, 12000 },
       { 32000, 16000,  8000 },
       {     0,     0,     0 }       //reserved 保留的
   };
        //mp3帧的结构
        Mp3Frame frame = new Mp3Frame();
        //获取MPEG 版本------------------------------------------------
        int file_byte2 = 0;
        int file_byte3 = 0;
        // Bits 4–3 of header byte 1 select the MPEG version. This maps 3→1, 2→2 and 0→3 (2.5),
        // with 1 marked invalid as 0.
        file_byte2 = (FrameHeader[1] & 0x18) >> 3;
        switch (file_byte2)
        {
            case 0x03:
                frame.version = 1;
                break;  //Version 1
            case 0x02:
                frame.version = 2;
                break;   // Version 2
            case 0x00:
                frame.version = 3;
                break;   // Version 2.5
            case 0x01:
                frame.version = 0;
                break;   // bad 不合法mpeg版本号
        }
        //获取Layer------------------------------------------------------
        file_byte2 = (FrameHeader[1] & 0x06) >> 1;
        switch (file_byte2)
        {
            case 0x01:
                frame.layer = 3;
                break;  //layer 3
            case 0x02:
                frame.layer = 2;
                break;  //layer 2
            case 0x03:
                frame.layer = 1;
                break;   //layer 1
            case 0x00:
                frame.layer = 0;
                break;   //bad 不合法的layer
        }
        //获取Protect----------------------------------------
        frame.protect = (FrameHeader[1] & 0x01);
        //获取Bitrate------------------------------------------------------
        file_byte2 = ((FrameHeader[2] & 0xf0) >> 4) + 1;
        //不同的 Version和Layer对应的Bitrate列不一样
        file_byte3 = 0;
        switch (frame.version)
        {
            case 1://Version 1
                switch (frame.layer)
                {
                    case 1:
                        {
                            file_byte3 = 0; //layer 1
                            break;
                        }
                    case 2:
                        {
                            file_byte3 = 1;  //layer 2
                            break;
                        }
                    case 3:
                        {
                            file_byte3 = 2;  //layer 3
                            break;
                        }
                }
                break;
            case 2://Version 2,Version2.5
            case 3:
                switch (frame.layer)
                {
                    case 1:
                        {
                            file_byte3 = 3; //layer 1
                            break;
                        }
                    case 2:
                        {
                            file_byte3 = 4;  //layer 2
                            break;
                        }
                    case 3:
                        {
                            file_byte3 = 5;  //layer 3
                            break;
                        }
                }
                break;
            default:
                break;
        }
        // Column 0–2 covers Version 1 layers 1–3, and 3–5 covers Version 2/2.5. For an invalid
        // version or layer, the column stays 0.
        frame.bitrate = table_bitrate[file_byte2, file_byte3];
        //获取Sampling Rate-----------------------------------
        file_byte2 = (FrameHeader[2] & 0x0c) >> 2;
        file_byte3 = 0;
        switch (frame.version)
        {
            case 1:
                file_byte3 = 0;   //Version 1
                break;
            case 2:
                file_byte3 = 1;  //Version 2
                break;
            case 3:
                file_byte3 = 2;  //Version 2.5
                break;
        }
        frame.samplingRate = table_sampling_rate[file_byte2, file_byte3];
        //获取PaddingBits
        frame.paddingBits = (FrameHeader[2] & 0x02) >> 1;
        //获取Channel
        frame.channel = ((((FrameHeader[3] & 0xc0) >> 6) < 3) ? 1 : 0);
        return frame;
    }

    // ID3V2帧的解析
    public static string[] ReadFrame(FileStream fs, int size)
    {
        string[] tags_temp = new string[6];
        //帧的结构：| 暂时只解析以下帧 |标准信息 
        // "TIT2"  歌曲名称
        //"TPE1"　艺术家 
        // "TALB"　唱片集 
        //‘TIME’　播放时间
        //"COMM"　注释，经常把歌曲格式，码速，从综合下载站点下载歌曲的地址等放在这里
        //"TLEN"　声音长度，以毫秒为单位 
        //"APIC"　存储专辑图片  
        byte[] tagheader = new byte[10];
        while (size > 0)
        {//一直到扫描完所有的帧 
            fs.Read(tagheader, 0, 10);
            size -= 10;
            string identifier = Encoding.Default.GetString(tagheader, 0, 4);//标识帧ID，四个大写字母。预定义的ID表示各种内容
            int framesize = 0;//除去帧头的帧大小， '0'至'9'的数字。没有包含任何数据就不允许出现0长度的帧
            // The frame size is a plain big-endian 32-bit value, which is the ID3v2.3 layout. A
            // v2.4 tag uses syncsafe sizes here and would be read wrong.
            framesize = tagheader[4] * 16777216 + tagheader[5] * 65536 + tagheader[6] * 256 + tagheader[7];
            // A zero, negative or oversized frame length is taken as the start of padding or a
            // corrupt tag, and stops the scan.
            if (framesize <= 0 || framesize > fs.Length - fs.Position)
            {
                break;
            }
            byte[] fileload = new byte[framesize];


           //指向指定的字节序列
            fs.Read(fileload, 0, framesize);
            size -= framesize;

            // Byte 0 of a text frame is the encoding marker, so the text starts at offset 1 and is
            // framesize - 1 bytes long.
            string str = GetFrameInfoByEncoding(fileload, fileload[0], framesize - 1);
            if (identifier.CompareTo("TIT2") == 0)
            {
                tags_temp[0] = str;
            }
            else if (identifier.CompareTo("TPE1") == 0)
            {
                tags_temp[1] = str;
            }
            else if (identifier.CompareTo("TALB") == 0)
            {
                tags_temp[2] = ("TALB" + str);
            }
            else if (identifier.CompareTo("TIME") == 0)
            {
                tags_temp[3] = ("TYER" + str);
            }
            else if (identifier.CompareTo("COMM") == 0)
            {
                tags_temp[4] = ("COMM" + str);
            }
            else if (identifier.CompareTo("TLEN") == 0)
            {
                tags_temp[5] = ("TLEN" + str);
            }
            else if (identifier.CompareTo("APIC") == 0)
            {
                int i = 0;//定位图片在帧数据中位置
                // This searches for bytes 0xFF 0xD8, the JPEG start marker, to find where the
                // picture data begins inside the APIC frame.
                while (i + 1 < framesize)
                {
                    if ((255 == fileload[i]) && (216 == fileload[i + 1]))
                    {
                        break;
                    }
                    i++;
                }
                if (i + 1 < framesize)
                {
                    //读取图片
                    byte[] image_b = new byte[framesize - i];
                    // The stream position is rewound to the picture start within the frame that
                    // has just been read. The re-read then ends back at the frame end, so the scan
                    // carries on correctly.
                    fs.Seek(-framesize + i, SeekOrigin.Current);
                    fs.Read(image_b, 0, image_b.Length);
                    MemoryStream stream = new MemoryStream(image_b);
                }
            }
        }
        return tags_temp;
    }

    public static string GetFrameInfoByEncoding(byte[] b, byte encodingByte, int length)
    {
        string str = "";
        switch (encodingByte)
        {
            // Encoding 0 is decoded as gb2312 rather than Latin-1. GetEncoding throws if that code
            // page is not available on the runtime.
            case 0:
                str = Encoding.GetEncoding("gb2312").GetString(b, 1, length);
                break;
            case 1:
                str = Encoding.GetEncoding("UTF-16LE").GetString(b, 1, length);//无BOM的UTF-16 LittleEndian
                break;
            case 2:
                str = Encoding.GetEncoding("UTF-16BE").GetString(b, 1, length);//无BOM的UTF-16 BigEndian
                break;
            case 3:
                str = Encoding.UTF8.GetString(b, 1, length);//UFT-8
                break;
        }
        return str;
    }




    //--------------------加载歌单--------------------

    public void initMusicModel()
    {

        string getPlayerMusicListURL = "https://www.gameserver.example/api/v1/game/music";
        // The URL is built here but no request is sent.
        string url = getPlayerMusicListURL + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageNumber=1&pageSize=1000";
    }

    private void setPlayList(string resultText)
    {
        //// 0.将查询到的数据设置到玩家播放歌单中
        try
        {
            string result = resultText;
            Debugger.Log("setPlayList !result:" + result);
            JObject json = JObject.Parse(result);
            if (json != null)
            {
                JArray jsonArray;
                string status = json["status"].ToString();
                string message = json["message"].ToString();
                string playerMusicDataInfo = json["data"].ToString();
                Debugger.Log("setPlayList ! data:" + playerMusicDataInfo);
                if (status.Equals("200"))
                {
                    jsonArray = JArray.Parse(playerMusicDataInfo);
                    if (jsonArray.Count > 0)
                    {
                        //默认歌单
                        JObject modelJO = JObject.Parse(jsonArray[jsonArray.Count - 1].ToString());
                        Debugger.Log("setPlayList ! modelJO:" + modelJO);
                        string id = modelJO["id"].ToString();
                        string name = modelJO["name"].ToString();
                        string getPlayMusicListURL = "https://www.gameserver.example/api/v1/game/music/playlist/music";
                        string urlParameters = "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&playlistId=" + id;
                        string url = getPlayMusicListURL + "?" + urlParameters;
                        StartCoroutine(getPlayMusicList(url, setPlayMusicList));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogError(" setPlayList error:" + e.ToString());
        }
    }

#if false // MP3 is built once, in ToolMgr.TouchTexturesAndModes.cs
    //MP3信息
    public struct MP3
    {
        public long FileLength;//文件大小
        public int hours;
        public int minutes;
        public int seconds;
    }
#endif

    //帧结构
    public struct Mp3Frame
    {
        public int version;//版本 1bit
        public int layer;//层号 1bit
        public int protect;//是否被 保护 1bit 
        public int bitrate;//位率 4bits
        public int samplingRate;//采样率 2bits    
        public int paddingBits;//填充位 1bit
        public int channel;//声型 2bit
        /* 计算帧大小 */
        public void CalcFrameSize()
        {
            // A layer or sampling rate of 0 marks an invalid header, so frameSize is set to 0 and
            // the division by zero is avoided.
            if (layer == 0 || samplingRate == 0)
            {
                frameSize = 0;
                return;
            }
            // Layer 1 uses 12 × bitrate × 1000 / rate, and the other layers use 144. For example
            // 128 kbps at 44100 Hz layer 3 gives 417 bytes, or 418 with padding.
            frameSize = (int)((layer == 1 ? 12 : 144) * bitrate * 1000.0 / samplingRate) + paddingBits;
        }
        public int frameSize;//帧大小，单位是字节
        public int position;//在文件中的位置，帧头的第一个字节算起，单位是字节
    }
}


public struct OpenMusicName
{


    public int structSize;//父结构大小　
    public System.IntPtr dlgOwner;//父窗口句柄　
    public System.IntPtr instance;//　　
    public String filter;//筛选器信息字符串　
    public String customFilter;//自定义过滤字符串　
    public int maxCustFilter;//自定义过滤字符串大小　
    public int filterIndex;//默认筛选索引　
    public IntPtr file;//返回的文件名　
    public int maxFile;//大小的文件字段　
    public String fileTitle;//返回的文件标题　
    public int maxFileTitle;//返回的文件标题大小　
    public String initialDir;//初始化目录　
    public String title;//对话框标题　
    public int flags;//选项旗帜　
    public short fileOffset;//在篇名字符串的文件名的索引　
    public short fileExtension;//在篇名字符串的文件扩展名的索引　
    public String defExt;//默认的扩展名　
    public int custData;//数据传递给钩子程序　
    public IntPtr hook;//钩子程序的指针　
    public String templateName;//资源名称　
}
