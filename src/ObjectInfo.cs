/*
 * Drives the inspector panel for a selected map object: it mirrors the object's local position, Y
 * rotation and uniform scale into slider and input-field pairs, writes user edits back to the
 * transform, and saves or deletes the object through a remote editor-material service. Once the
 * local player is known, Update refreshes the controls from currSelectedObj every frame, so the
 * selection has to be set before the panel is enabled. SaveObject serialises the object and its
 * nested art, e-book or photo-booth children into a SingleObjectTemplateDataInWorldMap. It then
 * picks the add or update endpoint from the deploy state in
 * LocalData.GlobalObjectInWorldManagerCom, and on success registers the returned id in that
 * manager and in GameMgr's dictionaries. DeleteObject undoes that bookkeeping, but in the
 * EditorSpace scene it only destroys the object locally.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Newtonsoft.Json;
using WebRequest = UnityEngine.Networking.UnityWebRequest;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CesiumForUnity;
using UnityEngine.Networking;

/// <summary>
/// 地图上的物体的选中物体信息
/// </summary>
public class ObjectInfo : MonoBehaviour
{
    /// <summary>
    /// Parent of the scale controls; UpdateObjectInfo hides it while a Chair is selected and shows
    /// it again for every other object type.
    /// </summary>
    public GameObject setScaleObj;

    //设置游戏物体的位置信息
    [Header("Set positon")] 
    public Button btnResetPos;
    /// <summary>
    /// Each position slider works with the input field of the same axis: the slider listener writes
    /// the field's text (in EditorSpace only), and the field listener sets the slider and the
    /// matching axis of currSelectedObj's localPosition.
    /// </summary>
    public Slider sliderPosX;
    public Slider sliderPosY;
    public Slider sliderPosZ;
    /// <summary>
    /// Text typed here is clamped to -100..100 in EditorSpace before it reaches the slider and the
    /// transform; UpdateObjectInfo rewrites these texts only while none of the three fields has
    /// focus.
    /// </summary>
    public InputField inputFieldPosX;
    public InputField inputFieldPosY;
    public InputField inputFieldPosZ;

    //设置游戏物体的旋转信息
    [Header("Set rotation")] 
    public Button btnResetRotate;
    /// <summary>
    /// Rotation is edited about the local Y axis only; the object's X and Z Euler angles are
    /// carried over unchanged whenever a value is applied.
    /// </summary>
    public Slider sliderRotate;
    public InputField inputFieldRotate;

    //设置游戏物体的缩放信息
    [Header("Set scale")] 
    public Button btnResetScale;
    /// <summary>
    /// Scale is uniform: one value is applied to all three axes, and the slider is refreshed from
    /// localScale.x alone.
    /// </summary>
    public Slider sliderScale;
    public InputField inputFieldScale;

    /// <summary>
    /// OnlyDelete is shown in the EditorSpace scene and SaveDelete everywhere else;
    /// SwitchButtonGroup toggles them every frame while an object is selected.
    /// </summary>
    [Header("Two ButtonGroup")] 
    public GameObject OnlyDelete;
    public GameObject SaveDelete;
    public GameObject InputDelete; 
    
    [Header("OnlyDelete ButtonGroup")] 
    public Button btnDelete;

    /// <summary>
    /// These two buttons are made interactable only for objects the current user owns or whose name
    /// contains Art, as decided in SwitchButtonGroup.
    /// </summary>
    [Header("SaveDelete ButtonGroup")] 
    public Button save_duplicate;
    public Button btnDelete_duplicate;



    public GameObject autoRotateObj;
    public Toggle toggleAutoRotate;
    /// <summary>
    /// Object whose transform the controls edit. OnDisable and a successful save or delete set it
    /// to null. SaveObject reads it again after its await, so it has to still refer to the saved
    /// object when the server response arrives.
    /// </summary>
    public GameObject currSelectedObj;
    /// <summary>
    /// Cached local player transform. Update keeps polling PlayerRolesMaster until it is set, and
    /// the per-frame refresh of the controls does not start before that.
    /// </summary>
    Transform player;
    /// <summary>
    /// Fetched again from player at the start of each save or delete; DeleteObject uses it after
    /// the request to check clonePlayerObj.
    /// </summary>
    MirrorPlayer mirrorPlayer;

    void Awake()
    {
    }

    /// <summary>
    /// Runs each time the panel is shown. With no selection it returns at once, so the position
    /// controls keep whatever interactable state they had before. Point and spot lights skip the
    /// refresh entirely. Any other object whose userID is set and differs from
    /// GameStart.CurrentUserId closes the panel, while an empty userID or the user's own object
    /// gets an immediate refresh.
    /// </summary>
    private void OnEnable()
    {
        if (currSelectedObj == null)
        {
            return;
        }

        Debugger.Log("currSelectedObj======" + currSelectedObj.name);
        // Objects without an ObjectCtrl skip the ownership check and go straight to the scene
        // switch below.
        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            ObjectType objectType = objectCtrl.objectType;
            if (objectType != ObjectType.PointLight && objectType != ObjectType.SpotLight)
            {
                //物体不是自己创建的，不允许修改信息
                if (!String.IsNullOrEmpty(objectCtrl.userID) && !objectCtrl.userID.Equals(GameStart.CurrentUserId))
                {
                    MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                }
                else
                {
                    UpdateObjectInfo(currSelectedObj);
                }
            }
        }
        
        // Position editing is enabled only in EditorSpace and disabled in the two player-map
        // scenes; any other scene leaves the sliders and the reset button as they were.
        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        if (sceneName == "EditorSpace")
        {
            sliderPosX.interactable = true;
            sliderPosY.interactable = true;
            sliderPosZ.interactable = true;
            btnResetPos.interactable = true;
        }

        if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
        {
            sliderPosX.interactable = false;
            sliderPosY.interactable = false;
            sliderPosZ.interactable = false;
            btnResetPos.interactable = false;
        }
    }
    /// <summary>
    /// Sets the object the panel edits; call it before the panel is enabled so that OnEnable and
    /// the first Update see the new selection.
    /// </summary>
    public void SetCurrSelectedObj(GameObject obj)
    {
        currSelectedObj = obj;
    }
    /// <summary>
    /// Wires every slider to its input field and back, then the three reset buttons and the save
    /// and delete buttons. Start runs once per component, so these listeners stay attached across
    /// later enable and disable cycles of the panel.
    /// </summary>
    void Start()
    {
        //设置技术和数值框交互
        sliderPosX.onValueChanged.AddListener(OnSliderChangePosX);
        // The pairs feed each other: setting a slider value raises the slider listener, which
        // writes the text, which raises the field listener again. The round trip stops once the
        // parsed value equals the slider's current value, because a Slider does not raise
        // onValueChanged when it is set to the value it already holds.
        inputFieldPosX.onValueChanged.AddListener(OnInputFieldChangePosX);

        sliderPosY.onValueChanged.AddListener(OnSliderChangePosY);
        inputFieldPosY.onValueChanged.AddListener(OnInputFieldChangePosY);

        sliderPosZ.onValueChanged.AddListener(OnSliderChangePosZ);
        inputFieldPosZ.onValueChanged.AddListener(OnInputFieldChangePosZ);

        sliderRotate.onValueChanged.AddListener(OnSliderChangeRotate);
        inputFieldRotate.onValueChanged.AddListener(OnInputFieldChangeRotate);

        sliderScale.onValueChanged.AddListener(OnSliderChangeScale);
        inputFieldScale.onValueChanged.AddListener(OnInputFieldChangeScale);

        //点击重置按钮，重置相关值 
        btnResetPos.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Reset places the object 3 units above its parent's origin. The Y used for the
            // transform is read back from the slider, so if the slider's range does not reach 3,
            // the object lands at the clamped slider value instead.
            sliderPosX.value = 0;
            sliderPosY.value = 3;
            sliderPosZ.value = 0;

            inputFieldPosX.text = "0.00";
            inputFieldPosY.text = "3.00";
            inputFieldPosZ.text = "0.00";

            if (currSelectedObj!=null)
            {
                currSelectedObj.transform.localPosition =   sliderPosY.value * Vector3.up;
            }
        });
        btnResetRotate.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            sliderRotate.value = 0;
            inputFieldRotate.text = "0.00";
            if (currSelectedObj!=null)
            {
                // Only the rotation value is reset in the controls, but localEulerAngles is zeroed
                // on all three axes, not just Y.
                currSelectedObj.transform.localEulerAngles = Vector3.zero;
            }
        });
        btnResetScale.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            sliderScale.value = 1;
            inputFieldScale.text = "1.00";
            if (currSelectedObj!=null)
            {
                // Restores 1 on every axis, matching the uniform scale that
                // OnInputFieldChangeScale applies.
                currSelectedObj.transform.localScale = Vector3.one;
            }
        });

        // The delete and save buttons are optional in the inspector; each is wired only if
        // assigned, and both delete buttons share DeleteObject.
        if (btnDelete != null)
        {
            //点击删除按钮所做的操作
            btnDelete.onClick.AddListener(DeleteObject);
        }
        
        if (btnDelete_duplicate != null)
        {
            //点击删除按钮所做的操作
            btnDelete_duplicate.onClick.AddListener(DeleteObject);
        }

        if (save_duplicate != null)
        {
            save_duplicate.onClick.AddListener(SaveObject);
        }
    }

    /// <summary>
    /// Uploads the selected object's state and, on success, marks it deployed. The steps run in
    /// order: resolve the local player, read geographic coordinates, build the payload, choose
    /// update or add from the deploy state, send the form, then update the registries and the UI.
    /// As an async void handler it returns nothing to its caller; errors inside the try blocks are
    /// only logged and end in a Failed tip.
    /// </summary>
    private async void SaveObject()
    {
        MS.AudioMgr.Ins.PlayClickAudio("Click", false);
        // The player is looked up here in case Update has not cached it yet; without a local
        // player nothing is saved and no wait hint is shown.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }

        if (player == null) return;

        mirrorPlayer = player.GetComponent<MirrorPlayer>();
        if (currSelectedObj != null)
        {
            // The previous animated tip is closed before the wait hint opens; the hint is closed
            // again at the end of the method for both outcomes.
            MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
            MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Uploading data ....." });
            bool isSucceed = false;
            string objId = "";
            Debugger.Log("当前选中物体：" + currSelectedObj.name);
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            // x, y and z end up as longitude, latitude and height in both map modes, and they are
            // joined into the coordinate form field.
            double x = 0;
            double y = 0;
            double z = 0;
            // Cesium mode: the globe anchor's longitudeLatitudeHeight already holds longitude,
            // latitude and height in that order, so it is copied straight across; the object must
            // carry a CesiumGlobeAnchor here.
            if (!GameStart.isMapbox)
            {
                CesiumGlobeAnchor globeAnchor = objectCtrl.gameObject.GetComponent<CesiumGlobeAnchor>();
                x = globeAnchor.longitudeLatitudeHeight.x;
                y = globeAnchor.longitudeLatitudeHeight.y;
                z = globeAnchor.longitudeLatitudeHeight.z;
            }
            else
            {
                // Mapbox's Vector2d from WorldToGeoPosition is latitude-first, so the components
                // are swapped to keep longitude in x, and height is sent as 0. For example, a
                // world point at latitude 39.9 and longitude 116.4 gives x = 116.4, y = 39.9, z =
                // 0, and the coordinate string "116.4,39.9,0".
                Vector2d vector2d = AbstractMap.Instance.WorldToGeoPosition(objectCtrl.transform.position);
                x = vector2d.y;
                y = vector2d.x;
                z = 0;
            }

            // Payload sent as the json form field: a list of SingleObjectInWorld entries, with one
            // entry per asset-bundle file, or exactly one entry for every other object type.
            SingleObjectTemplateDataInWorldMap singleObjectTemplateDataInWorldMap =
                new SingleObjectTemplateDataInWorldMap();
            Debugger.Log($"获取物体控制器组件为空：{objectCtrl==null}");
            // Asset bundles get one entry per file in fileDataList, and each entry carries the
            // same root rotation and localScale.x. With an empty list no entry is added; the later
            // First() call then throws inside the request's try, and the save ends as Failed.
            if (objectCtrl.objectType == ObjectType.AssetBundle)
            {
                Debugger.Log($"物体控制器组件的数据为空：{objectCtrl.fileDataList.Count}");
                foreach (var fileData in objectCtrl.fileDataList)
                {
                    SingleObjectInWorld singleObjectInWorld = new SingleObjectInWorld();
                    singleObjectInWorld.fileID = fileData.id;
                    singleObjectInWorld.fileName = fileData.fileName;
                    singleObjectInWorld.displayName = fileData.name;
                    singleObjectInWorld.fileSize = fileData.fileSize;
                    singleObjectInWorld.objectType = objectCtrl.objectType.ToString();
                    singleObjectInWorld.describe = fileData.description;
                    singleObjectInWorld.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                    singleObjectInWorld.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                    singleObjectInWorld.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                    singleObjectInWorld.scale = objectCtrl.transform.localScale.x;
                    singleObjectTemplateDataInWorldMap.singleObjectsData.Add(singleObjectInWorld);
                }
            }
            else
            {
                // Non-bundle objects produce a single entry; the extra data it carries depends on
                // whether the object is a photo booth or holds a child under ArtRoot.
                SingleObjectInWorld singleObjectInWorld = new SingleObjectInWorld();
                if (objectCtrl.objectType == ObjectType.PhotoBooth)
                {
                    // An empty fileID is replaced by a fixed literal, so both this entry and the
                    // materialId form field taken from it carry a value.
                    if (String.IsNullOrEmpty(objectCtrl.fileID))
                    {
                        singleObjectInWorld.fileID = "00000";
                    }
                    else
                    {
                        singleObjectInWorld.fileID = objectCtrl.fileID;
                    }

                    singleObjectInWorld.fileName = objectCtrl.fileName;
                    singleObjectInWorld.displayName = objectCtrl.spaceObjName;
                    singleObjectInWorld.fileSize = objectCtrl.fileSize;
                    singleObjectInWorld.objectType = objectCtrl.objectType.ToString();
                    singleObjectInWorld.describe = objectCtrl.describe;

                    singleObjectInWorld.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                    singleObjectInWorld.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                    singleObjectInWorld.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                    singleObjectInWorld.scale = objectCtrl.transform.localScale.x;

                    // Collects every ObjectCtrl under the booth except the booth's own.
                    // GetComponentsInChildren also returns the root, which the comparison filters
                    // out. A booth with only its own controller yields an empty list and no
                    // photoBoothObjsData.
                    List<ObjectCtrl> objectCtrlsList = new List<ObjectCtrl>();
                    ObjectCtrl[] objectCtrlsArray = objectCtrl.GetComponentsInChildren<ObjectCtrl>();
                    if (objectCtrlsArray.Length > 1)
                    {
                        for (int i = 0; i < objectCtrlsArray.Length; i++)
                        {
                            if (objectCtrlsArray[i] != objectCtrl.GetComponent<ObjectCtrl>())
                            {
                                objectCtrlsList.Add(objectCtrlsArray[i]);
                            }
                        }
                    }

                    if (objectCtrlsList.Count > 0)
                    {
                        for (int i = 0; i < objectCtrlsList.Count; i++)
                        {
                            // Each child is described by its grandparent's local position and
                            // Euler angles, but by its own localScale.x; the owner is always the
                            // current user.
                            PhotoBoothObjData photoBoothObjData = new PhotoBoothObjData();
                            photoBoothObjData.userID = GameStart.CurrentUserId;
                            photoBoothObjData.fileID = objectCtrlsList[i].fileID;
                            photoBoothObjData.fileName = objectCtrlsList[i].spaceObjName;
                            photoBoothObjData.fileSize = objectCtrlsList[i].fileSize;
                            photoBoothObjData.objectType = objectCtrlsList[i].objectType.ToString();
                            photoBoothObjData.describe = objectCtrlsList[i].describe;
                            photoBoothObjData.url = objectCtrlsList[i].url;
                            photoBoothObjData.seo = objectCtrlsList[i].seo;
                            photoBoothObjData.photoBoothDescribe = objectCtrlsList[i].photoBoothDescribe;
                            photoBoothObjData.posData.posX = objectCtrlsList[i].transform.parent.parent.localPosition.x;
                            photoBoothObjData.posData.posY = objectCtrlsList[i].transform.parent.parent.localPosition.y;
                            photoBoothObjData.posData.posZ = objectCtrlsList[i].transform.parent.parent.localPosition.z;
                            photoBoothObjData.rotaData.rotaX =
                                objectCtrlsList[i].transform.parent.parent.localEulerAngles.x;
                            photoBoothObjData.rotaData.rotaY =
                                objectCtrlsList[i].transform.parent.parent.localEulerAngles.y;
                            photoBoothObjData.rotaData.rotaZ =
                                objectCtrlsList[i].transform.parent.parent.localEulerAngles.z;
                            photoBoothObjData.scale = objectCtrlsList[i].transform.localScale.x;
                            // Only Painting, Video, YoutubeVideo and Text children are added to
                            // photoBoothObjsData; for a child of any other type the data is built
                            // and then dropped.
                            if (objectCtrlsList[i].objectType == ObjectType.Painting ||
                                objectCtrlsList[i].objectType == ObjectType.Video ||
                                objectCtrlsList[i].objectType == ObjectType.YoutubeVideo)
                            {
                                // artCtrlIndex is the position of the child's grandparent ArtCtrl
                                // within the booth's artCtrlsList. For example, with three
                                // ArtCtrls and the grandparent second in the list, the index is 1.
                                // If the list is empty or does not contain it, the index stays 0,
                                // the same value as the first slot.
                                List<ArtCtrl> artCtrlsListTemp = objectCtrl.artCtrlsList;
                                int indexTemp = 0;
                                if (artCtrlsListTemp.Count > 0)
                                {
                                    Debugger.Log("artCtrlsList.Count=====" + artCtrlsListTemp.Count.ToString());
                                    ArtCtrl artCtrl = objectCtrlsList[i].transform.parent.parent
                                            .GetComponent<ArtCtrl>();
                                    if (artCtrlsListTemp.Contains(artCtrl))
                                    {
                                        indexTemp = artCtrlsListTemp.IndexOf(artCtrl);
                                    }
                                }

                                photoBoothObjData.artCtrlIndex = indexTemp;
                                singleObjectInWorld.photoBoothObjsData.data.Add(photoBoothObjData);
                            }

                            if (objectCtrlsList[i].objectType == ObjectType.Text )
                            {
                                // Text children are located the same way through textCtrlsList and
                                // the grandparent's TextCtrl; they store textCtrlIndex and fall
                                // back to 0.
                                List<TextCtrl> textCtrlsListTemp = objectCtrl.textCtrlsList;
                                int indexTemp = 0;
                                if (textCtrlsListTemp.Count > 0)
                                {
                                    Debugger.Log("textCtrlsList.Count=====" + textCtrlsListTemp.Count.ToString());
                                    TextCtrl textCtrl = objectCtrlsList[i].transform.parent.parent
                                            .GetComponent<TextCtrl>();
                                    if (textCtrlsListTemp.Contains(textCtrl))
                                    {
                                        indexTemp = textCtrlsListTemp.IndexOf(textCtrl);
                                    }
                                }

                                photoBoothObjData.textCtrlIndex = indexTemp;
                                singleObjectInWorld.photoBoothObjsData.data.Add(photoBoothObjData);
                            }
                        }
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(objectCtrl.fileID))
                    {
                        singleObjectInWorld.fileID = "00000";
                    }
                    else
                    {
                        singleObjectInWorld.fileID = objectCtrl.fileID;
                    }

                    singleObjectInWorld.fileName = objectCtrl.fileName;
                    singleObjectInWorld.displayName = objectCtrl.spaceObjName;
                    singleObjectInWorld.fileSize = objectCtrl.fileSize;
                    singleObjectInWorld.objectType = objectCtrl.objectType.ToString();
                    singleObjectInWorld.describe = objectCtrl.describe;

                    singleObjectInWorld.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                    singleObjectInWorld.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                    singleObjectInWorld.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                    singleObjectInWorld.scale = objectCtrl.transform.localScale.x;

                    // Objects that hold artwork keep it under a child named ArtRoot.
                    // GetComponentInChildren also checks ArtRoot itself and returns the first
                    // ObjectCtrl on an active object. From here on objectCtrl refers to that inner
                    // controller, so the deploy-state lookup, the form fields and the registry
                    // updates further down use it rather than the selected root.
                    Transform artRoot = objectCtrl.transform.Find("ArtRoot");
                    if (artRoot != null)
                    {
                        objectCtrl = artRoot.GetComponentInChildren<ObjectCtrl>();
                        if (objectCtrl != null )
                        {
                            // Plain e-books store the controller's own local position, rotation
                            // and scale, with no parent offsets.
                            if (objectCtrl.objectType == ObjectType.EBook)
                            {
                                Debugger.Log(" ObjectType.EBook fileID：" + objectCtrl.fileID + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);

                                EBookObjData eBookObjData = new EBookObjData();
                                eBookObjData.fileID = objectCtrl.fileID;
                                eBookObjData.fileName = objectCtrl.fileName;
                                eBookObjData.fileSize = objectCtrl.fileSize;
                                eBookObjData.objectType = objectCtrl.objectType.ToString();
                                eBookObjData.describe = objectCtrl.describe;
                                eBookObjData.seo = objectCtrl.seo;
                                eBookObjData.url = objectCtrl.url;
                                eBookObjData.allUrl = objectCtrl.allUrl;
                                eBookObjData.spaceObjID = objectCtrl.spaceObjID;
                                eBookObjData.spaceObjName = objectCtrl.spaceObjName;
                                eBookObjData.posData.posX = objectCtrl.transform.localPosition.x;
                                eBookObjData.posData.posY = objectCtrl.transform.localPosition.y;
                                eBookObjData.posData.posZ = objectCtrl.transform.localPosition.z;
                                eBookObjData.rotaData.rotaX = objectCtrl.transform.localEulerAngles.x;
                                eBookObjData.rotaData.rotaY = objectCtrl.transform.localEulerAngles.y;
                                eBookObjData.rotaData.rotaZ = objectCtrl.transform.localEulerAngles.z;
                                eBookObjData.scale = objectCtrl.transform.localScale.x;

                                singleObjectInWorld.eBookObjData = eBookObjData;
                            }
                            else if (objectCtrl.objectType == ObjectType.ArtEBook)
                            {
                                Debugger.Log(" ObjectType.EBook fileID：" + objectCtrl.fileID + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);

                                EBookObjData eBookObjData = new EBookObjData();
                                eBookObjData.fileID = objectCtrl.fileID;
                                eBookObjData.fileName = objectCtrl.fileName;
                                eBookObjData.fileSize = objectCtrl.fileSize;
                                eBookObjData.objectType = objectCtrl.objectType.ToString();
                                eBookObjData.describe = objectCtrl.describe;
                                eBookObjData.seo = objectCtrl.seo;
                                eBookObjData.url = objectCtrl.url;
                                eBookObjData.allUrl = objectCtrl.allUrl;
                                eBookObjData.spaceObjID = objectCtrl.spaceObjID;
                                eBookObjData.spaceObjName = objectCtrl.spaceObjName;
                                
                                // ArtEBook position is the sum of the parent and grandparent local
                                // positions. For example, a grandparent at (1, 0, 2) and a parent
                                // at (0, 0.5, 0) give (1, 0.5, 2). The offsets are added without
                                // applying the grandparent's rotation or scale.
                                eBookObjData.posData.posX = objectCtrl.transform.parent.parent.localPosition.x +
                                                            objectCtrl.transform.parent.localPosition.x;
                                eBookObjData.posData.posY = objectCtrl.transform.parent.parent.localPosition.y +
                                                            objectCtrl.transform.parent.localPosition.y;
                                eBookObjData.posData.posZ = objectCtrl.transform.parent.parent.localPosition.z +
                                                            objectCtrl.transform.parent.localPosition.z;
                                
                                Transform child = objectCtrl.transform.parent;
                                Transform parent = objectCtrl.transform.parent.parent;
                                child.transform.parent = objectCtrl.transform;
                            
                                // Rotation is read from the immediate parent's localEulerAngles,
                                // not from the controller's own transform.
                                eBookObjData.rotaData.rotaX = child.localEulerAngles.x;
                                eBookObjData.rotaData.rotaY = child.localEulerAngles.y;
                                eBookObjData.rotaData.rotaZ = child.localEulerAngles.z;

                                child.transform.parent = parent;
                                // Scale is saved as twice the controller's localScale.x, so 0.25
                                // is stored as 0.5; the ArtData branch below uses the same factor.
                                eBookObjData.scale = objectCtrl.transform.localScale.x * 2;

                                singleObjectInWorld.eBookObjData = eBookObjData;
                                Debugger.Log(" ObjectType.EBook objectType：" +
                                             eBookObjData.objectType + "  url:" +
                                             objectCtrl.url + "  allUrl:" + objectCtrl.allUrl);
                            }
                            else
                            {
                                // Any other inner type is saved as ArtData. Its ObjectType name is
                                // parsed into ArtType, so the two enums must share that member
                                // name; Enum.Parse throws for a name that ArtType lacks.
                                ArtData artData = new ArtData();
                                artData.artID = objectCtrl.fileID;
                                artData.artName = objectCtrl.spaceObjName;
                                //艺术资源的类型
                                string str = objectCtrl.objectType.ToString();
                                ArtType artType = (ArtType)Enum.Parse(typeof(ArtType), str);
                                Debugger.Log($"artType              Name{artType.ToString()}");
                                artData.artType = artType;
                                artData.imgURL = objectCtrl.imgURL;
                                artData.openSeaURL = objectCtrl.openSeaURL;
                                // Position again combines the grandparent and parent local
                                // positions, and rotation comes from the parent, as in the
                                // ArtEBook branch.
                                artData.posData.posX = objectCtrl.transform.parent.parent.localPosition.x +
                                                       objectCtrl.transform.parent.localPosition.x;
                                artData.posData.posY = objectCtrl.transform.parent.parent.localPosition.y +
                                                       objectCtrl.transform.parent.localPosition.y;
                                artData.posData.posZ = objectCtrl.transform.parent.parent.localPosition.z +
                                                       objectCtrl.transform.parent.localPosition.z;
                                Transform child = objectCtrl.transform.parent;
                                Transform father = objectCtrl.transform.parent.parent;
                                artData.rotaData.rotaX = child.localEulerAngles.x;
                                artData.rotaData.rotaY = child.localEulerAngles.y;
                                artData.rotaData.rotaZ = child.localEulerAngles.z;
                                child.transform.parent = father;
                                artData.scale = objectCtrl.transform.localScale.x * 2;
                                artData.describe = objectCtrl.describe;
                                artData.url = objectCtrl.url;
                                artData.seo = objectCtrl.seo;
                                artData.productPrice = objectCtrl.productPrice;
                                singleObjectInWorld.artData = artData;
                            }
                        }
                    }
                }

                singleObjectTemplateDataInWorldMap.singleObjectsData.Add(singleObjectInWorld);
            }

            // The numbers are formatted with the invariant culture, so the decimal separator is
            // always a dot whatever the system locale.
            string coordinateStr = String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);
            // Filled from whichever response succeeds and used afterwards to register the returned
            // record. The update path below is taken only when the manager's map exists, contains
            // objectCtrl and marks it Deployed; anything else, including an object that was never
            // registered, goes to the add path.
            GlobalObjectsInWorldNetData globalObjectsInWorldNetData = null;

            /*
             * 当物体没有保存到服务器时，则执行添加操作；否则执行更新操作
             */
            if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects != null &&
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl) &&
                LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] == ObjectInWorldType.Deployed)
            {
                GameEditorMaterialInfo info = null;
                // ThreeDLibrary and PhotoBooth updates send objectCtrl.objInWorldId as the record
                // id; every other type sends the id of the record found in SrvPlayerNearbyGlobals.
                if (objectCtrl.objectType == ObjectType.ThreeDLibrary)
                {
                    try
                    {
                        info = null;
                        // Reverse lookup: SrvPlayerNearbyGlobals is keyed by record, so the record
                        // paired with objectCtrl is found by scanning the values and stopping at
                        // the first match; info stays null when nothing matches.
                        foreach (var t in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                        {
                            if (objectCtrl == t.Value)
                            {
                                info = t.Key;
                                break;
                            }
                        }

                        // The form carries the record id, the user and session, the first entry's
                        // fileID as materialId, the whole payload as JSON, and the
                        // invariant-culture coordinate string.
                        string url = "https://www.calrinia.example/api/v1/game/editor/material/updateInfo";
                        Dictionary<string, string> formInfo = new Dictionary<string, string>();
                        formInfo.Add("id", objectCtrl.objInWorldId);
                        formInfo.Add("userId", GameStart.CurrentUserId);
                        formInfo.Add("sessionId", GameStart.SessionId);
                        formInfo.Add("materialId", singleObjectTemplateDataInWorldMap.singleObjectsData.First().fileID);
                        formInfo.Add("json", JsonConvert.SerializeObject(singleObjectTemplateDataInWorldMap));
                        formInfo.Add("coordinate", coordinateStr);

                        // The request is disposed when the enclosing try block exits, so the
                        // response text has to be read inside it.
                        using var www = WebRequest.Post(url, formInfo);
                        // The same access-control headers and the custom auth header are attached
                        // to every request in this class; the auth value comes from
                        // CommonFunction.RSAEncrypt over NetData's two key fields.
                        www.SetRequestHeader("Access-Control-Allow-Methods",
                            "POST, GET, OPTIONS, DELETE");
                        www.SetRequestHeader("Access-Control-Max-Age", "3600");
                        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        www.SetRequestHeader("Access-Control-Allow-Headers",
                            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        www.SetRequestHeader("X-Calrinia-Auth",
                            CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        // Awaiting the UniTask resumes once the request has finished. result
                        // separates transport failures from server replies, and a reply only
                        // counts as success when its status field is the string "200".
                        await www.SendWebRequest().ToUniTask();
                        if (www.result == WebRequest.Result.Success)
                        {
                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + www.downloadHandler.text);
                            globalObjectsInWorldNetData =
                                JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                    www.downloadHandler.text);
                            if (globalObjectsInWorldNetData.status == "200")
                            {
                                isSucceed = true;
                                objId = globalObjectsInWorldNetData.data.id;
                                // On success the old record is dropped from both server maps, so
                                // the new record from the response can be added under its own key
                                // in the isSucceed block below.
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(info.id);
                                Debugger.Log("解析返回信息成功成功！");
                            }
                        }
                        else
                        {
                            Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                              www.error);
                        }
                    }
                    catch (Exception exception)
                    {
                        Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " + exception.Message);
                    }
                }
                else if (objectCtrl.objectType == ObjectType.PhotoBooth)
                {
                    // Same request as the ThreeDLibrary branch, but the old map entries are
                    // removed only if present. On success the booth is also registered in
                    // GameMgr's photo-booth and object dictionaries right here; the later
                    // isSucceed block skips those adds because the keys then already exist.
                    try
                    {
                    Debugger.Log("1objectCtrl.name==========" + objectCtrl.name);
                    Debugger.Log("1objectCtrl.id==========" + objectCtrl.objInWorldId);
                    Debugger.Log("1objectCtrl.userId==========" + GameStart.CurrentUserId);
                    Debugger.Log("1objectCtrl.materialId==========" +
                                 singleObjectTemplateDataInWorldMap.singleObjectsData.First().fileID);
                    Debugger.Log("1objectCtrl.json==========" +
                                 JsonConvert.SerializeObject(singleObjectTemplateDataInWorldMap));
                    Debugger.Log("1objectCtrl.coordinate==========" + coordinateStr);

                    info = null;
                    foreach (var t in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                    {
                        if (objectCtrl == t.Value)
                        {
                            info = t.Key;
                            break;
                        }
                    }

                    string url = "https://www.calrinia.example/api/v1/game/editor/material/updateInfo";
                    Dictionary<string, string> formInfo = new Dictionary<string, string>();
                    formInfo.Add("id", objectCtrl.objInWorldId);
                    formInfo.Add("userId", GameStart.CurrentUserId);
                    formInfo.Add("sessionId", GameStart.SessionId);
                    formInfo.Add("materialId", singleObjectTemplateDataInWorldMap.singleObjectsData.First().fileID);
                    formInfo.Add("json", JsonConvert.SerializeObject(singleObjectTemplateDataInWorldMap));
                    formInfo.Add("coordinate", coordinateStr);

                    using var www = WebRequest.Post(url, formInfo);
                    www.SetRequestHeader("Access-Control-Allow-Methods",
                        "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers",
                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www.SetRequestHeader("X-Calrinia-Auth",
                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    await www.SendWebRequest().ToUniTask();
                    if (www.result == WebRequest.Result.Success)
                    {
                        Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + www.downloadHandler.text);
                        globalObjectsInWorldNetData =
                            JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(www.downloadHandler.text);
                        if (globalObjectsInWorldNetData.status == "200")
                        {
                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + www.downloadHandler.text);
                            isSucceed = true;
                            objId = globalObjectsInWorldNetData.data.id;
                            if (info != null)
                            {
                                if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.ContainsKey(
                                        info))
                                {
                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);
                                }

                                if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID
                                    .ContainsKey(info.id))
                                {
                                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(
                                        info.id);
                                }
                            }
                            if(!MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objId))
                            {
                                MS.GameMgr.Ins.photoBoothObjsInWorldDict.Add(objId, currSelectedObj);
                            }
                            
                            if(!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objId))
                            {
                                MS.GameMgr.Ins.objsInWorldDict.Add(objId, currSelectedObj);
                            }
                            Debugger.Log("解析返回信息成功成功！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                          www.error);
                    }
                    }
                    catch (Exception exception)
                    {
                        Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " + exception.Message);
                    }
                }
                else
                {
                    // Generic update: the record id comes from info, so the object has to be
                    // paired in SrvPlayerNearbyGlobals. Without a pair, reading info.id throws,
                    // the exception is caught and logged, and the update reports Failed.
                    try
                    {
                        info = null;
                        foreach (var t in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                        {
                            if (objectCtrl == t.Value)
                            {
                                info = t.Key;
                                break;
                            }
                        }

                        string url = "https://www.calrinia.example/api/v1/game/editor/material/updateInfo";
                        Dictionary<string, string> formInfo = new Dictionary<string, string>();
                        formInfo.Add("id", info.id);
                        formInfo.Add("userId", GameStart.CurrentUserId);
                        formInfo.Add("sessionId", GameStart.SessionId);
                        formInfo.Add("materialId", singleObjectTemplateDataInWorldMap.singleObjectsData.First().fileID);
                        formInfo.Add("json", JsonConvert.SerializeObject(singleObjectTemplateDataInWorldMap));
                        formInfo.Add("coordinate", coordinateStr);

                        using var www = WebRequest.Post(url, formInfo);
                        www.SetRequestHeader("Access-Control-Allow-Methods",
                            "POST, GET, OPTIONS, DELETE");
                        www.SetRequestHeader("Access-Control-Max-Age", "3600");
                        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        www.SetRequestHeader("Access-Control-Allow-Headers",
                            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        www.SetRequestHeader("X-Calrinia-Auth",
                            CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        await www.SendWebRequest().ToUniTask();
                        if (www.result == WebRequest.Result.Success)
                        {
                            Debugger.Log("更新一个全局游戏物体的信息发送到服务器成功：" + www.downloadHandler.text);
                            globalObjectsInWorldNetData =
                                JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                    www.downloadHandler.text);
                            if (globalObjectsInWorldNetData.status == "200")
                            {
                                isSucceed = true;
                                objId = globalObjectsInWorldNetData.data.id;
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(info);
                                LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Remove(info.id);
                                Debugger.Log("解析返回信息成功成功！");
                            }
                        }
                        else
                        {
                            Debugger.LogError("更新一个全局游戏物体的信息到服务器网络出错: " +
                                              www.error);
                        }
                    }
                    catch (Exception exception)
                    {
                        Debugger.LogError("更新一个全局游戏物体的信息到服务器出错: " + exception.Message);
                    }
                }


                // After a successful update the object is marked Deployed, the returned record is
                // paired with objectCtrl in both server maps, and the object is added to GameMgr's
                // per-type and global dictionaries under the returned id. These adds read
                // currSelectedObj, so they must run before it is cleared below.
                if (isSucceed)
                {
                    LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] =
                        ObjectInWorldType.Deployed;
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(
                        globalObjectsInWorldNetData.data, objectCtrl);
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(
                        globalObjectsInWorldNetData.data.id, objectCtrl);
                    objectCtrl.isDeployed = true;
                    if (objectCtrl.objectType == ObjectType.ThreeDLibrary)
                    {
                        if(!MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objId))
                        {
                            MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objId, currSelectedObj);
                        }
                    }

                    if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        if (!MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objId))
                        {
                            MS.GameMgr.Ins.photoBoothObjsInWorldDict.Add(objId, currSelectedObj);
                        }

                        objectCtrl.ShowOrHideAddTextObjs(false);
                    }

                    if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objId))
                    {
                        MS.GameMgr.Ins.objsInWorldDict.Add(objId, currSelectedObj);
                    }

                    // The object's camera-view detection cube, if it has one, moves from GameMgr's
                    // undeployed list to the deployed list; the Contains checks keep duplicates
                    // out of both lists.
                    if (objectCtrl.camViewDetectCubeObj != null)
                    {
                        GameObject obj = objectCtrl.camViewDetectCubeObj;
                        if (MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(obj))
                        {
                            MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(obj);
                        }

                        if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(obj))
                        {
                            MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(obj);
                        }
                    }
                    
                    // Clearing the selection and LocalData.isClickObject before the panel closes
                    // means the next Update no longer touches this object.
                    currSelectedObj = null;
                    LocalData.isClickObject = false;
                    MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                    Debugger.Log("更新一个全局游戏物体的信息到服务器成功！");
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Update GlobalObject Successfully !" });
                }
                else
                {
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Update GlobalObject Failed !" });
                }
            }
            else //这里创建的是新克隆出来的物体，没有建立过本地数据，所以要执行添加操作存储记录
            {
                // Add path for objects with no Deployed record: the form carries no id, and the
                // server's reply supplies the new record id.
                try
                {
                    string url = "https://www.calrinia.example/api/v1/game/editor/material/addInfo";
                    Dictionary<string, string> formInfo = new Dictionary<string, string>();
                    formInfo.Add("userId", GameStart.CurrentUserId);
                    formInfo.Add("sessionId", GameStart.SessionId);
                    formInfo.Add("materialId", singleObjectTemplateDataInWorldMap.singleObjectsData.First().fileID);
                    formInfo.Add("json", JsonConvert.SerializeObject(singleObjectTemplateDataInWorldMap));
                    formInfo.Add("coordinate", coordinateStr);

                    using var www = WebRequest.Post(url, formInfo);
                    www.SetRequestHeader("Access-Control-Allow-Methods",
                        "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers",
                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www.SetRequestHeader("X-Calrinia-Auth",
                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    await www.SendWebRequest().ToUniTask();
                    if (www.result == WebRequest.Result.Success)
                    {
                        Debugger.Log("添加一个全局游戏物体的信息发送到服务器成功：" + www.downloadHandler.text);
                        globalObjectsInWorldNetData =
                            JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                www.downloadHandler.text);
                        if (globalObjectsInWorldNetData.status == "200")
                        {
                            isSucceed = true;
                            objId = globalObjectsInWorldNetData.data.id;
                            Debugger.Log("解析返回信息成功成功！");
                        }
                    }
                    else
                    {
                        Debugger.LogError("添加一个全局游戏物体的信息到服务器网络出错: " +
                                                  www.error);
                    }
                }
                catch (Exception exception)
                {
                    Debugger.LogError("添加一个全局游戏物体的信息到服务器出错: " + exception.Message);
                }

                // After a successful add, the selected GameObject must carry a GlobalObjectItem,
                // which is initialised with the new id and owner. The object then moves from
                // LocalPlayerNearbyGlobals into the two server maps, and objInWorldId is set so
                // that DeleteObject can later address the record.
                if (isSucceed)
                {
                    currSelectedObj.GetComponent<GlobalObjectItem>()
                        .Init(globalObjectsInWorldNetData.data.id, globalObjectsInWorldNetData.data.userId);
                    // TypeOfAllGlobalObjects is written only if the map exists; the deploy check
                    // above also treats a missing map as not deployed.
                    if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects != null)
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] =
                            ObjectInWorldType.Deployed;
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Add(
                        globalObjectsInWorldNetData.data, objectCtrl);
                    LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.Add(
                        globalObjectsInWorldNetData.data.id, objectCtrl);
                    LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(objectCtrl);
                    objectCtrl.objInWorldId = objId;
                    objectCtrl.isDeployed = true;
                    if (objectCtrl.objectType == ObjectType.ThreeDLibrary)
                    {
                        if (!MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objId))
                        {
                            MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.Add(objId, currSelectedObj);
                        }
                    }

                    if (objectCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        if (!MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objId))
                        {
                            MS.GameMgr.Ins.photoBoothObjsInWorldDict.Add(objId, currSelectedObj);
                        }

                        objectCtrl.ShowOrHideAddTextObjs(false);
                    }

                    if (objectCtrl.objectItem != null)
                    {
                        objectCtrl.objectItem.obj = null;
                    }

                    //创建AB模型选择项
                    if (objectCtrl.objectType == ObjectType.AssetBundle)
                    {
                        if (objectCtrl.ABObjLikesAndViewsObj == null)
                        {
                            objectCtrl.CreateABObjLikesAndViewsObj();
                        }
                        else
                        {
                            objectCtrl.ABObjLikesAndViewsObj.GetComponent<ABObjLikesAndViews>()
                                .UpdateUIABObjId(objId);
                        }
                    }


                    if (!MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objId))
                    {
                        MS.GameMgr.Ins.objsInWorldDict.Add(objId, currSelectedObj);
                    }

                    if (objectCtrl.camViewDetectCubeObj != null)
                    {
                        GameObject obj = objectCtrl.camViewDetectCubeObj;
                        if (MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(obj))
                        {
                            MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(obj);
                        }

                        if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(obj))
                        {
                            MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(obj);
                        }
                    }

                    LocalData.isClickObject = false;
                    MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                    // After an add, the ArtCtrl on the selected object is disabled, ObjectCtrl is
                    // enabled, and the runtime-handles selection is cleared, so the object is no
                    // longer selected in the runtime editor.
                    ArtCtrl artCtrl = currSelectedObj.GetComponent<ArtCtrl>();
                    if (artCtrl != null)
                    {
                        artCtrl.enabled = false;
                    }

                    objectCtrl.enabled = true;

                    Battlehub.RTHandles.RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                    currSelectedObj = null;
                    Debugger.Log("添加一个全局游戏物体的信息到服务器成功！");
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Save GlobalObject Successfully !" });
                }
                else
                {
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Save GlobalObject Failed !" });
                }
            }

            // Reached after both outcomes of either path, so the wait hint opened at the start is
            // closed once the request is over.
            MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        }
    }

    /// <summary>
    /// Until the local player exists nothing is refreshed. After that, each frame copies the
    /// selection's transform into the controls and reapplies the button-group visibility, so the
    /// controls follow transform changes made outside this panel.
    /// </summary>
    void Update()
    {
        if (player == null)
        {
            if (PlayerRolesMaster.Ins.localPlayer != null)
            {
                player = PlayerRolesMaster.Ins.localPlayer;
            }

            return;
        }

        if (currSelectedObj != null)
        {
            UpdateObjectInfo(currSelectedObj);
            SwitchButtonGroup(currSelectedObj);
        }
    }

    /// <summary>
    /// Deletes the selected object. In EditorSpace it is only destroyed locally. Elsewhere the
    /// deploy state decides: an unregistered object fails, a Deployed one needs a server delete
    /// first, and a registered but undeployed one is removed locally at once. Unlike SaveObject, it
    /// does not look up the player itself, so it does nothing until Update has cached the player.
    /// </summary>
    private async void DeleteObject()
    {
        MS.AudioMgr.Ins.PlayClickAudio("Click", false);
        if (player == null) return;

        mirrorPlayer = player.GetComponent<MirrorPlayer>();
        if (currSelectedObj != null)
        {
            // EditorSpace deletions never touch the server or the global-object maps.
            if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
            {
                //判断是AIManager
                if (currSelectedObj.GetComponent<ObjectCtrl>().objectType == ObjectType.AIManager)
                {
                    EditorSpaceMgr.Ins.aiPlayersCount = 0; //清空aiPlayersCount ，否则无法再次设置！
                }

                Destroy(currSelectedObj);
                MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Delete space object successfully !" });
                LocalData.isClickObject = false;
                LocalData.currSelectedObj = null;
                LocalData.lastSelectedObj = null;
                MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
            }
            else
            {
                MS.UIMgr.Ins.Close(UIType.UIAnimTip2D);
                MS.GameMgr.Ins.StopIEDelayCloseUIOperateWaitHint();
                MS.UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, new object[] { "Deleting data ....." });
                bool isSucceed = false;
                // isSucceed gates every local removal below. It stays false when objectCtrl is
                // missing from TypeOfAllGlobalObjects, so such an object stays in the scene and a
                // Failed tip is shown.
                ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
                //判断1：是否为保存到本地缓存池的物体
                if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl))
                {
                    //判断2：被删除物体被保存到服务器了
                    if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects[objectCtrl] ==
                        ObjectInWorldType.Deployed)
                    {
                        //判断3：执行删除服务器数据
                        if (objectCtrl.objectType == ObjectType.ThreeDLibrary ||
                            objectCtrl.objectType == ObjectType.PhotoBooth)
                        {
                            // ThreeDLibrary and PhotoBooth records are deleted by objInWorldId
                            // directly; on this path their SrvPlayerNearbyGlobals entries are not
                            // removed, unlike in the generic branch below.
                            string url1 = "https://www.calrinia.example/api/v1/game/editor/material/deleteInfo";
                            Dictionary<string, string> formInfo1 = new Dictionary<string, string>();
                            formInfo1.Add("userId", GameStart.CurrentUserId);
                            formInfo1.Add("sessionId", GameStart.SessionId);
                            formInfo1.Add("id", objectCtrl.objInWorldId);

                            try
                            {
                                using var www1 = WebRequest.Post(url1, formInfo1);
                                www1.SetRequestHeader("Access-Control-Allow-Methods",
                                    "POST, GET, OPTIONS, DELETE");
                                www1.SetRequestHeader("Access-Control-Max-Age", "3600");
                                www1.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                www1.SetRequestHeader("Access-Control-Allow-Headers",
                                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                www1.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                www1.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                www1.SetRequestHeader("X-Calrinia-Auth",
                                    CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                await www1.SendWebRequest().ToUniTask();
                                if (www1.result == WebRequest.Result.Success)
                                {
                                    Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" + www1.downloadHandler.text);
                                    GlobalObjectsInWorldNetData respData =
                                        JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(www1.downloadHandler.text);
                                    // A status other than "200" is logged and leaves isSucceed
                                    // false, so the object stays in the scene.
                                    if (respData.status == "200")
                                    {
                                        isSucceed = true;
                                        Debugger.Log("被选中的全局物体从服务器删除成功！");
                                    }
                                    else
                                    {
                                        Debugger.LogError("被选中的全局物体从服务器删除失败！");
                                    }
                                }
                                else
                                {
                                    Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " +
                                                      www1.error);
                                }
                            }
                            catch (Exception exception)
                            {
                                Debugger.LogError("删除一个全局游戏物体时出错: " + exception.Message);
                            }
                        }
                        else
                        {
                            //被删除物体存在于服务器，需删除服务器数据
                            Debugger.Log("被删除物体存在于服务器，需删除服务器数据");
                            // Generic deployed objects are matched to their server record by
                            // scanning the SrvPlayerNearbyGlobals values. Without a match no
                            // request is sent, and the deletion ends as Failed.
                            GameEditorMaterialInfo info = null;
                            foreach (var t in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals)
                            {
                                if (objectCtrl == t.Value)
                                {
                                    info = t.Key;
                                    break;
                                }
                            }

                            if (info == null)
                            {
                                Debugger.Log("获取该物体对应的全局物体记录信息失败，内容为null！");
                            }
                            else
                            {
                                //判断4：从服务器上删除被删除物体的记录
                                string url1 = "https://www.calrinia.example/api/v1/game/editor/material/deleteInfo";
                                Dictionary<string, string> formInfo1 = new Dictionary<string, string>();
                                formInfo1.Add("userId", GameStart.CurrentUserId);
                                formInfo1.Add("sessionId", GameStart.SessionId);
                                formInfo1.Add("id", info.id);

                                try
                                {
                                    using var www1 = WebRequest.Post(url1, formInfo1);
                                    www1.SetRequestHeader("Access-Control-Allow-Methods",
                                        "POST, GET, OPTIONS, DELETE");
                                    www1.SetRequestHeader("Access-Control-Max-Age", "3600");
                                    www1.SetRequestHeader("Access-Control-Allow-Origin", "*");
                                    www1.SetRequestHeader("Access-Control-Allow-Headers",
                                        "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                                    www1.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                                    www1.SetRequestHeader("Access-Control-Expose-Headers", "*");
                                    www1.SetRequestHeader("X-Calrinia-Auth",
                                        CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                                    await www1.SendWebRequest().ToUniTask();
                                    if (www1.result == WebRequest.Result.Success)
                                    {
                                        Debugger.Log("删除一个全局游戏物体的信息发送到服务器成功：" +
                                                     www1.downloadHandler.text);
                                        GlobalObjectsInWorldNetData respData =
                                            JsonConvert.DeserializeObject<GlobalObjectsInWorldNetData>(
                                                www1.downloadHandler.text);
                                        // Both server maps are cleared only after the server
                                        // confirms with status "200".
                                        if (respData.status == "200")
                                        {
                                            isSucceed = true;
                                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Remove(
                                                info);
                                            LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID
                                                .Remove(info.id);
                                            Debugger.Log("被选中的全局物体从服务器删除成功！");
                                        }
                                        else
                                        {
                                            Debugger.LogError("被选中的全局物体从服务器删除失败！");
                                        }
                                    }
                                    else
                                    {
                                        Debugger.LogError("删除一个全局游戏物体的信息发送到服务器时网络出错: " +
                                                          www1.error);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Debugger.LogError("删除一个全局游戏物体时出错: " + exception.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // An object that is registered but was never deployed exists only locally,
                        // so it counts as deleted at once and just leaves
                        // LocalPlayerNearbyGlobals.
                        isSucceed = true;
                        if (LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(objectCtrl))
                        {
                            LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Remove(objectCtrl);
                        }

                        Debugger.Log("被删除物体未在服务器保存，可直接删除");
                    }
                }

                //执行从本地删除
                if (isSucceed)
                {
                    // Local teardown runs in this order: clear the selection and panel, drop the
                    // deploy state, remove the id from GameMgr's dictionaries, destroy the
                    // UIMySpaces rows, destroy the GameObject, then purge the caches keyed by
                    // fileID.
                    currSelectedObj = null;
                    LocalData.isClickObject = false;
                    MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                    Battlehub.RTHandles.RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
                    if (LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl))
                    {
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Remove(objectCtrl);
                    }

                    // The id-keyed dictionaries are touched only when objInWorldId is set, which
                    // SaveObject does after a successful add.
                    if (!String.IsNullOrEmpty(objectCtrl.objInWorldId))
                    {
                        if (MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            MS.GameMgr.Ins.threeDLibraryObjsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (MS.GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            MS.GameMgr.Ins.photoBoothObjsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (MS.GameMgr.Ins.objsInWorldDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            MS.GameMgr.Ins.objsInWorldDict.Remove(objectCtrl.objInWorldId);
                        }
                    }

                    // Both the all-objects list and the my-objects list in UIMySpaces may hold a
                    // row for this record; each row's GameObject is destroyed and its key removed.
                    if (MS.UIMgr.Ins.GetUI<UIMySpaces>() != null)
                    {
                        UIMySpaces uiMySpaces = MS.UIMgr.Ins.GetUI<UIMySpaces>();
                        if (uiMySpaces.allObejctsContent.objectItemInWorldsDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            Destroy(uiMySpaces.allObejctsContent.objectItemInWorldsDict[objectCtrl.objInWorldId]);
                            uiMySpaces.allObejctsContent.objectItemInWorldsDict.Remove(objectCtrl.objInWorldId);
                        }

                        if (uiMySpaces.myObejctsContent.objectItemInWorldsDict.ContainsKey(objectCtrl.objInWorldId))
                        {
                            Destroy(uiMySpaces.myObejctsContent.objectItemInWorldsDict[objectCtrl.objInWorldId]);
                            uiMySpaces.myObejctsContent.objectItemInWorldsDict.Remove(objectCtrl.objInWorldId);
                        }
                    }


                    // Unity's Destroy takes effect at the end of the frame, so objectCtrl.fileID
                    // can still be read for the cache removals that follow.
                    Destroy(objectCtrl.gameObject);

                    // UIMain has to be open here, because its camLookAtSpacePosObj is hidden
                    // without a null check.
                    MS.UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
                    LocalData.modelPrefabsCachePool.RemoveModelPrefab(objectCtrl.fileID);
                    MathCalc.customTileBounds.Remove(objectCtrl.fileID);
                    Debugger.Log("被选中的全局物体从本地删除成功！");
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D,
                        new object[] { "Delete GlobalObject Successfully !" });
                    LocalData.isClickObject = false;
                    LocalData.currSelectedObj = null;
                    LocalData.lastSelectedObj = null;
                    MS.UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                }
                else
                {
                    MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D,
                        new object[] { "Delete GlobalObject Failed !" });
                }

                if (mirrorPlayer.clonePlayerObj.activeSelf) //以飞行状态重启角色以移除飞行模型
                {
                    mirrorPlayer.SwitchToFlyMode();
                }

              
                // The wait hint is closed after 3 seconds through Invoke, for both outcomes of a
                // non-editor deletion.
                Invoke(nameof(DelayCloseUIOperateWaitHint), 3);
            }
        }
    }

    /// <summary>
    /// Target of the delayed Invoke in DeleteObject, referenced with nameof so the string and the
    /// method name stay in step.
    /// </summary>
    private void DelayCloseUIOperateWaitHint()
    {
        MS.UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }
    // 物体位置信息的所有方法
    //设置物体的位置信息的方法
    void OnSliderChangePosX(float value)
    {
        // The slider value is copied into the text only in EditorSpace; in the player-map scenes
        // the sliders are disabled, and UpdateObjectInfo sets the text instead.
        if(SceneMgr.Ins.GetCurrSceneName()== "EditorSpace")// editor
            inputFieldPosX.text = $"{sliderPosX.value}";
    }

    /// <summary>
    /// Parses the X field, clamps it to -100..100 in EditorSpace, then moves the slider and the
    /// object. A lone "-" is ignored so that a negative number can be typed. Typing "150" stores
    /// 100 and "-250" stores -100; outside EditorSpace, 150 goes to the transform unchanged, and
    /// only the slider clamps it to its own range.
    /// </summary>
    void OnInputFieldChangePosX(string str)
    {
        string valueX = str; //用于转换输入信息中小数点

        if (valueX.Contains("-") && valueX.Length == 1) return;

        // SwitchPointStr runs before any parse. The clamp replaces the string itself, so the
        // slider and the transform both parse the same clamped text.
        valueX = ToolMgr.Ins.SwitchPointStr(valueX);
        
        float X=float.Parse(valueX);
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (X >= 100)
            {
                valueX = "100";
            }

            if (X <= -100)
            {
                valueX = "-100";
            }
        }

        // Setting the slider raises OnSliderChangePosX, which in EditorSpace writes the slider's
        // formatted value back into this field; for example, "007" becomes "7".
        sliderPosX.value = float.Parse(valueX);

        if (currSelectedObj != null)
        {
            GameObject obj = currSelectedObj;
            // Only X changes; Y and Z are taken from the current local position.
            Vector3 pos = new Vector3(float.Parse(valueX), obj.transform.localPosition.y,
                obj.transform.localPosition.z);
            obj.transform.localPosition = pos;
        }
    }

    void OnSliderChangePosY(float value)
    {
        if(SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
            inputFieldPosY.text = $"{sliderPosY.value}";
    }

    /// <summary>
    /// Same steps as for the X field, writing only the Y component; the height of 3 set by the
    /// reset button lies inside the ±100 clamp.
    /// </summary>
    void OnInputFieldChangePosY(string str)
    {
        string valueY = str; //用于转换输入信息中小数点

        if (valueY.Contains("-") && valueY.Length == 1) return;

        valueY = ToolMgr.Ins.SwitchPointStr(valueY);
        
        var Y = float.Parse(valueY);
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (Y >= 100)
            {
                valueY = "100";
            }

            if (Y <= -100)
            {
                valueY = "-100";
            }
        }

        sliderPosY.value = float.Parse(valueY);

        if (currSelectedObj != null)
        {
            GameObject obj = currSelectedObj;
            Vector3 pos = new Vector3(obj.transform.localPosition.x, float.Parse(valueY),
                obj.transform.localPosition.z);
            obj.transform.localPosition = pos;
        }
    }

    void OnSliderChangePosZ(float value)
    {
        if(SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
            inputFieldPosZ.text = $"{sliderPosZ.value}";
    }

    /// <summary>
    /// Same steps as for the X field, writing only the Z component of the local position.
    /// </summary>
    void OnInputFieldChangePosZ(string str)
    {
        string valueZ = str; //用于转换输入信息中小数点

        if (valueZ.Contains("-") && valueZ.Length == 1) return;

        valueZ = ToolMgr.Ins.SwitchPointStr(valueZ);

        var Z = float.Parse(valueZ);
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (Z >= 100)
            {
                valueZ = "100";
            }

            if (Z <= -100)
            {
                valueZ = "-100";
            }
        }

        sliderPosZ.value = float.Parse(valueZ);

        if (currSelectedObj != null)
        {
            GameObject obj = currSelectedObj;
            Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y,
                float.Parse(valueZ));
            obj.transform.localPosition = pos;
        }
    }

    //设置物体的旋转信息的方法
    void OnSliderChangeRotate(float value)
    {
        // The rotation text is updated in every scene, unlike the position pairs.
        inputFieldRotate.text = $"{sliderRotate.value}";
    }

    /// <summary>
    /// Every minus sign is removed, so "-45" becomes 45, not 315. Values of 360 or more are stored
    /// as 359.99, so "400" gives 359.99. Only the object's Y Euler angle is replaced.
    /// </summary>
    void OnInputFieldChangeRotate(string str)
    {
        string valueR = str;
        if (valueR.Contains("-"))
        {
            valueR = valueR.Replace("-", "");
        }

        valueR = ToolMgr.Ins.SwitchPointStr(valueR);

        if (float.Parse(valueR) >= 360)
        {
            valueR = "359.99";
        }

        // Setting the slider makes OnSliderChangeRotate rewrite the text, so a clamped entry such
        // as "400" is shown as "359.99".
        sliderRotate.value = float.Parse(valueR);

        if (currSelectedObj != null)
        {
            GameObject obj = currSelectedObj;
            Vector3 rotate = new Vector3(obj.transform.localEulerAngles.x,
                float.Parse(valueR), obj.transform.localEulerAngles.z);

            obj.transform.localEulerAngles = rotate;
        }
    }

    //设置物体的缩放信息的方法
    void OnSliderChangeScale(float value)
    {
        inputFieldScale.text = $"{sliderScale.value}";
    }

    /// <summary>
    /// Scale text loses any minus sign and is capped at 10: "-2" gives 2 and "25" gives 10, and the
    /// result is applied to all three axes. The transform receives the parsed text rather than the
    /// slider value, so a value below the slider's minimum still reaches localScale.
    /// </summary>
    void OnInputFieldChangeScale(string str)
    {
        string valueS = str; //用于转换输入信息中小数点

        if (valueS.Contains("-"))
        {
            valueS = valueS.Replace("-", "");
        }

        valueS = ToolMgr.Ins.SwitchPointStr(valueS);

        if (float.Parse(valueS) >= 10)
        {
            valueS = "10";
        }

        // The slider is set first, so its listener rewrites the text; "25" is shown as "10", and
        // the field listener then runs once more with "10".
        sliderScale.value = float.Parse(valueS);

        if (currSelectedObj != null)
        {
            GameObject obj = currSelectedObj;
            Vector3 scale = Vector3.one * float.Parse(valueS);

            obj.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Copies the object's current transform into the controls and adjusts the layout for the
    /// object type; the selection must carry an ObjectCtrl. The position sliders are always
    /// written. The position texts are written only when none of the three fields has focus, and
    /// the rotation and scale sliders only when their own field is unfocused, so the per-frame call
    /// from Update does not overwrite what is being typed.
    /// </summary>
    public void UpdateObjectInfo(GameObject selectObj)
    {
        if (selectObj == null) return;

        GameObject obj = selectObj;

        ObjectType objType = selectObj.GetComponent<ObjectCtrl>().objectType;

        // Chairs cannot be scaled here: the scale group is hidden and the delete button moves to
        // local (0, 10, 0). Other types show the group and put the button back at (0, -80, 0). The
        // layout changes only while UISetSpaceInfo is open.
        if (objType == ObjectType.Chair)
        {
            if (MS.UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
            {
                if(setScaleObj.activeSelf)
                    setScaleObj.SetActive(false);
                
                btnDelete.transform.localPosition = Vector3.up * 10f; //删除秋千时将删除按键位置上移
            }
        }
        else
        {
            if (MS.UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
            {
                if(!setScaleObj.activeSelf)
                    setScaleObj.SetActive(true);
                
                btnDelete.transform.localPosition = Vector3.down * 80f; //还原删除按键位置
            }
        }

        Vector3 pos = obj.transform.localPosition;
        Vector3 rotate = obj.transform.localEulerAngles;
        Vector3 scale = obj.transform.localScale;

        // Slider values go through StringToDecimalNumber, while the field texts below use the raw
        // ToString output.
        float valuePx = StringToDecimalNumber(pos.x.ToString());
        float valuePy = StringToDecimalNumber(pos.y.ToString());
        float valuePz = StringToDecimalNumber(pos.z.ToString());

        sliderPosX.value = valuePx;
        sliderPosY.value = valuePy;
        sliderPosZ.value = valuePz;
        if (!inputFieldPosX.isFocused && !inputFieldPosY.isFocused && !inputFieldPosZ.isFocused)
        {
            inputFieldPosX.text = pos.x.ToString();
            inputFieldPosY.text = pos.y.ToString();
            inputFieldPosZ.text = pos.z.ToString();
        }

        if (!inputFieldRotate.isFocused)
        {
            sliderRotate.value = rotate.y;
        }

        if (!inputFieldScale.isFocused)
        {
            sliderScale.value = scale.x;
        }
    }

    /// <summary>
    /// Parses a float from text, first dropping a trailing decimal point: "3." becomes "3" and
    /// parses to 3, while "1.25" is parsed as given. Only the text after the first '.' is checked,
    /// so "1.2.3" is passed on whole.
    /// </summary>
    private float StringToDecimalNumber(string str)
    {
        string result = str;
        if (result.Contains("."))
        {
            string[] resultArray = result.Split('.');
            if (String.IsNullOrEmpty(resultArray[1]))
            {
                result = resultArray[0];
            }
            else
            {
                result = str;
            }
        }

        return float.Parse(result);
    }

    /// <summary>
    /// Coroutine that waits 0.1 s and then writes the selection's local position into the three
    /// text fields; it writes nothing if the selection was cleared in the meantime.
    /// </summary>
    private IEnumerator IEDelayUpdateInputFieldPos()
    {
        yield return new WaitForSeconds(0.1f);
        if (currSelectedObj != null)
        {
            Vector3 pos = currSelectedObj.transform.localPosition;

            inputFieldPosX.text = pos.x.ToString();
            inputFieldPosY.text = pos.y.ToString();
            inputFieldPosZ.text = pos.z.ToString();
        }
    }

    /// <summary>
    /// Chooses the button group by scene and, outside EditorSpace, whether save and delete can be
    /// used. The condition groups as (has a GlobalObjectItem owned by the current user) OR (name
    /// contains "Art"), because &amp;&amp; binds tighter than ||. So an object named ArtFrame is
    /// usable by anyone, and an object with no GlobalObjectItem is usable only through the name
    /// rule.
    /// </summary>
    public void SwitchButtonGroup(GameObject obj)
    {
        if (SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
        {
            if (OnlyDelete != null)
            {
                OnlyDelete.SetActive(true);
            }

            if (SaveDelete != null)
            {
                SaveDelete.SetActive(false);
            }
        }
        else
        {
            if (OnlyDelete != null)
            {
                OnlyDelete.SetActive(false);
            }

            if (SaveDelete != null)
            {
                SaveDelete.SetActive(true);

                if (obj != null)
                {
                    if (obj.GetComponent<GlobalObjectItem>() != null
                        && obj.GetComponent<GlobalObjectItem>().UserID == GameStart.CurrentUserId
                        || obj.name.Contains("Art"))
                    {
                        save_duplicate.interactable = true;
                        btnDelete_duplicate.interactable = true;
                        return;
                    }
                }

                // Every other case, including a null obj, leaves both buttons disabled.
                save_duplicate.interactable = false;
                btnDelete_duplicate.interactable = false;
            }
        }
    }

    private void OnDisable()
    {
        //自动清空上个物体的选中信息
        currSelectedObj = null;
        GameMgr.Ins.StopIEDelayCloseUIOperateWaitHint();
    }

    /// <summary>
    /// Removes the UpdateObjectInfo event registration; EventMgr.Ins is checked first because it
    /// can already be gone when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (EventMgr.Ins != null)
        {
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateObjectInfo);
        }
    }
}
