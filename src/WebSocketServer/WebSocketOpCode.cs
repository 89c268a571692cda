/*
 * Names WebSocket frame opcodes by their protocol values: data frames below 0x8, control frames
 * from 0x8.
 */
namespace WebSocketServer
{
    internal enum WebSocketOpCode
    {
        Continuation = 0x0,
        Text = 0x1,
        Binary = 0x2,
        /// <summary>
        /// 0x3 to 0x7 have no member, so casting those yields an unnamed value.
        /// </summary>
        Close = 0x8,
        Ping = 0x9,
        Pong = 0xa
    }
}
