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
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class NetworkTests
{
    // ---- hosting and authentication ----

    // PlayerMapsMgr.IEStartupGame: the authenticator gets "name_skin_time", the manager the host name, then StartHost.
    // The host's own client authenticates through ChatAuthenticator, gets ready and asks for its player; the server
    // spawns the player prefab (MirrorPlayer + PlayerGameController) for the host connection and MirrorPlayer.OnStartServer
    // names it from authenticationData. StopHost: MyNetworkManager.OnServerDisconnect frees the name and has
    // MyNetworkServer (a scene object) tell the backend that the player left the space.
    [Fact]
    public void StartHostSpawnsTheNamedPlayerForTheHostAndStopHostFreesTheNameAndReportsTheLeave()
    {
        using var backend = new LocalServer("{\"status\":200,\"message\":\"success\"}");
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false); // stands for the asset folder: not part of the scene
        MirrorPlayer prefab = NewPlayer(prefabs.transform);
        prefab.gameObject.AddComponent<PlayerGameController>();
        prefab.gameObject.AddComponent<NetworkIdentity>();
        var scene = new GameObject("NetworkScene");
        scene.AddComponent<NetworkIdentity>();
        scene.AddComponent<MyNetworkServer>();
        scene.AddComponent<BattleMgr>().enabled = false; // no battle running
        var managerObject = new GameObject("NetworkManager");
        var manager = managerObject.AddComponent<MyNetworkManager>();
        manager.authenticator = managerObject.AddComponent<ChatAuthenticator>();
        manager.playerPrefab = prefab.gameObject;
        MirrorPlayer player = null;
        try
        {
            ChatAuthenticator.Ins.SetPlayerNameAndSkinCode("Ann_Skin2_2024");
            MyNetworkManager.Ins.SetHostname("127.0.0.1");
            MyNetworkManager.Ins.StartHost();
            Assert.True(Frames.TickUntil(() => NetworkServer.localConnection.identity != null)); // the answer reaches the host's client next frame

            NetworkConnectionToClient host = NetworkServer.localConnection;
            Assert.True(NetworkServer.activeHost && host.isAuthenticated && NetworkClient.isConnected);
            Assert.True(manager.isServerConnected && manager.isClientConnected);
            Assert.Equal("Ann_Skin2_2024", host.authenticationData);
            Assert.Contains("Ann_Skin2_2024", ChatAuthenticator.playerNamesAndSkinCodes);
            player = host.identity.GetComponent<MirrorPlayer>();
            Assert.NotSame(prefab, player);
            Assert.True(player.isLocalPlayer && player.isServer);
            Assert.Equal("Ann_Skin2_2024", player.playerNameAndSkinCode);
            Assert.Equal("Ann", player.playerNameTf.GetComponent<TextMesh>().text); // the hook ran at once on the host
            Assert.Equal("Ann", player.GetComponent<PlayerGameController>().playerName);

            player.NetworkserverUserId = "u-7"; // what the local player's CmdSetUserId / CmdSetSessionId store
            player.NetworkserverSessionId = "s-9";
            MyNetworkManager.Ins.StopHost();

            Assert.False(NetworkServer.active || NetworkClient.active || manager.isClientConnected || manager.isServerConnected);
            Assert.Empty(ChatAuthenticator.playerNamesAndSkinCodes);
            Assert.True(Frames.TickUntil(() => !backend.Requests.IsEmpty && player == null)); // the player goes with the connection, at the end of the frame
            var left = Assert.Single(backend.Requests);
            Assert.Equal("POST /api/v1/game/editor/space/left?userId=u-7&sessionId=s-9", left.Method + " " + left.Url);
        }
        finally
        {
            if (NetworkServer.active || NetworkClient.active) manager.StopHost();
            NetworkClient.Shutdown();
            foreach (Object o in new Object[] { player == null ? null : player.gameObject, managerObject, scene, prefabs }) Object.DestroyImmediate(o);
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            MyNetworkServer.Ins = null;
            BattleMgr.Ins = null;
            Transport.active = null;
        }
    }

    // A dedicated server (StartServer) with clients coming through the transport: a free name is accepted (100) and kept
    // in authenticationData; the same name from a second client, or an empty one, is refused (200) and that client is
    // dropped a second later, after the refusal went out; when the first client leaves, its name is free again.
    [Fact]
    public void ATakenNameIsRefusedAndDroppedAndALeavingClientFreesItsName()
    {
        var managerObject = new GameObject("NetworkManager");
        var transport = managerObject.AddComponent<LoopTransport>();
        var manager = managerObject.AddComponent<MyNetworkManager>();
        manager.authenticator = managerObject.AddComponent<ChatAuthenticator>();
        try
        {
            manager.StartServer();
            NetworkConnectionToClient ann = Authenticate(transport, 1, "Ann_Skin2_2024");
            NetworkConnectionToClient copy = Authenticate(transport, 2, "Ann_Skin2_2024");
            Authenticate(transport, 3, "");

            Assert.Equal((100, "Success"), Response(transport, 1));
            Assert.True(ann.isAuthenticated);
            Assert.Equal("Ann_Skin2_2024", ann.authenticationData);
            Assert.Equal((200, "Username already in use...try again"), Response(transport, 2));
            Assert.Equal(200, Response(transport, 3).code);
            Assert.False(copy.isAuthenticated);
            Assert.Null(copy.authenticationData);
            Assert.Empty(transport.Dropped);
            Assert.True(Frames.TickUntil(() => transport.Dropped.Count == 2));
            Assert.Equal(new[] { 2, 3 }, transport.Dropped.OrderBy(id => id));
            Assert.Equal(new[] { 1 }, NetworkServer.connections.Keys);
            Assert.Contains("Ann_Skin2_2024", ChatAuthenticator.playerNamesAndSkinCodes); // a refused client frees nothing

            transport.OnServerDisconnected(1);
            Authenticate(transport, 4, "Ann_Skin2_2024");
            Assert.Equal(100, Response(transport, 4).code);
        }
        finally
        {
            manager.StopServer();
            Object.DestroyImmediate(managerObject);
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            Transport.active = null;
        }
    }

    // The client half (StartClient): once connected it sends the name set by SetPlayerNameAndSkinCode; a 100 answer
    // makes it authenticated and connected (ready, asking for its player), any other code disconnects it.
    [Theory]
    [InlineData(100, true)]
    [InlineData(200, false)]
    public void TheClientSendsItsNameAndFollowsTheServersAnswer(byte code, bool connected)
    {
        var managerObject = new GameObject("NetworkManager");
        var transport = managerObject.AddComponent<LoopTransport>();
        var manager = managerObject.AddComponent<MyNetworkManager>();
        var authenticator = managerObject.AddComponent<ChatAuthenticator>();
        manager.authenticator = authenticator;
        try
        {
            authenticator.SetPlayerNameAndSkinCode("Ann_Skin2_2024");
            manager.StartClient();
            transport.OnClientConnected();
            var request = new NetworkReader(Assert.Single(transport.ClientSent));
            Assert.Equal(NetworkMessages.GetId<ChatAuthenticator.AuthRequestMessage>(), request.ReadUShort());
            Assert.Equal("Ann_Skin2_2024", request.Read<ChatAuthenticator.AuthRequestMessage>().authUserNameAndSkinCode);

            var answer = new NetworkWriter();
            NetworkMessages.Pack(new ChatAuthenticator.AuthResponseMessage { code = code, message = "answer" }, answer);
            transport.OnClientDataReceived(answer.ToArraySegment(), Channels.Reliable);

            Assert.Equal(connected, manager.isClientConnected);
            Assert.Equal(connected, NetworkClient.isConnected);
            Assert.Equal(connected ? 3 : 1, transport.ClientSent.Count); // + ReadyMessage and AddPlayerMessage
        }
        finally
        {
            manager.StopClient();
            NetworkClient.Shutdown();
            Object.DestroyImmediate(managerObject);
            Transport.active = null;
        }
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
        ("playerCurrState", "PlayerRun"), ("spaceId", "space-5"), ("currSpacePos", new Vector3(-4, 5.5f, 6)),
    };

    // The initial state (forceAll) written by one player and read by another carries every sync var, and the
    // receiver's hooks run: the name tag shows the name, the run form is shown with the tag moved onto it.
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
            Assert.Equal("Ann", receiver.playerNameTf.GetComponent<TextMesh>().text);
            Transform run = receiver.transform.Find("PlayerRun");
            Assert.True(run.gameObject.activeSelf);
            Assert.False(receiver.transform.Find("PlayerFly").gameObject.activeSelf);
            Assert.Same(run, receiver.playerNameTf.parent);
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

    // The parts of the player prefab that the sync var hooks touch: the fly and run forms, the name tag (on the fly form,
    // the form a player starts in), the collider and the animators.
    static MirrorPlayer NewPlayer(Transform parent = null)
    {
        var body = new GameObject("Player");
        body.transform.SetParent(parent);
        var fly = new GameObject("PlayerFly");
        fly.transform.SetParent(body.transform);
        new GameObject("PlayerRun").transform.SetParent(body.transform);
        var nameTag = new GameObject("PlayerName");
        nameTag.transform.SetParent(fly.transform);
        nameTag.AddComponent<TextMesh>();
        body.AddComponent<Animator>();
        body.AddComponent<NetworkAnimator>();
        var player = body.AddComponent<MirrorPlayer>();
        player.playerNameTf = nameTag.transform;
        player.capsuleCollider = body.AddComponent<CapsuleCollider>();
        return player;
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

    // ---- chat ----

    // ChatWin on a scene object in host mode: starting the host spawns it (OnStartServer forgets old names, OnStartClient
    // clears the history). CmdSend is called as Mirror calls a command on the server, with the sending connection (the
    // weaver that fills it in for SendMessage is not here): the message is shown under the name the sender got, trimmed
    // and with rich-text tags defused, and the history scrolls to the bottom two frames later; a blank one is dropped.
    [Fact]
    public void ChatWinShowsACommandsTrimmedMessageUnderTheSendersNameAndDropsBlankOnes()
    {
        var chatObject = new GameObject("Chat");
        chatObject.SetActive(false);
        chatObject.AddComponent<NetworkIdentity>();
        var chat = chatObject.AddComponent<ChatWin>();
        var history = UIPart<Text>(chatObject, chat, "chatHistory");
        var scrollbar = UIPart<Scrollbar>(chatObject, chat, "scrollbar");
        UIPart<InputField>(chatObject, chat, "chatMessage");
        UIPart<Button>(chatObject, chat, "sendButton");
        chatObject.SetActive(true); // Awake wires the input field and the button
        history.text = "old";
        scrollbar.value = 1;
        var managerObject = new GameObject("NetworkManager");
        var manager = managerObject.AddComponent<MyNetworkManager>();
        manager.autoCreatePlayer = false;
        MethodInfo cmdSend = typeof(ChatWin).GetMethod("CmdSend", BindingFlags.Instance | BindingFlags.NonPublic);
        try
        {
            manager.StartHost();
            Assert.Equal("", history.text);

            cmdSend.Invoke(chat, new object[] { "  hi <b>all</b>  ", NetworkServer.localConnection });
            cmdSend.Invoke(chat, new object[] { "   ", NetworkServer.localConnection });

            Assert.Equal($"<color=blue>{GameStart.username}:</color> hi <\u200Bb>all<\u200B/b>\n", history.text);
            EngineLoop.Run(2);
            Assert.Equal(0f, scrollbar.value);
        }
        finally
        {
            if (NetworkServer.active || NetworkClient.active) manager.StopHost();
            NetworkClient.Shutdown();
            Object.DestroyImmediate(managerObject);
            Object.DestroyImmediate(chatObject);
            Transport.active = null;
        }
    }

    // The scene gives the window its parts through serialized fields.
    static T UIPart<T>(GameObject window, ChatWin chat, string field) where T : Component
    {
        var part = new GameObject(field);
        part.transform.SetParent(window.transform);
        T component = part.AddComponent<T>();
        typeof(ChatWin).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chat, component);
        return component;
    }

    // ---- local helpers ----

    // The clients of a dedicated server, or the server of a client, as the transport hands them to Mirror: the test
    // raises the transport's On... callbacks and reads what Mirror sent.
    sealed class LoopTransport : Transport
    {
        public readonly List<(int connection, byte[] data)> ServerSent = new List<(int, byte[])>();
        public readonly List<int> Dropped = new List<int>();
        public readonly List<byte[]> ClientSent = new List<byte[]>();

        public override void ServerSend(int connectionId, ArraySegment<byte> segment, int channelId = Channels.Reliable) => ServerSent.Add((connectionId, segment.ToArray()));
        public override void ServerDisconnect(int connectionId) => Dropped.Add(connectionId);
        public override void ClientSend(ArraySegment<byte> segment, int channelId = Channels.Reliable) => ClientSent.Add(segment.ToArray());
    }

    static NetworkConnectionToClient Authenticate(LoopTransport transport, int connectionId, string nameAndSkinCode)
    {
        transport.OnServerConnected(connectionId);
        var writer = new NetworkWriter();
        NetworkMessages.Pack(new ChatAuthenticator.AuthRequestMessage { authUserNameAndSkinCode = nameAndSkinCode }, writer);
        transport.OnServerDataReceived(connectionId, writer.ToArraySegment(), Channels.Reliable);
        return NetworkServer.connections[connectionId];
    }

    static (byte code, string message) Response(LoopTransport transport, int connectionId)
    {
        var reader = new NetworkReader(transport.ServerSent.Last(s => s.connection == connectionId).data);
        Assert.Equal(NetworkMessages.GetId<ChatAuthenticator.AuthResponseMessage>(), reader.ReadUShort());
        var response = reader.Read<ChatAuthenticator.AuthResponseMessage>();
        return (response.code, response.message);
    }
}
