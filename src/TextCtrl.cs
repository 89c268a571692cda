/*
 * Label placed on an art root that toggles its art and attached text and hands itself over to
 * artwork it touches. Awake captures the local transform so ResetPos_Euler_Scale can restore it.
 * Trigger contact in the map scenes or the editor scene links this object and the touched
 * ObjectCtrl to each other and then deactivates this object, while Update keeps the attached text
 * hidden whenever a bound target is active.
 */
using MS;
using UnityEngine;

public class TextCtrl : MonoBehaviour
{
    public GameObject artObj;

    /// <summary>
    /// Parent of the instantiated text; its children are searched for ArtPrefab, AddText and
    /// AddLogoName.
    /// </summary>
    public GameObject artRootObj;
    public GameObject addTextObj;
    public string fileID;
    public string artObjID;
    public string artObjName;
    public float artScale = 1f; //刚放进去改变的大小
    public ArtType artType;
    public string describe = "";

    /// <summary>
    /// Last artwork touched in the trigger handlers; the touched ObjectCtrl gets this object back
    /// in touchArtCtrlObj.
    /// </summary>
    public GameObject touchObjectCtrlObj;

    public GameObject targetObj; //用于文字跟随画作

    public bool IsDeployed;

    public Vector3 startPos, startEulerAngles, startScale;

    private void Awake()
    {
        startPos = transform.localPosition;
        startEulerAngles = transform.localEulerAngles;
        startScale = transform.localScale;
    }

    private void OnEnable()
    {
        //防止父画作变大之后  addTextObj不显示的情况
        if (artRootObj.transform.Find("ArtPrefab") == null)
        {
            // Without an ArtPrefab child, the art and attached text are forced visible again.
            if (!artObj.activeSelf) artObj.SetActive(true);
            if (addTextObj != null && !addTextObj.activeSelf) addTextObj.SetActive(true);
        }

        //如果parent是照相机    那么关掉子画作 照片的description 显示
        var parent = transform.parent; //照片根节点
        // A PhotoBooth parent hides its own add-text objects whenever this label is enabled.
        if (parent.GetComponent<ObjectCtrl>() != null)
        {
            var parentCtrl = parent.GetComponent<ObjectCtrl>();
            if (parentCtrl.objectType == ObjectType.PhotoBooth) parentCtrl.ShowOrHideAddTextObjs(false);
        }
    }

    public void ResetPos_Euler_Scale()
    {
        if (transform.localPosition != startPos) transform.localPosition = startPos;

        if (transform.localEulerAngles != startEulerAngles) transform.localEulerAngles = startEulerAngles;

        if (transform.localScale != startScale) transform.localScale = startScale;
    }


    private void DelayCreateAddTextObj()
    {
    }

    private void LoadAddArtCompletedCallBack(Object assetObj)
    {
        // Receives a loaded asset and instantiates it under the art root with a small fixed offset
        // and a -90 degree yaw.
        addTextObj = Instantiate(assetObj as GameObject);
        addTextObj.name = assetObj.name;
        // After this parent assignment the root's child count includes the new text, which the
        // hide check below relies on.
        addTextObj.transform.parent = artRootObj.transform;
        addTextObj.transform.localPosition = new Vector3(0.006f, 0, 0);
        addTextObj.transform.localEulerAngles = new Vector3(0, -90, 0);
        // For example, artScale 2 gives 0.95 × 2 = 1.9 on every axis.
        addTextObj.transform.localScale = Vector3.one * 0.95f * artScale;

        //如果父节点够大  就关掉改字条
        if (artRootObj.transform.childCount > 1) addTextObj.SetActive(false);
        // A bound target also starts the text hidden, and Update keeps it hidden while that target
        // is active.
        if (targetObj != null) addTextObj.SetActive(false);
    }

    public void DisableAddText()
    {
        // The flag is set only here; calling DelayDisableText directly hides the same objects
        // without setting it.
        IsDeployed = true;
        DelayDisableText();
    }

