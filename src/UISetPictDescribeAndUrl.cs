/*
 * Collects a description, a URL and optional product details for a file already stored in
 * LocalData.uploadFileInfo, uploads it and adds the item returned by the server to whichever
 * content list panel is open. OnEnable clears the form, shows a preview scaled against
 * uploadPictMaxLength and locks player control, both locally and through the local MirrorPlayer's
 * commands. OnDisable and a successful upload unlock it again. The upload button takes one of two
 * paths: a product upload through UploadProductMaterial, with name, price, virtual flag and
 * discount, or a plain upload through UploadMaterial. Edits to the price or discount recompute the
 * shown actual price.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Net;
using MS;

/// <summary>
/// 上传图片页面
/// </summary>
public class UISetPictDescribeAndUrl : UIBase {
    public Button btnClose;
    public Image imgUploadedPict;
    public InputField inputDescribe;
    public InputField inputUrl;
    public Button btnUpload;
    public InputField inpuProductPrice;
    public Toggle toggleIsProduct;
    public InputField inpuProductName;
    public InputField inpuDiscount;
    public Toggle toggleVirtualGoods;
    public Text actualPrice;
    public Toggle ToggleDiscount;
    /// <summary>
    /// Bound passed with the preview texture to ToolMgr.SetRelativeLength, whose two returned
    /// values become the preview's width and height.
    /// </summary>
    private float uploadPictMaxLength = 150;

    /// <summary>
    /// Discount sent with a product upload. It is overwritten when the discount field is parsed,
    /// set to 0 when the discount toggle is off, and also rewritten by the price and discount edit
    /// listeners.
    /// </summary>
    double discountValue = 5;
    protected override void Awake() {
        base.Awake();
        //关闭修改上传界面的描述信息和url
        btnClose.onClick.AddListener(()=> {
            // Closing hides any wait hint first, so the hint does not stay on screen after the
            // panel is gone.
            AudioMgr.Ins.PlayClickAudio("Close");
            //关闭等待提示
            if(UIMgr.Ins.GetUI<UIOperateWaitHint>() != null) {

                UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            }
            Close();
            } 
            );

        //上传图片信息、描述信息和url，并根据返回的文件信息在界面中创建条目
        btnUpload.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Every failure inside, including parse errors, missing JSON keys and the rethrown
            // server response, lands in the catch at the end. That catch shows a failure tip and
            // leaves the panel open.
            try {
                //存储上传到服务器的文件信息
                if (toggleIsProduct.isOn) {

                    string virtualProd = null;
                    string str_PrivateProductName = inpuProductName.text;
                    string str_PrivateProductPrice = inpuProductPrice.text;

                    // Validation happens before any request is built. Missing name or price
                    // returns early with a tip and the panel stays open.
                    if (string.IsNullOrEmpty(str_PrivateProductName) || string.IsNullOrEmpty(str_PrivateProductPrice)) {

                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The product price or product name cannot be empty !");
                            return;
                        }


                    // LocalData.uploadFileInfo must already hold the chosen file, thumbnail path,
                    // type and texture before this button is pressed.
                    UploadFileInfo uploadFileInfo = LocalData.uploadFileInfo;
                    NameValueCollection collection = new NameValueCollection();

                    Debugger.Log("UISetPictDescribeAndUrl ! uploadFileInfo.fileType:" + uploadFileInfo.fileType);
                    Debugger.Log("UISetPictDescribeAndUrl ! uploadFileInfo.openFileName.file:" + uploadFileInfo.openFileName.file);
                    Debugger.Log("UISetPictDescribeAndUrl ! name:" + uploadFileInfo.openFileName.file);
                    Debugger.Log("UISetPictDescribeAndUrl !   productPrice:" + str_PrivateProductPrice);

                    // For a product upload the current user is sent both as merchant and as owner.
                    collection.Add("merchantUserId", GameStart.CurrentUserId);
                    collection.Add("userId", GameStart.CurrentUserId);
                    collection.Add("sessionId", GameStart.SessionId);
                    collection.Add("name", uploadFileInfo.openFileName.file);
                    collection.Add("fileType", uploadFileInfo.fileType.ToString());

                    string description = inputDescribe.text;
                    string url = inputUrl.text;

                    //画像存储
                    collection.Add("description", description);
                    collection.Add("url", url);
                    collection.Add("productName", str_PrivateProductName);
                    collection.Add("unitPrice", str_PrivateProductPrice);
                    // Sent as "0" because a new product has no material id yet. The server's
                    // materialId in the response is used from then on.
                    collection.Add("materialId", "0");

                    //虚拟商品 
                    if (toggleVirtualGoods.isOn) {

                            //虚拟商品默认0   实物商品1
                            virtualProd = "0";
                            Debugger.Log("Virtual Goods virtualProd=0 ");

                        } else {

                            virtualProd = "1";
                            Debugger.Log("VirtualGoods virtualProd=1");

                        }

                    collection.Add("virtualProd", virtualProd);
                    //折扣
                    if (ToggleDiscount.isOn) {


                            try { 
                            // Text that is empty or only spaces is treated as missing. Non-numeric
                            // text makes Double.Parse throw into the inner catch. Both cases show
                            // a tip and abort the upload.
                            if (!string.IsNullOrEmpty(inpuDiscount.text.Trim())) {
                                    discountValue = Double.Parse(inpuDiscount.text.Trim());

                                } else {

                                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Discount info  error !");
                                    return;
                                }

                            } catch (Exception ex) {
                                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Input info  error !");
                                Debugger.Log("Discount error! er::" + ex.ToString());
                                return;
                            }
                            
                             Debugger.Log("discount  discountValue： " + discountValue.ToString());

                         

                     } else {
    
                            // With the discount toggle off, 0 is sent whatever the discount field
                            // holds.
                            discountValue = 0;                     

                     }


                    collection.Add("discount", discountValue.ToString());




                    // Local copy of the item used to build the list entry; id, seo and unitPrice are
                    // replaced with the server's values after a successful upload.
                    FileData fileData = new FileData();
                    // ulong.Parse throws if the current user id is not numeric, which aborts the
                    // upload through the outer catch.
                    fileData.userId = ulong.Parse(GameStart.CurrentUserId);
                    fileData.name = uploadFileInfo.openFileName.file;
                    fileData.fileType = uploadFileInfo.fileType.ToString();
                    fileData.description = description;
                    fileData.url = url;
                    fileData.unitPrice = str_PrivateProductPrice;
                    //上传图片缩略图并返回结果
                    string result = ToolMgr.Ins.UploadProductMaterial(uploadFileInfo.openFileName.file, uploadFileInfo.thumbnailPath, collection);
                    // The success test is substring-based. The 2001 exclusion is needed because
                    // text containing "status":2001 also contains the "status":200 prefix and
                    // would otherwise pass. Codes 1003, 1004 and 1006 are rejected the same way.
                    // Any other text goes to the else branch and is rethrown.
                    if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001") && !result.Contains("{\"status\":1003"
                        ) && !result.Contains("{\"status\":1004") && !result.Contains("{\"status\":1006")) {
                        JObject jsonObj = JObject.Parse(result);
                        Debugger.Log("AddPicture jsonObj:" + jsonObj);
                        if (jsonObj != null) {
                            // A response without a data key makes this indexer return null, and
                            // the ToString call then throws into the outer catch.
                            string dataValue = jsonObj["data"].ToString();

                            Debugger.Log(" UISetPictDescribeAndUrl    dataValue===" + dataValue);

                            // Only these three upload types build a list entry on the product
                            // path. Any other type still reaches the success tip without adding
                            // anything.
                            if (uploadFileInfo.uploadFileType == UploadFileType.Default || uploadFileInfo.uploadFileType == UploadFileType.ObjectPict || uploadFileInfo.uploadFileType == UploadFileType.CustomImg) {
                                UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);

                                SpaceProduct model = new SpaceProduct();
                                // The product model uses materialId for both id and materialId.
                                // uploadFileData.id is overwritten with the same value, so the
                                // list entry and the dictionary key agree.
                                model.id = int.Parse(uploadFileData.materialId);
                                model.unitPrice = uploadFileData.unitPrice;
                                model.materialId= int.Parse(uploadFileData.materialId);
                                model.creatorId = int.Parse(GameStart.CurrentUserId);
                                uploadFileData.id = uploadFileData.materialId;

                                Debugger.Log("  UploadProductMaterial model.id :" + model.id);
                                Debugger.Log("  UploadProductMaterial model.materialId :" + model.materialId);
                            // The data text is parsed a second time to read uuid, description and
                            // seo directly. Any of those keys being absent throws into the outer
                            // catch.
                            JObject jsonData = JObject.Parse(dataValue);
                              model.uuid = jsonData["uuid"].ToString();
                                model.desc = jsonData["description"].ToString();
                                model.seo = jsonData["seo"].ToString();

                                Debugger.Log("  UploadProductMaterial SpaceProduct :" + model.ToString());

                                Debugger.Log("  UploadProductMaterial  Constant.productDict.ContainsKey(model.id.ToString())"
                                 + (!Constant.productDict.ContainsKey(model.id.ToString())).ToString());

                                // productDict is keyed by the material id as a string. An existing
                                // entry with that key is kept unchanged and the new model is
                                // dropped.
                                if (!Constant.productDict.ContainsKey(model.id.ToString())) {
                                    Constant.productDict.Add((model.materialId).ToString(), model);
                                    Debugger.Log("  UploadProductMaterial end ! Constant.productDict.Add modle !");
                                


                                } else {
                                        Debugger.Log("  UploadProductMaterial end ! !Constant.productDict  exist   modle !");
                            }
                                // Server values replace the locally filled id, seo and unitPrice,
                                // so the list item shows what the server stored.
                                fileData.id = uploadFileData.id;
                                fileData.seo = uploadFileData.seo;
                                fileData.unitPrice = uploadFileData.unitPrice;



                                Debugger.Log("Upload picture success");
                                Debugger.Log(" UISetPictDescribeAndUrl    uploadFileData.seo:" + uploadFileData.seo 
                                    + "  uploadFileData.productPrice:" + uploadFileData.unitPrice);
                                Debugger.Log(" UISetPictDescribeAndUrl    fileData.seo:" + fileData.seo + "  fileData.productPrice:" + fileData.unitPrice);

                                //画像上传成功，将文件的信息在UISetSpaceInfo的发布空间的文件列表中进行创建
                                if (uploadFileInfo.uploadFileType == UploadFileType.Default || uploadFileInfo.uploadFileType == UploadFileType.ObjectPict) {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null 
                                        && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.gameObject.activeSelf) {
                                            UIMgr.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.CreateUIArtItem(uploadFileInfo.fileType, fileData, uploadFileData.id, uploadFileInfo.texture2D);

                                    } 

                                    if(UIMgr.Ins.GetUI<UIObjectModule>() != null 
                                        && UIMgr.Ins.GetUI<UIObjectModule>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UIObjectModule>().uIObjectPictContent.gameObject.activeSelf) {
                                            UIMgr.Ins.GetUI<UIObjectModule>().uIObjectPictContent.CreateUIObjectItem(uploadFileInfo.fileType, fileData, uploadFileData.id, uploadFileInfo.texture2D);

                                    }

                                }

                                // Custom images go only to the UIAddCustomImg content list, again
                                // only while that panel and its content are active.
                                if (uploadFileInfo.uploadFileType == UploadFileType.CustomImg) {
                                    if (UIMgr.Ins.GetUI<UIAddCustomImg>() != null && UIMgr.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.gameObject.activeSelf) {
                                            UIMgr.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.CreateUICustomImgItem(uploadFileInfo.fileType,  fileData, uploadFileData.id, uploadFileInfo.texture2D);
                                   }
                                }
                     }
                    }
                } else {
                        Debugger.Log(result);
                        // Rethrowing sends a rejected response to the outer catch, which logs it
                        // and shows the failure tip.
                        throw new Exception(result);
                }


                } else {//非商品上传

                    // The plain upload differs from the product path in several ways. It sends no
                    // merchant or product fields, records fileTitle as fileName, calls
                    // UploadMaterial, also accepts the Art upload type, and skips list creation
                    // when data is empty.
                    UploadFileInfo uploadFileInfo = LocalData.uploadFileInfo;
                    NameValueCollection collection = new NameValueCollection();
                    collection.Add("userId", GameStart.CurrentUserId);
                    collection.Add("sessionId", GameStart.SessionId);
                    collection.Add("name", uploadFileInfo.openFileName.file);
                    collection.Add("fileType", uploadFileInfo.fileType.ToString());

                    string description = inputDescribe.text;
                    string url = inputUrl.text;
                    // The price text only fills fileData.unitPrice locally. It is not added to the
                    // request, and after success it is replaced by the server's unitPrice.
                    string productPrice = inpuProductPrice.text;

                    Debugger.Log("UISetPictDescribeAndUrl ! toggle.isOn ：" + toggleIsProduct.isOn);

                    collection.Add("description", description);
                    collection.Add("url", url);

                   
        FileData fileData = new FileData();
          fileData.userId = ulong.Parse(GameStart.CurrentUserId);
                    fileData.name = uploadFileInfo.openFileName.file;
                    fileData.fileName = uploadFileInfo.openFileName.fileTitle;
                    fileData.fileType = uploadFileInfo.fileType.ToString();
                    fileData.description = description;
                    fileData.url = url;
                    fileData.unitPrice = productPrice;
                    //上传图片缩略图并返回结果
                    string result = ToolMgr.Ins.UploadMaterial(uploadFileInfo.openFileName.file, uploadFileInfo.thumbnailPath, collection);
                    // Uses the same substring success rule as the product path.
                    if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001") && !result.Contains("{\"status\":1003"
                        ) && !result.Contains("{\"status\":1004") && !result.Contains("{\"status\":1006")) {
                        JObject jsonObj = JObject.Parse(result);
                        Debugger.Log("AddPicture jsonObj:" + jsonObj);
                        if (jsonObj != null) {
                            string dataValue = jsonObj["data"].ToString();

                            Debugger.Log(" UISetPictDescribeAndUrl    dataValue===" + dataValue);
                            // An empty data value skips list creation, yet the upload still ends
                            // with the success tip.
                            if (!string.IsNullOrEmpty(dataValue)) {
                                UploadFileData uploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);

                                fileData.id = uploadFileData.id;
                                fileData.seo = uploadFileData.seo;
                                fileData.unitPrice = uploadFileData.unitPrice;

                                

                                Debugger.Log("Upload picture success");
                                Debugger.Log("uploadFileInfo.uploadFileType========" + uploadFileInfo.uploadFileType);
                                //画像上传成功，将文件的信息在UISetSpaceInfo的发布空间的文件列表中进行创建
                                if (uploadFileInfo.uploadFileType == UploadFileType.Default || uploadFileInfo.uploadFileType == UploadFileType.ObjectPict || uploadFileInfo.uploadFileType == UploadFileType.Art) {
                                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null 
                                        && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.gameObject.activeSelf) {
                                                UIMgr.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.CreateUIArtItem(uploadFileInfo.fileType, fileData, uploadFileData.id, uploadFileInfo.texture2D);

                                    }

                                    if(UIMgr.Ins.GetUI<UIObjectModule>() != null 
                                        && UIMgr.Ins.GetUI<UIObjectModule>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UIObjectModule>().uIObjectPictContent.gameObject.activeSelf) {
                                            UIMgr.Ins.GetUI<UIObjectModule>().uIObjectPictContent.CreateUIObjectItem(uploadFileInfo.fileType, fileData, uploadFileData.id, uploadFileInfo.texture2D);

                                    }

                                }

                                if (uploadFileInfo.uploadFileType == UploadFileType.CustomImg) {
                                    if (UIMgr.Ins.GetUI<UIAddCustomImg>() != null && UIMgr.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf &&
                                         UIMgr.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.gameObject.activeSelf) {
                                            UIMgr.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.CreateUICustomImgItem(uploadFileInfo.fileType,  fileData, uploadFileData.id, uploadFileInfo.texture2D);
                                   }
                                }
                            
                        }
                    }
                } else {
                        Debugger.Log(result);
                        throw new Exception(result);
                }


                }



            } catch (Exception er) {
                // On failure the wait hint is closed but player control stays locked. It is
                // restored when the panel is later closed and OnDisable runs.
                Debugger.Log("SavePicture  error ! error:" + er.ToString());
                UIMgr.Ins.Close(UIType.UIOperateWaitHint);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload image failed!");
                return;
            }
            Debugger.Log("SavePicture  end !");

            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload image completed!");


            // These lines undo the lock set in OnEnable before Close runs. OnDisable then repeats
            // the same reset.
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;

            Transform playerTf = PlayerRolesMaster.Ins.localPlayer;
                if(playerTf != null && playerTf.GetComponent<MirrorPlayer>() != null) {
                MirrorPlayer mirrorPlayer = playerTf.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }

            Close();
        });


        // The actual price is recomputed only while the discount toggle is on and both fields have
        // text. The discount is on a ten-point scale, so a discount of 8 on a price of 50 shows
        // $40.
        inpuDiscount.onValueChange.AddListener(a => {
            if (ToggleDiscount.isOn && !string.IsNullOrEmpty(inpuProductPrice.text) && !string.IsNullOrEmpty(inpuDiscount.text)) {

                double productPrice = double.Parse(inpuProductPrice.text);
                 discountValue = double.Parse(inpuDiscount.text);
                actualPrice.text = "$" + (discountValue * productPrice / 10).ToString();

            }
        });

        // Mirrors the discount listener, so the displayed price follows whichever field changes
        // last.
        inpuProductPrice.onValueChange.AddListener(a => {
            if (ToggleDiscount.isOn && !string.IsNullOrEmpty(inpuProductPrice.text) && !string.IsNullOrEmpty(inpuDiscount.text)) {

                double productPrice = double.Parse(inpuProductPrice.text);
                discountValue = double.Parse(inpuDiscount.text);
                actualPrice.text = "$" + (discountValue * productPrice / 10).ToString();

            }
        });



    }

    /// <summary>
    /// Each opening resets the form. The price input is hidden, the product toggle is off, the
    /// virtual goods toggle is on and the discount toggle is off.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        inputDescribe.text = "";
        inputUrl.text = "";
        inpuProductPrice.text = "";
        inpuProductPrice.gameObject.SetActive(false);
        inpuProductName.text = "";
        toggleIsProduct.isOn = false;
        inpuDiscount.text = "";
        actualPrice.text = "";
        toggleVirtualGoods.isOn = true;

        ToggleDiscount.isOn = false;
        // With no texture the method stops here, so the preview is not built and player control is
        // not locked.
        if (LocalData.uploadFileInfo.texture2D == null) {
            return;
        }
        byte[] data = LocalData.uploadFileInfo.fileBytes;
        int errorLength = 100;
        int errorWidth = 100;
        // The 100 by 100 size is only a starting size. LoadImage replaces the texture's size and
        // contents with the decoded fileBytes when decoding succeeds.
        Texture2D texturePic = new Texture2D(errorLength, errorWidth);
        ImageConversion.LoadImage(texturePic, data);

        // The sprite covers the whole decoded texture with a centred pivot.
        Sprite sprite = Sprite.Create(texturePic, new Rect(0.0f, 0.0f, texturePic.width, texturePic.height), new Vector2(0.5f, 0.5f));
        imgUploadedPict.sprite = sprite;

        Texture texture = imgUploadedPict.sprite.texture;
        int[] lengthAndWidths = ToolMgr.Ins.SetRelativeLength(uploadPictMaxLength, texture);
        // Index 0 is used as width and index 1 as height of the preview rect.
        imgUploadedPict.GetComponent<RectTransform>().sizeDelta = new Vector2(lengthAndWidths[0], lengthAndWidths[1]);

        // Locks local control and pushes the same two flags through the local player's
        // MirrorPlayer commands. This runs only when a local player with that component exists.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;


        Transform playerTf = PlayerRolesMaster.Ins.localPlayer;
        if(playerTf != null && playerTf.GetComponent<MirrorPlayer>() != null) {
            MirrorPlayer mirrorPlayer = playerTf.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }

    }

    /// <summary>
    /// Restores control whenever the panel is disabled, however it was closed.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;

        Transform playerTf = PlayerRolesMaster.Ins.localPlayer;
        if(playerTf != null && playerTf.GetComponent<MirrorPlayer>() != null) {
            MirrorPlayer mirrorPlayer = playerTf.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
    }



    /// <summary>
    /// Sends a GET with the current userId and sessionId in the query string, reads the body and
    /// logs how many entries the data array holds. Nothing is returned or stored.
    /// </summary>
    private void IsSettingPrice() {

        string serverBaseUrl = "https://www.shop-world.example/api/v1/game/merchant/policy/client/settingPrice";
        string serverUrl = $"{serverBaseUrl}?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";

        Debugger.Log("IsSettingPrice  serverUrl :" + serverBaseUrl);

        string result = "";

        try {
            string url = serverUrl;

            // 开启TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
            myRequest.Method = "GET";
            myRequest.ContentType = "application/json";

            HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
            // When the response declares no content encoding, the body is decoded as UTF-8.
            string encoding = response.ContentEncoding;

            if(encoding == null || encoding.Length < 1) {
                encoding = "UTF-8";
            }
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));
            result = reader.ReadToEnd();

        } catch(Exception ex) {
            Debugger.Log(" IsSettingPrice error:ex!" + ex.ToString());
        }

        Debugger.Log(" IsSettingPrice requestJosn:" + result);


        JObject jsonObject = JObject.Parse(result);

        string dataValue = jsonObject["data"].ToString();

        if(!string.IsNullOrEmpty(dataValue)) {

            // The data value is expected to be a JSON array. Only its count is used.
            JArray jsonObjectList = JArray.Parse(dataValue);


            Debugger.Log(" IsSettingPrice State count:" + jsonObjectList.Count);

        }
        Debugger.Log("IsSettingPrice  serverUrl :" + serverBaseUrl);
    }
    /// <summary>
    /// Accepts a server certificate only when the SSL policy check reports no errors.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
     System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors) {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

}
