/*
 * Three socket event kinds; Open is 0 and so the default value.
 */
namespace WebSocketServer
{
    public enum WebSocketEventType
    {
        Open,
        Close,
        Message
    }
}
