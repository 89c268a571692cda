/*
 * Subclasses a WebSocket server and logs the connection id on open and close, and the ids and data
 * of each message. onMessageReceived replies to the client and may store the message text as
 * GameStart.CurrentSpaceId. GetSpaceDataCallBack turns a space's posX and posY into numbers and
 * passes them, with posZ, to SearchGeocodeUserInput.Ins. TestSendReceive creates the
 * BestHttpController in the networking field on its first call. InitPlayerOnNet shares that field
 * and needs it to be set first.
 */
using System.Globalization;
using UnityEngine;
using WebSocketServer;


public class MyWebSocketServer : WebSocketServer.WebSocketServer
{
    BestHttpController networking;
    public override void OnOpen(WebSocketConnection connection)
    {
        Debugger.Log(connection.id);
    }

    public override void OnMessage(WebSocketMessage message)
    {
        Debugger.Log(message.connection.id);
        Debugger.Log(message.id);
        Debugger.Log(message.data);
    }
    public override void OnClose(WebSocketConnection connection)
    {
        Debugger.Log(connection.id);
    }
   
    public void onConnectionOpened(WebSocketConnection connection)
    {
        Debugger.Log("Connection opened: " + connection.id);
    }
    public void onMessageReceived(WebSocketMessage message)
    {

        Debugger.Log("Received new message: " + message.data);
        // The scene name comparison is exact and case-sensitive. A client in "PlayerMaps" or
        // "PlayerMapsMapBox" gets its own text echoed back, and any other scene gets the reminder.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("PlayerMaps") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("PlayerMapsMapBox"))
        {
            SendMessageToClient("Received your message:" + message.data);
        }
        else
        {

            SendMessageToClient("Please make sure you are in the map scene.");
        }
        // This check runs after the reply, whatever the scene. The whole text is stored, prefix
        // included: "CalriniaMetaverse:42" becomes CurrentSpaceId "CalriniaMetaverse:42", not
        // "42". Contains matches the prefix anywhere in the text.
        if (message.data.Contains("CalriniaMetaverse:") || message.data.Contains("calriniaMetaverse:")) {
            GameStart.CurrentSpaceId = message.data;

            Debugger.Log("MyWebSocketServer：GameStart.CurrentSpaceId======== "+GameStart.CurrentSpaceId);
        }

    }

    void Update()
    {
        // Update is called once per frame

    }

    public void onConnectionClosed(WebSocketConnection connection)
    {
        Debugger.Log("Connection closed: " + connection.id);
    }




    void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("newSpaceData.status========" + newSpaceData.status);
        // A null or empty status means the space was not found on the map, so the lookup ends with
        // a log.
        if (string.IsNullOrEmpty(newSpaceData.status))
        {


            Debugger.Log("This Space is not deployed on Earth, please try again");

        }
        else
        {
            Debugger.Log("Search success!");
            string latLon = newSpaceData.posX + "," + newSpaceData.posY;
            Debugger.Log("GetSpaceDataCallBack:"+latLon);
         
           
            // The invariant culture makes "12.5" parse as 12.5 on any device locale. A non-numeric
            // posX or posY throws FormatException. posZ is passed through as received.
            SearchGeocodeUserInput.Ins.AutoTransferAddress(double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), newSpaceData.posZ);
            


               
        }


    }

    void GetErrorSpaceDataCallBack()
    {
        Debugger.Log("Space ID is incorrect or not exist. Please re-enter it.");
    }
    public void TestSendReceive() {
        // Only the first call creates and opens the controller. Later calls reuse it and just
        // send.
        if (networking == null)
        {
            networking = new BestHttpController();
            networking.OpenWebSocket();
            

        }
        networking.SendMsg("{abc");

    }
    /// <summary>
    /// networking must already be set, for example by TestSendReceive, before this handler runs.
    /// </summary>
    void InitPlayerOnNet(string userId)
    {

        //接收信息的事件必须主动取消监听，不然每次调用方法的时候都会产生一个监听事件
        networking.InitPlayerHandler -= InitPlayerOnNet;
        Debugger.Log("start send GameStart.CurrentSpaceId.");
        networking.SendMsg("{abc");


    }
}