    public void DelayDisableText()
    {
        //挂image时 关闭画作
        var artTrans = artObj.transform;
        if (artTrans != null)
            artTrans.gameObject.SetActive(false);

        //挂image时  关闭附加的Text
        var artRoot = artRootObj.transform;
        if (artRoot != null)
        {
            // Children are found by exact name, so a renamed text or logo child stays visible.
            var addText = artRoot.Find("AddText");
            if (addText != null) addText.gameObject.SetActive(false);
            var addLogoName = artRoot.Find("AddLogoName"); //logo作者名
            if (addLogoName != null) addLogoName.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debugger.Log("ArtCtrl OnTriggerEnter!  other.gameObject:" + other.gameObject);
        //如果是地图 或 地图盒  只能交互本人画作的子画作  scene为PlayerMaps（地图） playerMapsMapBox（地图盒）
        var currScene = SceneMgr.Ins.GetCurrSceneName();
        // Map scenes also accept ArtEBook but skip objects whose name contains TextPrefab, so
        // label prefabs are not paired with each other.
        if (currScene == "PlayerMaps" || currScene == "PlayerMapsMapBox")
        {
            //如果是地图 或 地图盒  只能交互本人画作的子画作
            if (other.tag == "Art" || other.tag == "YoutubeVideo" || other.tag == "ArtEBook")
            {
                var otherObj = other.gameObject;
                Debugger.Log("ArtCtrl OnTriggerEnter!  other.tag:" + other.tag);
                if (otherObj.GetComponent<ObjectCtrl>() != null && !otherObj.name.Contains("TextPrefab"))
                {
                    touchObjectCtrlObj = otherObj;
                    otherObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = gameObject;
                    gameObject.SetActive(false);
                }
            }
        }
        else if (currScene == "EditorSpace")
        {
            // In the editor scene the label hides on any Art or YoutubeVideo contact, even when no
            // ObjectCtrl is found to link.
            if (other.tag == "Art" || other.tag == "YoutubeVideo")
            {
                var otherObj = other.gameObject;
                if (otherObj.GetComponent<ObjectCtrl>() != null)
                {
                    touchObjectCtrlObj = otherObj;
                    otherObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = gameObject;
                }

                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter for continued overlaps, rewriting the two-way link on each stay
    /// callback without logging.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        var currScene = SceneMgr.Ins.GetCurrSceneName();
        if (currScene == "PlayerMaps" || currScene == "PlayerMapsMapBox")
        {
            //如果是地图 或 地图盒  只能交互本人画作的子画作
            if (other.tag == "Art" || other.tag == "YoutubeVideo" || other.tag == "ArtEBook")
            {
                var otherObj = other.gameObject;
                if (otherObj.GetComponent<ObjectCtrl>() != null && !otherObj.name.Contains("TextPrefab"))
                {
                    touchObjectCtrlObj = otherObj;

                    otherObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = gameObject;
                    if (gameObject.activeSelf)
                        gameObject.SetActive(false);
                }
            }
        }
        else if (currScene == "EditorSpace")
        {
            if (other.tag == "Art" || other.tag == "YoutubeVideo")
            {
                var otherObj = other.gameObject;
                if (otherObj.GetComponent<ObjectCtrl>() != null)
                {
                    touchObjectCtrlObj = otherObj;
                    otherObj.GetComponent<ObjectCtrl>().touchArtCtrlObj = gameObject;
                }

                if (gameObject.activeSelf)
                    gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs every frame, so the attached text is hidden again whenever it is reactivated while the
    /// target is active; nothing here shows it again.
    /// </summary>
    private void Update()
    {
        //有绑定目标的addText   当活动画放进已结彩蛋时   update关闭该物体
        if (addTextObj != null && targetObj != null && targetObj.activeSelf) addTextObj.SetActive(false);
    }
}
