/*
 * Builds or refreshes the set of spaces shown around the player from a list of nearby space ids.
 * For each id it does not know yet, it fetches the space record over HTTP, instantiates the
 * template prefab, places it on the globe (Cesium) or on the map (Mapbox), and sets up its
 * contents. Ids it already knows are reactivated without a new request. Afterwards, any known
 * space missing from the new list is hidden (Cesium) or destroyed and forgotten (Mapbox). Shared
 * state is LocalData.allAroundSpacesDict (id to instance), LocalData.currAroundSpacesIdList,
 * GameMgr.Ins.currAroundSpacesDataDict and the asset cache AssetMgr.Ins.assetObjsDict, so
 * concurrent runs see each other's entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Battlehub.RTCommon;
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using Debug = Debugger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Photon.Pun;
using Photon.Voice.Unity;
using MS;
using TMPro;
using Unity.Mathematics;
using UnityEngine.SceneManagement;
using Mapbox.Unity.MeshGeneration.Factories;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    ///     创建附近的空间
    /// </summary>
    /// <param name="aroundSpacesId"></param>
    /// <returns></returns>
    private IEnumerator IECreatePlayerAroundSpaceObjs(AroundSpacesId aroundSpacesId)
    {
        // WaitForSeconds counts scaled time, so this short delay only ends while Time.timeScale is
        // above zero.
        yield return new WaitForSeconds(0.01f);
        // The current list is rebuilt from this batch only. The cleanup pass further down treats
        // every registered id that is not in it as out of range.
        LocalData.currAroundSpacesIdList.Clear();
        var aroundSpacesIdList = aroundSpacesId.data;
        // Collects each id that takes the known-id branch in this batch.
        var deleteAroundSpacesIdList = new List<string>();
        // Maps each Mapbox-placed instance to its coordinates as Vector2d(posY, posX). Only the
        // Mapbox branch fills it.
        var tempSpaceParDict = new Dictionary<GameObject, Vector2d>();
        Transform spaceParent = null;
        // In Mapbox mode a scene object named SpaceParent must exist. Otherwise Find returns null
        // and reading .transform throws, which ends the coroutine before any space is handled.
        if (GameStart.isMapbox)
        {
            spaceParent = GameObject.Find("SpaceParent").transform;
        }

        // Rebuilt for this batch. New spaces add their parsed data, and known spaces re-add the
        // data held by their SpaceTemplate.
        GameMgr.Ins.currAroundSpacesDataDict.Clear();
        // An empty id list skips both loading and cleanup. Spaces already on screen are left as
        // they are; only the two cleared collections and the UI refresh reflect the empty batch.
        if (aroundSpacesId.data.Count > 0)
        {
            for (var i = 0; i < aroundSpacesIdList.Count; i++)
            {
                // Only ids never seen before are fetched and built. Known ids take the else
                // branch, which marks them current, re-enables their camera-view cube and
                // restores their data entry.
                if (!LocalData.allAroundSpacesDict.ContainsKey(aroundSpacesIdList[i]))
                {
                    // The query carries the current user id, the session id and the space id, all
                    // concatenated as they are.
                    string url = "https://www.spaces.example/api/v1/game/editor/space?userId=" + GameStart.CurrentUserId +
                                 "&sessionId=" + GameStart.SessionId + "&spaceId=" + aroundSpacesIdList[i];
                    // The id is registered before the request is sent. A second call that runs
                    // while this request is in flight will therefore see the id as known and will
                    // not fetch it again. The empty entry is filled with the new instance
                    // further down, but only on the success path.
                    if (!LocalData.allAroundSpacesDict.ContainsKey(aroundSpacesIdList[i]))
                        LocalData.allAroundSpacesDict.Add(aroundSpacesIdList[i], null);
                    // The id counts as current from this point, even if the request below fails.
                    // The cleanup pass therefore never hides or removes it in this batch.
                    if (!LocalData.currAroundSpacesIdList.Contains(aroundSpacesIdList[i]))
                        LocalData.currAroundSpacesIdList.Add(aroundSpacesIdList[i]);
                    Debug.Log("IECreatePlayerAroundSpaceObjs:" + url);
                    // Each space is a separate GET. The coroutine handles ids one after another,
                    // and every request and asset load yields before the next id starts.
                    var www = UnityWebRequest.Get(url);
                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers",
                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www.SetRequestHeader("content-type", "application/json");
                    // The auth header value is computed anew for every request by RSAEncrypt from
                    // the two NetData values.
                    www.SetRequestHeader("X-Calrinia-Auth",
                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    // With this off, UnityWebRequest does not send an Expect: 100-continue header.
                    www.useHttpContinue = false;
                    // Other coroutines, including other runs of this method, may run while this
                    // yield is pending.
                    yield return www.SendWebRequest();
                    if (www.result == UnityWebRequest.Result.Success)
                    {
                        string respText = www.downloadHandler.text;
                        Debug.Log("<color=cyan>IECreatePlayerAroundSpaceObjs==========respText" + respText +
                                        "============</color>");
                        // Success is a substring test on the raw body. For a body starting
                        // {"status":2001,... the first test matches, because "{\"status\":200" is
                        // a prefix of it, so the second test is needed to reject it. A body
                        // starting {"status":200,"data":... passes both.
                        if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                        {
                            SpaceTemplate spaceTemplate = null;
                            Material baseMat = null;
                            string baseMatName = null;
                            GameObject foundation = null;
                            AssetHandle assetHandle = null;
                            AssetHandle loadHandle = null;

                            // The body is read twice: once as a typed NewSpaceData, and once as a
                            // JObject whose "data" object fields are copied over by hand. A
                            // missing key makes the indexer return null, and ToString then throws.
                            // That ends the coroutine and leaves the id registered with a null
                            // instance.
                            JObject respJson = JObject.Parse(respText);
                            NewSpaceData newSpaceData = JsonConvert.DeserializeObject<NewSpaceData>(respText);
                            string dataElement = respJson["data"].ToString();
                            JObject jsonObject = JObject.Parse(dataElement);
                            newSpaceData.id = int.Parse(jsonObject["id"].ToString());
                            newSpaceData.spaceId = jsonObject["spaceId"].ToString();
                            newSpaceData.userId = long.Parse(jsonObject["userId"].ToString());
                            newSpaceData.templateId = int.Parse(jsonObject["templateId"].ToString());
                            newSpaceData.name = jsonObject["name"].ToString();
                            newSpaceData.posX = jsonObject["posX"].ToString();
                            newSpaceData.posY = jsonObject["posY"].ToString();
                            newSpaceData.posZ = jsonObject["posZ"].ToString();
                            newSpaceData.scale = jsonObject["scale"].ToString();
                            newSpaceData.rotaY = jsonObject["rotaY"].ToString();
                            newSpaceData.status = jsonObject["status"].ToString();
                            newSpaceData.createTime = jsonObject["createTime"].ToString();
                            newSpaceData.likes = jsonObject["likes"].ToString();
                            newSpaceData.views = jsonObject["views"].ToString();
                            newSpaceData.thumbnail = jsonObject["thumbnail"].ToString();
                            // JToken.ToString of a JSON boolean gives "True" or "False", and
                            // bool.Parse accepts both.
                            newSpaceData.spaceDeploy =
                                bool.Parse(jsonObject["spaceDeploy"].ToString());
                            newSpaceData.spaceInit =
                                bool.Parse(jsonObject["spaceInit"].ToString());

                            newSpaceData.country = jsonObject["country"].ToString();
                            newSpaceData.address = jsonObject["address"].ToString();

                            // "detail" holds Base64 of the template JSON. The bytes are turned
                            // back into text and deserialized into TemplateData, which drives
                            // everything built below.
                            byte[] bytes2 = Convert.FromBase64String(jsonObject["detail"].ToString());
                            string newDetail = System.Text.Encoding.Default.GetString(bytes2);
                            Debug.Log("newDetail:" + newDetail);
                            //得到具体对于这个space的相关操作的数据
                            TemplateData templateData =
                                JsonConvert.DeserializeObject<TemplateData>(newDetail);
                            newSpaceData.detail = templateData;
                            // A placeholder anchored at the space's coordinates. The double3 order
                            // is longitude = posX, latitude = posY, height = posZ. Its only use is
                            // to give the loading effect a world position; it is destroyed once
                            // the real instance is placed.
                            var occupyObj = new GameObject("SpacePoint_" + newSpaceData.id);
                            occupyObj.transform.parent =
                                PlayerCoordinates.Ins.georeference.transform;
                            occupyObj.transform.position = Vector3.zero;
                            occupyObj.transform.eulerAngles = Vector3.zero;
                            occupyObj.transform.localScale = Vector3.one;
                            var anchor = occupyObj.AddComponent<CesiumGlobeAnchor>();
                            // InvariantCulture keeps "12.5" parsing as twelve and a half on
                            // machines whose locale uses a comma as the decimal separator.
                            anchor.longitudeLatitudeHeight = new double3(
                                double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture),
                                double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture));
                            
                            // Keyed by spaceId, so if two records share a spaceId, the first one
                            // added is kept.
                            if (!GameMgr.Ins.currAroundSpacesDataDict.ContainsKey(newSpaceData.spaceId))
                            {
                                GameMgr.Ins.currAroundSpacesDataDict.Add(newSpaceData.spaceId, newSpaceData);
                            }
                            //实例化loading临时物体
                            Dictionary<string, UnityEngine.Object> assetObjsDic = AssetMgr.Ins.assetObjsDict;
                            string loadObjName = "ObjLoadEffect";
                            GameObject tempLoadObj = null;
                            // The effect prefab comes from the shared cache when present.
                            // Otherwise it is loaded through YooAssets and, on success, cached for
                            // later spaces.
                            if (assetObjsDic.ContainsKey(loadObjName))
                            {
                                tempLoadObj =
                                    Instantiate(assetObjsDic[loadObjName] as GameObject);
                                tempLoadObj.name = assetObjsDic[loadObjName].name + "_" + newSpaceData.id.ToString();
                            }
                            else
                            {
                                loadHandle = YooAssets.LoadAssetAsync<GameObject>(loadObjName);
                                yield return loadHandle;
                                // 检查资源是否获取成功
                                if (loadHandle.AssetObject != null && !AssetMgr.Ins.assetObjsDict.ContainsKey(loadObjName))
                                {
                                    // Only a loaded asset is cached, so a failed load is tried again
                                    // by the next venue. The key check matters because another
                                    // coroutine may have cached the same asset while this one waited.
                                    AssetMgr.Ins.assetObjsDict.Add(loadObjName, loadHandle.AssetObject);
                                }

                                tempLoadObj =
                                    Instantiate(loadHandle.AssetObject as GameObject);
                                tempLoadObj.name = loadHandle.AssetObject.name + "_" + newSpaceData.id.ToString();
                                loadHandle = null;
                            }
                            
                            Transform parentForLogo = null;

                            parentForLogo = UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
                            
                            // The parent is set with worldPositionStays false, then the scale is
                            // set locally and the world position is copied from the placeholder.
                            // The effect therefore sits at the space's location at one fifth of
                            // its prefab scale.
                            tempLoadObj.transform.SetParent(parentForLogo, false);
                            tempLoadObj.transform.localScale = Vector3.one * 0.2f;
                            tempLoadObj.transform.position = occupyObj.transform.position;

                            //实例化空间
                            string templateName = ToolMgr.Ins.SetLongInt(int.Parse(templateData.templateID)) + "-" + templateData.templateName;
                            if (templateName == "00002-Painter photographer studio")
                            {
                                templateName = "00002-Painter Photographer Studio";
                            }
                            if (templateName == "00022-CubeMediaWall")
                            {
                                templateName = "00022-Media Cube";
                            }
                            if (templateName == "00023-CubeMediaWall1" || templateName == "00023-Media Cube1")
                            {
                                templateName = "00023-Media Cube(no base)";
                            }
                            
                            // spaceObj is a member of the class, not a local. For the rest of this
                            // iteration it holds the instance just created.
                            spaceObj = null;
                            // Template prefabs use the same cache-or-load path as the effect. The
                            // instance name is the asset name, without the " (Clone)" suffix
                            // Instantiate adds.
                            if (assetObjsDic.ContainsKey(templateName))
                            {
                                spaceObj = Instantiate(assetObjsDic[templateName] as GameObject);
                                spaceObj.name = assetObjsDic[templateName].name;
                            }
                            else
                            {
                                //通过ab包加载
                                loadHandle = YooAssets.LoadAssetAsync<GameObject>(templateName);
                                yield return loadHandle;
                                // 检查资源是否获取成功
                                if (loadHandle.AssetObject != null && !AssetMgr.Ins.assetObjsDict.ContainsKey(templateName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(templateName, loadHandle.AssetObject);
                                }

                                spaceObj = Instantiate(loadHandle.AssetObject as GameObject);
                                spaceObj.name = loadHandle.AssetObject.name;
                                loadHandle = null;
                            }

                            // Solid colliders are turned on only for spaces that support tickets
                            // and are not owned by the current user. The owner check compares the
                            // record's userId text with GameStart.CurrentUserId. If reading these
                            // values throws, the flag stays false.
                            bool isNeedSetCollider = false;
                            try
                            {
                                Debug.Log("IECreatePlayerAroundSpaceObjs isSupportTicket:" +
                                               templateData.isSupportTicket +
                                               " spaceId:" + jsonObject["spaceId"].ToString());
                                Debug.Log("IECreatePlayerAroundSpaceObjs isSupportTips:" +
                                          templateData.isSupportTips +
                                          " spaceId:" + jsonObject["spaceId"].ToString());
                                Debug.Log("IECreatePlayerAroundSpaceObjs  isSupportDonation:" +
                                          templateData.isSupportDonation +
                                          " spaceId:" + jsonObject["spaceId"].ToString());
                                isNeedSetCollider = templateData.isSupportTicket;
                                //自己创建的空间不需要设置碰撞体
                                if (jsonObject["userId"].ToString().Equals(GameStart.CurrentUserId))
                                {
                                    isNeedSetCollider = false;
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.Log("IECreatePlayerAroundSpaceObjs set isSupportTicket error !" + e.ToString());
                            }
                            
                            // Each collider type has its own try, so an error on the BoxCollider
                            // does not skip the SphereCollider. A collider that is present ends up
                            // enabled with isTrigger false, so it produces collisions rather than
                            // trigger events.
                            if (isNeedSetCollider)
                            {
                                try
                                {
                                    Debug.Log(
                                        "IECreatePlayerAroundSpaceObjs set collider get BoxCollider 1.0 ");
                                    BoxCollider collider = spaceObj.GetComponent<BoxCollider>();
                                    if (collider != null)
                                    {
                                        Debug.Log(
                                            "IECreatePlayerAroundSpaceObjs set collider set BoxCollider 1.1 collider.enabled");
                                        collider.enabled = true;
                                        Debug.Log(
                                            "IECreatePlayerAroundSpaceObjs set collider set BoxCollider  1.2 collider.isTrigger");
                                        collider.isTrigger = false;
                                        Debug.Log(
                                            "IECreatePlayerAroundSpaceObjs set collider BoxCollider end 1.3 ");
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debug.Log(
                                        "IECreatePlayerAroundSpaceObjs set collider  BoxCollider error !" +
                                        e.ToString());
                                }
                            
                                try
                                {
                                    Debug.Log(
                                        "IECreatePlayerAroundSpaceObjs set collider get SphereCollider 2.0 ");
                                    SphereCollider sphereCollider =
                                        spaceObj.GetComponent<SphereCollider>();
                                    Debug.Log(
                                        "IECreatePlayerAroundSpaceObjs set collider set SphereCollider 2.1 collider.enabled");
                                    if (sphereCollider != null)
                                    {
                                        sphereCollider.enabled = true;
                                        Debug.Log(
                                            "IECreatePlayerAroundSpaceObjs set collider set SphereCollider  2.2 collider.isTrigger");
                                        sphereCollider.isTrigger = false;
                                        Debug.Log(
                                            "IECreatePlayerAroundSpaceObjs set collider SphereCollider end 2.3 ");
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debug.Log(
                                        "IECreatePlayerAroundSpaceObjs set collider  SphereCollider error !" +
                                        e.ToString());
                                }
                            }

                            try
                            {
                                // gameType is optional. A missing or unparsable value is swallowed
                                // and leaves the field at its current value.
                                newSpaceData.gameType = int.Parse(jsonObject["gameType"].ToString());
                            }
                            catch
                            {
                            }

                            //增加判断 ，解决附近实例空间与已经本地加载的空间相同
                            if (LocalData.allAroundSpacesDict.ContainsKey(aroundSpacesIdList[i]))
                            {
                                // Replaces the null placeholder registered before the request.
                                // This lets the known-id branch and the cleanup pass reach the
                                // instance in later batches.
                                LocalData.allAroundSpacesDict[aroundSpacesIdList[i]] =
                                    spaceObj;
                            }

                            // Position is zeroed before either placement path runs.
                            spaceObj.transform.position = Vector3.zero;
                            if (!GameStart.isMapbox)
                            {
                                // Cesium mode: the instance gets its own globe anchor under the
                                // georeference. Setting longitudeLatitudeHeight then moves the
                                // transform to the space's coordinates.
                                var cesiumGlobeAnchor =
                                    spaceObj.AddComponent<CesiumGlobeAnchor>();
                                spaceObj.transform.parent =
                                    PlayerCoordinates.Ins.georeference.transform;
                                Debug.Log("newSpaceData.spaceId ++++++++++++++++++" +
                                          newSpaceData.spaceId +
                                          "newSpaceData.rotaY=====================" +
                                          newSpaceData.rotaY);
                                cesiumGlobeAnchor.longitudeLatitudeHeight = new double3(
                                    double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture),
                                    double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture),
                                    double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Mapbox's Vector2d takes latitude first, so posY goes before
                                // posX. For example, posX "116.4" and posY "39.9" become
                                // Vector2d(39.9, 116.4). The instance is then lifted 0.3 units
                                // above the map point.
                                var spaceMapPos = AbstractMap.Instance.GeoToWorldPosition(
                                    new Vector2d(double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture),
                                        double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture)), true);
                                spaceObj.transform.position = spaceMapPos + Vector3.up * 0.3f;
                                if (spaceParent != null)
                                {
                                    spaceObj.transform.SetParent(spaceParent);
                                }

                                SpaceMapPosPage spaceMapPosPage =
                                    spaceObj.GetComponent<SpaceMapPosPage>();

                                // A SpaceMapPosPage already on the prefab is reused; otherwise one
                                // is added. It receives latitude and longitude as text.
                                if (spaceMapPosPage == null)
                                {
                                    spaceMapPosPage = spaceObj.AddComponent<SpaceMapPosPage>();
                                }

                                spaceMapPosPage.SetLonLat(newSpaceData.posY, newSpaceData.posX, spaceId);
                                Debug.Log(newSpaceData.posX + "       " + newSpaceData.posY);
                                Debug.Log("<color=green>添加Space物体,byKRV    位置为 = " +
                                          spaceMapPos.ToString() + " </color>");
                                // Keys are instances, and each iteration creates a new one, so the
                                // add branch is the usual path.
                                if (!tempSpaceParDict.ContainsKey(spaceObj))
                                {
                                    tempSpaceParDict.Add(spaceObj,
                                        new Vector2d(double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture),
                                            double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture)));
                                }
                                else
                                {
                                    tempSpaceParDict[spaceObj] = new Vector2d(
                                        double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture));
                                }
                            }

                            // rotaY is degrees around the local Y axis, and scale is one uniform
                            // factor. For example, "1.5" gives a localScale of (1.5, 1.5, 1.5). In
                            // Cesium mode, "local" means relative to the georeference parent.
                            spaceObj.transform.localEulerAngles =
                                new Vector3(0, float.Parse(newSpaceData.rotaY), 0);
                            spaceObj.transform.localScale = Vector3.one * float.Parse(newSpaceData.scale, CultureInfo.InvariantCulture);
                            // The placeholder and the loading effect are removed only after the
                            // instance has its final transform.
                            if (occupyObj != null)
                            {
                                Destroy(occupyObj);
                            }

                            if (tempLoadObj != null)
                            {
                                Destroy(tempLoadObj);
                            }

                            // The prefab must carry a SpaceTemplate. Every step below goes through
                            // it.
                            spaceTemplate = spaceObj.GetComponent<SpaceTemplate>();
                            spaceTemplate.isDeployed = true;

                            //渲染底座
                            foundation = spaceTemplate.foundationObj;
                            // The base's look comes from the space's material name, falling back
                            // to "Sand (Beach)" when the name is empty.
                            if (foundation != null)
                            {
                                baseMatName = newSpaceData.detail.spaceBaseMaterialName;
                                Debugger.Log("baseMatName===========" + baseMatName);
                                if (String.IsNullOrEmpty(baseMatName))
                                {
                                    baseMatName = "Sand (Beach)";
                                }

                                assetObjsDic = AssetMgr.Ins.assetObjsDict;
                                baseMat = null;
                                // A cached material is applied right away. Templates that allow a
                                // transparent base instead keep their own material and get white
                                // at alpha 30/255, about 0.12. Reading renderer.material gives
                                // this renderer its own material instance.
                                if (assetObjsDic.ContainsKey(baseMatName))
                                {
                                    baseMat = (Material)assetObjsDic[baseMatName];
                                    // The name is set on the shared cached asset, not on a copy.
                                    baseMat.name = baseMatName;
                                    //如果是能够设置底座透明度的SpaceTempla3D
                                    if (spaceTemplate.isCanSetTransparentBase)
                                    {
                                        foundation.GetComponent<MeshRenderer>().material.color =
                                            new Color(1f, 1f, 1f, 30 / 255f);
                                    }
                                    else
                                    {
                                        foundation.GetComponent<MeshRenderer>().material = baseMat;
                                    }
                                }
                                else
                                {
                                    //加载材质
                                    assetHandle = YooAssets.LoadAssetAsync<Material>(baseMatName);
                                    assetHandle.Completed += (op) =>
                                    {
                                        // 检查资源是否获取成功
                                        if (op.AssetObject != null)
                                        {
                                            AssetMgr.Ins.assetObjsDict.Add(baseMatName,
                                                assetHandle.AssetObject);
                                            if (foundation != null)
                                            {
                                                baseMat = (Material)op.AssetObject;
                                                baseMat.name = baseMatName;
                                                if (spaceTemplate.isCanSetTransparentBase)
                                                {
                                                    foundation.GetComponent<MeshRenderer>().material
                                                        .color =
                                                        new Color(1f, 1f, 1f, 30 / 255f);
                                                }
                                                else
                                                {
                                                    foundation.GetComponent<MeshRenderer>().material = baseMat;
                                                }
                                            }
                                        }
                                    };
                                }
                            }

                            #region 初始化自动获取物体内的artObj物体等的方法

                            //获取artObj
                            var artObjList = spaceObj.GetComponentsInChildren<ArtCtrl>();
                            // Removes ExposeToEditor from every ArtCtrl in the space and clears
                            // its isNeedCreateAddArtObj flag. Destroy takes effect at the end of
                            // the frame, not immediately.
                            if (artObjList.Length > 0)
                            {
                                for (var k = 0; k < artObjList.Length; k++)
                                {
                                    if (artObjList[k].GetComponent<ExposeToEditor>() != null)
                                    {
                                        Destroy(artObjList[k].GetComponent<ExposeToEditor>());
                                    }

                                    artObjList[k].isNeedCreateAddArtObj = false;
                                }
                            }

                            //获取TextObj
                            var textObjList = spaceObj.GetComponentsInChildren<TextCtrl>();
                            // Removes ExposeToEditor from every TextCtrl in the same way, without
                            // touching any flag.
                            if (textObjList.Length > 0)
                            {
                                for (var k = 0; k < textObjList.Length; k++)
                                {
                                    if (textObjList[k].GetComponent<ExposeToEditor>() != null)
                                    {
                                        Destroy(textObjList[k].GetComponent<ExposeToEditor>());
                                    }
                                }
                            }

                            #endregion

                            //空间大简介
                            var spaceName = "";
                            // The display name is the custom space name when one is set, otherwise
                            // the template name.
                            if (!String.IsNullOrEmpty(newSpaceData.detail.spaceName))
                            {
                                spaceName = newSpaceData.detail.spaceName;
                            }
                            else
                            {
                                spaceName = newSpaceData.detail.templateName;
                            }

                            #region 实例化分类物体拥有的父物体

                            //实例化DrawBoards父物体
                            var drawBoardsRoot = new GameObject("DrawBoardsRoot");
                            drawBoardsRoot.transform.parent = spaceObj.transform;
                            drawBoardsRoot.transform.localPosition = Vector3.zero;
                            drawBoardsRoot.transform.localEulerAngles = Vector3.zero;
                            drawBoardsRoot.transform.localScale = Vector3.one;
                            //实例化Pictures父物体
                            var picturesRoot = new GameObject("PicturesRoot");
                            picturesRoot.transform.parent = spaceObj.transform;
                            picturesRoot.transform.localPosition = Vector3.zero;
                            picturesRoot.transform.localEulerAngles = Vector3.zero;
                            picturesRoot.transform.localScale = Vector3.one;
                            //实例化Objects父物体
                            var objectsRoot = new GameObject("ObjectsRoot");
                            objectsRoot.transform.parent = spaceObj.transform;
                            objectsRoot.transform.localPosition = Vector3.zero;
                            objectsRoot.transform.localEulerAngles = Vector3.zero;
                            objectsRoot.transform.localScale = Vector3.one;
                            //实例化Lights父物体
                            var lightsRoot = new GameObject("SpaceLightRoot");
                            lightsRoot.transform.parent = spaceObj.transform;
                            lightsRoot.transform.localPosition = Vector3.zero;
                            lightsRoot.transform.localEulerAngles = Vector3.zero;
                            lightsRoot.transform.localScale = Vector3.one;
                            //实例化CustomImg父物体
                            var customImgRoot = new GameObject("CustomImgRoot");
                            customImgRoot.transform.parent = spaceObj.transform;
                            customImgRoot.transform.localPosition = Vector3.zero;
                            customImgRoot.transform.localEulerAngles = Vector3.zero;
                            customImgRoot.transform.localScale = Vector3.one;
                            
                            var aiManagerRoot = new GameObject("AIManagerRoot");
                            aiManagerRoot.transform.parent = spaceObj.transform;
                            aiManagerRoot.transform.localPosition = Vector3.zero;
                            aiManagerRoot.transform.localEulerAngles = Vector3.zero;
                            aiManagerRoot.transform.localScale = Vector3.one;
                            
                            #endregion

                            Debug.Log("LocalData.gameType==================" +
                                      LocalData.gameType.ToString());

                            //需要带入一些必要的参数，因为场景中会有多个
                            spaceTemplate.SetSpaceTemplateInfo(spaceName,
                                newSpaceData.detail.spaceColorHtml,
                                newSpaceData.detail.isSupportPlayMusic,
                                newSpaceData.detail.isSupportRadioStation,
                                newSpaceData.detail.isSupportVoiceConference,
                                newSpaceData.detail.isSupportTips,
                                newSpaceData.detail.isSupportDonation,
                                newSpaceData.detail.isSupportTicket,
                                drawBoardsRoot, picturesRoot, objectsRoot, lightsRoot, customImgRoot, aiManagerRoot,
                                newSpaceData.detail, newSpaceData,
                                newSpaceData.gameType, newSpaceData.spaceId);
                            // Runs after SetSpaceTemplateInfo has given the template its detail
                            // data, flags and roots.
                            spaceTemplate.InitDetailFunction();

                            //关闭画板功能
                            spaceTemplate.ShowOrHideArtBoards(false);
                            //设置自动旋转朝向摄像机
                            spaceTemplate.isRotate = true;

                            #region 实例化每个Space喜欢人数和浏览人数

                            // The likes and views display is created once per instance, and only
                            // when the template has none. It runs as a separate coroutine, so this
                            // loop does not wait for it.
                            if (spaceObj.GetComponent<SpaceTemplate>().spaceLikesAndViews == null)
                            {
                                StartCoroutine(IECreateAroundSpaceLikesAndViews(newSpaceData, spaceObj));
                            }

                            #endregion

                            #region 初始化场景播放列表

                            // Runs only when the space supports music. The playlist built from
                            // musicModels is bound to this space's spaceId once its id is known.
                            if (newSpaceData.detail.isSupportPlayMusic)
                            {
                                // The list is bound to the space being loaded (the player's own spaceId is
                                // empty while the spaces around load).
                                ToolMgr.Ins.CreatePlaylist(newSpaceData.detail.musicModels,
                                    playListId => ToolMgr.Ins.SpaceBindPlayList(newSpaceData.spaceId, playListId, SpaceBindPlayListCallBack));
                            }

                            #endregion

                            #region 创建场景里所有摆放的物体、画板、音乐播放器，电视机播放器

                            // Placed objects, boards and players are built by a separate
                            // coroutine. The loop continues with the next id before they finish.
                            StartCoroutine(IECreateSpaceAllObjs(spaceObj, newSpaceData.detail));

                            #endregion
                        }
                        else
                        {
                            // A non-200 body is only logged. The id stays registered with a null
                            // instance and stays current, so later batches take the known-id
                            // branch and do not fetch it again.
                            Debug.Log(respText);
                        }
                    }
                    else
                    {
                        Debug.Log("GetSpaceData Error========" + www.error);
                    }

                    // Frees the request's native resources. This runs on both success and failure
                    // of the request, but not when parsing threw.
                    www.Dispose();
                    www = null;
                }
                else
                {
                    //添加当前场景里的numCamViewDetectCubes
                    //支持在GR游戏里观看用编辑器的Camera截取的摄像机视角图(保证Space里只有一个SpaceTempalte脚本组件)
                    deleteAroundSpacesIdList.Add(aroundSpacesIdList[i]);
                    // Known id: no request is made. It is marked current so the cleanup pass keeps
                    // it.
                    if (!LocalData.currAroundSpacesIdList.Contains(aroundSpacesIdList[i]))
                        LocalData.currAroundSpacesIdList.Add(aroundSpacesIdList[i]);
                    // A null entry means a fetch is still running or has failed. Such ids are only
                    // marked current.
                    if (LocalData.allAroundSpacesDict[aroundSpacesIdList[i]] != null)
                    {
                        var spaceTemplate =
                            LocalData.allAroundSpacesDict[aroundSpacesIdList[i]].GetComponent<SpaceTemplate>();

                        // Turns the camera-view cube's renderer and component back on, and lists
                        // the cube as deployed once, without duplicates.
                        if (spaceTemplate.camViewDetectCubeObj != null)
                        {
                            var camViewDetectCube = spaceTemplate.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                            camViewDetectCube.GetComponent<Renderer>().enabled = true;
                            camViewDetectCube.enabled = true;
                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(
                                    spaceTemplate.camViewDetectCubeObj))
                            {
                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(spaceTemplate.camViewDetectCubeObj);
                            }
                        }

                        // Restores the data entry cleared at the start, using the data the
                        // SpaceTemplate holds.
                        if (!GameMgr.Ins.currAroundSpacesDataDict.ContainsKey(aroundSpacesIdList[i]))
                        {
                            GameMgr.Ins.currAroundSpacesDataDict.Add(aroundSpacesIdList[i],
                                spaceTemplate.newSpaceData);
                        }
                    }
                }
            }

            // Cleanup pass: every registered id missing from this batch that has an instance loses
            // its camera-view cube. In Cesium mode the instance is then only deactivated and stays
            // registered. In Mapbox mode it is collected here and destroyed below.
            if (LocalData.allAroundSpacesDict.Count > 0)
            {
                //增加对附近创建重复物体的判断
                var temp = new Dictionary<string, GameObject>();
                foreach (var keyValuePair in LocalData.allAroundSpacesDict)
                {
                    if (LocalData.currAroundSpacesIdList.Count > 0)
                    {
                        var key = keyValuePair.Key;
                        var value = keyValuePair.Value;
                        if (!LocalData.currAroundSpacesIdList.Contains(key) && value != null)
                        {
                            SpaceTemplate spaceTemplate = value.GetComponent<SpaceTemplate>();
                            if (spaceTemplate.camViewDetectCubeObj != null)
                            {
                                Debugger.Log("spaceTemplate.spaceId=========" + spaceTemplate.spaceId);
                                if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(spaceTemplate
                                        .camViewDetectCubeObj))
                                {
                                    GameMgr.Ins.deployedCamViewDetectCubesList.Remove(spaceTemplate
                                        .camViewDetectCubeObj);
                                }

                                //支持在GR游戏里观看用编辑器的Camera截取的摄像机视角图(保证Space里只有一个SpaceTempalte脚本组件)
                                CamViewDetectCube camViewDetectCube =
                                    spaceTemplate.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                camViewDetectCube.GetComponent<Renderer>().enabled = false;
                                camViewDetectCube.enabled = false;
                            }

                            // In Cesium mode the instance is kept inactive with its entry intact,
                            // so a later batch containing this id takes the known-id branch
                            // instead of fetching again.
                            if (!GameStart.isMapbox)
                            {
                                Debugger.LogError("space关闭?????");
                                value.SetActive(false);
                            }
                            else
                            {
                                //先判断这个字典里存没存
                                if (!temp.ContainsKey(key))
                                {
                                    temp.Add(key, value);
                                }
                                else
                                {
                                    temp[key] = value;
                                }
                            }
                        }
                    }
                }

                // Mapbox mode: the entry is removed and the instance destroyed. A later batch that
                // contains this id again finds it unknown and fetches and builds it anew.
                foreach (var keyValuePair in temp)
                {
                    if (LocalData.allAroundSpacesDict.ContainsKey(keyValuePair.Key))
                    {
                        LocalData.allAroundSpacesDict.Remove(keyValuePair.Key);
                        Destroy(keyValuePair.Value);
                    }
                }
            }
        }

        Debug.Log("GameMgr.Ins.currAroundSpacesDataDict.Count========="+GameMgr.Ins.currAroundSpacesDataDict.Count+
                  "        aroundSpacesId.data.Count======" +aroundSpacesId.data.Count);
        // The nearby-spaces list in the spaces window is refreshed only when the window exists and
        // that list is showing, so it reflects the rebuilt data dictionary.
        if (SingletonMono<UIMgr>.Ins.GetUI<UIMySpaces>() != null)
        {
            var uiMySpaces = SingletonMono<UIMgr>.Ins.GetUI<UIMySpaces>();
            if (uiMySpaces.nearbySpacesContent.gameObject.activeSelf)
            {
                uiMySpaces.nearbySpacesContent.RefreshUINearbySpacesItems();
            }
        }


        // Stores the reference to aroundSpacesId.data itself, not a copy, so later changes to that
        // list show through lastAroundSpacesIdList.
        lastAroundSpacesIdList = aroundSpacesIdList;
    }
}
