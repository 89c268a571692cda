/*
 * A 3D-library entry that lets the user drag a model into the scene. Starting a drag
 * asynchronously loads a prefab that shows the item's icon. Once that prefab is instantiated, the
 * model file is downloaded and loaded from memory with TriLib. The finished model is attached
 * under the prefab and given colliders. In the map scenes it is also registered with the prefab
 * cache and the global object manager. While the user drags, the object follows the raycast hit
 * under the mouse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TriLibCore;
using MS;

public class ThreeDLibraryItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Button btnThreeDLibrary;
    public string id;
    public string fileName;
    public ulong fileSize;
    public string modelName;
    public ThreeDLibraryType threeDLibraryType;
    public ThreeDLibraryInfo threeDLibraryInfo = new ThreeDLibraryInfo();
    public Image imgThreeDLibraryIcon;
    public Text txtThreeDLibraryName;
    private GameObject threeDLibraryObj;
    /// <summary>
    /// loadIndex counts progress reports at or above 1 since the last OnLoad, so the finishing work
    /// runs only for the first of them.
    /// </summary>
    private int loadIndex;

    private void Awake()
    {
        btnThreeDLibrary = imgThreeDLibraryIcon.GetComponent<Button>();
        btnThreeDLibrary.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
        });
    }

    private void OnEnable()
    {
    }

    public void SetThreeDLibraryItemInfo(Sprite sprite, ThreeDLibraryInfo threeDLibraryInfo, string id, string modelName, string modelType)
    {
        imgThreeDLibraryIcon.sprite = sprite;
        this.threeDLibraryInfo = threeDLibraryInfo;
        this.id = id;
        this.fileName = modelName;
        // fileSize must be a decimal string that fits a ulong; otherwise Parse throws.
        this.fileSize = ulong.Parse(threeDLibraryInfo.fileSize);
        // Every ".fbx" is removed from the name, so "Chair.fbx" becomes "Chair". fileName keeps
        // the name unchanged.
        string realModelName = modelName.Replace(".fbx", "");
        this.modelName = realModelName;
        txtThreeDLibraryName.text = realModelName;
        // '&' becomes '_' and spaces are dropped, so "Food & Drink" becomes "Food_Drink". A result
        // that names no ThreeDLibraryType makes Enum.Parse throw.
        string tempModelType = modelType.Replace('&', '_');
        tempModelType = tempModelType.Replace(" ", "");
        threeDLibraryType = (ThreeDLibraryType)System.Enum.Parse(typeof(ThreeDLibraryType), tempModelType);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The icon stops catching raycasts during loading and is re-enabled when the model
        // finishes or fails to load.
        imgThreeDLibraryIcon.raycastTarget = false;
        // Only the reference is dropped here; an object from an earlier drag stays in the scene.
        if (threeDLibraryObj != null)
        {
            threeDLibraryObj = null;
        }
        string threeDLibraryName3 = "3DLibraryPrefab";
        // Loading is asynchronous. The object appears in LoadObjectCompleteCallBack, and until
        // then OnDrag has nothing to move.
        AssetMgr.Ins.LoadAsset<GameObject>(threeDLibraryName3, LoadObjectCompleteCallBack);
    }

    private void LoadObjectCompleteCallBack(Object assetObj)
    {
        // A null asset ends the chain: no object is made and no download starts.
        if (assetObj == null)
        {
            return;
        }

        threeDLibraryObj = GameObject.Instantiate(assetObj as GameObject);
        threeDLibraryObj.name = modelName;
        string currSceneName = SceneMgr.Ins.GetCurrSceneName();
        // In the two map scenes the object goes under the georeference, with a globe anchor and a
        // GlobalObjectItem for the current user. In EditorSpace it goes under the space root. In
        // any other scene it stays at the root.
        if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
        {
            threeDLibraryObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
            threeDLibraryObj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
            threeDLibraryObj.AddComponent<GlobalObjectItem>().Init(id, GameStart.CurrentUserId);
        }
        if (currSceneName == "EditorSpace")
        {
            threeDLibraryObj.transform.parent = LocalData.spaceObjsRoot.transform;
        }
        threeDLibraryObj.transform.localScale = Vector3.one;
        // The object first faces the camera, and then its x and z rotation are zeroed. Only the
        // yaw is kept, so it turns toward the viewer but stands upright.
        threeDLibraryObj.transform.LookAt(Camera.main.transform);
        Vector3 rot = threeDLibraryObj.transform.localEulerAngles;
        threeDLibraryObj.transform.localEulerAngles = new Vector3(0, rot.y, 0);
        // The prefab's SpriteRenderer shows the item's icon 0.55 units up while the model loads.
        // It is hidden once loading completes. The prefab must also carry an ObjectCtrl.
        SpriteRenderer sr = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
        sr.sprite = imgThreeDLibraryIcon.sprite;
        sr.transform.localPosition = Vector3.up * 0.55f;
        threeDLibraryObj.GetComponent<ObjectCtrl>().SetThreeDLibraryInfo("", GameStart.CurrentUserId, "", id, fileName, fileSize.ToString(), modelName, "", "", "", ObjectType.ThreeDLibrary);
        ToolMgr.Ins.Download3DLibraryFile(threeDLibraryInfo, false, Download3DLibraryFileCallBack);
    }

    private void Download3DLibraryFileCallBack(ThreeDLibraryInfo threeDLibraryInfo, byte[] bytes)
    {
        // A failed download hands no bytes; it ends like a failed load.
        if (bytes == null)
        {
            OnError(null);
            return;
        }
        // The downloaded bytes are wrapped in a MemoryStream and loaded with the options from
        // ToolMgr. OnProgress and OnError report back to this item.
        var stream = new System.IO.MemoryStream(bytes);
        var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
        AssetLoader.LoadModelFromStream(stream, threeDLibraryInfo.fileName, null, OnLoad, null, OnProgress, OnError, null, assetLoaderOptions);
    }

    private void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        Debugger.Log("OnLoad   Model loaded. Loading materials.");
        loadIndex = 0;
    }

    private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
        Debugger.Log(string.Format("OnProgress   Loading Model. Progress: {0:P}", progress));
        if (progress >= 1)
        {
            // Repeated completion reports after the first do not reparent the model or add
            // colliders again.
            loadIndex++;
            if (loadIndex == 1)
            {
                Debugger.Log("Load complate");
                // The loaded root is placed at the object's origin with no rotation and half
                // scale. Its first child is also moved to the origin, so the root must have at
                // least one child.
                assetLoaderContext.RootGameObject.transform.parent = threeDLibraryObj.transform;
                assetLoaderContext.RootGameObject.transform.localPosition = Vector3.zero;
                assetLoaderContext.RootGameObject.transform.localEulerAngles = Vector3.zero;
                float scaleFactor = 0.5f;
                assetLoaderContext.RootGameObject.transform.localScale = Vector3.one * scaleFactor;
                assetLoaderContext.RootGameObject.transform.GetChild(0).localPosition = Vector3.zero;
                SpriteRenderer sr = threeDLibraryObj.GetComponentInChildren<SpriteRenderer>();
                if (sr != null)
                {
                    sr.gameObject.SetActive(false);
                }
                // 搜索子物体中含有的碰撞器关键字
                string[] colliderKey = { "house", "House", "Room", "room",
                                            "Door", "door", "Wall", "wall",
                                            "Plane", "plane", "Stair", "stair", "Rooftop", "rooftop"
                };
                // A renderer whose object name contains any keyword, with the case as listed, gets
                // a MeshCollider unless it already has one.
                MeshRenderer[] currHarshRenderers = threeDLibraryObj.GetComponentsInChildren<MeshRenderer>();
                int currHarshContain = 0;
                if (currHarshRenderers.Length > 0)
                {
                    for (int i = 0; i < currHarshRenderers.Length; i++)
                    {
                        for (int j = 0; j < colliderKey.Length; j++)
                        {
                            if (currHarshRenderers[i].gameObject.name.Contains(colliderKey[j]))
                            {
                                // 如果子物体带有关键字那就创建碰撞器
                                if (currHarshRenderers[i].gameObject.GetComponent<MeshCollider>() == null)
                                {
                                    currHarshRenderers[i].gameObject.AddComponent<MeshCollider>();
                                }
                                break;
                            }
                            currHarshContain++;
                        }
                        // The counter is declared once for the whole loop and only grows. Suppose
                        // the first renderer is named "Chair": it misses all 14 keywords, so the
                        // counter reaches 14. From then on, every renderer passes this check and
                        // gets a BoxCollider if it has no collider yet.
                        if (currHarshContain >= colliderKey.Length) // 如果子物体不带关键字那就创建盒碰撞器
                        {
                            if (currHarshRenderers[i].gameObject.GetComponent<Collider>() == null)
                            {
                                currHarshRenderers[i].gameObject.AddComponent<BoxCollider>();
                            }
                        }
                    }
                }
                // Skinned meshes go through the same keyword check, with their own counter.
                SkinnedMeshRenderer[] currSkinnedMeshRenderers = threeDLibraryObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                int currSkinnedMeshContain = 0;
                if (currSkinnedMeshRenderers.Length > 0)
                {
                    for (int i = 0; i < currSkinnedMeshRenderers.Length; i++)
                    {
                        for (int j = 0; j < colliderKey.Length; j++)
                        {
                            if (currSkinnedMeshRenderers[i].gameObject.name.Contains(colliderKey[j]))
                            {
                                // 如果子物体带有关键字那就创建碰撞器
                                if (currSkinnedMeshRenderers[i].gameObject.GetComponent<MeshCollider>() == null)
                                {
                                    currSkinnedMeshRenderers[i].gameObject.AddComponent<MeshCollider>();
                                }
                                break;
                            }
                            currSkinnedMeshContain++;
                        }
                        if (currSkinnedMeshContain >= colliderKey.Length) // 如果子物体不带关键字那就创建盒碰撞器
                        {
                            if (currSkinnedMeshRenderers[i].gameObject.GetComponent<Collider>() == null)
                            {
                                currSkinnedMeshRenderers[i].gameObject.AddComponent<BoxCollider>();
                            }
                        }
                    }
                }

                string currSceneName = SceneMgr.Ins.GetCurrSceneName();
                // In the map scenes the object is cached as a prefab under the library id, with
                // its size and the time. It gets a view-detection cube and is entered in the
                // global manager's dictionaries, as Undeployed and by its position. The
                // ContainsKey checks stop a second entry for the same ObjectCtrl.
                if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
                {
                    Model3DPrefabData mpd = new Model3DPrefabData();
                    mpd.id = threeDLibraryInfo.id; // 设置id用于存储管理
                    mpd.size = ulong.Parse(threeDLibraryInfo.fileSize);
                    mpd.creationTime = System.DateTime.Now;
                    mpd.prefab = threeDLibraryObj;
                    LocalData.modelPrefabsCachePool.AddModelPrefab(mpd);
                    ObjectCtrl objectCtrl = threeDLibraryObj.GetComponent<ObjectCtrl>();
                    objectCtrl.CreateCamViewDetectCube();
                    if (!LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.ContainsKey(objectCtrl))
                    {
                        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(objectCtrl, ObjectInWorldType.Undeployed);
                    }
                    if (!LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.ContainsKey(objectCtrl))
                    {
                        LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(objectCtrl, threeDLibraryObj.transform.position);
                    }
                }
                // The icon accepts raycasts again only here or in OnError.
                imgThreeDLibraryIcon.raycastTarget = true;
            }
        }
    }

    private void OnError(IContextualizedError obj)
    {
        // obj is null when the download failed, so it is read through ?. and the message then ends
        // with nothing.
        Debugger.LogError(string.Format("OnError   An error occurred while loading your Model: {0}", obj?.GetInnerException()));
        imgThreeDLibraryIcon.raycastTarget = true;
        Destroy(threeDLibraryObj);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (threeDLibraryObj != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The mask admits only layers 3, 17 and 18. When the ray hits nothing on those layers,
            // the object stays where it is.
            LayerMask layer = 1 << 3 | 1 << 17 | 1 << 18;
            if (Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, layer))
            {
                threeDLibraryObj.transform.position = hitInfo.point;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
