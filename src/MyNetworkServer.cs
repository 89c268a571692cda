/*
 * Server-side networked object with two jobs. On server start it registers itself as Ins and reads
 * the lottery polling interval from config.txt in StreamingAssets. While running on the server,
 * FixedUpdate adds up time and, once per interval, asks ToolMgr to check for a lottery winner; a
 * non-empty username is sent to every client through a ClientRpc that stores the name and opens
 * the lottery UI. PlayerLeftSpace runs a coroutine that posts the leaving player's ids to the web
 * API.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

using MS;
using Mirror;

public class MyNetworkServer : NetworkBehaviour
{
    public static MyNetworkServer Ins;

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        // Assigned only on the server, so on a pure client Ins stays unset.
        Ins = this;

        INIParser r = new INIParser();
        r.Open(Application.streamingAssetsPath + "/config.txt");

        // The current value (30) is the default, so a missing key keeps 30. A non-numeric entry
        // makes float.Parse throw.
        string value = r.ReadValue("DetectLotteryTimer", "MaxDetectLotteryTime", maxDetectLotteryTime.ToString());
        maxDetectLotteryTime = float.Parse(value);
    }

    public float currDetectLotteryTime;
    /// <summary>
    /// Seconds between lottery checks.
    /// </summary>
    float maxDetectLotteryTime = 30;//服务器检测抽中抽奖的时间

    private void FixedUpdate()
    {
        if (!isServer) return;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step; at 0.02 s, reaching 30 takes
        // 1500 steps.
        currDetectLotteryTime += Time.deltaTime;

        if (currDetectLotteryTime >= maxDetectLotteryTime)
        {
            // Reset to zero rather than reduced by the interval, so any overshoot past the limit
            // is dropped.
            currDetectLotteryTime = 0;
            ToolMgr.Ins.DetectLottery(DetectLotteryCallBack);
        }
    }

    private void DetectLotteryCallBack(ServerLotteryData serverLotteryData)
    {
        string playerName = serverLotteryData.data.username;

        //判断当前没有抽奖人
        if (string.IsNullOrEmpty(playerName))
        {
            // An empty username means there is no winner, so no RPC goes out.
            return;
        }

        RpcSetLotteryData(playerName);
    }

    [ClientRpc]
    void RpcSetLotteryData(string playerName)
    {
        NetData.winningLotteryPlayerName = playerName;

        // Runs on every client: the lottery UI opens first, then an open UIAnimTip2D is closed.
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILottery, null);

        if (SingletonMono<UIMgr>.Ins.GetUI<UIAnimTip2D>() != null)
            SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);

        Debugger.Log("Detect lottery success!");
    }

    //记录player离开space
    public void PlayerLeftSpace(string userId, string SessionId)
    {
        if (!isServer) return;
        // The coroutine runs on this object, so it only proceeds while the object is active.
        StartCoroutine(IEPlayerLeftSpace(userId, SessionId));
    }

    IEnumerator IEPlayerLeftSpace(string userId, string SessionId)
    {
        string url = $"https://www.game-space.example/api/v1/game/editor/space/left?userId={userId}&sessionId={SessionId}";

        Debugger.Log($"(Server) PlayerLeftSpace:{url}");

        // Posts an empty form; the ids travel only in the query string.
        var request = UnityWebRequest.PostWwwForm(url, string.Empty);

        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // The auth header is NetData.rsaKeyValue encrypted with NetData.rsaKey through
        // CommonFunction.RSAEncrypt.
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        request.useHttpContinue = false;

        yield return request.SendWebRequest();

        try
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log($"(Server) PlayerLeftSpace" + request.error);
            }
            else
            {
                string result = request.downloadHandler.text;

                Debugger.Log($"<color=cyan>==========(Server) PlayerLeftSpace" + result + "============</color>");

                // Success is decided by substring. The second test is needed because
                // "{\"status\":2001" also contains "{\"status\":200".
                if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001"))
                {
                    JObject dataJsonObj = JObject.Parse(result);

                    Debugger.Log("(Server) Player left space success!");
                }
                else
                {
                    Debugger.Log(result);
                }
            }
        }
        catch (Exception e)
        {
            // Parse or read errors are logged here, and the method still reaches Dispose below.
            Debugger.LogException(e);
        }

        // Disposal runs after the try/catch, so the request is released on every path.
        request.Dispose();
        request = null;
    }
}
