/*
 * Drives one fired bullet or missile from launch to impact and keeps its shared fields in step
 * across the network. InitWarjetWeapon starts everything: it schedules self-destruction, a delayed
 * collider switch and an aiming coroutine, and for missiles a half-second retargeting loop.
 * FixedUpdate then steers on each physics step: bullets get one push of force and may home in,
 * while missiles move straight along their facing toward a target that can be swapped for the
 * locked aircraft's hot-flame decoys. OnCollisionEnter applies damage by battle mode and camp,
 * spawns the impact effect, counts kills and removes the component after a second, and then
 * OnDestroy takes the projectile off its shooter's lists. The seven synced fields are packed by
 * dirty bit, so SerializeSyncVars and DeserializeSyncVars must keep the same field order.
 */
using MS;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// Chooses the flight and cleanup branches: bullets get a one-time push and optional homing, and
/// missiles fly at a fixed speed toward a target that can be changed.
/// </summary>
public enum WarjetWeaponType
{
    Bullet = 0,
    Missile = 1,
}

public class WarjetWeapon : NetworkBehaviour
{
    /// <summary>
    /// Multiplier on the impact effect's uniform scale, e.g. 5 turns a unit-scale prefab into 5 x 5
    /// x 5.
    /// </summary>
    public float impactObjScale = 5f;
    /// <summary>
    /// Amount passed to every damage call, and also used to predict a kill as hp - damage &lt;= 0.
    /// </summary>
    public float damage = 10f;
    /// <summary>
    /// Seconds before the Destroy scheduled in InitWarjetWeapon removes a projectile that never hit
    /// anything.
    /// </summary>
    public float MaxLifeTime = 20f;
    public float force = 1000f;
    public GameObject impactPrefab;
    public WarjetWeaponType warjetWeaponType;
    float currLifeTime = 0f;
    /// <summary>
    /// Gate for FixedUpdate: nothing steers or moves until InitWarjetWeapon sets this.
    /// </summary>
    [SyncVar]
    public bool isStartMove = false;
    Rigidbody rigidBody;
    [HideInInspector]
    public Transform particleParent;

    /// <summary>
    /// Compared with the hit player's camp to skip friendly fire, and matched against
    /// "Camp1"/"Camp2" to pick which camp kill tally to raise.
    /// </summary>
    [SyncVar]
    public string campName;

    void OnCampNameChanged(string oldCampName, string newCampName)
    {
    }

    #region SyncVar
    /// <summary>
    /// Used to ignore hits on the shooter's own aircraft, to credit kills and to find whose bullet
    /// or missile list OnDestroy cleans up.
    /// </summary>
    [SyncVar] public Transform shootPlayer; //发射子弹的人
    #endregion

    #region SyncVar
    /// <summary>
    /// Source of the decoy list for retargeting, and checked for the 300-unit decoy trigger;
    /// cleared when the victim dies.
    /// </summary>
    [SyncVar] public Transform missileLockedPlayer; //导弹锁定人
    #endregion

    #region SyncVar
    [SyncVar] public Transform bulletLockedPlayer; //子弹锁定人
    #endregion

    #region SyncVar
    /// <summary>
    /// The transform the missile actually steers at: either missileLockedPlayer or one of its
    /// decoys, as picked by RealTimeUpdateMissileTarget.
    /// </summary>
    [SyncVar] public Transform target; //导弹追踪目标
    #endregion

    [SyncVar] public Vector3 startEulerAngles;

    /// <summary>
    /// Disabled on the first real impact so that later contacts return early in OnCollisionEnter.
    /// </summary>
    private Collider thisCollider;
    /// <summary>
    /// Controller of whatever the last collision hit; IEDelayAddPersonalKillNum reads it 0.3 s
    /// after the hit.
    /// </summary>
    private PlayerGameController playerGameController;
    /// <summary>
    /// Ensures a projectile spawns at most one impact effect.
    /// </summary>
    private GameObject impactObj;

