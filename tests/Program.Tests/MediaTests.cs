using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using MS;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Media
{
    // The media and AI jobs on the shipped Framework prefab and the shipped panel data, signed in to the game-server
    // stand-in (its settings exported, as .ci/run does): music, radio, a picture's links, the AI chat and its training
    // files. The scene objects a job needs (the PlayerRolesMaster, the local player, a space of the map) are built here as
    // the map and editor scenes hold them. The media viewer, YouTube links, e-books, picture uploads and the AI agent
    // run from the user's own entries in EditorShopMediaDataTests.
    public class MediaTests : IDisposable
    {
        readonly GameObject fw, cam = new GameObject("Main Camera");
        readonly List<GameObject> made = new List<GameObject>();
        readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, username = GameStart.username, gptKey = GameStart.GptKey;
        readonly List<string> files = new List<string>();
        readonly int leftAICalls = LocalData.LeftAICallTimes;
        readonly MSChatGPT chatIns = MSChatGPT.Ins;
        readonly AzureSpeech speechIns = AzureSpeech.Ins;
        readonly AudioSource chatAudio = OpenAIStatic.audioSource;

        public MediaTests()
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
                "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            fw = TestFramework.Load();
            AudioMgr.Ins.GetComponents<AudioSource>()[1].enabled = false;   // click sounds off: their clips are not part of this
            SignIn();
        }

        public void Dispose()
        {
            Object.DestroyImmediate(fw);
            Object.DestroyImmediate(cam);
            foreach (var go in made) Object.DestroyImmediate(go);
            foreach (var f in files) if (File.Exists(f)) File.Delete(f);
            Constant.musicMemoryStreamDict.Clear();
            Constant.musicAudioClipDict.Clear();
            (LocalData.isStopEditSpaceMusic, LocalData.isOtherInterac, LocalData.isCanCtrlUser, LocalData.isSearchVideoSuccessed) = (false, false, true, false);
            (LocalData.currSelectedVideoMat, LocalData.currEnterSpaceObj, LocalData.isCurrSpaceAdministrators) = (null, null, false);
            NetData.currDownloadAudioClip = null;
            MathCalc.RadioURL = null;
            Constant.musicRadioSourceQ.Clear();
            Constant.musicByteSourceQ.Clear();
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, GameStart.GptKey) = (userId, sessionId, username, gptKey);
            (LocalData.LeftAICallTimes, MSChatGPT.Ins, AzureSpeech.Ins, OpenAIStatic.audioSource) = (leftAICalls, chatIns, speechIns, chatAudio);
        }

        // The seeded account's session, as the login reply gives it to GameStart.
        static void SignIn()
        {
            using var http = new HttpClient();
            var reply = JObject.Parse(http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/calrinia/game/login",
                new StringContent("{\"email\":\"player@example.com\",\"password\":\"player-pass\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, GameStart.GptKey) =
                ((string)reply["data"]["id"], (string)reply["data"]["sessionId"], (string)reply["data"]["username"], (string)reply["data"]["chatgptKey"]);
        }

        GameObject Make(string name)
        {
            var go = new GameObject(name);
            made.Add(go);
            return go;
        }

        static T Open<T>(UIType type, params object[] args) where T : UIBase
        {
            UIMgr.Ins.Open2DUI(type, args);
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T ui && ui.IsOpen, 5000));
            EngineLoop.Tick();   // shown: its behaviours have started
            return UIMgr.Ins.GetUI<T>();
        }

        static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

        static string MusicDir => ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username;

        // ---- the editor play list (UIEditorSpace's music toggle opens UIPlayMusic; PlayListContent, PlayItem) ----

        UIPlayMusic OpenPlayList()
        {
            var editor = Open<UIEditorSpace>(UIType.UIEditorSpace);
            editor.toggleMusic.isOn = true;
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIPlayMusic>() is UIPlayMusic p && p.playListContent.playItemsList.Count >= 2));
            return UIMgr.Ins.GetUI<UIPlayMusic>();
        }

        // The music toggle opens the play list with the user's tracks from the music server; choosing a row fetches its
        // track (HttpWebRequest to the music host, through the proxy), saves it in the user's music folder and plays it on
        // the uploaded-music source; next and last move along the list and wrap.
        [Fact]
        public void TheEditorPlayListListsThePlayersTracksAndPlaysTheChosenOne()
        {
            var panel = OpenPlayList();
            var rows = panel.playListContent.playItemsList;
            Assert.Equal(new[] { ("Harbour Morning", "00:10"), ("River Evening", "00:05") }, rows.Select(r => (r.txtMusicName.text, r.txtMusicLength.text)));
            Assert.Equal(new[] { "50001", "50002" }, rows.Select(r => r.musicId));

            rows[0].togglePlay.isOn = true;

            var source = AudioMgr.Ins.sourceUploadedAudio;
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            Assert.Equal(("Harbour Morning", "50001", 0), (panel.textMusicName.text, panel.currPlayingMusicId, panel.currPlayingMusicIndex));
            Assert.InRange(source.clip.length, 9.9f, 10.1f);
            Assert.True(File.Exists(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50001.wav"));
            files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50001.wav");
            files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50002.wav");

            panel.btnPlayNext.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => source.isPlaying && source.clip.length < 6f));
            Assert.Equal(("River Evening", 1), (panel.textMusicName.text, panel.currPlayingMusicIndex));
            panel.btnPlayNext.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => source.isPlaying && source.clip.length > 9f));
            Assert.Equal(0, panel.currPlayingMusicIndex);
            panel.btnPlayLast.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => panel.currPlayingMusicIndex == 1 && source.clip.length < 6f));
        }
        // When a track ends (AudioMgr calls back 1 s after its length) the play mode picks what follows: the mode button
        // steps from ListLoop (the next row, wrapping to the first) to SingleSongLoop (the same row again).
        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 1)]
        public void WhenATrackEndsThePlayModePicksTheNext(int modePresses, int next)
        {
            var panel = OpenPlayList();
            for (int i = 0; i < modePresses; i++) panel.btnPlayMode.onClick.Invoke();
            var rows = panel.playListContent.playItemsList;
            var source = AudioMgr.Ins.sourceUploadedAudio;
            rows[1].togglePlay.isOn = true;
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50002.wav");
            files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50001.wav");

            Assert.True(Frames.TickUntil(() => !source.isPlaying));
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            Assert.Equal(next, panel.currPlayingMusicIndex);
            Assert.Equal(new[] { "50001", "50002" }[next], panel.currPlayingMusicId);
            Assert.Equal(new[] { next == 0, next == 1 }, rows.Select(r => r.togglePlay.isOn));
        }

        // Play/pause pauses the playing track, and while it is paused the track's end does not move the list on; pressed
        // again it plays the same track on from where it was paused.
        [Fact]
        public void PauseHoldsTheTrackUntilPlayIsPressed()
        {
            var panel = OpenPlayList();
            var source = AudioMgr.Ins.sourceUploadedAudio;
            panel.playListContent.playItemsList[1].togglePlay.isOn = true;
            Assert.True(Frames.TickUntil(() => source.isPlaying));
            files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50002.wav");

            EngineLoop.Run(60);
            panel.btnPlayOrPause.onClick.Invoke();
            float paused = source.time;
            EngineLoop.Run(420);   // 7 s: past the track's end timer
            Assert.False(source.isPlaying);
            Assert.Equal(1, panel.currPlayingMusicIndex);

            panel.btnPlayOrPause.onClick.Invoke();
            Assert.True(source.isPlaying);
            Assert.Equal("River Evening", panel.textMusicName.text);
            Assert.True(paused > 0.5f && source.time == paused, $"paused at {paused}, resumed at {source.time}");
        }

        // An MP3 file with an ID3 title and artist, then seconds of silent MPEG-2.5 Layer III frames (72 ms each).
        string Mp3File(string title, string artist, double seconds)
        {
            byte[] Frame(string id, string text)
            {
                byte[] body = new byte[] { 3 }.Concat(Encoding.UTF8.GetBytes(text)).ToArray();
                return Encoding.ASCII.GetBytes(id).Concat(new byte[] { 0, 0, 0, (byte)body.Length, 0, 0 }).Concat(body).ToArray();
            }
            byte[] tags = Frame("TIT2", title).Concat(Frame("TPE1", artist)).ToArray();
            var bytes = new List<byte> { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, (byte)(tags.Length >> 7), (byte)(tags.Length & 0x7F) };
            bytes.AddRange(tags);
            for (int i = 0; i < Math.Ceiling(seconds / 0.072); i++) bytes.AddRange(new byte[] { 0xFF, 0xE3, 0x18, 0xC0 }.Concat(new byte[68]));
            string path = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".mp3");
            File.WriteAllBytes(path, bytes.ToArray());
            files.Add(path);
            return path;
        }

        // Adding a track: the file chosen in the open-file dialog (LocalDialog) is read for its title, artist and length
        // and uploaded to the music server (HttpWebRequest, through the proxy); the list gains the new row. Deleting that
        // row asks the server to delete the track, and the list loses it again.
        [Fact]
        public void AnAddedTrackIsUploadedAndListedAndDeletingItRemovesIt()
        {
            var panel = OpenPlayList();
            var rows = panel.playListContent.playItemsList;
            FileDialogChoice.Set(Mp3File("Harbour Rain", "Ann", 3.1));

            panel.btnAddMusic.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => Tip() == "Upload music completed!"));
            Assert.True(Frames.TickUntil(() => rows.Count == 3));
            Assert.Equal(("Harbour Rain - Ann", "00:3"), (rows[2].txtMusicName.text, rows[2].txtMusicLength.text));
            string added = rows[2].musicId;
            Assert.DoesNotContain(added, new[] { "50001", "50002" });

            var row = rows[2];
            row.btnDelete.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => row == null));
            Assert.Equal(new[] { "50001", "50002" }, panel.playListContent.musicIdList);
            List<MusicModel> listed = null;
            ToolMgr.Ins.GetMusicList(list => listed = list);   // the server's list, as PlayListContent asks for it
            Assert.True(Frames.TickUntil(() => listed != null));
            Assert.Equal(new[] { "50001", "50002" }, listed.Select(m => m.MusicId));
        }

        // A cancelled dialog uploads nothing: the wait hint closes and the list stays as it was.
        [Fact]
        public void ACancelledDialogAddsNoTrack()
        {
            var panel = OpenPlayList();
            FileDialogChoice.Set(null);

            panel.btnAddMusic.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIOperateWaitHint>() is UIOperateWaitHint hint && !hint.IsOpen));
            Frames.TickUntil(() => false, 500);
            Assert.Equal(2, panel.playListContent.playItemsList.Count);
        }
        // The scene's PlayerRolesMaster (asleep: it spawns nothing here).
        PlayerRolesMaster Roles()
        {
            var roles = Make("PlayerRolesMaster").AddComponent<PlayerRolesMaster>();
            roles.enabled = false;
            return roles;
        }

        // ---- space music for visitors (MirrorPlayer.SetSpaceData binds the space's play list; UIPlaySpaceMusic) ----

        // The local player as the map scene holds it: PlayerRolesMaster's local player carrying MirrorPlayer (asleep: its
        // network loop is not part of this), inside the space.
        MirrorPlayer LocalPlayer(string spaceId)
        {
            var roles = Roles();
            var player = Make("Player");
            var mirrorPlayer = player.AddComponent<MirrorPlayer>();
            mirrorPlayer.enabled = false;
            (mirrorPlayer.spaceId, mirrorPlayer.isEnterSpace) = (spaceId, true);
            roles.localPlayer = player.transform;
            return mirrorPlayer;
        }

        // A space of the map as the scene holds it: its template object (SpaceTemplate) under the georeference.
        GameObject Space(string spaceId, TemplateData data)
        {
            var globe = Make("CesiumGeoreference");
            var coordinates = globe.AddComponent<PlayerCoordinates>();
            coordinates.enabled = false;
            coordinates.georeference = globe.AddComponent<CesiumForUnity.CesiumGeoreference>();
            PlayerCoordinates.Ins = coordinates;
            var space = Make("00003-Gallery");
            var template = space.AddComponent<SpaceTemplate>();
            template.spaceId = spaceId;
            template.templateData = data;
            return space;
        }

        // A space made with music gets a play list of its tracks bound to it (CreatePlaylist, SpaceBindPlayList); a visitor's
        // music button asks which track plays there now (and from where), fetches that track of the space and plays it; the
        // space's play list shows its tracks. Pressed again, the music pauses.
        [Fact]
        public void AVisitorHearsTheTrackPlayingInTheSpaceNow()
        {
            var models = new List<MusicModel>
            {
                new MusicModel { MusicId = "50001", MusicName = "Harbour Morning", MusicLength = "00:10", MusicExtensions = "wav" },
                new MusicModel { MusicId = "50002", MusicName = "River Evening", MusicLength = "00:05", MusicExtensions = "wav" },
            };
            var data = new TemplateData { isSupportPlayMusic = true, spaceName = "Harbour Gallery", musicModels = models };
            var (currTemplate, currSpaceId) = (LocalData.currTemplateData, LocalData.currSpaceId);
            (LocalData.currTemplateData, LocalData.currSpaceId) = (data, "020001");
            try
            {
                var owner = LocalPlayer("020001");
                var space = Space("020001", data);
                owner.SetSpaceData(space, data, new NewSpaceData { spaceId = "020001", detail = data });
                Frames.TickUntil(() => false, 1500);   // the play list is made and bound

                LocalData.currEnterSpaceObj = space;
                var music = Open<UIPlaySpaceMusic>(UIType.UIPlaySpaceMusic, "020001");
                var rows = music.spacePlayListContent.GetComponentsInChildren<SpacePlayItem>();
                Assert.True(Frames.TickUntil(() => (rows = music.spacePlayListContent.GetComponentsInChildren<SpacePlayItem>()).Length == 2));
                Assert.Equal(new[] { "Harbour Morning", "River Evening" }, rows.Select(r => r.textMusicName.text));

                music.btnMusicSwitch.onClick.Invoke();

                var source = AudioMgr.Ins.sourceUploadedAudio;
                Assert.True(Frames.TickUntil(() => source.isPlaying));
                Assert.Equal(80000, source.clip.samples);   // the list's first track, 10 s at 8 kHz
                Assert.True(source.time >= 1f, "joined at " + source.time);   // where the space's track is now (bound 1.5 s ago)
                Assert.Equal("Pause Music", music.btnMusicSwitch.GetComponentInChildren<Text>().text);
                files.Add(MusicDir + "/Music_" + GameStart.CurrentUserId + "_50001.wav");

                music.btnMusicSwitch.onClick.Invoke();
                Assert.False(source.isPlaying);
                Assert.Equal("Play Music", music.btnMusicSwitch.GetComponentInChildren<Text>().text);
            }
            finally { (LocalData.currTemplateData, LocalData.currSpaceId) = (currTemplate, currSpaceId); }
        }
        // A space's tracks fetched together (ToolMgr.DownloadSpaceAllMusics, as MirrorPlayer's CmdDownloadSpaceAllMusics asks
        // for them): a track uploaded as Ogg Vorbis (three seconds of a tone, 8 kHz) and bound to the space comes back as a
        // clip of its own length and rate, holding the tone.
        [Fact]
        public void AnOggTrackOfTheSpaceBecomesAClipOfItsOwnLength()
        {
            var tone = new float[3 * 8000];
            for (int i = 0; i < tone.Length; i++) tone[i] = 0.5f * (float)Math.Sin(2 * Math.PI * 440 * i / 8000);
            string server = Environment.GetEnvironmentVariable("PROGRAM_SERVER"), who = $"userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";
            using var http = new HttpClient();
            var form = new MultipartFormDataContent
            {
                { new StringContent(GameStart.CurrentUserId), "\"userId\"" }, { new StringContent(GameStart.SessionId), "\"sessionId\"" },
                { new StringContent("Harbour Tone"), "\"name\"" }, { new StringContent("00:03"), "\"duration\"" },
                { new ByteArrayContent(OggVorbis(tone, 8000)), "\"file\"", "\"harbour-tone.ogg\"" },
            };
            string musicId = (string)JObject.Parse(http.PostAsync(server + "/api/v1/game/music", form).Result.Content.ReadAsStringAsync().Result)["data"]["id"];
            try
            {
                string list = $"{{\"userId\":\"{GameStart.CurrentUserId}\",\"sessionId\":\"{GameStart.SessionId}\",\"name\":\"Tones\",\"playlistMusics\":[{{\"musicId\":\"{musicId}\",\"orderNumber\":1}}]}}";
                string playlistId = (string)JObject.Parse(http.PostAsync(server + "/api/v1/game/music/playlist", new StringContent(list, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result)["data"];
                http.PostAsync($"{server}/api/v1/game/editor/space/playlist?{who}&spaceId=020002&playlistId={playlistId}", null).Result.EnsureSuccessStatusCode();

                Dictionary<string, AudioClip> clips = null;
                ToolMgr.Ins.DownloadSpaceAllMusics(new List<MusicModel> { new MusicModel { MusicId = musicId, MusicName = "Harbour Tone", MusicLength = "00:03", MusicExtensions = "ogg" } },
                    "020002", dict => clips = dict);
                Assert.True(Frames.TickUntil(() => clips != null));
                var clip = clips[musicId];
                Assert.Equal((8000, 1), (clip.frequency, clip.channels));
                Assert.InRange(clip.length, 2.9f, 3f);
                var samples = new float[clip.samples];
                clip.GetData(samples, 0);
                Assert.InRange(samples.Skip(1000).Take(8000).Max(), 0.45f, 0.55f);
            }
            finally { http.PostAsync($"{server}/api/v1/game/music/delete?{who}&id={musicId}", null).Result.EnsureSuccessStatusCode(); }   // the player's list as it was
        }

        // Mono samples as an Ogg Vorbis file.
        static byte[] OggVorbis(float[] samples, int rate)
        {
            var info = OggVorbisEncoder.VorbisInfo.InitVariableBitRate(1, rate, 0.5f);
            var ogg = new OggVorbisEncoder.OggStream(1);
            var output = new MemoryStream();
            void Flush(bool force) { while (ogg.PageOut(out var page, force)) { output.Write(page.Header); output.Write(page.Body); } }
            ogg.PacketIn(OggVorbisEncoder.HeaderPacketBuilder.BuildInfoPacket(info));
            ogg.PacketIn(OggVorbisEncoder.HeaderPacketBuilder.BuildCommentsPacket(new OggVorbisEncoder.Comments()));
            ogg.PacketIn(OggVorbisEncoder.HeaderPacketBuilder.BuildBooksPacket(info));
            Flush(true);
            var state = OggVorbisEncoder.ProcessingState.Create(info);
            state.WriteData(new[] { samples }, samples.Length, 0);
            state.WriteEndOfStream();
            while (!ogg.Finished && state.PacketOut(out var packet)) { ogg.PacketIn(packet); Flush(false); }
            Flush(true);
            return output.ToArray();
        }
        // ---- radio (UIEditorSpace's radio toggle opens UIRadioStationControl; UIPlaySpaceRadio in a space) ----

        // A preset station's button puts its address in the field; loading reads the head of the stream into a clip that
        // plays at once (the station is the stand-in's, reached at the address's path); pause mutes it, continue turns it
        // up again. Loading with no address only tells the user so.
        [Fact]
        public void TheEditorRadioPlaysAPresetStation()
        {
            var editor = Open<UIEditorSpace>(UIType.UIEditorSpace);
            editor.toggleRadioStation.isOn = true;
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIRadioStationControl>() is UIRadioStationControl r && r.IsOpen));
            var radio = UIMgr.Ins.GetUI<UIRadioStationControl>();
            radio.btn_LoadAudioRadio.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => Tip() != null));
            Assert.StartsWith("The radio station URL is empty.", Tip());
            Assert.Null(radio.music.clip);

            radio.defaultRadioUrlsContentObj.GetComponentsInChildren<Button>()[0].onClick.Invoke();
            Assert.Equal("https://sluchaj.link:5443/popradio", radio.inputRadioUrl.text);
            radio.btn_LoadAudioRadio.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => radio.music.clip != null && radio.music.isPlaying));
            Assert.StartsWith("Radio_" + GameStart.CurrentUserId + "_", radio.music.clip.name);
            Assert.Equal("https://sluchaj.link:5443/popradio", MathCalc.RadioURL);
            radio.btn_PauseRadio.onClick.Invoke();
            Assert.Equal(0f, radio.music.volume);
            radio.btn_ContinueRadio.onClick.Invoke();
            Assert.True(radio.music.volume > 0f);
            editor.toggleRadioStation.isOn = false;   // closing pauses it
            Assert.True(Frames.TickUntil(() => radio.music.volume == 0f));
        }
        // Loading another station while the first one's next chunk is decoded and waiting drops that chunk: what plays
        // at once is the new station's head, not the old station's queued clip.
        [Fact]
        public void ANewStationPlaysAtOnceWithoutTheOldStationsQueuedClip()
        {
            var editor = Open<UIEditorSpace>(UIType.UIEditorSpace);
            editor.toggleRadioStation.isOn = true;
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIRadioStationControl>() is UIRadioStationControl r && r.IsOpen));
            var radio = UIMgr.Ins.GetUI<UIRadioStationControl>();
            radio.defaultRadioUrlsContentObj.GetComponentsInChildren<Button>()[0].onClick.Invoke();
            radio.btn_LoadAudioRadio.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => radio.music.isPlaying && Constant.musicRadioSourceQ.Count > 0));
            var first = radio.music.clip;
            var queued = Constant.musicRadioSourceQ.ToArray();

            radio.inputRadioUrl.text = "http://jking.cdnstream1.com/b22139_128mp3";
            radio.btn_LoadAudioRadio.onClick.Invoke();

            Assert.True(Frames.TickUntil(() => radio.music.clip != first && radio.music.isPlaying));
            Assert.DoesNotContain(radio.music.clip, queued);
            editor.toggleRadioStation.isOn = false;
            Assert.True(Frames.TickUntil(() => radio.music.volume == 0f));
        }
        // A live station sends its stream as it plays (here the stand-in's station over and over, a KB every 25 ms, from a
        // server of its own on this machine): while Load reads the head of it, the game's frames go on; then the head plays.
        [Fact]
        public void LoadingALiveStationLetsTheFramesGoOn()
        {
            using var http = new HttpClient();
            byte[] mp3 = http.GetByteArrayAsync("https://sluchaj.link:5443/popradio").Result;
            using var station = new System.Net.HttpListener();
            int port = LocalServer.FreePort();
            station.Prefixes.Add($"http://127.0.0.1:{port}/");
            station.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var context = station.GetContext();
                    (context.Response.ContentType, context.Response.SendChunked) = ("audio/mpeg", true);
                    for (int pos = 0; ; pos = (pos + 1024) % (mp3.Length - 1024))
                    {
                        context.Response.OutputStream.Write(mp3, pos, 1024);
                        System.Threading.Thread.Sleep(25);
                    }
                }
                catch (Exception) { }   // the station closes with the test
            });
            var editor = Open<UIEditorSpace>(UIType.UIEditorSpace);
            editor.toggleRadioStation.isOn = true;
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIRadioStationControl>() is UIRadioStationControl r && r.IsOpen));
            var radio = UIMgr.Ins.GetUI<UIRadioStationControl>();
            radio.inputRadioUrl.text = $"http://127.0.0.1:{port}/live";
            radio.btn_LoadAudioRadio.onClick.Invoke();

            var frame = System.Diagnostics.Stopwatch.StartNew();
            double longest = 0;
            Assert.True(Frames.TickUntil(() =>
            {
                longest = Math.Max(longest, frame.Elapsed.TotalSeconds);
                frame.Restart();
                return radio.music.clip != null && radio.music.isPlaying;
            }));
            Assert.True(longest < 1.5, $"a frame took {longest:0.00} s");
            editor.toggleRadioStation.isOn = false;
            Assert.True(Frames.TickUntil(() => radio.music.volume == 0f));
        }
        // A visitor's radio in a space plays the station saved with the space (the space's record comes from the space
        // server, which the media stand-in does not hold: a local server answers it; the station is the stand-in's): the first press
        // loads and plays it, the next mutes it, the one after turns the same station up again.
        [Fact]
        public void TheSpaceRadioPlaysTheStationSavedWithTheSpace()
        {
            string detail = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"spaceName\":\"Gallery\",\"radioUrl\":\"https://sluchaj.link:5443/popradio\"}"));
            string space = "{\"status\":200,\"message\":\"ok\",\"data\":{\"id\":5,\"spaceId\":\"sp-1\",\"userId\":7,\"templateId\":3,\"name\":\"Gallery\"," +
                "\"posX\":\"0\",\"posY\":\"0\",\"posZ\":\"0\",\"scale\":\"1\",\"rotaY\":\"0\",\"status\":\"1\",\"likes\":\"0\",\"views\":\"0\",\"thumbnail\":\"\"," +
                "\"spaceDeploy\":true,\"spaceInit\":false,\"spaceSeoUrl\":\"gallery\",\"country\":\"FR\",\"address\":\"Paris\",\"audioUrl\":\"\",\"gameType\":0,\"detail\":\"" + detail + "\"}}";
            using var spaces = new LocalServer(space);
            var radio = Open<UIPlaySpaceRadio>(UIType.UIPlaySpaceRadio, "sp-1");
            Assert.True(Frames.TickUntil(() => !string.IsNullOrEmpty(radio.currRadioUrl)));
            Assert.Equal($"/api/v1/game/editor/space?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&spaceId=sp-1", spaces.Requests.Single().Url);
            var label = radio.btnRadioSwitch.GetComponentInChildren<Text>();

            radio.btnRadioSwitch.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => radio.music.clip != null));
            Assert.StartsWith("Radio_", radio.music.clip.name);
            Assert.Equal(("Pause Radio", 1f), (label.text, radio.music.volume));

            radio.btnRadioSwitch.onClick.Invoke();
            Assert.Equal(("Play Radio", 0f), (label.text, radio.music.volume));
            radio.btnRadioSwitch.onClick.Invoke();
            Assert.Equal("Pause Radio", label.text);
            Assert.True(radio.music.volume > 0f);
            Object.DestroyImmediate(radio.gameObject);   // ends the chunk chain before the station closes
        }
        // ---- the AI chat (UIOpenAI, opened by UIMain's AI button; MSChatGPT on the panel) ----

        // In a space whose AI knows a text, the question is embedded, the space's nearest text is found (ai/prompt) and
        // sent with the question to the chat model; the answer is typed out on the panel (and the space's AI use counted).
        [Fact]
        public void TheAIChatAnswersFromTheSpacesKnowledge()
        {
            LocalPlayer("020001");
            LocalData.currEnterSpaceObj = Space("020001", new TemplateData());
            var chat = Open<UIOpenAI>(UIType.UIOpenAI);   // as UIMain's AI button opens it

            chat.inputContent.text = "When does the gallery open?";
            chat.btnSend.onClick.Invoke();

            Assert.Equal("You: When does the gallery open?", chat.speaking.text);
            Assert.True(Frames.TickUntil(() => chat.answer.text == "The Harbour Gallery opens at nine in the morning."));
            Assert.Equal("", chat.inputContent.text);
            chat.btnClear.onClick.Invoke();
            Assert.Equal(("You: ", ""), (chat.speaking.text, chat.answer.text));
        }

        // ---- the AI training files (UIAddCustomImg's training tab) ----

        // The AI training tab of the objects window (UIAddCustomImg, as UIMain opens it) lists the space's training files
        // from ai/docs; its add entry, for the space's owner, takes the file chosen in the dialog, embeds its text and
        // uploads text, vector and name to ai/train, and the new file joins the list with the chosen path; reopened, the list
        // holds it.
        [Fact]
        public void ATrainingFileChosenInTheDialogIsEmbeddedUploadedAndListed()
        {
            string file = Path.Combine(Path.GetTempPath(), "visitor-rules.txt");
            File.WriteAllText(file, "Visitors may take photos without flash.");
            files.Add(file);
            LocalPlayer("020001");
            LocalData.currEnterSpaceObj = Space("020001", new TemplateData());
            LocalData.isCurrSpaceAdministrators = true;
            var window = Open<UIAddCustomImg>(UIType.UIAddCustomImg);
            window.transform.Find("Toggles/AITrainingFiles").GetComponent<Toggle>().isOn = true;   // its tab
            var content = window.UIAITraingFilesContent;
            string[] Listed() => content.GetComponentsInChildren<AIFile>().Where(f => !f.isAddFile).Select(f => f.fileName).ToArray();
            Assert.True(Frames.TickUntil(() => Listed().Contains("gallery-guide.txt")));
            Frames.TickUntil(() => false, 300);   // the whole list is in

            FileDialogChoice.Set(file);
            content.transform.GetChild(0).GetComponent<AIFile>().addFileIcon.GetComponent<Button>().onClick.Invoke();

            AIFile row = null;
            Assert.True(Frames.TickUntil(() => (row = content.fileItemsList.FirstOrDefault(f => f != null && f.fileId == "000" && f.fileName == "visitor-rules.txt")) != null));
            Assert.Equal(file, row.currfilePath);   // the row opens the chosen file when clicked
            UIMgr.Ins.Close(UIType.UIAddCustomImg);
            Assert.True(Frames.TickUntil(() => !window.gameObject.activeSelf));   // faded out and hidden
            Open<UIAddCustomImg>(UIType.UIAddCustomImg);
            Frames.TickUntil(() => false, 500);
            Assert.Equal(new[] { "gallery-guide.txt", "visitor-rules.txt" }, Listed().OrderBy(n => n));
        }

        // ---- a picture's links (ObjUIInfo → UIShowPictDescribeAndUrl → UIUrlRiskWarning) ----

        // A picture's info button shows its description and link and, for a picture on sale, the product from the shop
        // (its owner sees the price and discount to edit). Its link is tried first: one that answers opens the warning,
        // whose confirm opens the link outside the app; one that does not only tells the user so.
        [Theory]
        [InlineData("https://www.youtube.com/watch?v=harbour", true)]
        [InlineData("https://harbour.example/nowhere", false)]
        public void APicturesLinkOpensAfterTheWarning(string link, bool reachable)
        {
            Roles();
            var info = Make("ObjUIInfo").AddComponent<ObjUIInfo>();
            (info.describe, info.url, info.seo, info.fileId) = ("A print of the harbour painting.", link, "", "40001");

            info.OnBtnShowInfoClick();

            var panel = UIMgr.Ins.GetUI<UIShowPictDescribeAndUrl>();
            Assert.True(Frames.TickUntil(() => (panel = UIMgr.Ins.GetUI<UIShowPictDescribeAndUrl>()) != null && panel.IsOpen));
            Assert.Equal(("12.50", "8", "$10"), (panel.inputProductPrice.text, panel.inputDiscount.text, panel.txtDiscountInfoPrice.text));
            Assert.True(panel.btnSave.gameObject.activeSelf);
            Assert.Equal("<color=brown>View: </color>" + link, panel.textUrl.text);
            lock (Application.OpenedUrls) Application.OpenedUrls.Clear();

            panel.btnOpenUrl.onClick.Invoke();

            if (!reachable)
            {
                Assert.True(Frames.TickUntil(() => Tip() == "URL opening failed, please make sure the URL is correct and try again."));
                Assert.True(panel.IsOpen);
                return;
            }
            var warning = UIMgr.Ins.GetUI<UIUrlRiskWarning>();
            Assert.True(Frames.TickUntil(() => (warning = UIMgr.Ins.GetUI<UIUrlRiskWarning>()) != null && warning.IsOpen));
            Assert.False(panel.IsOpen);
            warning.btnConfirm.onClick.Invoke();
            lock (Application.OpenedUrls) Assert.Equal(new[] { link }, Application.OpenedUrls);
            Assert.True(Frames.TickUntil(() => !warning.IsOpen));
        }
    }
}
