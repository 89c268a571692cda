// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket, not available here): only the members this project calls.
// A real client over .NET's ClientWebSocket. Open() connects on a worker task; every callback (OnOpen,
// OnMessage, OnBinary, OnClosed, OnError) comes back on the Unity loop thread through EngineLoop.Post.
// The PROGRAM_SERVER setting redirects ws/wss URLs like UnityWebRequest does for http/https.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// A connection runs as two worker tasks sharing one ClientWebSocket. Run connects, then
    /// receives, joining fragments in a MemoryStream until a message ends. SendLoop starts once the
    /// connection is made and sends the unbounded outgoing queue in order; Send adds to that queue
    /// only while the state is Open. Closed and Fail both claim the finished flag with
    /// Interlocked.Exchange, so whichever runs first alone removes the socket from live, completes
    /// the queue and posts OnClosed or OnError, and later calls do nothing. State becomes Closed
    /// only inside that posted callback, on the loop thread.
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, string reason);

    public enum WebSocketStates : byte { Connecting, Open, Closing, Closed, Unknown }

    public sealed class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public Uri Uri { get; }
        public WebSocketStates State { get; private set; } = WebSocketStates.Unknown;
        public bool IsOpen => State == WebSocketStates.Open;

        ClientWebSocket socket;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Channel<(byte[] data, WebSocketMessageType type)> outgoing = Channel.CreateUnbounded<(byte[], WebSocketMessageType)>();
        int finished;
        Task sendTask = Task.CompletedTask;

        static readonly ConcurrentDictionary<WebSocket, bool> live = new ConcurrentDictionary<WebSocket, bool>();

        public WebSocket(Uri uri) { Uri = uri; }

        // Called when the application quits: every socket still open is aborted, as its connection goes away.
        internal static void AbortAll()
        {
            foreach (var ws in live.Keys)
            {
                try { ws.socket?.Abort(); } catch { }
                ws.Closed(1001, "Application quit");
            }
        }

        // ws://host/path becomes PROGRAM_SERVER's host and port with the same path and query.
        internal static Uri Redirect(Uri uri)
        {
            bool secure = uri.Scheme == "wss" || uri.Scheme == "https";
            var asHttp = new UriBuilder(uri) { Scheme = secure ? "https" : "http", Port = uri.IsDefaultPort ? -1 : uri.Port }.Uri.AbsoluteUri;
            var target = new Uri(UnityWebRequest.ApplyProgramServer(asHttp));
            return new UriBuilder(target) { Scheme = target.Scheme == "https" ? "wss" : "ws", Port = target.IsDefaultPort ? -1 : target.Port }.Uri;
        }

        public void Open()
        {
            if (State != WebSocketStates.Unknown) return;
            State = WebSocketStates.Connecting;
            socket = new ClientWebSocket();
            live[this] = true;
            Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                await socket.ConnectAsync(Redirect(Uri), cancel.Token);
            }
            catch (Exception e)
            {
                Fail(e.Message);
                return;
            }
            EngineLoop.Post(() =>
            {
                if (State != WebSocketStates.Connecting) return;
                State = WebSocketStates.Open;
                OnOpen?.Invoke(this);
            });
            sendTask = Task.Run(SendLoop);
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    var r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = socket.CloseStatusDescription ?? string.Empty;
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None); } catch { }
                        Closed(code, reason);
                        return;
                    }
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        EngineLoop.Post(() => { if (State == WebSocketStates.Open || State == WebSocketStates.Closing) OnMessage?.Invoke(this, text); });
                    }
                    else
                        EngineLoop.Post(() => { if (State == WebSocketStates.Open || State == WebSocketStates.Closing) OnBinary?.Invoke(this, data); });
                }
            }
            catch (Exception e)
            {
                if (State == WebSocketStates.Closing && socket.CloseStatus != null)
                    Closed((ushort)socket.CloseStatus.Value, socket.CloseStatusDescription ?? string.Empty);
                else
                    Fail(e.Message);
            }
        }

        async Task SendLoop()
        {
            try
            {
                await foreach (var item in outgoing.Reader.ReadAllAsync(cancel.Token))
                    await socket.SendAsync(new ArraySegment<byte>(item.data), item.type, true, cancel.Token);
            }
            catch (OperationCanceledException) { }
            catch (Exception e) { Fail(e.Message); }
        }

        void Closed(ushort code, string reason)
        {
            if (Interlocked.Exchange(ref finished, 1) != 0) return;
            live.TryRemove(this, out _);
            outgoing.Writer.TryComplete();
            EngineLoop.Post(() => { State = WebSocketStates.Closed; OnClosed?.Invoke(this, code, reason); });
        }

        void Fail(string reason)
        {
            if (Interlocked.Exchange(ref finished, 1) != 0) return;
            live.TryRemove(this, out _);
            outgoing.Writer.TryComplete();
            cancel.Cancel();
            EngineLoop.Post(() => { State = WebSocketStates.Closed; OnError?.Invoke(this, reason); });
        }

        public void Send(string message)
        {
            if (!IsOpen) return;
            outgoing.Writer.TryWrite((Encoding.UTF8.GetBytes(message ?? string.Empty), WebSocketMessageType.Text));
        }

        public void Send(byte[] buffer)
        {
            if (!IsOpen || buffer == null) return;
            outgoing.Writer.TryWrite(((byte[])buffer.Clone(), WebSocketMessageType.Binary));
        }

        public void Close() => Close(1000, "Bye!");

        public void Close(UInt16 code, string message)
        {
            if (State != WebSocketStates.Open && State != WebSocketStates.Connecting) return;
            if (State == WebSocketStates.Connecting) { Fail("Closed before the connection was made"); return; }
            State = WebSocketStates.Closing;
            Task.Run(async () =>
            {
                try
                {
                    // The queued messages go out first, then the close frame; the receive loop reports the server's answer.
                    outgoing.Writer.TryComplete();
                    await sendTask;
                    await socket.CloseOutputAsync((WebSocketCloseStatus)code, message, cancel.Token);
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    if (Volatile.Read(ref finished) == 0) { socket.Abort(); Closed(code, message); }
                }
                catch (Exception) { Closed(code, message); }
            });
        }
    }
}
