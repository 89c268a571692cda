/*
 * A spinning coin pickup that, when the local player touches it, hides itself and POSTs a one-coin
 * save for the current user and session. It shows the outcome in the TreatureTipPanel, notifies
 * its owner with its transform, and destroys itself. Init sets the spin rate and the callback.
 * Without Init, speed stays 0 and the coin does not rotate. The trigger only becomes active three
 * seconds after Start.
 */
using Cysharp.Threading.Tasks;
using MS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CoinItem_Qi : MonoBehaviour
{
    public float rotateSpeed = 60f;

    public Collider coinCollider;
    public Transform coinModel;    

    /// <summary>
    /// Degrees per second around the local Y axis, set only by Init.
    /// </summary>
    float speed;

    string playerTag = "NetPlayer";

    private Action<Transform> DestroyTreasureEvent;

    void Start()
    {
        // This delay is started by name, so the string must match the OpenCollider method.
        Invoke("OpenCollider", 3f);
    }

    void OpenCollider() 
    {
        coinCollider.enabled = true;
    }
  
  
    public void Init(float randomSpeed, Action<Transform> DestroyTreasureEvent) 
    {       
        // The random offset is added to the base rate, e.g. 60 + 15 gives 75 degrees per second; a
        // negative offset can slow the coin or reverse it.
        speed = rotateSpeed + randomSpeed;
        this.DestroyTreasureEvent = DestroyTreasureEvent;
    }

    void Update()
    {
        // Scaling by deltaTime keeps the spin rate independent of frame rate.
        coinModel.Rotate(0, speed * Time.deltaTime, 0, Space.Self);
    }

    private void OnTriggerEnter(Collider other)
    {   
        if (other.tag == playerTag)
        {
            // Only the local player's own transform triggers the save, so touches by other
            // networked players are ignored on this client.
            if (PlayerRolesMaster.Ins.localPlayer == other.transform)
            {              
                PlayerAddCoin(); 
            }
        }
    }

    async void PlayerAddCoin() 
    {
        // This takes the first Collider on this GameObject, not the coinCollider field, and
        // disabling it blocks repeat triggers while the request runs.
        GetComponent<Collider>().enabled = false;
        coinModel.gameObject.SetActive(false);

        var url = "https://game-api.example/api/v1/game/treasure/coin";
        var datas = new Dictionary<string, string>();
        datas.Add("userId", GameStart.CurrentUserId);
        datas.Add("sessionId", GameStart.SessionId);
        // Every coin saves exactly one, matching the (0, 1) tip shown on success.
        datas.Add("number", "1");
      
        using var webRequest = UnityWebRequest.Post(url, datas);
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Exceptions from the await are swallowed; failure is read from webRequest.result instead.
        try { await webRequest.SendWebRequest(); } catch (UnityWebRequestException) { }
      
        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            Debugger.Log("保存金币的通信成功：" + webRequest.downloadHandler.text);
            var data = JsonConvert.DeserializeObject<SaveCoinNetData>(webRequest.downloadHandler.text);
            if (data.status == "200")
            {
                // Success needs both the status string "200" and a data field equal to the string
                // "true".
                if (data.data == "true")
                {
                    Debugger.Log("保存金币成功！");

                    // If the panel is missing, it is opened and polled every 0.1 s of real time
                    // until it is available.
                    if (UIMgr.Ins.GetUI<TreatureTipPanel>() == null) 
                    {
                        UIMgr.Ins.Open2DUI(UIType.TreatureTipPanel);

                        while (UIMgr.Ins.GetUI<TreatureTipPanel>() == null)
                            await new WaitForSecondsRealtime(0.1f);
                    }
                   
                    UIMgr.Ins.GetUI<TreatureTipPanel>().SpawnTip(0, 1);      
                }
                else 
                {
                    // Coin failures use the tip code -1, unlike the -2 used by chests. The tip is
                    // shown only if the panel is already open.
                    UIMgr.Ins.GetUI<TreatureTipPanel>()?.SpawnTip(-1, -1);
                    Debugger.LogError("保存金币时失败: " + data.message);
                }                
            }
            else
            {
                UIMgr.Ins.GetUI<TreatureTipPanel>()?.SpawnTip(-1, -1);
                Debugger.LogError("保存金币时服务器返回代码不成功：" + data.message + "！");
            }
        }
        else
        {           
            UIMgr.Ins.GetUI<TreatureTipPanel>()?.SpawnTip(-1, -1);
            Debugger.LogError("保存金币时出错: " + webRequest.error);
        }

        // Every path ends here, so the owner always hears of the coin's removal once before it is
        // destroyed.
        DestroyTreasureEvent?.Invoke(transform);
        DestroyTreasureEvent = null;
        Destroy(gameObject);
    }
}
