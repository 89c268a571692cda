using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public partial class MirrorPlayer
{
#if false // IsPathInsideFolder is built once, in MirrorPlayer.ArtAndEBookData.cs
    /// <summary>
    /// Returns true only when path resolves under folder. A separator is appended to the base so
    /// that a sibling folder sharing the prefix fails: with folder "/c/a" the base is "/c/a/", so
    /// "/c/ab/x.png" is rejected. The comparison ignores case.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string path)
    {
        string baseFull = Path.GetFullPath(folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
    }
#endif
    /// <summary>
    /// 分别下载电子书url每页的图片
    /// </summary>
    /// <param name="eBookObjData"></param>
    /// <param name="parentObj"></param>
    /// <returns></returns>
    private static IEnumerator DownloadPagePictures(EBookObjData eBookObjData, GameObject parentObj)
    {
        List<Texture2D> texture2DList = new List<Texture2D>();

        // Cached page images are kept per user, under the user's name.
        string streamingPath = ConstDef.DownloadTempFilePath + "/" + "UploadedPictures" + "/" + GameStart.username;

        // StringSplitOptions.None keeps empty entries, so "a||b" yields three page ids and a
        // request for an empty one.
        string[] pageUuids = eBookObjData.allUrl.Split('|', StringSplitOptions.None);
        Debugger.Log("<color=red>eBookDatasTempList allUrl:" + eBookObjData.allUrl +
                     "++++++++++++++</color>");
        Debugger.Log("<color=red>eBookDatasTempList pageUuids.Length:" + pageUuids.Length +
                     "++++++++++++++</color>");
        for (int i = 0; i < pageUuids.Length; i++)
        {
            string pageUuid = pageUuids[i];
            Debugger.Log("eBookDatasTempList pageUuid:" + pageUuid);
            string postUrls = "https://www.game-portal.example" + "/api/v1/game/ebook/download" + "?userId=" +
                              GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + pageUuid;
            ;
            Debugger.Log("<color=red>eBookDatasTempList postUrls============:" + "https://www.game-portal.example" +
                         "/api/v1/game/ebook/download" + "?userId=" + GameStart.CurrentUserId + "&pageUuid=" +
                         pageUuid + "++++++++++++++</color>");

            // The request is disposed when the using block ends, after the response has been read
            // below.
            using (UnityWebRequest unityWebRequest = UnityWebRequest.Get(postUrls))
            {
                unityWebRequest.certificateHandler = new WebRequestCertHandle();
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                unityWebRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Headers",
                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                unityWebRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                unityWebRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                unityWebRequest.SetRequestHeader("content-type", "application/json");

                unityWebRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                unityWebRequest.useHttpContinue = false;
                yield return unityWebRequest.SendWebRequest();

                // The try sits after the yield because C# does not allow yield return inside a try
                // that has a catch.
                try
                {
                    if (unityWebRequest.result !=  UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(" get UnityWebRequest.Result error!" +
                                     "error:" + unityWebRequest.error);
                    }
                    else
                    {
                        byte[] data = unityWebRequest.downloadHandler.data;
                        // The 100x100 size is a placeholder; LoadImage replaces it with the
                        // decoded image's own size.
                        Texture2D imageTexture = new Texture2D(100, 100);
                        imageTexture.LoadImage(data);
                        string uploadPicturespath1 = streamingPath + "/" + "EBook_" + GameStart.CurrentUserId + "_" +
                                                     pageUuid +
                                                     ".png";
                        Debugger.Log("eBookDatasTempList newPictPath:" + uploadPicturespath1);
                        // pageUuid becomes part of the file name, so a value that resolves outside
                        // the user's folder is not written or recorded. Its texture is still used.
                        if (!IsPathInsideFolder(streamingPath, uploadPicturespath1))
                        {
                            Debugger.Log("eBookDatasTempList pageUuid not usable as file name:" + pageUuid);
                        }
                        else if (!File.Exists(uploadPicturespath1))
                        {
                            File.WriteAllBytes(uploadPicturespath1, imageTexture.EncodeToPNG());
                            BookConstants.eBookImageList.Add(uploadPicturespath1);
                        }
                        else
                        {
                            BookConstants.eBookImageList.Add(uploadPicturespath1);
                        }

                        // Only successful downloads are added, so a failed page shifts every later
                        // texture one index down relative to pageUuids.
                        texture2DList.Add(imageTexture);
                    }
                }
                catch (Exception ex)
                {
                    Debugger.Log("eBookDatasList:" + ex);
                }
            }
        }

        SkinnedMeshRenderer[] skinnedMeshRenderers = parentObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Nothing is assigned when no page downloaded.
        if (skinnedMeshRenderers != null && texture2DList.Count > 0)
        {
            // With no more textures than renderers, texture i goes to renderer i. Renderers past
            // the last texture raise an out-of-range exception, which the catch swallows, so they
            // keep their materials.
            if (texture2DList.Count <= skinnedMeshRenderers.Length)
            {
                for (int i = 0; i < skinnedMeshRenderers.Length; i++)
                {
                    try
                    {
                        if (texture2DList[i] != null)
                        {
                            Material materialnew = new Material(Shader.Find("Standard")); //新建材质
                            materialnew.name = "test1";
                            Texture2D texture2Dnew = texture2DList[i];
                            materialnew.mainTexture = texture2Dnew; //把新贴图赋给材质

                            List<Material> materialsTempList = new List<Material>();
                            materialsTempList.Add(materialnew);
                            // The new material is placed first and the renderer's existing
                            // materials follow it.
                            foreach (var item in skinnedMeshRenderers[i].materials)
                            {
                                materialsTempList.Add(item);
                            }

                            skinnedMeshRenderers[i].sharedMaterials = materialsTempList.ToArray();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // With more textures than renderers, counts is the remainder and q is the number
                // of whole rounds. For 10 textures and 4 renderers, counts is 2 and q is 2.
                int counts = texture2DList.Count % skinnedMeshRenderers.Length;
                int q = 0;
                if (texture2DList.Count > skinnedMeshRenderers.Length)
                {
                    q = (texture2DList.Count - counts) / skinnedMeshRenderers.Length;
                }
                else
                {
                    q = 1;
                }

                int s = 0;

                // Each renderer takes up to q textures, indexed (i - 1) * Length + s. Every assignment replaces
                // sharedMaterials, so the texture set last ends up in front.
                foreach (SkinnedMeshRenderer renderer in skinnedMeshRenderers)
                {
                    try
                    {
                        for (int i = 1; i <= q; i++)
                        {
                            if (texture2DList[(i - 1) * skinnedMeshRenderers.Length + s] != null)
                            {
                                Material materialnew = new Material(Shader.Find("Standard")); //新建材质
                                materialnew.name = "test" + ((i - 1) * skinnedMeshRenderers.Length + s);
                                Texture2D texture2Dnew = texture2DList[(i - 1) * skinnedMeshRenderers.Length + s];
                                materialnew.mainTexture = texture2Dnew; //把新贴图赋给材质

                                List<Material> materialsTempList = new List<Material>();
                                materialsTempList.Add(materialnew);
                                foreach (var item in renderer.materials)
                                {
                                    materialsTempList.Add(item);
                                }

                                renderer.sharedMaterials = materialsTempList.ToArray();
                            }
                        }
                    }
                    catch
                    {
                    }

                    s = s + 1;
                }

                // The leftover textures start at index Length*q + s. An index past the list throws
                // and is swallowed for that renderer.
                s = 0;
                //显示剩余Texture2D
                foreach (SkinnedMeshRenderer renderer in skinnedMeshRenderers)
                {
                    try
                    {
                        if (texture2DList[skinnedMeshRenderers.Length * q + s] != null)
                        {
                            Material materialnew = new Material(Shader.Find("Standard")); //新建材质
                            materialnew.name = "test" + skinnedMeshRenderers.Length * q + "" + s;
                            Texture2D texture2Dnew = texture2DList[skinnedMeshRenderers.Length * q + s];
                            materialnew.mainTexture = texture2Dnew; //把新贴图赋给材质

                            List<Material> materialsTempList = new List<Material>();
                            materialsTempList.Add(materialnew);
                            foreach (var item in renderer.materials)
                            {
                                materialsTempList.Add(item);
                            }

                            renderer.sharedMaterials = materialsTempList.ToArray();
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }


                    s = s + 1;
                }
            }

            // Only the list is emptied; the textures stay referenced by the materials built above.
            texture2DList.Clear();
        }
    }
}
