/*
 * Lets the player choose how many dollars to carry into roulette. Open clears the input, requests
 * a mandatory settlement and then loads the user's treasure, copying each count into
 * CommonRoulette and onto the text fields. Saving checks the input against
 * CommonRoulette.totalDollars and sends it as the buy-in, which stores the returned gameUuid. It
 * then swaps this panel for UIRoulette. Every request is a blocking POST with userId and sessionId
 * in the query. The bet and settlement calls reuse the stored gameUuid, and logged URLs and bodies
 * pass through HideSessionId.
 */
using MS;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public class UIRouletteCarryChips : UIBase
{
    public Button btnSave;
    public Button btnCancel;
    // 键盘输入的筹码数量
    public InputField curryChipsInputField;

    /// <summary>
    /// Display fields, written at the end of GetUserTreasure from the CommonRoulette strings; they
    /// keep earlier values whenever that method stops early.
    /// </summary>
    public Text coin_Text;
    public Text diamond_Text;
    public Text silver_Text;
    public Text gold_Text;
    public Text ruby_Text;
    public Text mmvr_Text;
    public Text dollars_Text;

    protected override void Awake()
    {
        base.Awake();
        btnSave.onClick.AddListener(OnBtnSave);
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SingletonMono<UIMgr>.Ins.Close(UIType.UIRouletteCarryChips);
        });
    }

    /// <summary>
    /// Both requests run in order on the calling thread, so the panel waits for each. The treasure
    /// request starts only after the settlement call has returned or failed.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        curryChipsInputField.text = "";
        DoMandatorysettlement();
        GetUserTreasure();
    }

    /// <summary>
    /// Accepts any number above 0 and not above totalDollars. With totalDollars "15": "20" is
    /// rejected and the field reset to 15, "0" and "-3" are rejected the same way, and "12.5"
    /// passes and is sent as typed.
    /// </summary>
    private void OnBtnSave()
    {
        AudioMgr.Ins.PlayClickAudio("Click", false);


        Debugger.Log("UIRouletteCarryChips  OnBtnSava  start !");
        // Empty input only shows a tip and leaves the field as it is.
        if (string.IsNullOrEmpty(curryChipsInputField.text))
        {
            Debugger.Log("UIRouletteCarryChips  OnBtnSava  筹码数量不能为空 !");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " The Information cannot be empty .");  
            return;
        }
        double totalChips = double.Parse(curryChipsInputField.text);
        Debugger.Log("UIRouletteCarryChips  OnBtnSava  totalChips:" + totalChips);
        if (totalChips > double.Parse(CommonRoulette.totalDollars)|| totalChips <= 0 )
        {
            Debugger.Log("UIRouletteCarryChips  OnBtnSava  输入的筹码数量不规范 !");
            // Rejected input is replaced with the current maximum, so pressing save again without
            // editing carries all available dollars.
            curryChipsInputField.text = CommonRoulette.totalDollars;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, " Please provide valid details .");  
            return;
        } 
        //向服务器发送总共携带筹码数量
        BuyinDollars();

        SingletonMono<UIMgr>.Ins.Close(UIType.UIRouletteCarryChips);
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRoulette, null);

        Debugger.Log("UIRouletteCarryChips  OnBtnSava  end !");
    }
  

    /// <summary>
    /// If the request fails, requestJson stays empty and the parse error below is logged
    /// rather than leaving Open.
    /// </summary>
    private   void DoMandatorysettlement()
    {
        // Starts empty, so the log and the parse below still run after a failed request.
        string requestJson = "";
        try {
            string serverUrl = "https://www.game-server.example/api/v1/roulette/game/roulette/mandatorysettlement?";
            serverUrl += "userId=";
            serverUrl += GameStart.CurrentUserId;
        
            serverUrl += "&sessionId=";
            serverUrl += GameStart.SessionId;
        
            Debugger.Log(" DoMandatorysettlement serverUrl:"  + HideSessionId(serverUrl));

             string url = serverUrl;
        
             // ServicePointManager settings are process-wide. Each request method here sets both
             // again before creating its request, and they apply to every later HttpWebRequest in
             // the process.
             ServicePointManager.SecurityProtocol  = SecurityProtocolType.Tls12;
        
             // Accepts a server certificate only when the platform's own checks reported no
             // SslPolicyErrors.
             ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        
             HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
             // The POST carries no body; everything the server needs is in the query string.
             httpWebRequest.Method = "POST";
             httpWebRequest.ContentType = "application/json";
             // Blocks until the server responds. A non-success status makes GetResponse throw a
             // WebException, which lands in the catch below.
             HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
             string contentEncoding = httpWebResponse.ContentEncoding;
             // With no Content-Encoding header the body is decoded as UTF-8.
             if (contentEncoding == null || contentEncoding.Length < 1)
                 contentEncoding = "UTF-8";
             requestJson = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
         } catch (Exception ex) {
             Debugger.Log(" DoMandatorysettlement error:ex!"  + ex.ToString());
         }
        Debugger.Log(" DoMandatorysettlement requestJosn:" + requestJson);
        try {
            // Throws on an empty or non-JSON body and on a missing data field; the catch below
            // takes both.
            string messages = JObject.Parse(requestJson)["data"].ToString();
        } catch (Exception ex) {
            Debugger.Log(" DoMandatorysettlement parse error:ex!"  + ex.ToString());
        }
    }
    /// <summary>
    /// Expects data to hold a treasures array of treasureName/treasureNumber pairs plus coinCount,
    /// mmvr and dollar. data is turned into text and parsed again, which works whether the server
    /// sends it as a nested object or as a JSON string.
    /// </summary>
    private void GetUserTreasure()
    {
        string requestJson = "";
          try {
              string serverUrl = "https://www.game-server.example/api/v1/roulette/game/user/treasure?";
              serverUrl += "userId=";
              serverUrl += GameStart.CurrentUserId;
              serverUrl += "&sessionId=";
              serverUrl += GameStart.SessionId;
            
              Debugger.Log(" GetUserTreasure serverUrl:"  + HideSessionId(serverUrl));
            
              string url = serverUrl;
            
              ServicePointManager.SecurityProtocol  = SecurityProtocolType.Tls12;
            
              ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            
              HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
              httpWebRequest.Method = "POST";
              httpWebRequest.ContentType = "application/json";
              HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
              string contentEncoding = httpWebResponse.ContentEncoding;
              if (contentEncoding == null || contentEncoding.Length < 1)
                  contentEncoding = "UTF-8";
              requestJson = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
          } catch (Exception ex) {
              Debugger.Log(" GetUserTreasure error:ex!"  + ex.ToString());
          }
          Debugger.Log(" GetUserTreasure requestJosn:" + requestJson);
          // Parsing "data" sits inside the try, so a failed request or a response without "data"
          // is logged rather than thrown.
          //解析
          try {
              string messages = JObject.Parse(requestJson)["data"].ToString();
              if (!string.IsNullOrEmpty(messages)) {
                  JObject dataObject =  JObject.Parse(messages);
                  var treasures = JArray.Parse(dataObject["treasures"].ToString());
                  // Names are matched exactly and in lowercase: silver, ruby, gold and diamond.
                  // Other names are only logged, an empty number keeps the previous value, and if
                  // a name repeats the last entry wins.
                  if (treasures.Count > 0)
                  {
                      for (int i = 0; i < treasures.Count; i++)
                      {
                          // Each entry is reparsed from its text, so an entry that is not an
                          // object throws and ends the whole update in the catch.
                          JObject innerObject =  JObject.Parse(treasures[i].ToString());
                          string treasureName = innerObject["treasureName"].ToString();
                          string treasureNumber = innerObject["treasureNumber"].ToString();
                          Debugger.Log(" GetUserTreasure treasureName:" + treasureName);
                          Debugger.Log(" GetUserTreasure treasureNumber:" + treasureNumber);
                          if ("silver".Equals(treasureName))
                          {
                              if (!string.IsNullOrEmpty(treasureNumber)) {
                                  
                                  CommonRoulette.silverCoins = treasureNumber;
                              }

                          }else if ("ruby".Equals(treasureName))
                          {
                              if (!string.IsNullOrEmpty(treasureNumber)) {
                                
                                  CommonRoulette.rubyCoins = treasureNumber;
                              }
                          
                          }else if ("gold".Equals(treasureName))
                          {
                              if (!string.IsNullOrEmpty(treasureNumber)) {
                                
                                  CommonRoulette.goldCoins = treasureNumber;
                              }
                          
                          }else if ("diamond".Equals(treasureName))
                          {
                              if (!string.IsNullOrEmpty(treasureNumber)) {
                                  CommonRoulette.diamondCoins = treasureNumber;
                              }
                          
                          }
                         
                        

                          
                      }
                  }
              
                  // A missing coinCount, mmvr or dollar key gives a null token whose ToString
                  // throws. The update then stops, keeping counts already written to
                  // CommonRoulette but leaving the text fields unchanged.
                  string coinCount = dataObject["coinCount"].ToString();
                  if (!string.IsNullOrEmpty(coinCount)) {
                     
                      Debugger.Log(" GetUserTreasure coinCount:" + coinCount);
                      CommonRoulette.Coin = coinCount;
                  }
                  string mmvrCount= dataObject["mmvr"].ToString();
                  if (!string.IsNullOrEmpty(mmvrCount)) {
              
                      Debugger.Log(" GetUserTreasure mmvrCount:" + mmvrCount);
                      CommonRoulette.MMVR = mmvrCount;
                  }
                  string dollarCount= dataObject["dollar"].ToString();
                  if (!string.IsNullOrEmpty(dollarCount)) {
                      Debugger.Log(" GetUserTreasure dollarCount:" + dollarCount);
                      // This string is the upper bound OnBtnSave parses, so it must stay a plain
                      // number.
                      CommonRoulette.totalDollars = dollarCount;
                  }

                  // Text fields refresh only after every key above has parsed; an empty data
                  // leaves all of them showing earlier values.
                  silver_Text.text =  CommonRoulette.silverCoins;
                  gold_Text.text =  CommonRoulette.goldCoins;
                  ruby_Text.text = CommonRoulette.rubyCoins;
                  diamond_Text.text =  CommonRoulette.diamondCoins;
                  mmvr_Text.text = CommonRoulette.MMVR;
                  coin_Text.text = CommonRoulette.Coin;
                  dollars_Text.text = CommonRoulette.totalDollars;
              }
          
          } catch (Exception ex) {
              Debugger.Log(" GetUserTreasure info error:ex!" + ex.ToString());
          }
      
    }

    /// <summary>
    /// Sends the typed amount as the buy-in. When the response carries data, stores its gameUuid
    /// and buyindollar in CommonRoulette. The inner catch logs request errors and the outer one
    /// parse errors, so nothing escapes to OnBtnSave.
    /// </summary>
    private   void  BuyinDollars()
    {
        try {
            string serverUrl = "https://www.game-server.example/api/v1/roulette/game/buyindollar?";
            serverUrl += "userId=";
            serverUrl += GameStart.CurrentUserId;
        
            serverUrl += "&sessionId=";
            serverUrl += GameStart.SessionId;
         
            serverUrl += "&buyindollar=";
            // The raw input text goes into the query unencoded; it has already passed the numeric
            // range check in OnBtnSave.
            serverUrl += curryChipsInputField.text;
            Debugger.Log("BuyinDollars  serverUrl :" + HideSessionId(serverUrl));

            string requestJson = "";
            try {
                string url = serverUrl;
            
                ServicePointManager.SecurityProtocol  = SecurityProtocolType.Tls12;
            
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            
                HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
                string contentEncoding = httpWebResponse.ContentEncoding;
                if (contentEncoding == null || contentEncoding.Length < 1)
                    contentEncoding = "UTF-8";
                requestJson = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
            } catch (Exception ex) {
                Debugger.Log(" BuyinDollars error:ex!"  + ex.ToString());
            }
            Debugger.Log(" BuyinDollars requestJosn:" + requestJson);
            // After a failed request requestJson is still empty. This parse then throws and
            // control goes to the outer catch, with CommonRoulette left as it was.
            string messages = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" BuyinDollars data:" + messages);
            
           //解析
            if (!string.IsNullOrEmpty(messages)) {
                 JObject dataObject =  JObject.Parse(messages);
                 string gameUuid = dataObject["gameUuid"].ToString();
                 // BetRoulette and SettleAccounts send this value back. Before any buy-in succeeds
                 // they send the default "0", and after a failed one the previous value.
                 CommonRoulette.gameUuid = gameUuid;
                 Debugger.Log(" BuyinDollars gameUuid:" + gameUuid);
                 string dollar= dataObject["buyindollar"].ToString();
                 // totalDollar takes the server's buy-in amount; totalDollars, the carry limit, is
                 // not changed here.
                 CommonRoulette.totalDollar = dollar;
                 Debugger.Log(" BuyinDollars dollar:" + dollar);
           }
        } catch (Exception ex) {
           Debugger.Log(" BuyinDollars is  error !error:"+ ex.ToString());
       }
        
    }
    
    
    
    /// <summary>
    /// Posts a buy-in of a fixed 3.25 to the same endpoint as BuyinDollars and only logs the reply.
    /// The request sits in a try but the final parse does not, so an empty body or missing data
    /// field throws to the caller.
    /// </summary>
    private void BuyinDollar()
    {
        string requestJson = "";
        try {
            string serverUrl = "https://www.game-server.example/api/v1/roulette/game/buyindollar?";
            serverUrl += "userId=";
            serverUrl += GameStart.CurrentUserId;
        
            serverUrl += "&sessionId=";
            serverUrl += GameStart.SessionId;
            serverUrl += "&buyindollar=3.25"  ;
          
        
            Debugger.Log(" BuyinDollar serverUrl:"  + HideSessionId(serverUrl));
        
            string url = serverUrl;
        
            ServicePointManager.SecurityProtocol  = SecurityProtocolType.Tls12;
        
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        
            HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
            string contentEncoding = httpWebResponse.ContentEncoding;
            if (contentEncoding == null || contentEncoding.Length < 1)
                contentEncoding = "UTF-8";
            requestJson = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
        } catch (Exception ex) {
            Debugger.Log(" BuyinDollar error:ex!"  + ex.ToString());
        }
        Debugger.Log(" BuyinDollar requestJosn:" + requestJson);
        string messages = JObject.Parse(requestJson)["data"].ToString();
        Debugger.Log(" BuyinDollar requestJosn:" + requestJson);
    }

    /// <summary>
    /// Posts a JSON body with a fixed bet of 1, multiple of 2.5 and game result of 5 for the stored
    /// gameUuid, with userId and sessionId in both query and body. It uses HttpClient rather than
    /// HttpWebRequest and catches only HttpRequestException, whose text is logged as the result.
    /// </summary>
    private void BetRoulette()
    {
       
        string url = $"https://www.game-server.example/api/v1/roulette/game/roulette/bet?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";
        Debugger.Log("BetRoulette  jsonContent========="+HideSessionId(url));
        string str = string.Empty;

        Dictionary<string, string> param = new Dictionary<string, string>
        {
            { "userId", GameStart.CurrentUserId },
            { "sessionId", GameStart.SessionId },
            { "bet", "1" },
            { "multiple", "2.5" },
            { "gameResult", "5" },
            { "gameUuid", CommonRoulette.gameUuid }
        };

        try
        {
            // Serializes the dictionary as a flat object whose values are all strings, e.g.
            // {"bet":"1","multiple":"2.5",...}.
            string jsonContent = JsonConvert.SerializeObject(param);
            Debugger.Log("jsonContent========="+HideSessionId(jsonContent));
            StringContent content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

            using (HttpClient ApskGet = new HttpClient())
            {
                // Waiting on the task blocks until the POST completes; a non-success status leaves str empty
                // and only the result is logged.
                HttpResponseMessage rep = ApskGet.PostAsync(url, content).GetAwaiter().GetResult();
                if (rep.IsSuccessStatusCode)
                {
                    // Reading the body also blocks, on the task's Result.
                    str = rep.Content.ReadAsStringAsync().Result;
                }
            }
        } catch (HttpRequestException e)
        {
            str = e.ToString();
        }

        Debugger.Log("update space data result :" + str);
    }

    /// <summary>
    /// Settles the game named by CommonRoulette.gameUuid; any failure, including a parse of an
    /// empty body, ends in the outer catch.
    /// </summary>
    private void SettleAccounts()
    {

        try {
            string serverUrl = "https://www.game-server.example/api/v1/roulette/game/roulette/settleaccounts?";
            serverUrl += "userId=";
            serverUrl += GameStart.CurrentUserId;
         
            serverUrl += "&sessionId=";
            serverUrl += GameStart.SessionId;
          
            serverUrl += "&gameUuid=";
            serverUrl +=CommonRoulette.gameUuid;
        
            Debugger.Log("Settleaccounts  serverUrl :" + HideSessionId(serverUrl));
            
            string requestJson = "";
            try {
                string url = serverUrl;
            
                ServicePointManager.SecurityProtocol  = SecurityProtocolType.Tls12;
            
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            
                HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
                string contentEncoding = httpWebResponse.ContentEncoding;
                if (contentEncoding == null || contentEncoding.Length < 1)
                    contentEncoding = "UTF-8";
                requestJson = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
            } catch (Exception ex) {
                Debugger.Log(" Settleaccounts error:ex!"  + ex.ToString());
            }
            Debugger.Log(" Settleaccounts requestJosn:" + requestJson);
            // As in the buy-in, an empty body after a failed request makes this parse throw into
            // the outer catch; the data value is only logged.
            string messages = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" Settleaccounts data:" + messages);
      
           
            
        } catch (Exception ex) {
            Debugger.Log(" BuyinDollars is  error !error:"+ ex.ToString());
        }
      

    }
    
    
    
    
    /// <summary>
    /// Https证书校验回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="certificate"></param>
    /// <param name="chain"></param>
    /// <param name="errors"></param>
    /// <returns></returns>
    bool CheckValidationResult(object sender,X509Certificate certificate,X509Chain chain,SslPolicyErrors errors)
    {
        // True only when the platform reported no SslPolicyErrors; a name mismatch or an untrusted
        // chain makes the request fail.
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Masks every occurrence of the current session id with "***": with id abc,
    /// "...&amp;sessionId=abc" becomes "...&amp;sessionId=***". An empty id is skipped because
    /// string.Replace throws on an empty search string.
    /// </summary>
    private static string HideSessionId(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(GameStart.SessionId))
            return text;
        return text.Replace(GameStart.SessionId, "***");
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
