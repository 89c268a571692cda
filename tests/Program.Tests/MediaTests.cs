using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using YoutubePlayer;
using Xunit;
using Object = UnityEngine.Object;

namespace Media
{
    // Music, radio and video in a space, on the shipped Framework prefab's managers: UIMgr, AssetMgr (panel prefabs built
    // here are cached by name), ToolMgr, EventMgr and AudioMgr (BGM, click, specific and uploaded sources; the main camera's
    // listener). No local player is in the scene, so the panels' player
    // lock lines (PlayerRolesMaster.Ins.localPlayer) log a NullReferenceException, as Unity would, after their work.
    public class MediaTests : IDisposable
    {
        readonly GameObject fw, cam = new GameObject("Main Camera"), package = new GameObject("Package");
        readonly List<GameObject> made = new List<GameObject>();
        readonly List<string> trackIds = new List<string>();
        LocalServer server;
        static string MusicDir => ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username;

        public MediaTests()
        {
            TestFramework.InitPackage();   // as Startup.InitPackage: AssetMgr preloads through the default package
            package.SetActive(false);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            fw = TestFramework.Load();
            AudioMgr.Ins.GetComponents<AudioSource>()[1].enabled = false;   // click sounds off: their clips are not part of this
        }

        public void Dispose()
        {
            server?.Dispose();
            Object.DestroyImmediate(fw);
            Object.DestroyImmediate(cam);
            Object.DestroyImmediate(package);
            foreach (var go in made) Object.DestroyImmediate(go);
            foreach (var id in trackIds)
            {
                Constant.musicMemoryStreamDict.Remove(id);
                Constant.musicAudioClipDict.Remove(id);
                string file = MusicDir + "/Music_" + GameStart.CurrentUserId + "_" + id + ".wav";
                if (File.Exists(file)) File.Delete(file);
            }
            (LocalData.isStopEditSpaceMusic, LocalData.isOtherInterac, LocalData.isCanCtrlUser, LocalData.isSearchVideoSuccessed) = (false, false, true, false);
            LocalData.currSelectedVideoMat = null;
            NetData.currDownloadAudioClip = null;
            MathCalc.RadioURL = null;
            string radios = ConstDef.DownloadTempFilePath + "/DownloadRadios/" + GameStart.username;
            if (Directory.Exists(radios)) foreach (var f in Directory.GetFiles(radios, "Radio_*")) File.Delete(f);
            Constant.musicRadioSourceQ.Clear();
            Constant.musicByteSourceQ.Clear();
        }

        // ---- scene helpers ----

        // A prefab as the game's package holds it (asleep until instantiated), cached by AssetMgr under its name.
        T Prefab<T>(string name) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            go.transform.SetParent(package.transform);
            go.AddComponent<RectTransform>();
            AssetMgr.Ins.assetObjsDict[name] = go;
            return go.AddComponent<T>();
        }

        T Panel<T>(UILayer layer = UILayer.Main2D) where T : UIBase
        {
            var panel = Prefab<T>(typeof(T).Name);
            panel.Layer = layer;
            return panel;
        }

