/*
 * Settles a spawned object on ground. After a short wait it casts a ray straight down each physics
 * step, and once the ray has kept hitting long enough it snaps to the hit point, marks detection
 * complete and turns off its capsule collider. While it overlaps a collider whose tag contains one
 * of triggerContainNames, it is shuffled sideways and its timers reset; leaving such a collider
 * restarts the wait. It can be clamped to an XZ box that is relative to the local player or fixed
 * in world space, and it destroys itself while the local player's MirrorPlayer reports isLoading.
 */
using UnityEngine;

// 将此脚本挂载到带有Trigger的3D对象上
public class TriggerDetection : MonoBehaviour
{
    [System.NonSerialized]
    public string[] triggerContainNames; //触发时判断是否碰撞的物体标签中包含的名字

    [System.NonSerialized]
    public bool isCompleteDetect;

    bool isOutTrigger;
    bool isAlreadyInTrigger;
    bool isInTrigger;

    float maxCountDown = 0.05f; //超过该秒数之后,还是没有进入地面,则往空中生成位置掉
    float currCountDown;

    [HideInInspector]
    public bool isLimitedByWorldPos;
    [HideInInspector]
    public bool isLimitedByLocalPos;

    [HideInInspector]
    public float minPosX;
    [HideInInspector]
    public float maxPosX;

    [HideInInspector]
    public float minPosZ;
    [HideInInspector]
    public float maxPosZ;

    /// <summary>
    /// currRayHitTime only grows while the ray keeps hitting, and any miss resets it, so the object
    /// settles only after 3 seconds of uninterrupted hits.
    /// </summary>
    float maxRayHitTime = 3; //发射线一定需要确定是碰撞到地面
    float currRayHitTime;

    //精灵默认出生的地点
    [HideInInspector]
    public Vector3 bornPos;

    Transform player;
    MirrorPlayer mirrorPlayer;
    private void Awake()
    {

    }

