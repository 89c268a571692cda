/*
 * Builds and maintains one camp's kill leaderboard: a kill total label plus one BattleRankingItem
 * row per player under battleRankItemContent, each row stored in battleRankingItemsUIDict under
 * that player's BattlePlayerData. Enabling the component builds the rows, taking either the online
 * path or the offline path. Online, players come from BattleMgr's side lists and totals from the
 * synced camp kill sums. Offline, our side gets the local player alone and the enemy side gets
 * BattleMgr's offline enemy dictionary. Rows are made in coroutines that share the row prefab
 * cached in AssetMgr, loading it through YooAsset on first use. Kill updates refresh a row's
 * counts and re-sort every row by kills, and building is skipped while the content has any child,
 * so ResetBattleRankingInfo has to clear it first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AYellowpaper.SerializedCollections;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class BattleRanking : MonoBehaviour
{
    /// <summary>
    /// Players walked by the online build; it is assigned BattleMgr's side list itself, so the
    /// coroutine reads that list as it stands at each step.
    /// </summary>
    private List<GameObject> battlePlayerObjsTempList = new List<GameObject>();
    /// <summary>
    /// Offline enemy data, taken by reference from BattleMgr when the enemy rows are built.
    /// </summary>
    private SerializedDictionary<string, BattlePlayerData> offlineBattleEnemyDatasTempDict = new SerializedDictionary<string, BattlePlayerData>();
    /// <summary>
    /// Row lookup by player data; kill updates, row removal and sorting all go through it, and a
    /// player already present is never added a second time.
    /// </summary>
    public SerializedDictionary<BattlePlayerData, BattleRankingItem> battleRankingItemsUIDict = new SerializedDictionary<BattlePlayerData, BattleRankingItem>();

    /// <summary>
    /// Selects which side this panel shows: it decides which kill sum and player source are used
    /// and is passed on to every row.
    /// </summary>
    public CampType campType;
    public int killSum;
    public Text txtKillSum;
    public Transform battleRankItemContent;

    private Transform player;
    /// <summary>
    /// Hand-off slot between CreateBattleRankingItemUI and the coroutine it starts.
    /// </summary>
    private BattlePlayerData battlePlayerDataTemp = new BattlePlayerData();

    private void Awake()
    {
        // Cached here and retried in OnEnable, because the build entry points return early while
        // the local player is unknown.
        player = PlayerRolesMaster.Ins.localPlayer;
    }

    private void OnEnable()
    {
        if (player == null) player = PlayerRolesMaster.Ins.localPlayer;
        // Runs on every enable, but rows are only built when the content holds no children.
        CreateBattleRankingItemsUI();
    }

    public void AddKillSum()
    {
        // Local increment only; an online build overwrites killSum with the synced camp total.
        killSum++;
        txtKillSum.text = killSum.ToString();
    }

    public void ResetBattleRankingInfo()
    {
        // Clears counts, lookup and rows so that a later CreateBattleRankingItemsUI sees an empty
        // content and rebuilds.
        killSum = 0;
        txtKillSum.text = "0";
        battlePlayerObjsTempList = new List<GameObject>();
        offlineBattleEnemyDatasTempDict = new SerializedDictionary<string, BattlePlayerData>();
        battleRankingItemsUIDict.Clear();
        if (battleRankItemContent.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every child is reached; the children still count until then.
            for (var i = 0; i < battleRankItemContent.childCount; i++)
            {
                Destroy(battleRankItemContent.GetChild(i).gameObject);
            }
        }
    }

    public void CreateBattleRankingItemsUI()
    {
        if (player == null) return;
        // The empty check keeps repeated enables from stacking duplicate rows; the lookup is
        // cleared because it must match the rows about to be made.
        if (battleRankItemContent.childCount == 0)
        {
            battleRankingItemsUIDict.Clear();
            // Any other battle type builds nothing.
            switch (BattleMgr.Ins.gameBattleType)
            {
                case GameBattleType.Online:
                    CreateOnlineBattleRankingItemsUI();
                    break;
                case GameBattleType.Offline:
                    CreateOfflineBattleRankingItemsUI();
                    break;
            }
        }
    }


    public async void UpdateBattleRankingItemInfo(BattlePlayerData battlePlayerData)
    {
        // Checked before the wait, so an empty lookup skips both the refresh and the re-sort.
        if (battleRankingItemsUIDict == null || battleRankingItemsUIDict.Count == 0) return;
        //击杀延迟500毫秒加入排行榜
        await Task.Delay(500);
        // Rechecked after the delay because the row may have been destroyed by
        // DestroyBattleRankingItem or a reset in the meantime; the re-sort below runs either way.
        if (battleRankingItemsUIDict.ContainsKey(battlePlayerData))
        {
            var battleRankingItemUI = battleRankingItemsUIDict[battlePlayerData];
            // Counts are read after the delay, so they show the player data as it stands then, not
            // at call time.
            var tempKillCount = battlePlayerData.killCount;
            var tempDeathCount = battlePlayerData.deathCount;
            var tempAssistCount = battlePlayerData.assistCount;
            battleRankingItemUI.UpdateItemInfo(tempKillCount, tempDeathCount, tempAssistCount);
        }

        SetPlayersRank();
    }


    /// <summary>
    /// Only one pending player is held in battlePlayerDataTemp; each coroutine copies it before its
    /// first yield, so two calls close together each keep their own player's data.
    /// </summary>
    public void CreateBattleRankingItemUI(BattlePlayerData battlePlayerData)
    {
        if (player == null) return;
        battlePlayerDataTemp = battlePlayerData;
        if (battlePlayerDataTemp == null) return;
        StartCoroutine(nameof(IECreateBattleRankingItemUI));
    }

    IEnumerator IECreateBattleRankingItemUI()
    {
        var battlePlayerDataTemp = this.battlePlayerDataTemp;
        // Battle type is read before any yield, so the icon source matches the mode the row was
        // requested in.
        var gameBattleType = BattleMgr.Ins.gameBattleType;
        var assetName = "BattleRankingItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        GameObject rankItemObj = null;
        // The prefab cache is shared by all build coroutines; a hit instantiates at once without
        // yielding.
        if (dict.ContainsKey(assetName))
        {
            rankItemObj = Instantiate(dict[assetName] as GameObject);
            rankItemObj.name = dict[assetName].name;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return assetHandle;
            // Another coroutine may have cached the prefab while this one waited, and Add throws
            // on a duplicate key, hence the recheck.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
            }

            rankItemObj = Instantiate(assetHandle.AssetObject as GameObject);
            rankItemObj.name = assetHandle.AssetObject.name;
        }

        // Passing false keeps the prefab's local layout values rather than its world position;
        // scale is then forced to 1.
        rankItemObj.transform.SetParent(battleRankItemContent, false);
        rankItemObj.transform.localScale = Vector3.one;
        var battleRankingItem = rankItemObj.GetComponent<BattleRankingItem>();
        var skin = battlePlayerDataTemp.skin;
        var playerIcon = battleRankingItem.playerIcon;
        switch (gameBattleType)
        {
            case GameBattleType.Online:
                ToolMgr.Ins.SetPlayerIconImg(playerIcon, skin);
                break;
            // Offline rows take their sprite from the airplane icon table by player name; with no
            // entry the prefab's icon is left as it is.
            case GameBattleType.Offline:
                var airplaneIconsDict = BattleMgr.Ins.airplaneIconsDict;
                var playerNameKey = battlePlayerDataTemp.playerName;
                if (airplaneIconsDict.ContainsKey(playerNameKey))
                {
                    playerIcon.sprite = airplaneIconsDict[playerNameKey];
                    playerIcon.color = Color.white;
                }

                break;
        }

        var playerName = battlePlayerDataTemp.playerName;
        var tempKillCount = battlePlayerDataTemp.killCount;
        var tempDeathCount = battlePlayerDataTemp.deathCount;
        var tempAssistCount = battlePlayerDataTemp.assistCount;

        battleRankingItem.SetBattleRankingItemInfo(playerName, tempKillCount,
            tempDeathCount, tempAssistCount, campType);
        // The row joins the lookup unsorted; its place is set by the next SetPlayersRank call.
        if (!battleRankingItemsUIDict.ContainsKey(battlePlayerDataTemp))
            battleRankingItemsUIDict.Add(battlePlayerDataTemp, battleRankingItem);
    }

    void CreateOnlineBattleRankingItemsUI()
    {
        // This is the local player's own camp name; it decides which synced sum counts as our
        // side.
        var enemyKey = player.GetComponent<PlayerGameController>().campName;
        int ourSidePlayerSum = 0;
        int enemyPlayerSum = 0;
        var tempCampOneKillSum = BattleMgr.Ins.syncCampOneKillSum;
        var tempCampTwoKillSum = BattleMgr.Ins.syncCampTwoKillSum;
        // Example: camp name Camp2 with synced sums 4 and 7 gives our side 7 and the enemy 4; any
        // other name leaves both at 0.
        if (enemyKey == "Camp1")
        {
            ourSidePlayerSum = tempCampOneKillSum;
            enemyPlayerSum = tempCampTwoKillSum;
        }

        if (enemyKey == "Camp2")
        {
            ourSidePlayerSum = tempCampTwoKillSum;
            enemyPlayerSum = tempCampOneKillSum;
        }

        switch (campType)
        {
            case CampType.OurSide:
                killSum = ourSidePlayerSum;
                txtKillSum.text = killSum.ToString();
                battlePlayerObjsTempList = BattleMgr.Ins.ourSidePlayersList;
                break;
            case CampType.Enemy:
                killSum = enemyPlayerSum;
                txtKillSum.text = killSum.ToString();
                battlePlayerObjsTempList = BattleMgr.Ins.enemyPlayersList;
                break;
        }

        // With no players on this side only the total is shown and no coroutine starts.
        if (battlePlayerObjsTempList.Count <= 0) return;
        StartCoroutine(nameof(IECreateOnlineBattleRankingItemsUI));
    }

    IEnumerator IECreateOnlineBattleRankingItemsUI()
    {
        // Yields once before building, so the rows are made after the starting call has returned.
        yield return new WaitForSeconds(0);
        var assetName = "BattleRankingItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        for (var i = 0; i < battlePlayerObjsTempList.Count; i++)
        {
            GameObject rankItemObj = null;
            if (dict.ContainsKey(assetName))
            {
                rankItemObj = Instantiate(dict[assetName] as GameObject);
                rankItemObj.name = dict[assetName].name;
            }
            else
            {
                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                // Once the first load puts the prefab in the cache, later iterations take the
                // instantiate-at-once branch.
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                }

                rankItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                rankItemObj.name = assetHandle.AssetObject.name;
            }

            rankItemObj.transform.SetParent(battleRankItemContent, false);
            rankItemObj.transform.localScale = Vector3.one;


            // Row data comes from each player object's PlayerGameController, and that same data
            // object becomes the lookup key used by kill updates.
            var battlePlayerData = battlePlayerObjsTempList[i].GetComponent<PlayerGameController>().battlePlayerData;
            var battleRankingItem = rankItemObj.GetComponent<BattleRankingItem>();
            var skin = battlePlayerData.skin;
            var playerIcon = battleRankingItem.playerIcon;
            //设置图标
            ToolMgr.Ins.SetPlayerIconImg(playerIcon, skin);
            var tempPlayerName = battlePlayerData.playerName;
            var tempKillCount = battlePlayerData.killCount;
            var tempDeathCount = battlePlayerData.deathCount;
            var tempAssistCount = battlePlayerData.assistCount;
            battleRankingItem.SetBattleRankingItemInfo(tempPlayerName, tempKillCount,
                tempDeathCount, tempAssistCount, campType);

            if (!battleRankingItemsUIDict.ContainsKey(battlePlayerData))
                battleRankingItemsUIDict.Add(battlePlayerData, battleRankingItem);
        }

        // Sorted once, after all rows for this side exist.
        SetPlayersRank();
    }

    void CreateOfflineBattleRankingItemsUI()
    {
        // Offline totals come from UIPlayGame, so nothing is built until that UI exists.
        if (UIMgr.Ins.GetUI<UIPlayGame>() == null) return;
        StartCoroutine(nameof(IECreateOfflineBattleRankingItemsUI));
    }

    IEnumerator IECreateOfflineBattleRankingItemsUI()
    {
        yield return new WaitForSeconds(0);
        var uiPlayGame = UIMgr.Ins.GetUI<UIPlayGame>();
        var assetName = "BattleRankingItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        switch (campType)
        {
            case CampType.OurSide:
                // Offline, our side is a single row for the local player, and its total is read
                // from UIPlayGame's ourSidePlayers.
                killSum = uiPlayGame.ourSidePlayers.killSum;
                txtKillSum.text = killSum.ToString();
                GameObject ourSideRankItemObj = null;
                if (dict.ContainsKey(assetName))
                {
                    ourSideRankItemObj = Instantiate(dict[assetName] as GameObject); 
                    ourSideRankItemObj.name = dict[assetName].name;
                }
                else
                {
                    var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return assetHandle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                    }

                    ourSideRankItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                    ourSideRankItemObj.name = assetHandle.AssetObject.name;
                }
                ourSideRankItemObj.transform.SetParent(battleRankItemContent, false);
                ourSideRankItemObj.transform.localScale = Vector3.one;
                var ourSidePlayerData = player.GetComponent<PlayerGameController>().battlePlayerData;
                // A name_skin_time code; the skin between the first and the last underscore (skin
                // names hold one, e.g. DefaultAvatar_Female) is passed to the icon setter.
                var playerNameAndSkin = player.GetComponent<MirrorPlayer>().playerNameAndSkinCode.Split('_');
                var playerIconStr = string.Join("_", playerNameAndSkin, 1, playerNameAndSkin.Length - 2);
                var ourSideBattleRankingItem = ourSideRankItemObj.GetComponent<BattleRankingItem>();
                //设置图标
                var playerIcon = ourSideBattleRankingItem.playerIcon;
                ToolMgr.Ins.SetPlayerIconImg(playerIcon, playerIconStr);
                var playerName = ourSidePlayerData.playerName;
                var killCount = ourSidePlayerData.killCount;
                var deathCount = ourSidePlayerData.deathCount;
                var assistCount = ourSidePlayerData.assistCount;
                // As the only row on its side it gets a fixed 1 as the extra argument, and no
                // SetPlayersRank call follows on this path.
                ourSideBattleRankingItem.SetBattleRankingItemInfo(playerName, killCount,
                    deathCount, assistCount, campType, 1);
                if (!battleRankingItemsUIDict.ContainsKey(ourSidePlayerData))
                    battleRankingItemsUIDict.Add(ourSidePlayerData, ourSideBattleRankingItem);
                break;

            case CampType.Enemy:
                killSum = uiPlayGame.enemyPlayers.killSum;
                txtKillSum.text = killSum.ToString();
                // Assigned by reference from BattleMgr; one row is made per entry, in the
                // dictionary's enumeration order until sorted.
                offlineBattleEnemyDatasTempDict = BattleMgr.Ins.offlineBattleEnemyDatasDict;
                if (offlineBattleEnemyDatasTempDict != null && offlineBattleEnemyDatasTempDict.Count > 0)
                {
                    var index = 0;
                    foreach (var kvp in offlineBattleEnemyDatasTempDict)
                    {
                        index++;
                        GameObject rankItemObj = null;
                        if (dict.ContainsKey(assetName))
                        {
                            rankItemObj = Instantiate(dict[assetName] as GameObject);
                            rankItemObj.name = dict[assetName].name;
                        }
                        else
                        {
                            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                            yield return assetHandle;
                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                            {
                                AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
                            }

                            rankItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                            rankItemObj.name = assetHandle.AssetObject.name;
                        }

                        rankItemObj.transform.SetParent(battleRankItemContent, false);
                        rankItemObj.transform.localScale = Vector3.one;

                        var enemyBattlePlayerData = kvp.Value;

                        var battleRankingItem = rankItemObj.GetComponent<BattleRankingItem>();
                        //设置图标
                        var enemyPlayerIcon = battleRankingItem.playerIcon;
                        var airplaneIconsDict = BattleMgr.Ins.airplaneIconsDict;
                        var playerNameKey = enemyBattlePlayerData.playerName;
                        if (airplaneIconsDict.ContainsKey(playerNameKey))
                        {
                            enemyPlayerIcon.sprite = airplaneIconsDict[playerNameKey];
                            enemyPlayerIcon.color = Color.white;
                        }

                        var tempKillCount = enemyBattlePlayerData.killCount;
                        var tempDeathCount = enemyBattlePlayerData.deathCount;
                        var tempAssistCount = enemyBattlePlayerData.assistCount;

                        battleRankingItem.SetBattleRankingItemInfo(playerNameKey, tempKillCount, tempDeathCount,
                            tempAssistCount,
                            campType);
                        if (!battleRankingItemsUIDict.ContainsKey(enemyBattlePlayerData))
                            battleRankingItemsUIDict.Add(enemyBattlePlayerData, battleRankingItem);
                    }

                    // Sorting runs only when at least one enemy row was built.
                    SetPlayersRank();
                }

                break;
        }
    }

    /// <summary>
    /// Example: rows with kills 2, 5 and 5 become sibling order 5, 5, 2 with ranks 1, 2, 3;
    /// OrderByDescending is stable, so tied rows keep their lookup enumeration order.
    /// </summary>
    void SetPlayersRank()
    {
        //按击杀数量做降序排列
        var battleRankingItemList = new List<BattleRankingItem>();
        foreach (var kvp in battleRankingItemsUIDict)
        {
            var battleRankingItem = kvp.Value;
            // The Contains check keeps a row stored under two keys from being placed twice.
            if (!battleRankingItemList.Contains(battleRankingItem)) battleRankingItemList.Add(battleRankingItem);
        }

        var sortedBattleRankingItems = battleRankingItemList.OrderByDescending(item => item.killCount).ToList();
        for (var i = 0; i < sortedBattleRankingItems.Count; i++)
        {
            // The sibling index sets the row's order among the content's children.
            sortedBattleRankingItems[i].transform.SetSiblingIndex(i);
            //金银铜奖颜色修改
            sortedBattleRankingItems[i].SetTopThreeInfo(i + 1);
        }
    }

    /// <summary>
    /// Moves one player's row to the first child slot whose row has no more kills than it, then
    /// renumbers every child's top-three display by position. Example: children with kills 6, 4, 1
    /// and a row with 5 kills moves to index 1.
    /// </summary>
    void SetPlayerRank(BattlePlayerData battlePlayerData)
    {
        BattleRankingItem battleRankingItem = null;
        if (battleRankingItemsUIDict.ContainsKey(battlePlayerData))
        {
            battleRankingItem = battleRankingItemsUIDict[battlePlayerData];
        }

        var battleRankingItemList = new List<BattleRankingItem>();
        foreach (var kvp in battleRankingItemsUIDict)
        {
            if (!battleRankingItemList.Contains(kvp.Value)) battleRankingItemList.Add(kvp.Value);
        }

        if (battleRankItemContent.childCount > 0)
        {
            for (var i = 0; i < battleRankItemContent.childCount; i++)
            {
                var rankBattleItem = battleRankItemContent.GetChild(i).GetComponent<BattleRankingItem>();
                if (battleRankingItem != rankBattleItem && battleRankingItem.killCount >= rankBattleItem.killCount)
                {
                    battleRankingItem.transform.SetSiblingIndex(i);
                    break;
                }
            }

            for (var i = 0; i < battleRankItemContent.childCount; i++)
            {
                //金银铜奖颜色修改
                battleRankItemContent.GetChild(i).GetComponent<BattleRankingItem>().SetTopThreeInfo(i + 1);
            }
        }
    }

    /// <summary>
    /// Finds the first lookup entry whose playerId matches, destroys its row object and removes the
    /// entry; an unknown id leaves everything unchanged, and no re-sort or re-rank follows.
    /// </summary>
    public void DestroyBattleRankingItem(string playerId)
    {
        // Only used once a match has replaced it with the real key.
        var battlePlayerData = new BattlePlayerData();
        BattleRankingItem tempBattleRankingItem = null;
        foreach (var kvp in battleRankingItemsUIDict)
        {
            if (kvp.Key.playerId.Equals(playerId))
            {
                battlePlayerData = kvp.Key;
                tempBattleRankingItem = kvp.Value;
                break;
            }
        }

        if (tempBattleRankingItem != null)
        {
            Destroy(tempBattleRankingItem.gameObject);
            // Removal happens after the loop has ended, because changing a dictionary while
            // enumerating it throws.
            battleRankingItemsUIDict.Remove(battlePlayerData);
        }
    }

    private void OnDisable()
    {
        // Name-based stops pair with the name-based StartCoroutine calls; rows already made by an
        // interrupted build stay, and the next enable skips building while they remain.
        StopCoroutine(nameof(IECreateOnlineBattleRankingItemsUI));
        StopCoroutine(nameof(IECreateOfflineBattleRankingItemsUI));
        StopCoroutine(nameof(IECreateBattleRankingItemUI));
    }
}
