/*
 * Runs one art slot in a space: Awake stores the starting local transform and the "Art" and
 * "ArtRoot" children, and 0.8 s later asks AssetMgr to load the add asset, whose copy is placed
 * under ArtRoot. Trigger callbacks hide the whole slot when an object tagged Art, YoutubeVideo or
 * ArtEBook overlaps it in the player map or editor scenes, and link that object's ObjectCtrl and
 * this slot to each other. DisableAddArt marks the slot deployed and hides its art and add
 * children. OnEnable shows them again only while ArtRoot holds no "ArtPrefab" child.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using MS;
using Newtonsoft.Json;
using UnityEngine;
using Debug = Debugger;

public class ArtCtrl : MonoBehaviour
{
    /// <summary>
    /// Child named "Art", found in Awake. DelayDisableArt hides it and OnEnable shows it again.
    /// </summary>
    public GameObject artObj;
    public GameObject artRootObj;
    /// <summary>
    /// Stays null until the asset load completes, which is why OnEnable checks it for null.
    /// </summary>
    public GameObject addArtObj;
    public string fileID;
    public string artObjID;
    public string artObjName;
    public ArtType artType;
    /// <summary>
    /// Last overlapping object that has an ObjectCtrl, set by the trigger callbacks.
    /// </summary>
    public GameObject touchObjectCtrlObj;
    /// <summary>
    /// If this is set when the load completes, the new add object starts hidden.
    /// </summary>
    public GameObject targetObj;
    public bool IsDeployed = false; //已经部署到其他位置了不产生添加此原位置的图片的Obj工具了
    /// <summary>
    /// Name passed to AssetMgr.LoadAsset. The copy takes the asset's name, so DelayDisableArt's
    /// lookup by "AddArt" only finds it while this keeps the default.
    /// </summary>
    public string artAssetName = "AddArt";

    public Vector3 uIInfoOffsetPos; //UI位置偏移量
    public bool isNeedCreateAddArtObj = true;
    public Vector3 startPos; //初始位置
    public Vector3 startEulerAngles;
    public Vector3 startScale;
    /// <summary>
    /// Multiplies the 0.95 base scale of the add object. For example, 2 gives 1.9 on each axis.
    /// </summary>
    public float artScale = 1;

    void Awake()
    {
        // Captured before anything moves the object, so ResetPos_Euler_Scale can restore it.
        startPos = transform.localPosition;
        startEulerAngles = transform.localEulerAngles;
        startScale = transform.localScale;
        artObj = transform.Find("Art").gameObject;
        artRootObj = transform.Find("ArtRoot").gameObject;
        // Invoke uses the method name as a string, so renaming DelayCreateAddArtObj breaks this
        // call without a compile error.
        Invoke("DelayCreateAddArtObj", 0.8f);
    }

    void OnEnable()
    {
        // With no "ArtPrefab" under ArtRoot, nothing is placed in the slot, so the Art and add
        // objects are shown again.
        if (artRootObj.transform.Find("ArtPrefab") == null)
        {
            if (!artObj.activeSelf)
            {
                artObj.SetActive(true);
            }

            if (addArtObj != null && !addArtObj.activeSelf)
            {
                addArtObj.SetActive(true);
            }
        }
    }

    public void ResetPos_Euler_Scale()
    {
        // Each of the three parts is written only when it differs from the stored start value.
        if (this.transform.localPosition != startPos)
        {
            this.transform.localPosition = startPos;
        }

        if (this.transform.localEulerAngles != startEulerAngles)
        {
            this.transform.localEulerAngles = startEulerAngles;
        }

        if (this.transform.localScale != startScale)
        {
            this.transform.localScale = startScale;
        }
    }

    void DelayCreateAddArtObj()
    {
        // Read when the invoke fires, so DisableAddArt called within the 0.8 s stops the load.
        if (isNeedCreateAddArtObj)
        {
            Debug.Log("ArtCtrl  assetName==========" + artAssetName);
            MS.AssetMgr.Ins.LoadAsset<GameObject>(artAssetName, LoadAddArtCompletedCallBack); 
        }
    }
    
    void LoadAddArtCompletedCallBack(UnityEngine.Object assetObj)
    {
        addArtObj = Instantiate(assetObj as GameObject);
        addArtObj.name = assetObj.name;
        // Assigning parent keeps the world transform, and the local values set next then overwrite
        // it.
        addArtObj.transform.parent = artRootObj.transform;
        addArtObj.transform.localPosition = new Vector3(0.006f, 0f, 0f);
        addArtObj.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        addArtObj.transform.localScale =  Vector3.one * 0.95f * artScale;

        // More than one child means ArtRoot already held something before this copy, so the copy
        // starts hidden.
        if (artRootObj.transform.childCount > 1)
        {
            addArtObj.SetActive(false);
        }

        if (targetObj != null)
        {
            addArtObj.SetActive(false);
        }
    }

    public void SetArtInfo(string id, string name, ArtType artType)
    {
        fileID = id;
        artObjName = name;
        this.artType = artType;
    }

    /// <summary>
    /// 关闭Art  关闭添加模型
    /// </summary>
    public void DisableAddArt()
    {
        // Also cancels a load that is still pending, through the check in DelayCreateAddArtObj.
        isNeedCreateAddArtObj = false;
        IsDeployed = true;
        DelayDisableArt();
    }

    /// <summary>
    /// 延迟关闭Art  关闭添加模型
    /// </summary>
    public void DelayDisableArt()
    {
        Transform art = artObj.transform;
        if (art != null)
        {
            art.gameObject.SetActive(false);
        }

        Transform artRoot = artRootObj.transform;
        if (artRoot != null)
        {
            // Looked up by name under ArtRoot, together with an optional "AddLogo" child.
            Transform addArt = artRoot.Find("AddArt");
            if (addArt != null)
            {
                addArt.gameObject.SetActive(false);
            }

            Transform addLogo = artRoot.Find("AddLogo");
            if (addLogo != null)
            {
                addLogo.gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("ArtCtrl OnTriggerEnter!  other.gameObject:" + other.gameObject);
        string currSceneName = SceneMgr.Ins.GetCurrSceneName();
        // In the two player map scenes, only objects with an ObjectCtrl whose name lacks
        // "ArtPrefab" hide the slot.
        if (currSceneName == "PlayerMaps" ||
            currSceneName == "PlayerMapsMapBox")
        {
            if (other.tag == "Art" ||
                other.tag == "YoutubeVideo" ||
                other.tag == "ArtEBook")
            {
                GameObject artGo = other.gameObject;
                Debug.Log("ArtCtrl OnTriggerEnter!  other.tag:" + other.tag);
                if (artGo.GetComponent<ObjectCtrl>() != null && !artGo.name.Contains("ArtPrefab"))
                {
                    touchObjectCtrlObj = artGo;
                    // Two-way link: the slot records the object, and the object's ObjectCtrl
                    // records the slot.
                    artGo.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                    // Once inactive, the slot gets no more trigger callbacks until it is enabled
                    // again.
                    this.gameObject.SetActive(false);
                }
            }
        }

        // In the editor, the slot hides on any Art, video or board e-book contact, even without an ObjectCtrl.
        if (currSceneName == "EditorSpace")
        {
            if (other.tag == "Art" || other.tag == "YoutubeVideo" || other.tag == "ArtEBook")
            {
                GameObject artGo = other.gameObject;
                if (artGo.GetComponent<ObjectCtrl>() != null)
                {
                    touchObjectCtrlObj = artGo;
                    artGo.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                }

                this.gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Repeats the enter rules on every physics step of an overlap. The activeSelf guards skip
        // redundant SetActive calls.
        string currSceneName = SceneMgr.Ins.GetCurrSceneName();
        if (currSceneName == "PlayerMaps" ||
            currSceneName == "PlayerMapsMapBox")
        {
            if (other.tag == "Art"||
                other.tag == "YoutubeVideo"||
                other.tag == "ArtEBook")
            {
                GameObject artGo = other.gameObject;
                if (artGo.GetComponent<ObjectCtrl>() != null && !artGo.name.Contains("ArtPrefab"))
                {
                    touchObjectCtrlObj = artGo;
                    artGo.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                    if (this.gameObject.activeSelf)
                    {
                        this.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (currSceneName == "EditorSpace")
        {
            if (other.tag == "Art"||
                other.tag == "YoutubeVideo"||
                other.tag == "ArtEBook")
            {
                GameObject artGo = other.gameObject;
                if (artGo.GetComponent<ObjectCtrl>() != null)
                {
                    touchObjectCtrlObj = artGo;
                    artGo.GetComponent<ObjectCtrl>().touchArtCtrlObj = this.gameObject;
                }

                if (this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }
}
