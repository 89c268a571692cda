/*
 * Keeps a WebSocket connection checked. The constructor subscribes to incoming messages, and each
 * one stamps the receive time. StartHeartbeat runs an async loop that waits HeartbeatIntervalMs,
 * compares that time with the clock and then sends a heartbeat message. If nothing has arrived for
 * longer than HeartbeatTimeoutMs, the loop logs an error, raises OnHeartbeatDisconnect and ends. A
 * closed socket or a StopHeartbeat call also ends it.
 */
using BestHTTP.WebSocket;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class WebSocketHeartbeatManager
    {
        // ===================== 配置项（后端要求毫秒）=====================
        public int HeartbeatIntervalMs;
        public int HeartbeatTimeoutMs;

        // 心跳指令
        private const string HeartbeatSendMsg = "{\"op\":\"heartbeat\"}";
        private const string HeartbeatAckKey = "\"op\":\"heartbeat_ack\"";

        // ===================== 核心变量 =====================
        private readonly WebSocket _ws;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Static, so every instance shares one receive timestamp, held in Unix milliseconds.
        /// </summary>
        private static long _lastRecvTime = 0;
        private bool _running = false;

        public Action OnHeartbeatDisconnect;

        // 订阅消息
        public WebSocketHeartbeatManager(WebSocket ws)
        {
            _ws = ws;
            _ws.OnMessage += OnMessage;
        }

        /// <summary>
        /// 启动心跳
        /// </summary>
        public void StartHeartbeat()
        {
            // Stopping first cancels any earlier loop of this instance before a new token is made.
            // The timestamp is reset so the first check does not time out at once.
            StopHeartbeat();
            _lastRecvTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            _running = true;
            _cts = new CancellationTokenSource();
            RunHeartbeatLoop(_cts.Token);
        }

        /// <summary>
        /// 停止心跳
        /// </summary>
        public void StopHeartbeat()
        {
            _running = false;
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
        }

        /// <summary>
        /// 收到消息就更新时间
        /// </summary>
        public static void OnMessage(WebSocket ws, string text)
        {
            _lastRecvTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 心跳主循环
        /// </summary>
        private async Task RunHeartbeatLoop(CancellationToken token)
        {
            try
            {
                while (_running && !token.IsCancellationRequested)
                {
                    // Cancelling the token ends the delay with OperationCanceledException, which
                    // the first catch swallows.
                    await Task.Delay(HeartbeatIntervalMs, token);

                    if (!_ws.IsOpen || token.IsCancellationRequested)
                    {
                        break;
                    }

                    // 超时判断：毫秒判断
                    if (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _lastRecvTime > HeartbeatTimeoutMs)
                    {
                        Debug.LogError("心跳超时，连接已僵死");
                        OnHeartbeatDisconnect?.Invoke();
                        return;
                    }

                    _ws.Send(HeartbeatSendMsg);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                Debug.LogError($"心跳异常: {e}");
            }
        }
    }
}
