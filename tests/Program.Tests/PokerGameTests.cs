using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using TexasHoldemPoker;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PokerGameTests
{
    // The poker server is a LocalWebSocketServer: PROGRAM_SERVER sends the client's wss://.../api/v1/lobby/ws/<player>
    // there, and the server trades SendMessage envelopes (binary protobuf) with it.

    // The client's first words on a new link: OnOpen asks for the player's settings (120) at login.
    static Task<WebSocket> AcceptLogin(LocalWebSocketServer server) => Task.Run(async () => { var ws = await server.Accept(); await Receive(ws, "120"); return ws; });

    static Task Send(WebSocket ws, SendMessage message) =>
        ws.SendAsync(message.ToByteArray(), WebSocketMessageType.Binary, true, CancellationToken.None);

    // The next message with this action number; the others are read past.
    static async Task<SendMessage> Receive(WebSocket ws, string actionNum)
    {
        while (true)
        {
            SendMessage message = SendMessage.Parser.ParseFrom((await LocalWebSocketServer.Receive(ws)).Data);
            if (message.ActionNum == actionNum) return message;
        }
    }

    // The "Texas Poker" scene as far as these jobs reach: App with its disconnection watcher, the receive and dispose
    // scripts, GameControl, the desk and its croupier; the config assets are the shipped ones (Resources/Config).
    sealed class PokerTable : IDisposable
    {
        public readonly GameObject Scene = new GameObject("Texas Poker"); // inactive: App and desk are wired as the scene has them
        public readonly GameObject Live = new GameObject("Poker Scripts"); // active: Awake/OnEnable run as in the game
        public readonly MessageReceivingScript Receiver;

        public PokerTable()
        {
            GameInfoManager.PlayerId = "player-1";
            GameInfoManager.Session = "session-1";
            GameInfoConfig.JoinRoomID = "room-7";
            GameInfoConfig.PlayerInfo = new TexasHoldemPoker.PlayerInfo { UserId = "player-1", NikeName = "Ann", PlayerChair = 3, PlayerAction = 2 };

            Scene.SetActive(false);
            App.instance = Scene.AddComponent<App>();
            Set(App.instance, "mUserId", "player-1"); // App.OnEnable copies GameInfoManager.PlayerId here
            var watcher = new GameObject("NetworkDisconnection");
            watcher.SetActive(false);
            watcher.transform.SetParent(Live.transform);
            Set(App.instance, "mNetworkDisconnection", watcher.AddComponent<NetworkDisconnection>());
            TexasDesk.instance = Scene.AddComponent<TexasDesk>();
            var croupier = new GameObject("Croupier");
            croupier.transform.SetParent(Live.transform);
            croupier.AddComponent<Animator>();
            Set(TexasDesk.instance, "mCroupierControl", croupier.AddComponent<CroupierControl>());
            Live.AddComponent<GameControl>();
            Receiver = Live.AddComponent<MessageReceivingScript>();
            Live.AddComponent<MessageDisposeScript>();
        }

        // What App.OnEnable does at the start of the game; returns the server's side once the client has logged in.
        public WebSocket Connect(LocalWebSocketServer server)
        {
            Task<WebSocket> accepted = AcceptLogin(server);
            MessageSendScript.RegisterGame();
            return Await(accepted);
        }

        public void Dispose()
        {
            ((CancellationTokenSource)typeof(MessageReceivingScript).GetField("_cts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Receiver)).Cancel();
            Object.DestroyImmediate(Live);
            Object.DestroyImmediate(Scene);
            var controller = MessageSendScript.Controller;
            controller._webSocket?.Close();
            controller._webSocket = null;
            controller.IsSocketOpened = false;
            controller.ClearSendQueue();
            MessageSendScript.mSendMessageQueue.Clear();
            GameManager.GamePlayerDis.Remove("player-1");
            App.instance = null;
            TexasDesk.instance = null;
            GameMusicSystem.instance = null;
            GameInfoManager.SetResp = null;
            GameInfoManager.PlayerId = null;
            GameInfoManager.Session = null;
        }
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // The task's result, ticking the player loop in step with the clock (the game's awaits and socket callbacks come back on it).
    static T Await<T>(Task<T> task)
    {
        Assert.True(Frames.TickUntil(() => task.IsCompleted, inStep: true));
        return task.GetAwaiter().GetResult();
    }

    // Receiving: a 255 error for the join (100) saying the hand id is not the server's carries the right hand id;
    // MessageReceivingScript dispatches it to MessageDisposeScript, which takes that id and sends the join again.
    [Fact]
    public void AStaleHandErrorMakesTheClientRejoinWithTheServersHandId()
    {
        using var server = new LocalWebSocketServer();
        using var table = new PokerTable();
        WebSocket ws = table.Connect(server);

        SendMessage rejoin = Await(Task.Run(async () =>
        {
            await Send(ws, new SendMessage { HandleNum = "1", ActionNum = "255", UserId = "player-1",
                ErrorResponse = new ErrorResponse { ErrorActionNum = "100", ErrorLog = "handId not server", ErrorMessage = "hand-9" } });
            return await Receive(ws, "100");
        }));

        Assert.Equal("hand-9", rejoin.HandId);
        Assert.Equal("room-7", rejoin.RoomId);
        Assert.Equal("player-1", rejoin.JoinGameReq.PlayerInfo.UserId);
        Assert.Equal(3, rejoin.JoinGameReq.PlayerInfo.PlayerChair);
    }

    // Receiving: public cards (108) of a hand the client does not hold make it take that hand as the current one
    // and ask for the cards of the round after the present one.
    [Fact]
    public void PublicCardsOfAnotherHandMakeTheClientTakeThatHandAndAskForTheNextRound()
    {
        using var server = new LocalWebSocketServer();
        using var table = new PokerTable();
        WebSocket ws = table.Connect(server);
        GameManager.GamePlayerDis["player-1"] = GameInfoConfig.PlayerInfo; // seated, as the join response leaves it
        TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.Flop;

        SendMessage request = Await(Task.Run(async () =>
        {
            await Send(ws, new SendMessage { HandleNum = "1", ActionNum = "108", HandId = "hand-2", PublicCardResp = new PublicCardResp { HandId = "hand-2" } });
            return await Receive(ws, "108");
        }));

        Assert.Equal("hand-2", GameControl.instance.HandId);
        Assert.Equal(GameAction.Game_Playing, GameControl.instance.GameAction);
        Assert.Equal("hand-2", request.HandId);
        Assert.Equal("Turn", request.PublicCardReq.AtPresentBotAction);
    }

    // Heartbeat: every global control (123) the server pushes is answered at once with a respiratory request (114).
    [Fact]
    public void AGlobalControlFromTheServerIsAnsweredWithAHeartbeat()
    {
        using var server = new LocalWebSocketServer();
        using var table = new PokerTable();
        WebSocket ws = table.Connect(server);
        GameManager.GamePlayerDis["player-1"] = GameInfoConfig.PlayerInfo;

        SendMessage beat = Await(Task.Run(async () =>
        {
            await Send(ws, new SendMessage { HandleNum = "1", ActionNum = "123", HandId = "0",
                GlobalControlResp = new GlobalControlResp { GlobalControl = new GlobalControl() } });
            return await Receive(ws, "114");
        }));

        Assert.Equal("player-1", beat.UserId);
        Assert.Equal("room-7", beat.RoomId);
        Assert.Equal("session-1", beat.SessionId);
        Assert.Equal(PlayerNetworkAction.LinkNormal, App.instance.PlayerNetworkAction);
    }

    // Sending: bets and card requests (106-109) go out only for the current hand; one of an ended hand is dropped.
    [Fact]
    public void BetMessagesOfAnEndedHandAreDropped()
    {
        using var server = new LocalWebSocketServer();
        using var table = new PokerTable();
        WebSocket ws = table.Connect(server);
        GameControl.instance.HandId = "hand-2";

        _ = MessageSendScript.Controller.SendMsg(new SendMessage { HandleNum = "1", ActionNum = "107", HandId = "hand-1" });
        _ = MessageSendScript.Controller.SendMsg(new SendMessage { HandleNum = "1", ActionNum = "107", HandId = "hand-2" });

        Assert.Equal("hand-2", Await(Receive(ws, "107")).HandId);
    }

    // Error path: when the server drops the socket, NetworkDisconnection marks the link broken, drops the messages
    // waiting to be sent and shows the disconnection panel, then opens a new socket; the new login brings the link back.
    [Fact]
    public void ADroppedSocketIsReportedAndTheClientReconnects()
    {
        using var server = new LocalWebSocketServer();
        using var table = new PokerTable();
        try
        {
            WebSocket first = table.Connect(server);
            Assert.True(Frames.TickUntil(() => App.instance.NetworkDisconnectionGetAction, inStep: true)); // the watcher is armed once the link is normal and idle
            MessageSendScript.mSendMessageQueue.Enqueue(new SendMessage { HandleNum = "1", ActionNum = "106", HandId = "hand-1" });

            Task<WebSocket> second = Task.Run(async () =>
            {
                await first.CloseAsync(WebSocketCloseStatus.EndpointUnavailable, "restart", CancellationToken.None);
                return await AcceptLogin(server);
            });
            Assert.True(Frames.TickUntil(() => table.Receiver.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkBroken, inStep: true));
            Assert.Equal(PlayerNetworkAction.LinkBroken, App.instance.PlayerNetworkAction);
            Assert.False(MessageSendScript.Controller.IsSocketOpened);
            Assert.Empty(MessageSendScript.mSendMessageQueue);
            Assert.NotNull(GameObject.Find("DisconnectionNetworkPanel(Clone)"));

            Await(second);
            Assert.Equal("/api/v1/lobby/ws/player-1", server.LastPath);
            Assert.True(Frames.TickUntil(() => table.Receiver.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal && MessageSendScript.Controller.IsSocketOpened, inStep: true));
        }
        finally
        {
            GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
            EngineLoop.Tick();
        }
    }

    // Heartbeat: WebSocketHeartbeatManager counts any message as a sign of life and reports the link dead once
    // nothing has come for longer than the timeout.
    [Fact]
    public void TheHeartbeatReportsADeadLinkOnlyAfterTheServerFallsSilent()
    {
        using var server = new LocalWebSocketServer();
        Task<WebSocket> accepted = server.Accept();
        var socket = new BestHTTP.WebSocket.WebSocket(new Uri("wss://www.poker-server.example/api/v1/lobby/ws/player-1"));
        socket.Open();
        WebSocket ws = Await(accepted);
        Assert.True(Frames.TickUntil(() => socket.IsOpen, inStep: true));
        var heartbeat = new WebSocketHeartbeatManager(socket) { HeartbeatIntervalMs = 50, HeartbeatTimeoutMs = 1500 };
        var dead = new TaskCompletionSource();
        heartbeat.OnHeartbeatDisconnect += () => dead.TrySetResult();
        try
        {
            heartbeat.StartHeartbeat();
            Task talking = Task.Run(async () =>
            {
                for (int i = 0; i < 12; i++)
                {
                    await ws.SendAsync(Encoding.UTF8.GetBytes("{\"op\":\"heartbeat_ack\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
                    await Task.Delay(100);
                }
            });
            Assert.True(Frames.TickUntil(() => talking.IsCompleted, inStep: true));
            Assert.False(dead.Task.IsCompleted);

            Assert.True(Frames.TickUntil(() => dead.Task.IsCompleted, 6000, inStep: true));
        }
        finally
        {
            heartbeat.StopHeartbeat();
            socket.Close();
        }
    }

    // Rule: an all-in bet plays the all-in action (PlayerControl.GameAction 13), not the check (10).
    [Fact]
    public void AnAllInBetPlaysTheAllInAction()
    {
        using var table = new PokerTable();
        table.Live.AddComponent<GameMusicSystem>();
        GameInfoManager.SetResp = new SetResp { Backgroud = new Backgroud() };
        var seat = new GameObject("Seat");
        seat.SetActive(false); // the avatar's own set-up (OnEnable) loads prefabs; only its animator is needed here
        seat.transform.SetParent(table.Scene.transform);
        var player = seat.AddComponent<TexasHoldemPoker.PlayerControl>();
        Set(player, "mAnimator", seat.AddComponent<Animator>());
        var cards = seat.AddComponent<PlayerCardPool>();
        cards.PlayerControl = player;
        cards.UpdatePlayerInfo(new TexasHoldemPoker.PlayerInfo { UserId = "player-2", DragInChip = 300 });

        cards.SetBottomPourResp(new BottomPourResp { UserId = "player-2", SelectType = 3, BottomPourNumber = 300, ChipNumber = 0, IsAllIn = "yes" });

        Assert.Equal(PlayerAction.All_In, player.PlayerAction);
    }

    // Rule: the betting round only moves forward; a late message for an earlier round does not rewind it.
    [Theory]
    [InlineData(AtPresentBotAction.Flop, AtPresentBotAction.Turn, AtPresentBotAction.Turn)]
    [InlineData(AtPresentBotAction.Turn, AtPresentBotAction.Flop, AtPresentBotAction.Turn)]
    [InlineData(AtPresentBotAction.River, AtPresentBotAction.None, AtPresentBotAction.River)]
    public void TheBettingRoundOnlyMovesForward(AtPresentBotAction now, AtPresentBotAction late, AtPresentBotAction expected)
    {
        var go = new GameObject("Desk");
        go.SetActive(false);
        try
        {
            var desk = go.AddComponent<TexasDesk>();
            desk.AtPresentBotAction = now;
            desk.AtPresentBotAction = late;
            Assert.Equal(expected, desk.AtPresentBotAction);
        }
        finally { Object.DestroyImmediate(go); }
    }

    // Rule: a chip stack fills its lowest free slot, hands a chip back when full, and closes gaps downwards.
    [Fact]
    public void ChipsStackFromTheBottomAndCloseGaps()
    {
        var go = new GameObject("StackChips");
        try
        {
            var stack = go.AddComponent<StackChips>();
            var slots = new List<GameObject>();
            for (int i = 0; i < 3; i++) { slots.Add(new GameObject("Slot" + i)); slots[i].transform.SetParent(go.transform); }
            Set(stack, "mChipPosList", slots); // the prefab's slot objects
            var chips = new GameObject[4];
            for (int i = 0; i < 4; i++) { chips[i] = new GameObject("Chip" + i); chips[i].transform.SetParent(go.transform); }

            for (int i = 0; i < 3; i++) Assert.Null(stack.BuildChip(chips[i], 30));
            Assert.Same(chips[3], stack.BuildChip(chips[3], 30));
            Assert.Same(slots[0].transform, chips[0].transform.parent);

            chips[0].transform.SetParent(go.transform); // the bottom chip is taken away
            stack.UpdateChip();

            Assert.Same(slots[0].transform, chips[1].transform.parent);
            Assert.Same(slots[1].transform, chips[2].transform.parent);
            Assert.Equal(0, slots[2].transform.childCount);
        }
        finally { Object.DestroyImmediate(go); }
    }

    // A player's card pool cleared while one of its cards is out (in the player's hand) destroys the cards still in it,
    // those after the taken one too, and leaves the taken card alone.
    [Fact]
    public void ClearingAPlayersCardPoolDestroysItsCardsPastATakenOne()
    {
        var go = new GameObject("PlayerCardPool");
        try
        {
            var pool = go.AddComponent<PlayerCounterfeitCardPool>();
            var cards = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                cards[i] = new GameObject("Card" + i);
                cards[i].AddComponent<Animator>();
                cards[i].AddComponent<CardPrefab>().PublicCard(new Card { CardIndex = i + 1 }, false, go.transform);
                pool.PutPlayerCounterfeitCard(cards[i]);
            }
            var taken = pool.TakeOutPlayerCard(new PlayerCardInfo { mCard = new Card { CardIndex = 2 } }).Result;
            Assert.Same(cards[1], taken);

            pool.DicCounterfeitCardPool();
            EngineLoop.Tick();

            Assert.True(cards[0] == null && cards[2] == null, "a pooled card was left");
            Assert.True(cards[1] != null);
        }
        finally { Object.DestroyImmediate(go); }
    }

    // Heartbeat: on a quiet link whose server speaks only to answer the client's heartbeat, the manager sends its
    // heartbeat each interval, gets the ack, and keeps the link alive past the timeout.
    [Fact]
    public void TheHeartbeatKeepsAQuietLinkAliveByAskingForAnAck()
    {
        using var server = new LocalWebSocketServer();
        Task<WebSocket> accepted = server.Accept();
        var socket = new BestHTTP.WebSocket.WebSocket(new Uri("wss://www.poker-server.example/api/v1/lobby/ws/player-1"));
        socket.Open();
        WebSocket ws = Await(accepted);
        Assert.True(Frames.TickUntil(() => socket.IsOpen, inStep: true));
        var heartbeat = new WebSocketHeartbeatManager(socket) { HeartbeatIntervalMs = 100, HeartbeatTimeoutMs = 800 };
        var dead = new TaskCompletionSource();
        heartbeat.OnHeartbeatDisconnect += () => dead.TrySetResult();
        var answering = new CancellationTokenSource();
        Task acks = Task.Run(async () =>
        {
            while (!answering.IsCancellationRequested)
            {
                var frame = await LocalWebSocketServer.Receive(ws);
                if (Encoding.UTF8.GetString(frame.Data).Contains("\"op\":\"heartbeat\""))
                    await ws.SendAsync(Encoding.UTF8.GetBytes("{\"op\":\"heartbeat_ack\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        });
        try
        {
            heartbeat.StartHeartbeat();
            var quiet = Task.Delay(3000);
            Assert.True(Frames.TickUntil(() => quiet.IsCompleted || dead.Task.IsCompleted, inStep: true));
            Assert.False(dead.Task.IsCompleted);
        }
        finally
        {
            answering.Cancel();
            heartbeat.StopHeartbeat();
            socket.Close();
        }
    }
}
