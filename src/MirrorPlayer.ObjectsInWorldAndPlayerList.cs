/*
 * Builds and maintains what a player sees of the shared world: voice-conference list entries,
 * world objects (3D library models, photo booths, e-books and art pieces), their textures, and
 * remote players' skins. Each object path takes a prefab from the shared
 * AssetMgr.Ins.assetObjsDict cache, or loads it through YooAssets and caches it. It places the
 * instance, often with a CesiumGlobeAnchor, and registers it in GameMgr.Ins dictionaries keyed by
 * an id string. Texture helpers such as SetBigWorldObjTexture later find objects through
 * objsInWorldDict, so registration must come before any texture is applied. Player skins arrive
 * through a synced list whose entries carry the skin name and a network id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using AYellowpaper.SerializedCollections;
using BestHTTP;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using evm.net;
using Google.Protobuf;
using Mapbox.Unity.Map;
using MetaMask;
using MetaMask.Unity;
using MS;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenAI;
using Photon.Voice.Unity;
using ThirdPersonCamera;
using TMPro;
using TriLibCore;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using xiazai;
using YoutubePlayer;
using CesiumForUnity;
using LitJson;
using Mapbox.Geocoding;
using Mapbox.Unity.Location;
using Mapbox.Map;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using YooAsset;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Coroutine that adds this player's entry to the voice-conference panel, and does nothing when
    /// that panel is not open. The entry key is the part of playerNameAndSkinCode before the first
    /// '_', so "Alice_3" becomes "Alice". RemoveUIVoicePlayerItem derives the same key to find the
    /// entry again.
    /// </summary>
    private IEnumerator IECreateUIVoicePlayerItem()
    {
        if (UIMgr.Ins.GetUI<UIVoiceConference>() != null)
        {
            Transform voicePlayerPar = UIMgr.Ins.GetUI<UIVoiceConference>().voicePlayerParent;
            
            string spaceObjAssetName = "VoicePlayerItem";
            GameObject voicePlayerItemGoj = null;
            // The prefab is taken from the shared asset cache when present, which avoids another
            // YooAssets load for every player.
            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(spaceObjAssetName))
            {
                voicePlayerItemGoj = Instantiate(objDict[spaceObjAssetName] as GameObject);
                voicePlayerItemGoj.name = objDict[spaceObjAssetName].name;
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(spaceObjAssetName);
                // Waits for the async load to finish. The cache is checked again afterwards
                // because another coroutine may have stored the same asset during the wait, and
                // Dictionary.Add would throw on a duplicate key.
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(spaceObjAssetName, assetHandle.AssetObject);
                }

                voicePlayerItemGoj = Instantiate(assetHandle.AssetObject as GameObject);
                voicePlayerItemGoj.name = assetHandle.AssetObject.name;
            }

            // Assigning transform.parent keeps the world position, so only rotation and scale are
            // reset to local identity here. Position is left as instantiated.
            voicePlayerItemGoj.transform.parent = voicePlayerPar.transform;
            voicePlayerItemGoj.transform.localEulerAngles = Vector3.zero;
            voicePlayerItemGoj.transform.localScale = Vector3.one;
            VoicePlayerItem tempVoicePlayerItem = voicePlayerItemGoj.GetComponent<VoicePlayerItem>();
            var nameAndSkin = playerNameAndSkinCode.Split('_')[0];
            tempVoicePlayerItem.SetVoicePlayerInfo(nameAndSkin);
            // If the key is already present, the new entry still appears in the panel but is not
            // recorded. RemoveUIVoicePlayerItem then destroys only the recorded object.
            if (!voicePlayerItemsDict.ContainsKey(nameAndSkin))
            {
                voicePlayerItemsDict.Add(nameAndSkin, tempVoicePlayerItem.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs on the server when a client calls it, then broadcasts the removal so every client drops
    /// this player's entry.
    /// </summary>
    [Command]
    public void CmdRemoveUIVoicePlayerItem()
    {
        RpcRemoveUIVoicePlayerItem();
    }

    [ClientRpc]
    private void RpcRemoveUIVoicePlayerItem()
    {
        RemoveUIVoicePlayerItem();
    }

    /// <summary>
    /// Uses the same pre-'_' key as IECreateUIVoicePlayerItem. It is a no-op when the panel is
    /// closed or the key is unknown.
    /// </summary>
    private void RemoveUIVoicePlayerItem()
    {
        if (UIMgr.Ins.GetUI<UIVoiceConference>() != null)
        {
            var name = playerNameAndSkinCode.Split('_')[0];
            if (voicePlayerItemsDict.ContainsKey(name))
            {
                Destroy(voicePlayerItemsDict[name]);
                voicePlayerItemsDict.Remove(name);
            }
        }
    }

    //实时获取数据
    private void RealTimeGetPlayerAroundSpacesData()
    {
        // Polling is skipped while loading, during a started battle, when neither the fly nor the
        // run avatar is active, and in superhero fly mode.
        if (isLoading)
            return;
        if (BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle)
        {
            return;
        }

        if (!currentFlyPlayer.activeSelf && !currentRunPlayer.activeSelf)
        {
            return;
        }

        if (isSuperheroFlyMode)
        {
            return;
        }

        double lng, lat;
        // With Cesium, the position comes from the main camera's globe anchor: x of
        // longitudeLatitudeHeight is read as lng and y as lat, and the call receives lng first.
        // The Mapbox branch converts this player's local position and passes the two values in the
        // reverse order.
        if (!GameStart.isMapbox)
        {
            var cesiumGlobeAnchor=Camera.main.GetComponent<CesiumGlobeAnchor>();
            lng = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
            lat = cesiumGlobeAnchor.longitudeLatitudeHeight.y;

            ToolMgr.Ins.GetPlayerAroundSpacesData(lng.ToString(), lat.ToString(), GetPlayerAroundSpacesDataCallBack);
        }
        else
        {
            var um = AbstractMap.Instance.WorldToGeoPosition(transform.localPosition);
            lng = um.x;
            lat = um.y;
            ToolMgr.Ins.GetPlayerAroundSpacesData(lat.ToString(), lng.ToString(), GetPlayerAroundSpacesDataCallBack);
        }
    }

    /// <summary>
    /// Coroutine that places one 3D library object in the world. For a new objInWorldId, it builds
    /// a container from "3DLibraryPrefab", anchors it at coordinate, downloads the model file by
    /// fileID and loads it from memory with TriLib. The loaded model becomes a child of the
    /// container and gets colliders. For an id already in objsInWorldDict, it only re-enables the
    /// stored object's camera-view detect cube.
    /// </summary>
    private IEnumerator IEGenerate3DLibraryObjectInWorld(string objInWorldId, string userId, SingleObjectInWorld singleObjectInWorld, string coordinate)
    {
        GameObject threeDLibraryObj;
        int loadIndex;
        string fileId = singleObjectInWorld.fileID;
        string fileName = "";
        string fileExtension = "";
        ulong fileSize = singleObjectInWorld.fileSize;
        string describe = singleObjectInWorld.describe;
        // Enum.Parse throws ArgumentException when objectType names no ObjectType member, which
        // stops the coroutine.
        ObjectType objectType = Enum.Parse<ObjectType>(singleObjectInWorld.objectType);
        // With no file name, the extension defaults to "fbx" and the object's name stays "".
        // "tree.glb" gives the name "tree" and the extension "glb", which TriLib uses to pick an
        // importer.
        if (string.IsNullOrEmpty(singleObjectInWorld.fileName))
        {
            fileExtension = "fbx";
        }
        else
        {
            var splitArr = singleObjectInWorld.fileName.Split('.');
            if (splitArr.Length > 0)
            {
                fileName = splitArr[0];
                fileExtension = splitArr[1];
            }
        }

        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
        {
            string spaceObjAssetName = "3DLibraryPrefab";
            threeDLibraryObj = null;
            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(spaceObjAssetName))
            {
                threeDLibraryObj = Instantiate(objDict[spaceObjAssetName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(spaceObjAssetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(spaceObjAssetName, assetHandle.AssetObject);
                }

                threeDLibraryObj = Instantiate(assetHandle.AssetObject as GameObject);
            }

            threeDLibraryObj.name = fileName;
            // Only the first SpriteRenderer found in the prefab hierarchy is switched off, by
            // deactivating its game object.
            SpriteRenderer spriteRenderer = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.gameObject.SetActive(false);
            }

            // GlobalObjectItem is initialised with the current user's id, not with the userId
            // argument, which goes to ObjectCtrl below.
            GlobalObjectItem globalObjectItem = threeDLibraryObj.AddComponent<GlobalObjectItem>();
            globalObjectItem.Init(fileId, GameStart.CurrentUserId);
            // The container sits under the georeference, so the CesiumGlobeAnchor added next
            // positions it on the globe. The position is zeroed first.
            threeDLibraryObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
            threeDLibraryObj.transform.position = Vector3.zero;
            CesiumGlobeAnchor ga = threeDLibraryObj.AddComponent<CesiumGlobeAnchor>();
            // coordinate holds three comma-separated numbers. "10.5,20.25,30" becomes
            // double3(10.5, 20.25, 30): the first value fills x (longitude), the second fills y
            // (latitude) and the third fills height. Fewer than three parts throws
            // IndexOutOfRangeException.
            string[] a = coordinate.Split(',');
            string lat = a[0];
            string lng = a[1];
            string height = a[2];
            
            ga.longitudeLatitudeHeight =new Unity.Mathematics.double3(double.Parse(lat), double.Parse(lng), double.Parse(height));
            // Only the Y rotation is applied. rotaY and scale go through ToString and float.Parse,
            // so a scale of 2 gives a localScale of (2,2,2).
            threeDLibraryObj.transform.localEulerAngles = new Vector3(0, float.Parse(singleObjectInWorld.rotaData.rotaY.ToString()), 0);

            threeDLibraryObj.transform.localScale = Vector3.one * float.Parse(singleObjectInWorld.scale.ToString());
            threeDLibraryObj.layer = (int)LayerID.ClickableObject;
            ObjectCtrl objectCtrl = threeDLibraryObj.GetComponent<ObjectCtrl>();
            objectCtrl.SetThreeDLibraryInfo(objInWorldId, userId, "", fileId, singleObjectInWorld.fileName, singleObjectInWorld.fileSize.ToString(), singleObjectInWorld.displayName, describe, "", "", objectType);

            objectCtrl.isDeployed = true;
            // Only colliders on the container root become triggers. Colliders added later to the
            // loaded model's children stay solid.
            Collider[] colliders = threeDLibraryObj.GetComponents<Collider>();
            if (colliders.Length > 0)
                for (int i = 0; i < colliders.Length; i++)
                {
                    colliders[i].isTrigger = true;
                }
            // The container is recorded in threeDLibraryObjsInWorldDict before the download
            // starts, so it exists even if the download fails.
            if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objInWorldId, threeDLibraryObj);
            }

            // Concatenating the bool false writes "False" into the query. The request asks for the
            // full file by user, session and file id.
            string url = "https://assets.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileId + "&thumbnail=" + false;
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                request.certificateHandler = new WebRequestCertHandle();
                request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                request.SetRequestHeader("Access-Control-Max-Age", "3600");
                request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // The auth header value comes from CommonFunction.RSAEncrypt over NetData.rsaKey
                // and NetData.rsaKeyValue.
                request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                yield return request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                {
                    byte[] fileData = request.downloadHandler.data;
                    // The downloaded bytes are loaded from a MemoryStream, so nothing is written
                    // to disk on this path.
                    MemoryStream stream = new MemoryStream(fileData);
                    loadIndex = 0;
                    AssetLoaderOptions importoptions = ToolMgr.Ins.GetAssetLoaderOptions();
                    // The onLoad callback only resets loadIndex. All placement work is done in the
                    // progress callback once progress reaches 1.
                    AssetLoader.LoadModelFromStream(stream, singleObjectInWorld.fileName, fileExtension, assetLoaderContext =>
                    {
                        loadIndex = 0;
                        Debugger.Log("OnLoad   Model");
                    }, null, (assetLoaderContext, progress) =>
                    {
                        Debugger.Log($"OnProgress Loading Model. Progress: {progress:P}");
                        // loadIndex counts progress reports at or above 1, and only the one that
                        // brings it to 1 does the setup. This keeps repeated completion reports
                        // from re-parenting the model or adding colliders twice.
                        if (progress >= 1)
                        {
                            loadIndex++;
                            if (loadIndex == 1)
                            {
                                Debugger.Log("Load complate");
                                // The loaded root is centred in the container at half scale. Its
                                // first child is also moved to the local origin, which requires
                                // the root to have at least one child.
                                assetLoaderContext.RootGameObject.transform.parent = threeDLibraryObj.transform;
                                assetLoaderContext.RootGameObject.transform.localPosition = Vector3.zero;
                                assetLoaderContext.RootGameObject.transform.localEulerAngles = Vector3.zero;
                                assetLoaderContext.RootGameObject.transform.localScale = Vector3.one * 0.5f;
                                assetLoaderContext.RootGameObject.transform.GetChild(0).localPosition = Vector3.zero;

                                // Matching is a case-sensitive substring test, so both casings are
                                // listed. A renderer named "MainDoor_01" contains "Door" and gets
                                // a MeshCollider.
                                string[] staticMeshArr =
                                {
                                    "house", "House", "Room", "room", "Door", "door", "Wall", "wall", "Plane", "plane", "Stair", "stair", "Rooftop", "rooftop"
                                };
                                MeshRenderer[] meshRenderers = threeDLibraryObj.GetComponentsInChildren<MeshRenderer>();
                                if (meshRenderers.Length > 0)
                                {
                                    int counts = 0;
                                    for (int i = 0; i < meshRenderers.Length; i++)
                                    {
                                        for (int j = 0; j < staticMeshArr.Length; j++)
                                        {
                                            if (meshRenderers[i].gameObject.name.Contains(staticMeshArr[j]))
                                            {
                                                if (meshRenderers[i].gameObject.GetComponent<MeshCollider>() == null)
                                                {
                                                    meshRenderers[i].gameObject.AddComponent<MeshCollider>();
                                                }

                                                break;
                                            }
                                            else
                                            {
                                                // For a first renderer named "Tree", none of the 14
                                                // entries match and counts reaches 14. That renderer
                                                // gets a BoxCollider unless it already has a
                                                // collider.
                                                counts++;
                                            }
                                        }

                                        if (counts >= staticMeshArr.Length)
                                        {
                                            if (meshRenderers[i].gameObject.GetComponent<Collider>() == null)
                                            {
                                                meshRenderers[i].gameObject.AddComponent<BoxCollider>();
                                            }
                                        }
                                    }
                                }

                                // Skinned meshes follow the same naming rules as plain meshes,
                                // with a separate counter.
                                SkinnedMeshRenderer[] skinnedMeshRenderers = threeDLibraryObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                                if (skinnedMeshRenderers.Length > 0)
                                {
                                    int counts = 0;
                                    for (int i = 0; i < skinnedMeshRenderers.Length; i++)
                                    {
                                        for (int j = 0; j < staticMeshArr.Length; j++)
                                        {
                                            if (skinnedMeshRenderers[i].gameObject.name.Contains(staticMeshArr[j]))
                                            {
                                                if (skinnedMeshRenderers[i].gameObject.GetComponent<MeshCollider>() == null)
                                                {
                                                    skinnedMeshRenderers[i].gameObject.AddComponent<MeshCollider>();
                                                }

                                                break;
                                            }
                                            else
                                            {
                                                counts++;
                                            }
                                        }

                                        if (counts >= staticMeshArr.Length)
                                        {
                                            if (skinnedMeshRenderers[i].gameObject.GetComponent<Collider>() == null)
                                            {
                                                skinnedMeshRenderers[i].gameObject.AddComponent<BoxCollider>();
                                            }
                                        }
                                    }
                                }

                                // Records the finished container in the model prefab cache pool
                                // with its file id, size and the local creation time.
                                Model3DPrefabData model3DPrefabData = new Model3DPrefabData();
                                model3DPrefabData.id = fileId;
                                model3DPrefabData.size = fileSize;
                                model3DPrefabData.creationTime = System.DateTime.Now;
                                model3DPrefabData.prefab = threeDLibraryObj;
                                LocalData.modelPrefabsCachePool.AddModelPrefab(model3DPrefabData);
                                ObjectCtrl objectCtrlTemp = threeDLibraryObj.GetComponent<ObjectCtrl>();
                                objectCtrlTemp.CreateCamViewDetectCube();
                                // The ContainsKey checks keep Dictionary.Add from throwing if the
                                // same ObjectCtrl is registered twice. The nearby-globals entry
                                // stores the container's world position at this moment.
                                if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrlTemp))
                                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objectCtrlTemp, ObjectInWorldType.Deployed);
                                if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(objectCtrlTemp))
                                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(objectCtrlTemp, threeDLibraryObj.transform.position);
                            }
                        }
                    }, error =>
                    {
                        // On a load error, the container stays in the world and in both
                        // dictionaries, but without a model.
                        Debugger.LogError($"OnError   An error occurred while loading your Model: {error.GetInnerException()}");
                    }, null, importoptions);
                }
                else
                {
                    // A failed request only logs, and the container is still registered in
                    // objsInWorldDict below.
                    Debugger.Log(request.error);
                }
            }

            // objsInWorldDict is filled only after the request has finished. The TriLib load may
            // still be running at this point.
            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, threeDLibraryObj);
            }
        }
        else
        {
            Debugger.Log("download ab:从存储在大世界的物体字典里显示出来======" + fileId + "    " + fileName);
            // A null entry for the id is skipped. Otherwise the detect cube's renderer and
            // component are turned back on, and the cube is listed once in
            // deployedCamViewDetectCubesList.
            if (GameMgr.Ins.objsInWorldDict[objInWorldId] != null)
            {
                var objectCtrlTemp = GameMgr.Ins.objsInWorldDict[objInWorldId].GetComponent<ObjectCtrl>();
                if (objectCtrlTemp.camViewDetectCubeObj != null)
                {
                    var camViewDetectCube = objectCtrlTemp.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                    camViewDetectCube.GetComponent<Renderer>().enabled = true;
                    camViewDetectCube.enabled = true;
                    if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(objectCtrlTemp.camViewDetectCubeObj))
                        GameMgr.Ins.deployedCamViewDetectCubesList.Add(objectCtrlTemp.camViewDetectCubeObj);
                }
            }
        }
    }
    
    /// <summary>
    /// Coroutine that places a photo booth from "PhotoBoothPrefab". It follows the same naming,
    /// anchoring, rotation, scale and trigger steps as IEGenerate3DLibraryObjectInWorld, but
    /// downloads nothing. The booth is registered in photoBoothObjsInWorldDict and objsInWorldDict
    /// at once, and an id that is already present only logs.
    /// </summary>
    private IEnumerator IEGeneratePhotoBoothObjectInWorld(string objInWorldId, string userId, SingleObjectInWorld singleObjectInWorld, string coordinate)
    {
        GameObject photoBoothObj;
        string fileId = singleObjectInWorld.fileID;
        string fileName = "";
        string fileExtension = "";
        ulong fileSize = singleObjectInWorld.fileSize;
        string describe = singleObjectInWorld.describe;
        ObjectType objectType = Enum.Parse<ObjectType>(singleObjectInWorld.objectType);
        if (string.IsNullOrEmpty(singleObjectInWorld.fileName))
        {
            fileExtension = "fbx";
        }
        else
        {
            var splitArr = singleObjectInWorld.fileName.Split('.');
            if (splitArr.Length > 0)
            {
                fileName = splitArr[0];
                fileExtension = splitArr[1];
            }
        }

        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
        {
            string spaceObjAssetName = "PhotoBoothPrefab";
            photoBoothObj = null;
            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(spaceObjAssetName))
            {
                photoBoothObj = Instantiate(objDict[spaceObjAssetName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(spaceObjAssetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceObjAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(spaceObjAssetName, assetHandle.AssetObject);
                }

                photoBoothObj = Instantiate(assetHandle.AssetObject as GameObject);
            }

            photoBoothObj.name = fileName;
            SpriteRenderer spriteRenderer = photoBoothObj.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.gameObject.SetActive(false);
            }

            GlobalObjectItem globalObjectItem = photoBoothObj.AddComponent<GlobalObjectItem>();
            globalObjectItem.Init(fileId, GameStart.CurrentUserId);
            photoBoothObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
            photoBoothObj.transform.position = Vector3.zero;
            CesiumGlobeAnchor ga = photoBoothObj.AddComponent<CesiumGlobeAnchor>();
            string[] a = coordinate.Split(',');
            string lat = a[0];
            string lng = a[1];
            string height = a[2];
            // Rotation is set before the globe anchor coordinates here, the reverse of the 3D
            // library path.
            photoBoothObj.transform.localEulerAngles = new Vector3(0, float.Parse(singleObjectInWorld.rotaData.rotaY.ToString()), 0);
            ga.longitudeLatitudeHeight =new Unity.Mathematics.double3(double.Parse(lat), double.Parse(lng), double.Parse(height));

            photoBoothObj.transform.localScale = Vector3.one * float.Parse(singleObjectInWorld.scale.ToString());
            photoBoothObj.layer = (int)LayerID.ClickableObject;
            ObjectCtrl objectCtrl = photoBoothObj.GetComponent<ObjectCtrl>();
            objectCtrl.SetThreeDLibraryInfo(objInWorldId, userId, "", fileId, singleObjectInWorld.fileName, singleObjectInWorld.fileSize.ToString(), singleObjectInWorld.displayName, describe, "", "", objectType);

            objectCtrl.isDeployed = true;
            Collider[] colliders = photoBoothObj.GetComponents<Collider>();
            if (colliders.Length > 0)
                for (int i = 0; i < colliders.Length; i++)
                {
                    colliders[i].isTrigger = true;
                }
            if (!GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.photoBoothObjsInWorldDict.Add(objInWorldId, photoBoothObj);
            }

            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.objsInWorldDict.Add(objInWorldId, photoBoothObj);
            }
        }
        else
        {
            Debugger.Log("fileId 拍照:===存储在大世界的物体字典里======" + fileId);
        }
    }

    //生成大世界中的物品
    private void RealTimeGenerateObjectsInWorld()
    {
        // Unlike RealTimeGetPlayerAroundSpacesData, the battle guard here needs both isStartBattle
        // and syncStartBattle to be true before it skips.
        if (isLoading)
            return;
        if (BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle && BattleMgr.Ins.syncStartBattle)
        {
            return;
        }

        if (!currentFlyPlayer.activeSelf && !currentRunPlayer.activeSelf)
        {
            return;
        }

        if (isSuperheroFlyMode)
        {
            return;
        }

        // Both coroutines are started by name and run independently. GenerateObjectsInWorld does
        // not wait for IEGetMyObjectsData.
        StartCoroutine("IEGetMyObjectsData");
        StartCoroutine("GenerateObjectsInWorld");
    }
    /// <summary>
    /// Walks downloadedFileInfoDict and places one entry at a time, since each yield return waits
    /// for the inner coroutine to end. A Photo with isHidden 1 becomes a photo booth, and any type
    /// with isHidden 0 goes through the 3D library path. Other combinations are skipped. Changing
    /// the dictionary while this loop is suspended makes the enumerator throw
    /// InvalidOperationException.
    /// </summary>
    private IEnumerator GenerateObjectsInWorld()
    {
        foreach (var fileIdKey in GlobalDataContainer.Ins.downloadedFileInfoDict.Keys)
        {
            string objInWorldId = GlobalDataContainer.Ins.downloadedFileInfoDict[fileIdKey].objInWorldId;
            string userId = GlobalDataContainer.Ins.downloadedFileInfoDict[fileIdKey].userId;
            string coordinate = GlobalDataContainer.Ins.downloadedFileInfoDict[fileIdKey].coordinate;
            SingleObjectInWorld singleObjectInWorld = GlobalDataContainer.Ins.downloadedFileInfoDict[fileIdKey].objectInWorldFileInfo;
            if (singleObjectInWorld.objectType.Equals(ObjectType.Photo.ToString())&&singleObjectInWorld.isHidden==1)
            {
                yield return StartCoroutine(IEGeneratePhotoBoothObjectInWorld(objInWorldId, userId, singleObjectInWorld, coordinate));
                
            }
            else if (singleObjectInWorld.isHidden==0)
            {
                yield return StartCoroutine(IEGenerate3DLibraryObjectInWorld(objInWorldId, userId, singleObjectInWorld, coordinate));
            }
        }
    }
    /// <summary>
    /// Coroutine that places a photo booth under parentObj, keyed by the e-book file id. It does
    /// nothing if the id is already in objsInWorldDict.
    /// </summary>
    private IEnumerator BindSinglePhotoBooth(EBookObjData eBookObjData, GameObject parentObj)
    {
        string fileId = eBookObjData.fileID;
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(fileId))
        {
            string ReadyPlayerMeAvatarAssetName = "PhotoBoothPrefab";
            GameObject photoBoothObj = null;
            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(ReadyPlayerMeAvatarAssetName))
            {
                photoBoothObj = Instantiate(objDict[ReadyPlayerMeAvatarAssetName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(ReadyPlayerMeAvatarAssetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(ReadyPlayerMeAvatarAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(ReadyPlayerMeAvatarAssetName, assetHandle.AssetObject);
                }

                photoBoothObj = Instantiate(assetHandle.AssetObject as GameObject);
            }

            // SetParent keeps world placement, then the world position is set to zero, and
            // rotation and scale are reset locally.
            photoBoothObj.transform.SetParent(parentObj.transform);
            photoBoothObj.transform.position = Vector3.zero;
            photoBoothObj.transform.localEulerAngles = Vector3.zero;
            photoBoothObj.transform.localScale = Vector3.one;
            GlobalObjectItem globalObjectItem = photoBoothObj.AddComponent<GlobalObjectItem>();
            globalObjectItem.Init(fileId, GameStart.CurrentUserId);
            ObjectCtrl tempObjectCtrl1 = photoBoothObj.GetComponent<ObjectCtrl>();
            tempObjectCtrl1.SetLocalInfo(fileId, GameStart.CurrentUserId, eBookObjData.fileName, "");
            tempObjectCtrl1.isDeployed = true;
            if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(fileId))
            {
                GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(fileId, photoBoothObj);
            }

            // Registration comes before the texture call, because SetBigWorldObjTexture finds the
            // object through objsInWorldDict by this same fileId.
            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(fileId))
            {
                GameMgr.Ins.objsInWorldDict.Add(fileId, photoBoothObj);
            }

            // The downloaded file must already exist at DownloadTempFilePath/fileId, or
            // File.ReadAllBytes throws. Its bytes are Base64-encoded here and decoded again by
            // Base64ToTexture.
            byte[] bytes = File.ReadAllBytes(ConstDef.DownloadTempFilePath + "/" + fileId);
            string tempBase64 = Convert.ToBase64String(bytes);
            SetBigWorldPhotoBoothTexture(fileId, tempBase64);
        }
    }
    
    
    /// <summary>
    /// Coroutine that places the "DingZhiShu" prefab for an e-book. Like BindSinglePhotoBooth, it
    /// also names the object after fileId and anchors it on the globe at coordinate. It registers
    /// the object before reading the cover file from the download folder and applying it.
    /// </summary>
    private IEnumerator BindSingleEBook(EBookObjData eBookObjData, GameObject parentObj, string coordinate)
    {
        string fileId = eBookObjData.fileID;
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(fileId))
        {
            string ReadyPlayerMeAvatarAssetName = "DingZhiShu";
            GameObject eBookObj = null;
            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(ReadyPlayerMeAvatarAssetName))
            {
                eBookObj = Instantiate(objDict[ReadyPlayerMeAvatarAssetName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(ReadyPlayerMeAvatarAssetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(ReadyPlayerMeAvatarAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(ReadyPlayerMeAvatarAssetName, assetHandle.AssetObject);
                }

                eBookObj = Instantiate(assetHandle.AssetObject as GameObject);
            }
            
            eBookObj.transform.SetParent(parentObj.transform);
            eBookObj.transform.position = Vector3.zero;
            eBookObj.transform.localEulerAngles = Vector3.zero;
            eBookObj.transform.localScale = Vector3.one;
            eBookObj.name = fileId;
            GlobalObjectItem globalObjectItem = eBookObj.AddComponent<GlobalObjectItem>();
            globalObjectItem.Init(fileId, GameStart.CurrentUserId);
            // Uses the same three-part coordinate format as IEGenerate3DLibraryObjectInWorld, with
            // the first value in the x slot.
            string[] a = coordinate.Split(',');
            string lat = a[0];
            string lng = a[1];
            string height =a[2];
            CesiumGlobeAnchor ga = eBookObj.AddComponent<CesiumGlobeAnchor>();
            ga.longitudeLatitudeHeight =new Unity.Mathematics.double3(double.Parse(lat), double.Parse(lng), double.Parse(height));
            ObjectCtrl tempObjectCtrl1 = eBookObj.GetComponent<ObjectCtrl>();
            tempObjectCtrl1.SetLocalInfo(fileId, GameStart.CurrentUserId, eBookObjData.fileName, "");
            tempObjectCtrl1.isDeployed = true;
            if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(fileId))
            {
                GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(fileId, eBookObj);
            }

            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(fileId))
            {
                GameMgr.Ins.objsInWorldDict.Add(fileId, eBookObj);
            }

            Debugger.Log("user download ab 3333 ====");
            
            byte[] bytes = File.ReadAllBytes(ConstDef.DownloadTempFilePath+"/"+fileId);
            string tempBase64 = Convert.ToBase64String(bytes);
            SetBigWorldEBookTexture(fileId,tempBase64);
        }
    }
    /// <summary>
    /// Coroutine that places one art piece. It picks a prefab from the art fields, or clones an
    /// earlier instance for the same id, then anchors, registers and textures it, sets the titles
    /// and records it in artObjsDict.
    /// </summary>
    private IEnumerator BindSingleArt(ArtData artData, GameObject parentObj)
    {
        int id = artData.id;
        GameObject artSpaceObj = null;
        if (!GameMgr.Ins.artObjsDict.ContainsKey(id.ToString()))
        {
            Debugger.Log("artForm ==11==" + artData.artFrameType);
            string ArtSpaceObjAssetName = "";
            // Frame types 1 and 2, and unknown values, use "ArtSpacePrefab". Types 3 to 7 map to
            // "ArtSpacePrefab2" through "ArtSpacePrefab6".
            switch (artData.artFrameType)
            {
                case 1:
                case 2:
                    ArtSpaceObjAssetName = "ArtSpacePrefab";
                    break;
                case 3:
                    ArtSpaceObjAssetName = "ArtSpacePrefab2";
                    break;
                case 4:
                    ArtSpaceObjAssetName = "ArtSpacePrefab3";
                    break;
                case 5:
                    ArtSpaceObjAssetName = "ArtSpacePrefab4";
                    break;
                case 6:
                    ArtSpaceObjAssetName = "ArtSpacePrefab5";
                    break;
                case 7:
                    ArtSpaceObjAssetName = "ArtSpacePrefab6";
                    break;
                default:
                    ArtSpaceObjAssetName = "ArtSpacePrefab";
                    break;
            }

            // model3dHasBgType 0, 1 or 2 overrides the frame choice, and any other value keeps it.
            // Frame type 4 with type 1 gives "SpaceArt3D_Prefab". Frame type 4 with type 9 gives
            // "ArtSpacePrefab3".
            switch (artData.model3dHasBgType)
            {
                case 0:
                    ArtSpaceObjAssetName = "AR3DArt_Prefab";
                    break;
                case 1:
                    ArtSpaceObjAssetName = "SpaceArt3D_Prefab";
                    break;
                case 2:
                    ArtSpaceObjAssetName = "ArtSpacePrefab";
                    break;
                default:
                    ArtSpaceObjAssetName = ArtSpaceObjAssetName;
                    break;
            }

            Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
            if (objDict.ContainsKey(ArtSpaceObjAssetName))
            {
                artSpaceObj = Instantiate(objDict[ArtSpaceObjAssetName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(ArtSpaceObjAssetName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(ArtSpaceObjAssetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(ArtSpaceObjAssetName, assetHandle.AssetObject);
                }

                artSpaceObj = Instantiate(assetHandle.AssetObject as GameObject);
            }
        }
        else
        {
            // When this id is already in artObjsDict, the object stored there is cloned and no
            // prefab is loaded.
            artSpaceObj = Instantiate(GameMgr.Ins.artObjsDict[id.ToString()]);
        }

        artSpaceObj.SetActive(true);
        // Assigning transform.parent here, rather than SetParent with false, keeps the world
        // position until the globe anchor below moves the object.
        artSpaceObj.transform.parent=PlayerCoordinates.Ins.mirrorPlayerParent.transform;
        GlobalObjectItem globalObjectItem = artSpaceObj.AddComponent<GlobalObjectItem>();
        globalObjectItem.Init(artData.id.ToString(), GameStart.CurrentUserId);
        CesiumGlobeAnchor ga = artSpaceObj.AddComponent<CesiumGlobeAnchor>();
        // Height is minHeight divided by 10, so a minHeight of 250 places the art 25 units up.
        ga.longitudeLatitudeHeight = new Unity.Mathematics.double3(artData.lat, artData.lng, artData.minHeight/10);
        ObjectCtrl tempObjectCtrl1 = artSpaceObj.GetComponent<ObjectCtrl>();
        tempObjectCtrl1.SetLocalInfo(artData.id.ToString(), GameStart.CurrentUserId, artData.title, "");
        tempObjectCtrl1.isDeployed = true;
        artSpaceObj.transform.localEulerAngles = new Vector3(0, artData.rotaData.rotaY, 0);
        // Scale is uniform and taken from scaleX alone.
        artSpaceObj.transform.localScale = Vector3.one * artData.scaleData.scaleX;
        // Both dictionaries are filled before any texture call, since the SetBigWorld texture
        // helpers look the object up by id string.
        if (!GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(id.ToString()))
        {
            GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(id.ToString(), artSpaceObj);
        }

        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(id.ToString()))
        {
            GameMgr.Ins.objsInWorldDict.Add(id.ToString(), artSpaceObj);
        }

        Debugger.Log("user download ab 3333 ====");
        var success = true;
        string errorMessage = "";
        // With no cached file for this id, the file is downloaded. Its callback starts
        // ChangeBigWorldArtTexture repeating every 0.5 s, after a 0.5 s delay, and the coroutine
        // waits on the request.
        if (!ES3.FileExists(ConstDef.DownloadTempFilePath + "/" + artData.id))
        {
            var req = ArtSpaceTextureDownWeb.Instance.DownloadTempFileFromKY(artData.id.ToString(), success, errorMessage, fileInfo =>
            {
                InvokeRepeating(nameof(ChangeBigWorldArtTexture), 0.5f, 0.5f);
            });
            yield return req;
        }
        else
        {
            int id0 = int.Parse(artData.id.ToString());
            // With a cached file, the matching texture entry is looked up by id. If the file
            // exists but no entry matches, no texture is applied on this path.
            for (int i = 0; i < TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures.Count; i++)
            {
                if (id0.Equals(TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].id))
                {
                    // A cached texture is reused while updateTime plus cacheDayCount days is still
                    // ahead of now. With cacheDayCount 7, an entry updated 3 days ago is reused,
                    // and one updated 8 days ago is downloaded again.
                    if (DateTime.Now < TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].updateTime.AddDays(GameMgr.Ins.cacheDayCount))
                    {
                        Debugger.Log("artId===" + artData.id);
                        // showType 1 keeps the texture only for AR viewing. showType 3 turns the
                        // border white and applies a 0.05-thick canvas. Any other value gets the
                        // 0.005-thick flat canvas.
                        if (artData.showType == 1)
                        {
                            SetAR3DPicArtTexture(TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                        }
                        else if (artData.showType == 3)
                        {
                            SetGlobalObjectBorderColor(artSpaceObj,true);
                            SetSpace3DPhysicsPicArtTexture(artData.id.ToString(), TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                        }
                        else
                        {
                            
                            SetBigWorldArtTexture(artData.id.ToString(), TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                        }

                        Debugger.Log("artForm =111===");
                        break;
                    }
                    else
                    {
                        // After the download completes, the same showType rules are applied. There
                        // is no break on this branch, so the search continues over the remaining
                        // entries.
                        var req = ArtSpaceTextureDownWeb.Instance.DownloadTempFileFromKY(artData.id.ToString(), success, errorMessage, fileInfo =>
                        {
                            if (artData.showType == 1)
                            {
                                SetAR3DPicArtTexture(TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                            }
                            else if (artData.showType == 3)
                            {
                                SetGlobalObjectBorderColor(artSpaceObj,true);
                                SetSpace3DPhysicsPicArtTexture(artData.id.ToString(), TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                            }
                            else
                            {
                                SetBigWorldArtTexture(artData.id.ToString(), TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures[i].currDownloadBase64);
                            }
                        });
                        yield return req;
                        Debugger.Log("artForm =222===");
                    }
                }
            }
        }

        // The third child is shown only for showType 0, so every art prefab must have at least
        // three children.
        artSpaceObj.transform.GetChild(2).gameObject.SetActive(artData.showType == 0);
        // Every TextMeshPro under the art object, including title labels, gets the art title.
        TextMeshPro[] artTitleTmpTxt = artSpaceObj.GetComponentsInChildren<TextMeshPro>();
        for (int j = 0; j < artTitleTmpTxt.Length; j++)
        {
            artTitleTmpTxt[j].text = artData.title;
        }

        if (!GameMgr.Ins.artObjsDict.ContainsKey(id.ToString()))
        {
            GameMgr.Ins.artObjsDict.Add(id.ToString(), artSpaceObj);
        }

        // Resets the idle counter so that a repeat run started by this art's download gets a full
        // ten idle ticks.
        failedCount = 0;
    }

    //ChangeBigWorldArtTexture 连续没有贴上新贴图的次数，到 maxFailedCount 就停止重复调用；BindSingleArt 完成后清零
    private int failedCount;
    private const int maxFailedCount = 10;
    //已贴上的艺术品贴图：艺术品 id -> 贴图的下载时间
    private Dictionary<string, DateTime> changedArtTexturesDict = new Dictionary<string, DateTime>();
    //AR 3D 画作的贴图（AR 查看时使用）
    private Texture2D ar3DPicArtTexture;

    /// <summary>
    /// 把 TextureMgr 里下载好的艺术品贴图贴到大世界里已生成的对应艺术品上（每张新贴图只贴一次）；
    /// 由下载完成的回调 InvokeRepeating 调用，连续多次没有可贴的就停止。
    /// </summary>
    private void ChangeBigWorldArtTexture()
    {
        // A texture is applied when its object exists and its updateTime differs from the one
        // recorded. If art 42 was applied with time T, a tick still seeing T skips it, and a
        // redownload with a new time applies it again. Ten ticks in a row with nothing new, about
        // 5 s at 0.5 s each, cancel the repeat. This path always uses the flat 0.005 canvas,
        // whatever the showType.
        bool changed = false;
        foreach (DownloadArtTexture artTexture in TextureMgr.Ins.downLoadTextureContainers.downloadArtTextures)
        {
            string id = artTexture.id.ToString();
            if (!GameMgr.Ins.objsInWorldDict.ContainsKey(id) || GameMgr.Ins.objsInWorldDict[id] == null)
            {
                continue;
            }
            if (changedArtTexturesDict.TryGetValue(id, out DateTime changedTime) && changedTime == artTexture.updateTime)
            {
                continue;
            }
            SetBigWorldArtTexture(id, artTexture.currDownloadBase64);
            changedArtTexturesDict[id] = artTexture.updateTime;
            changed = true;
        }
        if (changed)
        {
            failedCount = 0;
        }
        else if (++failedCount >= maxFailedCount)
        {
            failedCount = 0;
            // CancelInvoke by name stops every pending repeat of this method on this component,
            // including repeats started by other art downloads.
            CancelInvoke(nameof(ChangeBigWorldArtTexture));
        }
    }

    /// <summary>
    /// 大世界里的照相亭贴图。
    /// </summary>
    private void SetBigWorldPhotoBoothTexture(string fileId, string base64)
    {
        SetBigWorldObjTexture(fileId, base64, 0.005f);
    }

    /// <summary>
    /// 大世界里的电子书封面贴图。
    /// </summary>
    private void SetBigWorldEBookTexture(string fileId, string base64)
    {
        SetBigWorldObjTexture(fileId, base64, 0.005f);
    }

    /// <summary>
    /// 大世界里的艺术品（画）贴图。
    /// </summary>
    private void SetBigWorldArtTexture(string artId, string base64)
    {
        SetBigWorldObjTexture(artId, base64, 0.005f);
    }

    /// <summary>
    /// 空间实体画（showType 3）：有厚度的画。
    /// </summary>
    private void SetSpace3DPhysicsPicArtTexture(string artId, string base64)
    {
        // 0.05 is ten times the thickness of the flat canvas used for photo booths, e-books and
        // ordinary art.
        SetBigWorldObjTexture(artId, base64, 0.05f);
    }

    /// <summary>
    /// AR 3D 画作（showType 1）的贴图：AR 查看时用，不贴在大世界的物体上。
    /// </summary>
    private void SetAR3DPicArtTexture(string base64)
    {
        // A failed decode keeps the previous texture. On success, the old Texture2D is destroyed
        // before it is replaced, because textures are not freed by garbage collection alone.
        Texture2D texture = Base64ToTexture(base64);
        if (texture == null)
        {
            return;
        }
        if (ar3DPicArtTexture != null)
        {
            Destroy(ar3DPicArtTexture);
        }
        ar3DPicArtTexture = texture;
    }

    /// <summary>
    /// 全局物体的边框颜色：名字含 Frame 或 Border 的子物体，isLight 为 true 时白色，否则黑色。
    /// </summary>
    private void SetGlobalObjectBorderColor(GameObject obj, bool isLight)
    {
        if (obj == null)
        {
            return;
        }
        Color borderColor = isLight ? Color.white : Color.black;
        // Passing true includes inactive children. Reading renderer.material gives each renderer
        // its own material instance, so the colour change does not reach the shared material.
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            string childName = renderer.gameObject.name;
            if (childName.Contains("Frame") || childName.Contains("Border"))
            {
                renderer.material.color = borderColor;
            }
        }
    }

    /// <summary>
    /// 把 Base64 图片贴到 GameMgr.objsInWorldDict 里该 id 物体的画布（第一个子物体）上，并按图片比例调整画布大小。
    /// </summary>
    private void SetBigWorldObjTexture(string id, string base64, float thickness)
    {
        // Objects missing from objsInWorldDict, or destroyed, are only logged, so texture
        // callbacks for removed objects end quietly.
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(id) || GameMgr.Ins.objsInWorldDict[id] == null)
        {
            Debugger.Log("SetBigWorldObjTexture: no object " + id);
            return;
        }
        GameObject obj = GameMgr.Ins.objsInWorldDict[id];
        Texture2D texture = Base64ToTexture(base64);
        // The canvas is the object's first child. No texture is applied when the object has no
        // children or the canvas has no MeshRenderer.
        if (texture == null || obj.transform.childCount == 0)
        {
            return;
        }
        GameObject canvasObj = obj.transform.GetChild(0).gameObject;
        MeshRenderer meshRenderer = canvasObj.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            return;
        }
        meshRenderer.material.mainTexture = texture;
        // The texture is applied first, then ToolMgr.Ins.GetObjSize gets the canvas, the texture,
        // true and the thickness.
        ToolMgr.Ins.GetObjSize(canvasObj, texture, true, thickness);
    }

    /// <summary>
    /// The 2×2 size is only a starting value, since LoadImage resizes the texture to the decoded
    /// image. Null or empty input returns null. Invalid Base64 makes Convert.FromBase64String throw
    /// FormatException, which is logged and turned into a null result.
    /// </summary>
    private static Texture2D Base64ToTexture(string base64)
    {
        if (string.IsNullOrEmpty(base64))
        {
            return null;
        }
        try
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(Convert.FromBase64String(base64));
            return texture;
        }
        catch (Exception e)
        {
            Debugger.LogError("Base64ToTexture error:" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Runs on the server and passes the link to UserCode_AddNewPlayerLink__String.
    /// </summary>
    [Command]
    public void AddNewPlayerLink(string urlLink)
    {
        UserCode_AddNewPlayerLink__String(urlLink);
    }

    /// <summary>
    /// Runs on the server. After passing the skin on, it sets newPlayerIndex one past
    /// lastSkinIndex, so a lastSkinIndex of 4 gives 5.
    /// </summary>
    [Command]
    public void ChangeSkin(string skin)
    {
        UserCode_ChangeSkin__String(skin);
        Debugger.Log("GameMgr.Ins.newPlayerIndex======" + GameMgr.Ins.lastSkinIndex);
        GameMgr.Ins.newPlayerIndex = GameMgr.Ins.lastSkinIndex + 1;
    }

    /// <summary>
    /// Handles every list operation the same way: only newItem is passed on, and op and itemIndex
    /// are not used.
    /// </summary>
    async void PlayerList_Callback(SyncList<string>.Operation op, int itemIndex, string oldItem, string newItem)
    {
        UpdatePlayerList(newItem);
    }

    private async void UpdatePlayerList(string newPlayerUrl)
    {
        // Entries have the form "url;skin;netId". "u;SkinA;12" gives the url "u", the skin "SkinA"
        // and the net id "12". An entry with fewer than three parts throws
        // IndexOutOfRangeException.
        string url = (newPlayerUrl.Split(";"))[0];
        string skin = (newPlayerUrl.Split(";"))[1];
        string remotenetId = (newPlayerUrl.Split(";"))[2];

        Debugger.Log("UpdatePlayerList  url=======" + skin);
        Debugger.Log("remotenetId  url=======" + remotenetId);

        // Every NetworkIdentity in the scene is searched, and the target is chosen by comparing
        // its netId as a string.
        NetworkIdentity[] spawnedNetworkIdentities = FindObjectsOfType<NetworkIdentity>();
        Debugger.Log("newPlayerUrl" + newPlayerUrl);

        foreach (NetworkIdentity networkIdentity in spawnedNetworkIdentities)
        {
            if (networkIdentity.netId.ToString().Equals(remotenetId))
            {
                // A player that already has a child named after the skin is skipped as already
                // dressed. An empty skin ends the whole method rather than only that player.
                if (FindChildByName(networkIdentity.transform, skin) != null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(skin))
                {
                    return;
                }

                // Both branches use the shared asset cache first. With Cesium, the method awaits
                // the YooAssets task before going on. With Mapbox, it attaches a Completed handler
                // and continues the loop at once.
                if (!GameStart.isMapbox)
                {
                    Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
                    if (objDict.ContainsKey(skin))
                    {
                        UnityEngine.Object obj = objDict[skin];
                        LoadAssetCallBack(obj);
                    }
                    else
                    {
                        AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(skin);
                        await handle.Task;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(skin))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(skin, handle.AssetObject);
                        }

                        LoadAssetCallBack(handle.AssetObject);
                    }
                }
                else
                {
                    Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
                    if (objDict.ContainsKey(skin))
                    {
                        UnityEngine.Object obj = objDict[skin];
                        LoadAssetCallBack(obj);
                    }
                    else
                    {
                        Debugger.LogError("LoadAssetCallBack=========" + skin);
                        YooAssets.LoadAssetAsync<GameObject>(skin).Completed += handle =>
                        {
                            Debugger.Log(skin);
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(skin))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(skin, handle.AssetObject);
                            }

                            LoadAssetCallBack(handle.AssetObject);
                        };
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks for "&lt;skin&gt;.glb" in a per-skin folder under DownloadTempFilePath, creating the
    /// folder when it is missing. If the file exists, it is loaded from memory through TriLib with
    /// OnLoad, OnProgress and OnError. Otherwise the asset named by GameMgr.Ins.currSkinName is
    /// loaded through AssetMgr and handed to LoadAssetCallBack.
    /// </summary>
    private void LoadLocalReadyPlayerMeAvatar(string skin)
    {
        string dirPath = ConstDef.DownloadTempFilePath + "/Ready Player Me/Avatars/" + skin + "/2fac66e374c947c41bc74325c6e3d934";
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        string avatarFullPath = dirPath + "/" + skin + ".glb";
        if (File.Exists(avatarFullPath))
        {
            Debugger.Log("avatarFullPath======" + avatarFullPath);
            MemoryStream stream = new MemoryStream(File.ReadAllBytes(avatarFullPath));
            AssetLoaderOptions importoptions = ToolMgr.Ins.GetAssetLoaderOptions();
            AssetLoader.LoadModelFromStream(stream, skin, "glb", OnLoad, null, OnProgress, OnError, null, importoptions);
        }
        else
        {
            string avatarRelativeAssetName = GameMgr.Ins.currSkinName;
            AssetMgr.Ins.LoadAsset<GameObject>(avatarRelativeAssetName, LoadAssetCallBack);
        }
    }

    /// <summary>
    /// Resets the class-level loadIndex field, which is a different variable from the local of the
    /// same name in IEGenerate3DLibraryObjectInWorld.
    /// </summary>
    void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        Debugger.Log("OnLoad   Model loaded. Loading materials.");
        loadIndex = 0;
    }
}
