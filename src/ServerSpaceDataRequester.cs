/*
 * Wraps the game server's space, material, product, comment and profile endpoints as Unity
 * coroutines that each send one UnityWebRequest and report the outcome through caller-supplied
 * delegates. Every server call follows the same path: it builds a query-string URL from
 * GameStart.CurrentUserId and GameStart.SessionId, attaches the shared header set plus a freshly
 * encrypted auth header, yields on SendWebRequest, and then inspects the body text for a leading
 * status of 200. Successful bodies are parsed with Newtonsoft.Json or, in one place, JsonUtility.
 * The results go to the callbacks, and some also go to shared static state: NetData.spaceFiles,
 * Constant.productDict and MathCalc.RadioURL. Three downloads and the file listing also raise the
 * VisitSpaceDataResourceEnd event through OnVisitSpaceDataResourceEnd. The instance holds no state
 * other than that event, so calls can overlap, but overlapping calls that write the same static
 * fields overwrite each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Stateless request helper: every method builds and disposes its own UnityWebRequest, so one
/// instance can serve any number of concurrent coroutines. Each IEnumerator method is a C#
/// iterator, so calling it only creates the enumerator. Nothing is sent until a coroutine runner
/// such as StartCoroutine starts enumerating it. Results never come back as return values. They
/// arrive only through the delegates passed in, the static fields written along the way, or the
/// VisitSpaceDataResourceEnd event.
/// </summary>
public class ServerSpaceDataRequester
{
    /// <summary>
    /// Raised only through OnVisitSpaceDataResourceEnd. In the shown code that happens after a file
    /// listing succeeds, with Information "GetFilesData" and VisitResult set to the unfiltered
    /// listing, and after each successful binary download, with Information "DownloadSpaceFile" and
    /// no VisitResult. Subscribers can tell these cases apart only by the Information string.
    /// </summary>
    public event EventHandler<InformationEventArgs> VisitSpaceDataResourceEnd;
    /// <summary>
    /// Fetches one space by spaceId and rebuilds it as a NewSpaceData. Fields are read one by one
    /// from the JSON data object, and the base64 detail blob is decoded into a TemplateData. Either
    /// exactly the success callback or the error callback runs for most outcomes. The exception is
    /// a thrown exception after the success callback has run: the catch then also calls the error
    /// callback, so callers should tolerate both firing once. GetSpaceDataCallBack must be
    /// non-null, because it is dereferenced for logging before the request is even created.
    /// </summary>
    public IEnumerator GetSpaceData(string spaceId, Action<NewSpaceData> GetSpaceDataCallBack, Action GetErrorSpaceDataCallBack)
    {
        // The spaceId and session values are concatenated without URI escaping, so callers must
        // pass ids that are already URL-safe. For example, spaceId "abc" gives a query ending in
        // "&spaceId=abc".
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId);
        Debugger.Log("GetSpaceData:" + "https://www.calrinia.example/api/v1/game/editor/space?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        // Reading Method.Name on a null delegate throws a NullReferenceException. This sits
        // outside the try block, so the coroutine faults before any request is sent and no
        // callback runs.
        Debugger.Log("GetSpaceDataCallBack:" + GetSpaceDataCallBack.Method.Name);
        Debugger.Log("GetSpaceDataCallBack:" + GetSpaceDataCallBack.ToString());
        // Every request in this class gets a new WebRequestCertHandle and the same six
        // Access-Control-* headers. These are sent as request headers, so they describe nothing
        // about how this client handles the response. Keep the set identical across methods unless
        // the server's expectations change.
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // The auth header value is recomputed for every request by encrypting NetData.rsaKeyValue
        // with NetData.rsaKey. Any change to those two static fields takes effect on the next
        // request without touching this class.
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Turns off Unity's Expect: 100-continue handshake, so the request is sent in one round
        // trip. AddSpaceViews, GetMyAllSpaceData and several later methods leave this at Unity's
        // default.
        webRequest.useHttpContinue = false;
        // Control returns to the coroutine runner here and resumes on a later frame once the
        // transfer ends. Everything after this line therefore runs after other game code may
        // already have changed GameStart or the NetData fields.
        yield return webRequest.SendWebRequest();
        try
        {
            // Unity reports HTTP 4xx/5xx responses as ProtocolError and network failures as
            // ConnectionError, and both land here. Only a completed request with a 2xx HTTP code
            // reaches the body checks, and the server's own status field inside the JSON is
            // checked separately below.
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetSpaceData" + webRequest.error);
                GetErrorSpaceDataCallBack();
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>GetSpaceData==========respText" + respText + "============</color>");
                // Status detection is plain substring matching on the raw text, so the JSON must
                // contain "{"status":200" with no whitespace and status as the first key of some
                // object. The 2001 exclusion is needed because "{"status":200" is a prefix of
                // "{"status":2001". Without it, a body with status 2001 would be parsed as a
                // success. No other four-digit code beginning with 200 is excluded.
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);

                    // The data payload is itself re-serialised to text and parsed again below. A
                    // missing "data" key makes the indexer return null, and ToString then throws
                    // into the catch, which calls the error callback.
                    string data = respObject["data"].ToString();
                    NewSpaceData newSpaceData = new NewSpaceData();
                    JObject joData = JObject.Parse(data);
                    string detail = joData["detail"].ToString();
                    // The detail field is base64 text. It is decoded to bytes, turned into a
                    // string with Encoding.Default, and that string must be TemplateData JSON.
                    // Invalid base64 throws a FormatException, which reaches the catch and fires
                    // the error callback.
                    byte[] bytesDetail = Convert.FromBase64String(detail);
                    string Base64Detail = System.Text.Encoding.Default.GetString(bytesDetail);
                    TemplateData detailInfo = JsonConvert.DeserializeObject<TemplateData>(Base64Detail);
                    newSpaceData.detail = detailInfo;

                    // gameType is optional. If the key is missing, joData["gameType"] is null and
                    // ToString throws; if the value is not an integer, int.Parse throws. Either
                    // way the bare catch swallows the error and stores 0, so a response with
                    // "gameType":"x" still succeeds with gameType 0.
                    try
                    {
                        newSpaceData.gameType = int.Parse(joData["gameType"].ToString());
                    }
                    catch
                    {
                        newSpaceData.gameType = 0;
                    }
                    Debugger.Log("newSpaceData.newSpaceData.gameType：" + newSpaceData.gameType);

                    Debugger.Log("newSpaceData.detail.picture.detail：" + Base64Detail);
                    Debugger.Log("newSpaceData.detail.picture.Count：" + newSpaceData.detail.picture.Count);
                    Debugger.Log("newSpaceData.detail.art.Count：" + newSpaceData.detail.art.Count);
                    Debugger.Log("newSpaceData.detail.customImg.Count：" + newSpaceData.detail.customImg.Count);
                    // The three Count reads just above require picture, art and customImg to be
                    // non-null lists after deserialisation. If any is null, the
                    // NullReferenceException sends control to the catch and the error callback,
                    // even though only logging depends on these values. The three guarded blocks
                    // below log only element 0 of each list.
                    if (newSpaceData.detail.customImg.Count > 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count" + newSpaceData.detail.customImg.Count);
                        Debugger.Log("newSpaceData.detail.customImgID" + newSpaceData.detail.customImg[0].customImgID);
                        Debugger.Log("newSpaceData.detail.describe" + newSpaceData.detail.customImg[0].describe);
                        Debugger.Log("newSpaceData.detail.url：" + newSpaceData.detail.customImg[0].url);
                        Debugger.Log("newSpaceData.detail.seo：" + newSpaceData.detail.customImg[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice：" + newSpaceData.detail.customImg[0].productPrice);
                    }
                    if (newSpaceData.detail.art.Count > 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count" + newSpaceData.detail.art.Count);
                        Debugger.Log("newSpaceData.detail.customImgID" + newSpaceData.detail.art[0].artID);
                        Debugger.Log("newSpaceData.detail.describe" + newSpaceData.detail.art[0].describe);
                        Debugger.Log("newSpaceData.detail.url：" + newSpaceData.detail.art[0].url);
                        Debugger.Log("newSpaceData.detail.seo：" + newSpaceData.detail.art[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice：" + newSpaceData.detail.art[0].productPrice);
                    }
                    if (newSpaceData.detail.picture.Count > 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count" + newSpaceData.detail.picture.Count);
                        Debugger.Log("newSpaceData.detail.customImgID" + newSpaceData.detail.picture[0]);
                        Debugger.Log("newSpaceData.detail.describe" + newSpaceData.detail.picture[0].describe);
                        Debugger.Log("newSpaceData.detail.url：" + newSpaceData.detail.picture[0].url);
                        Debugger.Log("newSpaceData.detail.seo：" + newSpaceData.detail.picture[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice：" + newSpaceData.detail.picture[0].productPrice);
                    }

                    Debugger.Log("audio  Url============" + joData["audioUrl"].ToString());
                    // Stores the audio URL in the static MathCalc.RadioURL, not only on the
                    // returned object, so the last successful GetSpaceData call decides its value
                    // for all readers. A missing "audioUrl" key throws here, which aborts the load
                    // and fires the error callback before the success callback can run.
                    MathCalc.RadioURL = joData["audioUrl"].ToString();
                    

                    Debugger.Log("ownerName============" + detailInfo.ownerName);
                    Debugger.Log("spaceBaseMaterialName============" + detailInfo.spaceBaseMaterialName);

                    // Each remaining field is read by key with no existence check. Any missing key
                    // among these produces a null token, its ToString throws, and the whole load
                    // fails through the catch. Numeric fields go through Convert.ToInt32 or
                    // long.Parse, so a non-numeric id, templateId or userId fails the same way.
                    newSpaceData.id = Convert.ToInt32(joData["id"].ToString());
                    newSpaceData.spaceId = joData["spaceId"].ToString();
                    newSpaceData.userId = long.Parse(joData["userId"].ToString());
                    newSpaceData.templateId = Convert.ToInt32(joData["templateId"].ToString());
                    newSpaceData.name = joData["name"].ToString();
                    newSpaceData.posX = joData["posX"].ToString();
                    newSpaceData.posY = joData["posY"].ToString();
                    newSpaceData.posZ = joData["posZ"].ToString();
                    newSpaceData.scale = joData["scale"].ToString();
                    newSpaceData.rotaY = joData["rotaY"].ToString();
                    newSpaceData.status = joData["status"].ToString();
                    newSpaceData.likes = joData["likes"].ToString();
                    newSpaceData.views = joData["views"].ToString();
                    newSpaceData.thumbnail = joData["thumbnail"].ToString();
                    // Newtonsoft renders a JSON boolean token as "True" or "False", and bool.Parse
                    // accepts either case. So "spaceDeploy":true becomes true, while a value such
                    // as "yes" or 1 throws and fails the load.
                    newSpaceData.spaceDeploy = bool.Parse(joData["spaceDeploy"].ToString());
                    newSpaceData.spaceInit = bool.Parse(joData["spaceInit"].ToString());
                    newSpaceData.spaceSeoUrl = joData["spaceSeoUrl"].ToString();
                    newSpaceData.country = joData["country"].ToString();
                    newSpaceData.address = joData["address"].ToString();

                    Debugger.Log("newSpaceData.likes============="+ newSpaceData.likes);
                    Debugger.Log("newSpaceData.views=============" + newSpaceData.views);

                    Debugger.Log("newSpaceData.scale=============          " + newSpaceData.spaceId + "           "+newSpaceData.scale);
                    Debugger.Log("newSpaceData.radioUrl=============          " + newSpaceData.spaceId + "           " + newSpaceData.detail.radioUrl);
                    // This is the only place a successfully built NewSpaceData leaves the method.
                    // Any exception thrown inside the callback itself is also caught below, which
                    // then invokes GetErrorSpaceDataCallBack after the success callback has
                    // already run.
                    GetSpaceDataCallBack(newSpaceData);
                }

                // This check runs independently of the success branch above. A 2001 body skips the
                // success path and fires the error callback here. A 200 body that contains none of
                // the listed codes falls to the else branch and is logged. A body whose status is
                // not 200 and is not in this list gets neither callback, only a log line.
                if (respText.Contains("{\"status\":1015") || respText.Contains("{\"status\":2001") || respText.Contains("{\"status\":6005") || respText.Contains("{\"status\":6006") || respText.Contains("{\"status\":1003") || respText.Contains("{\"status\":1004") || respText.Contains("{\"status\":1006") || respText.Contains("{\"status\":1007"))
                {
                    GetErrorSpaceDataCallBack();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {

            // Catches parse and conversion failures as well as exceptions thrown from either
            // callback. Every such case also reports through the error callback, so the caller is
            // never left waiting after an exception.
            Debugger.LogException(e);
            GetErrorSpaceDataCallBack();
        }
        // Dispose runs after the callbacks, so callbacks execute while the request and its
        // download handler are still alive. Nulling the local has no effect beyond this method,
        // because the variable goes out of scope here.
        webRequest.Dispose();
        webRequest = null;
    }



    public IEnumerator EditSpaceData(string spaceId)
    {
        // Requests the edit endpoint for spaceId. There is no callback, so the only observable
        // effect on the client side is logging; the parsed respObject below is not used further.
        // Transport failures, non-200 bodies and exceptions are all only logged.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/edit?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId);
        Debugger.Log("GetSpace:" + "https://www.calrinia.example/api/v1/game/editor/space/edit?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========respText" + respText + "============</color>");
                // Even though nothing reads the result, JObject.Parse still throws on malformed
                // JSON. That exception goes to the catch, so a bad body is logged as an exception
                // rather than silently ignored.
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    public IEnumerator AddSpaceMusicById(string spaceId, string playlistId, Action AddSpaceMusicByIdCallBack)
    {
        // POSTs an empty form to the playlist endpoint, with spaceId and playlistId in the query
        // string. SpaceBindPlayList below sends the same request. The callback takes no arguments
        // and runs only on a 200 body that parses as JSON. On failure the caller gets no
        // notification, only log output.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/playlist?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&playlistId=" + playlistId, string.Empty);
        Debugger.Log("GetSpace:" + "https://www.calrinia.example/api/v1/game/editor/space/playlist?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId + "&playlistId=" + playlistId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========respText" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);

                    // The callback runs only after JObject.Parse succeeds, so a body that merely
                    // contains the 200 marker but is not valid JSON never reaches it.
                    AddSpaceMusicByIdCallBack();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 玩家进入场景增加人数
    /// </summary>

    public IEnumerator AddSpaceViews(string spaceId, Action<string> AddSpaceViewsCallBack)
    {
        // POSTs a view for spaceId. The callback fires only when the returned data reads as true,
        // and it receives back the same spaceId that was passed in, so one callback can serve
        // views for several spaces. This request keeps Unity's default Expect: 100-continue
        // behaviour because useHttpContinue is not set.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/view?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId, string.Empty);
        Debugger.Log("AddKeysToServer:" + "https://www.calrinia.example/api/v1/game/editor/space/view?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("AddSpaceViews===========" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    string bo = respObject["data"].ToString();
                    // The data token is compared as text. A JSON boolean true renders as "True",
                    // and a string "true" renders as "true"; both pass. false, "False", or any
                    // text without either substring skips the callback with no log line. A missing
                    // "data" key throws into the catch instead.
                    if (bo.Contains("True") || bo.Contains("true"))
                    {
                        AddSpaceViewsCallBack(spaceId);
                    }
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 成员进入场景
    /// </summary>
    public IEnumerator PlayerIntoSpace(string spaceId, Action PlayerEnterSpaceCallBack)
    {
        // Reports that the current user entered spaceId. The callback receives nothing and runs
        // only on a parseable 200 body. Transport failures, non-200 bodies and exceptions are only
        // logged, so callers that need to know about failure must add their own timeout.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/into?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId, string.Empty);
        Debugger.Log("PlayerIntoSpace:" + "https://www.calrinia.example/api/v1/game/editor/space/into?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("PlayerIntoSpace" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========PlayerIntoSpace" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);

                     PlayerEnterSpaceCallBack();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 成员离开场景
    /// </summary>
    public IEnumerator PlayerLeftSpace(Action PlayerLeftSpaceCallBack = null)
    {
        // Reports that the current user left. No spaceId is sent, so the server has to work out
        // which space from userId and sessionId alone. The callback is optional because it
        // defaults to null.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/left?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId, string.Empty);
        Debugger.Log("PlayerLeftSpace:" + "https://www.calrinia.example/api/v1/game/editor/space/left?userId=" + GameStart.CurrentUserId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("PlayerLeftSpace" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========PlayerLeftSpace" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    // The null-conditional call lets callers start this coroutine with no callback
                    // at all. Every other method in this class invokes its callbacks directly and
                    // requires them to be non-null.
                    PlayerLeftSpaceCallBack?.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 是否中奖
    /// </summary>
    public IEnumerator DetectLottery(Action<ServerLotteryData> DetectLotteryCallBack)// 检测中奖
    {
        // Asks whether a lottery was won. This is the only server call here that sends neither
        // userId nor sessionId in the query, so the server has only the headers to identify the
        // caller. The whole response body, including status and message, is deserialised into
        // ServerLotteryData and passed to the callback.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/lottery", string.Empty);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DetectLottery" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    // Deserialising the full body means ServerLotteryData must mirror the
                    // top-level envelope, not just the data field. Unknown keys are ignored by
                    // Newtonsoft's default settings, and missing ones are left at their defaults.
                    ServerLotteryData serverLotteryData = JsonConvert.DeserializeObject<ServerLotteryData>(respText);
                    DetectLotteryCallBack(serverLotteryData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 湖区模式获取玩家周围建筑列表
    /// </summary>
    public IEnumerator GetPlayerAroundSpacesData(string lon, string lat, Action<AroundSpacesId> GetPlayerAroundSpacesDataCallBack)
    {
        // Searches for spaces near a position. lon is sent as x and lat as y, as raw strings, so
        // the caller controls the number format; for example lon "12.5" and lat "41.9" give
        // "&x=12.5&y=41.9". Only a parseable 200 body reaches the callback.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/search?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&x=" + lon + "&y=" + lat);
        Debugger.Log("GetPlayerAroundSpacesData:" + "https://www.calrinia.example/api/v1/game/editor/space/search?userId=" + GameStart.CurrentUserId + "&x=" + lon + "&y=" + lat);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        webRequest.useHttpContinue = false;
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetPlayerAroundSpacesData" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                 
                    // The data text is extracted but not used. It still acts as a guard: a body
                    // without a "data" key throws here and the callback is skipped. The next line
                    // deserialises the whole body, envelope included, so AroundSpacesId must model
                    // the outer object.
                    string data = respObject["data"].ToString();
                    AroundSpacesId playerAroundSpaceData = JsonConvert.DeserializeObject<AroundSpacesId>(respText);
                    GetPlayerAroundSpacesDataCallBack(playerAroundSpaceData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 请求账户所有场景数据
    /// </summary>
    public IEnumerator GetMyAllSpaceData(Action<NewServerSpacesData> GetMyAllSpaceDataCallBack)
    {
        // Lists all spaces owned by the current user. Each raw entry is converted into a
        // NewSpaceData with its base64 detail decoded, then handed over in a NewServerSpacesData.
        // If any single entry fails to decode, the whole list is lost: the exception ends the loop
        // and the callback never runs.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/list?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId);
        Debugger.Log("GetAllSpaceData:" + "https://www.calrinia.example/api/v1/game/editor/space/list?userId=" + GameStart.CurrentUserId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // A JSON content-type header is attached even though this is a GET with no body. Several
        // other methods below add the same header, and the server sees it on each of them.
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========GetAllSpaceData" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);

                    string data = respObject["data"].ToString();
                    Debugger.Log("data========" + data);
                    // The whole body is deserialised into OriginalServerSpacesData, whose detail
                    // is still a base64 string. Only status, message and timestamp are copied to
                    // the outgoing object here. The data entries are rebuilt one by one in the
                    // loop below.
                    OriginalServerSpacesData originalServerSpacesData = JsonConvert.DeserializeObject<OriginalServerSpacesData>(respText);
                    NewServerSpacesData newServerSpacesData = new NewServerSpacesData();
                    newServerSpacesData.status = originalServerSpacesData.status;
                    newServerSpacesData.message = originalServerSpacesData.message;
                    newServerSpacesData.timestamp = originalServerSpacesData.timestamp;
                    Debugger.Log("status=" + newServerSpacesData.status);
                    Debugger.Log("message=" + newServerSpacesData.message);
                    Debugger.Log("timestamp=" + newServerSpacesData.timestamp);
                    Debugger.Log("originalServerSpacesData.data.Count=" + originalServerSpacesData.data.Count);
                    if (originalServerSpacesData.data.Count > 0)
                    {
                        // Entries are appended in server order, so index i of the output matches
                        // index i of originalServerSpacesData.data. With zero entries the loop is
                        // skipped and the callback still fires with an empty data list.
                        for (int i = 0; i < originalServerSpacesData.data.Count; i++)
                        {
                            NewSpaceData newSpaceData = new NewSpaceData();

                            newSpaceData.id = originalServerSpacesData.data[i].id;
                            newSpaceData.spaceId = originalServerSpacesData.data[i].spaceId;
                            newSpaceData.userId = originalServerSpacesData.data[i].userId;
                            newSpaceData.templateId = originalServerSpacesData.data[i].templateId;
                            newSpaceData.name = originalServerSpacesData.data[i].name;
                            // Same decoding as in GetSpaceData: base64 text, then Encoding.Default
                            // to a string, then TemplateData JSON. A malformed detail in entry 3
                            // of 10 throws here, abandons entries 3 to 9 along with the ones
                            // already built, and skips the callback.
                            byte[] bytesDetail = Convert.FromBase64String(originalServerSpacesData.data[i].detail);
                            string Base64Detail = System.Text.Encoding.Default.GetString(bytesDetail);
                            Debugger.Log(i + "detail===========" + Base64Detail);
                            TemplateData detailInfo = JsonConvert.DeserializeObject<TemplateData>(Base64Detail);
                            newSpaceData.detail = detailInfo;
                            // musicModels may be null or empty. Both are tolerated because the
                            // list is only read for logging, and the detail object is stored
                            // unchanged either way.
                            if (newSpaceData.detail.musicModels != null)
                            {
                                if (newSpaceData.detail.musicModels.Count > 0)
                                {
                                    for (int j = 0; j < newSpaceData.detail.musicModels.Count; j++)
                                    {
                                        Debugger.Log("newSpaceData.detail.musicModels[j].MusicId====" + newSpaceData.detail.musicModels[j].MusicId);
                                        Debugger.Log("newSpaceData.detail.musicModels[j].MusicName====" + newSpaceData.detail.musicModels[j].MusicName);
                                    }
                                }
                            }
                            newSpaceData.posX = originalServerSpacesData.data[i].posX;
                            newSpaceData.posY = originalServerSpacesData.data[i].posY;
                            newSpaceData.posZ = originalServerSpacesData.data[i].posZ;
                            newSpaceData.scale = originalServerSpacesData.data[i].scale;
                            newSpaceData.rotaY = originalServerSpacesData.data[i].rotaY;
                            newSpaceData.status = originalServerSpacesData.data[i].status;
                            // Unlike GetSpaceData, this path also copies createTime, radioUrl and
                            // the three isSupport flags. A NewSpaceData from this method can
                            // therefore carry values that the single-space load leaves at their
                            // defaults.
                            newSpaceData.createTime = originalServerSpacesData.data[i].createTime;
                            newSpaceData.likes = originalServerSpacesData.data[i].likes;
                            newSpaceData.views = originalServerSpacesData.data[i].views;
                            newSpaceData.thumbnail = originalServerSpacesData.data[i].thumbnail;
                            newSpaceData.spaceDeploy = originalServerSpacesData.data[i].spaceDeploy;
                            newSpaceData.spaceInit = originalServerSpacesData.data[i].spaceInit;
                            newSpaceData.radioUrl = originalServerSpacesData.data[i].radioUrl;
                            newSpaceData.isSupportTicket = originalServerSpacesData.data[i].isSupportTicket;
                            newSpaceData.isSupportTips = originalServerSpacesData.data[i].isSupportTips;
                            newSpaceData.isSupportDonation = originalServerSpacesData.data[i].isSupportDonation;
                            newSpaceData.spaceSeoUrl = originalServerSpacesData.data[i].spaceSeoUrl;
                            newSpaceData.country = originalServerSpacesData.data[i].country;
                            newSpaceData.address = originalServerSpacesData.data[i].address; 

                            newServerSpacesData.data.Add(newSpaceData);
                        }
                    }
                    Debugger.Log("newServerSpacesData.data.Count=" + newServerSpacesData.data.Count);
                    Debugger.Log("Get all space datas");
                    // The callback runs once, after the full list is built. If it throws, the
                    // exception is only logged, since this method has no error callback.
                    GetMyAllSpaceDataCallBack(newServerSpacesData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取所有场景
    /// </summary>
    public IEnumerator GetAllDeployedSpacesData(int pageIndex, Action<AllDeployedSpacesData> GetAllDeployedSpacesDataCallBack)
    {
        // Fetches one page of deployed spaces. pageIndex is sent as its decimal string, so 0 gives
        // "&page=0", and what the first page number is depends on the server. The full body is
        // deserialised into AllDeployedSpacesData and passed on. Failures are only logged.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/alldeployed?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&page=" + pageIndex);
        Debugger.Log("GetAllDeployedSpacesData:" + "https://www.calrinia.example/api/v1/game/editor/space/alldeployed?userId=" + GameStart.CurrentUserId + "&page=" + pageIndex);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetAllDeployedSpacesData" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========GetAllDeployedSpacesData" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);

                    // data, status and message are read but not used. Each lookup still throws if
                    // its key is missing, so a 200 body lacking any of the three never reaches the
                    // callback.
                    string data = respObject["data"].ToString();
                    string status= respObject["status"].ToString();
                    string message=respObject["message"].ToString();
                    AllDeployedSpacesData allDeployedSpacesData = JsonConvert.DeserializeObject<AllDeployedSpacesData>(respText);

                    GetAllDeployedSpacesDataCallBack(allDeployedSpacesData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取玩家3DBox上传的图片
    /// </summary>
    public IEnumerator GetSpaceFilesData(FileType fileType, Action<SpaceFiles> GetSpaceFilesDataCallBack)
    {
        // Lists the user's uploaded materials and keeps only those whose fileType string equals
        // the requested enum's name. The result is stored in the shared NetData.spaceFiles, which
        // is the object passed to the callback. Overlapping calls with different fileType values
        // overwrite each other's results, because they all write that one static object.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("GetSpaceFilesData======================" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    // The shared object is reset before the body is parsed. If deserialisation
                    // then throws, NetData.spaceFiles stays empty with status 0 and no callback
                    // runs. Readers of NetData.spaceFiles therefore see an empty list after a
                    // failed refresh.
                    NetData.spaceFiles.status = 0;
                    NetData.spaceFiles.message = "";
                    NetData.spaceFiles.timestamp = 0;
                    NetData.spaceFiles.data.Clear();
                    SpaceFiles spaceFiles = JsonConvert.DeserializeObject<SpaceFiles>(respText);
                  
                    List<FileData> fileData = spaceFiles.data;
                    InformationEventArgs infoArgs;
                    if (fileData.Count > 0)
                    {
                        for (int i = 0; i < fileData.Count; i++)
                        {
                            // Matching compares against the enum's ToString(), which is the member
                            // name, case-sensitively. Status, message and timestamp are copied
                            // only when at least one file matches, so a response with no matching
                            // files leaves them at 0, "" and 0 even though the request succeeded.
                            if (fileData[i].fileType == fileType.ToString())
                            {
                                NetData.spaceFiles.status = spaceFiles.status;
                                NetData.spaceFiles.message = spaceFiles.message;
                                NetData.spaceFiles.timestamp = spaceFiles.timestamp;
                                NetData.spaceFiles.data.Add(fileData[i]);
                            }

                        }
                    }

                    Debugger.Log(NetData.spaceFiles.data.Count);
                    // The event is raised before the callback and carries the unfiltered
                    // deserialised listing, while the callback receives the filtered shared copy.
                    // With 5 files of which 2 match, event subscribers see 5 and the callback sees
                    // 2.
                    infoArgs = new InformationEventArgs();
                    infoArgs.VisitResult = spaceFiles;
                    infoArgs.Information = "GetFilesData";
                    OnVisitSpaceDataResourceEnd(infoArgs);
                    GetSpaceFilesDataCallBack(NetData.spaceFiles);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 获取商品列表
    /// </summary>
    public IEnumerator GetSpaceProductsData(SpaceFiles spaceFiles, Action<SpaceFiles, bool> GetSpaceFilesDataCallBack)
    {
        // Loads the product catalogue into the static Constant.productDict, keyed by materialId as
        // a string. It then hands the caller's spaceFiles back unchanged with true. The flag is
        // true on every invocation in the shown code, and failures only log. The productinfos
        // initialiser is replaced on success.
        List<SpaceProduct> productinfos = new List<SpaceProduct>();

        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/product/listProducts?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("GetSpaceProductsData======================" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    string data = respObject["data"].ToString();
                    productinfos = JsonConvert.DeserializeObject<List<SpaceProduct>>(data);

                    // The dictionary is cleared only after the body has parsed as a product list.
                    // A malformed response therefore leaves the previous catalogue in place, while
                    // a valid empty list empties it.
                    Constant.productDict.Clear();

                     foreach (SpaceProduct info in productinfos)
                    {
                        // Duplicate materialIds are skipped, so the first product listed for a
                        // material wins. For example, two products with materialId 7 leave only
                        // the earlier one under key "7".
                        if (!Constant.productDict.ContainsKey(info.materialId.ToString()))
                        {
                            Constant.productDict.Add(info.materialId.ToString(), info);
                        }
                    }
                    // The caller's SpaceFiles passes straight through, so this coroutine can be
                    // chained after GetSpaceFilesData with the same listing object. The
                    // null-conditional also makes the callback optional.
                    GetSpaceFilesDataCallBack?.Invoke(spaceFiles, true);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        // Runs after the try whatever the outcome, so the logged count may be the previous
        // catalogue after a failure, or a partial one.
        Debugger.Log("GetSpaceProductsData======================Constant.productDict cout:" + Constant.productDict.Count);
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取商品列表
    /// </summary>
    public IEnumerator GetSpaceProductsData()
    {
        // Callback-free variant of the catalogue load. Its success check tests only for the 200
        // prefix, without excluding 2001. It has no duplicate guard, so a repeated materialId
        // makes Dictionary.Add throw an ArgumentException; the products added before that point
        // stay in Constant.productDict, and the rest are dropped.
        List<SpaceProduct> productinfos = new List<SpaceProduct>();

        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/product/listProducts?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("GetSpaceProductsData======================" + respText);
                if (respText.Contains("{\"status\":200"))
                {
                    JObject respObject = JObject.Parse(respText);
                    string data = respObject["data"].ToString();
                    productinfos = JsonConvert.DeserializeObject<List<SpaceProduct>>(data);

                    Constant.productDict.Clear();

                     foreach (SpaceProduct info in productinfos)
                    {
                        // The key is materialId converted to text. Lookups elsewhere must use the
                        // same string form, for example "7" rather than the number 7.
                        Constant.productDict.Add(info.materialId.ToString(), info);
                    }
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        Debugger.Log("GetSpaceProductsData======================Constant.productDict cout:" + Constant.productDict.Count);
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取玩家Space上传用于训练AI的档案
    /// </summary>
    public IEnumerator GetSpaceDocumentFiles(string spaceId, Action<AIUploadToESFiles> getFilesCallback)
    {
        // Lists the documents uploaded for spaceId. The success test has no 2001 exclusion, and
        // the parse goes through Unity's JsonUtility rather than Newtonsoft. JsonUtility maps only
        // fields that AIUploadToESFiles exposes in a form it can serialise. The callback runs only
        // for a non-null result.
        string url = "https://www.calrinia.example/api/v1/game/ai/docs?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("GetSpaceDocumentFiles:" + "https://www.calrinia.example/api/v1/game/ai/docs?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        UnityWebRequest webRequest = UnityWebRequest.Get(url);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                if ((respText.Contains("{\"status\":200")))
                {
                    // JsonUtility throws on malformed JSON, which reaches the catch, so the null
                    // branch below is what remains when the parse succeeds without throwing but
                    // yields no object.
                    AIUploadToESFiles uploadToESFiles = JsonUtility.FromJson<AIUploadToESFiles>(respText);
                    if(uploadToESFiles != null)
                    {
                        getFilesCallback(uploadToESFiles);
                    }
                    else
                    {
                        Debugger.Log("GetSpaceDocumentFiles cannot pasre result:" + respText);
                    }
                   
                }
                else
                {
                    Debugger.Log("GetSpaceDocumentFiles error:" + respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    public IEnumerator DownloadSpaceFile(FileType fileType, FileData fileData, string id, bool isDownloadThumbnailFile, Action<FileType, FileData, string, byte[]> DownloadSpaceFileCallBack)
    {
        // Downloads one material as raw bytes. The bool renders as "True" or "False", so
        // isDownloadThumbnailFile true appends "&thumbnail=True". The body is binary, so no status
        // text is checked: any transport-level success counts, whatever the bytes contain.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + id + "&thumbnail=" + isDownloadThumbnailFile);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
            }      
            else
            {
                // The bytes are handed over as received, with no length or format check. An empty
                // body reaches the callback as an empty array.
                byte[] detailResults = webRequest.downloadHandler.data;

                InformationEventArgs infoArgs = new InformationEventArgs();
                infoArgs.Information = "DownloadSpaceFile";
                // The callback runs before the event. If the callback throws, the event is skipped
                // and only the exception is logged. On transport failure neither runs and the
                // caller receives nothing.
                DownloadSpaceFileCallBack(fileType, fileData, id, detailResults);
                OnVisitSpaceDataResourceEnd(infoArgs);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 下载云仓库文件
    /// </summary>
    public IEnumerator Download3DLibraryFile(ThreeDLibraryInfo threeDLibraryInfo, bool isDownloadThumbnailFile, Action<ThreeDLibraryInfo, byte[]> Download3DLibraryFileCallBack)
    {
        // Same download endpoint as DownloadSpaceFile, keyed by threeDLibraryInfo.id. Unlike that
        // method, a transport failure still invokes the callback, with null bytes, so callers here
        // must handle null data.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + threeDLibraryInfo.id+ "&thumbnail=" + isDownloadThumbnailFile);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
                // Passing null rather than skipping the callback lets a waiting caller release
                // whatever it was holding for this item. An exception thrown inside the callback
                // is logged, and no second call follows.
                Download3DLibraryFileCallBack(threeDLibraryInfo, null);
            }
            else
            {
                byte[] detailResults = webRequest.downloadHandler.data;

                InformationEventArgs infoArgs = new InformationEventArgs();
                infoArgs.Information = "DownloadSpaceFile";
                Download3DLibraryFileCallBack(threeDLibraryInfo, detailResults);
                OnVisitSpaceDataResourceEnd(infoArgs);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }


    /// <summary>
    /// 下载NFT图片
    /// </summary>
    public IEnumerator DownloadNFTPict(string url, CalriNiaNFT calriNiaNFT, Action<CalriNiaNFT, byte[]> DownloadSpaceFileCallBack)
    {
        // The address comes entirely from the caller, not from the server base URL, but the same
        // header set and auth header are attached as for server calls. Success is judged only by
        // transport result, and the bytes go to the callback along with the NFT descriptor passed
        // in.
        UnityWebRequest webRequest = UnityWebRequest.Get(url);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();

        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
            }
            else
            {
                byte[] detailResults = webRequest.downloadHandler.data;

                InformationEventArgs infoArgs = new InformationEventArgs();
                infoArgs.Information = "DownloadSpaceFile";
                DownloadSpaceFileCallBack(calriNiaNFT, detailResults);
                // This uses the same "DownloadSpaceFile" Information string as the material
                // downloads, so event subscribers cannot tell an NFT image apart from a material
                // download.
                OnVisitSpaceDataResourceEnd(infoArgs);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 删除
    /// </summary>
    public IEnumerator DeleteSpaceFile(string id, Action DeleteSpaceFileCallBack, Action DeleteSpaceFileErrorCallBack)
    {
        // Deletes a material by id. Unity's Delete factory creates the request without a download
        // handler, so no body is read and success depends only on webRequest.result. Exactly one
        // of the two callbacks runs, unless the success callback itself throws, in which case the
        // error callback follows it.
        UnityWebRequest webRequest = UnityWebRequest.Delete("https://www.calrinia.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + id);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {

            // An HTTP error status from the server counts as ProtocolError and takes this branch,
            // so the server's rejection is reported through the error callback without any
            // status-text check.
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
                DeleteSpaceFileErrorCallBack();
            }
            else
            {
                DeleteSpaceFileCallBack();
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
            DeleteSpaceFileErrorCallBack();
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 点赞
    /// </summary>
    public IEnumerator SpaceLikeOrNoLike(string spaceId, Action<string> SpaceLikeOrNoLikeCallBack)
    {
        // POSTs a like for spaceId and returns that spaceId through the callback on a 200 body.
        // The response does not say whether the like was added or removed, so callers that need
        // the resulting state should follow up with CheckWhetherLikeSpace. Failures are only
        // logged.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/like?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId, string.Empty);
        Debugger.Log("AddKeysToServer:" + "https://www.calrinia.example/api/v1/game/editor/space/like?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("SpaceLikeOrNoLike===========" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    // The data value is read only so that a body lacking "data" throws here and
                    // skips the callback.
                    string data = respObject["data"].ToString();
                    SpaceLikeOrNoLikeCallBack(spaceId);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 是否点赞了场景
    /// </summary>
    public IEnumerator CheckWhetherLikeSpace(string spaceId, Action<string, bool> CheckWhetherLikeSpaceCallBack)
    {
        // Queries whether the current user has liked spaceId. The callback gets the id back along
        // with the parsed flag, and it runs only when the flag parses.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/like/check?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId);

        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
            }
            else
            {
                string RespText = webRequest.downloadHandler.text;
                Debugger.Log("CheckWhetherLikeSpace===========" + RespText);
                if ((RespText.Contains("{\"status\":200") && !RespText.Contains("{\"status\":2001")))
                {
                    JObject RespObject = JObject.Parse(RespText);
                    string data = RespObject["data"].ToString();
                    // A JSON boolean renders as "True" or "False", and bool.Parse accepts both. A
                    // null data token produces an empty string, which bool.Parse rejects with a
                    // FormatException, so the callback is skipped and only the exception is
                    // logged.
                    bool result = bool.Parse(data);
                    CheckWhetherLikeSpaceCallBack(spaceId, result);
                }
                else
                {
                    Debugger.Log(RespText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;

    }

    /// <summary>
    /// 场景绑定歌单
    /// </summary>
    public IEnumerator SpaceBindPlayList(string spaceId, string playlistId, Action SpaceBindPlayListCallBack)
    {
        // Binds a playlist to a space. The URL and method are the same as AddSpaceMusicById, so
        // the two are interchangeable on the wire. This one sends with Unity's default HTTP
        // continue setting. The data value read below is not passed to the callback.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/playlist?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&playlistId=" + playlistId, string.Empty);
        Debugger.Log("SpaceBindPlayList:" + "https://www.calrinia.example/api/v1/game/editor/space/playlist?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId + "&playlistId=" + playlistId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("SpaceBindPlayList" + webRequest.error);

            }
            else
            {

                string respText = webRequest.downloadHandler.text;
                Debugger.Log("SpaceBindPlayList===========" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    string mid = respObject["data"].ToString();
                    SpaceBindPlayListCallBack();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取正在场景播放的音乐和播放进度
    /// </summary>
    public IEnumerator GetSpaceCurrMusicPlayingTimes(string spaceId, Action<string, ServerCurrPlayingMusicInfo> GetSpaceCurrMusicPlayingTimesCallBack)
    {
        // Fetches which track a space is currently playing and how far in. The full body is
        // deserialised into ServerCurrPlayingMusicInfo and passed on with the spaceId. The logging
        // below requires data to be non-null; a response without it throws, and the callback is
        // skipped.
        UnityWebRequest webRequest = UnityWebRequest.Get("https://www.calrinia.example/api/v1/game/editor/space/play/music?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId);
        Debugger.Log("GetSpaceCurrMusicPlayingTimes:" + "https://www.calrinia.example/api/v1/game/editor/space/play/music?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("GetSpaceCurrMusicPlayingTimes===========" + respText);
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo = JsonConvert.DeserializeObject<ServerCurrPlayingMusicInfo>(respText);
                    Debugger.Log("serverCurrPlayingMusicInfo.status" + serverCurrPlayingMusicInfo.status);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.id" + serverCurrPlayingMusicInfo.data.id);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.fileName" + serverCurrPlayingMusicInfo.data.fileName);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.playtime" + serverCurrPlayingMusicInfo.data.playtime);

                    // A second parse of the same text whose result is not used. It cannot fail at
                    // this point, because Newtonsoft has already accepted the text above.
                    JObject respObject = JObject.Parse(respText);
                    GetSpaceCurrMusicPlayingTimesCallBack(spaceId, serverCurrPlayingMusicInfo);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {

            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 检查场景留言
    /// </summary>
    public IEnumerator CheckSpaceMessages(string spaceId, Action<SpaceMessageData> CheckSpaceMessagesCallBack, Action ErrorCallBack)
    {
        // Fetches the comments for spaceId via POST. Unlike most methods here, every failure path
        // calls ErrorCallBack: transport failure, a non-200 body, and any exception. The last case
        // includes an exception thrown from the success callback, after which ErrorCallBack also
        // runs.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/checkcomment?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId, string.Empty);
        Debugger.Log("CheckSpaceMessages:" + "https://www.calrinia.example/api/v1/game/editor/space/checkcomment?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                // ErrorCallBack runs before the log line. If it throws, the exception is caught
                // below, which calls ErrorCallBack a second time.
                ErrorCallBack();
                Debugger.Log("CheckSpaceMessages" + webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========CheckSpaceMessages" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    // Requires a non-null data list, because its Count is read for logging. A 200
                    // body with "data":null therefore ends in ErrorCallBack, not in the success
                    // callback with an empty list.
                    SpaceMessageData spaceMessageData = JsonConvert.DeserializeObject<SpaceMessageData>(respText);
                    Debugger.Log("spaceMessageData.data.Count==============" + spaceMessageData.data.Count);
                    int count = spaceMessageData.data.Count;
                    CheckSpaceMessagesCallBack(spaceMessageData);
                }
                else
                {

                    ErrorCallBack();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            ErrorCallBack();
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 添加场景留言
    /// </summary>
    public IEnumerator AddSpaceMessage(string spaceId, string content, string parentId, Action<string, string> AddSpaceMessageCallBack, Action ErrorCallBack)
    {

        // Posts a comment whose text, author and timestamp all travel in the query string. On
        // success the callback receives the server's data text together with the exact timestamp
        // string that was sent, so the UI can show the same time the server stored.
        Debugger.Log("AddSpaceMessage content======="+ content);
        // Square brackets are replaced with word tokens before escaping, so "a[b]" is sent as
        // "aLeftSquareBracketbRightSquareBracket". Whoever displays the comment must reverse this
        // to show the original text.
        if(content.Contains("["))
        {
            content = content.Replace("[", "LeftSquareBracket");
        }
        if (content.Contains("]"))
        {
            content = content.Replace("]", "RightSquareBracket");
        }
        Debugger.Log("AddSpaceMessage bytesContent=======" + content);
        // Built from local time with no zero padding. Five past nine on day 3 of month 7 gives the
        // time part "9:5", and the day is written as month 7 then day 3, for example "<year>.7.3
        // 9:5", with two spaces between date and time. Minute 0 renders as ":0".
        string currtime = System.DateTime.Now.Year + "." + System.DateTime.Now.Month + "." + System.DateTime.Now.Day + "  " + System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute;

        // Only content and the player name go through Uri.EscapeDataString; a null username is
        // sent as an empty string. spaceId, skin, the timestamp and parentId are concatenated as
        // they stand. The logged copy below shows the unescaped content and leaves out sessionId.
        string url = "https://www.calrinia.example/api/v1/game/editor/space/addcomment?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&content=" + Uri.EscapeDataString(content) + "&skinCode=" + GameStart.skin + "&playerName=" + Uri.EscapeDataString(GameStart.username ?? string.Empty) + "&commentTime=" + currtime + "&parentId=" + parentId;
        Debugger.Log("AddSpaceMessage:" + "https://www.calrinia.example/api/v1/game/editor/space/addcomment?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId + "&content=" + content + "&skinCode=" + GameStart.skin + "&playerName=" + GameStart.username + "&commentTime=" + currtime + "&parentId=" + parentId);
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm(url, string.Empty);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return webRequest.SendWebRequest();
        try
        {

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddSpaceMessage" + webRequest.error);
                ErrorCallBack();
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========AddSpaceMessage" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    string data = respObject["data"].ToString();
                    // data is whatever the server returned under "data", rendered as text. A JSON
                    // object would arrive as its indented serialisation rather than a bare value.
                    AddSpaceMessageCallBack(data, currtime);
                }
                else
                {
                    Debugger.Log(respText);
                    ErrorCallBack();
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
            ErrorCallBack();
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 删除场景留言
    /// </summary>
    public IEnumerator DeleteSpaceMessage(string spaceId, string id, Action DeleteSpaceMessageCallBack, Action ErrorCallBack)
    {
        // Deletes comment id from spaceId. Success is judged by the status text alone; the body is
        // not parsed further. ErrorCallBack covers transport failure, non-200 bodies and
        // exceptions, including an exception thrown from the success callback.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/deletecomment?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&id=" + id, string.Empty);
        Debugger.Log("DeleteSpaceMessage:" + "https://www.calrinia.example/api/v1/game/editor/space/deletecomment?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId + "&id=" + id);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DeleteSpaceMessage" + webRequest.error);
                ErrorCallBack();
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========DeleteSpaceMessage" + respText + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    DeleteSpaceMessageCallBack();
                }
                else
                {
                    ErrorCallBack();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            ErrorCallBack();
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    ///  场景留言点赞或点差
    /// </summary>
    public IEnumerator LikeOrNoLikeSpaceMessage(string spaceId, string id, string likeStatus, Action<string, string> LikeOrNoLikeSpaceMessageCallBack, Action ErrorCallBack)
    {
        // Sends a like or dislike for a comment, with likeStatus passed through as raw text. On
        // success the callback receives the comment's updated like and dislike counts as strings.
        // ErrorCallBack fires on transport failure or a non-200 body, but not on exceptions.
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm("https://www.calrinia.example/api/v1/game/editor/space/commentlike?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&id=" + id + "&likeStatus=" + likeStatus, string.Empty);
        Debugger.Log("LikeOrNoLikeSpaceMessage:" + "https://www.calrinia.example/api/v1/game/editor/space/commentlike?userId=" + GameStart.CurrentUserId + "&spaceId=" + spaceId + "&id=" + id + "&likeStatus=" + likeStatus);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("content-type", "application/json");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("LikeOrNoLikeSpaceMessage" + webRequest.error);
                ErrorCallBack();
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("<color=cyan>==========LikeOrNoLikeSpaceMessage" + respText + "  " + likeStatus + "  " + "============</color>");
                if ((respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001")))
                {
                    JObject respObject = JObject.Parse(respText);
                    string data = respObject["data"].ToString();
                    // data must be a nested object carrying likeCount and notLikeCount. A missing
                    // key throws, and that path only logs. Since no ErrorCallBack follows, a
                    // caller waiting on either delegate gets neither in that case.
                    JObject dataObject = JObject.Parse(data);
                    string likeCount = dataObject["likeCount"].ToString();
                    string noLikeCount = dataObject["notLikeCount"].ToString();
                    Debugger.Log("likeCount======" + likeCount);
                    Debugger.Log("noLikeCount======" + noLikeCount);

                    LikeOrNoLikeSpaceMessageCallBack(likeCount, noLikeCount);
                }
                else
                {
                    ErrorCallBack();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }
    /// <summary>
    /// 下载玩家头像（Ready Player Me 的头像图片），回调请求结果和生成的 Sprite（失败时为 null）
    /// </summary>
    public IEnumerator SetPlayerIconSprite(string skinCode, Action<UnityWebRequest.Result, Sprite> SetPlayerIconSpriteCallBack)
    {
        // Fetches the avatar image for skinCode as a texture from the external avatar image
        // service. No auth or Access-Control headers are attached. The callback always runs after
        // the attempt with the request result and a sprite, or null when none was built.
        string url = "https://models.readyplayer.me/" + skinCode + ".jpg";
        UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(url);
        webRequest.certificateHandler = new WebRequestCertHandle();
        yield return webRequest.SendWebRequest();
        Sprite sprite = null;
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("SetPlayerIconSprite error:" + webRequest.error);
            }
            else
            {
                Texture2D texture = DownloadHandlerTexture.GetContent(webRequest);
                // The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5). A
                // 256×256 image gives Rect(0, 0, 256, 256). Sprite.Create's pixels-per-unit is
                // left at its default.
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        // Outside the try, so the callback runs even after an exception. Result can be Success
        // while sprite is null if building the texture or sprite threw, and callers should check
        // sprite rather than result alone.
        SetPlayerIconSpriteCallBack(webRequest.result, sprite);
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 获取个人积分，成功时回调返回的 json（PersonalGradeInfo），失败时回调错误信息
    /// </summary>
    public IEnumerator GetPersonalGrade(Action<string> GetPersonalGradeCallBack, Action<string> GetPersonalGradeErrorCallBack)
    {
        // Fetches the user's grade via POST. On success the raw body is handed over untouched for
        // the caller to deserialise. The error callback gets either Unity's error text or the raw
        // body of a non-200 response. Exceptions, including those thrown from either callback, are
        // only logged.
        string url = "https://www.calrinia.example/api/v1/game/editor/integral/getUserGrade?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("GetPersonalGrade:" + "https://www.calrinia.example/api/v1/game/editor/integral/getUserGrade?userId=" + GameStart.CurrentUserId);
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm(url, string.Empty);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                // Both failure kinds reach the same delegate as a string. Callers can distinguish
                // them only by content: a JSON body versus Unity's short transport message.
                GetPersonalGradeErrorCallBack(webRequest.error);
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("GetPersonalGrade===========" + respText);
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    GetPersonalGradeCallBack(respText);
                }
                else
                {
                    GetPersonalGradeErrorCallBack(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// 上传玩家皮肤名
    /// </summary>
    public IEnumerator UploadPlayerSkinName(string skinName, Action UploadPlayerSkinNameCallBack, Action UploadPlayerSkinNameErrorCallBack)
    {
        // Sets the user's skin name via POST. skinName is concatenated without escaping, so names
        // containing '&', '=' or spaces change the query. Transport failures and non-200 bodies
        // call the error callback, while exceptions only log.
        string url = "https://www.calrinia.example/api/v1/user/updateSkin?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&skin=" + skinName;
        Debugger.Log("UploadPlayerSkinName:" + "https://www.calrinia.example/api/v1/user/updateSkin?userId=" + GameStart.CurrentUserId + "&skin=" + skinName);
        UnityWebRequest webRequest = UnityWebRequest.PostWwwForm(url, string.Empty);
        webRequest.certificateHandler = new WebRequestCertHandle();
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

        yield return webRequest.SendWebRequest();
        try
        {
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("UploadPlayerSkinName error:" + webRequest.error);
                UploadPlayerSkinNameErrorCallBack();
            }
            else
            {
                string respText = webRequest.downloadHandler.text;
                Debugger.Log("UploadPlayerSkinName===========" + respText);
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    UploadPlayerSkinNameCallBack();
                }
                else
                {
                    UploadPlayerSkinNameErrorCallBack();
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        webRequest.Dispose();
        webRequest = null;
    }

    /// <summary>
    /// Publishes completion notices to VisitSpaceDataResourceEnd with this requester as sender. It
    /// is public, so other code can also raise the event with its own InformationEventArgs.
    /// </summary>
    public void OnVisitSpaceDataResourceEnd(InformationEventArgs infoArgs)
    {
        // The null check skips raising when nothing has subscribed. Handlers run synchronously
        // inside the calling coroutine, so a handler that throws aborts the rest of that download
        // or listing step; the surrounding catch then logs it.
        if (VisitSpaceDataResourceEnd != null)
        {
            VisitSpaceDataResourceEnd(this, infoArgs);
        }
    }
}
