/*
 * Manages a character's weapon, its attack-click counting and its hit sound. Start finds the
 * object named ARPGManager, and AddWeapon later reads the weapon prefab from that object's
 * EnemyGenerator, so AddWeapon needs Start to have run first. The weapon is spawned hidden under
 * the right-hand bone. Each weapon method finds it again by its hierarchy path. StartAttack and
 * InitAttackCount share clickCount and timer and write the Animator's AttackCount integer.
 */
using UnityEngine;


public class ARGPController : MonoBehaviour
{
    //战斗状态
    public static bool isBattle;

    //右手节点
    private Transform rightHand;

    //武器
    private Transform weapon;

    //声明动画器组件
    public static Animator anim;

    private int clickCount;

    //计时器
    private float timer;

    //是否播放攻击1动画
    private bool playAttack;

    /// <summary>
    /// Static so each Enemy can read it as its chase target without a reference to this component;
    /// initARGPManager only logs whether it is set.
    /// </summary>
    public static Transform playerRun;// 玩家对象

    //右手路径
    private string rightHandPath = "Armature/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand";

    //武器路径
    private string weaponPath = "Armature/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Weapon";
    //管理器
    GameObject ARPGManager;
    //音效播放器
    private AudioSource audioSource;
    //武器预制体
    private GameObject weaponPrefab;

    void Awake()
    {
        // Because the field is static, it holds the Animator of whichever instance ran Awake last.
        anim = GetComponent<Animator>();//获取动画组件
        audioSource = this.GetComponent<AudioSource>();
        if(audioSource == null)
        {
            audioSource = this.gameObject.AddComponent<AudioSource>();
        }
    }

    void Start()
    {
        initARGPManager();//初始化管理器
    }

    /// <summary>
    /// 初始化管理器
    /// </summary>
    void initARGPManager()
    {
        // 查找名为“ARPGManager”的游戏对象
        ARPGManager = GameObject.Find("ARPGManager");
       
        if (playerRun != null)
        {
            Debugger.Log("get playerRun");
          
        } else
        {
            Debugger.Log("get playerRun faild");
        }
        if (ARPGManager != null)
        {
            Debugger.Log("Find ARGPManager");
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// 添加武器，并且隐藏，便于后续使用
    /// </summary>
    public void AddWeapon()
    {
        //获取玩家右手节点Transform
        rightHand = this.transform.Find(rightHandPath);
        //判断右手节点不为null
        if (rightHand != null)
        {
            //获取寻找的GameObject上挂载的EnemyGenerator脚本的weaponPrefab中的预制体
            weaponPrefab = ARPGManager.GetComponent<EnemyGenerator>().WeaponPrefab;
            //判断预制体不为null
            if (weaponPrefab != null)
            {
                //生成武器
                GameObject weaponUI = Instantiate(weaponPrefab, rightHand);//生成Instantiate(预制体，父物体)
                // Instantiate names the copy after the prefab with a (Clone) suffix; renaming it
                // to Weapon lets weaponPath, which ends in /Weapon, find it later.
                weaponUI.name = "Weapon";//改名
                //判断生成的对象不为null
                if (weaponUI != null)
                {
                    //隐藏武器
                    weaponUI.SetActive(false);
                    //初始化武器的Transform
                    weaponUI.transform.localPosition = new Vector3(0.2f, -0.6f, 0.878f);
                    weaponUI.transform.localRotation = Quaternion.Euler(3.3f, -85f, 76f);
                    Debugger.Log("AddWeapon");
                }
            }
        }
    }

    /// <summary>
    /// 检测武器是否存在
    /// </summary>
    /// <returns></returns>
    public bool CheckWeapon()
    {

        // Transform.Find with a slash-separated path walks down child by child and returns null if
        // any step is missing, so a renamed bone gives the same result as an absent weapon.
        weapon = this.transform.Find(weaponPath);
        if (weapon != null)
        {
            Debugger.Log("find a Weapon");
            return true;
        }
        else
        {
            Debugger.Log("can not find a Weapon.");
            return false;
        }
    }

    /// <summary>
    /// 显示武器
    /// </summary>
    public void ShowWeapon()
    {
        weapon = this.transform.Find(weaponPath);
        if (weapon != null)
        {
            Debugger.Log("show a Weapon");
            weapon.gameObject.SetActive(true);
        }
        else
        {
            Debugger.Log("can not find a Weapon");
        }
    }

    /// <summary>
    /// 隐藏武器
    /// </summary>
    public void HideWeapon()
    {
        weapon = this.transform.Find(weaponPath);
        if (weapon != null)
        {
            weapon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开始播放攻击动画
    /// </summary>
    public void StartAttack()
    {
        // GetMouseButtonDown is true only in the frame the button goes down, so this must be
        // called every frame to count clicks. For example, the first click sets AttackCount to 1
        // at once, and two more clicks within the first second only raise clickCount. Once timer
        // reaches 1, AttackCount becomes 3 and is written again on each later call until
        // InitAttackCount.
        if (Input.GetMouseButtonDown(0))
        { 
            clickCount++;
            if(clickCount == 1)
            {
                //设置1并初始化
                anim.SetInteger("AttackCount", clickCount);
            }
        }
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            playAttack = true;
            anim.SetInteger("AttackCount", clickCount);
        }
    }

  

    /// <summary>
    /// 初始化AttackCount值
    /// </summary>
    public void InitAttackCount()
    {
        // Clearing the count and the timer together lets the next StartAttack begin a fresh
        // one-second window with its first click setting AttackCount to 1.
        anim.SetInteger("AttackCount", 0);
        playAttack = false;
        clickCount = 0;
        timer = 0;
        Debugger.Log("初始化AttackCount....");
    }

    public void PlayHitAudio()
    {
        // The clip on this source is swapped before playing, so a sound still playing on the same
        // source is cut off.
        AudioAssets.Instance.PlaySoundEffect(audioSource, SoundAssetsType.hit);
    }

}
