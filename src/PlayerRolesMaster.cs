/*
 * Builds and manages the local player's two avatars, a walking figure in playerRun and a flying
 * drone in playerFly, plus the objects that stand for remote players, and records them in
 * PlayersTalbe under keys made of a user id and a suffix. Awake hooks the networking controller,
 * and Start fetches the player bundle and schedules InitMasterPlayer one second later. That path
 * loads the skin, whose callback configures the walker and then sets camera, UI and activity by
 * LocalData.currSceneName. The current avatar is chosen by the MirrorPlayer state on localPlayer,
 * "Fly" or "Run", so most public methods need localPlayer assigned first.
 */
using MS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TriLibCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using YooAsset;
using Mapbox.Utils;
using NWH.Common.SceneManagement;
using ThirdPersonCamera;
using Cysharp.Threading.Tasks;
using GLTFast;
using Newtonsoft.Json;

/// <summary>
/// Remote players are found again by name as direct children of this transform,
/// "PlayerOthersDron&lt;id&gt;" for the drone and "PlayerOthersMain&lt;id&gt;" for the walker, so
/// those naming patterns must stay in step across the create, exit and mode-switch code.
/// </summary>
public class PlayerRolesMaster : MonoBehaviour
{
    /// <summary>
    /// Raised only by OnChatMessageReceiver, always with the shared infoArgs instance, whose
    /// Information holds the raw chat JSON received in ProcessServerMessage.
    /// </summary>
    public event EventHandler<InformationEventArgs> ChatMessageReceiver;
    private float uptoTime = 0.08f;
    private float passedTime;
    /// <summary>
    /// Taken from GameStart in Awake; every outgoing message in this class goes through its
    /// SendMsg, so methods that send must run after Awake.
    /// </summary>
    private BestHttpController networking;

    private PlayerRoles myPlayer;
    /// <summary>
    /// Filled in Start; CreatePlayerRole, CreateOtherPlayerRole and InitDroneAvatar load
    /// "PlayerFly" and skin prefabs from it, so they must not run before Start.
    /// </summary>
    private AssetBundle abNetPlayer;
    /// <summary>
    /// Template for the local drone, set by LoadDroneCompletedCallBack or by the glTF loader;
    /// InitDroneAvatarDirectly waits until it is non-null and then clones it rather than using it
    /// directly.
    /// </summary>
    private GameObject playerDrone;
    /// <summary>
    /// Starts as "Drone_white" on GROUND and becomes "flying_drone" once either drone builder runs.
    /// </summary>
    private string currentPlayerPrefabName;
    /// <summary>
    /// Assigned to the head, clothing, skin and shoe renderers of remote skins built by
    /// CreatePlayerRole.
    /// </summary>
    public Material material;
    /// <summary>
    /// Drone controller goes on every drone object; person controller on remote walkers and on the
    /// local walker outside WATER; the underwater controller only on the local walker in WATER.
    /// </summary>
    public RuntimeAnimatorController droneAnimController;
    public RuntimeAnimatorController personAnimController;
    public RuntimeAnimatorController underWaterController;
    [HideInInspector]
    public GameObject playerFly;
    [HideInInspector]
    public GameObject playerRun;
    public CreateCustomBuildings createCustomBuildings;
    public Mapbox.Unity.Map.AbstractMap abstractMap;
    /// <summary>
    /// Parent for the local walker; when unassigned, the walker is parented under this transform
    /// instead.
    /// </summary>
    public Transform localPlayerPar;
    /// <summary>
    /// Carries the MirrorPlayer whose currPlayerState selects the current avatar; many methods call
    /// GetComponent on it without a null check, so it must be assigned before they run.
    /// </summary>
    public Transform localPlayer;
    private MirrorPlayer mirrorPlayer;
    public PlayerCoordinates playerCoordinates;
    [HideInInspector]
    public ReadyPlayerAvatarLoader avatarLoader;
    /// <summary>
    /// Guard for TriLib progress callbacks: OnLoad resets it and OnProgress builds the walker only
    /// on the first report that reaches 1.
    /// </summary>
    private int loadIndex;
    private int sendcount;
    /// <summary>
    /// Incremented for each non-empty server message and printed with sendcount in the log lines of
    /// ProcessServerMessage.
    /// </summary>
    private int receiveCount;
    /// <summary>
    /// Keys are a user id plus a suffix: the local player uses "&lt;id&gt;Run" and "&lt;id&gt;Fly";
    /// remote players use "&lt;id&gt;Fly", "&lt;id&gt;Run" and "&lt;id&gt;otherRun". Entries are
    /// added with Dictionary.Add, which throws ArgumentException on a duplicate key, so each
    /// builder can run only once per id.
    /// </summary>
    public Dictionary<string, PlayerRoles> PlayersTalbe = new Dictionary<string, PlayerRoles>();
    private float terrainHeight = 5;
    public static Queue<string> MessageQueue = new Queue<string>();
    public static PlayerRolesMaster Ins { get { return Singleton<PlayerRolesMaster>.Ins; } }

    #region Player With Drone Model

    /// <summary>
    /// Runs before Start: clears the drop-position flag, prepares the avatar loader and registers
    /// for the one-shot network init callback.
    /// </summary>
    private void Awake()
    {
        ResetLocaData();

        avatarLoader = GetComponent<ReadyPlayerAvatarLoader>();

        Debugger.Log(GameStart.DroneUrl);


        // Only GROUND sets a default drone prefab name here; other scenes leave it null until a
        // drone builder runs.
        if (LocalData.currSceneName == "GROUND")
        {
            currentPlayerPrefabName = "Drone_white";
        }

        networking = GameStart.getNetworkingController();
        // InitPlayerOnNet unsubscribes itself on its first call, so this registration fires at
        // most once.
        networking.InitPlayerHandler += InitPlayerOnNet;
        networking.IsInitUser = true;
        networking.id = GameStart.CurrentUserId;
        // The socket is opened only when it is not already open, so re-entering a scene reuses an
        // existing connection.
        if (!networking.IsSocketOpened)
        {
            networking.OpenWebSocket();
        }
    }

    public Dictionary<string, GameObject> demoHallObjDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Destroys every stored object and empties the dictionary; Unity's Destroy takes effect at the
    /// end of the frame, but the entries are gone immediately.
    /// </summary>
    public void DestroyDemoHall()
    {
        if (demoHallObjDict.Count > 0)
        {
            foreach (var item in demoHallObjDict)
            {
                Destroy(item.Value);
            }
            demoHallObjDict.Clear();
        }
    }

    /// <summary>
    /// Awake clears this flag; DelayInit sets it again when no deliverable address is pending.
    /// </summary>
    public void ResetLocaData()
    {
        LocalData.isRaySetDropPos = false;
    }

    /// <summary>
    /// The loaded asset must be a GameObject, because the as-cast yields null otherwise and the tag
    /// assignment then fails. It becomes the template only; on GROUND the coroutine clones it into
    /// playerFly.
    /// </summary>
    private void LoadDroneCompletedCallBack(UnityEngine.Object assetObj)
    {
        playerDrone = assetObj as GameObject;
        playerDrone.gameObject.tag = "Player";
        if (LocalData.currSceneName == "GROUND")
        {
            StartCoroutine(InitDroneAvatarDirectly());
        }

    }

    void Start()
    {
        // Refreshes ambient lighting and reflections from the current skybox before any avatar is
        // created.
        DynamicGI.UpdateEnvironment();
        abNetPlayer = GameStart.getPlayerAB();
        // The one-second delay gives the scene time to settle before the local player is built;
        // OnDisable cancels it if the component is disabled first.
        Invoke("DelayInitMasterPlayer", 1f);
    }
    private void OnDisable()
    {
        CancelInvoke("DelayInitMasterPlayer");
    }

    private void DelayInitMasterPlayer()
    {
        InitMasterPlayer(GameStart.CurrentUserId);
    }

    private void ReceivePlayerDrone()
    {
    }

    public void GlTFastLoadModel()
    {

    }

