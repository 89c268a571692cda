using System;

namespace WebSocketServer
{
    /// <summary>
    /// A message a client sent: the connection it came on, its own id and its text.
    /// </summary>
    public class WebSocketMessage
    {
        public WebSocketConnection connection;
        public string id;
        public string data;

        public WebSocketMessage(WebSocketConnection connection, string data)
        {
            this.id = Guid.NewGuid().ToString();
            this.connection = connection;
            this.data = data;
        }
    }

    /// <summary>
    /// What happened on a connection, queued by the connection's thread for the server to hand to
    /// its listeners on the main thread.
    /// </summary>
    internal struct WebSocketEvent
    {
        public WebSocketEventType type;
        public WebSocketConnection connection;
        public WebSocketMessage message;
    }
}
