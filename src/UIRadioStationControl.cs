/*
 * Runs a radio panel that plays an internet audio stream as a series of short decoded clips. The
 * Load button starts getAudioSource, which reads the head of the HTTP response off the main
 * thread, writes it to a temporary mp3 file, decodes it with UnityWebRequestMultimedia and queues
 * the clip in Constant.musicRadioSourceQ. playMusic dequeues and plays that clip, then starts
 * downloadMusicPool on a pool thread, which queues the next raw chunk in Constant.musicByteSourceQ
 * and raises isFromWavFlag. Update then starts IECreateRadioFile to decode that chunk into the
 * clip queue, and it calls playMusic again whenever the AudioSource is idle. Pause and Continue
 * only change volume, and enabling or disabling the panel sets or clears the local player's
 * interaction flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Timer = System.Timers.Timer;


/// <summary>
/// Unity panel built on UIBase. Its Awake, OnEnable, OnDisable and Update overrides call into the
/// base where shown and add the radio wiring and the per-frame playback loop.
/// </summary>
public class UIRadioStationControl:UIBase
{
    public Button btn_LoadAudioRadio;
    public Button btn_PauseRadio;
    public Button btn_ContinueRadio;
    /// <summary>
    /// Stream address used by every download method. Each Load, Pause or Continue click overwrites
    /// it with the input field text, so downloads that start later use whatever was typed last.
    /// </summary>
    private string url= "https://sluchaj.link:5443/popradio";
    /// <summary>
    /// Set to 0, 1 or 2 by the Load, Pause and Continue handlers. It only feeds the "flag|url"
    /// strings those handlers build and log.
    /// </summary>
    private int flag=0;
    
    public InputField inputRadioUrl;
    /// <summary>
    /// Counts failures to take or assign a queued clip in playMusic; the count is only written to
    /// the log.
    /// </summary>
    private int errorleng=0;

    public AudioSource music;
    /// <summary>
    /// Number of 1024-byte reads per chunk in getAudioSource, downloadMusicTask and downloadMusic.
    /// With 128 reads a chunk holds at most 128 * 1024 = 131072 bytes.
    /// </summary>
    int musicleng = 128;

    public Button btnDefaultRadioUrl;
    public GameObject defaultRadioUrlsRootObj;
    public GameObject defaultRadioUrlsContentObj;
    private Tween tweendefaultRadioUrlsContent;
    public Transform scrollRectObj;
    /// <summary>
    /// True while the preset list sits at the offset position (0,118,0). The toggle button then
    /// moves it to the origin and clears this, and picking a preset or toggling again moves it back
    /// and sets it.
    /// </summary>
    bool isOpenDefaultRadioUrlsPanel=true;
    /// <summary>
    /// Threshold for the streaming coroutine: playback starts only once more than 1024 * 256 =
    /// 262144 bytes have arrived.
    /// </summary>
    public ulong bufferBytes = 1024 * 256;
    /// <summary>
    /// Raised by the pool-thread downloads after they queue a byte chunk and cleared only after
    /// IECreateRadioFile decodes one successfully. Update reads it on the main thread every frame.
    /// </summary>
    private bool isFromWavFlag=false;
    /// <summary>
    /// Request owned by the streaming coroutine; its using block disposes it when the loop exits.
    /// </summary>
    private UnityWebRequest audioWebRequest;
    public bool isLoad = false;

    /// <summary>
    /// Clip taken from the streaming download handler. The null checks in the streaming loop assign
    /// it to the AudioSource at most once.
    /// </summary>
    private AudioClip currentAudioClip;
    /// <summary>
    /// Read by the streaming coroutine. Before the buffer threshold is reached it ends the loop;
    /// after a failed request it only selects which message is printed.
    /// </summary>
    public bool cancel;
    private static Process web;
    /// <summary>
    /// URL used by the previous getAudioSource run, compared with url to tell whether the station
    /// changed.
    /// </summary>
    private string lastUrl;

    /// <summary>
    /// Wires every button and the input field once, and builds the preset URL list from the buttons
    /// under defaultRadioUrlsContentObj.
    /// </summary>
    protected override void Awake()
    {
        btn_PauseRadio.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            onPauseRadioClick();
        });
        btn_ContinueRadio.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            onContinueRadioClick();
        });
        btn_LoadAudioRadio.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            onLoadRadioClick();
        });
        
        // Every edit copies the text to MathCalc.RadioURL, so that value follows the input even
        // before Load is pressed.
        inputRadioUrl.onValueChanged.AddListener((radioUrl) =>
        {
            MathCalc.RadioURL = radioUrl;
        });
        

        // Toggles the preset list by moving scrollRectObj between the origin and (0,118,0). Any
        // running tween is killed first without completing, so it cannot move the list after the
        // jump.
        btnDefaultRadioUrl.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (tweendefaultRadioUrlsContent != null)
            {
                tweendefaultRadioUrlsContent.Kill(false);
            }
            if (isOpenDefaultRadioUrlsPanel)
            {
                scrollRectObj.transform.localPosition=Vector3.zero;
                isOpenDefaultRadioUrlsPanel = false;
            }
            else
            {
                scrollRectObj.transform.localPosition = new Vector3(0,118,0);
                isOpenDefaultRadioUrlsPanel = true;
            }
        });

        // Each preset is a Button whose child Text holds the URL. The shared LocalData list is
        // cleared and rebuilt only when at least one button is found, and repeated URLs are added
        // once.
        var defaultRadioUrlsArr = defaultRadioUrlsContentObj.GetComponentsInChildren<Button>();
        if (defaultRadioUrlsArr.Length > 0)
        {
            LocalData.defaultRadioUrlsList.Clear();
            for (int i = 0; i < defaultRadioUrlsArr.Length; i++)
            {
                var index = i;
                // The URL text is read once here and captured per button, so a later change to the
                // label text does not change what the click inserts.
                var currDefaultRadioUrls = defaultRadioUrlsArr[index].GetComponentInChildren<Text>().text;
                defaultRadioUrlsArr[i].onClick.AddListener(() =>
                {
                    AudioMgr.Ins.PlayClickAudio("Click");
                    // Setting the input text also fires onValueChanged, which updates
                    // MathCalc.RadioURL. The list then returns to the offset position.
                    inputRadioUrl.text = currDefaultRadioUrls;
                    scrollRectObj.transform.localPosition = new Vector3(0, 118, 0);
                    isOpenDefaultRadioUrlsPanel = true;
                });
                if (!LocalData.defaultRadioUrlsList.Contains(currDefaultRadioUrls))
                {
                    LocalData.defaultRadioUrlsList.Add(currDefaultRadioUrls);
                }
            }
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        //移动  true                       
        LocalData.isOtherInterac = true;
        //禁止用户活动
        LocalData.isCanCtrlUser = false;
        // The same two flags set locally are passed to the local player's MirrorPlayer component.
        // This is skipped when there is no local player or it lacks that component.
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null&&localPlayer.GetComponent<MirrorPlayer>()!=null)
        {
            var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();

            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The pause handler mutes the source first; playback itself goes on at volume 0 while the
        // interaction flags are restored below.
        onPauseRadioClick();

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
    }


    /// <summary>
    /// While the AudioSource is idle, playMusic is tried every frame and does nothing until a
    /// decoded clip is queued. While isFromWavFlag stays true, a new IECreateRadioFile coroutine
    /// starts each frame, and each one takes a chunk only if one is still queued.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!music.isPlaying)
        {
            playMusic();
        }
        if (isFromWavFlag)
        {
            StartCoroutine(IECreateRadioFile());
        }
    }

    IEnumerator IECreateRadioFile()
    {
        Debugger.Log("Constant.musicByteSourceQ.Count:"+Constant.musicByteSourceQ.Count);
        if (Constant.musicByteSourceQ.Count > 0)
        {
            Debugger.Log("isFromWavFlag 1.0 !");

            // The chunk is dequeued before decoding, so a chunk that fails to decode is dropped
            // rather than retried.
            byte[] buffer = (byte[])Constant.musicByteSourceQ.Dequeue();
            Debugger.Log("isFromWavFlag 1.1 !");

            AudioClip musicAudioClip = null;

            string path = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            DateTime dateNow = DateTime.Now;
            // The name joins year, month, day, hour, minute and second with no separators or
            // padding. File.WriteAllBytes replaces any existing file with the same name.
            var filePath =
                dateNow.Year.ToString() + dateNow.Month.ToString() + dateNow.Day.ToString() + dateNow.Hour.ToString() +
                dateNow.Minute.ToString() + dateNow.Second.ToString();
            string musicFilePath=path + "/Radio_" + GameStart.CurrentUserId+"_"+ filePath + ".mp3";
            File.WriteAllBytes(musicFilePath, buffer);
            UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicFilePath, AudioType.MPEG);
            yield return musicRequest.SendWebRequest();
            // The temp file is removed as soon as the request finishes, whether or not loading
            // succeeded.
            File.Delete(musicFilePath);
            // On failure isFromWavFlag stays set, so the next Update starts another coroutine for
            // the next queued chunk.
            if (musicRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(musicRequest.error);
            }
            else
            {
                musicAudioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                Debugger.Log("isFromWavFlag 1.2 !");
                Constant.musicRadioSourceQ.Enqueue(musicAudioClip);
                Debugger.Log("isFromWavFlag 1. 3");
                isFromWavFlag = false;
                Debugger.Log("isFromWavFlag 1. 4");
                Debugger.Log("Constant.musicRadioSourceQ.Count:" + Constant.musicRadioSourceQ.Count);

            }
        }
    }

    /// <summary>
    /// Makes sure a Log folder exists under the temp download path. Any exception is logged and
    /// swallowed.
    /// </summary>
    void initFilePath()
    {
        try
        {
            string path = ConstDef.DownloadTempFilePath + "\\Log";
            Debugger.Log("--------------------------filePath:" + path);
            if (!Directory.Exists(path))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                dirInfo.Create();
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("initLogFilePaht error ! error:" + ex);
        }
    }
    /// <summary>
    /// Loads one fixed local file completely into memory, decodes it with NAudioPlayer.FromWavData
    /// and plays it straight away. Any exception, including a missing file, is only logged.
    /// </summary>
    void loadMP3File()
    {
        try
        {
            string filePath = ConstDef.DownloadTempFilePath + "\\Musics\\This Dance.mp3";
            Debugger.Log("loadMP3File path ! path:" + filePath);
            FileInfo t = new FileInfo(filePath);
            byte[] EffectBytes = new byte[t.Length];
            FileStream fileStream = t.OpenRead();
            fileStream.Read(EffectBytes, 0, System.Convert.ToInt32(fileStream.Length));
            fileStream.Close();
            AudioClip a = null;
            a = NAudioPlayer.FromWavData(EffectBytes, "test");
            Debugger.Log("playMusic   !music length :"+a.length);
            music.clip = a;
            Debugger.Log("playMusic Play start ! music.volume：" + music.volume);
            music.Play();
        }
        catch (Exception ex)
        {
            Debugger.Log("loadMP3File error  !error:" + ex);
        }
    }

    private IEnumerator getAudioSource()
    {
      
        DateTime dateTime1 = DateTime.Now;
        Debugger.Log("getAudioSource start   ! time:" + dateTime1);

        // The short wait moves the rest of the work out of the click handler into a later frame.
        // The response and the stream reads below run off the main thread; the coroutine waits
        // for them, so frames go on while a live stream's head arrives.
        yield return new WaitForSeconds(0.01f);

        Debugger.Log("getAudioSource start  !");
        // Counts the 1024-byte reads in the pool-thread loop below; the loop stops when it reaches
        // musicleng.
        var num = 0;

        // When the station changes, bytes queued for the old URL are discarded so they are not
        // played after the switch. Clips already decoded into musicRadioSourceQ are cleared
        // too.
        if (!string.IsNullOrEmpty(lastUrl) && lastUrl != url)
        {
            Constant.musicByteSourceQ.Clear();
            Constant.musicRadioSourceQ.Clear();
            Constant.radioByteSourceQ.Clear();
        }

        lastUrl = url;
        // GetResponseAsync is polled once per frame through WaitUntil. GetResult then returns the
        // response or rethrows the request's exception, which ends this coroutine.
        var responseTask = WebRequest.Create(lastUrl).GetResponseAsync();
        yield return new WaitUntil(() => responseTask.IsCompleted);
        var responseFromServer = responseTask.GetAwaiter().GetResult();
        var memoryStream = new MemoryStream();  
        // Any response with a non-empty Content-Type is accepted; lowercasing does not change the
        // length.
        if (responseFromServer.ContentType.ToLower().Length > 0)
        {
            // Drops raw chunks still waiting for decode, so the first clip of this load is not
            // followed by older audio.
            Constant.musicByteSourceQ.Clear();
            using (var stream = responseFromServer.GetResponseStream())
            {
                Debugger.Log("getAudioSource 2.1  !");
                byte[] buffer = new byte[1024];
                var bytesRead = 0;
                // The loop runs on a pool thread and stops after musicleng reads (128 by default) or
                // at end of stream. Each Read can return fewer than 1024 bytes, so the chunk is at
                // most 128 * 1024 = 131072 bytes but can be smaller.
                var readTask = Task.Run(() =>
                {
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        num++;
                        memoryStream.Write(buffer, 0, bytesRead);
                        if (num == musicleng)
                        {
                            break;
                        }
                    }
                });
                yield return new WaitUntil(() => readTask.IsCompleted);
                // Rethrows any exception raised by the read loop on the pool thread once the wait
                // ends.
                readTask.GetAwaiter().GetResult();
                Debugger.Log("getAudioSource 2.2  !");
            }
            Debugger.Log("getAudioSource 2.3  !");

            // ToArray returns every byte written so far, independent of the stream position.
            byte[] buffer1 = memoryStream.ToArray();
            memoryStream.Read(buffer1, 0, buffer1.Length);

            AudioClip musicAudioClip = null;

            // Uses the same per-user folder and timestamp naming as IECreateRadioFile, so the head
            // chunk is decoded the same way as later chunks.
            string path = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            DateTime dateNow = DateTime.Now;
            var filePath =
                dateNow.Year.ToString() + dateNow.Month.ToString() + dateNow.Day.ToString() + dateNow.Hour.ToString() +
                dateNow.Minute.ToString() + dateNow.Second.ToString();
            string musicFilePath = path + "/Radio_" + GameStart.CurrentUserId + "_" + filePath + ".mp3";
            File.WriteAllBytes(musicFilePath, buffer1);

            UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + musicFilePath, AudioType.MPEG);
            yield return musicRequest.SendWebRequest();
            if (musicRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(musicRequest.error);
            }
            else
            {
                musicAudioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                // Queues the clip and calls playMusic at once instead of waiting for Update.
                // playMusic replaces whatever is playing and starts fetching the next chunk.
                Constant.musicRadioSourceQ.Enqueue(musicAudioClip);
                Debugger.Log("getAudioSource 2.6  !");
                playMusic();
            }
        }
        Debugger.Log("getAudioSource end  !");
    }

    /// <summary>
    /// Coroutine that fetches one chunk on the main thread after a short wait. GetResponse and Read
    /// block the frame until up to 640 reads (at most 655360 bytes) arrive. The chunk is queued and
    /// isFromWavFlag is raised so Update decodes it; a failure is logged and the method ends.
    /// </summary>
    private IEnumerator downloadMusicNoPool()
    {
        Debugger.Log("downloadMusicNoPool start  !");

        yield return new WaitForSeconds(0.01f);

        bool flag = true;
        int number = 0;
        try
        {
            var num = 0;
            var responseFromServer = WebRequest.Create(url).GetResponse();
            var memoryStream = new MemoryStream();
            if (responseFromServer.ContentType.ToLower().Length > 0)
            {
                using (var stream = responseFromServer.GetResponseStream())
                {
                    Debugger.Log("downloadMusicNoPool 2.1  ! url:" + url);

                    byte[] buffer = new byte[1024];

                    var bytesRead = 0;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        num++;
                     
                        memoryStream.Write(buffer, 0, bytesRead);
                         if (num == 640)
                        {
                            break;
                        }
                    }

                    Debugger.Log("downloadMusicNoPool 2.2  !");
                }

                byte[] bufferWav = memoryStream.ToArray();
                memoryStream.Read(bufferWav, 0, bufferWav.Length);

                Debugger.Log("downloadMusicNoPool 2.3  !bytes lenth:" + bufferWav.Length + " Constant.musicByteSourceQ Count:" + Constant.musicByteSourceQ.Count);

                Constant.musicByteSourceQ.Enqueue(bufferWav);
                isFromWavFlag = true;
                Debugger.Log("downloadMusicNoPool 2.5 ! ");
            }
        }
        catch (Exception ex)
        {
            flag = false;
            Debugger.Log("downloadMusicNoPool error  !error:" + ex);
        }
        if (!flag && number < 3)
        {
            number = number + 1;
            Debugger.Log("downloadMusicNoPool error ! dowanload again  number:" + number);
        }
        Debugger.Log("downloadMusicNoPool end  !");
    }


    /// <summary>
    /// Plays url through Unity's streaming audio download handler instead of the chunk queues.
    /// AudioType.UNKNOWN lets Unity detect the format, and streamAudio makes the clip playable
    /// before the download finishes. The loop yields one frame per pass.
    /// </summary>
    private IEnumerator TrueStreamingAudio_IELoadExternalAudioWebRequest()
    {
        using (audioWebRequest = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.UNKNOWN))
        {
            // 销毁时，释放该证书
            audioWebRequest.disposeCertificateHandlerOnDispose = true;
            // 销毁时，释放下载处理程序
            audioWebRequest.disposeDownloadHandlerOnDispose = true;
            // 销毁时，释放上传处理程序
            audioWebRequest.disposeUploadHandlerOnDispose = true;
            DownloadHandlerAudioClip downloadHandlerAudioClip = (DownloadHandlerAudioClip)audioWebRequest.downloadHandler;

            downloadHandlerAudioClip.streamAudio = true;
            // 设置完毕不要忘记发送一个请求
            audioWebRequest.SendWebRequest();
            print("数据加载中，请耐心等待！！！！！！");
            // 通过发送网络请求后立刻查看数据量（audioWebRequest.downloadedBytes）来看下载文件是否从开头进行（如果一开始就有数据量判定为断掉重连，因为数据量需要检测到真正的响应和Headers才会进行的更新）
            print(string.Format("发送网络请求后立刻查看数据量长度----数据下载进度：{0}   数据下载长度：{1}", audioWebRequest.downloadProgress, audioWebRequest.downloadedBytes));

            // Exits when the request completes or when cancel is set before the buffer threshold
            // is reached. After the threshold has been passed, cancel is no longer checked and the
            // loop runs until the request is done.
            while (true)
            {
                // 如果这个请求是完成状态了，先判断有没有发生错误
                if (audioWebRequest.isDone)
                {
                    // 如果发生错误了
                    if (audioWebRequest.result == UnityWebRequest.Result.ConnectionError || audioWebRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        if (cancel)
                        {
                            print("人为中断了数据加载，数据下载被终止！");
                            break;
                        }
                        else
                        {
                            print("播放外部音频 " + url + " 时出错！");
                            break;
                        }
                    }
                    else
                    {
                        // A download that finishes before reaching bufferBytes, such as a short
                        // file, still starts playback here.
                        if (currentAudioClip == null)
                        {
                            // 没有发生错误的话，说明获取到音频数据了，这条if语句在整个代码里最多执行一次
                            currentAudioClip = downloadHandlerAudioClip.audioClip;
                            music.clip = currentAudioClip;
                            music.Play();
                        }
                        print("正常结束下载，所有音频数据下载完毕！");
                        print(string.Format("数据下载进度：{0}   数据下载长度：{1}", audioWebRequest.downloadProgress, audioWebRequest.downloadedBytes));
                        break;
                    }
                }
                else
                {
                    // 如果这个请求没有完成，但是数据长度已经达到或者超过[最小缓冲数据量]
                    if (audioWebRequest.downloadedBytes > bufferBytes)
                    {
                        if (currentAudioClip == null)
                        {
                            // 没有发生错误的话，说明获取到音频数据了，这条if语句在整个代码里最多执行一次
                            currentAudioClip = downloadHandlerAudioClip.audioClip;
                            music.clip = currentAudioClip;
                            music.Play();
                            print("获取到最小缓冲量，音频成功加载，开始播放！");
                        }

                        print(string.Format("数据下载进度：{0}   数据下载长度：{1}", audioWebRequest.downloadProgress, audioWebRequest.downloadedBytes));
                        yield return null;
                    }
                    else
                    {
                        if (cancel)
                        {
                            print("连最小缓冲量还未满足就结束了数据加载！");
                            break;
                        }
                        else
                        {
                            print(string.Format("数据下载进度：{0}   数据下载长度：{1}", audioWebRequest.downloadProgress, audioWebRequest.downloadedBytes));
                            yield return null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only when a decoded clip is queued. It plays that clip and then always queues one more
    /// pool-thread download, so each clip played requests the next chunk. The outer catch swallows
    /// every exception.
    /// </summary>
    void playMusic()
    {
        try
        {
          
         
            if (Constant.musicRadioSourceQ.Count > 0)
            {
                Debugger.Log("playMusic  Queue !Queue Count:"+Constant.musicRadioSourceQ.Count);
                try
                {
                    var a =(AudioClip)Constant.musicRadioSourceQ.Dequeue();
                    Debugger.Log("playMusic   !music length :" + a.length);
                    music.clip = a;
                    Debugger.Log("playMusic Play start ! music.volume：" + music.volume);
                    music.Play();
                }
                catch (Exception ex)
                {
                    // A failed clip also discards all raw chunks still waiting for decode. The
                    // next download below still starts.
                    errorleng++;
                    Debugger.Log("playMusic set AudioClip error errorleng:" + errorleng);
                    Constant.musicByteSourceQ.Clear();
                    Debugger.Log("playMusic set AudioClip error ! error：" + ex);
                }
                Debugger.Log("playMusic downloadMusicNoPool start: !");
                downloadMusicByThreadPool();
                Debugger.Log("playMusic downloadMusicNoPool end: !");

            }
            
        }
        catch (Exception e)
        {
         
        }
    }
    /// <summary>
    /// Runs downloadMusicPool on a thread-pool thread and returns at once. The result reaches the
    /// main thread only through musicByteSourceQ and isFromWavFlag.
    /// </summary>
    public void downloadMusicByThreadPool()
    {
        ThreadPool.QueueUserWorkItem(p => { downloadMusicPool();});
    }

    /// <summary>
    /// Opens a new connection on each call and keeps up to 200 reads (at most 204800 bytes) from
    /// its start. The chunk is queued and isFromWavFlag is raised for Update to decode.
    /// </summary>
    public  void downloadMusicPool()
    {
        Debugger.Log("downloadMusicPool start  !");
        bool flag = true;
        int number = 0;
        retry:
        try
        {
            // The goto re-enters here with num reset to 0 and a fresh request and memory stream,
            // so a retry starts the chunk over.
            var num = 0;
            var responseFromServer = WebRequest.Create(url).GetResponse();
            var memoryStream = new MemoryStream();
            if (responseFromServer.ContentType.ToLower().Length > 0)
            {
                using (var stream = responseFromServer.GetResponseStream())
                {
                    Debugger.Log("downloadMusicPool 2.1  ! url:" + url);

                    byte[] buffer = new byte[1024];

                    var bytesRead = 0;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        num++;
                        memoryStream.Write(buffer, 0, bytesRead);
                        if (num == 200)
                        {
                            break;
                        }
                    }

                    Debugger.Log("downloadMusicPool 2.2  !");
                }

                byte[] bufferWav = memoryStream.ToArray();
                memoryStream.Read(bufferWav, 0, bufferWav.Length);

                Debugger.Log("downloadMusicPool 2.3  !bytes lenth:" + bufferWav.Length);

                Constant.musicByteSourceQ.Enqueue(bufferWav);
                isFromWavFlag = true;
                Debugger.Log("downloadMusicPool 2.5 ! ");
            }
        }
        catch (Exception ex)
        {
            flag = false;
            Debugger.Log("downloadMusicPool error  !error:" + ex);
        }
        // number counts retries: after the first failure it becomes 1 and the download runs again,
        // and after the fourth failed attempt it is 3, so the method stops after at most four
        // attempts.
        if (!flag && number < 3)
        {
            number = number + 1;
            Debugger.Log("downloadMusicPool error ! dowanload again  number:" + number);
            flag = true;
            goto retry;
        }
        Debugger.Log("downloadMusicPool end  !");
    }
    /// <summary>
    /// Same fetch as downloadMusicPool, run through Task.Run and limited to musicleng reads. It
    /// queues the chunk but does not raise isFromWavFlag, so the chunk is decoded only when another
    /// path raises it.
    /// </summary>
    public async Task downloadMusicTask()
    {
        await Task.Run(() =>
        {
            Debugger.Log("downloadMusic start  !");
            bool flag = true;
            int number = 0;
            try
            {
                var num = 0;
                var responseFromServer = WebRequest.Create(url).GetResponse();
                var memoryStream = new MemoryStream();
                if (responseFromServer.ContentType.ToLower().Length > 0)
                {
                    using (var stream = responseFromServer.GetResponseStream())
                    {
                        Debugger.Log("downloadMusic 2.1  ! url:" + url);

                        byte[] buffer = new byte[1024];

                        var bytesRead = 0;
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            num++;
                            Debugger.Log("getAudioSource 2.1.1  !" + num);
                            memoryStream.Write(buffer, 0, bytesRead);
                            if (num == musicleng)
                            {
                                break;
                            }
                        }

                        Debugger.Log("downloadMusic 2.2  !");
                    }

                    byte[] bufferWav = memoryStream.ToArray();
                    memoryStream.Read(bufferWav, 0, bufferWav.Length);

                    Debugger.Log("downloadMusic 2.3  !bytes lenth:" + bufferWav.Length);

                    Constant.musicByteSourceQ.Enqueue(bufferWav);
                    Debugger.Log("downloadMusic 2.5 ! ");
                }
            }
            catch (Exception ex)
            {
                flag = false;
                Debugger.Log("downloadMusic error  !error:" + ex);
            }

            if (!flag && number < 3)
            {
                number = number + 1;
                Debugger.Log("downloadMusic error ! dowanload again  number:" + number);
            }

            Debugger.Log("downloadMusic end  !");
        });
    }
    /// <summary>
    /// Waits until the end of the current frame, logs the size of Constant.musicSourceQ, then tries
    /// to play the next decoded clip.
    /// </summary>
    private IEnumerator playNextMusic()
    {
        Debugger.Log("playNextMusic  playing -------------------------------- !");
        yield return new WaitForEndOfFrame();
        Debugger.Log("playNextMusic  end -------------------------------- !");
        Debugger.Log("playNextMusic   !Queue :"+Constant.musicSourceQ.Count);

        playMusic();
    }
    /// <summary>
    /// Main-thread coroutine that blocks the frame while it reads up to musicleng chunks of 1024
    /// bytes from url into a local memory stream.
    /// </summary>
    private IEnumerator downloadMusic()
    {
        yield return new WaitForEndOfFrame();
        Debugger.Log("downloadMusic start  !");
        bool flag = true;
        int number = 0;
        try
        {
            var num = 0;
            var responseFromServer = WebRequest.Create(url).GetResponse();
            var memoryStream = new MemoryStream();
            if (responseFromServer.ContentType.ToLower().Length > 0)
            {
                using (var stream = responseFromServer.GetResponseStream())
                {
                    Debugger.Log("downloadMusic 2.1  !");

                    byte[] buffer = new byte[1024];

                    var bytesRead = 0;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        num++;
                        Debugger.Log("getAudioSource 2.1.1  !"+num);
                        memoryStream.Write(buffer, 0, bytesRead);
                        if (num == musicleng)
                        {
                            break;
                        }
                    }

                    Debugger.Log("downloadMusic 2.2  !");
                }
            }
        }
        catch (Exception ex)
        {
            flag = false;
            Debugger.Log("downloadMusic error  !error:" + ex);
        }
        if (!flag&&number < 3)
        {
            number = number + 1;
            Debugger.Log("downloadMusic error ! dowanload again  number:" + number);
            StartCoroutine(downloadMusic());
        }
        Debugger.Log("downloadMusic end  !");
    }

    /// <summary>
    /// Saves up to 512 reads from a fixed stream address to a GUID-named .mp3 in the temp folder.
    /// It then plays the next clip from Constant.musicSourceQ and returns the file path even when
    /// something failed.
    /// </summary>
    string downloadFile()
    {
        string infoPath = ConstDef.DownloadTempFilePath + "\\" + Guid.NewGuid() + ".mp3";
        try
        {
            var num = 0;

            var responseFromServer = WebRequest.Create("http://jking.cdnstream1.com/b22139_128mp3").GetResponse();
            using (var stream = responseFromServer.GetResponseStream())
            {
                using (var fileStream = new FileStream(infoPath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    byte[] buffer = new byte[1024];

                    var bytesRead = 0;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // The limit is checked before counting, so exactly 512 reads are written
                        // before the loop stops, unless the stream ends first.
                        if (num == 512)
                        {
                            break;
                        }

                        num++;
                        fileStream.Write(buffer, 0, bytesRead);
                    }
                }
            }

            AudioClip a = (AudioClip)Constant.musicSourceQ.Dequeue();

            Debugger.Log("playMusic   !music length :" + a.length);
            music.clip = a;
            Debugger.Log("playMusic Play start !");
            music.Play();
        }
        catch (Exception ex)
        {
            ex.ToString();
        }

        return infoPath;
    }
    /// <summary>
    /// 打开指定url地址
    /// </summary>
   public void downloadFile111()
   {
       Debugger.Log("downloadFile start !");

       StringBuilder text = new StringBuilder();
       try
       {
           var responseFromServer = WebRequest.Create(url).GetResponse();
           var memoryStream = new System.IO.MemoryStream();
           var num = 0;
           if (responseFromServer.ContentType.ToLower().Length > 0)
           {
               Debugger.Log("downloadFile 1.0  !");
               using (var stream = responseFromServer.GetResponseStream())
               {
                   Debugger.Log("downloadFile 2.1  !");

                   byte[] buffer = new byte[1024];
                   var bytesRead = 0;
                   while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                   {
                       num++;
                       Debugger.Log("downloadFile 2.1.1  !" + num);

                       memoryStream.Write(buffer, 0, bytesRead);
                       if (num == 512)
                       {
                           break;
                       }
                   }

                   Debugger.Log("downloadFile 2.2  !");
               }

               string tempRootPath = ConstDef.DownloadTempFilePath + GetTimeStamp() + ".mp3";
               Debugger.Log("filePaht  !filePaht1:" + tempRootPath);
               using (FileStream fileStream = File.Create(tempRootPath))
               {
                   // Writing left the position at the end, so it is reset to the start; otherwise
                   // CopyTo would copy nothing.
                   memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                   memoryStream.CopyTo(fileStream);
               }

               byte[] buffer1 = memoryStream.ToArray();
               memoryStream.Read(buffer1, 0, buffer1.Length);

               string filePath = System.IO.Directory.GetCurrentDirectory() + "\\" + GetTimeStamp() + ".mp3";
               Debugger.Log("filePaht  !filePaht1:" + filePath);
               WriteByteToFile(buffer1, filePath);
           }
       }
       catch (System.Exception ex)
       {
           Debugger.Log("downloadFile   !ex:" + ex);
       }
   }

    /// <summary>
    /// Milliseconds since 1970-01-01 in UTC as a decimal string; for example, 1.5 seconds after
    /// that instant gives "1500".
    /// </summary>
    string GetTimeStamp()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return Convert.ToInt64(ts.TotalMilliseconds).ToString();
    }
    /// <summary>
    /// 写入文件
    /// </summary>
    public bool WriteByteToFile(byte[] pReadByte, string fileName)
    {
        Debugger.Log(" WriteByteToFile  start :" +getTimeNow());
        FileStream fs = null;
        try
        {
            fs = new FileStream(fileName, FileMode.OpenOrCreate);
            fs.Write(pReadByte, 0, pReadByte.Length);
        }
        catch
        {
            return false;
        }
        finally
        {
            if (fs != null)
                fs.Close();
        }
        Debugger.Log(" WriteByteToFile  end :" + getTimeNow());

        return true;
    }

    /// <summary>
    /// Current local time formatted with the thread's culture; used only in log lines.
    /// </summary>
    public static  string getTimeNow()
    {
        DateTime dateTime;
        dateTime = new DateTime();
        dateTime = DateTime.Now;
        return dateTime.ToString();
    }

    /// <summary>
    /// Copies a fixed stream address to a GUID-named file with no read limit, on the main thread
    /// after the frame ends. The loop returns only when the server closes the stream, and the
    /// method then plays the next clip from Constant.musicSourceQ.
    /// </summary>
    private IEnumerator downloadFile1()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            var responseFromServer = WebRequest.Create("http://jking.cdnstream1.com/b22139_128mp3").GetResponse();
            using (var stream = responseFromServer.GetResponseStream())
            {
                using (var fileStream = new FileStream(ConstDef.DownloadTempFilePath + "\\" + Guid.NewGuid() + ".mp3", FileMode.OpenOrCreate, FileAccess.Write))
                {
                    byte[] buffer = new byte[1024];

                    var bytesRead = 0;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, bytesRead);
                    }
                }
            }

            AudioClip a = (AudioClip)Constant.musicSourceQ.Dequeue();

            Debugger.Log("playMusic   !music length :" + a.length);
            music.clip = a;
            Debugger.Log("playMusic Play start !");
            music.Play();
        }
        catch (Exception ex)
        {
            ex.ToString();
        }
    }

    /// <summary>
    /// Starts an external program from a fixed path with a fixed argument. Process.Start throws if
    /// that executable does not exist.
    /// </summary>
    void openUrlInChrome()
     {
         //打开指定客户端
         Process.Start("C:\\Program Files (x86)\\Google\\Chrome\\Application\\chrome.exe", "https://blog.example/radio-user");
     }

     /// <summary>
     /// 加载频道按钮点击回调
     /// </summary>
     private void onLoadRadioClick()
     {
        // An empty field shows a tip and starts nothing, and url keeps its previous value.
        if (string.IsNullOrEmpty(inputRadioUrl.text))
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The radio station URL is empty. Please enter the correct radio station URL and try again.");
            return;
        }


        flag = 0;
        // The "flag|url" string is replaced by the plain URL on the next line, so
        // MathCalc.RadioURL receives only the URL.
        url= inputRadioUrl.text.ToString();
        //flag+ url
        string urlParam =  flag + "|" + url;
         urlParam = url;
        MathCalc.RadioURL = urlParam;
        Debugger.Log("onLoadRadioClick start ! url:" + urlParam);

        // Each click starts another getAudioSource coroutine; earlier ones are not stopped.
        StartCoroutine(getAudioSource());
        
    }
    
    /// <summary>
    /// 暂停广播按钮点击回调
    /// </summary>
    private void onPauseRadioClick()
    {
        // The URL is re-read here too, so downloads that start after a pause use the current input
        // text.
        flag = 1;
        url = inputRadioUrl.text.ToString();
        //flag+ url
        string urlParam = flag + "|" + url;
        Debugger.Log("onPauseRadioClick start ! url:" + urlParam);
        // Only the volume goes to 0; the AudioSource keeps playing, so Update does not pull new
        // clips while the current one runs, and queued clips go on playing silently.
        stopMusic();
    }

    /// <summary>
    /// 继续播放按钮点击回调
    /// </summary>
    private void onContinueRadioClick()
    {
        flag = 2;
        url = inputRadioUrl.text.ToString();
        //flag+ url
        string urlParam = flag+"|" + url;
        urlParam = url;
        Debugger.Log("onContinueRadioClick start ! url:" + urlParam);
        // Restores volume and sets pitch to 1. Playback was never stopped, so audio resumes at the
        // current point of the stream chain.
        continueMusic();
    }

    //----------------------------Music Service-----------------------------

    void continueMusic()
    {
        Debugger.Log("continueMusic start !");
        try
        {
            // Volume is the only control the pause and continue buttons use; stopMusic sets it
            // back to 0.
            music.volume =2;
            music.pitch = 1;
         
        }
        catch (Exception ex)
        {
            Debugger.Log("continueMusic  error  ! error:" + ex);
        }
        Debugger.Log("continueMusic start !");
    }

    void stopMusic()
    {
        Debugger.Log("stopMusic start !");
        try
        {
            music.volume = 0;
        }
        catch (Exception ex)
        {
            Debugger.Log("stopMusic  error  ! error:" + ex);
        }
        Debugger.Log("stopMusic end  !");
    }

    public static void ClickPlayRadioStationBtn(string url)
    {

    }
}
