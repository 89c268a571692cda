using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using YooAsset;
using CesiumForUnity;
using Unity.Mathematics;
using Dorsalin;
using Cysharp.Threading.Tasks;
using TriLibCore;
using Battlehub.RTCommon;
using Mapbox.Unity.Map;
using Mapbox.Utils;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region 获取在线物体数据和下载生成在线物体

    /// <summary>
    /// Runs one pass of the nearby-object sync. It yields on the web request and on every asset or
    /// bundle load, so a pass spans many frames and the scene changes one object at a time. Each
    /// returned record is refreshed, built during this pass, or handed to a download whose
    /// completion callback builds it. The pass then hides the objects and effects whose ids the
    /// server did not return, refreshes the nearby-objects panel if it is open, and closes the wait
    /// hint.
    /// </summary>
    IEnumerator IEGetMyObjectsData()
    {
        // WaitForSeconds(0) still suspends until a later frame, so the caller's StartCoroutine
        // returns before any of the work below has run.
        yield return new WaitForSeconds(0);

        #region 获取当前用户所在位置附近的所有单个游戏物体的信息并生成到场景里和刷新场景里已生成N物体

        // This is a reference to the shared built-in asset cache, keyed by asset name. Assets
        // loaded through YooAssets further down are added to the same dictionary, so later records
        // and later passes can instantiate them without loading them again.
        Dictionary<string, UnityEngine.Object> assetDict = MS.AssetMgr.Ins.assetObjsDict;
        Debugger.Log("开始获取上传的ab包数据");
        //搜索当前用户周围所有的游戏物体
        Vector3 playerPos = transform.position;
        // Becomes true when the player is farther than checkDistance_GlobalObjects from where the
        // last fetch started. The two branches measure this in different spaces, Mapbox meters or
        // Unity world units, and compare against separately stored last positions, so switching
        // globe type mid-session compares against whichever value that mode last stored.
        bool isGetPosDistanceOk = false;
        if (GameStart.isMapbox)
        {
            // The world position is converted to latitude/longitude by the map and then to Mapbox
            // meters. That keeps the distance in the same units as the Mapbox position stored when
            // a fetch starts.
            Vector2d mapboxPos = Mapbox.Unity.Utilities.Conversions.LatLonToMeters(AbstractMap.Instance.WorldToGeoPosition(playerPos));
            Debugger.Log("位置距离为 = " + Vector2d.Distance(mapboxPos, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player));
            isGetPosDistanceOk = Vector2d.Distance(mapboxPos, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player)
                > LocalData.GlobalObjectInWorldManagerCom.checkDistance_GlobalObjects;
        }
        else
        {
            isGetPosDistanceOk = Vector3.Distance(playerPos, LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataPos_Player)
                > LocalData.GlobalObjectInWorldManagerCom.checkDistance_GlobalObjects;
        }

        // A fetch runs when the flag is already set or the player has moved far enough. For
        // example, with checkDistance_GlobalObjects at 100 and the last fetch at (0,0,0), a player
        // at (60,0,80) is exactly 100 away and does not trigger a fetch, because the test is
        // strictly greater than.
        if (LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld || isGetPosDistanceOk)
        {
            Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息");
            // The flag is set to true at the start of every fetch, and nothing in this method sets
            // it back to false.
            LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;

            // The current position is saved before the request is sent. The next distance test is
            // therefore measured from here, even if this request fails or returns a bad status.
            if (!GameStart.isMapbox)
            {
                LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataPos_Player = playerPos;
            }
            else
            {
                LocalData.GlobalObjectInWorldManagerCom.lastGetGlobalObjectsDataMapboxPos_Player = Mapbox.Unity.Utilities.Conversions.LatLonToMeters(AbstractMap.Instance.WorldToGeoPosition(playerPos));
            }

            // The coordinate sent to the server starts at zero. It is filled from a Cesium anchor
            // or from the Mapbox map centre, depending on which globe the session uses.
            double latitude = 0;
            double longitude = 0;
            double altitude = 0;
            if (!GameStart.isMapbox)
            {
                // The query takes the player anchor's longitudeLatitudeHeight components in x, y,
                // z order. The same order is used further down when a record's coordinate string
                // is parsed back into an anchor, so positions round-trip consistently.
                CesiumGlobeAnchor PlayerCesiumGlobeAnchorProperty = LocalData.GlobalObjectInWorldManagerCom.PlayerCesiumGlobeAnchorProperty;
                latitude = PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.x;
                longitude = PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.y;
                altitude = PlayerCesiumGlobeAnchorProperty.longitudeLatitudeHeight.z;
                // If either of the first two components is exactly 0, the player anchor is treated
                // as not yet placed and all three values come from the main camera's anchor
                // instead. The height is not checked, so a height of 0 alone does not trigger the
                // fallback.
                if (latitude == 0 || longitude == 0)
                {
                    CesiumGlobeAnchor cameraGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
                    latitude = cameraGlobeAnchor.longitudeLatitudeHeight.x;
                    longitude = cameraGlobeAnchor.longitudeLatitudeHeight.y;
                    altitude = cameraGlobeAnchor.longitudeLatitudeHeight.z;
                }
            }
            else
            {
                // With Mapbox, the map's centre is queried rather than the player's position, and
                // the height is always sent as 0.
                latitude = AbstractMap.Instance.CenterLatitudeLongitude.y;
                longitude = AbstractMap.Instance.CenterLatitudeLongitude.x;
                altitude = 0;
            }
            // InvariantCulture keeps '.' as the decimal separator. Under a culture that writes
            // 12,5, the comma-joined coordinate parameter would otherwise gain extra fields and
            // the server would see six numbers instead of three.
            string url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}?userId={1}&sessionId={2}&coordinate={3},{4},{5}", "https://www.portal.example/api/v1/game/editor/material/searchInfo", GameStart.CurrentUserId, GameStart.SessionId, latitude, longitude, altitude);
            // Only the part before '?' is logged, so the query string with the user and session
            // ids does not reach the log.
            Debugger.Log("目标链接：" + url.Split('?')[0]);
            // The using block disposes the request when it ends. downloadHandler.text therefore
            // has to be read, and all parsing done, inside the block.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                // Certificate checking for this request is handed to WebRequestCertHandle.
                webRequest.certificateHandler = new WebRequestCertHandle();
                webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The X-Calrinia-Auth value is computed on each request by
                // CommonFunction.RSAEncrypt from the two NetData values.
                webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                // The coroutine resumes when the request finishes. Connection errors, HTTP errors
                // and data-processing errors all fail the Success test below and only log, leaving
                // the scene unchanged for this pass.
                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.Success)
                {
                    Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息成功：" + webRequest.downloadHandler.text);
                    // An empty body deserializes to null and a malformed one throws. Either case
                    // ends the coroutine before the status test, so the closing UI steps of the
                    // pass do not run.
                    GetMyObjectsInWorldNetData tmpResult = JsonConvert.DeserializeObject<GetMyObjectsInWorldNetData>(webRequest.downloadHandler.text);
                    // status is compared as the string "200". Any other value only logs, and the
                    // id list and data dictionary from the previous pass are kept as they were.
                    if (tmpResult.status == "200")
                    {
                        Debugger.Log("开始生成对应的单个物体在大世界！");
                        List<GameEditorMaterialInfo> dataFromServer = tmpResult.data;
                        //从服务器搜索回来的单个游戏物体的信息列表
                        List<GameEditorMaterialInfo> otherServerData = new List<GameEditorMaterialInfo>();
                        Debugger.Log(string.Format("服务器返回的全局物体数量：{0}", dataFromServer.Count));
                        //1 将服务器上返回来的id,coodinate一起保存在currArounObjsIdList和currAroundObjsDataDict中，后续会判断哪些要移化或消除
                        MS.GameMgr.Ins.currArounObjsIdList.Clear();
                        MS.GameMgr.Ins.currAroundObjsDataDict.Clear();
                        if (dataFromServer.Count > 0)
                        {
                            // First loop: every record's id is recorded and photo booth and 3D
                            // library records start their own generators. Every other record is
                            // passed on in otherServerData for the second loop, where models and
                            // asset bundles are built.
                            for (int i = 0; i < dataFromServer.Count; i++)
                            {
                                //获取存库里的json字段中的singleObjectsData,这是json数组形式
                                string singleObjectsDataJsonStr = (JObject.Parse(dataFromServer[i].json))["singleObjectsData"].ToString();
                                // An empty id is never recorded. The Contains check keeps the list
                                // free of duplicates when two records share an id.
                                if (!string.IsNullOrEmpty(dataFromServer[i].id) && !MS.GameMgr.Ins.currArounObjsIdList.Contains(dataFromServer[i].id))
                                {
                                    MS.GameMgr.Ins.currArounObjsIdList.Add(dataFromServer[i].id);
                                }
                                //AB包
                                if (singleObjectsDataJsonStr.Contains("AssetBundle") && singleObjectsDataJsonStr.Contains(".ab"))
                                {
                                    otherServerData.Add(dataFromServer[i]);
                                }
                                else
                                {
                                    // Dropping the first and last characters turns a one-element
                                    // array such as [{"fileID":"a"}] into the single object
                                    // {"fileID":"a"}. This step only fits arrays that hold exactly
                                    // one object.
                                    singleObjectsDataJsonStr = singleObjectsDataJsonStr.Substring(1);
                                    singleObjectsDataJsonStr = singleObjectsDataJsonStr.Substring(0, singleObjectsDataJsonStr.Length - 1);
                                    Debugger.Log("json=====" + i + "   " + singleObjectsDataJsonStr);
                                    string objCoordStr = dataFromServer[i].coordinate;
                                    // The stripped text becomes the record's one
                                    // SingleObjectInWorld. The coordinate string comes from the
                                    // outer record, not from this object.
                                    SingleObjectInWorld singleObjectInWorld = JsonConvert.DeserializeObject<SingleObjectInWorld>(singleObjectsDataJsonStr);
                                    Debugger.Log("singleObjectInWorld.fileID=====" + i + "   " + singleObjectInWorld.fileID);
                                    Debugger.Log("singleObjectInWorld.displayName=====" + i + "   " + singleObjectInWorld.displayName);
                                    ObjectType objectType = ObjectType.None;
                                    // Enum.Parse throws when objectType is not the exact name of
                                    // an ObjectType member, which ends the whole pass. In every
                                    // other case the parse result replaces the None set just
                                    // above.
                                    objectType = System.Enum.Parse<ObjectType>(singleObjectInWorld.objectType);
                                    Debugger.Log("singleObjectInWorld.objectType=====" + i + "   " + singleObjectInWorld.objectType);

                                    // 3D library and photo booth objects are generated only when
                                    // their id is not yet in the matching dictionary, so a record
                                    // seen on an earlier pass is not generated a second time.
                                    if (objectType == ObjectType.ThreeDLibrary)
                                    {
                                        if (!MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(dataFromServer[i].id))
                                        {
                                            // The generator is wrapped by IERegisterObjectInWorld
                                            // so that the finished object is tracked for later
                                            // unloading. This loop does not wait for it, so the
                                            // generator runs alongside the rest of the pass. The
                                            // record id fills both of the generator's first two
                                            // arguments here.
                                            StartCoroutine(IERegisterObjectInWorld(dataFromServer[i], IEGenerate3DLibraryObjectInWorld(dataFromServer[i].id, dataFromServer[i].id, singleObjectInWorld, objCoordStr)));
                                        }
                                    }
                                    else if (objectType == ObjectType.PhotoBooth)
                                    {
                                        Debugger.Log("objectType == ObjectType.PhotoBooth");
                                        if (!MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(dataFromServer[i].id))
                                        {
                                            // For photo booths, the generator's second argument is
                                            // the record's userId, where the 3D library call
                                            // passes the id again.
                                            StartCoroutine(IERegisterObjectInWorld(dataFromServer[i], IEGeneratePhotoBoothObjectInWorld(dataFromServer[i].id, dataFromServer[i].userId, singleObjectInWorld, objCoordStr)));
                                        }
                                    }
                                    else
                                    {
                                        // Records of any other parsed type are left to the second
                                        // loop, which deserializes their full json again and
                                        // decides there whether to build, refresh or skip them.
                                        otherServerData.Add(dataFromServer[i]);
                                    }
                                    // The key joins id and coordinate with '_'. For example, id
                                    // "17" at "1.5,2.5,0" gives "17_1.5,2.5,0", so the same id at
                                    // two coordinates gets two entries. The first object stored
                                    // under a key is kept.
                                    string currAroundObjsDataDict_Key = string.Concat(dataFromServer[i].id, "_", dataFromServer[i].coordinate);
                                    if (!MS.GameMgr.Ins.currAroundObjsDataDict.ContainsKey(currAroundObjsDataDict_Key))
                                    {
                                        MS.GameMgr.Ins.currAroundObjsDataDict.Add(currAroundObjsDataDict_Key, singleObjectInWorld);
                                    }
                                }
                            }
                        }

                        //2 将之前保存的lastServerData与服务器返回的结果比对，得到新增和需要卸载的全局物体
                        List<GameEditorMaterialInfo> lastServerData = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Keys.ToList();
                        // Records are matched by id only. differLocalData holds returned records
                        // that are not tracked yet. differServerData holds tracked records the
                        // server did not return this time.
                        List<GameEditorMaterialInfo> differLocalData = otherServerData.Where(otherServerData => !lastServerData.Any(old => old.id == otherServerData.id)).ToList();
                        List<GameEditorMaterialInfo> differServerData = lastServerData.Where(lastServerData => !otherServerData.Any(old => old.id == lastServerData.id)).ToList();

                        //3卸载不在扫描范围内的旧服务器全局物体
                        LocalData.GlobalObjectInWorldManagerCom.FilterOutOfScanRangeLocalGlobals();//根据坐标、根据扫描距离来过滤全局物体
                        Debugger.Log(string.Format("需要卸载的服务器全局物体数量：{0}", differServerData.Count));
                        // Photo booth and 3D library records never go into otherServerData. Once
                        // IERegisterObjectInWorld has tracked them, they are in this list on every
                        // pass and are only removed by the distance test below.
                        foreach (GameEditorMaterialInfo item in differServerData)
                        {
                            //根据ID，卸载
                            ObjectCtrl objCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals[item];
                            //再做一下保险距离：卸载单位距离外的全局物体
                            if (Vector3.Distance(objCtrl.gameObject.transform.position, PlayerRolesMaster.Ins.localPlayer.position) > 10000f
                                || MathCalc.CalcECFDistanceBetweenTwoObjects(objCtrl.gameObject.transform, PlayerRolesMaster.Ins.localPlayer) > 10000f)
                            {
                                // The two tracking tables, the type table and the three per-type
                                // object dictionaries all drop the record before the object is
                                // destroyed. The next pass then sees the id as not generated and
                                // can build it again.
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(item);
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(item.id);
                                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(objCtrl);
                                if (MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(item.id))
                                    MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(item.id);
                                if (MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(item.id))
                                    MS.GameMgr.Ins.photoBoothObjsInWorldDict.Remove(item.id);
                                if (MS.GameMgr.Ins.objsInWorldDict.ContainsKey(item.id))
                                    MS.GameMgr.Ins.objsInWorldDict.Remove(item.id);
                                Destroy(objCtrl.gameObject);
                            }
                        }

                        //4 按照otherServerData做加入和刷新工作
                        Debugger.Log(string.Format("需要加载的全局物体数量：{0}", otherServerData.Count));
                        int otherServerDataCount = otherServerData.Count;

                        List<string> loadABpoints = new List<string>();
                        List<string> loadABpointStrs = new List<string>();

                        int countAB = 0;
                        int otherCount = 0;
                        // Second loop: each remaining record is wrapped in a
                        // SingleObjectsWithUserId that carries its parsed data, loader options,
                        // and later its file paths and loaded prefab. The download callbacks
                        // receive this wrapper, so each record needs its own instance.
                        foreach (GameEditorMaterialInfo item in otherServerData)
                        {
                            SingleObjectsWithUserId spaceObjWithUserId_Qi = new SingleObjectsWithUserId();
                            spaceObjWithUserId_Qi.item = item;
                            Debugger.Log("01   进入生成一个新的全局物体的工作流程   " + DateTime.Now.ToString() + "！");
                            Debugger.Log("item.json==================" + spaceObjWithUserId_Qi.item.json);
                            // The whole item json is deserialized into the template type, and its
                            // first singleObjectsData entry decides the record's type and file. An
                            // asset bundle record may swap that entry for a platform-specific one
                            // further down.
                            spaceObjWithUserId_Qi.dataInWorldMap = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(spaceObjWithUserId_Qi.item.json);
                            spaceObjWithUserId_Qi.assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
                            Debugger.Log("02   解析要生成的全局物体的信息   " + DateTime.Now.ToString() + "！");
                            spaceObjWithUserId_Qi.spaceObjData_Qi = spaceObjWithUserId_Qi.dataInWorldMap.singleObjectsData[0];
                            string objCoordStr = spaceObjWithUserId_Qi.item.coordinate;
                            spaceObjWithUserId_Qi.objectType_Qi = ObjectType.None;
                            Debugger.Log("spaceObjData_Qi==================" + spaceObjWithUserId_Qi.spaceObjData_Qi.objectType);
                            // The type string is matched against five ObjectType names. A record
                            // of any other type is skipped with continue, so it is neither built
                            // nor refreshed, but its id is still in the list that spares objects
                            // from the hiding step.
                            if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.Stuff.ToString())
                            {
                                spaceObjWithUserId_Qi.objectType_Qi = ObjectType.Stuff;
                            }
                            else if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.Furniture.ToString())
                            {
                                spaceObjWithUserId_Qi.objectType_Qi = ObjectType.Furniture;
                            }
                            else if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.Chair.ToString())
                            {
                                spaceObjWithUserId_Qi.objectType_Qi = ObjectType.Chair;
                            }
                            else if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.EBook.ToString())
                            {
                                spaceObjWithUserId_Qi.objectType_Qi = ObjectType.EBook;
                            }
                            else if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.AssetBundle.ToString())
                            {
                                spaceObjWithUserId_Qi.objectType_Qi = ObjectType.AssetBundle;
                            }
                            else
                            {
                                continue;
                            }

                            // Stuff, furniture, chair and e-book records share one path. Each is
                            // either built from a built-in asset, built from a user file, or
                            // refreshed if already generated.
                            if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Stuff || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Furniture || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Chair || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.EBook)
                            {
                                Debugger.Log("load other obj count==================" + (++otherCount).ToString());
                                spaceObjWithUserId_Qi.objInWorldId = spaceObjWithUserId_Qi.item.id;
                                spaceObjWithUserId_Qi.userId_Qi = spaceObjWithUserId_Qi.item.userId;
                                spaceObjWithUserId_Qi.fileID_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileID;
                                spaceObjWithUserId_Qi.displayName_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.displayName;
                                spaceObjWithUserId_Qi.fileName_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileName;
                                spaceObjWithUserId_Qi.fileSize_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileSize;
                                spaceObjWithUserId_Qi.describe_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.describe;
                                // url and seo are always empty on this path, and SetSpaceObjInfo
                                // receives those empty strings.
                                spaceObjWithUserId_Qi.url_Qi = string.Empty;
                                spaceObjWithUserId_Qi.seo_Qi = string.Empty;
                                spaceObjWithUserId_Qi.likes_Qi = spaceObjWithUserId_Qi.item.likes;
                                spaceObjWithUserId_Qi.views_Qi = spaceObjWithUserId_Qi.item.views;
                                Debugger.Log("objectType_Qi==================" + spaceObjWithUserId_Qi.objectType_Qi);
                                // This uses the same id_coordinate key as the first loop. A record
                                // that got an entry there keeps that object, and only records that
                                // bypassed the first loop's parsing add theirs here.
                                string currAroundObjsDataDict_Key = string.Concat(spaceObjWithUserId_Qi.objInWorldId, "_", objCoordStr);
                                if (!MS.GameMgr.Ins.currAroundObjsDataDict.ContainsKey(currAroundObjsDataDict_Key))
                                {
                                    MS.GameMgr.Ins.currAroundObjsDataDict.Add(currAroundObjsDataDict_Key, spaceObjWithUserId_Qi.spaceObjData_Qi);
                                }
                                Debugger.Log("03   信息解析完毕，加载资源开始   " + DateTime.Now.ToString() + "！");
                                // spaceObject_Qi is cleared so that the null test after the
                                // built-in branch reflects only what this record produced.
                                spaceObjWithUserId_Qi.spaceObject_Qi = null;

                                // An id already in objsInWorldDict takes the refresh branch
                                // instead of being built. That is what stops repeated passes from
                                // creating duplicate objects.
                                if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(spaceObjWithUserId_Qi.objInWorldId))
                                {
                                    // A record with an empty fileID, or with the fixed fileID
                                    // value tested here, names a built-in asset by its displayName
                                    // instead of a user file.
                                    if (string.IsNullOrEmpty(spaceObjWithUserId_Qi.fileID_Qi) || spaceObjWithUserId_Qi.fileID_Qi == "00000")
                                    {
                                        Debugger.Log("11   物体是系统资源   " + DateTime.Now.ToString() + "！");
                                        Debugger.Log(string.Format("生成系统模型资源：{0}   ID为空：{1}", spaceObjWithUserId_Qi.displayName_Qi, spaceObjWithUserId_Qi.fileID_Qi == string.Empty));
                                        // Built-in assets are looked up by displayName in the
                                        // shared cache first. Only a cache miss costs a YooAssets
                                        // load.
                                        if (assetDict.ContainsKey(spaceObjWithUserId_Qi.displayName_Qi))
                                        {
                                            spaceObjWithUserId_Qi.spaceObject_Qi = Instantiate(assetDict[spaceObjWithUserId_Qi.displayName_Qi] as GameObject);
                                            // Renaming to the asset's own name removes the
                                            // "(Clone)" suffix that Instantiate adds.
                                            spaceObjWithUserId_Qi.spaceObject_Qi.name = assetDict[spaceObjWithUserId_Qi.displayName_Qi].name;
                                            Debugger.Log("12-1   系统资源缓存池已有，直接生成   " + DateTime.Now.ToString() + "！");
                                        }
                                        else
                                        {
                                            // The coroutine waits for the YooAssets load and
                                            // caches the asset before instantiating it. The
                                            // ContainsKey check avoids a duplicate-key failure if
                                            // another running coroutine cached the same name while
                                            // this one waited.
                                            AssetOperationHandle handleModelObj_Qi = YooAssets.LoadAssetAsync<GameObject>(spaceObjWithUserId_Qi.displayName_Qi);
                                            yield return handleModelObj_Qi;
                                            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjWithUserId_Qi.displayName_Qi))
                                            {
                                                MS.AssetMgr.Ins.assetObjsDict.Add(spaceObjWithUserId_Qi.displayName_Qi, handleModelObj_Qi.AssetObject);
                                            }
                                            spaceObjWithUserId_Qi.spaceObject_Qi = Instantiate(handleModelObj_Qi.AssetObject as GameObject);
                                            spaceObjWithUserId_Qi.spaceObject_Qi.name = handleModelObj_Qi.AssetObject.name;
                                            Debugger.Log("12-2   系统资源缓存池没有，先加载再生成   " + DateTime.Now.ToString() + "！");
                                        }
                                        Debugger.Log("13   系统资源成功生成并初始化信息   " + DateTime.Now.ToString() + "！" + spaceObjWithUserId_Qi.spaceObjData_Qi.displayName);
                                        if (spaceObjWithUserId_Qi.spaceObject_Qi != null)
                                        {
                                            //模型信息初始化
                                            ObjectCtrl spaceObjCtrl_Qi = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponent<ObjectCtrl>();
                                            // The built-in prefab must already carry an
                                            // ObjectCtrl. If it does not, GetComponent returns
                                            // null and this assignment throws, ending the pass.
                                            spaceObjCtrl_Qi.isDeployed = true;
                                            // SetSpaceObjInfo is called here with the wrapper's
                                            // copies of the fields, and again further down with
                                            // the same values read straight from spaceObjData_Qi,
                                            // together with likes and views.
                                            spaceObjCtrl_Qi.SetSpaceObjInfo(spaceObjWithUserId_Qi.objInWorldId, spaceObjWithUserId_Qi.fileID_Qi, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.displayName_Qi, spaceObjWithUserId_Qi.describe_Qi, spaceObjWithUserId_Qi.url_Qi, spaceObjWithUserId_Qi.seo_Qi, spaceObjWithUserId_Qi.objectType_Qi);
                                            spaceObjCtrl_Qi.likes = spaceObjWithUserId_Qi.likes_Qi;
                                            spaceObjCtrl_Qi.views = spaceObjWithUserId_Qi.views_Qi;
                                            ModelViewTrigger comp1 = spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                                            // For Cesium placement, the object is parented under
                                            // the georeference and zeroed, then the anchor is set
                                            // from the record's coordinate, which moves the object
                                            // to its place on the globe.
                                            CesiumGlobeAnchor cesiumAnchor_Qi = spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();
                                            Transform parTransform_Qi = PlayerCoordinates.Ins.georeference.transform;
                                            spaceObjWithUserId_Qi.spaceObject_Qi.transform.parent = parTransform_Qi;
                                            spaceObjWithUserId_Qi.spaceObject_Qi.transform.position = Vector3.zero;
                                            // The coordinate string needs at least three
                                            // comma-separated numbers. Fewer fields throw
                                            // IndexOutOfRangeException, and a non-numeric field
                                            // makes double.Parse throw; either one ends the pass.
                                            string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                            string objLatitude = latAndLon[0];
                                            string objLongitude = latAndLon[1];
                                            string objAltitude = latAndLon[2];
                                            cesiumAnchor_Qi.longitudeLatitudeHeight = new double3(double.Parse(objLatitude), double.Parse(objLongitude), double.Parse(objAltitude));
                                            // Only the stored Y rotation is applied, and scale is
                                            // uniform. For example, rotaY 90 with scale 2 gives
                                            // localEulerAngles (0,90,0) and localScale (2,2,2).
                                            spaceObjWithUserId_Qi.spaceObject_Qi.transform.localEulerAngles = new Vector3(0, spaceObjWithUserId_Qi.spaceObjData_Qi.rotaData.rotaY, 0);
                                            spaceObjWithUserId_Qi.spaceObject_Qi.transform.localScale = Vector3.one * spaceObjWithUserId_Qi.spaceObjData_Qi.scale;
                                            spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<GlobalObjectItem>().Init(spaceObjWithUserId_Qi.item.id, spaceObjWithUserId_Qi.item.userId);
                                            //添加碰撞体==生成时默认打开碰撞体
                                            ToolMgr.Ins.ChangeLayer(spaceObjWithUserId_Qi.spaceObject_Qi, (int)LayerID.ClickableObject);
                                            // On this path the type is always one of the four
                                            // model and e-book types, so the enclosing box
                                            // collider is always added.
                                            if (spaceObjWithUserId_Qi.objectType_Qi != ObjectType.PhotoBooth)
                                            {
                                                ToolMgr.Ins.AddEnclosingBoxCollider(spaceObjWithUserId_Qi.spaceObject_Qi);
                                            }
                                            // The ContainsKey checks let a registration be
                                            // skipped, rather than fail, when an earlier pass or
                                            // another coroutine already tracked this controller or
                                            // record.
                                            if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(spaceObjCtrl_Qi))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(spaceObjCtrl_Qi, ObjectInWorldType.Deployed);
                                            }
                                            //新加全局物体管理
                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(spaceObjWithUserId_Qi.item))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(spaceObjWithUserId_Qi.item, spaceObjCtrl_Qi);
                                            }
                                            if (!LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(spaceObjWithUserId_Qi.item.id))
                                            {
                                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(spaceObjWithUserId_Qi.item.id, spaceObjCtrl_Qi);
                                            }
                                            // Only colliders on the root are checked. Each one
                                            // whose world bounds are under 20 on every axis
                                            // becomes solid. For example, a 3×2×1 box is set to
                                            // isTrigger false, while a 25×4×4 box keeps its
                                            // previous setting.
                                            Collider[] curBoxColliders = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponents<Collider>();
                                            if (curBoxColliders.Length > 0)
                                            {
                                                for (int i = 0; i < curBoxColliders.Length; i++)
                                                {
                                                    if (Math.Abs(curBoxColliders[i].bounds.size.x) < 20 && Math.Abs(curBoxColliders[i].bounds.size.y) < 20 && Math.Abs(curBoxColliders[i].bounds.size.z) < 20)
                                                    {
                                                        curBoxColliders[i].isTrigger = false;
                                                    }
                                                }
                                            }
                                            spaceObjCtrl_Qi.isDeployed = true;
                                            spaceObjCtrl_Qi.SetSpaceObjInfo(spaceObjWithUserId_Qi.objInWorldId, spaceObjWithUserId_Qi.spaceObjData_Qi.fileID, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.spaceObjData_Qi.displayName, spaceObjWithUserId_Qi.spaceObjData_Qi.describe, spaceObjWithUserId_Qi.url_Qi, spaceObjWithUserId_Qi.seo_Qi, spaceObjWithUserId_Qi.objectType_Qi);
                                            spaceObjCtrl_Qi.likes = spaceObjWithUserId_Qi.likes_Qi;
                                            spaceObjCtrl_Qi.views = spaceObjWithUserId_Qi.views_Qi;
                                            spaceObjCtrl_Qi.CreateCamViewDetectCube();
                                            // objsInWorldDict is the table that marks this id as
                                            // generated, so the next pass takes the refresh branch
                                            // for the record instead of building it again.
                                            if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(spaceObjWithUserId_Qi.objInWorldId))
                                            {
                                                MS.GameMgr.Ins.objsInWorldDict.Add(spaceObjWithUserId_Qi.objInWorldId, spaceObjWithUserId_Qi.spaceObject_Qi);
                                            }
                                            // Sit points inside the object get their collider
                                            // enabled and the HitObject layer. This runs after the
                                            // whole object was moved to ClickableObject, so for
                                            // sit points this assignment is the one that holds.
                                            SitPointCtrl[] sitArray = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                                            if (sitArray.Length > 0)
                                            {
                                                for (int i = 0; i < sitArray.Length; i++)
                                                {
                                                    sitArray[i].GetComponent<Collider>().enabled = true;
                                                    sitArray[i].gameObject.layer = (int)LayerID.HitObject;
                                                }
                                            }
                                            // Art and e-book data are bound by separate coroutines
                                            // that this pass does not wait for. E-book data on a
                                            // record whose type string is PhotoBooth goes to the
                                            // photo booth binder instead.
                                            if (spaceObjWithUserId_Qi.spaceObjData_Qi.artData != null)
                                            {
                                                StartCoroutine(BindSingleArt(spaceObjWithUserId_Qi.spaceObjData_Qi.artData, spaceObjWithUserId_Qi.spaceObject_Qi));
                                            }
                                            if (spaceObjWithUserId_Qi.spaceObjData_Qi.eBookObjData != null)
                                            {
                                                if (spaceObjWithUserId_Qi.spaceObjData_Qi.objectType == ObjectType.PhotoBooth.ToString())
                                                {
                                                    StartCoroutine(BindSinglePhotoBooth(spaceObjWithUserId_Qi.spaceObjData_Qi.eBookObjData, spaceObjWithUserId_Qi.spaceObject_Qi));
                                                }
                                                else
                                                {
                                                    StartCoroutine(BindSingleEBook(spaceObjWithUserId_Qi.spaceObjData_Qi.eBookObjData, spaceObjWithUserId_Qi.spaceObject_Qi, spaceObjWithUserId_Qi.item.coordinate));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // User-file path: the model is read from a per-user disk
                                        // cache when the file there matches the server's size.
                                        // Otherwise it is downloaded, and the download's
                                        // completion callback builds the object after this pass
                                        // has moved on.
                                        Debugger.Log("21   物体是自定义资源   " + DateTime.Now.ToString() + "！");
                                        //先查找内存缓存池
                                        bool isHasCachedPrefab_Qi = false;
                                        if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Stuff || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Furniture || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Chair || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.EBook)
                                        {
                                            isHasCachedPrefab_Qi = LocalData.modelPrefabsCachePool.Contains(spaceObjWithUserId_Qi.fileID_Qi);
                                        }
                                        else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                                        {
                                            isHasCachedPrefab_Qi = LocalData.assetBundlePrefabsCachePool.Contains(spaceObjWithUserId_Qi.fileID_Qi);
                                            Debugger.Log(spaceObjWithUserId_Qi.fileID_Qi + "get cached ab resource " + isHasCachedPrefab_Qi);
                                        }
                                        Debugger.Log("22   缓存池判断结束   " + DateTime.Now.ToString() + "！");
                                        Debugger.Log("23-2   缓存池拥没有对应资源，继续下行   " + DateTime.Now.ToString() + "！");
                                        spaceObjWithUserId_Qi.prefab_Qi = null;
                                        spaceObjWithUserId_Qi.ab_Qi = null;
                                        //转换为文件夹类型：根据对象类型， 确定文件夹的前半段
                                        string dirTypeOfFile_Qi = string.Empty;
                                        if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Stuff)
                                        {
                                            dirTypeOfFile_Qi = FileType.Model3D_Stuff.ToString();
                                        }
                                        else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Furniture)
                                        {
                                            dirTypeOfFile_Qi = FileType.Model3D_Furniture.ToString();
                                        }
                                        else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Chair)
                                        {
                                            dirTypeOfFile_Qi = FileType.Model3D_Chair.ToString();
                                        }
                                        else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                                        {
                                            dirTypeOfFile_Qi = FileType.AssetBundle.ToString();
                                        }
                                        else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.EBook)
                                        {
                                            dirTypeOfFile_Qi = FileType.EBook.ToString();
                                        }
                                        //检查本地是否有对应的模型文件
                                        string assetPart_Qi = string.Concat(ConstDef.DownloadTempFilePath, "/UserCahceData/", GameStart.CurrentUserId, "/", dirTypeOfFile_Qi);
                                        // The folder is created on first use, so the size check
                                        // and a later download always have a directory to work in.
                                        if (!System.IO.Directory.Exists(assetPart_Qi))//文件夹可能不存在
                                        {
                                            System.IO.Directory.CreateDirectory(assetPart_Qi);
                                        }
                                        // A record without a fileName gets a name from the clock.
                                        // At 14:30, Minute + Hour is 30 + 14 = 44, giving "44.ab",
                                        // so two such records handled within the same minute share
                                        // one path.
                                        if (string.IsNullOrEmpty(spaceObjWithUserId_Qi.fileName_Qi))
                                        {
                                            spaceObjWithUserId_Qi.fileName_Qi = (DateTime.Now.Minute + DateTime.Now.Hour).ToString() + ".ab";
                                        }
                                        // Path.GetFileName strips any folder part from the
                                        // server's fileName, so the file always lands directly in
                                        // the type's cache folder. For example, "u/7/lamp.glb" is
                                        // stored as "lamp.glb".
                                        spaceObjWithUserId_Qi.modelFilePath = string.Concat(ConstDef.DownloadTempFilePath, "/UserCahceData/", GameStart.CurrentUserId, "/", dirTypeOfFile_Qi, "/", Path.GetFileName(spaceObjWithUserId_Qi.fileName_Qi));
                                        Debugger.Log("9999999" + spaceObjWithUserId_Qi.modelFilePath);
                                        bool serverNeedCheckSize_Qi = false;
                                        // GetFileSize also sets the out flag. The cached file is
                                        // used only when that flag is true, the file exists and
                                        // its size equals fileSize from the server; any mismatch
                                        // sends the record to the download branch.
                                        ulong modelFileSize_Qi = FileHelper.GetFileSize(spaceObjWithUserId_Qi.modelFilePath, out serverNeedCheckSize_Qi);
                                        Debugger.Log("24   计算本地磁盘是否具有对应的缓存文件及其文件大小是否与服务器一致   " + DateTime.Now.ToString() + "！");

                                        spaceObjWithUserId_Qi.lowQuaObj = null;
                                        spaceObjWithUserId_Qi.tempRepObj = null;
                                        if (File.Exists(spaceObjWithUserId_Qi.modelFilePath) && serverNeedCheckSize_Qi && modelFileSize_Qi == spaceObjWithUserId_Qi.fileSize_Qi)
                                        {
                                            //关闭等待
                                            if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHint>() != null)
                                            {
                                                // The wait hint is closed as soon as a usable local
                                                // file is found, before the load from disk starts.
                                                MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
                                            }

                                            Debugger.Log("301   本地有缓存文件且文件完整   " + DateTime.Now.ToString() + "！");
                                            if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Stuff || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Furniture || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Chair)
                                            {
                                                // ModelRouteMatrixInfo holds the two flags the
                                                // TriLib callbacks set. LoadingModel starts true,
                                                // and either the materials-loaded callback or the
                                                // error callback clears it, which ends the wait loop
                                                // below.
                                                ModelRouteMatrixInfo modelRouteMatrixInfo = new ModelRouteMatrixInfo();
                                                modelRouteMatrixInfo.LoadingModel = true;
                                                modelRouteMatrixInfo.LoadModelFromDiskResult = false;
                                                spaceObjWithUserId_Qi.loadResult_Qi = AssetLoader.LoadModelFromFile(spaceObjWithUserId_Qi.modelFilePath,
                                                    (assetLoaderContext) => //Called when the model has been loaded
                                                    {
                                                    },
                                                    (assetLoaderContext) => //Called when the model and its materials have been loaded
                                                    {
                                                        modelRouteMatrixInfo.LoadModelFromDiskResult = true;
                                                        modelRouteMatrixInfo.LoadingModel = false;
                                                        Debugger.Log("模型加载成功");
                                                    },
                                                    null, //No progress tracking
                                                    (contextualizedError) => //Called when any error occurs
                                                    {
                                                        // The error callback does not touch a success that
                                                        // was already reported, so an error raised after the
                                                        // materials loaded does not turn the result into a
                                                        // failure.
                                                        if (!modelRouteMatrixInfo.LoadModelFromDiskResult)
                                                        {
                                                            modelRouteMatrixInfo.LoadModelFromDiskResult = false;
                                                            modelRouteMatrixInfo.LoadingModel = false;
                                                            Debugger.Log("模型加载失败");
                                                        }
                                                    },
                                                    null,
                                                    spaceObjWithUserId_Qi.assetLoaderOptions
                                                    );
                                                // The loop polls on each yield until a callback
                                                // clears LoadingModel. The rest of the pass cannot
                                                // go past this record until one of the two callbacks
                                                // has run.
                                                while (modelRouteMatrixInfo.LoadingModel)
                                                {
                                                    yield return UniTask.NextFrame();
                                                }
                                                if (modelRouteMatrixInfo.LoadModelFromDiskResult)
                                                {
                                                    // On success, the loader's RootGameObject becomes
                                                    // the prefab. The loader result and the flag holder
                                                    // are dropped right after.
                                                    spaceObjWithUserId_Qi.prefab_Qi = spaceObjWithUserId_Qi.loadResult_Qi.RootGameObject;
                                                    Debugger.Log("302-1   读取模型文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                                }
                                                else
                                                {
                                                    Debugger.Log("302-1   读取模型文件并加载到内存中生成物体失败   " + DateTime.Now.ToString() + "！");
                                                }
                                                modelRouteMatrixInfo = null;
                                                spaceObjWithUserId_Qi.loadResult_Qi = null;
                                            }
                                            else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                                            {
                                                Debugger.Log("开始加载ab包");
                                                //ab包内预制体的名称取自文件名最后一段
                                                string prefab = Path.GetFileNameWithoutExtension(spaceObjWithUserId_Qi.modelFilePath).Split('_').Last();
                                                Debugger.Log("开始加载ab包名称 = " + prefab);
                                                // Bundles are kept in assetBundlesDict by fileName
                                                // because Unity does not load a second copy of a
                                                // bundle that is already loaded. A bundle found here
                                                // only needs its asset loaded.
                                                if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(spaceObjWithUserId_Qi.fileName_Qi))
                                                {
                                                    var abRequest = AssetBundle.LoadFromFileAsync(spaceObjWithUserId_Qi.modelFilePath);
                                                    yield return abRequest;
                                                    AssetBundle assetBundle = abRequest.assetBundle;
                                                    if (assetBundle != null)
                                                    {
                                                        Debugger.Log("获取ab包成功");
                                                        var assetRequest = assetBundle.LoadAssetAsync<GameObject>(prefab);
                                                        yield return assetRequest;
                                                        GameObject ab = assetRequest.asset as GameObject;
                                                        if (ab != null)
                                                        {
                                                            // The bundle is recorded only when the named asset
                                                            // was found in it. Only then is it stored alongside
                                                            // the prefab on the wrapper.
                                                            MS.GameMgr.Ins.assetBundlesDict.Add(spaceObjWithUserId_Qi.fileName_Qi, assetBundle);
                                                            Debugger.Log("从ab包生成游戏物体成功");
                                                            spaceObjWithUserId_Qi.prefab_Qi = ab;
                                                            spaceObjWithUserId_Qi.ab_Qi = assetBundle;
                                                            Debugger.Log("302-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                                        }
                                                        else
                                                        {
                                                            Debugger.Log("302-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                                        }
                                                        assetRequest = null;
                                                    }
                                                    else
                                                    {
                                                        Debugger.Log("302-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                                                    }
                                                    assetBundle = null;
                                                    abRequest = null;
                                                }
                                                else
                                                {
                                                    AssetBundle assetBundle = MS.GameMgr.Ins.assetBundlesDict[spaceObjWithUserId_Qi.fileName_Qi];
                                                    if (assetBundle != null)
                                                    {
                                                        Debugger.Log("获取ab包成功");
                                                        var assetRequest = assetBundle.LoadAssetAsync<GameObject>(prefab);
                                                        yield return assetRequest;
                                                        GameObject ab = assetRequest.asset as GameObject;
                                                        if (ab != null)
                                                        {
                                                            Debugger.Log("从ab包生成游戏物体成功");
                                                            spaceObjWithUserId_Qi.prefab_Qi = ab;
                                                            spaceObjWithUserId_Qi.ab_Qi = assetBundle;
                                                            Debugger.Log("302-2   解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                                        }
                                                        else
                                                        {
                                                            Debugger.Log("302-2   从内AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                                                        }
                                                        assetRequest = null;
                                                    }
                                                    else
                                                    {
                                                        Debugger.Log("302-2   从内存流中加载AB文件失败   " + DateTime.Now.ToString() + "！");
                                                    }
                                                    assetBundle = null;
                                                }

                                                prefab = null;
                                            }

                                            // Prefab preparation: the loaded object is named after
                                            // displayName and given an ObjectCtrl and
                                            // ExposeToEditor. It is then stored in a memory pool
                                            // as a template before a scene copy is instantiated
                                            // from it.
                                            if (spaceObjWithUserId_Qi.prefab_Qi != null)
                                            {
                                                //做数据结构的整理：添加到内存池
                                                Debugger.Log("303   对即将添加到内存池的预制体做初始化工作   " + DateTime.Now.ToString() + "！");
                                                spaceObjWithUserId_Qi.prefab_Qi.name = spaceObjWithUserId_Qi.displayName_Qi;
                                                ObjectCtrl objCtrl = spaceObjWithUserId_Qi.prefab_Qi.AddComponent<ObjectCtrl>();
                                                objCtrl.isDeployed = true;
                                                //添加编辑器组件
                                                spaceObjWithUserId_Qi.prefab_Qi.AddComponent<ExposeToEditor>();

                                                if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Stuff || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Furniture || spaceObjWithUserId_Qi.objectType_Qi == ObjectType.Chair)
                                                {
                                                    // The model root is deactivated and parked under the
                                                    // pool's root, so it stays out of the scene as a
                                                    // template. Any copy made from it starts inactive
                                                    // and has to be activated.
                                                    spaceObjWithUserId_Qi.prefab_Qi.SetActive(false);
                                                    spaceObjWithUserId_Qi.prefab_Qi.transform.parent = LocalData.modelPrefabsCachePool.PrefabsRoot;
                                                    spaceObjWithUserId_Qi.prefab_Qi.transform.localPosition = Vector3.zero;
                                                    spaceObjWithUserId_Qi.prefab_Qi.transform.localScale = Vector3.one;
                                                    Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                                    model3DPrefabData.id = spaceObjWithUserId_Qi.fileID_Qi;
                                                    model3DPrefabData.size = spaceObjWithUserId_Qi.fileSize_Qi;
                                                    model3DPrefabData.creationTime = System.DateTime.Now;
                                                    model3DPrefabData.prefab = spaceObjWithUserId_Qi.prefab_Qi;
                                                    // The pool entry records the fileID, the server size
                                                    // and the creation time together with the template.
                                                    LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                                    Debugger.Log("添加到内存池:" + spaceObjWithUserId_Qi.fileID_Qi);
                                                }
                                                else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                                                {
                                                    // Every singleObjectsData entry becomes a FileData.
                                                    // A type string outside the five listed cases leaves
                                                    // fileType unset.
                                                    List<FileData> fileDataList = new List<FileData>();
                                                    foreach (SingleObjectInWorld singleData in spaceObjWithUserId_Qi.dataInWorldMap.singleObjectsData)
                                                    {
                                                        FileData fileData = new FileData();
                                                        fileData.id = singleData.fileID;
                                                        fileData.name = singleData.displayName;
                                                        fileData.fileName = singleData.fileName;
                                                        fileData.fileSize = singleData.fileSize;
                                                        switch (singleData.objectType)
                                                        {
                                                            case "Stuff":
                                                                fileData.fileType = FileType.Model3D_Stuff.ToString();
                                                                break;
                                                            case "Furniture":
                                                                fileData.fileType = FileType.Model3D_Furniture.ToString();
                                                                break;
                                                            case "Chair":
                                                                fileData.fileType = FileType.Model3D_Chair.ToString();
                                                                break;
                                                            case "EBook":
                                                                fileData.fileType = FileType.EBook.ToString();
                                                                break;
                                                            case "AssetBundle":
                                                                fileData.fileType = FileType.AssetBundle.ToString();
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        fileData.description = singleData.describe;
                                                        fileDataList.Add(fileData);
                                                    }
                                                    objCtrl.SetSpaceObjInfo_Qi(fileDataList, "", spaceObjWithUserId_Qi.fileID_Qi, spaceObjWithUserId_Qi.displayName_Qi, spaceObjWithUserId_Qi.fileName_Qi, spaceObjWithUserId_Qi.fileSize_Qi, spaceObjWithUserId_Qi.describe_Qi, spaceObjWithUserId_Qi.url_Qi, spaceObjWithUserId_Qi.seo_Qi, spaceObjWithUserId_Qi.objectType_Qi);
                                                    AssetBundlePrefabData prefabData = new AssetBundlePrefabData();
                                                    prefabData.id = spaceObjWithUserId_Qi.fileID_Qi;
                                                    prefabData.size = spaceObjWithUserId_Qi.fileSize_Qi;
                                                    prefabData.creationTime = System.DateTime.Now;
                                                    prefabData.prefab = spaceObjWithUserId_Qi.prefab_Qi;
                                                    prefabData.AB = spaceObjWithUserId_Qi.ab_Qi;

                                                    LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(prefabData);
                                                    Debugger.Log("添加到内存池ab:" + spaceObjWithUserId_Qi.fileID_Qi);
                                                    //添加组件
                                                    spaceObjWithUserId_Qi.prefab_Qi.AddComponent<SpaceObj_Life_Qi>().Init(spaceObjWithUserId_Qi.fileID_Qi, spaceObjWithUserId_Qi.objectType_Qi, false);
                                                    //添加碰撞体
                                                    if (spaceObjWithUserId_Qi.objectType_Qi != ObjectType.PhotoBooth)
                                                    {
                                                        ToolMgr.Ins.AddEnclosingBoxCollider(spaceObjWithUserId_Qi.prefab_Qi);
                                                    }
                                                }
                                                //整理完成，以预制体实例化场景里真正显示的物体
                                                Debugger.Log("304   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   " + DateTime.Now.ToString() + "！");
                                                // The scene copy gets the template's fileDataList
                                                // and isDeployed set explicitly. SetActive(true) is
                                                // required because a template parked inactive
                                                // produces an inactive copy.
                                                spaceObjWithUserId_Qi.spaceObject_Qi = Instantiate(spaceObjWithUserId_Qi.prefab_Qi);
                                                spaceObjWithUserId_Qi.spaceObject_Qi.GetComponent<ObjectCtrl>().fileDataList = objCtrl.fileDataList;
                                                spaceObjWithUserId_Qi.spaceObject_Qi.GetComponent<ObjectCtrl>().isDeployed = true;
                                                spaceObjWithUserId_Qi.spaceObject_Qi.SetActive(true);
                                                // tempRepObj keeps a reference to this scene copy on
                                                // the wrapper.
                                                spaceObjWithUserId_Qi.tempRepObj = spaceObjWithUserId_Qi.spaceObject_Qi;

                                                Debugger.Log("305   实例化结束   " + DateTime.Now.ToString() + "！");
                                                //添加组件
                                                if (spaceObjWithUserId_Qi.spaceObject_Qi != null)
                                                {
                                                    ModelViewTrigger comp1 = spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<ModelViewTrigger>();
                                                    SpaceMapPosPage comp2 = spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<SpaceMapPosPage>();
                                                    // Cesium placement parents the object under the
                                                    // georeference and anchors it. Mapbox placement
                                                    // leaves the parent unchanged and sets the world
                                                    // position from the map, using only two of the
                                                    // coordinate fields.
                                                    if (!GameStart.isMapbox)
                                                    {
                                                        CesiumGlobeAnchor cesiumAnchor_Qi = spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();
                                                        Transform parTransform_Qi = PlayerCoordinates.Ins.georeference.transform;
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.parent = parTransform_Qi;
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.position = Vector3.zero;
                                                        string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                                        string objLatitude = latAndLon[0];
                                                        string objLongitude = latAndLon[1];
                                                        string objAltitude = latAndLon[2];
                                                        cesiumAnchor_Qi.longitudeLatitudeHeight = new double3(double.Parse(objLatitude), double.Parse(objLongitude), double.Parse(objAltitude));
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.localEulerAngles = new Vector3(0, spaceObjWithUserId_Qi.spaceObjData_Qi.rotaData.rotaY, 0);
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.localScale = Vector3.one * spaceObjWithUserId_Qi.spaceObjData_Qi.scale;
                                                    }
                                                    else
                                                    {
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.position = Vector3.zero;
                                                        string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                                        var objLatitude = latAndLon[0];
                                                        var objLongitude = latAndLon[1];
                                                        var objAltitude = latAndLon[2];
                                                        // SpaceMapPosPage receives the second coordinate
                                                        // field and then the first, and GeoToWorldPosition
                                                        // is given them in that same order.
                                                        comp2.SetLonLat(objLongitude, objLatitude, "");
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.position = Mapbox.Unity.Map.AbstractMap.Instance.GeoToWorldPosition(new Mapbox.Utils.Vector2d(double.Parse(objLongitude), double.Parse(objLatitude)));
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.localEulerAngles = new Vector3(0, spaceObjWithUserId_Qi.spaceObjData_Qi.rotaData.rotaY, 0);
                                                        spaceObjWithUserId_Qi.spaceObject_Qi.transform.localScale = Vector3.one * spaceObjWithUserId_Qi.spaceObjData_Qi.scale;
                                                    }
                                                    //更新实际显示物体信息
                                                    ObjectCtrl spaceObjCtrl_Qi = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponent<ObjectCtrl>();
                                                    spaceObjCtrl_Qi.isDeployed = true;
                                                    //添加组件
                                                    spaceObjWithUserId_Qi.spaceObject_Qi.AddComponent<GlobalObjectItem>().Init(spaceObjWithUserId_Qi.item.id, spaceObjWithUserId_Qi.item.userId);
                                                    //添加碰撞体==生成时默认打开碰撞体
                                                    ToolMgr.Ins.ChangeLayer(spaceObjWithUserId_Qi.spaceObject_Qi, (int)LayerID.ClickableObject);
                                                    if (spaceObjWithUserId_Qi.objectType_Qi != ObjectType.PhotoBooth)
                                                    {
                                                        ToolMgr.Ins.AddEnclosingBoxCollider(spaceObjWithUserId_Qi.spaceObject_Qi);
                                                    }
                                                    // Tracking the new controller and record here is
                                                    // what lets a later pass find the record in
                                                    // SrvPlayerNearbyGlobals and unload it by distance
                                                    // once the server stops returning it.
                                                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(spaceObjCtrl_Qi, ObjectInWorldType.Deployed);
                                                    //新加全局物体管理
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(spaceObjWithUserId_Qi.item, spaceObjCtrl_Qi);
                                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(spaceObjWithUserId_Qi.item.id, spaceObjCtrl_Qi);
                                                    // An asset bundle object gets likes and views copied
                                                    // and no collider adjustment. The other types get
                                                    // their small root colliders made solid, and their
                                                    // id recorded in objsInWorldDict so later passes
                                                    // refresh them.
                                                    if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                                                    {
                                                        spaceObjCtrl_Qi.SetSpaceObjInfo(string.Empty, spaceObjWithUserId_Qi.spaceObjData_Qi.fileID, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.spaceObjData_Qi.displayName, spaceObjWithUserId_Qi.spaceObjData_Qi.describe, string.Empty, string.Empty, spaceObjWithUserId_Qi.objectType_Qi);
                                                        spaceObjCtrl_Qi.likes = spaceObjWithUserId_Qi.item.likes;
                                                        spaceObjCtrl_Qi.views = spaceObjWithUserId_Qi.item.views;
                                                        spaceObjCtrl_Qi.CreateCamViewDetectCube();
                                                    }
                                                    else
                                                    {
                                                        Collider[] curBoxColliders = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponents<Collider>();
                                                        if (curBoxColliders.Length > 0)
                                                        {
                                                            for (int i = 0; i < curBoxColliders.Length; i++)
                                                            {
                                                                if (Math.Abs(curBoxColliders[i].bounds.size.x) < 20 && Math.Abs(curBoxColliders[i].bounds.size.y) < 20 && Math.Abs(curBoxColliders[i].bounds.size.z) < 20)
                                                                {
                                                                    curBoxColliders[i].isTrigger = false;
                                                                }
                                                            }
                                                        }
                                                        spaceObjCtrl_Qi.SetSpaceObjInfo(string.Empty, spaceObjWithUserId_Qi.spaceObjData_Qi.fileID, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.spaceObjData_Qi.displayName, spaceObjWithUserId_Qi.spaceObjData_Qi.describe, string.Empty, string.Empty, spaceObjWithUserId_Qi.objectType_Qi);
                                                        spaceObjCtrl_Qi.CreateCamViewDetectCube();
                                                        if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(spaceObjWithUserId_Qi.objInWorldId))
                                                        {
                                                            MS.GameMgr.Ins.objsInWorldDict.Add(spaceObjWithUserId_Qi.objInWorldId, spaceObjWithUserId_Qi.spaceObject_Qi);
                                                        }
                                                    }
                                                    SitPointCtrl[] sitArray = spaceObjWithUserId_Qi.spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                                                    if (sitArray.Length > 0)
                                                    {
                                                        for (int i = 0; i < sitArray.Length; i++)
                                                        {
                                                            sitArray[i].GetComponent<Collider>().enabled = true;
                                                            sitArray[i].gameObject.layer = (int)LayerID.HitObject;
                                                        }
                                                    }
                                                    // The object is fully built and tracked, so the loop
                                                    // moves on to the next record.
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                //本地文件读取失败，重新下载
                                                ModelRouteMatrixInfo_DownholdFile modelRouteMatrixInfo_DownholdFile = new ModelRouteMatrixInfo_DownholdFile();
                                                // Any record whose prefab is still null here is
                                                // downloaded again, whether the local load failed or
                                                // neither loader above handled its type. The
                                                // completion callback on this
                                                // ModelRouteMatrixInfo_DownholdFile wrapper builds
                                                // the object, so this pass moves on without waiting.
                                                modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId = spaceObjWithUserId_Qi;
                                                Debugger.Log("401   本地无缓存文件或者文件不完整   " + DateTime.Now.ToString() + "！");
                                                modelRouteMatrixInfo_DownholdFile.downloadResult = false;
                                                // A low-clear companion is fetched only for
                                                // AssetBundle records that carry lowClearJson. It
                                                // has its own wrapper whose callback points back to
                                                // the main wrapper, and it is saved under a
                                                // "temp"-prefixed name in the same folder.
                                                if (!string.IsNullOrEmpty(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.item.lowClearJson)
                                                      && modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.objectType_Qi == ObjectType.AssetBundle)
                                                {
                                                    ModelRouteMatrixInfo_DownholdFile modelRouteMatrixInfo_DownholdFile2_Qi = new ModelRouteMatrixInfo_DownholdFile();
                                                    modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile = modelRouteMatrixInfo_DownholdFile;
                                                    Debugger.Log("AssetBundle存在低清文件   " + DateTime.Now.ToString() + "！");
                                                    modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath = string.Empty;

                                                    SingleObjectTemplateDataInWorldMap spaceDataTmp = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.item.lowClearJson);
                                                    Debugger.Log("解析要生成的低清物体的信息   " + DateTime.Now.ToString() + "！");
                                                    SingleObjectInWorld spaceObjData_Qi = spaceDataTmp.singleObjectsData[0];
                                                    // Only the file name part is kept. For example, a
                                                    // low-clear fileName "a/b/x.ab" is saved as tempx.ab
                                                    // in the type's cache folder.
                                                    modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath = string.Concat(ConstDef.DownloadTempFilePath, "/UserCahceData/", GameStart.CurrentUserId, "/", dirTypeOfFile_Qi, "/temp", Path.GetFileName(spaceObjData_Qi.fileName));
                                                    string ABfileLowClearDownloadRequestUrl_Qi = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + spaceObjData_Qi.fileID + "&thumbnail=" + false;
                                                    Debugger.Log("888 低清存储地址 " + modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath + "  " + DateTime.Now.ToString() + "！");
                                                    Debugger.Log("999 低清下载地址 " + ABfileLowClearDownloadRequestUrl_Qi.Split('?')[0] + "  " + DateTime.Now.ToString() + "！");
                                                    DownloadFile df_Qi = new DownloadFile(ABfileLowClearDownloadRequestUrl_Qi, modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath);
                                                    df_Qi.Load();
                                                    // loadingFilesDict is keyed by fileName and keeps
                                                    // the first DownloadFile registered under a name. A
                                                    // later download for the same name still starts, but
                                                    // it is not recorded here.
                                                    if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(spaceObjData_Qi.fileName))
                                                    {
                                                        MS.GameMgr.Ins.loadingFilesDict.Add(spaceObjData_Qi.fileName, df_Qi);
                                                    }
                                                    modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile.downloadResult = true;
                                                    df_Qi.completeCallback = modelRouteMatrixInfo_DownholdFile2_Qi.LoadModelAndCacheToMemoryPoolFromDisk;
                                                }
                                                //本地已有不完整的文件则先删除，删除失败则换用新文件名
                                                modelRouteMatrixInfo_DownholdFile.tempFileSuffix = string.Empty;
                                                // A leftover file at the target path is deleted
                                                // first. If deletion fails, a GUID plus ".ab" is
                                                // appended to the path, so model.ab becomes
                                                // model.ab<guid>.ab, and the wrapper's modelFilePath
                                                // is updated to that path before the download
                                                // starts.
                                                if (File.Exists(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath))
                                                {
                                                    Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！" + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + "," + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.spaceObjData_Qi.displayName);
                                                    try
                                                    {
                                                        System.IO.File.Delete(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        Debugger.LogError("delete " + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + " error:" + e.Message + "," + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.spaceObjData_Qi.displayName);
                                                        modelRouteMatrixInfo_DownholdFile.tempFileSuffix = System.Guid.NewGuid().ToString() + ".ab";
                                                        modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath = modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + modelRouteMatrixInfo_DownholdFile.tempFileSuffix;
                                                    }
                                                }

                                                Debugger.Log("402   开始下载文件到本地磁盘   " + DateTime.Now.ToString() + "！");
                                                // Concatenating the bool puts the text "False", with
                                                // a capital F, into the query's thumbnail parameter.
                                                string assetFilePathOfHttpDownload_Qi = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileID_Qi + "&thumbnail=" + false;
                                                Debugger.Log("当前下载地址为 = " + assetFilePathOfHttpDownload_Qi.Split('?')[0]);
                                                DownloadFile df = new DownloadFile(assetFilePathOfHttpDownload_Qi, modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath);
                                                df.Load();
                                                if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileName_Qi))
                                                {
                                                    MS.GameMgr.Ins.loadingFilesDict.Add(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileName_Qi, df);
                                                }
                                                // downloadResult is set to true as soon as the
                                                // download has been started, not when it finishes.
                                                modelRouteMatrixInfo_DownholdFile.downloadResult = true;
                                                //下载成功后会自动加载文件并生成物体
                                                df.completeCallback = modelRouteMatrixInfo_DownholdFile.LoadModelAndCacheToMemoryPoolFromDisk;
                                                // The object is left to the completion callback, and
                                                // nothing is placed for this record during the
                                                // current pass.
                                                continue;
                                            }
                                        }
                                        else//本地无文件或大小不同：删除后重新下载
                                        {
                                            // The no-file or size-mismatch branch repeats the
                                            // download steps above: the optional low-clear
                                            // companion, removal of a stale file, then the full
                                            // download whose callback builds the object.
                                            ModelRouteMatrixInfo_DownholdFile modelRouteMatrixInfo_DownholdFile = new ModelRouteMatrixInfo_DownholdFile();
                                            modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId = spaceObjWithUserId_Qi;
                                            Debugger.Log("401   本地无缓存文件或者文件不完整   " + DateTime.Now.ToString() + "！");
                                            modelRouteMatrixInfo_DownholdFile.downloadResult = false;
                                            if (!string.IsNullOrEmpty(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.item.lowClearJson)
                                                  && modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.objectType_Qi == ObjectType.AssetBundle)
                                            {
                                                ModelRouteMatrixInfo_DownholdFile modelRouteMatrixInfo_DownholdFile2_Qi = new ModelRouteMatrixInfo_DownholdFile();
                                                modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile = modelRouteMatrixInfo_DownholdFile;
                                                Debugger.Log("AssetBundle存在低清文件   " + DateTime.Now.ToString() + "！");
                                                modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath = string.Empty;

                                                SingleObjectTemplateDataInWorldMap spaceDataTmp = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.item.lowClearJson);
                                                Debugger.Log("解析要生成的低清物体的信息   " + DateTime.Now.ToString() + "！");
                                                SingleObjectInWorld spaceObjData_Qi = spaceDataTmp.singleObjectsData[0];
                                                modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath = string.Concat(ConstDef.DownloadTempFilePath, "/UserCahceData/", GameStart.CurrentUserId, "/", dirTypeOfFile_Qi, "/temp", Path.GetFileName(spaceObjData_Qi.fileName));
                                                string ABfileLowClearDownloadRequestUrl_Qi = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + spaceObjData_Qi.fileID + "&thumbnail=" + false;
                                                Debugger.Log("888 低清存储地址 " + modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath + "  " + DateTime.Now.ToString() + "！");
                                                Debugger.Log("999 低清下载地址 " + ABfileLowClearDownloadRequestUrl_Qi.Split('?')[0] + "  " + DateTime.Now.ToString() + "！");
                                                DownloadFile df_Qi = new DownloadFile(ABfileLowClearDownloadRequestUrl_Qi, modelRouteMatrixInfo_DownholdFile2_Qi.tempModelFilePath);
                                                df_Qi.Load();
                                                if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(spaceObjData_Qi.fileName))
                                                {
                                                    MS.GameMgr.Ins.loadingFilesDict.Add(spaceObjData_Qi.fileName, df_Qi);
                                                }
                                                modelRouteMatrixInfo_DownholdFile2_Qi.modelRouteMatrixInfo_DownholdFile.downloadResult = true;
                                                df_Qi.completeCallback = modelRouteMatrixInfo_DownholdFile2_Qi.LoadModelAndCacheToMemoryPoolFromDisk;
                                            }
                                            //本地已有不完整的文件则先删除，删除失败则换用新文件名
                                            modelRouteMatrixInfo_DownholdFile.tempFileSuffix = string.Empty;
                                            // A file found here exists but failed the size or flag
                                            // test. It is removed before downloading to the same
                                            // path, with the same GUID-suffix fallback if deletion
                                            // fails.
                                            if (File.Exists(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath))
                                            {
                                                Debugger.Log("本模型已在本地拥有缓存文件，但是不完整，错误文件！" + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + "," + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.spaceObjData_Qi.displayName);
                                                try
                                                {
                                                    System.IO.File.Delete(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath);
                                                }
                                                catch (Exception e)
                                                {
                                                    Debugger.LogError("delete " + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + " error:" + e.Message + "," + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.spaceObjData_Qi.displayName);
                                                    modelRouteMatrixInfo_DownholdFile.tempFileSuffix = System.Guid.NewGuid().ToString() + ".ab";
                                                    modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath = modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath + modelRouteMatrixInfo_DownholdFile.tempFileSuffix;
                                                }
                                            }

                                            Debugger.Log("402   开始下载文件到本地磁盘   " + DateTime.Now.ToString() + "！");
                                            string assetFilePathOfHttpDownload_Qi = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileID_Qi + "&thumbnail=" + false;
                                            Debugger.Log("当前下载地址为 = " + assetFilePathOfHttpDownload_Qi.Split('?')[0]);
                                            DownloadFile df = new DownloadFile(assetFilePathOfHttpDownload_Qi, modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.modelFilePath);
                                            df.Load();
                                            if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileName_Qi))
                                            {
                                                MS.GameMgr.Ins.loadingFilesDict.Add(modelRouteMatrixInfo_DownholdFile.spaceObjWithUserId.fileName_Qi, df);
                                            }
                                            modelRouteMatrixInfo_DownholdFile.downloadResult = true;
                                            //下载成功后会自动加载文件并生成物体
                                            df.completeCallback = modelRouteMatrixInfo_DownholdFile.LoadModelAndCacheToMemoryPoolFromDisk;
                                            // The download callback builds this record later, so
                                            // the loop goes straight to the next record.
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    //已生成过的物体直接刷新信息
                                    if (MS.GameMgr.Ins.objsInWorldDict[spaceObjWithUserId_Qi.objInWorldId] != null)
                                    {
                                        // An id already generated is refreshed in place from the
                                        // current server fields. A destroyed object compares equal
                                        // to null under Unity's == operator, so an entry whose
                                        // GameObject was destroyed elsewhere skips this refresh.
                                        ObjectCtrl objCtrl = MS.GameMgr.Ins.objsInWorldDict[spaceObjWithUserId_Qi.objInWorldId].GetComponent<ObjectCtrl>();
                                        objCtrl.isDeployed = true;
                                        objCtrl.SetSpaceObjInfo(string.Empty, spaceObjWithUserId_Qi.spaceObjData_Qi.fileID, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.spaceObjData_Qi.displayName, spaceObjWithUserId_Qi.spaceObjData_Qi.describe, string.Empty, string.Empty, spaceObjWithUserId_Qi.objectType_Qi);
                                        //查看在场景里关联的databoard
                                        if (objCtrl.camViewDetectCubeObj != null)
                                        {
                                            // The refresh switches the camera-view cube's renderer
                                            // and component back on and puts the cube back in
                                            // deployedCamViewDetectCubesList, undoing what the
                                            // hiding step at the end of a pass does.
                                            CamViewDetectCube camViewDetectCube = objCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                            camViewDetectCube.GetComponent<Renderer>().enabled = true;
                                            camViewDetectCube.enabled = true;
                                            if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtrl.camViewDetectCubeObj))
                                            {
                                                MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(objCtrl.camViewDetectCubeObj);
                                            }
                                        }
                                        continue;
                                    }
                                }
                            }
                            else if (spaceObjWithUserId_Qi.objectType_Qi == ObjectType.AssetBundle)
                            {
                                // Asset bundle path: a ModelRouteMatrixInfo_ChangeShowObj holds
                                // the record and the bundle's cache path, and is what the download
                                // callbacks receive.
                                ModelRouteMatrixInfo_ChangeShowObj modelRouteMatrixInfo_ChangeShowObj = new ModelRouteMatrixInfo_ChangeShowObj();
                                modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi = spaceObjWithUserId_Qi;
                                Debugger.Log("load ab obj count==================" + (++countAB).ToString());
                                //按运行平台选择对应的AB包
                                string platformName = string.Empty;
                                // The platform name picks which singleObjectsData entry to use.
                                // For example, in the Windows editor it is "windows", so the first
                                // entry whose fileName contains "windows" is taken.
                                switch (Application.platform)
                                {
                                    case RuntimePlatform.OSXEditor:
                                    case RuntimePlatform.OSXPlayer:
                                        platformName = "macos";
                                        break;
                                    case RuntimePlatform.WindowsPlayer:
                                    case RuntimePlatform.WindowsEditor:
                                        platformName = "windows";
                                        break;
                                    case RuntimePlatform.IPhonePlayer:
                                        platformName = "ios";
                                        break;
                                    case RuntimePlatform.Android:
                                        platformName = "android";
                                        break;
                                    case RuntimePlatform.WebGLPlayer:
                                        platformName = "webgl";
                                        break;
                                    // On a platform not listed, the name stays empty. Every string
                                    // contains the empty string, so the first entry is then
                                    // chosen.
                                    default:
                                        break;
                                }
                                Debugger.Log("platform==================" + platformName);
                                // If no entry matches, spaceObjData_Qi keeps the first entry that
                                // was set when the record was parsed.
                                foreach (SingleObjectInWorld singleObjData in spaceObjWithUserId_Qi.dataInWorldMap.singleObjectsData)
                                {
                                    if (singleObjData.fileName.Contains(platformName))
                                    {
                                        spaceObjWithUserId_Qi.spaceObjData_Qi = singleObjData;
                                        break;
                                    }
                                }
                                spaceObjWithUserId_Qi.objInWorldId = spaceObjWithUserId_Qi.item.id;
                                spaceObjWithUserId_Qi.userId_Qi = spaceObjWithUserId_Qi.item.userId;
                                spaceObjWithUserId_Qi.fileID_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileID;
                                spaceObjWithUserId_Qi.displayName_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.displayName;
                                spaceObjWithUserId_Qi.fileName_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileName;
                                spaceObjWithUserId_Qi.fileSize_Qi = spaceObjWithUserId_Qi.spaceObjData_Qi.fileSize;
                                spaceObjWithUserId_Qi.likes_Qi = spaceObjWithUserId_Qi.item.likes;
                                spaceObjWithUserId_Qi.views_Qi = spaceObjWithUserId_Qi.item.views;
                                string currAroundObjsDataDict_Key = string.Concat(spaceObjWithUserId_Qi.objInWorldId, "_", objCoordStr);
                                if (!MS.GameMgr.Ins.currAroundObjsDataDict.ContainsKey(currAroundObjsDataDict_Key))
                                {
                                    MS.GameMgr.Ins.currAroundObjsDataDict.Add(currAroundObjsDataDict_Key, spaceObjWithUserId_Qi.spaceObjData_Qi);
                                }
                                string assetFilePathOfHttpDownload_Qi = "https://www.portal.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + spaceObjWithUserId_Qi.fileID_Qi + "&thumbnail=" + false;
                                // Bundles are cached per user in a fixed AssetBundle folder, not
                                // in the type-derived folder used on the model path.
                                string assetPart_Qi = string.Concat(ConstDef.DownloadTempFilePath, "/UserCahceData/", GameStart.CurrentUserId, "/AssetBundle");
                                modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath = string.Concat(assetPart_Qi, "/", Path.GetFileName(modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi));
                                //创建AB加载效果
                                if (!MS.GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(spaceObjWithUserId_Qi.item.id))
                                {
                                    // The mount point turns the record's coordinate into a world
                                    // position through its CesiumGlobeAnchor. Like placed objects,
                                    // it is parented under the georeference and zeroed before the
                                    // anchor is set.
                                    GameObject loadModelMountPoint = new GameObject("ABObjPoint_" + spaceObjWithUserId_Qi.item.id);
                                    loadModelMountPoint.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                                    loadModelMountPoint.transform.position = Vector3.zero;
                                    loadModelMountPoint.transform.eulerAngles = Vector3.zero;
                                    loadModelMountPoint.transform.localScale = Vector3.one;
                                    CesiumGlobeAnchor cesiumAnchor_Qi = loadModelMountPoint.AddComponent<CesiumGlobeAnchor>();

                                    string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                    var objLatitude = latAndLon[0];
                                    var objLongitude = latAndLon[1];
                                    var objAltitude = latAndLon[2];
                                    cesiumAnchor_Qi.longitudeLatitudeHeight = new double3(double.Parse(objLatitude), double.Parse(objLongitude), double.Parse(objAltitude));

                                    //先从缓存池加载
                                    Dictionary<string, UnityEngine.Object> tmpDict = MS.AssetMgr.Ins.assetObjsDict;
                                    string effectName_Qi = "ObjLoadEffect";
                                    GameObject instantiateObj_Qi = null;
                                    // The effect prefab goes through the same name-keyed cache as
                                    // built-in assets, with a YooAssets load and caching on a
                                    // miss.
                                    if (tmpDict.ContainsKey(effectName_Qi))
                                    {
                                        instantiateObj_Qi = Instantiate(tmpDict[effectName_Qi] as GameObject);
                                        instantiateObj_Qi.name = tmpDict[effectName_Qi].name + "_" + spaceObjWithUserId_Qi.item.id;
                                    }
                                    else
                                    {
                                        AssetOperationHandle handle_Qi = YooAssets.LoadAssetAsync<GameObject>(effectName_Qi);
                                        yield return handle_Qi;
                                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(effectName_Qi))
                                        {
                                            MS.AssetMgr.Ins.assetObjsDict.Add(effectName_Qi, handle_Qi.AssetObject);
                                        }
                                        instantiateObj_Qi = Instantiate(handle_Qi.AssetObject as GameObject);
                                        instantiateObj_Qi.name = handle_Qi.AssetObject.name + "_" + spaceObjWithUserId_Qi.item.id;
                                    }
                                    Transform abTransform = null;
                                    // The effect is parented under the 3D UI container's
                                    // additionalUIPar at a quarter scale, not under the mount
                                    // point. It gets the mount point's world position copied once,
                                    // at this moment.
                                    abTransform = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;
                                    instantiateObj_Qi.transform.SetParent(abTransform, false);
                                    instantiateObj_Qi.transform.localScale = Vector3.one * 0.25f;
                                    instantiateObj_Qi.transform.position = loadModelMountPoint.transform.position;
                                    // SetObjLoadEffectInfo gives the effect the id, file name,
                                    // cache path and size of the bundle it stands for.
                                    instantiateObj_Qi.GetComponent<ObjLoadEffect>().SetObjLoadEffectInfo(spaceObjWithUserId_Qi.objInWorldId, modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi, modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath, modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileSize_Qi);

                                    // The list holds the mount point first and the effect second.
                                    // Both are shown and hidden together wherever the dictionary
                                    // entry is used.
                                    List<GameObject> loadObjs = new List<GameObject>();
                                    if (!loadObjs.Contains(loadModelMountPoint))
                                    {
                                        loadObjs.Add(loadModelMountPoint);
                                    }
                                    if (!loadObjs.Contains(instantiateObj_Qi))
                                    {
                                        loadObjs.Add(instantiateObj_Qi);
                                    }
                                    MS.GameMgr.Ins.ABPoints_LoadEfectsDict.Add(spaceObjWithUserId_Qi.item.id, loadObjs);
                                }
                                else
                                {
                                    //直接取
                                    List<GameObject> loadObjs_Qi = MS.GameMgr.Ins.ABPoints_LoadEfectsDict[spaceObjWithUserId_Qi.item.id];
                                    if (loadObjs_Qi.Count > 0)
                                    {
                                        for (int i = 0; i < loadObjs_Qi.Count; i++)
                                        {
                                            loadObjs_Qi[i].SetActive(true);
                                        }
                                    }
                                }

                                if (!loadABpoints.Contains(spaceObjWithUserId_Qi.objInWorldId))
                                {
                                    loadABpoints.Add(spaceObjWithUserId_Qi.objInWorldId);
                                }

                                //判断是否第二次
                                if (MS.GameMgr.Ins.objsInWorldDict.ContainsKey(spaceObjWithUserId_Qi.objInWorldId))
                                {
                                    Debugger.Log("download ab:从存储在大世界的物体字典里显示出来======" + spaceObjWithUserId_Qi.fileID_Qi + "    " + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                    if (MS.GameMgr.Ins.objsInWorldDict[spaceObjWithUserId_Qi.objInWorldId] != null)
                                    {
                                        //查看在场景里关联的databoard
                                        ObjectCtrl objCtrl = MS.GameMgr.Ins.objsInWorldDict[spaceObjWithUserId_Qi.objInWorldId].GetComponent<ObjectCtrl>();
                                        objCtrl.isDeployed = true;
                                        if (objCtrl.camViewDetectCubeObj != null)
                                        {
                                            CamViewDetectCube camViewDetectCube = objCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                            camViewDetectCube.GetComponent<Renderer>().enabled = true;
                                            camViewDetectCube.enabled = true;
                                            if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtrl.camViewDetectCubeObj))
                                            {
                                                MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(objCtrl.camViewDetectCubeObj);
                                            }
                                        }
                                        objCtrl.likes = spaceObjWithUserId_Qi.likes_Qi;
                                        objCtrl.views = spaceObjWithUserId_Qi.views_Qi;

                                        if (MS.GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(spaceObjWithUserId_Qi.item.id))
                                        {
                                            List<GameObject> loadObjs_Qi = MS.GameMgr.Ins.ABPoints_LoadEfectsDict[spaceObjWithUserId_Qi.item.id];
                                            if (loadObjs_Qi.Count > 0)
                                            {
                                                for (int i = 0; i < loadObjs_Qi.Count; i++)
                                                {
                                                    loadObjs_Qi[i].SetActive(false);
                                                }
                                            }
                                            Debugger.Log("dABPoints_LoadEfectsDict  list[i].SetActive(false); =====   " + DateTime.Now.ToString() + "！     " + spaceObjWithUserId_Qi.item.id);
                                        }
                                    }
                                }
                                else
                                {
                                    Debugger.Log("assetBundleFilePath==================" + modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath);
                                    //ab包内预制体的名称取自文件名最后一段
                                    string prefab = Path.GetFileNameWithoutExtension(modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath).Split('_').Last();
                                    bool isDownloadAB = false;
                                    modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.prefab_Qi = null;
                                    GameObject ab = null;
                                    AssetBundle assetBundle = null;
                                    AssetBundle assetBundle_Qi = null;
                                    DownloadFile df = null;
                                    // Bundle sources, in order: a bundle already loaded in
                                    // assetBundlesDict, then a local file whose size equals the
                                    // server's, then a download.
                                    if (!MS.GameMgr.Ins.assetBundlesDict.ContainsKey(modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi))
                                    {
                                        if (File.Exists(modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath))
                                        {
                                            ulong abSize = FileHelper.GetFileSize(modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath, out isDownloadAB);
                                            Debugger.Log("local file size=====" + abSize + "    server file size=====" + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileSize_Qi
                                                + "    " + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileID_Qi + "    "
                                                + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                            // Only an exact size match counts as complete. For
                                            // example, a 1,048,576-byte local file against a
                                            // server size of 1,048,000 is treated as stale and
                                            // downloaded again.
                                            if (abSize == modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileSize_Qi)
                                            {
                                                Debugger.Log("download ab:从本地下载=====" + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileID_Qi + "    " + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                                var abRequest = AssetBundle.LoadFromFileAsync(modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath);
                                                yield return abRequest;
                                                assetBundle_Qi = abRequest.assetBundle;
                                                if (assetBundle_Qi != null)
                                                {
                                                    Debugger.Log("download ab:获取ab包成功");
                                                    var assetRequest = assetBundle_Qi.LoadAssetAsync<GameObject>(prefab);
                                                    yield return assetRequest;
                                                    ab = assetRequest.asset as GameObject;
                                                    if (ab != null)
                                                    {
                                                        // The bundle is recorded under its fileName only
                                                        // when the asset was found. assetBundle is set so
                                                        // that the pool entry below references it.
                                                        MS.GameMgr.Ins.assetBundlesDict.Add(modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi, assetBundle_Qi);
                                                        Debugger.Log("download ab:从本地下载成功");
                                                        modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.prefab_Qi = ab;
                                                        assetBundle = assetBundle_Qi;
                                                        Debugger.Log("download ab:解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                                    }
                                                    else
                                                    {
                                                        Debugger.Log("download ab:从本地下载失败   " + DateTime.Now.ToString() + "！");
                                                    }
                                                    assetRequest = null;
                                                }
                                                else
                                                {
                                                    Debugger.Log("download ab:从本地下载失败   " + DateTime.Now.ToString() + "！");
                                                }
                                                // assetBundle_Qi is cleared after use, while
                                                // assetBundle keeps the reference the pool entry
                                                // needs.
                                                assetBundle_Qi = null;
                                                abRequest = null;
                                            }
                                            else
                                            {
                                                //本地文件不符，从服务器下载
                                                ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst = new ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst();
                                                // A size mismatch hands the record to a
                                                // ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst
                                                // wrapper. Its method becomes the download's
                                                // completion callback.
                                                modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj = modelRouteMatrixInfo_ChangeShowObj;
                                                Debugger.Log("download ab:本地文件大小不符，从服务器下载=====" + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileID_Qi + "    " + modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                                modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.downloadResult = false;
                                                try
                                                {
                                                    // A download already running for this fileName is
                                                    // reused from loadingFilesDict instead of starting
                                                    // another one. Its completeCallback is then replaced
                                                    // by this record's wrapper, so of several records
                                                    // sharing one file, the last to ask is the one the
                                                    // callback carries.
                                                    if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi))
                                                    {
                                                        df = new DownloadFile(assetFilePathOfHttpDownload_Qi, modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath);
                                                        df.Load();
                                                        if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi))
                                                        {
                                                            MS.GameMgr.Ins.loadingFilesDict.Add(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi, df);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        df = MS.GameMgr.Ins.loadingFilesDict[modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi];
                                                    }
                                                    df.completeCallback = modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.LoadModelAndCacheToMemoryPoolFromDisk;
                                                }
                                                catch (Exception e)
                                                {
                                                    modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.downloadResult = false;
                                                    Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！" + e);
                                                }
                                                // downloadResult is not set to true anywhere in this
                                                // branch, so the loop always moves on here. The
                                                // object is built by the callback later, not in this
                                                // pass.
                                                if (!modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst.downloadResult)
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When there is no local file at all, the record goes
                                            // through the same download steps as a size mismatch.
                                            ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond = new ModelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackFirst();
                                            modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj = modelRouteMatrixInfo_ChangeShowObj;
                                            Debugger.Log("download ab:从服务器下载=======" + modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileID_Qi + "    " + modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                            modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.downloadResult = false;
                                            try
                                            {
                                                if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi))
                                                {
                                                    df = new DownloadFile(assetFilePathOfHttpDownload_Qi, modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.assetBundleFilePath);
                                                    df.Load();
                                                    if (!MS.GameMgr.Ins.loadingFilesDict.ContainsKey(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi))
                                                    {
                                                        MS.GameMgr.Ins.loadingFilesDict.Add(modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi, df);
                                                    }
                                                }
                                                else
                                                {
                                                    df = MS.GameMgr.Ins.loadingFilesDict[modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi];
                                                }
                                                df.completeCallback = modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.LoadModelAndCacheToMemoryPoolFromDisk;
                                            }
                                            catch (Exception e)
                                            {
                                                modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.downloadResult = false;
                                                Debugger.Log("download ab:从服务器下载失败=====   " + DateTime.Now.ToString() + "！" + e);
                                            }
                                            //failed
                                            if (!modelRouteMatrixInfo_ChangeShowObj_DownloadCompleteCallbackSecond.downloadResult)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A bundle already in memory only needs its asset loaded,
                                        // which avoids loading the same bundle file a second time.
                                        Debugger.Log("download ab:从ab包字典里下载=======" + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileID_Qi + "    " + modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi);
                                        assetBundle_Qi = MS.GameMgr.Ins.assetBundlesDict[modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.fileName_Qi];
                                        if (assetBundle_Qi != null)
                                        {
                                            Debugger.Log("获取ab包成功");
                                            var assetRequest = assetBundle_Qi.LoadAssetAsync<GameObject>(prefab);
                                            yield return assetRequest;
                                            ab = assetRequest.asset as GameObject;
                                            if (ab != null)
                                            {
                                                Debugger.Log("download ab:从ab包字典里下载成功");
                                                modelRouteMatrixInfo_ChangeShowObj.spaceObjWithUserId_Qi.prefab_Qi = ab;
                                                assetBundle = assetBundle_Qi;
                                                Debugger.Log("解压AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                                            }
                                            else
                                            {
                                                Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now.ToString() + "！");
                                            }
                                            assetRequest = null;
                                        }
                                        else
                                        {
                                            Debugger.Log("download ab:从ab包字典里下载失败   " + DateTime.Now.ToString() + "！");
                                        }
                                        assetBundle_Qi = null;
                                    }
                                    // If no prefab came out of the steps above, nothing is built
                                    // and the record's loading effect stays visible.
                                    GameObject spaceObject_Qi = null;
                                    if (spaceObjWithUserId_Qi.prefab_Qi != null)
                                    {
                                        //做数据结构的整理：添加到内存池
                                        Debugger.Log("303   对即将添加到内存池的预制体做初始化工作   " + DateTime.Now.ToString() + "！");
                                        // Unlike the model path, the bundle asset is pooled
                                        // without being deactivated or reparented, and the
                                        // ObjectCtrl is added to the scene copy rather than to the
                                        // template.
                                        spaceObjWithUserId_Qi.prefab_Qi.name = spaceObjWithUserId_Qi.displayName_Qi;
                                        //添加编辑器组件
                                        spaceObjWithUserId_Qi.prefab_Qi.AddComponent<ExposeToEditor>();
                                        List<FileData> fileDataList = new List<FileData>();
                                        foreach (SingleObjectInWorld singleData in spaceObjWithUserId_Qi.dataInWorldMap.singleObjectsData)
                                        {
                                            FileData fileData = new FileData();
                                            fileData.id = singleData.fileID;
                                            fileData.name = singleData.displayName;
                                            fileData.fileName = singleData.fileName;
                                            fileData.fileSize = singleData.fileSize;
                                            // Each entry's type name is mapped to a FileType name,
                                            // for example "Chair" to "Model3D_Chair". Unknown
                                            // names leave fileType unset.
                                            switch (singleData.objectType)
                                            {
                                                case "Stuff":
                                                    fileData.fileType = FileType.Model3D_Stuff.ToString();
                                                    break;
                                                case "Furniture":
                                                    fileData.fileType = FileType.Model3D_Furniture.ToString();
                                                    break;
                                                case "Chair":
                                                    fileData.fileType = FileType.Model3D_Chair.ToString();
                                                    break;
                                                case "EBook":
                                                    fileData.fileType = FileType.EBook.ToString();
                                                    break;
                                                case "AssetBundle":
                                                    fileData.fileType = FileType.AssetBundle.ToString();
                                                    break;
                                                default:
                                                    break;
                                            }
                                            fileData.description = singleData.describe;
                                            fileDataList.Add(fileData);
                                        }
                                        AssetBundlePrefabData prefabData = new AssetBundlePrefabData();
                                        prefabData.id = spaceObjWithUserId_Qi.fileID_Qi;
                                        prefabData.size = spaceObjWithUserId_Qi.fileSize_Qi;
                                        prefabData.creationTime = System.DateTime.Now;
                                        prefabData.prefab = spaceObjWithUserId_Qi.prefab_Qi;
                                        prefabData.AB = assetBundle;

                                        // The pool entry records both the asset and the bundle it
                                        // came from, under the record's fileID.
                                        LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(prefabData);
                                        Debugger.Log("添加到内存池ab:" + spaceObjWithUserId_Qi.fileID_Qi);
                                        //整理完成，以预制体实例化场景里真正显示的物体
                                        Debugger.Log("304   对即将添加到内存池的预制体做初始化工作结束，并以此实例化一个物体   " + DateTime.Now.ToString() + "！");
                                        // SetActive(true) makes the copy active even if the bundle
                                        // asset was saved inactive.
                                        spaceObject_Qi = Instantiate(spaceObjWithUserId_Qi.prefab_Qi);
                                        spaceObject_Qi.SetActive(true);
                                        Debugger.Log("305   实例化结束   " + DateTime.Now.ToString() + "！");
                                        //添加组件
                                        if (spaceObject_Qi != null)
                                        {
                                            spaceObject_Qi.AddComponent<ModelViewTrigger>();
                                            SpaceMapPosPage comp = spaceObject_Qi.AddComponent<SpaceMapPosPage>();
                                            if (!GameStart.isMapbox)
                                            {
                                                CesiumGlobeAnchor cesiumAnchor_Qi = spaceObject_Qi.AddComponent<CesiumGlobeAnchor>();
                                                Transform parTransform_Qi = PlayerCoordinates.Ins.georeference.transform;
                                                spaceObject_Qi.transform.parent = parTransform_Qi;
                                                spaceObject_Qi.transform.position = Vector3.zero;
                                                string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                                var objLatitude = latAndLon[0];
                                                var objLongitude = latAndLon[1];
                                                var objAltitude = latAndLon[2];
                                                cesiumAnchor_Qi.longitudeLatitudeHeight = new double3(double.Parse(objLatitude), double.Parse(objLongitude), double.Parse(objAltitude));
                                                spaceObject_Qi.transform.localEulerAngles = new Vector3(0, spaceObjWithUserId_Qi.spaceObjData_Qi.rotaData.rotaY, 0);
                                                spaceObject_Qi.transform.localScale = Vector3.one * spaceObjWithUserId_Qi.spaceObjData_Qi.scale;
                                            }
                                            else
                                            {
                                                spaceObject_Qi.transform.position = Vector3.zero;
                                                string[] latAndLon = spaceObjWithUserId_Qi.item.coordinate.Split(',');
                                                var objLatitude = latAndLon[0];
                                                var objLongitude = latAndLon[1];
                                                var objAltitude = latAndLon[2];
                                                comp.SetLonLat(objLongitude, objLatitude, "");
                                                spaceObject_Qi.transform.position = Mapbox.Unity.Map.AbstractMap.Instance.GeoToWorldPosition(new Mapbox.Utils.Vector2d(double.Parse(objLongitude), double.Parse(objLatitude)));
                                                spaceObject_Qi.transform.localEulerAngles = new Vector3(0, spaceObjWithUserId_Qi.spaceObjData_Qi.rotaData.rotaY, 0);
                                                spaceObject_Qi.transform.localScale = Vector3.one * spaceObjWithUserId_Qi.spaceObjData_Qi.scale;
                                            }

                                            //添加组件
                                            spaceObject_Qi.AddComponent<SpaceObj_Life_Qi>().Init(spaceObjWithUserId_Qi.fileID_Qi, spaceObjWithUserId_Qi.objectType_Qi, false);
                                            //更新实际显示物体信息
                                            ObjectCtrl spaceObjCtrl_Qi = spaceObject_Qi.AddComponent<ObjectCtrl>();
                                            spaceObjCtrl_Qi.isDeployed = true;
                                            spaceObject_Qi.AddComponent<GlobalObjectItem>().Init(spaceObjWithUserId_Qi.item.id, spaceObjWithUserId_Qi.item.userId);
                                            //添加碰撞体==生成时默认打开碰撞体
                                            ToolMgr.Ins.ChangeLayer(spaceObject_Qi, (int)LayerID.ClickableObject);
                                            if (spaceObjWithUserId_Qi.objectType_Qi != ObjectType.PhotoBooth)
                                            {
                                                ToolMgr.Ins.AddEnclosingBoxCollider(spaceObject_Qi);
                                            }

                                            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(spaceObjCtrl_Qi, ObjectInWorldType.Deployed);
                                            //新加全局物体管理
                                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(spaceObjWithUserId_Qi.item, spaceObjCtrl_Qi);
                                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(spaceObjWithUserId_Qi.item.id, spaceObjCtrl_Qi);
                                            spaceObjCtrl_Qi.SetSpaceObjInfo(string.Empty, spaceObjWithUserId_Qi.spaceObjData_Qi.fileID, spaceObjWithUserId_Qi.userId_Qi, spaceObjWithUserId_Qi.spaceObjData_Qi.displayName, spaceObjWithUserId_Qi.spaceObjData_Qi.describe, string.Empty, string.Empty, spaceObjWithUserId_Qi.objectType_Qi);
                                            spaceObjCtrl_Qi.likes = spaceObjWithUserId_Qi.likes_Qi;
                                            spaceObjCtrl_Qi.views = spaceObjWithUserId_Qi.views_Qi;
                                            spaceObjCtrl_Qi.CreateCamViewDetectCube();
                                            SitPointCtrl[] sitArray = spaceObject_Qi.GetComponentsInChildren<SitPointCtrl>();
                                            if (sitArray.Length > 0)
                                            {
                                                for (int i = 0; i < sitArray.Length; i++)
                                                {
                                                    sitArray[i].GetComponent<Collider>().enabled = true;
                                                    sitArray[i].gameObject.layer = (int)LayerID.HitObject;
                                                }
                                            }
                                            // Recording the id in objsInWorldDict turns later
                                            // passes for this record into refreshes instead of new
                                            // builds.
                                            if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(spaceObjWithUserId_Qi.objInWorldId))
                                            {
                                                MS.GameMgr.Ins.objsInWorldDict.Add(spaceObjWithUserId_Qi.objInWorldId, spaceObject_Qi);
                                            }
                                            if (!loadABpointStrs.Contains(spaceObjWithUserId_Qi.objInWorldId))
                                            {
                                                loadABpointStrs.Add(spaceObjWithUserId_Qi.objInWorldId);
                                            }
                                            //隐藏加载效果
                                            if (MS.GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(spaceObjWithUserId_Qi.item.id))
                                            {
                                                List<GameObject> loadObjs_Qi = MS.GameMgr.Ins.ABPoints_LoadEfectsDict[spaceObjWithUserId_Qi.item.id];
                                                if (loadObjs_Qi.Count > 0)
                                                {
                                                    for (int i = 0; i < loadObjs_Qi.Count; i++)
                                                    {
                                                        loadObjs_Qi[i].SetActive(false);
                                                    }
                                                }
                                                Debugger.Log("dABPoints_LoadEfectsDict  list[i].SetActive(false); =====   " + DateTime.Now.ToString() + "！     " + spaceObjWithUserId_Qi.item.id);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //隐藏不在当前范围内的物体
                        if (MS.GameMgr.Ins.objsInWorldDict.Count > 0)
                        {
                            // Hiding step: every generated object whose id the server did not
                            // return this pass is deactivated, and its cube is taken out of
                            // deployedCamViewDetectCubesList. When no ids were returned at all,
                            // the Count test keeps everything visible.
                            foreach (KeyValuePair<string, GameObject> objDic in MS.GameMgr.Ins.objsInWorldDict)
                            {
                                string key = objDic.Key;
                                GameObject value = objDic.Value;
                                // For example, returned ids {"a","b"} with generated ids {"a","c"}
                                // hide only "c". An entry whose value is null, or whose object has
                                // been destroyed, is passed over.
                                if (MS.GameMgr.Ins.currArounObjsIdList.Count > 0 && !MS.GameMgr.Ins.currArounObjsIdList.Contains(key) && value != null)
                                {
                                    ObjectCtrl objCtrl = value.GetComponent<ObjectCtrl>();
                                    // isDeployed stays true on hidden objects. Only the GameObject
                                    // and its cube's renderer and component are switched off.
                                    objCtrl.isDeployed = true;
                                    //查看在场景里关联的databoard
                                    if (objCtrl.camViewDetectCubeObj != null)
                                    {
                                        Debugger.Log("objectCtrl.objInWorldId=========" + objCtrl.objInWorldId);
                                        if (MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objCtrl.camViewDetectCubeObj))
                                        {
                                            MS.GameMgr.Ins.deployedCamViewDetectCubesList.Remove(objCtrl.camViewDetectCubeObj);
                                        }
                                        CamViewDetectCube camViewDetectCube = objCtrl.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                        camViewDetectCube.GetComponent<Renderer>().enabled = false;
                                        camViewDetectCube.enabled = false;
                                    }
                                    value.SetActive(false);
                                }
                            }
                        }
                        //隐藏不在当前范围内的加载效果
                        if (MS.GameMgr.Ins.ABPoints_LoadEfectsDict.Count > 0)
                        {
                            // Loading effects follow the same rule: each stored effect list whose
                            // id was not returned is deactivated.
                            foreach (KeyValuePair<string, List<GameObject>> objDic in MS.GameMgr.Ins.ABPoints_LoadEfectsDict)
                            {
                                string key = objDic.Key;
                                List<GameObject> listObjs = objDic.Value;
                                if (MS.GameMgr.Ins.currArounObjsIdList.Count > 0 && !MS.GameMgr.Ins.currArounObjsIdList.Contains(key)
                                    && listObjs.Count > 0)
                                {
                                    for (int i = 0; i < listObjs.Count; i++)
                                    {
                                        listObjs[i].SetActive(false);
                                    }
                                }
                            }
                        }
                        loadABpoints = null;
                        loadABpointStrs = null;
                    }
                    else
                    {
                        Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息服务器返回信息不正确！");
                    }
                }
                else
                {
                    Debugger.Log("获取当前用户所在位置附近的所有单个游戏物体的信息出错: " + webRequest.error);
                }
            }
        }
        // These last steps run whether or not a fetch happened or succeeded. The nearby-objects
        // panel is refreshed only while its content is active, and the wait hint is always closed.
        if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMySpaces>() != null)
        {
            UIMySpaces myspace = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMySpaces>();
            if (myspace.nearbyObjectsContent.gameObject.activeSelf)
                myspace.nearbyObjectsContent.RefreshNearbyObjectsInWorldPanel();
        }
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
        #endregion
    }

    // A photo booth's or 3D library's record, once its object is made, is registered as a deployed object near the
    // player, as the Stuff/Furniture/Chair/EBook records are.
    IEnumerator IERegisterObjectInWorld(GameEditorMaterialInfo item, IEnumerator generate)
    {
        // yield return on the started coroutine suspends this one until the generator finishes, so
        // the checks below see the generator's final result.
        yield return StartCoroutine(generate);
        GameObject obj;
        // Registration is skipped when the id is already tracked, or when the generator left no
        // live object under this id in objsInWorldDict. A destroyed object compares equal to null,
        // so it is skipped as well.
        if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(item.id) || !MS.GameMgr.Ins.objsInWorldDict.TryGetValue(item.id, out obj) || obj == null)
            yield break;
        // The object must carry an ObjectCtrl, because that controller is the value stored in the
        // type table and both tracking tables.
        ObjectCtrl objCtrl = obj.GetComponent<ObjectCtrl>();
        if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objCtrl))
            LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objCtrl, ObjectInWorldType.Deployed);
        // These two Adds put the record into the set compared against the server's response on
        // later passes. From then on it can be unloaded by the distance test when the server stops
        // returning it.
        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(item, objCtrl);
        LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(item.id, objCtrl);
    }

    #endregion
}
