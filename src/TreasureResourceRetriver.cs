/*
 * Runs the client side of a treasure-hunt web service as Unity coroutines, one per endpoint:
 * nearby chests, opening a chest, a scene hint, picking up treasure, keys, coins and land
 * ownership. Each coroutine builds its URL from GameStart.CurrentUserId and GameStart.SessionId
 * plus its own parameters, attaches the same header set and an auth header, and yields on
 * SendWebRequest. The reply is classified by substring tests on the raw body, then parsed with
 * JsonUtility, Newtonsoft JObject or both. Results leave through static NetData fields, optional
 * callbacks, and the VisitTreasureResourceEnd event raised by OnVisitTreasureResourceEnd.
 * Transport errors and exceptions are only logged, though some paths first set NetData flags.
 */
using MetaMask;
using MS;
using Mirror;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 寻宝资源--宝箱
/// </summary>
public class TreasureResourceRetriver
{
    /// <summary>
    /// The Information string names which request finished, and VisitResult's type differs for
    /// each request, so handlers must switch on Information before casting.
    /// </summary>
    public event EventHandler<InformationEventArgs> VisitTreasureResourceEnd;

    /// <summary>
    /// This coroutine must be run with StartCoroutine. lng, lat and distance are concatenated into
    /// the URL without escaping, so they must already be URL-safe. Results arrive only through the
    /// VisitTreasureResourceEnd event.
    /// </summary>
    public IEnumerator GetTreasureBoxes(string lng, string lat, int distance)
    {
        // GameStart.CurrentUserId and SessionId are read when the coroutine starts, so a session
        // that changes later is used only by the next call.
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/query?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&lng=" + lng + "&lat=" + lat + "&distance=" + distance;
        Debugger.Log("queryUrl:" + queryUrl);
        UnityWebRequest request = UnityWebRequest.Get(queryUrl);
        // The same six Access-Control headers and the auth header are repeated in every coroutine
        // here; a change to one block has to be copied to all the others to keep the requests
        // alike.
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // The auth value is recomputed for each request by passing rsaKey and rsaKeyValue to
        // CommonFunction.RSAEncrypt.
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        // The coroutine is suspended here until the request completes; request.result and
        // downloadHandler are only meaningful after this yield.
        yield return request.SendWebRequest();
        // Any non-Success result only logs, so no "GetTreasureBoxes" event is raised and listeners
        // get no signal of the failure.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                // Status is found by substring, so the body must contain exactly {"status":200
                // with no spaces. A body starting {"status":2001 also contains {"status":200 as a
                // prefix, which is why the second test is needed to tell them apart.
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    TreasureBoxData treasureBoxData = new TreasureBoxData();
                    // The instance created above is replaced by JsonUtility's result; fields
                    // missing from the JSON keep their default values, and extra JSON keys are
                    // ignored.
                    treasureBoxData = JsonUtility.FromJson<TreasureBoxData>(resultContent);
                    InformationEventArgs infoArgs = new InformationEventArgs();
                    infoArgs.VisitResult = treasureBoxData;
                    infoArgs.Information = "GetTreasureBoxes";
                    // The event is raised only on this success path, after parsing, with the
                    // request name as the tag handlers switch on.
                    OnVisitTreasureResourceEnd(infoArgs);
                }
                else
                {
                    // Bodies with any other status, including 2001, are only logged and raise no
                    // event.
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                // Event handlers run inside this try, so an exception thrown by a listener is also
                // caught and logged here rather than reaching the coroutine runner.
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Opens the chest named by summaryId in the mode held in NetData.gameDifficValue. On success
    /// it fills the shared NetData.treasure, calls the optional callback and raises
    /// "OpenTreasureBox"; on the listed error statuses it stores the server message instead.
    /// </summary>
    public IEnumerator OpenTreasureBox(string summaryId, Action<Treasure> SetTreasureDataCallBack = null)
    {
        string url = "https://api.treasure.example/api/v1/game/treasure/open?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId+ "&summaryId=" + summaryId + "&gameMode="+NetData.gameDifficValue;
        Debugger.Log("OpenTreasureBox:" + url);
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
            // A transport failure marks the treasure data as empty so code reading
            // NetData.isNullTreasData treats the chest as having nothing.
            NetData.isNullTreasData = true;
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                Debugger.Log("<color=cyan>OpenTreasureBox--------------------------" + resultContent + "</color>");
                if (resultContent.Contains("{\"status\":200"))
                {
                    // A 2001 body also matches the 200 test above, so this inner check keeps it
                    // out of the success path; it is then handled by the error check further down.
                    if (!resultContent.Contains("{\"status\":2001"))
                    {
                        NetData.isNullTreasData = false;
                        // The body is parsed, its "data" token turned back into text and parsed
                        // again as an object. A missing or non-object "data" throws here, so the
                        // catch logs it and no event is raised.
                        JObject jcont = JObject.Parse(JObject.Parse(resultContent)["data"].ToString());
                        if (jcont != null)
                        {
                            // Each field is read with ToString and parsed. A missing key throws
                            // NullReferenceException and non-numeric text throws FormatException;
                            // either one stops the handler with NetData.treasure only partly
                            // updated.
                            NetData.treasure.treasureId = long.Parse(jcont["treasureId"].ToString());
                            NetData.treasure.treasureName = jcont["treasureName"].ToString();
                            NetData.treasure.treasureNumber = int.Parse(jcont["treasureNumber"].ToString());
                            NetData.treasure.treasureChestId = long.Parse(jcont["treasureChestId"].ToString());
                            NetData.treasure.treasureChestName = jcont["treasureChestName"].ToString();
                            NetData.treasure.desc = jcont["desc"].ToString();
                            NetData.treasure.level = int.Parse(jcont["level"].ToString());
                            NetData.treasure.type = int.Parse(jcont["type"].ToString());
                            // The callback receives the shared NetData.treasure object itself and
                            // runs before the event is raised.
                            SetTreasureDataCallBack?.Invoke(NetData.treasure);
                        }
                        OpenTreasureBoxData openTreasureBoxData = new OpenTreasureBoxData();
                        // The event carries a second, JsonUtility-parsed copy of the whole
                        // response, separate from the values written into NetData.treasure.
                        openTreasureBoxData = JsonUtility.FromJson<OpenTreasureBoxData>(resultContent);
                        InformationEventArgs infoArgs = new InformationEventArgs();
                        infoArgs.VisitResult = openTreasureBoxData;
                        infoArgs.Information = "OpenTreasureBox";
                        OnVisitTreasureResourceEnd(infoArgs);
                        //调用数据返回委托
                    }
                }

                // This check runs after the success block whatever its outcome. Statuses 6004,
                // 2001, 6005 and 6006 mark the chest as empty. Any other body reaches the else
                // branch and is logged, which includes a successful 200 reply such as
                // {"status":200,...}.
                if (resultContent.Contains("{\"status\":6004") || resultContent.Contains("{\"status\":2001") || resultContent.Contains("{\"status\":6005") || resultContent.Contains("{\"status\":6006"))
                {
                    NetData.isNullTreasData = true;
                    JObject jcont = JObject.Parse(resultContent);
                    if (jcont != null)
                    {
                        // The "data" token's text is stored as-is in NetData.notBoughtLandHint,
                        // and the land-owner flag is cleared alongside it.
                        string data = jcont["data"].ToString();
                        NetData.isAlreadyBoughtLandUser = false;
                        NetData.notBoughtLandHint = data;
                    }
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Asks for a hint for sceneName. On success it stores the parsed reply in
    /// NetData.tipTreasureBoxData and clears the empty and limit flags. For every body that parses
    /// it then raises "TipTreasureBox" and calls the optional callback.
    /// </summary>
    public IEnumerator TipTreasureBox(string sceneName, Action TipTreasureBoxCallBack = null)
    {
        string url = "https://api.treasure.example/api/v1/game/treasure/tip?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&sceneName=" + sceneName;
        Debugger.Log("TipTreasureBox:" + url);
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
            // As in OpenTreasureBox, a transport failure marks the treasure data as empty; no
            // event or callback follows.
            NetData.isNullTreasData = true;
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                TipTreasureBoxData tipTreasureBoxData = new TipTreasureBoxData();
                Debugger.Log("<color=cyan>TipTreasureBox--------------------------" + resultContent + "</color>");
                if (resultContent.Contains("{\"status\":200"))
                {
                    if (!resultContent.Contains("{\"status\":2001"))
                    {
                        // The non-generic JsonUtility overload returns object, hence the cast; the
                        // result becomes the shared NetData.tipTreasureBoxData on the next line.
                        tipTreasureBoxData = (TipTreasureBoxData)JsonUtility.FromJson(resultContent, typeof(TipTreasureBoxData));
                        NetData.tipTreasureBoxData = tipTreasureBoxData;
                        JObject jcont = JObject.Parse(JObject.Parse(resultContent)["data"].ToString());

                        // Only for the "WATER" scene are the four scenePoint values re-read from
                        // data.scenePoint with Newtonsoft and written over what JsonUtility
                        // produced. Other scenes keep JsonUtility's values as they are.
                        if (sceneName == "WATER")
                        {
                            string scenePointStr = jcont["scenePoint"].ToString();

                            if (scenePointStr != null)
                            {
                                // scenePoint is turned back into text above and parsed again here,
                                // so it must be a JSON object with scene, x, y and z keys or the
                                // handler stops in the catch block.
                                JObject jcommonScenePoint = JObject.Parse(scenePointStr);
                                NetData.tipTreasureBoxData.data.scenePoint.scene = jcommonScenePoint["scene"].ToString();
                                NetData.tipTreasureBoxData.data.scenePoint.x = double.Parse(jcommonScenePoint["x"].ToString());
                                NetData.tipTreasureBoxData.data.scenePoint.y = double.Parse(jcommonScenePoint["y"].ToString());
                                NetData.tipTreasureBoxData.data.scenePoint.z = double.Parse(jcommonScenePoint["z"].ToString());
                            }
                        }

                        NetData.isNullTreasData = false;
                        // A successful hint lifts the open limit that the error branch below and
                        // PickTreasureBox can set.
                        NetData.isLimitOpenTreasureBox = false;
                    }
                }
                // Same status set as OpenTreasureBox, but here the error statuses also set
                // isLimitOpenTreasureBox.
                if (resultContent.Contains("{\"status\":6004") || resultContent.Contains("{\"status\":2001") || resultContent.Contains("{\"status\":6005") || resultContent.Contains("{\"status\":6006"))
                {
                    NetData.isNullTreasData = true;
                    NetData.isLimitOpenTreasureBox = true;
                }
                else
                {
                    Debugger.Log(resultContent);
                }
                // The body is parsed again here whatever its status, so the event and callback
                // fire for error replies too. Listeners have to check the status inside the data,
                // and they get a fresh object rather than NetData.tipTreasureBoxData.
                tipTreasureBoxData = JsonUtility.FromJson<TipTreasureBoxData>(resultContent);
                InformationEventArgs infoArgs = new InformationEventArgs();
                infoArgs.VisitResult = tipTreasureBoxData;
                infoArgs.Information = "TipTreasureBox";
                OnVisitTreasureResourceEnd(infoArgs);
                // The parameterless callback runs after the event, so handlers of the event have
                // already seen the data when it fires.
                TipTreasureBoxCallBack?.Invoke();
                //调用数据返回委托

            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Claims the treasure of chest summaryId, sending treasureType as the type query value. The
    /// result is reported as a bool in the "PickTreasureBox" event.
    /// </summary>
    public IEnumerator PickTreasureBox(string summaryId, int treasureType)
    {
        // Starts false so that a 200 reply without "true" in it is reported as a failed pick.
        bool isSucceed = false;
        string url = "https://api.treasure.example/api/v1/game/treasure/got?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&type=" + treasureType + "&summaryId=" + summaryId;
        Debugger.Log("PickTreasureBox:" + url);
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                Debugger.Log("<color=yellow>PickTreasureBox--------------------------" + resultContent + "</color>");
                if (resultContent.Contains("{\"status\":200"))
                {
                    if (!resultContent.Contains("{\"status\":2001"))
                    {
                        // Any occurrence of "true" in the body counts, for example
                        // {"status":200,"data":true,...}. The test is case-sensitive, and the text
                        // could also match inside a message string.
                        if (resultContent.Contains("true"))
                        {
                            isSucceed = true;
                            NetData.isNullTreasData = false;
                            // On success the hint and treasure state are replaced with new empty
                            // objects; references taken earlier still point at the old ones.
                            NetData.tipTreasureBoxData = new TipTreasureBoxData();
                            NetData.treasure = new Treasure();
                        }
                        InformationEventArgs infoArgs = new InformationEventArgs();
                        // Unlike the other requests, VisitResult here is a boxed bool, so handlers
                        // cast to bool for this tag.
                        infoArgs.VisitResult = isSucceed;
                        infoArgs.Information = "PickTreasureBox";
                        OnVisitTreasureResourceEnd(infoArgs);
                        //调用数据返回委托
                    }
                }

                // Only 6004, 2001 and 6005 are tested here, so a 6006 reply only reaches the log
                // in this method.
                if (resultContent.Contains("{\"status\":6004") || resultContent.Contains("{\"status\":2001") || resultContent.Contains("{\"status\":6005"))
                {
                    NetData.isNullTreasData = true;
                    NetData.isLimitOpenTreasureBox = true;
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Reads the player's key record into NetData.keysData. The callback is invoked without a null
    /// check, so a null callback throws, is caught and logged, and stops the event from firing.
    /// </summary>
    public IEnumerator QueryKeysFromServer(Action<KeysData> GetPlayerKeysDataCallBack)
    {
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/key?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("QueryKeysFromServer:" + queryUrl);
        UnityWebRequest request = UnityWebRequest.Get(queryUrl);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                Debugger.Log("QueryKeysFromServer==============" + resultContent);
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    // A null or empty "data" skips all parsing, so neither the callback nor the
                    // event runs.
                    string dataStr = JObject.Parse(resultContent)["data"].ToString();
                    if (!string.IsNullOrEmpty(dataStr))
                    {
                        JObject jscenePoint = JObject.Parse(dataStr);
                        if (jscenePoint != null)
                        {
                            NetData.keysData.id = long.Parse(jscenePoint["id"].ToString());
                            NetData.keysData.userId = long.Parse(jscenePoint["userId"].ToString());
                            // The JSON key is keyNumber while the field written is keysNumber; any
                            // other JSON name for this value would leave the field unset and throw
                            // at ToString.
                            NetData.keysData.keysNumber = int.Parse(jscenePoint["keyNumber"].ToString());
                            // The callback gets the shared NetData.keysData and runs before the
                            // JsonUtility copy is built and the event raised.
                            GetPlayerKeysDataCallBack.Invoke(NetData.keysData);
                            PlayerKeysData playerKeysData = new PlayerKeysData();
                            playerKeysData = JsonUtility.FromJson<PlayerKeysData>(resultContent);
                            InformationEventArgs infoArgs = new InformationEventArgs();
                            infoArgs.VisitResult = playerKeysData;
                            infoArgs.Information = "QueryKeysFromServer";
                            OnVisitTreasureResourceEnd(infoArgs);//调用数据返回委托       
                        }
                    }
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Adds a key for the current user. It posts to the same key URL that QueryKeysFromServer reads
    /// with GET, so only the HTTP method tells the two actions apart.
    /// </summary>
    public IEnumerator AddKeysToServer(Action<bool> AddPlayerKeyNumberCallBack)
    {
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/key?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
       
        Debugger.Log("AddKeysToServer:" + queryUrl);
        // PostWwwForm with an empty string sends a POST with an empty form-urlencoded body; all
        // parameters travel in the query string.
        UnityWebRequest request = UnityWebRequest.PostWwwForm(queryUrl, "");
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    AddPlayerKeysNumber playerKeysData = new AddPlayerKeysNumber();
                    JObject jcont = JObject.Parse(resultContent);
                    if (jcont != null)
                    {
                        // Boolean.Parse ignores case, so a JSON true, whose token text is "True",
                        // gives true. Any non-boolean data throws FormatException and ends in the
                        // catch block before the callback.
                        playerKeysData.data = Boolean.Parse(jcont["data"].ToString());
                        // The callback receives both true and false results, while the event below
                        // is raised only for true.
                        AddPlayerKeyNumberCallBack.Invoke(playerKeysData.data);
                        if (playerKeysData.data)
                        {
                            playerKeysData = JsonUtility.FromJson<AddPlayerKeysNumber>(resultContent);
                            InformationEventArgs infoArgs = new InformationEventArgs();
                            infoArgs.VisitResult = playerKeysData;
                            infoArgs.Information = "AddKeysToServer";
                            OnVisitTreasureResourceEnd(infoArgs);//调用数据返回委托     
                            // The new count is the cached NetData.keysData.keysNumber plus one,
                            // for example 3 becomes 4. NetData.keysData itself is not updated
                            // here, so the cache keeps 3 until QueryKeysFromServer runs again.
                            EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerKeysNumber, NetData.keysData.keysNumber + 1);
                        }
                    }
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Reads the player's coin balance into NetData.playerCoinsData and passes it to a required
    /// callback. It then raises "QueryCoinsFromServer" with a JsonUtility copy of the reply.
    /// </summary>
    public IEnumerator QueryCoinsFromServer(Action<int> GetPlayerCoinsDataCallBack)
    {
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/coin?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;

        Debugger.Log("QueryKeysFromServer:" + queryUrl);
        UnityWebRequest request = UnityWebRequest.Get(queryUrl);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                Debugger.Log("<color=cyan>==========获取用户金币信息"+ resultContent + "============</color>");
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    JObject jcontent = JObject.Parse(resultContent);    
                    // All four top-level fields are read with Newtonsoft. status and data must be
                    // integer text, and a missing key throws and ends the handler before the
                    // callback.
                    NetData.playerCoinsData.status = int.Parse(jcontent["status"].ToString());
                    NetData.playerCoinsData.message = jcontent["message"].ToString();
                    NetData.playerCoinsData.data = int.Parse(jcontent["data"].ToString());
                    NetData.playerCoinsData.timestamp = jcontent["timestamp"].ToString();
                    Debugger.Log("status=" + NetData.playerCoinsData.status.ToString());
                    Debugger.Log("message=" + NetData.playerCoinsData.message);
                    Debugger.Log("data=" + NetData.playerCoinsData.data.ToString());
                    Debugger.Log("timestamp=" + NetData.playerCoinsData.timestamp);
                    // The callback gets only the integer coin count, read from the field just
                    // written.
                    GetPlayerCoinsDataCallBack.Invoke(NetData.playerCoinsData.data);
                    PlayerCoinsData playerKeysData = new PlayerCoinsData();
                    playerKeysData = JsonUtility.FromJson<PlayerCoinsData>(resultContent);
                    InformationEventArgs infoArgs = new InformationEventArgs();
                    infoArgs.VisitResult = playerKeysData;
                    infoArgs.Information = "QueryCoinsFromServer";
                    OnVisitTreasureResourceEnd(infoArgs);//调用数据返回委托       
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Adds coins of kind NetData.coinType by posting to the coin URL. It mirrors AddKeysToServer:
    /// the callback gets the bool result, and a true result also raises the event and a local
    /// update.
    /// </summary>
    public IEnumerator AddCoinsToServer(Action<bool> AddPlayerKeyNumberCallBack)
    {
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/coin?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&type=" + NetData.coinType;

        Debugger.Log("AddCoinsToServer:" + queryUrl);
        UnityWebRequest request = UnityWebRequest.PostWwwForm(queryUrl, "");
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetTreasureBoxes" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                Debugger.Log(resultContent);
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    AddPlayerCoinsNumber addplayerCoinsData = new AddPlayerCoinsNumber();
                    JObject jcont = JObject.Parse(resultContent);
                    if (jcont != null)
                    {
                        // Same parsing as AddKeysToServer: the "data" token must read as true or
                        // false in any case, or FormatException ends the handler.
                        addplayerCoinsData.data = Boolean.Parse(jcont["data"].ToString());
                        AddPlayerKeyNumberCallBack.Invoke(addplayerCoinsData.data);
                        if (addplayerCoinsData.data)
                        {
                            addplayerCoinsData = JsonUtility.FromJson<AddPlayerCoinsNumber>(resultContent);
                            InformationEventArgs infoArgs = new InformationEventArgs();
                            infoArgs.VisitResult = addplayerCoinsData;
                            infoArgs.Information = "AddCoinsToServer";
                            OnVisitTreasureResourceEnd(infoArgs);//调用数据返回委托     
                            // The broadcast value is the cached coin count plus one, for example
                            // 10 becomes 11. NetData.playerCoinsData is not changed here, so it
                            // stays 10 until QueryCoinsFromServer refreshes it.
                            EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerCoinsNumber, NetData.playerCoinsData.data + 1);
                        }
                    }
                }
                else
                {
                    Debugger.Log(resultContent);
                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Asks whether the current user owns land and records the answer in
    /// NetData.isAlreadyBoughtLandUser. OpenTreasureBox can also clear that flag when it gets an
    /// error status.
    /// </summary>
    public IEnumerator QueryIsLandOwner()
    {
        string queryUrl = "https://api.treasure.example/api/v1/game/treasure/land?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("QueryIsLandOwner:" + queryUrl);
        bool isLandUser = false;
        UnityWebRequest request = UnityWebRequest.Get(queryUrl);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(rsaKey, rsaKeyValue));
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("QueryIsLandOwner" + request.error);
        }
        else
        {
            try
            {
                string resultContent = request.downloadHandler.text;
                if (resultContent.Contains("{\"status\":200") && !resultContent.Contains("{\"status\":2001"))
                {
                    // As in PickTreasureBox, any "true" anywhere in a 200 body sets the flag and
                    // everything else clears it. Non-200 bodies leave the flag as it was.
                    if (resultContent.Contains("true"))
                    {
                        NetData.isAlreadyBoughtLandUser = true;
                    }
                    else
                    {
                        NetData.isAlreadyBoughtLandUser = false;
                    }
                }
                else
                {
                    Debugger.Log(resultContent);
                }
                // Unlike the other queries, the event is raised for every response that arrived,
                // including non-200 ones that were only logged.
                InformationEventArgs infoArgs = new InformationEventArgs();
                infoArgs.VisitResult = isLandUser;
                infoArgs.Information = "QueryIsLandOwner";
                OnVisitTreasureResourceEnd(infoArgs);
               
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }
    /// <summary>
    /// Raises VisitTreasureResourceEnd with this instance as sender. The null check skips the call
    /// when there are no subscribers. Handlers run synchronously inside the calling coroutine's try
    /// block, so their exceptions are logged by that coroutine.
    /// </summary>
    public void OnVisitTreasureResourceEnd(InformationEventArgs infoArgs)
    {
        if (VisitTreasureResourceEnd != null)
        {
            VisitTreasureResourceEnd(this, infoArgs);
        }
    }
    /// <summary>
    /// The plain input passed with rsaKey to CommonFunction.RSAEncrypt when building the auth
    /// header for every request.
    /// </summary>
    private string rsaKeyValue = "YOUR_AUTH_TOKEN";
    /// <summary>
    /// An XML key in the .NET RSAKeyValue layout that holds only Modulus and Exponent elements,
    /// which are the public key parameters. It is the first argument to CommonFunction.RSAEncrypt
    /// in every request.
    /// </summary>
    private string rsaKey = @"<RSAKeyValue><Modulus>uz+f4zGScBkS8mcPjPlLrQSUeG2YuQfUQg4b/rrhA5Dx3YamztsZw0I8iF0U3otvd5Gu3SBODoYRmtMWbCkhcGApyY5dc7L0MTSN6bqzbX117HEvQWfBKn4GAG577wgPUhSAiZ2hZSdx+Kkn3VojhMXboV7QctqlP+zx1CKl+Sc6x7+bL5iwosUO/voA/KlxHghLTDRUZrzTjINiUHzWSMuoIV6i6Ns8diwJBA8t3Mv0zc6/XmRAMNiuXJQbtCpbyNKZr0NrjOgYSHyrgSSe22q4aRiT6dzzXzBzzMWS0MRsAkZ3fbRVCVifjZVwVZ4kpXwiDNJrM4JCPulNAn1lPw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
}
