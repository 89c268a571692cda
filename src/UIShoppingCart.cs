/*
 * Runs a Unity checkout screen. It loads the buyer's cart, saved mailing addresses, shipping fees
 * and country list from HTTP endpoints, lets the user pick or add an address, a shipping type and
 * a payment method, and then starts payment. Awake fetches the fees and dropdown data and wires
 * every button and toggle. Open clears the item and address lists, then reloads the addresses, the
 * cart and the address toggles in that order. totalPrice, expressType, payTypeFlag,
 * selectAddressGuid and payInvokeGUID are shared state: the toggles change the first three,
 * address choices set the fourth, and each payment attempt creates the fifth for later status
 * calls. Most server calls are blocking HttpWebRequest calls whose JSON "data" field is parsed
 * with Mapbox.Json.Linq.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Mapbox.Json.Linq;
using MetaMask;
using MetaMask.Transports.Unity.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

#pragma warning disable 0612
/// <summary>
/// MS.UIBase screen whose serialized fields are assigned in the Unity editor. The cart panel
/// (shoppingCartBG), the payment panel (paymentOrderBG) and the address panel (addressBGObj) all
/// live in this one component. The button handlers show and hide them with SetActive, so moving
/// between them keeps every field value, including totalPrice and the selected address.
/// </summary>
public class UIShoppingCart : MS.UIBase
{
    public GameObject shoppingCartBG;
    public GameObject addressBGObj;
    public GameObject addressInfoObj;
    public GameObject productListObj;
    public GameObject uiShoppingCartObj;
    public GameObject productItemPrefab;
    public GameObject productItem1Prefab;
    /// <summary>
    /// 当前地址
    /// </summary>
    public GameObject addressObj;
    // 确认订单按钮
    public Button btnClose;
    public Button btnPlaceOrder;
    public Text textTotalPrice;
    /// <summary>
    /// Holds the goods total plus one shipping fee once getShoppingCartList has run. The shipping
    /// toggles then move it by the difference between expressFee and ordinaryExpressFee rather than
    /// recomputing it from the items. A wrong starting fee therefore carries through every later
    /// switch.
    /// </summary>
    public double totalPrice = 0;
    public Text textAddress;
    public Text textNameAndPhone;
    public Button btnSelectAddress;
    /// <summary>
    /// Set by getMailingList and saveAddressInfo. The two address buttons read it to choose between
    /// the saved-address toggle list and the blank add-address form.
    /// </summary>
    public bool isExistAddressFlag = false;
    public Toggle expressToggle;
    public Toggle ordinaryExpressToggle;
    private double ordinaryExpressFee; //普通快递费
    private double expressFee; //快递费
    private int expressType = 2;//:快递类型:1: 普通，2:快递
    public Text expressFeeTxt;

    //地址
    public InputField nameInput; //真实名称
    public InputField cityInput; //城市
    public InputField postalCodeInput; //邮编
    public InputField phoneNumberInput; //手机号
    public InputField streetNumberInput;  //街道编号
    public InputField stateOtherInput;    //非美国 州
    public Dropdown stateDropdown;   //国家
    public Dropdown zhouDropdown;   //州
    public Button btnCloseAddress;
    public Button btnAddAndSelectAddress;
    private string countryName;  //国家
    private string stateName;    //州

    //地址
    public GameObject addressSeleteObj;//地址选择
    public GameObject selectAddressObj;
    public GameObject togglePrefab;//地址选择框预制体
    public Button btnSaveSelectAddress;
    public Button btnAddSelectAddress;
    /// <summary>
    /// Guid of the address to ship to. It is set from the first entry in getMailingList, from the
    /// checked toggle in saveSelectAddressUUID, or from the guid returned by saveAddressInfo.
    /// openURLAndPayFee refuses to start a payment while it is null or empty.
    /// </summary>
    private string selectAddressGuid;
    private AddressModel addressModel;//当前地址



    /// <summary>
    /// Regenerated by windowPay, iosPay and androidPay. getPayInfo, GetPayResult, getInitPayStatus
    /// and getPayStatus read it, so they always refer to the most recent attempt.
    /// </summary>
    private string payInvokeGUID;//支付唯一ID
    /// <summary>
    /// Counts getPayInfo runs. Each poll, including retries after errors, adds one, and the run
    /// that reaches 80 closes the screen with a failure tip. With three seconds between polls that
    /// is roughly four minutes of waiting.
    /// </summary>
    public int payInfoIndex = 0;
    /// <summary>
    /// Set to true when the server reports payStatus 3. On their next run, getPayInfo and
    /// initPayStatus close the screen because of it.
    /// </summary>
    public bool isPayEnd = false;
    /// <summary>
    /// Cached Android bridge object returned by the native getInstance call. InvokePayment creates
    /// it on first use and reuses it on later payments.
    /// </summary>
    public AndroidJavaObject call = null;
    /// <summary>
    /// 待支付订单
    /// </summary>
    public GameObject pendingPaymentOrderBG;
    /// <summary>
    /// 支付订单
    /// </summary>
    public GameObject paymentOrderBG;
    public GameObject productPayListItemObj;
    public Button btnPaymentOrderClose;
    public Text textPayAddress;
    public Text textPayNameAndPhone;
    public Button btnPaySelectAddress;
    public Button btnPayBuy;
    public Text textPayTotalPrice;
    public Text expressPayFeeTxt; // 快递 费
    public Toggle payExpressToggle;
    public Toggle payOrdinaryExpressToggle;
    //支付方式
    private int payType = 2; //1: matic支付 2. Eth支付
    /// <summary>
    /// Sent as payMethod both to windowPay and to the price lookup in changPayMethod. Only the four
    /// payment-method toggles change it.
    /// </summary>
    private int payTypeFlag = 32; //支付Flag   32 : 信用卡 支付 ； 5 : MMVR，3：matic , 2: Eth
    public Text textTotalOtherPrice;//其他币种支付   MMVR/Eth/Matic
    public Text textPaymentMethodName;//支付种类名称  MMVR/Eth/Matic
    public Toggle creditCardToggle;//信用卡支付
    public Toggle mmvrToggle;//MMVR支付
    public Toggle maticToggle;//maticToggle支付
    public Toggle etheToggle;//Eth支付
    protected override void Awake()
    {
        // getExpressFee runs before any handler is wired, so expressFee and ordinaryExpressFee are
        // filled before a shipping toggle or the cart total can use them.
        base.Awake();
        getExpressFee();//初始化快递费
        initCountryState();  //初始化接收国家集合
        getState();  //初始化国家集合 
        // The country dropdown decides which state input is visible. The state dropdown only
        // records stateName and logs.
        stateDropdown.onValueChanged.AddListener(OnStateDropdownValueChanged); //绑定状态下拉菜单值更改事件的方法
        zhouDropdown.onValueChanged.AddListener(OnZhouDropdownValueChanged); //绑定状态下拉菜单值更改事件的方法
        // 添加按钮点击事件
        //订单模块
        btnClose.onClick.AddListener(() =>
        {
            // CLoseMMQR runs before Close, so any MetaMaskUnityUIHandler in the scene is told it
            // was disconnected as the screen goes away.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            CLoseMMQR();
            Close();
        });
        btnPlaceOrder.onClick.AddListener(() =>
        {
            // payType starts at 2, and both the 1 and 2 branches call openURLAndPayFee. Only a
            // payType other than 1 or 2 reaches the direct MetaMask connection in MMWalletPay.
            if (payType == 1)
            {
                //Matic
                openURLAndPayFee();
                return;
            }
            if (payType == 2)
            {
                //Eth
                openURLAndPayFee();
                return;
            }
            MMWalletPay();
        });
        btnSelectAddress.onClick.AddListener(() =>
        {
            // Opens the address panel from the cart panel. With saved addresses it shows the
            // toggle list that Open built. Without any, it first rebuilds both dropdowns so the
            // add form starts with fresh state and country options.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            //1:如果有地址展示地址集合；没有直接进入添加地址
            shoppingCartBG.SetActive(false);
            addressBGObj.SetActive(true);
            Debugger.Log("btnSelectAddress  isExistAddressFlag :" + isExistAddressFlag);
            if (isExistAddressFlag)
            {
                Debugger.Log("btnSelectAddress  isExistAddressFlag :true");
                addressSeleteObj.SetActive(true);
                selectAddressObj.SetActive(true);
                addressInfoObj.SetActive(false);
            }
            else
            {
                Debugger.Log("btnSelectAddress  isExistAddressFlag :false");
                initCountryState();  //初始化接收国家集合
                getState();  //初始化国家集合 
                addressSeleteObj.SetActive(false);
                selectAddressObj.SetActive(false);
                addressInfoObj.SetActive(true);
            }
        });

        btnCloseAddress.onClick.AddListener(() =>
        {
            // Leaving the address panel always lands on the payment panel, whichever panel opened
            // it.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            paymentOrderBG.SetActive(true);
            addressBGObj.SetActive(false);
        });
        btnAddAndSelectAddress.onClick.AddListener(() =>
        {
            // saveAddressInfo runs synchronously and returns early with a tip when a field is
            // blank. The panel switch that follows happens in either case.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            //保存新的地址并且跳转到地址选择页面
            saveAddressInfo();
            paymentOrderBG.SetActive(true);
            addressBGObj.SetActive(false);
        });
        btnSaveSelectAddress.onClick.AddListener(() =>
        {
            paymentOrderBG.SetActive(true);
            addressBGObj.SetActive(false);
            //保存选中的是那个地址
            saveSelectAddressUUID();
        });
        btnAddSelectAddress.onClick.AddListener(() =>
        {
            // Shows an empty add-address form. Both dropdowns are refilled and every text input is
            // cleared before the form becomes visible.
            initCountryState();  //初始化接收国家集合
            getState();  //初始化国家集合 
            initAddressInfoText();  //初始化添加地址输入框内值
            //跳转到地址页面
            addressSeleteObj.SetActive(false);
            selectAddressObj.SetActive(false);
            addressInfoObj.SetActive(true);

        });
        //邮件方式绑定事件
        expressToggle.onValueChanged.AddListener((a) =>
        {
            // The handler fires on both on and off events. Only a switch to on while ordinary
            // shipping is active changes anything, so repeated on events cannot add the fee twice.
            // Example with goods 50, expressFee 10 and ordinaryExpressFee 5: a total of 55 becomes
            // 55 + 10 - 5 = 60.
            if (!a || expressType == 2) return;
            expressType = 2;
            totalPrice = totalPrice + expressFee - ordinaryExpressFee;
            expressFeeTxt.text = "$" + expressFee.ToString();
            // G15 keeps at most 15 significant digits, which hides double rounding noise. For
            // example, 0.1 + 0.2 prints as 0.3 rather than 0.30000000000000004.
            textTotalPrice.text = "$:" + totalPrice.ToString("G15");
            textPayTotalPrice.text = "$:" + totalPrice.ToString("G15");
            expressPayFeeTxt.text = "$" + expressFee.ToString();
        });
        ordinaryExpressToggle.onValueChanged.AddListener((a) =>
        {
            // Mirror of the express handler for ordinary shipping. With the same fees, 60 becomes
            // 60 - 10 + 5 = 55.
            if (!a || expressType == 1) return;
            expressType = 1;
            totalPrice = totalPrice - expressFee + ordinaryExpressFee;
            expressFeeTxt.text = ordinaryExpressFee.ToString() + "$";
            textTotalPrice.text = totalPrice.ToString("G15") + "$";
            textPayTotalPrice.text = "$:" + totalPrice.ToString("G15");
            expressPayFeeTxt.text = "$" + expressFee.ToString();
        });

        payExpressToggle.onValueChanged.AddListener((a) =>
        {
            // Payment-panel version of the express choice. It applies the fee difference every
            // time this toggle turns on, without comparing against expressType first. It then asks
            // the server, through changPayMethod, for the crypto price at the new shipping type.
            if (payExpressToggle.isOn)
            {
                Debugger.Log("payExpressToggle totalPrice :" + totalPrice);
                expressType = 2;
                totalPrice = totalPrice + expressFee - ordinaryExpressFee;
                Debugger.Log("payExpressToggle totalPrice :" + totalPrice);
                // Whole-number check. When the total equals its int conversion, .00 is appended by
                // hand, so 60 shows as $60.00, while 60.5 takes the G15 branch and shows as $60.5.
                if (totalPrice == Convert.ToInt32(totalPrice))
                {
                    expressFeeTxt.text = "$" + expressFee.ToString() + ".00";
                    textTotalPrice.text = "$" + totalPrice.ToString() + ".00";
                    textPayTotalPrice.text = "$" + totalPrice.ToString() + ".00";
                    expressPayFeeTxt.text = "$" + expressFee.ToString() + ".00";
                }
                else
                {
                    expressFeeTxt.text = "$" + expressFee.ToString() + ".00";
                    textTotalPrice.text = "$" + totalPrice.ToString("G15");
                    textPayTotalPrice.text = "$" + totalPrice.ToString("G15");
                    expressPayFeeTxt.text = "$" + expressFee.ToString();
                }
                changPayMethod();
            }
        });
        payOrdinaryExpressToggle.onValueChanged.AddListener((a) =>
        {
            // Same flow as payExpressToggle but for ordinary shipping. The cart-panel texts here
            // put the dollar sign after the number; the payment-panel texts put it before.
            if (payOrdinaryExpressToggle.isOn)
            {
                Debugger.Log("payOrdinaryExpressToggle totalPrice :" + totalPrice);
                expressType = 1;
                totalPrice = totalPrice - expressFee + ordinaryExpressFee;
                Debugger.Log("payOrdinaryExpressToggle totalPrice :" + totalPrice);
                if (totalPrice == Convert.ToInt32(totalPrice))
                {
                    expressFeeTxt.text = ordinaryExpressFee.ToString() + "$.00";
                    textTotalPrice.text = totalPrice.ToString() + "$.00";
                    textPayTotalPrice.text = "$" + totalPrice.ToString() + ".00";
                    expressPayFeeTxt.text = "$" + ordinaryExpressFee.ToString() + ".00";
                }
                else
                {
                    expressFeeTxt.text = ordinaryExpressFee.ToString() + "$";
                    textTotalPrice.text = totalPrice.ToString("G15") + "$";
                    textPayTotalPrice.text = "$" + totalPrice.ToString("G15");
                    expressPayFeeTxt.text = "$" + ordinaryExpressFee.ToString();
                }
                changPayMethod();
            }
        });

        //支付模块
        //点击X 保存为订单 关闭此界面
        btnPaymentOrderClose.onClick.AddListener(() =>
        {

            // Only plays the sound and closes the screen; no request is sent to the server from
            // this handler.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        btnPaySelectAddress.onClick.AddListener(() =>
        {
            // Like btnSelectAddress, but entered from the payment panel. Here both branches
            // rebuild the dropdowns before the address panel shows.
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            paymentOrderBG.SetActive(false);
            addressBGObj.SetActive(true);
            Debugger.Log("btnSelectAddress  isExistAddressFlag :" + isExistAddressFlag);
            if (isExistAddressFlag)
            {
                Debugger.Log("btnSelectAddress  isExistAddressFlag :true");
                initCountryState();  //初始化接收国家集合
                getState();  //初始化国家集合 
                addressSeleteObj.SetActive(true);
                selectAddressObj.SetActive(true);
                addressInfoObj.SetActive(false);
            }
            else
            {
                Debugger.Log("btnSelectAddress  isExistAddressFlag :false");
                initCountryState();  //初始化接收国家集合
                getState();  //初始化国家集合 
                addressSeleteObj.SetActive(false);
                selectAddressObj.SetActive(false);
                addressInfoObj.SetActive(true);
            }
        });
        //支付
        btnPayBuy.onClick.AddListener(() =>
        {
            // Starts the browser checkout with whichever payment method the four payment toggles
            // last set.
            openURLAndPayFee();
        });

        creditCardToggle.onValueChanged.AddListener((a) =>
        {
            if (creditCardToggle.isOn)
            {
                // Credit card has no converted crypto price, so the amount and currency-name texts
                // are blanked instead of fetched.
                payTypeFlag = 32;
                textTotalOtherPrice.text = "";
                textPaymentMethodName.text = "";
            }
        });
        mmvrToggle.onValueChanged.AddListener((a) =>
        {
            if (mmvrToggle.isOn)
            {
                // Each crypto toggle stores its payMethod code and immediately fetches the
                // converted price for the current shipping type.
                payTypeFlag = 5;
                changPayMethod();
            }
        });

        maticToggle.onValueChanged.AddListener((a) =>
        {
            if (maticToggle.isOn)
            {
                payTypeFlag = 3;
                changPayMethod();
            }
        });
        etheToggle.onValueChanged.AddListener((a) =>
        {
            if (etheToggle.isOn)
            {
                payTypeFlag = 2;
                changPayMethod();
            }
        });
    }

    public override void Open(params object[] args)
    {
        //获取当前状态下的Dropdown选项
        initCountryState();  //初始化接收国家集合
        getState();  //初始化国家集合 
        //获取待支付订单
        getPendingPaymentOrder();
        //移除全部list
        for (var i = 0; i < productListObj.transform.childCount; i++)
        {
            // Unity defers Destroy to the end of the frame, so childCount does not shrink while
            // this loop runs and every old child is reached. The old objects stay in the hierarchy
            // until then.
            Destroy(productListObj.transform.GetChild(i).gameObject);
        }
        //移除全部list
        for (var i = 0; i < productPayListItemObj.transform.childCount; i++)
        {
            Destroy(productPayListItemObj.transform.GetChild(i).gameObject);
        }
        //移除全部list
        for (var i = 0; i < addressSeleteObj.transform.childCount; i++)
        {
            Destroy(addressSeleteObj.transform.GetChild(i).gameObject);
        }
        getMailingList();   //获取邮寄地址集合
        getShoppingCartList();//获取购物车集合
        // Builds the toggles from the whole cache. Addresses added earlier by saveAddressInfo or
        // by a previous Open therefore appear even if this Open's list request failed.
        initMailingList();
        base.Open(args);


    }


    protected override void OnDisable()
    {
        base.OnDisable();

    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters SetActiveBtnLastAndNext from the global event manager when this screen
        // object is destroyed.
        MS.EventMgr.Ins.RemoveEvent(EventTypes.SetActiveBtnLastAndNext);

    }

    /// <summary>
    /// 获取待支付订单
    /// </summary>
    private void getPendingPaymentOrder()
    {


    }



    private void initAddressInfoText()
    {
        // Clears the six text inputs of the add-address form. The dropdown selections are left to
        // initCountryState and getState.
        nameInput.text = "";
        cityInput.text = "";
        streetNumberInput.text = "";
        phoneNumberInput.text = "";
        postalCodeInput.text = "";
        stateOtherInput.text = "";

    }



    private void openURLAndPayFee()
    {
        // Entry point for the pay buttons. Without a selected address guid it shows a tip and
        // stops before any request is sent.
        Debugger.Log("openURLAndPayFee  start !");
            //1：检查订单psyType是什么支付方式
            if (String.IsNullOrEmpty(selectAddressGuid))
            {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Address is null or  no select  !");
                return;
            }

            Debugger.Log("openURLAndPayFee  1.0 !");

            string platform = null;//平台 1:window，2:android

            //获取当前设备为win系统
                string payMethod = null;//支付类型 同payTypeFlag 32:信用卡 5:MMVR 3:Matic 2:Eth
                Debugger.Log("openURLAndPayFee  1.1 !");
                platform = "1";
                payMethod = payTypeFlag.ToString();
                Debugger.Log("openURLAndPayFee  1.2 !");

                // Every path goes to the browser checkout, with platform "1" and the chosen payMethod.
                windowPay(platform, payMethod);
    }
    /// <summary>
    /// IOS支付方法调用
    /// </summary>
    private void iosPay(string platform, string payMethod)
    {
        // Server-side payment setup for the app flow. A fresh payInvokeGUID is sent together with
        // the buyer, shipping type, address and method. When the reply's initStatus is 1, the data
        // goes on to openIOSPayInfo. amountDollar is read only for method 3 and amount for every
        // other method; these values are only logged.
        Debugger.Log("iosPay  start !");
        payInvokeGUID = Guid.NewGuid().ToString();
        /*初始化支付业务 参数：ip:127.0.0.1 platform:1, payMehtord:2,  addressUUID:addressUUID*/
        try
        {
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/app?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID
                          + "&expressType=" + expressType
                          + "&addressUUID=" + selectAddressGuid
                          + "&payMethod=" + payMethod
                          + "&platform=" + platform;
            Debugger.Log("iosPay  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                // Both settings are process-wide. Every later HttpWebRequest uses TLS 1.2 and
                // accepts a certificate only when CheckValidationResult finds no policy errors.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // GetResponse blocks the calling thread, which here is the Unity main thread,
                // until the server answers or the request fails. The frame freezes for that time.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                // ContentEncoding holds the response's Content-Encoding header and is used here as
                // a text-encoding name. When the header is absent, UTF-8 is used.
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" iosPay error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" iosPay requestJosn:" + requestJson);
            // If the request failed, requestJson is empty and Parse throws; the outer catch only
            // logs it.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" iosPay data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                JObject jsonObj = JObject.Parse(data);
                string initStatus = jsonObj["initStatus"].ToString();
                // An initStatus of "1" continues the payment. Any other value shows the failure
                // tip and nothing further is sent.
                if (initStatus.Equals("1"))
                {
                    //eth支付  amount是精确到小数点4位传给后端的Eth支付是直接发送 amountDollar是传给后端
                    //matic支付  都可以用可以直接发送并且要显示在界面上
                    string amountDollar = null;
                    string totalValue = null;
                    string amounts = null;
                    string ratio = jsonObj["ratio"].ToString();
                    if (payMethod.Equals("3"))
                    {
                        amountDollar = jsonObj["amountDollar"].ToString();
                    }
                    else
                    {
                        amounts = jsonObj["amount"].ToString();
                    }
                    Debugger.Log(" iosPay totalValve:");
                    totalValue = jsonObj["totalValue"].ToString();
                    Debugger.Log(" iosPay amountDollar:" + amountDollar + " amount:" + amounts + " ratio:" + ratio + " totalValve:" + totalValue + " amount:" + amounts);
                    // The whole data JSON string is passed on as the second argument.
                    openIOSPayInfo(payInvokeGUID, data);
                }
                else
                {
                    MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("iosPay  error ! error:" + ex);
        }
    }

    /// <summary>
    /// 界面打卡IOS支付
    /// </summary>
    private void openIOSPayInfo(string payInvokeGUID, string totalPrice)
    {
        // Reports to afterPay with a null status, which string concatenation turns into an empty
        // payStatus parameter.
        string payStatus = null;
        appAfterPay(payStatus, payInvokeGUID);
    }

    /// <summary>
    /// android支付
    /// </summary>
    private void androidPay(string platform, string payMethod)
    {
        // Same setup request as iosPay. On initStatus 1 the result goes to openAndroidPayInfo,
        // which picks either the native card flow or MetaMask.
        Debugger.Log("androidPay  start !");
        payInvokeGUID = Guid.NewGuid().ToString();
        /*初始化支付业务 参数：ip:127.0.0.1 platform:1, payMehtord:2,  addressUUID:addressUUID*/
        try
        {
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/app?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID
                          + "&expressType=" + expressType
                          + "&addressUUID=" + selectAddressGuid
                          + "&payMethod=" + payMethod
                          + "&platform=" + platform;
            Debugger.Log("androidPay  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" androidPay error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" androidPay requestJosn:" + requestJson);
            // An empty requestJson from a failed request makes this Parse throw. The outer catch
            // logs it, and no payment UI opens.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" androidPay data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                JObject jsonObj = JObject.Parse(data);
                string initStatus = jsonObj["initStatus"].ToString();
                Debugger.Log(" iosPay initstatus:" + initStatus);
                if (initStatus.Equals("1"))
                {
                    //获取返回的单位兑换率
                    string ratio = jsonObj["ratio"].ToString();
                    Debugger.Log(" androidPay ratio:" + ratio);
                    string amountDollar = null;
                    string amounts = null;
                    //eth支付  amount是精确到小数点4位传给后端的Eth支付是直接发送 amountDollar是传给后端
                    //matic支付  都可以用可以直接发送并且要显示在界面上
                    if (payMethod.Equals("3"))
                    {
                        amountDollar = jsonObj["amountDollar"].ToString();
                    }
                    else
                    {
                        amounts = jsonObj["amount"].ToString();
                    }
                    string totalValue = jsonObj["totalValue"].ToString();
                    openAndroidPayInfo(payInvokeGUID, data);
                }
                else
                {
                    MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("androidPay  error ! error:" + ex);
        }
    }
    //安卓界面调起支付集合
    void openAndroidPayInfo(string orderId, string totalPrice)
    {
        //拉取Stripe，并且开始支付
        if (payTypeFlag == 32)
        {
            // payTypeFlag 32 goes to the native bridge, with the payInvokeGUID as orderId and the
            // data JSON as totalPrice. Every other code opens the MetaMask connection instead.
            InvokePayment(orderId, totalPrice);
        }
        else
        {
            MMWalletPay();
        }
    }

    public void InvokePayment(string orderId, string totalMoney)
    {
        // The bridge instance is fetched once through the static getInstance of the Java class and
        // kept in call. Its nativeInit is then called with the two strings. When no instance could
        // be obtained, only a log line is written and no payment starts.
        if (call == null)
        {
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.calrinia.myapplication.AndroidBridgeActivity");
            if (androidJavaClass == null)
            {
                Debugger.Log("AndroidJavaClass(com.calrinia.myapplication.AndroidBridgeActivity) is null");
            }
            else
            {
                Debugger.Log("got com.calrinia.myapplication.AndroidBridgeActivity");
                call = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance");
                if (call == null)
                {
                    Debugger.Log("CallStatic<AndroidJavaObject>(getInstance) getInstance is null");
                }
                else
                {
                    Debugger.Log("getInstance is succeed.");
                }
            }

        }
        Debugger.Log("Unity Call nativeInit Start");
        if (call != null)
        {
            call.Call("nativeInit", orderId, totalMoney);
            Debugger.Log("Unity Call nativeInit end.");
        }
        else
        {
            Debugger.Log("AndroidJavaObject call is null.");
        }
    }

    public void GetPayResult(string resultMessage)
    {
        Debugger.Log("resultMessage from Stripe:" + resultMessage);
        // Forwards the result string unchanged to appAfterPay, tagged with the payInvokeGUID of
        // the most recent payment attempt. That guid must still belong to the attempt that
        // produced this result.
        appAfterPay(resultMessage, payInvokeGUID);
        Debugger.Log("appAfterPay done.");
    }

    /// <summary>
    /// 钱包支付
    /// </summary>
    private void MMWalletPay()
    {
        // Connect starts the MetaMask connection. The handler's transform is then moved to the
        // last sibling so its UI draws above the other children of the same parent.
        MetaMaskController.Ins.Connect();
        MetaMaskUnityUIHandler metaMaskUI = FindObjectOfType<MetaMaskUnityUIHandler>();
        if (metaMaskUI != null)
        {
            metaMaskUI.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// 关闭MMQR页面
    /// </summary>
    private void CLoseMMQR()
    {
        // Does nothing when no MetaMaskUnityUIHandler exists in the scene.
        MetaMaskUnityUIHandler metaMaskUI = FindObjectOfType<MetaMaskUnityUIHandler>();
        if (metaMaskUI != null)
        {
            metaMaskUI.OnMetaMaskDisconnected();
        }
    }


    /// <summary>
    /// 支付如果支付成功调用该方法返回支付状态至服务器
    /// </summary>
    /// <param name="payStatus"></param>
    /// <param name="payInvokeGUID"></param>
    private void appAfterPay(string payStatus, string payInvokeGUID)
    {
        // Posts the status and attempt guid to afterPay. The reply's data field is parsed only for
        // logging. Any error, including an empty reply, ends in the outer catch, and nothing on
        // screen changes.
        try
        {
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/app/afterPay?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID
                          + "&payStatus=" + payStatus;
            Debugger.Log("appAfterPay  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" appAfterPay error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" appAfterPay requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" appAfterPay data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("appAfterPay  error ! error:" + ex);
        }
    }

    /// <summary>
    /// 服务器后台获取订单
    /// </summary>
    private void windowPay(string platform, string payMethod)
    {
        Debugger.Log("windowPay  start !");
        // Each call starts a new attempt guid. The same guid goes into the checkout URL opened
        // below and into every status poll that getPayInfo sends.
        payInvokeGUID = Guid.NewGuid().ToString();
        /*初始化支付业务 参数：ip:127.0.0.1 platform:1, payMehtord:2,  addressUUID:addressUUID*/
        try
        {
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/payWindow?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID
                          + "&expressType=" + expressType
                          + "&addressUUID=" + selectAddressGuid
                          + "&payMethod=" + payMethod
                          + "&platform=" + platform;
            Debugger.Log("windowPay  serverUrl :" + hideSessionId(serverUrl));
            if (!String.IsNullOrEmpty(serverUrl))
            {
                // windows 是 Application.OpenURL字段
                Application.OpenURL(serverUrl);
            }
            //轮询支付状态，完结支付流程。关闭支付窗口
            StartCoroutine(getPayInfo());

        }
        catch (Exception ex)
        {
            Debugger.Log("windowPay  error ! error:" + ex);
        }
    }

    private IEnumerator getPayInfo()
    {

        Debugger.Log("getPayInfo start ! ");

        // One poll per run. Each run either ends the flow or starts a fresh copy of itself through
        // StartCoroutine. The limit check comes first, so once payInfoIndex reaches 80 or isPayEnd
        // is set, the next run closes the screen with a failure tip.
        payInfoIndex++;
        if (payInfoIndex >= 80 || isPayEnd)
        {
            // Waits one frame before closing.
            yield return null;
            Close();
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
        }
        else
        {
            // Three seconds between polls. 80 polls give about 240 seconds before the limit branch
            // runs.
            yield return new WaitForSeconds(3);

            string queryUrl = "https://www.calrinia.example/api/v1/game/pay/client/payStatus?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&payInvokeGUID=" + payInvokeGUID;
            Debug.Log("<color=cyan>getPayInfo queryUrl：" + hideSessionId(queryUrl) + "</color>");
            Debugger.Log("getPayInfo  ! queryUrl:" + hideSessionId(queryUrl));
            // The using block disposes this poll's UnityWebRequest after its result has been read.
            // The next poll creates its own request.
            using (UnityWebRequest unityWebRequest = UnityWebRequest.PostWwwForm(queryUrl, string.Empty))
            {
                // Certificate checks for this request go to WebRequestCertHandle, not to the
                // ServicePointManager callback used by the HttpWebRequest calls.
                unityWebRequest.certificateHandler = new WebRequestCertHandle();
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The auth header value comes from CommonFunction.RSAEncrypt over NetData.rsaKey
                // and NetData.rsaKeyValue and is computed again on every poll.
                unityWebRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                unityWebRequest.useHttpContinue = false;
                yield return unityWebRequest.SendWebRequest();
                // Transport or HTTP failures simply schedule another poll. They still count toward
                // the 80-poll limit, because the counter is raised at the start of each run.
                if (unityWebRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("getPayInfo result:" + unityWebRequest.error);
                    StartCoroutine(getPayInfo());
                }
                else
                {
                    try
                    {
                        var data = JObject.Parse(unityWebRequest.downloadHandler.text)["data"].ToString();
                        Debugger.Log("getPayInfo  ! data:" + data);
                        var payStatus = JObject.Parse(data)["payStatus"].ToString();
                        Debugger.Log("getPayInfo  ! payStatus:" + payStatus);
                        // payStatus 3 ends the flow as success and 5 as failure. Any other value
                        // keeps polling and shows the in-progress tip. A reply that cannot be
                        // parsed also keeps polling, through the catch, but without a tip.
                        if ("3".Equals(payStatus))
                        {
                            //支付成功调用后台支付成功。
                            isPayEnd = true;
                            Close();
                            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment successful !");
                        }
                        else if ("5".Equals(payStatus))
                        {
                            //支付失败 关闭支付窗口。
                            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
                            Debugger.Log("getPayInfo isPayEnd =false !objects.paymentStatus" + payStatus + "   payInfoIndex:" + payInfoIndex);
                            Close();

                        }
                        else
                        {
                            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment in !");
                            Debugger.Log("getPayInfo isPayEnd =false !objects.paymentStatus" + payStatus + "   payInfoIndex:" + payInfoIndex);
                            //继续轮询支付状态
                            StartCoroutine(getPayInfo());

                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log("getPayInfo error ！ error:" + ex.ToString());
                        StartCoroutine(getPayInfo());
                    }
                }
            }
        }
    }
    public void changPayMethod()
    {
        try
        {
            // The two texts are cleared first. With code 32, an empty data field or a failed
            // request, they stay empty. Otherwise they show the server's exchangeValue labelled
            // Eth, MMVR or Matic for codes 2, 5 and 3.
            textTotalOtherPrice.text = "";
            textPaymentMethodName.text = "";
            // The price lookup sends only the buyer, shipping type and method code; the server
            // works out the amount itself.
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/app/pricevo?"
                        + "buyerId=" + GameStart.CurrentUserId
                        + "&sessionId=" + GameStart.SessionId
                        + "&expressType=" + expressType
                        + "&payMethod=" + payTypeFlag;
            Debugger.Log("changPayMethod  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" changPayMethod error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" changPayMethod requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" changPayMethod data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                string exchangeValue = JObject.Parse(data)["exchangeValue"].ToString();
                if (payTypeFlag == 2)
                {
                    textTotalOtherPrice.text = exchangeValue;
                    textPaymentMethodName.text = "Eth";
                }
                else if (payTypeFlag == 5)
                {
                    textTotalOtherPrice.text = exchangeValue;
                    textPaymentMethodName.text = "MMVR";
                }
                else if (payTypeFlag == 3)
                {
                    textTotalOtherPrice.text = exchangeValue;
                    textPaymentMethodName.text = "Matic";
                }

            }
        }
        catch (Exception ex)
        {
            Debugger.Log("changPayMethod  error ! error :" + ex.ToString());
        }
    }

    private IEnumerator initPayStatus()
    {
        // Coroutine that closes the screen with a failure tip after one frame when isPayEnd is
        // already true, and does nothing otherwise.
        if (isPayEnd)
        {
            yield return null;
            Close();
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
        }

    }


    private void getInitPayStatus()
    {
        try
        {
            // Posts the current payInvokeGUID to initStatus and logs the returned data. Nothing on
            // the screen changes.
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/initStatus?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID;
            Debugger.Log("getInitPayStatus  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getInitPayStatus error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" getInitPayStatus requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getInitPayStatus data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("openURLAndPayFee  error ! error:" + ex);
        }
    }


    private void getPayStatus()
    {
        try
        {
            // Synchronous counterpart of a single getPayInfo poll. It sends the same payStatus
            // query, but the result is only logged.
            String serverUrl = "https://www.calrinia.example/api/v1/game/pay/client/payStatus?"
                          + "buyerId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&payInvokeGUID=" + payInvokeGUID;
            Debugger.Log("getPayStatus  serverUrl :" + hideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string encoding = httpWebResponse.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getPayStatus error:ex!" + ex.ToString());
            }
            //获取后端数据 获取到序列号
            Debugger.Log(" getPayStatus requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getPayStatus data:" + data);
        }
        catch (Exception ex)
        {
            Debugger.Log("getPayStatus  error ! error:" + ex);
        }
    }

    /// <summary>
    /// 保存选中地址
    /// </summary>
    private void saveSelectAddressUUID()
    {
        try
        {
            Debugger.Log("saveSelectAddressUUID  start !");
            List<UIAddressToggle> toggleList = new List<UIAddressToggle>(addressSeleteObj.transform.GetComponentsInChildren<UIAddressToggle>(true));   // the list is hidden before it is read (btnSaveSelectAddress)
            string addressUUID = string.Empty;
            Debugger.Log("saveSelectAddressUUID  toggleList.cout:" + toggleList.Count);
            // The first toggle that is on wins, and toggles after it are not inspected. When none
            // is on, selectAddressGuid becomes empty, the address texts keep their old values, and
            // openURLAndPayFee will refuse to pay.
            foreach (var item in toggleList)
            {
                if (item.toggle.isOn)
                {
                    Debugger.Log("saveSelectAddressUUID  item.toggle.isOn：" + item.toggle.isOn);
                    addressUUID = item.guidValue;
                    Debugger.Log("saveSelectAddressUUID  address:" + addressUUID);
                    break;
                }
                Debugger.Log("saveSelectAddressUUID  item.toggle.isOn else：" + item.toggle.isOn);
            }
            selectAddressGuid = addressUUID;
            // Only a guid present in Constant.addressClipDict updates the shown address. The cart
            // and payment panels get the same texts.
            if (Constant.addressClipDict.ContainsKey(selectAddressGuid))
            {
                addressModel = Constant.addressClipDict[selectAddressGuid];
                // Display order is street, city, state, postcode, country, each preceded by a
                // space. Name and phone go on a separate line.
                string addressStr = " " + addressModel.street + " " + addressModel.city + " " + addressModel.state + " " + addressModel.postcode + " " + addressModel.country;
                string nameAndPhoneStr = " " + addressModel.name + " " + addressModel.mobilePhone + " ";
                textAddress.text = addressStr;
                textNameAndPhone.text = nameAndPhoneStr;
                textPayAddress.text = addressStr;
                textPayNameAndPhone.text = nameAndPhoneStr;

            }
            Debugger.Log("saveSelectAddressUUID  !address:" + addressUUID);
        }
        catch (Exception ex)
        {
            Debugger.Log("saveSelectAddressUUID   error !error:" + ex);
        }
    }

    /// <summary>
    /// 保存地址信息
    /// </summary>
    private void saveAddressInfo()
    {

        string country = "\"SAMPLE COUNTRY\"";
        string city = "\"SAMPLE CITY \"";
        string street = "\"1 Sample Street\"";
        string mobilePhone = "0000000000";
        string name = "\"Mr John Sample\"";
        string postcode = "000000";
        string state = "\"Alabama\"";
            country = countryName;
            Debugger.Log(" saveAddressInfo country:" + country);
            // A missing country, which means the dropdown was never changed, counts as US. The
            // state then comes from the state dropdown's caption, which initCountryState sets to
            // Alabama. Other countries use the free-text state input.
            if (string.IsNullOrEmpty(country) || country.Equals("US"))
            {
                state = zhouDropdown.captionText.text;
            }
            else
            {
                state = stateOtherInput.text.Trim();
            }
            // Every field must be non-blank after trimming. The phone number is checked trimmed
            // but sent as typed.
            if (string.IsNullOrEmpty(state) || string.IsNullOrEmpty(nameInput.text.Trim()) || string.IsNullOrEmpty(cityInput.text.Trim())||
                string.IsNullOrEmpty(streetNumberInput.text.Trim()) || string.IsNullOrEmpty(phoneNumberInput.text.Trim()) || string.IsNullOrEmpty(postalCodeInput.text.Trim()))
            {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,"The Information cannot be empty !");
            return;
            }
            country = countryName;
            name = nameInput.text.Trim();
            city = cityInput.text.Trim();
            street = streetNumberInput.text.Trim();
            mobilePhone = phoneNumberInput.text;
            postcode = postalCodeInput.text.Trim();

        Debugger.Log(" saveAddressInfo street:" + street + " name" + name + " city" + city + " street" + street + " mobilePhone" + mobilePhone + " postcode" + postcode);
        // Each value is escaped with Uri.EscapeDataString so that spaces and symbols survive the
        // query string. A null country is sent as an empty value.
        String serverUrl = "https://www.calrinia.example/api/v1/game/mailing/client/save?"
                          + "userId=" + GameStart.CurrentUserId
                          + "&sessionId=" + GameStart.SessionId
                          + "&countryName=" + Uri.EscapeDataString(country ?? "")
                          + "&city=" + Uri.EscapeDataString(city)
                          + "&postcode=" + Uri.EscapeDataString(postcode)
                          + "&street=" + Uri.EscapeDataString(street)
                          + "&mobilePhone=" + Uri.EscapeDataString(mobilePhone)
                          + "&recipientUserName=" + Uri.EscapeDataString(name)
                          + "&state=" + Uri.EscapeDataString(state);
        Debugger.Log("saveAddressInfo  serverUrl :" + hideSessionId(serverUrl));

        List<string> stateDisplayNameList = new List<string>();
        // The country dropdown's options are cleared on every save, before the request. getState
        // refills them when the address panels or the screen open again.
        List<Sprite> sprites = new List<Sprite>();
        //state
        stateDropdown.options.Clear();
        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" saveAddressInfo error:ex!" + ex.ToString());
        }

        Debugger.Log(" saveAddressInfo requestJosn:" + requestJson);
        string data = JObject.Parse(requestJson)["data"].ToString();
        try
        {
            if (!string.IsNullOrEmpty(data))
            {
                // The returned guid becomes the selected address even when it was already cached.
                // Only a guid that is new gets added to the cache, shown in both panels and given
                // a toggle.
                selectAddressGuid = data;
                if (Constant.addressClipDict.ContainsKey(selectAddressGuid) == false)
                {
                    //把本地创建的控制类和action添加入池子里面
                    AddressModel bean = new AddressModel();
                    bean.city = city;
                    bean.country = country;
                    bean.guid = selectAddressGuid;
                    bean.mobilePhone = mobilePhone;
                    bean.name = name;
                    bean.postcode = postcode;
                    bean.state = state;
                    bean.street = street;
                    Constant.addressClipDict.Add(selectAddressGuid, bean);

                    addressModel = bean;
                    addressModel = Constant.addressClipDict[selectAddressGuid];
                    string addressStr = " " + addressModel.street + " " + addressModel.city + " " + addressModel.state + " " + addressModel.postcode + " " + addressModel.country;
                    string nameAndPhoneStr = " " + addressModel.name + " " + addressModel.mobilePhone + " ";
                    textAddress.text = addressStr;
                    textNameAndPhone.text = nameAndPhoneStr;
                    textPayAddress.text = addressStr;
                    textPayNameAndPhone.text = nameAndPhoneStr;
                    string addressInfoStr = " " + mobilePhone + " " + name + " " + street + " " + city + " " + state + " " + postcode + " " + country;
                    Debugger.Log("saveAddressInfo  addressInfoStr :" + addressInfoStr);
                    // The new toggle is added next to the existing ones, so the list shows it
                    // without a reload.
                    GameObject toggleObj = Instantiate(togglePrefab, addressSeleteObj.transform);
                    UIAddressToggle toggle = toggleObj.GetComponent<UIAddressToggle>();
                    toggle.Init(addressInfoStr, selectAddressGuid);
                    isExistAddressFlag = true;

                }
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// 获取邮寄地址集合
    /// </summary>
    private void getMailingList()
    {
        // Fetches the user's saved addresses with a GET and makes the first one current. Toggles
        // for them are built later by initMailingList.
        String serverUrl = "https://www.calrinia.example/api/v1/game/mailing/list?"
                      + "userId=" + GameStart.CurrentUserId
                      + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getMailingList  serverUrl :" + hideSessionId(serverUrl));

        List<string> stateDisplayNameList = new List<string>();
        List<Sprite> sprites = new List<Sprite>();
        //state
        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" getMailingList error:ex!" + ex.ToString());
        }

        Debugger.Log(" getMailingList requestJosn:" + requestJson);
        // An empty reply gives an empty data string, which takes the no-address branch at the end
        // of the method.
        string data = string.IsNullOrEmpty(requestJson) ? "" : JObject.Parse(requestJson)["data"].ToString();
        // If the request fails, requestJson stays empty and nothing after the parse runs.
        if (!string.IsNullOrEmpty(data))
        {
            JArray jsonObj = JArray.Parse(data);
            Debugger.Log(" getMailingList State count:" + jsonObj.Count);
            Debugger.Log(" getMailingList isExistAddressFlag:" + isExistAddressFlag);
            try
            {
                if (jsonObj.Count > 0)
                {

                    // Runs before initMailingList creates the new toggles, so only the old ones
                    // are destroyed here.
                    if (addressSeleteObj.transform.childCount > 0)
                    {
                        //移除全部list
                        for (var i = 0; i < addressSeleteObj.transform.childCount; i++)
                        {
                            Destroy(addressSeleteObj.transform.GetChild(i).gameObject);
                        }
                    }

                    int index = 0;
                    foreach (JObject objects in jsonObj)
                    {
                        //显示名称
                        AddressModel addressModel = new AddressModel();
                        string addressStr = "";
                        string uuid = objects["uuid"].ToString();
                        string country = objects["countryName"].ToString();
                        string city = objects["city"].ToString();
                        string street = objects["street"].ToString();
                        string mobilePhone = objects["mobilePhone"].ToString();
                        string name = objects["recipientUserName"].ToString();
                        string postcode = objects["postcode"].ToString();
                        string state = objects["state"].ToString();
                        addressModel.city = city;
                        addressModel.country = country;
                        addressModel.guid = uuid;
                        addressModel.mobilePhone = mobilePhone;
                        addressModel.name = name;
                        addressModel.postcode = postcode;
                        addressModel.state = state;
                        addressModel.street = street;
                        addressStr = " " + mobilePhone + " " + name + " " + street + " " + city + " " + state + " " + postcode + " " + country;
                        Debugger.Log("getMailingList  addressStr :" + addressStr);
                        // An address whose uuid is already cached keeps its first model. Changed
                        // server data for the same uuid does not update the cache.
                        if (Constant.addressClipDict.ContainsKey(uuid) == false)
                        {
                            //把本地创建的控制类和action添加入池子里面
                            Constant.addressClipDict.Add(uuid, addressModel);
                        }
                        // The first entry in server order becomes current. Its model, guid and the
                        // four address texts are set from it, replacing any earlier selection.
                        if (index == 0)
                        {
                            this.addressModel = addressModel;
                            addressStr = " " + street + " " + city + " " + state + " " + postcode + " " + country;
                            string nameAndPhoneStr = " " + name + " " + mobilePhone + " ";
                            textAddress.text = addressStr;
                            textNameAndPhone.text = nameAndPhoneStr;
                            textPayAddress.text = addressStr;
                            textPayNameAndPhone.text = nameAndPhoneStr;
                            selectAddressGuid = addressModel.guid;
                        }
                        index++;
                    }
                    // A non-empty array sets the flag. An empty array or missing data shows the
                    // no-address texts, but only the empty-array case clears the flag.
                    isExistAddressFlag = true;
                }
                else
                {
                    isExistAddressFlag = false;
                    textAddress.text = "No address ! Please add .";
                    textNameAndPhone.text = "";
                    textPayAddress.text = "No address ! Please add .";
                    textPayNameAndPhone.text = "";
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(" set addressListData error:ex!" + ex.ToString());
            }
        }
        else
        {
            Debugger.Log("getMailingList  MailingList is null ! ");
            textAddress.text = "No address ! Please add .";
            textNameAndPhone.text = "";
            textPayAddress.text = "No address ! Please add .";
            textPayNameAndPhone.text = "";
        }
        Debugger.Log("getMailingList  serverUrl :" + hideSessionId(serverUrl));
    }



    private void initMailingList()
    {
        try
        {
            if (Constant.addressClipDict.Count > 0)
            {
                // Creates one UIAddressToggle per cached address. The label uses the same format
                // as getMailingList: phone, name, street, city, state, postcode, country.
                foreach (var address in Constant.addressClipDict.Values)
                {
                    //显示名称
                    string uuid = address.guid;
                    string country = address.country;
                    string city = address.city;
                    string street = address.street;
                    string mobilePhone = address.mobilePhone;
                    string name = address.name;
                    string postcode = address.postcode;
                    string state = address.state;
                    string addressStr = " " + mobilePhone + " " + name + " " + street + " " + city + " " + state + " " + postcode + " " + country;
                    Debugger.Log("getMailingList  addressStr :" + addressStr);
                    GameObject toggleObj = Instantiate(togglePrefab, addressSeleteObj.transform);
                    UIAddressToggle toggle = toggleObj.GetComponent<UIAddressToggle>();
                    toggle.Init(addressStr, address.guid);
                }

            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" set initMailingList error:ex!" + ex.ToString());
        }
    }



    //获取项目配置。
    private void IsSettingPrice()
    {
        // GETs the settingPrice endpoint, expects data to be a JSON array and logs its length. The
        // result is kept nowhere.
        String serverUrl = "https://www.calrinia.example/api/v1/game/merchant/policy/client/settingPrice?"
                      + "buyerId=" + GameStart.CurrentUserId
                      + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("IsSettingPrice  serverUrl :" + hideSessionId(serverUrl));

        List<string> stateDisplayNameList = new List<string>();
        List<Sprite> sprites = new List<Sprite>();
        //state
        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" IsSettingPrice error:ex!" + ex.ToString());
        }

        Debugger.Log(" IsSettingPrice requestJosn:" + requestJson);
        string data = JObject.Parse(requestJson)["data"].ToString();
        if (!string.IsNullOrEmpty(data))
        {
            JArray jsonObj = JArray.Parse(data);
            Debugger.Log(" IsSettingPrice State count:" + jsonObj.Count);
        }
        Debugger.Log("IsSettingPrice  serverUrl :" + hideSessionId(serverUrl));
    }


    /// <summary>
    /// 获取快递费
    /// </summary>
    private void getExpressFee()
    {
        // Fills expressFee and ordinaryExpressFee from the expressFee and regularFee fields of the
        // reply, then shows the express fee on the payment panel.
        String serverUrl = "https://www.calrinia.example/api/v1/shopping/cart/queryExpressFee?"
                      + "buyerId=" + GameStart.CurrentUserId
                      + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getExpressFee  serverUrl :" + hideSessionId(serverUrl));

        List<string> stateDisplayNameList = new List<string>();
        List<Sprite> sprites = new List<Sprite>();
        //state
        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" getExpressFee error:ex!" + ex.ToString());
        }

        try
        {
            Debugger.Log(" getExpressFee requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getExpressFee data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                JObject jsonObj = JObject.Parse(data);
                string expressFee = jsonObj["expressFee"].ToString();
                string ordinaryExpressFee = jsonObj["regularFee"].ToString();
                // Double.Parse uses the current culture. A reply such as 7.5 is read as seven and
                // a half only where that culture's decimal separator is a point.
                this.expressFee = Double.Parse(expressFee);
                this.ordinaryExpressFee = Double.Parse(ordinaryExpressFee);
                // Whole fees get .00 appended, so 10 shows as $10.00, while 7.5 shows as $7.5.
                if (this.expressFee == Convert.ToInt32(this.expressFee))
                {
                    expressPayFeeTxt.text = "$" + this.expressFee + ".00";
                }
                else
                {
                    expressPayFeeTxt.text = "$" + this.expressFee;
                }
                Debugger.Log(" getExpressFee expressFee:" + expressFee + " ordinaryExpressFe:" + ordinaryExpressFee);
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" getExpressFee set expressFee  error:ex!" + ex.ToString());
        }

    }




    // 定义Dropdown值更改事件的方法
    public void OnStateDropdownValueChanged(int value)
    {
        // The selected option text becomes countryName. US shows the 50-state dropdown, and every
        // other country shows the free-text state input; saveAddressInfo reads whichever one
        // matches.
        countryName = stateDropdown.options[value].text;
        if (!countryName.Equals("US"))
        {
            //显示
            zhouDropdown.gameObject.SetActive(false);
            stateOtherInput.gameObject.SetActive(true);
        }
        else
        {
            //显示
            zhouDropdown.gameObject.SetActive(true);
            stateOtherInput.gameObject.SetActive(false);
        }
        Debugger.Log("stateDropdown option: " + stateDropdown.options[value].text);
        Debugger.Log("zhouDropdown option: " + zhouDropdown.options[value].text);
    }

    // 定义Dropdown值更改事件的方法
    public void OnZhouDropdownValueChanged(int value)
    {
        // value indexes the 50-state list. The check only guards the log of the country dropdown,
        // which can have fewer options.
        if (value < stateDropdown.options.Count)
        {
            Debugger.Log("stateDropdown option: " + stateDropdown.options[value].text);
        }
        Debugger.Log("zhouDropdown option: " + zhouDropdown.options[value].text);
        // Stores the chosen state name. saveAddressInfo takes the state from the dropdown's
        // caption text instead.
        stateName = zhouDropdown.options[value].text;
    }

    /// <summary>
    /// 初始化州集合
    /// </summary>
    private void initCountryState()
    {
        // Rebuilds the state dropdown on every call from a fixed list of the 50 states in
        // alphabetical order; nothing is fetched.
        List<string> stateDisplayNameList = new List<string>();
        //state
        stateDisplayNameList.Add("Alabama");
        stateDisplayNameList.Add("Alaska");
        stateDisplayNameList.Add("Arizona");
        stateDisplayNameList.Add("Arkansas");
        stateDisplayNameList.Add("California");
        stateDisplayNameList.Add("Colorado");
        stateDisplayNameList.Add("Connecticut");
        stateDisplayNameList.Add("Delaware");
        stateDisplayNameList.Add("Florida");
        stateDisplayNameList.Add("Georgia");
        stateDisplayNameList.Add("Hawaii");
        stateDisplayNameList.Add("Idaho");
        stateDisplayNameList.Add("Illinois");
        stateDisplayNameList.Add("Indiana");
        stateDisplayNameList.Add("Iowa");
        stateDisplayNameList.Add("Kansas");
        stateDisplayNameList.Add("Kentucky");
        stateDisplayNameList.Add("Louisiana");
        stateDisplayNameList.Add("Maine");
        stateDisplayNameList.Add("Maryland");
        stateDisplayNameList.Add("Massachusetts");
        stateDisplayNameList.Add("Michigan");
        stateDisplayNameList.Add("Minnesota");
        stateDisplayNameList.Add("Mississippi");
        stateDisplayNameList.Add("Missouri");
        stateDisplayNameList.Add("Montana");
        stateDisplayNameList.Add("Nebraska");
        stateDisplayNameList.Add("Nevada");
        stateDisplayNameList.Add("New Hampshire");
        stateDisplayNameList.Add("New Jersey");
        stateDisplayNameList.Add("New Mexico");
        stateDisplayNameList.Add("New York");
        stateDisplayNameList.Add("North Carolina");
        stateDisplayNameList.Add("North Dakota");
        stateDisplayNameList.Add("Ohio");
        stateDisplayNameList.Add("Oklahoma");
        stateDisplayNameList.Add("Oregon");
        stateDisplayNameList.Add("Pennsylvania");
        stateDisplayNameList.Add("Rhode Island");
        stateDisplayNameList.Add("South Carolina");
        stateDisplayNameList.Add("South Dakota");
        stateDisplayNameList.Add("Tennessee");
        stateDisplayNameList.Add("Texas");
        stateDisplayNameList.Add("Utah");
        stateDisplayNameList.Add("Vermont");
        stateDisplayNameList.Add("Virginia");
        stateDisplayNameList.Add("Washington");
        stateDisplayNameList.Add("West Virginia");
        stateDisplayNameList.Add("Wisconsin");
        stateDisplayNameList.Add("Wyoming");

        //state
        zhouDropdown.options.Clear();
        foreach (string model in stateDisplayNameList)
        {
            Debugger.Log(" initCountryState model:" + model);
            //显示名称
            string displayName = model;
            Dropdown.OptionData optionData = new Dropdown.OptionData();

            optionData.text = displayName;
            zhouDropdown.options.Add(optionData);
            Debugger.Log("initCountryState  displayName :" + displayName);

        }
        // Only the caption is set. The dropdown's value is unchanged and
        // OnZhouDropdownValueChanged does not fire; saveAddressInfo reads this caption.
        zhouDropdown.captionText.text = "Alabama";
    }
    /// <summary>
    /// 获取国家集合
    /// </summary>
    private void getState()
    {
        // Loads the countries for the country dropdown. Each element's displayName becomes one
        // option, in server order.
        String serverUrl = "https://www.calrinia.example/api/v1/game/merchant/policy/client/country/init?"
                      + "buyerId=" + GameStart.CurrentUserId
                      + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getState  serverUrl :" + hideSessionId(serverUrl));

        List<string> stateDisplayNameList = new List<string>();
        List<Sprite> sprites = new List<Sprite>();
        //state
        stateDropdown.options.Clear();
        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" getState error:ex!" + ex.ToString());
        }

        Debugger.Log(" getState requestJosn:" + requestJson);
        // With no reply, the options stay cleared and the country dropdown is left empty.
        string data = string.IsNullOrEmpty(requestJson) ? "" : JObject.Parse(requestJson)["data"].ToString();
        if (!string.IsNullOrEmpty(data))
        {
            JArray jsonObj = JArray.Parse(data);
            Debugger.Log(" getState State count:" + jsonObj.Count);
            foreach (JObject objects in jsonObj)
            {
                var modelJob = objects;
                Debugger.Log(" getState modelJob:" + modelJob);
                //显示名称
                string displayName = objects["displayName"].ToString();

                stateDisplayNameList.Add(displayName);
                Dropdown.OptionData optionData = new Dropdown.OptionData();

                optionData.text = displayName;
                stateDropdown.options.Add(optionData);
                Debugger.Log("getState  displayName :" + displayName);

            }
        }
        Debugger.Log("getShoppingCartList  serverUrl :" + hideSessionId(serverUrl));
    }

    /// <summary>
    /// 获取购物车列表
    /// </summary>
    private void getShoppingCartList()
    {
        // Reset first so repeated Open calls do not accumulate; the total is rebuilt only from
        // this reply.
        totalPrice = 0;
        String serverUrl = "https://www.calrinia.example/api/v1/shopping/cart/list?"
                      + "buyerId=" + GameStart.CurrentUserId
                      + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getShoppingCartList  serverUrl :" + hideSessionId(serverUrl));

        string requestJson = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpWebResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            requestJson = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" getShoppingCartList error:ex!" + ex.ToString());
        }

        Debugger.Log(" getShoppingCartList requestJosn:" + requestJson);
        string data = string.IsNullOrEmpty(requestJson) ? "" : JObject.Parse(requestJson)["data"].ToString();
        if (!string.IsNullOrEmpty(data))
        {
            JArray jsonObj = JArray.Parse(data);
            Debugger.Log(" getShoppingCartList shopingCartData:" + jsonObj.Count);
            // The order button and the total text are switched on only when the reply had data.
            btnPlaceOrder.gameObject.SetActive(true);
            textTotalPrice.gameObject.SetActive(true);
            foreach (JObject objects in jsonObj)
            {
                var modelJob = objects;
                Debugger.Log(" getShoppingCartList modelJob:" + modelJob);
                //显示名称
                PictDescribeAndUrlData pictDescribeAndUrlData = new PictDescribeAndUrlData();
                pictDescribeAndUrlData.productName = objects["productName"].ToString();
                pictDescribeAndUrlData.productPrice = objects["unitPrice"].ToString();
                pictDescribeAndUrlData.productUUID = objects["productUUID"].ToString();
                pictDescribeAndUrlData.productAmount = objects["amount"].ToString();
                string bChecked = objects["bchecked"].ToString();
                Debugger.Log(" getShoppingCartList bChecked:" + bChecked);
                //購物車/商品
                //每一个购物车界面
                double currProductMoney = double.Parse(objects["unitPrice"].ToString()) * double.Parse(objects["amount"].ToString());
                totalPrice = totalPrice + currProductMoney;
                Debugger.Log(" getShoppingCartList totalPrice:" + totalPrice);
                // Rows go into the payment panel's list using productItem1Prefab. Open empties
                // productListObj, but no rows are added to it here.
                GameObject toggleObj = Instantiate(productItem1Prefab, productPayListItemObj.transform);
                ProductItem productItem = toggleObj.GetComponent<ProductItem>();
                productItem.Init(this, pictDescribeAndUrlData.productAmount, pictDescribeAndUrlData.productName, pictDescribeAndUrlData.productPrice, pictDescribeAndUrlData.productUUID, bChecked);



            }
            Debugger.Log(" getShoppingCartList totalPrice:" + totalPrice);
            // textTotalPrice shows the goods-only sum before shipping. textPayTotalPrice below
            // shows the total with shipping.
            textTotalPrice.text = totalPrice.ToString("G15") + "$";
            Debugger.Log(" getShoppingCartList totalPrice:" + totalPrice);

            //需要判断当前选中的是那种快递费计算
            if (expressType == 2)
            {
                // Adds the fee for the current expressType once. For example, goods of 30 with
                // expressFee 10 give 40, shown as $40.00.
                totalPrice = totalPrice + expressFee;
            }
            else
            {
                totalPrice = totalPrice + ordinaryExpressFee;
            }
            if (totalPrice == Convert.ToInt32(totalPrice))
            {
                textPayTotalPrice.text = "$" + totalPrice + ".00";
            }
            else
            {
                textPayTotalPrice.text = "$" + totalPrice.ToString("G15");
            }
        }
        Debugger.Log(" getShoppingCartList data:" + data);
    }

    /// <summary>
    /// 日志中隐藏sessionId
    /// </summary>
    private static string hideSessionId(string url)
    {
        // Converts the session id to text and replaces every occurrence in the URL with ***, so
        // log lines keep all other parameters. Empty ids or URLs are returned unchanged.
        string sessionId = Convert.ToString(GameStart.SessionId);
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(sessionId))
        {
            return url;
        }
        return url.Replace(sessionId, "***");
    }

    //SSL证书验证回调。
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        // Accepts a server certificate only when the platform reported no SSL policy errors. Any
        // chain, name or missing-certificate error rejects the connection.
        return errors == SslPolicyErrors.None;
    }


}
#pragma warning restore 0612
