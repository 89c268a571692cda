/*
 * Enemy behaviour: it wanders along one axis at a time until the player is within detectionRadius,
 * then chases at speed 3. It attacks on a cooldown once within attackDistance. Beyond
 * maxFollowDistance it drops detection and steps toward where it first saw the player. TakeDamage
 * lowers health, spawns a DamageNumber, and at zero calls Die, which disables this component and
 * removes or deactivates the object after five seconds. The player comes from
 * ARGPController.playerRun, and LightShaderController turns a skin effect on while chasing and off
 * when the player is lost or on death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Transform player;          // 玩家的Transform

    public float detectionRadius = 5f; // 检测范围

    public float moveSpeed = 1f;      // 移动速度

    public LayerMask groundLayer;     // 地面的LayerMask

    public float attackDistance = 2f; // 攻击距离

    public float maxFollowDistance = 5f; // 最大追踪距离

    public float wanderRadius = 1f;   // 随机移动范围

    public float singleAxisMoveDuration = 3f; // 单轴移动持续时间

    /// <summary>
    /// The inspector value is replaced by 500 in OnEnable, which runs before Start, so every enable
    /// begins at 500.
    /// </summary>
    public int health = 1000;               // 怪物的血量

    public GameObject damageNumberPrefab; // 伤害数字的预制体

    /// <summary>
    /// Cleared by Attack until AttackCooldown ends, and cleared by Die with nothing setting it
    /// back.
    /// </summary>
    private bool canAttack = true; // 攻击冷却

    private float attackCooldown = 1f; // 攻击间隔

    private bool isDestroy = true; // 是否需要销毁

    /// <summary>
    /// Declared with new to hide the inherited Component.animation member; it holds the legacy
    /// Animation component fetched in Start.
    /// </summary>
    private new Animation animation; // 动画组件

    private bool isPlayerDetected = false; // 是否检测到玩家

    private Vector3 randomTarget;     // 随机目标位置

    private Vector3 moveDirection;    // 移动方向

    private float singleAxisMoveTimer;      // 单轴移动计时器

    /// <summary>
    /// Set only at the moment of detection; it is not updated during the chase.
    /// </summary>
    private Vector3 lastDetectedPlayerPosition = new Vector3();

    private float attackTimer = 0f;

    private LightShaderController lightShader;//打击闪屏效果

    private float initMoveSpeed;//记录初始速度

    void Start()
    {
        // The starting speed is stored so it can be restored after detection raises moveSpeed to
        // 3.
        initMoveSpeed = moveSpeed;
        animation = GetComponent<Animation>();
        lightShader = GetComponent<LightShaderController>();
        randomTarget = GetRandomTarget(); // 设置初始的随机目标位置
        moveDirection = GetRandomMoveDirection(); // 设置初始的移动方向
   
        player = ARGPController.playerRun;//玩家
    }
    void OnEnable()
    {
  
        if (player == null)
        {
            player = ARGPController.playerRun;//玩家
        }
        health = 500;
        GetComponent<Enemy>().enabled = true;
    }

    /// <summary>
    /// 敌人受伤
    /// </summary>
    /// <param name="damage"></param>
    public void TakeDamage(int damage)
    {
        // The guard ignores hits after death, so Die runs once. Example: 500 health takes 300 and
        // leaves 200; another 300 leaves -100, and Die is called.
        if(health > 0)
        {

            health -= damage;
            Debugger.Log("显示伤害数字:"+damage);
            // 在受到伤害时调用显示伤害数字的方法
            ShowDamageNumber(damage);
            if (health <= 0)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// 敌人死亡
    /// </summary>
    void Die()
    {
        Debugger.Log("已经死亡");
        // 在这里添加怪物死亡的逻辑
        canAttack = false;
        lightShader.closeSkinShader();
        // Disabling the component stops Update, but coroutines keep running on a disabled
        // MonoBehaviour, so FadeOutCoroutine still finishes.
        GetComponent<Enemy>().enabled = false;
        animation.Play("death");
        // 开启协程，在5秒后关闭GameObject
        StartCoroutine(FadeOutCoroutine());
    }

    // 协程，在5秒后关闭GameObject
    private IEnumerator FadeOutCoroutine()
    {
        yield return new WaitForSeconds(5f);
        if (isDestroy)
        {
          
            Destroy(this.gameObject);
        }
        else
        {
            // The enabled flag is set back here so Update runs and OnEnable resets health once the
            // object is activated again.
            this.gameObject.SetActive(false);
            GetComponent<Enemy>().enabled = true;
        }
    }
    /// <summary>
    /// 显示伤害数值
    /// </summary>
    /// <param name="damage"></param>
    private void ShowDamageNumber(int damage)
    {
        // The label spawns 0.2 units above the pivot with identity rotation; DamageNumber turns
        // itself toward the camera.
        Vector3 spawnPosition = transform.position + new Vector3(0, 0.2f, 0);

        // 在敌人上方实例化伤害数字的预制体
        GameObject damageNumber = Instantiate(damageNumberPrefab, spawnPosition, Quaternion.identity);

        // 获取伤害数字组件
        DamageNumber damageNumberScript = damageNumber.GetComponent<DamageNumber>();

        // 设置伤害数字的值
        damageNumberScript.SetDamage(damage);
    }

    /// <summary>
    /// 检测指定动画是否正在播放
    /// </summary>
    /// <param name="animationName"></param>
    /// <returns></returns>
    bool IsAnimationPlaying(string animationName)
    {
        return animation.IsPlaying(animationName);
    }
    // Update 方法中添加跟随玩家的逻辑

    void Update()
    {
        // Without a player, nothing moves and the terrain clamp is skipped.
        if (player == null) return;
        if (!isPlayerDetected)
        {
            // 检测到玩家后进行处理
            if (Vector3.Distance(transform.position, player.position) <= detectionRadius)
            {
                isPlayerDetected = true; // 检测到玩家
                lastDetectedPlayerPosition = player.position;
                Debugger.Log("Player detected!");
                // The chase speed is fixed at 3 and is returned to initMoveSpeed in every frame
                // without detection.
                moveSpeed = 3f;
            }
            else
            {
                moveSpeed = initMoveSpeed;
                MoveRandomly(); // 未检测到玩家时进行随机/单轴移动
            }

        }
        else
        {
            float distanceToPlayer = Vector3.Distance(transform.position, player.position);
            lightShader.singleSkinShader();
            // With the defaults, the chase runs while distance is above 2 and at most 5. At 2 or
            // less the enemy attacks, and above 5 the player is lost.
            if (distanceToPlayer <= maxFollowDistance)
            {
                if (distanceToPlayer > attackDistance)
                {
                    Vector3 moveDirection = (player.position - transform.position).normalized;
                    transform.Translate(moveDirection * moveSpeed * Time.deltaTime, Space.World);

                    // 播放奔跑动画
                    if (!IsAnimationPlaying("run"))
                    {
                        animation.Play("run");
                    }
                    // 旋转怪物以朝向移动方向
                    RotateTowardsMovementDirection(moveDirection);
                }
                else
                {
                    // 在达到攻击距离时按攻击间隔进行攻击
                    attackTimer += Time.deltaTime;
                    // Both gates are needed: attackTimer counts only while in range, and canAttack
                    // is reset one second later by AttackCooldown.
                    if (canAttack && attackTimer >= attackCooldown)
                    {
                        Attack();
                        attackTimer = 0;
                    }
                }
            }
            else
            {
                isPlayerDetected = false; // 丢失玩家
                lightShader.closeSkinShader();
                // 播放行走动画
                if (!IsAnimationPlaying("walk"))
                {
                    animation.Play("walk");
                }
                Debugger.Log("Player out of range, stopping follow.");
                // 移动到上次检测到玩家的位置
                MoveToLastDetectedPlayerPosition();
            }
        }
        RestrictToTerrain();
    }

    /// <summary>
    /// 随机移动处理
    /// </summary>
    void MoveRandomly()
    {
        // 在每个单轴移动的时间段内随机移动
        if (singleAxisMoveTimer <= 0f)
        {
            randomTarget = GetRandomTarget(); // 设置新的随机目标位置
            moveDirection = GetRandomMoveDirection(); // 设置新的移动方向
            // A new random axis and speed factor is chosen every singleAxisMoveDuration seconds, 3
            // by default.
            singleAxisMoveTimer = singleAxisMoveDuration; // 重置单轴移动计时器
        }
        else
        {
            singleAxisMoveTimer -= Time.deltaTime;
        }

        // 朝向随机目标位置的方向
        Vector3 moveDirectionNormalized = randomTarget - transform.position;
        moveDirectionNormalized.y = 0f; // 禁止上下移动
        moveDirectionNormalized = moveDirectionNormalized.normalized;
        // moveDirection lies on one axis with a length from 0 to 1, so it also scales speed. For
        // example, a factor of 0.25 moves the enemy at a quarter of moveSpeed.
        Vector3 movement = moveDirection * moveSpeed * Time.deltaTime;

        // 移动怪物
        transform.Translate(movement, Space.World);

        // 播放行走动画
        if (!IsAnimationPlaying("walk"))
        {
            animation.Play("walk");
        }
        // 旋转怪物
        Quaternion targetRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
        // A Slerp factor of deltaTime times 10 closes about a sixth of the remaining angle per
        // frame at 60 fps, easing toward the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
    }

    /// <summary>
    /// 移动到最后检测到玩家的位置
    /// </summary>
    void MoveToLastDetectedPlayerPosition()
    {
        // 移动到上次检测到玩家的位置
        Vector3 moveDirection = (lastDetectedPlayerPosition - transform.position).normalized;
        transform.Translate(moveDirection * moveSpeed * Time.deltaTime, Space.World);

        // 播放行走动画
        if (!IsAnimationPlaying("walk"))
        {
            animation.Play("walk");
        }
        // 旋转怪物以朝向移动方向
        RotateTowardsMovementDirection(moveDirection);
    }

    /// <summary>
    ///  随机位置
    /// </summary>
    /// <returns></returns>
    Vector3 GetRandomTarget()
    {
        // 在一定范围内随机生成目标位置
        Vector2 randomCircle = Random.insideUnitCircle * wanderRadius;
        Vector3 randomTarget = transform.position + new Vector3(randomCircle.x, 0f, randomCircle.y);

        // 检测目标位置下方的地面高度
        randomTarget.y = GetGroundHeight(randomTarget);

        return randomTarget;
    }

    /// <summary>
    /// 获取一个随机移动方向
    /// </summary>
    /// <returns></returns>
    Vector3 GetRandomMoveDirection()
    {
        // 随机生成单轴移动方向
        bool moveAlongX = Random.value < 0.5f;

        // 随机选择移动方向
        float randomDirection = Random.Range(-1f, 1f);

        // 移动方向为单轴，另一方向保持为0
        if (moveAlongX)
        {
            return new Vector3(randomDirection, 0f, 0f);
        }
        else
        {
            return new Vector3(0f, 0f, randomDirection);
        }
    }

    /// <summary>
    /// 检测目标位置下方的地面高度
    /// </summary>
    /// <returns></returns>
    float GetGroundHeight(Vector3 position)
    {
        RaycastHit hit;

        // The ray only hits colliders in groundLayer and extends without limit; if nothing is hit,
        // the height falls back to 0.
        if (Physics.Raycast(position, Vector3.down, out hit, Mathf.Infinity, groundLayer))
        {
            return hit.point.y;
        }

        return 0f; // 默认返回0
    }

    void RestrictToTerrain()
    {
        // The ray starts detectionRadius above the enemy so ground above its feet is still found.
        // Example: with the enemy at y 0.9 and ground at 1.2, the ray from 5.9 hits 1.2 and the
        // enemy is lifted to 1.2.
        float terrainHeight = GetGroundHeight(transform.position + Vector3.up * detectionRadius);

        // 限制怪物不能穿越地面
        if (transform.position.y < terrainHeight)
        {
            transform.position = new Vector3(transform.position.x, terrainHeight, transform.position.z);
        }
    }

    void RotateTowardsMovementDirection(Vector3 direction)
    {
        // 旋转怪物以朝向移动方向

        Quaternion targetRotation = Quaternion.LookRotation(direction, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
    }


    void Attack()
    {
        animation.Play("getHit");
        // canAttack is cleared before the cooldown coroutine starts, so no second attack can fire
        // within attackCooldown.
        canAttack = false;
       
        StartCoroutine(AttackCooldown());
    }
    // 冷却协程
    private IEnumerator AttackCooldown()
    {
        //等待
        yield return new WaitForSeconds(attackCooldown);

        canAttack = true;
    }
}
