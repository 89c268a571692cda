/*
 * Shows a space's ticket tiers, lets the user pick one with toggles, opens the payment page in the
 * system browser and then polls the server for that order's status. Open must run first with a
 * TicketModel, the entered space object and a spaceId. Each toggle handler writes payTicketType
 * and the formatted ticketPrice, which windowPay puts into the payment URL. windowPay creates a
 * fresh payInvokeGUID and resets the poll counter. getPayInfo then relaunches itself every 3
 * seconds until the status is paid or cancelled or the run limit is hit, and each of those cases
 * closes the panel with a tip.
 */
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System;


public class UITicketPayInfo : UIBase
{
    public Button btnPayNow;    //立即支付
    public Button btnClose;     //关闭界面按钮

    //day 票
    public Toggle daytTcketToggle;
    //月票
    public Toggle monthTicketToggle;
    //Season 票
    public Toggle seasonTicketToggle;
    //Anual 票
    public Toggle anualTicketToggle;
    //Lifetime票
    public Toggle lifetimeTicketToggle;

    public Text textPriceValue;
    public Text textDescription;
    /// <summary>
    /// Used both for display and as the amount sent. A whole-number price such as "5" becomes
    /// "5.00", while "4.5" stays as is because int.TryParse fails on it.
    /// </summary>
    private string ticketPrice;
    /// <summary>
    /// Counts getPayInfo runs for the current order; windowPay resets it to 0.
    /// </summary>
    private int payInfoIndex;      //查询次数

    /// <summary>
    /// Sent unchanged as the ticketType query parameter.
    /// </summary>
    private int payTicketType = 1;     //1,day ticket;2,month ticket;3,season ticket;4,anual ticket;5,lifetime ticket;

