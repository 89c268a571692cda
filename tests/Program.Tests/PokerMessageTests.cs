using System;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading.Tasks;
using TexasHoldemPoker;
using UnityEngine;
using Xunit;

public class PokerMessageTests
{
    // MessageSendScript.SendData builds the 100 (join game) SendMessage envelope and hands it to the
    // poker client's TexasPokerHttpController, which writes it with ToByteArray on its WebSocket. A
    // loopback listener stands where the poker server would be and receives the bytes.
    [Fact]
    public async Task SendDataSendsAJoinGameReqThatTheGeneratedParserReadsBack()
    {
        using var server = new LocalWebSocketServer();
        Task<(byte[] Data, WebSocketMessageType Type)> received = Task.Run(async () => await LocalWebSocketServer.Receive(await server.Accept()));

        // What the scene provides in the game (the GameInfoConfig asset is the shipped one).
        GameInfoConfig.JoinRoomID = "room-7";
        GameInfoConfig.HandId = "hand-3";
        GameInfoManager.Session = "session-1";
        var sceneObject = new GameObject("PokerScene");
        sceneObject.SetActive(false);
        App.instance = sceneObject.AddComponent<App>();
        typeof(App).GetField("mUserId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(App.instance, "player-1"); // App.OnEnable copies GameInfoManager.PlayerId here
        TexasDesk.instance = sceneObject.AddComponent<TexasDesk>();
        TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;

        var controller = MessageSendScript.Controller;
        var socket = new BestHTTP.WebSocket.WebSocket(new Uri($"ws://127.0.0.1:{server.Port}/api/v1/lobby/ws/player-1"));
        try
        {
            socket.Open();
            Assert.True(Frames.TickUntil(() => socket.IsOpen));
            controller._webSocket = socket;
            controller.IsSocketOpened = true;

            var player = new TexasHoldemPoker.PlayerInfo { UserId = "player-1", NikeName = "Ann", PlayerChair = 3, PlayerAction = 2, DragInChip = 500 };
            MessageSendScript.SendData(player);

            Assert.True(await Task.WhenAny(received, Task.Delay(10000)) == received, "no message reached the listener");
            Assert.Equal(WebSocketMessageType.Binary, (await received).Type);
            SendMessage back = SendMessage.Parser.ParseFrom((await received).Data);
            Assert.Equal("100", back.ActionNum);
            Assert.Equal("1", back.HandleNum);
            Assert.Equal("room-7", back.RoomId);
            Assert.Equal("player-1", back.UserId);
            Assert.Equal("hand-3", back.HandId);
            Assert.Equal("session-1", back.SessionId);
            JoinGameReq join = back.JoinGameReq; // read by JoinGameReq.Parser inside SendMessage.Parser
            Assert.True(join.NetworkReconnect);
            Assert.Equal("player-1", join.PlayerInfo.UserId);
            Assert.Equal("Ann", join.PlayerInfo.NikeName);
            Assert.Equal(3, join.PlayerInfo.PlayerChair);
            Assert.Equal(2, join.PlayerInfo.PlayerAction);
            Assert.Equal(500, join.PlayerInfo.DragInChip);
        }
        finally
        {
            controller._webSocket = null;
            controller.IsSocketOpened = false;
            socket.Close();
            App.instance = null;
            TexasDesk.instance = null;
            UnityEngine.Object.DestroyImmediate(sceneObject);
        }
    }

    // The avatar's outfit gender: ReadyPlayerMeLoader reads the avatar's JSON (Ready Player Me's, here from a loopback
    // server) and hands the gender to its caller, run as a coroutine of the player's PlayerControl.
    [Fact]
    public void ReadyPlayerMeLoaderHandsTheAvatarsOutfitGenderToTheCaller()
    {
        using var server = new LocalServer("{\"id\":\"avatar-1\",\"outfitGender\":\"feminine\"}");
        var seat = new GameObject("Seat");
        seat.SetActive(false);
        try
        {
            var player = seat.AddComponent<TexasHoldemPoker.PlayerControl>();
            player.enabled = false; // its OnEnable loads the head-up display; the coroutine needs only the active object
            seat.SetActive(true);
            bool done = false;
            player.StartCoroutine(LoadGameObjectManager.ReadyPlayerMeLoader("https://models.readyplayer.me/avatar-1.json", g => { player.OutfitGender = g; done = true; }));
            Assert.True(Frames.TickUntil(() => done));
            Assert.Equal(OutfitGender.Femininity, player.OutfitGender);
        }
        finally { UnityEngine.Object.DestroyImmediate(seat); }
    }
}
