/*
 * Handles the game's HTTP traffic with its backend. Coroutine methods built on UnityWebRequest
 * fetch building lists, model and image records, binary model files, asset bundles, version text,
 * AI call counts and removed-tile lists, while static methods make blocking HttpWebRequest calls
 * for login, token, meeting and model-type data. Results leave in three ways: through shared
 * static state (ServerResProcesser collections, MathCalc.RemovedTiles and IsResRequestFinish,
 * LocalData), through per-call callbacks, and through the VisitSrvResourceEnd event. The listing
 * coroutines for models and images only report entries that are new or have moved. LoadModelGltf
 * and LoadImage then add the downloaded records to the collections those listings compare against.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds no per-request state apart from the event's subscriber list, so one instance can run many
/// of its coroutines at once. All shared results go to static members of other classes.
/// </summary>
public class ServerResRequester
{
    /// <summary>
    /// Carries two kinds of payload. The listing coroutines fill InformationEventArgs.VisitResult
    /// with a list of models or images, and the download coroutines fill Information with a "url
    /// has downloaded.size:N" line. Subscribers must check which field is set.
    /// </summary>
    public event System.EventHandler<InformationEventArgs> VisitSrvResourceEnd;

    /// <summary>
    /// Fetches a flat list of building entries and appends one CustomSingleBuilding per usable
    /// entry to ServerResProcesser.CustomSingleBuildings. Like every IEnumerator here, calling it
    /// only creates the iterator, so nothing is sent until a coroutine runner such as
    /// StartCoroutine drives it.
    /// </summary>
    public IEnumerator GetResources(string serverUrl)
    {
        // The using declaration disposes the request when the iterator finishes or is disposed,
        // including when it is stopped early.
        using var request = UnityWebRequest.Get(serverUrl);

        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        // Suspends the coroutine until the response or error arrives. Everything after this line
        // runs on a later frame.
        yield return request.SendWebRequest();

        // Parsing errors are caught here and logged, so a malformed body ends the coroutine
        // without setting IsResRequestFinish.
        try
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                Debugger.Log(request.downloadHandler.text);
                string json = request.downloadHandler.text;
                // Drops the first and last characters, taken to be the enclosing brackets. An
                // empty or one-character body makes Substring throw, which the catch logs. A body
                // of "[]" becomes "", which splits into one empty piece that is skipped, and the
                // finish flag is still set.
                json = json.Substring(1, json.Length - 2);
                // Splits on commas, so no entry may contain a comma itself. This is why
                // coordinates arrive with '$' between latitude and longitude and are converted
                // back below.
                string[] msgset = json.Split(new char[] { ',' });
                for (int i = 0; i < msgset.Length; i++)
                {
                    string[] s = msgset[i].Length < 2 ? null : msgset[i].Substring(1, msgset[i].Length - 2).Replace("\\", "").Split(new char[] { '@' });

                    // Pieces with no '@' yield a single element and are skipped. Any text after a
                    // second '@' is ignored.
                    if (s != null && s.Length > 1)
                    {
                        CustomSingleBuilding csb = new CustomSingleBuilding();
                        // Restores the comma, so "30.1$120.2" becomes "30.1,120.2".
                        csb.StrLatLng = s[1].Replace('$', ',');
                        csb.GltfUrl = s[0];

                        ServerResProcesser.CustomSingleBuildings.Add(csb);
                    }
                }
                // Set only after the whole body has been parsed. A failed request or a parsing
                // exception leaves the flag as it was.
                MathCalc.IsResRequestFinish = true;
            }
        }
        catch (System.Exception ex)
        {
            Debugger.LogException(ex);
        }
    }

    /// <summary>
    /// 请求云服务器上的其他玩家数据或演示厅的自定义模型数据等资源
    /// </summary>
    /// <param name="serverUrl"></param>
    /// <returns></returns>
    public IEnumerator GetModelResources(string serverUrl)
    {
        using var request = UnityWebRequest.Get(serverUrl);

        request.certificateHandler = new WebRequestCertHandle();

        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        yield return request.SendWebRequest();

        try
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                string json = request.downloadHandler.text;
                Debugger.Log($"<color=cyan>获取演示厅数据==============" +json + "</color>");
                // Success is recognised by a substring test on the raw body rather than by parsing
                // a status field. Any other body is only logged.
                if (json.Contains("{\"status\":200"))
                {

                    // JsonUtility needs CustomModlesCollection to be a serializable type whose
                    // field names match the JSON keys. A missing data array would make the Count
                    // below throw, and the catch would log it.
                    CustomModlesCollection customModels = JsonUtility.FromJson<CustomModlesCollection>(json);

                    Debugger.Log(customModels.status);
                    Debugger.Log(customModels.data.Count);

                    List<CustomModle> result = new List<CustomModle>();
                    foreach (CustomModle cm in customModels.data)
                    {
                        // Matches on both id and modelFileName, so a record whose file name
                        // changed counts as new and is returned as a fresh entry.
                        var foundModle = ServerResProcesser.CustomModles.data.Find(modle =>
                        {
                            return modle.id == cm.id && modle.modelFileName == cm.modelFileName;
                        });
                        if (foundModle == null)
                        {
                            result.Add(cm);

                        }
                        else if (!foundModle.lat.Equals(cm.lat) || !foundModle.lng.Equals(cm.lng))
                        {
                            foundModle.lat = cm.lat;
                            foundModle.lng = cm.lng;
                            result.Add(foundModle);
                        }
                    }
                    // Set before the event is raised, so handlers already see the flag as true.
                    MathCalc.IsResRequestFinish = true;

                    InformationEventArgs args = new InformationEventArgs();
                    args.VisitResult = result;
                    OnVisitSrvResourceEnd(args);

                }
                else
                {
                    Debugger.Log(json);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debugger.LogException(ex);
        }
    }

    /// <summary>
    /// 向koroup的服务器请求其他玩家设置的影片资源
    /// </summary>
    /// <param name="serverUrl"></param>
    /// <returns></returns>
    public IEnumerator GetImageResources(string serverUrl)
    {
        using var request = UnityWebRequest.Get(serverUrl);

        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        yield return request.SendWebRequest();

        try
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                string json = request.downloadHandler.text;
                Debugger.Log("GetImageResources========="+json);
                if (json.Contains("{\"status\":200"))
                {
                    CustomImagesCollection customImages = JsonUtility.FromJson<CustomImagesCollection>(json);
                    List<CustomImage> result = new List<CustomImage>();
                    foreach (CustomImage cm in customImages.data)
                    {
                        // Unchanged known images are not added to the result. Moved ones are
                        // updated in place and the stored instance is returned.
                        var foundModle = ServerResProcesser.CustomImages.data.Find(modle =>
                        {
                            return modle.id == cm.id && modle.imageName == cm.imageName;
                        });
                        if (foundModle == null)
                        {
                            result.Add(cm);
                        }
                        else if (!foundModle.lat.Equals(cm.lat) || !foundModle.lng.Equals(cm.lng))
                        {
                            foundModle.lat = cm.lat;
                            foundModle.lng = cm.lng;
                            result.Add(foundModle);
                        }

                        Debugger.Log("CustomImage Name."+cm.imageName);
                    }
                    MathCalc.IsResRequestFinish = true;

                    InformationEventArgs args = new InformationEventArgs();
                    args.VisitResult = result;
                    OnVisitSrvResourceEnd(args);
                }
                else
                {
                    Debugger.Log(json);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debugger.LogException(ex);
        }
    }

    /// <summary>
    /// Downloads the bytes behind ci.ImageUrl, attaches them to ci and appends ci to the shared
    /// image collection that GetImageResources compares against. It then invokes the callback, and
    /// afterwards raises the event with a size line.
    /// </summary>
    public IEnumerator LoadImage(CustomImage ci, System.Action<CustomImage> taskCompletedCallBack)
    {
        using var request = UnityWebRequest.Get(ci.ImageUrl);

        request.certificateHandler = new WebRequestCertHandle();

        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return request.SendWebRequest();

        try
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.LogError(request.error);
            }
            else
            {
                byte[] data = request.downloadHandler.data;
                ci.ImageBytes = data;
                // Adding the record here is what makes later listing calls treat this image as
                // known. A failed download leaves it out, so the next listing reports it again.
                ServerResProcesser.CustomImages.data.Add(ci);

                // Runs before the event. If the callback throws, the catch below logs the
                // exception and the event is not raised.
                taskCompletedCallBack.Invoke(ci);

                InformationEventArgs args = new InformationEventArgs();
                args.Information = ci.ImageUrl + " has downloaded.size:"+data.Length +"\r\n";
                OnVisitSrvResourceEnd(args);
            }
        }
        catch (System.Exception ex)
        {
            Debugger.LogException(ex);
        }

    }
    /// <summary>
    /// Downloads a file and only signals completion. The bytes are used just for the size in the
    /// event text and are not handed to the caller. There is no try/catch, so an exception from the
    /// callback ends the coroutine with that exception.
    /// </summary>
    public IEnumerator LoadGltf(string url, System.Action taskCompletedCallBack)
    {
        using var request = UnityWebRequest.Get(url);

        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header,Authorization");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.LogError(request.error);
        }
        else
        {
            Debugger.Log("Get request.downloadHandler.data");
            byte[] data = request.downloadHandler.data;

            taskCompletedCallBack.Invoke();

            InformationEventArgs args = new InformationEventArgs();
            args.Information = url + " has downloaded.size:"+data.Length +"\r\n";
            OnVisitSrvResourceEnd(args);
        }

    }
    /// <summary>
    /// Hands the downloaded bytes straight to onSuccess and raises no event. Failure is judged by
    /// isDone and the error text rather than by request.result. A null onSuccess is allowed because
    /// of the ?. call.
    /// </summary>
    public IEnumerator LoadGltf(string url,System.Action<byte []> onSuccess)
    {
        Debugger.Log(url+"");
        using var request = UnityWebRequest.Get(url);

        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header,Authorization");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return request.SendWebRequest();

        if (!request.isDone || !string.IsNullOrEmpty(request.error))
        {
            Debugger.LogError("error:"+url+"\n"+ request.error);
        }
        else
        {
            Debugger.Log("success："+url);
            onSuccess?.Invoke(request.downloadHandler.data);
        }


    }
    /// <summary>
    /// Stores the downloaded bytes in csb.GltfBytes before calling the callback, then raises the
    /// event with a size line. Unlike LoadModelGltf, it adds the building to no shared collection.
    /// </summary>
    public IEnumerator LoadGltf(CustomSingleBuilding csb, System.Action<CustomSingleBuilding> taskCompletedCallBack)
    {
        using var request = UnityWebRequest.Get(csb.GltfUrl);

        request.certificateHandler = new WebRequestCertHandle();

        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.LogError(request.error);
        }
        else
        {
            Debugger.Log("Get request.downloadHandler.data");
            byte[] data = request.downloadHandler.data;

            csb.GltfBytes = data;

            taskCompletedCallBack.Invoke(csb);

            InformationEventArgs args = new InformationEventArgs();
            args.Information = csb.GltfUrl + " has downloaded.size:"+data.Length +"\r\n";
            OnVisitSrvResourceEnd(args);
        }
    }

    /// <summary>
    /// 下载演示厅模型
    /// </summary>
    /// <param name="csb"></param>
    /// <param name="taskCompletedCallBack"></param>
    /// <returns></returns>
    public IEnumerator LoadModelGltf(CustomModle csb, System.Action<CustomModle> taskCompletedCallBack)
    {
        using var request = UnityWebRequest.Get(csb.GltfUrl);
        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debugger.LogError(request.error);
        }
        else
        {
            byte[] data = request.downloadHandler.data;

            // Wraps the collection update, callback and event so that an exception from any of
            // them is logged. The download result is already in csb.GltfBytes by then.
            try
            {
                csb.GltfBytes = data;
                ServerResProcesser.CustomModles.data.Add(csb);

                taskCompletedCallBack.Invoke(csb);
                
                InformationEventArgs args = new InformationEventArgs();
                args.Information = csb.GltfUrl + " has downloaded.size:" + data.Length + "\r\n";
                OnVisitSrvResourceEnd(args);


            }
            catch (System.Exception ex)
            {
                Debugger.LogError(ex.ToString());
            }
        }
    }

    /// <summary>
    /// 加载其他玩家、教室或者公共区域模型，资源打包为ab包
    /// </summary>
    /// <param name="abResourceUrl"></param>
    /// <param name="taskCompletedCallBack"></param>
    /// <returns></returns>
    public IEnumerator DownloadAssetBundle(string abResourceUrl, System.Action<AssetBundle> taskCompletedCallBack)
    {
        string assetBundleUrl = abResourceUrl;
        Debugger.Log("DownloadAssetbuddle:" + assetBundleUrl);
        using var unityWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(assetBundleUrl);
        unityWebRequest.certificateHandler = new WebRequestCertHandle();

        unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        yield return unityWebRequest.SendWebRequest();

        if (unityWebRequest.result == UnityWebRequest.Result.ConnectionError)
        {
            Debugger.LogError("webrequest error:" + unityWebRequest.error);
        }
        else
        {
            Debugger.Log("DownloadNetPlayer success.");
            AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(unityWebRequest);
            if (assetBundle != null)
            {
                taskCompletedCallBack.Invoke(assetBundle);
            }
        }
    }

    /// <summary>
    /// 从服务器获取当前游戏发行版本号作为验证KOROUP是否升级的依据
    /// </summary>
    /// <param name="urlpath"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator GetVersionConfig(string urlpath, System.Action<string> callback)
    {
        using var unityWebRequest = UnityWebRequest.Get(urlpath);
        unityWebRequest.certificateHandler = new WebRequestCertHandle();

        unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return unityWebRequest.SendWebRequest();

        if (unityWebRequest.result != UnityWebRequest.Result.Success)
        {
            string tip = "Failed to download : " + unityWebRequest.error;
            Debugger.LogError(tip);
            callback.Invoke(tip);
        }
        else
        {
            string msg = unityWebRequest.downloadHandler.text;
            Debugger.Log("Server game version:" + msg);
            callback.Invoke(msg);

        }

    }

    /// <summary>
    /// Sends a POST with an empty form and stores data.remainingTimes from the JSON reply into
    /// LocalData.LeftAICallTimes. A reply without a data object makes the assignment throw, and
    /// there is no catch here.
    /// </summary>
    public IEnumerator CheckAITalkTimes(string urlpath)
    {
        using var unityWebRequest = UnityWebRequest.PostWwwForm(urlpath, "");
        unityWebRequest.certificateHandler = new WebRequestCertHandle();

        unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");

        yield return unityWebRequest.SendWebRequest();

        if (unityWebRequest.result != UnityWebRequest.Result.Success)
        {
            
            Debugger.LogError("CheckAITalkTimes Failed: " + unityWebRequest.error);
        }
        else
        {
            string msg = unityWebRequest.downloadHandler.text;
            Debugger.Log("CheckAITalkTimes:" + msg);
            CheckTalkTimeResult ctr = JsonUtility.FromJson<CheckTalkTimeResult>(unityWebRequest.downloadHandler.text);
            if (ctr != null)
            {
                LocalData.LeftAICallTimes = ctr.data.remainingTimes;
            }
        }
    }

    /// <summary>
    /// 自动通过POST方法获取地图上需要移除的瓦片数据，并添加到本地瓦片缓存数组MathCalc.RemovedTiles内
    /// </summary>
    /// <param name="jsonTilesObj"></param>
    /// <returns></returns>
    public IEnumerator AddCustomRemovedTiles(string jsonTilesObj)
    {
        string serverUrl = "https://www.calrinia.example/api/v1/game/tile?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId;

        Debugger.Log("AddCustomRemovedTiles:" + serverUrl);

        using (UnityWebRequest unityWebRequest = UnityWebRequest.PostWwwForm(serverUrl, jsonTilesObj))
        {
            unityWebRequest.certificateHandler = new WebRequestCertHandle();

            unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // Adds a custom authentication header whose value is computed by
            // CommonFunction.RSAEncrypt from the two NetData fields on every call.
            unityWebRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            // Sets the content type after PostWwwForm so that the request declares JSON rather
            // than form data.
            unityWebRequest.SetRequestHeader("content-type", "application/json");
            var jsonToSend = new System.Text.UTF8Encoding().GetBytes(jsonTilesObj);
            // Replaces the upload handler created by PostWwwForm, so the body sent is exactly the
            // UTF-8 bytes of jsonTilesObj.
            unityWebRequest.uploadHandler = new UploadHandlerRaw(jsonToSend);
            yield return unityWebRequest.SendWebRequest();

            if (unityWebRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddCustomRemovedTiles:" + unityWebRequest.error);
            }
            else
            {
                try
                {

                    string jsonReturn = unityWebRequest.downloadHandler.text;

                    // A body starting with {"status":2001 also contains the substring
                    // {"status":200, so 2001 has to be excluded explicitly for the 200 test to
                    // mean plain success.
                    if (jsonReturn.Contains("{\"status\":200") && !jsonReturn.Contains("{\"status\":2001"))
                    {
                        Debugger.Log("AddCustomRemovedTiles:" + jsonReturn);
                    }
                    else
                    {
                        Debugger.LogError("AddCustomRemovedTiles:" + jsonReturn);
                    }
                }
                catch (System.Exception ex)
                {
                    Debugger.LogException(ex);
                }

            }
        }

    }

    /// <summary>
    /// 自动获取地图上需要移除的瓦片数据
    /// </summary>
    /// <param name="lat"></param>
    /// <param name="lng"></param>
    /// <returns></returns>
    public IEnumerator GetRemovedTilesFromServer(string lat, string lng)
    {
        string serverUrl = "https://www.calrinia.example/api/v1/game/tile?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId + "&lat=" + lat + "&lng=" + lng;

        Debugger.Log("GetRemovedTilesFromServer:" + serverUrl);

        using (UnityWebRequest unityWebRequest = UnityWebRequest.Get(serverUrl))
        {
            unityWebRequest.certificateHandler = new WebRequestCertHandle();

            unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            yield return unityWebRequest.SendWebRequest();

            if (unityWebRequest.result != UnityWebRequest.Result.Success)
            {
                
                Debugger.LogError("GetRemovedTilesFromServer Failed: " + unityWebRequest.error);
            }
            else
            {
                try//如果有报文头外又报文体的数据，json解析时就会出现notJson的抛异常情况，防止的办法是只协议接口返回的json部分
                {

                    string jsonReturn = unityWebRequest.downloadHandler.text;
                    Debugger.Log("GetRemovedTilesFromServer:" + jsonReturn);
                    if (jsonReturn.Contains("{\"status\":200") && !jsonReturn.Contains("{\"status\":2001"))
                    {
                        TileObjectCollection tileColl = JsonUtility.FromJson<TileObjectCollection>(unityWebRequest.downloadHandler.text);
                        if (tileColl != null)
                        {
                            Debugger.Log("GetRemovedTilesFromServer 1");
                            if (tileColl.entities != null && tileColl.entities.Count > 0)
                            {
                                Debugger.Log("GetRemovedTilesFromServer " + tileColl.entities.Count);
                                // Clearing happens only once a non-empty entity list has been
                                // parsed, so a failed or empty reply never leaves RemovedTiles
                                // empty by accident.
                                MathCalc.RemovedTiles.Clear();
                                foreach (var tile in tileColl.entities)
                                {
                                    MathCalc.RemovedTiles.Add(tile.tileName);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debugger.Log("GetRemovedTilesFromServer:" + jsonReturn);
                    }
                }
                catch
                {
                    Debugger.LogError("GetRemovedTilesFromServer:" + unityWebRequest.downloadHandler.text);
                }
            }

        }
    }

    /// <summary>
    /// A blocking version of GetRemovedTilesFromServer that updates MathCalc.RemovedTiles the same
    /// way. It also returns the raw response body, or "" if the request throws. It stalls the
    /// calling thread until the server answers.
    /// </summary>
    public static string GetRemovedTilesFromServerSync(string lat, string lng)
    {
        string result = "";
        string serverUrl = "https://www.calrinia.example/api/v1/game/tile?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId + "&lat=" + lat + "&lng=" + lng;

        Debugger.Log("GetRemovedTilesFromServer:" + serverUrl);
        try
        {
            string strFreeUrl = serverUrl;
            // ServicePointManager settings are process-wide, so this protocol set and the
            // certificate callback also apply to every later HttpWebRequest in the process,
            // including those in GetCustomZoomMeeting and GetCustomModelTypes.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strFreeUrl);

            httpWebRequest.Method = "GET";

            httpWebRequest.ContentType = "application/json";

            HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpResponse.ContentEncoding;
            // When the Content-Encoding header is missing or empty, the text is decoded as UTF-8.
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码 
            }
            result = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding)).ReadToEnd();
            string jsonReturn = result;
            Debugger.Log("GetRemovedTilesFromServer:" + jsonReturn);
            if (jsonReturn.Contains("{\"status\":200") && !jsonReturn.Contains("{\"status\":2001"))
            {
                try//如果有报文头外又报文体的数据，json解析时就会出现notJson的抛异常情况，防止的办法是只协议接口返回的json部分
                {

                    TileObjectCollection tileColl = JsonUtility.FromJson<TileObjectCollection>(jsonReturn);
                    if (tileColl != null)
                    {
                        Debugger.Log("GetRemovedTilesFromServerSync 1");
                        if (tileColl.entities != null && tileColl.entities.Count > 0)
                        {
                            Debugger.Log("GetRemovedTilesFromServerSync " + tileColl.entities.Count);
                            MathCalc.RemovedTiles.Clear();
                            foreach (var tile in tileColl.entities)
                            {
                                MathCalc.RemovedTiles.Add(tile.tileName);
                            }
                        }
                    }
                }
                catch
                {
                    Debugger.LogError("GetRemovedTilesFromServerSync:" + jsonReturn);
                }
            }
            else
            {
                Debugger.Log("GetRemovedTilesFromServerSync:" + jsonReturn);
            }
        }
        catch (System.Exception ex)
        {

            Debugger.Log(" RetrieveZoomToken error:ex!" + ex.ToString());

        }

        return result;
    }

    /// <summary>
    /// Raises VisitSrvResourceEnd with this instance as sender. The null check makes the call a
    /// no-op when nothing is subscribed.
    /// </summary>
    public void OnVisitSrvResourceEnd(InformationEventArgs infoArgs)
    {
        if (VisitSrvResourceEnd != null)
        {
            VisitSrvResourceEnd(this, infoArgs);
        }
    }

    /// <summary>
    /// Used as the global certificate validation callback. It accepts a server certificate only
    /// when the SslPolicyErrors value is None.
    /// </summary>
    public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Posts data as a JSON body and returns the raw response text. Any exception, including an
    /// HTTP error status raised by GetResponse, is logged and gives "".
    /// </summary>
    public static string LoginServer(string serverUrl, string data)
    {
        string result = "";
        try
        {
            string strFreeUrl = serverUrl;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strFreeUrl);

            httpWebRequest.Method = "POST";

            httpWebRequest.ContentType = "application/json";
           

            //添加参数
            string postData = data;
            // The request stream must be written and closed before GetResponse, or the body is not
            // sent.
            using (StreamWriter writer = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                writer.Write(postData);
                writer.Close();
            }


            HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码 
            }
            result = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding)).ReadToEnd();
            
        }
        catch (System.Exception ex)
        {

            Debugger.Log(" LoginServer error:ex!" + ex.ToString());

        }

        return result;
    }
    /// <summary>
    ///   同步请求云端获取token
    /// </summary>
    /// <param name="serverUrl"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string RetrieveZoomToken(string serverUrl, string data)
    {
        string result = "";
        try
        {
            string strFreeUrl = serverUrl;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strFreeUrl);

            httpWebRequest.Method = "POST";

            httpWebRequest.ContentType = "application/json";

            //添加参数
            string postData = data;
            Debugger.Log(postData);
            using (StreamWriter writer = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                writer.Write(postData);
                writer.Close();
            }


            HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码 
            }
            result = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding)).ReadToEnd();
            if (result.Contains("signature") && !result.Contains("{\"status\":2001"))
            {
                // Strips the wrapper by text replacement rather than JSON parsing. For example,
                // {"signature":"abc"} becomes "abc"} and then "abc", with its quotes kept. Every
                // '}' is removed, including any inside the value.
                result = result.Replace("{\"signature\":", "").Replace("}", "");
                Debugger.Log("RetrieveZoomToken:" + result);
            }
            else
            {
 
                Debugger.Log("RetrieveZoomToken:" + result);
               
            }
        }
        catch (System.Exception ex)
        {

            Debugger.Log(" RetrieveZoomToken error:ex!" + ex.ToString());

        }

        return result;
    }


    /// <summary>
    /// 向云端保存一个zoom会议的相关信息或从数据获取已有的zoom会议id信息
    /// MeetingSessionToken为zoom的会议号信息
    /// </summary>
    /// <param name="serverUrl"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string SaveAndRetrieveZoomMeetingId(string serverUrl, string data)
    {
        string result = "";
        try
        {
            string strFreeUrl = serverUrl;

            Debugger.Log(strFreeUrl);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(strFreeUrl);

            httpWebRequest.Method = "POST";

            httpWebRequest.ContentType = "application/json";

            //添加参数
            string postData = data;
            Debugger.Log(postData);
            using (StreamWriter writer = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                writer.Write(postData);
                writer.Close();
            }


            HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            string encoding = httpResponse.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码 
            }
            string response = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(encoding)).ReadToEnd();
            if (response.Contains("{\"status\":200"))
            {
                // The reply must deserialize into SaveMeetingSessionReturn, whose data field holds
                // the returned string.
                SaveMeetingSessionReturn smsr = JsonUtility.FromJson<SaveMeetingSessionReturn>(response);
                if (smsr != null)
                {
                    result = smsr.data;
                }
                Debugger.Log("SaveAndRetrieveZoomMeetingId:" + result);
            }
            else
            {

               Debugger.Log("SaveAndRetrieveZoomMeetingId:" + response);

            }
        }
        catch (System.Exception ex)
        {

            Debugger.Log(" SaveAndRetrieveZoomMeetingId error:ex!" + ex.ToString());

        }

        return result;
    }

    /// <summary>
    /// Fetches stored details for one meeting id with a blocking GET. It returns the data object
    /// from a reply whose status is 200, and null when the reply is not a success or has no data.
    /// </summary>
    public static CustomZoomMeeting GetCustomZoomMeeting(string meetingId)
    {
        string serverUrl = "https://www.calrinia.example/api/v1/game/meeting/zoom?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId + "&uuid=" + meetingId;

        Debugger.Log("GetRemovedTilesFromServer:" + serverUrl);


        // The request is created outside the try, so an invalid URL throws straight to the caller
        // instead of returning null.
        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
        httpWebRequest.Method = "GET";

        GetCustomMeetingInfoReturn cm = null;
        try
        {
            using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                int statusCode = (int)httpResponse.StatusCode;
                Debugger.Log("GetCustomZoomMeeting Response Status Code: " + statusCode);

                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    string result = streamReader.ReadToEnd();
                    Debugger.Log("GetCustomZoomMeeting Response Content: " + result);
                    if (result.Contains("{\"status\":200"))//成功返回的result
                    {
                        cm = JsonUtility.FromJson<GetCustomMeetingInfoReturn>(result);
                        if (cm != null && cm.data != null)
                        {
                            return cm.data;
                        }
                    }
                }
            }
        }
        catch (WebException ex)
        {
            using (WebResponse response = ex.Response)
            {
                if (response is HttpWebResponse httpErrorResponse)
                {
                    int statusCode = (int)httpErrorResponse.StatusCode;
                    Debugger.Log("GetCustomZoomMeeting Error: " + statusCode);
                }
            }

            Debugger.Log("GetCustomZoomMeeting Error: " + ex.ToString());
        }

        return null;
    }

    /// <summary>
    /// Fetches the list of model types with a bodyless POST. It returns the list when the reply has
    /// status 200 and a data array, and null otherwise, including on a WebException.
    /// </summary>
    public static List<CustomModelTypes> GetCustomModelTypes()
    {
        string serverUrl = "https://www.calrinia.example/api/v1/game/editor/3DModelType?userId=" + GameStart.CurrentUserId +
            "&sessionId=" + GameStart.SessionId;

        Debugger.Log("GetCustomModelTypes:" + serverUrl);


        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverUrl);
        httpWebRequest.Method = "POST";

        try
        {
            using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                int statusCode = (int)httpResponse.StatusCode;
                Debugger.Log("GetCustomModelTypes Response Status Code: " + statusCode);

                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    string result = streamReader.ReadToEnd();
                    Debugger.Log("GetCustomModelTypes Response Content: " + result);
                    if (result.Contains("{\"status\":200"))//成功返回的result
                    {
                        GetCustomModelTypesReturn cm = JsonUtility.FromJson<GetCustomModelTypesReturn>(result);
                        if (cm != null && cm.data != null)
                        {
                            return cm.data;
                        }
                    }
                }
            }
        }
        catch (WebException ex)
        {
            using (WebResponse response = ex.Response)
            {
                if (response is HttpWebResponse httpErrorResponse)
                {
                    int statusCode = (int)httpErrorResponse.StatusCode;
                    Debugger.Log("GetCustomModelTypes Error: " + statusCode);
                }
            }

            Debugger.Log("GetCustomModelTypes Error: " + ex.ToString());
        }

        return null;
    }
}
