/*
 * Mirror authenticator built around a "name_skincode" string. The client sends its stored string
 * when it connects. The server accepts it only if it is non-empty and not already in the static
 * set, records it on the connection and replies with code 100. Otherwise it replies with code 200
 * and rejects the connection a second later. The client accepts or rejects itself based on that
 * code.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// 玩家认证：客户端发送"用户名_皮肤码"，服务器在该名字未被占用时接受，
/// 并把它存入 connection.authenticationData（MirrorPlayer.OnStartServer 从那里读取玩家名）。
/// </summary>
[AddComponentMenu("")]
public class ChatAuthenticator : NetworkAuthenticator
{
    public static ChatAuthenticator Ins { get; private set; }

    /// <summary>
    /// Names taken on this server; MyNetworkManager removes a name when its connection leaves.
    /// </summary>
    public static readonly HashSet<string> playerNamesAndSkinCodes = new HashSet<string>();

    [Header("Client Username")]
    public string playerNameAndSkinCode;

    public struct AuthRequestMessage : NetworkMessage
    {
        public string authUserNameAndSkinCode;
    }

    public struct AuthResponseMessage : NetworkMessage
    {
        public byte code;       // 100 成功，200 名字已被占用
        public string message;
    }

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 设置客户端要发送的玩家名和皮肤码。
    /// </summary>
    public void SetPlayerNameAndSkinCode(string nameAndSkinCode)
    {
        playerNameAndSkinCode = nameAndSkinCode;
    }

    #region Server

    public override void OnStartServer()
    {
        // The false argument lets connections that are not yet authenticated send this message,
        // which is how authentication starts.
        NetworkServer.RegisterHandler<AuthRequestMessage>(OnAuthRequestMessage, false);
    }

    public override void OnStopServer()
    {
        NetworkServer.UnregisterHandler<AuthRequestMessage>();
    }

    /// <summary>
    /// Nothing to do on connect: the server waits for the client's AuthRequestMessage.
    /// </summary>
    public override void OnServerAuthenticate(NetworkConnectionToClient conn)
    {
    }

    void OnAuthRequestMessage(NetworkConnectionToClient conn, AuthRequestMessage msg)
    {
        string nameAndSkinCode = msg.authUserNameAndSkinCode;
        // The whole string is compared, so "a_1" and "a_2" both pass even though the name part is
        // the same.
        if (!string.IsNullOrEmpty(nameAndSkinCode) && !playerNamesAndSkinCodes.Contains(nameAndSkinCode))
        {
            // The name is reserved before ServerAccept, so a second request with the same string
            // is refused from this point on.
            playerNamesAndSkinCodes.Add(nameAndSkinCode);
            conn.authenticationData = nameAndSkinCode;
            conn.Send(new AuthResponseMessage { code = 100, message = "Success" });
            ServerAccept(conn);
        }
        else
        {
            conn.Send(new AuthResponseMessage { code = 200, message = "Username already in use...try again" });
            // The connection is marked unauthenticated right away, but it is only dropped after
            // the delay.
            conn.isAuthenticated = false;
            // 稍后断开，让拒绝消息先送达客户端
            StartCoroutine(DelayedDisconnect(conn, 1f));
        }
    }

    IEnumerator DelayedDisconnect(NetworkConnectionToClient conn, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // ServerReject runs after waitTime seconds, once the 200 reply has had time to reach the
        // client.
        ServerReject(conn);
    }

    #endregion

    #region Client

    public override void OnStartClient()
    {
        // The false argument is needed because this reply arrives before the client counts as
        // authenticated.
        NetworkClient.RegisterHandler<AuthResponseMessage>(OnAuthResponseMessage, false);
    }

    public override void OnStopClient()
    {
        NetworkClient.UnregisterHandler<AuthResponseMessage>();
    }

    public override void OnClientAuthenticate()
    {
        // This sends whatever playerNameAndSkinCode holds at connect time, so
        // SetPlayerNameAndSkinCode has to be called before connecting.
        NetworkClient.Send(new AuthRequestMessage { authUserNameAndSkinCode = playerNameAndSkinCode });
    }

    void OnAuthResponseMessage(AuthResponseMessage msg)
    {
        // Any code other than 100 makes the client reject itself.
        if (msg.code == 100)
        {
            Debugger.Log("Authentication Response: " + msg.message);
            ClientAccept();
        }
        else
        {
            Debugger.LogError("Authentication Response: " + msg.message);
            ClientReject();
        }
    }

    #endregion
}
