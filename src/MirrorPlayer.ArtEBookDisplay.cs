using Battlehub.RTCommon;
using Cysharp.Threading.Tasks;
using Mirror;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using System.IO;
using System.Net.Security;
using TriLibCore.General;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using MagicaCloth2;
using Mapbox.Map;
using MetaMask;
using Debug = UnityEngine.Debug;
using YooAsset;
using Photon.Voice.Unity;
using MS;
using Photon.Pun;
using Photon.Voice;

#region Mirror第一人称控制
public partial class MirrorPlayer : NetworkBehaviour
{
    public IEnumerator ShowArtEBook(EBookObjData eBookObjData, GameObject parentObj)
    {
        Texture texture = null;
        Dictionary<string, UnityEngine.Object> assetObjsDict = new Dictionary<string, UnityEngine.Object>();
        assetObjsDict = AssetMgr.Ins.assetObjsDict;
        string objectTypeName = eBookObjData.objectType.ToString();
        Debugger.Log("<color=red>eBookDatasTempList objectType============:" + objectTypeName + "++++++++++++++</color>");
        Debugger.Log("<color=red>eBookDatasTempList fileID============:" + eBookObjData.fileID + "++++++++++++++</color>");
        // The type is matched by comparing enum names as strings, so it depends on both enums
        // using the same name.
        if (objectTypeName == EBookType.ArtEBook.ToString())
        {
            string eBookPictSavePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
            //直接把上传图片备份下载到本地
            if (!Directory.Exists(eBookPictSavePath))
            {
                Directory.CreateDirectory(eBookPictSavePath);
            }

            // fileID is put straight into the file name, so it can carry separators or "..". That
            // is why every read or write of this path is checked with IsPathInsideFolder first.
            string newPictPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
            Debugger.Log("<color=red>eBookDatasTempList EBook============:" + newPictPath + "++++++++++++++</color>");
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");

            // A cached cover is used only when it is on disk and inside the user's picture folder.
            // In that case no network request is made for the cover.
            if (IsPathInsideFolder(eBookPictSavePath, newPictPath) && File.Exists(newPictPath))
            {
                byte[] data = File.ReadAllBytes(newPictPath);
                // The 100x100 size is only a starting size. LoadImage replaces it with the real
                // image size, and returns false, leaving the texture as it is, when the bytes are
                // not a valid image.
                Texture2D t = new Texture2D(100, 100);
                t.LoadImage(data);
                texture = t;
            }
            else
            {
                //加载图片
                string postUrl = "https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookObjData.fileID;
                Debugger.Log("<color=red>eBookDatasTempList postUrl============: pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
                using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("content-type", "application/json");
                    // The auth header is built anew for each request from NetData's key values.
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    request.useHttpContinue = false;
                    // The coroutine waits here for at least one frame. The try block below covers
                    // only how the response is handled, not the send itself.
                    yield return request.SendWebRequest();
                    try
                    {
                        // On failure, texture stays null and the book is still built, using a
                        // material with no cover image.
                        if (request.result != UnityWebRequest.Result.Success)
                        {
                            //下载图片失败
                            Debugger.Log(request.error);
                        }
                        else
                        {
                            //下载图片成功
                            byte[] data = request.downloadHandler.data;
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(data);
                            texture = t;
                            string pictFolderPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
                            Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + eBookPictSavePath + "++++++++++++++</color>");
                            // The cover is written only when no file exists yet. Once a cover is
                            // cached, this method never refreshes it from the server.
                            if (IsPathInsideFolder(eBookPictSavePath, pictFolderPath) && !File.Exists(pictFolderPath))
                            {
                                // 将byte[]数据写入文件
                                File.WriteAllBytes(pictFolderPath, t.EncodeToPNG());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                    }
                }
            }


            // The prefab is instantiated from the shared asset dictionary when it is already
            // there. Otherwise it is loaded through YooAsset once and added to that dictionary for
            // later calls.
            string artPrefabName = "EBookPrefab";
            GameObject prefbase = null;
            AssetHandle arthandle = null;

            if (assetObjsDict.ContainsKey(artPrefabName))
            {
                prefbase = Instantiate(assetObjsDict[artPrefabName] as GameObject);
                prefbase.name = assetObjsDict[artPrefabName].name;
            }
            else
            {
                arthandle = YooAssets.LoadAssetAsync<GameObject>(artPrefabName);
                yield return arthandle;
                // This check is repeated after the yield because another coroutine may have added
                // the same key while this one was waiting. Dictionary.Add throws on a duplicate
                // key.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artPrefabName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(artPrefabName, arthandle.AssetObject);
                }
                prefbase = Instantiate(arthandle.AssetObject as GameObject);
                prefbase.name = arthandle.AssetObject.name;
                arthandle = null;
            }

            prefbase.tag = "ArtEBook";
            // Turning off CanTransform stops the runtime editor from letting the user move, rotate
            // or scale the book directly.
            var exposeToEditor0 = prefbase.GetComponent<ExposeToEditor>();
            if (exposeToEditor0 != null)
                exposeToEditor0.CanTransform = false;
            // With no parent, the book is destroyed and the coroutine waits one frame. It then
            // carries on to the page downloads below.
            if (parentObj == null)
            {
                Destroy(prefbase);
                yield return null;
            }
            else
            {
                Transform artRootTransform = parentObj.transform.Find("ArtRoot");
                if (artRootTransform != null)
                {
                    prefbase.transform.parent = artRootTransform;
                    Transform addArtTransform = artRootTransform.Find("AddArt");
                    if (addArtTransform != null)
                    {
                        addArtTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debugger.LogError("ArtPrefab's child ArtRoot is null.");
                }

                prefbase.transform.localPosition = Vector3.zero;
                prefbase.transform.localEulerAngles = new Vector3(eBookObjData.rotaData.rotaX, eBookObjData.rotaData.rotaY, eBookObjData.rotaData.rotaZ);
                // This branch places the book at half of the stored scale. For example, a scale of
                // 2 gives a local scale of 1. The other branch uses the full scale.
                prefbase.transform.localScale = Vector3.one * eBookObjData.scale / 2;

                Debugger.Log("localPosition:" + (eBookObjData.posData.posX).ToString() + ": :" + (eBookObjData.posData.posY).ToString() + ": :" + (eBookObjData.posData.posZ).ToString() + "</color>");
                Debugger.Log("localEulerAngles:" + (eBookObjData.rotaData.rotaX).ToString() + ": :" + (eBookObjData.rotaData.rotaY).ToString() + ": :" + (eBookObjData.rotaData.rotaZ).ToString() + "</color>");
                string s = objectTypeName;
                // objectTypeName equals ArtEBook's name in this branch, so the parsed type is always
                // ObjectType.ArtEBook here. Enum.Parse throws if the name is not in ObjectType.
                ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), s);
                // objectType is set to EBook even though SetSpaceObjInfo below receives the parsed
                // ArtEBook type.
                prefbase.GetComponent<ObjectCtrl>().objectType = ObjectType.EBook;//修改时的初始化会使用到
                prefbase.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", eBookObjData.fileID, eBookObjData.fileName, eBookObjData.describe, eBookObjData.url, eBookObjData.seo, type, "");
                prefbase.layer = (int)LayerID.ClickableObject;
                Collider[] eBookcolliders = prefbase.GetComponents<Collider>();
                if (eBookcolliders.Length > 0)
                {
                    for (int i = 0; i < eBookcolliders.Length; i++)
                    {
                        // Every collider on the root is made solid, so players collide with the
                        // book instead of passing through it.
                        eBookcolliders[i].isTrigger = false;
                    }
                }
                GameObject lineObj1 = prefbase.transform.GetChild(0).gameObject;
                GameObject lineObj2 = prefbase.transform.GetChild(1).gameObject;
                GameObject quad = prefbase.transform.GetChild(0).gameObject;
                List<double> size_list = new List<double>();
                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                mat.SetColor("_MainTint", Color.white);
                quad.GetComponent<MeshRenderer>().material = mat;
                // The material is shared with quad, so assigning the texture after the material
                // has been set still updates both renderers.
                mat.mainTexture = texture;
                lineObj1.GetComponent<MeshRenderer>().material = mat;
                // lineObj1 must be sized from the texture before lineObj2 copies its rotation and
                // scale. Otherwise the frame would follow the old size.
                ToolMgr.Ins.GetObjSize(lineObj1, texture, true);
                lineObj2.transform.localEulerAngles = lineObj1.transform.localEulerAngles;
                // lineObj2 becomes a thin backing layer: x shrinks to a thousandth and y and z
                // grow by 0.01. For example, lineObj1 scale (1, 1.5, 1) gives (0.00099, 1.51,
                // 1.01).
                lineObj2.transform.localScale = new Vector3((lineObj1.transform.localScale.x - 0.01f) * 0.001f,
                    lineObj1.transform.localScale.y + 0.01f, lineObj1.transform.localScale.z + 0.01f);
                quad.transform.localPosition = new Vector3(0f, 0f, 0f);
                var boxCollider = prefbase.GetComponent<BoxCollider>();
                if (type == ObjectType.EBook)
                {
                    // The page is raised by half its height so its bottom edge sits at the pivot.
                    // For example, a height of 1.5 gives a y position of 0.75. The collider center
                    // moves the same way.
                    lineObj1.transform.localPosition = Vector3.up * (lineObj1.transform.localScale.y / 2);
                    lineObj2.transform.localPosition = Vector3.up * (lineObj2.transform.localScale.y / 2);
                    boxCollider.center = Vector3.up * (lineObj1.transform.localScale.y / 2);
                }

                if (type == ObjectType.ArtEBook)
                {
                    // An ArtEBook is centered on the pivot instead of standing on it.
                    lineObj1.transform.localPosition = Vector3.zero;
                    lineObj2.transform.localPosition = Vector3.zero;
                    boxCollider.center = Vector3.zero;
                }
            }

            //根据urls拆分成urllist
            BookConstants.eBookImageList.Clear();
            string allUrl = eBookObjData.url;
            // An empty url still splits into one empty entry, so this branch sends one request
            // with an empty pageUuid.
            string[] pageUuids = allUrl.Split('|');
            Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
            Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length + "++++++++++++++</color>");
            //从服务器下载图片
            for (int i = 0; i < pageUuids.Length; i++)
            {
                string pageUuid = pageUuids[i];
                Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
                //加载图片
                string postUrls = "https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
                Debugger.Log("<color=red>eBookDatasTempList postUrls============: pageUuid=" + pageUuid + "++++++++++++++</color>");
                using (UnityWebRequest request = UnityWebRequest.Get(postUrls))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("content-type", "application/json");
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    request.useHttpContinue = false;
                    yield return request.SendWebRequest();
                    try
                    {
                        if (request.result != UnityWebRequest.Result.Success)
                        {
                            //下载图片失败
                            Debugger.Log(" get UnityWebRequest.Result error!error:" + request.error);
                        }
                        else
                        {
                            //下载图片成功
                            byte[] data = request.downloadHandler.data;
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(data);
                            // Reassigning texture here does not change the material, which already
                            // holds the cover. Each page just overwrites the local variable.
                            texture = t;
                            string pagePictPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + pageUuid +
                                                  ".png";
                            Debugger.Log("eBookDatasTempList newPictPath:" + pagePictPath);
                            // A pageUuid that would place the file outside the picture folder is
                            // logged and left out of the page list.
                            if (!IsPathInsideFolder(eBookPictSavePath, pagePictPath))
                            {
                                Debugger.Log("eBookDatasList: page path outside picture folder, pageUuid:" + pageUuid);
                            }
                            else if (!File.Exists(pagePictPath))
                            {
                                // 将byte[]数据写入文件
                                File.WriteAllBytes(pagePictPath, t.EncodeToPNG());
                                // Only pages that downloaded successfully and passed the path
                                // check are added. A failed page is dropped, so later pages move
                                // up one position in the list.
                                BookConstants.eBookImageList.Add(pagePictPath);
                            }
                            else
                            {
                                // A page file that already exists is not overwritten. The existing
                                // file is listed instead.
                                BookConstants.eBookImageList.Add(pagePictPath);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.Log("eBookDatasList:" + e.ToString());
                    }
                }
            }

            Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
            foreach (string item in BookConstants.eBookImageList)
            {
                Debugger.Log("eBookDatasTempList[i].fileID:" + eBookObjData.fileID + "   BookConstants.eBookImageListpaths:" + item);
            }

            // The static list is copied because it is cleared again the next time a book is shown.
            // The copy keeps this book's pages separate.
            List<string> imagelist = new List<string>(BookConstants.eBookImageList);
            // The first page list registered for a fileID is kept. Later calls for the same fileID
            // do not replace it.
            if (!BookConstants.eBookDictionary.ContainsKey(eBookObjData.fileID))
            {
                BookConstants.eBookDictionary.Add(eBookObjData.fileID, imagelist);
            }
        }
        else
        {
            // This path handles every objectType other than ArtEBook. It repeats the cover cache
            // and download steps above.
            string eBookPictSavePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
            if (!Directory.Exists(eBookPictSavePath))
            {
                Directory.CreateDirectory(eBookPictSavePath);
            }

            string newPictPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
            Debugger.Log("<color=red>eBookDatasTempList EBook============:" + newPictPath + "++++++++++++++</color>");
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");

            if (IsPathInsideFolder(eBookPictSavePath, newPictPath) && File.Exists(newPictPath))
            {
                byte[] data = File.ReadAllBytes(newPictPath);
                Texture2D t = new Texture2D(100, 100);
                t.LoadImage(data);
                texture = t;
            }
            else
            {
                //加载图片
                string postUrl = "https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + eBookObjData.fileID;
                Debugger.Log("<color=red>eBookDatasTempList postUrl============: pageUuid=" + eBookObjData.fileID + "++++++++++++++</color>");
                using (UnityWebRequest request = UnityWebRequest.Get(postUrl))
                {
                    request.certificateHandler = new WebRequestCertHandle();
                    request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    request.SetRequestHeader("Access-Control-Max-Age", "3600");
                    request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    request.SetRequestHeader("content-type", "application/json");
                    request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    request.useHttpContinue = false;
                    yield return request.SendWebRequest();
                    try
                    {
                        if (request.result != UnityWebRequest.Result.Success)
                        {
                            //下载图片失败
                            Debugger.Log(request.error);
                        }
                        else
                        {
                            //下载图片成功
                            byte[] data = request.downloadHandler.data;
                            Texture2D t = new Texture2D(100, 100);
                            t.LoadImage(data);
                            texture = t;
                            string pictFolderPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + eBookObjData.fileID + ".png";
                            Debugger.Log("<color=red>eBookDatasTempList pictFolderPath============:" + eBookPictSavePath + "++++++++++++++</color>");
                            if (IsPathInsideFolder(eBookPictSavePath, pictFolderPath) && !File.Exists(pictFolderPath))
                            {
                                // 将byte[]数据写入文件
                                File.WriteAllBytes(pictFolderPath, t.EncodeToPNG());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.LogException(e);
                    }
                }
            }

            string artPrefabName = "EBookPrefab";
            GameObject prefbase = null;
            AssetHandle arthandle = null;

            if (assetObjsDict.ContainsKey(artPrefabName))
            {
                prefbase = Instantiate(assetObjsDict[artPrefabName] as GameObject);
                prefbase.name = assetObjsDict[artPrefabName].name;
            }
            else
            {
                arthandle = YooAssets.LoadAssetAsync<GameObject>(artPrefabName);
                yield return arthandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artPrefabName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(artPrefabName, arthandle.AssetObject);
                }
                prefbase = Instantiate(arthandle.AssetObject as GameObject);
                prefbase.name = arthandle.AssetObject.name;
                arthandle = null;
            }

            prefbase.tag = "ArtEBook";
            var exposeToEditor0 = prefbase.GetComponent<ExposeToEditor>();
            if (exposeToEditor0 != null)
                exposeToEditor0.CanTransform = false;
            if (parentObj == null)
            {
                Destroy(prefbase);
                yield return null;
            }
            else
            {
                Transform artRootTransform = parentObj.transform.Find("ArtRoot");
                if (artRootTransform != null)
                {
                    prefbase.transform.parent = artRootTransform;
                    Transform addArtTransform = artRootTransform.Find("AddArt");
                    if (addArtTransform != null)
                    {
                        addArtTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debugger.Log("ArtPrefab's child ArtRoot is null.");
                }

                prefbase.transform.localPosition = Vector3.zero;
                prefbase.transform.localEulerAngles = new Vector3(eBookObjData.rotaData.rotaX, eBookObjData.rotaData.rotaY, eBookObjData.rotaData.rotaZ);
                // Unlike the ArtEBook branch, the stored scale is applied in full here.
                prefbase.transform.localScale = new Vector3(eBookObjData.scale, eBookObjData.scale, eBookObjData.scale);
                ObjectCtrl objectCtrl = prefbase.GetComponent<ObjectCtrl>();
                objectCtrl.objectType = ObjectType.EBook;
                Debugger.Log(" pictureDatasList[i].url：" + eBookObjData.url);
                // seo is passed both as seo and as the last argument.
                prefbase.GetComponent<ObjectCtrl>().SetSpaceObjInfo("0000", eBookObjData.fileID, eBookObjData.fileName, eBookObjData.describe, eBookObjData.url, eBookObjData.seo, ObjectType.EBook, eBookObjData.seo);
                prefbase.layer = (int)LayerID.ClickableObject;
                Collider[] eBookcolliders = prefbase.GetComponents<Collider>();
                if (eBookcolliders.Length > 0)
                {
                    for (int i = 0; i < eBookcolliders.Length; i++)
                    {
                        eBookcolliders[i].isTrigger = false;
                    }
                }
                GameObject lineObj1 = prefbase.transform.GetChild(0).gameObject;
                GameObject lineObj2 = prefbase.transform.GetChild(1).gameObject;
                Material mat = new Material(Shader.Find("Custom/NewSurfaceShader"));
                mat.SetColor("_MainTint", Color.white);
                lineObj1.GetComponent<MeshRenderer>().material = mat;
                mat.mainTexture = texture;
                ToolMgr.Ins.GetObjSize(lineObj1, texture, true);
                lineObj2.transform.localPosition = lineObj1.transform.localPosition;
                lineObj2.transform.localEulerAngles = lineObj1.transform.localEulerAngles;
                lineObj2.transform.localScale = new Vector3((lineObj1.transform.localScale.x - 0.01f) * 0.001f,
                    lineObj1.transform.localScale.y + 0.01f, lineObj1.transform.localScale.z + 0.01f);

                var boxCollider = prefbase.GetComponent<BoxCollider>();
                // objectType was set to EBook a few lines above, so this raised placement always
                // runs in this branch. The ArtEBook block below does not.
                if (objectCtrl.objectType == ObjectType.EBook)
                {
                    lineObj1.transform.localPosition = Vector3.up * (lineObj1.transform.localScale.y / 2);
                    lineObj2.transform.localPosition = Vector3.up * (lineObj2.transform.localScale.y / 2);
                    boxCollider.center = Vector3.up * (lineObj1.transform.localScale.y / 2);
                }

                if (objectCtrl.objectType == ObjectType.ArtEBook)
                {
                    lineObj1.transform.localPosition = Vector3.zero;
                    lineObj2.transform.localPosition = Vector3.zero;
                    boxCollider.center = Vector3.zero;
                }
            }

            //根据urls拆分成urllist
            BookConstants.eBookImageList.Clear();
            string allUrl = eBookObjData.url;

            // A null or empty url skips the page downloads entirely, which leaves an empty page
            // list for this book.
            if (allUrl != null && allUrl != "")
            {
                string[] pageUuids = allUrl.Split('|');
                Debugger.Log("<color=red>eBookDatasTempList allUrl:" + allUrl + "++++++++++++++</color>");
                Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length + "++++++++++++++</color>");
                if (pageUuids.Length > 0)
                {
                    //从服务器下载图片

                    for (int i = 0; i < pageUuids.Length; i++)
                    {
                        string pageUuid = pageUuids[i];
                        Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
                        //加载图片
                        string postUrls = "https://api.world-host.example/api/v1/game/ebook/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
                        Debugger.Log("<color=red>eBookDatasTempList postUrls============: pageUuid=" + pageUuid + "++++++++++++++</color>");
                        using (UnityWebRequest request = UnityWebRequest.Get(postUrls))
                        {
                            request.certificateHandler = new WebRequestCertHandle();
                            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            request.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            request.SetRequestHeader("content-type", "application/json");
                            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                            request.useHttpContinue = false;
                            yield return request.SendWebRequest();
                            try
                            {
                                if (request.result != UnityWebRequest.Result.Success)
                                {
                                    //下载图片失败
                                    Debugger.Log(" get UnityWebRequest.Result error!error:" + request.error);
                                }
                                else
                                {
                                    //下载图片成功
                                    byte[] data = request.downloadHandler.data;
                                    Texture2D t = new Texture2D(100, 100);
                                    t.LoadImage(data);
                                    texture = t;
                                    string pagePictPath = eBookPictSavePath + "/EBook_" + GameStart.CurrentUserId + "_" + pageUuid +
                                                          ".png";
                                    Debugger.Log("eBookDatasTempList newPictPath:" + pagePictPath);
                                    if (!IsPathInsideFolder(eBookPictSavePath, pagePictPath))
                                    {
                                        Debugger.Log("eBookDatasList: page path outside picture folder, pageUuid:" + pageUuid);
                                    }
                                    else if (!File.Exists(pagePictPath))
                                    {
                                        // 将byte[]数据写入文件
                                        File.WriteAllBytes(pagePictPath, t.EncodeToPNG());
                                        BookConstants.eBookImageList.Add(pagePictPath);
                                    }
                                    else
                                    {
                                        BookConstants.eBookImageList.Add(pagePictPath);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.Log("eBookDatasList:" + e.ToString());
                            }
                        }
                    }
                }
            }

            Debugger.Log("BookConstants.BookConstants.eBookImageList.Count:" + BookConstants.eBookImageList.Count);
            foreach (string item in BookConstants.eBookImageList)
            {
                Debugger.Log("eBookDatasTempList[i].fileID:" + eBookObjData.fileID + "   BookConstants.eBookImageListpaths:" + item);
            }

            List<string> imagelist = new List<string>(BookConstants.eBookImageList);
            // Dictionary keys cannot be null, so a book without a fileID is shown but its page
            // list is not registered.
            if (!string.IsNullOrEmpty(eBookObjData.fileID))
            {
                if (!BookConstants.eBookDictionary.ContainsKey(eBookObjData.fileID))
                {
                    BookConstants.eBookDictionary.Add(eBookObjData.fileID, imagelist);
                }
            }
        }

        //这是让文字和开关等无法使用了

        if (parentObj == null)
        {
            yield break;
        }
        ArtCtrl artctrl = parentObj.GetComponent<ArtCtrl>();
        if (artctrl != null)
        {
            // isNeedCreateAddArtObj is cleared before DisableAddArt is called, and the controller
            // is then disabled.
            artctrl.isNeedCreateAddArtObj = false;
            artctrl.DisableAddArt();
            artctrl.enabled = false;
        }

        TextCtrl textctrl = parentObj.GetComponent<TextCtrl>();
        if (textctrl != null)
        {
            textctrl.DisableAddText();
            textctrl.enabled = false;
        }

        ObjectCtrl objctrl = parentObj.GetComponent<ObjectCtrl>();
        if (objctrl != null)
        {
            objctrl.enabled = false;
        }

        var parentBoxCollider = parentObj.GetComponent<BoxCollider>();
        if (parentBoxCollider != null)
        {
            parentBoxCollider.enabled = false;
        }

    }

#if false // IsPathInsideFolder is built once, in MirrorPlayer.ArtAndEBookData.cs
    /// <summary>
    /// Both paths go through Path.GetFullPath, so any ".." segments are resolved before comparing.
    /// The base gets exactly one trailing separator, so a folder "/x/bob" does not match a file
    /// under "/x/bobby". The comparison is ordinal and therefore case-sensitive.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string path)
    {
        string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }
#endif
}
#endregion Mirror第一人称控制
