/*
 * Mirror NetworkManager subclass that exposes itself as a static Ins, sets the address clients
 * connect to, and reacts to connection events. When a client leaves, the server drops that
 * client's name entry, reports the leave to MyNetworkServer and removes its battle data, all
 * before base cleanup runs. When the local client disconnects, any open vehicle control UI is
 * closed. The two connected flags are plain booleans set by these callbacks.
 */
using MS;
using Mirror;
using UnityEngine;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class MyNetworkManager : NetworkManager
{
    public bool isClientConnected = false, isServerConnected = false;
    public static MyNetworkManager Ins { get; private set; }

    public override void Awake()
    {
        base.Awake();
        // Ins points to whichever instance ran Awake most recently.
        Ins = this;
        Debugger.Log("Server Started.");
    }

    public void SetHostname(string hostname)
    {
        Debugger.Log("hostname==========" + hostname);
        // Mirror uses networkAddress as the host when the client starts, so call this before
        // starting.
        networkAddress = hostname;
    }

    public override void OnClientError(TransportError error, string reason)
    {
        base.OnClientError(error, reason);
        Debugger.LogError("conncet error = " + error.ToString() + "     " + reason);
    }

    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        // Set false whenever any one client leaves, even if other clients are still connected.
        isServerConnected = false;

        if (conn.authenticationData != null)
            ChatAuthenticator.playerNamesAndSkinCodes.Remove((string)conn.authenticationData);

        //用于判断玩家是否离开地图（station,space或者更新装修页面）
        if (conn.identity != null && conn.identity.GetComponent<MirrorPlayer>() != null)
        {
            bool isEnterSpace = conn.identity.GetComponent<MirrorPlayer>().isEnterSpace;

            string serverPlayerId = conn.identity.GetComponent<MirrorPlayer>().serverUserId;
            string serverSessionId = conn.identity.GetComponent<MirrorPlayer>().serverSessionId;
            // Relies on MyNetworkServer.Ins, which is only assigned in
            // MyNetworkServer.OnStartServer.
            MyNetworkServer.Ins.PlayerLeftSpace(serverPlayerId, serverSessionId);

            // Requires the same player object to also carry a PlayerGameController.
            string battlePlayerName_Camp = conn.identity.GetComponent<PlayerGameController>().battlePlayerName_Camp;
            BattleMgr.Ins.RemoveDisconnectBattlePlayerData(battlePlayerName_Camp, conn.identity.gameObject);
        }
        base.OnServerDisconnect(conn);
    }

    public override void OnServerConnect(NetworkConnectionToClient conn)
    {
        base.OnServerConnect(conn);
        isServerConnected = true;
    }

    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();

        isClientConnected = false;

        Debugger.Log("OnClientDisconnect");

        // Checked because UIMgr may not exist when the disconnect arrives; each window is closed
        // only if it is currently open.
        if (SingletonMono<UIMgr>.Ins != null)
        {
            if (SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null)
                SingletonMono<UIMgr>.Ins.Close(UIType.UICarController);

            if (SingletonMono<UIMgr>.Ins.GetUI<UIHelicopterController>() != null)
                SingletonMono<UIMgr>.Ins.Close(UIType.UIHelicopterController);

            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null)
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
        }
    }

    public override void OnClientConnect()
    {
        base.OnClientConnect();

        isClientConnected = true;

        // Logs only when the connection already has a spawned identity with a nonzero netId.
        if (NetworkClient.connection != null)
        {
            if (NetworkClient.connection.identity != null)
            {
                if (NetworkClient.connection.identity.netId > 0)
                {
                    Debugger.Log($"{NetworkClient.connection.identity.netId}:{NetworkClient.connection.identity.name}");
                }
            }
        }
    }
}