    /// <summary>
    /// One token shared by every glTF load; once it is cancelled, pending loads and any later ones
    /// stop at their next check.
    /// </summary>
    private CancellationTokenSource tokenSource = new CancellationTokenSource();
    /// <summary>
    /// Parses a binary glTF from memory, instantiates its main scene under this transform, and then
    /// picks the drone template out of the result. A cancellation before parsing runs onError,
    /// while a cancellation between parsing and instantiation disposes the import and runs neither
    /// callback.
    /// </summary>
    private async void LoadGltfBinaryFromMemory(byte[] externalDatas, Action<GameObject> onSuccess = null, Action onError = null)
    {
        var gltf = new GltfImport();
        bool _success = false;
        // The check comes before any work, so a token cancelled earlier ends the load at once and
        // still reports through onError.
        if (tokenSource.Token.IsCancellationRequested)
        {
            gltf.Dispose();
            Debugger.Log("cancel load");
            onError?.Invoke();
            return;
        }
        try
        {
            _success = await gltf.LoadGltfBinary(
                externalDatas,
                null,
                null,
                tokenSource.Token
            );
            Debugger.Log("LoadGltfBinary");
        }
        catch (Exception ex)
        {
            _success = false;
            Debugger.LogError(ex.Message ?? "");
            onError?.Invoke();
        }
        if (_success)
        {
            if (tokenSource.Token.IsCancellationRequested)
            {
                _success = false;
                Debugger.Log("cancel load");
                gltf.Dispose();
                return;
            }
            try
            {
                // The scene goes under this component's transform, which is why the later child
                // search can find it by walking this object's hierarchy.
                _success = await gltf.InstantiateMainSceneAsync(transform, tokenSource.Token);
                Debugger.Log("InstantiateMainSceneAsync");
            }
            catch (Exception ex)
            {
                _success = false;
                Debugger.LogError(ex.Message ?? "");
                onError?.Invoke();
            }
        }
        if (_success)
        {
            Debugger.Log("success");
            // onSuccess receives this component's own GameObject, not the root of the imported
            // scene.
            onSuccess?.Invoke(gameObject);

            // GetComponentsInChildren includes this object itself and skips inactive children;
            // every transform whose name contains "Sketchfab" becomes playerDrone in turn, and
            // each match starts its own InitDroneAvatarDirectly on GROUND.
            var children = gameObject.GetComponentsInChildren<Transform>();
            if (children.Length > 0)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    if (children[i].name.Contains("Sketchfab"))
                    {
                        Debugger.Log("child[i].name" + children[i].name);
                        Debugger.Log(children[i].name);
                        playerDrone = children[i].gameObject;
                        playerDrone.gameObject.tag = "Player";
                        // Parks the template 200 units below its parent so it stays out of view
                        // while clones are made from it.
                        playerDrone.transform.localPosition = new Vector3(0, -200, 0);
                        if (LocalData.currSceneName == "GROUND")
                        {
                            StartCoroutine(InitDroneAvatarDirectly());
                        }
                    }
                }
            }
        }
        else
        {
            Debugger.Log("failed");

        }
    }

    #endregion Player With Drone Model

    /// <summary>
    /// Shows or hides every skinned mesh under the walker while the player is not flying; in "Fly"
    /// state, or with no walker, nothing changes.
    /// </summary>
    public void SetPlayerRunSkin(bool isShow)
    {
        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState != "Fly")
        {
            if (playerRun != null)
            {
                var skinMeshs = playerRun.GetComponentsInChildren<SkinnedMeshRenderer>();
                if (skinMeshs.Length > 0)
                {
                    if (isShow)
                    {
                        for (int i = 0; i < skinMeshs.Length; i++)
                        {
                            skinMeshs[i].enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < skinMeshs.Length; i++)
                        {
                            skinMeshs[i].enabled = false;
                        }
                    }


                }
            }

        }
    }

    /// <summary>
    /// Predicate for WaitUntil in InitDroneAvatarDirectly; Unity's null comparison also treats a
    /// destroyed template as missing.
    /// </summary>
    private bool IsPlayerPlayerDroneDone()
    {
        if (playerDrone == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Has an EventHandler signature; switches to walking only when the entry state is "person" and
    /// the walker already exists.
    /// </summary>
    private void ShowPersonPlayer(object sender, InformationEventArgs arg)
    {
        if (GameStart.ComeInState == "person")
        {
            if (GameStart.ComeInState == "person")
            {
                if (playerRun != null)
                {
                    StartCoroutine(ChangeStateToPerson());
                }
            }

        }
    }

    /// <summary>
    /// Waits until a ray under the camera hits a collider, hides the drone, places the walker 5
    /// units above its parent, leaves fly mode, and after one second shows the walker. playerFly
    /// must exist here because it is not null-checked.
    /// </summary>
    IEnumerator ChangeStateToPerson()
    {

        yield return new WaitUntil(IsMapInitialized);
        playerFly.SetActive(false);
        playerRun.transform.localPosition = new Vector3(0, 5, 0);
        MathCalc.IsFlyMode = false;
        yield return new WaitForSeconds(1f);
        playerRun.SetActive(true);
        yield return new WaitForSeconds(3f);
    }


    /// <summary>
    /// True only when both MathCalc flags are set and every descendant of the object named
    /// "CitySimulatorMap", apart from those whose names contain "TileProvider", has a MeshCollider;
    /// a single tile without one makes the whole result false. That object must exist, because
    /// GameObject.Find returns null otherwise.
    /// </summary>
    bool IsMapLoaded()
    {
        bool isLoaded = false;
        if (MathCalc.IsTileFinished && MathCalc.IsMapInitialized)
        {
            isLoaded = true;
            var tempTrans = GameObject.Find("CitySimulatorMap").transform.GetComponentsInRealChildren<Transform>(false);
            for (int i = 0; i < tempTrans.Length; i++)
            {
                if (!tempTrans[i].gameObject.name.Contains("TileProvider"))
                {
                    if (tempTrans[i].gameObject.GetComponent<MeshCollider>() == null)
                    {
                        isLoaded = false;
                    }
                }
            }
        }
        return isLoaded;
    }

    /// <summary>
    /// Probes straight down from 100 units above the current avatar and reports whether the first
    /// collider hit has "Water" in its name. For example, a walker at y = 12 casts from y = 112, so
    /// a roof above water is hit first and the result is false.
    /// </summary>
    public bool IsOnWaterLayer()
    {
        Transform currTrans = null;
        // When the state is neither "Fly" nor "Run", currTrans stays null and the ray cannot be
        // built, so the state must be one of those two.
        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
        {
            currTrans = playerFly.transform;
        }
        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
        {
            currTrans = playerRun.transform;
        }

        Ray ray = new Ray(currTrans.transform.position + Vector3.up * 100, -Vector3.up);
        Debug.DrawRay(currTrans.transform.position + Vector3.up * 100, -Vector3.up, Color.red);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject.name.Contains("Water"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Casts an unlimited ray downward and reports whether anything was hit, which
    /// ChangeStateToPerson uses as the sign that map colliders are present. The origin is the
    /// camera's localPosition, which matches its world position only when the camera has no parent.
    /// </summary>
    bool IsMapInitialized()
    {
        bool isInitialized;
        RaycastHit ray;
        Physics.Raycast(Camera.main.transform.localPosition, Vector3.down, out ray);
        if (ray.collider != null)
        {
            isInitialized = true;
        }

        else
        {
            isInitialized = false;
        }

        return isInitialized;
    }
    private void OnDestroy()
    {

    }
    /// <summary>
    /// Builds both objects for a remote player from the asset bundle: a drone from "PlayerFly" and
    /// a walker from the given skin prefab. The same PlayerRoles is stored under "&lt;id&gt;Fly"
    /// and "&lt;id&gt;Run", and its Player ends up pointing at the walker because that is assigned
    /// last.
    /// </summary>
    private void CreatePlayerRole(PlayerRoles player, string playerSkinName)
    {
        GameObject tempPlayerFly = abNetPlayer.LoadAsset<GameObject>("PlayerFly");

        GameObject tempPlayerRun;

        if (tempPlayerFly != null)
        {
            GameObject myPlayerFly = GameObject.Instantiate(tempPlayerFly);
            Debugger.Log("GameObject Instantiate succeed.");
            if (myPlayerFly != null)
            {
                player.Player = myPlayerFly;

                if (!player.IsPlayerMe)
                {
                    myPlayerFly.name = "PlayerOthersDron" + player.NetClientID;
                    // Position is set while the object is still at the scene root, so
                    // PlayerPosition acts as a world position, and parenting afterwards keeps that
                    // world position.
                    myPlayerFly.transform.localPosition = player.PlayerPosition;
                    myPlayerFly.transform.parent = transform;
                    PlayersTalbe.Add(player.NetClientID + "Fly", player);

                    Debugger.Log("CreateOtherPlayerRole done.");

                }
            }
        }
        else
        {
            Debugger.Log("Cannot find other player：PlayerFly");
        }

        tempPlayerRun = abNetPlayer.LoadAsset<GameObject>(playerSkinName);

        if (tempPlayerRun != null)
        {
            GameObject myPlayerRun = GameObject.Instantiate(tempPlayerRun);
            Debugger.Log("GameObject Instantiate succeed.");
            if (myPlayerRun != null)
            {

                Transform thisTrans = null;
                // The loop starts at index 1, so child 0 never gets the shared material. Each
                // matching child must carry a SkinnedMeshRenderer, or the material assignment
                // fails.
                for (int i = 1; i < myPlayerRun.transform.childCount; i++)
                {
                    thisTrans = myPlayerRun.transform.GetChild(i);
                    if (thisTrans.gameObject.name.Contains("_Head_") ||
                                                thisTrans.gameObject.name.Contains("_Legs_") ||
                                                        thisTrans.gameObject.name.Contains("_Shirt_") ||
                                                                thisTrans.gameObject.name.Contains("_Skin_") ||
                                                                    thisTrans.gameObject.name.Contains("_Skirt_") ||
                                                                        thisTrans.gameObject.name.Contains("_Jacket_") ||
                                                                            thisTrans.gameObject.name.Contains("_Pants_") ||
                                                                            thisTrans.gameObject.name.Contains("_Shoes_"))
                    {
                        thisTrans.GetComponent<SkinnedMeshRenderer>().material = material;
                    }
                }

                player.Player = myPlayerRun;
                myPlayerRun.name = "PlayerOthersMain" + player.NetClientID;
                myPlayerRun.transform.localPosition = player.PlayerPosition;
                myPlayerRun.transform.parent = transform;
                PlayersTalbe.Add(player.NetClientID + "Run", player);

                // The walker starts inactive and is shown only when a mode switch selects it.
                myPlayerRun.SetActive(false);

                Debugger.Log("CreateOtherPlayerRole done.");
            }
        }

    }
    /// <summary>
    /// Builds a remote player's drone from the bundle, then awaits the avatar download and hands
    /// the result to InitOtherReadyPlayerAvatar. The drone gets its own PlayerRoles under
    /// "&lt;id&gt;Fly", separate from the one passed in.
    /// </summary>
    private async UniTask CreateOtherPlayerRole(PlayerRoles player, string playerSkinName)
    {
        GameObject tempPlayerFly = abNetPlayer.LoadAsset<GameObject>("PlayerFly");

        if (tempPlayerFly != null)
        {

            GameObject myPlayerFly = GameObject.Instantiate(tempPlayerFly);
            Debugger.Log("GameObject Instantiate succeed.");
            if (myPlayerFly != null)
            {
                // Parented before being positioned, so PlayerPosition below is taken relative to
                // this transform, unlike the remote walker, which is positioned before it is
                // parented.
                myPlayerFly.transform.parent = transform;

                PlayerRoles flyPlayerRoles = new PlayerRoles();

                if (myPlayerFly.GetComponent<LocalPlayerControl>() == null)
                {
                    myPlayerFly.AddComponent<LocalPlayerControl>();
                }
                if (myPlayerFly.GetComponent<CapsuleCollider>() == null)
                {
                    myPlayerFly.AddComponent<CapsuleCollider>();
                }
                Animator droneAnimator = myPlayerFly.GetComponent<Animator>() == null
                    ? myPlayerFly.AddComponent<Animator>() : myPlayerFly.GetComponent<Animator>();
                droneAnimator.runtimeAnimatorController = droneAnimController;
                droneAnimator.enabled = true;
                Rigidbody thisRigidBody = myPlayerFly.GetComponent<Rigidbody>() == null ?
                myPlayerFly.AddComponent<Rigidbody>() : myPlayerFly.GetComponent<Rigidbody>();
                // With every position axis and rotation frozen, physics never moves this drone;
                // only direct transform changes do.
                FreezeRigbody(thisRigidBody);
                // Scale 3 makes the remote drone ten times the size of the local one, which
                // InitDroneAvatarDirectly scales to 0.3.
                myPlayerFly.transform.localScale = Vector3.one * 3;
                myPlayerFly.transform.localPosition = new Vector3(0, 10, 0);

                flyPlayerRoles.Player = myPlayerFly;
                myPlayerFly.name = "PlayerOthersDron" + player.NetClientID;
                myPlayerFly.transform.localPosition = player.PlayerPosition;
                // Compares against "run" because ProcessServerMessage lowercases the state before
                // storing it, so "Run", "RUN" and "run" all start the drone hidden.
                if (player.PlayerState == "Run".ToLower())
                {
                    myPlayerFly.SetActive(false);
                }
                else
                {
                    myPlayerFly.SetActive(true);
                }

                PlayersTalbe.Add(player.NetClientID + "Fly", flyPlayerRoles);

                Debugger.Log("CreateOtherPlayerRole done.");
            }
            else
            {
                Debugger.Log("Cannot find other player：PlayerFly");
            }
        }

        await GetReadyPlayerAvatar(player, InitOtherReadyPlayerAvatar);

    }

    /// <summary>
    /// Freezes rotation and all three position axes, so the body keeps colliding but gravity and
    /// forces cannot move it.
    /// </summary>
    private void FreezeRigbody(Rigidbody thisRigidBody) {
        thisRigidBody.constraints = RigidbodyConstraints.FreezeRotation |
                                    RigidbodyConstraints.FreezePositionX |
                                    RigidbodyConstraints.FreezePositionY |
                                    RigidbodyConstraints.FreezePositionZ;
    }

    /// <summary>
    /// Outside the two PlayerMaps scenes, opens the editor-space UI, waits until that UI can be
    /// fetched, then loads the current skin with LoadAssetCallBack as the completion callback. In
    /// those two scenes nothing is built. Being async void, any exception after the await cannot be
    /// observed by the Invoke that started it.
    /// </summary>
    private async void InitMasterPlayer(string userId)
    {
        PlayerRoles playerRole = new PlayerRoles();
        playerRole.AvatarSkin = GameStart.AvatarSkin;
        playerRole.PlayerUserName = GameStart.username;

        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        if (sceneName != "PlayerMaps" && sceneName != "PlayerMapsMapBox")
        {
            Debugger.Log("PlayerMaps");
            UIMgr.Ins.Open2DUI(UIType.UIEditorSpace);
            await UniTask.WaitUntil(() => UIMgr.Ins.GetUI<UIEditorSpace>() != null);   // the skin's WATER branch opens UIMain over it

            AssetMgr.Ins.LoadAsset<GameObject>(GameMgr.Ins.currSkinName, LoadAssetCallBack);
        }
    }
    /// <summary>
    /// Loads the walker from a cached GLB when one exists for the skin, otherwise falls back to the
    /// bundled skin. For skin "abc" the file read is &lt;temp&gt;/Ready Player
    /// Me/Avatars/abc/&lt;fixed folder&gt;/abc.glb, and the directory is created even when the file
    /// is absent.
    /// </summary>
    void LoadLocalReadyPlayerMeAvatar()
    {
        string skinUrl = GameStart.skin;
        if (string.IsNullOrEmpty(skinUrl))
        {
            return;
        }
        var yooAssetsParentPath = ConstDef.DownloadTempFilePath + "/Ready Player Me/Avatars/" + skinUrl + "/" + "2fac66e374c947c41bc74325c6e3d934" + "/";
        if (!Directory.Exists(yooAssetsParentPath))
        {
            Directory.CreateDirectory(yooAssetsParentPath);
        }
        string glbPath = yooAssetsParentPath + skinUrl + ".glb";
        if (File.Exists(glbPath))
        {
            byte[] loadedBytes = File.ReadAllBytes(glbPath);
            var stream = new MemoryStream(loadedBytes);
            var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
            // TriLib reports through OnLoad, OnProgress and OnError; the walker itself is built in
            // OnProgress once loading reaches 1.
            AssetLoader.LoadModelFromStream(stream, skinUrl, "glb", OnLoad, null, OnProgress, OnError,
                null, assetLoaderOptions, null, false, null, false);
        }
        else
        {
            AssetMgr.Ins.LoadAsset<GameObject>(GameMgr.Ins.currSkinName, LoadAssetCallBack);
        }
    }

    /// <summary>
    /// Runs when the model data is loaded but before materials finish; resetting loadIndex lets the
    /// next full-progress report build the walker exactly once.
    /// </summary>
    void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        Debugger.Log("OnLoad   Model loaded. Loading materials.");
        loadIndex = 0;
    }


    /// <summary>
    /// Progress can report 1 more than once, so loadIndex makes only the first such report build
    /// the walker. The build matches LoadAssetCallBack except that it also swaps every skinned
    /// mesh's shader and moves those meshes to layer 8.
    /// </summary>
    void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
        Debugger.Log($"OnProgress   Loading Model. Progress: {progress:P}");
        Transform parent = transform;
        if (progress >= 1)
        {
            loadIndex++;
            if (loadIndex == 1)
            {
                Debugger.Log("Load complate");
                playerRun = assetLoaderContext.RootGameObject;
                MathCalc.currPlayerState = "Run";

                playerRun.transform.localScale = Vector3.one;
                playerRun.layer = 8;
                var skinMeshs = playerRun.GetComponentsInChildren<SkinnedMeshRenderer>();
                if (skinMeshs.Length > 0)
                {
                    for (int i = 0; i < skinMeshs.Length; i++)
                    {
                        // Shader.Find returns a shader only if it is included in the build, so
                        // this named shader must ship with the player.
                        skinMeshs[i].material.shader = Shader.Find("CScape/CSAdvertising");
                        skinMeshs[i].gameObject.layer = 8;
                    }
                }

                PlayerRoles playerRole = new PlayerRoles();

                Animator tempAnimator = playerRun.GetComponent<Animator>();
                if (tempAnimator == null)
                {
                    tempAnimator = playerRun.AddComponent<Animator>();
                }
                tempAnimator.enabled = true;
                Rigidbody thisRigidBody = playerRun.GetComponent<Rigidbody>();
                if (thisRigidBody == null)
                {
                    thisRigidBody = playerRun.AddComponent<Rigidbody>();
                    thisRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
                    thisRigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                }
                if (LocalData.currSceneName == "WATER")
                {
                    thisRigidBody.drag = 1;
                    tempAnimator.runtimeAnimatorController = underWaterController;
                    tempAnimator.applyRootMotion = false;
                }
                else
                {
                    thisRigidBody.drag = 0;
                    tempAnimator.runtimeAnimatorController = personAnimController;
                }

                LocalPlayerControl localPlayerControl = playerRun.GetComponent<LocalPlayerControl>();
                if (localPlayerControl == null)
                {
                    localPlayerControl = playerRun.AddComponent<LocalPlayerControl>();
                }
                localPlayerControl.m_animator = tempAnimator;

                playerRun.name = "PlayerRun";

                CapsuleCollider thisCollider = playerRun.GetComponent<CapsuleCollider>();
                if (thisCollider == null)
                {
                    thisCollider = playerRun.AddComponent<CapsuleCollider>();
                }

                PlayerInfo playerInfo = playerRun.GetComponent<PlayerInfo>();
                if (playerInfo == null)
                {
                    playerInfo = playerRun.AddComponent<PlayerInfo>();
                }
                playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);

                thisCollider.center = new Vector3(0, 1, 0);
                thisCollider.height = 2;


                if (localPlayerPar == null)
                {
                    playerRun.transform.parent = this.transform;
                }
                else
                {
                    playerRun.transform.parent = localPlayerPar;

                }
                LocalData.currPlayer = playerRun.transform;
                playerRun.tag = "Player";
                playerRun.SetActive(false);


                playerRole.IsPlayerMe = true;
                Camera.main.GetComponent<CameraController>().InitFromTarget(playerRun.transform);
                Camera.main.GetComponent<FreeForm>().enabled = false;

                playerRole.PlayerPosition = playerRun.transform.localPosition;
                playerRole.NetClientID = GameStart.CurrentUserId;
                playerRole.Player = playerRun.gameObject;
                playerRole.PlayerName = "PlayerRun";
                PlayersTalbe.Add(playerRole.NetClientID + "Run", playerRole);

                if (GameStart.ComeInState == "person")
                {


                }
                else
                {

                    if (LocalData.currSceneName == "WATER")
                    {
                        if (!NetData.isLimitOpenTreasureBox)
                        {
                            TreasureMgr.Ins.SetTreasureModelsByTip(NetData.tipTreasureBoxData.data);
                        }
                        else
                        {
                            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently underwater and can only open the treasure chest once a day.");
                        }
                        MathCalc.IsFlyMode = false;
                        if (playerRun != null)
                        {
                            playerRun.SetActive(true);
                        }
                        if (playerFly != null)
                        {
                            playerFly.SetActive(false);
                        }
                        LocalData.currPlayer = playerRun.transform;
                        Camera.main.GetComponent<CameraController>().enabled = true;
                        Camera.main.GetComponent<FreeForm>().enabled = true;

                        LocalData.isLoading = false;
                        LocalData.isStartDetectPlayerPos = true;

                        if (localPlayer != null)
                        {
                            localPlayer.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
                            localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
                        }

                        UIMgr.Ins.Close(UIType.UILoading);
                        UIMgr.Ins.Open2DUI(UIType.UIMain);
                        UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, "Press the Tab key to leave the water area.");

                        playerRun.transform.localPosition = Vector3.up * 50;
                        AssetMgr.Ins.LoadParticle("Particle jiggly bubble fizzy mobile", playerRun.transform, playerRun.transform.position + Vector3.up * 0.3f, Vector3.one);
                        AssetMgr.Ins.LoadParticle("Floating_Particles", playerRun.transform, playerRun.transform.position + Vector3.up * 0.5f, Vector3.one);


                    }
                    if (LocalData.currSceneName == "GROUND")
                    {
                        WhetherCanCtrlPlayer(false);
                        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                        {
                            if (playerFly != null)
                            {
                                playerFly.SetActive(true);
                                LocalData.currPlayer = playerFly.transform;
                                if (localPlayer != null)
                                {
                                    Camera.main.GetComponent<DroneCamera>().ourDrone = localPlayer.gameObject;
                                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                                }

                            }

                            if (playerRun != null)
                            {
                                playerRun.SetActive(false);
                            }
                        }

                        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
                        {
                            if (playerRun != null)
                            {
                                playerRun.SetActive(true);
                                LocalData.currPlayer = playerRun.transform;
                            }
                            if (playerFly != null)
                            {
                                playerFly.SetActive(false);
                                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                            }
                            Invoke("DelayInit", 1f);
                        }
                    }

                    if (LocalData.currSceneName == "EDITORSPACE")
                    {
                        MathCalc.IsFlyMode = false;
                        if (playerRun != null)
                        {
                            playerRun.SetActive(true);
                            playerRun.GetComponent<Rigidbody>().isKinematic = true;
                        }
                        if (playerFly != null)
                        {
                            playerFly.SetActive(false);
                        }
                    }
                }

                DestroyExcessPlayerObj();

                Debugger.Log("InitMainReadyPlayerAvatar done");
            }
        }
    }

    /// <summary>
    /// Falls back to the bundled skin first, so the player still gets a walker when the cached GLB
    /// fails, and then logs the inner exception.
    /// </summary>
    void OnError(IContextualizedError obj)
    {
        AssetMgr.Ins.LoadAsset<GameObject>(GameMgr.Ins.currSkinName, LoadAssetCallBack);
        Debugger.LogError($"OnError   An error occurred while loading your Model: {obj.GetInnerException()}");
    }

    /// <summary>
    /// Instantiates the loaded skin as the local walker, adds any missing components, registers it
    /// under "&lt;id&gt;Run", and then sets activity, cameras and UI by scene. Because the table
    /// add throws on a duplicate key, this may complete only once per session.
    /// </summary>
    private void LoadAssetCallBack(UnityEngine.Object obj)
    {
        playerRun = GameObject.Instantiate(obj as GameObject);
        MathCalc.currPlayerState = "Run";

        playerRun.transform.localScale = Vector3.one;
        playerRun.layer = 8;

        PlayerRoles playerRole = new PlayerRoles();

        Animator tempAnimator = playerRun.GetComponent<Animator>();
        if (tempAnimator == null)
        {
            tempAnimator = playerRun.AddComponent<Animator>();
        }
        tempAnimator.enabled = true;
        // Constraints and continuous collision are applied only to a newly added Rigidbody; one
        // already on the prefab keeps its own settings.
        Rigidbody thisRigidBody = playerRun.GetComponent<Rigidbody>();
        if (thisRigidBody == null)
        {
            thisRigidBody = playerRun.AddComponent<Rigidbody>();
            thisRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
            thisRigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        // Underwater, drag 1 slows the body and root motion is turned off so the swim animation
        // does not move it; elsewhere drag returns to 0 with the walking controller.
        if (LocalData.currSceneName == "WATER")
        {
            thisRigidBody.drag = 1;
            tempAnimator.runtimeAnimatorController = underWaterController;
            tempAnimator.applyRootMotion = false;
        }
        else
        {
            thisRigidBody.drag = 0;
            tempAnimator.runtimeAnimatorController = personAnimController;
        }

        LocalPlayerControl localPlayerControl = playerRun.GetComponent<LocalPlayerControl>();
        if (localPlayerControl == null)
        {
            localPlayerControl = playerRun.AddComponent<LocalPlayerControl>();
        }
        // LocalPlayerControl is handed the animator configured above rather than looking one up
        // itself.
        localPlayerControl.m_animator = tempAnimator;

        playerRun.name = "PlayerRun";

        CapsuleCollider thisCollider = playerRun.GetComponent<CapsuleCollider>();
        if (thisCollider == null)
        {
            thisCollider = playerRun.AddComponent<CapsuleCollider>();
        }

        PlayerInfo playerInfo = playerRun.GetComponent<PlayerInfo>();
        if (playerInfo == null)
        {
            playerInfo = playerRun.AddComponent<PlayerInfo>();
        }
        // Sets the walker's name label with an offset of 1.1 units above its pivot.
        playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);

        // A height of 2 centred at y = 1 gives a capsule from y = 0 to y = 2, so the feet sit on
        // the object's pivot.
        thisCollider.center = new Vector3(0, 1, 0);
        thisCollider.height = 2;


        if (localPlayerPar == null)
        {
            playerRun.transform.parent = this.transform;
        }
        else
        {
            playerRun.transform.parent = localPlayerPar;

        }
        // Parenting keeps the world scale, so the local scale can change under a scaled parent;
        // resetting it to one here makes the walker take the parent's scale.
        playerRun.transform.localScale = Vector3.one;
        LocalData.currPlayer = playerRun.transform;
        playerRun.tag = "Player";
        // Kept inactive until a scene branch below decides whether it should be shown.
        playerRun.SetActive(false);


        playerRole.IsPlayerMe = true;
        // The third-person camera is aimed at the walker while the free-form camera is turned off;
        // the WATER branch turns both on again.
        Camera.main.GetComponent<CameraController>().InitFromTarget(playerRun.transform);
        Camera.main.GetComponent<FreeForm>().enabled = false;

        playerRole.PlayerPosition = playerRun.transform.localPosition;
        playerRole.NetClientID = GameStart.CurrentUserId;
        playerRole.Player = playerRun.gameObject;
        playerRole.PlayerName = "PlayerRun";
        PlayersTalbe.Add(playerRole.NetClientID + "Run", playerRole);

        // With the "person" entry state none of the scene branches run, so the walker stays
        // inactive and the cameras stay as set above.
        if (GameStart.ComeInState == "person")
        {


        }
        else
        {

            if (LocalData.currSceneName == "WATER")
            {
                // The treasure-box limit decides whether boxes are placed from the tip data or a
                // daily-limit notice is shown instead.
                if (!NetData.isLimitOpenTreasureBox)
                {
                    TreasureMgr.Ins.SetTreasureModelsByTip(NetData.tipTreasureBoxData.data);
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently underwater and can only open the treasure chest once a day.");
                }
                MathCalc.IsFlyMode = false;
                if (playerRun != null)
                {
                    playerRun.SetActive(true);
                }
                if (playerFly != null)
                {
                    playerFly.SetActive(false);
                }
                LocalData.currPlayer = playerRun.transform;
                Camera.main.GetComponent<CameraController>().enabled = true;
                Camera.main.GetComponent<FreeForm>().enabled = true;

                // Clears the loading state both locally and through the MirrorPlayer commands, so
                // the mirrored player sees the same flags.
                LocalData.isLoading = false;
                LocalData.isStartDetectPlayerPos = true;

                if (localPlayer != null)
                {
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
                }

                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.Open2DUI(UIType.UIMain);
                UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, "Press the Tab key to leave the water area."); ;

                // Lifts the walker to local y = 50 before attaching the bubble and particle
                // effects 0.3 and 0.5 units above its new position.
                playerRun.transform.localPosition = Vector3.up * 50;
                AssetMgr.Ins.LoadParticle("Particle jiggly bubble fizzy mobile", playerRun.transform, playerRun.transform.position + Vector3.up * 0.3f, Vector3.one);
                AssetMgr.Ins.LoadParticle("Floating_Particles", playerRun.transform, playerRun.transform.position + Vector3.up * 0.5f, Vector3.one);


            }
            if (LocalData.currSceneName == "GROUND")
            {
                // Control is locked first, which in "Run" state also records the last pose and
                // makes the walker kinematic; the DelayInit call one second later then shows the
                // walker.
                WhetherCanCtrlPlayer(false);
                if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                {
                    if (playerFly != null)
                    {
                        playerFly.SetActive(true);
                        LocalData.currPlayer = playerFly.transform;
                        if (localPlayer != null)
                        {
                            // The drone camera follows localPlayer's object, not playerFly.
                            Camera.main.GetComponent<DroneCamera>().ourDrone = localPlayer.gameObject;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                        }

                    }

                    if (playerRun != null)
                    {
                        playerRun.SetActive(false);
                    }
                }

                if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
                {
                    if (playerRun != null)
                    {
                        playerRun.SetActive(true);
                        LocalData.currPlayer = playerRun.transform;
                    }
                    if (playerFly != null)
                    {
                        playerFly.SetActive(false);
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    }
                    Invoke("DelayInit", 1f);
                }


            }

            // In the editor space the walker is shown but made kinematic, so physics does not move
            // it.
            if (LocalData.currSceneName == "EDITORSPACE")
            {
                MathCalc.IsFlyMode = false;
                if (playerRun != null)
                {
                    playerRun.SetActive(true);
                    playerRun.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (playerFly != null)
                {
                    playerFly.SetActive(false);
                }
            }
        }

        DestroyExcessPlayerObj();

        Debugger.Log("InitMainReadyPlayerAvatar done");
    }

    /// <summary>
    /// Clones the drone template once it exists and sets it up as the local flying avatar under
    /// this transform, registered under "&lt;id&gt;Fly". It shares that key with InitDroneAvatar,
    /// so only one of the two can complete for a user.
    /// </summary>
    private IEnumerator InitDroneAvatarDirectly()
    {
        currentPlayerPrefabName = "flying_drone";

        yield return new WaitUntil(IsPlayerPlayerDroneDone);

        string playerFlyId = GameStart.CurrentUserId + "Fly";
        PlayerRoles thisPlayer = new PlayerRoles();

        playerFly = GameObject.Instantiate(playerDrone);
        MathCalc.currPlayerState = "Fly";

        playerFly.layer = 8;

        if (playerFly != null)
        {
            Animator droneAnimator = playerFly.GetComponent<Animator>();
            if (droneAnimator == null)
            {
                droneAnimator = playerFly.AddComponent<Animator>();
            }
            droneAnimator.runtimeAnimatorController = droneAnimController;
            droneAnimator.enabled = true;
            if (playerFly.GetComponent<CapsuleCollider>() == null)
            {
                playerFly.AddComponent<CapsuleCollider>();
            }
            if (playerFly.GetComponent<LocalPlayerControl>() == null)
            {
                playerFly.AddComponent<LocalPlayerControl>();
            }
            PlayerInfo playerInfo = playerFly.GetComponent<PlayerInfo>();
            if (playerInfo == null)
            {
                playerInfo = playerFly.AddComponent<PlayerInfo>();
            }
            if (localPlayer != null)
            {
                Camera.main.GetComponent<DroneCamera>().ourDrone = localPlayer.gameObject;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            }
            // Name label sits 0.3 units above the drone, matching its 0.3 scale.
            playerInfo.SetPlayerInfo(GameStart.username, "PlayerFly", Vector3.up * 0.3f);
            playerFly.transform.localScale = Vector3.one * 0.3f;
            playerFly.name = "PlayerFly";
            playerFly.transform.parent = transform;
            // Sets the drone to local y = 10 after parenting, so it starts 10 units above this
            // transform.
            playerFly.transform.localPosition = new Vector3(0, 10, 0);

            LocalData.currPlayer = playerFly.transform;
            playerFly.tag = "Player";

            thisPlayer.IsPlayerMe = true;
            thisPlayer.PlayerPosition = playerFly.transform.localPosition;
            thisPlayer.NetClientID = GameStart.CurrentUserId;
            thisPlayer.Player = playerFly;
            thisPlayer.PlayerName = "PlayerFly";

            // Only a newly added Rigidbody is set up here, with no gravity so the drone does not
            // fall; a Rigidbody already on the template keeps its own settings.
            if (playerFly.GetComponent<Rigidbody>() == null)
            {
                Rigidbody tempDroneRigidbody = playerFly.AddComponent<Rigidbody>();
                tempDroneRigidbody.mass = 0;
                tempDroneRigidbody.useGravity = false;
            }

            PlayersTalbe.Add(playerFlyId, thisPlayer);
        }
    }
    /// <summary>
    /// Bundle-based alternative to InitDroneAvatarDirectly: it clones "PlayerFly" at scale 3 with
    /// every position axis frozen and registers it under the same "&lt;id&gt;Fly" key.
    /// </summary>
    private void InitDroneAvatar()
    {
        string playerFlyId = GameStart.CurrentUserId + "Fly";
        PlayerRoles thisPlayer = new PlayerRoles();
        currentPlayerPrefabName = "flying_drone";
        GameObject tempPlayerFly = abNetPlayer.LoadAsset<GameObject>("PlayerFly");

        playerFly = GameObject.Instantiate(tempPlayerFly);

        if (playerFly != null)
        {
            Animator droneAnimator = playerFly.GetComponent<Animator>();
            if (droneAnimator == null)
            {
                droneAnimator = playerFly.AddComponent<Animator>();
            }
            droneAnimator.runtimeAnimatorController = droneAnimController;
            droneAnimator.enabled = true;
            if (playerFly.GetComponent<LocalPlayerControl>() == null)
            {
                playerFly.AddComponent<LocalPlayerControl>();
            }
            if (playerFly.GetComponent<CapsuleCollider>() == null)
            {
                playerFly.AddComponent<CapsuleCollider>();
            }
            playerFly.transform.localScale = Vector3.one * 3;
            playerFly.name = "PlayerFly";
            playerFly.transform.parent = transform;
            playerFly.transform.localPosition = new Vector3(0, 10, 0);


            thisPlayer.IsPlayerMe = true;
            thisPlayer.PlayerPosition = playerFly.transform.localPosition;
            thisPlayer.NetClientID = GameStart.CurrentUserId;
            thisPlayer.Player = playerFly;
            thisPlayer.PlayerName = "PlayerFly";

            Rigidbody tempRigidbody = playerFly.GetComponent<Rigidbody>();
            if (tempRigidbody == null)
            {
                tempRigidbody = playerFly.AddComponent<Rigidbody>();
            }

            FreezeRigbody(tempRigidbody);

            PlayersTalbe.Add(playerFlyId, thisPlayer);
        }
    }

    /// <summary>
    /// Awaits the loader for the player's skin URL, updates the global avatar flag, and when the
    /// loader produced a main avatar passes a clone of it to the callback. When mainAvatar is null
    /// the callback never runs, so no walker or table entry is made for that player.
    /// </summary>
    public async UniTask GetReadyPlayerAvatar(PlayerRoles player, Action<GameObject, PlayerRoles> taskCompletedCallBack)
    {
        await avatarLoader.LoadLodAvatar(player.AvatarSkin);
        Debugger.Log("rpLoader.NetClinetID=" + player.NetClientID);
        Debugger.Log("rpLoader.PlayerName=" + player.PlayerName);
        Debugger.Log("rpLoader.PlayerUserName=" + player.PlayerUserName);
        Debugger.Log("rpLoader.AvatarSkin=" + player.AvatarSkin);

        Debugger.Log("rpLoader.AvatarSkin.Length=" + player.AvatarSkin.Length);
        // The prefix and ".glb" suffix that ProcessServerMessage adds total 34 characters, so a
        // remote skin name of six characters or fewer gives a length of 40 or less and counts as
        // no avatar. The flag is global, so the last player loaded, remote or local, decides it.
        // AvatarSkin must be non-null here.
        if (player.AvatarSkin.Length <= 40)
        {
            LocalData.isHasAvatar = false;
            UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, "Your account does not have an avatar. Please create it on the CalriNia Metaverse official website.");
        }
        else
        {
            LocalData.isHasAvatar = true;
        }

        Debugger.Log("rpLoader.IsPlayerMe=" + player.IsPlayerMe);
        Debugger.Log("rpLoader.PlayerState=" + player.PlayerState);
        Debugger.Log("rpLoader.PlayerPosition=" + player.PlayerPosition);
        Debugger.Log("rpLoader.IsAvatarFinishLoad" + avatarLoader.IsAvatarFinishLoad());
        Debugger.Log("rootRp.LoadLodAvatar is FinishLoad");



        if (avatarLoader.mainAvatar != null)
        {
            // The clone starts 200 units below the origin, out of view until the callback places
            // it, and the loader's original is destroyed so only the clone remains.
            GameObject instantiateAvatar = Instantiate(avatarLoader.mainAvatar);
            instantiateAvatar.transform.position = Vector3.up * -200;

            Debugger.Log("Instantiate(rootRp.mainAvatar)");
            if (avatarLoader.mainAvatar != null)
            {
                Destroy(avatarLoader.mainAvatar);
            }

            taskCompletedCallBack(instantiateAvatar, player);
        }
    }

    /// <summary>
    /// Avatar-loader callback for the local walker, with the same setup as LoadAssetCallBack. The
    /// scale is held at zero during setup so the avatar is invisible, then reset to one after
    /// parenting.
    /// </summary>
    private void InitMainReadyPlayerAvatar(GameObject gameObject, PlayerRoles player)
    {
        playerRun = gameObject;
        MathCalc.currPlayerState = "Run";

        gameObject.transform.localScale = Vector3.one*0;

        playerRun.layer = 8;
        PlayerRoles playerRole = new PlayerRoles();

        Animator tempAnimator = playerRun.GetComponent<Animator>();
        if (tempAnimator == null)
        {
            tempAnimator = playerRun.AddComponent<Animator>();
        }
        tempAnimator.enabled = true;
        Rigidbody thisRigidBody = playerRun.GetComponent<Rigidbody>();
        if (thisRigidBody == null)
        {
            thisRigidBody = playerRun.AddComponent<Rigidbody>();
            thisRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
            thisRigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        if (LocalData.currSceneName == "WATER")
        {
            thisRigidBody.drag = 1;
            tempAnimator.runtimeAnimatorController = underWaterController;
            tempAnimator.applyRootMotion = false;
        }
        else
        {
            thisRigidBody.drag = 0;
            tempAnimator.runtimeAnimatorController = personAnimController;
        }

        LocalPlayerControl localPlayerControl = playerRun.GetComponent<LocalPlayerControl>();
        if (localPlayerControl == null)
        {
            localPlayerControl = playerRun.AddComponent<LocalPlayerControl>();
        }
        localPlayerControl.m_animator = tempAnimator;

        playerRun.name = "PlayerRun";

        CapsuleCollider thisCollider = playerRun.GetComponent<CapsuleCollider>();
        if (thisCollider == null)
        {
            thisCollider = playerRun.AddComponent<CapsuleCollider>();
        }

        PlayerInfo playerInfo = playerRun.GetComponent<PlayerInfo>();
        if (playerInfo == null)
        {
            playerInfo = playerRun.AddComponent<PlayerInfo>();
        }
        playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);

        thisCollider.center = new Vector3(0, 1, 0);
        thisCollider.height = 2;


        if (localPlayerPar == null)
        {
            playerRun.transform.parent = this.transform;
        }
        else
        {
            playerRun.transform.parent = localPlayerPar;

        }
        playerRun.transform.localScale = Vector3.one;
        LocalData.currPlayer = playerRun.transform;
        playerRun.tag = "Player";
        playerRun.SetActive(false);


        playerRole.IsPlayerMe = true;
        Camera.main.GetComponent<CameraController>().InitFromTarget(playerRun.transform);
        Camera.main.GetComponent<FreeForm>().enabled = false;

        playerRole.PlayerPosition = playerRun.transform.localPosition;
        playerRole.NetClientID = GameStart.CurrentUserId;
        playerRole.Player = playerRun.gameObject;
        playerRole.PlayerName = "PlayerRun";
        PlayersTalbe.Add(playerRole.NetClientID + "Run", playerRole);

        if (GameStart.ComeInState == "person")
        {


        }
        else
        {

            if (LocalData.currSceneName == "WATER")
            {
                if (!NetData.isLimitOpenTreasureBox)
                {
                    TreasureMgr.Ins.SetTreasureModelsByTip(NetData.tipTreasureBoxData.data);
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently underwater and can only open the treasure chest once a day.");
                }
                MathCalc.IsFlyMode = false;
                if (playerRun != null)
                {
                    playerRun.SetActive(true);
                }
                if (playerFly != null)
                {
                    playerFly.SetActive(false);
                }
                LocalData.currPlayer = playerRun.transform;
                Camera.main.GetComponent<CameraController>().enabled = true;
                Camera.main.GetComponent<FreeForm>().enabled = true;

                LocalData.isLoading = false;
                LocalData.isStartDetectPlayerPos = true;

                if (localPlayer != null)
                {
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetLoadingBool(false);
                    localPlayer.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(true);
                }

                UIMgr.Ins.Close(UIType.UILoading);
                UIMgr.Ins.Open2DUI(UIType.UIMain);
                UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, "Press the Tab key to leave the water area."); ;

                playerRun.transform.localPosition = Vector3.up * 50;
                AssetMgr.Ins.LoadParticle("Particle jiggly bubble fizzy mobile", playerRun.transform, playerRun.transform.position + Vector3.up * 0.3f, Vector3.one);
                AssetMgr.Ins.LoadParticle("Floating_Particles", playerRun.transform, playerRun.transform.position + Vector3.up * 0.5f, Vector3.one);


            }
            if (LocalData.currSceneName == "GROUND")
            {
                WhetherCanCtrlPlayer(false);
                if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                {
                    if (playerFly != null)
                    {
                        playerFly.SetActive(true);
                        LocalData.currPlayer = playerFly.transform;
                        if (localPlayer != null)
                        {
                            Camera.main.GetComponent<DroneCamera>().ourDrone = localPlayer.gameObject;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                        }

                    }

                    if (playerRun != null)
                    {
                        playerRun.SetActive(false);
                    }
                }

                if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
                {
                    if (playerRun != null)
                    {
                        playerRun.SetActive(true);
                        LocalData.currPlayer = playerRun.transform;
                    }
                    if (playerFly != null)
                    {
                        playerFly.SetActive(false);
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    }
                    Invoke("DelayInit", 1f);
                }


            }

            if (LocalData.currSceneName == "EDITORSPACE")
            {
                MathCalc.IsFlyMode = false;
                if (playerRun != null)
                {
                    playerRun.SetActive(true);
                    playerRun.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (playerFly != null)
                {
                    playerFly.SetActive(false);
                }
            }
        }


        DestroyExcessPlayerObj();

        Debugger.Log("InitMainReadyPlayerAvatar done");
    }


    private void DestroyExcessPlayerObj()
    {
    }

    /// <summary>
    /// Scheduled one second after the GROUND "Run" setup: shows the walker, hides the drone and
    /// hands the walker to the vehicle changer. A pending deliverable address starts a geocode
    /// search; otherwise the drop position will be chosen by ray.
    /// </summary>
    private void DelayInit()
    {
        MathCalc.IsFlyMode = false;
        if (playerRun != null)
        {
            playerRun.SetActive(true);
        }
        if (playerFly != null)
        {
            playerFly.SetActive(false);
        }

        CharacterVehicleChanger.Instance.characterObject = playerRun;

        if (!string.IsNullOrEmpty(LocalData.deliverableAddress))
        {
            EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, LocalData.deliverableAddress);

        }
        else
        {
            LocalData.isRaySetDropPos = true;
        }
    }

    /// <summary>
    /// The walker wins whenever it exists, regardless of mode or active state, so the drone is
    /// returned only when there is no walker; with neither, the result is null.
    /// </summary>
    public Transform GetCurrPlayer()
    {
        Transform playerTrans = null;
        if (playerFly != null)
            playerTrans = playerFly.transform;
        if (playerRun != null)
            playerTrans = playerRun.transform;
        return playerTrans;
    }

    public Transform GetPlayerRun()
    {
        Transform playerTrans = null;
        if (playerRun != null)
            playerTrans = playerRun.transform;
        return playerTrans;
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so an avatar named "&lt;model&gt;_LOD" that is
    /// already hidden is left alone.
    /// </summary>
    private void ClearReadyPlayer()
    {
        GameObject currReadyPlayer = GameObject.Find(GameStart.CurrentPlayerModelName + "_LOD");
        if (currReadyPlayer != null)
        {
            currReadyPlayer.SetActive(false);
        }
    }

    /// <summary>
    /// Locks or unlocks player control, updates the shared flags and mirrors them through
    /// MirrorPlayer commands, then switches cameras for the current mode. Locking records the
    /// avatar's last position and local rotation and turns off both follow cameras; in "Run" it
    /// also makes the walker kinematic, and unlocking makes it non-kinematic again.
    /// </summary>
    public void WhetherCanCtrlPlayer(bool isCanCtrlPlayer)
    {
        if (isCanCtrlPlayer)
        {
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;

            Transform mirrorPlayerTrans = Ins.localPlayer;
            if (mirrorPlayerTrans != null)
            {
                MirrorPlayer mirrorPlayerCom = mirrorPlayerTrans.GetComponent<MirrorPlayer>();
                if (mirrorPlayerCom != null)
                {
                    mirrorPlayerCom.CmdSetOtherInteracBool(false);
                    mirrorPlayerCom.CmdSetCanCtrlUserBool(true);
                }
            }

            // In "Fly" the drone camera takes over and both walking cameras are disabled.
            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                if (playerFly != null)
                {
                    if (Camera.main.GetComponent<DroneCamera>() != null)
                    {
                        if (localPlayer != null)
                        {
                            Camera.main.GetComponent<DroneCamera>().ourDrone = localPlayer.gameObject;
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                        }
                    }
                    Camera.main.GetComponent<CameraController>().enabled = false;
                    Camera.main.GetComponent<FreeForm>().enabled = false;
                }

            }

            // In "Run" the drone camera is detached and the third-person and free-form cameras are
            // enabled.
            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
            {
                if (playerRun != null)
                {
                    if (Camera.main.GetComponent<DroneCamera>() != null)
                    {
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    }


                    Camera.main.GetComponent<CameraController>().enabled = true;
                    Camera.main.GetComponent<FreeForm>().enabled = true;

                    Rigidbody tempRigidbody = playerRun.GetComponent<Rigidbody>();
                    if (tempRigidbody != null)
                    {
                        tempRigidbody.isKinematic = false;
                    }
                }
            }

        }
        else
        {
            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;

            Transform mirrorPlayerTrans = Ins.localPlayer;
            if (mirrorPlayerTrans != null)
            {
                MirrorPlayer mirrorPlayerCom = mirrorPlayerTrans.GetComponent<MirrorPlayer>();
                if (mirrorPlayerCom != null)
                {
                    mirrorPlayerCom.CmdSetOtherInteracBool(true);
                    mirrorPlayerCom.CmdSetCanCtrlUserBool(false);
                }
            }

            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                if (playerFly != null)
                {
                    // Saves world position but local Euler angles, so the saved rotation is
                    // relative to the drone's parent.
                    LocalData.playerLastPos = playerFly.transform.position;
                    LocalData.playerLastRot = playerFly.transform.localEulerAngles;
                    if (Camera.main.GetComponent<DroneCamera>() != null)
                    {
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    }
                    Camera.main.GetComponent<CameraController>().enabled = false;
                    Camera.main.GetComponent<FreeForm>().enabled = false;
                }

            }

            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
            {
                if (playerRun != null)
                {
                    LocalData.playerLastPos = playerRun.transform.position;
                    LocalData.playerLastRot = playerRun.transform.localEulerAngles;
                    Rigidbody tempRigidbody = playerRun.GetComponent<Rigidbody>();
                    if (Camera.main.GetComponent<DroneCamera>() != null)
                    {
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                    }

                    Camera.main.GetComponent<CameraController>().enabled = false;
                    Camera.main.GetComponent<FreeForm>().enabled = false;

                    if (tempRigidbody != null)
                    {
                        tempRigidbody.isKinematic = true;
                    }
                }
            }

        }

    }
    /// <summary>
    /// Returns the world position of the avatar for the current mode, or Vector3.zero when the
    /// state is neither "Fly" nor "Run" or that avatar is missing.
    /// </summary>
    public Vector3 GetPlayerCurrPos()
    {
        Vector3 pos = Vector3.zero;

        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
        {
            if (playerFly != null)
            {
                pos = playerFly.transform.position;
            }

        }

        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
        {
            if (playerRun != null)
            {
                pos = playerRun.transform.position;
            }
        }

        return pos;
    }

    public void ResetPlayerRunInfo()
    {
    }

    /// <summary>
    /// Callback for a remote walker: adds the animator, physics and label, registers the player
    /// under "&lt;id&gt;otherRun", and shows the walker only in "run" state. LocalPlayerControl and
    /// CapsuleCollider are added without checking, so a prefab that already has them gets a second
    /// copy.
    /// </summary>
    private void InitOtherReadyPlayerAvatar(GameObject gameObject, PlayerRoles player)
    {
        GameObject instantiateAvatar = gameObject;
        if (instantiateAvatar != null)
        {
            Animator myanimator = instantiateAvatar.GetComponent<Animator>();
            if (myanimator == null)
            {
                myanimator = instantiateAvatar.AddComponent<Animator>();
            }
            myanimator.runtimeAnimatorController = personAnimController;
            myanimator.enabled = true;
            Rigidbody thisRigidBody = instantiateAvatar.GetComponent<Rigidbody>();
            if (thisRigidBody == null)
            {
                thisRigidBody = instantiateAvatar.AddComponent<Rigidbody>();
            }

            if (instantiateAvatar.GetComponent<PlayerInfo>() == null)
            {
                instantiateAvatar.AddComponent<PlayerInfo>();
            }

            thisRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
            instantiateAvatar.AddComponent<LocalPlayerControl>();
            CapsuleCollider thisCollider = instantiateAvatar.AddComponent<CapsuleCollider>();
            thisCollider.center = new Vector3(0, 1, 0);
            // At scale 0.5 this local capsule from y = 0 to y = 2 covers world heights 0 to 1
            // above the pivot.
            thisCollider.height = 2;
            instantiateAvatar.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            player.Player = instantiateAvatar;
            instantiateAvatar.name = "PlayerOthersMain" + player.NetClientID;
            // Set while the clone is still at the scene root, so PlayerPosition is a world
            // position that parenting below keeps.
            instantiateAvatar.transform.localPosition = player.PlayerPosition;
            instantiateAvatar.transform.parent = transform;
            PlayersTalbe.Add(player.NetClientID + "otherRun", player);
            if (player.PlayerState == "Run".ToLower())
            {
                instantiateAvatar.SetActive(true);
            }
            else
            {
                instantiateAvatar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys all undeployed spaces, merges newly deployed spaces into the surrounding-space
    /// table, then hides every surrounding space; the two source dictionaries are left empty.
    /// </summary>
    public void HideAllEarthSpaceObjs()
    {
        if (LocalData.currUndeployedSpacesIdDict.Count > 0)
        {
            // Gathering distinct objects first means one object listed under several ids is
            // destroyed only once.
            List<GameObject> tempAllspace = new List<GameObject>();
            foreach (var item in LocalData.currUndeployedSpacesIdDict)
            {
                GameObject currTrans = item.Value;
                if (!tempAllspace.Contains(currTrans))
                {
                    tempAllspace.Add(currTrans);
                }
            }
            if (tempAllspace.Count > 0)
            {
                for (int n = 0; n < tempAllspace.Count; n++)
                {
                    Destroy(tempAllspace[n]);
                }
            }
            tempAllspace.Clear();

            LocalData.currUndeployedSpacesIdDict.Clear();
        }

        if (LocalData.currNewDeployedSpacesIdDict.Count > 0)
        {
            foreach (var item in LocalData.currNewDeployedSpacesIdDict)
            {
                string newDeployKey = item.Key;
                GameObject newDeploySpace = item.Value;
                // When a key already exists, the earlier object is kept and the new one is dropped
                // from tracking.
                if (!LocalData.allAroundSpacesDict.ContainsKey(newDeployKey))
                {
                    LocalData.allAroundSpacesDict.Add(newDeployKey, newDeploySpace);
                }
            }
            LocalData.currNewDeployedSpacesIdDict.Clear();
        }

        if (LocalData.allAroundSpacesDict.Count > 0)
        {
            foreach (GameObject item in LocalData.allAroundSpacesDict.Values)
            {
                // The null check also skips entries whose objects were destroyed, since Unity
                // reports those as null.
                if (item != null)
                {
                    item.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides nearby global objects farther than 10000 units from the local player, by either
    /// distance measure, and then hides every loaded AB effect regardless of distance.
    /// </summary>
    public void HideAllEarthABObjs_EffectObjs()
    {
        try
        {
            if (LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Count > 0)
            {
                // Iterates a copy of the keys, so deactivating objects cannot disturb the
                // dictionary enumeration.
                foreach (GameEditorMaterialInfo editorMaterialInfo in LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Keys.ToList<GameEditorMaterialInfo>())
                {
                    ObjectCtrl objectCtrl = LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals[editorMaterialInfo];
                    if (Vector3.Distance(objectCtrl.gameObject.transform.position, PlayerRolesMaster.Ins.localPlayer.position) > 10000
                        || MathCalc.CalcECFDistanceBetweenTwoObjects(objectCtrl.gameObject.transform, Ins.localPlayer) > 10000)
                    {
                        objectCtrl.gameObject.SetActive(false);
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }

        if (GameMgr.Ins.ABPoints_LoadEfectsDict.Count > 0)
        {
            foreach (KeyValuePair<string, List<GameObject>> item in GameMgr.Ins.ABPoints_LoadEfectsDict)
            {
                List<GameObject> effectsPrefabs = item.Value; 
                if (effectsPrefabs.Count > 0)
                {
                    for (int i = 0; i < effectsPrefabs.Count; i++)
                    {
                        effectsPrefabs[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Transform.Find searches direct children by name and also finds inactive ones, so a hidden
    /// remote drone still counts as existing.
    /// </summary>
    private bool isGameObjectExisted(Transform curTrans, string gameObjectName)
    {
        bool isExist = false;

        if (curTrans != null && curTrans.Find(gameObjectName) != null)
        {
            isExist = true;
        }

        return isExist;
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself first, then sends the current space id as a raw
    /// string when one is set.
    /// </summary>
    private void InitPlayerOnNet(string userId)
    {
        networking.InitPlayerHandler -= InitPlayerOnNet;
        if (!string.IsNullOrEmpty(GameStart.CurrentSpaceId))
        {
            Debugger.Log("start send GameStart.CurrentSpaceId:" + GameStart.CurrentSpaceId);
            networking.SendMsg(GameStart.CurrentSpaceId);
        }

    }

    /// <summary>
    /// Sends the request for the local player's coordinate and then the OthersPrepare notice.
    /// LocalINIReader.CustomLatLng must hold at least two comma-separated fields, which are
    /// swapped, so "12.5,34.1" is sent as "34.1,12.5". OthersPrepare appends the model name as the
    /// third field, matching the coordinate, coordinate, skin layout that ProcessServerMessage
    /// reads.
    /// </summary>
    public void SendCreateUserMsg()
    {
        //创建自己初始化信息
        string commandMsg = JsonUtility.ToJson(new CommandMessage
        {
            cmd = PlayerCMD.RequestCoordinate,
            val = LocalINIReader.CustomLatLng.Split(',')[1] + "," + LocalINIReader.CustomLatLng.Split(',')[0],
            id = GameStart.CurrentUserId
        });
        networking.SendMsg(commandMsg);
        string tempSkinName = currentPlayerPrefabName;

        CommandMessage othersPrepare = new CommandMessage();
        othersPrepare.cmd = PlayerCMD.OthersPrepare;
        othersPrepare.val = LocalINIReader.CustomLatLng.Split(',')[1] + "," + LocalINIReader.CustomLatLng.Split(',')[0] + "," +
                            GameStart.CurrentPlayerModelName;
        othersPrepare.id = GameStart.CurrentUserId;
        string completeMsg = JsonUtility.ToJson(othersPrepare);
        networking.SendMsg(completeMsg);

    }

    /// <summary>
    /// Each frame, reports the horizontal distance to the server's treasure box, or hides the hint
    /// when there is none.
    /// </summary>
    private void Update()
    {
        if (NetData.serverTreasureBoxObj != null)
        {
            Vector3 boxPos = NetData.serverTreasureBoxObj.transform.position; boxPos = new Vector3(boxPos.x, 0, boxPos.z);
            Vector3 playerPos = GetPlayerCurrPos(); playerPos = new Vector3(playerPos.x, 0, playerPos.z);
            // Heights are zeroed first, so a box at (30, 5, 40) and a player at (0, 100, 0) give
            // 50; Math.Round rounds halves to even, so 2.5 shows as 2.
            double disToBox = System.Math.Round(Vector3.Distance(boxPos, playerPos));
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateTreasDistHint, true, disToBox.ToString());
        }
        else
        {
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateTreasDistHint, false, "");
        }
    }

    /// <summary>
    /// Parses one server JSON message and handles remote create, exit, chat and mode-switch
    /// commands. Text that fails to parse, or parses to null, is logged and dropped.
    /// </summary>
    private void ProcessServerMessage(string srvMsg)
    {
        if (!string.IsNullOrEmpty(srvMsg))
        {
            receiveCount += 1;
            CommandMessage commandMsg = null;
            string playerId = string.Empty;
            try
            {
                commandMsg = JsonUtility.FromJson<CommandMessage>(srvMsg);
            }
            catch
            {
                Debugger.Log("不能解析数据包.");
                return;
            }

            if (commandMsg == null)
            {
                Debugger.Log("解析数据包出错.");
                return;
            }

            // The lookup key is the sender id, plus "other" for anyone but the local user, plus
            // the local player's own mode. For example, sender "42" while the local player walks
            // gives "42otherRun", the key InitOtherReadyPlayerAvatar writes.
            if (!commandMsg.id.Equals(GameStart.CurrentUserId))
                playerId = commandMsg.id + "other";
            else
                playerId = commandMsg.id;

            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                playerId = playerId + "Fly";

            }

            if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
            {
                playerId = playerId + "Run";

            }

            if (commandMsg.cmd == PlayerCMD.OthersPrepare || commandMsg.cmd == PlayerCMD.OtherPlayerCreate)
            {
                Debugger.Log("ProcessServerMessage" + srvMsg + ";sendcount:" + sendcount + ";receiveCount:" + receiveCount);
                PlayerRoles playerRoles;
                // When no row is found and no drone child exists for the sender, a new remote
                // player is built below; an existing child prevents building it twice.
                PlayersTalbe.TryGetValue(playerId, out playerRoles);

                string[] playerInfo = commandMsg.val.Split(',');

                // At least latitude and longitude are required. The fields read later are indexed
                // as [2] skin, [3] state and [4] user name; each falls back to a default when the
                // value has fewer fields.
                if (playerInfo.Length < 2 || !playerId.Contains("other"))
                {
                    return;
                }

                if (playerRoles == null && !isGameObjectExisted(transform, "PlayerOthersDron" + commandMsg.id))
                {
                    PlayerRoles newPlayer = new PlayerRoles();
                    newPlayer.IsPlayerMe = false;
                    newPlayer.NetClientID = commandMsg.id;

                    // The first two fields are joined back into one coordinate string, placed in
                    // scene space with MathCalc's map centre and scale, and then lifted to y = 10.
                    Vector2d latlng = Mapbox.Unity.Utilities.Conversions.StringToLatLon(playerInfo[0] + "," + playerInfo[1]);
                    Vector3 curSceneobjPosition = Mapbox.Unity.Utilities.VectorExtensions.AsUnityPosition(new Vector2((float)latlng.x, (float)latlng.y), MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                    Debugger.Log("calc position" + curSceneobjPosition.ToString());
                    curSceneobjPosition = new Vector3(curSceneobjPosition.x, 10, curSceneobjPosition.z);
                    newPlayer.PlayerPosition = curSceneobjPosition;
                    string playerSkinName = "TCP_Male_Character_01";
                    string state = "Fly";
                    try
                    {
                        // A value with fewer than four fields throws here, and the empty catch
                        // keeps the "Fly" default.
                        state = playerInfo[3];
                        if (string.IsNullOrEmpty(state))
                        {
                            state = "Fly";
                        }
                    }
                    catch (Exception e)
                    {
                    }
                    newPlayer.PlayerState = state.ToLower();
                    playerSkinName = playerInfo.Length > 2 ? playerInfo[2] : playerSkinName;
                    newPlayer.AvatarSkin = "https://models.readyplayer.me/" + playerSkinName + ".glb";
                    newPlayer.PlayerUserName = playerInfo.Length > 4 ? playerInfo[4] : string.Empty;
                    Debugger.Log("otherPlayer.AvatarSkin" + newPlayer.AvatarSkin);
                    // Not awaited, so this method returns while the avatar is still downloading.
                    CreateOtherPlayerRole(newPlayer, playerSkinName);
                    return;
                }

            }
            else if (commandMsg.cmd == PlayerCMD.PlayerExit)
            {
                // The lookup uses the raw sender id, matching child names such as
                // "PlayerOthersMain<id>" and "PlayerOthersDron<id>".
                Transform playerExit = transform.Find("PlayerOthersDron" + commandMsg.id);
                Transform playerExitRun = transform.Find("PlayerOthersMain" + commandMsg.id);
                if (playerExit != null || playerExitRun != null)
                {
                    Debugger.Log("Find Exit Player");
                    // Removing a missing key is harmless, so both entries can be cleared whether
                    // or not each was created.
                    PlayersTalbe.Remove(commandMsg.id + "Fly");
                    PlayersTalbe.Remove(commandMsg.id + "otherRun");
                    if (playerExit != null) Destroy(playerExit.gameObject);
                    if (playerExitRun != null) Destroy(playerExitRun.gameObject);
                    return;
                }
            }
            else if (commandMsg.cmd == PlayerCMD.Chat)
            {
                // The shared args object is overwritten for each chat message, so handlers must
                // read it before the next message arrives.
                infoArgs.Information = srvMsg;
                OnChatMessageReceiver();
                return;
            }
            else if (commandMsg.cmd == PlayerCMD.SwitchPlayerMode)
            {
                Debugger.Log("ProcessServerMessage" + srvMsg + ";sendcount:" + sendcount + ";receiveCount:" + receiveCount);
                if (!commandMsg.id.Equals(GameStart.CurrentUserId))
                {
                    Transform otherPlayerRun = transform.Find("PlayerOthersMain" + commandMsg.id);
                    Transform otherPlayerFly = transform.Find("PlayerOthersDron" + commandMsg.id);
                    // Both remote objects must exist; val is compared case-sensitively against
                    // "Run" and "Fly", and any other value changes nothing.
                    if (otherPlayerFly != null && otherPlayerRun != null)
                    {
                        if (commandMsg.val.Equals("Run"))
                        {
                            otherPlayerFly.gameObject.SetActive(false);
                            otherPlayerRun.gameObject.SetActive(true);
                            // Switching to walking keeps the walker's own height and takes x and z
                            // from the drone, while switching to flying copies all three
                            // coordinates from the walker.
                            otherPlayerRun.localPosition = new Vector3(otherPlayerFly.localPosition.x, otherPlayerRun.localPosition.y,
                                otherPlayerFly.localPosition.z);
                            return;
                        }
                        else if (commandMsg.val.Equals("Fly"))
                        {
                            otherPlayerFly.gameObject.SetActive(true);
                            otherPlayerRun.gameObject.SetActive(false);
                            otherPlayerFly.localPosition = new Vector3(otherPlayerRun.localPosition.x, otherPlayerRun.localPosition.y,
                                otherPlayerRun.localPosition.z);
                            return;
                        }

                    }
                    else
                    {
                        Debugger.Log(srvMsg + " player not found.");
                    }

                }

            }

        }

    }


    /// <summary>
    /// Units per second for moving and degrees per second for turning in LocalMove; at 60 fps that
    /// is about 0.33 units and 1 degree per frame.
    /// </summary>
    private float moveSpeed = 20;
    private float RotateSpeed = 60;

    /// <summary>
    /// Moves the drone along its local up axis for forward and back keys and rolls it about its
    /// local forward axis for turning, scaled by frame time; playerFly must exist.
    /// </summary>
    private void LocalMove()
    {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            playerFly.transform.Translate(-Vector3.up * moveSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            playerFly.transform.Translate(Vector3.up * moveSpeed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            playerFly.transform.Rotate(-Vector3.forward * RotateSpeed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            playerFly.transform.Rotate(Vector3.forward * RotateSpeed * Time.deltaTime);
        }
    }
    /// <summary>
    /// val is "V,H,x:y:z" using the local position of the avatar that matches the current mode.
    /// Components are split by ':' so the comma split stays at three fields. Numbers are written
    /// with the invariant culture, so no comma decimal separator appears.
    /// </summary>
    public string CreateCommandMsg(float inputV, float inputH, PlayerCMD playerCMD)
    {

        string localPos = string.Empty;
        string data = string.Empty;

        CommandMessage commandMessage = new CommandMessage();
        commandMessage.cmd = playerCMD;

        // With the drone at (12.5, 10, -3), V = 1 and H = -0.5 give "1,-0.5,12.5:10:-3"; a missing
        // avatar leaves an empty third field, as in "1,-0.5,".
        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
        {
            if (playerFly != null)
            {
                localPos = playerFly.transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + ":" +
                    playerFly.transform.localPosition.y.ToString(CultureInfo.InvariantCulture) + ":" +
                            playerFly.transform.localPosition.z.ToString(CultureInfo.InvariantCulture);

                commandMessage.val = inputV.ToString(CultureInfo.InvariantCulture) + "," + inputH.ToString(CultureInfo.InvariantCulture) + "," + localPos;
            }
            else
            {
                commandMessage.val = inputV.ToString(CultureInfo.InvariantCulture) + "," + inputH.ToString(CultureInfo.InvariantCulture) + "," + "";
            }

        }

        if (localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Run")
        {
            if (playerRun != null)
            {
                localPos = playerRun.transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + ":" +
                    playerRun.transform.localPosition.y.ToString(CultureInfo.InvariantCulture) + ":" +
                            playerRun.transform.localPosition.z.ToString(CultureInfo.InvariantCulture);

                commandMessage.val = inputV.ToString(CultureInfo.InvariantCulture) + "," + inputH.ToString(CultureInfo.InvariantCulture) + "," + localPos;
            }
            else
            {
                commandMessage.val = inputV.ToString(CultureInfo.InvariantCulture) + "," + inputH.ToString(CultureInfo.InvariantCulture) + "," + "";
            }

        }

        commandMessage.id = GameStart.CurrentUserId;

        return JsonUtility.ToJson(commandMessage);
    }

    /// <summary>
    /// Sends the remark as the third field in place of a position. The numbers use the current
    /// culture, so where the decimal separator is a comma, 0.5 becomes "0,5" and adds an extra
    /// field to the comma split.
    /// </summary>
    public string CreateCommandMsg(float inputV, float inputH, PlayerCMD playerCMD, string remark)
    {
        string localPos = string.Empty;

        CommandMessage commandMessage = new CommandMessage();
        commandMessage.cmd = playerCMD;
        commandMessage.val = inputV.ToString() + "," + inputH.ToString() + "," + remark;

        commandMessage.id = GameStart.CurrentUserId;

        return JsonUtility.ToJson(commandMessage);
    }
    /// <summary>
    /// Drives the drone from the Horizontal and Vertical axes at 20 units per second and tilts it
    /// by its sideways velocity. For example, velocity.x = 2 with pitch 5 gives Euler(-80, -90,
    /// 90).
    /// </summary>
    private void Test()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        playerFly.transform.Translate(-Vector3.up * vertical * Time.deltaTime * 20);
        playerFly.transform.Translate(Vector3.right * horizontal * Time.deltaTime * 20);

        float pitch = 5;
        playerFly.GetComponent<Rigidbody>().rotation = Quaternion.Euler(-90 + playerFly.GetComponent<Rigidbody>().velocity.x * pitch,
            -90, 90);
    }

    private void FixedUpdate()
    {
    }
    /// <summary>
    /// Announces the exit to the server with an empty val before quitting; Application.Quit has no
    /// effect inside the editor.
    /// </summary>
    public void ExitGame()
    {
        Debugger.Log("ExitGame");
        CommandMessage command = new CommandMessage();
        command.cmd = PlayerCMD.PlayerExit;
        command.id = GameStart.CurrentUserId;
        command.val = "";
        networking.SendMsg(JsonUtility.ToJson(command));
        Debugger.Log("ExitGame has sent.");
        Application.Quit();
    }


    /// <summary>
    /// Reused for every chat message instead of being created per event.
    /// </summary>
    public InformationEventArgs infoArgs = new InformationEventArgs();
    /// <summary>
    /// The null check lets this be called when no listener has subscribed.
    /// </summary>
    public void OnChatMessageReceiver()
    {
        if (ChatMessageReceiver != null)
        {
            ChatMessageReceiver(this, infoArgs);
        }
    }

}
