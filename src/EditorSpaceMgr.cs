/*
 * Sets up and runs the editing scene for one exhibition space. Awake reads the re-edit data from
 * LocalData to restore the AI role count, open the music and radio panels, and pick a skybox.
 * Start loads the space prefab by name, and Update places the player once both the player and
 * spaceObj exist, pulls back a fallen player, and handles delete and selection input. The
 * foundation material is swapped by two coroutines that share a material cache in
 * AssetMgr.Ins.assetObjsDict.
 */
using MS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using YooAsset;
using Unity.Mathematics;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Networking;
using Battlehub.RTHandles;
using UnityEngine.UI;

/// <summary>
/// 编辑器初始化场景脚本
/// </summary>

public partial class EditorSpaceMgr : Entity
{
    //展览馆场景实体
    private GameObject spaceObj;

    //展览馆场景实体物体的父物体
    public GameObject spaceObjectParObj;

    /// <summary>
    /// Parsed from a hex colour string in Start; stays at its default value if parsing fails.
    /// </summary>
    private Color selectColor;

    //GameObjects层级的Grid和Position网格用于摆放物体
    public RuntimeSceneInput runtimeSceneInput;

    /// <summary>
    /// Cached from PlayerRolesMaster in Update; while it is null, Update keeps asking for the
    /// current player every frame.
    /// </summary>
    private Transform player;

    //记录跟随角色原始位置
    public Vector3 camFollowPlayerLastPos;

    //记录跟随相机原始欧拉角度
    public Vector3 camFollowPlayerLastEuler;

    //记录跟随相机原始四元数
    public Quaternion camFollowPlayerLastQuat;

    /// <summary>
    /// Its Skybox is given the same material as the main camera in Awake, so both cameras show the
    /// same sky.
    /// </summary>
    public Camera TranspOcclusCam;

    //记录当前空间AI角色数量
    public int aiPlayersCount = 0;

    //展览馆的天空盒材质列表
    public List<Material> skyboxMatsList = new List<Material>();

    /// <summary>
    /// Shared instance of this manager, returned by the MS singleton helper.
    /// </summary>
    public static EditorSpaceMgr Ins
    {
        get { return MS.Singleton<EditorSpaceMgr>.Ins; }
    }

