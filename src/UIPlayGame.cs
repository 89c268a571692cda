/*
 * In-battle HUD for the game name, flag, countdown, height arrow, player icons and enemy spawn
 * countdown. Open resets the display from GameData.currRoomData and schedules a delayed start for
 * the online or offline battle type; Update fills the local player field that those starts poll
 * every 0.5 s. The online start rebuilds icon items and map icons, registers them in BattleMgr,
 * then starts the battle; the offline start builds one item for the local player. Other code
 * drives the countdown, height and timer methods.
 */
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class UIPlayGame : UIBase
{
    public Button btnQuitGame;
    public Image imgNationalFlag;
    public Text txtLevel;
    public Image imgHp;
    public Text txtCountdown;

    [System.NonSerialized]
    public string gameName;
    public string battleLocation;
    [System.NonSerialized]
    public string countryName;
    public List<Sprite> nationFlagSpritesList = new List<Sprite>();
    
    /// <summary>
    /// Local player transform, set lazily in Update; both delayed starts wait until it is non-null.
    /// </summary>
    Transform player;
    public OurSidePlayers ourSidePlayers;
    public EnemyPlayers enemyPlayers;
    public GameObject createEnemyCountDownObj;
    public Text textCreateEnmeyHint;
    public Text textCreateEnemyCountDown;

    public Button btnBattleRanking;

    public GameObject heightLineObj;
    public RectTransform rectTfLine;
    public RectTransform rectTfArrow;
    public Text textPlayerHeight;

    protected override void Awake()
    {
        base.Awake();

        // The quit dialog gets the current game name, which InitGameInfo copies from the room
        // data.
        btnQuitGame.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIQuitGame, new object[] { gameName });
        });

        btnBattleRanking.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIBattleRanking, null);
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        InitGameInfo();
    }

    public void InitGameInfo()
    {
        txtCountdown.color = Color.white;

        // The ranking button stays disabled until a delayed start finds the local player.
        btnBattleRanking.interactable = false;

        txtCountdown.text = "";
        textCreateEnmeyHint.text = "";
        textCreateEnemyCountDown.color = Color.white;
        textCreateEnemyCountDown.text = "";
        createEnemyCountDownObj.SetActive(false);

        gameName = GameData.currRoomData.gameName;
        battleLocation = GameData.currRoomData.battleLocation;
        countryName = GameData.currRoomData.countryName;

        // The flag is chosen by sprite name: a country X needs a sprite named guoqi_X; the first
        // match wins, and with no match the previous sprite stays.
        if (nationFlagSpritesList.Count > 0)
        {
            for(int i=0;i< nationFlagSpritesList.Count; i++)
            {
                string str = "guoqi_" + countryName;
                if(nationFlagSpritesList[i].name == str)
                {
                    imgNationalFlag.sprite = nationFlagSpritesList[i];
                    imgNationalFlag.SetNativeSize();
                    break;
                }
            }
        }

        ourSidePlayers.ResetBattlePlayerInfo();
        enemyPlayers.ResetBattlePlayerInfo();

        // The ranking panel may not exist yet, so its reset is skipped when GetUI gives null.
        UIBattleRanking uiBattleRanking = SingletonMono<UIMgr>.Ins.GetUI<UIBattleRanking>();
        if (uiBattleRanking != null)
        {
            uiBattleRanking.ourSideBattleRanking.ResetBattleRankingInfo();
            uiBattleRanking.enemyBattleRanking.ResetBattleRankingInfo();
        }

        // Pending delayed starts from an earlier Open are cancelled first, so reopening the HUD
        // schedules only one start.
        CancelInvoke("DelayStartOnlineBattle");
        CancelInvoke("DelayStartOfflineBattle");
        StopCoroutine("IECreateOnlineBattlePlayersItems");
        StopCoroutine("IECreateOfflineBattleOurSidePlayerItem");
        // Any other battle type schedules nothing and the ranking button stays disabled.
        switch (BattleMgr.Ins.gameBattleType)
        {
            case GameBattleType.Online:
                // The 0.5 s delay gives Update a chance to pick up the local player; both delayed
                // starts try again later if it is still null.
                Invoke("DelayStartOnlineBattle", 0.5f);
                break;
            case GameBattleType.Offline:
                Invoke("DelayStartOfflineBattle", 0.5f);
                break;
        }
    }

    void DelayStartOnlineBattle()
    {
        // Polls every 0.5 s until Update has found the local player; the polling ends only by
        // finding it or by OnDisable cancelling it.
        if (player == null)
        {
            Invoke("DelayStartOnlineBattle", 0.5f);
            return;
        }

        // If the synced start flag is false by then, the HUD shows the ended-battle tip and closes
        // instead of building icons.
        if (BattleMgr.Ins.syncStartBattle == false)
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[]
                {
                    "The battle game has ended, you need to click the play button again to enter the battle game.",
                    10f
                }
            );

            this.Close();
            return;
        }

        CreateOnlineBattlePlayersItems();
        btnBattleRanking.interactable = true;
    }
    
    /// <summary>
    /// Shows or hides the enemy spawn countdown. The first call that shows it clears the old hint
    /// and number; each call rewrites the hint with the level. Counts above 3 show in white, 3 down
    /// to 1 in red, and at 0 or below the last number stays but turns red. For example, calls with
    /// 5, 2 and 0 show a white 5, a red 2, then that red 2 again.
    /// </summary>
    public void UpdateCreateEnemyCountDown(bool isCountDown,int currLevel=1,int countDown = 0)
    {
        if(isCountDown)
        {
            if (!createEnemyCountDownObj.activeSelf)
            {
                textCreateEnemyCountDown.color = Color.white;
                textCreateEnmeyHint.text = "";
                textCreateEnemyCountDown.text = "";
                createEnemyCountDownObj.SetActive(true);
            }

            textCreateEnmeyHint.text =
                "Creating <color=cyan>" + currLevel.ToString() + "</color> level enemy fighter jets......";

            if (countDown > 3)
            {
                textCreateEnemyCountDown.color = Color.white;
                textCreateEnemyCountDown.text = countDown.ToString();
            }
            else
            {
                if(countDown >= 1)
                    textCreateEnemyCountDown.text = countDown.ToString();
                textCreateEnemyCountDown.color = Color.red;
            }
        }
        else
        {
            // Hiding leaves the texts as they are; the next show clears them.
            if (createEnemyCountDownObj.activeSelf)
                createEnemyCountDownObj.SetActive(false);
        }
    }

    void DelayStartOfflineBattle()
    {
        if (player == null)
        {
            Invoke("DelayStartOfflineBattle", 0.5f);
            return;
        }

        // Unlike the online start, this one enables ranking before the item is built and does not
        // check the synced start flag.
        btnBattleRanking.interactable = true;

        BattleMgr.Ins.StartOfflineBattle();
        StartCoroutine("IECreateOfflineBattleOurSidePlayerItem");
    }

    /// <summary>
    /// Builds the single icon item for the local player on our side, labelled with the login
    /// username and the player's remaining lives, and stores it on the player's controller.
    /// </summary>
    IEnumerator IECreateOfflineBattleOurSidePlayerItem()
    {
        string assetName = "BattlePlayerItem";
        GameObject btPlayerItemObj = null;
        Transform player = PlayerRolesMaster.Ins.localPlayer;//找到本地玩家
        PlayerGameController pgc = player.GetComponent<PlayerGameController>();
        BattlePlayers battlePlayers = ourSidePlayers;
        // AssetMgr.Ins.assetObjsDict caches loaded prefabs by name, so YooAssets loads the asset
        // only on first use.
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(assetName))
        {
            btPlayerItemObj = Instantiate(dict[assetName] as GameObject);
            btPlayerItemObj.name = dict[assetName].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return handle;
            // The key is checked again after the yield because another coroutine may have cached
            // the same asset meanwhile, and Dictionary.Add throws on a duplicate key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
            }
            btPlayerItemObj = Instantiate(handle.AssetObject as GameObject);
            btPlayerItemObj.name = handle.AssetObject.name;
        }
        // SetParent with worldPositionStays false keeps local values, which are then reset to the
        // origin, no rotation and unit scale inside the icon list.
        btPlayerItemObj.transform.SetParent(battlePlayers.iconsContentTf, false);
        btPlayerItemObj.transform.localPosition = Vector3.zero;
        btPlayerItemObj.transform.localEulerAngles = Vector3.zero;
        btPlayerItemObj.transform.localScale = Vector3.one * 1f;
        BattlePlayerItem battlePlayerItem = btPlayerItemObj.GetComponent<BattlePlayerItem>();
        battlePlayerItem.SetBattlePlayerItemInfo(battlePlayers.iconColor, GameStart.username, pgc.currPlayerLivesCount.ToString());
        pgc.battlePlayerItem = battlePlayerItem;
    }

    void CreateOnlineBattlePlayersItems()//这里有生成玩家战机小图标和生成玩家战机地图小图标等，因此写成协程函数
    {
        StartCoroutine(IECreateOnlineBattlePlayersItems());
    }

    /// <summary>
    /// Rebuilds the online display: clears BattleMgr's item dictionary and side lists, destroys old
    /// map icons, shows each camp's kill total, creates one icon item per name_camp entry and one
    /// map icon per controller with a camp, waits 0.5 s, then starts the online battle.
    /// </summary>
    IEnumerator IECreateOnlineBattlePlayersItems()
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;//找到本地玩家
        PlayerGameController pgc = player.GetComponent<PlayerGameController>();
        List<string> dataList = BattleMgr.Ins.onlineBattlePlayerName_CampsList;
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        string localPlayerCamp = pgc.campName;
        BattleMgr.Ins.battlePlayerItemsDict.Clear();

        BattleMgr.Ins.ourSidePlayersList.Clear();
        BattleMgr.Ins.enemyPlayersList.Clear();

        List<GameObject> tempList = new List<GameObject>();
        // Values are collected without duplicates so each icon object is destroyed once even if
        // several keys point to it.
        foreach (KeyValuePair<string, GameObject> item in BattleMgr.Ins.playerMapWarjetsIconDict)//验证地图上是否存在玩家战机小地图图标
        {
            string battlePlayer = item.Key;
            GameObject obj = item.Value;
            if (!tempList.Contains(obj))
            {
                tempList.Add(obj);
            }
        }
        if (tempList.Count > 0)
        {
            for (int i = 0; i < tempList.Count; i++)
            {
                Destroy(tempList[i]);
            }
        }
        tempList.Clear();
        BattleMgr.Ins.playerMapWarjetsIconDict.Clear();

        int syncCampOneKillSum = BattleMgr.Ins.syncCampOneKillSum;
        int syncCampTwoKillSum = BattleMgr.Ins.syncCampTwoKillSum;
        // Kill totals follow the local camp: Camp1 sees camp one's total on our side, Camp2 the
        // reverse; any other camp name sets neither.
        if (localPlayerCamp == "Camp1")
        {
            ourSidePlayers.GetKillSum(syncCampOneKillSum);
            enemyPlayers.GetKillSum(syncCampTwoKillSum);
        }
        if (localPlayerCamp == "Camp2")
        {
            ourSidePlayers.GetKillSum(syncCampTwoKillSum);
            enemyPlayers.GetKillSum(syncCampOneKillSum);
        }

        BattleMgr.Ins.playerMapWarjetsIconDict.Clear();

        // Controllers are found once before the loops; FindObjectsOfType returns only active
        // objects, so inactive players get no item or map icon.
        PlayerGameController[] pgcs = FindObjectsOfType<PlayerGameController>();
        if (dataList.Count > 0)
        {
            string assetName = "BattlePlayerItem";//复制战机小图标
            GameObject btPlayerItemObj = null;
            for (int i = 0; i < dataList.Count; i++)
            {
                // Entries have the form name_camp; for example PilotA_Camp2 seen by a Camp1 player
                // gives camp Camp2 and goes to the enemy list.
                string[] strs = dataList[i].Split('_');
                string nameStr = strs[0];
                string campStr = strs[1];
                BattlePlayers battlePlayers = null;
                if (localPlayerCamp.Equals(campStr))
                {
                    battlePlayers = ourSidePlayers;
                }
                else
                {
                    battlePlayers = enemyPlayers;
                }
                if (dict.ContainsKey(assetName))
                {
                    btPlayerItemObj = Instantiate(dict[assetName] as GameObject);
                    btPlayerItemObj.name = dict[assetName].name;
                }
                else
                {
                    var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                    }
                    btPlayerItemObj = Instantiate(handle.AssetObject as GameObject);
                    btPlayerItemObj.name = handle.AssetObject.name;
                }


                // Every controller whose name_camp string equals the entry gets this item, and the
                // local controller is checked again below.
                if(pgcs.Length > 0)
                {
                    for(int j = 0; j < pgcs.Length; j++)
                    {
                        if (pgcs[j].battlePlayerName_Camp == dataList[i])
                        {
                            pgcs[j].battlePlayerItemObj = btPlayerItemObj;
                        }
                    }
                }

                UIPlayGame uiGame = SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>();
                if (pgc.battlePlayerName_Camp == dataList[i])
                {
                    pgc.battlePlayerItemObj = btPlayerItemObj;
                }

                btPlayerItemObj.transform.SetParent(battlePlayers.iconsContentTf, false);
                btPlayerItemObj.transform.localPosition = Vector3.zero;
                btPlayerItemObj.transform.localEulerAngles = Vector3.zero;
                btPlayerItemObj.transform.localScale = Vector3.one * 1f;
                BattlePlayerItem battlePlayerItem = btPlayerItemObj.GetComponent<BattlePlayerItem>();
                // The full name_camp entry is the label and the third value is empty, unlike the
                // offline item that shows lives.
                battlePlayerItem.SetBattlePlayerItemInfo(battlePlayers.iconColor, dataList[i], "");
                
                // For a repeated entry a second item is still created and shown, but the
                // dictionary keeps the first one.
                if (!BattleMgr.Ins.battlePlayerItemsDict.ContainsKey(dataList[i]))
                {
                    BattleMgr.Ins.battlePlayerItemsDict.Add(dataList[i], btPlayerItemObj);
                }
            }
        }

        if (pgcs.Length > 0)
        {
            for (int i = 0; i < pgcs.Length; i++)
            {
                string campStr = pgcs[i].campName;
                // Controllers without a camp are skipped, and no map icons are made at all when
                // the local camp is empty.
                if (!string.IsNullOrEmpty(campStr) && !string.IsNullOrEmpty(localPlayerCamp))
                {
                    string assetName = "PlayerMapWarjet";//地图图标
                    GameObject pmwObj = null;
                    if (dict.ContainsKey(assetName))
                    {
                        pmwObj = Instantiate(dict[assetName] as GameObject);
                        pmwObj.name = dict[assetName].name;
                    }
                    else
                    {
                        var handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                        yield return handle;
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                        }
                        pmwObj = Instantiate(handle.AssetObject as GameObject);
                        pmwObj.name = handle.AssetObject.name;
                    }

                    Transform parentTf = BattleMgr.Ins.transform;
                    Color currColor = Color.white;
                    // Map icons sit under BattleMgr's transform at the player's current position;
                    // yaw is dropped while pitch and roll are kept, and the scale is 200.
                    pmwObj.transform.parent = parentTf;
                    pmwObj.transform.position = pgcs[i].transform.position;
                    pmwObj.transform.eulerAngles = new Vector3(pgcs[i].transform.eulerAngles.x, 0, pgcs[i].transform.eulerAngles.z);
                    pmwObj.transform.localScale = Vector3.one * 200f;
                    // Same camp as the local player gives cyan and our side list; any other camp
                    // gives red and the enemy list.
                    if (campStr.Equals(localPlayerCamp))
                    {
                        if (!BattleMgr.Ins.ourSidePlayersList.Contains(pgcs[i].gameObject))
                        {
                            BattleMgr.Ins.ourSidePlayersList.Add(pgcs[i].gameObject);
                        }
                        currColor = Color.cyan;
                    }
                    else
                    {
                        if (!BattleMgr.Ins.enemyPlayersList.Contains(pgcs[i].gameObject))
                        {
                            BattleMgr.Ins.enemyPlayersList.Add(pgcs[i].gameObject);
                        }
                        currColor = Color.red;
                    }
                    pgcs[i].SetPlayerNameAndHpColor(currColor);
                    pmwObj.GetComponent<PlayerMapWarjet>().SetPlayerMapWarjetInfo(pgcs[i].transform, currColor);
                    
                    // The icon dictionary keeps the first icon per name_camp; every icon is still
                    // stored on its own controller.
                    if (!BattleMgr.Ins.playerMapWarjetsIconDict.ContainsKey(pgcs[i].battlePlayerName_Camp))
                    {
                        BattleMgr.Ins.playerMapWarjetsIconDict.Add(pgcs[i].battlePlayerName_Camp, pmwObj);
                    }

                    pgcs[i].playerMapWarjetObj = pmwObj;
                }
            }
        }

        // The wait comes after all icons exist, so the online battle starts only once they are in
        // place.
        yield return new WaitForSeconds(0.5f);

        BattleMgr.Ins.StartOnlineBattle();
    }

    protected override void Update()
    {
        // Checked every frame until PlayerRolesMaster has a local player; the delayed starts
        // depend on this.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }

        base.Update();

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            var dict = BattleMgr.Ins.battlePlayerItemsDict;
            Debugger.Log("GameMgr.Ins.battlePlayersItemsDict.count====="+ dict.Count.ToString());
            if (dict.Count > 0)
            {
                foreach(string battlePlayerData in dict.Keys)
                {
                    Debugger.Log("battlePlayerData====="+ battlePlayerData );
                }
            }
        }
    }

    /// <summary>
    /// Shows the height text and moves the arrow to half the value clamped to 0..500: 640 gives
    /// 320, 1200 gives 500 and -10 gives 0. The text must parse as a float.
    /// </summary>
    public void UpdatePlayerHeight(string playerHeight)
    {
        textPlayerHeight.text = playerHeight;
        Vector3 pos = rectTfArrow.localPosition;
        float height = float.Parse(playerHeight) / 2f;
        if(height >= 500f)//最大为1000
        {
            height = 500f;
        }
        if (height <= 0)
        {
            height = 0f;
        }

        rectTfArrow.localPosition = new Vector3(pos.x, height);//高度增加，UI向上移动，为正值。
    }

    /// <summary>
    /// Formats seconds as minutes:seconds with at least two digits each, so 125 gives 02:05;
    /// minutes may grow past two digits, 59999 gives 999:59, and larger values show that same fixed
    /// text.
    /// </summary>
    public void UpdateGameTime(int currGameTime)
    {
        if (currGameTime <= 59999)
        {
            txtCountdown.text = string.Format("{0:d2}:{1:d2}", currGameTime / 60, currGameTime % 60);
        }
        else
        {
            txtCountdown.text = "999:59";
        }
        // Only online battles turn red at 10 or less; nothing here turns it back, InitGameInfo
        // resets it to white.
        if (BattleMgr.Ins.gameBattleType == GameBattleType.Online)
        {
            if (currGameTime <= 10)
            {
                txtCountdown.color = Color.red;
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    /// <summary>
    /// 当游戏界面失去焦点
    /// </summary>
    public override void FocusOut()
    {
        base.FocusOut();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Closing the HUD cancels pending delayed starts, which would otherwise keep polling for
        // the player.
        CancelInvoke("DelayStartOnlineBattle");
        CancelInvoke("DelayStartOfflineBattle");
        StopCoroutine("IECreateOnlineBattlePlayersItems");
        StopCoroutine("IECreateOfflineBattleOurSidePlayerItem");
    }

}
