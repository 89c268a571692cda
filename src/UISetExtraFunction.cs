/*
 * Drives the panel where a user finishes a space before saving it: a thumbnail (a taken photo or a
 * local image), name, description, country, address and an optional resume PDF. Most state lives
 * in the static LocalData. The input fields write to it when editing ends, the thumbnail toggles
 * set its texture and thumbnail type, and OnEnable rebuilds the panel from it. Confirm validates
 * the thumbnail and name, then either uploads the PDF (whose callback continues the save) or saves
 * at once. SaveOrReSaveSpaceData picks a new save or a re-save, and the save callbacks send an
 * edit request with country and address truncated, then close the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using MS;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;

public class UISetExtraFunction : UIBase
{
    /// <summary>
    /// Uploads the resume at resumeFilePath with userId, sessionId, name and fileType form fields;
    /// on success UploadPDFCallBack also saves the space, so this button saves as well as uploads.
    /// </summary>
    public Button btnUploadPDF;

    /// <summary>
    /// Deletes the server copy of the resume identified by fileId.
    /// </summary>
    public Button btnDeletePDF;
    
    /// <summary>
    /// Shown only when LocalData.currEditSpaceName contains "MyResume"; OnEnable sets this on each
    /// activation.
    /// </summary>
    public GameObject spaceResumeObj;
    /// <summary>
    /// Clicking opens the resume; the button's own GameObject also carries the Text that shows the
    /// shortened file name.
    /// </summary>
    public Button btnOpenLocalResume;
    
    private Text txtSpaceResume;

    /// <summary>
    /// Enables or disables both resume buttons, and on Confirm decides whether a PDF upload runs
    /// before the save.
    /// </summary>
    public Toggle toggleSpaceResume;
    
    public Button btnLoadLocalResume;

    
    /// <summary>
    /// Each toggle is told apart by its GameObject name containing "TakeSpacePhoto" or
    /// "LoadLocalPhoto"; OnEnable assumes index 0 is the taken-photo toggle and index 1 the
    /// local-image toggle.
    /// </summary>
    public Toggle[] togglesThumbnail;
    
    //开始拍照
    public Button btnTakeSpacePhoto;

    private Image imgTakeSpacePhoto;

    //从本地加载图片
    public Button btnLoadLocalPhoto;
    
    private Image imgLoadLocalPhoto;
    
    //场景信息
    public InputField inputSpaceName;

    public InputField inputSpaceDescription;

    public InputField inputSpaceCountry;

    public InputField inputSpaceAddress;
    
    
    public Button btnConfirm;

    
    public Button btnCancel;

    //刷新
    public Button btnRefresh;
    
    public bool isCompleteTakeSpacePhoto;

    /// <summary>
    /// The default sprites act as "no image" markers: switching to a mode whose image still shows
    /// its default clears LocalData.spaceThumbTexture2D, which makes Confirm reject a new space.
    /// </summary>
    public Sprite sprDefaultTakeSpacePhoto;
    public Sprite sprDefaultLoadLocalPhoto;
    /// <summary>
    /// Passed with a texture to ToolMgr.SetRelativeLength; the two returned values become the
    /// local-image button's sizeDelta.
    /// </summary>
    float maxTextureLength = 240;


    /// <summary>
    /// Server id of the uploaded resume, taken from LocalData on enable or from the upload
    /// callback, and used for delete and download.
    /// </summary>
    public string fileId = "";
    public string pageUuId = "";
    
    protected override void Awake()
    {
        // Base setup runs before the component lookups and listener wiring below.
        base.Awake();
        
        txtSpaceResume = btnOpenLocalResume.GetComponent<Text>();
        
        imgTakeSpacePhoto = btnTakeSpacePhoto.GetComponent<Image>();
        imgLoadLocalPhoto = btnLoadLocalPhoto.GetComponent<Image>();

        
        btnUploadPDF.onClick.AddListener(() =>
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            nvc.Add("name", resumeFilePath);
            nvc.Add("fileType", "PDF");
            ToolMgr.Ins.UploadPDF(resumeFilePath, "",nvc, UploadPDFCallBack, UploadPDFErrorCallBack);
        });
        
        btnDeletePDF.onClick.AddListener(() =>
        {
            ToolMgr.Ins.DeleteSpaceFile(fileId, DeleteSpaceFileCallBack, DeleteSpaceFileErrorCallBack);
        });
        
        btnOpenLocalResume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Runs as a coroutine so the click handler returns at once; the file checks and any
            // download happen after a short wait.
            StartCoroutine(IEOpenLocalResume());
        });
        
        toggleSpaceResume.onValueChanged.AddListener((isOn) =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (isOn)
            {
                btnOpenLocalResume.interactable = true;
                btnLoadLocalResume.interactable = true;
            }
            else
            {
                btnOpenLocalResume.interactable = false;
                btnLoadLocalResume.interactable = false;
            }
        });
        
        btnLoadLocalResume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            ToolMgr.Ins.LoadPDFFile(LoadPDFFileCallBack, LoadPDFFileFailedCallBack);
        });
        
        for (int i = 0; i < togglesThumbnail.Length; i++)
        {
            // The copy gives each listener its own index; a C# for-loop shares one variable, so
            // capturing i directly would make every listener see the final value.
            int temp = i;

            togglesThumbnail[i].onValueChanged.AddListener((isOn) =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                // onValueChanged fires for both checking and unchecking; only the toggle that
                // became checked acts, so a switch is handled by the newly checked one.
                if (isOn && togglesThumbnail[temp].isOn)
                {
                    if (togglesThumbnail[temp].name.Contains("TakeSpacePhoto"))
                    {
                        Debugger.Log("TakeSpacePhoto");
                        btnTakeSpacePhoto.interactable = true;
                        btnLoadLocalPhoto.interactable = false;

                        // If the photo frame still shows its default sprite, no photo exists and
                        // the shared thumbnail is cleared; otherwise the frame's texture becomes
                        // the shared thumbnail.
                        if (imgTakeSpacePhoto.sprite == sprDefaultTakeSpacePhoto)
                        {
                            LocalData.spaceThumbTexture2D = null;
                        }
                        else
                        {
                            LocalData.spaceThumbTexture2D = imgTakeSpacePhoto.sprite.texture;
                        }
                        LocalData.createSpaceThumbType = CreateSpaceThumbType.TakePhoto;
                    }
                    if (togglesThumbnail[temp].name.Contains("LoadLocalPhoto"))
                    {
                        Debugger.Log("LoadLocalPhoto");
                        btnTakeSpacePhoto.interactable = false;
                        btnLoadLocalPhoto.interactable = true;
                        
                        if (imgLoadLocalPhoto.sprite == sprDefaultLoadLocalPhoto)
                        {
                            LocalData.spaceThumbTexture2D = null;
                        }
                        else
                        {
                            LocalData.spaceThumbTexture2D = imgLoadLocalPhoto.sprite.texture;
                        }
                        LocalData.createSpaceThumbType = CreateSpaceThumbType.LoadPhoto;
                    }
                }
            });
        }
        
        // Before opening the photo UI, the camera pose is stored in EditorSpaceMgr and the local
        // player's control is turned off; then every UI closes, including this one. Re-editing
        // returns early, so the photo cannot be retaken.
        btnTakeSpacePhoto.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (LocalData.isReEditSpace)
            {
                return;
            }
            
            EditorSpaceMgr.Ins.camFollowPlayerLastPos = Camera.main.transform.position;
            EditorSpaceMgr.Ins.camFollowPlayerLastEuler = Camera.main.transform.eulerAngles;
            EditorSpaceMgr.Ins.camFollowPlayerLastQuat = Camera.main.transform.rotation;

            Transform leader=PlayerRolesMaster.Ins.GetCurrPlayer();
            if (leader!=null)
            {
                leader.GetComponent<LocalPlayerControl>().enabled = false;
            }
            
            UIMgr.Ins.CloseAll();
            UIMgr.Ins.Open2DUI(UIType.UITakePhotos);
            Close();
        });
        
        // Ignored while re-editing; otherwise the picked image reaches LoadLocalPhotoCallBack,
        // which checks its size.
        btnLoadLocalPhoto.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (LocalData.isReEditSpace)
            {
                return;
            }
            
            
            ToolMgr.Ins.LoadLocalPhoto(LoadLocalPhotoCallBack);
        });

        // Bound to onEndEdit, so LocalData changes only when editing ends, not on each keystroke.
        inputSpaceName.onEndEdit.AddListener(InputOnValueChangedSpaceName);
        inputSpaceDescription.onEndEdit.AddListener(InputOnValueChangedSpaceDescription);
        inputSpaceCountry.onEndEdit.AddListener(InputOnValueChangedSpaceCountry);
        inputSpaceAddress.onEndEdit.AddListener(InputOnValueChangedSpaceAddress);

        // Checks run in order: a thumbnail is required only for new spaces, a name always, then
        // the resume choice decides whether an upload must come before the save.
        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (LocalData.isReEditSpace == false)
            {
                if (LocalData.spaceThumbTexture2D == null)
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to take a photo of this space as a thumbnail before proceeding to the next step.");
                    return;
                }
            }
            if (string.IsNullOrEmpty(inputSpaceName.text))
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You need to enter a name for this space before proceeding to the next step.");
                return;
            }
            
            // With the toggle on and a file chosen, the save is left to UploadPDFCallBack and this
            // handler returns; with no file chosen, an empty ResumeData is saved at once.
            if (toggleSpaceResume.isOn)
            {
                if (!string.IsNullOrEmpty(resumeFilePath))
                {
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("userId", GameStart.CurrentUserId);
                    nvc.Add("sessionId", GameStart.SessionId);
                    nvc.Add("name", resumeFilePath);
                    nvc.Add("fileType", "PDF");
                    ToolMgr.Ins.UploadPDF(resumeFilePath,"", nvc, UploadPDFCallBack, UploadPDFErrorCallBack);
                    return;
                }
                else
                {
                    ResumeData resumeData = new ResumeData();
                    SaveOrReSaveSpaceData(resumeData);
                }
            }
            else
            {
                ResumeData resumeData = new ResumeData();
                SaveOrReSaveSpaceData(resumeData);
            }
        });
        
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        
        // Restores every field from LocalData, discarding text whose editing has not yet ended.
        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            inputSpaceName.text = LocalData.currSpaceName;
            
            inputSpaceDescription.text = LocalData.currSpaceDescription;

            inputSpaceCountry.text = LocalData.currSpaceCountry;

            inputSpaceAddress.text = LocalData.currSpaceAddress;
        });
    }

    /// <summary>
    /// Names of 11 or more characters show only their first 11 plus "….pdf"; for example
    /// "MyCurriculumVitae" shows as "MyCurriculu….pdf", while "Resume" shows as "Resume.pdf".
    /// </summary>
    private int maxResumeNameLength = 11;

    private void DeleteSpaceFileErrorCallBack()
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D,"Failed to delete the file, please try again");
    }

    /// <summary>
    /// Two branches: a re-edit loads the thumbnail from a cache or from the space data, and a new
    /// space shows whatever thumbnail LocalData already holds, such as one returned from the photo
    /// UI. Both then fill the fields and set the interaction flags.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
            if (LocalData.isReEditSpace)
            {
                // The resume name is shortened for display by the same rule as
                // LoadPDFFileCallBack.
                if (LocalData.currEditSpaceName.Contains("MyResume"))
                {
                    spaceResumeObj.SetActive(true);
                    
                    fileId = LocalData.currEditSpaceResumeData.fileID;
                    resumeFilePath = LocalData.currEditSpaceResumeData.fileOriginalPath;
                    resumeFileName = LocalData.currEditSpaceResumeData.fileName;
                    if (string.IsNullOrEmpty(resumeFileName))
                    {
                        txtSpaceResume.text = "";
                    }
                    else if (resumeFileName.Length >= maxResumeNameLength)
                    {
                        string txtFileName = resumeFileName.Substring(0, maxResumeNameLength);
                        txtSpaceResume.text = txtFileName + "….pdf";
                    }
                    else
                    {
                        txtSpaceResume.text = resumeFileName + ".pdf";
                    }
                }
                else
                {
                    spaceResumeObj.SetActive(false);
                }

                // The thumbnail source is chosen in order: a cached PNG in a per-user folder named
                // by spaceId, else the base64 thumbnail in the space data, else the default
                // sprite.
                Texture2D tex2DTemp = null;
                NewSpaceData newSpaceData = LocalData.currReEditNewSpaceData;
                string iconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails" + "/" + GameStart.username;
                if (!Directory.Exists(iconPath))
                {
                    Directory.CreateDirectory(iconPath);
                }

                string targetFilePath = iconPath + "/SpaceIcon_" + newSpaceData.spaceId + ".png";
                if (File.Exists(targetFilePath))
                {
                    byte[] bytes2 = File.ReadAllBytes(targetFilePath);
                    // LoadImage replaces the texture's size with the image's own, so the 100 by
                    // 100 starting size does not limit the result.
                    tex2DTemp = new Texture2D(100, 100);
                    tex2DTemp.LoadImage(bytes2);
                }
                else
                {
                    // With neither a cached file nor a thumbnail string, the method returns here,
                    // which also skips filling the fields and setting the interaction flags at its
                    // end.
                    if (string.IsNullOrEmpty(newSpaceData.thumbnail))
                    {
                        imgTakeSpacePhoto.sprite = sprDefaultTakeSpacePhoto;
                        imgTakeSpacePhoto.SetNativeSize();
                        return;
                    }

                    tex2DTemp = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                    // FromBase64String throws FormatException on text that is not valid base64.
                    byte[] bytes = System.Convert.FromBase64String(newSpaceData.thumbnail); //convert it to byte array
                    tex2DTemp.LoadImage(bytes);
                }

                Debugger.Log("texture2D.width=========" + tex2DTemp.width);
                Debugger.Log("texture2D.height=========" + tex2DTemp.height);


                Sprite createSprite = Sprite.Create(tex2DTemp,
                    new UnityEngine.Rect(0, 0, tex2DTemp.width, tex2DTemp.height), new Vector2(0.5f, 0.5f));
                // Size alone picks the mode: exactly 180 by 90 or 1920 by 1080 is treated as a
                // taken photo, so a 1024 by 768 image goes to the local-image branch.
                if ((tex2DTemp.width == 180 && tex2DTemp.height == 90) ||
                    (tex2DTemp.width == 1920 && tex2DTemp.height == 1080))
                {
                    // Setting a toggle's isOn fires its onValueChanged when the value changes, so
                    // the listeners in Awake run here too.
                    SetToggleActiveByIndex(0);

                    imgTakeSpacePhoto.sprite = createSprite;
                    imgTakeSpacePhoto.SetNativeSize();
                    // The photo frame always gets a fixed 240 by 135 size, whatever the texture's
                    // own size.
                    btnTakeSpacePhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 135);
                    btnTakeSpacePhoto.interactable = true;
                    btnLoadLocalPhoto.interactable = false;

                    imgLoadLocalPhoto.sprite = sprDefaultLoadLocalPhoto;
                    imgLoadLocalPhoto.SetNativeSize();
                    LocalData.createSpaceThumbType = CreateSpaceThumbType.TakePhoto;
                }
                else
                {
                    SetToggleActiveByIndex(1);

                    // The local image's frame is sized from the texture through SetRelativeLength
                    // instead of a fixed size.
                    var size = ToolMgr.Ins.SetRelativeLength(maxTextureLength, tex2DTemp);

                    imgLoadLocalPhoto.sprite = createSprite;
                    imgLoadLocalPhoto.SetNativeSize();
                    btnLoadLocalPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
                    btnTakeSpacePhoto.interactable = false;
                    btnLoadLocalPhoto.interactable = true;

                    imgTakeSpacePhoto.sprite = sprDefaultTakeSpacePhoto;
                    imgTakeSpacePhoto.SetNativeSize();
                    LocalData.createSpaceThumbType = CreateSpaceThumbType.LoadPhoto;
                }
            }
            else
            {
                // For a new space the resume fields are still read from LocalData, and the label
                // is cleared only when no name is stored.
                if (LocalData.currEditSpaceName.Contains("MyResume"))
                {
                    spaceResumeObj.SetActive(true);
                    
                    fileId = LocalData.currEditSpaceResumeData.fileID;
                    resumeFilePath = LocalData.currEditSpaceResumeData.fileOriginalPath;
                    resumeFileName = LocalData.currEditSpaceResumeData.fileName;
                    if (string.IsNullOrEmpty(resumeFileName))
                    {
                        txtSpaceResume.text = "";
                    }
                }
                else
                {
                    spaceResumeObj.SetActive(false);
                }
                
                // Shows the shared thumbnail in the frame that matches createSpaceThumbType; with
                // none, both frames go back to their defaults.
                Texture2D tex2DTemp = LocalData.spaceThumbTexture2D;
                if (tex2DTemp != null)
                {
                    Sprite createSprite = Sprite.Create(tex2DTemp,
                        new UnityEngine.Rect(0, 0, tex2DTemp.width, tex2DTemp.height), new Vector2(0.5f, 0.5f));
                    if (LocalData.createSpaceThumbType == CreateSpaceThumbType.TakePhoto)
                    {
                        imgTakeSpacePhoto.sprite = createSprite;
                        imgTakeSpacePhoto.SetNativeSize();
                        btnTakeSpacePhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 135);
                    }

                    if (LocalData.createSpaceThumbType == CreateSpaceThumbType.LoadPhoto)
                    {
                        var size = ToolMgr.Ins.SetRelativeLength(maxTextureLength, tex2DTemp);
                        imgLoadLocalPhoto.sprite = createSprite;
                        imgLoadLocalPhoto.SetNativeSize();
                        btnLoadLocalPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
                    }
                }
                else
                {
                    imgTakeSpacePhoto.sprite = sprDefaultTakeSpacePhoto;
                    imgTakeSpacePhoto.SetNativeSize();

                    imgLoadLocalPhoto.sprite = sprDefaultLoadLocalPhoto;
                    imgLoadLocalPhoto.SetNativeSize();
                }
            }

            // Fields are filled from LocalData on each enable, so text saved by onEndEdit survives
            // closing and reopening.
            inputSpaceName.text = LocalData.currSpaceName;

            inputSpaceDescription.text = LocalData.currSpaceDescription;

            inputSpaceCountry.text = LocalData.currSpaceCountry;

            inputSpaceAddress.text = LocalData.currSpaceAddress;

            // These flags hold while the panel is open; OnDisable sets them back.
            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;
    }

    /// <summary>
    /// Stores the server id both here and in the shared resume data, then saves with that shared
    /// data, so the id travels with the space.
    /// </summary>
    private void UploadPDFCallBack(string fileId)
    {
        this.fileId = fileId;
        LocalData.currEditSpaceResumeData.fileID = fileId;
        ResumeData resumeData = LocalData.currEditSpaceResumeData;
        SaveOrReSaveSpaceData(resumeData);
    }
    private void UploadPDFErrorCallBack()
    {
    }
    
    /// <summary>
    /// A null currReEditNewSpaceData means a new space: its music list comes from an open
    /// UIPlayMusic, else an empty list. Otherwise the existing space is re-saved. Either way
    /// AddIntegralValue is called right after the request starts, before any reply.
    /// </summary>
    void SaveOrReSaveSpaceData(ResumeData resumeData)
    {
        if (LocalData.currReEditNewSpaceData == null)
        {
            List<MusicModel> musicModels;

            if (UIMgr.Ins.GetUI<UIPlayMusic>() != null)
            {
                musicModels = UIMgr.Ins.GetUI<UIPlayMusic>().musicModels;
            }
            else
            {
                musicModels = new List<MusicModel>();
            }

            // Logging only; the list goes to SaveSpaceData unchanged.
            Debugger.Log("musicModels   Count=" + musicModels.Count);
            if (musicModels.Count > 0)
            {
                for (int i = 0; i < musicModels.Count; i++)
                {
                    Debugger.Log(i + "    MusicId" + musicModels[i].MusicId);
                    Debugger.Log(i + "    MusicName" + musicModels[i].MusicName);
                    Debugger.Log(i + "    url" + musicModels[i].Url);
                }
            }

            EditorSpaceMgr.Ins.SaveSpaceData(musicModels, resumeData, HttpUploadSpaceDataCallBack);
        }
        else
        {
            NewSpaceData newSpaceData = LocalData.currReEditNewSpaceData;
            EditorSpaceMgr.Ins.ReSaveSpaceData(newSpaceData, resumeData, ReUploadSpaceDataCallBack);
        }

        ToolMgr.Ins.AddIntegralValue("4");
    }

    private void DeleteSpaceFileCallBack()
    {
        Debugger.Log("delate pdf Success!");
    }
    
    
    /// <summary>
    /// Tries three places in order: the chosen file, a per-user cache file named from
    /// resumeFileName and fileId, then a server download written into that cache and opened.
    /// </summary>
    IEnumerator IEOpenLocalResume()
    {
        yield return new WaitForSeconds(0.01f);

        // The path is resolved against Application.dataPath; Path.Combine returns the second part
        // as is when it is rooted, so absolute paths pass through, and an empty path becomes "",
        // for which File.Exists returns false.
        string localResumePath = string.IsNullOrEmpty(resumeFilePath)
            ? ""
            : Path.GetFullPath(Path.Combine(Application.dataPath, resumeFilePath));

        if (File.Exists(localResumePath))
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(localResumePath));
        }
        else
        {
            string resumePersiDataPath = ConstDef.DownloadTempFilePath + "/UploadedResume" + "/" + GameStart.username;
            if (!Directory.Exists(resumePersiDataPath))
            {
                Directory.CreateDirectory(resumePersiDataPath);
            }

            // A null result means the name and id gave no usable path inside the cache folder, so
            // a tip is shown and the coroutine ends.
            localResumePath = GetResumeCachePath(resumePersiDataPath, resumeFileName, fileId);
            if (localResumePath == null)
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                yield break;
            }
            if (File.Exists(localResumePath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(localResumePath));
            }
            else
            {
                // The query carries userId, sessionId, the file id and thumbnail; concatenating
                // the bool false yields the text "False".
                string postUrl = "https://www.metaspace.example/api/v1/game/editor/material/download" + "?userId=" +
                                 GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileId +
                                 "&thumbnail=" + false;
                Debugger.Log(
                    "<color=red>load resume pdf fileId============:" + fileId + "++++++++++++++</color>");
                UnityWebRequest downRequest = UnityWebRequest.Get(postUrl);
                downRequest.certificateHandler = new WebRequestCertHandle();
                downRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                downRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                downRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                downRequest.SetRequestHeader("Access-Control-Allow-Headers",
                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                downRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                downRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                downRequest.SetRequestHeader("content-type", "application/json");
                // The auth header value comes from CommonFunction.RSAEncrypt applied to the
                // NetData key values.
                downRequest.SetRequestHeader("X-Calrinia-Auth",
                    CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                downRequest.useHttpContinue = false;
                // The yield sits outside the try because C# forbids yield return inside a try
                // block that has a catch clause.
                yield return downRequest.SendWebRequest();

                try
                {
                    if (downRequest.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(downRequest.error);
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                        Debugger.LogError("pdf file not found:");
                    }
                    else
                    {
                        byte[] pdfData = downRequest.downloadHandler.data;

                        // The folder is checked again because time passes during the download
                        // between the first check and this write.
                        if (!Directory.Exists(resumePersiDataPath))
                        {
                            Directory.CreateDirectory(resumePersiDataPath);
                        }

                        string tempPdfPath = localResumePath;
                        Debugger.Log(
                            "<color=red>resumePersiDataPath============:" + resumePersiDataPath + "++++++++++++++</color>");
                        // Writing to the cache path means the next open finds the file in the
                        // cache and skips the download.
                        File.WriteAllBytes(tempPdfPath, pdfData);
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tempPdfPath));
                    }
                }
                catch (System.Exception e)
                {
                    Debugger.LogException(e);
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Resume file not found.");
                }
                finally
                {
                    // Runs on success, failure and exception alike, so the request is always
                    // disposed once the yield returns.
                    downRequest?.Dispose();
                }
            }
        }
    }

    
    /// <summary>
    /// Builds "Resume_" + name + "_" + id + ".pdf" inside folder and returns it only if the
    /// resolved path still starts with the folder plus a trailing separator. For example, name "CV"
    /// and id "42" stay inside, while a name holding ".." segments that climb out resolves
    /// elsewhere and yields null. Any exception also yields null.
    /// </summary>
    private static string GetResumeCachePath(string folder, string name, string id)
    {
        try
        {
            string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                             Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, "Resume_" + name + "_" + id + ".pdf"));
            return fullPath.StartsWith(baseDir, System.StringComparison.Ordinal) ? fullPath : null;
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    //当前的选择的pdf文件路径
    string resumeFilePath;

    string resumeFileName;
    
    /// <summary>
    /// Keeps the picked file in both the panel fields and the shared resume data, which is what
    /// UploadPDFCallBack later saves.
    /// </summary>
    private void LoadPDFFileCallBack(string filePath,string fileName,string fileSize)
    {
        resumeFilePath = filePath;
        resumeFileName = fileName;
        LocalData.currEditSpaceResumeData.fileOriginalPath = filePath;
        LocalData.currEditSpaceResumeData.fileName = fileName;
        LocalData.currEditSpaceResumeData.fileSize = fileSize;
        Debugger.Log("filePath========" + filePath);
        Debugger.Log("fileName========" + fileName);

        if (fileName.Length >= maxResumeNameLength)
        {
            string txtFileName = fileName.Substring(0, maxResumeNameLength);
            txtSpaceResume.text = txtFileName + "….pdf";
        }
        else
        {
            txtSpaceResume.text = fileName + ".pdf";
        }
        
        // Invoke looks the method up by name, so renaming DelayCloseUIOperateWaitHint would stop
        // the wait hint from closing.
        Invoke("DelayCloseUIOperateWaitHint",0.5f);
    }
    private void LoadPDFFileFailedCallBack()
    {
        Invoke("DelayCloseUIOperateWaitHint",0.5f);
    }
    /// <summary>
    /// Accepts images whose width and height are each from 700 to 2560 inclusive. For example, 1920
    /// by 1080 passes, but 640 by 480 is rejected and the shared thumbnail is cleared, which blocks
    /// Confirm for a new space.
    /// </summary>
    private void LoadLocalPhotoCallBack(string fileName,Texture2D texture2D)
    {
        int width = texture2D.width;
        int height = texture2D.height;
        Debugger.Log(" texture2D.width====="+width);
        Debugger.Log(" texture2D.height====="+height);

        if (width >= 700 && width <= 2560 && height >= 700 && height <= 2560)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully selected scene thumbnail!");
            LocalData.spaceThumbTexture2D = texture2D;
            // This sprite uses a bottom-left pivot (Vector2.zero), unlike the centered pivot used
            // in OnEnable.
            imgLoadLocalPhoto.sprite = Sprite.Create(texture2D,new UnityEngine.Rect(0,0,texture2D.width,texture2D.height),Vector2.zero);
            imgLoadLocalPhoto.SetNativeSize();
            Texture texTemp = imgLoadLocalPhoto.sprite.texture;
            var size = ToolMgr.Ins.SetRelativeLength(maxTextureLength, texTemp);
            btnLoadLocalPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        }
        else
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Only space thumbnail images with resolutions between 700 and 2560 in length and width are allowed to be uploaded. Please select images with resolutions within this range",10f);
            LocalData.spaceThumbTexture2D = null;
            imgLoadLocalPhoto.sprite = sprDefaultLoadLocalPhoto;
            imgLoadLocalPhoto.SetNativeSize();
            // On rejection the frame is sized from the default sprite's texture, putting it back
            // to its default size.
            Texture texTemp = imgLoadLocalPhoto.sprite.texture;
            var size = ToolMgr.Ins.SetRelativeLength(maxTextureLength, texTemp);
            btnLoadLocalPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        }
        Invoke("DelayCloseUIOperateWaitHint",0.5f);
    }
    private void DelayCloseUIOperateWaitHint()
    {
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }
    /// <summary>
    /// Checks only the toggle at index and unchecks all the others; an index outside the array
    /// unchecks all of them. Each change fires that toggle's listener.
    /// </summary>
    public void SetToggleActiveByIndex(int index)
    {
        if (togglesThumbnail.Length > 0)
        {
            for (int i = 0; i < togglesThumbnail.Length; i++)
            {
                if (i == index)
                {
                    togglesThumbnail[i].isOn = true;
                }
                else
                {
                    togglesThumbnail[i].isOn = false;
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        // Cancels any pending delayed close of the wait hint scheduled by the file pickers.
        CancelInvoke("DelayCloseUIOperateWaitHint");
    }

    void InputOnValueChangedSpaceName(string text)
    {
        LocalData.currSpaceName = text;
    }

    void InputOnValueChangedSpaceDescription(string text)
    {
        LocalData.currSpaceDescription = text;
    }
    
    void InputOnValueChangedSpaceCountry(string text)
    {
        LocalData.currSpaceCountry = text;
    }
    
    void InputOnValueChangedSpaceAddress(string text)
    {
        LocalData.currSpaceAddress = text;
    }

    /// <summary>
    /// After a new space is saved, its country and address are cut to 32 and 255 characters and
    /// sent with the template fields and fixed values; for example, a 40-character country sends
    /// only its first 32. The panel closes without waiting for the edit reply.
    /// </summary>
    private void HttpUploadSpaceDataCallBack(string spaceId, TemplateData templateData)
    {
        
        inputSpaceName.text = LocalData.currSpaceName;
        
        inputSpaceDescription.text = LocalData.currSpaceDescription;

        inputSpaceCountry.text = LocalData.currSpaceCountry;

        inputSpaceAddress.text = LocalData.currSpaceAddress;
        
        Debugger.Log("isSupportDonation========" + templateData.isSupportDonation);
        Debugger.Log("isSupportTicket========" + templateData.isSupportTicket);
        Debugger.Log("isSupportTips========" + templateData.isSupportTips);

        string country = inputSpaceCountry.text;
        string address = inputSpaceAddress.text;

        int maxCountryLen = 32;
        int maxAddressLen = 255;

        if (country.Length > maxCountryLen)
        {
            country = country.Substring(0, maxCountryLen);
        }

        if (address.Length > maxAddressLen)
        {
            address = address.Substring(0, maxAddressLen);
        }

        ToolMgr.Ins.HttpEditSpaceData(false, spaceId, templateData.templateID,
            templateData.spaceName, templateData.description, templateData.isSupportTips,
            templateData.isSupportDonation, templateData.isSupportTicket, "", "0", "0", "0", "1",
            "0", "", country, address, HttpEditSpaceDataCallBack, HttpEditSpaceDataErrorCallBack);
        Close();
    }

    private void ReUploadSpaceDataCallBack(string spaceId, NewSpaceData newSpaceData)
    {
        
        inputSpaceName.text = LocalData.currSpaceName;
        
        inputSpaceDescription.text = LocalData.currSpaceDescription;

        inputSpaceCountry.text = LocalData.currSpaceCountry;

        inputSpaceAddress.text = LocalData.currSpaceAddress;
        
        // The template is sent twice: once as Newtonsoft JSON text and once as separate fields,
        // along with the stored position, scale, rotation and status.
        TemplateData templateData = newSpaceData.detail;
        
        string valueJson = JsonConvert.SerializeObject(templateData);

        string country = inputSpaceCountry.text;
        string address = inputSpaceAddress.text;

        int maxCountryLen = 32;
        int maxAddressLen = 255;

        if (country.Length > maxCountryLen)
        {
            country = country.Substring(0, maxCountryLen);
        }

        if (address.Length > maxAddressLen)
        {
            address = address.Substring(0, maxAddressLen);
        }

        // Same truncation as the new-space path, but the first argument is true and the values
        // come from the existing space data instead of fixed values.
        ToolMgr.Ins.HttpEditSpaceData(true, spaceId, templateData.templateID,
            templateData.spaceName, templateData.description, templateData.isSupportTips,
            templateData.isSupportDonation, templateData.isSupportTicket, valueJson
            , newSpaceData.posX, newSpaceData.posY, newSpaceData.posZ, newSpaceData.scale,
            newSpaceData.rotaY, newSpaceData.status, country, address, HttpEditSpaceDataCallBack, HttpEditSpaceDataErrorCallBack);
        Close();
    }

    private void HttpEditSpaceDataCallBack(string spaceId)
    {
        inputSpaceName.text = LocalData.currSpaceName;
        inputSpaceDescription.text = LocalData.currSpaceDescription;
        inputSpaceCountry.text = LocalData.currSpaceCountry;
        inputSpaceAddress.text = LocalData.currSpaceAddress;
        
        // On success the local player's grounded flag is set before the tip is shown.
        PlayerRolesMaster.Ins.localPlayer.GetComponent<LocalPlayerControl>().m_isGrounded = true;
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully saved the edited space data!");
    }
    /// <summary>
    /// Puts the fields back to the LocalData values and shows an error tip; the entered text stays
    /// in LocalData for another try.
    /// </summary>
    public void HttpEditSpaceDataErrorCallBack()
    {
        inputSpaceName.text = LocalData.currSpaceName;
        inputSpaceDescription.text = LocalData.currSpaceDescription;
        inputSpaceCountry.text = LocalData.currSpaceCountry;
        inputSpaceAddress.text = LocalData.currSpaceAddress;
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Save edited space data error.");
    }

    private void OnToggleVoiceConference(bool isOn)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
    }
}