    /// <summary>
    /// While set, a local shooter's camera gets sent back to the player once the missile loses its
    /// lock or hits something.
    /// </summary>
    public bool isCamFollowWeapon;
    /// <summary>
    /// Updated only while the target is a live PlayerGameController.
    /// </summary>
    public float fromLockPlayerDistance;

    /// <summary>
    /// Units per second of missile travel; set to 0 on impact so FixedUpdate stops moving it.
    /// </summary>
    private float missileMoveSpeed = 320f;

    /// <summary>
    /// 客户端调用用户对象上的目标命令函数。
    /// </summary>
    [Command]
    public void CmdSetCampName(string campName)
    {
        // Runs on the server when a client calls it; campName is a synced field carried under
        // dirty bit 0x2.
        this.campName = campName;
    }

    /// <summary>
    /// Must be called once after spawning; every timer it sets up refers to this component, and
    /// OnDestroy cancels the invokes by name.
    /// </summary>
    public void InitWarjetWeapon()
    {
        this.isStartMove = true;
        // Destroys the whole GameObject after MaxLifeTime (20 s by default) if no collision has
        // shortened its life.
        Destroy(this.gameObject, MaxLifeTime);
        rigidBody = GetComponent<Rigidbody>();
        thisCollider = GetComponent<Collider>();
        StartCoroutine(IEDelayMoveToForward());
        // After 0.15 s the collider becomes solid; while it is a trigger, OnCollisionEnter is not
        // raised.
        Invoke("DelaySetTrigger", 0.15f);
        if (warjetWeaponType == WarjetWeaponType.Missile)
        {
            // Retargets every 0.5 s, starting 0.5 s after launch, until a hit or OnDestroy cancels
            // it.
            InvokeRepeating("RealTimeUpdateMissileTarget", 0.5f, 0.5f);
        }
    }

    void DelaySetTrigger()
    {
        thisCollider.isTrigger = false;
    }

    /// <summary>
    /// 延迟添加推力
    /// </summary>
    /// <returns></returns>
    IEnumerator IEDelayMoveToForward()
    {
        // A zero wait still resumes on a later frame, so the aiming below runs after
        // InitWarjetWeapon has returned.
        yield return new WaitForSeconds(0f);
        // Aiming and the push happen only when a local player exists; otherwise the rigidbody
        // keeps its constraints.
        Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
        Vector3 pos = Vector3.zero;
        if (localPlayerTrans != null)
        {
            // Releases every constraint so the force below can move the bullet freely.
            rigidBody.constraints = RigidbodyConstraints.None;
            if (warjetWeaponType == WarjetWeaponType.Bullet)
            {
                if (bulletLockedPlayer != null)
                {
                    if (bulletLockedPlayer.GetComponent<PlayerGameController>() != null)
                    {
                        pos = bulletLockedPlayer.transform.position;
                        this.transform.LookAt(pos);
                    }
                    else
                    {
                        // Without a PlayerGameController the bullet aims at the transform itself,
                        // which points the same way as aiming at its position.
                        this.transform.LookAt(this.bulletLockedPlayer);
                    }

                    //随机让子弹朝着锁定的人机飞行
                    int rd = Random.Range(1, 6);
                    // Random.Range(1, 6) on ints returns 1 to 5, so about 1 bullet in 5 keeps
                    // homing through FixedUpdate.
                    if (rd == 1)
                    {
                        isBulletAlwaysLookAtLockPlayer = true;
                    }
                }
                //当作与飞行方向一致的推动力
                rigidBody.AddForce(this.transform.forward * 15000f);
            }
        }
    }

    /// <summary>
    /// Switched on by the random roll in IEDelayMoveToForward and off on any collision.
    /// </summary>
    bool isBulletAlwaysLookAtLockPlayer; //子弹是否一直锁定被锁定玩家

