/*
 * Streams an internet radio station as a chain of short mp3 chunks played through one AudioSource.
 * Open fetches the space's radio URL. The first click, or a click after the station changes, runs
 * getAudioSource, which downloads a chunk, loads it through UnityWebRequestMultimedia and plays
 * it. playMusic takes a clip from Constant.musicRadioSourceQ, plays it and starts
 * downloadMusicPool on a pool thread. That method puts the next chunk's bytes into
 * Constant.musicByteSourceQ and sets isFromWavFlag. Update turns those bytes into clips through
 * IECreateRadioFile and calls playMusic whenever the source has stopped, so the chunks play one
 * after another. Pause and resume only change the volume, and the chain keeps running underneath.
 */
using DG.Tweening;
using MS;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UIPlaySpaceRadio: UIBase
{
    /// <summary>
    /// Label inside the radio button, found in Awake. It shows the action the next click will take.
    /// </summary>
    private Text textRadioSwitch;
    public Button btnRadioSwitch;
    /// <summary>
    /// Set to 0 for a fresh load, 1 for pause and 2 for resume.
    /// </summary>
    private int flag;
    /// <summary>
    /// Counts clips that failed to play in playMusic. It is only written to the log.
    /// </summary>
    private int errorleng;
    /// <summary>
    /// Source every chunk plays through. Its volume is the pause control.
    /// </summary>
    public AudioSource music;
    /// <summary>
    /// Every download method reads this field. The button handler overwrites it with currRadioUrl
    /// before any download starts.
    /// </summary>
    private string url =  "https://sluchaj.link:5443/popradio";
    public string spaceId;

    /// <summary>
    /// Filled by GetSpaceDataCallBack and null until that answer arrives.
    /// </summary>
    public string currRadioUrl;

    /// <summary>
    /// Station of the last play click. It is compared with currRadioUrl to choose between
    /// restarting and resuming.
    /// </summary>
    public string lastRadioUrl;

    /// <summary>
    /// Number of reads per chunk. Each read is at most 1024 bytes, so a chunk holds at most 256 ×
    /// 1024 = 262144 bytes.
    /// </summary>
    private int musicleng = 256;
    /// <summary>
    /// Set by the pool thread after it queues bytes and cleared by IECreateRadioFile after a clip
    /// is made. Update polls it every frame.
    /// </summary>
    private bool isFromWavFlag;

   

    /// <summary>
    /// True means stopped, so the next click plays.
    /// </summary>
    private bool isPlayRadio = true;
    private static Process web;



    protected override void Awake()
    {
        textRadioSwitch = btnRadioSwitch.GetComponentInChildren<Text>();
        btnRadioSwitch.onClick.AddListener(() => { 
          AudioMgr.Ins.PlayClickAudio("Click");
            if (isPlayRadio)
            {
                textRadioSwitch.text = "Pause Radio";
                isPlayRadio = false;
                // A first play or a changed station needs a new download. The same station was
                // only muted, because chunks kept playing in the background, so it only needs
                // unmuting.
                if (string.IsNullOrEmpty(lastRadioUrl) || !currRadioUrl.Equals(lastRadioUrl))
                {
                    flag = 0;
                    url = currRadioUrl;
                    string urlLog = flag.ToString() + "|" + url;
                    urlLog = url;
                    Debugger.Log("onLoadRadioClick start ! url:" + urlLog);
                    StartCoroutine(getAudioSource());
                    // Undoes the mute left by an earlier pause or by OnEnable.
                    music.volume = 1;
                }
                else
                {
                    flag = 2;
                    url = currRadioUrl;
                    string urlLog = flag.ToString() + "|" + url;
                    urlLog = url;
                    Debugger.Log("onContinueRadioClick start ! url:" + urlLog);
                    continueMusic();
                }
                // Recording the station lets the next play click tell whether it changed.
                lastRadioUrl = currRadioUrl;
            }
            else
            {
                textRadioSwitch.text = "Play Radio";
                isPlayRadio = true;
                flag = 1;
                url = currRadioUrl;
                string urlLog = flag.ToString() + "|" + url;
                Debugger.Log("onPauseRadioClick start ! url:" + urlLog);
                // Only mutes the source. Chunks keep downloading and playing silently.
                stopMusic();
            }
        });
    }

    protected override void OnEnable()
    {

        base.OnEnable();
        // Opening the panel starts muted, so nothing is heard before the button is pressed.
        stopMusic();
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        spaceId = args[0].ToString();
        // The radio URL is known only after this request answers. A failure leaves currRadioUrl as
        // it was.
        ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        // newSpaceData.detail must be non-null.
        currRadioUrl = newSpaceData.detail.radioUrl;
        Debugger.Log("GetSpaceDataCallBack currRadioUrl:" + currRadioUrl);
    }
    private void GetErrorSpaceDataCallBack() { 
    }

    /// <summary>
    /// 创建日志目录
    /// </summary>
    private void initFilePath()
    {
        try
        {
            // Builds the Log folder path with a backslash separator and creates it if missing. Any
            // exception is logged and swallowed.
            string httpUrl = ConstDef.DownloadTempFilePath + @"\Log";
            Debugger.Log("--------------------------filePath:" + httpUrl);
            if (!Directory.Exists(httpUrl))
            {
                DirectoryInfo directoryInfoLog = new DirectoryInfo(httpUrl);
                directoryInfoLog.Create();
            }
        }
        catch (Exception e)
        {
            Debugger.Log("initLogFilePaht error ! error:" + e.ToString());
        }
    }

    /// <summary>
    /// Reads a fixed local mp3 into memory, then plays the next object in Constant.musicByteSourceQ
    /// cast to an AudioClip. Any exception, including Dequeue on an empty queue, is logged and
    /// swallowed.
    /// </summary>
    private void loadMP3File()
    {
        try
        {
            string mp3Path = ConstDef.DownloadTempFilePath + @"\Musics\This Dance.mp3";
            Debugger.Log("loadMP3File path ! path:" + mp3Path);

            // --加载音频资源
            FileInfo file = new FileInfo(mp3Path);
            //使用字节方式加载mp3格式
            byte[] data = new byte[file.Length];
            FileStream fs = file.OpenRead();
            fs.Read(data, 0, Convert.ToInt32(fs.Length));
            fs.Close();
            var musicData = (AudioClip)Constant.musicByteSourceQ.Dequeue();
            Debugger.Log("playMusic   !music length :" + musicData.length);
            music.clip = musicData;
            Debugger.Log("playMusic Play start ! music.volume：" + music.volume);
            //播放
            music.Play();

        }
        catch (Exception e)
        {
            Debugger.Log("loadMP3File error  !error:" + e.ToString());
        }
    }

    private IEnumerator getAudioSource()
    {
        // Logged together with the end time so the cost of fetching the first chunk shows in the
        // log.
        DateTime startTime = DateTime.Now;
        Debugger.Log("getAudioSource start   ! time:" + startTime);
        Debugger.Log("getAudioSource start  !");
        int downloadTimes = 0;
        // GetResponse and Read run on a pool thread, and the coroutine yields until they finish.
        WebRequest wbRequest = WebRequest.Create(url);
        Task<WebResponse> responseTask = Task.Run(() => wbRequest.GetResponse());
        // Polling IsCompleted once per frame keeps the main thread free. A failed request comes
        // out of Result as an AggregateException and ends the coroutine with nothing queued.
        while (!responseTask.IsCompleted)
        {
            yield return null;
        }
        WebResponse wbResponse = responseTask.Result;
        MemoryStream ms = new MemoryStream();

        // The chunk is used only when the server reported a content type. Otherwise the coroutine
        // ends without playing.
        if (wbResponse.ContentType.ToLower().Length > 0)
        {
            Task readTask = Task.Run(() =>
            {
            using (Stream stream = wbResponse.GetResponseStream())
            {
                Debugger.Log("getAudioSource 2.1  !");
                byte[] buffer = new byte[1024];
                int size = 0;
                while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    downloadTimes++;
                    Debugger.Log("getAudioSource 2.1.1  !" + downloadTimes);
                    ms.Write(buffer, 0, size);
                    // A live stream does not end, so this cap sets the chunk size. For example,
                    // 256 full reads give 262144 bytes, and shorter reads give less.
                    if (downloadTimes == musicleng)
                    {
                        break;
                    }
                }
                Debugger.Log("getAudioSource 2.2  !");
            }
            });
            while (!readTask.IsCompleted)
            {
                yield return null;
            }
            // The task has already finished here, so Wait does not block. It rethrows any
            // exception from the read as an AggregateException.
            readTask.Wait();
            Debugger.Log("getAudioSource 2.3  !");
            var data = ms.ToArray();

            // After the writes the stream position sits at its end, so this Read copies nothing
            // and data keeps the ToArray contents.
            ms.Read(data, 0, data.Length);


            AudioClip a = null;
            // Each user gets their own folder under the temp download path, created on first use.
            string folderPath = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            DateTime now = DateTime.Now;
            // The fields are joined without padding, so month 1 day 12 and month 11 day 2 both
            // give "112". Two chunks saved in the same second get the same name, and the later one
            // overwrites the earlier.
            string dateTimeNow = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
            string realPath = folderPath + "/Radio_" + GameStart.CurrentUserId + "_"+dateTimeNow + ".mp3";


       
                File.WriteAllBytes(realPath, data);
                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + realPath, AudioType.MPEG);
                yield return musicRequest.SendWebRequest();
                // On failure the error is only logged. Nothing is queued, so playback does not
                // start.
                if (musicRequest.result != UnityWebRequest.Result.Success)
                    Debugger.Log(musicRequest.error);
                else
                {
                    a = DownloadHandlerAudioClip.GetContent(musicRequest);
                    Constant.musicRadioSourceQ.Enqueue(a);
                    Debugger.Log("getAudioSource 2.6  !");
                    // playMusic takes the clip just queued, plays it and starts the background
                    // fetch of the next chunk.
                    playMusic();
                }
        }
        DateTime endTime = DateTime.Now;
        Debugger.Log("getAudioSource end  ! entdTime:" + endTime);
    }

    /// <summary>
    /// Fetches one chunk of up to 640 reads (655360 bytes), passes it to NAudioPlayer.FromWavData
    /// with "mp3" and queues the resulting clip.
    /// </summary>
    private IEnumerator downloadMusicNoPool()
    {
        Debugger.Log("downloadMusicNoPool start  !");
        // The request and the reads below run synchronously on the main thread, so the frame waits
        // for them.
        yield return new WaitForEndOfFrame();
        bool isSuccessLoad = true;
        // 下载失败尝试次数
        int failLoadingQuestTimes = 0;
        try
        {
            int downloadTimes = 0;
            WebRequest wbRequest = WebRequest.Create(url);
            WebResponse wbResponse = wbRequest.GetResponse();
            MemoryStream ms = new MemoryStream();

            if (wbResponse.ContentType.ToLower().Length > 0)
            {
                using (Stream stream = wbResponse.GetResponseStream())
                {
                    Debugger.Log("downloadMusicNoPool 2.1  ! url:" + url);
                    byte[] buffer = new byte[1024];
                    int size = 0;
                    while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        downloadTimes++;
                        ms.Write(buffer, 0, size);
                        if (downloadTimes == 640)
                        {
                            break;
                        }
                    }
                    Debugger.Log("downloadMusicNoPool 2.2  !");
                }
                var data = ms.ToArray();

                ms.Read(data, 0, data.Length);
                Debugger.Log("downloadMusicNoPool 2.3  !bytes lenth:" + data.Length + " Constant.musicRadioSourceQ Count:" + Constant.musicRadioSourceQ.Count);
                AudioClip a = null;
                a = NAudioPlayer.FromWavData(data, "mp3");
                Constant.musicRadioSourceQ.Enqueue(a);
                Debugger.Log("downloadMusicNoPool 2.5 ! ");
            }
        }
        catch (Exception e)
        {
            isSuccessLoad = false;
            Debugger.Log("downloadMusicNoPool error  !error:" + e.ToString());
        }

        // A failure is logged here, and this method makes no further attempt.
        if (!isSuccessLoad && failLoadingQuestTimes < 3)
        {
            failLoadingQuestTimes++;
            Debugger.Log("downloadMusicNoPool error ! dowanload again  number:" + failLoadingQuestTimes);
        }
        Debugger.Log("downloadMusicNoPool end  !");
    }

    /// <summary>
    /// Does nothing while the clip queue is empty. Update calls it every frame while the source is
    /// silent, so playback resumes as soon as a clip is queued.
    /// </summary>
    private void playMusic()
    {
        try
        {
            Debugger.Log("playMusic  Queue !Queue Count:" + Constant.musicRadioSourceQ.Count);
            //从队列中取出MP3音频并播放
            if (Constant.musicRadioSourceQ.Count > 0)
            {
                Debugger.Log("playMusic  Queue !Queue Count:" + Constant.musicRadioSourceQ.Count);
                try
                {
                    var musicData = (AudioClip)Constant.musicRadioSourceQ.Dequeue();
                    Debugger.Log("playMusic   !music length :" + musicData.length);
                    music.clip = musicData;
                    Debugger.Log("playMusic Play start ! music.volume：" + music.volume);
                    //播放
                    music.Play();
                }
                catch (Exception ex)
                {
                    errorleng++;
                    Debugger.Log("playMusic set AudioClip error errorleng:" + errorleng);
                    // A clip that fails to play also discards every pending byte chunk.
                    Constant.musicByteSourceQ.Clear();
                    Debugger.Log("playMusic set AudioClip error ! error：" + ex.ToString());
                }
                Debugger.Log("playMusic downloadMusicNoPool start: !");
                Debugger.Log("playMusic downloadMusicNoPool end: !");
                // The next fetch starts even after a failed clip, so the download of chunk n+1
                // begins when chunk n is taken from the queue.
                downloadMusicByThreadPool();
            }
        }
        catch (Exception e)
        {
            Debugger.Log("playMusic error ! ex:" + e.ToString());
        }
    }

    /// <summary>
    /// 启动控线程池计数下载网络收音机容量
    /// </summary>
    public void downloadMusicByThreadPool()
    {
        ThreadPool.QueueUserWorkItem((p) =>
        {
            downloadMusicPool();
        });
    }

    /// <summary>
    /// 下载网络收音机容量入队列方法
    /// </summary>
    public void downloadMusicPool()
    {
        DateTime startTime = DateTime.Now;
        Debugger.Log("downloadMusicPool start   ! time:" + startTime);
        bool isSuccessLoad = true;
        // 下载失败尝试次数
        int failLoadingQuestTimes = 0;
        // The failure counter lives outside the loop, so failures 1 to 3 retry and the 4th stops.
        // That makes at most four attempts, and any success or an empty content type also ends the
        // loop.
        while (true)
        {
        isSuccessLoad = true;
        try
        {
            int downloadTimes = 0;
            WebRequest wbRequest = WebRequest.Create(url);
            WebResponse wbResponse = wbRequest.GetResponse();
            MemoryStream ms = new MemoryStream();

            if (wbResponse.ContentType.ToLower().Length > 0)
            {
                using (Stream stream = wbResponse.GetResponseStream())
                {
                    Debugger.Log("downloadMusic 2.1  ! url:" + url);
                    byte[] buffer = new byte[1024];
                    int size = 0;
                    while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        downloadTimes++;
                        ms.Write(buffer, 0, size);
                        if (downloadTimes == 1024)
                        {
                            break;
                        }
                    }
                    Debugger.Log("downloadMusic 2.2  !");
                }
                var data = ms.ToArray();

                ms.Read(data, 0, data.Length);

                // Bytes are queued before the flag is set, so when Update sees the flag,
                // IECreateRadioFile already finds data waiting.
                Constant.musicByteSourceQ.Enqueue(data);
                isFromWavFlag = true;
            }
        }
        catch (Exception e)
        {
            isSuccessLoad = false;
            Debugger.Log("downloadMusic error  !error:" + e.ToString());
        }

        if (!isSuccessLoad && failLoadingQuestTimes < 3)
        {
            failLoadingQuestTimes++;
            Debugger.Log("downloadMusic error ! dowanload again  number:" + failLoadingQuestTimes);
            continue;
        }
        break;
        }
        Debugger.Log("downloadMusic end  !");
    }


    /// <summary>
    /// Fetches a chunk of up to musicleng reads on a Task and queues the raw bytes. It does not set
    /// isFromWavFlag, so Update converts them only after another producer sets it.
    /// </summary>
    public async Task downloadMusicTask()
    {
        await Task.Run(() =>
        {
            Debugger.Log("downloadMusic start  !");
            bool isSuccessLoad = true;
            // 下载失败尝试次数
            int failLoadingQuestTimes = 0;
            try
            {
                int downloadTimes = 0;
                WebRequest wbRequest = WebRequest.Create(url);
                WebResponse wbResponse = wbRequest.GetResponse();
                MemoryStream ms = new MemoryStream();

                if (wbResponse.ContentType.ToLower().Length > 0)
                {
                    using (Stream stream = wbResponse.GetResponseStream())
                    {
                        Debugger.Log("downloadMusic 2.1  ! url:" + url);
                        byte[] buffer = new byte[1024];
                        int size = 0;
                        while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            downloadTimes++;
                            Debugger.Log("getAudioSource 2.1.1  !" + downloadTimes);
                            ms.Write(buffer, 0, size);
                            if (downloadTimes == musicleng)
                            {
                                break;
                            }
                        }
                        Debugger.Log("downloadMusic 2.2  !");
                    }
                    var data = ms.ToArray();

                    ms.Read(data, 0, data.Length);
                    Debugger.Log("downloadMusic 2.3  !bytes lenth:" + data.Length);
                    Constant.musicByteSourceQ.Enqueue(data);
                    Debugger.Log("downloadMusic 2.5 ! ");

                }
            }
            catch (Exception e)
            {
                isSuccessLoad = false;
                Debugger.Log("downloadMusic error  !error:" + e.ToString());
            }

            // A failure is logged, and this method makes no second attempt.
            if (!isSuccessLoad && failLoadingQuestTimes < 3)
            {
                failLoadingQuestTimes++;
                Debugger.Log("downloadMusic error ! dowanload again  number:" + failLoadingQuestTimes);
            }
            Debugger.Log("downloadMusic end  !");
        });
    }

    /// <summary>
    /// Waits for the end of the frame and then hands over to playMusic.
    /// </summary>
    private IEnumerator playNextMusic()
    {
        Debugger.Log("playNextMusic  playing -------------------------------- !");
        yield return new WaitForEndOfFrame();

        Debugger.Log("playNextMusic  end -------------------------------- !");
        Debugger.Log("playNextMusic   !Queue :" + Constant.musicSourceQ.Count);
        playMusic();
    }

    /// <summary>
    /// Reads up to musicleng reads from url in a coroutine on the main thread. A failed run starts
    /// a fresh run of itself, which waits for the next end of frame before connecting.
    /// </summary>
    private IEnumerator downloadMusic()
    {
        yield return new WaitForEndOfFrame();

        Debugger.Log("downloadMusic start  !");
        bool isSuccessLoad = true;
        // 下载失败尝试次数
        int failLoadingQuestTimes = 0;
        try
        {
            int downloadTimes = 0;
            WebRequest wbRequest = WebRequest.Create(url);
            WebResponse wbResponse = wbRequest.GetResponse();
            MemoryStream ms = new MemoryStream();

            if (wbResponse.ContentType.ToLower().Length > 0)
            {
                using (Stream stream = wbResponse.GetResponseStream())
                {
                    Debugger.Log("downloadMusic 2.1  !");
                    byte[] buffer = new byte[1024];
                    int size = 0;
                    while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        downloadTimes++;
                        Debugger.Log("getAudioSource 2.1.1  !" + downloadTimes);
                        ms.Write(buffer, 0, size);
                        if (downloadTimes == musicleng)
                        {
                            break;
                        }
                    }
                    Debugger.Log("downloadMusic 2.2  !");
                }
            }
        }
        catch (Exception e)
        {
            isSuccessLoad = false;
            Debugger.Log("downloadMusic error  !error:" + e.ToString());
        }

        if (!isSuccessLoad && failLoadingQuestTimes < 3)
        {
            failLoadingQuestTimes++;
            Debugger.Log("downloadMusic error ! dowanload again  number:" + failLoadingQuestTimes);
            StartCoroutine(downloadMusic());
        }
        Debugger.Log("downloadMusic end  !");
    }

    /// <summary>
    /// Saves up to 512 reads from a fixed stream address to a GUID-named mp3, then plays the next
    /// clip from Constant.musicSourceQ. Exceptions are swallowed, and the path is returned either
    /// way.
    /// </summary>
    private string downloadFile()
    {
        String nwavePath = ConstDef.DownloadTempFilePath + @"\" + Guid.NewGuid().ToString() + ".mp3";
        try
        {
            var request = WebRequest.Create("http://jking.cdnstream1.com/b22139_128mp3");
            int downloadTimes = 0;
            using (Stream stream = request.GetResponse().GetResponseStream())
            using (var fileStream = new FileStream(nwavePath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] buffer = new byte[1024];
                int size = 0;
                while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The check comes before the write, so reads 1 to 512 are written and the
                    // bytes of read 513 are dropped.
                    if (downloadTimes == 512)
                    {
                        break;
                    }
                    downloadTimes++;
                    fileStream.Write(buffer, 0, size);
                }
            }
            //从队列中取出MP3音频并播放
            var musicData = (AudioClip)Constant.musicSourceQ.Dequeue();
            Debugger.Log("playMusic   !music length :" + musicData.length);
            music.clip = musicData;
            Debugger.Log("playMusic Play start !");
            //播放
            music.Play();
        }
        catch (Exception p)
        {
            p.ToString();
        };
        return nwavePath;
    }

    /// <summary>
    /// Downloads up to 512 reads from url and writes the same bytes twice: to a timestamped file
    /// under the temp path and to one in the current directory.
    /// </summary>
    public void downloadFile111()
    {
        Debugger.Log("downloadFile start !");
        StringBuilder textContent = new StringBuilder();
        try
        {
            var request = WebRequest.Create(url);
            WebResponse wbResponse = request.GetResponse();
            MemoryStream ms = new MemoryStream();
            int downloadTimes = 0;
            if (wbResponse.ContentType.ToLower().Length > 0)
            {
                Debugger.Log("downloadFile 1.0  !");
                using (Stream stream = wbResponse.GetResponseStream())
                {
                    Debugger.Log("downloadFile 2.1  !");
                    byte[] buffer = new byte[1024];
                    int size = 0;
                    while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        downloadTimes++;
                        Debugger.Log("downloadFile 2.1.1  !" + downloadTimes);
                        ms.Write(buffer, 0, size);
                        if (downloadTimes == 512)
                        {
                            break;
                        }
                    }
                    Debugger.Log("downloadFile 2.2  !");
                }
                String filePath = ConstDef.DownloadTempFilePath + GetTimeStamp() + ".mp3";
                Debugger.Log("filePaht  !filePaht1:" +filePath);
                using (FileStream file = File.Create(filePath))
                {
                    // After writing, the position sits at the end of the stream, so without
                    // rewinding, CopyTo would copy nothing.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.CopyTo(file);
                }
                // ToArray returns all written bytes whatever the position.
                var data = ms.ToArray();
                ms.Read(data, 0, data.Length);
                String filePath1 = Directory.GetCurrentDirectory()+@"\"+GetTimeStamp()+ ".mp3";
                Debugger.Log("filePaht  !filePaht1:" +filePath1);
                WriteByteToFile(data, filePath1);
            }
        }
        catch (Exception e)
        {
            Debugger.Log("downloadFile   !ex:" + e.ToString());
        }
    }

    private string GetTimeStamp()
    {
        // Milliseconds since the Unix epoch in UTC. For example, 1.5 seconds after the epoch gives
        // "1500".
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
    }

    public bool WriteByteToFile(byte[] pReadByte, String fileName)
    {
        Debugger.Log(" WriteByteToFile  start :"+ getTimeNow());
        FileStream pFileStream = null;
        try
        {
            // OpenOrCreate does not truncate, so writing fewer bytes over a longer existing file
            // leaves its old tail in place. Any exception returns false, and finally closes the
            // stream.
            pFileStream = new FileStream(fileName, FileMode.OpenOrCreate);
            pFileStream.Write(pReadByte, 0, pReadByte.Length);
        }
        catch
        {
            return false;
        }
        finally
        {
            if (pFileStream != null)
                pFileStream.Close();
        }
        Debugger.Log(" WriteByteToFile  end :" + getTimeNow());
        return true;
    }

    public static string getTimeNow()
    {
        DateTime currentTime = new DateTime();
        currentTime = DateTime.Now;
        // Local time formatted with the current culture.
        return currentTime.ToString();
    }



    /// <summary>
    /// Copies a fixed stream to a GUID-named file with no read cap, so it runs until the server
    /// closes the connection. Then it plays the next clip from Constant.musicSourceQ, and
    /// exceptions are swallowed.
    /// </summary>
    private IEnumerator downloadFile1()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            using (Stream stream = WebRequest.Create("http://jking.cdnstream1.com/b22139_128mp3").GetResponse().GetResponseStream())
            using (var fileStream = new FileStream(ConstDef.DownloadTempFilePath  + @"\" + System.Guid.NewGuid() + ".mp3", FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] buffer = new byte[1024];
                int size = 0;
                while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, size);
                }
            }
            //从队列中取出MP3音频并播放
            var musicData = (AudioClip)Constant.musicSourceQ.Dequeue();
            Debugger.Log("playMusic   !music length :" + musicData.length);
            music.clip = musicData;
            Debugger.Log("playMusic Play start !");
            //播放
            music.Play();
        }
        catch (Exception p)
        {
            p.ToString();
        };

    }

    private void openUrlInChrome()
    {
        // Starts an external executable at a fixed path with a fixed page address. Process.Start
        // throws if that file does not exist.
        System.Diagnostics.Process.Start("C:\\Program Files (x86)\\Google\\Chrome\\Application\\chrome.exe",
                                             "https://www.blog.example/someone");
    }

    private void onLoadRadioClick()
    {
        flag = 0;
        url = currRadioUrl;
        string urlLog = flag.ToString() + "|" + url;
        urlLog = url;
        // Unlike the button handler, this also publishes the URL to MathCalc.RadioURL and leaves
        // the volume unchanged.
        MathCalc.RadioURL = urlLog;
        Debugger.Log("onLoadRadioClick start ! url:" + urlLog);
        StartCoroutine(getAudioSource());
    }

    private void onPauseRadioClick()
    {
        flag = 1;
        url = currRadioUrl;
        string urlLog = flag.ToString() + "|" + url;
        Debugger.Log("onPauseRadioClick start ! url:" + urlLog);
        stopMusic();
    }

    private void onContinueRadioClick()
    {
        flag = 2;
        url = currRadioUrl;
        string urlLog = flag.ToString() + "|" + url;
        urlLog = url;
        Debugger.Log("onContinueRadioClick start ! url:" + urlLog);
        continueMusic();
    }

    private void Update()
    {
        // A finished chunk stops the source, which moves playback on to the next queued clip.
        if (!music.isPlaying)
        {
            playMusic();
        }
        // The flag stays set until a conversion succeeds, so a new IECreateRadioFile starts each
        // frame until then. Runs that find the byte queue empty do nothing.
        if (isFromWavFlag)
        {
            StartCoroutine(IECreateRadioFile());
        }

    }

    private IEnumerator IECreateRadioFile()
    {
        Debugger.Log("Constant.musicByteSourceQ.Count:" + Constant.musicByteSourceQ.Count);
        if (Constant.musicByteSourceQ.Count > 0)
        {
            Debugger.Log("isFromWavFlag 1.0 !");
            // The bytes are removed from the queue before loading. If the load fails they are lost
            // and the flag stays set.
            var data = (byte[])Constant.musicByteSourceQ.Dequeue();
            Debugger.Log("isFromWavFlag 1.1 !");
            AudioClip a = null;
            string folderPath = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            DateTime now = DateTime.Now;
            string dateTimeNow = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
            string realPath = folderPath + "/Radio_" + GameStart.CurrentUserId + "_" + dateTimeNow + ".mp3";

            File.WriteAllBytes(realPath, data);
            UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + realPath, AudioType.MPEG);
            yield return musicRequest.SendWebRequest();
            // Once the request has finished, the clip data is in memory, so the temp file can be
            // deleted.
            File.Delete(realPath);
            if (musicRequest.result != UnityWebRequest.Result.Success)
                Debugger.Log(musicRequest.error);
            else
            {
                a = DownloadHandlerAudioClip.GetContent(musicRequest);
                Debugger.Log("isFromWavFlag 1.2 !");
                Constant.musicRadioSourceQ.Enqueue(a);
                Debugger.Log("isFromWavFlag 1. 3");
                isFromWavFlag = false;
                Debugger.Log("isFromWavFlag 1. 4");
                Debugger.Log("Constant.musicRadioSourceQ.Count:" + Constant.musicRadioSourceQ.Count);
            }
        }
    }
    private void continueMusic()
    {
        Debugger.Log("continueMusic start !");
        try
        {
            // Playback never stopped during a pause, so resuming only raises the volume and puts
            // the pitch back to 1.
            music.volume = 2;
            music.pitch = 1;
        }
        catch (Exception ex)
        {
            Debugger.Log("continueMusic  error  ! error:" + ex.ToString());
        }
        Debugger.Log("continueMusic start !");
    }

    private void stopMusic()
    {
        Debugger.Log("stopMusic start !");
        try
        {
            // Only the volume changes. The source keeps playing, so Update still moves on to the
            // next chunks and downloads continue.
            music.volume = 0;
        }
        catch (Exception e)
        {
            Debugger.Log("stopMusic  error  ! error:" + e.ToString());
        }
        Debugger.Log("stopMusic end  !");
    }

    public static void ClickPlayRadioStationBtn(string url )
    {

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        textRadioSwitch.text = "Play Radio";
        // Mutes and resets the toggle. lastRadioUrl is kept, so a later play click on the same
        // station resumes instead of starting a new download.
        music.volume = 0;
        isPlayRadio = true;
    }
}
