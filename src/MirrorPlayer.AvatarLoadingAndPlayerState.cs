/*
 * Loads this player's avatar model from one of three sources and fits it into the networked
 * player. The three sources are a downloaded glb stream read by TriLib (Wait, then OnProgress), a
 * built-in asset from AssetMgr (LoadAssetCallBack, also the fallback when a download or TriLib
 * fails), and a Ready Player loader (GetReadyPlayerAvatar, whose callback has the same shape as
 * AddReadyPlayerAvatar). Each path parents the model under a player transform as "PlayerRun" and
 * hands its Animator to NetPlayerControl and NetworkAnimator. It then applies the playerCurrState
 * and playerAnimState strings and copies the model as a hidden ClonePlayer, a car driver and a
 * helicopter driver. The same partial class also drops the player onto the ground after a
 * fly-to-place event, switches the visible child when the state string changes, and toggles the
 * name label from a mouse raycast.
 */
using System;
using System.Collections;
using System.IO;
using Cysharp.Threading.Tasks;
using Mapbox.Unity.Map;
using MS;
using Mirror;
using TriLibCore;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// TriLib calls this many times while loading, but the avatar is built only once. loadIndex is
    /// incremented on every report at or above 1, and only the report that makes it exactly 1 does
    /// the setup. For example, reports of 0.4, 1.0 and 1.0 leave loadIndex at 2, and only the first
    /// 1.0 builds. Nothing in this method resets loadIndex.
    /// </summary>
    private void OnProgress(TriLibCore.AssetLoaderContext assetLoaderContext, float progress)
    {

        Debugger.Log($"OnProgress   Loading Model. Progress: {progress:P}");
        Transform tf = transform;

        if (progress >= 1)
        {
            loadIndex++;
            if (loadIndex == 1)
            {
                Debugger.Log("Load complate");
                // TriLib's root object is used directly rather than instantiated, so the loaded
                // hierarchy itself becomes the player's run model.
                GameObject go = assetLoaderContext.RootGameObject;
                int lodIndex = 0;
                go.name += "_LOD";
                if (go.transform.childCount > 0)
                {
                    // GetComponentInChildren returns the first SkinnedMeshRenderer it finds, which
                    // may be on the root itself. Only that one renderer gets the _LOD0 suffix and
                    // is force-enabled.
                    SkinnedMeshRenderer sm = go.GetComponentInChildren<SkinnedMeshRenderer>();
                    sm.gameObject.name += string.Format("_LOD{0}", lodIndex);
                    sm.enabled = true;
                }

                if (go != null)
                {
                    go.transform.SetParent(tf);
                    go.transform.localPosition = Vector3.zero;
                    // "PlayerRun" must equal the run state string. The child loop below searches
                    // for this exact name, and SyncPlayerCurrState activates the child whose name
                    // equals the new state.
                    go.name = "PlayerRun";

                    if (isLocalPlayer)
                    {
                        Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
                        // The skin and the network id are joined with ";", so a skin "A" on netId
                        // 5 is sent as "A;5".
                        ChangeSkin(GameStart.AvatarSkin + ";" + netId);
                    }

                    currentRunPlayer = go;
                    go.layer = 8;
                    // Every skinned renderer is moved to layer 8 and given the CScape shader.
                    // Reading .material gives each renderer its own material instance, so the
                    // shader change does not touch a shared asset.
                    SkinnedMeshRenderer[] smrs = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smrs.Length > 0)
                    {
                        for (int i = 0; i < smrs.Length; i++)
                        {
                            smrs[i].material.shader = Shader.Find("CScape/CSAdvertising");
                            smrs[i].gameObject.layer = 8;
                        }
                    }

                    // The name label's first child goes to layer 25, apart from the avatar's layer
                    // 8.
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    PlayerRoles runPlayerRoles = new PlayerRoles();
                    // The model's own Animator is reused if it has one. Giving it to
                    // NetPlayerControl.m_animator is what lets the state code below, and later
                    // movement code, drive this model. applyRootMotion is off, so clips do not
                    // move the transform.
                    Animator animator = go.GetComponent<Animator>();
                    if (!animator)
                    {
                        animator = go.AddComponent<Animator>();
                    }

                    tf.GetComponent<NetPlayerControl>().m_animator = animator;
                    animator.runtimeAnimatorController =
                        runPlayerAnimatorCtrl;
                    animator.enabled = true;
                    animator.applyRootMotion = false;
                    PlayerInfo playerInfo = go.GetComponent<PlayerInfo>();
                    if (!playerInfo)
                    {
                        playerInfo = go.AddComponent<PlayerInfo>();
                    }

                    playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);
                    // LocalData.currPlayer is overwritten by every player instance that finishes
                    // loading, not only the local one.
                    LocalData.currPlayer = go.transform;

                    go.tag = "Player";
                    // The model is shown only while the synced state is run. Otherwise it stays
                    // inactive until SyncPlayerCurrState switches to "PlayerRun".
                    if (playerCurrState == "PlayerRun")
                    {
                        go.SetActive(true);
                        // The label rides on the model at 2.05 units up, the same height
                        // SyncPlayerCurrState uses for the run form.
                        playerNameTf.transform.parent = go.transform;
                        GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                        playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                        // Pointing NetworkAnimator at the model's Animator makes Mirror sync that
                        // Animator's parameters.
                        GetComponent<NetworkAnimator>().animator = go.GetComponentInChildren<Animator>();
                        GetComponent<NetPlayerControl>().m_animator.SetBool("Grounded", true);
                        // "Sit" sets "Sitting Idle" and clears grounding. Any state other than
                        // "Stand" is used directly as a bool parameter name, so "Dance1" sets bool
                        // "Dance1" and flags a dance. "Stand" only sets grounding.
                        if (playerAnimState == "Sit")
                        {
                            GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                            GetComponent<NetPlayerControl>().m_isGrounded = false;
                        }
                        else
                        {
                            if (playerAnimState != "Stand")
                            {
                                GetComponent<NetPlayerControl>().m_animator.SetBool(playerAnimState, true);
                                GetComponent<NetPlayerControl>().isPlayDanceAnim = true;
                            }

                            GetComponent<NetPlayerControl>().m_isGrounded = true;
                        }
                    }
                    else
                    {
                        go.SetActive(false);
                    }

                    runPlayerRoles.IsPlayerMe = true;
                    // Each direct child named "PlayerRun" gets its own car and helicopter copies,
                    // while ClonePlayer is created only once because of the null check. A second
                    // child with that name therefore adds a second set of vehicle copies.
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        if (transform.GetChild(i).name == "PlayerRun")
                        {
                            PlayerRolesMaster.Ins.playerRun = go.gameObject;
                            // currentRunPlayer becomes the matched child, which is go itself when
                            // go is the only child with that name.
                            currentRunPlayer = transform.GetChild(i).gameObject;

                            if (clonePlayerObj == null)
                            {
                                // The copy is taken from the configured run model, so it already
                                // carries PlayerInfo and the Animator. It is then hidden and
                                // switched to the clone controller.
                                clonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                                clonePlayerObj.name = ("ClonePlayer");
                                clonePlayerObj.transform.parent = transform;
                                clonePlayerObj.transform.localPosition = Vector3.zero;
                                clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                                clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
                                clonePlayerObj.SetActive(false);
                                if (!clonePlayerObj.GetComponent<ClonePlayer>())
                                {
                                    clonePlayerObj.AddComponent<ClonePlayer>();
                                }

                                clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                                    clonePlayerAnimatorCtrl;

                            }


                            //car
                            GameObject carClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                            carClonePlayerObj.name = "CarClonePlayer";
                            // The driver copy sits at a fixed offset and a -30° pitch in the car's
                            // local space, scaled to 0.85 in height. The car's DriveCar keeps a
                            // reference to it.
                            carClonePlayerObj.transform.parent = currentDriveCar.transform;
                            carClonePlayerObj.transform.localPosition = new Vector3(-0.448f, -0.361f, 0.642f);
                            carClonePlayerObj.transform.localEulerAngles = new Vector3(-30, 0, 0);
                            carClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                            carClonePlayerObj.SetActive(true);
                            carClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                                clonePlayerAnimatorCtrl;
                            currentDriveCar.GetComponent<DriveCar>().clonePlayerObj = carClonePlayerObj;
                            carClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);


                            //Helicopter
                            GameObject helicopterClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                            helicopterClonePlayerObj.name = "HelicopterClonePlayer";
                            // The helicopter copy goes under the helicopter's first child, not its
                            // root, so its offset is measured from that child.
                            Transform tranChairs = currentDriveHelicopter.transform.GetChild(0);
                            helicopterClonePlayerObj.transform.parent = tranChairs;
                            helicopterClonePlayerObj.transform.localPosition = new Vector3(-0.449f, -0.916f, 2.879f);
                            helicopterClonePlayerObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                            helicopterClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                            helicopterClonePlayerObj.SetActive(true);
                            helicopterClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                                clonePlayerAnimatorCtrl;
                            currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                                helicopterClonePlayerObj;
                            helicopterClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
                        }
                    }

                    if (isLocalPlayer)
                    {
                        // Only the local player makes the main camera's DroneCamera target this
                        // object.
                        Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                    }
                }

                transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// When TriLib fails, the built-in skin named by GameMgr.currSkinName is loaded instead, and
    /// LoadAssetCallBack builds the avatar from it.
    /// </summary>
    private void OnError(IContextualizedError arg)
    {
        string skin = GameMgr.Ins.currSkinName;
        AssetMgr.Ins.LoadAsset<GameObject>(skin, LoadAssetCallBack);
        Debugger.LogError($"OnError   An error occurred while loading your Model: {arg.GetInnerException()}");
    }

    /// <summary>
    /// Only a successful download is handed to TriLib; a failed request is logged and the built-in
    /// skin is loaded instead, as in OnError.
    /// </summary>
    private IEnumerator Wait(string url, string skin)
    {
        var request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            // The downloaded bytes are wrapped in a stream. The skin string is given as the file
            // name and "glb" as the extension, so TriLib reads them as binary glTF.
            var stream = new MemoryStream(request.downloadHandler.data);
            AssetLoaderOptions assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
            // The nulls are the materials callback and the wrapper object. The avatar is set up in
            // OnProgress once progress reaches 1.
            AssetLoader.LoadModelFromStream(stream, skin, "glb", OnLoad, null, OnProgress,
                OnError, null, assetLoaderOptions);
        }
        else
        {
            Debugger.LogError($"Wait   Model download failed: {request.error}");
            AssetMgr.Ins.LoadAsset<GameObject>(GameMgr.Ins.currSkinName, LoadAssetCallBack);
        }
    }

    /// <summary>
    /// Builds the avatar from an AssetMgr object. The object is instantiated first, so the asset
    /// itself is never changed. Unlike the TriLib path, only the first skinned renderer is moved to
    /// layer 8, no shader is replaced, and a PlayerFly component is attached.
    /// </summary>
    private void LoadAssetCallBack(UnityEngine.Object obj)
    {
        GameObject go = GameObject.Instantiate(obj as GameObject);
        Transform tf = transform;
        int lodIndex = 0;
        go.name += "_LOD";
        if (go.transform.childCount > 0)
        {
            SkinnedMeshRenderer sm = go.GetComponentInChildren<SkinnedMeshRenderer>();
            sm.gameObject.name += string.Format("_LOD{0}", lodIndex);
            sm.enabled = true;
        }

        Debugger.LogError("LoadAssetCallBack========="+go.name);
        go.transform.SetParent(tf);
        go.transform.localPosition = Vector3.zero;
        go.name = "PlayerRun";

        if (isLocalPlayer)
        {
            Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
            ChangeSkin(GameStart.AvatarSkin + ";" + netId);
        }

        currentRunPlayer = go;
        go.layer = 8;
        go.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = 8;
        playerNameTf.transform.GetChild(0).gameObject.layer = 25;
        PlayerRoles runPlayerRoles = new PlayerRoles();
        Animator animator = go.GetComponent<Animator>();
        if (!animator)
        {
            animator = go.AddComponent<Animator>();
        }

        tf.GetComponent<NetPlayerControl>().m_animator = animator;
        animator.runtimeAnimatorController =
            runPlayerAnimatorCtrl;
        animator.enabled = true;
        animator.applyRootMotion = false;
        PlayerInfo playerInfo = go.GetComponent<PlayerInfo>();
        if (!playerInfo)
        {
            playerInfo = go.AddComponent<PlayerInfo>();
        }

        // PlayerFly is given this player's transform and the run Animator but starts disabled, so
        // its logic stays idle until something enables it.
        PlayerFly playerFly = go.GetComponent<PlayerFly>();
        if (!playerFly)
        {
            playerFly = go.AddComponent<PlayerFly>();
        }

        playerFly.SetTargetAndAnim(transform, animator);
        playerFly.enabled = false;
        playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);
        LocalData.currPlayer = go.transform;

        go.tag = "Player";
        if (playerCurrState == "PlayerRun")
        {
            go.SetActive(true);
            playerNameTf.transform.parent = go.transform;
            GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
            playerNameTf.transform.localPosition = Vector3.up * 2.05f;
            GetComponent<NetworkAnimator>().animator = go.GetComponentInChildren<Animator>();
            GetComponent<NetPlayerControl>().m_animator.SetBool("Grounded", true);
            if (playerAnimState == "Sit")
            {
                GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                GetComponent<NetPlayerControl>().m_isGrounded = false;
            }
            else
            {
                if (playerAnimState != "Stand")
                {
                    GetComponent<NetPlayerControl>().m_animator.SetBool(playerAnimState, true);
                    GetComponent<NetPlayerControl>().isPlayDanceAnim = true;
                }

                GetComponent<NetPlayerControl>().m_isGrounded = true;
            }
        }
        else
        {
            go.SetActive(false);
        }

        // From here on, the steps match OnProgress: search for "PlayerRun", make the one-time
        // ClonePlayer, then make the car and helicopter driver copies.
        runPlayerRoles.IsPlayerMe = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "PlayerRun")
            {
                PlayerRolesMaster.Ins.playerRun = go.gameObject;
                currentRunPlayer = transform.GetChild(i).gameObject;

                if (clonePlayerObj == null)
                {
                    clonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                    clonePlayerObj.name = ("ClonePlayer");
                    clonePlayerObj.transform.parent = transform;
                    clonePlayerObj.transform.localPosition = Vector3.zero;
                    clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                    clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
                    clonePlayerObj.SetActive(false);
                    if (!clonePlayerObj.GetComponent<ClonePlayer>())
                    {
                        clonePlayerObj.AddComponent<ClonePlayer>();
                    }

                    clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                        clonePlayerAnimatorCtrl;

                }


                //car
                GameObject carClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                carClonePlayerObj.name = "CarClonePlayer";
                carClonePlayerObj.transform.parent = currentDriveCar.transform;
                carClonePlayerObj.transform.localPosition = new Vector3(-0.448f, -0.361f, 0.642f);
                carClonePlayerObj.transform.localEulerAngles = new Vector3(-30, 0, 0);
                carClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                carClonePlayerObj.SetActive(true);
                carClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                    clonePlayerAnimatorCtrl;
                currentDriveCar.GetComponent<DriveCar>().clonePlayerObj = carClonePlayerObj;
                carClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);


                //Helicopter
                GameObject helicopterClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                helicopterClonePlayerObj.name = "HelicopterClonePlayer";
                Transform tranChairs = currentDriveHelicopter.transform.GetChild(0);
                helicopterClonePlayerObj.transform.parent = tranChairs;
                helicopterClonePlayerObj.transform.localPosition = new Vector3(-0.449f, -0.916f, 2.879f);
                helicopterClonePlayerObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                helicopterClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                helicopterClonePlayerObj.SetActive(true);
                helicopterClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                    clonePlayerAnimatorCtrl;
                currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                    helicopterClonePlayerObj;
                helicopterClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
            }
        }

        if (isLocalPlayer)
        {
            Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
        }

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns the first transform, in the order GetComponentsInRealChildren gives them, whose
    /// trimmed name equals name or starts with "PlayerRun". The second test ignores the argument,
    /// so a child "PlayerRun_LOD" listed before the wanted one is returned instead. The method
    /// returns null when nothing matches.
    /// </summary>
    private Transform FindChildByName(Transform parent, string name)
    {
        Transform[] list = parent.GetComponentsInRealChildren<Transform>(true);
        foreach (Transform transform in list)
        {
            if (transform.name.Trim().Equals(name) || transform.name.Trim().StartsWith("PlayerRun"))
            {
                return transform;
            }
        }

        return null;
    }

    /// <summary>
    /// Awaits the shared loader from PlayerRolesMaster and tries one more time if mainAvatar is
    /// still null. If both tries fail, the method returns without calling the callback. On success,
    /// the callback receives a fresh instance, the parent and the url, and the loader's original is
    /// destroyed.
    /// </summary>
    public async UniTask GetReadyPlayerAvatar(string url, Transform parent, string id,
        Action<GameObject, Transform, string> taskCompletedCallBack)
    {
        ReadyPlayerAvatarLoader rpLoader = PlayerRolesMaster.Ins.avatarLoader;
        await rpLoader.LoadLodAvatar(url);
        Debugger.Log("MirrorPlayer GetReadyPlayerAvatar first time end.");
        if (rpLoader.mainAvatar == null)
        {
            Debugger.Log("MirrorPlayer GetReadyPlayerAvatar again.");
            await rpLoader.LoadLodAvatar(url);
        }

        if (rpLoader.mainAvatar != null)
        {
            GameObject p = GameObject.Instantiate(rpLoader.mainAvatar);
            if (rpLoader.mainAvatar != null)
            {
                GameObject.Destroy(rpLoader.mainAvatar);
            }

            taskCompletedCallBack(p, parent, url);
            if (isLocalPlayer)
            {
                Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
                ChangeSkin(GameStart.AvatarSkin + ";" + netId);
            }
        }
    }

    /// <summary>
    /// 创建玩家Avatar
    /// </summary>
    private void AddReadyPlayerAvatar(GameObject newPlayer, Transform parent, string gameObjectName)
    {
        // The Animator goes to parent's NetPlayerControl, while the state and clone steps use this
        // object's components and children. Pass this player's transform as parent, or the
        // "PlayerRun" search finds nothing and no vehicle copies are made.
        if (newPlayer != null)
        {
            newPlayer.transform.parent = parent;
            newPlayer.transform.localPosition = Vector3.zero;
            newPlayer.name = "PlayerRun";
            currentRunPlayer = newPlayer;
            newPlayer.layer = 8;
            newPlayer.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = 8;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            PlayerRoles runPlayerRoles = new PlayerRoles();
            Animator animator = newPlayer.GetComponent<Animator>();
            if (!animator)
            {
                animator = newPlayer.AddComponent<Animator>();
            }

            parent.GetComponent<NetPlayerControl>().m_animator = animator;
            animator.runtimeAnimatorController = runPlayerAnimatorCtrl;
            animator.enabled = true;
            animator.applyRootMotion = false;
            PlayerInfo playerInfo = newPlayer.GetComponent<PlayerInfo>();
            if (!playerInfo)
            {
                playerInfo = newPlayer.AddComponent<PlayerInfo>();
            }

            playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun", Vector3.up * 1.1f);
            LocalData.currPlayer = newPlayer.transform;

            newPlayer.tag = "Player";
            if (playerCurrState == "PlayerRun")
            {
                newPlayer.SetActive(true);
                playerNameTf.transform.parent = newPlayer.transform;
                GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                GetComponent<NetworkAnimator>().animator = newPlayer.GetComponentInChildren<Animator>();
                GetComponent<NetPlayerControl>().m_animator.SetBool("Grounded", true);
                if (playerAnimState == "Sit")
                {
                    GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                    GetComponent<NetPlayerControl>().m_isGrounded = false;
                }
                else
                {
                    if (playerAnimState != "Stand")
                    {
                        GetComponent<NetPlayerControl>().m_animator.SetBool(playerAnimState, true);
                        GetComponent<NetPlayerControl>().isPlayDanceAnim = true;
                    }

                    GetComponent<NetPlayerControl>().m_isGrounded = true;
                }
            }
            else
            {
                newPlayer.SetActive(false);
            }

            runPlayerRoles.IsPlayerMe = true;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == "PlayerRun")
                {
                    PlayerRolesMaster.Ins.playerRun = newPlayer.gameObject;
                    currentRunPlayer = transform.GetChild(i).gameObject;

                    if (clonePlayerObj == null)
                    {
                        clonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                        clonePlayerObj.name = ("ClonePlayer");
                        clonePlayerObj.transform.parent = transform;
                        clonePlayerObj.transform.localPosition = Vector3.zero;
                        clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                        clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
                        // The clone is parented to this transform a second time here, after its
                        // local position, rotation and scale have already been set.
                        clonePlayerObj.transform.parent = transform;
                        clonePlayerObj.SetActive(false);
                        if (!clonePlayerObj.GetComponent<ClonePlayer>())
                        {
                            clonePlayerObj.AddComponent<ClonePlayer>();
                        }

                        clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                            clonePlayerAnimatorCtrl;

                    }


                    //car
                    GameObject carClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                    carClonePlayerObj.name = "CarClonePlayer";
                    carClonePlayerObj.transform.parent = currentDriveCar.transform;
                    carClonePlayerObj.transform.localPosition = new Vector3(-0.448f, -0.361f, 0.642f);
                    carClonePlayerObj.transform.localEulerAngles = new Vector3(-30, 0, 0);
                    carClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                    carClonePlayerObj.SetActive(true);
                    carClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                        clonePlayerAnimatorCtrl;
                    currentDriveCar.GetComponent<DriveCar>().clonePlayerObj = carClonePlayerObj;
                    carClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);


                    //Helicopter
                    GameObject helicopterClonePlayerObj = GameObject.Instantiate(currentRunPlayer);
                    helicopterClonePlayerObj.name = "HelicopterClonePlayer";
                    Transform tranChairs = currentDriveHelicopter.transform.GetChild(0);
                    helicopterClonePlayerObj.transform.parent = tranChairs;
                    helicopterClonePlayerObj.transform.localPosition = new Vector3(-0.449f, -0.916f, 2.879f);
                    helicopterClonePlayerObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    helicopterClonePlayerObj.transform.localScale = new Vector3(1f, 0.85f, 1f);
                    helicopterClonePlayerObj.SetActive(true);
                    helicopterClonePlayerObj.GetComponent<Animator>().runtimeAnimatorController =
                        clonePlayerAnimatorCtrl;
                    currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                        helicopterClonePlayerObj;
                    helicopterClonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
                }
            }

            if (isLocalPlayer)
            {
                Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            }
        }

        // The scale reset runs even when newPlayer is null.
        transform.localScale = Vector3.one;
    }

    private void DelayInitOtherPlayer()
    {
    }

    /// <summary>
    /// The target location from the event is passed to GoToEarthSurface, which places the player by
    /// raycasting around its current position.
    /// </summary>
    private void Ins_FlyToPlaceEvent(object sender, double3 e)
    {
        StartCoroutine(GoToEarthSurface(e));
    }

    /// <summary>
    /// Serves as the WaitUntil predicate, so it runs every frame until it returns true. It casts a
    /// ray down, then up if the down ray misses, with no mask and no length limit. The hit is kept
    /// in the hitinfo field, and isUnderGround records whether ground was found only above the
    /// player.
    /// </summary>
    private bool IsMapInitialized()
    {
        bool isVisible = false;
        if (!GameStart.isMapbox)
        {
            PlayerCoordinates.Ins.georeference.TransformEarthCenteredEarthFixedPositionToUnity(location);
        }
        else
        {
            var cameraPosition = new double3(AbstractMap.Instance.CenterLatitudeLongitude.y,
                AbstractMap.Instance.CenterLatitudeLongitude.x, 0);
        }

        Physics.Raycast(transform.position, Vector3.down, out hitinfo);
        if (hitinfo.collider != null)
        {
            Debugger.Log("hitGround down:" + hitinfo.transform.position.ToString());
            isVisible = true;
            isUnderGround = false;
        }
        else
        {
            Physics.Raycast(transform.position, Vector3.up, out hitinfo);
            if (hitinfo.collider != null)
            {
                Debugger.Log("hitGround up:" + hitinfo.transform.position.ToString());
                isVisible = true;
                isUnderGround = true;
            }
        }

        // A hit is rejected when the hit object's transform, not the hit point, lies more than
        // 5000 units from y = 0. A hit object at y = 6000 makes this return false, so the wait
        // continues.
        if (hitinfo.collider != null)
        {
            if (Math.Abs(hitinfo.transform.position.y) > 5000)
            {
                isVisible = false;
            }
        }

        return isVisible;
    }

    private IEnumerator GoToEarthSurface(double3 toLocation)
    {
        // Lifts the player 200 units first, so the downward ray in IsMapInitialized starts above
        // terrain that may still be streaming in.
        transform.position = transform.position + new Vector3(0, 200, 0);
        yield return new WaitForSeconds(1f);

        // When the wait ends, the ray that succeeded in IsMapInitialized has already stored its
        // hit in hitinfo.
        yield return new WaitUntil(IsMapInitialized);
        // When ground is above, the player is placed 100 units over that surface point, otherwise
        // 50. A hit point at y = 12 gives y = 112 or y = 62.
        if (isUnderGround)
        {
            transform.position = hitinfo.point + new Vector3(0, 100, 0);
        }
        else
        {
            transform.position = hitinfo.point + new Vector3(0, 50, 0);
        }

        yield break;
    }

    /// <summary>
    /// Enumerating a Transform visits its direct children. The child whose name equals newState
    /// exactly is shown, and every other direct child is hidden, including ClonePlayer. A name
    /// containing "Fly" gets the 0.7 lift, a collider radius of 0.8 and the fly controller. A name
    /// containing "Run" gets a zero offset, a radius of 0.5 and the run controller. If a name
    /// contains both, the Run settings win because they are applied last.
    /// </summary>
    public void SyncPlayerCurrState(string oldState, string newState)
    {
        foreach (Transform trans in GetComponent<Transform>())
        {
            if (trans.gameObject.name.Equals(newState))
            {
                trans.gameObject.SetActive(true);
                playerNameTf.transform.parent = trans;
                playerNameTf.transform.localScale = Vector3.one;
                if (newState.Contains("Fly"))
                {
                    trans.transform.localPosition = Vector3.up * 0.7f;
                    capsuleCollider.radius = 0.8f;
                    GetComponent<Animator>().runtimeAnimatorController = flyPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 0.9f;
                }

                if (newState.Contains("Run"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.radius = 0.5f;
                    GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                }

                // NetworkAnimator follows the newly shown form, so Mirror then syncs that form's
                // Animator.
                GetComponent<NetworkAnimator>().animator = trans.GetComponentInChildren<Animator>();
            }
            else
            {
                trans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A Mirror command: the owning client calls it and the server assigns the state string there.
    /// </summary>
    [Command]
    public void CmdInitPlayerState(string playerStateName)
    {
        playerCurrState = playerStateName;
    }

    /// <summary>
    /// The label is shown only when the mouse ray's first hit is a collider tagged "NetPlayer"
    /// whose MirrorPlayer is the local player. A miss, another tag, a missing MirrorPlayer or a
    /// remote player all hide it. The test reads the hovered player's isLocalPlayer, not this
    /// instance's, so every instance's label follows whether the pointer is over the local player.
    /// </summary>
    private void ShowOrHidePlayerNameObj()
    {
        if (playerNameTf == null)
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        LayerMask mask = 1 << 8;
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity))
        {
            if (hit.collider.tag == "NetPlayer")
            {
                if (hit.collider.GetComponent<MirrorPlayer>() != null)
                {
                    if (hit.collider.GetComponent<MirrorPlayer>().isLocalPlayer)
                    {
                        playerNameTf.gameObject.SetActive(true);
                    }
                    else
                    {
                        playerNameTf.gameObject.SetActive(false);
                    }
                }
                else
                {
                    playerNameTf.gameObject.SetActive(false);
                }
            }
            else
            {
                playerNameTf.gameObject.SetActive(false);
            }
        }
        else
        {
            playerNameTf.gameObject.SetActive(false);
        }
    }
}
