using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace WebSocketServer
{
    /// <summary>
    /// One client of the WebSocketServer (RFC 6455): the HTTP upgrade handshake, then frames read
    /// and written on the TCP stream. Reading runs on the connection's own thread; what it reads
    /// goes to the server as events.
    /// </summary>
    public class WebSocketConnection
    {
        const string HandshakeGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        const int MaxHeaderBytes = 16 * 1024;

        public string id;
        public bool isOpen { get; private set; }

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly WebSocketServer server;
        readonly object sendLock = new object();
        bool closeSent;

        internal WebSocketConnection(TcpClient client, WebSocketServer server)
        {
            this.id = Guid.NewGuid().ToString();
            this.client = client;
            this.stream = client.GetStream();
            this.server = server;
        }

        /// <summary>
        /// Runs on the connection's thread until the client leaves: handshake, then frames.
        /// </summary>
        internal void Run()
        {
            try
            {
                if (!Handshake())
                {
                    return;
                }
                isOpen = true;
                server.Enqueue(new WebSocketEvent { type = WebSocketEventType.Open, connection = this });
                ReadFrames();
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
            finally
            {
                bool wasOpen = isOpen;
                isOpen = false;
                client.Close();
                if (wasOpen)
                {
                    server.Enqueue(new WebSocketEvent { type = WebSocketEventType.Close, connection = this });
                }
            }
        }

        /// <summary>
        /// Reads the HTTP upgrade request and answers 101 with the Sec-WebSocket-Accept key; any
        /// other request gets 400 and the connection ends.
        /// </summary>
        bool Handshake()
        {
            var header = new List<byte>();
            while (!EndsWithBlankLine(header))
            {
                int b = stream.ReadByte();
                if (b < 0 || header.Count >= MaxHeaderBytes)
                {
                    return false;
                }
                header.Add((byte)b);
            }
            string request = Encoding.ASCII.GetString(header.ToArray());
            string key = null;
            bool upgrade = false;
            string[] lines = request.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }
                string name = lines[i].Substring(0, colon).Trim();
                string value = lines[i].Substring(colon + 1).Trim();
                if (name.Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                {
                    key = value;
                }
                else if (name.Equals("Upgrade", StringComparison.OrdinalIgnoreCase) && value.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                {
                    upgrade = true;
                }
            }
            if (lines.Length == 0 || !lines[0].StartsWith("GET ") || !upgrade || string.IsNullOrEmpty(key))
            {
                byte[] bad = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\nContent-Length: 0\r\n\r\n");
                stream.Write(bad, 0, bad.Length);
                return false;
            }
            string accept;
            using (SHA1 sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + HandshakeGuid)));
            }
            byte[] response = Encoding.ASCII.GetBytes(
                "HTTP/1.1 101 Switching Protocols\r\n" +
                "Upgrade: websocket\r\n" +
                "Connection: Upgrade\r\n" +
                "Sec-WebSocket-Accept: " + accept + "\r\n\r\n");
            lock (sendLock)
            {
                stream.Write(response, 0, response.Length);
            }
            return true;
        }

        static bool EndsWithBlankLine(List<byte> bytes)
        {
            int n = bytes.Count;
            return n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n';
        }

        /// <summary>
        /// Reads frames until a Close frame or the end of the stream. Text (and binary) messages,
        /// fragmented or not, become Message events; a Ping is answered with a Pong.
        /// </summary>
        void ReadFrames()
        {
            var message = new MemoryStream();
            bool inMessage = false;
            while (true)
            {
                byte[] head = ReadExactly(2);
                if (head == null)
                {
                    return;
                }
                bool fin = (head[0] & 0x80) != 0;
                var opCode = (WebSocketOpCode)(head[0] & 0x0f);
                bool masked = (head[1] & 0x80) != 0;
                long length = head[1] & 0x7f;
                if (length == 126)
                {
                    byte[] ext = ReadExactly(2);
                    if (ext == null) return;
                    length = (ext[0] << 8) | ext[1];
                }
                else if (length == 127)
                {
                    byte[] ext = ReadExactly(8);
                    if (ext == null) return;
                    length = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        length = (length << 8) | ext[i];
                    }
                }
                if (!masked || length < 0 || length > int.MaxValue)
                {
                    // Clients must mask their frames (RFC 6455 5.1): protocol error.
                    SendClose(1002);
                    return;
                }
                byte[] mask = ReadExactly(4);
                byte[] payload = ReadExactly((int)length);
                if (mask == null || payload == null)
                {
                    return;
                }
                for (int i = 0; i < payload.Length; i++)
                {
                    payload[i] ^= mask[i % 4];
                }

                switch (opCode)
                {
                    case WebSocketOpCode.Text:
                    case WebSocketOpCode.Binary:
                    case WebSocketOpCode.Continuation:
                        if (opCode != WebSocketOpCode.Continuation)
                        {
                            message.SetLength(0);
                            inMessage = true;
                        }
                        else if (!inMessage)
                        {
                            SendClose(1002);
                            return;
                        }
                        message.Write(payload, 0, payload.Length);
                        if (fin)
                        {
                            string data = Encoding.UTF8.GetString(message.ToArray());
                            message.SetLength(0);
                            inMessage = false;
                            server.Enqueue(new WebSocketEvent
                            {
                                type = WebSocketEventType.Message,
                                connection = this,
                                message = new WebSocketMessage(this, data)
                            });
                        }
                        break;
                    case WebSocketOpCode.Ping:
                        SendFrame(WebSocketOpCode.Pong, payload);
                        break;
                    case WebSocketOpCode.Pong:
                        break;
                    case WebSocketOpCode.Close:
                        // Answer with the same status code, then end.
                        ushort code = payload.Length >= 2 ? (ushort)((payload[0] << 8) | payload[1]) : (ushort)1000;
                        SendClose(code);
                        return;
                    default:
                        SendClose(1002);
                        return;
                }
            }
        }

        byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Sends a text message to this client; does nothing once the connection is closed.
        /// </summary>
        public void Send(string text)
        {
            if (!isOpen || closeSent)
            {
                return;
            }
            try
            {
                SendFrame(WebSocketOpCode.Text, Encoding.UTF8.GetBytes(text ?? ""));
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Sends a Close frame (1000, normal closure) and ends the connection.
        /// </summary>
        public void Close()
        {
            try
            {
                SendClose(1000);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            isOpen = false;
            client.Close();
        }

        void SendClose(ushort code)
        {
            lock (sendLock)
            {
                if (closeSent)
                {
                    return;
                }
                closeSent = true;
            }
            SendFrame(WebSocketOpCode.Close, new[] { (byte)(code >> 8), (byte)(code & 0xff) });
        }

        /// <summary>
        /// Writes one unmasked, final frame (servers do not mask, RFC 6455 5.1).
        /// </summary>
        void SendFrame(WebSocketOpCode opCode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | (int)opCode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else if (payload.Length <= ushort.MaxValue)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)(payload.Length & 0xff));
            }
            else
            {
                frame.WriteByte(127);
                long length = payload.Length;
                for (int i = 7; i >= 0; i--)
                {
                    frame.WriteByte((byte)((length >> (8 * i)) & 0xff));
                }
            }
            frame.Write(payload, 0, payload.Length);
            byte[] bytes = frame.ToArray();
            lock (sendLock)
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
