/*
 * Manages one entry in the AI training file list. In add mode, a click lets a space administrator
 * pick a .txt, .doc or .docx file. The file must have at most 200 words. Its text is sent to the
 * OpenAI embeddings endpoint, and the text and vector are then posted to the training endpoint. On
 * success a new entry is added to the training file list. Outside add mode, a click opens the
 * entry's own file. The upload runs IEDelayUploadFile → CreateEmbeddings →
 * CreateEmbeddingsCallback → PostTrainingVectorData → UploadFileCallBack, and currentUploadFile
 * and currentUploadFileName carry the file's details from CreateEmbeddings to the last step.
 */
using UnityEngine;
using OpenAI;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine.Networking;
using MS;
using System.Text.RegularExpressions;


public class AIFile : MonoBehaviour
{
    //文件图标
    public UnityEngine.UI.Image addFileIcon;
    //文件图标按钮
    private UnityEngine.UI.Button btnObject;
    //文件名按钮
    public UnityEngine.UI.Button btnFileName;
    //删除按钮
    public UnityEngine.UI.Button btnDelete;
    //图标文字
    public UnityEngine.UI.Text txtCustomImgName;
    //物品Id
    public string fileId;
    //物品简介
    public string descrip;
    //物品是否添加模式
    public bool isAddFile = true;
    /// <summary>
    /// Full local path of this entry's file. Clicks outside add mode open it. During an upload it
    /// is set to the chosen file, and the new list entry is created with it.
    /// </summary>
    public string currfilePath;

    public string fileName;

    public string currentUploadFileName;

    /// <summary>
    /// Filled by CreateEmbeddings and read by UploadFileCallBack. The post only starts from that
    /// method's callback, so it is always set before the success step reads it.
    /// </summary>
    private TrainingVectorData currentUploadFile;

