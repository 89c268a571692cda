/*
 * Lets the user pick local images, PDFs and MP4 videos through the native Windows file dialog,
 * checks or shrinks them, and posts files to the server as multipart forms. Pictures are read,
 * shrunk into a PNG thumbnail on disk and parked in LocalData.uploadFileInfo for the
 * UISetPictDescribeAndUrl panel. PDFs are size-checked and handed back through a callback. Videos
 * are size-checked and opened in mediaPlayer, and then IESaveVideoThumb grabs a frame, saves a
 * thumbnail and posts both files through UploadMaterial and HttpUploadFile. The shared field
 * lastOpenFilePath remembers the last chosen file so the next dialog starts there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using MS;
using System.Runtime.InteropServices;
using RenderHeads.Media.AVProVideo;
using System.IO;
using System.Text; //Encoding
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

public partial class ToolMgr : Entity
{
    /// <summary>
    /// 上传图片
    /// </summary>
    public void UploadPicture(FileType fileType,Action<FileType, FileData, string, Texture2D> UploadFileCallBack)
    {
        try {
            OpenFileName openfilename = new OpenFileName();
            // The dialog structure carries its own byte size, as the Windows common dialog
            // requires, so the size is measured on the filled-in instance.
            openfilename.structSize = Marshal.SizeOf(openfilename);
            // The filter is a display label and a semicolon-separated pattern list joined by a
            // null character, so only .jpg, .png and .jpeg files are listed.
            openfilename.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            // The 256-character string is the buffer the dialog writes the chosen full path into,
            // and maxFile gives it that capacity; fileTitle receives the name with extension in a
            // 64-character buffer.
            openfilename.file = new string(new char[256]);
            openfilename.maxFile = openfilename.file.Length;
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;
            string initialDir = "";
            // With no earlier pick the dialog opens in the download temp folder; after a pick it
            // starts from lastOpenFilePath, which holds the previous file's full path.
            if (string.IsNullOrEmpty(lastOpenFilePath))
            {
                initialDir = ConstDef.DownloadTempFilePath;
            }
            else
            {
                initialDir = lastOpenFilePath;
            }
            // The native dialog expects Windows backslash separators.
            initialDir = initialDir.Replace('/', '\\');//默认路径
            openfilename.initialDir = initialDir;
            openfilename.title = "Open Project";
            openfilename.defExt = "JPG";
            openfilename.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR
            // Any waiting hint is closed before the modal dialog opens and is shown again only
            // after a file is chosen, so a cancel leaves none on screen.
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            // Returns false on cancel, in which case nothing else happens and lastOpenFilePath
            // stays unchanged.
            if (WindowDll.GetOpenFileName(openfilename))
            {
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                Debugger.Log("Selected picture with full path: " + openfilename.file);
                // The whole file is read into memory at once; fByte is kept later as the upload
                // payload in LocalData.uploadFileInfo.
                FileStream openFileStreamItem = new FileStream(openfilename.file, FileMode.Open, FileAccess.Read);
                Byte[] fByte = new Byte[openFileStreamItem.Length];
                openFileStreamItem.Read(fByte, 0, (int)(openFileStreamItem.Length));
                openFileStreamItem.Close();
                openFileStreamItem.Dispose();
                int width = 100;
                int height = 100;
                // The 100x100 size is only a starting size: LoadImage replaces the texture's
                // dimensions with those of the decoded JPG or PNG.
                Texture2D t2d = new Texture2D(width, height);
                t2d.LoadImage(fByte);
                var sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));//根据图片生图图片的专用类型Sprite
                                                                                                                //如果图片的二进制数据过大会导致我们载入的Sprite显示一片空白，因为图片超过了贴图的最大尺寸，这时应该把图片等比缩小后再转成Sprite类型
                int[] relativeLength = SetRelativeLength(120, sprite.texture);
                // Shrinking works by drawing the full image into a temporary render texture of the
                // size from SetRelativeLength (element 0 as width, element 1 as height) and
                // reading it back; point filtering is set on both textures for that copy.
                t2d.filterMode = FilterMode.Point;
                RenderTexture rt = RenderTexture.GetTemporary(relativeLength[0], relativeLength[1]);
                rt.filterMode = FilterMode.Point;
                // ReadPixels copies from whichever render texture is active, so rt must be made
                // active before the blit and the read, or nTex would receive other pixels.
                RenderTexture.active = rt;
                Graphics.Blit(t2d, rt);
                Texture2D nTex = new Texture2D(relativeLength[0], relativeLength[1]);
                nTex.ReadPixels(new Rect(0, 0, relativeLength[0], relativeLength[1]), 0, 0);
                nTex.Apply();
                // The thumbnail name uses the file name up to its first dot, so "beach.day.jpg"
                // gives "Picture thumbnail_beach".
                string[] fileTitles = openfilename.fileTitle.Split('.');
                string thumbnailName = "Picture thumbnail_" + fileTitles[0];
                // Thumbnails are grouped in one folder per logged-in username under the download
                // temp path.
                string folderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails"+ "/"+ GameStart.username; // 图片缩略图存在本地的文件夹路径
                string thumbnailPath = folderPath + "/" + thumbnailName +".png";//图片缩略图存在本地的文件路径
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);//如果没有该文件夹则创建该文件夹
                }
                // When a thumbnail with the same name already exists, the file written first stays
                // in place and is the one whose path is stored below.
                if (!File.Exists(thumbnailPath))//判断文件是否已存在，不存在则创建文件
                {
                    File.WriteAllBytes(thumbnailPath, nTex.EncodeToPNG());//将图片转为二进制存储在文件路径中
                }
                Debugger.Log("thumbnailPath======="+ thumbnailPath);
                openFileStreamItem.Close();

                Debugger.Log("SavePicture  start  !");

                // Everything the next panel needs, namely the shrunk texture, raw bytes, dialog
                // result, file type and thumbnail path, is stored in the shared
                // LocalData.uploadFileInfo before that panel opens.
                LocalData.uploadFileInfo.texture2D = nTex;
                LocalData.uploadFileInfo.fileBytes = fByte;
                LocalData.uploadFileInfo.openFileName = openfilename;
                LocalData.uploadFileInfo.fileType = fileType;
                LocalData.uploadFileInfo.thumbnailPath = thumbnailPath;
                UIMgr.Ins.Open2DUI(UIType.UISetPictDescribeAndUrl);
                // While the panel is open the local user is marked as busy with another
                // interaction and with user control turned off; the same two flags are sent
                // through the network player object when the local player has a MirrorPlayer
                // component.
                LocalData.isOtherInterac = true;
                LocalData.isCanCtrlUser = false;
                Transform localPlayerT = PlayerRolesMaster.Ins.localPlayer;
                if (localPlayerT != null && localPlayerT.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = localPlayerT.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(true);
                    mirrorPlayer.CmdSetCanCtrlUserBool(false);
                }
                // Stored only after a successful pick, so the next dialog in this class opens near
                // this file.
                lastOpenFilePath = openfilename.file;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get picture error ! error:"+ e);
        }
        
    }

    /// <summary>
    /// Starts the PDF pick as a coroutine; LoadPDFFileCallBack later receives the full path, the
    /// name before its first dot and the size string, while LoadPDFFileFailedCallBack is called
    /// only when the file is over 60 MB.
    /// </summary>
    public void LoadPDFFile(Action<string, string, string> LoadPDFFileCallBack, Action LoadPDFFileFailedCallBack)
    {
        StartCoroutine(IELoadPDFFile(LoadPDFFileCallBack, LoadPDFFileFailedCallBack));
    }
    IEnumerator IELoadPDFFile(Action<string, string, string> LoadPDFFileCallBack, Action LoadPDFFileFailedCallBack)
    {
        // The short wait moves the blocking dialog to a later frame instead of the frame that
        // called LoadPDFFile.
        yield return new WaitForSeconds(0.01f);
        Debugger.Log(" Load PDF");

        try
        {
            OpenFileName openfilename = new OpenFileName ();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            openfilename.filter = "pdf file(*.pdf)\0*.pdf";
            openfilename.file = new string(new char[256]);
            openfilename.maxFile = openfilename.file.Length;
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;

            string initialDir = "";
            if(string.IsNullOrEmpty(lastOpenFilePath))
            {
                initialDir = ConstDef.DownloadTempFilePath;
            }
            else
            {
                initialDir = lastOpenFilePath;
            }
            
            initialDir = initialDir.Replace('/', '\\');//默认路径
            openfilename.initialDir = initialDir;
            openfilename.title = "Open Project";
            openfilename.defExt = "pdf";
            openfilename.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR

            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            if (WindowDll.GetOpenFileName(openfilename))
            {
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Loading pdf file, please wait......");
                Debugger.Log("Selected pdf file with full path: " + openfilename.file);

                string ByteConversionGBMBKB = "";
                // The stream is opened only to read its length, with shared read-write access so a
                // file held open by another program can still be measured.
                using (FileStream openFileStreamItem = new FileStream(openfilename.file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // ByteConversionMB returns text such as "12.34MB"; the steps below turn it
                    // back into a number.
                    ByteConversionGBMBKB = ToolMgr.ByteConversionMB(openFileStreamItem.Length);
                }

                // The rounded value is printed with the current culture, so a decimal comma is
                // changed to a dot, and then every character that is not a digit or dot, such as
                // the "MB" suffix, is removed; "12,34MB" becomes "12.34".
                ByteConversionGBMBKB = System.Text.RegularExpressions.Regex.Replace(ByteConversionGBMBKB.Replace(',', '.'), "[^\\d.\\d]", "");
                // Only a plain number with at most one dot passes; if the test fails, neither
                // callback runs and only lastOpenFilePath is updated.
                bool ident1 = System.Text.RegularExpressions.Regex.IsMatch(ByteConversionGBMBKB, "^[+-]?\\d*[.]?\\d*$");//判断是否为数字，正则表达式

                if (ident1)
                {
                    // Parsed with the invariant culture so the dot is read as the decimal point
                    // whatever the machine's settings.
                    decimal videoSize = decimal.Parse(ByteConversionGBMBKB, System.Globalization.CultureInfo.InvariantCulture);
                    // The limit is strict: exactly 60.00 MB still passes, while 60.01 MB is
                    // rejected.
                    decimal videoBenchmarkSize = 60;
                    //上传文件大小超出 60mb
                    if (videoSize > videoBenchmarkSize)
                    {
                        Debugger.Log("The pdf file size exceeds 60mb");
                        LoadPDFFileFailedCallBack();
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Sorry, we cannot upload pdf with file sizes exceeding 60mb. Please choose another pdf and try again.");
                    }
                    else
                    {
                        // The size passed on is the MB value times 1024, so 2.5 MB gives "2560".
                        double pdfSize = double.Parse(videoSize.ToString()) * 1024;
                        Debugger.Log("The pdf file size does not exceed 60mb");
                        // As with pictures, only the part of the file name before the first dot is
                        // passed as the title.
                        string[] fileTitles = openfilename.fileTitle.Split('.');
                        LoadPDFFileCallBack(openfilename.file, fileTitles[0], pdfSize.ToString());
                    }
                }
                lastOpenFilePath = openfilename.file;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get video error ! error:"+ e);
        }
    }

    /// <summary>
    /// Starts a coroutine that asks the user where to save the given bytes and writes them there.
    /// </summary>
    public void SavePDFFile(byte[] bytes, Action<string> SavePDFFileCallBack)
    {
        StartCoroutine(IESavePDFFile(bytes, SavePDFFileCallBack));
    }
    IEnumerator IESavePDFFile(byte[] bytes, Action<string> SavePDFFileCallBack)
    {
        // Waits a moment so the save dialog opens in a later frame.
        yield return new WaitForSeconds(0.01f);
        Debugger.Log(" Load PDF");

        try
        {
            OpenFileName openfilename = new OpenFileName();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            openfilename.filter = "pdf file(*.pdf)\0*.pdf";
            openfilename.file = new string(new char[256]);
            openfilename.maxFile = openfilename.file.Length;
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;

            string initialDir = "";
            if (string.IsNullOrEmpty(lastOpenFilePath))
            {
                // Without a previous pick, the dialog starts in the Resources folder under the
                // application's data path, built with backslashes.
                initialDir = Application.dataPath.Replace("/", "\\") + "\\Resources";
            }
            else
            {
                initialDir = lastOpenFilePath;
            }
            
            initialDir = initialDir.Replace('/', '\\');//默认路径
            openfilename.initialDir = initialDir;
            openfilename.title = "Save Project";
            openfilename.defExt = "dat";
            openfilename.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR

            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            // A save dialog rather than an open one; on confirmation the bytes are written to the
            // chosen path, replacing any existing file, then the callback receives that path and
            // it becomes the next starting folder.
            if (WindowDll.GetSaveFileName(openfilename))
            {
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "saving pdf file, please wait......");
                File.WriteAllBytes(openfilename.file, bytes);
                SavePDFFileCallBack(openfilename.file);
                lastOpenFilePath = openfilename.file;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get video error ! error:" + e);
        }
    }

    /// <summary>
    /// 上传视频
    /// </summary>
    public void UploadVideo(FileType fileType,Action<FileType, FileData, string, Texture2D> UploadFileCallBack)
    {
        // Runs the pick as a coroutine; the callback is passed on and is only called by
        // IESaveVideoThumb after the server accepts the upload.
        StartCoroutine(IEUploadVideo(fileType,UploadFileCallBack));
    }
    IEnumerator IEUploadVideo(FileType fileType, Action<FileType, FileData, string, Texture2D> UploadFileCallBack)
    {
        // Same one-frame deferral as the PDF dialog.
        yield return new WaitForSeconds(0.01f);
        Debugger.Log(" LoadVideo");

        try
        {
            OpenFileName openfilename = new OpenFileName();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            // Only .mp4 files are listed.
            openfilename.filter = "图片文件(*.mp4)\0*.mp4";
            openfilename.file = new string(new char[256]);
            openfilename.maxFile = openfilename.file.Length;
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;
            string initialDir = "";
            if (string.IsNullOrEmpty(lastOpenFilePath))
            {
                initialDir = ConstDef.DownloadTempFilePath;
            }
            else
            {
                initialDir = lastOpenFilePath;
            }
            
            initialDir = initialDir.Replace('/', '\\');//默认路径
            openfilename.initialDir = initialDir;
            openfilename.title = "Open Project";
            openfilename.defExt = "mp4";
            openfilename.flags=0x00080000 |0x00001000 |0x00000800 |0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR

            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            if (WindowDll.GetOpenFileName(openfilename))
            {
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                Debugger.Log("Selected video with full path: " + openfilename.file);

                string ByteConversionGBMBKB = "";
                // As for PDFs, the file is opened only to measure it, and the size text is turned
                // back into a number and held to the same 60 MB limit.
                using (FileStream openFileStreamItem = new FileStream(openfilename.file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    ByteConversionGBMBKB = ToolMgr.ByteConversionMB(openFileStreamItem.Length);
                }

                ByteConversionGBMBKB = System.Text.RegularExpressions.Regex.Replace(ByteConversionGBMBKB.Replace(',', '.'), "[^\\d.\\d]", "");
                bool ident1 = System.Text.RegularExpressions.Regex.IsMatch(ByteConversionGBMBKB, "^[+-]?\\d*[.]?\\d*$");//判断是否为数字，正则表达式
                
                if(ident1)
                {
                    decimal videoSize = decimal.Parse(ByteConversionGBMBKB, System.Globalization.CultureInfo.InvariantCulture);
                    decimal videoBenchmarkSize = 60;
                    //上传文件大小超出 60mb
                    if (videoSize > videoBenchmarkSize)
                    {
                        Debugger.Log("The video file size exceeds 60mb");
                        // Oversized videos close the waiting hint and show a tip; nothing is
                        // opened or sent.
                        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Sorry, we cannot upload videos with file sizes exceeding 60mb. Please choose another video and try again.");
                    }
                    else
                    {
                        Debugger.Log("The video file size does not exceed 60mb");
                        // The path is stored on mediaPlayer and the file is opened without
                        // starting playback, so IESaveVideoThumb can read its duration and pull a
                        // frame from it.
                        mediaPlayer.m_VideoPath = openfilename.file;
                        mediaPlayer.OpenMedia(MediaPathType.FullPathOrURL, openfilename.file, false);
                        // The thumbnail and upload continue in a separate coroutine; this one
                        // finishes right after recording the path.
                        StartCoroutine(IESaveVideoThumb(openfilename.file,fileType, UploadFileCallBack));
                    }
                }
                lastOpenFilePath = openfilename.file;
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get video error ! error:" + e);
        }
    }

    /// <summary>
    /// 容量转为MB保留两位小数
    /// </summary>
    /// <param name="length">byte字节大小</param>
    /// <returns>MB返回带MB文字</returns>

    public static string ByteConversionMB(double length)
    {
        // Divides by 1,048,576 bytes per MB and rounds to two places: 1,572,864 bytes gives
        // "1.5MB" and 5,000,000 gives "4.77MB". The number is printed with the current culture, so
        // the decimal separator can be a comma.
        return Math.Round((length) / 1048576.0, 2).ToString() + "MB";
    }

    /// <summary>
    /// 保存视频缩略图并上传视频
    /// </summary>
    IEnumerator IESaveVideoThumb(string filePath, FileType fileType, Action<FileType,FileData, string, Texture2D> UploadFileCallBack)
    {
        // Waits a frame and then a second after OpenMedia was called, before the duration and a
        // frame are read from mediaPlayer.
        yield return null;
        yield return new WaitForSeconds(1);
        // The duration is divided by 1000, so it is treated as milliseconds.
        double wms = (mediaPlayer.Info.GetDuration() / 1000.0);//获取视频时长 单位为s,视频时长一般是任意值，如5.3、0.6
        // For example, 3200 ms gives a frame at 3.2 s and 12000 ms gives one at 5 s.
        double hms = wms < 5 ? wms : 5;//抽取帧位置，单位s。抽取5s帧缩略图，视频时长低于5s 抽取视频时长缩略图
        Texture2D texture2D = mediaPlayer.ExtractFrame(null, hms);
        var sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));//根据图片生图图片的专用类型Sprite
                                                                                                                          //如果图片的二进制数据过大会导致我们载入的Sprite显示一片空白，因为图片超过了贴图的最大尺寸，这时应该把图片等比缩小后再转成Sprite类型
        int[] relativeLength = SetRelativeLength(120, sprite.texture);
        // The frame is shrunk into nTex the same way as pictures in UploadPicture.
        texture2D.filterMode = FilterMode.Point;
        RenderTexture rt = RenderTexture.GetTemporary(relativeLength[0], relativeLength[1]);
        rt.filterMode = FilterMode.Point;
        RenderTexture.active = rt;
        Graphics.Blit(texture2D, rt);
        Texture2D nTex = new Texture2D(relativeLength[0], relativeLength[1]);
        nTex.ReadPixels(new Rect(0, 0, relativeLength[0], relativeLength[1]), 0, 0);
        nTex.Apply();

        // This first thumbnail is named from the video's file name and is the one sent along with
        // the upload.
        string thumbnailName = " Video thumbnail_" + Path.GetFileNameWithoutExtension(filePath);
        Debugger.Log("thumbnailName=================" + thumbnailName);
        string folderPath = ConstDef.DownloadTempFilePath+ "/UploadedThumbnails" + "/" + GameStart.username; // 图片缩略图存在本地的文件夹路径
        string thumbnailPath = folderPath + "/" + thumbnailName + ".png";//图片缩略图存在本地的文件路径
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);//如果没有该文件夹则创建该文件夹
        }
        if (!File.Exists(thumbnailPath))//判断文件是否已存在，不存在则创建文件
        {
            File.WriteAllBytes(thumbnailPath, nTex.EncodeToPNG());//将图片转为二进制存储在文件路径中
        }

        // A short pause after writing the thumbnail and before the request.
        yield return new WaitForSeconds(0.1f);


        Debugger.Log("SaveVideo  start");
        // The request and the response handling run inside this try, so any exception here, such
        // as a non-numeric user id or unexpected JSON, closes the waiting hint and shows "Upload
        // video failed!".
        try {
            //Form表单用于拼接字符串  
            NameValueCollection httpPostParamDict = new NameValueCollection();
            // These entries become plain form parts ahead of the files; "name" carries the full
            // local path.
            httpPostParamDict.Add("userId", GameStart.CurrentUserId);
            httpPostParamDict.Add("sessionId", GameStart.SessionId);
            httpPostParamDict.Add("name", filePath);
            httpPostParamDict.Add("fileType", fileType.ToString());

            // FileData repeats the form values and is handed to the callback on success; userId
            // must parse as an unsigned number or the catch below runs.
            FileData fileData = new FileData();
            fileData.userId = ulong.Parse(GameStart.CurrentUserId);
            fileData.name = filePath;
            fileData.fileType = fileType.ToString();
            fileData.fileName = Path.GetFileNameWithoutExtension(filePath) + ".mp4";

            // Blocks this frame until the server answers; an empty string comes back if getting
            // the response failed.
            string materialResponse = UploadMaterial(filePath, thumbnailPath, httpPostParamDict);
            // Success needs the text {"status":200 and none of the listed other codes; a status of
            // 2001 also contains {"status":200 as a prefix, so it is excluded by name. An empty
            // response fails the first test and goes to the failure branch.
            if (materialResponse.Contains("{\"status\":200") && !materialResponse.Contains("{\"status\":2001") && !materialResponse.Contains("{\"status\":1003") && !materialResponse.Contains("{\"status\":1004") && !materialResponse.Contains("{\"status\":1006"))
            {
                //视频文件保存成功，给予积分
                ToolMgr.Ins.AddIntegralValue("10");
                var jsonObj = JObject.Parse(materialResponse);
                Debugger.Log("AddVideo jsonObj:" + jsonObj);
                if (jsonObj != null)
                {
                    string dataValue = jsonObj["data"].ToString();
                    // The id is read before the emptiness check below, so a data value that is not
                    // a JSON object throws here and goes to the catch.
                    string id = JObject.Parse(dataValue)["id"].ToString();
                    //服务器端如果保存素材失败，返回null
                    Debugger.Log("upload video dataValue==============" + dataValue);
                    if (!string.IsNullOrEmpty(dataValue))
                    {
                        UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);
                        // A second copy of the same thumbnail is written under a name built from
                        // the user id and the server id, for example "Video thumbnail_42_7.png".
                        string newFileVideo = folderPath + "/" + "Video thumbnail_" + GameStart.CurrentUserId + "_"+ uploadFileData.id + ".png";
                        if (!File.Exists(newFileVideo))//判断文件是否已存在，不存在则创建文件
                        {
                            File.WriteAllBytes(newFileVideo, nTex.EncodeToPNG());//将图片转为二进制存储在文件路径中
                        }
                        Debugger.Log("Upload video success");
                        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload video completed!");
                        // The callback gets the file type, the FileData built above, the server id
                        // and the shrunk frame texture.
                        UploadFileCallBack(fileType,fileData, id,nTex);
                    }
                }
            }
            else
            {
                Debugger.Log(materialResponse);
                UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload video failed!");
            }
        }
        catch (Exception e)
        {
            Debugger.Log("SaveAndUpPhotoFrame  error ! error:"+ e);
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload video failed!");
        }

        Debugger.Log("SaveAndUpPhotoFrame  end !");
    }


    ///<summary>
    ///上传素材
    /// </summary>
    /// <param name="fileUrl"></param>
    /// <param name="thumbnailUrl"></param>
    /// <param name="nameValueCollection"></param>
    /// <returns></returns>
    public string UploadMaterial(string fileUrl, string thumbnailUrl, NameValueCollection nameValueCollection)
    {
        //配置你的服务器上传文件接口URL
        string URL = ImageConstants.serviceUrl + "/api/v1/game/editor/material";

        Debugger.Log("UploadFile    ! url:" + URL + " fileUrl:" + fileUrl);
        Debugger.Log("UploadThumbnai    ! url:" + URL + " thumbnailUrl:" + thumbnailUrl);

        // Posts to the editor material endpoint; the file part is named "file" and, when
        // thumbnailUrl is non-empty, HttpUploadFile adds a second part named "thumbnail". Returns
        // the raw response text, or an empty string if getting the response failed.
        var result = HttpUploadFile(URL, "file", fileUrl, thumbnailUrl, nameValueCollection);

        return result;
    }

    /// <summary>
    /// 上传PDF
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="thumbnailUrl"></param>
    /// <param name="nameValueCollection"></param>
    /// <param name="UploadPDFCallBack"></param>
    /// <param name="UploadPDFErrorCallBack"></param>
    public void UploadPDF(string filePath, string thumbnailUrl, NameValueCollection nameValueCollection, Action<string> UploadPDFCallBack, Action UploadPDFErrorCallBack)
    {
        // Same request and status test as the video upload, run on the caller's frame: on success
        // it calls AddIntegralValue("10"), closes the waiting hint and passes the server id; on
        // any other answer, including an empty one, UploadPDFErrorCallBack runs.
        string materialResponse = UploadMaterial(filePath, thumbnailUrl, nameValueCollection);
        if (materialResponse.Contains("{\"status\":200") && !materialResponse.Contains("{\"status\":2001") && !materialResponse.Contains("{\"status\":1003") && !materialResponse.Contains("{\"status\":1004") && !materialResponse.Contains("{\"status\":1006"))
        {
            //PDF文件保存成功，给予积分
            ToolMgr.Ins.AddIntegralValue("10");
            var jsonObj = JObject.Parse(materialResponse);
            Debugger.Log("AddPDF jsonObj:" + jsonObj);
            if (jsonObj != null)
            {
                string dataValue = jsonObj["data"].ToString();
                // As in the video path, the id is read from data before the emptiness check.
                string id = JObject.Parse(dataValue)["id"].ToString();
                //服务器端如果保存素材失败，返回null
                Debugger.Log("upload PDF dataValue==============" + dataValue);
                if (!string.IsNullOrEmpty(dataValue))
                {
                    Debugger.Log("Upload PDF success");
                    UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                    UploadPDFCallBack(id);
                }
            }
        }
        else
        {
            UploadPDFErrorCallBack();
            Debugger.Log( materialResponse);
        }
    }

    /// <summary>
    /// 根据服务器接口上传素材
    /// </summary>
    public string UploadProductMaterial(string fileUrl, string thumbnailUrl, NameValueCollection nameValueCollection)
    {
        //配置你的服务器上传文件接口URL
        string URL = ImageConstants.serviceUrl + "/api/v1/game/product/save";

        Debugger.Log("UploadFile    ! url:" + URL + " fileUrl:" + fileUrl);
        Debugger.Log("UploadThumbnai    ! url:" + URL + " thumbnailUrl:" + thumbnailUrl);

        // Same as UploadMaterial but posts to the product save endpoint.
        var result = HttpUploadFile(URL, "file", fileUrl, thumbnailUrl, nameValueCollection);

        return result;
    }

    ///<summary>
    ///上传文件
    /// </summary>
    /// <param name="url">接口地址</param>
    /// <param name="paramName">参数名</param>
    /// <param name="filePath">文件路径</param>
    /// <param name="thumbnailPath">缩略图路径</param>
    /// <param name="nameValueCollection">表单信息</param>
    /// <returns></returns>
    public string HttpUploadFile(string url, string paramName,  string filePath,string thumbnailPath,NameValueCollection nameValueCollection)
    {
        // 需要上传的文件
        List<string> fileList = new List<string>();
        // Empty or null paths are skipped, so the list holds at most two files: the main file
        // first, then the thumbnail.
        if (!string.IsNullOrEmpty(filePath))
        {
            fileList.Add(filePath);
        }
        if (!string.IsNullOrEmpty(thumbnailPath))
        {
            fileList.Add(thumbnailPath);
        }

        // 返回结果
        string result = "";

        // 分割符，用于分割表单的
        // 随机产生一个符合规则的分割符
        string boundary = "---------------------------" + ( DateTime.Now.Ticks.ToString("x"));
        // Each form field starts with a CRLF, two dashes and the boundary, which comes from the
        // current clock ticks in hex and so differs per request.
        byte[] beginBoundary = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");// 起始分割符

        // 创建连接对象，服务端接口地址
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.ContentType = "multipart/form-data; boundary=" + boundary;
        request.Method = "POST";
        request.KeepAlive = true;
        // Sends the default credentials of the current security context with the request.
        request.Credentials = CredentialCache.DefaultCredentials;
        // Everything written to this stream below becomes the request body.
        Stream ms = request.GetRequestStream();

        // 表单信息格式
        string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

        // 表单信息
        foreach (string str in nameValueCollection.Keys)
        {
            // Field values are logged, except sessionId, which is masked.
            Debugger.Log("HttpUploadFile    ! " + str + ":" + (str == "sessionId" ? "***" : nameValueCollection[str]));
            ms.Write(beginBoundary, 0, beginBoundary.Length);
            // Each field is written as a Content-Disposition header, a blank line and the value,
            // encoded as UTF-8.
            string formitem = string.Format(formdataTemplate, str, nameValueCollection[str]);
            byte[] formitembytes = Encoding.UTF8.GetBytes(formitem);
            ms.Write(formitembytes, 0, formitembytes.Length);
        }

        // One more boundary follows the last field, before the file parts.
        ms.Write(beginBoundary, 0, beginBoundary.Length);//开始处理上传文件

        // 文件信息 读取文件信息到服务器
        byte[] boundarybytes = Encoding.UTF8.GetBytes("--" + boundary + "\r\n");
        // The closing boundary has two trailing dashes, which ends the multipart body.
        byte[] endBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
        byte[] finalBoundaryBytes = Encoding.UTF8.GetBytes("\r\n");

        // i counts file parts; it decides each part's name and whether a separating CRLF goes
        // before the next boundary.
        int i = 0;
        // 文件列表
        foreach (string file in fileList)
        {
            string fileName = new FileInfo(file).Name;// 文件的名字
            // The first file is always sent as "file" and the second as "thumbnail", whatever
            // paramName the caller passed.
            if (i == 0)
            {
                paramName = "file";
            }
            if (i == 1)
            {
                paramName = "thumbnail";
            }
            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" +
            "Content-Type: application/octet-stream\r\n\r\n";
            string fileheaderstr = string.Format(headerTemplate, paramName, fileName);
            byte[] fileheaderbytes = Encoding.UTF8.GetBytes(fileheaderstr);
            // From the second file on, a CRLF ends the previous file's bytes before the next
            // boundary line.
            if (i > 0)
            {
                ms.Write(finalBoundaryBytes, 0, finalBoundaryBytes.Length);
            }
            ms.Write(boundarybytes, 0, boundarybytes.Length);
            ms.Write(fileheaderbytes, 0, fileheaderbytes.Length);

            // 根据路径，读取文件的字节流
            int fileStreamByteRead;
            // Each file is copied into the request in 1 KB chunks rather than loaded whole.
            byte[] buffer = new byte[1024];
            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            while ((fileStreamByteRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                ms.Write(buffer, 0, fileStreamByteRead);
            }

            i++;

            fileStream.Close();
        }

        ms.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
        WebResponse response = null;
        // 发送请求
        try
        {
            // Only getting and reading the response is guarded: a failure here is logged and the
            // method returns the empty result, while exceptions raised while writing the body
            // reach the caller.
            response = request.GetResponse();
            Debugger.Log("HttpUploadFile  end  ! result:"+ response);
            // The response body is read as text and returned unchanged; callers test it by
            // substring.
            result = new StreamReader(response.GetResponseStream()).ReadToEnd();
            Debugger.Log("HttpUploadFile  end  ! result:"+ result);
        }
        catch (Exception e)
        {
            Debugger.Log("HttpUploadFile  error  ! error:" + e);
            if (response != null)
            {
                response.Close();
                response = null;
            }
        }
        finally
        {
            request = null;
        }
        return result;
    }

    /// <summary>
    /// 上传自定义图片
    /// </summary>
    public void UploadCustomImg(FileType fileType, Action<FileType, FileData, string, Texture2D> UploadCustomImgCallBack,Action<OpenFileName,FileType> UploadCustomImgDataCallBack)
    {
        // The pick only proceeds when there is a local player with a MirrorPlayer component that
        // has entered the space; otherwise it returns without showing a dialog.
        Transform localPlayerT = PlayerRolesMaster.Ins.localPlayer;
        MirrorPlayer mirrorPlayer = null;
        if (localPlayerT==null)
        {
            return;
        }
        if (localPlayerT.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        mirrorPlayer = localPlayerT.GetComponent<MirrorPlayer>();
        if (!mirrorPlayer.isEnterSpace)
        {
            return;
        }
        try
        {
            OpenFileName openfilename = new OpenFileName();
            openfilename.structSize = Marshal.SizeOf(openfilename);
            openfilename.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            openfilename.file = new string(new char[256]);
            openfilename.maxFile = openfilename.file.Length;
            openfilename.fileTitle = new string(new char[64]);
            openfilename.maxFileTitle = openfilename.fileTitle.Length;
            // Unlike UploadPicture, this dialog always starts in the download temp folder and does
            // not update lastOpenFilePath.
            string initialDir = ConstDef.DownloadTempFilePath;//本地图片文件保存路径
            initialDir = initialDir.Replace('/', '\\');//默认路径
            openfilename.initialDir = initialDir;
            openfilename.title = "Open Project";
            openfilename.defExt = "JPG";
            openfilename.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            // From here on it follows UploadPicture step by step, except that no waiting hint is
            // opened and the thumbnail is named "thumbnail_" plus the name before the first dot.
            if (WindowDll.GetOpenFileName(openfilename))
            {
                Debugger.Log("Selected picture with full path: " + openfilename.file);
                FileStream openFileStreamItem = new FileStream(openfilename.file, FileMode.Open, FileAccess.Read);
                Byte[] fByte = new Byte[openFileStreamItem.Length];
                openFileStreamItem.Read(fByte, 0, (int)(openFileStreamItem.Length));
                openFileStreamItem.Close();
                openFileStreamItem.Dispose();
                int width = 100;
                int height = 100;
                Texture2D t2d = new Texture2D(width, height);
                t2d.LoadImage(fByte);
                var sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));//根据图片生图图片的专用类型Sprite
                                                                                                                //如果图片的二进制数据过大会导致我们载入的Sprite显示一片空白，因为图片超过了贴图的最大尺寸，这时应该把图片等比缩小后再转成Sprite类型
                int[] relativeLength = SetRelativeLength(120, sprite.texture);
                t2d.filterMode = FilterMode.Point;
                RenderTexture rt = RenderTexture.GetTemporary(relativeLength[0], relativeLength[1]);
                rt.filterMode = FilterMode.Point;
                RenderTexture.active = rt;
                Graphics.Blit(t2d, rt);
                Texture2D nTex = new Texture2D(relativeLength[0], relativeLength[1]);
                nTex.ReadPixels(new Rect(0, 0, relativeLength[0], relativeLength[1]), 0, 0);
                nTex.Apply();
                string[] fileTitles = openfilename.fileTitle.Split('.');
                string thumbnailName = "thumbnail_" + fileTitles[0];
                string folderPath = ConstDef.DownloadTempFilePath+ "/UploadedThumbnails"+ "/"+ GameStart.username; // 图片缩略图存在本地的文件夹路径
                string thumbnailPath = folderPath + "/" + thumbnailName + ".png";//图片缩略图存在本地的文件路径
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);//如果没有该文件夹则创建该文件夹
                }
                if (!File.Exists(thumbnailPath))//判断文件是否已存在，不存在则创建文件
                {
                    File.WriteAllBytes(thumbnailPath, nTex.EncodeToPNG());//将图片转为二进制存储在文件路径中
                }
                Debugger.Log("thumbnailPath======="+ thumbnailPath);
                openFileStreamItem.Close();

                Debugger.Log("SavePicture  start  !");

                // The result goes into the same shared LocalData.uploadFileInfo and panel as
                // UploadPicture, so a later pick of either kind replaces it.
                LocalData.uploadFileInfo.texture2D = nTex;
                LocalData.uploadFileInfo.fileBytes = fByte;
                LocalData.uploadFileInfo.openFileName = openfilename;
                LocalData.uploadFileInfo.fileType = fileType;
                LocalData.uploadFileInfo.thumbnailPath = thumbnailPath;
                UIMgr.Ins.Open2DUI(UIType.UISetPictDescribeAndUrl);
                LocalData.isOtherInterac = true;
                LocalData.isCanCtrlUser = false;
                // The MirrorPlayer checked at the start is used directly to send the two flags.
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get picture error ! error:" + e);
        }
    }
}
