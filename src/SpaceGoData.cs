/*
 * A runtime editing panel for one selected space object, which keeps its input fields, sliders and
 * toggles in step with that object's transform. Update copies position, rotation and scale into
 * the controls every frame, except where a field has focus. The control handlers write edits back
 * to the transform. For ground models they also rebuild the box that CesiumBoxExcluder uses to cut
 * map tiles, and store it per space id in MathCalc.customTileBounds. Save runs in two stages: it
 * gathers grid-floor data and uploads the chosen ground image, then GetSpaceDataCallBack registers
 * the space as deployed and posts its geolocation and template JSON. Delete removes the space id
 * from every registry this code touches and closes the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CesiumForUnity;
using System.Collections.Specialized;
using UnityEngine.UI;
using UnityEngine.Networking;
using AYellowpaper.SerializedCollections;
using Battlehub.RTCommon;
using File = System.IO.File;
using Path = System.IO.Path;
using FileInfo = System.IO.FileInfo;
using GLTFast;
using Newtonsoft.Json.Linq;
using MS;

public class SpaceGoData : MonoBehaviour
{
    /// <summary>
    /// Created only when a picked image loads successfully. Save uploads the image only when both
    /// this material and groundImagePath are set.
    /// </summary>
    Material material;
    public InputField inputFieldImages;

    [Header("Set positon")]
    public InputField inputFieldPosX;
    public InputField inputFieldPosY;
    public InputField inputFieldPosZ;

    [Header("Set grid floor")]
    public GameObject setFloorObj;
    public Toggle toggleSetGridFloor;
    public GameObject setGridFloorObj;

    [Header("Set rotation")]
    public Button btnResetRotate;
    public Slider sliderRotate;
    public InputField inputFieldRotate;

    [Header("Set scale")]
    public Button btnResetScale;
    public Slider sliderScale;
    public InputField inputFieldScale;
    public GameObject scaleObj;

    [Header("Set Base Scale")]
    public Button btnResetBaseScale;
    public Slider sliderBaseScale;
    public InputField inputFieldBaseScale;

    [Header("Save and delete")]
    public Button btnSave;
    public Button btnDelete;
    public Button btnAddImage;
    public Button btnAddGround;
    public Transform bottomFunctionTf;

    public Button btnRefresh;
    public InputField inputRemovePara;

    /// <summary>
    /// Assigned from outside this class. OnEnable and Update read it to refresh the controls.
    /// OnDisable and a successful edit callback set it back to null.
    /// </summary>
    public GameObject currSelectedObj;
    /// <summary>
    /// Captured from currSelectedObj when Save or Refresh is clicked. The asynchronous save
    /// callbacks work on this object, not on whatever is selected when they run.
    /// </summary>
    GameObject currSpace;

    /// <summary>
    /// Set by the image picker before the texture finishes loading, so it can hold a path whose
    /// load failed.
    /// </summary>
    string groundImagePath = string.Empty;
    /// <summary>
    /// Wires every control once. The base-scale slider, field and reset button, and the add-image
    /// and add-ground buttons, are null-checked because they are optional.
    /// </summary>
    void Awake()
    {
        // Each position field moves the object along one axis and then re-centres its stored
        // tile-exclusion bounds through ChangeBounds.
        inputFieldPosX.onValueChanged.AddListener(OnInputFieldChangePosX);
        inputFieldPosY.onValueChanged.AddListener(OnInputFieldChangePosY);
        inputFieldPosZ.onValueChanged.AddListener(OnInputFieldChangePosZ);

        //网格地面 网格地面是否显示
        toggleSetGridFloor.onValueChanged.AddListener((isOn) =>
        {
            // The toggle only shows or hides the grid floor object. The object's data is left
            // unchanged.
            if (isOn)
            {
                setGridFloorObj.SetActive(true);
            }
            else
            {
                setGridFloorObj.SetActive(false);
            }
        });

        // Each slider and its field drive each other: the slider writes text, and the text handler
        // sets the slider and the transform. The cycle stops because Slider ignores an assignment
        // equal to its current value.
        sliderRotate.onValueChanged.AddListener(OnSliderChangeRotate);
        inputFieldRotate.onValueChanged.AddListener(OnInputFieldChangeRotate);
        sliderScale.onValueChanged.AddListener(OnSliderChangeScale);
        inputFieldScale.onValueChanged.AddListener(OnInputFieldChangeScale);
        if (sliderBaseScale != null)
        {
            sliderBaseScale.onValueChanged.AddListener(OnSliderChangeBaseScale);
        }
        if (inputFieldBaseScale != null)
        {
            inputFieldBaseScale.onValueChanged.AddListener(OnInputFieldChangeBaseScale);
        }

        btnResetRotate.onClick.AddListener(() => 
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // The slider is set to 0 and the text to "0", which re-enters the rotate handlers. The
            // assignment below then zeros all three Euler angles, not only Y.
            sliderRotate.value = 0;
            inputFieldRotate.text = "0";
            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localEulerAngles = Vector3.zero;
            }
        });
        btnResetScale.onClick.AddListener(()=>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // The slider is set to 1, and the field to the same value. The object then gets a
            // uniform scale of one on every axis.
            sliderScale.value = 1;
            inputFieldScale.text = "1.00";
            if (currSelectedObj != null)
            {
                currSelectedObj.transform.localScale = Vector3.one;
            }
        });

        // This reset sets the main scale slider and field to 1, not the base-scale ones. So the
        // base-scale controls keep showing their old value until they next change.
        if (btnResetBaseScale != null)
        {
            btnResetBaseScale.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                sliderScale.value = 1;
                inputFieldScale.text = "1.00";
                if (currSelectedObj != null)
                {
                    currSelectedObj.transform.localScale = Vector3.one;

                    // GetComponentInChildren also searches the selected object itself and returns
                    // the first match. Its base is reset to a uniform 45, including Y, unlike the
                    // slider path, which keeps Y at 1.
                    GameObject objBase = currSelectedObj.GetComponentInChildren<TranspOcclusCtrl>().gameObject;
                    objBase.transform.localScale = (Vector3.one * 45);
                }
            });
        }
        // First stage of saving: collect grid-floor data into templateData, upload any picked
        // ground image, then request the server space data. The rest of the save runs in
        // GetSpaceDataCallBack.
        btnSave.onClick.AddListener(()=>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currSelectedObj != null)
            {
                // Stored in the field so GetSpaceDataCallBack and HttpEditSpaceDataCallBack can
                // reach this object after the request returns.
                currSpace = currSelectedObj.transform.gameObject;
                SpaceTemplate spaceTemplate = currSpace.GetComponent<SpaceTemplate>();
                //添加主体模型网格地面里的模型到主体模型模板里
                if (spaceTemplate.gridFloorRoot != null)
                {
                    Transform parent = spaceTemplate.gridFloorRoot.transform;
                    // The floor container currently being edited in PutFloorOnGridMgr. Its
                    // floorModelsList holds the placed floor pieces.
                    GridTempl_FloorContainer currentContainer = PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer;
                    if (currentContainer != null)
                    {
                        List<GameObject> grids = currentContainer.floorModelsList;
                        if (grids != null && grids.Count >= 0)
                        {
                            List<FloorData> floor = new List<FloorData>();
                            for (int i = 0; i < grids.Count; i++)
                            {
                                Transform obj = grids[i].transform;
                                // worldPositionStays is false, so each piece keeps its local
                                // position, rotation and scale values under gridFloorRoot. Those
                                // local values are what get recorded below.
                                obj.SetParent(parent, false);
                                FloorCtrl floorCtrl = obj.GetComponent<FloorCtrl>();
                                FloorData floorData = new FloorData();
                                floorData.floorName = floorCtrl.floorName;
                                floorData.mapsName = floorCtrl.mapsName;
                                floorData.posData.posX = obj.localPosition.x;
                                floorData.posData.posY = obj.localPosition.y;
                                floorData.posData.posZ = obj.localPosition.z;
                                floorData.rotaData.rotaX = obj.localEulerAngles.x;
                                floorData.rotaData.rotaY = obj.localEulerAngles.y;
                                floorData.rotaData.rotaZ = obj.localEulerAngles.z;
                                // Only the X scale is stored, so a floor piece scaled unevenly is
                                // saved as uniform.
                                floorData.scale = obj.localScale.x;
                                // List.Contains uses FloorData's Equals. Each entry here is a
                                // fresh instance, so duplicates are only dropped if that equality
                                // compares field values.
                                if (!floor.Contains(floorData))
                                {
                                    floor.Add(floorData);
                                }
                            }
                            // Replaces the whole floor list, so pieces saved earlier but no longer
                            // in the container drop out.
                            spaceTemplate.templateData.floor = floor;
                        }
                    }
                }
                //上传图片并获取resourceId
                if (currSpace.GetComponentInChildren<CustomMapObjects>() != null)
                {
                    if (!string.IsNullOrEmpty(groundImagePath) && material != null)
                    {
                        NameValueCollection nvc = new NameValueCollection();
                        nvc.Add("userId", GameStart.CurrentUserId);
                        nvc.Add("sessionId", GameStart.SessionId);
                        nvc.Add("name", Path.GetFileName(groundImagePath));
                        nvc.Add("fileType", FileType.Picture.ToString());
                        // UploadMaterial returns the raw response body as a string, and that
                        // string is tested below.
                        string ret = ToolMgr.Ins.UploadMaterial(groundImagePath, string.Empty, nvc);
                        // Success is decided by substring tests. A body beginning {"status":2001
                        // also contains the prefix {"status":200, so it would pass the first test
                        // alone; that is why it is excluded explicitly, along with three other
                        // codes.
                        if (ret.Contains("{\"status\":200") && !ret.Contains("{\"status\":2001") && !ret.Contains("{\"status\":1003") && !ret.Contains("{\"status\":1004") && !ret.Contains("{\"status\":1006"))
                        {
                            Debugger.Log(ret);
                            JObject jsonObj = JObject.Parse(ret);
                            Debugger.Log("AddPicture jsonObj:" + jsonObj);
                            if (jsonObj != null)
                            {
                                // The "data" token is converted to a string and deserialized a
                                // second time as UploadFileData.
                                string dataValue = jsonObj["data"].ToString();
                                Debugger.Log(" UISetPictDescribeAndUrl    dataValue===" + dataValue);
                                if (!string.IsNullOrEmpty(dataValue))
                                {
                                    UploadFileData uploadFileData = Newtonsoft.Json.JsonConvert.DeserializeObject<UploadFileData>(dataValue);
                                    if (uploadFileData != null)
                                    {
                                        // Held on the template only. GetSpaceDataCallBack copies
                                        // it into templateData before serializing.
                                        spaceTemplate.SurfaceImageID = uploadFileData.id;
                                    }
                                }
                            }
                        }
                    }
                }
                // Saving continues asynchronously. Nothing after this call depends on the
                // response.
                ToolMgr.Ins.GetSpaceData(spaceTemplate.spaceId, GetSpaceDataCallBack);
            }
        });
        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currSelectedObj != null)
            {
                currSpace = currSelectedObj.transform.gameObject;
                // Refresh works only on ground models, matched by name with Unity's "(Clone)"
                // suffix removed, and only when a removal parameter has been typed.
                if (!string.IsNullOrEmpty(inputRemovePara.text) && GameStart.GroundModelNames.Contains(currSelectedObj.name.Replace("(Clone)", "")))
                {
                    SpaceTemplate spaceTemplate = currSpace.GetComponent<SpaceTemplate>();
                    // The typed value is kept on the template, so later bounds calculations in the
                    // scale handlers use it too.
                    spaceTemplate.RemoveTileCalcPara = float.Parse(inputRemovePara.text);
                    try
                    {
                        if (CesiumBoxExcluder.Instance != null)
                        {
                            CustomMapObjects surfaceBase = currSelectedObj.GetComponent<CustomMapObjects>();
                            if (surfaceBase != null)
                            {
                                UnityEngine.Object.Destroy(surfaceBase.gameObject);
                            }
                            //2、计算空间的bound大小
                            Bounds bounds;
                            // MathCalc.GetObjectBounds measures the object using
                            // RemoveTileCalcPara. A zero-size result is treated as no usable
                            // bounds, and nothing is updated.
                            bounds = MathCalc.GetObjectBounds(currSelectedObj.transform, spaceTemplate.RemoveTileCalcPara);
                            if (bounds.size != Vector3.zero)
                            {
                                Debugger.Log(currSelectedObj.name + " Refresh para Set bounds:" + bounds.ToString());

                                // The box is centred on the object's local position, keeps the X/Z
                                // footprint and is 1000 units tall. For example, a size of
                                // (40,12,30) at (5,0,5) gives a box spanning Y from -495 to 505.
                                Bounds boundsTmp = new Bounds(currSelectedObj.transform.localPosition, new Vector3(bounds.size.x, 1000f, bounds.size.z));
                                CesiumBoxExcluder.Instance.CustomBounds = boundsTmp;


                                // When the stored entry reads as null it is added; otherwise it is
                                // overwritten. Either way, customTileBounds then holds the new box
                                // for this space id.
                                if (MathCalc.customTileBounds[spaceTemplate.spaceId] == null)
                                {
                                    MathCalc.customTileBounds.Add(spaceTemplate.spaceId, boundsTmp);
                                }
                                else
                                {
                                    MathCalc.customTileBounds[spaceTemplate.spaceId] = boundsTmp;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debugger.Log(e.ToString());
                    }
                }
            }
        });
        // Delete removes the space's floor container and its id from every local and world
        // registry, destroys the space, drops both bounds tables' entries, clears selection state
        // and closes this panel.
        btnDelete.onClick.AddListener(()=>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            //删除空间模型及其网格
            if (currSelectedObj != null)
            {
                SpaceTemplate spaceTemplateData = currSelectedObj.GetComponent<SpaceTemplate>();

                // Each ContainsKey guard lets deletion proceed for a space that was never added to
                // that particular registry.
                if (PutFloorOnGridMgr.Ins.spaceFloorContainerDict.ContainsKey(spaceTemplateData.spaceId))
                {
                    Destroy(PutFloorOnGridMgr.Ins.spaceFloorContainerDict[spaceTemplateData.spaceId].gameObject);
                    PutFloorOnGridMgr.Ins.spaceFloorContainerDict.Remove(spaceTemplateData.spaceId);
                }
                //将本地存储的场景物体ID从字典种移除
                if (LocalData.currUndeployedSpacesIdDict.ContainsKey(spaceTemplateData.spaceId))
                {
                    LocalData.currUndeployedSpacesIdDict.Remove(spaceTemplateData.spaceId);
                }

                if (LocalData.currNewDeployedSpacesIdDict.ContainsKey(spaceTemplateData.spaceId))
                {
                    LocalData.currNewDeployedSpacesIdDict.Remove(spaceTemplateData.spaceId);
                }
                if (LocalData.allAroundSpacesDict.ContainsKey(spaceTemplateData.spaceId))
                {
                    LocalData.allAroundSpacesDict.Remove(spaceTemplateData.spaceId);
                }
                if (GameMgr.Ins.objsInWorldDict.ContainsKey(spaceTemplateData.spaceId))
                {
                    GameMgr.Ins.objsInWorldDict.Remove(spaceTemplateData.spaceId);
                }
                spaceTemplateData.DestroySelf();
                MathCalc.customTileBounds.Remove(spaceTemplateData.spaceId);
                MathCalc.CustomTileBoundsTable.Remove(spaceTemplateData.spaceId);
                // The shared selection flags are cleared as well as the local field, so other code
                // stops treating the deleted object as selected.
                LocalData.isClickObject = false;
                LocalData.currSelectedObj = null;
                LocalData.lastSelectedObj = null;
                UIMgr.Ins.Close(UIType.UISetSpaceGoData);
            }
        });
        // Rebuilds the ground surface: it destroys every existing CustomMapObjects in the
        // hierarchy and asks MathCalc.AddSurfaceToSpace for a new one. The returned coordinates
        // are shown in the OtherInfo text.
        if(btnAddGround != null)
        {
            btnAddGround.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                if (currSelectedObj != null)
                {
                    SpaceTemplate spaceTemplate = currSelectedObj.GetComponent<SpaceTemplate>();

                    CustomMapObjects[] surfaceBase = currSelectedObj.GetComponentsInChildren<CustomMapObjects>();
                    // GetComponentsInChildren returns an empty array rather than null when nothing
                    // matches, so the loop simply does nothing.
                    if (surfaceBase != null)
                    {
                        foreach (var item in surfaceBase)
                        {
                            Destroy(item.gameObject);
                        }
                    }
                    float[] coordinateList = MathCalc.AddSurfaceToSpace(spaceTemplate.spaceId, currSelectedObj, true, "");
                    if (coordinateList != null)
                    {
                        Transform otherInfoTF = this.transform.Find("OtherInfo");
                        if (otherInfoTF != null)
                        {
                            Text text = otherInfoTF.GetComponent<Text>();
                            if (text != null)
                            {
                                text.text = "";
                                // The coordinates are joined with trailing semicolons; for
                                // example, [1.5, 2, 3] becomes "1.5;2;3;".
                                foreach (float item in coordinateList)
                                {
                                    text.text = text.text + item.ToString() + ";";
                                }
                            }
                        }
                    }
                }
                
            });
        }
        if (btnAddImage != null)
        {
            btnAddImage.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                if (currSelectedObj != null)
                {
                    var title = "Open Image File";
                    var extensions = new[] {
                        new NativeFileBrowser.ExtensionFilter ("Image Files", "png", "jpg", "jpeg" ),
                        new NativeFileBrowser.ExtensionFilter ("JPG ", "jpg", "jpeg" ),
                        new NativeFileBrowser.ExtensionFilter ("PNG ", "png" ),
                    };
                    // The dialog allows multiple selection, but only the first chosen path is
                    // used.
                    var paths = NativeFileBrowser.StandaloneFileBrowser.OpenFilePanel(title, extensions, true);

                    if (paths != null && paths.Length > 0 && System.IO.File.Exists(paths[0]))
                    {
                        // The path is stored before the load starts. A later Save still needs the
                        // material, which is set only on a successful load.
                        groundImagePath = paths[0];
                        StartCoroutine(LoadTextureFromFile4(paths[0]));
                    }
                    else
                    {
                        // Shown both when the dialog is cancelled and when the first path no
                        // longer exists on disk.
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "No Image is selected!");
                    }
                }
            });
        }
    }

    /// <summary>
    /// 加载本地图片
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    IEnumerator LoadTextureFromFile4(string filePath)
    {
        // 使用UnityWebRequestTexture.GetTexture加载本地文件
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(filePath);

        // 发送请求并等待响应
        yield return www.SendWebRequest();

        // On success the texture goes into a new Standard-shader material. That material is handed
        // to CesiumBoxExcluder.Instance, and the file name is appended to the images field.
        if (www.result == UnityWebRequest.Result.Success)
        {
            // 下载成功，获取Texture2D
            Texture2D texture = DownloadHandlerTexture.GetContent(www);

            // 使用下载的Texture2D创建材质
            material = new Material(Shader.Find("Standard"));
            material.mainTexture = texture;            
            // CesiumBoxExcluder.Instance is used without a null check here, unlike in the bounds
            // handlers.
            CesiumBoxExcluder.Instance.material = material;
            // The field accumulates names: each successful pick appends the file name and a
            // separator string.
            inputFieldImages.text += new FileInfo(filePath).Name + ";/r/n";
        }
        else
        {
            // 下载失败，打印错误信息
            Debugger.LogError("下载失败：" + www.error);
        }
    }

    /// <summary>
    /// Waits three seconds before adding a MeshCollider, which takes its mesh from the MeshFilter
    /// present at that moment. The object is then moved to layer 8.
    /// </summary>
    IEnumerator SetGroundCollider(GameObject go)
    {
        yield return new WaitForSeconds(3);
        go.AddComponent<MeshCollider>();
        go.layer = 8;
    }

    /// <summary>
    /// Second stage of saving: marks the space deployed and moves its id from the undeployed
    /// registry to the deployed, around and world registries. It also moves its view-detection cube
    /// between lists, reads geolocation, serializes templateData and sends the edit request.
    /// </summary>
    void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        // Relies on currSpace having been set by the Save click that issued the request.
        Debugger.Log("currSpace============="+ currSpace.name);
        SpaceTemplate spaceTemplate = currSpace.GetComponent<SpaceTemplate>();
        spaceTemplate.isDeployed = true;
        //将本地存储的场景物体ID和gameobj从字典种移除并将物体命名设置为新的spaceSn把模型信息写到spaceTemplate脚本里。
        if (LocalData.currUndeployedSpacesIdDict.ContainsKey(spaceTemplate.spaceId))
        {
            LocalData.currUndeployedSpacesIdDict.Remove(spaceTemplate.spaceId);
        }
        //将地图上的新加载的（已部署）场景物体ID存储起来
        if (!LocalData.currNewDeployedSpacesIdDict.ContainsKey(spaceTemplate.spaceId))
        {
            LocalData.currNewDeployedSpacesIdDict.Add(spaceTemplate.spaceId, currSpace);
        }

        if (!LocalData.allAroundSpacesDict.ContainsKey(spaceTemplate.spaceId))
        {
            LocalData.allAroundSpacesDict.Add(spaceTemplate.spaceId, currSpace);
        }
        if (!GameMgr.Ins.objsInWorldDict.ContainsKey(spaceTemplate.spaceId))
        {
            GameMgr.Ins.objsInWorldDict.Add(spaceTemplate.spaceId, currSpace);
        }

        if (spaceTemplate.camViewDetectCubeObj != null)
        {
            GameObject camViewDetectCube = spaceTemplate.camViewDetectCubeObj;
            if (GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCube))
            {
                GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCube);
            }
            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCube))
            {
                GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCube);
            }
        }

        //获取经纬度并保存起来
        double lon = 0;
        double lat = 0;
        double height = 0;
        double scale = 0;
        double rotaY = 0;

        // CesiumGlobeAnchor's longitudeLatitudeHeight gives X as longitude, Y as latitude and Z as
        // height. Scale is taken from the X axis and rotation from Y only.
        CesiumGlobeAnchor anchor = currSpace.GetComponent<CesiumGlobeAnchor>();
        lon = anchor.longitudeLatitudeHeight.x;
        lat = anchor.longitudeLatitudeHeight.y;
        height = anchor.longitudeLatitudeHeight.z;
        scale = currSpace.transform.localScale.x;
        rotaY = currSpace.transform.localEulerAngles.y;
        Debugger.Log("lon========" + lon.ToString());
        Debugger.Log("lat========" + lat.ToString());
        Debugger.Log("height========" + height.ToString());
        Debugger.Log("isSupportDonation========" + newSpaceData.isSupportDonation.ToString());
        Debugger.Log("isSupportTicket========" + newSpaceData.isSupportTicket.ToString());
        Debugger.Log("isSupportTips========" + newSpaceData.isSupportTips.ToString());
        //保存当前选中的平台范围边长
        spaceTemplate.templateData.RemoveTileCalcPara = spaceTemplate.RemoveTileCalcPara;
        //地面平台材质贴图
        spaceTemplate.templateData.SurfaceImageID = spaceTemplate.SurfaceImageID;
        //将书本加入展示  书籍已经部署的flag  用于部署空间的场景删除了书本会再生成来展示
        BookConstants.isDeployedOfEBookFlag = true;
        string content = Newtonsoft.Json.JsonConvert.SerializeObject(spaceTemplate.templateData);
        int locationTypesModels = 2;
        //设置选中的场景模型的基本信息
        spaceTemplate.spaceLikesAndViews.SetSpaceInfo(newSpaceData, lon.ToString(), lat.ToString(), height.ToString(), scale.ToString());
        string country = newSpaceData.country;
        string address = newSpaceData.address;
        int countryMaxLength = 32;
        int addressMaxLength = 255;
        // Strings are cut to 32 characters for country and 255 for address; for example, a
        // 40-character country keeps its first 32.
        if (country.Length > countryMaxLength)
        {
            country = country.Substring(0, countryMaxLength);
        }
        if (address.Length > addressMaxLength)
        {
            address = address.Substring(0, addressMaxLength);
        }

        // The tip, donation and ticket flags sent are the template's own. The matching
        // newSpaceData values above are only logged.
        ToolMgr.Ins.HttpEditSpaceData(true,spaceTemplate.spaceId, spaceTemplate.templateId, newSpaceData.name, newSpaceData.detail.description
            , spaceTemplate.isSupportTips, spaceTemplate.isSupportDonation, spaceTemplate.isSupportTicket
            , content, lon.ToString(), lat.ToString(), height.ToString(), scale.ToString(), rotaY.ToString(), locationTypesModels.ToString()
            , country, address, HttpEditSpaceDataCallBack, HttpEditSpaceDataErrorCallBack);
    }

    private void Start()
    {
    }

    /// <summary>
    /// Fills the controls as soon as the panel opens, before the first Update.
    /// </summary>
    private void OnEnable()
    {
        if (currSelectedObj != null)
        {
            UpdateSpaceGoData(currSelectedObj);
        }
    }

    /// <summary>
    /// Runs every frame, so the controls follow gizmo or other external moves of the selected
    /// object.
    /// </summary>
    private void Update()
    {
        if (currSelectedObj != null)
        {
            UpdateSpaceGoData(currSelectedObj);
        }    
    }

    /// <summary>
    /// Runs after the server accepts the edit. It updates the space lists, resets the camera,
    /// restores auto-rotation, stops runtime-editor exposure by removing ExposeToEditor, and closes
    /// the panel.
    /// </summary>
    private void HttpEditSpaceDataCallBack(string spaceId) {
        if (UIMgr.Ins.GetUI<UIMySpaces>() != null)
        {
            AddDeployedSpaceItemById(spaceId);
        }
        UIMgr.Ins.GetUI<UIMain>().btnShowOrHidePlayer.gameObject.SetActive(false);
        UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.GetComponent<CamLookAtSpacePos>().ResetCam();
        SpaceTemplate spaceTemplate = currSpace.GetComponent<SpaceTemplate>();
        // Auto-rotation is turned back on only for templates flagged isAutoRotate.
        if (spaceTemplate.isAutoRotate)
        {
            spaceTemplate.isRotate = true;
        }
        Destroy(currSpace.GetComponent<ExposeToEditor>());
        LocalData.isClickObject = false;

        UIMgr.Ins.Close(UIType.UISetSpaceGoData);
        Debugger.Log("Edit space data success!");
        // Cleared after Close, so Update no longer rewrites controls for this object.
        currSelectedObj = null;
        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        // The success tip appears only in the two player-map scenes. Elsewhere the save finishes
        // silently apart from the log.
        if(sceneName == SceneName.PlayerMaps.ToString() || sceneName == SceneName.PlayerMapsMapBox.ToString())
        {
            var parameter = new object[] { "Successfully deployed the space!" };
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, parameter);
        }
    }

    /// <summary>
    /// 将已部署的空间添加到UI列表里
    /// </summary>
    /// <param name="spaceId"></param>
    public void AddDeployedSpaceItemById(string spaceId)
    {
        // Moves a space's item from the undeployed list to the deployed list. The old item is
        // removed from both the list and the dictionary before it is destroyed.
        if (UIMgr.Ins.GetUI<UIMySpaces>() != null)
        {
            CreatedSpaceContent myDeployedContent = UIMgr.Ins.GetUI<UIMySpaces>().myDeployedContent;
            CreatedSpaceContent myUndeployedContent = UIMgr.Ins.GetUI<UIMySpaces>().myUndeployedContent;
            SerializedDictionary<string, GameObject> createdSpaceItemsDict = myUndeployedContent.createdSpaceItemsDict;
            //从未部署列表中移除已存在的图标
            if (createdSpaceItemsDict.ContainsKey(spaceId))
            {
                GameObject itemTmp = createdSpaceItemsDict[spaceId];
                CreatedSpaceItem createdSpaceItemTmp = itemTmp.GetComponent<CreatedSpaceItem>();
                if (myUndeployedContent.createdSpaceItemsList.Contains(createdSpaceItemTmp))
                {
                    myUndeployedContent.createdSpaceItemsList.Remove(createdSpaceItemTmp);
                }
                createdSpaceItemsDict.Remove(spaceId);
                Destroy(itemTmp);
            }
            //如果已部署列表是活动的则添加图标
            if (myDeployedContent.gameObject.activeSelf)
            {
                myDeployedContent.AddDeployedSpaceItemById(spaceId);
            }
        }
    }

    /// <summary>
    /// 保存场景物体数据失败
    /// </summary>
    public void HttpEditSpaceDataErrorCallBack()
    {
        // The error handler only shows a tip. The panel, selection and registries changed in
        // GetSpaceDataCallBack stay as they are.
        var parameter = new object[] { "Save edited space data error." };
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, parameter);
    }

    /// <summary>
    /// 监听输入框文本变化
    /// </summary>
    /// <param name="str"></param>
    private void OnInputFieldChangePosX(string str)
    {
        // A field holding just "-" is skipped, so a user can start typing a negative number
        // without a parse. Other text goes through ToolMgr.SwitchPointStr before float.Parse.
        string inputStr = str;
        if(inputStr.Contains("-")&& inputStr.Length == 1)
        {
            return;
        }
        inputStr = ToolMgr.Ins.SwitchPointStr(inputStr);
        float value = float.Parse(inputStr);
        // Only X is replaced. Then ChangeBounds re-centres the stored exclusion box on the new
        // position.
        currSelectedObj.transform.localPosition = new Vector3(value, currSelectedObj.transform.localPosition.y, currSelectedObj.transform.localPosition.z);
        ChangeBounds();
    }

    private void OnInputFieldChangePosY(string str)
    {
        // Same flow as the X handler, applied to the Y component.
        string inputStr = str;
        if (inputStr.Contains("-") && inputStr.Length == 1)
        {
            return;
        }
        inputStr = ToolMgr.Ins.SwitchPointStr(inputStr);
        float value = float.Parse(inputStr);
        currSelectedObj.transform.localPosition = new Vector3(currSelectedObj.transform.localPosition.x, value, currSelectedObj.transform.localPosition.z);
        ChangeBounds();
    }

    private void OnInputFieldChangePosZ(string str)
    {
        // Same flow as the X handler, applied to the Z component.
        string inputStr = str;
        if (inputStr.Contains("-") && inputStr.Length == 1)
        {
            return;
        }
        inputStr = ToolMgr.Ins.SwitchPointStr(inputStr);
        float value = float.Parse(inputStr);
        currSelectedObj.transform.localPosition = new Vector3(currSelectedObj.transform.localPosition.x, currSelectedObj.transform.localPosition.y, value);
        ChangeBounds();
    }

    /// <summary>
    /// 场景物体旋转滑动条被改变时
    /// </summary>
    /// <param name="value"></param>
    private void OnSliderChangeRotate(float value)
    {
        // Setting the text fires OnInputFieldChangeRotate, and that handler is what actually
        // rotates the object.
        inputFieldRotate.text = sliderRotate.value.ToString();
    }

    /// <summary>
    /// 场景物体旋转输入框文本被改变时
    /// </summary>
    /// <param name="str"></param>
    private void OnInputFieldChangeRotate(string str)
    {
        // Minus signs are removed rather than wrapped, so "-30" becomes 30°. Values of 360 or more
        // become "359.99", so "400" turns into 359.99°.
        string inputStr = str;
        if (inputStr.Contains("-"))
        {
            inputStr = inputStr.Replace("-", "");
        }
        inputStr = ToolMgr.Ins.SwitchPointStr(inputStr);
        if (float.Parse(inputStr) >= 360)
        {
            inputStr = "359.99";
        }
        sliderRotate.value = float.Parse(inputStr);

        if (currSelectedObj != null)
        {
            GameObject objTmp = currSelectedObj;
            // Only the Y angle changes, keeping the current X and Z Euler angles.
            Vector3 eulerAngles = new Vector3(objTmp.transform.localEulerAngles.x, float.Parse(inputStr), objTmp.transform.localEulerAngles.z);
            objTmp.transform.localEulerAngles = eulerAngles;
        }
    }

    /// <summary>
    /// 场景物体缩放滑动条被改变时
    /// </summary>
    /// <param name="value"></param>
    private void OnSliderChangeScale(float value)
    {
        // Setting the text fires OnInputFieldChangeScale, which applies the scale and may rebuild
        // the bounds.
        inputFieldScale.text = sliderScale.value.ToString();
    }

    /// <summary>
    /// 场景物体缩放输入框文本被改变时
    /// </summary>
    /// <param name="str"></param>
    private void OnInputFieldChangeScale(string str)
    {
        // Signs are removed and values are capped at 1000; for example, "-2.5" becomes 2.5 and
        // "1500" becomes 1000. The scale is applied uniformly on all three axes.
        string inputStr = str;
        if (inputStr.Contains("-"))
        {
            inputStr = inputStr.Replace("-", "");
        }
        inputStr = ToolMgr.Ins.SwitchPointStr(inputStr);
        if (float.Parse(inputStr) >= 1000)
        {
            inputStr = "1000";
        }
        Debugger.Log("Set Bounds:" + (currSelectedObj != null ? currSelectedObj.name : string.Empty));

        sliderScale.value = float.Parse(inputStr);

        if (currSelectedObj != null)
        {
            GameObject objTmp = currSelectedObj;
            Vector3 localScale = Vector3.one * float.Parse(inputStr);
            objTmp.transform.localScale = localScale;
        }


        //更新平台切除边长
        if (currSelectedObj != null && GameStart.GroundModelNames.Contains(currSelectedObj.name.Replace("(Clone)", "")) && float.Parse(inputStr) < 100)
        {
            try
            {
                if (CesiumBoxExcluder.Instance != null)
                {
                    CustomMapObjects surfaceBase = currSelectedObj.GetComponent<CustomMapObjects>();
                    if (surfaceBase != null)
                    {
                        UnityEngine.Object.Destroy(surfaceBase.gameObject);
                    }
                    SpaceTemplate spaceTemplateData = currSelectedObj.GetComponent<SpaceTemplate>();
                    //2、计算空间的bound大小
                    Bounds bounds;
                    bounds = MathCalc.GetObjectBounds(currSelectedObj.transform, spaceTemplateData.RemoveTileCalcPara);
                    // A zero-size measurement removes the stored box for this space, whereas
                    // Refresh and base-scale leave it in place.
                    if (bounds.size != Vector3.zero)
                    {
                        Debugger.Log(currSelectedObj.name + " OnSliderChangeScale Set bounds:" + bounds.ToString());

                        Bounds boundsTmp = new Bounds(currSelectedObj.transform.localPosition, new Vector3(bounds.size.x, 1000f, bounds.size.z));
                        CesiumBoxExcluder.Instance.CustomBounds = boundsTmp;  

                        if(MathCalc.customTileBounds[spaceTemplateData.spaceId] == null)
                        {
                            MathCalc.customTileBounds.Add(spaceTemplateData.spaceId, boundsTmp);                            
                        }
                        else
                        {
                            MathCalc.customTileBounds[spaceTemplateData.spaceId] = boundsTmp;
                        }
                    }
                    else
                    {
                        MathCalc.customTileBounds.Remove(spaceTemplateData.spaceId);
                    }

                }
            }
            catch (Exception e)
            {
                Debugger.Log(e.ToString());
            }
        }
    }

    /// <summary>
    /// Scales the TranspOcclusCtrl child on X and Z only, keeping Y at 1; for example, a slider
    /// value of 20 gives (20,1,20). The exclusion box is then rebuilt from the new bounds.
    /// </summary>
    private void OnSliderChangeBaseScale(float value)
    {
        inputFieldBaseScale.text = sliderBaseScale.value.ToString();
        if (currSelectedObj != null)
        {

            GameObject objBase = currSelectedObj.GetComponentInChildren<TranspOcclusCtrl>().gameObject;
            // The text was just written from the slider value on the line above, so it reads back
            // that same number.
            Vector3 localScale = Vector3.one * float.Parse(inputFieldBaseScale.text);
            objBase.transform.localScale = new Vector3(localScale.x, 1f, localScale.z);
            // Adds a MeshCollider only once, the first time the base is scaled.
            if (objBase.GetComponent<MeshCollider>() == null)
            {
                objBase.AddComponent<MeshCollider>();
            }
            try
            {
                if (CesiumBoxExcluder.Instance != null)
                {
                    SpaceTemplate spaceTemplateData = currSelectedObj.GetComponent<SpaceTemplate>();
                    //2、计算空间的bound大小
                    Bounds bounds;
                    bounds = MathCalc.GetObjectBounds(currSelectedObj.transform, spaceTemplateData.RemoveTileCalcPara);
                    if (bounds.size != Vector3.zero)
                    {
                        Debugger.Log(spaceTemplateData.spaceId + "OnSliderChangeBaseScale Set bounds:" + bounds.ToString());

                        Bounds boundsTmp = new Bounds(currSelectedObj.transform.localPosition, new Vector3(bounds.size.x, 1000f, bounds.size.z));
                        CesiumBoxExcluder.Instance.CustomBounds = boundsTmp;

                        if (MathCalc.customTileBounds[spaceTemplateData.spaceId] == null)
                        {
                            MathCalc.customTileBounds.Add(spaceTemplateData.spaceId, boundsTmp);
                        }
                        else
                        {
                            MathCalc.customTileBounds[spaceTemplateData.spaceId] = boundsTmp;
                        }                      
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.Log(e.ToString());
            }
        }
    }

    /// <summary>
    /// Any minus sign sends the slider to 0, and the slider handler then writes "0" back into this
    /// field. So typing "-5" results in a base scale of 0 on X and Z.
    /// </summary>
    private void OnInputFieldChangeBaseScale(string str)
    {
        if (str.Contains("-"))
        {
            sliderBaseScale.value = 0;
        }
        else
        {
            sliderBaseScale.value = float.Parse(str);
        }
    }

    /// <summary>
    /// 更新空间物体的数据
    /// </summary>
    /// <param name="selectObj"></param>
    public void UpdateSpaceGoData(GameObject selectObj)
    {
        // Shows or hides the scale controls according to isCanScale and moves the bottom button
        // block to fit. It then copies the transform into the controls and shows the floor
        // controls only when a grid floor root exists.
        GameObject objTmp = selectObj;
        if (objTmp.GetComponent<SpaceTemplate>() != null)
        { 
            if (objTmp.GetComponent<SpaceTemplate>().isCanScale)
            {
                scaleObj.SetActive(true);
                bottomFunctionTf.transform.localPosition = new Vector3(0, -205, 0);
            }
            else
            {
                scaleObj.SetActive(false);
                bottomFunctionTf.transform.localPosition = new Vector3(0, -90, 0);
            }

        }
        Vector3 objectPos = objTmp.transform.localPosition;
        Vector3 objectRota = objTmp.transform.localEulerAngles;
        Vector3 objectScale = objTmp.transform.localScale;

        // Position texts are written only when none of the three fields has focus, so moving
        // between them does not wipe what is being typed.
        if (!inputFieldPosX.isFocused && !inputFieldPosY.isFocused && !inputFieldPosZ.isFocused)
        {
            inputFieldPosX.text = objectPos.x.ToString();
            inputFieldPosY.text = objectPos.y.ToString();
            inputFieldPosZ.text = objectPos.z.ToString();
        }
        if (!inputFieldRotate.isFocused)
        {
            // Setting the slider starts the slider-to-text-to-transform chain. It writes back the
            // same Y angle, leaving the object where it was.
            sliderRotate.value = objectRota.y;
        }
        if (!inputFieldScale.isFocused)
        {
            sliderScale.value = objectScale.x;
        }
        SpaceTemplate spaceTemplate = objTmp.GetComponent<SpaceTemplate>();
        if(setFloorObj != null)
        {
            if (spaceTemplate.gridFloorRoot != null)
            {
                setFloorObj.SetActive(true);
            }
            else
            {
                setFloorObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Writes the position fields from the selected object after a 0.2 second delay, and logs each
    /// value.
    /// </summary>
    private IEnumerator IEDelayUpdateInputFieldPos()
    {
        yield return new WaitForSeconds(0.2f);
        if (currSelectedObj != null)
        {
            Vector3 objectPos = currSelectedObj.transform.localPosition;
            inputFieldPosX.text = objectPos.x.ToString();
            inputFieldPosY.text = objectPos.y.ToString();
            inputFieldPosZ.text = objectPos.z.ToString();
            Debugger.Log("objectPos.x====="+ objectPos.x.ToString());
            Debugger.Log("objectPos.y====="+ objectPos.y.ToString());
            Debugger.Log("objectPos.z====="+ objectPos.z.ToString());
        }

    }

    private void OnDisable()
    {
        // Clearing the selection here stops the handlers and Update from acting on the object
        // while the panel is hidden.
        currSelectedObj = null;
    }

    private void OnDestroy()
    {
        // Checks EventMgr.Ins first, so teardown works even when the manager has already gone.
        if (EventMgr.Ins != null)
        {
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateSpaceGoData);
        }
    }

    /// <summary>
    /// 修改边界盒，通过改变了物体的位置
    /// </summary>
    private void ChangeBounds()
    {
        // Keeps the stored exclusion box centred on the object after a position edit, preserving
        // its X/Z size and the 1000 height. For example, a box of size (40,1000,30) moved to
        // (12,0,-3) is re-centred there. CesiumBoxExcluder.Instance.CustomBounds is not updated
        // here.
        if (currSelectedObj != null)
        {
            SpaceTemplate spaceTemplateData = currSelectedObj.GetComponent<SpaceTemplate>();
            if (spaceTemplateData != null)
            {
                if (MathCalc.customTileBounds[spaceTemplateData.spaceId] != null)
                {
                    MathCalc.customTileBounds[spaceTemplateData.spaceId] = new Bounds(currSelectedObj.transform.localPosition, new Vector3(((Bounds)MathCalc.customTileBounds[spaceTemplateData.spaceId]).size.x, 1000f, ((Bounds)MathCalc.customTileBounds[spaceTemplateData.spaceId]).size.z));
                }
            }
        }    
    }
}
