/*
 * Runs the tip and donation payment panel. Open shows either the donation view, filled by a
 * blocking query for the current space's campaign, or the tip view, depending on
 * Constant.isDonationBtn, and clears all inputs. Each pay button validates the amount, creates a
 * new payInvokeGUID, builds a payment window URL and hands it to windowPay, which opens it in the
 * browser and starts getPayInfo. getPayInfo polls the payment status for that GUID every three
 * seconds. It stops when the server reports success or failure, when a close button sets isPayEnd,
 * or when the round limit is reached.
 */
using MS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UITipsAndDonation : UIBase
{
    public GameObject donationObj;
    public Button btnDonationClose;
    public Button btnPaymentDonation;
    public InputField donationAmountInput;
    public InputField leavingMessageInput;
    public Text textName;
    public Text textDescription;
    public Text textTargetAmount;
    public Text textAlreadyAmount;
    public Text textDonor;


    public GameObject tipsObj;
    public Button btnTipsClose;
    public Button btnPaymentTips;
    public InputField tipsAmountInput;

    private String payMethod = "";//付款方式，1:paypal 2:stripe
    private String platform = "";//平台，1:windows 2:android 3:ios 4:macOs
    /// <summary>
    /// Created once per payment attempt and sent both in the window URL and in every status query,
    /// which ties the poll to that attempt.
    /// </summary>
    private string payInvokeGUID = "";//支付产生的GUID
    /// <summary>
    /// Counts polling rounds; paymentTips and paymentDonation reset it to 0, and at 80 the poll
    /// gives up.
    /// </summary>
    public int payInfoIndex = 0;
    /// <summary>
    /// Set by either close button or on success; the next polling round that finds it true ends the
    /// chain.
    /// </summary>
    public bool isPayEnd = false; //支置是否在自动轮询的监听中结束了

    protected override void Awake()
    {
        base.Awake();
        // Setting isPayEnd makes a running poll stop at its next round instead of going on after
        // the panel closes.
        btnTipsClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            isPayEnd = true;
            Close();
        });

        btnDonationClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            isPayEnd = true;
            Close();
        });

        btnPaymentTips.onClick.AddListener(() =>
        {
            string tipsAmount = tipsAmountInput.text;
            Debugger.Log("btnPaymentTips  tipsAmount :" + tipsAmount);
            if (String.IsNullOrEmpty(tipsAmount))
            {  //木有填写
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The Information cannot be empty !" });
                return;
            }
            // A parse exception is swallowed by the empty catch, so only amounts that parse to
            // below 1 are rejected here: "0.5" is refused, while "1" and "12.50" go on.
            try
            {
                Debugger.Log("btnPaymentTips  tipsAmount :" + tipsAmount + "  {int.Parse(tipsAmount) < 1}  ");
                if (double.Parse(tipsAmount) < 1)
                {  //最小小费为1
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The minimum amount is $1." });
                    return;
                }
            }
            catch
            {
            }

            // Platform "1" and method "2" are fixed values for every tip.
            platform = "1";
            payMethod = "2";
            // A fresh GUID for each click; getPayInfo looks up the status by it.
            payInvokeGUID = Guid.NewGuid().ToString();
            String serverUrl = "https://www.spaceshop.example/api/v1/game/tip/client/payWindow" + "?buyerId="
                        + GameStart.CurrentUserId
                        + "&sessionId=" + GameStart.SessionId
                        + "&payInvokeGUID=" + payInvokeGUID
                        + "&amountDollar=" + tipsAmount
                        + "&payMethod=" + payMethod //付款方式，1:paypal 2:stripe
                        + "&platform=" + platform//平台，1:windows 2:android 3:ios 4:macOs
                        + "&spaceId=" + LocalData.currSpaceId
                        ;
            paymentTips(serverUrl);

        });
        btnPaymentDonation.onClick.AddListener(() =>
        {
            string donationAmount = donationAmountInput.text.Trim();

            string leaveMessageText = leavingMessageInput.text.Trim();
            if (String.IsNullOrEmpty(donationAmount))
            {  //木有填写
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The Information cannot be empty !" });
                return;
            }
            try
            {
                Debugger.Log("btnPaymentTips  tipsAmount :" + donationAmount + "  {double.Parse(donationAmount) < 1}  ");
                if (double.Parse(donationAmount) < 1)
                {  //最小小费为1
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The minimum amount is $1." });
                    return;
                }
            }
            catch
            {
            }

            platform = "1";
            payMethod = "2";
            payInvokeGUID = Guid.NewGuid().ToString();
            // Only the message goes through Uri.EscapeDataString, because it is free text; the
            // amount is inserted as typed.
            String serverUrl = "https://www.spaceshop.example/api/v1/game/donate/client/payWindow" + "?buyerId="
                        + GameStart.CurrentUserId
                        + "&sessionId=" + GameStart.SessionId
                        + "&payInvokeGUID=" + payInvokeGUID
                        + "&amountDollar=" + donationAmount
                        + "&payMethod=" + payMethod //付款方式，1:paypal 2:stripe
                        + "&platform=" + platform//平台，1:windows 2:android 3:ios 4:macOs
                        + "&spaceId=" + LocalData.currSpaceId
                        + "&message=" + Uri.EscapeDataString(leaveMessageText)
                        ;
            paymentDonation(serverUrl);

        });
    }

    public void paymentTips(string serverUrl)
    {
        // Resets isPayEnd and the round counter so the new poll is not stopped by state left from
        // an earlier payment; paymentDonation does the same.
        isPayEnd = false;
        payInfoIndex = 0;
        windowPay(serverUrl);
    }
    public void paymentDonation(string serverUrl)
    {
        isPayEnd = false;
        payInfoIndex = 0;
        windowPay(serverUrl);
    }
    private void windowPay(string serverUrl)
    {

        Debugger.Log("windowPay  start !");
        try
        {
            Debugger.Log("windowPay  serverUrl :" + serverUrl?.Split('?')[0]);
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // The UnityWebRequest is built only to read back its url, which
                // Application.OpenURL then opens in the browser; the request itself is never sent.
                string targetUrl = new UnityEngine.Networking.UnityWebRequest(serverUrl, "POST").url;
                Application.OpenURL(targetUrl);
            }

        }
        catch (Exception ex)
        {
            Debugger.Log("windowPay  error ! error:" + ex);
        }

        // Polling starts even if opening the URL threw, because this call sits outside the try.
        StartCoroutine(getPayInfo());
    }
    //获取支付信息
    IEnumerator getPayInfo()
    {

        Debugger.Log("getPayInfo start ! payInfoIndex：" + payInfoIndex);
        // Each round is a new coroutine started by the previous one, not a loop; with the
        // three-second wait, 80 rounds give up after about 80 × 3 = 240 seconds plus request time.
        payInfoIndex += 1;
        // In both cases, a close button or the round limit, the chain ends with the failure tip.
        if (payInfoIndex >= 80 || isPayEnd)
        {
            yield return null;
            Close();
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { " Payment failed !" });
            yield break;
        }

        UnityWebRequest webRequest = null;
        // The wait comes before the query, so the first status check happens three seconds after
        // the window opens.
        yield return new WaitForSeconds(3);
        try
        {
            string queryUrl = "https://www.spaceshop.example/api/v1/game/pay/client/payStatus" + "?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&payInvokeGUID=" + payInvokeGUID;
            ;
            Debugger.Log("<color=cyan>getPayInfo queryUrl：" + queryUrl.Split('?')[0] + "</color>");
            Debugger.Log("getPayInfo  ! queryUrl:" + queryUrl.Split('?')[0]);

            // Posts an empty form; the GUID and the IDs travel in the query string.
            webRequest = UnityWebRequest.PostWwwForm(queryUrl, "");

            webRequest.certificateHandler = new WebRequestCertHandle();
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            webRequest.useHttpContinue = false;

            // A yield inside this try is allowed because it has only a finally; the finally
            // disposes this round's request, including rounds that started the next coroutine,
            // which creates its own request.
            yield return webRequest.SendWebRequest();

            // A failed request starts another round, as an unfinished payment does.
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("getPayInfo result:" + webRequest.error);
                StartCoroutine(getPayInfo());
            }
            else
            {

                try
                {
                    // data must parse as a JSON object holding payStatus; a missing field throws,
                    // and the catch below starts a new round.
                    string payStatusContent = JObject.Parse(webRequest.downloadHandler.text)["data"].ToString();
                    Debugger.Log("getPayInfo  ! data:" + payStatusContent);
                    string payStatus = JObject.Parse(payStatusContent)["payStatus"].ToString();
                    Debugger.Log("getPayInfo  ! payStatus:" + payStatus);
                    // "3" means success and "5" means failure; any other status shows the
                    // in-progress tip and polls again, counting toward the 80-round limit.
                    if ("3".Equals(payStatus))
                    {
                        isPayEnd = true;
                        Close();
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { " Payment successful !" });

                    }
                    else if ("5".Equals(payStatus))
                    {
                        // Failure closes the panel without setting isPayEnd; no further round is
                        // started from here.
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { " Payment failed !" });
                        Debugger.Log("getPayInfo isPayEnd =false !objects.paymentStatus" + payStatus + "   payInfoIndex:" + payInfoIndex);
                        Close();
                    }
                    else
                    {
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { " Payment in !" });
                        Debugger.Log("getPayInfo isPayEnd =false !objects.paymentStatus" + payStatus + "   payInfoIndex:" + payInfoIndex);
                        StartCoroutine(getPayInfo());
                    }

                }
                catch (Exception ex)
                {
                    Debugger.Log("getPayInfo error ！ error:" + ex);
                    StartCoroutine(getPayInfo());
                }

            }
        }
        finally
        {
            if (webRequest != null)
            {
                webRequest.Dispose();
                webRequest = null;
            }
        }

    }

    public override void Open(params object[] args)
    {
        // base.Open runs first; the inputs are cleared after the mode is chosen, so both views
        // start empty on every opening.
        base.Open(args);



        // In donation mode initDonation runs synchronously here, so Open returns only after the
        // query completes or fails.
        if (Constant.isDonationBtn)
        {
            //打赏模式
            donationObj.SetActive(true);
            tipsObj.SetActive(false);
            initDonation();
        }
        else
        {
            //小费模式
            donationObj.SetActive(false);
            tipsObj.SetActive(true);
        }

        donationAmountInput.text = "";
        leavingMessageInput.text = "";
        tipsAmountInput.text = "";
    }



    private void initDonation()
    {
        string serverUrl = "https://www.spaceshop.example/api/v1/game/donate/client/query"
           + "?userId=" + GameStart.CurrentUserId
           + "&sessionId=" + GameStart.SessionId
           + "&spaceId=" + LocalData.currSpaceId;
        Debugger.Log("getDonation  serverUrl :" + serverUrl.Split('?')[0]);
        string responseContent = "";
        try
        {
            // Sets the same process-wide TLS version and certificate callback as the product
            // panel's request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(serverUrl);
            request.Method = "POST";
            request.ContentType = "application/json";
            //发送请求并获取相应回应数据
            using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // 在这里对接收到的页面内容进行处理
            string charSet = response.ContentEncoding;

            if (string.IsNullOrEmpty(charSet) || charSet.Length < 1)
            {
                charSet = "UTF-8";
            }
            using StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charSet));
            responseContent = reader.ReadToEnd();

        }
        catch (System.Exception ex)
        {
            Debugger.Log(" UnpaidRecords error:ex!" + ex);
        }

        // If the request failed, responseContent stays empty, the parse below throws and is
        // logged, and the donation labels keep their previous text.
        Debugger.Log(" getDonation requestJosn:" + responseContent);
        try
        {

            string dataJson = JObject.Parse(responseContent)["data"].ToString();
            Debugger.Log(" getDonation data:" + dataJson);
            JObject dataObject = JObject.Parse(dataJson);

            string name = dataObject["name"].ToString();
            textName.text = name;

            string description = dataObject["description"].ToString();
            textDescription.text = description;

            string fundRaising = dataObject["raiseFund"].ToString();
            // Whole amounts get two decimals appended: "25" parses to 25, 25 % 1 == 0, so it shows
            // as "$25.00", while "25.5" is shown unchanged as "$25.5".
            if (!string.IsNullOrEmpty(fundRaising) && double.Parse(fundRaising) % 1 == 0)
            {
                fundRaising = fundRaising + ".00";
            }
            textTargetAmount.text = "$" + fundRaising;

            string totalDonateAmount = dataObject["totalDonateAmount"].ToString();
            if (!string.IsNullOrEmpty(totalDonateAmount) && double.Parse(totalDonateAmount) % 1 == 0)
            {
                totalDonateAmount = totalDonateAmount + ".00";
            }
            textAlreadyAmount.text = "$" + totalDonateAmount;

            Debugger.Log("getDonation  GameStart.username :" + GameStart.username);
            // The donor label shows the current user's name, not a value from the response.
            textDonor.text = GameStart.username;



        }
        catch (Exception ex)
        {
            Debugger.Log(" UnpaidRecords set Info errror! error:ex!" + ex);
        }
    }
    /// <summary>
    /// Same rule as the product panel: a certificate is accepted only when no SSL policy errors are
    /// reported.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