    private void FixedUpdate()
    {
        if(player == null)
        {
            // The local player is fetched lazily, on the first physics step where it is still
            // null.
            player = PlayerRolesMaster.Ins.localPlayer;
            
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
        }

        //精灵还在加载的时候,如果角色进入了精灵位置,那么精灵需要被销毁该gameobject
        if (mirrorPlayer != null && mirrorPlayer.isLoading == true)
        {
            // Destroy takes effect at the end of the frame, so the clamping and ray checks below
            // still run on this step.
            Destroy(this.gameObject);
        }

        if (isLimitedByLocalPos)
        {
            Vector3 from = PlayerRolesMaster.Ins.GetPlayerCurrPos();
            // Local-mode bounds are offsets from the player: with the player at x = 10, minPosX =
            // -5 and maxPosX = 5, x is clamped to 5..15, and y is never changed.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, from.x + minPosX, from.x + maxPosX), transform.position.y, Mathf.Clamp(transform.position.z, from.z + minPosZ, from.z + maxPosZ));
        }

        if(isLimitedByWorldPos)
        {
            // World mode clamps to absolute bounds; when both flags are set it runs after the
            // local clamp, so its box wins.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, minPosX, maxPosX), transform.position.y, Mathf.Clamp(transform.position.z, minPosZ, maxPosZ));
        }

        if(!isCompleteDetect)
        {
            
            if (!isInTrigger && isOutTrigger && isAlreadyInTrigger)       //检测到水面后离开
            {
               
                // Time.deltaTime inside FixedUpdate returns the fixed step, so these timers count
                // physics time.
                currCountDown += Time.deltaTime;

                if (currCountDown >= maxCountDown)
                {
                    RaycastHit groundHit;
                    // The mask covers every layer except 8, 9, 11, 12, 13 and 16, so the ray
                    // ignores colliders on those layers.
                    LayerMask ignoreLayer = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 12 | 1 << 13
                        | 1 << 16);

                    Ray ray = new Ray(transform.position, -transform.up);
                    Debug.DrawRay(transform.position, -transform.up * 9000, Color.red);

                    // Each hit adds this step's time, and the snap happens only when the total
                    // reaches maxRayHitTime; currCountDown stays above its threshold, so the ray
                    // is cast again on every step until then.
                    if (Physics.Raycast(ray, out groundHit, Mathf.Infinity, ignoreLayer))      //发射线探测是否碰撞到 地面 层级
                    {
                        Debugger.Log("1groundHit.collider.name" + groundHit.collider.name);

                        currRayHitTime += Time.deltaTime;

                        if (currRayHitTime >= maxRayHitTime)
                        {
                            transform.position = groundHit.point;

                            currRayHitTime = 0;
                            currCountDown = 0;

                            isCompleteDetect = true;
                            Debugger.Log("当前是地面1");
                            GetComponent<CapsuleCollider>().enabled = false;
                        }

                    }
                    else
                    {
                        // With nothing below, the object moves by a random offset in -3..3 on x
                        // and z and both timers restart, so it tries the new spot after another
                        // 0.05 s.
                        transform.position = new Vector3(transform.position.x + Random.Range(-3f, 3f), transform.position.y, transform.position.z + Random.Range(-3f, 3f));
                        currRayHitTime = 0;
                        currCountDown = 0;
                    }
                }
            }
            // Case two applies when no matching trigger has ever been entered, which is the state
            // right after spawning.
            if (!isInTrigger && !isOutTrigger && !isAlreadyInTrigger)
            {
                
                
                currCountDown += Time.deltaTime;    //出生好了之后就开始计时  防止出生时直接被收集了

                if (currCountDown >= maxCountDown)
                {
                    RaycastHit groundHit;
                    LayerMask ignoreLayer = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 12 | 1 << 13
                        | 1 << 16);

                    Ray ray = new Ray(transform.position, -transform.up);
                    Debug.DrawRay(transform.position, -transform.up * 9000, Color.red);

                    if (Physics.Raycast(ray, out groundHit, Mathf.Infinity, ignoreLayer))
                    {
                        Debugger.Log("2groundHit.collider.name=" + groundHit.collider.name);

                        currRayHitTime += Time.deltaTime;

                        if (currRayHitTime >= maxRayHitTime)
                        {
                            transform.position = groundHit.point;
                            isCompleteDetect = true;
                            Debugger.Log("当前是地面2");

                            currRayHitTime = 0;
                            currCountDown = 0;
                            GetComponent<CapsuleCollider>().enabled = false;
                            return;
                        }

                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x + Random.Range(-3f, 3f), transform.position.y, transform.position.z + Random.Range(-3f, 3f));
                        currRayHitTime = 0;
                        currCountDown = 0;
                    }

                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (triggerContainNames.Length != 0)
        {
            for (int i = 0; i < triggerContainNames.Length; i++)
            {
                // Tags are matched by substring, so a name matches any tag that contains it.
                if (other.gameObject.tag.Contains(triggerContainNames[i]))
                {
                    // isAlreadyInTrigger is never cleared in this code, so after the first entry,
                    // case two in FixedUpdate can no longer run.
                    isAlreadyInTrigger = true;
                    isInTrigger = true;
                    isOutTrigger = false;
                    currRayHitTime = 0;
                    currCountDown = 0;
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (triggerContainNames.Length != 0)
        {
            for (int i = 0; i < triggerContainNames.Length; i++)
            {
                if (other.gameObject.tag.Contains(triggerContainNames[i]))
                {
                    // Because isInTrigger is set just before, the offset below runs on every
                    // physics step of overlap, and while isInTrigger stays true neither
                    // FixedUpdate case runs.
                    isInTrigger = true;
                    currRayHitTime = 0;
                    currCountDown = 0;

                    if (isInTrigger)        //当精灵在水里时 随机生成一个新位置，不断往天上掉 
                    {
                        transform.position = new Vector3(transform.position.x + Random.Range(-3f, 3f), transform.position.y, transform.position.z + Random.Range(-3f, 3f));
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (triggerContainNames.Length != 0)
        {
            for (int i = 0; i < triggerContainNames.Length; i++)
            {
                if (other.gameObject.tag.Contains(triggerContainNames[i]))
                {
                    // Exit only clears the inside flag; isAlreadyInTrigger stays set, and that is
                    // what selects case one in FixedUpdate.
                    isInTrigger = false;
                    isOutTrigger = true;
                    currRayHitTime = 0;
                    currCountDown = 0;
                }
            }
        }
    }

}
