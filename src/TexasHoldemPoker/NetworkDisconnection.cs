/*
 * Watches the shared WebSocket for a lost connection and drives automatic reconnection. On enable
 * it waits until MessageSendScript.Controller exposes a socket, subscribes to its close and error
 * events and starts a heartbeat monitor. Each of these three signals funnels into
 * TriggerDisconnection, which lets one handling coroutine run at a time. That coroutine unbinds,
 * clears send queues and game state and shows the disconnection panel. It then re-registers and
 * rebinds until the link reports normal or the retry limit is spent.
 */
using System;
using System.Collections;
using BestHTTP.WebSocket;
using Mirror;
using UnityEngine;
using GameControl = TexasHoldemPoker.GameControl;

namespace TexasHoldemPoker
{
    public class NetworkDisconnection : MonoBehaviour
    {
        /// <summary>
        /// Set on enable; cleared by OnDisable or when retries run out, which ends the retry loop.
        /// </summary>
        private bool _allowReconnect = true;
        private const int CheckIntervalMs = 2000;
        private System.Threading.CancellationTokenSource _cts;

        // 添加标志防止重复执行处理逻辑
        public bool mIsHandlingDisconnection = false;

        WebSocket _webSocket;
        private WebSocketHeartbeatManager _heartMgr;

        // 最大重连次数
        private const int MaxReconnectCount = 15;

        private void OnEnable()
        {
            Debugger.Log("开启网络断线检测");
            _allowReconnect = true;
            _cts = new System.Threading.CancellationTokenSource();
            StartCoroutine(WaitForWebSocketAndStart());
        }

        /// <summary>
        /// Polls once per frame with no timeout until a socket exists; the null-conditional keeps a
        /// missing Controller from throwing.
        /// </summary>
        IEnumerator WaitForWebSocketAndStart()
        {
            // 等待全局WebSocket初始化完成（登录、重连后会赋值）
            while (MessageSendScript.Controller?._webSocket == null)
            {
                yield return null;
            }

            // 初始化当前请求的WebSocket
            InitWebSocket(MessageSendScript.Controller._webSocket);
        }

        /// <summary>
        /// 绑定指定的WebSocket，初始化心跳/监听
        /// </summary>
        private void InitWebSocket(WebSocket ws)
        {
            // Unbinding first means a rebind never leaves handlers on the previous socket or two
            // heartbeat monitors running.
            CleanupWebSocket();
            Debugger.Log("开启网络断线检测");
            _webSocket = ws;
            // ✅ 监听断线
            _webSocket.OnClosed += OnSocketClosed;
            _webSocket.OnError += OnSocketError;

            // ✅ 初始化心跳（底层检测断线）
            _heartMgr = new WebSocketHeartbeatManager(ws);
            _heartMgr.HeartbeatIntervalMs = 2500;
            _heartMgr.HeartbeatTimeoutMs = 10000;
            _heartMgr.OnHeartbeatDisconnect += OnHeartbeatTimeout;
            _heartMgr.StartHeartbeat();
        }

        /// <summary>
        /// 清理旧WebSocket和心跳，防止内存泄漏
        /// </summary>
        private void CleanupWebSocket()
        {
            if (_heartMgr != null)
            {
                _heartMgr.StopHeartbeat();
                _heartMgr.OnHeartbeatDisconnect -= OnHeartbeatTimeout;
                _heartMgr = null;
            }

            if (_webSocket != null)
            {
                _webSocket.OnClosed -= OnSocketClosed;
                _webSocket.OnError -= OnSocketError;
                _webSocket = null;
            }
        }

