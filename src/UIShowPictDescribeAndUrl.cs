/*
 * A Unity panel that shows a picture's description, view URL and SEO link, and lets the user sell
 * or buy the product linked to that picture. When the panel is enabled, it reads
 * LocalData.currPictDescribeAndUrlData and calls SetPictObjInfo, which blocks on an HTTP request
 * for the product listing. The reply decides the layout: an owner can edit the price, discount and
 * description and save them, another user can add the item to the cart, and a picture with no
 * priced listing shows only text. The fields uuid, productPrice and materialId are filled from
 * that reply and later feed the save, cart and payment requests. The payment path opens a browser
 * page and then polls the payment status in a coroutine that restarts itself.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MS;
using System.Collections.Specialized;
using System.IO;
using System.Net;

/// <summary>
/// Pop-up panel for one picture's details. Its fields are written by SetPictObjInfo and then read
/// by the click handlers wired in Awake.
/// </summary>
public class UIShowPictDescribeAndUrl : UIBase
{
    /// <summary>
    /// Taken from the first argument passed to Open.
    /// </summary>
    public string spaceId;
    public Button btnClose;
    public Text textDescribe;
    public Button btnOpenUrl;
    public Text textUrl;
    public Text textSeo;
    public InputField textAmount;
    public GameObject describeContentObj;
    public GameObject urlContentObj;
    public GameObject seoContentObj;
    public Button btnCopySeo;
    /// <summary>
    /// Plain copies of the picture's description, view URL and SEO link. The button handlers read
    /// these, not the UI text.
    /// </summary>
    public string describe;
    public string url;
    public string seo;
    /// <summary>
    /// Set to the listing's undiscounted unitPrice by the six-argument SetPictObjInfo. An empty
    /// value means nothing is for sale, and AddShoppingCart refuses to run.
    /// </summary>
    public string productPrice;
    /// <summary>
    /// Copied from the picture data in OnEnable and sent as materialId in the cart form body.
    /// </summary>
    public string fileID;
    public string productFileID;
    public string creatorProductId;
    public Text textProductPrice;
    public GameObject productPriceObj;
    public GameObject discountObj;
    public GameObject discountInfoObj;
    public GameObject productAmountObjObj;
    public GameObject ProductBuy;
    public Button btnBuyProduct;
    public Button btnSave;
    public Toggle toggleExpress;   // Toggle组件
    public Toggle toggleRegular;   // Toggle组件
    public Text mailingPrice;   // mailingPrice UI Text组件
    public Text totalPrice;   // totalPrice UI Text组件
    /// <summary>
    /// Product identifier from the listing reply. It goes into the save, cart query, cart
    /// add/update and payment URLs.
    /// </summary>
    public string uuid;
    /// <summary>
    /// Defaults that getExpressFee replaces with the creator's strategy values when the reply has
    /// data. The toggle handlers and the five-argument SetPictObjInfo add one of them to the price.
    /// </summary>
    private int expressFee = 15;  // 快递费用
    private int ordinaryExpressFee = 5;  // 快递费用
    /// <summary>
    /// Counts getPayInfo runs. Polling stops once it reaches 80.
    /// </summary>
    public int payInfoIndex = 0;
    public string payGUID;
    /// <summary>
    /// Set when a poll reports paymentStatus 3. Later polls then take the give-up branch instead of
    /// querying.
    /// </summary>
    public bool isPayEnd = false;
    /// <summary>
    /// The shipping fee currently added to the price for the total label.
    /// </summary>
    private double mailingPriceValue = 0;
    /// <summary>
    /// Quantity the user asked for, parsed from textAmount. On the update path it becomes the new
    /// cart total.
    /// </summary>
    public int productAmount = 0;
    /// <summary>
    /// Quantity already in the cart, filled by isProductExistShoppingCart when the cart reply has a
    /// non-"0" operate.
    /// </summary>
    public int productAmountOfDB = 0;
    public InputField inputDescribe;
    public InputField inputProductPrice;
    public InputField inputDiscount;
    public Text txtDiscountInfoPrice;
    /// <summary>
    /// Last parsed discount. It is a tenths factor, so 8 means 80% of the price.
    /// </summary>
    private double discountValue = 0;
    /// <summary>
    /// Listing's materialId from the server reply. saveOrUpdateProduct sends it back.
    /// </summary>
    public string materialId;
    public Text textDescribes;
    
    /// <summary>
    /// Needs at least one argument, because args[0] becomes spaceId.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);

        spaceId = args[0].ToString();
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
    }
    
    private void GetErrorSpaceDataCallBack()
    {
    }

    /// <summary>
    /// Wires every button and input listener once, when the component wakes. The handlers read
    /// fields that SetPictObjInfo fills later, so they always see the current picture.
    /// </summary>
    protected override void Awake()
    {
        btnClose.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        // An empty URL only shows a tip. Otherwise IEDetectUrl checks the URL before showing it.
        btnOpenUrl.onClick.AddListener(delegate()
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (string.IsNullOrEmpty(url))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "View URL is empty, unable to search.");
                return;
            }
            StartCoroutine(IEDetectUrl(url));
        });

        // Copies the SEO link to the system clipboard through a throwaway TextEditor. The text is
        // set, selected in full, then copied.
        btnCopySeo.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            TextEditor te = new TextEditor();
            te.text = seo;
            te.SelectAll();
            te.Copy();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "SEO URL copied!");
        });

        btnBuyProduct.onClick.AddListener(delegate ()   //检查是否已加入购物车
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            AddShoppingCart();
        });
        // Recomputes the discounted price preview while the owner types. Nothing is shown until
        // both price and discount fields hold text, and both are parsed as doubles. Example: price
        // 20 and discount 8 give "$16". Discount 0 or less shows the plain price, "$20".
        inputDiscount.onValueChange.AddListener(delegate(string value)
        {
            if (!string.IsNullOrEmpty(inputProductPrice.text)
                &&!string.IsNullOrEmpty(inputDiscount.text))
            {
             
                double productPriceInDB = double.Parse(inputProductPrice.text);
                discountValue = double.Parse(inputDiscount.text);
                if (discountValue > 0)
                {
                    txtDiscountInfoPrice.text = "$" + (discountValue * productPriceInDB / 10).ToString();
                }
                else
                {
                    txtDiscountInfoPrice.text = "$" + productPriceInDB.ToString();
                }
            }
        });
        // Same preview as the discount listener, so editing either field refreshes the label.
        inputProductPrice.onValueChange.AddListener(delegate (string value)
        {
            if (!string.IsNullOrEmpty(inputProductPrice.text)
                && !string.IsNullOrEmpty(inputDiscount.text))
            {
              
                double productPriceInDB = double.Parse(inputProductPrice.text);
                discountValue = double.Parse(inputDiscount.text);
                if (discountValue > 0)
                {
                   
                    txtDiscountInfoPrice.text = "$" + (discountValue * productPriceInDB / 10).ToString();
                }
                else
                {
                    txtDiscountInfoPrice.text = "$" + productPriceInDB.ToString();
                }
            }
        });
        btnSave.onClick.AddListener(delegate ()
        {
            saveOrUpdateProduct();
        });
    }



    /// <summary>
    /// Sends the owner's edited price, discount and description to the update endpoint in a
    /// blocking POST. All values travel in the query string, and the request has no body. A reply
    /// whose "data" field is non-empty counts as success and closes the panel.
    /// </summary>
    private void saveOrUpdateProduct()
    {

        string productPrice = inputProductPrice.text;
        string discount = inputDiscount.text;
        string describeAuto = textDescribe.text;
        string describeText = inputDescribe.text;
        Debugger.Log("saveOrUpdateProdoct  describeText :" + describeText);
        // SetPictObjInfo puts a coloured "Description: " label in front of the editable text, so
        // the label is stripped before saving. Example: "<color=blue>Description: </color>Oak
        // chair" becomes "Oak chair". Any other "Description:" text the user typed is removed as
        // well.
        if (describeText.Contains("Description"))
        {
            describeText = describeText.Replace("<color=blue>Description: </color>", "").Replace("Description:", "");
        }
        Debugger.Log("saveOrUpdateProdoct  describeText :" + describeText);
        
       
        // Only the description is escaped here. The price and discount text go into the URL
        // exactly as typed.
        string serverUrl = ImageConstants.serviceUrl + "/api/v1/game/product/client/update?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                          + "&uuid=" + uuid + "&unitPrice=" + productPrice
                          + "&discount=" + discount + "&materialId=" + materialId + "&materialDesc=" + Uri.EscapeDataString(describeText);

        // HideSessionId masks the session id so it never reaches the log in this line.
        Debugger.Log("saveOrUpdateProdoct  serverUrl :" + HideSessionId(serverUrl));

         string requestJson = "";
        try
        {
            // These are process-wide ServicePointManager settings, so each later HttpWebRequest
            // uses TLS 1.2 and CheckValidationResult.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverUrl);
            req.Method = "POST";
            req.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string encode = response.ContentEncoding;
            // Falls back to UTF-8 when the response declares no content encoding, so
            // Encoding.GetEncoding gets a usable name.
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8";
            }

            requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encode)).ReadToEnd();
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" saveOrUpdateProdoct error:ex!" + ex.ToString());
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Update failed .");
            return;
        }
        Debugger.Log(" saveOrUpdateProdoct requestJosn:" + requestJson);
        // Parsing happens after the try, so the "Update failed" tip covers only errors from the
        // request itself.
        JObject jsonObject = JObject.Parse(requestJson);
        string data = jsonObject["data"].ToString();
        Debugger.Log(" saveOrUpdateProdoct data:" + data);
        if (!string.IsNullOrEmpty(data))
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Update successful .");
            Close();
            
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Update failed .");
        }
    }



    private void OpenURL()
    {
    }

    /// <summary>
    /// Adds the chosen quantity to the cart. It first asks isProductExistShoppingCart which
    /// endpoint applies: a true result posts to cart/add with the typed amount, and a false result
    /// posts to cart/update with the typed amount plus the amount already stored. Any exception
    /// from the query or the post shows a failure tip and keeps the panel open.
    /// </summary>
    private void AddShoppingCart()
    {
        if (!string.IsNullOrEmpty(productPrice))
        {
            // The amount field is reset to "1" by SetPictObjInfo and parsed as an int here.
            productAmount = int.Parse(textAmount.text);
            try
            {

                bool flag = isProductExistShoppingCart();
                Debugger.Log(" AddShoppingCart productAmount:" + productAmount + "    flag:" + flag);
                if (flag)
                {
                    // The same fields go both in the query string and in the form body. The query
                    // uses buyerId and productUUID, and the body uses userId, productId and
                    // materialId.
                    string url0 = "https://www.shop-platform.example/api/v1/shopping/cart/add?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId +
                                "&amount=" + productAmount.ToString() + "&productUUID=" + uuid + "&bChecked=1";
                    // 创建NameValueCollection对象添加POST数据参数
                    NameValueCollection postData = new NameValueCollection();
                    postData.Add("userId", GameStart.CurrentUserId);
                    postData.Add("sessionId", GameStart.SessionId);
                    postData.Add("productId", productFileID);
                    postData.Add("materialId", fileID);
                    postData.Add("amount", productAmount.ToString());
                    postData.Add("bchecked", "1");
                    updateShoppingCart(url0, postData);
                }
                else
                {
                    // Example: the cart already holds 2 and the user enters 3, so the update sends
                    // amount 5.
                    productAmount = productAmount + productAmountOfDB;
                    string url0 = "https://www.shop-platform.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId +
                                "&amount=" + productAmount.ToString() + "&productUUID=" + uuid + "&bChecked=1";
                    // 创建NameValueCollection对象添加POST数据参数
                    NameValueCollection postData = new NameValueCollection();
                    postData.Add("userId", GameStart.CurrentUserId);
                    postData.Add("sessionId", GameStart.SessionId);
                    postData.Add("productId", productFileID);
                    postData.Add("materialId", fileID);
                    postData.Add("amount", productAmount.ToString());
                    postData.Add("bchecked", "1");
                    updateShoppingCart(url0, postData);
                }
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" AddShoppingCart  error ! error:" + ex.ToString());
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart.");
                return;
            }

            // The tip and the close happen only when the cart requests above did not throw.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully  to add to shopping cart.");
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart.");
        }
    }

    /// <summary>
    /// Queries the cart for this product's uuid and returns true unless the reply's data has an
    /// operate value other than "0". In that case it stores the cart's amount in productAmountOfDB,
    /// treating blank as 0, and returns false. Any error in the request or parsing is logged and
    /// leaves the result true.
    /// </summary>
    private bool isProductExistShoppingCart()
    {
        bool flag = true;
        try {
            string serverUrl = "https://www.shop-platform.example/api/v1/shopping/cart/query?buyerId=" + GameStart.CurrentUserId
                                + "&sessionId=" + GameStart.SessionId + "&productUUID=" + uuid;
            Debugger.Log("isProductExistShoppingCart  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                string encode = response.ContentEncoding;
                if (encode == null || encode.Length < 1)
                {
                    encode = "UTF-8";
                }

                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encode)).ReadToEnd();
                Debugger.Log(" isProductExistShoppingCart requestJosn:" + requestJson);
                JObject jsonObject = JObject.Parse(requestJson);
                string data = jsonObject["data"].ToString();
                if (!string.IsNullOrEmpty(data))
                {

                    JObject cartObj = JObject.Parse(data);
                    string operate = cartObj["operate"].ToString();
                    if (operate.Equals("0"))
                    {
                        flag = true;
                    }
                    else
                    {
                        string amountOfDB = cartObj["amount"].ToString();
                        Debugger.Log(" isProductExistShoppingCart amountOfDB:" + amountOfDB);
                        // flag becomes false only after this parse succeeds, so an unparsable
                        // amount leaves it true.
                        productAmountOfDB = string.IsNullOrWhiteSpace(amountOfDB) ? 0 : int.Parse(amountOfDB);
                        flag = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                
                Debugger.Log(" isProductExistShoppingCart error:ex!" + ex.ToString());
            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" isProductExistShoppingCart  error ! error:" + ex.ToString());
            flag= true;
        }
        return flag;
    }



    /// <summary>
    /// Posts a form-encoded body to the given cart URL and logs the response text. Exceptions from
    /// the request or the response are not caught here, so they reach AddShoppingCart's catch.
    /// </summary>
    private void updateShoppingCart(string url,NameValueCollection postData)
    {
        Debugger.Log("<color=cyan>updateShoppingCart==========url：" + HideSessionId(url) + "</color>");
        // 创建Http POST请求
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // ContentLength must match what the writer sends, so both use the same form-encoded
        // string.
        string body = string.Join("&", Array.ConvertAll(postData.AllKeys, k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(postData[k] ?? "")));
        request.ContentLength = Encoding.UTF8.GetByteCount(body);

        // 写入POST数据
        using (var streamWriter = new StreamWriter(request.GetRequestStream()))
        {
            streamWriter.Write(body);
        }

        // 接收响应
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        using (var streamReader = new StreamReader(response.GetResponseStream()))
        {
            Debugger.Log(streamReader.ReadToEnd() ?? "");
        }
    }

    /// <summary>
    /// Starts a payment. It creates a new payGUID, builds the payment page URL for one unit, and
    /// opens it in the system browser. Only request.url is handed to Application.OpenURL, which
    /// opens the string. When productPrice is set, it also starts getPayInfo, which polls using the
    /// same payGUID.
    /// </summary>
    private void OpenBuyProductURL()
    {
        payGUID = Guid.NewGuid().ToString();

        string queryUrl = "https://www.shop-platform.example/api/v1/game/pay/payment?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                          + "&pID=" + productFileID + "&amount=1&pUUID=" + uuid+ "&payGUID="+payGUID;

        if (!string.IsNullOrEmpty(productPrice))
        {
            Debugger.Log("<color=cyan>OpenBuyProductURL==========queryUrl：" + HideSessionId(queryUrl) + "</color>");
            UnityWebRequest request = new UnityWebRequest(queryUrl);
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            Application.OpenURL(request.url);


            StartCoroutine(getPayInfo());
        }
        else
        {
            Debugger.Log("<color=cyan>OpenBuyProductURL==========queryUrl：" + HideSessionId(queryUrl) + "</color>");

            UnityWebRequest request = new UnityWebRequest(queryUrl);
            request. SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request. SetRequestHeader("Access-Control-Max-Age", "3600");
            request. SetRequestHeader("Access-Control-Allow-Origin", "*");
            request. SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request. SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request. SetRequestHeader("Access-Control-Expose-Headers", "*");
            request. SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            Application.OpenURL(request.url);
        }
       
    }
    /// <summary>
    /// Polls the payment status roughly every three seconds, plus request time. Each run starts a
    /// fresh run when the request fails, the JSON fails to parse, or the status is not 3. The
    /// counter rises first, so runs with payInfoIndex 1 through 79 query the server. The run that
    /// reaches 80, or a run after isPayEnd was set, closes the panel with a "Payment failed" tip.
    /// </summary>
    IEnumerator getPayInfo()
    {
        
        payInfoIndex = payInfoIndex + 1;
        
        if (payInfoIndex < 80 && !isPayEnd)
        {
            yield return new WaitForSeconds(3);
            string queryUrl = "https://www.shop-platform.example/api/v1/game/pay/status" + "?pUUID=" + uuid+ "&payGUID=" + payGUID;

            Debugger.Log("<color=cyan>getPayInfo queryUrl：" + queryUrl + "</color>");
            using (UnityWebRequest request = UnityWebRequest.Get(queryUrl))
            {
                request.certificateHandler = new WebRequestCertHandle();
                
                request. SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request. SetRequestHeader("Access-Control-Max-Age", "3600");
                request. SetRequestHeader("Access-Control-Allow-Origin", "*");
                request. SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request. SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request. SetRequestHeader("Access-Control-Expose-Headers", "*");
                request. SetRequestHeader("content-type", "application/json");
                request. SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                
                yield return request.SendWebRequest();

                // A failed request is logged and the next poll is started.
                if (request.result != UnityWebRequest.Result.Success)
                {

                    Debugger.Log("getPayInfo result:" + request.error);
                    StartCoroutine(getPayInfo());
                }
                else
                {
                    try
                    {
                        JObject jsonObject = JObject.Parse(request.downloadHandler.text);
                        string data = jsonObject["data"].ToString();
                        GameProductVO objects = JsonConvert.DeserializeObject<GameProductVO>(data);
                        Debugger.Log("getPayInfo GameProductVO:" + objects.ToString());
                        // Status 3 is the only value treated as paid. It sets isPayEnd so no
                        // further query runs, then closes the panel.
                        if (objects.paymentStatus == 3)
                        {
                            isPayEnd = true;

                            Close();
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment successful !");
                        }
                        else
                        {
                            // Every poll whose status is not 3 shows this tip and polls again.
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
                            Debugger.Log("getPayInfo isPayEnd =false !objects.paymentStatus" + objects.paymentStatus + "   payInfoIndex:" + payInfoIndex);
                            StartCoroutine(getPayInfo());
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A parse error also starts the next poll.
                        Debugger.Log("getPayInfo error ！ error:" + ex.ToString());
                        StartCoroutine(getPayInfo());
                    }
                }
            }
        }
        else
        {
            yield return null;
            Close();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");

        }
     
    }

    /// <summary>
    /// Blocks player control while the panel is open. It sets the local flags and, if the local
    /// player has a MirrorPlayer, sends the matching commands. It then loads the current picture
    /// data, with fileID passed as the materialId for the listing lookup.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
        // Cleared so a price from a previously shown picture does not linger.
        textProductPrice.text = string.Empty;
        PictDescribeAndUrlData pictDescribeAndUrlData = LocalData.currPictDescribeAndUrlData;
        
        Debugger.Log("Constant.productDict :" + Constant.productDict.Count);
        Debugger.Log("pictDescribeAndUrlData :" + pictDescribeAndUrlData.ToString());
        Debugger.Log("fileID :" + pictDescribeAndUrlData.fileID);
        Debugger.Log("productPric  :" + pictDescribeAndUrlData.productPrice);
        Debugger.Log("describe  :" + pictDescribeAndUrlData.describe);
        Debugger.Log("url  :" + pictDescribeAndUrlData.url);
        Debugger.Log("seo  :" + pictDescribeAndUrlData.seo);
        fileID = pictDescribeAndUrlData.fileID;
        SetPictObjInfo(pictDescribeAndUrlData.isDeployed, pictDescribeAndUrlData.describe, pictDescribeAndUrlData.url, pictDescribeAndUrlData.seo, pictDescribeAndUrlData.productPrice, pictDescribeAndUrlData.fileID);
 
    }

    /// <summary>
    /// True when the input parses as a Guid in any format Guid.TryParse accepts.
    /// </summary>
    public bool IsGuid(string input)
    {
        Guid result;
        return Guid.TryParse(input, out result);
    }
  
    /// <summary>
    /// Selecting regular shipping sets the fee to ordinaryExpressFee and shows price plus fee.
    /// Example: price "30" with the default 5 shows "35$". Turning the toggle off changes nothing.
    /// </summary>
    private void OnRegularToggleValueChanged(bool isOn)
    {
        Debugger.Log("Toggle is now " + isOn);
        if (isOn)
        {
            mailingPriceValue = ordinaryExpressFee;
            mailingPrice.text = mailingPriceValue.ToString() + "$";
            double totalPriceValue = double.Parse(productPrice) + mailingPriceValue;
            totalPrice.text = totalPriceValue.ToString() + "$";
            Debugger.Log("Toggle  totalpric:" + totalPriceValue);
        }
    }

    /// <summary>
    /// Same as the regular handler but with expressFee. Example: price "30" with the default 15
    /// shows "45$".
    /// </summary>
    private void OnExpressToggleValueChanged(bool isOn)
    {
        Debugger.Log("Toggle is now " + isOn);
        if (isOn)
        {
            mailingPriceValue = expressFee;
            mailingPrice.text = mailingPriceValue.ToString() + "$";
            double totalPriceValue = double.Parse(productPrice) + mailingPriceValue;
            totalPrice.text = totalPriceValue.ToString() + "$";
            Debugger.Log("Toggle  totalpric:" + totalPriceValue);
        }
    }

    /// <summary>
    /// Only hides. Passing true leaves the buy and amount objects as they are.
    /// </summary>
    private void setProductObjShowOrHide(bool flag) {
        if (!flag)
        {
            ProductBuy.SetActive(false);
            productAmountObjObj.SetActive(false);
        }
    }

    /// <summary>
    /// Undoes OnEnable, giving control back to the player locally and through the MirrorPlayer
    /// commands.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }
        }
    }

    /// <summary>
    /// Fetches the product listing for materialId with a blocking POST and builds the panel from
    /// the reply. Everything starts visible. If the reply has no data, or the request failed and
    /// left the reply empty, the price, discount, amount and buy sections are hidden. Data with an
    /// empty unitPrice shows only description, URL and SEO text. A priced listing fills the price
    /// inputs and then shows either the owner's edit controls or the buyer's cart button, chosen by
    /// comparing the listing's userId with the current user.
    /// </summary>
    public void SetPictObjInfo(bool isDeployed, string describe, string url, string seo,string productPrice, string materialId)
    {
        this.describe = describe;
        this.url = url;
        this.seo = seo;

        productPriceObj.SetActive(true);
        discountObj.SetActive(true);
        discountInfoObj.SetActive(true);
        productAmountObjObj.SetActive(true);
        ProductBuy.SetActive(true);
        string serverUrl = "https://www.shop-platform.example/api/v1/game/product/getProductInfo?userId=" + GameStart.CurrentUserId + "&sessionId="
            + GameStart.SessionId + "&materialId=" + materialId;
        Debugger.Log("SetPictObjInfo  serverUrl :" + HideSessionId(serverUrl));


        string requestJson = "";
        try
        {
            string requestUrl = serverUrl;
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(requestUrl);
            req.Method = "POST";
            req.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string encode = response.ContentEncoding;
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8";
            }

            requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encode)).ReadToEnd();
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" SetPictObjInfo error:ex!" + ex.ToString());
        }
       
        Debugger.Log(" SetPictObjInfo requestJosn:" + requestJson);
        // Parsed outside the try; an empty reply counts as no listing, otherwise it must be JSON
        // with a "data" field.
        string data = "";
        if (!string.IsNullOrEmpty(requestJson))
        {
            JObject jsonObject = JObject.Parse(requestJson);
            data = jsonObject["data"].ToString();
        }

        try
        {

            if (!string.IsNullOrEmpty(data))
            {
                Debugger.Log(" SetPictObjInfo 3.0 pdData:" + data);
                JObject productObj = JObject.Parse(data);
                Debugger.Log(" SetPictObjInfo  3.11  unitPrice:" + productObj["unitPrice"].ToString());
                if (!string.IsNullOrEmpty(productObj["unitPrice"].ToString()))
                {
                    uuid = productObj["uuid"].ToString();
                    this.describe = describe;
                    this.url = url;
                    this.seo = seo;
                    this.materialId = productObj["materialId"].ToString();
                    string productNameOnDB = productObj["productName"].ToString();
                    string unitPrice = productObj["unitPrice"].ToString();
                    string discount = productObj["discount"].ToString();
                    string virtualProd = productObj["virtualProd"].ToString();
                    Debugger.Log(" SetPictObjInfo  3.0.1  unitPrice:" + unitPrice);

                    string isUserId = productObj["userId"].ToString();
                    Debugger.Log(" SetPictObjInfo  3.0.2 userid:" + isUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);

                    // Stores the undiscounted unitPrice. AddShoppingCart and the toggle totals
                    // read this field.
                    this.productPrice = unitPrice;
                    if (!string.IsNullOrEmpty(isUserId))
                    {
                        Debugger.Log(" SetPictObjInfo 3.1 userid===:" + isUserId);
                   
                        if (!string.IsNullOrEmpty(unitPrice)
                            && !string.IsNullOrEmpty(discount))
                        {
                            // productPrice on the next lines is the method parameter, not the
                            // field, so the field keeps unitPrice. Example: unitPrice "20" and
                            // discount "8" give "16", shown as "$16" beside the editable inputs.
                            if (double.Parse(discount) > 0)
                            {
                                Debugger.Log(" SetPictObjInfo 3.1.1 discount===:" + discount);

                                double farmDiscount = double.Parse(discount);
                                double farmUnitPrice = double.Parse(unitPrice);
                                productPrice = (farmDiscount * farmUnitPrice / 10).ToString();
                                inputProductPrice.text = unitPrice;
                                inputDiscount.text = discount;
                                txtDiscountInfoPrice.text = "$" + productPrice;
                            }
                            else
                            {
                                Debugger.Log(" SetPictObjInfo 3.1.2 discount===:" + discount);
                                inputProductPrice.text = unitPrice;
                                // A zero or negative discount is written back as "0", and the
                                // label shows the plain unit price.
                                inputDiscount.text = "0";
                                txtDiscountInfoPrice.text = "$" + unitPrice;
                                Debugger.Log(" SetPictObjInfo productPrice---:" + unitPrice);
                                Debugger.Log(" SetPictObjInfo discount---:" + discount);
                            
                            }
                        }
                        Debugger.Log(" SetPictObjInfo 3.2 userid===:" + isUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);

                        Debugger.Log(" SetPictObjInfo 3.2.2 this.describe:" + this.describe + " describe:" + describe);

                        if (string.IsNullOrEmpty(this.describe))
                        {
                            inputDescribe.gameObject.SetActive(false);
                            describeContentObj.SetActive(false); 
                        }
                        else
                        {
                            // The label is put into the editable text; saveOrUpdateProduct removes
                            // the "Description:" part before saving.
                            inputDescribe.text ="<color=blue>Description: </color>"+this.describe;
                            textDescribes.text ="<color=blue>Description: </color>"+this.describe;
                        }

                        if (!string.IsNullOrEmpty(this.url))
                        {
                            textUrl.gameObject.SetActive(true);
                            textUrl.text = "<color=brown>View: </color>" + this.url;
                        }

                        if (string.IsNullOrEmpty(this.seo))
                        {
                            seoContentObj.SetActive(false);
                        }
                        else
                        {
                            seoContentObj.SetActive(true);
                            textSeo.text = "<color=brown>SEO URL: </color>" + this.seo;
                            // With a TextCarousel the SEO text is reset to its start position.
                            // Without one, the SEO text's parent object is hidden.
                            var textCarousel = seoContentObj.GetComponentInChildren<TextCarousel>();
                            if (textCarousel != null)
                            {
                                textCarousel.SetTextStartPos();
                            }
                            else
                            {
                                Transform parentTransform = textSeo.transform.parent;
                                if (parentTransform != null) {
                                    parentTransform.gameObject.SetActive(false);
                                }
                                
                            }
                        }


                        // The exact string comparison with the current user decides owner mode. In
                        // owner mode the price fields are editable and Save shows in place of Buy
                        // and the amount field.
                        if (isUserId.Equals(GameStart.CurrentUserId))
                        {

                            Debugger.Log(" SetPictObjInfo 3.2.1 ===========   userid:" + isUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);

                            inputProductPrice.interactable = true;
                            inputDiscount.interactable = true;

                            ProductBuy.SetActive(true);

                            btnBuyProduct.gameObject.SetActive(false);
                   
                            btnSave.gameObject.SetActive(true);

                            productAmountObjObj.SetActive(false);
                   
                            textDescribes.gameObject.SetActive(false);
                            Transform parentDescribe = inputDescribe.transform;
                            if (parentDescribe != null)
                            {
                                parentDescribe.gameObject.SetActive(true);
                            }


                        }
                        else
                        {
                            Debugger.Log(" SetPictObjInfo 3.2.2------------   userid:" + isUserId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId);


                            inputProductPrice.interactable = false;
                            inputDiscount.interactable = false;

                            ProductBuy.SetActive(true);
                            btnBuyProduct.gameObject.SetActive(true);

                           
                            btnSave.gameObject.SetActive(false);

                            textDescribes.gameObject.SetActive(true);
                            Transform parentDescribe = inputDescribe.transform;
                            if (parentDescribe != null)
                            {
                                Debugger.Log(" SetPictObjInfo 3.2.3------------   parentDiscount.name:" + parentDescribe.name);
                                parentDescribe.gameObject.SetActive(false);
                            }

                            // Climbs three parents up from the SEO text and hides that object, so
                            // a buyer does not see the SEO area.
                            Transform parentSeo = textSeo.transform.parent.parent.parent;
                            if (parentSeo != null)
                            {
                                parentSeo.gameObject.SetActive(false);
                            }
                        }



                    }

                }
                else
                {
                    
                    // Listing exists but has no unitPrice. Only the read-only texts are shown, and
                    // every purchase section is hidden below.
                    Debugger.Log(" SetPictObjInfo  3.21  unitPrice:" + describe);
                    
                    if (string.IsNullOrEmpty(this.describe))
                    {
                        inputDescribe.gameObject.SetActive(false);
                        describeContentObj.SetActive(false);
                        textDescribe.gameObject.SetActive(false);
                    }
                    else
                    {
                        inputDescribe.gameObject.SetActive(false);
                        textDescribe.gameObject.SetActive(true);
                        textDescribe.text = "<color=blue>Description: </color>" + this.describe;
                    }
                    Debugger.Log(" SetPictObjInfo  3.22  url:" + this.url);
                    if (!string.IsNullOrEmpty(this.url))
                    {
                        textUrl.gameObject.SetActive(true);
                        textUrl.text = "<color=brown>View: </color>" + this.url;
                    }
                    Debugger.Log(" SetPictObjInfo  3.24  seo:" + this.seo);
                    if (string.IsNullOrEmpty(this.seo))
                    {
                        seoContentObj.SetActive(false);
                    }
                    else
                    {
                        seoContentObj.SetActive(true);
                        textSeo.text = "<color=brown>SEO URL: </color>" + this.seo;
                        var textCarousel = seoContentObj.GetComponentInChildren<TextCarousel>();
                        if (textCarousel != null)
                        {
                            textCarousel.SetTextStartPos();
                        }
                        else
                        {
                            Transform parentTransform = textSeo.transform.parent;
                            if (parentTransform != null)
                            {
                                parentTransform.gameObject.SetActive(false);
                            }

                        }
                    }


                    
                    productPriceObj.SetActive(false);
                    discountObj.SetActive(false);
                    discountInfoObj.SetActive(false);
                    productAmountObjObj.SetActive(false);
                    ProductBuy.SetActive(false);
                }

            }
            else
            {
                Debugger.Log(" SetPictObjInfo 4.1 pdData!:" + data);

                productPriceObj.SetActive(false);
                discountObj.SetActive(false);
                discountInfoObj.SetActive(false);
                productAmountObjObj.SetActive(false);
                ProductBuy.SetActive(false);
            }



        }
        catch(System.Exception ex)
        {
            Debugger.Log(" SetPictObjInfo dataError:" + ex.ToString());
        }

        // Reset to a quantity of 1 in every branch, including after a caught parse error.
        textAmount.text = "1";
    }

    /// <summary>
    /// Fills the panel from values passed in, without a server lookup. The description gets the
    /// coloured label only when isDeployed is false. A non-empty price shows the price with express
    /// shipping as the default fee. Example: "30" gives mailing "15$" and total "45$".
    /// </summary>
    public void SetPictObjInfo(bool isDeployed, string describe, string url, string seo, string productPrice)
    {
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.productPrice = productPrice;
        if (string.IsNullOrEmpty(describe))
        {
            describeContentObj.SetActive(false);
        }

        // Deployed descriptions are shown as passed, with no label added.
        if (!isDeployed)
        {
            textDescribe.text = "<color=blue>Description: </color>" + describe;
        }
        else
        {
            textDescribe.text = describe;
        }
        textUrl.text = "<color=brown>View: </color>" + url;

        Debugger.Log("SetPictObjInfo productPrice:" + productPrice + "  creatorProductId:" + creatorProductId+ " GameStart.CurrentUserId:"+ GameStart.CurrentUserId);
        if (!string.IsNullOrEmpty(productPrice))
        {
            setProductObjShowOrHide(true);
            Debugger.Log("SetPictObjInfo productPrice no  null ! productPrice:" + productPrice);
        
            mailingPriceValue = expressFee;
            textProductPrice.text = productPrice + "$";
            mailingPrice.text = mailingPriceValue.ToString() + "$";
            double totalPriceValue = double.Parse(productPrice) + mailingPriceValue;
            totalPrice.text = totalPriceValue.ToString() + "$";
            Debugger.Log("SetPictObjInfo  totalpric:" + totalPriceValue);
        }
        else
        {
            setProductObjShowOrHide(false);
        }

        
        if (string.IsNullOrEmpty(seo))
        {
            seoContentObj.SetActive(false);
        }
        else
        {
            seoContentObj.SetActive(true);
            textSeo.text = "<color=brown>SEO URL: </color>" + seo;
            var textCarousel = seoContentObj.GetComponentInChildren<TextCarousel>();
            if (textCarousel != null)
            {
                textCarousel.SetTextStartPos();
            }
        }

        textAmount.text = "1";
    }


    /// <summary>
    /// True when the target lies in the half-space in front of the main camera, that is, when the
    /// dot product of the camera's forward vector and the direction to the target is positive.
    /// Example: a target straight ahead gives 1 and one straight behind gives -1. A target exactly
    /// to the side gives 0 and returns false.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        Vector3 cameraToTarget = (target.position - Camera.main.transform.position).normalized;
        float dotProduct = Vector3.Dot(Camera.main.transform.forward, cameraToTarget);
        if (dotProduct > 0)
        {
            return true;
        }
        return false;
    }

    IEnumerator IEDetectUrl(string url)
    {
        Debugger.Log("url======" + url);
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, "Detecting URL, please wait......");
        yield return new WaitForSeconds(1);
        bool isOpened = false;
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                isOpened = true;
            }
        }
        SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
        if (isOpened)
        {
            Debugger.Log("Open url success");
            Close();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIUrlRiskWarning, url);
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "URL opening failed, please make sure the URL is correct and try again.");
         
            Debugger.Log("Open url error");
        }
    }

    /// <summary>
    /// Loads the creator's shipping strategy, keyed by creatorProductId, and replaces both fee
    /// defaults with its integer values. An empty "data" field leaves the current fees unchanged.
    /// </summary>
    public void getExpressFee()
    {
        string serverUrl = "https://www.shop-platform.example/api/v1/game/commodity/strategy/client/query?userId=" + creatorProductId;

        Debugger.Log("getExpressFee  serverUrl :" + serverUrl);


        string requestJson = "";
        try
        {
            string url = serverUrl;
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string encode = response.ContentEncoding;
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8";
            }

            requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encode)).ReadToEnd();
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" getExpressFee error:ex!" + ex.ToString());
        }
       
        Debugger.Log(" getExpressFee requestJosn:" + requestJson);
        // A failed request leaves requestJson empty, and parsing here is outside the try.
        JObject jsonObject = JObject.Parse(requestJson);
        string data = jsonObject["data"].ToString();
        if (!string.IsNullOrEmpty(data))
        {
            Debugger.Log(" getExpressFee data:" + data);
            JObject cartObj = JObject.Parse(data);
            ordinaryExpressFee= int.Parse(cartObj["ordinaryExpressFee"].ToString());
            expressFee = int.Parse(cartObj["expressFee"].ToString());
        }
      
    }

    /// <summary>
    /// Certificate callback for the ServicePointManager settings above. A certificate is accepted
    /// only when the platform reports no SSL policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Masks the current session id before URLs are logged. Example:
    /// "...&amp;sessionId=abc&amp;uuid=1" logs as "...&amp;sessionId=***&amp;uuid=1". If the text
    /// or the session id is null or empty, the text is returned unchanged.
    /// </summary>
    private string HideSessionId(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(GameStart.SessionId))
        {
            return text;
        }
        return text.Replace(GameStart.SessionId, "***");
    }

}
