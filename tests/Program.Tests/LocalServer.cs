using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

// The game's servers on a free loopback port: PROGRAM_SERVER sends every request of UnityWebRequest, BestHTTP and the
// OpenAI/Mapbox clients here (path and query kept) while the server lives; Dispose puts back the value it had (the
// game-server stand-in's address when the tests run with its settings).
class LocalServer : IDisposable
{
    protected readonly HttpListener listener = new HttpListener();
    public readonly int Port = FreePort();
    // Every request answered: method, path+query, body.
    public readonly ConcurrentQueue<(string Method, string Url, string Body)> Requests = new();
    readonly string programServer = Environment.GetEnvironmentVariable("PROGRAM_SERVER");

    protected LocalServer()
    {
        listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        listener.Start();
        Environment.SetEnvironmentVariable("PROGRAM_SERVER", $"http://127.0.0.1:{Port}");
    }

    // answer(path) gives the status and the JSON body.
    public LocalServer(Func<string, (int, string)> answer) : this() => Task.Run(() => Serve(answer));

    // Answers every request with 200 and this JSON.
    public LocalServer(string json) : this(_ => (200, json)) { }

    async Task Serve(Func<string, (int, string)> answer)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Requests.Enqueue((context.Request.HttpMethod, context.Request.Url.PathAndQuery, body));
            var (status, text) = answer(context.Request.Url.AbsolutePath);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    public static int FreePort()
    {
        using var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PROGRAM_SERVER", programServer);
        listener.Close();
    }
}

// A server that takes WebSocket upgrades (the poker server): the test trades messages on the accepted socket.
sealed class LocalWebSocketServer : LocalServer
{
    public string LastPath;

    public async Task<WebSocket> Accept()
    {
        HttpListenerContext context = await listener.GetContextAsync();
        LastPath = context.Request.Url.AbsolutePath;
        return (await context.AcceptWebSocketAsync(null)).WebSocket;
    }

    // The next whole message (all its frames) and its type.
    public static async Task<(byte[] Data, WebSocketMessageType Type)> Receive(WebSocket ws)
    {
        var buffer = new byte[64 * 1024];
        int count = 0;
        WebSocketReceiveResult r;
        do
        {
            r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), CancellationToken.None);
            count += r.Count;
        } while (!r.EndOfMessage);
        return (buffer.AsSpan(0, count).ToArray(), r.MessageType);
    }
}

static class Frames
{
    // Ticks the player loop in real time (answers, socket events and awaits come back through it) until done(),
    // or false after ms milliseconds. Frames are 1/60 s of game time 1 ms apart, so game waits pass quickly; inStep
    // makes each frame 10 ms of game time and of real time, for code that mixes WaitForSeconds with real timers.
    public static bool TickUntil(Func<bool> done, int ms = 10000, bool inStep = false)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.ElapsedMilliseconds > ms) return false;
            EngineLoop.Tick(inStep ? 0.01f : 1f / 60f);
            Thread.Sleep(inStep ? 10 : 1);
        }
        return true;
    }
}
