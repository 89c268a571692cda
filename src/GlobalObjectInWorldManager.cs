/*
 * Tracks global objects placed in the world near the player and fetches the player's scan range
 * from the server once. InitCheck sends an authenticated GET with the user and session ids. When
 * the reply's status is "200", it replaces both the scan range and checkDistance_GlobalObjects
 * with the returned value. FilterOutOfScanRangeLocalGlobals then uses that range to list locally
 * tracked objects that are now too far from the local player.
 */
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using Mapbox.Unity.Map;
using MS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GlobalObjectInWorldManager : MonoBehaviour
{
    /// <summary>
    /// Set before the request is sent, so InitCheck makes at most one attempt, even if that attempt
    /// fails.
    /// </summary>
    bool init;

    /// <summary>
    /// Used until InitCheck succeeds, at which point the server value replaces it.
    /// </summary>
    [SerializeField]
    private float PlayerScanRange_GlobalObjects = 5000;
    public float checkDistance_GlobalObjects = 200f;
    public Dictionary<ObjectCtrl, ObjectInWorldType> TypeOfAllGlobalObjects = new Dictionary<ObjectCtrl, ObjectInWorldType>();
    public Dictionary<GameEditorMaterialInfo, ObjectCtrl> SrvPlayerNearbyGlobals = new Dictionary<GameEditorMaterialInfo, ObjectCtrl>();
    public Dictionary<string, ObjectCtrl> SrvPlayerNearbyGlobalsWithID = new Dictionary<string, ObjectCtrl>();
    /// <summary>
    /// Maps each object to the world position that FilterOutOfScanRangeLocalGlobals compares
    /// against the player.
    /// </summary>
    public Dictionary<ObjectCtrl, Vector3> LocalPlayerNearbyGlobals = new Dictionary<ObjectCtrl, Vector3>();

    CesiumGlobeAnchor playerCesiumGlobeAnchor;
    public async UniTask InitCheck()
    {
        if (!init)
        {
            init = true;

            try
            {
                var url = $"{ConstDef.PlayerScanRange_GlobalObjects}?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}";
                Debugger.Log("Check minimum distance:" + ConstDef.PlayerScanRange_GlobalObjects);

                // The using declaration disposes the request at the end of the try block.
                using var request = UnityWebRequest.Get(url);

                request.certificateHandler = new WebRequestCertHandle();

                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The auth header is built by CommonFunction.RSAEncrypt from the NetData key
                // values.
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                await request.SendWebRequest();

                if (request.result == UnityWebRequest.Result.Success)
                {
                    Debugger.Log("全局物体模式玩家扫描范围的服务器返回消息成功：" + request.downloadHandler.text);

                    var scanRangeData = JsonConvert.DeserializeObject<PlayerScanRangeData_GlobalObjects>(request.downloadHandler.text);

                    // The status field is compared as text; any other value keeps the defaults and
                    // logs the server's message.
                    if (scanRangeData.status == "200")
                    {
                        Debugger.Log($"全局物体模式玩家扫描范围的数据成功获取：{scanRangeData.data}");
                        PlayerScanRange_GlobalObjects = scanRangeData.data;
                        checkDistance_GlobalObjects = PlayerScanRange_GlobalObjects;
                    }
                    else
                    {
                        Debugger.LogError("全局物体模式玩家扫描范围的服务器返回消息失败: " + scanRangeData.message);
                    }

                }
                else
                {
                    Debugger.LogError("全局物体模式玩家扫描范围的服务器返回消息出错: " + request.error);
                }
            }

            catch (Exception ex)
            {
                // Any exception lands here and is only logged, including a failed JSON parse or a
                // null parse result, and init stays true.
                Debugger.Log("全局物体模式玩家扫描范围的服务器返回消息出现恐怖错误：" + ex.Message);
            }
        }
    }

    public bool isCanGetGlobalObjectsInWorld = false;
    public Vector3 lastGetGlobalObjectsDataPos_Player;
    public Mapbox.Utils.Vector2d lastGetGlobalObjectsDataMapboxPos_Player;

    public CesiumGlobeAnchor PlayerCesiumGlobeAnchorProperty
    {
        get
        {
            // If the anchor is missing the field stays null, so each later read searches the main
            // camera again.
            if (playerCesiumGlobeAnchor == null)
            {
                playerCesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
            }
            return playerCesiumGlobeAnchor;
        }
    }

    public List<ObjectCtrl> FilterOutOfScanRangeLocalGlobals()
    {
        Vector3 playerPos = PlayerRolesMaster.Ins.localPlayer.position;
        List<ObjectCtrl> outOfScanRangeGlobals = new List<ObjectCtrl>();


        foreach (var globals in LocalPlayerNearbyGlobals)
        {
            // The threshold is ten times the scan range: with the default 5000, an object counts
            // as out of range beyond 50,000 units.
            if (Vector3.Distance(globals.Value, playerPos) > PlayerScanRange_GlobalObjects * 10)
            {
                outOfScanRangeGlobals.Add(globals.Key);
            }
        }

        // Only returns the matches; the dictionary is left unchanged for the caller to prune.
        return outOfScanRangeGlobals;
    }
}
