using CesiumForUnity;
using MS;
using System.Collections;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using Mirror;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif 

public class WarjetController : NetworkBehaviour
{
    /// <summary>
    /// 射击子弹时间间隔
    /// </summary>
    public float maxShootBulletTimeInterval = 0.2f;
    private float currShootBulletTimeInterval;
    /// <summary>
    /// 发射导弹冷却时间
    /// </summary>
    public float maxMissileCoolingTime = 2;
    private float currMissileCoolingTime;
    /// <summary>
    /// 发射火焰弹冷却时间
    /// </summary>
    public float maxHotFlameBombCoolingTime = 3f;
    private float currHotFlameBombCoolingTime;
    /// <summary>
    /// 发射火焰弹发射炸弹时间间隔
    /// </summary>
    private float shootHotFlameBombTimeInterval = 0.5f;
    /// <summary>
    /// 火焰弹最长发射时间
    /// </summary>
    private float maxShootHotFlameBombTime = 2f;
    private float currShootHotFlameBombTime;
    /// <summary>
    /// 射击点
    /// </summary>
    public Transform shootPoint;
    /// <summary>
    /// 火焰弹发射点
    /// </summary>
    public Transform hotFlameBombPoint;
    /// <summary>
    /// 是否可以发射导弹
    /// </summary>
    private bool isCanShootMissile;
    /// <summary>
    /// 是否可以发射火焰弹
    /// </summary>
    private bool isCanShootHotFlameBomb;
    /// <summary>
    /// 射击声音
    /// </summary>
    private AudioSource audioSourShootBullet;
    /// <summary>
    /// 射击导弹声音
    /// </summary>
    private AudioSource audioSourShootMissile;
    /// <summary>
    /// 尾焰特效集合
    /// </summary>
    public List<GameObject> flameEffectObjsList = new List<GameObject>();
    public GameObject bulletPrefab;
    public GameObject bulletMuzzleFlarePrefab;
    public GameObject missilePrefab;
    public GameObject hotFlameBombPrefab;
    [SyncVar] public Transform missileLockedPlayer;
    [SyncVar] public Transform bulletLockedPlayer;
    /// <summary>
    /// 距离视角中心点
    /// </summary>
    public float maxCrossHairDistance = 175;
    private int maxBulletsCount = 30;
    private int maxMissilesCount = 10;
    private int maxHotFlameBombCount = 50;
    /// <summary>
    /// 子弹集合
    /// </summary>
    public List<GameObject> bulletsList = new List<GameObject>();
    /// <summary>
    /// 导弹集合
    /// </summary>
    public List<GameObject> missilesList = new List<GameObject>();
    /// <summary>
    /// 火焰弹集合
    /// </summary>
    public List<GameObject> hotFlameBombList = new List<GameObject>();
    /// <summary>
    /// 自己被锁定的导弹集合
    /// </summary>
    public List<MissileCtrl> lockPlayerMissilesList = new List<MissileCtrl>();
    /// <summary>
    /// 是否锁定(自己被锁定)
    /// </summary>
    public bool isLocked;
    /// <summary>
    /// 播放警报声音间隔
    /// </summary>
    private float playWarningVoiceTimeInterval = 2.5f;
    /// <summary>
    /// 是否视角跟随武器(射击或发射导弹状态)
    /// </summary>
    [SyncVar] public bool isCamFollowWeapon;
    /// <summary>
    /// 警报声音播放次数
    /// </summary>
    private int playWarningVoiceTimes;
    /// <summary>
    /// 关闭警报声音音效次数
    /// </summary>
    private int stopWarningVoiceTimes;
    private void Awake()
    {
        currShootBulletTimeInterval = maxShootBulletTimeInterval;
        currMissileCoolingTime = maxMissileCoolingTime;
        currHotFlameBombCoolingTime = maxHotFlameBombCoolingTime;
        isCanShootMissile = true;
        isCanShootHotFlameBomb = true;
    }
	public override void OnStartLocalPlayer()
	{
		base.OnStartLocalPlayer();
        var camFollowWeapon = Camera.main.gameObject.GetComponent<CamFollowWeapon>();
        if (camFollowWeapon == null)
        {
            camFollowWeapon = Camera.main.gameObject.AddComponent<CamFollowWeapon>();
        }
        camFollowWeapon.currDis = 13;
        camFollowWeapon.height = 2;
        camFollowWeapon.moveAcceleration = 200;
        camFollowWeapon.rotateAcceleration = 200;
        camFollowWeapon.offsetPos = Vector3.up * 3.5f;
	}
    /// <summary>
    /// 重置射击点
    /// </summary>
    /// <param name="shootPoint"></param>
    public void ResetShootPoint(Transform shootPoint)
    {
        this.shootPoint = shootPoint;
        this.audioSourShootBullet = shootPoint.GetComponents<AudioSource>()[0];
        this.audioSourShootMissile = shootPoint.GetComponents<AudioSource>()[1];
    }
    /// <summary>
    /// 重置火焰弹发射点
    /// </summary>
    /// <param name="hotFlameBombPoint"></param>
    public void ResetHotFlameBombPoint(Transform hotFlameBombPoint)
    {
        this.hotFlameBombPoint = hotFlameBombPoint;
    }
    [Command]
    public void CmdSetMissileLockedPlayer(Transform lockedPlayer)
    {
        missileLockedPlayer = lockedPlayer;
    }
    public void SetMissileLockedPlayer(Transform lockedPlayer)
    {
        missileLockedPlayer = lockedPlayer;
    }
    private void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer == null)
        {
            return;
        }
        if (Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space))
        {
            if (BattleMgr.Ins.isStartBattle)
            {
                currShootBulletTimeInterval += Time.deltaTime;
                if (currShootBulletTimeInterval >= maxShootBulletTimeInterval)
                {
                    if (localPlayer.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
                    {
                        CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                        var rayStartPoint = Camera.main.transform.position + Camera.main.transform.forward * (camFollowPlayer.currDis + 15);
                        var direction = Camera.main.transform.forward * 10000;
                        Ray ray = new Ray(rayStartPoint, direction);
                        RaycastHit hit;
                        LayerMask layerMask = 1 << 8;
                        var gameBattleType = BattleMgr.Ins.gameBattleType;
                        if (Physics.Raycast(ray, out hit, 10000, layerMask))
                        {
                            switch (gameBattleType)
                            {
                                case GameBattleType.Online:
                                    PlayerGameController currPlayerGameCtrl = localPlayer.GetComponent<PlayerGameController>();
                                    if (hit.collider.GetComponent<PlayerGameController>() != null)
                                    {
                                        PlayerGameController playerGameCtrl = hit.collider.GetComponent<PlayerGameController>();
                                        if (!string.IsNullOrEmpty(playerGameCtrl.campName))
                                        {
                                            if (!playerGameCtrl.campName.Equals(currPlayerGameCtrl.campName))
                                            {
                                                CmdSetBulletLockedPlayer(hit.transform);
                                            }
                                        }
                                    }
                                    break;
                                case GameBattleType.Offline:
                                    if (hit.collider.tag == "Enemy")
                                    {
                                        var currBulletLockedPlayer = hit.collider.transform;
                                        if (currBulletLockedPlayer.transform.parent.parent.GetComponent<EnemyCtrl>() != null)
                                        {
                                            var tempCurrBulletLockedPlayer = currBulletLockedPlayer.transform.parent.parent.transform;
                                            SetBulletLockedPlayer(tempCurrBulletLockedPlayer.transform);
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            CmdSetBulletLockedPlayer(null);
                            SetBulletLockedPlayer(null);
                        }
                        CmdShootBullet();
                    }
                    currShootBulletTimeInterval = 0;
                }
            }
        }
        if (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Space))
        {
            currShootBulletTimeInterval = maxShootBulletTimeInterval;
            CmdStopShootBulletAudio();
        }
        currMissileCoolingTime += Time.deltaTime;
        if (currMissileCoolingTime >= maxMissileCoolingTime)
        {
            isCanShootMissile = true;
        }
        if (Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.M))
        {
            if (BattleMgr.Ins.isStartBattle)
            {
                if (isCanShootMissile)
                {
                    if (localPlayer.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
                    {
                        CmdShootMissile();
                    }
                    currMissileCoolingTime = 0;
                    isCanShootMissile = false;
                }
            }
        }
        currHotFlameBombCoolingTime += Time.deltaTime;
        if (currHotFlameBombCoolingTime >= maxHotFlameBombCoolingTime)
        {
            isCanShootHotFlameBomb = true;
        }
        if (Input.GetKeyDown(KeyCode.N) && isCanShootHotFlameBomb)
        {
            if (localPlayer.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
            {
                CmdShootHotFlameBomb();
            }
            currHotFlameBombCoolingTime = 0;
            isCanShootHotFlameBomb = false;
        }
        if (BattleMgr.Ins != null && BattleMgr.Ins.isStartBattle)
        {
            switch (BattleMgr.Ins.gameBattleType)
            {
                case GameBattleType.Online:
                    if (BattleMgr.Ins.enemyPlayersList.Count > 0)
                    {
                        var currEnemyPlayersList = BattleMgr.Ins.enemyPlayersList;
                        for (int i = 0; i < currEnemyPlayersList.Count; i++)
                        {
                            if (currEnemyPlayersList[i] != null)
                            {
                                if (IsInFront(currEnemyPlayersList[i].transform))
                                {
                                    var pos = currEnemyPlayersList[i].transform.position;
                                    var centerPos = new Vector2(Screen.width / 2, Screen.height / 2);
                                    if (Vector2.Distance(Camera.main.WorldToScreenPoint(pos), centerPos) <= maxCrossHairDistance)
                                    {
                                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                                        {
                                            UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(true);
                                        }
                                        CmdSetMissileLockedPlayer(currEnemyPlayersList[i].transform);
                                        if (string.IsNullOrEmpty(currEnemyPlayersList[i].GetComponent<PlayerGameController>().campName))
                                        {
                                            CmdJudgeWhetherLocked(currEnemyPlayersList[i], false);
                                        }
                                        else
                                        {
                                            if (currEnemyPlayersList[i].GetComponent<PlayerGameController>().isDeath)
                                            {
                                                CmdJudgeWhetherLocked(currEnemyPlayersList[i], false);
                                            }
                                            else
                                            {
                                                CmdJudgeWhetherLocked(currEnemyPlayersList[i], true);
                                            }
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                                        {
                                            UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(false);
                                        }
                                        CmdSetMissileLockedPlayer(null);
                                        CmdJudgeWhetherLocked(currEnemyPlayersList[i], false);
                                    }
                                }
                            }
                            else
                            {
                                BattleMgr.Ins.enemyPlayersList.Remove(currEnemyPlayersList[i]);
                            }
                        }
                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                        {
                            UIMgr.Ins.GetUI<UIWarjetController>().ShowOrHideLockedHint(isLocked);
                        }
                    }
                    else
                    {
                        CmdSetMissileLockedPlayer(null);
                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                        {
                            UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(false);
                        }
                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                        {
                            UIMgr.Ins.GetUI<UIWarjetController>().ShowOrHideLockedHint(false);
                        }
                    }
                    break;
                case GameBattleType.Offline:
                    if (BattleMgr.Ins.offlineBattleAliveEnemysDict.Count > 0)
                    {
                        var currOfflineBattleAliveEnemysDict = BattleMgr.Ins.offlineBattleAliveEnemysDict;
                        List<GameObject> tempCenterPosList = new List<GameObject>();
                        List<GameObject> enemyLockPlayerList= new List<GameObject>();
                        foreach (var item in currOfflineBattleAliveEnemysDict)
                        {
                            var enemyTran = item.Value;
                            if (IsInFront(enemyTran.transform))
                            {
                                var pos = enemyTran.transform.position;
                                var centerPos = new Vector2(Screen.width / 2, Screen.height / 2);
                                if (Vector2.Distance(Camera.main.WorldToScreenPoint(pos), centerPos) <= maxCrossHairDistance)
                                {
                                    if (!tempCenterPosList.Contains(enemyTran))
                                    {
                                        tempCenterPosList.Add(enemyTran);
                                    }
                                }
                                else
                                {
                                    if (tempCenterPosList.Contains(enemyTran))
                                    {
                                        tempCenterPosList.Remove(enemyTran);
                                    }
                                }
                            }
                            if (enemyTran.GetComponent<EnemyCtrl>().lockPlayer != null)
                            {
                                if (!enemyLockPlayerList.Contains(enemyTran))
                                {
                                    enemyLockPlayerList.Add(enemyTran);
                                }
                            }
                        }
                        if (tempCenterPosList.Count > 0)
                        {
                            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                            {
                                UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(true);
                            }
                            SetMissileLockedPlayer(tempCenterPosList[tempCenterPosList.Count - 1].transform);
                        }
                        else
                        {
                            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                            {
                                UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(false);
                            }
                            SetMissileLockedPlayer(null);
                        }
                        if (enemyLockPlayerList.Count > 0)
                        {
                            isLocked = true;
                        }
                        else
                        {
                            isLocked = false;
                        }
                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                        {
                            UIMgr.Ins.GetUI<UIWarjetController>().ShowOrHideLockedHint(isLocked);
                        }
                    }
                    else
                    {
                        if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
                        {
                            UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(false);
                            UIMgr.Ins.GetUI<UIWarjetController>().ShowOrHideLockedHint(false);
                        }
                        SetMissileLockedPlayer(null);
                        lockPlayerMissilesList.Clear();
                    }
                    break;
            }
        }
        else
        {
            playWarningVoiceTimes = 0;
            stopWarningVoiceTimes = 0;
            CmdSetMissileLockedPlayer(null);
            SetMissileLockedPlayer(null);
            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().PlayCrossHairUIAnim(false);
            }
            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                UIMgr.Ins.GetUI<UIWarjetController>().ShowOrHideLockedHint(false);
            }
        }
    }
    [Command]
    private void CmdUpdateWeaponLon_Lat()
    {
        RpcUpdateWeaponLon_Lat();
    }
    [ClientRpc]
    private void RpcUpdateWeaponLon_Lat()
    {
        if (bulletsList.Count > 0)
        {
            for (int i = 0; i < bulletsList.Count; i++)
            {
                GameObject globeAnchorObj = null;
                if (bulletsList[i].GetComponent<SyncLonLat>().followTarget == null)
                {
                    globeAnchorObj = new GameObject("SyncLonLatPoint");
                    globeAnchorObj.transform.position = transform.position;
                    globeAnchorObj.transform.eulerAngles = transform.eulerAngles;
                    globeAnchorObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                    globeAnchorObj.AddComponent<CesiumGlobeAnchor>();
                    bulletsList[i].GetComponent<SyncLonLat>().followTarget = globeAnchorObj;
                    return;
                }
                else
                {
                    globeAnchorObj = bulletsList[i].GetComponent<SyncLonLat>().followTarget;
                    var currLongitude = globeAnchorObj.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.x;
                    var currLatitude = globeAnchorObj.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.y;
                }
            }
        }
    }
    /// <summary>
    /// 获取击中目标的网络标识
    /// </summary>
    /// <param name="isLocked"></param>
    [Command]
    private void CmdJudgeWhetherLocked(GameObject target, bool isLocked)
    {
        if (target == null)
            return;
        NetworkIdentity opponentIdentity = target.GetComponent<NetworkIdentity>();
        opponentIdentity.GetComponent<WarjetController>().TargetJudgeWhetherLocked(opponentIdentity, isLocked);
    }
    /// <summary>
    /// 被击中目标判断是否被锁定
    /// </summary>
    /// <param name="opponentIdentity"></param>
    /// <param name="isLocked"></param>
    [TargetRpc]
    public void TargetJudgeWhetherLocked(NetworkIdentity opponentIdentity, bool isLocked)
    {
        opponentIdentity.GetComponent<WarjetController>().isLocked = isLocked;
    }
    /// <summary>
    /// 判断物体是否在玩家正前方
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool IsInFront(Transform target)
    {
        Vector3 dir = (target.position - Camera.main.transform.position).normalized;
        if (Vector3.Dot(Camera.main.transform.forward, dir) > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 显示或者关闭战机界面
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideWarjetUI(bool isShow)
    {
        if (isShow)
        {
            UIMgr.Ins.Open2DUI(UIType.UIWarjetController);
        }
        else
        {
            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIWarjetController);
            }
        }
    }
    /// <summary>
    /// 显示或关闭飞机尾部特效
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideFlameEffectObjs(bool isShow)
    {
        if (flameEffectObjsList.Count == 0)
        {
            return;
        }
        if (isShow)
        {
            for (int i = 0; i < flameEffectObjsList.Count; i++)
            {
                if (!flameEffectObjsList[i].activeSelf)
                {
                    flameEffectObjsList[i].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < flameEffectObjsList.Count; i++)
            {
                if (flameEffectObjsList[i].activeSelf)
                {
                    flameEffectObjsList[i].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 射击命中目标获取位置
    /// </summary>
    /// <param name="bulletLockedPlayer"></param>
    [Command]
    public void CmdSetBulletLockedPlayer(Transform bulletLockedPlayer)
    {
        this.bulletLockedPlayer = bulletLockedPlayer;
    }
    public void SetBulletLockedPlayer(Transform bulletLockedPlayer)
    {
        this.bulletLockedPlayer = bulletLockedPlayer;
    }
    [ClientRpc]
    public void RpcCreateBulletMuzzleFlare()
    {
        if (isCamFollowWeapon)
        {
            return;
        }
        if (shootPoint == null)
        {
            return;
        }
        if (!Camera.main.GetComponent<CamFollowPlayer>().isAutoFollowPlayer)
        {
            return;
        }
        if (GetComponent<PlayerGameController>().playerHp <= 0)
        {
            return;
        }
        GameObject bulletMuzzleFlare=GameObject.Instantiate(bulletMuzzleFlarePrefab);
        bulletMuzzleFlare.transform.parent = shootPoint.transform;
        bulletMuzzleFlare.transform.localPosition = Vector3.zero;
        bulletMuzzleFlare.transform.localEulerAngles = Vector3.zero;
        bulletMuzzleFlare.transform.localScale = Vector3.one*5f;
    }
    /// <summary>
    /// 设置视角是否跟随武器
    /// </summary>
    /// <param name="isCamFollowWeapon"></param>
    [Command]
    public void CmdSetCamFollowWeaponBool(bool isCamFollowWeapon)
    {
        this.isCamFollowWeapon = isCamFollowWeapon;
    }
    [Command]
    public void CmdShootBullet()
    {
        RpcCreateBulletMuzzleFlare();
        RpcShootBullet();
    }
    /// <summary>
    /// 开火射击声音
    /// </summary>
    [ClientRpc]
    public void RpcPlayShootBulletAudio()
    {
        if (audioSourShootBullet == null)
        {
            return;
        }
        AudioMgr.Ins.PlayShootAudio(audioSourShootBullet, "ShootBullet");
    }
    [Command]
    public void CmdStopShootBulletAudio()
    {
        if (audioSourShootBullet == null)
        {
            return;
        }
        RpcStopShootBulletAudio();
    }
    [ClientRpc]
    public void RpcStopShootBulletAudio()
    {
        AudioMgr.Ins.StopShootAudio(audioSourShootBullet);
    }
    [ClientRpc]
    public void RpcShootBullet()
    {
        if (isCamFollowWeapon)
        {
            return;
        }
        if (shootPoint == null)
        {
            return;
        }
        if (!Camera.main.GetComponent<CamFollowPlayer>().isAutoFollowPlayer)
        {
            return;
        }
        if (GetComponent<PlayerGameController>().playerHp <= 0)
        {
            return;
        }
        GameObject bulletObj = GameObject.Instantiate(bulletPrefab, shootPoint.position, shootPoint.rotation);
        if (isLocalPlayer)
        {
            bulletObj.GetComponent<AudioSource>().Play();
        }
        bulletObj.transform.parent = BattleMgr.Ins.bulletsContainer;
        bulletObj.transform.localScale = Vector3.one * 5f;
        var bulletCtrl = bulletObj.GetComponent<BulletCtrl>();
        bulletCtrl.shootPlayer = transform;
        if (bulletLockedPlayer != null)
        {
            bulletCtrl.bulletLockedPlayer = bulletLockedPlayer;
        }
        bulletCtrl.campName = GetComponent<PlayerGameController>().campName;
        bulletCtrl.InitWarjetWeapon();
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
    /// 播放警报声音
    /// </summary>
    public void PlayWarningVoice()
    {
        StopCoroutine("IEPlayWarningVoice");
        StartCoroutine("IEPlayWarningVoice");
    }
    IEnumerator IEPlayWarningVoice()
    {
        while (true)
        {
            AudioMgr.Ins.PlaySpecificAudio("Warning");
            yield return new WaitForSeconds(playWarningVoiceTimeInterval);
        }
    }
    /// <summary>
    /// 关闭警报声音
    /// </summary>
    public void StopWarningVoice()
    {
        StopCoroutine("IEPlayWarningVoice");
        AudioMgr.Ins.StopSpecificAudio();
    }
    /// <summary>
    /// 发射导弹
    /// </summary>
    [Command]
    public void CmdShootMissile()
    {
        RpcShootMissile();
    }
    [ClientRpc]
    public void RpcPlayShootMissileAudio()
    {
        AudioMgr.Ins.PlayShootAudio(audioSourShootMissile, "ShootMissile");
    }
    [ClientRpc]
    public void RpcShootMissile()
    {
        if (isCamFollowWeapon)
        {
            return;
        }
        if (shootPoint == null)
        {
            return;
        }
        if (!Camera.main.GetComponent<CamFollowPlayer>().isAutoFollowPlayer)
        {
            return;
        }
        if (GetComponent<PlayerGameController>().playerHp <= 0)
        {
            return;
        }
        GameObject bulletObj = GameObject.Instantiate(missilePrefab, shootPoint.position, shootPoint.rotation);
        bulletObj.transform.parent = BattleMgr.Ins.bulletsContainer;
        bulletObj.transform.localScale = Vector3.one * 3f;
        var missileCtrl = bulletObj.GetComponent<MissileCtrl>();
        missileCtrl.startEulerAngles = shootPoint.eulerAngles;
        missileCtrl.shootPlayer = transform;
        if (missileLockedPlayer != null)
        {
            if (missileLockedPlayer.GetComponent<EnemyCtrl>() != null)
            {
                missileLockedPlayer.GetComponent<EnemyCtrl>().DestroyAllHotFlameBombs();
            }
            missileCtrl.missileLockedPlayer = missileLockedPlayer;
            missileCtrl.target = missileLockedPlayer;
            var gameBattleType = BattleMgr.Ins.gameBattleType;
            switch (gameBattleType)
            {
                case GameBattleType.Offline:
                    var dic = BattleMgr.Ins.offlineBattleAliveEnemysDict;
                    if (dic != null)
                    {
                        if (dic.Count==1)
                        {
                            GameObject enemyObj = null;
                            foreach (var item in dic)
                            {
                                enemyObj= item.Value;
                            }
                            if (enemyObj!=null)
                            {
                                var enemyCtrl = enemyObj.GetComponent<EnemyCtrl>();
                                var hp = enemyCtrl.enemyData.hp;
                                var missileDamage = missileCtrl.damage;
                                if (missileDamage>=hp&&hp>0)
                                {
                                    missileCtrl.isCamFollowWeapon = true;
                                    CmdSetCamFollowWeaponBool(true);
                                    Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
                                    var camFollowWeapon = Camera.main.GetComponent<CamFollowWeapon>();
                                    camFollowWeapon.target = bulletObj.transform;
                                    camFollowWeapon.enabled = true;
                                    UIMgr.Ins.Close(UIType.UIWarjetController);
                                    enemyCtrl.DestroyAllBullets();
                                    enemyCtrl.DestroyAllMissiles();
                                }
                            }
                        }
                    }
                    break;
            }
        }
        missileCtrl.campName = GetComponent<PlayerGameController>().campName;
        missileCtrl.InitWarjetWeapon();
        if (missilesList.Count >= maxMissilesCount)
        {
            Destroy(missilesList[0]);
            missilesList.RemoveAt(0);
        }
        if (!missilesList.Contains(bulletObj))
        {
            missilesList.Add(bulletObj);
        }
    }
    /// <summary>
    /// 发射火焰弹
    /// </summary>
    [Command]
    public void CmdShootHotFlameBomb()
    {
        RpcShootHotFlameBomb();
    }
    [ClientRpc]
    public void RpcShootHotFlameBomb()
    {
        if (isCamFollowWeapon)
        {
            return;
        }
        if (hotFlameBombPoint == null)
        {
            return;
        }
        if (GetComponent<PlayerGameController>().playerHp <= 0)
        {
            return;
        }
        currShootHotFlameBombTime = 0;
        currHotFlameBombCoolingTime = 0;
        isCanShootHotFlameBomb = false;
        StopCoroutine("IECreateHotFlameBomb");
        StartCoroutine("IECreateHotFlameBomb");
    }
    IEnumerator IECreateHotFlameBomb()
    {
        yield return new WaitForSeconds(0);
        while (currShootHotFlameBombTime <= maxShootHotFlameBombTime)
        {
            for (int i = 0; i < hotFlameBombPoint.childCount; i++)
            {
                var tempHotFlameBombPoint = hotFlameBombPoint.GetChild(i);
                GameObject bulletObj = GameObject.Instantiate(hotFlameBombPrefab, tempHotFlameBombPoint.position, tempHotFlameBombPoint.rotation);
                bulletObj.layer = 8;
                bulletObj.transform.parent = BattleMgr.Ins.bulletsContainer;
                bulletObj.transform.localScale = Vector3.one * 2f;
                var tempEulerAngles = bulletObj.transform.eulerAngles;
                float randomAngle = Random.Range(-5f, 5f);
                bulletObj.transform.eulerAngles = new Vector3(tempEulerAngles.x, tempEulerAngles.y + randomAngle, tempEulerAngles.z);
                var hotFlameBombCtrl = bulletObj.GetComponent<HotFlameBombCtrl>();
                hotFlameBombCtrl.shootPlayer = transform;
                hotFlameBombCtrl.InitHotFlameBomb();
                if (hotFlameBombList.Count >= maxHotFlameBombCount)
                {
                    Destroy(hotFlameBombList[0]);
                    hotFlameBombList.RemoveAt(0);
                }
                if (!hotFlameBombList.Contains(bulletObj))
                {
                    hotFlameBombList.Add(bulletObj);
                }
            }
            yield return new WaitForSeconds(shootHotFlameBombTimeInterval);
            currShootHotFlameBombTime += shootHotFlameBombTimeInterval;
        }
    }
    /// <summary>
    /// 一键摧毁玩家创造的所有火焰弹
    /// </summary>
    [Command]
    public void CmdDestroyAllHotFlameBombs()
    {
        RpcDestroyAllHotFlameBombs();
    }
    [ClientRpc]
    public void RpcDestroyAllHotFlameBombs()
    {
        StopCoroutine("IECreateHotFlameBomb");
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
    /// 清空玩家创造的火焰弹集合
    /// </summary>
    [Command]
    public void CmdClearAllHotFlameBombs()
    {
        RpcClearAllHotFlameBombs();
    }
    [ClientRpc]
    public void RpcClearAllHotFlameBombs()
    {
        StopCoroutine("IECreateHotFlameBomb");
        if (hotFlameBombList.Count > 0)
        {
            hotFlameBombList.Clear();
        }
    }
    /// <summary>
    /// 延迟摄像机重新跟随玩家
    /// </summary>
    public void CamDelayReFollowPlayer()
    {
        StopCoroutine("IEDelayReFollowPlayer");
        StartCoroutine("IEDelayReFollowPlayer");
    }
    IEnumerator IEDelayReFollowPlayer()
    {
        yield return new WaitForSeconds(3f);
        if (GetComponent<MirrorPlayer>().currPlayerState=="Warjet")
        {
            Camera.main.GetComponent<CamFollowWeapon>().enabled = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled= true;
            UIMgr.Ins.Open2DUI(UIType.UIWarjetController);
        }
        CmdSetCamFollowWeaponBool(false);
    }
    private void OnDestroy()
    {
        StopCoroutine("IECreateHotFlameBomb");
        StopCoroutine("IEDelayReFollowPlayer");
    }
}
