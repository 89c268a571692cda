/*
 * Runs a panel that uploads one AssetBundle to a server as five platform-specific files sharing
 * one thumbnail, display name and description. Open fills five upload slots, the path buttons and
 * thumbnail picker fill the inputs, and Update unlocks the upload button once every input is set.
 * OnClickbtnUpload saves the thumbnail to a per-user cache, fetches the user's server list through
 * GetServerABInformation to reject a duplicate name, then posts each slot in turn through
 * UploadAssetBundleFileToServer. A failed round calls DeleteAllAssetBundleFile_IE, which removes
 * the ids that round created. After a full upload, a second simplified round can send five more
 * files linked to the first ones as parents.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using System.Linq;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = Debugger;
using Object = UnityEngine.Object;

/// <summary>
/// Panel whose upload flow moves through four mutually exclusive sub-panels: operation, uploading,
/// failed and success.
/// </summary>
public class UploadABPanel : UIBase
{
    /// <summary>
    /// Exactly one of these four panels is active at a time; every state change in this class sets
    /// all four together.
    /// </summary>
    public GameObject OperationPanel;
    public GameObject UploadingPanel;
    public GameObject UploadinFailedPanel;
    public GameObject UploadinSucessPanel;

    /// <summary>
    /// True while the panel is in simplified mode, set by the add-simple button and cleared after a
    /// simplified round succeeds or when the panel is disabled.
    /// </summary>
    private bool isUploadLowQualityModel;


    /// <summary>
    /// Indexed in step with uploadFileInfos_AssetBundle, so slot i uploads the path in
    /// all_FilePathInput[i]; index 0 also supplies the thumbnail name and the duplicate-name check.
    /// </summary>
    public InputField[] all_FilePathInput;
    public Button btnClose;
    public InputField fileNameInput;
    public RawImage thumbnailImage;
    public Button thumbnailBtn;
    public InputField assetBundleDescribe;
    public InputField windows_FilePathInput;
    public Button windows_FilePathBtn;
    public InputField macos_FilePathInput;
    public Button macos_FilePathBtn;
    public InputField android_FilePathInput;
    public Button android_FilePathBtn;
    public InputField ios_FilePathInput;
    public Button ios_FilePathBtn;
    public InputField webgl_FilePathInput;
    public Button webgl_FilePathBtn;
    public Button btnUpload;
    public Button failedOkBtn;
    public Button successOkBtn;
    public Text errorDescription;

    /// <summary>
    /// Taken from Open's second argument and cleared in OnDisable, so it only fires for the caller
    /// that opened the panel.
    /// </summary>
    public Action<int, string> UploadAssetBundleSuccessEvent;

    /// <summary>
    /// One entry per platform slot; Open appends five and OnDisable empties the list, which keeps
    /// the count at five between them as long as Open runs once per enable.
    /// </summary>
    private List<UploadFileInfo_AssetBundle> uploadFileInfos_AssetBundle = new List<UploadFileInfo_AssetBundle>();
    /// <summary>
    /// Filled only by a full, non-simplified upload, and emptied when the next full upload starts.
    /// Holding exactly 5 entries is what switches the simplified upload into "child of previous
    /// upload" mode, in which each slot's parent is the id at the same index.
    /// </summary>
    private List<string> lastUploadedIds = new List<string>();

    /// <summary>
    /// Ids created on the server by the most recent upload round, in either mode.
    /// </summary>
    private List<string> currentUploadIds = new List<string>();

    /// <summary>
    /// Per-user cache folder that holds the exported thumbnail and the copied platform package, and
    /// from which both are deleted on failure.
    /// </summary>
    private string userCacheDataPath;

    /// <summary>
    /// Filtered server listing holding only AssetBundle entries; null means the last fetch failed,
    /// which both the duplicate check and the rollback treat as "stop".
    /// </summary>
    private SpaceFiles spaceFiles_AssetBundle;

    /// <summary>
    /// Busy flag for GetServerABInformation; callers poll it until the coroutine's finally block
    /// clears it.
    /// </summary>
    private bool GetingAssetBundleData;

    public Button addSimpleBtn;
    public GameObject simpleVerionNotice;

    /// <summary>
    /// Wires every button to its handler once, when the object wakes, so the listeners survive
    /// later Open/Close cycles.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(Close);
        windows_FilePathBtn.onClick.AddListener(OnClickfilePathBtn_Windows);
        macos_FilePathBtn.onClick.AddListener(OnClickfilePathBtn_MacOS);
        android_FilePathBtn.onClick.AddListener(OnClickfilePathBtn_Android);
        ios_FilePathBtn.onClick.AddListener(OnClickfilePathBtn_IOS);
        webgl_FilePathBtn.onClick.AddListener(OnClickfilePathBtn_WebGL);

        thumbnailBtn.onClick.AddListener(OnClickthumbnailBtn);
        btnUpload.onClick.AddListener(OnClickbtnUpload);
        failedOkBtn.onClick.AddListener(OnClickfailedOkBtn);
        successOkBtn.onClick.AddListener(OnClicksuccessOkBtn);
        addSimpleBtn.onClick.AddListener(OnClickAddSimpleBtn);
    }

    /// <summary>
    /// Expects args[0] to be a FileType and args[1] to be either null or an Action&lt;int,
    /// string&gt;; a shorter array throws on the indexing.
    /// </summary>
    public override void Open(params object[] args)
    {
        var fileType = (FileType)args[0];
        Action<int, string> uploadAssetBundleSuccessEvent = args[1] == null ? null : (Action<int, string>)args[1];

        Debug.Log("初始化上传界面");

        OperationPanel.SetActive(true);
        UploadingPanel.SetActive(false);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);

        // Each slot is tagged with the requested file type, which later goes to the server as the
        // fileType form field.
        for (int i = 0; i < 5; i++)
        {
            uploadFileInfos_AssetBundle.Add(new UploadFileInfo_AssetBundle());
            uploadFileInfos_AssetBundle[i].fileType = fileType;
        }

        // userCacheDataPath is set only for the AssetBundle type. For any other type it keeps its
        // previous value, or stays null on the first open, which makes Directory.Exists return
        // false and CreateDirectory throw.
        if (fileType == FileType.AssetBundle)
        {
            userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
        }

        if (!Directory.Exists(userCacheDataPath))
        {
            Directory.CreateDirectory(userCacheDataPath);
        }

        // Blocks normal player control while the panel is open, both in local data and through
        // commands on the local player's networked component; Close undoes these same four
        // settings.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            var player = localPlayer.GetComponent<MirrorPlayer>();
            player.CmdSetOtherInteracBool(true);
            player.CmdSetCanCtrlUserBool(false);
        }

        UploadAssetBundleSuccessEvent = uploadAssetBundleSuccessEvent;

        base.Open(args);
    }

    /// <summary>
    /// Plays the close sound, restores the interaction flags set in Open, then hands off to the
    /// base close.
    /// </summary>
    public override void Close()
    {
        AudioMgr.Ins.PlayClickAudio("Close");

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            var player = localPlayer.GetComponent<MirrorPlayer>();
            player.CmdSetOtherInteracBool(false);
            player.CmdSetCanCtrlUserBool(true);
        }

        base.Close();
    }

    /// <summary>
    /// Resets the panel to a blank operation state so the next Open starts clean, and destroys the
    /// thumbnail texture so it is not leaked.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        UploadAssetBundleSuccessEvent = null;
        // Emptied here because Open appends rather than replaces; without this a second Open would
        // leave ten slots.
        uploadFileInfos_AssetBundle.Clear();

        if (thumbnailImage.texture != null)
        {
            Destroy(thumbnailImage.texture);
            thumbnailImage.texture = null;
        }

        fileNameInput.text = string.Empty;
        assetBundleDescribe.text = string.Empty;
        windows_FilePathInput.text = string.Empty;
        macos_FilePathInput.text = string.Empty;
        android_FilePathInput.text = string.Empty;
        ios_FilePathInput.text = string.Empty;
        webgl_FilePathInput.text = string.Empty;
        btnUpload.interactable = false;
        thumbnailBtn.enabled = true;
        fileNameInput.enabled = true;
        isUploadLowQualityModel = false;

        OperationPanel.SetActive(true);
        UploadingPanel.SetActive(false);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);
    }

    /// <summary>
    /// Polls every frame instead of reacting to input events, so any path that clears a field also
    /// disables the upload button on the next frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // All five platform paths, the name and a thumbnail must be present; in simplified mode
        // the thumbnail and name carry over, so only the paths need to be chosen again.
        if (thumbnailImage.texture != null && fileNameInput.text != string.Empty &&
       windows_FilePathInput.text != string.Empty && macos_FilePathInput.text != string.Empty && android_FilePathInput.text != string.Empty
       && ios_FilePathInput.text != string.Empty && webgl_FilePathInput.text != string.Empty)
        {
            btnUpload.interactable = true;
            return;
        }
        btnUpload.interactable = false;

    }
    /// <summary>
    /// Returns from the failed panel to the editable form; the inputs keep their values so the user
    /// can retry directly.
    /// </summary>
    private void OnClickfailedOkBtn()
    {
        UploadinFailedPanel.SetActive(false);
        OperationPanel.SetActive(true);
        errorDescription.text = string.Empty;
    }

    /// <summary>
    /// Notifies the opener with 2 and an empty string, restores the add-simple controls for the
    /// next session, re-enables the name and thumbnail inputs, then closes the panel.
    /// </summary>
    private void OnClicksuccessOkBtn()
    {
        UploadAssetBundleSuccessEvent?.Invoke(2, "");

        UploadinSucessPanel.SetActive(false);
        addSimpleBtn.gameObject.SetActive(true);
        if (simpleVerionNotice != null)
        {
            simpleVerionNotice.SetActive(true);
        }

        thumbnailBtn.enabled = true;
        fileNameInput.enabled = true;

        Close();
    }

    /// <summary>
    /// Enters simplified mode: clears only the five paths, and locks the thumbnail and name so the
    /// second round reuses the first round's values.
    /// </summary>
    private void OnClickAddSimpleBtn()
    {
        OperationPanel.SetActive(true);
        UploadinSucessPanel.SetActive(false);

        macos_FilePathInput.text = string.Empty;
        windows_FilePathInput.text = string.Empty;
        android_FilePathInput.text = string.Empty;
        ios_FilePathInput.text = string.Empty;
        webgl_FilePathInput.text = string.Empty;

        // The thumbnail image and name text are left in place on purpose; Update still needs both
        // to enable the upload button.
        thumbnailBtn.enabled = false;
        fileNameInput.enabled = false;

        isUploadLowQualityModel = true;
    }

    /// <summary>
    /// Lets the user pick an image, which is loaded at the RawImage's current pixel size and then
    /// shown in place of any earlier thumbnail.
    /// </summary>
    private void OnClickthumbnailBtn()
    {
        var filters = new string[] { "jpg;*.png;*.jpeg" };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择AssetBundle包的缩略图", filters);
        if (!string.IsNullOrEmpty(path))
        {
            Texture2D texture = null;

            //加载外连的图片 ，其大小与旁边的 RawImage一致
            bool success_1 = ToolMgr.Ins.LoadTextureWithFillToPNG(path, out texture, (int)thumbnailImage.rectTransform.rect.width, (int)thumbnailImage.rectTransform.rect.height);

            if (success_1)
            {
                // The old texture is destroyed before being replaced, because textures are not
                // freed by the garbage collector alone.
                if (thumbnailImage.texture != null)
                {
                    Destroy(thumbnailImage.texture);
                    thumbnailImage.texture = null;
                }

                thumbnailImage.texture = texture;
            }
        }
    }

    /// <summary>
    /// Accepts a chosen package only if its path contains the platform prefix; any other file is
    /// silently ignored. The four handlers below follow the same pattern.
    /// </summary>
    private void OnClickfilePathBtn_Windows()
    {
        var filters = new string[]
        {
           "ab"
        };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择Windows平台AssetBundle包文件", filters);
        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains("windows_"))
            {
                if (fileNameInput.text.Trim() == String.Empty)
                {
                    // Auto-fills the display name from the last underscore segment, for example
                    // "windows_chair.ab" gives "chair", but only when the name field is still
                    // blank.
                    fileNameInput.text = Path.GetFileNameWithoutExtension(path).Split('_').Last();
                }
                windows_FilePathInput.text = path;
            }
        }
    }
    private void OnClickfilePathBtn_MacOS()
    {
        var filters = new string[]
        {
           "ab"
        };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择MacOS平台AssetBundle包文件", filters);
        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains("macos_"))
            {
                if (fileNameInput.text.Trim() == String.Empty)
                {
                    fileNameInput.text = Path.GetFileNameWithoutExtension(path).Split('_').Last();
                }
                macos_FilePathInput.text = path;
            }
        }
    }
    private void OnClickfilePathBtn_Android()
    {
        var filters = new string[]
       {
           "ab"
       };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择Android平台AssetBundle包文件", filters);
        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains("android_"))
            {
                if (fileNameInput.text.Trim() == String.Empty)
                {
                    fileNameInput.text = Path.GetFileNameWithoutExtension(path).Split('_').Last();
                }
                android_FilePathInput.text = path;
            }
        }
    }
    private void OnClickfilePathBtn_IOS()
    {
        var filters = new string[]
       {
           "ab"
       };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择IOS平台AssetBundle包文件", filters);
        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains("ios_"))
            {
                if (fileNameInput.text.Trim() == String.Empty)
                {
                    fileNameInput.text = Path.GetFileNameWithoutExtension(path).Split('_').Last();
                }
                ios_FilePathInput.text = path;
            }
        }
    }
    private void OnClickfilePathBtn_WebGL()
    {
        var filters = new string[]
       {
           "ab"
       };
        string path = Elvinix_FileBrowserManager.SelectSingleFile("选择WebGL平台AssetBundle包文件", filters);
        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains("webgl_"))
            {
                if (fileNameInput.text.Trim() == String.Empty)
                {
                    fileNameInput.text = Path.GetFileNameWithoutExtension(path).Split('_').Last();
                }
                webgl_FilePathInput.text = path;
            }
        }
    }

    /// <summary>
    /// Runs on the main thread, which resumes after each await, so the UI updates after the awaits
    /// still happen on the Unity thread.
    /// </summary>
    private async void OnClickbtnUpload()
    {
        AudioMgr.Ins.PlayClickAudio("Click");

        OperationPanel.SetActive(false);
        UploadingPanel.SetActive(true);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);

        // The thumbnail is named after the Windows package, for example "windows_chair.ab" gives
        // "chair.png". The same name is stored in every slot as thumbnailName.
        string thumbnailName = Path.GetFileNameWithoutExtension(all_FilePathInput[0].text).Split('_').Last() + ".png";
        // The PNG is written into the cache and then read back, so every slot uploads the same
        // encoded bytes.
        string thumbnailPath = userCacheDataPath + "/" + thumbnailName;
        // On any early failure the half-written thumbnail file is removed before returning to the
        // failed panel.
        if (!ToolMgr.Ins.ExportTexture2DToFile(thumbnailPath, (Texture2D)thumbnailImage.texture))
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);
            if (File.Exists(thumbnailPath))
            {
                File.Delete(thumbnailPath);
            }
            return;
        }

        bool result = ToolMgr.Ins.LoadTextureByte(thumbnailPath, out byte[] thumbnailData);
        if (!result)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);
            if (File.Exists(thumbnailPath))
            {
                File.Delete(thumbnailPath);
            }
            return;
        }
        // All five slots share one byte array rather than separate copies.
        foreach (var item in uploadFileInfos_AssetBundle)
        {
            item.thumbnailData = thumbnailData;
        }

        #region 判断上传资源与用户已经上传的资源中重名

        // Cleared first so that a null value after the wait can only mean this fetch failed, not a
        // stale earlier result.
        spaceFiles_AssetBundle = null;

        // StartCoroutine runs the coroutine up to its first yield at once, so
        // GetingAssetBundleData is already true before the polling below starts.
        StartCoroutine(GetServerABInformation());

        // Polls the flag on a pool thread so the main thread keeps running the coroutine; the
        // await then returns here once the fetch has finished.
        await Task.Run(() =>
        {
            while (GetingAssetBundleData)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
        );

        if (spaceFiles_AssetBundle == null)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);

            errorDescription.text = "This assetBundle cannot be uploaded:Error detecting for duplicate package names!";

            if (File.Exists(thumbnailPath))
            {
                File.Delete(thumbnailPath);
            }
            return;
        }

        // Compares full names without extension, so "windows_chair.ab" clashes with a server entry
        // "windows_chair.ab" but not with "macos_chair.ab". In simplified mode the Windows file
        // therefore needs a name not yet on the server.
        bool isDuplicated = false;
        var fileNewName = Path.GetFileNameWithoutExtension(all_FilePathInput[0].text);
        foreach (var item in spaceFiles_AssetBundle.data)
        {
            if (fileNewName == Path.GetFileNameWithoutExtension(item.fileName))
            {
                Debug.Log("包名重复！========" + item.fileName);
                Debug.Log("包名重复！id========" + item.id);
                isDuplicated = true;
                break;
            }
        }
        if (isDuplicated)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);

            Debug.Log("包名重复！");
            errorDescription.text = "This assetBundle cannot be uploaded:There is already an assetBundle package with the same name on the server!";

            if (File.Exists(thumbnailPath))
            {
                File.Delete(thumbnailPath);
            }
            return;
        }

        #endregion

        // Copies the current inputs into the slots only after all checks pass, so a rejected
        // attempt leaves the slots as they were.
        for (int i = 0; i < uploadFileInfos_AssetBundle.Count; i++)
        {
            uploadFileInfos_AssetBundle[i].assetBundleSourceFilePath = all_FilePathInput[i].text;
            uploadFileInfos_AssetBundle[i].assetBundleName = Path.GetFileName(all_FilePathInput[i].text) ?? "";
            uploadFileInfos_AssetBundle[i].thumbnailName = thumbnailName ?? "";
            uploadFileInfos_AssetBundle[i].displayName = fileNameInput.text.Trim();
        }


        bool uploadAllFileResult = true;
        string errorMessage = string.Empty;
        // Reset every round so that a rollback only ever removes ids created in this round.
        currentUploadIds.Clear();
        // A full round discards the previous parents, so during it the list holds at most four ids
        // before each request and every full upload sends an empty parentMaterialId.
        if (!isUploadLowQualityModel)
        {
            lastUploadedIds.Clear();
        }
        for (int i = 0; i < uploadFileInfos_AssetBundle.Count; i++)
        {
            var info_AssetBundle = uploadFileInfos_AssetBundle[i];
            try
            {
                Debug.Log("info_AssetBundle.fileType.ToString()=======" + info_AssetBundle.fileType.ToString());

                NameValueCollection nameValueCollection = new()
                {
                    {"userId", GameStart.CurrentUserId},
                    {"sessionId", GameStart.SessionId},
                    {"name",info_AssetBundle.displayName},
                    {"fileType",info_AssetBundle.fileType.ToString()},
                    {"description",assetBundleDescribe.text},
                    {"url",string.Empty}
                };
                // Slot i is linked to the id that slot i received in the preceding full round,
                // pairing each simplified file with its full counterpart by platform.
                if (lastUploadedIds.Count == 5)
                {
                    nameValueCollection.Add("parentMaterialId", lastUploadedIds[i]);
                }
                else
                {
                    nameValueCollection.Add("parentMaterialId", String.Empty);
                }


                string registerUrl = "https://www.calrinia.earth/api/v1/game/editor/material";
                Debug.Log($"开始上传AssetBundle包了！");

                // Slots upload one after another; each request must finish before the next starts,
                // and the first failure stops the loop.
                string json = await UploadAssetBundleFileToServer(registerUrl, info_AssetBundle, nameValueCollection);
                Debug.Log("上传AssetBundle包结束了了！");

                Debug.Log("上传AssetBundle包结束了了！========111111111111111111111111111111");

                // A plain check for status 200 would also match 2001, because "{\"status\":2001"
                // begins with "{\"status\":200", so 2001, 1003, 1004 and 1006 are rejected
                // explicitly. An empty reply from the upload helper fails here as well.
                if (json.Contains("{\"status\":200") && !json.Contains("{\"status\":2001") && !json.Contains("{\"status\":1003")
                    && !json.Contains("{\"status\":1004") && !json.Contains("{\"status\":1006"))
                {
                    Debug.Log("上传AssetBundle包结束了了！========22222222222222222222222222222222");

                    JObject jsonObj = JObject.Parse(json);
                    Debug.Log("AddAssetBundle jsonObj:" + jsonObj);
                    if (jsonObj == null)
                    {
                        Debug.Log("上传AssetBundle包结束了了！========33333333333333333333333333");
                        errorMessage = "Upload AssetBundle Failed !";
                        uploadAllFileResult = false;
                        break;
                    }

                    Debug.Log("上传AssetBundle包结束了了！========444444444444444444444444444444");

                    // The data field is turned back into JSON text and parsed a second time to
                    // read the new id.
                    string dataValue = jsonObj["data"].ToString();
                    Debug.Log(" UploadAssetBundlePanel    dataValue=" + dataValue);
                    if (string.IsNullOrEmpty(dataValue))
                    {
                        Debug.Log("上传AssetBundle包结束了了！========55555555555555555555555555555");
                        errorMessage = "Upload AssetBundle Failed !";
                        uploadAllFileResult = false;
                        break;
                    }

                    Debug.Log("上传AssetBundle包结束了了！========66666666666666666666666666");

                    // Recorded before the next slot runs, so a later failure can still remove this
                    // slot's server entry.
                    currentUploadIds.Add(JObject.Parse(dataValue)["id"].ToString());

                    if (!isUploadLowQualityModel)
                    {
                        lastUploadedIds.Add(JObject.Parse(dataValue)["id"].ToString());
                        Debug.Log("Upoaded id:" + JObject.Parse(dataValue)["id"].ToString());
                    }
                }
                else
                {
                    Debug.Log("上传AssetBundle包结束了了！========77777777777777777777777777777777");
                    errorMessage = "Upload AssetBundle Failed：" + json;
                    uploadAllFileResult = false;
                    break;
                }
            }
            catch (Exception e)
            {
                Debug.Log("上传AssetBundle包结束了了！========8888888888888888888888888888888888");
                errorMessage = "Upload AssetBundle  error ! error:" + e.ToString();
                uploadAllFileResult = false;
                break;
            }
        }

        // Cached thumbnail and package copies are kept on success; only the failure branch removes
        // them.
        if (uploadAllFileResult)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(false);
            UploadinSucessPanel.SetActive(true);

            Debug.Log("Upload all assetBundle success");

            // Ends the simplified round: parents are discarded and the add-simple controls hidden,
            // so a third linked round cannot start from the same ids.
            if (isUploadLowQualityModel)
            {
                lastUploadedIds.Clear();
                isUploadLowQualityModel = false;

                addSimpleBtn.gameObject.SetActive(false);
                if (simpleVerionNotice != null)
                {
                    simpleVerionNotice.SetActive(false);
                }
            }
        }
        else
        {
            // On failure the local cache files are removed first, then the server entries this
            // round created.
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);

            File.Delete(thumbnailPath);
            foreach (var item in uploadFileInfos_AssetBundle)
            {
                if (File.Exists(userCacheDataPath + "/" + item.assetBundleName))
                {
                    File.Delete(userCacheDataPath + "/" + item.assetBundleName);
                }
            }

            Debug.Log(errorMessage);

            // Started by name, so renaming DeleteAllAssetBundleFile_IE without updating this
            // string stops the rollback from running.
            StartCoroutine("DeleteAllAssetBundleFile_IE");
        }
    }

    /// <summary>
    /// Deletes every AssetBundle on the server whose id was created by the most recent upload
    /// round, across all platforms. Earlier uploads are left untouched.
    /// </summary>
    private IEnumerator DeleteAllAssetBundleFile_IE()
    {
        // Waits one frame per check, unlike the upload path which polls on a background thread.
        WaitForEndOfFrame sleep = new WaitForEndOfFrame();

        spaceFiles_AssetBundle = null;

        StartCoroutine(GetServerABInformation());

        // GetServerABInformation sets the flag before its first yield, so this loop cannot see a
        // stale false from an earlier fetch.
        while (GetingAssetBundleData)
        {
            yield return sleep;
        }

        // If the listing cannot be fetched, nothing is deleted and this round's entries stay on
        // the server.
        if (spaceFiles_AssetBundle == null)
        {
            yield break;
        }

        List<string> deleteIds = new List<string>();

        // Matches against the fresh server list, so an id already gone from the server is not sent
        // a delete request.
        foreach (var item in spaceFiles_AssetBundle.data)
        {
            if (currentUploadIds.Contains(item.id))
            {
                deleteIds.Add(item.id);
            }
        }

        foreach (var item in deleteIds)
        {
            // One DELETE request per id, sent sequentially; the user, session and id are passed as
            // query parameters.
            string url = "https://www.calrinia.earth/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId
                + "&sessionId=" + GameStart.SessionId + "&id=" + item;
            using UnityWebRequest request = UnityWebRequest.Delete(url);
            request.certificateHandler = new WebRequestCertHandle();

            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // The same authorisation header as the listing request, built from the network key
            // data on each call.
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();

            // Transport and HTTP errors are only logged; the loop moves on to the next id, so one
            // failed delete does not stop the rest.
            if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.DataProcessingError || request.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log("删除AssetBundleAB包资源时出错:" + request.result.ToString() + "    " + request.error + "！");
            }
            else
            {
                try
                {
                    JObject jsonObj = JObject.Parse(request.downloadHandler.text);
                    if (jsonObj != null)
                    {
                        string result = jsonObj["status"].ToString();
                        string message = jsonObj["message"].ToString();

                        // Status 200 means deleted and 1018 gets its own log message; any other
                        // status is logged as a general server fault without retrying.
                        if (result.Equals("200"))
                        {
                            Debug.Log("删除AB包成功");
                        }
                        else if (result.Equals("1018"))
                        {
                            Debug.Log("AssetBundle包无法删除，因为其被已保存或已发布的场景引用！");
                        }
                        else
                        {
                            Debug.Log("服务器出现其他故障！");
                        }
                    }
                    else
                    {
                        Debug.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息为空 ！");
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("解析服务器针对客户端删除AssetBundle包的命令所返回的消息时出错:" + e.Message + " ！");
                }
            }
        }
    }

    /// <summary>
    /// Fetches every file the user owns and keeps only AssetBundle entries in
    /// spaceFiles_AssetBundle, leaving it null on any transport error or non-200 reply.
    /// </summary>
    private IEnumerator GetServerABInformation()
    {
        // Set before the first yield so callers that start this coroutine see it as busy at once.
        GetingAssetBundleData = true;

        string url = "https://www.calrinia.earth/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            request.certificateHandler = new WebRequestCertHandle();

            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            yield return request.SendWebRequest();

            try
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log("获取用户资源库AssetBundle列表数据时与服务器通信出错：" + request.error);
                }
                else
                {
                    string responseText = request.downloadHandler.text;
                    // A reply is treated as a listing only if its text contains a status 200
                    // marker; anything else is logged and leaves the result null.
                    if (responseText.Contains("{\"status\":200"))
                    {
                        spaceFiles_AssetBundle = new SpaceFiles();
                        var space = JsonConvert.DeserializeObject<SpaceFiles>(responseText);
                        var filelist = space.data;
                        Debug.Log(string.Format("当前用户上传文件总数：{0}", filelist.Count));

                        // The filter compares the server's fileType string with the enum name, so
                        // both sides must use the same spelling.
                        string fileType = FileType.AssetBundle.ToString();

                        if (filelist.Count > 0)
                        {
                            for (int i = 0; i < filelist.Count; i++)
                            {
                                // Status, message and timestamp are copied only when at least one
                                // AssetBundle matches; with none, the result is an empty
                                // SpaceFiles.
                                if (filelist[i].fileType == fileType)
                                {
                                    spaceFiles_AssetBundle.status = space.status;
                                    spaceFiles_AssetBundle.message = space.message;
                                    spaceFiles_AssetBundle.timestamp = space.timestamp;
                                    spaceFiles_AssetBundle.data.Add(filelist[i]);
                                }
                            }
                        }
                        Debug.Log(string.Format("当前用户上传AssetBundle文件总数：{0}", spaceFiles_AssetBundle.data.Count));

                    }
                    else
                    {
                        Debug.Log("获取用户资源库AssetBundle列表数据服务器返回错误信息：" + responseText);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("获取用户资源库AssetBundle列表数据出错：" + e.Message);
            }
            finally
            {
                request.Dispose();
                // Cleared in finally so that waiting callers are released even when the request or
                // parsing throws.
                GetingAssetBundleData = false;
            }
        }
    }

    /// <summary>
    /// Posts one slot as multipart form data on a pool thread and returns the raw reply text, or an
    /// empty string when the local copy fails or anything throws.
    /// </summary>
    private Task<string> UploadAssetBundleFileToServer(string url, UploadFileInfo_AssetBundle info_AssetBundle, NameValueCollection nameValueCollection)
    {
        Debugger.Log("正式开始上传AssetBundle包了！");
        WebResponse webResponse = null;
        HttpWebRequest request = null;
        var result = "";
        return Task.Run(() =>
        {
            try
            {
                {
                    // Only the package for the running platform is copied into the cache; the
                    // other platforms are streamed directly from their source paths.
                    string platformNameToUpdateOrNotEqual = string.Empty;
                    switch (Application.platform)
                    {
                        case RuntimePlatform.WindowsEditor:
                            platformNameToUpdateOrNotEqual = "windows";
                            break;
                        case RuntimePlatform.OSXEditor:
                            platformNameToUpdateOrNotEqual = "macos";
                            break;
                        case RuntimePlatform.WindowsPlayer:
                            platformNameToUpdateOrNotEqual = "windows";
                            break;
                        case RuntimePlatform.OSXPlayer:
                            platformNameToUpdateOrNotEqual = "macos";
                            break;
                        case RuntimePlatform.Android:
                            platformNameToUpdateOrNotEqual = "android";
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            platformNameToUpdateOrNotEqual = "ios";
                            break;
                        case RuntimePlatform.WebGLPlayer:
                            platformNameToUpdateOrNotEqual = "webgl";
                            break;
                        default:
                            break;
                    }
                    // Uses the source file name without extension, for example "windows_chair", to
                    // decide whether this slot is the running platform's package.
                    string ab_platformName = Path.GetFileNameWithoutExtension(info_AssetBundle.assetBundleSourceFilePath);
                    if (ab_platformName.Contains(platformNameToUpdateOrNotEqual))
                    {
                        // A failed copy ends the upload before any request is made and returns the
                        // empty result, which the caller treats as a failed slot.
                        bool copySuccess = FileHelper.CopyFileWithFile(info_AssetBundle.assetBundleSourceFilePath, userCacheDataPath + "/" + info_AssetBundle.assetBundleName);
                        if (!copySuccess)
                        {
                            request = null;
                            return result;
                        }
                    }
                }

                // The boundary is made from the current tick count in hex, so each request gets
                // its own separator.
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                // Each text field is preceded by this CRLF, boundary and CRLF sequence.
                byte[] beginData = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                request = (HttpWebRequest)WebRequest.Create(url);

                // 20 * 60 * 1000 = 1,200,000 ms, a twenty-minute limit for large packages.
                request.Timeout = 20 * 60 * 1000;
                // This setting is process-wide and affects every later HttpWebRequest in the app,
                // not just this one.
                ServicePointManager.DefaultConnectionLimit = 200;  //这句可以解决并发连接问题

                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Method = "POST";
                request.KeepAlive = true;

                request.Credentials = CredentialCache.DefaultCredentials;

                // Opening the request stream fixes the headers set above; later header changes
                // would throw.
                Stream requestStream = request.GetRequestStream();

                string keyHeaderTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

                #region 请求头
                //请求头
                foreach (string key in nameValueCollection.Keys)
                {
                    // Each form field is preceded by a boundary that starts with CRLF. The last
                    // field is ended by a CRLF, and the file part then adds its own boundary.
                    requestStream.Write(beginData, 0, beginData.Length);
                    string keyHeader = string.Format(keyHeaderTemplate, key, nameValueCollection[key]);
                    byte[] keyHeaderBytes = System.Text.Encoding.UTF8.GetBytes(keyHeader);
                    requestStream.Write(keyHeaderBytes, 0, keyHeaderBytes.Length);
                }

                // Ends the last text field, so the file part's leading "--boundary" starts on a
                // fresh line.
                requestStream.Write(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, 2);

                #endregion

                #region 上传文件

                // The file parts open with a boundary that has no leading CRLF, because the
                // previous part already ended with one; the closing boundary adds the trailing
                // "--" that ends the body.
                byte[] startingBounds = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "\r\n");
                byte[] endingBounds = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                byte[] newLineBounds = System.Text.Encoding.UTF8.GetBytes("\r\n");

                // The package goes under the form name "file", with the slot's file name as
                // filename.
                string fileHeader = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", "file", info_AssetBundle.assetBundleName);
                byte[] fileHeaderBounds = System.Text.Encoding.UTF8.GetBytes(fileHeader);
                requestStream.Write(startingBounds, 0, startingBounds.Length);
                requestStream.Write(fileHeaderBounds, 0, fileHeaderBounds.Length);

                // Streams the package in 100 KB (102,400-byte) chunks so a large bundle is never
                // held in memory all at once.
                byte[] buffer = new byte[1024 * 100];
                int bytesRead = 0;

                using (FileStream fs = new FileStream(info_AssetBundle.assetBundleSourceFilePath, FileMode.Open, FileAccess.Read))
                {
                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        requestStream.Write(buffer, 0, bytesRead);
                    }
                    fs.Close();
                    fs.Dispose();
                }
                // Separates the package bytes from the thumbnail part's boundary.
                requestStream.Write(newLineBounds, 0, newLineBounds.Length);



                // The thumbnail part reuses the same header shape under the form name "thumbnail"
                // and the shared PNG name.
                fileHeader = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", "thumbnail", info_AssetBundle.thumbnailName);
                fileHeaderBounds = System.Text.Encoding.UTF8.GetBytes(fileHeader);
                requestStream.Write(startingBounds, 0, startingBounds.Length);
                requestStream.Write(fileHeaderBounds, 0, fileHeaderBounds.Length);
                // The shared thumbnail bytes are written in one call, since they are already in
                // memory.
                requestStream.WriteArray(info_AssetBundle.thumbnailData);


                // The closing boundary must come last; the server needs it to know the body is
                // complete.
                requestStream.Write(endingBounds, 0, endingBounds.Length);


                #endregion

                // Blocks the pool thread until the server replies; a non-success HTTP status
                // throws and drops into the catch, which leaves the result empty.
                webResponse = request.GetResponse();

                Debugger.Log("HttpUpload  AssetBundleFile  end  ! result:" + (webResponse?.ToString()));
                StreamReader responseReader = new StreamReader(webResponse.GetResponseStream());
                // The whole reply is returned as text; the caller inspects it for status codes
                // itself.
                result = responseReader.ReadToEnd();
                responseReader.Close();
                responseReader.Dispose();
                //请求关闭
                requestStream.Close();
                requestStream.Dispose();


                Debugger.Log("HttpUpload  AssetBundleFile  end  ! result:" + result);

            }
            catch (Exception e)
            {
                Debugger.Log("HttpUpload  AssetBundleFile  error  ! error:" + e.ToString());
                // Only the response is closed here; the result stays whatever it held, which is
                // empty unless the failure came after it was read.
                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse = null;
                }
            }
            finally
            {
                // Drops the request reference and forces a collection, so buffers from a large
                // upload are reclaimed before the next slot starts.
                request = null;
                GC.Collect();
            }
            // The caller receives an empty string for every failure path, which always fails its
            // status check.
            return result;
        });
    }
}
