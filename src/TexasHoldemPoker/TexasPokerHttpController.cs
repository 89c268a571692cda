/*
 * Runs the client side of the poker lobby WebSocket: it opens one connection per player id,
 * serialises outgoing protobuf SendMessage objects and hands incoming binary frames to the
 * message-receiving scripts. Outgoing messages go into one of two concurrent queues, and every
 * SendMsg call drains both queues while the socket is open. When the socket is not open, the
 * current item is put back at the tail and draining stops until a later call. Once a connection
 * opens, pending messages from MessageSendScript are replayed according to the desk's crash state.
 */
using BestHTTP.WebSocket;
using Google.Protobuf;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class TexasPokerHttpController
    {
        private static readonly string address = "https://www.poker-server.example/api/v1/lobby/ws/";

        /// <summary>
        /// Each read builds a new, unopened WebSocket whose address is the base address followed by
        /// the current player id, so callers should read it once and keep the result.
        /// </summary>
        public static WebSocket GetWebSocketUrl
        {
            get
            {
                return new WebSocket(new Uri(address + GameInfoManager.PlayerId));
            }
        }
        

        public WebSocket _webSocket;
        public void ClearSendQueue()
        {
            _sendQueue.Clear();
        }

        public void OpenWebSocket()
        {
            // Creates and opens a socket only when none exists; otherwise the call does nothing.
            if (_webSocket == null)
            {
                // Set before the handshake completes; OnOpen sets it again once the connection is
                // up.
                IsSocketOpened = true;
                _webSocket = GetWebSocketUrl;
                // ServicePointManager settings are static, so the TLS version and the validation
                // callback apply process-wide and not only to this socket.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                _webSocket.OnOpen += OnOpen;
                _webSocket.OnMessage += OnMessageReceived;
                _webSocket.OnBinary += OnBytesReceived;
                _webSocket.OnError += OnError;
                _webSocket.OnClosed += OnClosed;
                _webSocket.Open();
            }
        }
        /// <summary>
        /// 服务器证书验证
        /// </summary>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the platform reported no policy errors of any
            // kind.
            return errors == SslPolicyErrors.None;
        }

        private void OnClosed(WebSocket ws, ushort code, string message)
        {
            Debugger.Log(string.Format("-WebSocket closed! Code: {0} Message: {1}\n", code, message));
        }

        private void OnError(WebSocket ws, string reason)
        {

        }

        /// <summary>
        /// Holds ordinary game messages; ProcessGameSendQueue drains it.
        /// </summary>
        private readonly ConcurrentQueue<SendMessage> _sendQueue = new ConcurrentQueue<SendMessage>();

        /// <summary>
        /// Holds only action-number-114 messages, which are drained before the game queue.
        /// </summary>
        private readonly ConcurrentQueue<SendMessage> _respiratorySystemQueue = new ConcurrentQueue<SendMessage>();

        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        private readonly SemaphoreSlim _respiratorySystemLock = new SemaphoreSlim(1, 1);



        /// <summary>
        /// byte.Parse throws if ActionNum is not a whole number from 0 to 255, so the message is
        /// neither queued nor sent. Either branch ends by draining the game queue, so any call also
        /// retries game messages left over from earlier.
        /// </summary>
        public async Task SendMsg(SendMessage sendMessage)
        {
            Debugger.Log("Enqueue message: " + sendMessage);
            App.instance.UpdateNetworkDisconnectionAction(false);
            if (byte.Parse(sendMessage.ActionNum) == 114)
            {
                _respiratorySystemQueue.Enqueue(sendMessage);
                await RespiratorySystemSendQueue();
                await ProcessGameSendQueue();
            }
            else
            {
                _sendQueue.Enqueue(sendMessage);
                await ProcessGameSendQueue();
            }
        }


        /// <summary>
        /// Sends queued 114 messages one by one until the queue is empty or the socket is found
        /// closed. A message that cannot be sent goes back to the tail, so it follows any message
        /// queued after it.
        /// </summary>
        private async Task RespiratorySystemSendQueue()
        {
            if (_respiratorySystemQueue.Count > 0)
            {
                while (true)
                {
                    if (!_respiratorySystemQueue.TryDequeue(out var item))
                    {
                        break;
                    }
                    if (_webSocket == null || !_webSocket.IsOpen)
                    {
                        App.instance.UpdateNetworkDisconnectionAction(true);

                        Debugger.Log("重新入队  =   " + item);
                        _respiratorySystemQueue.Enqueue(item);
                        break;
                    }
                    Debugger.Log("发送 143  =   " + item.ActionNum);

                    Debugger.Log("发送信息  =  " + item);
                    Debugger.Log("Local Time: " + DateTime.Now);
                    Debugger.Log("_webSocket : " + _webSocket);
                    _webSocket.Send(item.ToByteArray());
                    _connectionFailCount = 0;
                    // Yielding after each send lets other continuations run between frames instead
                    // of sending the whole queue in one synchronous burst.
                    await Task.Yield();
                }
            }
        }

        /// <summary>
        /// Drains the game queue with per-action filters: a message dropped by a filter has already
        /// been dequeued and is not re-queued.
        /// </summary>
        private async Task ProcessGameSendQueue()
        {
            if (_sendQueue.Count > 0)
            {
                while (true)
                {
                    if (!_sendQueue.TryDequeue(out var item))
                    {
                        break;
                    }
                    if (_webSocket == null || !_webSocket.IsOpen)
                    {
                        App.instance.UpdateNetworkDisconnectionAction(true);

                        Debugger.Log("重新入队  =   " + item);
                        _sendQueue.Enqueue(item);
                        break;
                    }
                    Debugger.Log("发送 200  =   " + item.ActionNum);
                    switch (byte.Parse(item.ActionNum))
                    {
                        // Actions 106 to 109 are sent only for the hand currently being played.
                        // For example, an item with HandId 7 while GameControl.instance.HandId is
                        // 8 is discarded.
                        case 106:
                        case 107:
                        case 108:
                        case 109:

                            if (GameControl.instance.HandId == item.HandId)
                            {
                                SendMassage(item);
                               await Task.Yield();
                            }
                            break;

                        case 113:

                            {
                                Debugger.Log("是否可以发送113游戏结束" + TexasDeskInfoManager.DecideGameOver(item.HandId));
                                // If the hand is not over, the method returns at once: this 113
                                // item is discarded and the remaining queue waits for the next
                                // drain.
                                if (!TexasDeskInfoManager.DecideGameOver(item.HandId)) return;

                                SendMassage(item);
                                await Task.Yield();
                            }
                            break;
                        default:
                            SendMassage(item);
                            await Task.Yield();
                            break;
                    }

                }
            }

        }

        /// <summary>
        /// Serialises the message to protobuf bytes and sends it. A send that returns resets the
        /// failure counter.
        /// </summary>
        private void SendMassage(SendMessage sendMessage)
        {
            Debugger.Log("发送信息  =  " + sendMessage);
            Debugger.Log("Local Time: " + DateTime.Now);
            Debugger.Log("_webSocket : " + _webSocket);
            _webSocket.Send(sendMessage.ToByteArray());
            _connectionFailCount = 0;
        }


        /// <summary>
        /// Sends straight over the socket, skipping both queues and their filters, so _webSocket
        /// must already exist.
        /// </summary>
        public void KillGame(SendMessage sendMessage)
        {
            Debugger.Log("发送信息  =   " + sendMessage);
            Debugger.Log("Local Time: " + DateTime.Now);
            Debugger.Log("_webSocket : " + _webSocket);
            _webSocket.Send(sendMessage.ToByteArray());
            _connectionFailCount = 0;
        }

        public void CloseSocket()
        {
            // 1000 is the WebSocket normal-closure code. _webSocket is not cleared, so a later
            // OpenWebSocket call will not create a new socket.
            _webSocket.Close(1000, "Bye!");
        }

        public bool IsSocketOpened;
        private string _text = string.Empty;
        private bool _isSending;

        /// <summary>
        /// Text frames collected by OnMessageReceived; binary frames take a different path.
        /// </summary>
        private Queue<string> _msgQueue = new Queue<string>();

        private bool _isRespiratorySysteming;

        private int _connectionFailCount;   //发送失败次数

        public bool IsInitUser;

        public string id = "";

        /// <summary>
        /// Being async void, an exception here is not observed by the caller. Seat messages are
        /// removed from the pending queue first. A player not yet in GamePlayerDis logs in;
        /// otherwise pending messages are replayed according to GameCrashed and whether the chair
        /// panel exists.
        /// </summary>
        private async void OnOpen(WebSocket ws)
        {
            Debugger.Log("连接上后台数据信息");
            Debugger.Log($"WebSocket 已打开，IsOpen = {ws.IsOpen}");
            _connectionFailCount = 0;
            App.instance.UpdateNetworkDisconnectionAction(false);
            App.instance.IsHandlingDisconnection();
            MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkNormal;
            await CloseTakenSeat();
            Debugger.Log("连接上后台数据信息");
            if (!GameManager.GamePlayerDis.ContainsKey(GameInfoManager.PlayerId))
            {
                Debugger.Log("玩家第一次登录游戏");
                MessageSendScript.RequestSet(GetSetAction.Login);
            }
            else
            {

                Debugger.Log(" SelectChairPanel.instance"+ SelectChairPanel.instance);
                if (TexasDesk.instance.GameCrashed == GameCrashed.KillGame)
                {
                    // The count is read before the loop, so exactly that many items are sent
                    // directly, without the queue filters.
                    int killCount = MessageSendScript.mSendMessageQueue.Count;
                    for (int i = 0; i < killCount; i++)
                    {

                        SendMessage sendMessage = MessageSendScript.mSendMessageQueue.Dequeue();
                        Debugger.Log(" MessageSendScript.mSendMessage   " + sendMessage);
                        
                        _webSocket.Send(sendMessage.ToByteArray());
                    }
                }
                else
                {
                    if(SelectChairPanel.instance==null)
                    {

                        TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;

                        // Queues a fresh seat request through HasAlreadyTakenSeat(2) only when no
                        // action-110 message is already pending.
                        if (!MessageSendScript.mSendMessageQueue.Any(s => s.ActionNum == "110"))
                        {
                            MessageSendScript.HasAlreadyTakenSeat(2);
                        }
                       
                        App.instance.UpdateNetworkDisconnectionAction(false);
                        // Only the items present at this point are replayed, and each goes through
                        // SendMsg so the usual queue filters still apply.
                        int pendingCount = MessageSendScript.mSendMessageQueue.Count;
                        for (var i = 0; i < pendingCount; i++)
                        {
                            SendMessage sendMessage = MessageSendScript.mSendMessageQueue.Dequeue();
                            // Pending 106 messages are dropped rather than resent after
                            // reconnecting.
                            if (byte.Parse(sendMessage.ActionNum) != 106)
                            {
                                Debugger.Log(" MessageSendScript.mSendMessage   " + sendMessage);
                                if (sendMessage != null)
                                {
                                    await SendMsg(sendMessage);
                                }
                                
                            }
                        }

                    }
                    else
                    {
                        GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
                        // When the chair panel still exists, the queue of messages sent while not
                        // in a game is replayed instead of the main pending queue.
                        int noJoinCount = MessageSendScript.mNoJoinGameMessageQueue.Count;
                        for (int i = 0; i < noJoinCount; i++)
                        {

                            SendMessage sendMessage = MessageSendScript.mNoJoinGameMessageQueue.Dequeue();

                            Debugger.Log(" MessageSendScript.mSendMessage   " + sendMessage);
                            if (sendMessage != null)
                            {
                                await SendMsg(sendMessage);
                            }

                        }
                       
                    }
                    
                }

               
            }
           
            // Reached on every branch, after all replay awaits have finished.
            IsSocketOpened = true;
        }

        /// <summary>
        /// Removes every action-110 message from the pending queue while keeping the order of the
        /// rest. The work runs through Task.Run, off the socket callback.
        /// </summary>
        private async Task CloseTakenSeat()
        {
            await Task.Run(() =>
            {
                //移除集合中坐下消息
                List<SendMessage> sendMessageQueues = MessageSendScript.mSendMessageQueue.ToList();

                for (int i = 0; i < sendMessageQueues.Count; i++)
                {
                    if (byte.Parse(sendMessageQueues[i].ActionNum) == 110)
                    {
                        sendMessageQueues.RemoveAt(i);
                        // Stepping back after RemoveAt keeps adjacent matches from being skipped:
                        // for [110,105,110,110,120], indices 2 and 3 are both checked, leaving
                        // [105,120].
                        i--;
                    }
                }

                MessageSendScript.mSendMessageQueue.Clear();
                // The pending queue is replaced with a new instance, so code still holding the old
                // queue object sees it empty.
                MessageSendScript.mSendMessageQueue = new Queue<SendMessage>(sendMessageQueues);
                return;

            });
        }



        private void OnMessageReceived(WebSocket ws, string message)
        {
            _msgQueue.Enqueue(message);
        }
        /// <summary>
        /// Each binary frame must parse as a protobuf SendMessage whose ActionNum fits in a byte.
        /// Action 123 is handled immediately on this callback; every other action is queued, keyed
        /// by its action number, for MessageReceivingScript to process later.
        /// </summary>
        private void OnBytesReceived(WebSocket ws, byte[] data)
        {
            SendMessage sendMessage = SendMessage.Parser.ParseFrom(data);
            if (byte.Parse(sendMessage.ActionNum) == 123)
            {
                MessageReceivingScript.instance.DecideGlobalControlListCount(sendMessage);

                MessageDisposeScript.instance.DisposeGlobalControl(sendMessage);
            }
            else
            {
                
                MessageReceivingScript.instance.SendMessageQueue.Enqueue(new KeyValuePair<byte, SendMessage>(byte.Parse(sendMessage.ActionNum), sendMessage));
            }

            // Every binary frame, whatever its action, is reported to the heartbeat manager as
            // activity, with an empty string for the text.
            WebSocketHeartbeatManager.OnMessage(ws, string.Empty);

        }



    }
}