        private void OnSocketClosed(WebSocket ws, ushort code, string msg)
        {
            Debugger.LogError($"[Network] Socket主动关闭 Code:{code}, Msg:{msg}");
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        private void OnSocketError(WebSocket ws, string err)
        {
            Debugger.LogError("[Network] Socket异常错误: " + err);
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        private void OnHeartbeatTimeout()
        {
            Debugger.LogError("[Network] 心跳超时，触发断线流程");
            TriggerDisconnection(TipsType.CheckNetwork);
        }

        /// <summary>
        /// 统一断线入口：防止多次触发重复逻辑
        /// </summary>
        private void TriggerDisconnection(TipsType tipsType)
        {
            // A close, an error and a heartbeat timeout can each fire for one outage; this flag
            // lets only the first start the handler until the handler clears it.
            if (mIsHandlingDisconnection)
                return;
            mIsHandlingDisconnection = true;
            StartCoroutine(HandleNetworkDisconnection(tipsType));
        }

        /// <summary>
        /// 断线处理 + 自动重连 协程
        /// </summary>
        public IEnumerator HandleNetworkDisconnection(TipsType tipsType)
        {
            // Distinguishes leaving the loop by break from running out of attempts.
            bool runFinish = false;
            // C# forbids yield inside a try block that has a catch, so the yields come after this
            // block. An exception here is logged and reconnection still proceeds.
            try
            {
                Debugger.Log("[Network] 开始断线处理流程");
                // Unbinds at once so further events from the failing socket cannot reach the
                // handlers during recovery.
                CleanupWebSocket();

                MessageSendScript.mSendMessageQueue.Clear();
                MessageSendScript.NetworkDisClearQueue();
                MessageSendScript.Controller.IsSocketOpened = false;

                // 清理游戏状态
                if (TexasDesk.instance != null)
                {
                    TexasDesk.instance.StopAnimatorPlay();
                    DisconnectReconnect.mJoinGameResp = null;
                }

                if (GameControl.instance != null)
                {
                    GameControl.instance.HandId = string.Empty;
                }

                // 更新网络状态
                MessageReceivingScript.instance.NetworkDisconnectionAction = NetworkDisconnectionAction.LinkBroken;
                App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkBroken);
                GameUIManage.ShowUIPanel(PanelName.DisconnectionNetwork);

                if (GameBasePanel.instance != null)
                {
                    GameBasePanel.instance.GameTips(GameTipsTextConfig.GetTipsText(tipsType));
                }
            }
            catch (Exception e)
            {
                Debugger.LogError($"[Network] 断线前置逻辑异常: {e}");
            }

            // ===================== 开始重连 =====================
            int retryCount = 0;
            while (_allowReconnect && retryCount < MaxReconnectCount)
            {
                // Ends the loop, counted as finished, when the object is no longer active in the
                // hierarchy.
                if (!gameObject.activeInHierarchy || this == null)
                {
                    Debugger.Log("[Network] 物体销毁，终止重连");
                    runFinish = true;
                    break;
                }
                retryCount++;
                Debugger.Log($"[Network] 第{retryCount}次尝试重连");
                // Each attempt waits one second and then re-registers, so giving up takes at least
                // 15 seconds.
                yield return new WaitForSeconds(1);
                MessageSendScript.Controller.IsSocketOpened = false;
                MessageSendScript.RegisterGame();
                // Yielding the IEnumerator runs it as a nested coroutine, so the check below waits
                // until a socket is present and bound.
                yield return WaitForWebSocketAndStart();
                // Success depends only on NetworkDisconnectionAction having been set back to
                // LinkNormal by other code; otherwise another attempt follows.
                if (MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal)
                {
                    Debugger.Log("[Network] 网络恢复正常，重连成功");
                    GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
                    runFinish = true;
                    break;
                }
            }

            // After 15 failed attempts _allowReconnect stays false until the next OnEnable, so
            // later disconnections still run cleanup and show the panel but do not retry.
            if (!runFinish && retryCount >= MaxReconnectCount)
            {
                Debugger.LogError("[Network] 重连次数耗尽，停止自动重连");
                _allowReconnect = false;
            }

            // Reached after every loop exit, so the next disconnection can be handled.
            mIsHandlingDisconnection = false;
        }

        private void OnDisable()
        {
            Debugger.Log("关闭网络断线检测，释放资源");
            if (DisconnectionNetworkPanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
            }

            _allowReconnect = false;
            // StopAllCoroutines can end a running handler before it clears
            // mIsHandlingDisconnection, so the flag is cleared here directly.
            mIsHandlingDisconnection = false;
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;

            CleanupWebSocket();
            StopAllCoroutines();
        }
    }
}
