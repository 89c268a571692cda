// Stand-in for BestHTTP's HTTPUpdateDelegator (BestHTTP, not available here): only the member this project calls.
namespace BestHTTP
{
    public class HTTPUpdateDelegator
    {
        // Called when the application wants to quit: open connections are dropped.
        public static bool UnityApplication_WantsToQuit()
        {
            BestHTTP.WebSocket.WebSocket.AbortAll();
            return true;
        }
    }
}