    /// <summary>
    /// Without re-edit data, aiPlayersCount is reset to 0 and no music or radio panel is opened.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 检查是否有重置的数据
        if (LocalData.currReEditNewSpaceData != null)
        {
            //记录重置的时候这些开关数据
            this.aiPlayersCount = LocalData.currReEditNewSpaceData.detail.SpaceAIRole.Count;

            //打开编辑展览馆时，音乐、播放器等需要开启
            NewSpaceData newData = LocalData.currReEditNewSpaceData;
            // The music and radio panels open only when the saved space detail enables them.
            if (newData.detail.isSupportPlayMusic)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayMusic);
            }
            if (newData.detail.isSupportRadioStation)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRadioStationControl);
            }
        }
        else
        {
            this.aiPlayersCount = 0;
        }

        //currEditSpaceName记录的格式为00020-空间名称 - Clone
        string spaceExName = LocalData.currEditSpaceName.Split('-')[0];
        // The prefix before the first '-' is compared with material names; for example "00020-Name
        // - Clone" gives "00020". With zero or one material in the list, the search is skipped and
        // the skybox is left as it is.
        if (this.skyboxMatsList.Count > 1)
        {
            for (int i = 0; i < this.skyboxMatsList.Count; i++)
            {
                if (this.skyboxMatsList[i].name == spaceExName)
                {
                    Camera.main.GetComponent<Skybox>().material = this.skyboxMatsList[i];
                    //透明相机的天空盒
                    this.TranspOcclusCam.GetComponent<Skybox>().material = this.skyboxMatsList[i];
                    break;
                }
            }
        }

        //UI打开空间餐厅面板时，新添加监听方法（不需要移除，它只是单纯替换当前空间底板）
        EventMgr.Ins.AddEvent(EventTypes.SetEditSpaceBaseMaterial, SetEditSpaceBaseMaterial);
    }

    protected override void Start()
    {
        base.Start();
        Debugger.Log("LocalData.currEditSpaceName=======" + LocalData.currEditSpaceName);
        ColorUtility.TryParseHtmlString("#FF5900", out this.selectColor);
        // An empty space name means no space prefab is loaded, so spaceObj stays null and Update
        // keeps the player floating.
        if (!string.IsNullOrEmpty(LocalData.currEditSpaceName))
        {
            //格式00002-Painter photographer studio
            string spaceAssetName = LocalData.currEditSpaceName;
            // These three stored space names are rewritten to the asset names that the loader
            // expects; any other name is passed through unchanged.
            if (spaceAssetName == "00002-Painter photographer studio")
            {
                spaceAssetName = "00002-Painter Photographer Studio";
            }
            if(spaceAssetName == "00022-CubeMediaWall")
            {
                spaceAssetName = "00022-Media Cube";
            }
            if (spaceAssetName == "00023-CubeMediaWall1" || spaceAssetName == "00023-Media Cube1")
            {
                spaceAssetName = "00023-Media Cube(no base)";
            }

            AssetMgr.Ins.LoadAsset<GameObject>(spaceAssetName, this.LoadSpaceCompleteCallBack);
        }

        // Closes the disconnect panel if it is still open when this scene starts.
        if (SingletonMono<UIMgr>.Ins.GetUI<UIDisconnect>() != null)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIDisconnect);
        }
    }

    /// <summary>
    /// Returns an empty string when no space is loaded or the template has no foundation object;
    /// otherwise returns the name of the foundation renderer's material.
    /// </summary>
    public string GetEditSpaceBaseCurrMatName()
    {
        if (this.spaceObj == null)
        {
            return "";
        }
        GameObject foundationObj = this.spaceObj.GetComponent<SpaceTemplate>().foundationObj;
        if (foundationObj == null)
        {
            return "";
        }

        string currBaseMatName = "";
        currBaseMatName = foundationObj.GetComponent<MeshRenderer>().material.name;

        Debugger.Log("matName==============" + currBaseMatName);
        
        return currBaseMatName;
    }

    /// <summary>
    /// 初始化展览馆地板材质
    /// </summary>
    public void InitSpaceBaseMaterial()
    {
        // The same null guards as the other material methods, so the coroutine can assume spaceObj
        // and its foundation exist.
        if (this.spaceObj == null)
        {
            return;
        }
        if (this.spaceObj.GetComponent<SpaceTemplate>().foundationObj == null)
        {
            return;
        }
        
        StartCoroutine("IEInitSpaceBaseMaterial");
    }

    /// <summary>
    /// Looks for the material named in LocalData in the shared cache and loads it through YooAsset
    /// on a miss, then applies it to the foundation.
    /// </summary>
    IEnumerator IEInitSpaceBaseMaterial()
    {
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;

        Material baseMat = null;
        string baseMatName = LocalData.currSpaceTemplateBaseMaterialName;
        if (assetObjsDict.ContainsKey(baseMatName))
        {
            baseMat = assetObjsDict[baseMatName] as Material;
            baseMat.name = baseMatName;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<Material>(baseMatName);
            yield return handle;
            // Checked again after the yield, because another coroutine may have cached the same
            // name during the load; Dictionary.Add would throw on a duplicate key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
            {
                AssetMgr.Ins.assetObjsDict.Add(baseMatName, handle.AssetObject);
            }
            baseMat = handle.AssetObject as Material;
            baseMat.name = handle.AssetObject.name;
        }

        SpaceTemplate spaceTplCmp = this.spaceObj.GetComponent<SpaceTemplate>();
        GameObject foundationObj = spaceTplCmp.foundationObj;
        // A transparent-base template keeps its own material and only gets white at alpha 30/255
        // (about 0.12). The loaded material stays in the cache but is not applied.
        if (spaceTplCmp.isCanSetTransparentBase)
        { 
            //底部材为装饰，当玩着进去后让地板透明，那么需要改变的是：地板设为透明材质，而不能使用基础材质
            foundationObj.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 30.0f/255);
        }
        else
        {
            foundationObj.GetComponent<MeshRenderer>().material = baseMat;
        }
    }

    /// <summary>
    /// 替换展览馆基础材质（处理：UI打开空间餐厅面板时，执行本地材质替换）
    /// </summary>
    /// <param name="args">材质名称和触发的开关</param>
    void SetEditSpaceBaseMaterial(object args)
    {
        // Event handler for SetEditSpaceBaseMaterial. It returns silently when the space or its
        // foundation is not there yet.
        if (this.spaceObj == null)
        {
            return;
        }
        GameObject foundationObj = this.spaceObj.GetComponent<SpaceTemplate>().foundationObj;
        if (foundationObj == null)
        {
            return;
        }

        // The event payload must be an object array holding the material name at index 0 and the
        // Toggle that fired it at index 1.
        object[] _objs = args as object[];

        string baseMatName = _objs[0].ToString();

        Debugger.Log("baseMatName=======" + baseMatName);

        Toggle currtoggle = _objs[1] as Toggle;

        // The toggle stays disabled until the coroutine has applied the material, which blocks
        // repeat clicks while the load is in progress.
        currtoggle.interactable = false;
        StartCoroutine(IESetEditSpaceBaseMaterial(foundationObj, currtoggle, baseMatName));
    }

    /// <summary>
    /// Uses the same cache-or-load steps as IEInitSpaceBaseMaterial, but for a material chosen in
    /// the UI, and then re-enables the toggle that started it.
    /// </summary>
    IEnumerator IESetEditSpaceBaseMaterial(GameObject foundation, Toggle toggle, string baseMatName)
    {
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;

        Material baseMat = null;
        if (assetObjsDict.ContainsKey(baseMatName))
        {
            baseMat = assetObjsDict[baseMatName] as Material;
            baseMat.name = baseMatName;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<Material>(baseMatName);
            yield return handle;
            // Checked again after the yield for the same reason as in IEInitSpaceBaseMaterial: a
            // parallel load may already have added the key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
            {
                AssetMgr.Ins.assetObjsDict.Add(baseMatName, handle.AssetObject);
            }
            baseMat = handle.AssetObject as Material;
            baseMat.name = handle.AssetObject.name;
        }

        if (this.spaceObj.GetComponent<SpaceTemplate>().isCanSetTransparentBase)
        {
            //底部材为装饰，当玩着进去后让地板透明，那么需要改变的是：地板设为透明材质，而不能使用基础材质
            foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 30.0f / 255);
        }
        else
        {
            foundation.GetComponent<MeshRenderer>().material = baseMat;
        }

        // Runs on both branches, so the toggle is released even when the transparent tint is used
        // in place of the material.
        toggle.interactable = true;
    }

    protected override void Update()
    {
        base.Update();
        // The setup branch runs only in the frame in which the player reference is first obtained;
        // after that, player is non-null and the fall check in the else branch runs.
        if (this.player == null)
        {
            this.player = PlayerRolesMaster.Ins.GetCurrPlayer();
            if (this.player == null)
            {
                return;
            }
            //角色初始化到展览馆
            if (this.spaceObj != null)
            {
                //当人物和空间房间物体都创建之后，准备完毕
                LocalData.isCanCtrlUser = true;
                LocalData.isOtherInterac = false;
                // Sends the two interaction flags to the networked player as well, so they match
                // the values just set in LocalData.
                if ((this.player != null) && (this.player.GetComponent<MirrorPlayer>() != null))
                {
                    MirrorPlayer localPlayer = this.player.GetComponent<MirrorPlayer>();
                    localPlayer.CmdSetOtherInteracBool(false);
                    localPlayer.CmdSetCanCtrlUserBool(true);
                }

                Transform playerEnterPoint = this.spaceObj.GetComponent<SpaceTemplate>().playerEnterPointTf;
                // The player is placed one unit above the entry point, facing its direction, at
                // 0.8 scale.
                this.player.transform.position = playerEnterPoint.position + Vector3.up * 1;
                this.player.transform.rotation = playerEnterPoint.transform.rotation;
                this.player.transform.localScale = Vector3.one * 0.8f;
                PlayerRolesMaster.Ins.localPlayer = this.player;
                
                //进入展馆的相机摄像机视角看着player
                Camera.main.transform.position = this.player.transform.position + (-this.player.transform.forward) * 2 + Vector3.up * 0.5f;
                // The camera was just placed 2 units behind and 0.5 above the player; for a player
                // at (0,1,0) facing +Z, that is (0,1.5,-2).
                Camera.main.transform.LookAt(this.player.transform.position);
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;

                // Physics is turned back on only after the player is on the entry point; the else
                // branch keeps the player kinematic at (0,1,0) until the space exists.
                this.player.GetComponent<Rigidbody>().isKinematic = false;

                LocalData.isLoading = false;
                //进入展馆后开始检测角色是否掉落
                LocalData.isStartDetectPlayerPos = true;
                // Loading ends here, and the player HUD and 3D container UI replace the loading
                // screen.
                SingletonMono<UIMgr>.Ins.Close(UIType.UILoading);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
                SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            }
            else
            {
                //初步未创建完毕展览馆
                this.player.transform.position = Vector3.up;
                //玩家先悬浮
                this.player.GetComponent<Rigidbody>().isKinematic = true;
            }

        }
        else
        {
            //掉到展览馆外面，则强制传送回展览馆
            if ((this.spaceObj != null) && (this.player.localPosition.y <= -15f))
            {
                // A player whose local height is -15 or lower is moved back to the entry point
                // itself, without the one-unit lift used on first placement.
                SpaceTemplate spaceTplCmp = this.spaceObj.GetComponent<SpaceTemplate>();
                this.player.transform.position = spaceTplCmp.playerEnterPointTf.transform.position;
                this.player.transform.eulerAngles = spaceTplCmp.playerEnterPointTf.transform.eulerAngles;
            }
        }

        // 编辑器中按下删除键，删除正在编辑的物体
        if (Input.GetKeyDown(KeyCode.Delete) && LocalData.currSelectedObj != null)
        {
            // Delete only hides the selected object with SetActive(false) and does not destroy it;
            // objects of other types, or without ObjectCtrl, are ignored.
            GameObject currSelectedObj = LocalData.currSelectedObj;
            if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
            {
                var objCtrlCMP = currSelectedObj.GetComponent<ObjectCtrl>();
                switch (objCtrlCMP.objectType)
                {
                    case ObjectType.Art:
                    case ObjectType.ArtNFTPict:
                    case ObjectType.Painting:
                    case ObjectType.Video:
                    case ObjectType.YoutubeVideo:
                    case ObjectType.ArtEBook:
                        currSelectedObj.SetActive(false);
                        break;

                }
            }
        }

        //用于实现点击3D物体外 编辑的物体失去焦点
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Inverts a mask of bits 8 and 16, so the ray hits every layer except layers 8 and 16.
            LayerMask seeSpaceLayer = ~((1 << 8) | (1 << 16));
            Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, seeSpaceLayer);
            // isClickObject is cleared only when the pointer is over UI and the selected UI object
            // carries the "SetObjectInfo" tag.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                var currUIObj = EventSystem.current.currentSelectedGameObject;
                if (null != currUIObj)
                {
                    //点击在了UI物体上，检测物体是否修改描述情况
                    if (currUIObj.tag == "SetObjectInfo")
                    {
                        LocalData.isClickObject = false;
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Stopping by name first leaves at most one delayed click check pending per mouse
            // release.
            StopCoroutine("IEDelayJudgeWhetherClickObject");
            StartCoroutine("IEDelayJudgeWhetherClickObject");
        }

        if (LocalData.isClickObject)
        {
            // While isClickObject is set, the current selection from the runtime scene is copied
            // into LocalData each frame, provided its object is active.
            if (null != RuntimeSceneComponent.Ins && null != RuntimeSceneComponent.Ins.Selection.activeTransform
                    && RuntimeSceneComponent.Ins.Selection.activeTransform.gameObject.activeSelf)
            {
                LocalData.currSelectedObj = RuntimeSceneComponent.Ins.Selection.activeTransform.gameObject;
            }
        }
    }

}
