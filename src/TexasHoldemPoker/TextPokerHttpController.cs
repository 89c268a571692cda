/*
 * Keeps one binary WebSocket link between the local player and the poker server. OpenWebSocket
 * builds the socket from a fixed base URL plus the player id, attaches the open, text, binary,
 * error and close handlers, then starts the connection. SendMsg first probes the network with an
 * HTTP grade request; it then either sends a protobuf-serialized message or puts it in
 * MessageSendScript's shared queue and tries to reconnect. OnOpen strips seat-taking messages from
 * that queue and replays what is pending, choosing the path from the desk's crash state and the
 * seat panel. Error and close clear _webSocket so that a later OpenWebSocket call can build a new
 * socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BestHTTP;
using BestHTTP.WebSocket;
using Google.Protobuf;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class TextPokerHttpController
    {
        private static readonly string address = "https://poker.example/api/v1/game/ws/";

        /// <summary>
        /// Each read creates a new WebSocket object whose URL ends with GameInfoManager.PlayerId,
        /// so the id must be set before the socket is opened.
        /// </summary>
        public static WebSocket GetWebSocketUrl => new(new Uri(address + GameInfoManager.PlayerId));

        private string _text = string.Empty; // 显示文本内容
        /// <summary>
        /// OnMessageReceived stores text frames here in arrival order.
        /// </summary>
        private Queue<string> _msgQueue = new();

        /// <summary>
        /// 记录断连后的网络重连计数; 若重连次数2次依然失败, 则网络失去连接, 无法点击进入游戏
        /// </summary>
        private int _connectionFailCount = 0;
        /// <summary>
        /// webSocket
        /// </summary>
        public WebSocket _webSocket;
        /// <summary>
        /// Is Socket Opened
        /// </summary>
        public bool IsSocketOpened = false;
        /// <summary>
        /// 玩家是否做过初始化
        /// </summary>
        public bool IsInitUser = false;
        public string id = ""; // 本地存储的ID
        /// <summary>
        /// Open websocket connect
        /// </summary>
        public void OpenWebSocket()
        {
            // A socket is built only when none exists; OnClosed and OnError set the field back to
            // null, and that is what lets a reconnect through this method create a fresh one.
            if (_webSocket == null)
            {
                Debugger.Log("**************************************a");
                IsSocketOpened = true;
                _webSocket = GetWebSocketUrl;
                // 仅启用 TLS 1.2
                System.Net.ServicePointManager.SecurityProtocol =
                    SecurityProtocolType.Tls12;
                // 证书验证回调
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(CheckValidationResult);

                // The handlers are attached before Open so that no event from this connection is
                // missed.
                _webSocket.OnOpen += OnOpen;
                _webSocket.OnMessage += OnMessageReceived;
                _webSocket.OnBinary += OnBytesReceived;
                _webSocket.OnError += OnError;
                _webSocket.OnClosed += OnClosed;
                _webSocket.Open();
            }
        }

        // 仅在证书无错误时允许通讯
        private bool CheckValidationResult(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // The server certificate is accepted only when the TLS handshake reported no policy
            // error of any kind.
            return errors == SslPolicyErrors.None;
        }

        private void OnClosed(WebSocket ws, UInt16 code, string message)
        {
            Debugger.Log(string.Format("-WebSocket closed! Code: {0} Message: {1}\n", code, message));
            // Clearing the field lets the next OpenWebSocket call build a new socket.
            _webSocket = null;
        }
        private void OnError(WebSocket ws, string reason)
        {
            _webSocket = null;
        }

        /// <summary>
        /// 发送消息数据包给后台
        /// </summary>
        /// <param name="sendMessage"></param>
        public async void SendMsg(SendMessage sendMessage)
        {
            Debugger.Log("_webSocket  91");
            // With no socket the message is neither sent nor queued, and the method just returns.
            if (_webSocket != null)
            {
                Debugger.Log("_webSocket.IsOpen   94");
                var num = 0; // Check count
                // Passing 0 gives up to three probe attempts, each failure followed by a 200 ms
                // wait.
                var isSuccessDetectNetwork = await DecideNetwork(num);

                if (!isSuccessDetectNetwork)
                {
                    // After all probes fail, the app is told the network is lost, the fail counter
                    // is reset, and this message is dropped.
                    App.instance.UpdateNetworkDisconnectionAction(true);
                    App.instance.CheckNetworkNetworkDisconnection();
                    _connectionFailCount = 0;
                    return;
                }

                Debugger.Log("_webSocket.IsOpen  97");
                // The socket is checked again because OnError or OnClosed may have cleared it
                // during the awaited probe.
                if (_webSocket != null && _webSocket.IsOpen)  // 网络正常
                {
                    // 直接发送信息给后台
                    Debugger.Log("发送信息  =   " + sendMessage);
                    Debugger.Log("Local Time: " + DateTime.Now.ToString());
                    Debugger.Log("_webSocket : " + _webSocket);
                    _webSocket.Send(sendMessage.ToByteArray());
                    _connectionFailCount = 0;
                }
                else
                {
                    // The message is queued so that OnOpen can replay it, and the state becomes
                    // LinkBroken; OpenWebSocket only reconnects once _webSocket has already been
                    // set to null.
                    Debugger.Log("发送失败" + sendMessage);
                    // 发送消息队列里; 进行操作
                    MessageSendScript.mSendMessageQueue.Enqueue(sendMessage);

                    MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkBroken;
                    App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkBroken);
                    IsSocketOpened = false;
                    OpenWebSocket();
                }
            }
        }

        /// <summary>
        /// Line tetm; 检测网络是否正常; 返回 true:检测成功; false: 检测失败
        /// </summary>
        /// <param name="count">检测次数</param>
        /// <returns></returns>
        private async Task<bool> DecideNetwork(int count)
        {
            // Any exception from getPersonalGrade counts as one failure; starting from 0, failures
            // move count to 1, 2 and then 3, which ends the loop with false.
            while (count < 3)
            {
                try
                {
                    await App.instance.PGR.getPersonalGrade();
                    Debugger.Log("网络成功");
                    return true;
                }
                catch (Exception ex)
                {
                    Debugger.Log("网络失去连接");
                    count += 1;
                    Debugger.Log($"[Network] 检测失败 ({count}/{3})");
                    await Task.Delay(200);
                }
            }
            Debugger.Log($"[Network] 检测失败 ({count}/{3})");
            return false;
        }

        public void KillGame(SendMessage sendMessage)
        {
            Debugger.Log("发送信息  =   " + sendMessage);
            Debugger.Log("Local Time: " + DateTime.Now.ToString());
            Debugger.Log("_webSocket : " + _webSocket);
            // Sends with no network probe and no open check, unlike SendMsg.
            _webSocket?.Send(sendMessage.ToByteArray());
            _connectionFailCount = 0;
        }

        public void CloseSocket()
        {
            // 1000 is the WebSocket normal-closure code.
            _webSocket?.Close(1000, "Bye!");
        }

        private async void OnOpen(WebSocket ws)
        {
            Debugger.Log("连接上后台数据信息");
            Debugger.Log("WebSocket 已打开，IsOpen = " + ws.IsOpen);
            _connectionFailCount = 0; // 重置失败次数
            MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkNormal;

            // Seat-taking messages are removed before any replay, so none left from before the
            // disconnect is resent.
            await CloseTakenSeat(); // 关闭入座操作; 因为是重连; 已经在对应座位上

            Debugger.Log("连接上后台数据信息");
            // A player missing from GamePlayerDis is treated as a first login, so a Login request
            // is sent and the pending queue is not replayed.
            if (!GameManager.GamePlayerDis.ContainsKey(GameInfoManager.PlayerId))
            {
                Debugger.Log("玩家第一次登录游戏");
                // 说明玩家不在服务器:第一次登录游戏,
                MessageSendScript.RequestSet(GetSetAction.Login);
            }
            else
            {
                Debugger.Log(" SelectChairPanel.instance" + SelectChairPanel.instance);
                if (TexasDesk.instance.GameCrashed == GameCrashed.KillGame) // 如果重新进入后是正常退出, 则直接重连; 不需要其余操作
                {
                    // The count is read once, so only the messages queued at this moment are
                    // dequeued; they go straight to the socket without SendMsg's probe.
                    var pendingCount = MessageSendScript.mSendMessageQueue.Count;
                    for (int i = 0; i < pendingCount; i++)
                    {
                        SendMessage sendMsg = MessageSendScript.mSendMessageQueue.Dequeue();
                        Debugger.Log(" MessageSendScript.mSendMessage   " + sendMsg);
                        _webSocket.Send(sendMsg.ToByteArray());
                    }
                }
                else if (SelectChairPanel.instance == null) // 未点击座位 || 选座界面已经关闭 || 已入座玩家是否处于待走位状态 
                {
                    GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
                    // 那么视使用打开网络连接的时机判断情况不同
                    TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
                    // A HasAlreadyTakenSeat message is added only when none is already pending, so
                    // the seat request is queued at most once.
                    var isContainsTake = MessageSendScript.mSendMessageQueue.Any(s => s.ActionNum == (ActionNum.HasAlreadyTakenSeat).ToString());
                    if (!isContainsTake)
                        MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);
                    App.instance.UpdateNetworkDisconnectionAction(false);

                    // The fixed count limits the loop to the messages present now, even if SendMsg
                    // later puts one back into this queue.
                    var pendingCount = MessageSendScript.mSendMessageQueue.Count;
                    for (int i = 0; i < pendingCount; i++)
                    {
                        SendMessage sendMsg = MessageSendScript.mSendMessageQueue.Dequeue();
                        // BottomPour messages are dequeued and dropped here, not resent;
                        // byte.Parse requires ActionNum to be a number from 0 to 255.
                        if (byte.Parse(sendMsg.ActionNum) != ActionNum.BottomPour)
                        {
                            Debugger.Log(" MessageSendScript.mSendMessage   " + sendMsg);
                            if (sendMsg != null)
                                SendMsg(sendMsg); // 发送给后台的信息
                        }
                    }
                }
                else
                {
                    // While the seat panel still exists, the separate queue for players who have
                    // not joined is replayed instead.
                    var pendingCount = MessageSendScript.mNoJoinGameMessageQueue.Count;
                    for (int i = 0; i < pendingCount; i++)
                    {
                        SendMessage sendMsg = MessageSendScript.mNoJoinGameMessageQueue.Dequeue();
                        Debugger.Log(" MessageSendScript.mSendMessage   " + sendMsg);
                        if (sendMsg != null)
                            SendMsg(sendMsg);
                    }
                }
            }
            // The flag is set only after the replay has been started.
            IsSocketOpened = true;
        }

        /// <summary>
        /// 关闭用户在服务器还未入座的消息(没有及时操作的玩家)
        /// </summary>
        /// <returns></returns>
        private async Task CloseTakenSeat()
        {
            // Runs on the calling thread, so the queue is read and replaced on Unity's main
            // thread.
            await Task.CompletedTask;
            {
                // The queue is copied, each HasAlreadyTakenSeat entry is removed, and a new queue
                // is built in the original order; i-- recheck the element that slides into the
                // freed slot, so [A, Seat, Seat, B] becomes [A, B].
                var sendMessages = MessageSendScript.mSendMessageQueue.ToList();
                for (int i = 0; i < sendMessages.Count; i++)
                {
                    if (byte.Parse(sendMessages[i].ActionNum) == ActionNum.HasAlreadyTakenSeat)
                    {
                        sendMessages.RemoveAt(i);
                        i--;
                    }
                }

                MessageSendScript.mSendMessageQueue.Clear();
                MessageSendScript.mSendMessageQueue = new Queue<SendMessage>(sendMessages);
            }
        }

        private void OnMessageReceived(WebSocket ws, string message)
        {
            _msgQueue.Enqueue(message);
        }

        private void OnBytesReceived(WebSocket ws, byte[] data)
        {
            // Each binary frame must hold one whole serialized SendMessage; its ActionNum string
            // is parsed to a byte and queued with the message as a key-value pair.
            var sendMessage = SendMessage.Parser.ParseFrom(data);
            MessageReceivingScript.instance.SendMessageQueue.Enqueue(new KeyValuePair<byte, SendMessage>(byte.Parse(sendMessage.ActionNum), sendMessage));
        }
    }
}
