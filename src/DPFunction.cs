/*
 * Drives a menu for a picture frame already placed in the scene: the chosen option replaces the
 * frame's picture from a local file, saves its transform and picture to the web service, deletes
 * it there or steps its size. The methods share state through the static ImageConstants fields:
 * fullName names the object GameObject.Find looks up, the image-prefixed fields describe the
 * server record, and imageUrl holds a locally picked path. Picking a file first matters, because a
 * non-empty imageUrl makes a save upload the file while an empty one posts JSON metadata only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using Newtonsoft.Json;
using Mapbox.Json.Linq;
using System.Net.Http;
using System.Text;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

public class DPFunction : MonoBehaviour
{
    public Dropdown dropdown;
    public GameObject imageGo;

    /// <summary>
    /// Reassigned from GameObject.Find before every use, so it carries nothing between actions.
    /// </summary>
    private GameObject m_selectCube;

    void Start()
    {
        // Invoke finds the method by name, so renaming HideDropdown without changing this string
        // silently stops the hide.
        Invoke("HideDropdown", 0.5f);
    }

    void HideDropdown()
    {
        dropdown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Options 0 and 5 only log, 1 replaces the picture, 2 saves, 3 deletes and 4 steps the size.
    /// While the local player's state is Fly nothing runs, and the menu stays open with its value
    /// kept.
    /// </summary>
    public void EventListening()
    {
        if (PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
        {
            return;
        }
        switch (dropdown.value)
        {
            case 0:
                Debugger.Log("Edit Image:" + dropdown.value);
                break;
            case 1:
                Debugger.Log("Update Image:" + dropdown.value);
                UpdateImage();
                break;
            case 2:
                Debugger.Log("Save Image:" + dropdown.value);
                SaveImage();
                break;
            case 3:
                Debugger.Log("Delete Image:" + dropdown.value);
                DeleteImage();
                break;
            case 4:
                Debugger.Log("Change Image size:" + dropdown.value);
                ChangeImageSize();
                break;
            case 5:
                Debugger.Log("close:" + dropdown.value);
                break;
            default:
                Debugger.Log(dropdown.value);
                break;
        }
        dropdown.gameObject.SetActive(false);//选择完直接关闭
        LocalData.currSelectAddImgFrame = null;
        // Resetting to the log-only option 0 means that picking the same action next time still
        // changes the value and fires the dropdown's change event.
        dropdown.value = 0;
    }
    /// <summary>
    /// Steps the y and z scale with doImageSize and applies it with x fixed at 0.01. It then stores
    /// "(0.01,y,z)" in ImageConstants.imagelocalScale and only after that saves, so the upload
    /// carries the new scale.
    /// </summary>
    private void ChangeImageSize()
    {
        try
        {
            string imagelocalScale = ImageConstants.imagelocalScale;
            imagelocalScale = imagelocalScale.Replace("(", "");
            imagelocalScale = imagelocalScale.Replace(")", "");
            Debugger.Log("localScale:" + imagelocalScale);
            // With the parentheses removed, parts 1 and 2 are y and z, e.g. "(0.01,1,1)" gives "1"
            // and "1". Fewer than three parts throw, and the catch only logs.
            string[] locals = imagelocalScale.Split(',');
            string scale_y = locals[1].Trim();
            string scale_z = locals[2].Trim();

            string scaleZY = doImageSize(scale_y, scale_z);
            string imageSite_y = scaleZY.Split('|')[0];
            // An empty result from doImageSize has no second part, so this throws and the catch
            // ends the change before the object or saved data is touched.
            string imageSite_z = scaleZY.Split('|')[1];
            Debugger.Log("scaleZY:" + scaleZY);
            Debugger.Log("fullName:" + ImageConstants.fullName);
            m_selectCube = GameObject.Find(ImageConstants.fullName);
            string local = "(0.01," + float.Parse(imageSite_y) + "," + float.Parse(imageSite_z) + ")";
            Debugger.Log("localScale:" + local);
            m_selectCube = GameObject.Find(ImageConstants.fullName);
            // A missing object makes Find return null, and this throws before imagelocalScale is
            // updated or anything is saved.
            m_selectCube.transform.localScale = new Vector3(0.01f, float.Parse(imageSite_y), float.Parse(imageSite_z));
            ImageConstants.imagelocalScale = local;

            SaveImage();
        }
        catch (Exception e)
        {
            Debugger.Log("ChangeImageSize error ! error:" + e);
        }
    }

    /// <summary>
    /// Returns the next size step as "y|z". The first value found on either axis, in the order 1,
    /// 4, 3, 2, picks the factor: 1 doubles, 4 quarters, 3 multiplies by 4/3 and 2 by 3/2. A square
    /// frame therefore cycles 1 → 2 → 3 → 4 → 1, and y "1", z "0.56" gives "2|1.12". Matching is
    /// exact text, so "1.0" or "1.5" match nothing and the result is empty.
    /// </summary>
    private string doImageSize(string scale_y, string scale_z)
    {
        Debugger.Log("doImageSize ! scale_y:" + scale_y + " scale_z:" + scale_z);
        bool isScale = true;
        string imageSite = "";
        try
        {
            if (scale_y.Equals("1") || scale_z.Equals("1"))
            {
                if (isScale)
                {
                    //放大
                    Debugger.Log("scale_y:" + scale_y);
                    float spaceY = (float.Parse(scale_y)) * 2;
                    Debugger.Log("scale_z:" + scale_z);
                    float spaceZ = (float.Parse(scale_z)) * 2;
                    imageSite = spaceY + "|" + spaceZ;
                    Debugger.Log("imageSite:" + imageSite);
                }
            }
            else if (scale_y.Equals("4") || scale_z.Equals("4"))
            {
                if (isScale)
                {
                    //缩小
                    float spaceY = (float.Parse(scale_y)) / 4;
                    float spaceZ = (float.Parse(scale_z)) / 4;
                    imageSite = spaceY + "|" + spaceZ;
                    Debugger.Log("imageSite:" + imageSite);
                }
            }
            else if (scale_y.Equals("3") || scale_z.Equals("3"))
            {
                //3米=>4米
                if (isScale)
                {
                    float spaceY = ((float.Parse(scale_y)) / 3 * 4);
                    float spaceZ = ((float.Parse(scale_z)) / 3 * 4);
                    imageSite = spaceY + "|" + spaceZ;
                    Debugger.Log("imageSite:" + imageSite);
                }
                if (!isScale)
                {
                    float spaceY = ((float.Parse(scale_y)) / 3);
                    float spaceZ = ((float.Parse(scale_z)) / 3);
                    imageSite = spaceY + "|" + spaceZ;
                    Debugger.Log("imageSite:" + imageSite);
                }
            }
            else if (scale_y.Equals("2") || scale_z.Equals("2"))
            {
                //2米=>3米
                if (isScale)
                {
                    float spaceY = ((float.Parse(scale_y)) / 2 * 3);
                    float spaceZ = ((float.Parse(scale_z)) / 2 * 3);
                    imageSite = spaceY + "|" + spaceZ;
                    Debugger.Log("imageSite:" + imageSite);
                }
                //2米=>1米
                if (!isScale)
                {
                    float spaceX = ((float.Parse(scale_y)) / 2);
                    float spaceY = ((float.Parse(scale_z)) / 2);
                    imageSite = spaceX + "|" + spaceY;
                    Debugger.Log("imageSite:" + imageSite);
                }
            }
        }
        catch (Exception e)
        {
            // A non-numeric scale is only logged, and an empty string is returned.
            Debugger.Log("doImageSize error! error:" + e);
        }
        Debugger.Log("doImageSize ! imageSite:" + imageSite);
        return imageSite; ;
    }

    /// <summary>
    /// Requests deletion of the selected record by GET with id, sessionId and userId in the query.
    /// The values are appended as-is, so they must already be URL-safe. The coroutine handles the
    /// response later, after the log below has run.
    /// </summary>
    public void DeleteImage()
    {
        string jsonParam = "id=" + ImageConstants.imageId + "&sessionId=" + GameStart.SessionId+ "&userId="+ ImageConstants.imageUserId;
        string requestUrl = ImageConstants.serviceUrl + "/api/v1/upload/image/delete" + "?" + jsonParam;
        StartCoroutine(IeGetRequestDeleteImage(requestUrl, ParseWebResultDeleteImage));
        Debugger.Log("DPFunction DeleteImage   !id:" + ImageConstants.imageId);
    }

    /// <summary>
    /// Passes the raw response text to callback before checking the result, so the callback also
    /// sees error bodies. On success it parses the body again and, on status "200", hides the frame
    /// and clears the id. A body without status throws here and ends the coroutine.
    /// </summary>
    private IEnumerator IeGetRequestDeleteImage(string url, System.Action<string> callback)
    {
        Debugger.Log("DPFunction IeGetRequestDeleteImage  !");
        using (UnityWebRequest request = new UnityWebRequest(url, "GET"))
        {
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");

            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            callback(request.downloadHandler.text);
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
            }
            else
            {
                string dataValue = request.downloadHandler.text;
                Debugger.Log("DPFunction SaveAndUpPhotoFrame dataValue:" + dataValue);
                if (dataValue != null)
                {
                    JObject o = JObject.Parse(dataValue);
                    if (o != null && o["status"].ToString().Equals("200"))
                    {
                        
                        Debugger.Log("---------------------------------------------------------------ImageConstants.fullName:" + ImageConstants.fullName);
                        m_selectCube = GameObject.Find(ImageConstants.fullName);
                        if(m_selectCube != null)
                        {
                            m_selectCube.SetActive(false);
                        }
                        // Clearing the id keeps the deleted record's id out of the next save or
                        // delete request.
                        ImageConstants.imageId = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the frame when status is "200". The message field is read first, so a body without it,
    /// or any non-JSON body, throws and is silently caught. The hide is then left to the
    /// coroutine's own check.
    /// </summary>
    private void ParseWebResultDeleteImage(string resultText)
    {
        try
        {
            string result = resultText;
            Debugger.Log("checkImage result !result:" + result);
            JObject o = JObject.Parse(result);
            if (o != null)
            {
                string status = o["status"].ToString();
                string message = o["message"].ToString();
                if (status.Equals("200"))
                {
                    Debugger.Log("---------------------------------------------------------------ImageConstants.fullName:" + ImageConstants.fullName);
                    m_selectCube = GameObject.Find(ImageConstants.fullName);
                    m_selectCube.SetActive(false);
                }
            }
        }
        catch
        {

        }
    }
    /// <summary>
    /// Delegates to SaveAndUpPhotoFrame, which chooses between a file upload and a JSON post.
    /// </summary>
    private void SaveImage()
    {
        SaveAndUpPhotoFrame();
    }
    /// <summary>
    /// Only applies the picked picture locally; it reaches the server on a later save.
    /// </summary>
    private void UpdateImage()
    {
        loadFolder();
    }
    /// <summary>
    /// Builds the record with empty transform fields and only sets the isUpdateImage flag; value
    /// itself is not used.
    /// </summary>
    private void InstantiateWebglPhotoFrame()
    {
        string userId = GameStart.CurrentUserId;
        string sessionId = GameStart.SessionId;
        string lng = ImageConstants.lng;
        string lat = ImageConstants.lat;
        string outdoor = "false";
        string position = "";
        string rotation = "";
        string scale = "";
        string value = userId + "|" + sessionId + "|" + lng + "|" + lat + "|" + position + "|" + rotation + "|" + outdoor;

        ImageConstants.isUpdateImage = true;
    }
    /// <summary>
    /// Opens the Windows open-file dialog through WindowDll.GetOpenFileName and hands the chosen
    /// path to LoadByIo; on cancel nothing changes. The file and title buffers are preallocated and
    /// their lengths passed as limits, since the dialog writes into them. The filter separates
    /// description from pattern with a null character, as the Win32 format requires.
    /// </summary>
    private void loadFolder()
    {
        Debugger.Log(" loadFolder !");
        try
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            string temppath = ConstDef.DownloadTempFilePath;
            temppath = temppath.Replace('/', '\\');
            ofn.initialDir = temppath;//默认路径  windows下的文件路径必须带上“\\”，不可为单个“\”
            ofn.title = "Open Project";
            ofn.defExt = "JPG";//显示文件的类型
            //注意 一下项目不一定要全选 但是0x00000008项不要缺少
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST| OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR
            if (WindowDll.GetOpenFileName(ofn))
            {
                Debugger.Log("Selected file with full path: " + ofn.file);//输出文件路径
                LoadByIo(ofn.file);
            }
        }
        catch (Exception e)
        {
            Debugger.Log(" get image error ! error:" + e);
        }
    }
    /// <summary>
    /// For whole-number input, returns 10 to the power maxLengths − 1, or 1 when maxLengths is 1 or
    /// less. LoadByIo passes ceil(log10) of the longer side, e.g. 1920 → 4 → 1000.
    /// </summary>
    private double getMaxDate(double maxLengths)
    {
        double date = 1;
        for (int i = 0; i < maxLengths - 1; i++)
        {
            date = date * 10;
        }
        Debugger.Log(" date:" + date);

        return date;
    }
    /// <summary>
    /// Decodes the file into a new texture, puts it on the object named by ImageConstants.fullName
    /// and sizes it to the picture's aspect ratio. The longer side becomes 1 and the shorter one
    /// the ratio rounded to two decimals. For 1920×1080 both sides are divided by 1000 to 1.92 and
    /// 1.08, giving height round(1.08/1.92) = 0.56 and width 1; the shared divisor cancels in the
    /// ratio.
    /// </summary>
    private void LoadByIo(string url)
    {
        try
        {
            FileStream fs = new FileStream(url, FileMode.Open, FileAccess.Read);

            byte[] bytes = new byte[fs.Length];

            fs.Read(bytes, 0, (int)fs.Length);

            fs.Close();


            Texture2D _2DTexture = new Texture2D(0, 0);


            _2DTexture.LoadImage(bytes);
            Debugger.Log("width=" + _2DTexture.width + "    height=" + _2DTexture.height);

            double maxWidth = 0;
            double maxheight = 0;
            if (_2DTexture.width > _2DTexture.height)
            {
                maxWidth = _2DTexture.width / getMaxDate(Math.Ceiling(Math.Log10((_2DTexture.width))));
                maxheight = _2DTexture.height / getMaxDate(Math.Ceiling(Math.Log10((_2DTexture.width))));
                maxheight = Math.Round(maxheight / maxWidth, 2, MidpointRounding.AwayFromZero);
                maxWidth = 1;
            }
            else if (_2DTexture.width < _2DTexture.height)
            {
                maxWidth = _2DTexture.width / getMaxDate(Math.Ceiling(Math.Log10((_2DTexture.height))));
                maxheight = _2DTexture.height / getMaxDate(Math.Ceiling(Math.Log10((_2DTexture.height))));
                maxWidth = Math.Round(maxWidth / maxheight, 2, MidpointRounding.AwayFromZero);
                maxheight = 1;
            }
            else
            {
                maxWidth = 1;
                maxheight = 1;
            }
            Debugger.Log("---------------------------------------------------------------ImageConstants.fullName:" + ImageConstants.fullName);
            m_selectCube = GameObject.Find(ImageConstants.fullName);
            Debugger.Log("-----------------------------------------------------------------maxWidth=" + maxWidth + "    maxheight=" + maxheight);
            // y takes the height ratio and z the width ratio.
            m_selectCube.transform.localScale = new Vector3(0.01f, (float)maxheight, (float)maxWidth);
            Debugger.Log("---------------------------------------------------------------url:" + url);
            m_selectCube.gameObject.GetComponent<MeshRenderer>().material.mainTexture = _2DTexture;
            Debugger.Log("---------------------------------------------------------------ImageConstants.imageUrl:" + url);

            // Set only after the texture is applied, so any failure above, silently caught, leaves
            // the previous path and keeps the save on its previous branch.
            ImageConstants.imageUrl = url;

        }
        catch
        {

        }
    }
    /// <summary>
    /// With a picked file in ImageConstants.imageUrl, sends that file plus id, user, session,
    /// coordinates and transform text through WebServiceApplication.UploadImage; otherwise falls
    /// back to the JSON post. Transform values are the strings held in ImageConstants, not read
    /// from the scene object.
    /// </summary>
    private void SaveAndUpPhotoFrame()
    {
        Debugger.Log("SaveAndUpPhotoFrame  start  !");
        try
        {
            string imageUrl = " ";
            if (!string.IsNullOrEmpty(ImageConstants.imageUrl))
            {
                imageUrl = ImageConstants.imageUrl;
                string position = ImageConstants.imageposition;
                string rotation = ImageConstants.imagerotation;
                string scale = ImageConstants.imagelocalScale;
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("id", ImageConstants.imageId);
                nvc.Add("userId", GameStart.CurrentUserId);
                nvc.Add("sessionId", GameStart.SessionId);
                nvc.Add("lng", ImageConstants.imagelng);
                nvc.Add("lat", ImageConstants.imagelat);
                nvc.Add("position", position);
                nvc.Add("rotation", rotation);
                nvc.Add("scale", scale);
                nvc.Add("outdoor", "false");

                Debugger.Log("id:" + ImageConstants.imageId);
                Debugger.Log("userId:" + GameStart.CurrentUserId);
                Debugger.Log("lng:" + ImageConstants.imagelng);
                Debugger.Log("lat:" + ImageConstants.imagelat);
                Debugger.Log("position:" + position);
                Debugger.Log("rotation:" + rotation);
                Debugger.Log("scale:" + scale);
                WebServiceApplication webServiceApplication = new WebServiceApplication();
                webServiceApplication.UploadImage(imageUrl, nvc);
            }
            else
            {
                SaveAndUpPhotoFrameForJSON();
            }
        }
        catch (Exception e)
        {
            Debugger.Log("SaveAndUpPhotoFrame  error ! error:" + e);
        }
        Debugger.Log("SaveAndUpPhotoFrame  end !");
    }

    /// <summary>
    /// Posts the record as JSON without image data: imageBase64 and imageName are empty, and the
    /// coordinate fields carry fixed strings. The address is fixed here, not built from
    /// ImageConstants.serviceUrl, so changing serviceUrl does not move this request.
    /// </summary>
    private void SaveAndUpPhotoFrameForJSON()
    {
        try
        {
            string position = ImageConstants.imageposition;
            string rotation = ImageConstants.imagerotation;
            string scale = ImageConstants.imagelocalScale;
            MSImage ms = new MSImage();

            ms.id = ImageConstants.imageId;
            ms.userId = GameStart.CurrentUserId;
            ms.sessionId = GameStart.SessionId;
            ms.lng = ImageConstants.imagelng;
            ms.lat = ImageConstants.imagelat;
            ms.outdoor = "false";
            ms.imageBase64 = "";
            ms.imageName = "";
            ms.worldCoordinates = "worldCoordinates_9006g";
            ms.westSouth = "westNorth_yap5u";
            ms.eastNorth = "eastNorth_xc0tc";
            ms.westNorth = "eastNorth_xc0tc";
            ms.eastNorth = "eastNorth_xc0tc";


            ms.position = position;
            ms.scale = scale;
            ms.rotation = rotation;

            Debugger.Log("id:" + ImageConstants.imageId);
            Debugger.Log("userId:" + GameStart.CurrentUserId);
            Debugger.Log("lng:" + ImageConstants.imagelng);
            Debugger.Log("lat:" + ImageConstants.imagelat);
            Debugger.Log("position:" + position);
            Debugger.Log("rotation:" + rotation);
            Debugger.Log("scale:" + scale);


            string requestUrl = "https://www.geoframes.example/api/v1/upload/image/json";
            // JsonUtility writes only fields it can serialize, so MSImage members must be
            // serializable fields to appear in the body.
            string json = JsonUtility.ToJson(ms);
            Debugger.Log(requestUrl);
            StartCoroutine(I_RequestByJsonBodyPost(requestUrl, json));
            Debugger.Log("HttpUploadFile end ! ");
        }
        catch (Exception e)
        {
            Debugger.Log("HttpUploadFile  errror ! error:" + e);
        }
    }

    /// <summary>
    /// Sends the body as UTF-8 JSON and only logs the response text; the result is not checked, and
    /// nothing is called back.
    /// </summary>
    private IEnumerator I_RequestByJsonBodyPost(string url, string json)
    {
        Debugger.Log("I_RequestByJsonBodyPost start");
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");

        DownloadHandler resultAt = new DownloadHandlerBuffer();
        request.downloadHandler = resultAt;
        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        byte[] bodyRaw = Encoding.UTF8.GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        yield return request.SendWebRequest();
        Debugger.Log(request.downloadHandler.text);
    }
}

/// <summary>
/// Static state shared by DPFunction and DoPhotoFrame. The plain lng and lat are what DoPhotoFrame
/// sends, and the image-prefixed fields are what DPFunction's save and delete send.
/// </summary>
public class ImageConstants
{
    /// <summary>
    /// Empty means no new file was picked, which switches DPFunction's save to the JSON post.
    /// </summary>
    public static string imageUrl = "";
    public static string serviceUrl = "https://www.geoframes.example";
    public static string lng = "";
    public static string lat = "";
    public static string position = "";
    public static string rotation = "";
    public static string localScale = "";
    /// <summary>
    /// Set to null after a confirmed delete.
    /// </summary>
    public static string imageId = "";
    public static string imageUserId = "";
    public static string imageName = "";
    public static string imagelng = "";
    public static string imagelat = "";
    public static string imageposition = "";
    public static string imagerotation = "";
    /// <summary>
    /// Kept as "(x,y,z)" text; ChangeImageSize reads parts 1 and 2 and writes back "(0.01,y,z)".
    /// </summary>
    public static string imagelocalScale = "";

    /// <summary>
    /// Looked up with GameObject.Find, so it should be unique among active objects, because Find
    /// returns the first match.
    /// </summary>
    public static string fullName = "";

    public static bool isUpdateImage = false;

}