    //图标上限为120像素
    private float maxLength = 120;
    /// <summary>
    /// The icon button and the name button get the same handler, so either one starts an upload or
    /// opens the file. If addFileIcon has no Button component, only the name button responds.
    /// </summary>
    private void Awake()
    {
        if (addFileIcon)
        {
            btnObject = addFileIcon.GetComponent<Button>();//添加文件
            if (btnObject)
            {
                btnObject.onClick.AddListener(() =>
                {
                    // isAddFile chooses between starting an upload and opening this entry's
                    // existing file.
                    if (isAddFile)
                    {
                        //点击添加自定义物品
                        if (LocalData.isCurrSpaceAdministrators)
                        {
                            AudioMgr.Ins.PlayClickAudio("Click", false);
                            UIMgr.Ins.Close(UIType.UIAnimTip2D);
                            UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Uploading, please wait......" });
                            // The upload type is stored in shared LocalData before the coroutine
                            // starts, so other code reading uploadFileInfo sees a custom-image
                            // upload in progress.
                            LocalData.uploadFileInfo.uploadFileType = UploadFileType.CustomImg;
                            StartCoroutine(IEDelayUploadFile());
                        }
                        else
                        {
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "You are not the owner of the space."});
                        }
                    }
                    else
                    {
                        AudioMgr.Ins.PlayClickAudio("Click", false);
                        if (!string.IsNullOrEmpty(currfilePath) && File.Exists(currfilePath))
                        {
                            // Passing a bare file path to Process.Start hands it to the operating
                            // system, which opens it with the program associated with its
                            // extension.
                            System.Diagnostics.Process.Start(currfilePath);
                        }
                        else
                        {
                            Debugger.Log("filePath is not correct:" + currfilePath);
                        }
                    }
                });
            }
        }

        if (btnFileName)
        {
            btnFileName.onClick.AddListener(() =>
            {
                if (isAddFile)
                {
                    //点击添加自定义物品
                    if (LocalData.isCurrSpaceAdministrators)
                    {
                        AudioMgr.Ins.PlayClickAudio("Click", false);
                        UIMgr.Ins.Close(UIType.UIAnimTip2D);
                        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Uploading, please wait......" });
                        LocalData.uploadFileInfo.uploadFileType = UploadFileType.CustomImg;
                        StartCoroutine(IEDelayUploadFile());
                    }
                    else
                    {
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "You are not the owner of the space." });
                    }
                }
                else
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    if (!string.IsNullOrEmpty(currfilePath) && File.Exists(currfilePath))
                    {
                        System.Diagnostics.Process.Start(currfilePath);
                    }
                    else
                    {
                        Debugger.Log("filePath is not correct:" + currfilePath);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Waits 0.3 s and then shows the native open-file dialog. The wait hint is closed before the
    /// modal dialog appears. If the file has at most 200 words, the embedding request starts and
    /// the rest of the chain continues in callbacks.
    /// </summary>
    private IEnumerator IEDelayUploadFile()
    {
        yield return new WaitForSeconds(0.3f);
        if (!LocalData.isEnterSpace)
        {
            yield return null;
        }

        try
        {
            OpenFileName file = new OpenFileName();
            // The native dialog needs the structure's own byte size to be filled in before the
            // call.
            file.structSize = Marshal.SizeOf(file);
            // A dialog filter is a description and a pattern list separated by a NUL character,
            // with patterns separated by semicolons.
            file.filter = "文件(*.txt*.doc*.docx)\0*.txt;*.doc;*.docx";
            // A 256-character buffer that the dialog writes the chosen full path into. maxFile
            // reports its capacity, so longer paths cannot be returned.
            file.file = new string(new char[256]);
            file.maxFile = file.file.Length;
            file.fileTitle = new string(new char[64]);
            file.maxFileTitle = file.fileTitle.Length;

            string initialPath = ConstDef.DownloadTempFilePath;
            // For example, "C:/Temp/Files" becomes "C:\Temp\Files" for the native dialog.
            initialPath = initialPath.Replace('/', '\\');//将正斜杠替换为反斜杠
            file.initialDir = initialPath;  //默认路径
            file.title = "Open Project";
            file.defExt = "doc";
            file.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
            //注意 一下项目不一定要全选 但是0x00000008项不要缺少
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            // Returns false when the user cancels. The coroutine then ends with nothing uploaded,
            // and the wait hint is already closed.
            if (WindowDll.GetOpenFileName(file))
            {
                Debugger.Log("Selected file with full path: " + file.file);
                // The chosen path, which the entry added after the upload takes.
                currfilePath = file.file;
                //检查Words数目
                int wordLength = this.CountWords(file.file);
                Debugger.Log("word length:" + wordLength.ToString());
                // A count of exactly 200 passes, while 201 shows the tip and stops the upload.
                if (wordLength <= 200)
                {
                    // Before the request, the local flags mark the user as busy with another
                    // interaction and block control. The same states are sent through MirrorPlayer
                    // commands, but only when the local player has that component.
                    LocalData.isOtherInterac = true;
                    LocalData.isCanCtrlUser = false;
                    Transform otherPlayer = PlayerRolesMaster.Ins.localPlayer;
                    if (otherPlayer != null)
                    {
                        if (otherPlayer.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mPlayer = otherPlayer.GetComponent<MirrorPlayer>();
                            mPlayer.CmdSetOtherInteracBool(true);
                            mPlayer.CmdSetCanCtrlUserBool(false);
                        }
                    }

                    // The callback receives the JSON built from the embedding response and
                    // forwards it to the training post.
                    StartCoroutine(CreateEmbeddings(
                    "https://api.openai.com/v1/embeddings",
                    file.file,
                    CreateEmbeddingsCallback));
                    yield break;
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The words in the file should be less than 200." });
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" UploadFile error:" + ex.ToString());
        }
    }

    /// <summary>
    /// Used for both serializing the request and deserializing the response. Null properties are
    /// left out, unknown response fields are ignored, and the invariant culture keeps parsing
    /// independent of the machine's locale.
    /// </summary>
    private readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        ContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CustomNamingStrategy()
        },
        MissingMemberHandling = MissingMemberHandling.Ignore,
        Culture = CultureInfo.InvariantCulture
    };



    /// <summary>
    /// Reads the whole file as text and counts runs of word characters between word boundaries. For
    /// example, "don't stop" gives "don", "t" and "stop", which is 3.
    /// </summary>
    private int CountWords(string filePath)
    {
        // 检查文件是否存在
        if (!File.Exists(filePath))
        {
            Debugger.Log("The file does not exist.");
        }
        
        // 读取文件的全部内容
        string fileContent = File.ReadAllText(filePath);
        
        // 定义用于匹配单词的正则表达式
        string pattern = @"\b\w+\b";
        
        // 使用正则表达式匹配文件内容中的单词
        MatchCollection matches = Regex.Matches(fileContent, pattern);
        
        // 返回匹配到的单词数目
        return matches.Count;
    }


    /// <summary>
    /// Posts the file's text to the embeddings endpoint. On success it builds a TrainingVectorData
    /// from the user, session, space, file name, text and returned vectors, serializes it, and
    /// passes the JSON to taskCompletedCallBack.
    /// </summary>
    private System.Collections.IEnumerator CreateEmbeddings(string path, string filePath, System.Action<string> taskCompletedCallBack)
    {
        string requestJsonData = JsonConvert.SerializeObject(new CreateEmbeddingsRequest()
        {
            Input = File.ReadAllText(filePath),
            Model = "text-embedding-ada-002"
        }, jsonSerializerSettings);

        // PostWwwForm would form-encode the body, so the upload handler is replaced below with the
        // raw UTF-8 JSON bytes. Content-Type is set after SetHeaders so the JSON type is the value
        // sent.
        using (var request = UnityWebRequest.PostWwwForm(path, requestJsonData))
        {
            request.SetHeaders(new Configuration(GameStart.GptKey, null), null);
            request.SetRequestHeader("Content-Type", "application/json");

            request.downloadHandler = new DownloadHandlerBuffer();
            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestJsonData);
            request.uploadHandler = new UploadHandlerRaw(jsonToSend);

            yield return request.SendWebRequest();

            // A failed request is only logged. The callback is not invoked, so no post or list
            // entry follows.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                var response = JsonConvert.DeserializeObject<CreateEmbeddingsResponse>(request.downloadHandler.text, jsonSerializerSettings);
                string resultJsonData;

                // If the response has no Data, no JSON is built and the chain stops here without a
                // message to the user.
                if (response.Data != null)
                {
                    TrainingVectorData dataToSend = new TrainingVectorData();
                    // long.Parse throws when CurrentUserId is not a number, which ends this
                    // coroutine before the callback.
                    dataToSend.userId = long.Parse(GameStart.CurrentUserId);
                    dataToSend.sessionId = GameStart.SessionId;
                    dataToSend.text = File.ReadAllText(filePath);
                    //获取space信息
                    SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
                    if (spaceTemplate != null && !string.IsNullOrEmpty(spaceTemplate.spaceId))
                    {
                        dataToSend.spaceId = spaceTemplate.spaceId;
                    }
                    else
                    {
                        Debugger.Log("MS chatgpt not find spaceid.");
                    }
                    dataToSend.fileName = Path.GetFileName(filePath);

                    currentUploadFileName = dataToSend.fileName;
                    currentUploadFile = dataToSend;

                    // All returned vectors are joined in response order. For example, two items of
                    // 3 values each give one list of 6 values.
                    foreach (var item in response.Data)
                    {
                        dataToSend.textVector.AddRange(item.Embedding);
                    }

                    // This uses Unity's JsonUtility, not the Newtonsoft settings above, so the
                    // output follows TrainingVectorData's serializable fields.
                    resultJsonData = JsonUtility.ToJson(dataToSend);
                    taskCompletedCallBack.Invoke(resultJsonData);
                }
            }
        }
    }

    private void CreateEmbeddingsCallback(string postJsonData)
    {
        // Connects the embedding step to the training post and passes on the already-built JSON
        // unchanged.
        StartCoroutine(PostTrainingVectorData(postJsonData, UploadFileCallBack));
    }

    private IEnumerator PostTrainingVectorData(string postJsonData, System.Action uploadCallback)
    {
        // Posts the training JSON as a raw UTF-8 body, with certificate checks delegated to
        // WebRequestCertHandle. It calls uploadCallback only on success.
        string url = "https://www.app-host.example/api/v1/game/ai/train";
        Debugger.Log(url);
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(url, postJsonData))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");

            byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(postJsonData);
            request.uploadHandler = new UploadHandlerRaw(jsonToSend);

            yield return request.SendWebRequest();
            // A failure is only logged, so no entry is added for this file.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                Debugger.Log("PostTrainingVectorData succeed.");
                //请求上传成功回调
                uploadCallback.Invoke();
            }
        }
    }

    /// <summary>
    /// Adds a list entry for the uploaded file, with id "000". This only happens if the custom item
    /// window exists, is active and is showing its training files panel. Otherwise the file stays
    /// on the server with no new entry until the list reloads.
    /// </summary>
    private void UploadFileCallBack()
    {
        Debugger.Log("Upload "+ currentUploadFileName + " success");
        //通知物品大厅上传成功，添加文件到大厅
        if(UIMgr.Ins.GetUI<UIAddCustomImg>() != null)
        {
            if (UIMgr.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf)
            {
                if (UIMgr.Ins.GetUI<UIAddCustomImg>().UIAITraingFilesContent.gameObject.activeSelf)
                {
                    UIMgr.Ins.GetUI<UIAddCustomImg>().UIAITraingFilesContent.CreateUICustomFileItem(
                        FileType.Document, currentUploadFile.fileName, this.currfilePath, "000");
                }
            }
        }

    }
    /// <summary>
    /// 设置物品信息
    /// </summary>
    public void SetAIFileInfo(Sprite sprite, string fileName, ObjectType objectType, string filePath, string id)
    {
        // SetNativeSize first sizes the icon to the sprite. The first two values from
        // SetRelativeLength, computed with maxLength and the texture, then replace that as width
        // and height. A null sprite would fail at the texture read.
        addFileIcon.sprite = sprite;
        addFileIcon.SetNativeSize();
        Texture2D icontexture = addFileIcon.sprite.texture;
        int[] imageSize = ToolMgr.Ins.SetRelativeLength(maxLength, icontexture);
        addFileIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSize[0], imageSize[1]);
        txtCustomImgName.text = fileName;
        this.fileId = id;
        currfilePath = filePath;
        this.fileName = fileName;
    }

    /// <summary>
    /// Name-only form used by the training file list. It writes the label into the first Text found
    /// under the name button.
    /// </summary>
    public void SetAIFileName(string fileName, ObjectType objectType, string filePath, string id)
    {
        
        btnFileName.GetComponentInChildren<Text>().text = fileName;
        this.fileId = id;
        currfilePath = filePath;
        this.fileName = fileName;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
