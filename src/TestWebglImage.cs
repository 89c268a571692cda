/*
 * Receives images and asset bundles passed in as base64 text, shows them in the scene, and uploads
 * photo frames to a web service. GetBase64 and GetBase64LoadAB take the text in pieces: "Start"
 * clears a shared StringBuilder, every other message is appended, and "End" decodes the whole
 * buffer, so pieces must arrive in order with no other transfer in between. On End, GetBase64
 * places a textured frame beside the player and sizes it to the image's aspect ratio. It then
 * posts the frame's geo position and transform as JSON through the I_RequestByJsonBodyPost
 * coroutine, which writes the server's reply into ImageConstants for the next update. SendUrl
 * shows a single PNG data URL without uploading, and ResetShader rebinds loaded materials to
 * shaders found by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
/// <summary>
/// 一个调用http 接口的例子
/// </summary>
using System.Text;
using Mapbox.Unity.Utilities;
using RestSharp;
using UnityEngine;
using UnityEngine.Networking;

public class TestWebglImage : MonoBehaviour
{
    /// <summary>
    /// Only PNG data URLs pass SendUrl's prefix check; a string starting "data:image/jpeg;base64,"
    /// goes to the error branch.
    /// </summary>
    string s_dataUrlPrefix = "data:image/png;base64,";

    /// <summary>
    /// Holds the base64 pieces between "Start" and "End". GetBase64 and GetBase64LoadAB both use
    /// it, so a Start sent to either one discards what the other had collected; End never clears
    /// it.
    /// </summary>
    StringBuilder stringBuilder = new StringBuilder();

    //头像框预制物体
    public GameObject m_prefabOfPhotoFrame;

    /// <summary>
    /// Its transPerson local position anchors every placed frame and the geo position sent on
    /// upload.
    /// </summary>
    public SwitchPlayer player;
    /// <summary>
    /// Refreshed from PlayerRolesMaster on each End; its MirrorPlayer state decides whether the
    /// image is placed and uploaded.
    /// </summary>
    Transform playerTf;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns 10 raised to (maxLengths − 1), or 1 when maxLengths is 1 or less, by repeated
    /// multiplication. Fed a digit count from Math.Ceiling(Math.Log10(n)), it yields a power of ten
    /// that puts n divided by it between 1 and 10: for 1920, Log10 is 3.28, the ceiling is 4, and
    /// the result is 1000.
    /// </summary>
    private double getMaxDate(double maxLengths)
    {        
        double result = 1;
        for (int i = 0; i < maxLengths - 1; i++)
        {
            result = result * 10f;
        }
        Debugger.Log(" date:" + result.ToString());
        return result;
    }

    /// <summary>
    /// Shows one PNG data URL as a new photo frame child of this object; nothing is uploaded, and
    /// input without the PNG prefix is only logged as an error.
    /// </summary>
    public void SendUrl(string dataUrl)
    {
        Debugger.Log(dataUrl);
        if (dataUrl.StartsWith(s_dataUrlPrefix))
        {
            GameObject item = null;
            Debugger.Log(" SetImage Instantiate ! ");
            // The frame is placed one unit left of the player, lifted by the negated
            // height of the CitySimulatorMap object.
            item = GameObject.Instantiate(m_prefabOfPhotoFrame, new Vector3(player.transPerson.localPosition.x - 1f, -GameObject.Find("CitySimulatorMap").transform.position.y + player.transPerson.localPosition.y, player.transPerson.localPosition.z), Quaternion.identity);
            if (item != null)
            {
                Debugger.Log(" SetImage get  image info ! ");

                // Only the text after the prefix is base64; Convert.FromBase64String throws
                // FormatException on malformed text, and nothing in this method catches it.
                var imageBytes = Convert.FromBase64String(dataUrl.Substring(s_dataUrlPrefix.Length));
                // The 1×1 size is only a start value, since LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(1, 1);
                if (tex.LoadImage(imageBytes))
                {
                    item.gameObject.GetComponent<MeshRenderer>().material.mainTexture = tex;
                }
                else
                {
                    Debugger.LogError("could not decode image");
                }

                // SendUrl parents frames to this object itself, while GetBase64 uses this object's
                // parent; every frame made here gets the same name.
                item.transform.SetParent(this.transform);
                item.name = "customImage1";
                item.AddComponent<MovePhoto>();
                Debugger.Log("done");
            }
        }
        else
        {
            Debugger.LogError("Error getting image:" + dataUrl);
        }
    }

    /// <summary>
    /// Takes one piece of a base64 image per call, in the order "Start", pieces, "End". End decodes
    /// the buffer, places or reuses a frame with the image, and uploads it, unless the local player
    /// is flying or water or drive mode is on.
    /// </summary>
    public void GetBase64(string base64Str)
    {
        if (base64Str == "Start")
        {
            stringBuilder.Clear();
        }
        else if (base64Str == "End")
        {
            playerTf= PlayerRolesMaster.Ins.localPlayer;
            // When this test fails, End returns without touching the buffer, so the pieces stay
            // until the next Start.
            if (playerTf.GetComponent<MirrorPlayer>().currPlayerState != "Fly" && !MathCalc.IsWaterMode && !MathCalc.IsDriveMode)//---上报图片时暂禁用飞行
            {
                Debugger.Log("MathCalc.IsFlyMode :" + MathCalc.IsWaterMode + "MathCalc.IsWaterMode :" + MathCalc.IsFlyMode + "MathCalc.IsDriveMode :" + MathCalc.IsDriveMode);
                // The buffer must hold plain base64 with no data URL prefix; a malformed string
                // throws here, outside any try, so nothing is placed or uploaded.
                var imageBytes = Convert.FromBase64String(stringBuilder.ToString());
                Debugger.Log("TestWebglImage:" + imageBytes.Length);
                if (imageBytes != null)
                {                                        
                    GameObject item = null;
                    Debugger.Log(" SetImage Instantiate ! ");
                    try
                    {
                        string imageId = ImageConstants.imageId;
                        // In update mode the existing frame is looked up by
                        // ImageConstants.fullName instead of creating one; GameObject.Find returns
                        // null when no active object has that name, and the texture step below is
                        // then skipped.
                        if (ImageConstants.isUpdateImage)
                        {
                            item = GameObject.Find(ImageConstants.fullName);
                        }
                        else
                        {
                            item = GameObject.Instantiate(m_prefabOfPhotoFrame);
                        }
                    }
                    catch (Exception e)
                    {
                        // If the lookup or instantiation throws, a new frame is created instead.
                        item = GameObject.Instantiate(m_prefabOfPhotoFrame);
                        Debugger.Log("Instantiate or   GameObject.Find  errror ! error:" + e.ToString());
                    }

                    if (item != null)
                    {
                        // Frames become siblings of this object, and each gets a fresh GUID name,
                        // including a frame reused in update mode.
                        item.transform.SetParent(this.transform.parent);
                        string photofatherID = Guid.NewGuid().ToString();						 
						item.name = photofatherID;
                        // Copies the player's local coordinates, one unit lower on x and half a
                        // unit higher on y.
                        item.transform.localPosition = new Vector3(player.transPerson.localPosition.x - 1f, player.transPerson.localPosition.y + 0.5f, player.transPerson.localPosition.z);

                        try
                        {
                            Texture2D tex = new Texture2D(100, 100);
                            // A failed decode is only not logged; the scaling below still runs on
                            // whatever size the texture has.
                            if (tex.LoadImage(imageBytes))
                            {
                                Debugger.Log("LoadImage succeed.");
                            }
                            int height = tex.height;
                            int width = tex.width;

                            double temph = 0;
                            double tempw = 0;

                            // The long side is set to 1 and the short side to short/long rounded
                            // to 2 decimals; dividing both by the same power of ten cancels out.
                            // For 1920×1080, both divided by 1000 give 1.92 and 1.08, and
                            // 1.08/1.92 = 0.5625 rounds to 0.56, so y = 0.56 and z = 1.
                            if (tex.width > tex.height)
                            {
                                temph = tex.width / getMaxDate(Math.Ceiling(Math.Log10(tex.width)));//计算最高位的缩放                            
                                tempw = tex.height / getMaxDate(Math.Ceiling(Math.Log10(tex.width)));
                                tempw = Math.Round(tempw / temph, 2, MidpointRounding.AwayFromZero);
                                temph = 1;
                            }
                            else if (tex.width < tex.height)
                            {
                                // Portrait images mirror that: 1080×1920 gives z = 0.56 and y = 1,
                                // so y always follows the image height and z its width.
                                temph = tex.width / getMaxDate(Math.Ceiling(Math.Log10(tex.height)));
                                tempw = tex.height / getMaxDate(Math.Ceiling(Math.Log10(tex.height)));
                                temph = Math.Round(temph / tempw, 2, MidpointRounding.AwayFromZero);
                                tempw = 1;
                            }
                            else
                            {
                                // Square images keep a 1 by 1 face.
                                temph = 1;
                                tempw = 1;
                            }
                            item.GetComponent<MeshRenderer>().material.mainTexture = tex;
                            // x is the frame's thickness, fixed at 0.01.
                            item.transform.localScale = new Vector3(0.01f, (float)tempw, (float)temph);
                            item.AddComponent<MovePhoto>();
                            Debugger.Log("done");
                        }
                        catch (Exception e)
                        {
                            Debugger.Log(" SetImage is error! error:" + e.ToString());
                        }
                    }


                    try
                    {
                        string imageName = "imgage";
                        
                        var localPositionV = new Mapbox.Utils.Vector2d(0d, 0d);
                        // Mapbox's GetGeoPosition turns the player's x and z into a geographic
                        // pair using the map center in Mercator and the world scale from MathCalc;
                        // x of the result is used as lat and y as lng.
                        localPositionV = (new Vector2(player.transPerson.localPosition.x, player.transPerson.localPosition.z)).GetGeoPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                        string lat = localPositionV.x.ToString();
                        string lng = localPositionV.y.ToString();
                        ImageConstants.lat = lat;
                        ImageConstants.lng = lng;

                        MSImage imageData = new MSImage();
                        string imageId = ImageConstants.imageId;
                        try
                        {
                            // imageId is sent only when it is a positive integer and update mode
                            // is on, and only then is update mode cleared. Text such as "abc"
                            // makes int.Parse throw; that is logged and the image is sent with no
                            // id.
                            if (!String.IsNullOrEmpty(imageId) && int.Parse(imageId) > 0 && ImageConstants.isUpdateImage)
                            {
                                imageData.id = imageId;
                                ImageConstants.isUpdateImage = false;
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("HttpUploadFile  getid errror ! error:" + e.ToString());
                        }

                        imageData.userId = GameStart.CurrentUserId;
                        imageData.sessionId = GameStart.SessionId;
                        imageData.lng = ImageConstants.lng;
                        imageData.lat = ImageConstants.lat;
                        imageData.outdoor = "false";
                        // The raw base64 buffer is sent, not the decoded bytes.
                        imageData.imageBase64 = stringBuilder.ToString(); ;
                        imageData.imageName = imageName;
                        imageData.worldCoordinates = "worldCoordinates_9006g";
                        imageData.westSouth = "westNorth_yap5u";
                        imageData.eastNorth = "eastNorth_xc0tc";
                        imageData.westNorth = "eastNorth_xc0tc";
                        imageData.eastNorth = "eastNorth_xc0tc";
                        // Position, scale and rotation are sent as text from Unity's ToString, not
                        // as numbers.
                        imageData.position = item.transform.localPosition.ToString();
                        imageData.scale = item.transform.localScale.ToString(); ;
                        imageData.rotation = item.transform.rotation.ToString();

                        string url = "https://www.mapworld.example/api/v1/upload/image/json";                        

                        var jsonVal = JsonUtility.ToJson(imageData);
                        Debugger.Log(url);
                        Debugger.Log(jsonVal);




                        // The POST runs as a coroutine, so the log below is written before any
                        // response arrives, and ImageConstants.imageId changes only when the
                        // coroutine finishes.
                        StartCoroutine(I_RequestByJsonBodyPost(url, jsonVal));

                        Debugger.Log("HttpUploadFile end ! ");
                    }
                    catch (Exception e)
                    {
                        Debugger.Log("HttpUploadFile  errror ! error:" + e.ToString());
                    }
                }
            }
        }
        else
        {
            stringBuilder.Append(base64Str);
        }


    }



    /// <summary>
    /// Posts json as a UTF-8 body, waits for the response, then copies fields of the reply's data
    /// object into ImageConstants, where the next GetBase64 update reads imageId.
    /// </summary>
    IEnumerator I_RequestByJsonBodyPost(string url, string json)
    {
        Debugger.Log("I_RequestByJsonBodyPost start");

        UnityWebRequest www = new UnityWebRequest(url, "POST");

        DownloadHandler handler = new DownloadHandlerBuffer();
        www.downloadHandler = handler;

        //声明上传的数据Json字符串  
        www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");

        // UploadHandlerRaw sends these bytes as they are, matching the charset in the header.
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        www.uploadHandler = new UploadHandlerRaw(bytes);        
        //等待，直到收到响应
        yield return www.SendWebRequest();
        //获取响应结果
        Debugger.Log("I_RequestByJsonBodyPost downloadHandler.text:" + www.downloadHandler.text);
        try
        {
            // The reply must be a JSON object whose data field holds the image record; the text of
            // data is parsed again as its own object, and any failure here is only logged.
            Mapbox.Json.Linq.JObject jObject = Mapbox.Json.Linq.JObject.Parse(www.downloadHandler.text);
            if (jObject != null)
            {
                string dataValue = jObject["data"].ToString();
                Debugger.Log("I_RequestByJsonBodyPost SaveAndUpPhotoFrame dataValue:" + dataValue);
                Mapbox.Json.Linq.JObject jsonImageInfo = Mapbox.Json.Linq.JObject.Parse(dataValue);
                if (jsonImageInfo != null)
                {
                    try
                    {
                        Debugger.Log("I_RequestByJsonBodyPost SaveAndUpPhotoFrame jsonImageInfo:" + jsonImageInfo);
                        // Fields are copied one at a time; a missing key gives null and ToString
                        // throws, so fields assigned before it keep their new values and the rest
                        // keep their old ones.
                        string imageId = jsonImageInfo["id"].ToString();
                        Debugger.Log("I_RequestByJsonBodyPost SaveAndUpPhotoFrame imageId:" + imageId);
                        ImageConstants.imageId = imageId;
                        ImageConstants.imageUserId = jsonImageInfo["userId"].ToString();
                        ImageConstants.imagelat = jsonImageInfo["lat"].ToString();
                        ImageConstants.imagelng = jsonImageInfo["lng"].ToString();
                        ImageConstants.imageposition = jsonImageInfo["position"].ToString();
                        ImageConstants.imagerotation = jsonImageInfo["rotation"].ToString();
                        string imagescale = jsonImageInfo["scale"].ToString();
                        ImageConstants.imagelocalScale = imagescale;
                        Debugger.Log("I_RequestByJsonBodyPost SaveAndUpPhotoFrame imagescale:" + imagescale);
                    }
                    catch (Exception e)
                    {
                        Debugger.Log("I_RequestByJsonBodyPost  SaveAndUpPhotoFrame  doIjsonError error ! error:" + e.ToString());
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("I_RequestByJsonBodyPost  SaveAndUpPhotoFrame  ex  ! error:" + e.ToString());
        }
    }

    /// <summary>
    /// 上传图片 ；字节方式
    /// </summary>
    /// <param name="bs">图片数据的二进制</param>
    /// <param name="url">上传服务器的url</param>
    /// <param name="paramName">服务器接收的参数名</param>
    /// <param name="contentType">文件类型</param>
    /// <param name="nameValueCollection">form中的其他参数</param>
    /// <returns></returns>
    public string HttpUploadFile(byte[] bs, string url, string paramName, string contentType, NameValueCollection nameValueCollection, string filename)
    {
        // Sends bs as one file part of a multipart/form-data POST, after one text part per entry
        // of nameValueCollection, which must not be null, and blocks until the whole response body
        // is read. Returns "" if getting or reading the response throws; exceptions while writing
        // the request reach the caller.
        string result = "";
        // The boundary comes from the current tick count in hex, so it differs per call; it must
        // not occur inside the body.
        string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
        byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

        HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(url);
        webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
        webrequest.Method = "POST";
        webrequest.KeepAlive = true;
        webrequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

        Stream stream = webrequest.GetRequestStream();

        string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

        // Each field is a boundary line, a Content-Disposition header, a blank line and the value;
        // the next boundary's leading CRLF ends the value.
        foreach (string key in nameValueCollection.Keys)
        {
            stream.Write(boundarybytes, 0, boundarybytes.Length);
            string formitem = string.Format(formdataTemplate, key, nameValueCollection[key]);
            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
            stream.Write(formitembytes, 0, formitembytes.Length);
        }
        // For one field a=1 the body reads: CRLF--B CRLF, the header for a, blank line, 1, CRLF--B
        // CRLF, the file header with name, filename and Content-Type, blank line, the bytes, then
        // CRLF--B-- CRLF to close.
        stream.Write(boundarybytes, 0, boundarybytes.Length);

        string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
        string header = string.Format(headerTemplate, paramName, filename, contentType);
        byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
        stream.Write(headerbytes, 0, headerbytes.Length);
        stream.Write(bs, 0, bs.Length);
        byte[] boundarys = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
        stream.Write(boundarys, 0, boundarys.Length);

        // Closing the stream completes the body before GetResponse is called.
        stream.Close();

        WebResponse response = null;
        try
        {
            response = webrequest.GetResponse();
            Stream s = response.GetResponseStream();
            StreamReader sr = new StreamReader(s);

            result = sr.ReadToEnd();
            Debugger.Log("HttpUploadFile  end  ! result:" + result);
        }
        catch (System.Exception ex)
        {
            // Closing here and setting null stops the finally block from closing the same response
            // again.
            if (response != null)
            {
                response.Close();
                response = null;
            }
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
            webrequest = null;
        }
        return result;
    }

    public void GetBase64LoadAB(string base64Str)
    {
        // Uses the same Start, pieces, End order on the shared buffer as GetBase64, but End loads
        // the bytes as an AssetBundle and instantiates each asset in it; every error is caught and
        // logged.
        try
        {
            if (base64Str == "Start")
            {
                stringBuilder.Clear();
            }
            else if (base64Str == "End")
            {
                var imageBytes = Convert.FromBase64String(stringBuilder.ToString());
                Debugger.Log("GetBase64LoadAB" + imageBytes.Length);

                Debugger.Log("GetBase64LoadAB  LoadFromMemory start ！leng:" + imageBytes.Length);
                // LoadFromMemory returns null on bytes it cannot load, and End then does nothing
                // more.
                var assetBundle = AssetBundle.LoadFromMemory(imageBytes);
                Debugger.Log("GetBase64LoadAB  LoadFromMemory end ！");

                if (assetBundle != null)
                {
                    string assetName = "";

                    for (int i = 0; i < assetBundle.GetAllAssetNames().Length; i++)
                    {
                        Debugger.Log("GetBase64LoadAB AssetBundle  LoadFromFile foreach " + i.ToString());

                        assetName = assetBundle.GetAllAssetNames()[i];// 这里可以获得所有的assetsName

                        Debugger.Log("GetBase64LoadAB AssetBundle  LoadFromFile foreach ! name :" + assetName);


                        // Each asset name is loaded as a GameObject; a name that is not one gives
                        // null, Instantiate throws, and the outer catch ends the loop.
                        GameObject obj = GameObject.Instantiate(assetBundle.LoadAsset<GameObject>(assetName));
                        ResetShader(obj);
                        // A Material stored under the same name, if found, replaces the material
                        // of the first Renderer in the clone.
                        Material mat = assetBundle.LoadAsset<Material>(assetName);

                        if (mat != null)
                        {
                            obj.GetComponentsInChildren<Renderer>()[0].material = mat;
                        }
                    }
                }
            }
            else
            {
                stringBuilder.Append(base64Str);
            }
        }
        catch (Exception e)
        {
            Debugger.Log("GetBase64LoadAB error! error:" + e.ToString());
        }
    }

    public void ResetShader(UnityEngine.Object obj)
    {
        // Gathers the material itself, or the shared materials of each Renderer under a
        // GameObject, and gives each the shader that Shader.Find returns for its shader's name;
        // when no shader is found, the material keeps its own. Shared materials are changed in
        // place, so every object using them sees the change.
        List<Material> mats = new List<Material>();

        mats.Clear();
        if (obj is Material)
        {
            Material mat = obj as Material;
            mats.Add(mat);
            Debugger.Log("Material ！Material:" + mat.name);
        }
        else if (obj is GameObject)
        {
            // Renderers on inactive children are left out, as GetComponentsInChildren skips them
            // by default.
            Renderer[] renders = (obj as GameObject).GetComponentsInChildren<Renderer>();
            if (renders != null)
            {
                foreach (var render in renders)
                {
                    foreach (var m in render.sharedMaterials)
                    {
                        mats.Add(m);
                        Debugger.Log("Material ！Material:" + m.name);
                    }
                }
            }
        }

        for (int i = 0; i < mats.Count; i++)
        {
            Material mat = mats[i];
            if (null == mat) continue;
            string shaderName = mat.shader.name;
            Debugger.Log("shader ！shaderName:" + shaderName);
            Shader shader = Shader.Find(shaderName);
            if (shader != null)
            {
                mat.shader = shader;
            }
        }
    }
}
