/*
 * Property panel for a selected space object: Open takes an ObjectType and the object, and
 * UpdateCurrSelectedObj passes the object to the matching sub-panel (spot or point light, shared
 * object info, or a separate art info window). SetCurrObjectWin then turns on the objectPars entry
 * whose name matches the type's group and turns the others off. The art type toggles swap the
 * scroll view's content, and Awake looks up the Painting, Video and YoutubeVideo contents once.
 * The art info window is loaded from assets on first use, kept in artInfoCopy and shown again on
 * later calls.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YooAsset;
using MS;

public class UISetSpaceInfo : UIBase
{
    public Button btnClose;

    public GameObject[] objectPars;

    public ScrollRect scrollRect;
    public Toggle[] artTypeToggles;
    /// <summary>
    /// Indexed in step with artTypeToggles, so toggle i shows artContents[i].
    /// </summary>
    public ArtContent[] artContents;

    public ArtContent uIArtPictContent;
    public ArtContent uIArtVideoContent;
    public ArtContent uIYoutubeVideoContent;

    // 物件类
    public ObjectInfo objectInfo;

    // 灯光
    public SpotLightInfo spotLightInfo;
    public PointLightInfo pointLightInfo;
    public ArtContent eBookListContent;

    public ArtContent PhotoBoothContent;

    /// <summary>
    /// Set by UpdateCurrSelectedObj; OnEnable does nothing while it is null.
    /// </summary>
    private GameObject currSelectedObj;

    /// <summary>
    /// Art info window created on first use and reused afterwards instead of being loaded again.
    /// </summary>
    private GameObject artInfoCopy;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        // If several contents share one of these types, the last one wins; types not listed keep
        // their inspector value.
        for (int i = 0; i < artContents.Length; i++)
        {
            if (artContents[i].artType == ArtType.Painting)
            {
                uIArtPictContent = artContents[i];
            }
            else if (artContents[i].artType == ArtType.Video)
            {
                uIArtVideoContent = artContents[i];
            }
            else if (artContents[i].artType == ArtType.YoutubeVideo)
            {
                uIYoutubeVideoContent = artContents[i];
            }
        }

        for (int i = 0; i < artTypeToggles.Length; i++)
        {
            int temp = i;
            artTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && artTypeToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click");
                    scrollRect.content = artContents[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

    public override void Open(params object[] args)
    {
        base.Open(args);

        // args[0] must box an ObjectType, since the unboxing cast throws otherwise, and args[1] is
        // the target.
        UpdateCurrSelectedObj((ObjectType)args[0], args[1] as GameObject);
    }

    /// <summary>
    /// currSelectedObj must not be null, as its components are read at once. Light types feed their
    /// own panels, and the shared object types feed objectInfo. An ArtCtrl changes objectType to
    /// Art, so the final SetCurrObjectWin call shows ArtInfo for art objects.
    /// </summary>
    public void UpdateCurrSelectedObj(ObjectType objectType, GameObject currSelectedObj)
    {
        this.currSelectedObj = currSelectedObj;

        ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
        ArtCtrl artCtrl = currSelectedObj.GetComponent<ArtCtrl>();


        Debugger.Log($"UISetSpaceInfo  Open======{currSelectedObj.name}");

        if (objectCtrl != null)
        {

            // 灯光的二级UI
            if (objectType == ObjectType.SpotLight) spotLightInfo.SetCurrSelectedObj(currSelectedObj);
            if (objectType == ObjectType.PointLight) pointLightInfo.SetCurrSelectedObj(currSelectedObj);

            // 通用UI
            if ((objectType == ObjectType.Picture || objectType == ObjectType.ObjNFTPict || objectType == ObjectType.Stuff || objectType == ObjectType.Furniture || objectType == ObjectType.AssetBundle || objectType == ObjectType.Chair || objectType == ObjectType.CustomImg || objectType == ObjectType.ZoomVideoMeeting || objectType == ObjectType.EBook || objectType == ObjectType.ThreeDLibrary || objectType == ObjectType.PhotoBooth))
            { // 公共物体通用的信息

                // The scene name decides the edit rule; in scenes other than PlayerMaps and
                // EditorSpace, objectInfo is not bound here.
                string curSceneName = SceneMgr.Ins.GetCurrSceneName();
                if (curSceneName == "PlayerMaps")
                {
                    // 如果是世界地图，只有自己拥有的东西允许编辑
                    if (string.IsNullOrEmpty(objectCtrl.userID) || objectCtrl.userID.Equals(GameStart.CurrentUserId))
                    {
                        objectInfo.SetCurrSelectedObj(currSelectedObj);
                        objectInfo.SetCurrSelectedObj(currSelectedObj);
                    }
                }else if (curSceneName == "EditorSpace")
                {
                    objectInfo.SetCurrSelectedObj(currSelectedObj);
                    objectInfo.SetCurrSelectedObj(currSelectedObj);
                }



            }
        }


        // Any ArtCtrl, enabled or not, is switched on so the check below can pass.
        if (artCtrl != null)
        {
            objectType = ObjectType.Art;
            if (!artCtrl.enabled) artCtrl.enabled = true;
        }


        // The separate art info window is used only for objects that carry both an ArtCtrl and an
        // enabled ObjectCtrl.
        if (artCtrl != null && artCtrl.enabled && objectCtrl != null && objectCtrl.enabled)
        {
            GameObject uIArt = artInfoCopy;
            if (uIArt == null)
            {
                // Loaded synchronously, so the window exists before its ObjectInfo children are
                // searched below.
                var handle = YooAssets.LoadAssetSync<GameObject>("UISetSpaceInfo");

                uIArt = Instantiate(handle.AssetObject as GameObject);
                uIArt.name = handle.AssetObject.name;
                artInfoCopy = uIArt;
                Transform uiInGameDetForthRoot = SingletonMono<UIMgr>.Ins.GetLayerRoot(UILayer.Main2D);
                ToolThis.SetParentReset(uIArt.transform, uiInGameDetForthRoot);
                RectTransform detRect1 = uIArt.GetComponent<RectTransform>();
                // x is set to 550 while y keeps the prefab's value.
                Vector2 rect1 = new Vector2(550, detRect1.anchoredPosition.y);
                detRect1.anchoredPosition = rect1;
            }
            else
            {
                uIArt.SetActive(true);

            }

            // Inactive children are included; only the one named objectinfo, in any letter case,
            // is shown and bound, and the rest are hidden.
            ObjectInfo[] objectInfos = uIArt.GetComponentsInChildren<ObjectInfo>(true);
            if (objectInfos != null && objectInfos.Length > 0)
            {
                foreach (var objInfo in objectInfos)
                {
                    if (objInfo.name.ToLower() == "objectinfo")
                    {
                        objInfo.gameObject.SetActive(true);
                        objInfo.SetCurrSelectedObj(currSelectedObj);
                        objInfo.SwitchButtonGroup(currSelectedObj);
                    }
                    else
                    {
                        objInfo.gameObject.SetActive(false);
                    }
                }
            }
        }
        // Runs on every call, using Art when an ArtCtrl was found.
        SetCurrObjectWin(objectType.ToString());
    }

    /// <summary>
    /// Chooses the panel group again from the stored object each time the panel is enabled: an
    /// object without an ObjectCtrl gets ArtInfo, and ZoomVideoMeeting returns early, leaving
    /// objectPars as they were.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (currSelectedObj == null)
            return;
        string uiParName = "";
        ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

        if (objectCtrl == null)
        { // 加载art内容
            uiParName = "ArtInfo";
            if (objectPars.Length > 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == uiParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (objectCtrl.objectType == ObjectType.ZoomVideoMeeting)
            {
                return;
            }


            uiParName = "ObjectInfo";
            if (objectPars.Length > 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == uiParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }
            }

            // 灯光
            uiParName = "SpotLightInfo";
            if (objectPars.Length > 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == uiParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }

                // AIManager
                uiParName = "AIRoleInfo";
                if (objectPars.Length > 0)
                {
                    for (int i = 0; i < objectPars.Length; i++)
                    {
                        if (objectPars[i].name == uiParName)
                        {
                            objectPars[i].SetActive(true);
                        }
                        else
                        {
                            objectPars[i].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Maps a type name to a panel group, and Enum.Parse throws on a name that is not an ObjectType
    /// member. The AIManager, ZoomVideoMeeting and EBook checks sit outside the else-chain and set
    /// the group themselves. A type that matches nowhere leaves the name empty, so no named entry
    /// is shown. For example, Video gives ArtInfo, Chair gives ObjectInfo and SpotLight gives
    /// SpotLightInfo.
    /// </summary>
    public void SetCurrObjectWin(string objectTypeStr)
    {
        string uiParName = "";

        ObjectType objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypeStr);

        if (objectType == ObjectType.Art ||
         objectType == ObjectType.ArtNFTPict ||
         objectType == ObjectType.Painting ||
             objectType == ObjectType.Video ||
              objectType == ObjectType.YoutubeVideo ||
               objectType == ObjectType.ArtEBook
         )
        {
            uiParName = "ArtInfo";
        }
        else
        if (objectType == ObjectType.Picture ||
              objectType == ObjectType.ObjNFTPict ||
              objectType == ObjectType.Stuff ||
              objectType == ObjectType.Furniture ||
              objectType == ObjectType.AssetBundle ||
              objectType == ObjectType.Chair ||
              objectType == ObjectType.CustomImg
              || objectType == ObjectType.ThreeDLibrary
              || objectType == ObjectType.PhotoBooth
              )
        {
            uiParName = "ObjectInfo";
        }
        else
        if (objectType == ObjectType.SpotLight)
        { // 展示灯光
            uiParName = "SpotLightInfo";
        }
        else
        if (objectType == ObjectType.PointLight)
        { // 展示灯光
            uiParName = "PointLightInfo";
        }



        if (objectType == ObjectType.AIManager)
        { // AI角色
            uiParName = "AIRoleInfo";
        }


        if (objectType == ObjectType.ZoomVideoMeeting)
        { // 视频会议
            uiParName = "ObjectInfo";
        }

        if (objectType == ObjectType.EBook)
        { // eBook书籍
            uiParName = "ObjectInfo";
        }


        ActiveCurrObjParByName(objectType, uiParName);
    }

    /// <summary>
    /// Matches by exact, case-sensitive GameObject name and turns off every entry that does not
    /// match.
    /// </summary>
    private void ActiveCurrObjParByName(ObjectType objectType, string objParName)
    {
        if (objectPars.Length > 0)
        {
            for (int i = 0; i < objectPars.Length; i++)
            {
                if (objectPars[i].name == objParName)
                {
                    objectPars[i].SetActive(true);
                }
                else
                {
                    objectPars[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses the first ArtNFTPict entry in artContents and builds items only while that content is
    /// active.
    /// </summary>
    public void UpdateArtNFTPictItems(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        GameObject content = null;
        if (artContents.Length > 0)
        {
            for (int i = 0; i < artContents.Length; i++)
            {
                if (artContents[i].artType == ArtType.ArtNFTPict)
                {
                    content = artContents[i].gameObject;
                    break;
                }
            }

            if (content.gameObject.activeSelf)
            {
                content.GetComponent<ArtContent>().CreateUIArtNFTPictItems(calriNiaNFTCollection);
            }
        }
    }

    public void SetTogglesState(bool isActive)
    {
    }

    /// <summary>
    /// Hides each toggle, except the last one in the array, whose name does not contain PhotoBooth.
    /// </summary>
    public void SetArtTypeToggleDisplay()
    {
        for (int i = 0; i < artTypeToggles.Length - 1; i++)
        {
            if (!artTypeToggles[i].name.Contains("PhotoBooth"))
            {
                artTypeToggles[i].gameObject.SetActive(false);
            }

        }
    }
}
