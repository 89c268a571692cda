/*
 * Lets the user upload an FBX model with a thumbnail, either as plain material or as a product
 * with a price and an optional discount. Open picks a per-user cache folder for the file type,
 * locks the local player, and stores the caller's callback. Update recomputes the discounted price
 * each frame and enables the upload button once the required fields are filled. The upload handler
 * saves and re-reads the thumbnail as PNG, test-loads the model through TriLib, then posts a
 * multipart form on a background thread and reads the JSON status. OnDisable puts every field and
 * panel back to its initial state for the next Open.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TriLibCore;
using TriLibCore.Utils;
using UnityEngine;
using UnityEngine.UI;


public class UploadModel3DPanel_Stuff_Furniture : MS.UIBase
{
    /// <summary>
    /// Created fresh in Open and filled during upload with the thumbnail bytes, source path and
    /// generated names; the background upload reads it, and OnDisable clears it.
    /// </summary>
    private UploadFileInfo_Model uploadFileInfo_Model;

    /// <summary>
    /// 产品相关的组件
    /// </summary>
    public Toggle toggleIsProduct;
    public InputField inpuProductPrice;
    public InputField inpuProductName;
    public InputField inpuDiscount;
    public Toggle toggleVirtualGoods;
    public Text actualPrice;
    public Toggle ToggleDiscount;
    public GameObject ProductInfoObj;
    public GameObject DiscountInfoObj;


    /// <summary>
    /// 操作界面
    /// </summary>
    public GameObject OperationPanel;


    /// <summary>
    /// 上传中
    /// </summary>
    public GameObject UploadingPanel;

    /// <summary>
    /// 上传失败
    /// </summary>
    public GameObject UploadinFailedPanel;

    /// <summary>
    /// 上传成功
    /// </summary>
    public GameObject UploadinSucessPanel;

    //操作相关按钮
    public Button btnClose;
    public InputField fileNameInput;
    public RawImage thumbnailImage;
    public Button thumbnailBtn;
    public InputField modelDescribe;
    public InputField filePathInput;
    public Button filePathBtn;
    public Button btnUpload;
    public Button failedOkBtn;
    public Button successOkBtn;
    public Text errorDescription;
    /// <summary>
    /// Set from Open's second argument and invoked with (2, "") only when the user confirms the
    /// success panel; OnDisable clears it so a later opening cannot fire an old callback.
    /// </summary>
    public Action<int,string> Upload3DModelSuccessEvent;


    /// <summary>
    /// Chosen in Open from the file type; the exported thumbnail and the copied model are written
    /// here and deleted again on failure. A file type outside the three handled cases keeps the
    /// previous value, which is empty on the first opening.
    /// </summary>
    private string userCacheDataPath = string.Empty;

    //下拉菜单
    public Dropdown dropdownModelTypes;

    /// <summary>
    /// Last accepted discount on a 0–10 scale, where 9 means paying 90% of the price; Update falls
    /// back to it whenever the field is empty or out of range.
    /// </summary>
    private double discountValue=9;

    /// <summary>
    /// Listeners are bound once here rather than in Open, so reopening the panel does not add them
    /// twice.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //操作相关按钮事件绑定
        btnClose.onClick.AddListener(Close);
        filePathBtn.onClick.AddListener(OnClickfilePathBtn);
        thumbnailBtn.onClick.AddListener(OnClickthumbnailBtn);
        btnUpload.onClick.AddListener(OnClickbtnUpload);
        failedOkBtn.onClick.AddListener(OnClickfailedOkBtn);
        successOkBtn.onClick.AddListener(OnClicksuccessOkBtn);
        // Turning product mode on shows the discount block again only if the discount toggle was
        // already on; turning it off hides the block but leaves the toggle as it was.
        toggleIsProduct.onValueChanged.AddListener((b) =>
        {
            if (b)
            {
                if (ToggleDiscount.isOn)
                {
                    DiscountInfoObj.SetActive(true);
                }
                
            }
            else
            {
                DiscountInfoObj.SetActive(false);
            }
        });
        inpuDiscount.text = discountValue.ToString();
        // Options are added in the order the server list returns them, and the upload sends the
        // selected index rather than the name, so that order must stay stable.
        if (dropdownModelTypes != null)
        {
            dropdownModelTypes.ClearOptions();
            List<string> modelTypes = new List<string>();
            foreach (CustomModelTypes item in ServerResRequester.GetCustomModelTypes())
            {
                modelTypes.Add(item.name);
            }
            dropdownModelTypes.AddOptions(modelTypes);
        }
    }

    /// <summary>
    /// Destroys the runtime thumbnail texture before dropping the reference, then resets inputs,
    /// toggles and panels so the next Open starts from an empty form with the upload button
    /// disabled.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        Upload3DModelSuccessEvent = null;
        uploadFileInfo_Model = null;
        if (thumbnailImage.texture != null)
        {
            Destroy(thumbnailImage.texture);
            thumbnailImage.texture = null;
        }

        //重置成初始值
        fileNameInput.text = string.Empty;
        modelDescribe.text = string.Empty; 
        filePathInput.text = string.Empty;
        toggleIsProduct.isOn = false;
        toggleVirtualGoods.isOn = true;
        ToggleDiscount.isOn = false;
        inpuProductName.text = string.Empty;
        inpuProductPrice.text = string.Empty;
        discountValue = 9;
        inpuDiscount.text = discountValue.ToString();
        actualPrice.text = string.Empty;
        btnUpload.interactable = false;
        ProductInfoObj.SetActive(false);
        DiscountInfoObj.SetActive(false);
        OperationPanel.SetActive(true);
        UploadingPanel.SetActive(false);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);
    }

    /// <summary>
    /// Runs every frame and has three tiers of required fields: plain material needs a thumbnail,
    /// name and model path; product mode adds price and product name; discount mode also needs
    /// discount text.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (toggleIsProduct.isOn)
        {
            if (ToggleDiscount.isOn)
            {
                // An emptied discount field is refilled at once, so it can never stay blank while
                // discount mode is on.
                if (inpuDiscount.text==string.Empty)
                {
                    inpuDiscount.text = discountValue.ToString();
                }
                //设置折扣
                double discount = 0;
                // Text that does not parse stays as typed and leaves discountValue unchanged. A
                // number outside the open range 0–10 is replaced by the last valid value, so
                // typing 12 or 0 turns back into 9 by default.
                var conversion = double.TryParse(inpuDiscount.text, out discount);
                if (conversion)
                {
                    if (discount < 10 && discount > 0)
                    {
                        discountValue = discount;
                    }
                    else
                    {
                        inpuDiscount.text = discountValue.ToString();
                    }
                }

                if (inpuProductPrice.text == string.Empty)
                {
                    actualPrice.text = string.Empty;
                }
                else
                {
                    double productPrice = 0;
                    var conversionRes = double.TryParse(inpuProductPrice.text, out productPrice);
                    if (conversionRes)
                    {
                        // Actual price is price × discount / 10; for example, 100 at discount 8
                        // shows 80, and at the default 9 it shows 90. It uses discountValue, so
                        // unparsable discount text still prices with the last valid discount.
                        actualPrice.text = (productPrice * (discountValue/10)).ToString();
                    }
                    else
                    {
                        actualPrice.text = string.Empty;
                    }
                }      
                if (thumbnailImage.texture != null && fileNameInput.text != string.Empty
                    && filePathInput.text != string.Empty
                    && inpuProductPrice.text != string.Empty
                    && inpuProductName.text != string.Empty && inpuDiscount.text!= string.Empty)
                {
                    btnUpload.interactable = true;
                }
                else
                {
                    btnUpload.interactable = false;
                }
                return;
            }
            // Product mode without a discount needs the price and product name but not the
            // discount field.
            if (thumbnailImage.texture != null && fileNameInput.text != string.Empty
                    && filePathInput.text != string.Empty
                    && inpuProductPrice.text != string.Empty
                    && inpuProductName.text != string.Empty)
            {
                btnUpload.interactable = true;
            }
            else
            {
                btnUpload.interactable = false;
            }
            return;
        }
        // Plain material upload only needs the thumbnail, the display name and the model path.
        if (thumbnailImage.texture != null && fileNameInput.text != string.Empty
           && filePathInput.text != string.Empty)
        {
            btnUpload.interactable = true;
        }
        else
        {
            btnUpload.interactable = false;
        }
    }

    /// <summary>
    /// Expects args[0] to be a FileType and args[1] an Action&lt;int,string&gt;, and casts both
    /// without checks, so callers must pass them in that order.
    /// </summary>
    public override void Open(params object[] args)
    {

        FileType fileType = (FileType)args[0];
        Debugger.Log("初始化上传界面");
        OperationPanel.SetActive(true);
        UploadingPanel.SetActive(false);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);
        uploadFileInfo_Model=new UploadFileInfo_Model();
        uploadFileInfo_Model.fileType = fileType;
        // Each handled type gets its own subfolder under the user's cache path; the folder must
        // exist before the upload exports the thumbnail into it.
        switch (uploadFileInfo_Model.fileType)
        {
            case FileType.Model3D_Stuff:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId+ "/Model3D_Stuff";
                break;
            case FileType.Model3D_Furniture:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Furniture";
                break;
            case FileType.Model3D_Chair:
                userCacheDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Chair";
                break;
            default:
                break;
        }
        if (!Directory.Exists(userCacheDataPath))
        {
            Directory.CreateDirectory(userCacheDataPath);
        }

        //锁定玩家位置
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        Transform mirrorPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (mirrorPlayer != null && mirrorPlayer.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer1 = mirrorPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer1.CmdSetOtherInteracBool(true);
            mirrorPlayer1.CmdSetCanCtrlUserBool(false);
        }


        Upload3DModelSuccessEvent = (Action<int, string>)args[1];
        base.Open(args);
    }

    /// <summary>
    /// Undoes exactly the locks that Open set, both locally and on the networked player, before the
    /// base close runs.
    /// </summary>
    public override void Close()
    {
        MS.AudioMgr.Ins.PlayClickAudio("Close");
        //解除锁定玩家位置
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform mirrorPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (mirrorPlayer != null && mirrorPlayer.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer1 = mirrorPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer1.CmdSetOtherInteracBool(false);
            mirrorPlayer1.CmdSetCanCtrlUserBool(true);
        }
        base.Close();
    }


    /// <summary>
    /// Returns to the form with everything the user entered kept, so they can retry after reading
    /// the error text, which is cleared here.
    /// </summary>
    private void OnClickfailedOkBtn()
    {
        UploadinFailedPanel.SetActive(false);
        OperationPanel.SetActive(true);
        errorDescription.text = string.Empty;
    }

    /// <summary>
    /// The callback runs before Close, and Close triggers OnDisable, which clears the callback
    /// afterwards.
    /// </summary>
    private void OnClicksuccessOkBtn()
    {
        Upload3DModelSuccessEvent?.Invoke(2,"");
        UploadinSucessPanel.SetActive(false);
        Close();
    }

    /// <summary>
    /// The picked image is loaded at the pixel size of the RawImage's rect. The old texture is
    /// destroyed only after the new one loads, so a failed load keeps the previous thumbnail.
    /// </summary>
    private void OnClickthumbnailBtn()
    {
        string[] support ={
            "jpg;*.png;*.jpeg"

         };
        string FilePath = Elvinix_FileBrowserManager.SelectSingleFile("选择3D模型的缩略图", support);
        if (!string.IsNullOrEmpty(FilePath))
        {
            Texture2D texture2D = null;
            var rs = ToolMgr.Ins.LoadTextureWithFillToPNG(FilePath, out texture2D, (int)thumbnailImage.rectTransform.rect.width, (int)thumbnailImage.rectTransform.rect.height, default);
            if (rs)
            {
                if (thumbnailImage.texture != null)
                {
                    Destroy(thumbnailImage.texture);
                    thumbnailImage.texture = null;
                }
                thumbnailImage.texture = texture2D;
            }
        }
    }

    /// <summary>
    /// Always replaces the model path. The display name is filled from the file name only when it
    /// is blank, and the product name only when it is empty, so a path ending in chair.fbx yields
    /// "chair" for both.
    /// </summary>
    private void OnClickfilePathBtn()
    {
        string[] support = {
           "fbx;"

        };
        string FilePath = Elvinix_FileBrowserManager.SelectSingleFile("选择3D模型文件", support);
        if (!string.IsNullOrEmpty(FilePath))
        {
            if (fileNameInput.text.Trim() == string.Empty)
            {
                //尝试设置模型文件名
                fileNameInput.text = Path.GetFileNameWithoutExtension(FilePath);
                if (inpuProductName.text==string.Empty&&fileNameInput.text!=string.Empty)
                {
                    inpuProductName.text = fileNameInput.text;
                }
            }
            filePathInput.text = FilePath;
        }
    }

    /// <summary>
    /// LoadingModel is polled by the upload's wait loop, and LoadModelFromDiskResult holds the
    /// outcome once one of the loader callbacks clears LoadingModel.
    /// </summary>
    private bool LoadingModel = false;
    private bool LoadModelFromDiskResult = false;

    /// <summary>
    /// Moves the loaded root to a height of 1000 and scales it to zero so the test load never shows
    /// in the scene; it does not end the wait, because the material callbacks do that.
    /// </summary>
    private void LoadModelComplete(AssetLoaderContext assetLoaderContext)
    {
        Vector3 pos = new Vector3(0, 1000f, 0);//把3D模型缩放到0，隐藏掉，防止框架bug导致其他模型受影响，模型加载界面。
        assetLoaderContext.RootGameObject.transform.position = pos;
        assetLoaderContext.RootGameObject.transform.localScale = Vector3.zero;
        Debugger.Log("加载模型完成：" +DateTime.Now.ToString());
    }
    /// <summary>
    /// Ends the wait loop in OnClickbtnUpload with success; the model counts as valid only once its
    /// materials have loaded too.
    /// </summary>
    private void LoadModelWithMaterialComplete(AssetLoaderContext assetLoaderContext)
    {
        LoadingModel = false;
        LoadModelFromDiskResult = true;
    }

    /// <summary>
    /// Ends the wait loop with failure and puts the loader's inner exception message into the
    /// failure panel's text.
    /// </summary>
    private void LoadModelWithMaterialError(IContextualizedError error)
    {
        LoadingModel = false;
        LoadModelFromDiskResult = false;
        errorDescription.text = "This model cannot be uploaded:" + error.GetInnerException().Message;
    }

    /// <summary>
    /// Switches to the uploading panel and then runs four steps in order: export the thumbnail,
    /// read its bytes, test-load the model, and post the form. Each failing step shows the failure
    /// panel and removes the files written so far.
    /// </summary>
    private async void OnClickbtnUpload()
    {
        MS.AudioMgr.Ins.PlayClickAudio("Click");
        OperationPanel.SetActive(false);
        UploadingPanel.SetActive(true);
        UploadinFailedPanel.SetActive(false);
        UploadinSucessPanel.SetActive(false);

        //保存缩略图
        var now = DateTime.Now;
        // Builds an ID of the form year-month-day-hour-minute-second_userId_ followed by the first
        // 12 hex digits of a new GUID with its dashes removed. The thumbnail and model names share
        // this ID and differ only in extension.
        string assetID = string.Format("{0}-{1}-{2}-{3}-{4}-{5}_{6}_{7}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, GameStart.CurrentUserId, Guid.NewGuid().ToString().Replace("-", "").Substring(0, 12));
        string thumbnailPath = userCacheDataPath + "/" + assetID + ".png";
        // Texture data is written out as PNG into the cache folder, and any partly written file is
        // removed if the export fails.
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

        //加载缩略图
        if (!ToolMgr.Ins.LoadTextureByte(thumbnailPath, out uploadFileInfo_Model.thumbnailData))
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


        //加载3D模型
        LoadingModel = true;
        var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();

        var assetLoaderContext = AssetLoader.LoadModelFromFile(filePathInput.text,
             LoadModelComplete,
             LoadModelWithMaterialComplete,
             null,
             LoadModelWithMaterialError,
             null, assetLoaderOptions);

        // Polls once a second on a pool thread while the UI stays responsive; the loop ends only
        // after a loader callback clears the flag, so it can take up to a second longer than the
        // load itself.
        await Task.Run(() =>
        {
            while (LoadingModel)
                Thread.Sleep(1000);
        });

        if (!LoadModelFromDiskResult)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);
            // The test-loaded object is destroyed on both branches; it exists only to prove the
            // file can be loaded.
            Destroy(assetLoaderContext.RootGameObject);
            if (File.Exists(thumbnailPath))
            {
                File.Delete(thumbnailPath);
            }
            return;
        }
        Destroy(assetLoaderContext.RootGameObject);
        uploadFileInfo_Model.modelSourceFilePath = filePathInput.text;
        // The server-side model name keeps the source extension, such as ID.fbx, while the
        // thumbnail is always ID.png.
        uploadFileInfo_Model.modelName = assetID + Path.GetExtension(filePathInput.text);
        uploadFileInfo_Model.thumbnailName = assetID + ".png";
        uploadFileInfo_Model.displayName = fileNameInput.text.Trim();

        try
        {
            // These fields are sent to both endpoints; modeltype is the dropdown index as text.
            NameValueCollection nameValueCollection = new NameValueCollection();

            nameValueCollection.Add("userId", GameStart.CurrentUserId);
            nameValueCollection.Add("sessionId", GameStart.SessionId);
            nameValueCollection.Add("name", uploadFileInfo_Model.displayName);
            nameValueCollection.Add("fileType", uploadFileInfo_Model.fileType.ToString());
            nameValueCollection.Add("description", modelDescribe.text);
            nameValueCollection.Add("url", string.Empty);
            nameValueCollection.Add("modeltype", dropdownModelTypes.value.ToString());
            string LinkStr = string.Empty;
            // Product mode posts to the product endpoint with extra fields. virtualProd is "0"
            // when the virtual toggle is on and "1" otherwise, and discount is sent as 0 when
            // discount mode is off.
            if (toggleIsProduct.isOn)
            {
                LinkStr = "https://www.worldhub.example/api/v1/game/product/save";
                nameValueCollection.Add("merchantUserId", GameStart.CurrentUserId);
                nameValueCollection.Add("productName", inpuProductName.text);
                nameValueCollection.Add("unitPrice", inpuProductPrice.text);
                nameValueCollection.Add("materialId", "0");
                string IsVirtualGoods = string.Empty;
                if (toggleVirtualGoods.isOn)
                {
                    IsVirtualGoods = "0";
                }
                else
                {
                    IsVirtualGoods = "1";
                }
                nameValueCollection.Add("virtualProd", IsVirtualGoods);
                double discountnum = 0;
                if (ToggleDiscount.isOn)
                {
                    discountnum = discountValue;
                }
                else
                {
                    discountnum=0;
                }
                nameValueCollection.Add("discount",discountnum.ToString());
            }
            else
            {
                LinkStr = "https://www.worldhub.example/api/v1/game/editor/material";
            }
            Debugger.Log("开始上传模型了！");
            // The result is an empty string when the model copy fails or the request throws, and
            // the status check below treats that as a failure.
            string result = await Upload3DModelFileToServer(LinkStr,nameValueCollection);
            Debugger.Log("上传模型结束了了！");
            // Matches the status by substring on the raw JSON. Text such as {"status":2001 also
            // contains {"status":200, so 2001 and the other listed codes have to be excluded
            // explicitly.
            if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001") && !result.Contains("{\"status\":1003")
                && !result.Contains("{\"status\":1004") && !result.Contains("{\"status\":1006"))
            {
                JObject jsonObj = JObject.Parse(result);
                Debugger.Log("AddModel jsonObj:" + jsonObj);
                if (jsonObj != null)
                {
                    string dataValue = jsonObj["data"].ToString();
                    Debugger.Log(" UploadModel3DPanel_Stuff_Furniture    dataValue=" + dataValue);
                    // Only a non-empty data value switches to the success panel.
                    if (!string.IsNullOrEmpty(dataValue))
                    {
                        UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);
                        OperationPanel.SetActive(false);
                        UploadingPanel.SetActive(false);
                        UploadinFailedPanel.SetActive(false);
                        UploadinSucessPanel.SetActive(true);
                        Debugger.Log("Upload 3DModel success");
                    }
                }
            }
            else
            {
                // Deletes the exported thumbnail and the model copy that the background upload
                // made in the cache folder.
                OperationPanel.SetActive(false);
                UploadingPanel.SetActive(false);
                UploadinFailedPanel.SetActive(true);
                UploadinSucessPanel.SetActive(false);
                File.Delete(thumbnailPath);
                File.Delete(userCacheDataPath + "/" + uploadFileInfo_Model.modelName);
                Debugger.Log("Upload 3DModel Failed：" + result);
            }
        }
        catch (Exception ex)
        {
            OperationPanel.SetActive(false);
            UploadingPanel.SetActive(false);
            UploadinFailedPanel.SetActive(true);
            UploadinSucessPanel.SetActive(false);
            File.Delete(thumbnailPath);
            File.Delete(userCacheDataPath + "/" + uploadFileInfo_Model.modelName);
            Debugger.Log("Save3DModel  error ! error:" + ex.ToString());
        }
    }

    //上传3d模型相关的文件到网址
    private Task<string> Upload3DModelFileToServer(string url, NameValueCollection nameValueCollection)
    {
        // Builds a multipart/form-data POST by hand on a pool thread: text fields first, then the
        // model file, then the thumbnail, and returns the response body as text.
        Debugger.Log("正式开始上传模型了！");
        WebResponse response = null;
        Stream stream;
        HttpWebRequest request = null;
        StreamReader sr;
        string result = "";
        return System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                // Copies the source model into the cache folder under the generated name; if the
                // copy fails, the method returns the still-empty result without sending anything.
                if (!FileHelper.CopyFileWithFile(uploadFileInfo_Model.modelSourceFilePath, userCacheDataPath + "/" + uploadFileInfo_Model.modelName))
                {
                    request = null;
                    return result;
                }
                // The boundary comes from the current tick count in hex, so it changes with each
                // request.
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                byte[] beginBoundary = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                request = (HttpWebRequest)WebRequest.Create(url);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Method = "POST";
                request.KeepAlive = true;
                request.Credentials = CredentialCache.DefaultCredentials;
                // The timeout is in milliseconds, so 600000 allows ten minutes for large models.
                request.Timeout = 600000;

                stream = request.GetRequestStream();

                string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

                //写入字符串的key
                foreach (string key in nameValueCollection.Keys)
                {
                    // Each text part starts with CRLF, dashes and boundary; a value has no
                    // trailing CRLF because the next part's boundary bytes begin with one.
                    stream.Write(beginBoundary, 0, beginBoundary.Length);
                    string formitem = string.Format(formdataTemplate, key, nameValueCollection[key]);
                    byte[] formitembytes = Encoding.UTF8.GetBytes(formitem);
                    stream.Write(formitembytes, 0, formitembytes.Length);
                }

                // This CRLF closes the last text value, because the file part's boundary line that
                // follows has no leading CRLF.
                stream.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
                //写入文件
                var boundarybytes = Encoding.UTF8.GetBytes("--" + boundary + "\r\n");
                var endbytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                var endrn = Encoding.UTF8.GetBytes("\r\n");
                string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";

                //写入模型文件
                var formitem_model = string.Format(headerTemplate, "file", uploadFileInfo_Model.modelName);
                var formitembytes_model = Encoding.UTF8.GetBytes(formitem_model);
                stream.Write(boundarybytes, 0, boundarybytes.Length);
                stream.Write(formitembytes_model, 0, formitembytes_model.Length);

                int howmanybytes;
                byte[] modelBuffer = new byte[1024];
                FileStream fs_model = new FileStream(uploadFileInfo_Model.modelSourceFilePath, FileMode.Open, FileAccess.Read);
                // The model is copied in 1024-byte chunks until Read returns 0 at end of file.
                while ((howmanybytes = fs_model.Read(modelBuffer, 0, modelBuffer.Length)) != 0)
                    stream.Write(modelBuffer, 0, howmanybytes);
                fs_model.Close();
                // This CRLF ends the model bytes before the thumbnail's boundary line.
                stream.Write(endrn, 0, endrn.Length);
                //写入缩略图
                var formitem_thumbnail = string.Format(headerTemplate, "thumbnail", uploadFileInfo_Model.thumbnailName);
                var formitembytes_thumbnail = Encoding.UTF8.GetBytes(formitem_thumbnail);
                stream.Write(boundarybytes, 0, boundarybytes.Length);
                stream.Write(formitembytes_thumbnail, 0, formitembytes_thumbnail.Length);
                stream.WriteArray(uploadFileInfo_Model.thumbnailData);

                // The closing boundary ends in two dashes, which marks the last part of the body.
                stream.Write(endbytes, 0, endbytes.Length);
                // GetResponse sends the request and blocks this pool thread until the server
                // answers; the whole body is then read as a single string.
                response = request.GetResponse();
                Debugger.Log("HttpUpload  3DModelFile  end  ! result:" + response);
                sr = new StreamReader(response.GetResponseStream());
                result = sr.ReadToEnd();
                Debugger.Log("HttpUpload  3DModelFile  end  ! result:" + result);
            }
            catch (Exception ex)
            {
                // Any exception is only logged here, so the caller gets an empty result and shows
                // the failure panel.
                Debugger.Log("HttpUpload  3DModelFile  error  ! error:" + ex.ToString());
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
        });
    }
}
