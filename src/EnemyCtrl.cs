/*
 * Drives one AI enemy jet. InitEnemy fills its data and flight speed, then schedules an
 * asynchronous load of its health bar, minimap marker and roster icon 0.3 s later. Every frame,
 * Update checks whether the player lies within a 10-degree cone ahead; while they do, it fires
 * bullets and missiles on separate timers, and it also arms a flare cooldown. TakeDamage lowers
 * hp, and on the first drop to zero it credits the player's kill, hides this enemy's UI, pushes
 * the wreck, plays effects, updates battle tallies and asks BattleMgr to spawn enemies, destroying
 * itself after 5 s. Spawned projectiles are tracked in capped lists that drop the oldest first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MS;

#pragma warning disable 0219
public class EnemyCtrl : MonoBehaviour
{
    public EnemyData enemyData = new EnemyData();
    /// <summary>
    /// Mirrors id, name and kill/death/assist counts in the form the ranking UI consumes.
    /// </summary>
    public BattlePlayerData battlePlayerData = new BattlePlayerData();
    /// <summary>
    /// Hp at init time, kept as the denominator for the health bar.
    /// </summary>
    public float maxHp;
    /// <summary>
    /// Half-width of the firing cone in degrees, compared against DetectShootAngle.
    /// </summary>
    float maxShootAngle = 10.0f;
    float maxShootBulletTimeInterval = 0.3f;
    float maxMissileCoolingTime = 3.0f;
    public float maxHotFlameBombCoolingTime = 3.0f;
    /// <summary>
    /// A flare burst fires a volley every 0.5 s for as long as the elapsed burst time is at most
    /// 2.0 s; tracing 0, 0.5, 1.0, 1.5, 2.0 gives five volleys.
    /// </summary>
    float shootHotFlameBombTimeInterval = 0.5f;
    float maxShootHotFlameBombTime = 2.0f;
    /// <summary>
    /// Flight AI component; its SpeedMax and info.AIstate are written by InitEnemy, Update and
    /// TakeDamage.
    /// </summary>
    LorriRo.LorriRo2 fly2;
    public Transform shootPoint;
    public Transform hotFlameBombPoint;
    public PlayerUIInfo playerUIInfo;
    public PlayerMapWarjet playerMapWarjet;
    public BattlePlayerItem battlePlayerItem;
    public Transform player;
    public GameObject bulletPrefab;
    public GameObject bulletMuzzleFlarePrefab;
    public GameObject missilePrefab;
    public GameObject hotFlameBombPrefab;
    public int killCount;
    public int deathCount;
    public int assistCount;
    //----------------------------------------
    int maxBulletsCount = 30;
    int maxMissilesCount = 5;
    int maxHotFlameBombCount = 50;
    public List<GameObject> bulletsList = new List<GameObject>();
    public List<GameObject> missilesList = new List<GameObject>();
    public List<GameObject> hotFlameBombList = new List<GameObject>();
    float currShootAngle;
    float currShootBulletTimeInterval;
    float currMissileCoolingTime;
    float currHotFlameBombCoolingTime;
    float currShootHotFlameBombTime;
    /// <summary>
    /// Set by Update when the flare cooldown elapses and cleared by ShootHotFlameBomb; it gates
    /// every flare attempt.
    /// </summary>
    public bool isCanShootHotFlameBomb;
    /// <summary>
    /// Holds the player only while they are inside the firing cone, and null otherwise.
    /// </summary>
    public Transform lockPlayer;
    public bool isDeath;
    void Awake()
    {
        // Must run before InitEnemy, which writes fly2.SpeedMax.
        fly2 = GetComponent<LorriRo.LorriRo2>();
    }
    public void InitEnemy(string id, string name, int level, float hp, float damage, float speed, Transform player)
    {
        enemyData.id = id;
        enemyData.name = name;
        enemyData.level = level;
        enemyData.hp = hp;
        enemyData.damage = damage;
        enemyData.speed = speed;

        // Base speed 10 plus the data speed, so speed 5 gives a maximum of 15.
        fly2.SpeedMax = 10.0f + speed;
        maxHp = enemyData.hp;
        // The hierarchy must keep the gun muzzle as child 0 and the flare launcher as child 1.
        shootPoint = transform.GetChild(0);
        hotFlameBombPoint = transform.GetChild(1);

        // DelayCreate runs 0.3 s later, so the player assigned below is already set when the
        // loaders run.
        Invoke("DelayCreate", 0.3f);
        this.player = player;

        battlePlayerData.playerId = id;
        battlePlayerData.playerName = name;
        battlePlayerData.skin = name;

        // Starting the flare timer at its maximum arms flares on the first Update.
        currHotFlameBombCoolingTime = maxHotFlameBombCoolingTime;
    }
    /// <summary>
    /// Starts three independent asynchronous loads; each callback fills its own field, and each
    /// field stays null until its load completes.
    /// </summary>
    void DelayCreate()
    {
        CreateEnemyUIInfo();
        CreateEnemyMapWarjet();
        CreateBattlePlayerItemUI();
    }
    void CreateEnemyUIInfo()
    {
        string assetName = "PlayerUIInfo";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadPlayerUIInfoCompletedCallBack);
    }
    /// <summary>
    /// On a null asset no health bar is made and playerUIInfo stays null, which TakeDamage and
    /// OnDestroy check for. If UIPlayerInfo is not open, the bar is parented to the scene root.
    /// </summary>
    void LoadPlayerUIInfoCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        GameObject gameObj = Instantiate(assetObj as GameObject);
        gameObj.name = assetObj.name;
        Transform parentTf = null;
        if (UIMgr.Ins.GetUI<UIPlayerInfo>() != null)
        {
            parentTf = UIMgr.Ins.GetUI<UIPlayerInfo>().transform;
        }
        gameObj.transform.SetParent(parentTf, false);
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localEulerAngles = Vector3.zero;
        gameObj.transform.localScale = Vector3.one * 1.0f;

        playerUIInfo = gameObj.GetComponent<PlayerUIInfo>();
        playerUIInfo.SetEnemyUIInfo(true, gameObject, enemyData.name);
    }
    /// <summary>
    /// Vector3.Angle is unsigned (0 to 180), so a player 30 degrees to either side gives 30 and is
    /// outside the cone.
    /// </summary>
    float DetectShootAngle()
    {
        Vector3 forwardDir = transform.forward;
        Vector3 toPlayerDir = player.position - transform.position;
        currShootAngle = Vector3.Angle(toPlayerDir, forwardDir);

        return currShootAngle;
    }
    /// <summary>
    /// Each counter is copied into battlePlayerData so the ranking rows see the new total.
    /// </summary>
    public void AddKillCount()
    {
        killCount++;
        battlePlayerData.killCount = killCount;
    }
    public void AddDeathCount()
    {
        deathCount++;
        battlePlayerData.deathCount = deathCount;
    }
    public void AddAssistCount()
    {
        assistCount++;
        battlePlayerData.assistCount = assistCount;
    }
    public void CreateEnemyMapWarjet()
    {
        string assetName = "PlayerMapWarjet";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadPlayerMapWarjetCompletedCallBack);
    }
    void LoadPlayerMapWarjetCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        // The marker is placed under BattleMgr at the enemy's position. Its yaw is zeroed while
        // the x and z tilt are kept, and it is scaled by 200.
        Transform parentTf = BattleMgr.Ins.transform;
        GameObject gameObj = Instantiate(assetObj as GameObject);
        gameObj.name = assetObj.name;
        gameObj.transform.parent = parentTf;
        gameObj.transform.position = transform.position;
        gameObj.transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
        gameObj.transform.localScale = Vector3.one * 200.0f;
        playerMapWarjet = gameObj.GetComponent<PlayerMapWarjet>();
        playerMapWarjet.SetPlayerMapWarjetInfo(transform, Color.red);
    }
    public void CreateBattlePlayerItemUI()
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
        // The roster icon is only made while UIPlayGame is open; otherwise battlePlayerItem stays
        // null.
        if (UIMgr.Ins.GetUI<UIPlayGame>() == null)
        {
            return;
        }
        //-------------------------------------
        EnemyPlayers enemyPlayers = UIMgr.Ins.GetUI<UIPlayGame>().enemyPlayers;
        GameObject gameObj = Instantiate(assetObj as GameObject);
        Transform parentTf = enemyPlayers.iconsContentTf;
        gameObj.name = assetObj.name;
        gameObj.transform.parent = parentTf;
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localEulerAngles = Vector3.zero;
        gameObj.transform.localScale = Vector3.one;

        battlePlayerItem = gameObj.GetComponent<BattlePlayerItem>();
        battlePlayerItem.SetBattlePlayerItemInfo(Color.red, gameObject.name, "");
    }
    /// <summary>
    /// Applies damage from the object that hit. The hp bar is refreshed before the death check, so
    /// it can show zero or less. Every hit switches the AI to Attacking, even when the player is
    /// outside the cone.
    /// </summary>
    public void TakeDamage(GameObject warjetWeaponObj, float damage)
    {
        // Hits after death are ignored, so the death branch runs only once.
        if (isDeath)
        {
            return;
        }
        enemyData.hp -= damage;

        if (playerUIInfo != null)
        {
            playerUIInfo.UpdateEnemyHpUI(enemyData.hp, maxHp);
        }
        //------------------------------------
        fly2.info.AIstate = LorriRo.State.Attacking;

        #region 敌人死亡
        //================当hp<=0时，敌人死亡===============
        if (enemyData.hp <= 0)
        {
            isDeath = true;

            // The player must carry PlayerGameController, because the kill is credited there.
            PlayerGameController playerGameController = player.GetComponent<PlayerGameController>();
            playerGameController.AddKillCount();
            AddDeathCount();

            //---------敌人死亡时删除各种相关物体-------------
            Collider[] childs_cols = GetComponentsInChildren<Collider>();
            if (childs_cols.Length != 0)
            {
                for (int i = 0; i < childs_cols.Length; i++)
                {
                    childs_cols[i].enabled = false;
                }
            }
            if (playerUIInfo != null)
            {
                playerUIInfo.gameObject.SetActive(false);
            }
            if (playerMapWarjet != null)
            {
                playerMapWarjet.gameObject.SetActive(false);
            }
            if (battlePlayerItem != null)
            {
                battlePlayerItem.gameObject.SetActive(false);
            }

            if (gameObject.GetComponent<LorriRo.LorriRo2>() != null)
            {
                // Removes the flight AI so it stops steering the wreck.
                Destroy(gameObject.GetComponent<LorriRo.LorriRo2>());
            }
            Rigidbody rb = gameObject.GetComponent<Rigidbody>();

            #region 敌机死亡时添加向前飞的力
            // An impulse along the weapon's forward direction: 20 for bullets, 50 for missiles,
            // and 20 for any other weapon type. It is applied only when the hitting object carries
            // WarjetWeapon, and it assumes a Rigidbody is present.
            if (warjetWeaponObj.GetComponent<WarjetWeapon>() != null)
            {
                Vector3 moveDir = warjetWeaponObj.transform.forward;
                WarjetWeapon warjetWeapon = warjetWeaponObj.GetComponent<WarjetWeapon>();
                float moveForce = 20.0f;
                if (warjetWeapon.warjetWeaponType == WarjetWeaponType.Bullet)
                {
                    moveForce = 20.0f;
                }
                if (warjetWeapon.warjetWeaponType == WarjetWeaponType.Missile)
                {
                    moveForce = 50.0f;
                }
                rb.AddForce(moveDir * moveForce, ForceMode.Impulse);
            }
            #endregion

            CreateDiedEffect();

            // This enemy is removed before counting, so with 4 alive including this one, the UI is
            // set to 3.
            if (BattleMgr.Ins.offlineBattleAliveEnemysDict.ContainsKey(enemyData.id))
            {
                BattleMgr.Ins.offlineBattleAliveEnemysDict.Remove(enemyData.id);
            }

            int aliveEnemyCount = BattleMgr.Ins.offlineBattleAliveEnemysDict.Count;

            if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
            {
                UIMgr.Ins.GetUI<UIPlayGame>().ourSidePlayers.AddKillSum();
            }

            if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
            {
                UIMgr.Ins.GetUI<UIBattleRanking>().ourSideBattleRanking.AddKillSum();
                UIMgr.Ins.GetUI<UIBattleRanking>().ourSideBattleRanking.UpdateBattleRankingItemInfo(playerGameController.battlePlayerData);
                UIMgr.Ins.GetUI<UIBattleRanking>().enemyBattleRanking.UpdateBattleRankingItemInfo(battlePlayerData);
            }

            // Like the check above, this only updates the count while UIPlayGame is open.
            if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
            {
                UIMgr.Ins.GetUI<UIPlayGame>().enemyPlayers.SetPlayersCount(aliveEnemyCount);
            }

            // Called only after this enemy has left the alive dictionary.
            BattleMgr.Ins.CreateOfflineBattleEnemys();

            //----------------5s后销毁敌人--------------------------
            Destroy(gameObject, 5.0f);
        }
        #endregion
    }
    /// <summary>
    /// Loads an explosion and a fire effect asynchronously; both are parented to the enemy and
    /// disappear when it is destroyed.
    /// </summary>
    public void CreateDiedEffect()
    {
        string assetName = "Explosion17";
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadExplosionCompletedCallBack);


        string InassetName = "Oil_Rig_Fire_v1";
        AssetMgr.Ins.LoadAsset<GameObject>(InassetName, LoadOil_Rig_FireCompletedCallBack);
    }
    void LoadExplosionCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }
        GameObject gameObj = Instantiate(assetObj as GameObject);
        gameObj.name = assetObj.name;
        // Placed 3 units below the jet in world space, pitched -90 degrees and scaled by 10.
        // Setting parent afterwards keeps this world pose.
        gameObj.transform.position = transform.position + Vector3.up * (-3);
        gameObj.transform.eulerAngles = new Vector3(-90, 0, 0);
        gameObj.transform.localScale = Vector3.one * 10.0f;
        gameObj.transform.parent = transform;
    }
    void LoadOil_Rig_FireCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
        {
            return;
        }

        GameObject gameObj = Instantiate(assetObj as GameObject);
        gameObj.name = assetObj.name;
        // The fire is parented first, so zeroing its local values centres it on the jet.
        gameObj.transform.parent = transform;
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localEulerAngles = Vector3.zero;
        gameObj.transform.localScale = Vector3.one * 2.0f;
    }

    /// <summary>
    /// Removes only the Collider components, so the tracked projectiles stay in the scene but can
    /// no longer hit anything.
    /// </summary>
    public void DestroyBulletsCollider()
    {
        if (bulletsList.Count > 0)
        {
            for (int i = 0; i < bulletsList.Count; i++)
            {
                Destroy(bulletsList[i].GetComponent<Collider>());
            }
        }

        if (missilesList.Count > 0)
        {
            for (int i = 0; i < missilesList.Count; i++)
            {
                Destroy(missilesList[i].GetComponent<Collider>());
            }
        }
    }
    /// <summary>
    /// Checks run in order: no player, own hp gone, player dead, then the cone test. Each early
    /// exit skips the firing timers.
    /// </summary>
    void Update()
    {
        if (player == null)
        {
            return;
        }

        if (enemyData.hp <= 0)
        {
            return;
        }
        //==============检测玩家是否死亡================
        if (player.GetComponent<PlayerGameController>().isDeath)
        {
            lockPlayer = null;
            fly2.info.AIstate = LorriRo.State.Patrol;

            // Clearing the timers means that once the player is alive again, full intervals must
            // pass before the next shot.
            currShootBulletTimeInterval = 0;
            currMissileCoolingTime = 0.0f;
            return;
        }

        //-------------计算射击角度----------------
        DetectShootAngle();

        if (currShootAngle <= maxShootAngle)
        {
            fly2.info.AIstate = LorriRo.State.Attacking;
            lockPlayer = player;

            //-------------射击Bullet--------------
            currShootBulletTimeInterval += Time.deltaTime;
            if (currShootBulletTimeInterval >= maxShootBulletTimeInterval)
            {
                ShootBullet();
                currShootBulletTimeInterval = 0;
            }
            //-------------射击Missile--------------
            currMissileCoolingTime += Time.deltaTime;
            if (currMissileCoolingTime >= maxMissileCoolingTime)
            {
                ShootMissile();
                currMissileCoolingTime = 0;
            }
        }
        else
        {
            lockPlayer = null;
            currShootBulletTimeInterval = 0;
            currMissileCoolingTime = 0.0f;
        }

        //--------------热焰弹计时-----------------
        currHotFlameBombCoolingTime += Time.deltaTime;
        if (currHotFlameBombCoolingTime >= maxHotFlameBombCoolingTime)
        {
            isCanShootHotFlameBomb = true;
        }
    }
    /// <summary>
    /// A muzzle flash parented to the muzzle and scaled by 5.
    /// </summary>
    public void CreateBulletMuzzleFlare()
    {
        GameObject gameObj = Instantiate(bulletMuzzleFlarePrefab);
        gameObj.transform.parent = shootPoint.transform;
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localEulerAngles = Vector3.zero;
        gameObj.transform.localScale = Vector3.one * 5.0f;
    }
    /// <summary>
    /// Spawns one bullet at the muzzle under BattleMgr's container, so it does not move with the
    /// jet. The shooter and target are set before InitWarjetWeapon. At most 30 bullets are tracked.
    /// </summary>
    public void ShootBullet()
    {
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<WarjetController>() == null)
        {
            return;
        }
        //-------------玩家自己按下射击按钮时不创建敌人打出的子弹--------------
        if (player.GetComponent<WarjetController>().isCamFollowWeapon)
        {
            return;
        }
        //---------------------------------------
        CreateBulletMuzzleFlare();

        GameObject bulletObj = Instantiate(bulletPrefab, shootPoint.position, shootPoint.rotation);
        bulletObj.transform.parent = BattleMgr.Ins.bulletsContainer;
        bulletObj.transform.localScale = Vector3.one * 5.0f;
        BulletCtrl bulletCtrl = bulletObj.GetComponent<BulletCtrl>();
        bulletCtrl.NetworkshootPlayer = transform;

        if (player != null && !player.GetComponent<PlayerGameController>().isDeath)
        {
            bulletCtrl.NetworkbulletLockedPlayer = player;
        }

        bulletCtrl.InitWarjetWeapon();

        // At 30 entries, entry 0 is destroyed and removed, so the new bullet becomes the 30th.
        if (bulletsList.Count >= maxBulletsCount)
        {
            Destroy(bulletsList[0]);
            bulletsList.RemoveAt(0);
        }
        if (!bulletsList.Contains(bulletObj))
        {
            bulletsList.Add(bulletObj);
        }
    }
    /// <summary>
    /// Destroys every tracked bullet and then empties the list.
    /// </summary>
    public void DestroyAllBullets()
    {
        if (bulletsList.Count > 0)
        {
            for (int i = 0; i < bulletsList.Count; i++)
            {
                Destroy(bulletsList[i]);
            }
        }
        bulletsList.Clear();
    }
    public void DestroyAllMissiles()
    {
        if (missilesList.Count > 0)
        {
            for (int i = 0; i < missilesList.Count; i++)
            {
                Destroy(missilesList[i]);
            }
        }

        missilesList.Clear();
    }
    public void DestroyAllHotFlameBombs()
    {
        // The burst coroutine is stopped first, so it cannot add flares to the list while the list
        // is being cleared.
        StopCoroutine("IECreateHotFlameBomb");
        //-------------------------------------
        if (hotFlameBombList.Count > 0)
        {
            for (int i = 0; i < hotFlameBombList.Count; i++)
            {
                Destroy(hotFlameBombList[i]);
            }
        }

        hotFlameBombList.Clear();
    }
    /// <summary>
    /// Only forgets the tracked flares; the flare objects stay in the scene.
    /// </summary>
    public void ClearAllHotFlameBombs()
    {
        StopCoroutine("IECreateHotFlameBomb");
        //-----------------------------------
        if (hotFlameBombList.Count > 0)
        {
            hotFlameBombList.Clear();
        }
    }
    /// <summary>
    /// Mirrors ShootBullet for missiles. It also copies the muzzle rotation as the missile's
    /// starting angles and sets the player as both the locked player and the target. At most 5
    /// missiles are tracked.
    /// </summary>
    void ShootMissile()
    {
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<WarjetController>() == null)
        {
            return;
        }
        //-------------玩家自己按下射击按钮时不创建敌人打出的子弹--------------
        if (player.GetComponent<WarjetController>().isCamFollowWeapon)
        {
            return;
        }
        //------------------------------------
        GameObject missileObj = Instantiate(missilePrefab, shootPoint.position, shootPoint.rotation);
        missileObj.transform.parent = BattleMgr.Ins.bulletsContainer;
        if (player.GetComponent<PlayerGameController>().isDeath)
        {
            missileObj.GetComponent<Collider>().enabled = false;
        }

        missileObj.transform.localScale = Vector3.one * 3.0f;
        MissileCtrl missileCtrl = missileObj.GetComponent<MissileCtrl>();
        missileCtrl.NetworkstartEulerAngles = shootPoint.eulerAngles;
        missileCtrl.NetworkshootPlayer = transform;

        if (player != null && !player.GetComponent<PlayerGameController>().isDeath)
        {
            missileCtrl.NetworkmissileLockedPlayer = player;
            missileCtrl.Networktarget = player;
        }

        missileCtrl.InitWarjetWeapon();

        if (missilesList.Count >= maxMissilesCount)
        {
            Destroy(missilesList[0]);
            missilesList.RemoveAt(0);
        }
        if (!missilesList.Contains(missileObj))
        {
            missilesList.Add(missileObj);
        }
    }
    /// <summary>
    /// Spends the cooldown on every armed call, even when no burst follows. The int overload of
    /// Random.Range(1, 6) returns 1 to 5, so only a 1 starts a burst, a 1-in-5 chance; otherwise
    /// the next chance comes after another full cooldown.
    /// </summary>
    public void ShootHotFlameBomb()
    {
        if (!isCanShootHotFlameBomb)
        {
            return;
        }

        if (player == null)
        {
            return;
        }
        if (player.GetComponent<WarjetController>() == null)
        {
            return;
        }

        // Resetting the burst time here gives a restarted coroutine the full five volleys.
        currShootHotFlameBombTime = 0;
        currHotFlameBombCoolingTime = 0;
        isCanShootHotFlameBomb = false;

        //---------- 20%的几率发射热焰弹---------------
        int rIndex = Random.Range(1, 6);
        if (rIndex != 1)
        {
            return;
        }

        //-------------------------------------
        StopCoroutine("IECreateHotFlameBomb");
        // Stopping before starting means a new burst replaces any burst still running.
        StartCoroutine("IECreateHotFlameBomb");
    }
    /// <summary>
    /// Each volley spawns one flare per child of the flare point, on layer 8 with a random yaw of
    /// up to 5 degrees either way. Volleys continue until the elapsed time passes 2.0 s.
    /// </summary>
    IEnumerator IECreateHotFlameBomb()
    {
        // Defers the first volley by at least one frame.
        yield return new WaitForSeconds(0);
        //------------------------------------
        while (currShootHotFlameBombTime <= maxShootHotFlameBombTime)
        {
            for (int i = 0; i < hotFlameBombPoint.childCount; i++)
            {
                Transform hotFlameBombTf = hotFlameBombPoint.GetChild(i);
                GameObject hotFlameBombObj = Instantiate(hotFlameBombPrefab, hotFlameBombTf.position, hotFlameBombTf.rotation);
                hotFlameBombObj.layer = 8;
                hotFlameBombObj.transform.parent = BattleMgr.Ins.bulletsContainer;
                hotFlameBombObj.transform.localScale = Vector3.one * 2.0f;
                Vector3 rot = hotFlameBombObj.transform.eulerAngles;
                float randomY = Random.Range(-5.0f, 5.0f);
                hotFlameBombObj.transform.eulerAngles = new Vector3(rot.x, rot.y + randomY, rot.z);
                HotFlameBombCtrl hotFlameBombCtrl = hotFlameBombObj.GetComponent<HotFlameBombCtrl>();

                hotFlameBombCtrl.shootPlayer = this.transform;
                hotFlameBombCtrl.InitHotFlameBomb();

                // At 50 tracked flares, the oldest one is destroyed before the new one is added.
                if (hotFlameBombList.Count >= maxHotFlameBombCount)
                {
                    Destroy(hotFlameBombList[0]);
                    hotFlameBombList.RemoveAt(0);
                }
                if (!hotFlameBombList.Contains(hotFlameBombObj))
                {
                    hotFlameBombList.Add(hotFlameBombObj);
                }
            }

            yield return new WaitForSeconds(shootHotFlameBombTimeInterval);
            currShootHotFlameBombTime += shootHotFlameBombTimeInterval;
        }
    }

    /// <summary>
    /// Cancelling DelayCreate keeps the loaders from starting if the enemy is destroyed within 0.3
    /// s. The UI objects are destroyed, but flares are only dropped from the list, so they outlive
    /// the enemy.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke("DelayCreate");
        if (playerUIInfo != null)
        {
            Destroy(playerUIInfo.gameObject);
        }
        if (playerMapWarjet != null)
        {
            Destroy(playerMapWarjet.gameObject);
        }
        if (battlePlayerItem != null)
        {
            Destroy(battlePlayerItem.gameObject);
        }
        //-------------------------------------
        StopCoroutine("IECreateHotFlameBomb");
        ClearAllHotFlameBombs();
    }
}
