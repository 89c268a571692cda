using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;

namespace WebSocketServer
{
    [Serializable]
    public class WebSocketOpenEvent : UnityEvent<WebSocketConnection> { }

    [Serializable]
    public class WebSocketMessageEvent : UnityEvent<WebSocketMessage> { }

    [Serializable]
    public class WebSocketCloseEvent : UnityEvent<WebSocketConnection> { }

    /// <summary>
    /// A WebSocket server (RFC 6455) on address:port, started with the component. Clients are
    /// accepted and read on background threads; their open, message and close events are handed
    /// on the main thread, once a frame, to the overridable OnOpen/OnMessage/OnClose and then to
    /// the onOpen/onMessage/onClose listeners.
    /// </summary>
    public class WebSocketServer : MonoBehaviour
    {
        public string address = "127.0.0.1";
        public int port = 8080;

        public WebSocketOpenEvent onOpen = new WebSocketOpenEvent();
        public WebSocketMessageEvent onMessage = new WebSocketMessageEvent();
        public WebSocketCloseEvent onClose = new WebSocketCloseEvent();

        TcpListener listener;
        Thread listenerThread;
        readonly ConcurrentQueue<WebSocketEvent> events = new ConcurrentQueue<WebSocketEvent>();
        readonly List<WebSocketConnection> connections = new List<WebSocketConnection>();

        void Start()
        {
            try
            {
                IPAddress ip = string.IsNullOrEmpty(address) ? IPAddress.Any : IPAddress.Parse(address);
                listener = new TcpListener(ip, port);
                listener.Start();
            }
            catch (Exception e)
            {
                Debugger.LogError("WebSocketServer could not listen on " + address + ":" + port + ": " + e.Message);
                listener = null;
                return;
            }
            listenerThread = new Thread(ListenForClients) { IsBackground = true, Name = "WebSocketServer" };
            listenerThread.Start();
            // A coroutine, not Update, so a subclass with its own Update still gets its events.
            StartCoroutine(DispatchEvents());
        }

        void ListenForClients()
        {
            // StopServer clears the field from the main thread; this thread keeps the listener it started with.
            TcpListener started = listener;
            while (started != null)
            {
                TcpClient client;
                try
                {
                    client = started.AcceptTcpClient();
                }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                var connection = new WebSocketConnection(client, this);
                new Thread(connection.Run) { IsBackground = true, Name = "WebSocketConnection " + connection.id }.Start();
            }
        }

        internal void Enqueue(WebSocketEvent e)
        {
            events.Enqueue(e);
        }

        IEnumerator DispatchEvents()
        {
            while (true)
            {
                while (events.TryDequeue(out WebSocketEvent e))
                {
                    switch (e.type)
                    {
                        case WebSocketEventType.Open:
                            connections.Add(e.connection);
                            OnOpen(e.connection);
                            onOpen.Invoke(e.connection);
                            break;
                        case WebSocketEventType.Message:
                            OnMessage(e.message);
                            onMessage.Invoke(e.message);
                            break;
                        case WebSocketEventType.Close:
                            connections.Remove(e.connection);
                            OnClose(e.connection);
                            onClose.Invoke(e.connection);
                            break;
                    }
                }
                yield return null;
            }
        }

        public virtual void OnOpen(WebSocketConnection connection) { }

        public virtual void OnMessage(WebSocketMessage message) { }

        public virtual void OnClose(WebSocketConnection connection) { }

        /// <summary>
        /// Sends the text to every open client.
        /// </summary>
        public void SendMessageToClient(string msg)
        {
            foreach (WebSocketConnection connection in connections.ToArray())
            {
                connection.Send(msg);
            }
        }

        void OnDestroy()
        {
            StopServer();
        }

        void OnApplicationQuit()
        {
            StopServer();
        }

        void StopServer()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            foreach (WebSocketConnection connection in connections.ToArray())
            {
                connection.Close();
            }
            connections.Clear();
        }
    }
}