    private bool isPayEnd;         //订单是否完成支付，完成后不再查询支付状态 
    /// <summary>
    /// Generated per order in windowPay and sent both to the payment page and to every status
    /// query, which ties each poll to its order.
    /// </summary>
    private string payInvokeGUID = null;    //唤起支付后服务器返回数据，查询支付状态时需要   
    private GameObject currEnterSpaceObj = null;   //当前进入的space
    private string spaceId = null;              //spaceId 进空间时门票编号
    /// <summary>
    /// A default instance lets the toggle handlers read prices before Open replaces it.
    /// </summary>
    private TicketModel ticketModel = new TicketModel();

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        btnPayNow.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            openURLAndPayFee();
        });

        // onValueChanged fires on both on and off changes. Only the toggle that turns on writes
        // the type and price, so the tier turned on last wins.
        daytTcketToggle.onValueChanged.AddListener(a =>
        {
            if (daytTcketToggle.isOn)
            {
                payTicketType = 1;
                ticketPrice = ticketModel.DayTicket;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        });

        monthTicketToggle.onValueChanged.AddListener(a =>
        {
            if (monthTicketToggle.isOn)
            {
                payTicketType = 2;
                ticketPrice = ticketModel.MonthTicket;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        });

        seasonTicketToggle.onValueChanged.AddListener(a =>
        {
            if (seasonTicketToggle.isOn)
            {
                payTicketType = 3;
                ticketPrice = ticketModel.SeasonTicket;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        });

        anualTicketToggle.onValueChanged.AddListener(a =>
        {
            if (anualTicketToggle.isOn)
            {
                payTicketType = 4;
                ticketPrice = ticketModel.AnualTicket;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        });

        lifetimeTicketToggle.onValueChanged.AddListener(a =>
        {
            if (lifetimeTicketToggle.isOn)
            {
                payTicketType = 5;
                ticketPrice = ticketModel.LifetimeTicke;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        });
    }

    //调用支付界面
    private void openURLAndPayFee()
    {
        // Both values are fixed here and passed unchanged into the payment URL as platform and
        // payMethod.
        string platform = null;
        string payMethod = null;
        platform = "1";
        payMethod = "2";

        Debugger.Log("openURLAndPayFee  1.3 !");
        windowPay(platform, payMethod);
    }

    //调用支付窗口
    private void windowPay(string platform, string payMethod)
    {
        Debugger.Log("windowPay  start !");

        payInvokeGUID = System.Guid.NewGuid().ToString();
        // A new order gets its own status checks (the panel is kept and reused for the next ticket).
        isPayEnd = false;
        payInfoIndex = 0;
        try
        {
            // The amount sent is the formatted ticketPrice of the last selected tier, for example
            // "5.00". It travels with the user, session, GUID, spaceId and tier.
            var ServerUrl = "https://www.metaspace.example/api/v1/game/ticket/client/payWindow?buyerId=" + GameStart.CurrentUserId+ "&sessionId=" + GameStart.SessionId+ "&payInvokeGUID=" + payInvokeGUID+ "&spaceId=" + spaceId+ "&ticketType=" + payTicketType+ "&payMethod=" + payMethod+ "&platform=" + platform + "&amountDollar="+ ticketPrice;

            // Logs the URL with the sessionId pair removed.
            Debugger.Log("windowPay  serverUrl :" + ServerUrl.Replace("&sessionId=" + GameStart.SessionId, string.Empty));
            if (!string.IsNullOrEmpty(ServerUrl))
            {
                // The request object is only used to read back its url. Application.OpenURL hands
                // that url to the system browser, and polling starts right after without waiting
                // on the page.
                var client = new UnityWebRequest(ServerUrl, "POST");
                var url = client.url;
                Application.OpenURL(url);
            }

            //启动协程循环查询支付是否完成
            StartCoroutine(getPayInfo());
        }
        catch (System.Exception e)
        {
            Debugger.Log("windowPay  error ! error:" + e);
        }
    }

    /// <summary>
    /// Each run polls once: it increments payInfoIndex, waits 3 seconds and posts the status query.
    /// For any status other than 3 or 5, a failed parse or a network error, it starts a new run
    /// instead of looping, so the count lives in the field rather than in the coroutine.
    /// </summary>
    private IEnumerator getPayInfo()
    {
        Debugger.Log("getPayInfo 1.0 start ! ");
        payInfoIndex = payInfoIndex + 1;

        // The counter is incremented before this check. Runs 1 to 79 query the server, and run 80
        // closes with the failed tip, so an unpaid order is polled for at least 79 × 3 = 237
        // seconds.
        if (payInfoIndex >= 80 || isPayEnd==true)
        {
            yield return null;
            Close();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
            yield break;
        }

        // The wait also precedes the first query, so it goes out 3 seconds after the page is
        // opened.
        yield return new WaitForSeconds(3f);

        string queryUrl = "https://www.metaspace.example/api/v1/game/pay/client/payStatus" + "?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&payInvokeGUID=" + payInvokeGUID;
        string logUrl = queryUrl.Replace("&sessionId=" + GameStart.SessionId, string.Empty);

        Debugger.Log("<color=cyan>getPayInfo queryUrl：" + logUrl + "</color>");
        Debugger.Log("getPayInfo 2.0  ! queryUrl:" + logUrl);

        // The form body is empty; buyerId, sessionId and payInvokeGUID travel in the query string.
        var webRequest = UnityWebRequest.PostWwwForm(queryUrl, string.Empty);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");

        // CommonFunction.RSAEncrypt recomputes this header from the NetData key values on every
        // poll.
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            try
            {
                // The response's "data" value is turned into a string and parsed again to read
                // "payStatus". A missing key makes ToString throw, and the catch below turns that
                // into another poll.
                var returnDataJson = Mapbox.Json.Linq.JObject.Parse(webRequest.downloadHandler.text);
                string dataJson = returnDataJson["data"].ToString();
                Debugger.Log("getPayInfo 3.0 ! data:" + dataJson);

                string paymentStatus = Mapbox.Json.Linq.JObject.Parse(dataJson)["payStatus"].ToString();
                Debugger.Log("getPayInfo 3.0 ! payStatus:" + paymentStatus);

                // The status is compared as text, so a JSON number 3 and a string "3" both match.
                if ("3".Equals(paymentStatus))  //支付成功
                {
                    isPayEnd = true;
                    Close();
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment successful !");
                }
                else if ("5".Equals(paymentStatus))   //取消支付
                {
                    // On status 5 the panel closes without starting another run, which ends
                    // polling for this order.
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment failed !");
                    Debugger.Log("getPayInfo 5.0 isPayEnd =false !objects.paymentStatus" + paymentStatus + "   payInfoIndex:" + payInfoIndex);
                    Close();
                    // Both branches only log whether an entered space object was supplied.
                    if (currEnterSpaceObj == null)
                    {
                        Debugger.Log("getPayInfo  Open !currEnterSpaceObj is null   ");

                    }
                    else 
                    {
                        Debugger.Log("getPayInfo  Open !currEnterSpaceObj is not null   ");
                    }
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Payment in !");
                    Debugger.Log("getPayInfo 6.0  isPayEnd =false !objects.paymentStatus" + paymentStatus + "   payInfoIndex:" + payInfoIndex);

                    // The next run starts before this one disposes its request, and it waits 3
                    // seconds before sending its own.
                    StartCoroutine(getPayInfo());

                    if (currEnterSpaceObj == null)
                    {
                        Debugger.Log("getPayInfo  Open !currEnterSpaceObj is null   ");

                    }
                    else
                    {
                        Debugger.Log("getPayInfo  Open !currEnterSpaceObj is not null   ");
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.Log("getPayInfo error ！ error:" + e);
                // A response that cannot be parsed is retried like a pending status and counts
                // toward the 80-run limit.
                StartCoroutine(getPayInfo());
            }
        }
        else
        {
            Debugger.Log("getPayInfo result:" + webRequest.error);
            StartCoroutine(getPayInfo());
        }

        // Reached after every request that was sent, including paths that have already started the
        // next run.
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取门票信息
    /// </summary>
    private void GetTicketInfoData()
    {
        Debugger.Log("GetTicketInfoData  start ! currSpaceId:" + LocalData.currSpaceId);
        try
        {
            ticketModel = ToolMgr.Ins.GetTicketData( LocalData.currSpaceId);
            Debugger.Log("GetTicketInfoData  start ! TicketModel:" + ticketModel.ToString());
            if (ticketModel != null)
            {
                textDescription.text = ticketModel.Description;
                ticketPrice = ticketModel.DayTicket;
                if (int.TryParse(ticketPrice, out _))
                {
                    ticketPrice = ticketPrice + ".00";
                }
                textPriceValue.text = "$" + ticketPrice;
            }
        }
        catch (System.Exception e)
        {
            Debugger.Log("GetTicketInfoData eror"+ e);
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public override void Open(params object[] args)
    {
        base.Open(args);


        // Arguments are positional: index 0 is the TicketModel, 1 the entered space GameObject and
        // 2 the spaceId string.
        ticketModel = (TicketModel)args[0];
        Debugger.Log("UITicketPayInfo  Open ! TicketModel:" + ticketModel.ToString());
        if (ticketModel != null)
        {
            textDescription.text = ticketModel.Description;
            // The price is written directly because setting isOn to a value it already has does
            // not raise onValueChanged, so the day handler may not run.
            ticketPrice = ticketModel.DayTicket;
            if (int.TryParse(ticketPrice, out _))
            {
                ticketPrice = ticketPrice + ".00";
            }
            textPriceValue.text = "$" + ticketPrice;
            daytTcketToggle.isOn = true;
        }
        Debugger.Log("UITicketPayInfo  Open !  set currEnterSpaceObj start !");
        currEnterSpaceObj = (GameObject)args[1];
        spaceId = (string)args[2];
        Debugger.Log("UITicketPayInfo  Open !  set currEnterSpaceObj end !");
    }
}