    /// <summary>
    /// Steering runs once per physics step; bullets only turn, since their motion comes from the
    /// initial force, while missiles turn and then move themselves.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isStartMove) {
            return;
        }
        if (warjetWeaponType == WarjetWeaponType.Bullet)
        {
            if (bulletLockedPlayer != null && isBulletAlwaysLookAtLockPlayer)
            {
                transform.LookAt(bulletLockedPlayer);
            }
        }
        if (warjetWeaponType == WarjetWeaponType.Missile)
        {
            if(target != null)
            {
                // A live player or enemy is tracked by position; once it dies, both lock fields
                // are cleared and the missile flies straight on.
                if(target.GetComponent<PlayerGameController>() != null) 
                {
                    Vector3 pos = target.transform.position;
                    if (!target.GetComponent<PlayerGameController>().isDeath)
                    {
                        fromLockPlayerDistance = Vector3.Distance(this.target.position, this.transform.position);
                        transform.LookAt(pos);
                    }
                    else
                    {
                        this.missileLockedPlayer = null;
                        this.target = null;
                    }
                }else if(target.GetComponent<EnemyCtrl>() != null)
                {
                    Vector3 pos = target.transform.position;
                    if (!target.GetComponent<EnemyCtrl>().isDeath)
                    {
                        transform.LookAt(pos);
                    }else
                    {
                        this.missileLockedPlayer = null;
                        this.target = null;
                    }
                }
                else
                {
                    // Decoys carry neither controller, so they are tracked directly by transform.
                    transform.LookAt(this.target);
                }
            }
            // Within 300 units the locked aircraft is told to release decoys, and this repeats on
            // every physics step while the missile stays that close.
            if (missileLockedPlayer != null && Vector3.Distance(transform.position, missileLockedPlayer.transform.position) <= 300f)
            {
                if(missileLockedPlayer.GetComponent<WarjetController>() != null)
                {
                    missileLockedPlayer.GetComponent<WarjetController>().CmdShootHotFlameBomb();
                }
                if (missileLockedPlayer.GetComponent<EnemyCtrl>() != null)
                {
                    missileLockedPlayer.GetComponent<EnemyCtrl>().ShootHotFlameBomb();
                } 
            }
            // Direct movement, not physics: at 320 units/s and the usual 0.02 s physics step, that
            // is 6.4 units per step along the current facing.
            transform.position += transform.forward * missileMoveSpeed * Time.deltaTime;

            // Once the lock is lost, a local shooter's camera is sent back once, and clearing
            // target leaves the missile flying straight.
            if (isCamFollowWeapon && missileLockedPlayer == null && shootPlayer.GetComponent<WarjetController>() != null)
            {
                var warjetController = shootPlayer.GetComponent<WarjetController>();
                if (warjetController.isLocalPlayer)
                {
                    warjetController.CamDelayReFollowPlayer();
                    isCamFollowWeapon = false;
                    target = null;
                }
            }
        }
    }

    /// <summary>
    /// 设置追踪飞行目标导弹
    /// 若被锁定玩家有热焰弹，则随机转向其中一个热焰弹目标
    /// </summary>
    void RealTimeUpdateMissileTarget()
    {
        // Picks decoys as targets; with no shooter or no locked aircraft it leaves target
        // unchanged.
        if (shootPlayer == null) {
            return;
        }
        if (missileLockedPlayer == null) {
            return;
        }
        // Starts empty so that a locked object with neither controller falls through to the Count
        // == 0 return.
        List<GameObject> plansList = new List<GameObject>();
        WarjetController targetWarjetController = null;
        EnemyCtrl targetEnemyCtrl = null;
        if (missileLockedPlayer.GetComponent<WarjetController>() != null) {
            targetWarjetController = missileLockedPlayer.GetComponent<WarjetController>();
            plansList = targetWarjetController.hotFlameBombList;
        }

        // If an object has both controllers, the EnemyCtrl list wins because it is read last.
        if (missileLockedPlayer.GetComponent<EnemyCtrl>() != null)
        {
            targetEnemyCtrl = missileLockedPlayer.GetComponent<EnemyCtrl>();
            plansList = targetEnemyCtrl.hotFlameBombList;
        }
        // A null list means the aircraft has no decoys, so the missile steers at the aircraft
        // itself.
        if(plansList == null)
        {
            this.target = missileLockedPlayer;
            return;
        }

        // An empty list keeps the current target; if that is null, the missile keeps flying
        // straight.
        if (plansList.Count == 0) {
            return;
        }
        // A new decoy is chosen only while the missile is unassigned or still on the aircraft;
        // once a decoy is chosen it stays the target until it is destroyed and compares equal to
        // null.
        if(target == null || target == missileLockedPlayer)
        {
            // Int Random.Range excludes the upper bound: with 3 decoys the index is 0, 1 or 2.
            int index = Random.Range(0, plansList.Count);
            GameObject plane = plansList[index];
            if (plane == null)
            {
                return;
            }
            target = plane.transform;
            if (targetWarjetController != null)
            {
                // Removing the chosen decoy means the next missile that retargets cannot pick the
                // same one.
                targetWarjetController.hotFlameBombList.Remove(plane);
            }
            if (targetEnemyCtrl != null)
            {
                targetEnemyCtrl.hotFlameBombList.Remove(plane);
            }
        }
    }

    /// <summary>
    /// Handles impact: offline-mode damage first, then a shooter self-hit check, then hiding and
    /// stopping the projectile, the impact effect, networked damage or kill checks, and removal of
    /// the component after 1 s.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // Later contacts are ignored because the first impact disables the collider below.
        if (!thisCollider.enabled)
        {
            return;
        }
        GameObject obj = collision.gameObject;
        Quaternion impactRotation = Quaternion.identity; // not really identity, just setting to something so it's assigned
        Vector3 impactPosition = Vector3.zero;
        // Only the first contact point sets the effect's position and orientation.
        ContactPoint contact = collision.contacts[0];
        GameBattleType gbType = BattleMgr.Ins.gameBattleType;
        isBulletAlwaysLookAtLockPlayer = false;
        // Offline battles route damage between the player and AI enemies here, and only the local
        // side applies it.
        if (gbType == GameBattleType.Offline)
        {
            Debugger.Log($"obj.tag=======" + obj.tag);
            if (shootPlayer != null)
            {
                Debugger.Log($"shootPlayer.gameObject.tag=======" + shootPlayer.gameObject.tag);
                if (shootPlayer.gameObject.tag == "Enemy")
                {
                    EnemyCtrl enemyCtrl = shootPlayer.GetComponent<EnemyCtrl>();

                    if (obj.tag == "NetPlayer")
                    {
                        CancelInvoke("RealTimeUpdateMissileTarget");
                        if (obj.GetComponent<PlayerGameController>() != null)
                        {
                            var playerGameController = obj.GetComponent<PlayerGameController>();
                            if (playerGameController.isLocalPlayer)
                            {
                                // Damage is sent only while hp is above 0; a dead player instead
                                // makes the bullet invisible and hides its particle children.
                                if (playerGameController.playerHp > 0)
                                {
                                    playerGameController.CmdTakeDamage(damage, enemyCtrl.enemyData.id);
                                }
                                else if (playerGameController.isDeath && playerGameController.createOilRigFireIndex <= 1)
                                {
                                    Debugger.Log($"player is died");
                                    this.gameObject.transform.localScale = Vector3.zero;
                                    var bulletParticles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
                                    if (bulletParticles.Length > 0)
                                    {
                                        for (int i = 0; i < bulletParticles.Length; i++)
                                        {
                                            bulletParticles[i].gameObject.SetActive(false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A player's shot damages an enemy only on the shooter's own client, so the damage
                // is applied once.
                if (shootPlayer.gameObject.tag == "NetPlayer")
                {
                    if (obj.tag == "Enemy")
                    {
                        CancelInvoke("RealTimeUpdateMissileTarget");
                        if (shootPlayer.GetComponent<PlayerGameController>() != null)
                        {
                            if (shootPlayer.GetComponent<PlayerGameController>().isLocalPlayer)
                            {
                                if(obj.GetComponent<EnemyCtrl>() != null) {
                                    obj.GetComponent<EnemyCtrl>().TakeDamage(this.gameObject, this.damage);
                                }
                            }
                        }
                    }

                    if (isCamFollowWeapon && shootPlayer.GetComponent<WarjetController>() != null)
                    {
                        var warjetController = shootPlayer.GetComponent<WarjetController>();
                        if (warjetController.isLocalPlayer)
                        {
                            warjetController.CamDelayReFollowPlayer();
                        }
                    }
                }
            }
        }
        // Stored on the field so that the delayed kill coroutine can check the same player later.
        playerGameController = obj.transform.GetComponent<PlayerGameController>();

        // Hitting the shooter's own aircraft returns here, leaving the projectile alive and its
        // collider on.
        if (playerGameController != null && playerGameController.transform == GetComponent<WarjetWeapon>().shootPlayer)
        {
            return;
        }

        thisCollider.enabled = false;
        // Freezing stops the bullet's physics motion; missileMoveSpeed is zeroed below for
        // missiles.
        rigidBody.constraints = RigidbodyConstraints.FreezeAll;
        if (warjetWeaponType == WarjetWeaponType.Missile)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same while this
            // loop walks the children.
            if (this.gameObject.transform.childCount > 0)
            {
                for (int i = 0; i < this.gameObject.transform.childCount; i++)
                {
                    Destroy(this.gameObject.transform.GetChild(i).gameObject);
                }
            }
        }

        // The object lingers for 5 s at zero scale, so it is hidden but still present while the
        // effect plays.
        Destroy(this.gameObject, 5f);
        this.transform.localScale = Vector3.zero;
        // The effect's forward points along the surface normal, e.g. a normal of (0, 1, 0) on flat
        // ground points it straight up.
        impactRotation = Quaternion.FromToRotation(Vector3.forward, contact.normal);
        impactPosition = contact.point;
        if (impactObj == null)
        {
            impactObj = Instantiate(impactPrefab, impactPosition, impactRotation);
            impactObj.transform.localScale = Vector3.one * impactObjScale;
            // Parenting to the hit object makes the effect move with it.
            impactObj.transform.parent = collision.transform;
            Destroy(impactObj, 3.5f);
        }

        missileMoveSpeed = 0f;
        this.particleParent = obj.transform;


        if (playerGameController != null)
        {
            if (playerGameController.isLocalPlayer)
            {
                // Damage needs both camps set and different; an empty camp on either side skips
                // damage entirely.
                if (!string.IsNullOrEmpty(playerGameController.campName) && !string.IsNullOrEmpty(this.campName)
                    && !playerGameController.campName.Equals(this.campName))
                {
                    if (shootPlayer != null)
                    {
                        playerGameController.attackedByPlayerObj = shootPlayer.gameObject;
                    }
                    float playerHp = playerGameController.playerHp;
                    // Predicts the killing blow before sending damage: hp 10 with damage 10 gives
                    // 0, a kill, while hp 15 leaves 5 and does not.
                    if (playerHp > 0 && playerHp - damage <= 0)
                    {
                        // GetComponentsInChildren includes the root collider, which
                        // IEDelayAddPersonalKillNum checks so the kill is not counted twice.
                        var playerColliders = playerGameController.GetComponentsInChildren<Collider>();
                        if (playerColliders.Length > 0)
                        {
                            for (int i = 0; i < playerColliders.Length; i++)
                            {
                                playerColliders[i].enabled = false;
                            }
                        }
                        playerGameController.shootDownWarjetWeaponObj = this.gameObject;
                        playerGameController.CmdAddDeathCount();
                        if(UIMgr.Ins.GetUI<UIPlayGame>() != null)
                        {
                            UIMgr.Ins.GetUI<UIPlayGame>().enemyPlayers.AddKillSum();
                        }
                        if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
                        {
                            UIBattleRanking uiBattle = UIMgr.Ins.GetUI<UIBattleRanking>();
                            uiBattle.enemyBattleRanking.AddKillSum();
                            uiBattle.ourSideBattleRanking.UpdateBattleRankingItemInfo(playerGameController.battlePlayerData);
                            if (shootPlayer != null && shootPlayer.GetComponent<PlayerGameController>() != null)
                            {
                                var otherBattlePlayerData = shootPlayer.GetComponent<PlayerGameController>().battlePlayerData;
                                uiBattle.enemyBattleRanking.UpdateBattleRankingItemInfo(otherBattlePlayerData);
                            }
                        }

                        if (this.campName.Equals("Camp1"))
                        {
                            BattleMgr.Ins.CmdAddCampOneKillSum();
                        }
                        if (this.campName.Equals("Camp2"))
                        {
                            BattleMgr.Ins.CmdAddCampTwoKillSum();
                        }
                    }

                    // Stays empty when the shooter has no MirrorPlayer, for example an AI enemy.
                    string currOtherKillerUID = "";
                    if (shootPlayer != null && shootPlayer.GetComponent<MirrorPlayer>() != null)
                    {
                        currOtherKillerUID = shootPlayer.GetComponent<MirrorPlayer>().serverUserId;
                    }
                    // Sent for every cross-camp hit, whether or not it kills.
                    playerGameController.CmdTakeDamage(damage, currOtherKillerUID);
                }
            }
            else
            {
                // For a player hit on another client, the kill is checked 0.3 s later, after the
                // damage has had time to sync.
                StopCoroutine(IEDelayAddPersonalKillNum());
                StartCoroutine(IEDelayAddPersonalKillNum());
            }
        }

        // Removes only this component after 1 s, which ends FixedUpdate and triggers OnDestroy;
        // the pending coroutine finishes first.
        Destroy(GetComponent<WarjetWeapon>(), 1f);
    }

    /// <summary>
    /// 延迟添加击毁玩家数
    /// </summary>
    /// <returns></returns>
    IEnumerator IEDelayAddPersonalKillNum()
    {
        yield return new WaitForSeconds(0.3f);
        // The enabled root collider shows the kill has not been counted on this client yet.
        if (playerGameController != null && playerGameController.GetComponent<Collider>().enabled)
        {
            float playerHp = playerGameController.playerHp;
            Debugger.Log($"playerHp===={playerHp}");
            if (playerHp <= 0)
            {
                var playerColliders = playerGameController.GetComponentsInChildren<Collider>();
                if (playerColliders.Length > 0)
                {
                    for (int i = 0; i < playerColliders.Length; i++)
                    {
                        playerColliders[i].enabled = false;
                    }
                }
                playerGameController.shootDownWarjetWeaponObj = this.gameObject;
                // Credits the kill to the local player's controller, not to shootPlayer.
                PlayerRolesMaster.Ins.localPlayer.GetComponent<PlayerGameController>().CmdAddKillCount();
                if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
                {
                    UIMgr.Ins.GetUI<UIPlayGame>().ourSidePlayers.AddKillSum();
                }
                if (UIMgr.Ins.GetUI<UIBattleRanking>() != null)
                {
                    UIBattleRanking uiBattle = UIMgr.Ins.GetUI<UIBattleRanking>();
                    uiBattle.ourSideBattleRanking.AddKillSum();
                    if (shootPlayer != null && shootPlayer.GetComponent<PlayerGameController>() != null)
                    {
                        var otherBattlePlayerData = shootPlayer.GetComponent<PlayerGameController>().battlePlayerData;
                        uiBattle.ourSideBattleRanking.UpdateBattleRankingItemInfo(otherBattlePlayerData);
                    }
                    uiBattle.enemyBattleRanking.UpdateBattleRankingItemInfo(playerGameController.battlePlayerData);
                }
            }
        }
    }

    /// <summary>
    /// Runs when this component is removed 1 s after impact, or when the GameObject is destroyed at
    /// the end of its lifetime.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("DelaySetTrigger");
        CancelInvoke("RealTimeUpdateMissileTarget");
        // List cleanup happens only when the local player is a warjet and the shooter is still
        // known.
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer == null)
        {
            return;
        }
        if (localPlayer.GetComponent<WarjetController>() == null)
        {
            return;
        }
        if (shootPlayer == null)
        {
            return;
        }
        var warjetCtrl = localPlayer.GetComponent<WarjetController>();
        // A projectile fired by the local player leaves that player's list, and one fired by an AI
        // leaves the AI's list.
        if(warjetWeaponType == WarjetWeaponType.Bullet)
        {
            if (shootPlayer == localPlayer)
            {
                if (warjetCtrl.bulletsList.Contains(this.gameObject))
                {
                    warjetCtrl.bulletsList.Remove(this.gameObject);
                }
            }
            else if (shootPlayer.GetComponent<EnemyCtrl>() != null)
            {
                var ctrl = shootPlayer.GetComponent<EnemyCtrl>();
                if (ctrl.bulletsList.Contains(this.gameObject))
                {
                    ctrl.bulletsList.Remove(this.gameObject);
                }
            }
        }
        if (warjetWeaponType == WarjetWeaponType.Missile)
        {
            if (shootPlayer == localPlayer)
            {
                if (warjetCtrl.missilesList.Contains(this.gameObject))
                {
                    warjetCtrl.missilesList.Remove(this.gameObject);
                }
            }
            else if (shootPlayer.GetComponent<EnemyCtrl>() != null)
            {
                var ctrl = shootPlayer.GetComponent<EnemyCtrl>();
                if (ctrl.missilesList.Contains(this.gameObject))
                {
                    ctrl.missilesList.Remove(this.gameObject);
                }
            }
        }
    }
    #region SyncVar 属性（Mirror weaver 生成的形式：改值时标记脏位）
    /// <summary>
    /// Each setter raises its field's own dirty bit, from 0x1 for isStartMove up to 0x40 for
    /// startEulerAngles.
    /// </summary>
    public bool NetworkisStartMove { get { return isStartMove; } set { GeneratedSyncVarSetter(value, ref isStartMove, 0x1UL, null); } }
    public string NetworkcampName { get { return campName; } set { GeneratedSyncVarSetter(value, ref campName, 0x2UL, null); } }
    public Transform NetworkshootPlayer { get { return shootPlayer; } set { GeneratedSyncVarSetter(value, ref shootPlayer, 0x4UL, null); } }
    public Transform NetworkmissileLockedPlayer { get { return missileLockedPlayer; } set { GeneratedSyncVarSetter(value, ref missileLockedPlayer, 0x8UL, null); } }
    public Transform NetworkbulletLockedPlayer { get { return bulletLockedPlayer; } set { GeneratedSyncVarSetter(value, ref bulletLockedPlayer, 0x10UL, null); } }
    public Transform Networktarget { get { return target; } set { GeneratedSyncVarSetter(value, ref target, 0x20UL, null); } }
    public Vector3 NetworkstartEulerAngles { get { return startEulerAngles; } set { GeneratedSyncVarSetter(value, ref startEulerAngles, 0x40UL, null); } }

    public override bool Weaved()
    {
        return true;
    }

    /// <summary>
    /// The writer's field order must match the reader in DeserializeSyncVars exactly.
    /// </summary>
    public override void SerializeSyncVars(NetworkWriter writer, bool forceAll)
    {
        base.SerializeSyncVars(writer, forceAll);
        // A full write sends every field with no mask, for example for a new observer.
        if (forceAll)
        {
            writer.WriteBool(isStartMove);
            writer.WriteString(campName);
            writer.WriteTransform(shootPlayer);
            writer.WriteTransform(missileLockedPlayer);
            writer.WriteTransform(bulletLockedPlayer);
            writer.WriteTransform(target);
            writer.WriteVector3(startEulerAngles);
            return;
        }
        // A delta write sends the mask and then only the flagged fields: mask 0x24 (0x20 | 0x04)
        // writes shootPlayer and then target.
        writer.WriteVarULong(syncVarDirtyBits);
        if ((syncVarDirtyBits & 0x1UL) != 0L) { writer.WriteBool(isStartMove); }
        if ((syncVarDirtyBits & 0x2UL) != 0L) { writer.WriteString(campName); }
        if ((syncVarDirtyBits & 0x4UL) != 0L) { writer.WriteTransform(shootPlayer); }
        if ((syncVarDirtyBits & 0x8UL) != 0L) { writer.WriteTransform(missileLockedPlayer); }
        if ((syncVarDirtyBits & 0x10UL) != 0L) { writer.WriteTransform(bulletLockedPlayer); }
        if ((syncVarDirtyBits & 0x20UL) != 0L) { writer.WriteTransform(target); }
        if ((syncVarDirtyBits & 0x40UL) != 0L) { writer.WriteVector3(startEulerAngles); }
    }

    /// <summary>
    /// Reads the same layout as SerializeSyncVars: all fields when initialState is true, otherwise
    /// a mask followed by the flagged fields.
    /// </summary>
    public override void DeserializeSyncVars(NetworkReader reader, bool initialState)
    {
        base.DeserializeSyncVars(reader, initialState);
        if (initialState)
        {
            GeneratedSyncVarDeserialize(ref isStartMove, null, reader.ReadBool());
            GeneratedSyncVarDeserialize(ref campName, null, reader.ReadString());
            GeneratedSyncVarDeserialize(ref shootPlayer, null, reader.ReadTransform());
            GeneratedSyncVarDeserialize(ref missileLockedPlayer, null, reader.ReadTransform());
            GeneratedSyncVarDeserialize(ref bulletLockedPlayer, null, reader.ReadTransform());
            GeneratedSyncVarDeserialize(ref target, null, reader.ReadTransform());
            GeneratedSyncVarDeserialize(ref startEulerAngles, null, reader.ReadVector3());
            return;
        }
        // The mask comes first, and every field whose bit is set is read in ascending bit order.
        ulong dirty = reader.ReadVarULong();
        if ((dirty & 0x1UL) != 0L) { GeneratedSyncVarDeserialize(ref isStartMove, null, reader.ReadBool()); }
        if ((dirty & 0x2UL) != 0L) { GeneratedSyncVarDeserialize(ref campName, null, reader.ReadString()); }
        if ((dirty & 0x4UL) != 0L) { GeneratedSyncVarDeserialize(ref shootPlayer, null, reader.ReadTransform()); }
        if ((dirty & 0x8UL) != 0L) { GeneratedSyncVarDeserialize(ref missileLockedPlayer, null, reader.ReadTransform()); }
        if ((dirty & 0x10UL) != 0L) { GeneratedSyncVarDeserialize(ref bulletLockedPlayer, null, reader.ReadTransform()); }
        if ((dirty & 0x20UL) != 0L) { GeneratedSyncVarDeserialize(ref target, null, reader.ReadTransform()); }
        if ((dirty & 0x40UL) != 0L) { GeneratedSyncVarDeserialize(ref startEulerAngles, null, reader.ReadVector3()); }
    }
    #endregion
}
