/*
 * A treasure chest pickup that lets the local player open it once. It hides itself, sends a GET
 * request with the user, session and summaryId, and shows the result in the TreatureTipPanel. It
 * then reports its transform through the callback given to Init and destroys itself. Init should
 * run before the player reaches the chest, and the trigger is only live from three seconds after
 * Start.
 */
using Cysharp.Threading.Tasks;
using MS;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class ChestItem_Qi : MonoBehaviour
{
    /// <summary>
    /// OpenCollider enables this three seconds after Start, and PlayerOpenChest disables it as soon
    /// as opening begins, so no further trigger can start a second request.
    /// </summary>
    public Collider chestCollider;
    public GameObject chestMesh;
    public GameObject chestHolo;

    /// <summary>
    /// Sent as the summaryId query parameter; it stays empty unless Init runs before the chest is
    /// opened.
    /// </summary>
    private string summaryId = string.Empty;

    string playerTag = "NetPlayer";

    /// <summary>
    /// Invoked once with this transform just before the object is destroyed, then cleared.
    /// </summary>
    private Action<Transform> DestroyTreasureEvent;

    void Start()
    {
        // Invoke looks the method up by its name string, so renaming OpenCollider would silently
        // stop the chest from ever becoming touchable.
        Invoke("OpenCollider", 3f);
    } 

    void OpenCollider()
    {
        chestCollider.enabled = true;
    }

    public void Init(string summaryId, Action<Transform> DestroyTreasureEvent) 
    {
        this.summaryId = summaryId;
        this.DestroyTreasureEvent = DestroyTreasureEvent;
    }

    private void OnTriggerEnter(Collider other)
    {  
        if (other.tag == playerTag)
        {
            // Other players carry the same tag, so only the local player's own transform may send
            // the request from this client.
            if (PlayerRolesMaster.Ins.localPlayer == other.transform)
            {               
                PlayerOpenChest();
            }
        }
    }

    async void PlayerOpenChest() 
    {
        // Hiding everything before the await makes the chest vanish at once while the request is
        // still pending.
        chestCollider.enabled = false;
        chestMesh.SetActive(false);
        chestHolo.SetActive(false);

        var url = "https://game-api.example/api/v1/space/treasure/open?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&summaryId=" + summaryId;
        using var webRequest = UnityWebRequest.Get(url);
        webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
        webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
        webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
        webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Network and HTTP errors are swallowed here and detected through webRequest.result below
        // instead.
        try { await webRequest.SendWebRequest(); } catch (UnityWebRequestException) { }
      
        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            Debugger.Log("打开宝箱的通信成功：" + webRequest.downloadHandler.text);
            var data = JsonConvert.DeserializeObject<OpenChestNetData>(webRequest.downloadHandler.text);
            // The status is compared as the string "200", not as a number.
            if (data.status == "200")
            {
                Debugger.Log(string.Format("打开宝箱完全成功：  {0}   {1}", data.data.treasureName, data.data.treasureNumber));

                // If the panel is not open yet, it is opened and then polled every 0.1 s of real
                // time until GetUI returns it, so the tip is never spawned on a null panel.
                if (UIMgr.Ins.GetUI<TreatureTipPanel>() == null)
                {
                    UIMgr.Ins.Open2DUI(UIType.TreatureTipPanel);

                    while (UIMgr.Ins.GetUI<TreatureTipPanel>() == null)
                        await new WaitForSecondsRealtime(0.1f);
                }              

              
                UIMgr.Ins.GetUI<TreatureTipPanel>().SpawnTip(data.data.type, data.data.treasureNumber);
            }
            else
            {
                // On failure, the tip (-2, -1) only appears if the panel already exists; no panel
                // is opened for errors.
                UIMgr.Ins.GetUI<TreatureTipPanel>()?.SpawnTip(-2, -1);
                Debugger.LogError("打开宝箱时服务器返回代码不成功：" + data.message + "！");
            }
        }
        else
        {
            UIMgr.Ins.GetUI<TreatureTipPanel>()?.SpawnTip(-2, -1);
            Debugger.LogError("打开宝箱时出错: " + webRequest.error);
        }

        // This is reached on success and on every failure path, so the owner is always notified
        // and the chest is always removed.
        DestroyTreasureEvent?.Invoke(transform);
        DestroyTreasureEvent = null;
        Destroy(gameObject);      
    }
}
