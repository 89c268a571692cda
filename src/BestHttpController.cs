/*
 * Wraps one BestHTTP WebSocket connection for the game. OpenWebSocket creates and opens the socket
 * once and wires its events, while SendMsg opens it on demand and holds messages in a pending
 * queue until OnOpen flushes them. Received text frames are appended to MsgQueue for other code to
 * drain. OnClosed or OnError drop the socket, so the next SendMsg builds a new one.
 */
using BestHTTP.WebSocket;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class BestHttpController
{
    public delegate void OneParaFunc(string id);
    string address = "ws://127.0.0.1:9527//api/v1/calrinia/ws/";
    WebSocket _webSocket;
    string _text = string.Empty;
    public string id = "";
    public bool IsSocketOpened = false;

    /// <summary>
    /// OnMessageReceived adds text frames here in arrival order. Nothing in this class dequeues
    /// them, so readers take them through MsgQueue.
    /// </summary>
    Queue<string> _msgQueue = new Queue<string>();
    /// <summary>
    /// Holds messages sent before the socket is open. OnOpen sends them in the order SendMsg queued
    /// them.
    /// </summary>
    Queue<string> _pendingSendQueue = new Queue<string>();

    public bool IsInitUser = false;

    public Queue<string> MsgQueue
    {
        get { return _msgQueue; }
    }
    public WebSocket WebSocket
    {
        get { return _webSocket; }
    }
    public string Address
    {
        get { return address; }
    }
    public string Text
    {
        get { return _text; }
    }
    public event OneParaFunc InitPlayerHandler;
    public void OpenWebSocket()
    {
        // A non-null socket means one is already open or opening, so a second call does nothing
        // until OnClosed or OnError clears the field.
        if (_webSocket == null)
        {
            Debugger.Log("WebSocket:ws://127.0.0.1:9527/");
            _webSocket = new WebSocket(new Uri("ws://127.0.0.1:9527/"));
            // These ServicePointManager settings are process-wide. The callback accepts a
            // certificate only when the chain reports no policy errors.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            _webSocket.OnOpen += OnOpen;
            _webSocket.OnMessage += OnMessageReceived;
            _webSocket.OnClosed += OnClosed;
            _webSocket.OnError += OnError;
            _webSocket.OnBinary += OnBytesReceived;
            _webSocket.Open();
        }
    }
    bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    public void SendMsg(String msg)
    {
        try
        {
            if (_webSocket == null)
            {
                OpenWebSocket();
                GameStart.SetNetWorkingInstance(this);
            }
            // If the socket is not open yet, the message is held and sent from OnOpen. Any
            // exception sends the user to the login page.
            if (!_webSocket.IsOpen)
            {
                _pendingSendQueue.Enqueue(msg);
                return;
            }
            _webSocket.Send(msg);
            Debugger.Log("WebSocket send end.");
        }
        catch
        {
            Application.OpenURL("https://app.example/api/v1/user/login");
        }      
    }

    public void CloseSocket()
    {
        _webSocket.Close(1000, "Bye!");
    }

    void OnOpen(WebSocket ws)
    {
        Debugger.Log("-WebSocket Open!\n");
        IsSocketOpened = true;
        // Pending messages are flushed before the init handler runs, so anything queued by SendMsg
        // goes out first.
        while (_pendingSendQueue.Count > 0)
        {
            ws.Send(_pendingSendQueue.Dequeue());
        }
        if (IsInitUser)
        {
            // The event is invoked without a null check, so a subscriber must be attached whenever
            // IsInitUser is true.
            InitPlayerHandler(GameStart.CurrentUserId);
        }
    }

    void OnMessageReceived(WebSocket ws, string message)
    {
        Debugger.Log("OnMessgeReceived " + message);
        _msgQueue.Enqueue(message);
    }

    void OnBytesReceived(WebSocket ws, byte[] data)
    {
        // Binary frames are only logged, and their payload is dropped.
        Debugger.Log("OnMessgeReceived byte[] data");
    }

    void OnClosed(WebSocket ws, UInt16 code, string message)
    {
        Debugger.Log(string.Format("-WebSocket closed! Code: {0} Message: {1}\n", code, message));
        // Clearing the field lets SendMsg and OpenWebSocket create a fresh socket on the next
        // call.
        _webSocket = null;
    }

    void OnError(WebSocket ws, string reason)
    {
        Debugger.Log(string.Format("-An error occured: {0}\n", reason));
        _webSocket = null;
    }
}

public class ClientRequest
{
    public string type;
}
