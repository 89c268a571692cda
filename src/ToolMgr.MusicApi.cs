/*
 * Partial ToolMgr members that fetch music lists from a web API, build playlist rows in the UI,
 * and turn tracks into AudioClips that are cached for reuse. The track loaders share static
 * caches. Constant.musicAudioClipDict holds decoded clips and Constant.musicMemoryStreamDict holds
 * raw downloaded bytes. The single-track loaders also keep a copy on disk, and they look for a
 * track in this order: clip cache, disk file, byte cache, network. Constant.musicDict holds the
 * chosen track ids, and musicPlayRowDict holds the UI rows made for them. Most public methods only
 * start a coroutine and report back through a callback, and several failure paths end without
 * calling it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using TMPro;
using MS;

public partial class ToolMgr : Entity
{
    /// <summary>
    /// Maps a music id to the row GameObject made for it by addMusicForPlayList.
    /// toggleMusicListOnClick uses it to find and destroy that row when the track is switched off.
    /// Assigning by key keeps only the latest row for each id.
    /// </summary>
    private Dictionary<string, GameObject> musicPlayRowDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Sends a GET to url and, on success, passes the raw response text to callback without parsing
    /// it. On a transport or HTTP failure it only logs and ends, so callback is not called in that
    /// case.
    /// </summary>
    IEnumerator getPlayMusicList(string url, Action<string> callback)
    {
        Debugger.Log("getPlayMusicList  !url:" + url);
        // The using block disposes the request when the coroutine leaves this scope, including
        // through the yield break below.
        using (UnityWebRequest request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
        {
            // These are the same six Access-Control-* headers set on the other JSON API requests
            // in this file.
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
           
            // The two-argument constructor used above creates the request without a download
            // handler. This buffer is what downloadHandler.text reads below.
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("getPlayMusicList error! error:" + request.error);
                yield break;
            }
            else
            {
                string resultText = request.downloadHandler.text;
                Debugger.Log("getPlayMusicList  !jsonParam:" + resultText);
                callback(resultText);
            }
        }
    }

    /// <summary>
    /// Parses a playlist response shaped as status, message and a data array of objects with an id.
    /// When status reads "200", each listed id that is missing from Constant.musicDict is copied in
    /// from the matching item in musicList; ids with no match in musicList are skipped. It then
    /// adds a UI row for every entry in musicDict, including entries present before this call. A
    /// parse error, a missing key (ToString on a null token) or a duplicate Add goes to the catch
    /// and is only logged. Anything added before the exception is kept.
    /// </summary>
    private void setPlayMusicList(string resultText)
    {
        Debugger.Log("setPlauMusicList: " + resultText);

        try
        {
            string result = resultText;
            Debugger.Log("setPlauMusicList !result:" + result);

            JObject resultObj = JObject.Parse(result);
            if (resultObj != null)
            {
                string status = resultObj["status"].ToString();
                string message = resultObj["message"].ToString();
                // data is turned back into JSON text here and parsed again as a JArray below. If
                // data is not an array, JArray.Parse throws and the catch handles it.
                string dataStr = resultObj["data"].ToString();

                Debugger.Log("resultText ! data:" + dataStr);

                // status is compared as text, so a numeric 200 and a string "200" both match,
                // while values such as 2000 do not.
                if (status.Equals("200"))
                {
                    JArray dataArray = JArray.Parse(dataStr);
                    if (dataArray.Count > 0)
                    {
                        // foreach casts each element to JObject, so a non-object element such as a
                        // bare number throws InvalidCastException and ends the loop through the
                        // catch.
                        foreach (JObject jsonModle in dataArray)
                        {
                            Debugger.Log("setPlauMusicList jsonModle: " + jsonModle);

                            string musicId = jsonModle["id"].ToString();
                            if (!Constant.musicDict.ContainsKey(musicId))
                            {
                                Debugger.Log("!Constant.musicDict.ContainsKey");
                                // This is a linear scan of musicList. If two items share this id,
                                // the second Add throws on the duplicate key.
                                foreach (MusicModel item in musicList)
                                {
                                    if (musicId.Equals(item.MusicId))
                                    {
                                        Constant.musicDict.Add(musicId, item);
                                    }
                                }
                            }
                        }

                        string countA = Constant.musicDict.Count.ToString();
                        string countB = Constant.musicMemoryStreamDict.Count.ToString();
                        string countC = musicList.Count.ToString();
                        Debugger.Log(" musicList cout:" + countA + " downloadMusicList cout:" + countB + " allMusices cout:" + countC);
                        // Example: musicDict holds ids 3 and 8 before the call, and the response
                        // lists 5, which is present in musicList. The loop below then creates rows
                        // for 3, 5 and 8, not only for the new id.
                        if (Constant.musicDict.Count > 0)
                        {
                            foreach (MusicModel item in Constant.musicDict.Values)
                            {
                                addMusicForPlayList(item);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogError(" setPlauMusicList error:" + e.ToString());
        }
    }

    /// <summary>
    /// Handles the selection toggle beside a catalogue track. Turning it on adds the model to
    /// musicDict and creates its row only when the id is absent, so a repeated on-event for the
    /// same id creates no second row here.
    /// </summary>
    private void toggleMusicListOnClick(MusicModel model, bool flag)
    {
        Debugger.Log(" toggleOnClick : flag：" + flag.ToString() + " MusicModel:" + model.ToString());
        if (flag)
        {
            if (!Constant.musicDict.ContainsKey(model.MusicId))
            {
                Constant.musicDict.Add(model.MusicId, model);
                addMusicForPlayList(model);
            }
        }
        else
        {
            // Switching off removes the id from musicDict and destroys the row shown for it.
            if (Constant.musicDict.ContainsKey(model.MusicId))
            {
                Constant.musicDict.Remove(model.MusicId);
            }
            // The stored reference is dropped even if the row was already destroyed elsewhere. The
            // null check uses Unity's overloaded equality, which treats a destroyed object as
            // null.
            if (musicPlayRowDict.TryGetValue(model.MusicId, out GameObject oldRow))
            {
                musicPlayRowDict.Remove(model.MusicId);
                if (oldRow != null)
                {
                    Destroy(oldRow);
                }
            }
        }
    }

    /// <summary>
    /// Handles the toggle inside a playlist row. An on-event does nothing. An off-event removes the
    /// id from musicDict but leaves the row and its musicPlayRowDict entry in place, unlike
    /// toggleMusicListOnClick, which also destroys the row.
    /// </summary>
    private void toggleMusicPlayOnClick(MusicModel model, bool flag)
    {
        Debugger.Log(" toggleOnClick : flag：" + flag.ToString() + " MusicModel:" + model.ToString());
        if (flag)
        {
            return;
        }
        if (Constant.musicDict.ContainsKey(model.MusicId))
        {
            Constant.musicDict.Remove(model.MusicId);
        }
    }

    /// <summary>
    /// Instantiates one row from pfb_MusicPlayRow and records it under the model's id, overwriting
    /// any earlier entry. It then wires the row's toggle to toggleMusicPlayOnClick, fills the name
    /// and length labels, and parents the row under m_MusicPlayHeader. The lambda captures model,
    /// so the toggle always reports on the track this row was made for.
    /// </summary>
    private void addMusicForPlayList(MusicModel model)
    {
        GameObject go_MusicPlayRow = Instantiate(pfb_MusicPlayRow);
        musicPlayRowDict[model.MusicId] = go_MusicPlayRow;
        // With true, GetComponentsInChildren includes inactive children and puts the row's own
        // Transform at index 0, followed by its descendants in hierarchy order. Indices 3, 7 and 8
        // below therefore depend on the prefab's exact child layout. Adding or reordering children
        // changes which objects they hit, and a missing component throws NullReferenceException.
        Transform[] trans = go_MusicPlayRow.transform.GetComponentsInChildren<Transform>(true);

        Toggle toggleCell = trans[3].GetComponent<Toggle>();
        Debugger.Log("3 toggleCell: " + toggleCell.name);
        toggleCell.onValueChanged.AddListener((value) =>
        {
            toggleMusicPlayOnClick(model, value);
        });

        Transform nameText = trans[7];
        Debugger.Log("7 nameText: " + nameText.name);
        nameText.GetComponent<TextMeshProUGUI>().text = model.MusicName;

        Transform lengthText = trans[8];
        Debugger.Log("8 lengthText: " + lengthText.name);
        lengthText.GetComponent<TextMeshProUGUI>().text = model.MusicLength;

        // Assigning transform.parent keeps the row's world position, as SetParent(parent, true)
        // does.
        go_MusicPlayRow.transform.parent = m_MusicPlayHeader.transform;
    }

    #region 音乐api

    /// <summary>
    /// Requests page 1 of the music catalogue with a page size of 1000, so one call returns at most
    /// 1000 tracks. The current user id and session id go in the query string.
    /// </summary>
    public void GetMusicList(Action<List<MusicModel>> GetMusicListCallBack)
    {
        string serverHttp = "https://www.spacehub.example/api/v1/game/music";

        string jsonParam = serverHttp
            + "?userId=" + GameStart.CurrentUserId
            + "&sessionId=" + GameStart.SessionId
            + "&pageNumber=1"
            + "&pageSize=1000";
        Debugger.Log("GetMusicList   !jsonParam:" + serverHttp);
        StartCoroutine(IEGetMusicList(jsonParam, GetMusicListCallBack));
    }
    /// <summary>
    /// GetMusicListCallBack fires only when all of these hold: the request succeeds, the body is
    /// non-empty, status reads "200" and data has at least one element. Any other outcome ends the
    /// coroutine without a callback. Each element is cast to Utility.JSONObject and converted by
    /// MusicModel.ToModel, and the list keeps the server's order.
    /// </summary>
    IEnumerator IEGetMusicList(string url, Action<List<MusicModel>> GetMusicListCallBack)
    {
        Utility.JSONObject resultJson;
        using (UnityWebRequest request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET))
        {
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");

            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            // The body is read before the result check; on failure it is not used.
            string resultText = request.downloadHandler.text;
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetMusicList error! error:" + request.error);
                yield break;
            }
            else
            {
                Debugger.Log("GetMusicList   !jsonParam:" + resultText);
                if (resultText.Length > 0)
                {
                    resultJson = (Utility.JSONObject)Utility.JSON.DeserializeObject(resultText);
                    Debugger.Log("GetMusicList   !var:" + resultJson);
                    if (resultJson["status"].ToString().Equals("200"))
                    {
                        Utility.JSONArray resultData = (Utility.JSONArray)resultJson["data"];
                        Debugger.Log("GetMusicList  !resultData:" + resultData);

                        if (resultData.Count > 0)
                        {
                            List<MusicModel> models = new List<MusicModel>();
                            for (int i = 0; i < resultData.Count; i++)
                            {
                                Utility.JSONObject jsonObj = (Utility.JSONObject)resultData[i];
                                MusicModel musicModel = MusicModel.ToModel(jsonObj);

                                models.Add(musicModel);
                            }
                            Debugger.Log("SearchSevreMyNFT!  models count:" + models.Count);

                            GetMusicListCallBack.Invoke(models);
                        }
                    }
                }
            }
        }
    }


    public void GetPlayList()
    {
        StartCoroutine(IEGetPlayList());
    }

    /// <summary>
    /// Requests the current user's playlist with the user and session query parameters. It adds an
    /// auth header whose value comes from CommonFunction.RSAEncrypt over NetData.rsaKey and
    /// NetData.rsaKeyValue. The response is only logged: nothing is parsed or stored, and
    /// GetPlayList offers no callback.
    /// </summary>
    IEnumerator IEGetPlayList()
    {
        string serverHttp = "https://www.spacehub.example/api/v1/game/music";
        string jsonUrl = serverHttp + "/playlist";
        string jsonParam = jsonUrl
            + "?userId=" + GameStart.CurrentUserId
            + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("getPlayList  !url:" + jsonUrl);

        using (UnityWebRequest request = new UnityWebRequest(jsonParam, UnityWebRequest.kHttpVerbGET))
        {
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("content-type", "application/json");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            string resultText = request.downloadHandler.text;

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetPlayList error! error:" + request.error);
            }
            else
            {
                Debugger.Log("GetPlayList  !respText:" + resultText);
            }
        }
    }

    //下载空间单首音乐 可编辑
    public void DownloadEditSpaceSingleMusic(string musicId, string musicExtensions, Action<AudioClip> DownloadEditSpaceSingleMusicCallBack)
    {
        // Builds the download URL from the current user, session and musicId, then starts the
        // loader below. musicExtensions picks both the audio decoder and the extension of the
        // cached file.
        string serverAudioHttp = "https://www.spacehub.example/api/v1/game/music";
        string jsonUrl = serverAudioHttp + "/download";
        jsonUrl += "?userId=" + GameStart.CurrentUserId
             + "&sessionId=" + GameStart.SessionId
             + "&id=" + musicId;
        Debugger.Log("DownloadSingleMusic  !url:" + serverAudioHttp + "/download");

        StartCoroutine(IEDownloadEditSpaceSingleMusic(jsonUrl, musicId, musicExtensions, DownloadEditSpaceSingleMusicCallBack));
    }
    /// <summary>
    /// Resolves a track to an AudioClip in three steps. A clip already in musicAudioClipDict is
    /// returned at once. Otherwise a file saved earlier under the user's temp folder is loaded.
    /// Otherwise the bytes come from musicMemoryStreamDict or the network, are written to that file
    /// and then loaded from it. Each clip resolved this way is stored in musicAudioClipDict, so
    /// later calls for the same id skip disk and network.
    /// </summary>
    IEnumerator IEDownloadEditSpaceSingleMusic(string url,string musicId, string musicExtensions, Action<AudioClip> DownloadEditSpaceSingleMusicCallBack)
    {
        AudioClip audioClip = null;
        AudioType audioType = AudioType.UNKNOWN;
        // Matching is exact and case-sensitive. "mp3" selects MPEG and "wav" selects WAV; any
        // other value, including "MP3" or "ogg", leaves AudioType.UNKNOWN.
        if (musicExtensions == "mp3")
        {
            audioType = AudioType.MPEG;
        }
        else if (musicExtensions == "wav")
        {
            audioType = AudioType.WAV;
        }
        if (!Constant.musicAudioClipDict.ContainsKey(musicId))
        {
            Debugger.Log("DownloadSingleMusicFromService start   ! musicId:" + musicId);
            string tempMusicPath = ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username;
            if (!System.IO.Directory.Exists(tempMusicPath))
            {
                System.IO.Directory.CreateDirectory(tempMusicPath);
            }
            // Example: user id 7, music id 42 and extension mp3 give
            // <temp>/UploadedMusics/<username>/Music_7_42.mp3. Both the folder and the file name
            // depend on the user, so each user keeps a separate copy of a track.
            string musicPath = tempMusicPath + "/Music_" + GameStart.CurrentUserId + "_" + musicId + "." + musicExtensions;
            // If the saved file fails to load, only the error is logged. No clip is cached and the
            // callback is not called on this path.
            if (System.IO.File.Exists(musicPath))//本地存在
            {
                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicPath, audioType);
                yield return musicRequest.SendWebRequest();
                if (musicRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(musicRequest.error);
                }
                else
                {
                    audioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                    Constant.musicAudioClipDict[musicId] = audioClip;//保存字典

                    DownloadEditSpaceSingleMusicCallBack(audioClip);
                }
            }
            else//本地不存在
            {
                // This yield lets the frame finish before the download below. The download runs
                // asynchronously until the whole body is read.
                yield return new WaitForEndOfFrame();
                // Bytes already fetched for this id during the session are reused instead of
                // downloading again, for example when the file was removed after an earlier
                // download.
                if (!Constant.musicMemoryStreamDict.ContainsKey(musicId))
                {
                    using (UnityWebRequest downloadRequest = UnityWebRequest.Get(url))
                    {
                        yield return downloadRequest.SendWebRequest();
                        // A failed download calls back with null and ends, so callers must handle
                        // a null clip. Nothing is cached for the id.
                        if (downloadRequest.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log("DownloadSingleMusicFromService error! error:" + downloadRequest.error);
                            DownloadEditSpaceSingleMusicCallBack(null);
                            yield break;
                        }
                        //3.2 再组合得到的音频字节数
                        byte[] mytempbuffer = downloadRequest.downloadHandler.data;
                        Debugger.Log("DownloadSingleMusicFromService ! Constant.musicMemoryStreamDict.ContainsKey(musiceId) musiceId:" + musicId);
                        // The raw bytes are kept in memory under the id and also written to disk
                        // below. This byte cache is shared with the other loaders in this file.
                        Constant.musicMemoryStreamDict[musicId] = mytempbuffer;
                    }
                }
                byte[] buffer = Constant.musicMemoryStreamDict[musicId];
                // UnityWebRequestMultimedia.GetAudioClip takes a URI, so the bytes are first
                // written to musicPath and then decoded from there with the chosen AudioType.
                // WriteAllBytes replaces any existing file at that path.
                File.WriteAllBytes(musicPath, buffer);

                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicPath, audioType);
                yield return musicRequest.SendWebRequest();
                if (musicRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(musicRequest.error);
                }
                else
                {
                    audioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                }
                // Unlike the saved-file path above, this branch stores and reports the clip even
                // when decoding failed. In that case both the cached value and the callback
                // argument are null.
                Constant.musicAudioClipDict[musicId] = audioClip;//保存字典
                DownloadEditSpaceSingleMusicCallBack(audioClip);
                Debugger.Log("DownloadSingleMusicFromService end   !audioClip.length=" + audioClip.length);
                Debugger.Log("Constant.musicAudioClipDict.Count=======" + Constant.musicAudioClipDict.Count);
            }
        }
        else
        {
            audioClip = Constant.musicAudioClipDict[musicId];
            DownloadEditSpaceSingleMusicCallBack(audioClip);
        }
    }

    /// <summary>
    /// Converts raw bytes with NAudioPlayer.FromWavData, passing the buffer and the extension.
    /// </summary>
    public AudioClip GetAudioClipByByte(byte[] buffer, string musicId, string musicExtensions)
    {
        return NAudioPlayer.FromWavData(buffer, musicExtensions);
    }

    /// <summary>
    /// Reads the array as consecutive 16-bit samples and scales each one into the range -1 to just
    /// below 1. Integer division drops a trailing odd byte: a 5-byte array yields 2 floats, from
    /// bytes 0–1 and 2–3.
    /// </summary>
    public static float[] bytesToFloat(byte[] byteArray)
    {
        float[] sounddata = new float[byteArray.Length / 2];
        for (int i = 0; i < sounddata.Length; i++)
        {
            sounddata[i] = bytesToFloat(byteArray[i * 2], byteArray[i * 2 + 1]);
        }
        return sounddata;
    }

    /// <summary>
    /// Example on a little-endian host: firstByte 0x00 and secondByte 0x80 make the short 0x8000 =
    /// -32768, which returns -1.0; bytes 0xFF and 0x7F make 32767, which returns about 0.99997. On
    /// a big-endian host the roles swap and firstByte becomes the high byte.
    /// </summary>
    private static float bytesToFloat(byte firstByte, byte secondByte)
    {
        // convert two bytes to one short (little endian)
        short s;
        if (BitConverter.IsLittleEndian)
            s = (short)((secondByte << 8) | firstByte);
        else
            s = (short)((firstByte << 8) | secondByte);
        // convert to range from -1 to (just below) 1
        return s / 32768.0F;
    }

    public void DownloadBindSpaceSingleMusic(string musicId, string spaceId, string musicExtensions, Action<string, AudioClip> DownloadBindSpaceSingleMusicCallBack)
    {
        StartCoroutine(IEDownloadBindSpaceSingleMusic(musicId, spaceId, musicExtensions, DownloadBindSpaceSingleMusicCallBack));
    }

    /// <summary>
    /// Follows the same three-step lookup as IEDownloadEditSpaceSingleMusic, but downloads from the
    /// space-play endpoint with both musicId and spaceId. Each clip cached by the disk or download
    /// branch is also written to LocalData.currSpaceMusicAudioClipsDict. The callback receives
    /// spaceId with the clip, or with null after a failed download. The clip-cache hit at the end
    /// returns the clip without updating currSpaceMusicAudioClipsDict.
    /// </summary>
    IEnumerator IEDownloadBindSpaceSingleMusic(string musicId, string spaceId,string musicExtensions, Action<string, AudioClip> DownloadBindSpaceSingleMusicCallBack)
    {
        AudioClip audioClip = null;
        string serverAudioHttp = @"https://www.spacehub.example/api/v1/game/editor/space/play/music/download";
        string url = serverAudioHttp +
            "?userId=" + GameStart.CurrentUserId
                + "&sessionId=" + GameStart.SessionId
                + "&musicId=" + musicId
                + "&spaceId=" + spaceId;
        AudioType audioType = AudioType.UNKNOWN;
        if (musicExtensions == "mp3")
        {
            audioType = AudioType.MPEG;
        }
        else if (musicExtensions == "wav")
        {
            audioType = AudioType.WAV;
        }
        Debugger.Log("DownloadBindSpaceSingleMusic  !url:" + serverAudioHttp);

        if (!Constant.musicAudioClipDict.ContainsKey(musicId))
        {
            Debugger.Log("DownloadBindSpaceSingleMusicFromService start   ! url:" + serverAudioHttp);
            string tempMusicPath = ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username;
            if (!System.IO.Directory.Exists(tempMusicPath))
            {
                System.IO.Directory.CreateDirectory(tempMusicPath);
            }
            // The file name contains no spaceId, so for a given user and track this loader and the
            // editable-space loader read and write the same file.
            string musicPath = tempMusicPath + "/Music_" + GameStart.CurrentUserId + "_" + musicId + "." + musicExtensions;
            if (System.IO.File.Exists(musicPath))//本地存在
            {
                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicPath, audioType);
                yield return musicRequest.SendWebRequest();
                if (musicRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(musicRequest.error);
                }
                else
                {
                    audioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                    Constant.musicAudioClipDict[musicId] = audioClip;//保存字典
                    LocalData.currSpaceMusicAudioClipsDict[musicId] = audioClip;

                    DownloadBindSpaceSingleMusicCallBack(spaceId, audioClip);
                }
            }
            else//本地不存在
            {
                // This yield lets the frame finish before the download below. The download runs
                // asynchronously until the whole body is read.
                yield return new WaitForEndOfFrame();
                if (!Constant.musicMemoryStreamDict.ContainsKey(musicId))
                {
                    using (UnityWebRequest downloadRequest = UnityWebRequest.Get(url))
                    {
                        yield return downloadRequest.SendWebRequest();
                        if (downloadRequest.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log("DownloadBindSpaceSingleMusicFromService error! error:" + downloadRequest.error);
                            DownloadBindSpaceSingleMusicCallBack(spaceId, null);
                            yield break;
                        }
                        //3.2 再组合得到的音频字节数
                        byte[] mytempbuffer = downloadRequest.downloadHandler.data;
                        Debugger.Log("DownloadBindSpaceSingleMusicFromService ! Constant.musicMemoryStreamDict.ContainsKey(musiceId) musiceId:" + musicId);
                        Constant.musicMemoryStreamDict[musicId] = mytempbuffer;
                    }
                }
                byte[] buffer = Constant.musicMemoryStreamDict[musicId];
                File.WriteAllBytes(musicPath, buffer);

                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicPath, audioType);
                yield return musicRequest.SendWebRequest();
                if (musicRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(musicRequest.error);
                }
                else
                {
                    audioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                }
                Constant.musicAudioClipDict[musicId] = audioClip;//保存字典
                LocalData.currSpaceMusicAudioClipsDict[musicId] = audioClip;

                DownloadBindSpaceSingleMusicCallBack(spaceId, audioClip);
                Debugger.Log("DownloadBindSpaceSingleMusic end   !audioClip.length=" + audioClip.length);
                Debugger.Log("Constant.musicAudioClipDict.Count=======" + Constant.musicAudioClipDict.Count);
            }
        }
        else
        {
            audioClip = Constant.musicAudioClipDict[musicId];
            DownloadBindSpaceSingleMusicCallBack(spaceId, audioClip);
        }
    }

    public void DownloadSpaceAllMusics(List<MusicModel> musicModels, string spaceId, Action<Dictionary<string, AudioClip>> DownloadSpaceAllMusicsCallBack)
    {
        StartCoroutine(IEDownloadSpaceAllMusics(musicModels, spaceId, DownloadSpaceAllMusicsCallBack));
    }
    /// <summary>
    /// Clears the shared clip cache, then loads every model in list order, so clips cached before
    /// this call are not reused. Because the cache was just emptied, the else branch further down
    /// runs only when the same MusicId appears more than once in musicModels. An empty list skips
    /// everything, including the Clear, and never calls back.
    /// </summary>
    IEnumerator IEDownloadSpaceAllMusics(List<MusicModel> musicModels, string spaceId, Action<Dictionary<string, AudioClip>> DownloadSpaceAllMusicsCallBack)
    {
        if (musicModels.Count > 0)
        {
            Constant.musicAudioClipDict.Clear();
            string serverAudioHttp = @"https://www.spacehub.example/api/v1/game/editor/space/play/music/download";
            string url = serverAudioHttp;
            Debugger.Log("DownloadSpaceAllMusics  !url:" + url);

            for (int i = 0; i < musicModels.Count; i++)
            {
                url = serverAudioHttp +
                "?userId=" + GameStart.CurrentUserId
                    + "&sessionId=" + GameStart.SessionId
                    + "&musicId=" + musicModels[i].MusicId
                    + "&spaceId=" + spaceId;
                AudioClip audioClip = null;
                AudioType audioType = AudioType.UNKNOWN;
                if (musicModels[i].MusicExtensions == "mp3")
                {
                    audioType = AudioType.MPEG;
                }
                else if (musicModels[i].MusicExtensions == "wav")
                {
                    audioType = AudioType.WAV;
                }
                if (!Constant.musicAudioClipDict.ContainsKey(musicModels[i].MusicId))
                {
                    Debugger.Log("DownloadSpaceAllMusicsFromService start   ! url:" + serverAudioHttp);

                    // Waits until the end of the current frame before each uncached track.
                    yield return new WaitForEndOfFrame();
                    try
                    {
                        if (!Constant.musicMemoryStreamDict.ContainsKey(musicModels[i].MusicId))
                        {
                            System.IO.MemoryStream ms = new System.IO.MemoryStream();
                            // This path uses HttpWebRequest synchronously. GetResponse and each
                            // Read return only once data arrives, so the coroutine does not yield
                            // while the whole track downloads.
                            System.IO.Stream mytempStream = (System.Net.HttpWebRequest.Create(url) as System.Net.HttpWebRequest).GetResponse().GetResponseStream();
                            byte[] mytempByte = new byte[1024];
                            int mylength = 0;
                            // The body is copied into ms through a 1 KB buffer until Read returns
                            // 0, which marks the end of the stream.
                            int mycurpos = mytempStream.Read(mytempByte, 0, mytempByte.Length);
                            while (mycurpos > 0)
                            {
                                mylength += mycurpos;
                                ms.Write(mytempByte, 0, mycurpos);
                                mycurpos = mytempStream.Read(mytempByte, 0, mytempByte.Length);
                            }
                            //3.2 再组合得到的音频字节数
                            byte[] mytempbuffer = ms.ToArray();
                            ms.Read(mytempbuffer, 0, mytempbuffer.Length);
                            Debugger.Log("DownloadSpaceAllMusicsFromService ! Constant.musicMemoryStreamDict.ContainsKey(musiceId) musiceId:" + musicModels[i].MusicId);
                            // The ContainsKey check above guarantees this key is new, so Add does
                            // not meet an existing entry.
                            Constant.musicMemoryStreamDict.Add(musicModels[i].MusicId, mytempbuffer);
                            mytempStream.Close();
                        }
                        byte[] buffer = Constant.musicMemoryStreamDict[musicModels[i].MusicId];
                        // Only the exact extension "ogg" is decoded in memory with NVorbis. Every
                        // other extension goes to GetAudioClipByByte. Neither branch touches disk.
                        if (musicModels[i].MusicExtensions == "ogg")
                        {
                            // An "ogg" extension is decoded as Ogg Vorbis into a clip of the track's own
                            // length, channels and rate; SetData takes the interleaved samples.
                            using (var vorbis = new NVorbis.VorbisReader(new System.IO.MemoryStream(buffer), true))
                            {
                                // TotalSamples counts samples per channel, so the array holds
                                // samples times channels floats. Example: a 2-channel track of
                                // 44100 samples needs 88200 floats and makes a one-second clip at
                                // 44100 Hz.
                                float[] f = new float[vorbis.TotalSamples * vorbis.Channels];
                                vorbis.ReadSamples(f, 0, f.Length);
                                audioClip = AudioClip.Create("audioClip", (int)vorbis.TotalSamples, vorbis.Channels, vorbis.SampleRate, false);
                                audioClip.SetData(f, 0);
                            }
                        }
                        else
                        {
                            audioClip = GetAudioClipByByte(buffer, musicModels[i].MusicId, musicModels[i].MusicExtensions);
                        }
                        Constant.musicAudioClipDict[musicModels[i].MusicId] = audioClip;//保存字典
                        // The callback fires once per loaded track and always receives the whole
                        // shared dictionary, which grows as tracks load. Example: three distinct
                        // tracks produce three calls, with 1, 2 and 3 entries. No separate signal
                        // marks the end of the loop.
                        DownloadSpaceAllMusicsCallBack(Constant.musicAudioClipDict);
                        Debugger.Log("DownloadSpaceAllMusicsFromService end   !audioClip.length=" + audioClip.length);
                        Debugger.Log("Constant.musicAudioClipDict.Count=======" + Constant.musicAudioClipDict.Count);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one track is logged and the loop continues with the next
                        // track. The failed track gets no clip entry and triggers no callback.
                        Debugger.Log("DownloadSpaceAllMusicsFromService   error!ex:" + ex.ToString());
                    }
                }
                else
                {
                    audioClip = Constant.musicAudioClipDict[musicModels[i].MusicId];
                    Debugger.Log("Constant.musicAudioClipDict.Count=======" + Constant.musicAudioClipDict.Count);
                    DownloadSpaceAllMusicsCallBack(Constant.musicAudioClipDict);
                }
            }
        }
    }

    public void DeleteMusicById(string musicId, Action DeleteMusicByIdCallBack)
    {
        StartCoroutine(IEDeleteMusicById(musicId, DeleteMusicByIdCallBack));

    }
    /// <summary>
    /// Posts a delete for musicId to the address under Constant_Res.POP_INFO_URL. The request uses
    /// the same RSA-based auth header as IEGetPlayList and has no request body.
    /// DeleteMusicByIdCallBack runs after any completed exchange, whatever status the server
    /// returns. It is skipped only when the request itself fails, through the yield break.
    /// </summary>
    public IEnumerator IEDeleteMusicById(string musicId, Action DeleteMusicByIdCallBack)
    {
        bool result = false; ;
        string serverHttp = Constant_Res.POP_INFO_URL;
        string jsonUrl = serverHttp + "/delete";

        string jsonParam = jsonUrl
            + "?userId=" + GameStart.CurrentUserId
            + "&sessionId=" + GameStart.SessionId
            + "&id=" + musicId;

        Debugger.Log("DeleteMusicById  !url:" + jsonUrl);

        using (UnityWebRequest request = new UnityWebRequest(jsonParam, UnityWebRequest.kHttpVerbPOST))
        {
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            request.SetRequestHeader("content-type", "application/json");
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            string resultText = request.downloadHandler.text;

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetPlayList error! error:" + request.error);
                yield break;
            }
            else
            {
                Debugger.Log("GetPlayList  !respText:" + resultText);
                if (resultText.Length > 0)
                {
                    Utility.JSONObject resultJson = (Utility.JSONObject)Utility.JSON.DeserializeObject(resultText);
                    Debugger.Log("GetPlayList  !var:" + resultJson);
                    if (resultJson != null)
                    {
                        if (resultJson["status"] != null)
                        {
                            if (resultJson["status"].ToString().Equals("200"))
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
        }

        DeleteMusicByIdCallBack();
    }

    public void DownloadNFTPict(string url,CalriNiaNFT calriNiaNFT, Action<CalriNiaNFT, byte[]> DownloadNFTPictCallBack)
    {
        StartCoroutine(IEDownloadNFTPict(url, calriNiaNFT, DownloadNFTPictCallBack));

    }
    /// <summary>
    /// Creates a new ServerSpaceDataRequester and waits for its picture-download coroutine. The
    /// url, the NFT object and the callback are passed through unchanged, so result handling
    /// depends on that requester.
    /// </summary>
    IEnumerator IEDownloadNFTPict(string url, CalriNiaNFT calriNiaNFT, Action<CalriNiaNFT, byte[]> DownloadNFTPictCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.DownloadNFTPict(url, calriNiaNFT, DownloadNFTPictCallBack));
    }

    public void CreatePlaylist(List<MusicModel> musicModels, Action<string> CreatePlaylistCallBack)
    {
        StartCoroutine(IECreatePlaylist(musicModels, CreatePlaylistCallBack));

    }
    /// <summary>
    /// Creates a playlist named after LocalData.currSpaceId, with orderNumber taken from each
    /// model's position. Example: ids 5 and 9 build {"musicId": 5,"orderNumber": 0 },{"musicId":
    /// 9,"orderNumber": 1 }, and the Substring below removes the final comma before the array is
    /// closed.
    /// </summary>
    IEnumerator IECreatePlaylist(List<MusicModel> musicModels, Action<string> CreatePlaylistCallBack)
    {
        yield return new WaitForSeconds(0.01f);
        // An empty list returns with no request and no callback. This guard also keeps
        // playlistMusics non-empty, so Substring(0, Length - 1) never receives a negative length.
        if (musicModels.Count > 0)
        {
            string userId = GameStart.CurrentUserId;
            string sessionId = GameStart.SessionId;
            // The body is built by string concatenation. userId and each MusicId are written
            // without quotes, so they must be numeric text for the JSON to be valid. No value is
            // escaped.
            string json = "{\"userId\": " + userId + ",  " +
                "\"sessionId\": \"" + sessionId + "\",  " +
                "\"name\": \"" + LocalData.currSpaceId + "\",  " +
                "\"playlistMusics\": [ ";
            string playlistMusics = "";
            int i = 0;
            foreach (MusicModel item in musicModels)
            {
                playlistMusics += "{\"musicId\": " + item.MusicId + ",\"orderNumber\": "+i+" },";
                i++;
            }
            json += playlistMusics.Substring(0, playlistMusics.Length - 1);
            json += " ]}";

            string serverSpaceHttp = @"https://www.spacehub.example/api/v1/game";
            string queryUrl = serverSpaceHttp + "/music/playlist";
            Debugger.Log("CreateSpacePlaylist:" + queryUrl);
            Debugger.Log("playlistMusics:" + playlistMusics);

            string result = "";
            yield return new WaitForEndOfFrame();
            using (UnityWebRequest request = UnityWebRequest.PostWwwForm(queryUrl, json))
            {
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");

                // PostWwwForm prepares a form-encoded body. Replacing uploadHandler with the raw
                // UTF-8 bytes of json, then setting Content-Type to application/json, makes the
                // request send the JSON text as built.
                request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));
                request.SetRequestHeader("Content-Type", "application/json");

                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debugger.Log("CreateSpacePlaylist error! Error: " + request.error);
                }
                else
                {
                    result = request.downloadHandler.text;
                    // Success is detected by substring, so the body must contain {"status":200
                    // with no space after the colon. The second test rejects a status of 2001,
                    // which would otherwise match the first test as its prefix. On success, data
                    // goes to the callback as text; on any other outcome the callback is not
                    // called.
                    if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001"))
                    {
                        string resultData = JObject.Parse(result)["data"].ToString();
                        Debugger.Log("CreateSpacePlaylist success!" + result);
                        CreatePlaylistCallBack(resultData);
                    }
                }
            }
        }
    }

    public void SpaceBindPlayList(string spaceId, string playlistId, Action SpaceBindPlayListCallBack)
    {
        StartCoroutine(IESpaceBindPlayList(spaceId, playlistId, SpaceBindPlayListCallBack));
    }

    /// <summary>
    /// Each call builds a new ServerSpaceDataRequester. This coroutine waits for the requester's
    /// bind coroutine and ends when it ends.
    /// </summary>
    IEnumerator IESpaceBindPlayList(string spaceId, string playlistId, Action SpaceBindPlayListCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.SpaceBindPlayList(spaceId, playlistId, SpaceBindPlayListCallBack));
    }

    public void GetSpaceCurrMusicPlayingTimes(string spaceId, Action<string, ServerCurrPlayingMusicInfo> GetSpaceCurrMusicPlayingTimesCallBack)
    {
        StartCoroutine(IEGetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack));
    }

    /// <summary>
    /// Passes spaceId and the callback to a new requester's playing-times query and waits for it to
    /// finish.
    /// </summary>
    IEnumerator IEGetSpaceCurrMusicPlayingTimes(string spaceId, Action<string, ServerCurrPlayingMusicInfo> GetSpaceCurrMusicPlayingTimesCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.GetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack));
    }

    public void CheckSpaceMessages(string spaceId, Action<SpaceMessageData> CheckSpaceMessagesCallBack, Action ErrorCallBack)
    {
        StartCoroutine(IECheckSpaceMessages(spaceId, CheckSpaceMessagesCallBack, ErrorCallBack));
    }

    /// <summary>
    /// Delegates the message check for spaceId to a new requester. The success and error callbacks
    /// are passed through unchanged, so the requester decides which one fires.
    /// </summary>
    IEnumerator IECheckSpaceMessages(string spaceId, Action<SpaceMessageData> CheckSpaceMessagesCallBack, Action ErrorCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.CheckSpaceMessages(spaceId, CheckSpaceMessagesCallBack, ErrorCallBack));
    }

    public void AddSpaceMessage(string spaceId,string content, string parentId, System.Action<string, string>  AddSpaceMessageCallBack, Action ErrorCallBack)
    {
        StartCoroutine(IEAddSpaceMessage( spaceId, content, parentId, AddSpaceMessageCallBack, ErrorCallBack));
    }

    /// <summary>
    /// Delegates posting a message with its content and parentId to a new requester and waits for
    /// it. Both callbacks go to the requester unchanged.
    /// </summary>
    IEnumerator IEAddSpaceMessage( string spaceId, string content, string parentId, System.Action<string, string> AddSpaceMessageCallBack, Action ErrorCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.AddSpaceMessage(spaceId, content, parentId, AddSpaceMessageCallBack, ErrorCallBack));
    }

    public void DeleteSpaceMessage(string spaceId,string id, System.Action DeleteSpaceMessageCallBack, Action ErrorCallBack)
    {
        StartCoroutine(IEDeleteSpaceMessage(spaceId,id, DeleteSpaceMessageCallBack, ErrorCallBack));
    }

    /// <summary>
    /// Delegates deleting message id in spaceId to a new requester, passing both callbacks through,
    /// and waits for it to finish.
    /// </summary>
    IEnumerator IEDeleteSpaceMessage(string spaceId, string id, System.Action DeleteSpaceMessageCallBack, Action ErrorCallBack)
    {
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();

        yield return StartCoroutine(requester.DeleteSpaceMessage(spaceId, id, DeleteSpaceMessageCallBack, ErrorCallBack));
    }

    /// <summary>
    /// Starts the like or unlike coroutine with the same arguments, in the same way as the other
    /// message wrappers above.
    /// </summary>
    public void LikeOrNoLikeSpaceMessage(string spaceId, string id, string likeStatus, System.Action<String, String>  LikeOrNoLikeSpaceMessageCallBack, Action ErrorCallBack)
    {
        StartCoroutine(IELikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, LikeOrNoLikeSpaceMessageCallBack, ErrorCallBack));
    }

#endregion
}
