/*
 * A Unity panel that shows a 3D model's product price, discount and payable amount, and either
 * adds the product to the current user's shopping cart or lets its owner edit price and discount.
 * Open takes the owner id, file id, product JSON and model object, and decides ownership by
 * comparing the owner id with the current user. OpenCheck then picks the visible widgets and
 * SetData fills them and derives real_Discount. The end-edit handlers recompute paidPrice, while
 * the buy and save buttons send blocking HttpWebRequest calls to the shop service. On success,
 * both buttons close this panel and reopen the model view with a callback that sets canModelView
 * back to true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Text;
using Mapbox.Json.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using MS;

/// <summary>
/// Awake and Open override UIBase members and call the base versions. Listeners are wired once in
/// Awake, while the product fields are set again on every Open.
/// </summary>
public class AddModelToShoppingCart : UIBase
{
    #region 

    /// <summary>
    /// Each _Others widget is a read-only display for another user's product, and each _Self input
    /// field is the owner's editable copy; OpenCheck shows exactly one of each pair.
    /// </summary>
    public Text productPrice_Others;
    public InputField productPrice_Self;
    public Text discount_Others;
    public InputField discount_Self;
    public Text paidPrice;
    /// <summary>
    /// Holds the quantity input, so it is hidden when the owner views their own product.
    /// </summary>
    public GameObject amountObj;
    public InputField amountInputfiled;
    public Button buyBtn;
    public Button saveBtn;
    #endregion

    #region 成员
    string fileID;
    GameObject modelObj;
    JObject productData;

    /// <summary>
    /// Set in Open by comparing user ids; it chooses the branches in both OpenCheck and SetData.
    /// </summary>
    bool productIsSelf = false;

    string productName;
    /// <summary>
    /// Kept as the JSON string. OnClickbuyBtn treats an empty value as failure, and
    /// OnSubmit_amountInputfiled parses it as a float.
    /// </summary>
    string unitPrice;
    string discount;
    string isVirtual;

    /// <summary>
    /// Discount on a 0–10 scale where 10 means full price, so paid = real_Discount / 10 × price.
    /// For example, 8 with a unit price of 50 gives 40. Any value outside the open range (0, 10)
    /// becomes 10.
    /// </summary>
    float real_Discount;

    int productAmount;
    /// <summary>
    /// Quantity already in the cart, written by isProductExistShoppingCart only when an entry
    /// exists. Open does not reset it.
    /// </summary>
    int productAmountOfDB;
    #endregion

    #region 启动
    
    /// <summary>
    /// The onEndEdit listeners fire when the user finishes editing a field, not on each keystroke.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        productPrice_Self.onEndEdit.AddListener(OnSubmit_productPrice_Self);
        discount_Self.onEndEdit.AddListener(OnSubmit_discount_Self);
        amountInputfiled.onEndEdit.AddListener(OnSubmit_amountInputfiled);
        buyBtn.onClick .AddListener(OnClickbuyBtn);
        saveBtn.onClick.AddListener(OnClicksaveBtn);
    }

    

    #endregion

    #region 点击事件
    /// <summary>
    /// 添加购物车
    /// </summary>
    private void OnClickbuyBtn()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (!string.IsNullOrEmpty(unitPrice))
        {
             // OnSubmit_amountInputfiled keeps the field at 1 or more. This parse sits before the
             // try block, so its exceptions do not reach the catch below.
             productAmount = int.Parse(amountInputfiled.text);

            try
            {
                // 添加商品到购物车
                // 1、检查服务器中该商品是否已存在购物车
                bool bFlag = isProductExistShoppingCart();
                Debugger.Log(" AddShoppingCart productAmount:" + productAmount.ToString() + "    flag:" + bFlag);
                // True means the query found no cart entry or could not tell, so the add endpoint
                // is used. False means an entry exists, and the update endpoint receives the new
                // total.
                if (bFlag)
                {

                #region 1.1、如果商品不存在则添加商品

                    // The same values travel twice: in the query string and in the form body built
                    // by BuildFormBody. productId is sent empty and materialId carries fileID.
                    string url = "https://www.shop-service.example/api/v1/shopping/cart/add?" +
                        "buyerId=" + GameStart.CurrentUserId +
                        "&sessionId=" + GameStart.SessionId +
                        "&amount=" + productAmount +
                        "&productUUID=" + productData["uuid"] +
                        "&bChecked=1";
                    System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection {
                        { "userId",GameStart.CurrentUserId},
                        { "sessionId",GameStart.SessionId},
                        { "productId",string.Empty },
                        { "materialId", fileID},
                        { "amount", productAmount.ToString()},
                        { "bchecked","1"}
                    };
                    //调用添加购物车的服务器方法
                    updateShoppingCart(url, nameValueCollection);

                #endregion

                }
                else
                {
                #region 1.1、如果商品已存在则追加该批次商品数量

                // The update endpoint receives the total, not an increment. For example, 2 already
                // in the cart plus 3 entered sends amount=5.
                productAmount = productAmount + productAmountOfDB;

                    string url = "https://www.shop-service.example/api/v1/shopping/cart/update?" +
                        "buyerId=" + GameStart.CurrentUserId +
                        "&sessionId=" + GameStart.SessionId +
                        "&amount=" + productAmount +
                        "&productUUID=" + productData["uuid"] +
                        "&bChecked=1";
                    System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection {
                        { "userId",GameStart.CurrentUserId},
                        { "sessionId",GameStart.SessionId},
                        { "productId",string.Empty },
                        { "materialId", fileID},
                        { "amount", productAmount.ToString()},
                        { "bchecked","1"}
                    };
                    //调用更新购物车商品数量的服务器方法
                    updateShoppingCart(url, nameValueCollection);

                #endregion

                }

            }
            catch (Exception ex)
            {
                // Exceptions from updateShoppingCart, such as a failed GetResponse, land here, so
                // the panel stays open and the model view is not reopened.
                Debugger.Log(" AddShoppingCart  error ! error:" + ex.ToString());
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart");
                return;
            }
            // The model view is closed and reopened with a callback that restores canModelView.
            // This runs only when the cart request did not throw.
            UIMgr.Ins.Close(UIType.ModelViewPanel);
            Action callback;

            callback = new Action(() =>
            {
                // Runs when the reopened model view invokes its callback, allowing model viewing
                // again.
                ToolMgr.Ins.canModelView = true;
            });
            Close();
            UIMgr.Ins.Open2DUI(UIType.ModelViewPanel, modelObj, callback);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Added to your shopping cart");

        }
        else
        {
            // Reached when the product JSON gave an empty unitPrice.
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart");
        }

    }
    /// <summary>
    /// 更新
    /// </summary>
    private void OnClicksaveBtn()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        // The field texts are placed into the query string as typed; only the server's reply
        // decides whether the update succeeded.
        string ProductPrice_Self = productPrice_Self.text;
        string Discount_Self = discount_Self.text;
        // Every value travels in the query string and no body is written, even though the method
        // is POST.
        string url = "https://www.shop-service.example/api/v1/game/product/client/update?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&uuid=" + productData["uuid"] + "&unitPrice=" + ProductPrice_Self + "&discount=" + Discount_Self + "&materialId=" + productData["materialId"] + "&materialDesc=" + productData["materialDesc"];
        
        string jsonStr = "";
        try
        {
            // These ServicePointManager settings are process-wide, so they also apply to other
            // HttpWebRequests made afterwards. The callback accepts a certificate only when there
            // are no SSL policy errors.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);//验证服务器证书回调自动验证      
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST"; // 定义 request 对象的 Method属性，为 POST方法
            request.ContentType = "application/json";//定义 request 对象的 ContentType属性
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();//声明一个 HttpWebRequest 请求的回复对象 response，通过 request 的 GetResponse()方法获取值
            // The response header value is used as the charset name, with UTF-8 as the fallback
            // when it is null or empty.
            string encoding = response.ContentEncoding;//声明一个 String 类型的 encoding 对象，获取回复对象 response 的编码集对象
            if (encoding == null || encoding.Length < 1)//判断 encoding 对象是否为空或者长度小于 1 
            {
                encoding = "UTF-8"; //赋值给 encoding
            }
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));//声明一个 StreamReader 对象 reader ，获取响应的数据流
            jsonStr = reader.ReadToEnd();//读取从流的当前位置到末尾的所有字符
            Debugger.Log("更新商品价格和折扣服务器的返回消息：" + jsonStr);

        }
        catch (Exception e)
        {
            Debugger.Log("更新商品价格和折扣出错：" + e.Message);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, " Update product info failed .");
            return;
        }

        // Parsing happens after the try block, and status is compared as the string "200".
        JObject parsed = JObject.Parse(jsonStr);// 读取已拿到的服务器返回的字符串jsonStr
        if (parsed["status"].ToString() == "200")
        {
            string data = parsed["data"].ToString() ;
            Debugger.Log(" saveOrUpdateProdoct data:" + data);
            // A 200 status with an empty data field still counts as failure.
            if (!string.IsNullOrEmpty(data))
            {
                UIMgr.Ins.Close(UIType.ModelViewPanel);
                Action callback;

                callback = new Action(() =>
                {
                    ToolMgr.Ins.canModelView = true;
                });
                Close();
                UIMgr.Ins.Open2DUI(UIType.ModelViewPanel, modelObj, callback);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, " Update product info successful .");

            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, " Update product info failed .");
            }
        }
        else
        {
            // A non-200 status only logs; no tip is shown and the panel stays open.
            Debugger.Log("更新商品价格和折扣服务器的返回消息这个行为本身是成功的，但是返回的约定码不对，不是200");
        }

    }
    #endregion

    #region InputField监听事件
    private void OnSubmit_productPrice_Self(string str)
    {
        // A negative price is reset to "0", and the next line reads the field again so the clamped
        // value is used.
        if (float.Parse(str) < 0)
        {
            productPrice_Self.text ="0";
        }
        // The discount is applied to the typed price without any quantity. For example, a price of
        // 200 with real_Discount 7.5 shows 150.
        paidPrice.text = ((real_Discount / 10) * float.Parse(productPrice_Self.text)).ToString();
    }

    private void OnSubmit_discount_Self(string str)
    {
        // Input of 0 or below displays "0" but means full price (real_Discount 10). Input of 10 or
        // above displays "10". For example, 7.5 is kept as is.
        if (float.Parse(discount_Self.text) <= 0)
        {
            real_Discount = 10;
            discount_Self.text = "0";
        }

        else if (float.Parse(discount_Self.text) >= 10)
        {
            real_Discount = 10;
            discount_Self.text ="10";
        }
        else
        {

            real_Discount = float.Parse(discount_Self.text);
        }
        paidPrice.text = ((real_Discount / 10) * float.Parse(productPrice_Self.text)).ToString();
    }

    private void OnSubmit_amountInputfiled(string str)
    {
        // Quantities below 1 are reset to "1" before the total is computed.
        if (int.Parse(amountInputfiled.text) < 1)
        {
            amountInputfiled.text = "1";
        }
        // Uses the product's original unitPrice, not the owner's price field. For example,
        // discount 8, price 50 and amount 3 give 120.
        paidPrice.text = ((real_Discount / 10) * float.Parse(unitPrice) * int.Parse(amountInputfiled.text)).ToString();

    }
    #endregion

    #region 交互数据
    /// <summary>
    /// Expected args order: [0] owner account id, [1] file id, [2] product JObject, [3] model
    /// GameObject. OpenCheck runs before SetData, and base.Open runs last.
    /// </summary>
    public override void Open(params object[] args)
    {
        string fileAccountId = args[0].ToString();
        fileID = args[1].ToString();
        productData = (JObject)args[2];
        modelObj = (GameObject)args[3];
        productIsSelf = GameStart.CurrentUserId == fileAccountId ? true : false;

        OpenCheck();
        SetData();

        base.Open(args);
    }
    /// <summary>
    /// 对入口参数做判断
    /// </summary>
    private void OpenCheck()
    {
        //判断是否是当前用户 
        if (productIsSelf)
        {
            Debugger.Log("该产品属于当前用户");
            productPrice_Others.gameObject.SetActive(false);
            productPrice_Self.gameObject.SetActive(true);
            discount_Others.gameObject.SetActive(false);
            discount_Self.gameObject.SetActive(true);
            amountObj.gameObject.SetActive(false);

            buyBtn.gameObject.SetActive(false);
            saveBtn.gameObject.SetActive(true);
        }
        else
        {
            Debugger.Log("该产品属于其他用户");
            productPrice_Others.gameObject.SetActive(true);
            productPrice_Self.gameObject.SetActive(false);
            discount_Others.gameObject.SetActive(true);
            discount_Self.gameObject.SetActive(false);
            amountObj.gameObject.SetActive(true);

            buyBtn.gameObject.SetActive(true);
            saveBtn.gameObject.SetActive(false);
        }

    }

    private void SetData()
    {
        // Reads productName, unitPrice, discount and virtualProd from the JSON; a missing key
        // makes ToString throw here.
        productName = productData["productName"].ToString();
        unitPrice = productData["unitPrice"].ToString();
        discount = productData["discount"].ToString();
        // Uses the same mapping as OnSubmit_discount_Self, except that the original discount text
        // stays in the field.
        if (float.Parse(discount) <= 0 || float.Parse(discount) >= 10)
        {
            real_Discount = 10;
        }
        else
        {
            real_Discount = float.Parse(discount);
        }
        isVirtual = productData["virtualProd"].ToString();

        if (productIsSelf)
        {
            productPrice_Self.text =  unitPrice;
            discount_Self.text = discount;
            paidPrice.text = ((real_Discount / 10) * float.Parse(unitPrice)).ToString();
        }
        else
        {
            productPrice_Others.text = unitPrice;
            discount_Others.text = discount;
            // A buyer starts with quantity 1, so the first paidPrice is the discounted price of a
            // single unit.
            amountInputfiled.text ="1";
            paidPrice.text = ((real_Discount / 10) * float.Parse(unitPrice)).ToString();
        }
    }
    #endregion
    #region 服务器验证

    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        // Accepts the server certificate only when the platform's own validation reported no
        // errors.
        return errors == SslPolicyErrors.None;

    }

   
    /// <summary>
    ///  根据buyerId、sessionId、productUUID查询该商品是否已经存在购物车中
    /// </summary>
    private bool isProductExistShoppingCart()
    {
        // Starts as true so that any failure to read the cart leads OnClickbuyBtn to the add
        // endpoint.
        bool bFlag = true;
        try
        {
            //  buyerId=用户ID&sessionId=用户登陆Token&productUUID=购物车中商品partcle的uuid
            string url = "https://www.shop-service.example/api/v1/shopping/cart/query"
                            + "?buyerId=" + GameStart.CurrentUserId
                            + "&sessionId=" + GameStart.SessionId
                            + "&productUUID=" + productData["uuid"];

            //服务器返回的数据
            string jsonStr = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);//验证服务器证书回调自动验证      
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST"; // 定义 request 对象的 Method属性，为 POST方法
                request.ContentType = "application/json";//定义 request 对象的 ContentType属性
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();//声明一个 HttpWebRequest 请求的回复对象 response，通过 request 的 GetResponse()方法获取值
                string encoding = response.ContentEncoding;//声明一个 String 类型的 encoding 对象，获取回复对象 response 的编码集对象
                if (encoding == null || encoding.Length < 1)//判断 encoding 对象是否为空或者长度小于 1 
                {
                    encoding = "UTF-8"; //赋值给 encoding
                }
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));//声明一个 StreamReader 对象 reader ，获取响应的数据流
                jsonStr = reader.ReadToEnd();//读取从流的当前位置到末尾的所有字符

                Debugger.Log(" isProductExistShoppingCart requestJosn:" + jsonStr);
                // The "data" field holds a JSON string that is parsed a second time. An empty
                // value leaves bFlag true.
                string data = JObject.Parse(jsonStr)["data"].ToString();
                if (!string.IsNullOrEmpty(data))
                {
                    JObject product = JObject.Parse(data);
                    // An operate value of "0" means the product is not in the cart. Any other
                    // value reads the stored amount, and a blank amount counts as 0.
                    if (product["operate"].ToString().Equals("0"))
                    {
                        bFlag = true;
                    }
                    else
                    {
                        string amountOfDB = product["amount"].ToString();
                        Debugger.Log(" isProductExistShoppingCart amountOfDB:" + amountOfDB);
                        productAmountOfDB = string.IsNullOrWhiteSpace(amountOfDB) ? 0 : int.Parse(amountOfDB);
                        bFlag = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the error and leaves bFlag unchanged, which is true unless the
                // existing-entry branch had already finished.
                Debugger.Log(" isProductExistShoppingCart error:ex!" + ex.ToString());
            }

        }
        catch (Exception ex)
        {
            // Covers errors thrown while building the URL, such as productData being null.
            Debugger.Log(" isProductExistShoppingCart  error ! error:" + ex.ToString());
            bFlag = true;
        }

        return bFlag;
    }


    /// <summary>
    /// 添加商品到购物车
    /// </summary>
    private void updateShoppingCart(string url, System.Collections.Specialized.NameValueCollection postData)
    {
        // Only the path before '?' is logged, which keeps the session id and other parameters out
        // of the log.
        Debugger.Log("<color=cyan>updateShoppingCart==========url：" + url.Split('?')[0] + "</color>");
        // 创建HttpWebRequest对象
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // The content length is set from the form-encoded collection, which is also what is
        // written to the body. The two must stay identical, or the request is rejected.
        string body = BuildFormBody(postData);
        // Uri.EscapeDataString makes every character of the body ASCII, so this UTF-8 byte count
        // equals its character count.
        request.ContentLength = Encoding.UTF8.GetByteCount(body);

        // Disposing the writer flushes and closes the request stream, which must happen before
        // GetResponse.
        using (var streamWriter = new StreamWriter(request.GetRequestStream()))
        {
            streamWriter.Write(body);
        }

        // 发送请求并获取响应
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
        {
            // 读取响应内容
            string responseText = reader.ReadToEnd();
            // The response is only logged; its content does not affect the result, and only an
            // exception signals failure to the caller.
            Debugger.Log(responseText ?? "");
        }
    }

    /// <summary>
    /// Joins escaped key=value pairs with '&amp;' and turns null keys or values into empty strings.
    /// For example, amount 3 and bchecked 1 give "amount=3&amp;bchecked=1".
    /// </summary>
    private static string BuildFormBody(System.Collections.Specialized.NameValueCollection postData)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string key in postData.AllKeys)
        {
            if (sb.Length > 0) sb.Append('&');
            sb.Append(Uri.EscapeDataString(key ?? string.Empty)).Append('=').Append(Uri.EscapeDataString(postData[key] ?? string.Empty));
        }
        return sb.ToString();
    }

    #endregion



}
