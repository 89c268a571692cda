using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirror;
using MS;
using Newtonsoft.Json;
using Photon.Realtime;
using Photon.Voice.Unity.UtilityScripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Multiplayer runs in host mode (Mirror's weaver is not rebuilt, so a second process cannot join): the map scene's
// PlayerMapsMgr starts the host, and the jobs run from the scene's objects and the shipped panels (MapHost below).
public class NetworkTests
{
    // ---- joining the map: the host, the local player, its link and skin ----

    // PlayerMapsMgr.IEStartupGame gives ChatAuthenticator "name_skin_time" and starts the host; the host's client
    // authenticates, the server spawns the shipped player prefab for it and names it from authenticationData, and
    // OnStartLocalPlayer runs on it.
    [Fact]
    public void EnteringTheMapStartsTheHostAndSpawnsTheNamedLocalPlayer()
    {
        using var map = new MapHost();
        NetworkConnectionToClient host = NetworkServer.localConnection;
        Assert.True(NetworkServer.activeHost && host.isAuthenticated && MyNetworkManager.Ins.isClientConnected);
        string name = (string)host.authenticationData;
        Assert.StartsWith("Player One_DefaultAvatar_Male_", name);
        Assert.Contains(name, ChatAuthenticator.playerNamesAndSkinCodes);
        MirrorPlayer player = map.Player;
        Assert.Same(host.identity.gameObject, player.gameObject);
        Assert.NotSame(MyNetworkManager.Ins.playerPrefab, player.gameObject);
        Assert.True(player.isLocalPlayer && player.isServer);
        Assert.Same(player.transform, PlayerRolesMaster.Ins.localPlayer);   // OnStartLocalPlayer ran
        Assert.Equal("Player One", player.playerNameTf.GetComponentInChildren<TextMesh>(true).text);
    }

    // OnStartLocalPlayer sends AddNewPlayerLink("<userId;skin>;netId"): the link joins playerList (whose callback loads
    // the avatar), the name stays; the loaded avatar calls ChangeSkin with the same link, which goes into avatarSkin.
    [Fact]
    public void TheLocalPlayersLinkIsListedAndItsSkinSetWhileItsNameStays()
    {
        using var map = new MapHost();
        MirrorPlayer player = map.Player;
        string link = GameStart.AvatarSkin + ";" + player.netId;
        Assert.Equal("10001;DefaultAvatar_Male;" + player.netId, link);
        Assert.Equal(new[] { link }, player.playerList);
        Assert.Equal(NetworkServer.localConnection.authenticationData, player.playerNameAndSkinCode);
        Assert.Equal(link, player.avatarSkin);
        Assert.NotNull(player.currentRunPlayer);   // the avatar the list's callback loaded
    }

    // The other skins of the login panel's avatar choice load as the running avatar the same way (their skinned mesh on
    // layer 8).
    [Theory]
    [InlineData("ManInT-Shirt_Male")]
    [InlineData("AthleticGirl_Female")]
    public void EachChosenSkinLoadsAsTheRunningAvatar(string skin)
    {
        using var map = new MapHost();
        var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(skin);
        EngineLoop.RunUntil(() => handle.IsDone, 10);
        typeof(MirrorPlayer).GetMethod("LoadAssetCallBack", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(map.Player, new[] { handle.AssetObject });
        Assert.Equal(8, map.Player.currentRunPlayer.GetComponentInChildren<SkinnedMeshRenderer>(true).gameObject.layer);
    }

    // OnStartLocalPlayer marks the player as the local one (isLocal), so its Start registers it as PlayersInScene.mine.
    [Fact]
    public void TheLocalPlayerIsMarkedLocalAndRegisteredAsMine()
    {
        using var map = new MapHost();
        Assert.True(map.Player.isLocal);
        Assert.Same(map.Player, PlayersInScene.mine);
    }

    // ChatAuthenticator refuses an empty name or one a player already holds (200): the host's own client is dropped at
    // once, the server drops its connection a second later; the names held stay as they were.
    [Theory]
    [InlineData("")]
    [InlineData("Ann_Skin2_2024")]
    public void AnEmptyOrTakenNameIsRefusedAndTheHostsClientDropped(string name)
    {
        var managerObject = new GameObject("NetworkManager");
        var manager = managerObject.AddComponent<MyNetworkManager>();
        manager.authenticator = managerObject.AddComponent<ChatAuthenticator>();
        ChatAuthenticator.playerNamesAndSkinCodes.Add("Ann_Skin2_2024");   // a player who holds that name
        try
        {
            ChatAuthenticator.Ins.SetPlayerNameAndSkinCode(name);
            manager.StartHost();
            NetworkConnectionToClient host = NetworkServer.localConnection;
            Assert.True(Frames.TickUntil(() => !NetworkClient.active));
            Assert.False(host.isAuthenticated || manager.isClientConnected);
            Assert.Null(host.authenticationData);
            Assert.True(Frames.TickUntil(() => NetworkServer.connections.Count == 0));
            Assert.Equal(new[] { "Ann_Skin2_2024" }, ChatAuthenticator.playerNamesAndSkinCodes);
        }
        finally
        {
            manager.StopHost();
            NetworkClient.Shutdown();
            Object.DestroyImmediate(managerObject);
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            Transport.active = null;
        }
    }

    // When the map goes, PlayerMapsMgr.OnDisable stops the host: MyNetworkManager.OnServerDisconnect frees the player's
    // name and MyNetworkServer tells the space server (the stand-in) that the signed-in player left.
    [Fact]
    public void StoppingTheHostFreesTheNameAndReportsTheLeave()
    {
        using var map = new MapHost();
        var log = new List<string>();
        Application.LogCallback listen = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += listen;
        try
        {
            MyNetworkManager.Ins.StopHost();
            Assert.Empty(ChatAuthenticator.playerNamesAndSkinCodes);
            Assert.Contains($"(Server) PlayerLeftSpace:https://www.game-space.example/api/v1/game/editor/space/left?userId=10001&sessionId={GameStart.SessionId}", log);
            Assert.True(Frames.TickUntil(() => log.Contains("(Server) Player left space success!")));
        }
        finally
        {
            Application.logMessageReceived -= listen;
        }
    }

    // Leaving the poker table or the space editor loads the map again (SceneMgr.LoadScene("PlayerMaps")): that load's own
    // network manager and authenticator host again, the host's client authenticates and a new local player spawns.
    [Fact]
    public void LoadingTheMapAgainHostsAgainAndSpawnsTheLocalPlayer()
    {
        using var map = new MapHost();
        var first = map.Player.netIdentity;

        SceneMgr.Ins.LoadScene("PlayerMaps");

        Assert.True(Frames.TickUntil(() => NetworkServer.localConnection?.identity is NetworkIdentity player && !ReferenceEquals(player, first), 30000));
        NetworkConnectionToClient host = NetworkServer.localConnection;
        Assert.True(NetworkServer.activeHost && host.isAuthenticated);
        Assert.StartsWith("Player One_DefaultAvatar_Male_", (string)host.authenticationData);   // ChatAuthenticator accepted the name again
        Assert.Same(host.identity.transform, PlayerRolesMaster.Ins.localPlayer);   // OnStartLocalPlayer ran
    }

    // ---- chat, emoji, dance, voice, lottery ----

    // A message typed into UIChat and sent goes up as SendChatMessage's command and comes back as its RPC: the history
    // shows it under the player's name (rich text defused), a ChatMessageItem joins the container, the input is emptied
    // and, the window being folded, UIMain's reminder counts it; opening the window (UIMain's chat button) clears it.
    [Fact]
    public void AChatMessageReachesTheHistoryAnItemAndTheReminder()
    {
        using var map = new MapHost();
        UIChat chat = UIMgr.Ins.GetUI<UIChat>();
        UIMain main = UIMgr.Ins.GetUI<UIMain>();
        chat.chatMessage.text = "hello <b>all</b>";
        chat.btnSendMessage.onClick.Invoke();

        Assert.Equal("", chat.chatMessage.text);
        Assert.True(Frames.TickUntil(() => chat.container.GetComponentInChildren<ChatMessageItem>() != null));
        string shown = "<color=cyan>Player One:</color> hello <\u200Bb>all<\u200B/b>";
        Assert.Equal(shown + "\n", chat.chatHistory.text);
        Assert.Equal(shown, chat.container.GetComponentInChildren<ChatMessageItem>().txtMessageBottom.text);
        Assert.True(Frames.TickUntil(() => main.imgMessageReminder.gameObject.activeSelf));   // two frames after the history
        Assert.Equal("1", main.imgMessageReminder.GetComponentInChildren<Text>().text);

        main.btnChat.onClick.Invoke();
        Assert.False(main.imgMessageReminder.gameObject.activeSelf);
    }

    // Mirror's chat window (ChatWin) names a message by its sender: a client's first message, which reaches the server
    // as CmdSend from that client's connection, shows under the name the client authenticated with ("name_skin_time").
    [Fact]
    public void AChatWinMessageShowsUnderItsSendersName()
    {
        var window = new GameObject("ChatWin");
        window.SetActive(false);
        var chat = window.AddComponent<ChatWin>();
        var history = new GameObject("chatHistory").AddComponent<Text>();
        foreach (var (field, value) in new (string, Component)[] { ("chatHistory", history),
            ("scrollbar", new GameObject("scrollbar").AddComponent<Scrollbar>()),
            ("chatMessage", new GameObject("chatMessage").AddComponent<InputField>()),
            ("sendButton", new GameObject("sendButton").AddComponent<Button>()) })
        {
            typeof(ChatWin).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chat, value);
            value.transform.SetParent(window.transform);
        }
        window.SetActive(true);
        var client = new NetworkConnectionToClient(7) { authenticationData = "Ann_AthleticGirl_Female_2024" };
        try
        {
            typeof(ChatWin).GetMethod("CmdSend", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chat, new object[] { "hi", client });
            Assert.Equal("<color=blue>Ann:</color> hi\n", history.text);
        }
        finally
        {
            ChatWin.connNames.Clear();
            Object.DestroyImmediate(window);
        }
    }

    // GameMgr reads the emoji names from Resources/emoji.txt; UIChat makes an EmojiItem per emoji sprite; the emoji
    // button opens the picker and an item writes its text into the message and closes the picker.
    [Fact]
    public void AnEmojiFromThePickerGoesIntoTheMessage()
    {
        using var game = new MapHost(enterMap: false);
        Assert.Equal("Smile", GameMgr.Ins.emojiConfigDict["smile"]);
        UIMgr.Ins.Open2DUI(UIType.UIChat);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIChat>() != null && UIMgr.Ins.GetUI<UIChat>().emojiItemsDict.Count == GameMgr.Ins.emojiSpritesList.Count));
        UIChat chat = UIMgr.Ins.GetUI<UIChat>();
        chat.btnSendEmoji.onClick.Invoke();
        Assert.True(chat.emojiWinObj.activeSelf);

        chat.emojiItemsDict["smile"].GetComponent<EmojiItem>().btnEmoji.onClick.Invoke();
        Assert.Equal("Smile", chat.chatMessage.text);
        Assert.False(chat.emojiWinObj.activeSelf);
    }

    // Dropped above the saved place, the player hovers there in fly mode; once landed, walking mode lets it fall onto
    // the map's ground, where it stands, and it opens the dance list from UIMain; a dance toggled on plays through
    // NetPlayerControl.PlayDanceAnim (the player's animation state and dance sync vars, control locked); closing the
    // list stops it and gives control back.
    [Fact]
    public void ADanceFromTheListPlaysAndClosingTheListStopsIt()
    {
        foreach (string key in new[] { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre })
            PlayerPrefs.SetString(key, "");   // a first start: the account's saved place
        using var map = new MapHost();
        MirrorPlayer player = map.Player;
        NetPlayerControl control = player.GetComponent<NetPlayerControl>();
        var tile = GameObject.Find("Tile").GetComponent<Collider>();
        Assert.True(player.capsuleCollider.bounds.min.y > tile.bounds.max.y + 50f);   // 100 m over the ground
        bool Standing() => control.m_isGrounded   // on the ground layer: the tile, or the floor of the space there
            && Physics.Raycast(player.capsuleCollider.bounds.center, Vector3.down, out RaycastHit under, 2f, 1 << 3)
            && Mathf.Abs(under.point.y - player.capsuleCollider.bounds.min.y) < 0.01f;
        Assert.True(Frames.TickUntil(() => !(UIMgr.Ins.GetUI<UILoading>() is UILoading l && l.IsOpen) && player.GetComponent<DroneMovement>().enabled));
        player.SwitchToWalkMode();
        Assert.True(EngineLoop.RunUntil(Standing, 600));
        UIMgr.Ins.GetUI<UIMain>().btnPlayDanceAnim.onClick.Invoke();
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null));
        UIPlayDanceAnim dances = UIMgr.Ins.GetUI<UIPlayDanceAnim>();

        dances.danceListContentObj.transform.Find("SambaDancing").GetComponent<Toggle>().isOn = true;
        Assert.Equal("Samba Dancing", player.playerAnimState);
        Assert.True(player.isPlayDanceAnim && LocalData.isPlayDanceAnim && !player.isCanCtrlUser);
        Assert.Equal("Samba Dancing", dances.lastDanceAnimName);

        dances.btnClose.onClick.Invoke();
        EngineLoop.Run(60);
        Assert.Equal("", player.playerAnimState);
        Assert.False(player.isPlayDanceAnim || LocalData.isPlayDanceAnim);
        Assert.True(player.isCanCtrlUser);
    }

    // A space with voice meetings opens UIVoiceConference with its id (MirrorPlayer entering it); the panel's switch
    // asks the scene's ConnectAndJoin to join that room. The Photon cloud is not reachable here: the client goes busy,
    // then back to Disconnected, and the switch offers to connect again.
    [Fact]
    public void TheVoiceSwitchAsksConnectAndJoinForTheSpacesRoom()
    {
        using var map = new MapHost();
        UIMgr.Ins.Open2DUI(UIType.UIVoiceConference, "020001");
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIVoiceConference>() != null));
        UIVoiceConference voice = UIMgr.Ins.GetUI<UIVoiceConference>();
        Text switchText = voice.btnVoiceSwitch.GetComponentInChildren<Text>();

        voice.btnVoiceSwitch.onClick.Invoke();
        Assert.Equal("020001", ConnectAndJoin.Ins.RoomName);
        Assert.Equal(ClientState.ConnectingToNameServer, ConnectAndJoin.Ins.voiceConnection.ClientState);
        Assert.Equal(("Voice Busy", false), (switchText.text, voice.btnVoiceSwitch.interactable));

        EngineLoop.Tick();
        Assert.Equal("Voice: Disconnected", voice.textVoiceState.text);
        Assert.Equal(("Voice Connect", true), (switchText.text, voice.btnVoiceSwitch.interactable));
    }

    // MyNetworkServer's timer (MaxDetectLotteryTime of config.txt, 30 s) asks the space server for a lottery winner
    // (ToolMgr.DetectLottery, /editor/space/lottery); the stand-in draws the winner of the draw waiting (this test's own)
    // among the players in the game (signed in, not left: this one among them), and RpcSetLotteryData keeps the winner's
    // name and opens UILottery.
    [Fact]
    public void TheServersLotteryCheckAnnouncesTheWinner()
    {
        using var map = new MapHost();
        NetData.winningLotteryPlayerName = null;
        using (var http = new System.Net.Http.HttpClient())
            http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/test/flags/lottery", new System.Net.Http.StringContent("1")).Wait();
        for (int second = 0; second <= 30; second++) EngineLoop.Tick(1f);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UILottery>() != null));
        Assert.False(string.IsNullOrEmpty(NetData.winningLotteryPlayerName));
    }

    // ---- MirrorPlayer sync vars ----

    // The 21 sync vars of MirrorPlayer in the order of their dirty bits (bit i = 1 << i), each with a value other than
    // its default.
    static readonly (string name, object value)[] SyncState =
    {
        ("playerNameAndSkinCode", "Ann_Skin2_2024"), ("playerAnimState", "Dance"), ("playerSitPos", new Vector3(1, 2, 3)),
        ("avatarSkin", "https://cdn.example/ann.glb;Skin2;4242"), ("serverUserId", "u-7"), ("serverSessionId", "s-9"),
        ("isEnterSpace", true), ("isCanDoubleClick", false), ("isRotateAroundPlayer", false), ("isOtherInterac", true),
        ("isCanCtrlUser", false), ("currPlayerState", "Fly"), ("isLoading", false), ("isStartDetectPlayerPos", true),
        ("isCanSwitchPlayerState", false), ("isEndDragSpace", true), ("isPlayDanceAnim", true), ("isSitDown", true),
        ("playerCurrState", "DriveDragon"), ("spaceId", "space-5"), ("currSpacePos", new Vector3(-4, 5.5f, 6)),
    };

    // The initial state (forceAll) written by one player and read by another carries every sync var, and the
    // receiver's hooks run: the name tag shows the name, the dragon form is shown with the tag moved onto it.
    [Fact]
    public void TheFullStateCarriesEverySyncVarIntoAnotherPlayerAndRunsItsHooks()
    {
        MirrorPlayer sender = NewPlayer(), receiver = NewPlayer();
        try
        {
            foreach (var (name, value) in SyncState) Set(sender, name, value);
            Assert.Equal((1UL << SyncState.Length) - 1, sender.syncVarDirtyBits);

            var writer = new NetworkWriter();
            sender.SerializeSyncVars(writer, true);
            var reader = new NetworkReader(writer.ToArray());
            receiver.DeserializeSyncVars(reader, true);

            Assert.Equal(0, reader.Remaining);
            foreach (var (name, value) in SyncState) Assert.True(Equals(value, Get(receiver, name)), name);
            Assert.Equal("Ann", receiver.playerNameTf.GetComponentInChildren<TextMesh>(true).text);
            Transform dragon = receiver.transform.Find("DriveDragon");
            Assert.True(dragon.gameObject.activeSelf);
            Assert.False(receiver.transform.Find("PlayerFly").gameObject.activeSelf);
            Assert.Same(dragon, receiver.playerNameTf.parent);
        }
        finally
        {
            Object.DestroyImmediate(sender.gameObject);
            Object.DestroyImmediate(receiver.gameObject);
        }
    }

    // Each NetworkX setter marks its own dirty bit only, and a delta (forceAll false) carries the mask and just the fields
    // it names: applied one after the other to a second player, each delta changes exactly one more field. A delta with
    // every bit set reads back whole.
    [Fact]
    public void EachSetterMarksItsOwnDirtyBitAndADeltaCarriesOnlyTheDirtyFields()
    {
        MirrorPlayer sender = NewPlayer(), receiver = NewPlayer(), untouched = NewPlayer(), all = NewPlayer(), allReceiver = NewPlayer();
        try
        {
            for (int i = 0; i < SyncState.Length; i++)
            {
                sender.ClearAllDirtyBits();
                Set(sender, SyncState[i].name, SyncState[i].value);
                Assert.True(sender.syncVarDirtyBits == 1UL << i, $"{SyncState[i].name} set bits {sender.syncVarDirtyBits}");
                Delta(sender, receiver);
                for (int j = 0; j < SyncState.Length; j++)
                {
                    object expected = j <= i ? SyncState[j].value : Get(untouched, SyncState[j].name);
                    Assert.True(Equals(expected, Get(receiver, SyncState[j].name)), $"{SyncState[j].name} after the delta of {SyncState[i].name}");
                }
            }

            foreach (var (name, value) in SyncState) Set(all, name, value);
            Delta(all, allReceiver);
            foreach (var (name, value) in SyncState) Assert.True(Equals(value, Get(allReceiver, name)), name);
        }
        finally
        {
            foreach (MirrorPlayer p in new[] { sender, receiver, untouched, all, allReceiver }) Object.DestroyImmediate(p.gameObject);
        }
    }

    static void Delta(MirrorPlayer from, MirrorPlayer to)
    {
        var writer = new NetworkWriter();
        from.SerializeSyncVars(writer, false);
        var reader = new NetworkReader(writer.ToArray());
        to.DeserializeSyncVars(reader, false);
        Assert.Equal(0, reader.Remaining);
    }

    static void Set(MirrorPlayer player, string name, object value) => typeof(MirrorPlayer).GetProperty("Network" + name).SetValue(player, value);
    static object Get(MirrorPlayer player, string name) => typeof(MirrorPlayer).GetField(name).GetValue(player);

    // The shipped player prefab as MyNetworkManager spawns it (here outside a network session).
    static MirrorPlayer NewPlayer()
    {
        TestFramework.InitPackage();
        var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>("MirrorPlayer");
        EngineLoop.RunUntil(() => handle.IsDone, 10);
        return Object.Instantiate((GameObject)handle.AssetObject).GetComponent<MirrorPlayer>();
    }

    // ---- messages ----

    // RpcCreateSpaceAllObjs sends a whole space as TemplateData through GeneratedNetworkCode's writers and readers: nested
    // lists (a list of lists, null elements), enums, a byte array, a missing position, both treasure configurations. It
    // comes back as it was sent; so do PlayerGameController's BattlePlayerData and a missing TemplateData.
    [Fact]
    public void TemplateDataAndBattlePlayerDataComeBackAsSent()
    {
        var chair = new SpaceObjData { fileID = "f-1", fileName = "chair.glb", fileSize = 5_000_000_000, objectType = "Furniture", spaceObjID = "o-1", spaceObjName = "Chair", scale = 1.5f, posData = new Pos { posX = 1, posY = 2, posZ = 3 }, rotaData = null };
        var template = new TemplateData
        {
            ownerName = "Ann", templateID = "t-9", templateName = "Gallery", isSupportPlayMusic = true, isSupportTicket = true, gameType = -3,
            radioUrl = "https://radio.example/live", spaceName = "Ann's gallery", description = "描述", spaceColorHtml = "#FF8800", spaceBaseMaterialName = "Marble",
            musicModels = { new MusicModel(), null },
            art = { new ArtData { artID = "a-1", artName = "Sun", artType = ArtType.ArtNFTPict, imgURL = "https://img.example/sun.png", scale = 2, productPrice = "9.90", rotaData = new Rota { rotaY = 90 } } },
            picture = { new PictureData { pictureID = "p-1", objectType = ObjectType.Picture, describe = "photo", seo = "seo" } },
            spaceObj = { chair, null },
            spaceObjDataList_AB = { new List<SpaceObjData> { chair }, new List<SpaceObjData>(), null },
            threeDLibrary = { new ThreeDLibraryData { fileID = "3d-1", fileSize = "1024", url = "https://cdn.example/3d.glb" } },
            resume = { new ResumeData { fileID = "r-1", fileOriginalPath = "C:/cv.pdf", fileSize = "77" } },
            SpaceLight = { new SpaceLightData { spaceLightID = "l-1", lightRange = 10, spotAngle = 30, lightColorHtml = "#FFFFFF", intensity = 0.5f } },
            SpaceAIRole = { new AIRoleObjData { spaceObjID = "ai-1", scale = 1, aiAgentName = "Guide" } },
            customImg = { new CustomImgData { customImgID = "c-1", customImgBytes = new byte[] { 0, 1, 2, 255 }, objectType = ObjectType.Stuff, url = "u" } },
            Text = { new TextData { textName = "title", textContent = "Hello", artType = ArtType.Text } },
            floor = { new FloorData { floorName = "Ground", mapsName = "Map1", scale = 3 } },
            RemoveTileCalcPara = 0.25f, SurfaceImageID = "img-7",
            normalSpaceConfig = new SpaceSpawnTreasureConfiguration { repeateSpawn = false, repeateSpawnTime = 3, treasureSpawnRatio = 4, zeroTreasureTime = 500, treasureSpawnRatio_Min = 1, treasureSpawnRatio_Max = 9, chestRatio = 2 },
            partySpaceConfig = null,
            eBookData = { new EBookObjData { fileID = "e-1", fileSize = 12, allUrl = "https://book.example/all", EBookType = EBookType.EPPT } },
        };
        Assert.Equal(JsonConvert.SerializeObject(template), JsonConvert.SerializeObject(RoundTrip(template)));
        var stats = new BattlePlayerData { playerId = "u-7", playerName = "Ann", skin = "Skin2", killCount = 5, deathCount = 2, assistCount = 300 };
        Assert.Equal(JsonConvert.SerializeObject(stats), JsonConvert.SerializeObject(RoundTrip(stats)));
        Assert.Null(RoundTrip<TemplateData>(null));
    }

    static T RoundTrip<T>(T value)
    {
        var writer = new NetworkWriter();
        writer.Write(value);
        var reader = new NetworkReader(writer.ToArray());
        T back = reader.Read<T>();
        Assert.Equal(0, reader.Remaining);
        return back;
    }

    // ---- the game's WebSocket server ----

    // MyWebSocketServer, its onMessage wired to onMessageReceived as in the scene: a ClientWebSocket connects, every text
    // message is answered (a reminder outside the map scenes, an echo in PlayerMaps), a "calriniaMetaverse:" message is
    // kept whole as the current space id, and the client's close is answered and reaches onClose.
    [Fact]
    public async Task TheWebSocketServerAnswersMessagesKeepsTheSpaceIdAndHandlesAClose()
    {
        string spaceId = GameStart.CurrentSpaceId;
        Scene startScene = SceneManager.GetActiveScene();
        Scene editorScene = SceneManager.CreateScene("EditorSpace"), mapScene = SceneManager.CreateScene("PlayerMaps");
        var serverObject = new GameObject("WebSocketServer");
        var server = serverObject.AddComponent<MyWebSocketServer>();
        server.port = LocalServer.FreePort();
        server.onMessage.AddListener(server.onMessageReceived);
        WebSocketServer.WebSocketConnection closed = null;
        server.onClose.AddListener(connection => closed = connection);
        using var client = new ClientWebSocket();
        try
        {
            EngineLoop.Tick(); // Start: the server listens
            await client.ConnectAsync(new Uri($"ws://127.0.0.1:{server.port}/"), new CancellationTokenSource(10000).Token);
            SceneManager.SetActiveScene(editorScene);

            Assert.Equal("Please make sure you are in the map scene.", await Exchange(client, "hello"));
            Assert.Equal(spaceId, GameStart.CurrentSpaceId);

            SceneManager.SetActiveScene(mapScene);
            string longId = "calriniaMetaverse:" + new string('7', 150); // over 125 bytes: the 16-bit frame length both ways
            Assert.Equal("Received your message:" + longId, await Exchange(client, longId));
            Assert.Equal(longId, GameStart.CurrentSpaceId);

            await client.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", new CancellationTokenSource(10000).Token);
            Assert.Equal(WebSocketCloseStatus.NormalClosure, client.CloseStatus);
            Assert.True(Frames.TickUntil(() => closed != null));
            server.SendMessageToClient("nobody left"); // the closed connection is gone
        }
        finally
        {
            SceneManager.SetActiveScene(startScene);
            SceneManager.UnloadSceneAsync(editorScene);
            SceneManager.UnloadSceneAsync(mapScene);
            EngineLoop.Tick();
            GameStart.CurrentSpaceId = spaceId;
            Object.DestroyImmediate(serverObject);
        }
    }

    // A request that is not a WebSocket upgrade gets 400 and the connection ends; no connection is opened.
    [Fact]
    public void APlainHttpRequestIsRefusedWith400()
    {
        var serverObject = new GameObject("WebSocketServer");
        var server = serverObject.AddComponent<MyWebSocketServer>();
        server.port = LocalServer.FreePort();
        int opened = 0;
        server.onOpen.AddListener(_ => opened++);
        try
        {
            EngineLoop.Tick();
            using var tcp = new TcpClient("127.0.0.1", server.port);
            NetworkStream stream = tcp.GetStream();
            stream.Write(Encoding.ASCII.GetBytes("GET / HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n"));
            stream.ReadTimeout = 10000;
            string answer = new StreamReader(stream, Encoding.ASCII).ReadToEnd(); // the server closes after answering
            Assert.StartsWith("HTTP/1.1 400", answer);
            EngineLoop.Run(3);
            Assert.Equal(0, opened);
        }
        finally
        {
            Object.DestroyImmediate(serverObject);
        }
    }

    // Sends a text message and ticks the player loop (which hands the server's events to the game) until the reply comes.
    static async Task<string> Exchange(ClientWebSocket client, string text)
    {
        await client.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        var buffer = new byte[4096];
        Task<WebSocketReceiveResult> receive = client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
        Assert.True(Frames.TickUntil(() => receive.IsCompleted));
        WebSocketReceiveResult result = await receive;
        Assert.True(result.EndOfMessage && result.MessageType == WebSocketMessageType.Text);
        return Encoding.UTF8.GetString(buffer, 0, result.Count);
    }

    // ---- the map scene in host mode ----

    // The game as a run reaches the map: the start scene "Login" built by the start program's builder (Startup with the
    // host role loads the Framework prefab, GameMgr opens UILogin), the seeded account signed in through the stand-in
    // with the shipped UILogin (PlatformLogin then opens UIMain and loads "PlayerMaps", whose objects the builder makes);
    // PlayerMapsMgr starts the host from config.txt, and the local player spawns and is dropped at the account's place.
    // enterMap false stops at the login panel.
    sealed class MapHost : IDisposable
    {
        readonly (string, string, string, string, string) account = (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, GameStart.skin, GameStart.AvatarSkin);
        // What the login and the map keep in PlayerPrefs (all read with "" as the default, the login window with its own).
        static readonly string[] prefs = { NetData.playerNamePre, NetData.passwordPre, LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
        readonly string[] savedPrefs = prefs.Select(key => PlayerPrefs.GetString(key)).ToArray();
        readonly string loginWindow = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));
        readonly bool isHost = LocalData.isHost, isServer = LocalData.isServer, isClient = LocalData.isClient;
        readonly (string, bool, bool) playerState = (MathCalc.currPlayerState, MathCalc.IsFlyMode, MathCalc.IsGameInitialized);
        readonly (SearchGeocodeUserInput, PlayerCoordinates, SendChatMessage) scene = (SearchGeocodeUserInput.Ins, PlayerCoordinates.Ins, SendChatMessage.Ins);
        public readonly MirrorPlayer Player;

        public MapHost(bool enterMap = true)
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
                "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
            SceneManager.sceneLoaded += Build;
            SceneManager.LoadScene("Login");
            Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
            if (!enterMap) return;
            var login = UIMgr.Ins.GetUI<UILogin>().transform.Find(nameof(PlatformLogin)).GetComponent<PlatformLogin>();
            login.gameObject.SetActive(true);
            EngineLoop.Tick();
            login.inputUserName.text = "player@example.com";
            login.inputPassword.text = "player-pass";
            login.LoginBtn.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => NetworkServer.localConnection?.identity != null && !LocalData.isLoading, 30000));
            Player = NetworkServer.localConnection.identity.GetComponent<MirrorPlayer>();
        }

        static void Build(Scene scene, LoadSceneMode mode) => Start.SceneBuilders.Build(scene.name);

        public void Dispose()
        {
            SceneManager.sceneLoaded -= Build;
            SceneManager.LoadScene("Startup");   // the scene's objects go; PlayerMapsMgr.OnDisable stops the host
            EngineLoop.Tick();
            if (NetworkServer.active || NetworkClient.active) NetworkManager.singleton.StopHost();
            NetworkClient.Shutdown();
            foreach (var o in new Object[] { NetworkManager.singleton, Startup.Ins, Framework.Ins, GameStart.INSTANCE })
                if (o != null) Object.DestroyImmediate(((Component)o).gameObject);
            (Startup.Ins, GameStart.INSTANCE) = (null, null);
            (SearchGeocodeUserInput.Ins, PlayerCoordinates.Ins, SendChatMessage.Ins) = scene;   // the scene's singletons went with it
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            PlayersInScene.mine = null;
            MyNetworkServer.Ins = null;
            BattleMgr.Ins = null;
            Transport.active = null;
            (LocalData.isHost, LocalData.isServer, LocalData.isClient) = (isHost, isServer, isClient);
            LocalData.isLoading = false;
            (MathCalc.currPlayerState, MathCalc.IsFlyMode, MathCalc.IsGameInitialized) = playerState;
            (LocalData.isCanCtrlUser, LocalData.isOtherInterac, LocalData.isPlayDanceAnim) = (true, false, false);
            LocalData.isFirstLoadPlayerMapsScene = true;
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, GameStart.skin, GameStart.AvatarSkin) = account;
            for (int i = 0; i < prefs.Length; i++) PlayerPrefs.SetString(prefs[i], savedPrefs[i]);
            PlayerPrefs.SetString(LocalData.childLoginWinName, loginWindow);
        }
    }
}