        static T Child<T>(Component parent, string name) where T : Component => (T)Child(parent, name, typeof(T));
        static Component Child(Component parent, string name, Type type)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            go.AddComponent<RectTransform>();
            return go.AddComponent(type);
        }

        static T Open<T>(UIType type, params object[] args) where T : UIBase
        {
            UIMgr.Ins.Open2DUI(type, args);
            Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() != null, 3000);
            return UIMgr.Ins.GetUI<T>();
        }

        static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

        // ---- audio data ----

        // A 16-bit PCM WAV file: RIFF header, fmt chunk, then the interleaved samples.
        static byte[] Wav(int rate, int channels, params short[] samples)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write("RIFF"u8); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt "u8); w.Write(16);
            w.Write((short)1); w.Write((short)channels); w.Write(rate); w.Write(rate * channels * 2); w.Write((short)(channels * 2)); w.Write((short)16);
            w.Write("data"u8); w.Write(samples.Length * 2);
            foreach (short s in samples) w.Write(s);
            return ms.ToArray();
        }

        // Silent MPEG-2.5 Layer III frames: 8 kHz mono, 72 bytes and 576 samples (72 ms) each.
        static byte[] Mp3(int frames) => Enumerable.Range(0, frames).SelectMany(_ => new byte[] { 0xFF, 0xE3, 0x18, 0xC0 }.Concat(new byte[68])).ToArray();

        static MusicModel Track(string id, string ext) => new MusicModel { MusicId = id, MusicExtensions = ext };

        // A track of the signed-in user whose bytes were already fetched this session (the session's raw-byte cache:
        // the fetch itself is a System.Net request to the fixed music host, which PROGRAM_SERVER does not reach).
        string Cached(string ext, byte[] bytes)
        {
            string id = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            trackIds.Add(id);
            Constant.musicMemoryStreamDict[id] = bytes;
            return id;
        }

        // ---- a space's music (ToolMgr.DownloadSpaceAllMusics, as MirrorPlayer calls it on entering a space) ----

        // Each track becomes an AudioClip: mp3 decoded through NAudio, wav read into its left channel, ogg taken as raw
        // 16-bit PCM into a 10 s clip at 16 kHz. A track whose bytes do not decode is skipped and the rest still load;
        // the callback gets the shared dictionary once per loaded track.
        [Fact]
        public void DownloadSpaceAllMusicsMakesAClipOfEachTrack()
        {
            string mp3 = Cached("mp3", Mp3(10)), wav = Cached("wav", Wav(22050, 2, 16384, -8192, -16384, 8192, 0, 0)),
                broken = Cached("wav", new byte[] { 1, 2, 3 }), ogg = Cached("ogg", new byte[] { 0x00, 0x40, 0x00, 0xC0 });
            var counts = new List<int>();
            try
            {
                ToolMgr.Ins.DownloadSpaceAllMusics(new List<MusicModel> { Track(mp3, "mp3"), Track(wav, "wav"), Track(broken, "wav"), Track(ogg, "ogg") },
                    "space-1", clips => counts.Add(clips.Count));
                EngineLoop.Run(30);

                Assert.Equal(new[] { 1, 2, 3 }, counts);
                var dict = Constant.musicAudioClipDict;
                Assert.False(dict.ContainsKey(broken));
                Assert.Equal((8000, 1, 10 * 576), (dict[mp3].frequency, dict[mp3].channels, dict[mp3].samples));
                Assert.Equal((22050, 1, 3), (dict[wav].frequency, dict[wav].channels, dict[wav].samples));
                var left = new float[3];
                dict[wav].GetData(left, 0);
                Assert.Equal(new[] { 0.5f, -0.5f, 0f }, left);
                Assert.Equal((16000, 160000), (dict[ogg].frequency, dict[ogg].samples));
                var pcm = new float[3];
                dict[ogg].GetData(pcm, 0);
                Assert.Equal(new[] { 0.5f, -0.5f, 0f }, pcm);
            }
            finally { Constant.musicAudioClipDict.Clear(); }
        }

        // ---- the play list (UIPlayMusic, PlayListContent, PlayItem; AudioMgr plays the user's uploaded music) ----

        // The music server lists the user's two tracks (0.5 s and 0.25 s of 8 kHz mono wav) and answers a delete with 200.
        (string A, string B) ServeTracks()
        {
            string a = Cached("wav", Wav(8000, 1, new short[4000])), b = Cached("wav", Wav(8000, 1, new short[2000]));
            string Entry(string id, string name) => $"{{\"musicId\":\"{id}\",\"musicName\":\"{name}\",\"musicLength\":\"00:01\",\"musicExtensions\":\"wav\"}}";
            server = new LocalServer(path => (200, path.EndsWith("/delete") ? "{\"status\":\"200\",\"message\":\"ok\",\"data\":null}"
                : "{\"status\":\"200\",\"message\":\"ok\",\"data\":[" + Entry(a, "Track A") + "," + Entry(b, "Track B") + "]}"));
            return (a, b);
        }

        (UIPlayMusic, string, string) OpenPlayList()
        {
            var (a, b) = ServeTracks();
            var panel = Panel<UIPlayMusic>();
            panel.playListContent = Child<PlayListContent>(panel, "PlayList");
            panel.playListContent.toggleGroup = panel.playListContent.gameObject.AddComponent<ToggleGroup>();
            panel.playListObj = panel.playListContent.gameObject;
            TestFramework.Fill(panel);
            var row = Prefab<PlayItem>("PlayItem");
            row.togglePlay = row.gameObject.AddComponent<Toggle>();
            TestFramework.Fill(row);
            var opened = Open<UIPlayMusic>(UIType.UIPlayMusic);
            Assert.True(Frames.TickUntil(() => opened.playListContent.playItemsList.Count == 2));
            return (opened, a, b);
        }

        // Choosing a row fetches its track (the bytes written to the user's music folder and loaded from there) and plays
        // it on the uploaded-music source; the panel shows it as the playing track.
        [Fact]
        public void ChoosingATrackInThePlayListPlaysIt()
        {
            var (panel, a, _) = OpenPlayList();
            var rows = panel.playListContent.playItemsList;
            Assert.Equal(new[] { "Track A", "Track B" }, rows.Select(r => r.txtMusicName.text));

            rows[0].togglePlay.isOn = true;

            var source = AudioMgr.Ins.sourceUploadedAudio;
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            Assert.Equal(4000, source.clip.samples);
            Assert.True(File.Exists(MusicDir + "/Music_" + GameStart.CurrentUserId + "_" + a + ".wav"));
            Assert.Equal(("Track A", a, 0), (panel.textMusicName.text, panel.currPlayingMusicId, panel.currPlayingMusicIndex));
        }

        // When a track ends (AudioMgr calls back 1 s after its length) the play mode picks what follows: ListLoop the next
        // row, SingleSongLoop the same row again.
        [Theory]
        [InlineData(PlayMode.ListLoop, 1, 2000)]
        [InlineData(PlayMode.SingleSongLoop, 0, 4000)]
        public void WhenATrackEndsThePlayModePicksTheNext(PlayMode mode, int index, int samples)
        {
            var (panel, _, _) = OpenPlayList();
            panel.playMode = mode;
            var rows = panel.playListContent.playItemsList;
            var source = AudioMgr.Ins.sourceUploadedAudio;
            rows[0].togglePlay.isOn = true;
            Assert.True(Frames.TickUntil(() => source.isPlaying));

            Assert.True(Frames.TickUntil(() => !source.isPlaying));
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            Assert.Equal(samples, source.clip.samples);
            Assert.Equal(index, panel.currPlayingMusicIndex);
            Assert.Equal(new[] { index == 0, index == 1 }, rows.Select(r => r.togglePlay.isOn));
        }

        // Back from no choice wraps to the last row; next past the last row wraps to the first.
        [Fact]
        public void PlayLastAndNextWrapAroundTheList()
        {
            var (panel, _, _) = OpenPlayList();
            var source = AudioMgr.Ins.sourceUploadedAudio;

            panel.btnPlayLast.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            Assert.Equal((1, 2000), (panel.currPlayingMusicIndex, source.clip.samples));

            panel.btnPlayNext.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => source.isPlaying && source.clip.samples == 4000));
            Assert.Equal(0, panel.currPlayingMusicIndex);
        }

        // The play/pause button pauses the playing track, and while it is paused the track's end does not move the list
        // on; pressed again it plays the track.
        [Fact]
        public void PauseHoldsTheTrackUntilPlayIsPressed()
        {
            var (panel, _, _) = OpenPlayList();
            var source = AudioMgr.Ins.sourceUploadedAudio;
            panel.playListContent.playItemsList[0].togglePlay.isOn = true;
            Assert.True(Frames.TickUntil(() => source.isPlaying));

            panel.btnPlayOrPause.onClick.Invoke();
            EngineLoop.Run(150);   // 2.5 s: past the track's end timer
            Assert.False(source.isPlaying);
            Assert.Equal(0, panel.currPlayingMusicIndex);

            panel.btnPlayOrPause.onClick.Invoke();
            Assert.True(source.isPlaying);
            Assert.Equal(4000, source.clip.samples);
        }

        // Deleting the playing row asks the server to delete the track, takes the row out of the list and stops the music.
        [Fact]
        public void DeletingThePlayingTrackRemovesItAndStopsTheMusic()
        {
            var (panel, a, b) = OpenPlayList();
            var row = panel.playListContent.playItemsList[0];
            var source = AudioMgr.Ins.sourceUploadedAudio;
            row.togglePlay.isOn = true;
            Assert.True(Frames.TickUntil(() => source.isPlaying));

            row.btnDelete.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => row == null));
            Assert.Contains(("POST", $"/api/v1/game/music/delete?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&id={a}"),
                server.Requests.Select(r => (r.Method, r.Url)));
            Assert.Equal(new[] { b }, panel.playListContent.musicIdList);
            Assert.Equal(new[] { b }, panel.musicModels.Select(m => m.MusicId));
            Assert.False(source.isPlaying);
            Assert.Equal("Music", panel.textMusicName.text);
            Assert.True(LocalData.isStopEditSpaceMusic);
        }

        // ---- background music (UISettings, BGMItem) ----

        // The settings list is built from the music list; the row saved as the user's background music starts playing,
        // looped on the BGM source, and choosing another row plays it and saves that choice.
        [Fact]
        public void TheSavedBackgroundMusicPlaysAndANewChoiceIsSaved()
        {
            string saved = PlayerPrefs.GetString(LocalData.currCustomBGMInfoPre, "");
            var (a, b) = ServeTracks();
            PlayerPrefs.SetString(LocalData.currCustomBGMInfoPre, b + "_wav");
            try
            {
                var settings = Panel<UISettings>();
                settings.bGMListContent = Child<ToggleGroup>(settings, "BGMList").transform;
                TestFramework.Fill(settings);
                var row = Prefab<BGMItem>("BGMItem");
                row.togglePlay = row.gameObject.AddComponent<Toggle>();
                TestFramework.Fill(row);
                var panel = Open<UISettings>(UIType.UISettings);
                var bgm = AudioMgr.Ins.sourceBGM;
                Assert.True(Frames.TickUntil(() => bgm.isPlaying));
                Assert.Equal((2000, true), (bgm.clip.samples, bgm.loop));

                panel.bGMItemsList[0].togglePlay.isOn = true;

                Assert.True(Frames.TickUntil(() => bgm.clip.samples == 4000 && bgm.isPlaying));
                Assert.Equal(a + "_wav", PlayerPrefs.GetString(LocalData.currCustomBGMInfoPre, ""));
            }
            finally { PlayerPrefs.SetString(LocalData.currCustomBGMInfoPre, saved); }
        }

        // ---- the radio (UIRadioStationControl) ----

        UIRadioStationControl OpenRadio()
        {
            Constant.musicRadioSourceQ.Clear();
            Constant.musicByteSourceQ.Clear();
            TestFramework.Fill(Panel<UIRadioStationControl>());
            return Open<UIRadioStationControl>(UIType.UIRadioStationControl);
        }

        // Loading a station reads the head of its stream into a clip that plays at once; while it plays the next chunk is
        // fetched in the background. Pause mutes the stream, continue turns it up again.
        [Fact]
        public void LoadingAStationPlaysItsStream()
        {
            using var station = new StreamServer(_ => ("audio/mpeg", Mp3(4000)));
            var radio = OpenRadio();
            radio.inputRadioUrl.text = $"http://127.0.0.1:{station.Port}/live";
            radio.btn_LoadAudioRadio.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => radio.music.clip != null));
            Assert.StartsWith("Radio_" + GameStart.CurrentUserId + "_", radio.music.clip.name);
            Assert.True(Frames.TickUntil(() => station.Requests.Count >= 2));
            Assert.All(station.Requests, r => Assert.Equal("/live", r.Url));
            Assert.Equal(radio.inputRadioUrl.text, MathCalc.RadioURL);

            radio.btn_PauseRadio.onClick.Invoke();
            Assert.Equal(0f, radio.music.volume);
            radio.btn_ContinueRadio.onClick.Invoke();
            Assert.True(radio.music.volume > 0f);
            Object.DestroyImmediate(radio.gameObject);   // ends the chunk chain before the station closes
        }

        // Loading with no station address only tells the user so.
        [Fact]
        public void LoadingWithoutAStationAddressOnlyShowsATip()
        {
            var radio = OpenRadio();
            radio.btn_LoadAudioRadio.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => Tip() != null));
            Assert.StartsWith("The radio station URL is empty.", Tip());
            EngineLoop.Run(10);
            Assert.Null(radio.music.clip);
        }

        // A visitor's radio in a space plays the station saved with the space: the first press loads and plays it, the
        // next mutes it, the one after turns the same station up again.
        [Fact]
        public void TheSpaceRadioPlaysTheStationSavedWithTheSpace()
        {
            StreamServer station = null;
            string Space() => "{\"status\":200,\"message\":\"ok\",\"data\":{\"id\":5,\"spaceId\":\"sp-1\",\"userId\":7,\"templateId\":3,\"name\":\"Gallery\"," +
                "\"posX\":\"0\",\"posY\":\"0\",\"posZ\":\"0\",\"scale\":\"1\",\"rotaY\":\"0\",\"status\":\"1\",\"likes\":\"0\",\"views\":\"0\",\"thumbnail\":\"\"," +
                "\"spaceDeploy\":true,\"spaceInit\":false,\"spaceSeoUrl\":\"gallery\",\"country\":\"FR\",\"address\":\"Paris\",\"audioUrl\":\"\",\"gameType\":0,\"detail\":\"" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes($"{{\"spaceName\":\"Gallery\",\"radioUrl\":\"http://127.0.0.1:{station.Port}/live\"}}")) + "\"}}";
            using (station = new StreamServer(path => path == "/live" ? ("audio/mpeg", Mp3(4000)) : ("application/json", Encoding.UTF8.GetBytes(Space()))))
            {
                Constant.musicRadioSourceQ.Clear();
                var prefab = Panel<UIPlaySpaceRadio>();
                prefab.btnRadioSwitch = Child<Button>(prefab, "Switch");
                Child<Text>(prefab.btnRadioSwitch, "Label");
                TestFramework.Fill(prefab);
                var radio = Open<UIPlaySpaceRadio>(UIType.UIPlaySpaceRadio, "sp-1");
                Assert.True(Frames.TickUntil(() => !string.IsNullOrEmpty(radio.currRadioUrl)));
                Assert.Equal($"/api/v1/game/editor/space?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&spaceId=sp-1", station.Requests.First().Url);
                var label = radio.btnRadioSwitch.GetComponentInChildren<Text>();

                radio.btnRadioSwitch.onClick.Invoke();
                Assert.True(Frames.TickUntil(() => radio.music.clip != null));
                Assert.StartsWith("Radio_", radio.music.clip.name);
                Assert.Contains(station.Requests, r => r.Url == "/live");
                Assert.Equal(("Pause Radio", 1f), (label.text, radio.music.volume));

                radio.btnRadioSwitch.onClick.Invoke();
                Assert.Equal(("Play Radio", 0f), (label.text, radio.music.volume));
                radio.btnRadioSwitch.onClick.Invoke();
                Assert.Equal("Pause Radio", label.text);
                Assert.True(radio.music.volume > 0f);
                Object.DestroyImmediate(radio.gameObject);
            }
        }

        // ---- video ----

        // A chat video opens in the chat media viewer: its URL goes to the VideoPlayer, which plays it looped into a render
        // texture of the message picture's size, the loading mark showing while it is not playing. A picture shows as it is.
        [Theory]
        [InlineData(FileType.Video)]
        [InlineData(FileType.Picture)]
        public void AChatMediaMessageOpensInTheViewer(FileType type)
        {
            var viewer = Panel<UIPlayChatMediaMessage>();
            viewer.rawImgVideoPlayer = Child<RawImage>(viewer, "Player");
            viewer.rawImgVideoPlayer.gameObject.AddComponent<VideoPlayer>();
            TestFramework.Fill(viewer);
            var message = new GameObject("MediaMessage");
            made.Add(message);
            message.SetActive(false);
            message.AddComponent<Image>();
            var item = message.AddComponent<MediaMessage>();
            item.btnPlayMediaMessage = message.AddComponent<Button>();
            message.SetActive(true);
            var picture = new Texture2D(640, 360);
            item.SetMediaMessageInfo(type, "https://files.example/chat/clip.mp4", picture);

            item.btnPlayMediaMessage.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIPlayChatMediaMessage>() != null));
            var opened = UIMgr.Ins.GetUI<UIPlayChatMediaMessage>();
            var image = opened.rawImgVideoPlayer;
            var video = image.GetComponent<VideoPlayer>();
            if (type == FileType.Picture)
            {
                Assert.Same(picture, image.texture);
                Assert.False(video.isPlaying);
                return;
            }
            Assert.Equal(("https://files.example/chat/clip.mp4", VideoSource.Url, true, true), (video.url, video.source, video.isLooping, video.isPlaying));
            var target = Assert.IsAssignableFrom<RenderTexture>(image.texture);
            Assert.Same(target, video.targetTexture);
            Assert.Equal((640, 360), (target.width, target.height));
            EngineLoop.Tick();
            Assert.False(opened.loadingVideoObj.activeSelf);
            video.Pause();
            EngineLoop.Tick();
            Assert.True(opened.loadingVideoObj.activeSelf);
        }

        // A screen's video opens in the media viewer (as GameMgr opens it) showing the selected screen material, fitted
        // into 1660 x 830: a wide frame by its width unless that makes it too tall, a tall one by its height, a square one
        // in a 760 box; the player is held still while it is open. With no screen material selected only the loading mark shows.
        [Theory]
        [InlineData(1920, 1080, true, 1475, 830)]
        [InlineData(1000, 400, true, 1660, 664)]
        [InlineData(400, 800, true, 415, 830)]
        [InlineData(500, 500, true, 760, 760)]
        [InlineData(1920, 1080, false, 0, 0)]
        public void UIPlayMediaFitsTheVideoIntoTheViewer(int width, int height, bool selected, int w, int h)
        {
            TestFramework.Fill(Panel<UIPlayMedia>());
            var screen = new GameObject("Screen");
            made.Add(screen);
            var frame = new RenderTexture(width, height, 0);
            if (selected) LocalData.currSelectedVideoMat = new Material(Shader.Find("UI/Default")) { mainTexture = frame };

            var viewer = Open<UIPlayMedia>(UIType.UIPlayMedia, screen.AddComponent<VideoPlayer>(), "Video", frame);

            Assert.Equal(!selected, viewer.loadingVideoObj.activeSelf);
            Assert.Equal(!selected, LocalData.isCanCtrlUser);
            if (!selected) return;
            Assert.Same(frame, viewer.rawImgVideo.material.mainTexture);
            Assert.Equal(new Vector2(w, h), viewer.rawImgVideo.GetComponent<RectTransform>().sizeDelta);
        }

        // ---- YouTube links (UISearchYoutubeVideoByUrl with YoutubePlayer's SimpleYoutubeVideo) ----

        static string WatchPage(string format) =>
            "<html><script>var ytInitialPlayerResponse = {\"videoDetails\":{\"videoId\":\"abc\"},\"streamingData\":{\"formats\":[" + format + "]}};</script></html>";

        UISearchYoutubeVideoByUrl SearchYoutube(string link)
        {
            var panel = Panel<UISearchYoutubeVideoByUrl>();
            panel.rawImgYoutubeVideo = Child<RawImage>(panel, "Preview");
            var video = panel.rawImgYoutubeVideo.gameObject.AddComponent<VideoPlayer>();
            panel.rawImgYoutubeVideo.gameObject.AddComponent<SimpleYoutubeVideo>();
            panel.videoRenderTexture = video.targetTexture = new RenderTexture(1280, 720, 0);
            video.renderMode = VideoRenderMode.RenderTexture;
            panel.spriteYoutubeLogo = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            TestFramework.Fill(panel);
            var opened = Open<UISearchYoutubeVideoByUrl>(UIType.UISearchYoutubeVideoByUrl);
            opened.inputYoutubeUrl.text = link;
            opened.btnSearch.onClick.Invoke();
            return opened;
        }

        // Searching a watch link fetches its page, hands the page's stream URL to the VideoPlayer and plays it in the
        // preview; a second later its first frame becomes a 120-wide thumbnail.
        [Fact]
        public void SearchingAYoutubeLinkPlaysItsStreamAndTakesAThumbnail()
        {
            using var page = new LocalServer(path => path == "/watch" ? (200, WatchPage("{\"itag\":18,\"url\":\"https://media.example/videoplayback?id=abc\"}")) : (404, ""));
            var panel = SearchYoutube("https://www.youtube.com/watch?v=abc");
            var video = panel.rawImgYoutubeVideo.GetComponent<VideoPlayer>();

            Assert.True(Frames.TickUntil(() => video.isPlaying));
            Assert.Equal("/watch?v=abc", Assert.Single(page.Requests).Url);
            Assert.Equal("https://media.example/videoplayback?id=abc", video.url);
            Assert.True(LocalData.isSearchVideoSuccessed);
            Assert.Same(panel.videoRenderTexture, panel.rawImgYoutubeVideo.texture);
            Assert.True(Frames.TickUntil(() => Tip() == "Successfully searched for YouTube video!"));
            Assert.True(Frames.TickUntil(() => panel.imgTest.sprite != null));
            Assert.Equal((120, 67), (panel.imgTest.sprite.texture.width, panel.imgTest.sprite.texture.height));
        }

        // A page whose stream is ciphered (no direct URL) finds nothing, and saving is then refused.
        [Fact]
        public void SavingIsRefusedWhenTheSearchFoundNoStream()
        {
            using var page = new LocalServer(_ => (200, WatchPage("{\"itag\":18,\"signatureCipher\":\"s=xyz&url=https%3A%2F%2Fmedia.example%2Fv\"}")));
            var panel = SearchYoutube("https://www.youtube.com/watch?v=abc");
            Assert.True(Frames.TickUntil(() => page.Requests.Count == 1));
            Frames.TickUntil(() => false, 300);

            panel.btnSave.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => Tip() == "You haven't found the YouTube video yet, so you can't upload it."));
            Assert.False(LocalData.isSearchVideoSuccessed);
            Assert.False(panel.rawImgYoutubeVideo.GetComponent<VideoPlayer>().isPlaying);
        }
    }

    // A radio station (and the space server naming it) on a free loopback port: answer(path) gives the content type and
    // the bytes; a player stops reading a stream after its chunk.
    sealed class StreamServer : LocalServer
    {
        public StreamServer(Func<string, (string Type, byte[] Body)> answer)
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    Requests.Enqueue((context.Request.HttpMethod, context.Request.Url.PathAndQuery, ""));
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            var (type, body) = answer(context.Request.Url.AbsolutePath);
                            context.Response.ContentType = type;
                            context.Response.ContentLength64 = body.Length;
                            await context.Response.OutputStream.WriteAsync(body);
                            context.Response.Close();
                        }
                        catch { context.Response.Abort(); }
                    });
                }
            });
        }
    }
}
