/*
 * Sends space, ticket, donation, battle and 3D-library requests to one HTTP server, then passes
 * the parsed results back through callbacks or return values. Most methods put
 * GameStart.CurrentUserId and GameStart.SessionId into the query string or the body and make a
 * blocking request. A JSON reply's "status", "data" and "message" then decide whether a callback
 * runs. HttpUploadSpaceData calls SavaDonationData and then SavaTicketData after a successful
 * save, passing each the space id the server returned. The HttpWebRequest-based methods reset
 * process-wide ServicePointManager settings on every call and check certificates through
 * CheckValidationResult, and HideSessionId masks the session id in every URL or body before it is
 * logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using UnityEngine.Networking;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using YooAsset;
using TriLibCore.Utils;
using Mirror;
using Photon.Pun;
using UnityEngine.SceneManagement;
using System.Linq;

public partial class ToolMgr : MS.Entity
{
    /// <summary>
    /// Masks the current session id in text bound for the log. Null or empty text comes back
    /// unchanged, and so does any text while no session id is set, because replacing an empty
    /// string is not allowed.
    /// </summary>
    private static string HideSessionId(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(GameStart.SessionId))
        {
            return text;
        }
        // Every occurrence is replaced, so a URL and a JSON body that both carry the id are fully
        // masked. For example, with SessionId "abc", "...&sessionId=abc" is logged as
        // "...&sessionId=***".
        return text.Replace(GameStart.SessionId, "***");
    }

    /// <summary>
    /// Saves a new space. This blocks the calling thread until the POST completes, because it waits
    /// on the task. The callback runs only when the reply's status field reads "200", and it
    /// receives the new space id from "data" together with the template parsed from the raw detail.
    /// </summary>
    public void HttpUploadSpaceData(string templateId, string name, bool isSupportTips, bool isSupportDonation, bool isSupportTicket,string detail, Action<string, TemplateData> HttpUploadSpaceDataCallBack)
    {
        // result stays empty unless a success status lets the body be read. The empty check after
        // the try block relies on this to end the method without a callback.
        string result = string.Empty;
        // userId and sessionId are concatenated as they are, with no escaping, so they reach the
        // server exactly as stored in GameStart.
        var url = "https://www.spaceserver.example/api/v1/game/editor/space/save?userId="
            + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        // Only the logged copy is masked. The request itself still carries the real session id.
        Debugger.Log("HttpUploadSpaceData url:" + HideSessionId(url));
        string desc = detail;
        // The detail is encoded with the platform default encoding before Base64, not UTF-8. The
        // server has to decode it the same way, or any non-ASCII text in the detail will come back
        // changed.
        byte[] descBytes = System.Text.Encoding.Default.GetBytes(desc);
        // The template is parsed from the raw JSON before it is Base64-encoded. If the detail is
        // not valid JSON, this throws before any request is sent.
        TemplateData templateData = JsonConvert.DeserializeObject<TemplateData>(detail);
        // From here on, desc holds the Base64 text sent as "detail". The raw JSON is used only for
        // templateData, which is handed to the callback on success.
        desc = Convert.ToBase64String(descBytes);

        // The texture is read once into tempTexture2D. The request body and the PNG cached on disk
        // after a successful save therefore come from the same texture reference.
        Texture2D tempTexture2D=null;
        if (LocalData.spaceThumbTexture2D != null)
        {
            tempTexture2D= LocalData.spaceThumbTexture2D;
        }
        // When LocalData.spaceThumbTexture2D is null, an empty thumbnail is sent.
        string thumbnail2 = tempTexture2D != null ? Convert.ToBase64String(tempTexture2D.EncodeToPNG()) : "";

        Debugger.Log("update space data isSupportTips :" + isSupportTips);
        Debugger.Log("update space data isSupportDonation :" + isSupportDonation);
        Debugger.Log("update space data isSupportTicket :" + isSupportTicket);
        // Each flag is sent as "1" or "0", not as a boolean. For example, isSupportTips=true
        // becomes "1".
        int tipsParameter = 0;
        int donationParameter = 0;
        int ticketParameter = 0;
        if (isSupportTips)
        {
            tipsParameter = 1;
        }
        if (isSupportDonation)
        {
            donationParameter = 1;
        }
        if (isSupportTicket)
        {
            ticketParameter = 1;
        }

        // The session id travels in both the query string and the JSON body.
        Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "userId", GameStart.CurrentUserId },
                { "sessionId", GameStart.SessionId },
                { "templateId", templateId },
                { "audioUrl",MathCalc.RadioURL },
                { "name", name },
                { "detail", desc },
                { "thumbnail", thumbnail2 },
                { "isSupportTips", tipsParameter.ToString() },
                { "isSupportDonation", donationParameter.ToString() },
                { "isSupportTicket", ticketParameter.ToString() }
            };
        // Only HttpRequestException is caught. Any other exception propagates to the caller.
        try
        {
            // Serialising the dictionary gives a flat JSON object in which every value is a
            // string, including the 0/1 flags and the Base64 detail and thumbnail.
            string json = JsonConvert.SerializeObject(parameters);
            Debugger.Log("jsonContent========="+ HideSessionId(json));

            // The whole body is sent as UTF-8 JSON. Only the "detail" value inside it went through
            // the default-encoding step before Base64.
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            using (var client = new HttpClient())
            {
                // GetAwaiter().GetResult() waits for the POST and rethrows the task's own
                // exception instead of wrapping it, so a network failure reaches the
                // HttpRequestException catch below.
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                // On a non-success status, result stays empty and the method returns without a
                // callback.
                if (response.IsSuccessStatusCode)
                {
                    // The body is read inside the using block, before the client is disposed.
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            // The caught exception text is not JSON, so it is logged and the method returns.
            Debugger.Log("update space data result :" + httpRequestException);
            return;
        }
        // Reached after a non-success status. Nothing was read, so there is nothing to parse and
        // no callback runs.
        if (string.IsNullOrEmpty(result))
        {
            return;
        }

        Debugger.Log("update space data result :" + result);
        // JObject.Parse throws when a success reply is not a JSON object. That exception is not
        // caught in this method and reaches the caller.
        JObject jsonObj = JObject.Parse(result);
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            // This expects "status", "data" and "message" to all be present. If any is missing,
            // the indexer returns null and ToString throws.
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            // The status is compared as text. A numeric 200 in the reply becomes "200" through
            // ToString and matches, while any other value, such as 500, goes to the else branch.
            if (statusLabel.Equals("200"))
            {

               // This call runs only on the success path, before the thumbnail is cached or any
               // follow-up request is made.
               Ins.AddIntegralValue("4");
                Debugger.Log("dataInfo:" + dataInfo);
                // The thumbnail is cached per user and per returned space id. For example, with
                // user "bob" and space id "42", the file is
                // SpaceIconThumbnails/bob/SpaceIcon_42.png under the temp download path.
                string appPath1 = ConstDef.DownloadTempFilePath
                  +"/SpaceIconThumbnails/"+GameStart.username;
                string thumbnailPath = appPath1+"/SpaceIcon_"+dataInfo+".png";
                // The per-user folder is created the first time that user saves. Later saves find
                // it already there.
                if (!Directory.Exists(appPath1))
                {
                    Directory.CreateDirectory(appPath1);
                }
                // Any existing file for the same space id is deleted first, so the new upload
                // replaces it.
                if (File.Exists(thumbnailPath))
                {
                    File.Delete(thumbnailPath);
                }
                // When there is no thumbnail, the old file has already been deleted and no new one
                // is written. No cached icon remains for this space id.
                if (tempTexture2D != null)
                {
                    File.WriteAllBytes(thumbnailPath, tempTexture2D.EncodeToPNG());
                }
                Debugger.Log("thumbnailPath======="+ thumbnailPath);
                Debugger.Log("HttpUploadSpaceData isSupportDonation:" + isSupportDonation);
                // Donation and ticket settings can only be saved after the space exists, because
                // both need the space id the server just returned. Each is a separate blocking
                // request.
                if (isSupportDonation)
                {
                    // SavaDonationData and SavaTicketData catch and log their own errors. A
                    // failure in either still lets the ticket request and the callback below run.
                    SavaDonationData(dataInfo);
                }
                Debugger.Log("HttpUploadSpaceData isSupportTicket:" + isSupportTicket);
                if (isSupportTicket)
                {
                    SavaTicketData(dataInfo);
                }
                // The callback runs only after both follow-up requests have returned, because each
                // of them blocks.
                HttpUploadSpaceDataCallBack(dataInfo, templateData);
            }
            else
            {
                // On a non-200 status only the message is logged. No file is written, no follow-up
                // request is sent and the callback does not run.
                Debugger.Log("Add image checkImage is  error !error:" + message);
            }
        }
    }

    /// <summary>
    /// Sends the ticket settings from LocalDataOther as query parameters on an empty POST. The
    /// reply's "data" is read but not used, and every failure is logged and swallowed.
    /// </summary>
    public void SavaTicketData(string spaceId)
    {
        // This outer try covers everything, including the parse of an empty reply, so the method
        // never throws to its caller.
        try
        {
            // enable is sent as "1" only when LocalDataOther.isEnable is true, and as "0"
            // otherwise.
            string isTicketEnable = "0";
            if (LocalDataOther.isEnable)
            {
                isTicketEnable = "1";
            }
            // The description is escaped; the other values are concatenated into the URL as they are.
            string serverUrl = "https://www.spaceserver.example/api/v1/game/ticket/client/add?userId="+GameStart.CurrentUserId
             + "&sessionId="+GameStart.SessionId
             + "&spaceId=" + spaceId
             + "&spaceHeight=" + LocalDataOther.spaceHeight
             + "&dayTicket=" + LocalDataOther.ticketPrice
             + "&monthlyTicket=" + LocalDataOther.monthlyTicket
             + "&seasonTicket=" + LocalDataOther.seasonTicket
             + "&annualTicket=" + LocalDataOther.anualTicket
             + "&foreverTicket=" + LocalDataOther.ifetimeTicke
             + "&enable=" + isTicketEnable
              + "&description=" + Uri.EscapeDataString(LocalDataOther.description ?? string.Empty);
            Debugger.Log("SavaTicketData  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                // These calls set process-wide ServicePointManager state. They affect every
                // HttpWebRequest in the app, not just this one.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                // Certificates are accepted only when chain validation reports no errors, as
                // CheckValidationResult shows.
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                // The POST has no body. Although a JSON content type is set, every value travels
                // in the query string built above.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                // GetResponse throws a WebException on an error status as well as on a network
                // failure. The inner catch logs it and requestJson stays empty.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                // If the response has no Content-Encoding, it is decoded as UTF-8. Note that
                // Content-Encoding usually names a compression such as gzip rather than a charset,
                // and Encoding.GetEncoding throws on such names.
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                // ReadToEnd reads the whole reply into one string, which is then parsed below.
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" SavaTicketData error:ex!" + ex.ToString());
            }
            Debugger.Log(" SavaTicketData requestJosn:" + requestJson);
            // If the request failed, requestJson is empty and this parse throws. The outer catch
            // then logs it.
            string data = JObject.Parse(requestJson)["data"].ToString();
        }
        catch (Exception ex)
        {
            Debugger.Log(" SavaTicketData is  error !error:" + ex.ToString());
        }
    }
    /// <summary>
    /// 获取门票数据
    /// </summary>
    public TicketModel GetTicketData(string spaceId,string userId)
    {
        // The model starts with default values. It is returned unchanged when the request, the
        // reply parse or the "data" check fails before any field is set.
        TicketModel tempTicketModel=new TicketModel();
        try
        {
            // This overload sends the userId argument rather than GameStart.CurrentUserId,
            // together with the current session id, to the query endpoint.
            string serverUrl = "https://www.spaceserver.example/api/v1/game/ticket/client/query?userId="
                +userId+
                "&sessionId="+GameStart.SessionId
             + "&spaceId=" + spaceId;
               
            Debugger.Log("GetTicketData  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" SavaTicketData error:ex!" + ex.ToString());
            }
            Debugger.Log(" GetTicketData requestJosn:" + requestJson);
            // When the request failed, requestJson is empty and this parse throws. The outer catch
            // logs it and the default model is returned.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" GetTicketData data:" + data);
            // A JSON null in "data" becomes an empty string through ToString. That case skips the
            // field reads and returns the default model.
            if (!string.IsNullOrEmpty(data))
            {
                // Here "data" must be a single JSON object. The one-argument overload expects an
                // array instead.
                JObject jsonData = JObject.Parse(data);
                tempTicketModel = new TicketModel();
                // Every listed field must be present in "data". If one is missing, this throws,
                // and the outer catch then returns whatever was assigned before the throw.
                tempTicketModel.Description = jsonData["description"].ToString();
                tempTicketModel.DayTicket = jsonData["dayTicket"].ToString();
                tempTicketModel.SeasonTicket = jsonData["seasonTicket"].ToString();
                // The server names differ from the model's: "monthlyTicket" fills MonthTicket and
                // "foreverTicket" fills LifetimeTicke. These names match the query keys that
                // SavaTicketData sends, so keep both in step.
                tempTicketModel.MonthTicket = jsonData["monthlyTicket"].ToString();
                tempTicketModel.AnualTicket = jsonData["annualTicket"].ToString();
                tempTicketModel.SpaceHeight = jsonData["spaceHeight"].ToString();
                tempTicketModel.LifetimeTicke = jsonData["foreverTicket"].ToString();
                Debugger.Log(" GetTicketData ticketModel:" + tempTicketModel.ToString());
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" GetTicketData is  error !error:" + ex.ToString());
        }
        return tempTicketModel;
    }

    /// <summary>
    /// 获取门票数据
    /// </summary>
    public TicketModel GetTicketData(string spaceId)
    {
        // This overload has the same shape as the two-argument one, but it queries a different
        // endpoint with GameStart.CurrentUserId and reads its fields from the first element of an
        // array.
        TicketModel tempTicketModel = new TicketModel();
        try
        {
            string serverUrl = "https://www.spaceserver.example/api/v1/game/ticket/client/exist/ticket?userId=" + GameStart.CurrentUserId
                +"&sessionId="+GameStart.SessionId
             + "&spaceId=" + spaceId;

            Debugger.Log("GetTicketData  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" SavaTicketData error:ex!" + ex.ToString());
            }
            Debugger.Log(" GetTicketData requestJosn:" + requestJson);
            // An empty requestJson from a failed request makes this parse throw, and the outer
            // catch then returns the default model.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" GetTicketData data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                Debugger.Log(" GetTicketData data:" + data);
                // JArray.Parse throws when "data" is an object rather than an array. The outer
                // catch then logs the error and the default model is returned.
                JArray jsonDataLists = JArray.Parse(data);
                Debugger.Log(" GetTicketData ticketModelLists:" + jsonDataLists.Count);
                // An empty array leaves the default model. When there are several entries, only
                // index 0 is read.
                if (jsonDataLists.Count > 0)
                {
                    // The element is turned back into text and reparsed to get a JObject for the
                    // field lookups below.
                    string dataString1 = jsonDataLists[0].ToString();
                    Debugger.Log(" GetTicketData ticketModel:" + dataString1);
                    JObject jsonData = JObject.Parse(dataString1);
                    tempTicketModel = new TicketModel();
                    // The field names and their mapping onto TicketModel are the same as in the
                    // two-argument overload.
                    tempTicketModel.Description = jsonData["description"].ToString();
                    tempTicketModel.DayTicket = jsonData["dayTicket"].ToString();
                    tempTicketModel.SeasonTicket = jsonData["seasonTicket"].ToString();
                    tempTicketModel.MonthTicket = jsonData["monthlyTicket"].ToString();
                    tempTicketModel.AnualTicket = jsonData["annualTicket"].ToString();
                    tempTicketModel.SpaceHeight = jsonData["spaceHeight"].ToString();
                    tempTicketModel.LifetimeTicke = jsonData["foreverTicket"].ToString();
                    Debugger.Log(" GetTicketData ticketModel:" + tempTicketModel.ToString());
                }
               
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" GetTicketData is  error !error:" + ex.ToString());
        }
        return tempTicketModel;
    }

    /// <summary>
    /// 获取门票状态
    /// </summary>
    public bool GetTicketPayInfo(string spaceId)
    {
        // false is returned on every failure path: a failed request, an unparsable reply, a null
        // "data" or a missing or non-numeric "ticketValid".
        bool isPayTicket = false;
        try
        {
            // On this endpoint the current user is sent as buyerId, not userId.
            string serverUrl = "https://www.spaceserver.example/api/v1/game/ticket/client/check/expiration?buyerId="
                +GameStart.CurrentUserId+
                "&sessionId="+GameStart.SessionId
             + "&spaceId=" + spaceId;

            Debugger.Log("GetTicketPayInfo  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" GetTicketPayInfo error:ex!" + ex.ToString());
            }
            Debugger.Log(" GetTicketPayInfo requestJosn:" + requestJson);
            // An empty reply from a failed request throws here, and the catch leaves isPayTicket
            // false.
            string data = JObject.Parse(requestJson)["data"].ToString();
            if (!string.IsNullOrEmpty(data))
            {
                // ticketValid is read as text and then parsed as an integer. A value of 1 or "1"
                // gives true, 0 gives false, and anything non-numeric throws into the catch, which
                // also gives false.
                if (int.Parse(JObject.Parse(data)["ticketValid"].ToString()) == 1)
                {
                    isPayTicket = true;
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(" GetTicketPayInfo is  error !error:" + ex.ToString());
        }
        return isPayTicket;
    }


    /// <summary>
    /// Sends the donation settings from LocalDataOther as unescaped query parameters on an empty
    /// POST. Failures are logged and swallowed, and the reply's "data" is not used.
    /// </summary>
    public void SavaDonationData(string spaceId)
    {
        // Every exception is caught and logged here, so HttpUploadSpaceData can call this and
        // still continue with its ticket request and callback.
        try
        {
            // enable is sent as "1" only when LocalDataOther.isEnableOfDonation is true.
            string isDonationEnable = "0";
            if (LocalDataOther.isEnableOfDonation)
            {
                isDonationEnable = "1";
            }
            // Only name and description go through Uri.EscapeDataString, with null treated as
            // empty. raiseFund, donateType and validMonth are concatenated in their default string
            // form.
            string serverUrl = "https://www.spaceserver.example/api/v1/game/donate/client/save?userId="
                + GameStart.CurrentUserId+
                "&sessionId="+GameStart.SessionId
             + "&name="+Uri.EscapeDataString(LocalDataOther.donationName ?? string.Empty)
             + "&spaceId=" + spaceId
             + "&raiseFund=" + LocalDataOther.raiseFundOfDonation
             + "&donateType=" + LocalDataOther.donationType
             + "&validMonth=" + LocalDataOther.validMonthOfDonation
              + "&description=" + Uri.EscapeDataString(LocalDataOther.descriptionOfDonation ?? string.Empty)
             + "&enable=" + isDonationEnable;
            Debugger.Log("SavaDonationData  serverUrl :" + HideSessionId(serverUrl));
            string requestJson = "";
            try
            {
                string url = serverUrl;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                // As in SavaTicketData, an error status raises a WebException here, and
                // requestJson stays empty after the inner catch logs it.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码  
                }
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" SavaDonationData error:ex!" + ex.ToString());
            }
            Debugger.Log(" SavaDonationData requestJosn:" + requestJson);
            // Parsing an empty reply throws, and the outer catch logs it. In both cases nothing is
            // returned to the caller.
            string data = JObject.Parse(requestJson)["data"].ToString();
        }
        catch (Exception ex)
        {
            Debugger.Log(" SavaDonationData is  error !error:" + ex.ToString());
        }
    }
    /// <summary>
    /// Server certificate callback used by the HttpWebRequest calls above. It accepts a certificate
    /// only when validation found no policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
     System.Net.Security.SslPolicyErrors errors)
    {
        // Any policy error, such as a name mismatch or a chain error, returns false. The request
        // then fails with an exception, which each calling method catches and logs.
        return errors == System.Net.Security.SslPolicyErrors.None;
    }


    /// <summary>
    /// Edits an existing space. When isEditDetail is false, "detail" is left out of the body so the
    /// stored detail is kept. On a non-success status the error callback runs once and the method
    /// returns.
    /// </summary>
    public void HttpEditSpaceData(bool isEditDetail, string spaceId, string templateId,string name, string description,
        bool isSupportTips,bool isSupportDonation,bool isSupportTicket, string detail, 
        string posX, string posY, string posZ, string scale,string rotaY,string spaceStatus,
       string country,string address,Action<string> HttpEditSpaceDataCallBack, Action HttpEditSpaceDataErrorCallBack)
    {
        Debugger.Log("HttpEditSpaceData================name"+name);
        string result = string.Empty;
        // Only userId and sessionId are in the query string. spaceId and every edited value travel
        // in the JSON body.
        var url = "https://www.spaceserver.example/api/v1/game/editor/space/edit?userId="
     + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("HttpEditSpaceData url:" + HideSessionId(url));
        string desc = detail;
        Debugger.Log("spaceId====="+ spaceId);
        Debugger.Log("HttpEditSpaceData detail====="+detail);
        Debugger.Log("HttpEditSpaceData lan====="+posX+"      lon====="+posY);
        // Detail is Base64-encoded from the default encoding even when isEditDetail is false and
        // the value is left out of the body.
        byte[] descBytes = System.Text.Encoding.Default.GetBytes(desc);
        desc = Convert.ToBase64String(descBytes);
        // audioURL is always sent as an empty string from this method.
        string audioURL= "";
        Debugger.Log("audioURL:"+audioURL);

        Debugger.Log("HttpEditSpaceData==================isSupportTips"+isSupportTips+ " isSupportDonation:"+ isSupportDonation+ " isSupportTicket:"+ isSupportTicket);
        Debugger.Log("update space data isSupportTips :" + isSupportTips);
        Debugger.Log("update space data isSupportDonation :" + isSupportDonation);
        Debugger.Log("update space data isSupportTicket :" + isSupportTicket);
        int tipsParameter = 0;
        int donationParameter = 0;
        int ticketParameter = 0;
        if (isSupportTips)
        {
            tipsParameter = 1;
        }
        if (isSupportDonation)
        {
            donationParameter = 1;
        }
        if (isSupportTicket)
        {
            ticketParameter = 1;
        }
        // This empty dictionary is always replaced in one of the two branches below.
        Dictionary<string, string> parameters=new Dictionary<string, string>();
        // The two dictionaries differ only in the "detail" entry.
        if (isEditDetail)
        {
            parameters = new Dictionary<string, string>
            {
                { "userId", GameStart.CurrentUserId },
                { "sessionId", GameStart.SessionId },
                { "spaceId", spaceId },
                { "templateId", templateId },
                { "name", name },
                { "description", description },
                { "detail", desc },
                { "posX", posX },
                { "posY", posY },
                { "posZ", posZ },
                { "scale", scale },
                { "rotaY", rotaY },
                 { "status", spaceStatus },
                { "isSupportTips", tipsParameter.ToString() },
                { "isSupportDonation", donationParameter.ToString() },
                { "isSupportTicket", ticketParameter.ToString() },
                { "audioURL", audioURL },
                { "country", country },
                { "address", address }
            };
        }
        else
        {
            parameters = new Dictionary<string, string>
            {
                { "userId", GameStart.CurrentUserId },
                { "sessionId", GameStart.SessionId },
                { "spaceId", spaceId },
                { "templateId", templateId },
                { "name", name },
                { "description", description },
                { "posX", posX },
                { "posY", posY },
                { "posZ", posZ },
                { "scale", scale },
                { "rotaY", rotaY },
                 { "status", spaceStatus },
                { "isSupportTips", tipsParameter.ToString() },
                { "isSupportDonation", donationParameter.ToString() },
                { "isSupportTicket", ticketParameter.ToString() },
                { "audioURL", audioURL },
                 { "country", country },
                { "address", address }
            };
        }
        try
        {
            // Serialisation gives a flat JSON object of string values. The flags go as "1" or "0",
            // and the coordinates, scale and rotation as the strings passed in.
            string json = JsonConvert.SerializeObject(parameters);
            Debugger.Log("jsonContent========="+ HideSessionId(json));

            var content = new StringContent(json, Encoding.UTF8, "application/json");
            using (var client = new HttpClient())
            {
                // The wait rethrows a network failure as HttpRequestException, which the catch
                // below turns into one call of the error callback.
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
                else
                {
                    // After this, result is still empty, so the method returns.
                    HttpEditSpaceDataErrorCallBack();
                    return;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            result = httpRequestException.ToString();
            // The exception text is not JSON, so the method returns after the error callback.
            HttpEditSpaceDataErrorCallBack();
            return;
        }

        Debugger.Log("update space data result :" + result);
        // A success status whose body is not JSON throws here. Neither callback runs and the
        // exception reaches the caller, because this parse is not inside a try block.
        JObject jsonObj = JObject.Parse(result);
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            // On success the callback receives the spaceId argument, not the reply's "data".
            if (statusLabel.Equals("200"))
            {
                Debugger.Log("dataInfo:" + dataInfo);
                HttpEditSpaceDataCallBack(spaceId);
            }
            else
            {
                Debugger.Log("Add image checkImage is  error !error:" + message);
                // A non-200 status in the reply runs the error callback once and does not run the
                // success callback.
                HttpEditSpaceDataErrorCallBack();
            }
        }
        else
        {
            HttpEditSpaceDataErrorCallBack();
        }
    }

    /// <summary>
    /// Updates only the detail of a space. The body is form-encoded, unlike the JSON body used by
    /// HttpEditSpaceData on the same endpoint, and the session id goes only in the body. Failures
    /// produce no callback.
    /// </summary>
    public void HttpUpdateSpaceDetailData(string spaceId, string detail, Action<string> HttpUpdateSpaceDetailDataCallBack)
    {
        // This logs the inherited name member, not an argument of this method.
        Debugger.Log("HttpUpdateSpaceDetailData==================name" + name);
        string result = string.Empty;
        // The URL has no query string. userId and sessionId travel only in the form body built
        // below.
        var url = "https://www.spaceserver.example/api/v1/game/editor/space/edit";
        string desc = detail;

        // Detail is Base64-encoded from the default encoding in the same way as in
        // HttpUploadSpaceData and HttpEditSpaceData.
        byte[] descBytes = System.Text.Encoding.Default.GetBytes(desc);
        desc = Convert.ToBase64String(descBytes);
        Dictionary<string, string> parameters=new Dictionary<string, string>
        {

            { "spaceId", spaceId },
            { "userId", GameStart.CurrentUserId },
            { "sessionId", GameStart.SessionId },
            { "detail", desc },
        };

        try
        {
            // FormUrlEncodedContent percent-encodes each value. Base64 characters such as '+' and
            // '/' in the detail therefore reach the server unchanged instead of being read as form
            // syntax.
            HttpContent content = new FormUrlEncodedContent(parameters);

            using (var client = new HttpClient())
            {
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            // On a network failure, result holds the exception text. The parse below then fails
            // and the method returns without a callback.
            result = httpRequestException.ToString();
        }

        Debugger.Log("update space data result :" + result);
        JObject jsonObj;
        try
        {
            // An empty result left by a non-success status also fails to parse, so the method ends
            // here with only a log line.
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpUpdateSpaceDetailData parse error:" + ex.ToString());
            return;
        }
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (statusLabel.Equals("200"))
            {

                Debugger.Log("HttpUpdateSpaceDetailData:" + dataInfo);
                // The callback receives the spaceId argument. The reply's "data" is only logged.
                HttpUpdateSpaceDetailDataCallBack(spaceId);
            }
            else
            {
                Debugger.Log("Add image checkImage is  error !error:" + message);
            }
        }
    }

    /// <summary>
    /// 拷贝空间
    /// </summary>
    public void HttpCopySpaceData(string spaceId, Action<string> HttpCopySpaceDataCallBack, Action HttpCopySpaceDataErrorCallBack)
    {
        string result = string.Empty;
        // The source spaceId is concatenated into the query string without escaping, next to the
        // user and session ids.
        var url = "https://www.spaceserver.example/api/v1/game/editor/space/copy?userId="
    + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("HttpCopySpaceData url:" + HideSessionId(url));
        try
        {
            using (var client = new HttpClient())
            {
                // All of the input is in the query string, so the POST has no body.
                HttpResponseMessage response = client.PostAsync(url, null).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            // The exception text stored here is not JSON. The parse below fails, and the method
            // returns without calling either callback.
            result = httpRequestException.ToString();
        }

        Debugger.Log("copy space data result :" + result);
        JObject jsonObj;
        try
        {
            // An empty result from a non-success status makes this parse throw too. The error
            // callback runs only when a parsed reply has a non-200 status.
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpCopySpaceData parse error:" + ex.ToString());
            return;
        }
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (statusLabel.Equals("200"))
            {
                Debugger.Log("copy space data dataInfo:" + dataInfo);
                // The callback receives the reply's "data" as text, not the spaceId argument
                // passed in.
                HttpCopySpaceDataCallBack(dataInfo);
            }
            else
            {
                Debugger.Log("copy space data is  error !error:" + message);
                // Only a parsed reply with a non-200 status reaches the error callback. Network
                // and parse failures return earlier without it.
                HttpCopySpaceDataErrorCallBack();
            }
        }
    }

    /// <summary>
    /// 保存战斗结果数据
    /// </summary>
    public void HttpSaveBattleResultData(BattleResultData battleResultData,
        Action<string> HttpSaveBattleResultDataCallBack)
    {
        Debugger.Log("HttpSaveBattleResultData");
        string result = string.Empty;
        var url = "https://www.spaceserver.example/api/v1/game/battle/savebattle";
        // userId and sessionId come from battleResultData rather than GameStart, so the record is
        // sent with whichever session it was built with. isWin is sent as the string it already
        // is, and the counts, rank and level are sent through ToString.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "battleId", battleResultData.battleId },
            { "userId", battleResultData.userId },
            { "sessionId", battleResultData.sessionId },
            { "battleType", battleResultData.gameBattleType.ToString() },
            { "gameName", battleResultData.gameName },
            { "battleLocation", battleResultData.battleLocation },
            { "isWin", battleResultData.isWin },
            { "ourSideKillSum", battleResultData.ourSideKillSum.ToString() },
            { "enemyKillSum", battleResultData.enemyKillSum.ToString()},
            { "rank", battleResultData.rank.ToString() },
            { "killCount", battleResultData.killCount.ToString() },
            { "deathCount", battleResultData.deathCount.ToString() },
            { "assistCount", battleResultData.assistCount.ToString() },
            { "level", battleResultData.level.ToString() }
        };
        try
        {
            // The body is form-encoded rather than JSON, so each value is percent-encoded as a
            // form field.
            HttpContent content = new FormUrlEncodedContent(parameters);

            using (var client = new HttpClient())
            {
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            // The exception text stored here fails to parse below, so a network failure produces a
            // log line and no callback.
            result = httpRequestException.ToString();
        }

        Debugger.Log("save battle result data:" + result);
        JObject jsonObj;
        try
        {
            // An empty result from a non-success status also throws here, and the method returns
            // without a callback.
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpSaveBattleResultData parse error:" + ex.ToString());
            return;
        }
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (statusLabel.Equals("200"))
            {
                Debugger.Log("HttpSaveBattleResultData  battleId:" + dataInfo);
                // The callback receives the reply's "data" as text. A non-200 status is only
                // logged, and no callback runs.
                HttpSaveBattleResultDataCallBack(dataInfo);
            }
            else
            {
                Debugger.Log("save battle result data is  error !error:" + message);
            }
        }
    }

    /// <summary>
    /// 获取3D商品数据库
    /// </summary>
    public void HttpGet3DLibraryByModelType(ThreeDLibraryType threeDLibraryType,
           Action<string> HttpGet3DLibraryByModelTypeCallBack)
    {
        Debugger.Log("HttpGet3DLibraryByModelType");
        string result = string.Empty;
        var url = "https://www.spaceserver.example/api/v1/game/editor/materialbymodeltype";
        // modelType is the ThreeDLibraryType value's ToString form. For a defined member, that is
        // the member's name, not its number.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { "userId", GameStart.CurrentUserId },
            { "sessionId", GameStart.SessionId },
            { "modelType", threeDLibraryType.ToString() }
        };
        try
        {
            // The body is form-encoded, matching HttpSaveBattleResultData and
            // HttpUpdateSpaceDetailData.
            HttpContent content = new FormUrlEncodedContent(parameters);

            using (var client = new HttpClient())
            {
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        catch (HttpRequestException httpRequestException)
        {
            // The exception text cannot be parsed as JSON, so a network failure ends at the parse
            // below without a callback.
            result = httpRequestException.ToString();
        }

        Debugger.Log(threeDLibraryType.ToString()+":get 3D library by model type====="+ result);
        JObject jsonObj;
        try
        {
            // An empty result from a non-success status throws here as well and ends the method
            // without a callback.
            jsonObj = JObject.Parse(result);
        }
        catch (Exception ex)
        {
            Debugger.Log("HttpGet3DLibraryByModelType parse error:" + ex.ToString());
            return;
        }
        Debugger.Log("jsonObj=" + jsonObj);

        if (!(jsonObj is null))
        {
            string message = "";
            string statusLabel = jsonObj["status"].ToString();
            string dataInfo = jsonObj["data"].ToString();
            message = jsonObj["message"].ToString();
            if (statusLabel.Equals("200"))
            {
                Debugger.Log("HttpGet3DLibraryByModelType :" + dataInfo);
               // "data" is passed on as text through ToString. An array or object arrives as
               // indented JSON that the callback has to parse itself, while a plain string value
               // arrives without quotes.
               HttpGet3DLibraryByModelTypeCallBack(dataInfo);
            }
            else
            {
                Debugger.Log("get 3D library by model type is  error !error:" + message);
            }
        }
    }
}
