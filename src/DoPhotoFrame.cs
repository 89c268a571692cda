/*
 * Controls one picture frame object, m_cube. loadFolder opens the Windows file dialog, LoadByIo
 * puts the chosen picture on the frame and sizes it to the picture's aspect ratio, and
 * SaveAndUpPhotoFrame uploads the file path with the frame's world position, local rotation and
 * local scale. The steps pass data through ImageConstants: LoadByIo stores the path in imageUrl,
 * and the upload reads it together with lng and lat. CompressTexture and ScaleTexture write a
 * downsized JPEG copy whose longer side is at most 1200 pixels.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Collections.Specialized;
using Mapbox.Json;
using UnityEngine.Networking;

public class DoPhotoFrame : MonoBehaviour
{
    /// <summary>
    /// Every loading and saving step reads or changes this frame, so it must be assigned in the
    /// scene.
    /// </summary>
    public GameObject m_cube;


    private float speed = 9.0f;  //旋转速度
    public float speedx = 9.0f;  //旋转速度
    private bool isUpdate = true;
    private bool isLoadImage = true;
    void OnClick(GameObject obj)
    {
    }

    private GameObject m_selectCube;
    // Update is called once per frame
    void Update()
    {
    }



    /// <summary>
    /// Builds the same transform strings as SaveAndUpPhotoFrame and joins user, session,
    /// coordinates, position, rotation and outdoor with '|' into a local value.
    /// </summary>
    private void InstantiateWebglPhotoFrame()
    {
        string userId = GameStart.CurrentUserId;
        string sessionId = GameStart.SessionId;
        string lng = ImageConstants.lng;
        string lat = ImageConstants.lat;
        string outdoor = "false";
        string position = "(" + m_cube.gameObject.transform.position.x + " ," +
                                    m_cube.gameObject.transform.position.y + " ," +
                                    m_cube.gameObject.transform.position.z + ")";
        string rotation = "(" + m_cube.gameObject.transform.localEulerAngles.x + " ," +
                                    m_cube.gameObject.transform.localEulerAngles.y + " ," +
                                    m_cube.gameObject.transform.localEulerAngles.z + ")";
        string scale = "(" + m_cube.transform.localScale.x + " ," +
                                m_cube.transform.localScale.y + " ," +
                                m_cube.transform.localScale.z + ")";
        string value = userId + "|" + sessionId + "|" + lng + "|" + lat + "|" + position + "|" + rotation + "|" + outdoor;
    }




    /// <summary>
    /// Unlike DPFunction's version, this saves right after the dialog whether or not a file was
    /// picked, so a cancel uploads whatever ImageConstants.imageUrl already holds.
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
            SaveAndUpPhotoFrame();
        }
        catch (Exception e)
        {
            Debugger.Log(" get image error ! error:" + e);
        }
    }
    /// <summary>
    /// Uploads the path in ImageConstants.imageUrl through WebServiceApplication.UploadImage with
    /// no id field. Transform values are read live from m_cube and formatted as "(x ,y ,z)" in the
    /// current culture. Position is in world space, while rotation and scale are local.
    /// </summary>
    private void SaveAndUpPhotoFrame()
    {


        Debugger.Log("SaveAndUpPhotoFrame  start  !");
        try
        {
            string imageUrl = ImageConstants.imageUrl;
            Debugger.Log("imageUrl ：" + imageUrl);

            Debugger.Log(".position：" + m_cube.gameObject.transform.position);
            Debugger.Log("transform.eulerAngles：" + m_cube.gameObject.transform.localEulerAngles);
            Debugger.Log(".localScale：(" + m_cube.transform.localScale.x + " ," +
                                         m_cube.transform.localScale.y + " ," +
                                         m_cube.transform.localScale.z + ")");
            string position = "(" + m_cube.gameObject.transform.position.x + " ," +
                                    m_cube.gameObject.transform.position.y + " ," +
                                    m_cube.gameObject.transform.position.z + ")";
            string rotation = "(" + m_cube.gameObject.transform.localEulerAngles.x + " ," +
                                    m_cube.gameObject.transform.localEulerAngles.y + " ," +
                                    m_cube.gameObject.transform.localEulerAngles.z + ")";
            string scale = "(" + m_cube.transform.localScale.x + " ," +
                                m_cube.transform.localScale.y + " ," +
                                m_cube.transform.localScale.z + ")";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            nvc.Add("lng", ImageConstants.lng);
            nvc.Add("lat", ImageConstants.lat);
            nvc.Add("position", position);
            nvc.Add("rotation", rotation);
            nvc.Add("scale", scale);
            nvc.Add("outdoor", "false");

            Debugger.Log("userId:" + GameStart.CurrentUserId);
            Debugger.Log("lng:" + ImageConstants.lng);
            Debugger.Log("lat:" + ImageConstants.lat);
            Debugger.Log("position:" + position);
            Debugger.Log("position:" + position);
            Debugger.Log("scale:" + scale);
            WebServiceApplication webServiceApplication = new WebServiceApplication();
            webServiceApplication.UploadImage(imageUrl, nvc);

        }
        catch (Exception e)
        {
            Debugger.Log("SaveAndUpPhotoFrame  error ! error:" + e);
        }
        Debugger.Log("SaveAndUpPhotoFrame  end !");
    }

    /// <summary>
    /// Returns the path of a JPEG copy whose longer side is at most 1200 pixels, or an empty string
    /// for null or empty input. For 3000×2000 the scale is 1200/3000 = 0.4, giving 1200×800;
    /// smaller images keep scale 1 but are still re-encoded. The path swaps ".png" for "_min.jpg",
    /// so for any other path the JPEG is written over the source file.
    /// </summary>
    private string CompressTexture(string imagePath)
    {

        if (string.IsNullOrEmpty(imagePath))
        {
            return "";
        }
        byte[] bytes = File.ReadAllBytes(imagePath);
        // LoadImage replaces the initial screen size with the decoded image's size.
        Texture2D sourTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);

        sourTex.LoadImage(bytes);
        float maxSize = Mathf.Max(sourTex.width, sourTex.height);
        float scale = 1200 / maxSize;
        if (scale > 1)
        {
            scale = 1;
        }
        var tarTex = ScaleTexture(sourTex, (int)(sourTex.width * scale), (int)(sourTex.height * scale));
        byte[] tarBytes = tarTex.EncodeToJPG();
        string diskPath = imagePath.Replace(".png", "_min.jpg");
        File.WriteAllBytes(diskPath, tarBytes);
        // Both textures are destroyed after the bytes are written, so the call keeps neither
        // alive.
        UnityEngine.Object.Destroy(sourTex);
        UnityEngine.Object.Destroy(tarTex);
        return diskPath;
    }

    /// <summary>
    /// Resamples source to targetWidth × targetHeight by bilinear sampling at normalized
    /// coordinates. GetPixels returns rows of targetWidth pixels, so index px is column px %
    /// targetWidth and row px / targetWidth. incX reduces to 1/targetWidth, so with width 4, px 5
    /// samples u = 0.25 on row 1.
    /// </summary>
    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {

        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);

        // On the fresh texture this only sizes the array to targetWidth × targetHeight; every
        // entry is overwritten below.
        Color[] rpixels = result.GetPixels(0);

        float incX = (1.0f / source.width) * ((float)source.width / targetWidth);

        float incY = (1.0f / source.height) * ((float)source.height / targetHeight);

        for (int px = 0; px < rpixels.Length; px++)
        {

            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * (UnityEngine.Mathf.Floor(px / targetWidth)));

        }

        result.SetPixels(rpixels, 0);

        // Apply uploads the pixels and, by default, rebuilds the mipmaps the texture was created
        // with.
        result.Apply();

        return result;

    }

    /// <summary>
    /// Same power-of-ten helper as DPFunction.getMaxDate: 4 gives 1000.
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
    /// Uses the same sizing as DPFunction.LoadByIo but applies it to m_cube directly; a 1080×1920
    /// portrait gives scale (0.01, 1, 0.56). Any failure is swallowed, and imageUrl keeps its
    /// previous value.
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
            Debugger.Log("-----------------------------------------------------------------maxWidth=" + maxWidth + "    maxheight=" + maxheight);
            // y takes the height ratio and z the width ratio, with x fixed at 0.01.
            m_cube.transform.localScale = new Vector3(0.01f, (float)maxheight, (float)maxWidth);
            m_cube.gameObject.GetComponent<MeshRenderer>().material.mainTexture = _2DTexture;

            // Stored only after the texture is applied, so the save that follows the dialog
            // uploads this path.
            ImageConstants.imageUrl = url;

        }
        catch
        {

        }
    }

    private void OpenFile()
    {
    }

    private void Awake()
    {
    }

    private void Start()
    {
    }

   
}
