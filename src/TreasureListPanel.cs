/*
 * Shows the player's treasure bag. Open switches ToolMgr to interface mode and starts an async GET
 * for the bag; Close switches back to player mode and destroys every row. When the reply's status
 * is "200", the first row shows the coin count with the coin sprite, followed by one row for each
 * treasure, whose sprite is chosen by its numeric type. Rows are instantiated from the prefab into
 * the container and activated. A failed request or a non-200 status is only logged.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 宝物列表面板
/// </summary>
public class TreasureListPanel : MS.UIBase
{
    #region 成员变量
    /// <summary>
    /// The prefab is cloned into this container; the sprites are chosen by treasureType in
    /// OnOpened.
    /// </summary>
    public RectTransform TreasureListContainer;
    public GameObject TreasureListItemPrefab;
    public Sprite coin_Sprite;
    public Sprite diamond_Sprite;
    public Sprite silver_Sprite;
    public Sprite gold_Sprite;
    public Sprite ruby_Sprite;
    #endregion

    #region 继承方法
    public override void Open(params object[] args)
    {
        ToolMgr.Ins.UserInterfaceMode();
        base.Open(args);
        // OnOpened is not awaited, so Open returns while the request is still in flight.
        OnOpened();
    }

    public override void Close()
    {
        ToolMgr.Ins.PlayerMode();
        OnClosed();
        base.Close();
    }
    #endregion

    #region 实用方法
    async void OnOpened()
    {
        var url = "https://www.metaspace.example/api/v1" + "/space/treasure/bag" + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            //安卓用https发送请求	
            request.certificateHandler = new WebRequestCertHandle();
            //请求头设置
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            //请求头设置
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            await request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取宝物列表的通信成功：" + request.downloadHandler.text);
                var treasureListNetData = Newtonsoft.Json.JsonConvert.DeserializeObject<TreasureListNetData>(request.downloadHandler.text);
                // status is compared as text, so only the exact string "200" is accepted.
                if (treasureListNetData.status == "200")
                {
                    System.Text.StringBuilder logStr = new System.Text.StringBuilder(string.Empty);
                    logStr.Append("获取到宝物列表成功！");
                    logStr.AppendLine($"金币数量：{treasureListNetData.data.coinCount}");
                    var itemTemp = Object.Instantiate<GameObject>(TreasureListItemPrefab, TreasureListContainer);
                    itemTemp.SetActive(true);
                    itemTemp.GetComponent<TreasureListItem>().Init(coin_Sprite, treasureListNetData.data.coinCount);
                    foreach (var item in treasureListNetData.data.treasures)
                    {
                        logStr.AppendLine($"宝物名称：{item.treasureName}   宝物数量：{item.treasureNumber}");
                        Sprite spriteTemp = null;
                        // Types 0 to 4 map to coin, gold, silver, diamond and ruby; any other type
                        // leaves the sprite null, and the row is still created.
                        switch (item.treasureType)
                        {
                            case 0:
                                spriteTemp = coin_Sprite;
                                break;
                            case 1:
                                spriteTemp = gold_Sprite;
                                break;
                            case 2:
                                spriteTemp = silver_Sprite;
                                break;
                            case 3:
                                spriteTemp = diamond_Sprite;
                                break;
                            case 4:
                                spriteTemp = ruby_Sprite;
                                break;
                        }
                        var itemTemp2 = Object.Instantiate<GameObject>(TreasureListItemPrefab, TreasureListContainer);
                        itemTemp2.SetActive(true);
                        itemTemp2.GetComponent<TreasureListItem>().Init(spriteTemp, item.treasureNumber);
                    }
                    Debugger.Log(logStr);
                }
                else
                {
                    Debugger.LogError("获取宝物列表时服务器返回代码不成功：" + treasureListNetData.message + "！");
                }
            }
            else
            {
                Debugger.LogError("获取宝物列表时出错: " + request.error);
            }
        }
    }

    void OnClosed()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every row is removed.
        for (int i = 0; i < TreasureListContainer.childCount; i++)
        {
            Destroy(TreasureListContainer.GetChild(i).gameObject);
        }
    }
    #endregion
}
