/*
 * Tracks one networked player's name, hit points, camp, score counters and battle data as Mirror
 * sync variables, and drives the UI, death and respawn behaviour that follows when they change.
 * Clients ask the server for changes through Command methods; the server sets the Network*
 * properties, which mark dirty bits that SerializeSyncVars writes and DeserializeSyncVars reads
 * back on clients, calling the matching change hooks. The hit-point hook is the hub: at zero it
 * plays an explosion and starts a warjet or helicopter respawn coroutine that later restores full
 * hit points through CmdSetPlayerHp. In offline battles the same hook also updates counters, lives
 * and rankings. UI pieces (overhead info, side icon, map marker, ranking row) load asynchronously
 * through AssetMgr callbacks and are registered in BattleMgr collections keyed by
 * battlePlayerName_Camp, which the removal path later clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using MS;
using YooAsset;

public class PlayerGameController : NetworkBehaviour
{
    /// <summary>
    /// Full hit points; the bar fill is playerHp / maxHp, and CmdSetPlayerHp accepts this value
    /// only as a respawn or start value.
    /// </summary>
    float maxHp = 100f;

    /// <summary>
    /// Each SyncVar below is written only through its Network* property, so the dirty bit is set
    /// and the hook listed here runs on clients when the value arrives.
    /// </summary>
    [SyncVar(hook = nameof(OnPlayerNameChanged))]
    public string playerName;
    [SyncVar(hook = nameof(OnPlayerHpChanged))]
    public float playerHp;
    [SyncVar(hook = nameof(OnCampNameChanged))]
    public string campName;
    [SyncVar(hook = nameof(OnBoolPlayGameChanged))]
    public bool isPlayGame;
    /// <summary>
    /// Key shared by BattleMgr's icon dictionaries, name-camp list and map-marker dictionary;
    /// removal must read it before CmdInitOnlineBattlePlayerVariableData clears it to an empty
    /// string.
    /// </summary>
    [SyncVar(hook = nameof(OnBattlePlayerName_CampChanged))]
    public string battlePlayerName_Camp;
    [SyncVar(hook = nameof(OnKillCountChanged))]
    public int killCount;
    [SyncVar(hook = nameof(OnDeathCountChanged))]
    public int deathCount;
    [SyncVar(hook = nameof(OnAssistCountChanged))]
    public int assistCount;

    /// <summary>
    /// No hook, so clients that receive a new value get no callback; the Rpc*Count methods also
    /// bump its counters directly on each client.
    /// </summary>
    [SyncVar]
    public BattlePlayerData battlePlayerData = new BattlePlayerData(); 

    /// <summary>
    /// Filled by reference from PlayerUIInfo.SetPlayerUIInfo once the overhead UI asset has loaded;
    /// until then it is null and the name and hit-point hooks return early.
    /// </summary>
    [System.NonSerialized]
    public Text txtPlayerName;
    [System.NonSerialized]
    public Image imgTargetCrossHair;
    [System.NonSerialized]
    public Image imgPlayerHp;
    /// <summary>
    /// Instantiated overhead UI parented under UIPlayerInfo, outside this object's hierarchy, so
    /// OnDestroy has to destroy it explicitly.
    /// </summary>
    public GameObject playerUIInfoObj;

    /// <summary>
    /// Side icon parented under the UIPlayGame icon list; it also lives outside this hierarchy and
    /// is destroyed in OnDestroy.
    /// </summary>
    public GameObject battlePlayerItemObj;
    /// <summary>
    /// Map marker parented to BattleMgr's transform, so it outlives this object unless destroyed in
    /// OnDestroy or RpcDestroyPlayerMapWarjetObj.
    /// </summary>
    public GameObject playerMapWarjetObj;
    public GameObject attackedByPlayerObj;
    /// <summary>
    /// When set, IEWarjetDelayReborn pushes the falling jet along this weapon's forward axis and
    /// picks the impulse from its weapon type.
    /// </summary>
    public GameObject shootDownWarjetWeaponObj;

    /// <summary>
    /// Vertical offset of the death explosion from this object's position; with -3 the effect
    /// spawns 3 units below the jet.
    /// </summary>
    public float diedEffectOffsetHeight = -3.0f;

    /// <summary>
    /// Persistent field, so a weapon type other than Bullet or Missile reuses whatever impulse the
    /// previous death set.
    /// </summary>
    float shootDownForce = 50f;

    /// <summary>
    /// Captured at death; the respawn coroutines fall back to it when the downward ray finds no
    /// ground.
    /// </summary>
    public Vector3 playerDeathPos;
    /// <summary>
    /// Set in the hit-point hook at zero; CmdTakeDamage ignores damage while it is true, and the
    /// warjet respawn clears it at the very end.
    /// </summary>
    public bool isDeath;
    public BattlePlayerItem battlePlayerItem; //0829

    //0808
    int maxPlayerLivesCount = 3;
    /// <summary>
    /// Offline lives remaining; each offline death takes one, and reaching zero ends the battle and
    /// refills it to maxPlayerLivesCount (3 → 2 → 1 → 0 → battle stopped, reset to 3).
    /// </summary>
    public int currPlayerLivesCount;

    //0927
    string attackPlayerObjId;

    //0818
    public MirrorPlayer mirrorPlayer;

    /// <summary>
    /// Gate that keeps death handling to one pass per death: the hook runs its branch only while
    /// this is 0 or 1, each respawn coroutine increments it and creates the fire only when the
    /// result is 1, and the coroutine resets it to 0 when done.
    /// </summary>
    public int createOilRigFireIndex;
    GameObject oil_Rig_FireObj;

    void Awake()
    {
        // Cached in Awake so the hooks and coroutines can read currPlayerState and serverUserId
        // without a lookup each time.
        mirrorPlayer = GetComponent<MirrorPlayer>();
    }

    public override void OnStartServer()
    {
        Debugger.Log("OnStartServer");

        base.OnStartServer();
        // Expects the connection's authentication data to be a string and keeps the part before
        // the first underscore as the name, e.g. "Ace_123" gives "Ace"; a string with no
        // underscore is kept whole, and a null value would throw here.
        string[] playerNames = ((string)connectionToClient.authenticationData).Split('_');
        NetworkplayerName = playerNames[0]; //0801
    }

    //0804
    public void SetPlayerNameAndHpColor(Color color)
    {
        txtPlayerName.color = color;
        imgTargetCrossHair.color = color;
        imgPlayerHp.color = color;
    }

    public override void OnStartClient()
    {
        Debugger.Log("OnStartClient");
        base.OnStartClient();

        //0808
        currPlayerLivesCount = maxPlayerLivesCount;

        // The overhead UI is loaded half a second after spawn; OnDestroy cancels this so the load
        // is not started for a player that has already gone.
        Invoke(nameof(DelayCreatePlayerUIInfo), 0.5f);

        // Set only when the player joins after the battle key was already synced; this client then
        // registers the player's key and battle data in BattleMgr at once.
        if (!string.IsNullOrEmpty(battlePlayerName_Camp))
        {
            //0919
            BattleMgr.Ins.AddOnlineBattlePlayerName_CampsList(battlePlayerName_Camp);
            string serverUserId = mirrorPlayer.serverUserId;
            BattleMgr.Ins.AddOnlineBattlePlayerDatasDict(serverUserId, battlePlayerData);
        }
    }

    void DelayCreatePlayerUIInfo()
    {
        string assetName = "PlayerUIInfo";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadPlayerUIInfoCompletedCallBack);
    }

    private void OnDestroy()
    {
        //0802
        CancelInvoke(nameof(DelayCreatePlayerUIInfo));

        //0811
        if (playerUIInfoObj != null)
        {
            Destroy(playerUIInfoObj);
        }

        //0818
        if (battlePlayerItemObj != null)
        {
            Destroy(battlePlayerItemObj);
        }
        if (playerMapWarjetObj != null)
        {
            Destroy(playerMapWarjetObj);
        }
    }

    public override void OnStartLocalPlayer()
    {
        //0811
        base.OnStopLocalPlayer();

        // Sent at local start with hit points still at their default of 0, which CmdSetPlayerHp's
        // guard accepts as the full-health start value.
        CmdSetPlayerHp(maxHp);
    }

    //0918
    [Command]
    public void CmdSetOnlineBattlePlayerName_Camp(string playerName_Camp)
    {
        NetworkbattlePlayerName_Camp = playerName_Camp;
    }

    //0920
    [Command]
    public void CmdSetBattlePlayerData(BattlePlayerData battlePlayerData)
    {
        NetworkbattlePlayerData = battlePlayerData;
    }
    /// <summary>
    /// Offline counterpart of CmdSetBattlePlayerData that sets the sync variable directly without a
    /// server round trip.
    /// </summary>
    public void SetBattlePlayerData(BattlePlayerData battlePlayerData) 
    {
        NetworkbattlePlayerData = battlePlayerData;
    }

    [Command]
    public void CmdRemoveOnlineBattlePlayerName_Camp()
    {
        // Clears this player from the server's own BattleMgr; the Rpc below repeats the removal on
        // every client and also tears down the UI the clients own.
        if (BattleMgr.Ins.onlineBattlePlayerName_CampsList.Contains(battlePlayerName_Camp))
        {
            BattleMgr.Ins.onlineBattlePlayerName_CampsList.Remove(battlePlayerName_Camp);
        }

        //0927
        string serverUserId = mirrorPlayer.serverUserId;
        if (BattleMgr.Ins.onlineBattlePlayerDatasDict.ContainsKey(serverUserId))
        {
            BattleMgr.Ins.onlineBattlePlayerDatasDict.Remove(serverUserId);
        }

        RpcRemoveSingleBattlePlayerAllData();
    }

    //0927
    [ClientRpc]
    public void RpcRemoveSingleBattlePlayerAllData()
    {
        // Uses battlePlayerName_Camp as the key while it is still set; the reset Command at the
        // end of this method is what later clears it.
        if (BattleMgr.Ins.onlineBattlePlayerName_CampsList.Contains(battlePlayerName_Camp))
        {
            BattleMgr.Ins.onlineBattlePlayerName_CampsList.Remove(battlePlayerName_Camp);
        }

        //0927
        string serverUserId = mirrorPlayer.serverUserId;
        if (BattleMgr.Ins.onlineBattlePlayerDatasDict.ContainsKey(serverUserId))
        {
            BattleMgr.Ins.onlineBattlePlayerDatasDict.Remove(serverUserId);
        }

        if (BattleMgr.Ins.battlePlayerItemsDict.ContainsKey(battlePlayerName_Camp))
        {
            Destroy(BattleMgr.Ins.battlePlayerItemsDict[battlePlayerName_Camp]);
            BattleMgr.Ins.battlePlayerItemsDict.Remove(battlePlayerName_Camp);
        }
        if (BattleMgr.Ins.ourSidePlayersList.Contains(gameObject))
        {
            BattleMgr.Ins.ourSidePlayersList.Remove(gameObject);
        }

        if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
        {
            // Chooses our-side or enemy ranking by comparing the local player's camp with this
            // player's; the row removed is keyed by this object's own serverUserId.
            string localUserCamp = PlayerRolesMaster.Ins.localPlayer.GetComponent<PlayerGameController>().campName;
            MirrorPlayer localPlayer = GetComponent<MirrorPlayer>();
            if (localUserCamp.Equals(campName))
            {
                //我方
                UIMgr.Ins.GetUI<UIBattleRanking>().ourSideBattleRanking.DestroyBattleRankingItem(localPlayer.serverUserId);
            }
            else
            {
                //敌对方
                UIMgr.Ins.GetUI<UIBattleRanking>().enemyBattleRanking.DestroyBattleRankingItem(localPlayer.serverUserId);
            }
        }
        if (BattleMgr.Ins.enemyPlayersList.Contains(gameObject))
        {
            BattleMgr.Ins.enemyPlayersList.Remove(gameObject);
        }

        if (BattleMgr.Ins.playerMapWarjetsIconDict.ContainsKey(battlePlayerName_Camp))
        {
            Destroy(BattleMgr.Ins.playerMapWarjetsIconDict[battlePlayerName_Camp]);
            BattleMgr.Ins.playerMapWarjetsIconDict.Remove(battlePlayerName_Camp);
        }

        // Counters, the battle key and battle data are reset only after every lookup above has
        // used the old key.
        CmdInitOnlineBattlePlayerVariableData();
        RpcDestroyPlayerMapWarjetObj();
    }

    //0930
    [Command]
    public void CmdInitOnlineBattlePlayerVariableData()
    {
        // Server-side reset for online play; clearing battlePlayerName_Camp means a later rejoin
        // registers under a fresh key.
        NetworkkillCount = 0;
        NetworkdeathCount = 0;
        NetworkassistCount = 0;
        NetworkbattlePlayerName_Camp = "";
        NetworkbattlePlayerData = new BattlePlayerData();
    }

    /// <summary>
    /// Offline reset, which also refills lives but keeps battlePlayerName_Camp.
    /// </summary>
    public void InitOfflineBattlePlayerVariableData() 
    {
        NetworkkillCount = 0;
        NetworkdeathCount = 0;
        NetworkassistCount = 0;
        NetworkbattlePlayerData = new BattlePlayerData();
        currPlayerLivesCount = maxPlayerLivesCount;
    }

    /// <summary>
    /// Destroys only this client's copy of the map marker; the BattleMgr dictionary entry is
    /// removed by the caller.
    /// </summary>
    public void RpcDestroyPlayerMapWarjetObj()
    {
        if (playerMapWarjetObj != null)
        {
            Destroy(playerMapWarjetObj);
        }
    }

    void LoadPlayerUIInfoCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (gameObject.GetComponent<PlayerGameController>() == null)
        {
            return;
        }

        // A failed load returns before anything is created, leaving the UI references null so the
        // hooks stay inert.
        if (assetObj == null)
        {
            return;
        }

        playerUIInfoObj = GameObject.Instantiate(assetObj as GameObject);
        playerUIInfoObj.name = assetObj.name;
        Transform parentTf = null;
        // Without an open UIPlayerInfo the parent is null and the object sits at the scene root.
        if (UIMgr.Ins.GetUI<UIPlayerInfo>() != null)
        {
            parentTf = UIMgr.Ins.GetUI<UIPlayerInfo>().transform;
        }

        playerUIInfoObj.transform.SetParent(parentTf, false);
        playerUIInfoObj.transform.localPosition = Vector3.zero;
        playerUIInfoObj.transform.localEulerAngles = Vector3.zero;
        playerUIInfoObj.transform.localScale = Vector3.one * 1f;

        //0802
        PlayerUIInfo playerUIInfo = playerUIInfoObj.GetComponent<PlayerUIInfo>();

        // The local player's info sits at the bottom of the screen at 1.5 scale with name and
        // crosshair hidden, showing only its hit-point bar; remote players get the overhead
        // layout.
        if (isLocalPlayer)
        {
            playerUIInfo.SetPlayerUIInfo(false, gameObject, ref txtPlayerName, ref imgTargetCrossHair, ref imgPlayerHp);
            playerUIInfo.GetComponent<RectTransform>().localPosition = new Vector3(0, -350, 0);
            playerUIInfo.GetComponent<RectTransform>().localScale = Vector3.one * 1.5f;

            playerUIInfo.txtPlayerName.gameObject.SetActive(false);
            playerUIInfo.imgTargetCrossHair.gameObject.SetActive(false);
        }
        else
        {
            playerUIInfo.SetPlayerUIInfo(true, gameObject, ref txtPlayerName, ref imgTargetCrossHair, ref imgPlayerHp);
        }

        // Brings the freshly loaded UI up to date with values that synced before it existed, e.g.
        // playerHp 40 gives a fill of 40 / 100 = 0.4.
        txtPlayerName.text = playerName;
        imgPlayerHp.fillAmount = playerHp / maxHp;
    }

    void OnPlayerNameChanged(string oldName, string newName)
    {
        if (txtPlayerName == null)
        {
            return;
        }
        txtPlayerName.text = newName;
    }

    [Command]
    public void CmdSetPlayerName(string playerName)
    {
        NetworkplayerName = playerName;
    }

    void OnPlayerHpChanged(float oldHp, float newHp)
    {
        // Until the overhead UI has loaded, this hook returns before the death handling below as
        // well as before the bar update.
        if (imgPlayerHp == null)
        {
            return;
        }
        imgPlayerHp.fillAmount = newHp / maxHp;

        // Runs on each client and on the host for every hit-point change at or below zero, so the
        // death effects play on each machine.
        if (newHp <= 0)
        {
            isDeath = true;
            // Only the first pass of a death gets here; see createOilRigFireIndex for how the
            // respawn coroutine raises and resets it.
            if (createOilRigFireIndex <= 1)
            {
                CreateDiedEffect();

                GetComponent<MirrorPlayer>().CmdSetCanSwitchPlayerStateBool(false);//***0923

                playerDeathPos = transform.position;
                // Grey at full opacity (150/255 per channel) marks the side icon as dead until the
                // respawn restores its battle colour.
                Color deathIconColor = new Color(150f / 255f, 150f / 255f, 150f / 255f, 255f / 255f);

                if (battlePlayerItem != null)
                {
                    battlePlayerItem.SetIconColor(deathIconColor);
                }
                else if (battlePlayerItemObj != null)
                {
                    battlePlayerItem = battlePlayerItemObj.GetComponent<BattlePlayerItem>();
                    battlePlayerItem.SetIconColor(deathIconColor);
                }

                //0923
                if (BattleMgr.Ins.gameBattleType == GameBattleType.Offline)
                {
                    AddDeathCount();

                    GetComponent<WarjetController>().CmdClearAllHotFlameBombs();

                    UIMgr.Ins.Close(UIType.UIWarjetController);
                    if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
                    {
                        UIMgr.Ins.GetUI<UIPlayGame>().enemyPlayers.AddKillSum();
                    }

                    //0927
                    if (!string.IsNullOrEmpty(attackPlayerObjId))
                    {
                        SerializedDictionary<string, GameObject> offlineBattleAliveEnemysDict = BattleMgr.Ins.offlineBattleAliveEnemysDict;
                        if (offlineBattleAliveEnemysDict.ContainsKey(attackPlayerObjId))
                        {
                            offlineBattleAliveEnemysDict[attackPlayerObjId].GetComponent<EnemyCtrl>().AddKillCount();
                        }
                    }

                    if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
                    {
                        UIMgr.Ins.GetUI<UIBattleRanking>().enemyBattleRanking.AddKillSum();
                        UIMgr.Ins.GetUI<UIBattleRanking>().ourSideBattleRanking.UpdateBattleRankingItemInfo(battlePlayerData);

                        //0927
                        if (!string.IsNullOrEmpty(attackPlayerObjId))
                        {
                            SerializedDictionary<string, GameObject> offlineBattleAliveEnemysDict = BattleMgr.Ins.offlineBattleAliveEnemysDict;
                            if (offlineBattleAliveEnemysDict.ContainsKey(attackPlayerObjId))
                            {
                                EnemyCtrl enemyCtrl = offlineBattleAliveEnemysDict[attackPlayerObjId].GetComponent<EnemyCtrl>();
                                UIMgr.Ins.GetUI<UIBattleRanking>().enemyBattleRanking.UpdateBattleRankingItemInfo(enemyCtrl.battlePlayerData);
                            }
                        }
                    }

                    currPlayerLivesCount--;
                    if (battlePlayerItem != null) battlePlayerItem.UpdateLivesCount(currPlayerLivesCount.ToString());
                    // When the last life is gone the offline battle stops, the failure screen
                    // opens and lives are refilled for the next attempt.
                    if (currPlayerLivesCount <= 0)
                    {
                        BattleMgr.Ins.StopOfflineBattle();

                        UIMgr.Ins.Open2DUI(UIType.UIMissionFailed);
                        currPlayerLivesCount = maxPlayerLivesCount;
                    }
                }
            }
        }
    }

    [Command]
    public void CmdTakeDamage(float damage, string attackPlayerObjId) //0927  string attackPlayerObjId
    {
        //0802
        if (isDeath == true || damage < 0) return;

        //0927
        this.attackPlayerObjId = attackPlayerObjId;

        // Hit points are not clamped, so e.g. 30 left and 50 damage gives -20; the hook's
        // at-or-below-zero test treats that as death.
        NetworkplayerHp = playerHp - damage;
    }

    [Command]
    public void CmdSetPlayerHp(float playerHp)
    {
        // The game sends 0 when the jet crashes and full health at the start or a reborn after death; nothing else.
        if (playerHp != 0 && (playerHp != maxHp || this.playerHp > 0)) return;
        NetworkplayerHp = playerHp;
    }

    public void TakeDamage(float damage)
    {
    }

    public void CreateDiedEffect()
    {
        string assetName = "Explosion17";
        // The explosion loads asynchronously; the respawn coroutine below starts at once and does
        // not wait for it.
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadAssetCompletedCallBack);

        //0910
        if (mirrorPlayer.currPlayerState == "Warjet")
        {
            StartCoroutine(IEWarjetDelayReborn());
        }

        //0918
        if (mirrorPlayer.currPlayerState == "Helicopter")
        {
            StartCoroutine(IEHelicopterDelayReborn());
        }
    }

    /// <summary>
    /// Parents the explosion to this player at 10 times scale; the warjet respawn later finds it by
    /// the name "Explosion17" and destroys it.
    /// </summary>
    void LoadAssetCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        GameObject go = GameObject.Instantiate(assetObj as GameObject);
        go.name = assetObj.name;
        go.transform.position = transform.position + Vector3.up * diedEffectOffsetHeight;
        go.transform.eulerAngles = new Vector3(-90f, 0, 0);
        go.transform.localScale = Vector3.one * 10f;
        go.transform.parent = transform;
    }

    IEnumerator IEWarjetDelayReborn()
    {
        // A zero-second wait still yields, so the rest runs no earlier than the next frame.
        yield return new WaitForSeconds(0f);

        // Hands the jet to physics: driving stops and all constraints are lifted so the impulse
        // below can send it tumbling.
        GetComponentInChildren<DriveWarjet>().isActive = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        CmdShowOrHideWarjetUI(gameObject, false);

        Vector3 shootDownDir = Vector3.zero;
        if (shootDownWarjetWeaponObj != null)
        {
            shootDownDir = shootDownWarjetWeaponObj.transform.forward;
            WarjetWeaponType warjetWeaponType = shootDownWarjetWeaponObj.GetComponent<WarjetWeapon>().warjetWeaponType;
            // Bullet kills push with 20 and missile kills with 50, e.g. a missile facing forward
            // gives an impulse of forward × 50.
            switch (warjetWeaponType)
            {
                case WarjetWeaponType.Bullet:
                    shootDownForce = 20f;
                    break;
                case WarjetWeaponType.Missile:
                    shootDownForce = 50f;
                    break;
                default:
                    break;
            }
        }
        else
        {
            shootDownDir = transform.forward;
            shootDownForce = 20f;
        }

        GetComponent<Rigidbody>().AddForce(shootDownDir * shootDownForce, ForceMode.Impulse);

        createOilRigFireIndex++;
        // Only the first respawn pass of a death spawns the fire effect; the increment and check
        // keep repeat passes from creating another.
        if (createOilRigFireIndex <= 1)
        {
            //create oil Rig fire
            string assetName = "Oil_Rig_Fire_v1";
            Dictionary<string, UnityEngine.Object> loadedAssetObjsDict = AssetMgr.Ins.assetObjsDict;

            //0921
            if (loadedAssetObjsDict.ContainsKey(assetName))
            {
                oil_Rig_FireObj = GameObject.Instantiate(loadedAssetObjsDict[assetName] as GameObject);
                oil_Rig_FireObj.name = assetName;
            }
            else
            {
                var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return handle;

                // Checked again after the wait because another load may have cached the same key
                // while this coroutine was suspended.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                }

                oil_Rig_FireObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                oil_Rig_FireObj.name = handle.AssetObject.name;
            }

            oil_Rig_FireObj.transform.parent = transform;
            oil_Rig_FireObj.transform.localPosition = Vector3.zero;
            oil_Rig_FireObj.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
            oil_Rig_FireObj.transform.localScale = Vector3.one * 2f;
        }

        //关掉火焰特效效果物体
        CmdShowOrHideFlameEffectObjs(gameObject, false);

        yield return new WaitForSeconds(1f);
        // After a second the wreck's colliders move to layer 26, which the respawn raycast below
        // excludes.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (colliders.Length != 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.layer = 26;
            }
        }

        yield return new WaitForSeconds(5f);

        //0918
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        // Picks one random entry from the point list ToolMgr returns; the integer Random.Range
        // excludes its upper bound, so the index stays inside the list.
        List<Vector3> mapTfs = ToolMgr.Ins.SetFullCirclePointsPos(transform, 20f, 12);
        Vector3 randomPos = mapTfs[UnityEngine.Random.Range(0, mapTfs.Count)];

        // Casts straight down from height 10000 to find the surface under the chosen point.
        Ray ray = new Ray(new Vector3(randomPos.x, 10000, randomPos.z), -Vector3.up);
        // All layers except 26 and 8, the two layers this player's colliders use, so the ray
        // cannot hit the player's own body; e.g. ground hit at y = 5 places the jet at y = 105.
        LayerMask layerMask = -1 - (1 << 26) - (1 << 8);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, layerMask))
        {
            transform.position = hit.point + Vector3.up * 100;
        }
        else
        {
            transform.position = playerDeathPos;
        }

        if (oil_Rig_FireObj != null)
        {
            Destroy(oil_Rig_FireObj);
        }

        // Hit points are still at or below zero here, so the guard in CmdSetPlayerHp lets full
        // health through; the hook then resets the bar.
        CmdSetPlayerHp(maxHp);
        if (battlePlayerItem != null)
        {
            battlePlayerItem.RestoreIconBattleColor();
        }
        else if (battlePlayerItemObj != null)
        {
            battlePlayerItem = battlePlayerItemObj.GetComponent<BattlePlayerItem>();
            battlePlayerItem.RestoreIconBattleColor();
        }

        // Kinematic for a second so the teleported jet does not fall or collide before its
        // colliders are restored.
        GetComponent<Rigidbody>().isKinematic = true;
        transform.eulerAngles = Vector3.zero;

        yield return new WaitForSeconds(1f);
        if (colliders.Length != 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = true;
                colliders[i].gameObject.layer = 8;
            }
        }

        CmdShowOrHideWarjetUI(gameObject, true);
        CmdShowOrHideFlameEffectObjs(gameObject, true);

        GetComponent<Rigidbody>().isKinematic = false;
        // Physics may no longer move or rotate the jet; DriveWarjet, enabled next, takes control
        // again.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        GetComponentInChildren<DriveWarjet>().isActive = true;

        // isDeath stays true for three more seconds after flying resumes, so CmdTakeDamage ignores
        // hits during that window.
        yield return new WaitForSeconds(3f);
        createOilRigFireIndex = 0;

        //close
        attackPlayerObjId = "";

        isDeath = false;

        // Removes the explosion child from CreateDiedEffect if it is still attached; if its load
        // never finished, nothing is found and nothing is destroyed.
        var explosion17Tf = transform.Find("Explosion17");
        if (explosion17Tf != null)
        {
            Destroy(transform.Find("Explosion17").gameObject);
        }

        //0923
        GetComponent<MirrorPlayer>().CmdSetCanSwitchPlayerStateBool(true);
    }

    /// <summary>
    /// Helicopter version of the respawn: no weapon-based push, no flame or UI toggling, and a
    /// shorter schedule of about seven seconds (1 s, 5 s, 1 s) before driving resumes.
    /// </summary>
    IEnumerator IEHelicopterDelayReborn()
    {
        GetComponentInChildren<DriveHelicopter>().isActive = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        Vector3 shootDownDir = Vector3.zero;
        shootDownDir = transform.forward;
        shootDownForce = 20f;

        GetComponent<Rigidbody>().AddForce(shootDownDir * shootDownForce, ForceMode.Impulse);

        createOilRigFireIndex++;
        if (createOilRigFireIndex <= 1)
        {
            //create oil Rig fire
            string assetName = "Oil_Rig_Fire_v1";
            Dictionary<string, UnityEngine.Object> loadedAssetObjsDict = AssetMgr.Ins.assetObjsDict;

            //0921
            if (loadedAssetObjsDict.ContainsKey(assetName))
            {
                oil_Rig_FireObj = GameObject.Instantiate(loadedAssetObjsDict[assetName] as GameObject);
                oil_Rig_FireObj.name = assetName;
            }
            else
            {
                var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return handle;

                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                }

                oil_Rig_FireObj = GameObject.Instantiate(handle.AssetObject as GameObject);
                oil_Rig_FireObj.name = handle.AssetObject.name;
            }

            oil_Rig_FireObj.transform.parent = transform;
            oil_Rig_FireObj.transform.localPosition = Vector3.zero;
            oil_Rig_FireObj.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
            oil_Rig_FireObj.transform.localScale = Vector3.one * 2f;
        }

        yield return new WaitForSeconds(1f);
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (colliders.Length != 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.layer = 26;
            }
        }

        yield return new WaitForSeconds(5f);

        //0918
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        List<Vector3> mapTfs = ToolMgr.Ins.SetFullCirclePointsPos(transform, 20f, 12);
        Vector3 randomPos = mapTfs[UnityEngine.Random.Range(0, mapTfs.Count)];

        Ray ray = new Ray(new Vector3(randomPos.x, 10000, randomPos.z), -Vector3.up);
        LayerMask layerMask = -1 - (1 << 26) - (1 << 8);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, layerMask))
        {
            transform.position = hit.point + Vector3.up * 100;
        }
        else
        {
            transform.position = playerDeathPos;
        }

        if (oil_Rig_FireObj != null)
        {
            Destroy(oil_Rig_FireObj);
        }

        CmdSetPlayerHp(maxHp);

        GetComponent<Rigidbody>().isKinematic = true;
        transform.eulerAngles = Vector3.zero;

        yield return new WaitForSeconds(1f);
        if (colliders.Length != 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.layer = 8;
            }
        }

        GetComponent<Rigidbody>().isKinematic = false;
        // Helicopter keeps free position under physics with rotation frozen, unlike the warjet,
        // which freezes both.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        GetComponentInChildren<DriveHelicopter>().isActive = true;

        createOilRigFireIndex = 0;

        GetComponent<MirrorPlayer>().CmdSetCanSwitchPlayerStateBool(true);
    }

    //0928
    void ShowOrHideWarjetUI() 
    {
    }

    //0928
    [Command]
    void CmdShowOrHideWarjetUI(GameObject target, bool isShow) 
    {
        // The server relays to a TargetRpc, which runs only on the client that owns this object.
        NetworkIdentity networkIdentity = target.GetComponent<NetworkIdentity>();
        TargetShowOrHideWarjetUI(networkIdentity, isShow);
    }

    [TargetRpc]
    public void TargetShowOrHideWarjetUI(NetworkIdentity opponentIdentity, bool isShow)
    {
        WarjetController warjetController = opponentIdentity.GetComponent<WarjetController>();
        warjetController.ShowOrHideWarjetUI(isShow);
    }

    //0928
    [Command]
    void CmdShowOrHideFlameEffectObjs(GameObject target, bool isShow) 
    {
        NetworkIdentity networkIdentity = target.GetComponent<NetworkIdentity>();
        TargetShowOrHideFlameEffectObjs(networkIdentity, isShow);
    }
    
    //0928
    [TargetRpc]
    public void TargetShowOrHideFlameEffectObjs(NetworkIdentity opponentIdentity, bool isShow)
    {
        WarjetController warjetController = opponentIdentity.GetComponent<WarjetController>();
        warjetController.ShowOrHideFlameEffectObjs(isShow);
    }

    /// <summary>
    /// Places the fire like the coroutines do but with zero local rotation rather than -90 degrees
    /// on x.
    /// </summary>
    void LoadOil_Rig_FireCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        oil_Rig_FireObj = GameObject.Instantiate(assetObj as GameObject);
        oil_Rig_FireObj.name = assetObj.name;
        oil_Rig_FireObj.transform.parent = transform;
        oil_Rig_FireObj.transform.localPosition = Vector3.zero;
        oil_Rig_FireObj.transform.localEulerAngles = Vector3.zero;
        oil_Rig_FireObj.transform.localScale = Vector3.one * 2f;
    }

    void OnPlayerHpColorChanged(Color oldColor, Color newColor)
    {
        if (imgPlayerHp == null)
        {
            return;
        }
        imgPlayerHp.color = newColor;
    }

    //0801
    void OnCampNameChanged(string oldCampName, string newCampName)
    {
        // An empty camp tints name, crosshair and bar cyan; a non-empty camp only logs, since side
        // colours are set when the side icon is created.
        if (string.IsNullOrEmpty(newCampName))
        {
            SetPlayerNameAndHpColor(Color.cyan);
            Debugger.Log("camp is null");
        }
        else
        {
            Debugger.Log("camp is " + newCampName);
        }
    }

    [Command]
    public void CmdSetCampName(string campName)
    {
        NetworkcampName = campName;
    }

    /// <summary>
    /// Sets the sync variable directly, so it only has effect when called on the server.
    /// </summary>
    public void CmdSetPlayGameBool(bool isPlayGame) 
    {
        NetworkisPlayGame = isPlayGame;
    }

    void OnBoolPlayGameChanged(bool oldBool, bool newBool) 
    {
    }

    [Command]
    public void CmdSetBoolPlayGame(bool isPlayGame) 
    {
        NetworkisPlayGame = isPlayGame;
    }

    //0812
    void OnKillCountChanged(int oldCount, int newCount)
    {
    }

    [Command]
    public void CmdAddKillCount()
    {
        // The synced total rises on the server, while the Rpc raises the copy inside
        // battlePlayerData on each client, so the two counts are kept in step.
        NetworkkillCount = killCount + 1;
        RpcAddKillCount();
    }

    [ClientRpc]
    void RpcAddKillCount()
    {
        battlePlayerData.killCount++;
    }

    /// <summary>
    /// Offline version: both counts change on this instance with no network round trip.
    /// </summary>
    public void AddKillCount()
    {
        NetworkkillCount = killCount + 1;
        battlePlayerData.killCount += 1;
    }

    void OnDeathCountChanged(int oldCount, int newNCount)
    {
    }

    void OnAssistCountChanged(int oldCount, int newCount)
    {
    }

    [Command]
    public void CmdAddDeathCount()
    {
        NetworkdeathCount = deathCount + 1;
        RpcAddDeathCount();
    }

    [ClientRpc]
    public void RpcAddDeathCount()
    {
        battlePlayerData.deathCount++;
    }

    public void AddDeathCount()
    {
        NetworkdeathCount = deathCount + 1;
        battlePlayerData.deathCount += 1;
    }

    [Command]
    public void CmdAddAssistCount()
    {
        NetworkassistCount = assistCount + 1;
        RpcAddAssistCount();
    }

    [ClientRpc]
    public void RpcAddAssistCount()
    {
        battlePlayerData.assistCount++;
    }

    public void AddAssistCount()
    {
        NetworkassistCount = assistCount + 1;
        battlePlayerData.assistCount += 1;
    }

    [Command]
    void CmdSetActiveCollider(bool isActive)
    {
        // Server relay so every client enables or disables this player's collider.
        RpcSetActiveCollider(isActive);
    }

    [ClientRpc]
    void RpcSetActiveCollider(bool isActive)
    {
        GetComponent<Collider>().enabled = isActive;
    }

    void OnBattlePlayerName_CampChanged(string oldPlayerName_Camp, string newPlayerName_Camp)
    {

    }

    void Update()
    {
        //0805
        if (playerUIInfoObj != null)
        {
            // Remote players show crosshair and hit-point bar only once they have a camp; the
            // local player's visibility is set in the load callback instead.
            PlayerUIInfo playerUIInfo = playerUIInfoObj.GetComponent<PlayerUIInfo>();
            if (string.IsNullOrEmpty(campName))
            {
                if (isLocalPlayer == false)
                {
                    playerUIInfo.imgTargetCrossHair.gameObject.SetActive(false);
                    playerUIInfo.playerHpObj.SetActive(false);
                }
            }
            else
            {
                if (isLocalPlayer == false)
                {
                    playerUIInfo.imgTargetCrossHair.gameObject.SetActive(true);
                    playerUIInfo.playerHpObj.SetActive(true);
                }
            }
        }

        // Camera handling below applies to the local player only.
        if (isLocalPlayer == false)
        {
            return;
        }

        //0812 相机控制
        if (playerHp <= 0)
        {
            Camera.main.GetComponent<CamFollowPlayer>().target = null;
            Camera.main.transform.LookAt(transform);
        }
        else
        {
            if (mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter")
            {
                Camera.main.GetComponent<CamFollowPlayer>().target = transform;
            }
        }
    }

    [Command]
    public void CmdCreateBattlePlayerItem()
    {
        // Server relay so every client builds its own side icon for this player.
        RpcCreateBattlePlayerItem();
    }

    [ClientRpc]
    public void RpcCreateBattlePlayerItem()
    {
        string assetName = "BattlePlayerItem";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadBattlePlayerItemCompletedCallBack);
    }

    void LoadBattlePlayerItemCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        UIPlayGame uiPlayGame = UIMgr.Ins.GetUI<UIPlayGame>();
        if (uiPlayGame == null)
        {
            return;
        }

        //0923
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        string localUserCamp = localPlayer.GetComponent<PlayerGameController>().campName;

        BattlePlayers needBattlePlayer = null;
        Color iconColor = Color.white;
        // Same camp as the local player gives a cyan icon in our-side players; a different camp
        // gives red in the enemy players, and the object is added to the matching BattleMgr list.
        if (localUserCamp.Equals(campName))
        {
            needBattlePlayer = uiPlayGame.ourSidePlayers;

            if (!BattleMgr.Ins.ourSidePlayersList.Contains(gameObject))
            {
                BattleMgr.Ins.ourSidePlayersList.Add(gameObject);
            }

            //0923
            iconColor = Color.cyan;
        }
        else
        {
            needBattlePlayer = uiPlayGame.enemyPlayers;

            if (!BattleMgr.Ins.enemyPlayersList.Contains(gameObject))
            {
                BattleMgr.Ins.enemyPlayersList.Add(gameObject);
            }

            iconColor = Color.red;
        }

        //Set player hp bar color
        SetPlayerNameAndHpColor(iconColor);

        GameObject battlePlayerItem = GameObject.Instantiate(assetObj as GameObject);
        battlePlayerItemObj = battlePlayerItem;
        battlePlayerItem.name = assetObj.name;
        battlePlayerItem.transform.parent = needBattlePlayer.iconsContentTf;
        battlePlayerItem.transform.localPosition = Vector3.zero;
        battlePlayerItem.transform.localEulerAngles = Vector3.zero;
        battlePlayerItem.transform.localScale = Vector3.one * 1f;

        this.battlePlayerItem = battlePlayerItem.GetComponent<BattlePlayerItem>();
        this.battlePlayerItem.SetBattlePlayerItemInfo(needBattlePlayer.iconColor, battlePlayerName_Camp, "");

        //0928
        if (!BattleMgr.Ins.battlePlayerItemsDict.ContainsKey(battlePlayerName_Camp))
        {
            BattleMgr.Ins.battlePlayerItemsDict.Add(battlePlayerName_Camp, battlePlayerItem);
        }

        //0923
        if (isLocalPlayer)
        {
            if (BattleMgr.Ins.battlePlayerItemsDict.ContainsKey(battlePlayerName_Camp))
            {
                Destroy(BattleMgr.Ins.battlePlayerItemsDict[battlePlayerName_Camp]);
                BattleMgr.Ins.battlePlayerItemsDict.Remove(battlePlayerName_Camp);
            }
        }

        //0927
        if (isLocalPlayer)
        {
             if(BattleMgr.Ins.ourSidePlayersList.Contains(gameObject))
             {
                BattleMgr.Ins.ourSidePlayersList.Remove(gameObject);
             }
             if(BattleMgr.Ins.enemyPlayersList.Contains(gameObject))
             {
                BattleMgr.Ins.enemyPlayersList.Remove(gameObject);
             }
        }
    }

    //0928
    [Command]
    public void CmdCreatePlayerMapWarjet()
    {
        RpcCreatePlayerMapWarjet();
    }

    //0928
    [ClientRpc]
    public void RpcCreatePlayerMapWarjet()
    {
        // Server-side CmdCreatePlayerMapWarjet fans out here so every client builds its own map
        // marker.
        string assetName = "PlayerMapWarjet";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadPlayerMapWarjetCompletedCallBack);
    }

    void LoadPlayerMapWarjetCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        if (UIMgr.Ins.GetUI<UIPlayGame>() == null)
        {
            return;
        }

        //0923
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        string localUserCamp = localPlayer.GetComponent<PlayerGameController>().campName;

        Transform needBattlePlayerTf = BattleMgr.Ins.transform;

        Color iconColor = Color.white;
        if (localUserCamp.Equals(campName))
        {
            iconColor = Color.cyan;
        }
        else
        {
            iconColor = Color.red;
        }

        playerMapWarjetObj = GameObject.Instantiate(assetObj as GameObject);
        playerMapWarjetObj.name = assetObj.name;
        playerMapWarjetObj.transform.parent = needBattlePlayerTf;
        playerMapWarjetObj.transform.position = transform.position;
        // Copies the player's pitch and roll but zeroes yaw, and sizes the marker to 200 times
        // scale.
        playerMapWarjetObj.transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
        playerMapWarjetObj.transform.localScale = Vector3.one * 200f;

        playerMapWarjetObj.GetComponent<PlayerMapWarjet>().SetPlayerMapWarjetInfo(transform, iconColor);

        //0928
        if (!BattleMgr.Ins.playerMapWarjetsIconDict.ContainsKey(battlePlayerName_Camp))
        {
            BattleMgr.Ins.playerMapWarjetsIconDict.Add(battlePlayerName_Camp, playerMapWarjetObj);
        }

        //0928
        if (isLocalPlayer)
        {
            if (BattleMgr.Ins.playerMapWarjetsIconDict.ContainsKey(battlePlayerName_Camp))
            {
                Destroy(BattleMgr.Ins.playerMapWarjetsIconDict[battlePlayerName_Camp]);
                BattleMgr.Ins.playerMapWarjetsIconDict.Remove(battlePlayerName_Camp);
            }
        }
    }

    //0925
    [Command]
    public void CmdCreateBattleRankingItem()
    {
        RpcCreateBattleRankingItem();
    }

    [ClientRpc]
    public void RpcCreateBattleRankingItem()
    {
        UIBattleRanking uiBattleRanking = UIMgr.Ins.GetUI<UIBattleRanking>();
        // Clients without an active ranking UI skip the row; it is not created later when the UI
        // opens.
        if (uiBattleRanking == null || !uiBattleRanking.gameObject.activeSelf)
        {
            return;
        }

        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        string localUserCamp = localPlayer.GetComponent<PlayerGameController>().campName;

        BattleRanking needBattleRanking = null;
        if (localUserCamp.Equals(campName))
        {
            needBattleRanking = uiBattleRanking.ourSideBattleRanking;
        }
        else
        {
            needBattleRanking = uiBattleRanking.enemyBattleRanking;
        }

        needBattleRanking.CreateBattleRankingItemUI(battlePlayerData);
    }

    //0803
    void OnCollisionEnter(Collision collision)
    {
        // Any hit from something not tagged Weapon or NetPlayer counts as terrain: a warjet
        // crashes to zero hit points, while a helicopter is lifted 50 units instead.
        if (collision.collider.tag != "Weapon" && collision.collider.tag != "NetPlayer" && (mirrorPlayer != null))
        {
            //0910
            if (mirrorPlayer.currPlayerState == "Warjet")
            {
                CmdSetPlayerHp(0);
            }

            //0918
            if (mirrorPlayer.currPlayerState == "Helicopter")
            {
                Vector3 pos = transform.position;
                transform.position = pos + Vector3.up * 50f;
            }
        }

        // A weapon hitting an already dead player is shrunk to zero scale and its particle
        // children turned off, so it leaves no visible effect on the wreck.
        if (collision.collider.tag == "Weapon"
        && isDeath)
        {
            collision.collider.transform.localScale = Vector3.zero;
            ParticleSystem[] particleSystemArr = collision.gameObject.GetComponentsInChildren<ParticleSystem>();
            if (particleSystemArr.Length != 0)
            {
                for (int i = 0; i < particleSystemArr.Length; i++)
                {
                    particleSystemArr[i].gameObject.SetActive(false);
                }
            }
        }
    }
    #region SyncVar 属性（Mirror weaver 生成的形式：改值时标记脏位，主机模式下立即调用 hook）
    /// <summary>
    /// Each property maps to one dirty bit (0x1 up to 0x100); a new SyncVar needs the next free bit
    /// and matching entries in both methods below.
    /// </summary>
    public string NetworkplayerName { get { return playerName; } set { GeneratedSyncVarSetter(value, ref playerName, 0x1UL, OnPlayerNameChanged); } }
    public float NetworkplayerHp { get { return playerHp; } set { GeneratedSyncVarSetter(value, ref playerHp, 0x2UL, OnPlayerHpChanged); } }
    public string NetworkcampName { get { return campName; } set { GeneratedSyncVarSetter(value, ref campName, 0x4UL, OnCampNameChanged); } }
    public bool NetworkisPlayGame { get { return isPlayGame; } set { GeneratedSyncVarSetter(value, ref isPlayGame, 0x8UL, OnBoolPlayGameChanged); } }
    public string NetworkbattlePlayerName_Camp { get { return battlePlayerName_Camp; } set { GeneratedSyncVarSetter(value, ref battlePlayerName_Camp, 0x10UL, OnBattlePlayerName_CampChanged); } }
    public int NetworkkillCount { get { return killCount; } set { GeneratedSyncVarSetter(value, ref killCount, 0x20UL, OnKillCountChanged); } }
    public int NetworkdeathCount { get { return deathCount; } set { GeneratedSyncVarSetter(value, ref deathCount, 0x40UL, OnDeathCountChanged); } }
    public int NetworkassistCount { get { return assistCount; } set { GeneratedSyncVarSetter(value, ref assistCount, 0x80UL, OnAssistCountChanged); } }
    public BattlePlayerData NetworkbattlePlayerData { get { return battlePlayerData; } set { GeneratedSyncVarSetter(value, ref battlePlayerData, 0x100UL, null); } }

    /// <summary>
    /// Tells Mirror that this class supplies its own sync methods.
    /// </summary>
    public override bool Weaved()
    {
        return true;
    }

    public override void SerializeSyncVars(NetworkWriter writer, bool forceAll)
    {
        base.SerializeSyncVars(writer, forceAll);
        // Full state goes out in a fixed field order; DeserializeSyncVars reads the same order, so
        // the two lists must always be changed together.
        if (forceAll)
        {
            writer.WriteString(playerName);
            writer.WriteFloat(playerHp);
            writer.WriteString(campName);
            writer.WriteBool(isPlayGame);
            writer.WriteString(battlePlayerName_Camp);
            writer.WriteVarInt(killCount);
            writer.WriteVarInt(deathCount);
            writer.WriteVarInt(assistCount);
            writer.Write(battlePlayerData);
            return;
        }
        // Delta state writes the dirty mask first, then only the fields whose bits are set, e.g.
        // mask 0x22 sends playerHp then killCount.
        writer.WriteVarULong(syncVarDirtyBits);
        if ((syncVarDirtyBits & 0x1UL) != 0L) { writer.WriteString(playerName); }
        if ((syncVarDirtyBits & 0x2UL) != 0L) { writer.WriteFloat(playerHp); }
        if ((syncVarDirtyBits & 0x4UL) != 0L) { writer.WriteString(campName); }
        if ((syncVarDirtyBits & 0x8UL) != 0L) { writer.WriteBool(isPlayGame); }
        if ((syncVarDirtyBits & 0x10UL) != 0L) { writer.WriteString(battlePlayerName_Camp); }
        if ((syncVarDirtyBits & 0x20UL) != 0L) { writer.WriteVarInt(killCount); }
        if ((syncVarDirtyBits & 0x40UL) != 0L) { writer.WriteVarInt(deathCount); }
        if ((syncVarDirtyBits & 0x80UL) != 0L) { writer.WriteVarInt(assistCount); }
        if ((syncVarDirtyBits & 0x100UL) != 0L) { writer.Write(battlePlayerData); }
    }

    public override void DeserializeSyncVars(NetworkReader reader, bool initialState)
    {
        base.DeserializeSyncVars(reader, initialState);
        // Initial state reads every field in write order, and the helper calls each field's hook
        // with the received value.
        if (initialState)
        {
            GeneratedSyncVarDeserialize(ref playerName, OnPlayerNameChanged, reader.ReadString());
            GeneratedSyncVarDeserialize(ref playerHp, OnPlayerHpChanged, reader.ReadFloat());
            GeneratedSyncVarDeserialize(ref campName, OnCampNameChanged, reader.ReadString());
            GeneratedSyncVarDeserialize(ref isPlayGame, OnBoolPlayGameChanged, reader.ReadBool());
            GeneratedSyncVarDeserialize(ref battlePlayerName_Camp, OnBattlePlayerName_CampChanged, reader.ReadString());
            GeneratedSyncVarDeserialize(ref killCount, OnKillCountChanged, reader.ReadVarInt());
            GeneratedSyncVarDeserialize(ref deathCount, OnDeathCountChanged, reader.ReadVarInt());
            GeneratedSyncVarDeserialize(ref assistCount, OnAssistCountChanged, reader.ReadVarInt());
            GeneratedSyncVarDeserialize(ref battlePlayerData, null, reader.Read<BattlePlayerData>());
            return;
        }
        // Reads the mask written by SerializeSyncVars and then only the flagged fields, in the
        // same order they were written.
        ulong dirty = reader.ReadVarULong();
        if ((dirty & 0x1UL) != 0L) { GeneratedSyncVarDeserialize(ref playerName, OnPlayerNameChanged, reader.ReadString()); }
        if ((dirty & 0x2UL) != 0L) { GeneratedSyncVarDeserialize(ref playerHp, OnPlayerHpChanged, reader.ReadFloat()); }
        if ((dirty & 0x4UL) != 0L) { GeneratedSyncVarDeserialize(ref campName, OnCampNameChanged, reader.ReadString()); }
        if ((dirty & 0x8UL) != 0L) { GeneratedSyncVarDeserialize(ref isPlayGame, OnBoolPlayGameChanged, reader.ReadBool()); }
        if ((dirty & 0x10UL) != 0L) { GeneratedSyncVarDeserialize(ref battlePlayerName_Camp, OnBattlePlayerName_CampChanged, reader.ReadString()); }
        if ((dirty & 0x20UL) != 0L) { GeneratedSyncVarDeserialize(ref killCount, OnKillCountChanged, reader.ReadVarInt()); }
        if ((dirty & 0x40UL) != 0L) { GeneratedSyncVarDeserialize(ref deathCount, OnDeathCountChanged, reader.ReadVarInt()); }
        if ((dirty & 0x80UL) != 0L) { GeneratedSyncVarDeserialize(ref assistCount, OnAssistCountChanged, reader.ReadVarInt()); }
        if ((dirty & 0x100UL) != 0L) { GeneratedSyncVarDeserialize(ref battlePlayerData, null, reader.Read<BattlePlayerData>()); }
    }
    #endregion
}
