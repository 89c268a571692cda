/*
 * Lets a user pick a file in the native Windows open dialog and loads it as a Unity AssetBundle,
 * instantiating the prefabs inside. A button click runs OnClick, then ClickSelectFile, then
 * loadFolder, which shows the dialog and starts the loadAbByPath coroutine with the chosen path.
 * loadABFile does the same from bytes read synchronously and also passes each instance through
 * ResetShader, which rebinds materials to shaders found by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class LoadAB : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake runs, because Awake reads its gameObject to attach the click
    /// handler.
    /// </summary>
    public Button button;


    void OnClick(GameObject obj)
    {
        ClickSelectFile();
    }

    public void ClickSelectFile()
    {
        loadFolder();
    }



    /// <summary>
    /// 加载本地文件
    /// </summary>
    private void loadFolder()
    {
        Debugger.Log(" loadFolder !");
        try
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);

            // The dialog writes the chosen path into this 256-character buffer, and maxFile tells
            // it that capacity; a longer path does not fit and the dialog reports failure instead.
            ofn.file = (new string(new char[256])); // 缓冲区  
            ofn.maxFile = ofn.file.Length; // 最大文件大小

            ofn.fileTitle = (new string(new char[64])); // 标题  
            ofn.maxFileTitle = ofn.fileTitle.Length; // 标题最大大小  

            string path = Application.streamingAssetsPath;  // 初始目录  
            // Unity reports the folder with forward slashes; the dialog is given the backslash
            // form used by Windows.
            path = path.Replace('/', '\\');
            ofn.initialDir = path;

            ofn.title = "Open Project";
            ofn.defExt = "JPG";//显示文件的类型  
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;//OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST| OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR  

            // False when the user cancels or the dialog fails, so nothing is loaded.
            if (WindowDll.GetOpenFileName(ofn))
            {
                Debugger.Log("Selected file with full path: " + ofn.file);
                StartCoroutine(loadAbByPath(ofn.file));
            }
        }
        catch (Exception e)
        {
            // Exceptions from building the request or showing the dialog are only logged, not
            // rethrown.
            Debugger.Log(" get image error ! error:" + e.ToString());
        }

    }





    /// <summary>
    /// 重新加载Assets
    /// </summary>
    public IEnumerator ReloadAssets(string outPath, string assetName)
    {
        // Loads the bundle synchronously, yields one frame, then instantiates the asset under the
        // first name GetAllAssetNames returns, so the bundle must hold at least one GameObject.
        Debugger.Log("ReloadAssets start ! path:" + outPath);

        AssetBundle ab = AssetBundle.LoadFromFile(outPath);
        yield return ab;
        Instantiate(ab.LoadAsset<GameObject>(ab.GetAllAssetNames()[0]));
    }


    /// <summary>
    /// Opens the bundle asynchronously and instantiates each asset that loads as a GameObject;
    /// assets of other types fail that load and are skipped.
    /// </summary>
    IEnumerator loadAbByPath(string path)
    {
        Debugger.Log("AssetBundle  LoadFromFile start ! path:" + path);
        AssetBundleCreateRequest request = UnityEngine.AssetBundle.LoadFromFileAsync(path);
        yield return request;
        Debugger.Log("AssetBundle  LoadFromFile end !");
        var bundle = request.assetBundle;
        // A null bundle means the file could not be opened as an AssetBundle, so the coroutine
        // ends without instantiating anything.
        if (bundle == null)
            yield break;

        string assetName = "";
        for (int j = 0; j < bundle.GetAllAssetNames().Length; j++)
        {
            Debugger.Log("AssetBundle  LoadFromFile foreach " + j);
            assetName = bundle.GetAllAssetNames()[j];
            Debugger.Log("AssetBundle  LoadFromFile foreach ! name :" + assetName);
            GameObject prefab = bundle.LoadAsset<GameObject>(assetName);
            if (prefab == null)
                continue;
            GameObject cube = Instantiate(prefab);
            // Applied to the first renderer only when the same asset name also loads as a
            // Material; otherwise the instance keeps the materials it was built with.
            Material mtr = bundle.LoadAsset<Material>(assetName);
            Renderer[] renderers = cube.GetComponentsInChildren<Renderer>();
            if (mtr != null && renderers.Length > 0)
                renderers[0].material = mtr;
        }
        // Releases the bundle but keeps already loaded assets, so the instances made above stay
        // intact.
        bundle.Unload(false);
    }




    /// <summary>
    /// Reads the whole file into memory, opens it with LoadFromMemory and, for each asset name,
    /// instantiates it, rebinds its shaders through ResetShader and assigns the same-named Material
    /// to the first renderer. Any exception, including a missing file, is caught and logged.
    /// </summary>
    void loadABFile(string path)
    {
        Debugger.Log("AssetBundle  LoadFromFile start ! path:" + path);



        try
        {
            Debugger.Log("InstantiateImage  FileStream start ！ url：" + path);
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, (int)file.Length);
            file.Close();
            Debugger.Log("InstantiateImage  FileStream end ！");
            Debugger.Log("InstantiateImage  LoadFromMemory start ！leng:" + bytes.Length);
            AssetBundle ImageAssetBundle = AssetBundle.LoadFromMemory(bytes);
            Debugger.Log("InstantiateImage  LoadFromMemory end ！");
            if (ImageAssetBundle != null)
            {
                string assetName = "";
                for (int j = 0; j < ImageAssetBundle.GetAllAssetNames().Length; j++)
                {
                    Debugger.Log("AssetBundle  LoadFromFile foreach " + j);
                    assetName = ImageAssetBundle.GetAllAssetNames()[j];
                    Debugger.Log("AssetBundle  LoadFromFile foreach ! name :" + assetName);
                    GameObject cube = Instantiate(ImageAssetBundle.LoadAsset<GameObject>(assetName));
                    ResetShader(cube);

                    Material mtr = ImageAssetBundle.LoadAsset<Material>(assetName);


                    cube.GetComponentsInChildren<Renderer>()[0].material = mtr;
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("loadABFile  error! error:" + e.ToString());
        }
    }



    /// <summary>
    /// Collects the materials of a Material, or of every Renderer under a GameObject including
    /// children, then gives each the shader Shader.Find returns for the same name. Any other object
    /// type leaves the list empty and changes nothing.
    /// </summary>
    public void ResetShader(UnityEngine.Object obj)
    {
        List<Material> m_ListMaterial = new List<Material>();
        m_ListMaterial.Clear();

        if (obj is Material)
        {//材质球
            Material material = obj as Material;
            m_ListMaterial.Add(material);
            Debugger.Log("Material ！Material:" + material.name);
        }

        else if (obj is GameObject)
        {//预设
            Renderer[] renderers = (obj as GameObject).GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (var renderer in renderers)
                {
                    foreach (var material in renderer.sharedMaterials)
                    {
                        m_ListMaterial.Add(material);
                        Debugger.Log("Material ！Material:" + material.name);
                    }
                }
            }
        }

        for (int i = 0; i < m_ListMaterial.Count; i++)
        {
            Material material = m_ListMaterial[i];
            // Renderers can have empty material slots; these are skipped.
            if (null == material)
                continue;
            string shaderName = material.shader.name;
            Debugger.Log("shader ！shaderName:" + shaderName);
            Shader shader = Shader.Find(shaderName);
            // When no shader of that name is found, the material keeps its current one.
            if (shader != null)
                material.shader = shader;
        }
    }


    private string GetTimeStamp()
    {
        // Milliseconds since the Unix epoch in UTC as a decimal string; 90.5 seconds after the
        // epoch gives "90500".
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
    }

    public static void clickSelectFileLoadABbtn()
    {
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        // Assigned rather than added, so it replaces any onClick handler already on that listener.
        UGUIEventListener.Get(button.gameObject).onClick = OnClick;
    }
}
