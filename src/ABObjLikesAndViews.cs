/*
 * Drives a screen-space panel that hovers over one placed world object and shows its ID, its
 * details and its like and view counts. SetABObjLikesAndViewsInfo binds the panel to an object and
 * a player, fills the text, asks the server whether the object is liked, and shows or hides the
 * animation and mute buttons depending on the object's Animator and AudioSource children. Update
 * does nothing useful until that call has set selfABObj and playerObj. Each frame it then places
 * the panel over the object, fades it by the object's distance to the player, and sends one view
 * report each time the player comes in range. Likes go through ToolMgr.ABLikes and then a
 * follow-up like-state check. That check moves the count by one and writes it back to the object's
 * ObjectCtrl, which Update reads before sending a view report.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ABObjLikesAndViews : MonoBehaviour
{
    /// <summary>
    /// When null or empty, the like click and the initial like check are skipped and the ID label
    /// is cleared.
    /// </summary>
    public string objInWorldId;
    public string fileId;
    public Button btnABLikes;
    public Text txtABViewsCount;
    public Text txtABLikesCount;
    /// <summary>
    /// Kept in step with ObjectCtrl.likes, so a count changed through one panel can be picked up
    /// through the object.
    /// </summary>
    public int ABLikesCount;
    public int ABViewsCount;
    public Button btnABObjInfo;
    public Button btnSetMute;
    public Button btnPlaySpecifyAnim;
    /// <summary>
    /// The Image on the first child of btnPlaySpecifyAnim; SetABObjLikesAndViewsInfo swaps its
    /// sprite for the entry in animSpritesList whose name contains animName.
    /// </summary>
    private Image imgPlaySpecifyAnim;
    public List<Sprite> animSpritesList = new List<Sprite>();
    /// <summary>
    /// True while the info window sits at local Y -260; the next click then moves it to Y 0 and
    /// flips the flag.
    /// </summary>
    private bool isOpenABObjInfoWin = true;
    public bool isMute = true;
    /// <summary>
    /// Filled by SetABObjLikesAndViewsInfo without duplicates and never cleared in this class, so
    /// binding to another object adds its sources to those already held.
    /// </summary>
    public List<AudioSource> ABObjAudSourcesList = new List<AudioSource>();
    public RectTransform rectTf;//UI位置矩形

    public GameObject ABObjInfoBgObj;//AB物信息背景                                                    
    public Text txtABObjId;//AB物Id
    public Text txtABObjInfo;//AB物信息文本

    public GameObject selfABObj;
    private Collider ABObjCollider;
    public GameObject playerObj;

    public MirrorPlayer mirrorPlayer;
    public GameObject animObj;
    public string animName;
    private Tween tweenABObjInfoWin;//AB物信息窗口动画
    /// <summary>
    /// Together with executeCount, lets a view report go out once per approach; any frame out of
    /// range, behind the camera or inactive resets both.
    /// </summary>
    public bool isCanExecuABViewFunct = true;   
    public int executeCount;
    /// <summary>
    /// 展开
    /// </summary>
    public Button btnExpand;
    /// <summary>
    /// 隐藏
    /// </summary>
    public Button btnHide;
    /// <summary>
    /// 内容物体
    /// </summary>
    public Transform contentTf;

    private void Awake()
    {
        // Throws in Awake if btnPlaySpecifyAnim has no child or that child has no Image.
        imgPlaySpecifyAnim = btnPlaySpecifyAnim.transform.GetChild(0).GetComponent<Image>();
        //AB物点赞
        btnABLikes.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");

            if (!string.IsNullOrEmpty(objInWorldId))
            {
                // The button stays disabled until one of the like or check callbacks turns it back
                // on, so a second click cannot send a duplicate request.
                btnABLikes.enabled = false;
                ToolMgr.Ins.ABLikes(objInWorldId, ABLikesCallBack, ABLikesErrorCallBack);
            }
        });
        //打开AB物信息窗
        btnABObjInfo.onClick.AddListener(() => {

            MS.AudioMgr.Ins.PlayClickAudio("Click");

            if (tweenABObjInfoWin != null)
            {
                // Stopping the running tween first keeps a quick second click from fighting the
                // first move.
                tweenABObjInfoWin.Kill();
            }
            if (isOpenABObjInfoWin)
            {
                tweenABObjInfoWin = ABObjInfoBgObj.transform.DOLocalMoveY(0, 0.2f);
                isOpenABObjInfoWin = false;
            }
            else
            {
                tweenABObjInfoWin = ABObjInfoBgObj.transform.DOLocalMoveY(-260, 0.2f);
                isOpenABObjInfoWin = true;
            }

        });
        //静音设置
        btnSetMute.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");

            // With no collected audio sources the button has nothing to control, so it hides
            // itself.
            if (ABObjAudSourcesList.Count == 0 || ABObjAudSourcesList == null)
            {
                btnSetMute.gameObject.SetActive(false);
                return;
            }
            if (isMute)
            {
                MS.AudioMgr.Ins.PlayClickAudio("Click");

                for (int i = 0; i < ABObjAudSourcesList.Count; i++)
                {
                    ABObjAudSourcesList[i].mute = false;
                }
                // Scaling the "Mute" child to zero hides the muted icon; the mute branch brings it
                // back at the same scale SetABObjLikesAndViewsInfo uses.
                btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0f;
                isMute = false;
            }
            else
            {
                MS.AudioMgr.Ins.PlayClickAudio("Close");

                for (int i = 0; i < ABObjAudSourcesList.Count; i++)
                {
                    ABObjAudSourcesList[i].mute = true;
                }
                btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0.2816679f;
                isMute = true;
            }

        });
        //播放特定动画
        btnPlaySpecifyAnim.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");

            // animObj and animName are set only by SetABObjLikesAndViewsInfo; this handler also
            // dereferences mirrorPlayer, so that binding must have run first.
            if (animObj != null)
            {
                if (animName == "Ride")//如果是骑马，则添加骑马关节挂点，切换骑马动画
                {
                    SkinnedMeshRenderer[] smrs = animObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smrs.Length > 0)
                    {
                        for (int i = 0; i < smrs.Length; i++)//有马头
                        {
                            // Every renderer in the array is checked, so each child whose name
                            // contains this string is destroyed, not only the first.
                            if (smrs[i].name.Contains("Object_5.004"))//删除马尾
                            {
                                Destroy(smrs[i].gameObject);
                            }
                            // Only the first renderer's transform gets the follow point, taken
                            // from its third child (GetChild(2)).
                            if (i == 0)//先生成主角，再有其他玩家，骑马模型只有两个骨骼挂点，所以只实现第一个骨骼挂点的数据初始化
                            {
                                if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)//自身处于手动操控状态
                                {
                                    if (!mirrorPlayer.currPlayerStateObj.activeSelf)
                                    {
                                        // If the current state object is inactive and is not the
                                        // clone, the whole handler stops and no animation is
                                        // switched.
                                        if (mirrorPlayer.currPlayerStateObj != mirrorPlayer.clonePlayerObj)
                                        {
                                            return;
                                        }
                                    }

                                    Transform followPlayerTf = null;

                                    Transform followTarget = smrs[i].transform.GetChild(2);
                                    // An existing "FollowTarget" is reused, so repeated clicks do
                                    // not stack new child objects.
                                    if (followTarget.Find("FollowTarget") == null)
                                    {
                                        followPlayerTf = (new GameObject("FollowTarget")).transform;
                                        followPlayerTf.SetParent(followTarget, false);
                                    }
                                    else
                                    {
                                        followPlayerTf = followTarget.Find("FollowTarget");
                                    }

                                    // Fixed local pose for the follow point under its parent;
                                    // changing it moves where the player is placed on the model.
                                    followPlayerTf.transform.localPosition = new Vector3(0.017f, -0.008f, -0.144f);
                                    followPlayerTf.transform.localEulerAngles = new Vector3(87.74f, -32.798f, -26.391f);
                                    followPlayerTf.transform.localScale = Vector3.one;
                                    Vector3 leanValue = new Vector3(1.76f, 1.66f, 1.82f);
                                    Vector3 modelOffPos = Vector3.zero;
                                    Vector3 modelOffRotation = Vector3.zero;
                                    // The same transform goes in as both of the first two
                                    // arguments.
                                    mirrorPlayer.SwitchToPlaySpecifyAnimByName(followPlayerTf, followPlayerTf, leanValue, modelOffPos, modelOffRotation, animName);//骑乘等需要播放特定模型动画的情况
                                }
                            }
                        }
                    }
                }
                // This is a separate if, not an else; only one branch runs because animName holds
                // only one of "Ride" or "Ski".
                if (animName == "Ski")//如果是滑雪，则添加场景“滑雪板”物体上的滑雪挂点，切换滑雪动画，
                {
                    SkinnedMeshRenderer[] smrs = animObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (smrs.Length > 0)
                    {
                        for (int i = 0; i < smrs.Length; i++)//有滑雪板和滑雪杖
                        {

                        }
                    }
                    if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)//自身处于手动操控状态
                    {
                        if (!mirrorPlayer.currPlayerStateObj.activeSelf)
                        {
                            if (mirrorPlayer.currPlayerStateObj != mirrorPlayer.clonePlayerObj)
                            {
                                return;
                            }
                        }

                        Transform followPlayerTf = null;

                        // The follow point is five levels down through first children; a shallower
                        // hierarchy throws here.
                        Transform followTarget = animObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0);

                        //滑雪人-身体
                        if (followTarget.Find("FollowTarget") == null)
                        {
                            followPlayerTf = (new GameObject("FollowTarget")).transform;
                            followPlayerTf.SetParent(followTarget, false);
                        }
                        else
                        {
                            followPlayerTf = followTarget.Find("FollowTarget");
                        }
                        // Unlike the ride branch, the follow point sits exactly on its parent with
                        // no offset, and zero lean is passed.
                        followPlayerTf.transform.localPosition = Vector3.zero;
                        followPlayerTf.transform.localEulerAngles = Vector3.zero;
                        followPlayerTf.transform.localScale = Vector3.one;

                        Vector3 leanValue = Vector3.zero;
                        Vector3 modelOffPos = Vector3.zero;
                        Vector3 modelOffRotation = Vector3.zero;
                        mirrorPlayer.SwitchToPlaySpecifyAnimByName(followPlayerTf, followPlayerTf, leanValue, modelOffPos, modelOffRotation, animName);//骑乘等需要播放特定模型动画的情况
                    }
                }
            }
        });

        //展开
        btnExpand.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");

            // The expand button hides at once and the hide button appears only when the scale
            // tween finishes, so mid-animation neither button is shown.
            btnExpand.gameObject.SetActive(false);
            contentTf.DOScaleX(1, 0.2f).OnComplete(() =>
            {
                btnHide.gameObject.SetActive(true);
            });
        });
        //隐藏
        btnHide.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close");

            btnHide.gameObject.SetActive(false);
            contentTf.DOScaleX(0f, 0.2f).OnComplete(() =>
            {
                btnExpand.gameObject.SetActive(true);
            });
        });
    }

    void OnEnable()
    {
        // Turns the like button on again each time the panel is enabled, even if a request that
        // disabled it has not answered.
        btnABLikes.enabled = true;
    }

    //点赞回调
    void ABLikesCallBack(string data)
    {
        Debugger.Log("AB likes success!" + data);

        //查看是否已经被点赞
        ToolMgr.Ins.CheckWhetherLikeAB(objInWorldId, CheckWhetherLikeABCallBack, CheckWhetherLikeABErrorCallBack);
    }
    void ABLikesErrorCallBack()
    {
        btnABLikes.enabled = true;
        Debugger.Log("AB likes error!");
    }
    /// <summary>
    /// Adds or removes one from ABLikesCount depending on the server's answer. For example, 5 likes
    /// and isLike true shows 6, while isLike false shows 4.
    /// </summary>
    void CheckWhetherLikeABCallBack(string id, bool isLike)
    {
        btnABLikes.enabled = true;
        Image imgLike = btnABLikes.GetComponent<Image>();
        if (isLike)//已点赞
        {
            imgLike.color = Color.red;
            ABLikesCount++;
        }
        else
        {
            imgLike.color = Color.white;
            ABLikesCount--;
        }
        if (selfABObj != null)
        {
            selfABObj.GetComponent<ObjectCtrl>().likes = ABLikesCount;
        }
        txtABLikesCount.text = ABLikesCount.ToString();
        Debugger.Log("AB check likes success!");
    }
    void CheckWhetherLikeABErrorCallBack()
    {
        btnABLikes.enabled = true;
        Debugger.Log("AB check likes error!");
    }

    /// <summary>
    /// Used only for the initial check, it sets the heart colour but leaves the count as passed to
    /// SetABObjLikesAndViewsInfo.
    /// </summary>
    void Init_CheckWhetherLikeABCallBack(string id, bool isLike)
    {
        btnABLikes.enabled = true;
        Image imgLike = btnABLikes.GetComponent<Image>();
        if (isLike)//已点赞
        {
            imgLike.color = Color.red;
        }
        else
        {
            imgLike.color = Color.white;
        }
        Debugger.Log("AB check likes success!");
    }
    void Init_CheckWhetherLikeABErrorCallBack()
    {
        btnABLikes.enabled = true;
        Debugger.Log("AB check likes error!");
    }

    //访问AB物回调
    void ABViewsCallBack(string data)
    {
        // Adds one locally instead of reading a count back from the server response, which is only
        // logged.
        ABViewsCount++;
        txtABViewsCount.text = ABViewsCount.ToString();

        if (selfABObj != null)
        {
            selfABObj.GetComponent<ObjectCtrl>().views = ABViewsCount;
        }

        Debugger.Log("AB views success!" + data);
    }
    void ABViewsErrorCallBack()
    {
        Debugger.Log("AB views error!");
    }

    /// <summary>
    /// 设置AB物内容数据
    /// </summary>
    /// <param name="ABObj">AB物体</param>
    /// <param name="player">玩家物体</param>
    /// <param name="objInWorldId">场景物体Id</param>
    /// <param name="fileId">物体fileId</param>
    /// <param name="spaceObjName">场景物体名称</param>
    /// <param name="describe">描述</param>
    /// <param name="url">链接</param>
    /// <param name="lon">经度</param>
    /// <param name="lat">纬度</param>
    /// <param name="height">高度</param>
    /// <param name="scale">缩放</param>
    /// <param name="likes">点赞数</param>
    /// <param name="views">浏览数</param>
    public void SetABObjLikesAndViewsInfo(GameObject ABObj, GameObject player, string objInWorldId, string fileId, string spaceObjName, string describe, string url, string seo, string lon, string lat, string height, string scale, int likes, int views)
    {
        selfABObj = ABObj;
        playerObj = player;
        this.objInWorldId = objInWorldId;
        this.fileId = fileId;
        // The like button stays disabled until the initial check answers.
        if (!string.IsNullOrEmpty(this.objInWorldId))
        {
            btnABLikes.enabled = false;
            ToolMgr.Ins.CheckWhetherLikeAB(this.objInWorldId, Init_CheckWhetherLikeABCallBack, Init_CheckWhetherLikeABErrorCallBack);//初始查看是否已经被点赞
        }
        // The counts are shown at once while the like check is still pending.
        ABLikesCount = likes;
        ABViewsCount = views;
        txtABLikesCount.text = likes.ToString();
        txtABViewsCount.text = views.ToString();
        if (string.IsNullOrEmpty(objInWorldId))
        {
            txtABObjId.text = "";
        }
        else
        {
            txtABObjId.text = "<color=cyan>ID:</color>" + objInWorldId;
        }
        // Description, URL and SEO lines appear only when non-empty, each ending in a newline. For
        // example, an empty describe with url "x" gives the name line, then the URL line, then
        // longitude/latitude and height/scale.
        string descStr = "";
        if (string.IsNullOrEmpty(describe))
        {
            descStr = "";
        }
        else
        {
            descStr = "<color=cyan>Object description:</color>" + describe + "\n";
        }
        string urlStr = "";
        if (string.IsNullOrEmpty(url))
        {
            urlStr = "";
        }
        else
        {
            urlStr = "<color=cyan>Object url:</color>" + url + "\n";
        }
        string seoStr = "";
        if (string.IsNullOrEmpty(seo))
        {
            seoStr = "";
        }
        else
        {
            seoStr = "<color=cyan>Object seo:</color>" + seo + "\n";
        }
        txtABObjInfo.text = "<color=cyan>Object name:</color>" + spaceObjName + "\n" + descStr + urlStr + seoStr +
            "<color=cyan>Longitude:</color>" + lon + "  " + "<color=cyan>Latitude:</color>" + lat + "\n" + "<color=cyan>Height:</color>" + height + "  " +
                    "<color=cyan>Scale:</color>" + scale; ;

        mirrorPlayer = playerObj.GetComponent<MirrorPlayer>();
        // Needs at least one Collider among ABObj's children, or indexing [0] throws.
        ABObjCollider = ABObj.GetComponentsInChildren<Collider>()[0];

        if (selfABObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = selfABObj.GetComponent<ObjectCtrl>();
            if (objectCtrl.objectType == ObjectType.AssetBundle)//只有AB资源类型的物体才会添加播放状态动作如动画 声音控制事件
            {
                Animator[] anims = objectCtrl.GetComponentsInChildren<Animator>();
                if (anims.Length > 0)
                {
                    // The first Animator whose name matches wins. For each Animator, "Horse" is
                    // tested before "SkiLady".
                    for (int i = 0; i < anims.Length; i++)
                    {
                        if (anims[i].name.Contains("Horse"))
                        {
                            animObj = anims[i].gameObject;
                            animName = "Ride";
                            break;
                        }
                        if (anims[i].name.Contains("SkiLady"))
                        {
                            animObj = anims[i].gameObject;
                            animName = "Ski";
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(animName))
                    {
                        // There is no break, so if several sprite names contain animName, the last
                        // one ends up on the button.
                        for (int i = 0; i < animSpritesList.Count; i++)
                        {
                            if (animSpritesList[i].name.Contains(animName))
                            {
                                btnPlaySpecifyAnim.gameObject.SetActive(true);
                                imgPlaySpecifyAnim.sprite = animSpritesList[i];
                                imgPlaySpecifyAnim.SetNativeSize();
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when there are no Animators at all; if Animators exist but none
                    // match, the button keeps its previous state.
                    btnPlaySpecifyAnim.gameObject.SetActive(false);
                }

                AudioSource[] audSources = objectCtrl.GetComponentsInChildren<AudioSource>();
                if (audSources.Length > 0)
                {
                    for (int i = 0; i < audSources.Length; i++)
                    {
                        // Sources start muted, matching isMute = true and the visible mute icon
                        // set just below.
                        audSources[i].mute = true;
                        if (!ABObjAudSourcesList.Contains(audSources[i]))
                        {
                            ABObjAudSourcesList.Add(audSources[i]);
                        }
                    }
                    btnSetMute.gameObject.SetActive(true);
                    btnSetMute.transform.Find("Mute").transform.localScale = Vector3.one * 0.2816679f;
                    isMute = true;
                }
                else
                {
                    btnSetMute.gameObject.SetActive(false);
                }

                AudioListener[] audListeners = objectCtrl.GetComponentsInChildren<AudioListener>();
                if (audListeners.Length > 0)
                {
                    for (int i = 0; i < audListeners.Length; i++)
                    {
                        // Removes listeners that came with the loaded object, since Unity expects
                        // a single active AudioListener in a scene.
                        Destroy(audListeners[i]);
                    }
                }
            }
            else
            {
                // Objects that are not of the AssetBundle type get neither the animation nor the
                // mute control.
                btnPlaySpecifyAnim.gameObject.SetActive(false);
                btnSetMute.gameObject.SetActive(false);
            }
        }
        else
        {
            btnPlaySpecifyAnim.gameObject.SetActive(false);
            btnSetMute.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新UIAB物Id
    /// </summary>
    /// <param name="objInWorldId"></param>
    public void UpdateUIABObjId(string objInWorldId)
    {
        this.objInWorldId = objInWorldId;
        if (string.IsNullOrEmpty(objInWorldId))//本地放置AB物体
        {
            txtABObjId.text = "";
        }
        else
        {
            txtABObjId.text = "<color=cyan>ID:</color>" + objInWorldId;
        }
    }


    void Update()
    {
        if (selfABObj != null && playerObj != null && rectTf != null)
        {
            // An inactive object hides the panel and resets the view gate, so when it becomes
            // active again it counts as a new visit.
            if (!selfABObj.activeSelf)
            {
                isCanExecuABViewFunct = true;
                executeCount = 0;
                rectTf.transform.localScale = Vector3.one * 0f;
                return;//处于加载资源场景中不显示
            }
            rectTf.transform.localScale = Vector3.one * 1f;

            if (IsInFront(selfABObj.transform))
            {
                if (mirrorPlayer != null)
                {
                    // While entering a space the panel is scaled to zero, but the positioning and
                    // view logic below still run.
                    if (mirrorPlayer.isEnterSpace)//处于切换场景加载资源中不显示
                    {
                        rectTf.transform.localScale = Vector3.one * 0f;
                    }
                    else
                    {
                        rectTf.transform.localScale = Vector3.one * 1f;
                    }
                }

                Vector3 screenPos = Camera.main.WorldToScreenPoint(selfABObj.transform.position);
                // The panel is placed 50 pixels below the object's projected screen point.
                rectTf.position = screenPos - Vector3.up * 50f;

                float distance = 0f;
                distance = 800f;

                // 800 is a distance in world units between the object and the player.
                if (Vector3.Distance(selfABObj.transform.position, playerObj.transform.position) < distance)
                {
                    rectTf.GetComponent<CanvasGroup>().DOFade(1, 0.5f);//淡入淡出

                    // executeCount rises every frame the player is in range, and only the frame
                    // where it reaches 1 sends a report. For example, the first frame in range has
                    // count 1 and sends; frames 2, 3 and so on do not; leaving range sets it to 0,
                    // so the next approach sends again.
                    executeCount++;
                    if (isCanExecuABViewFunct)
                    {
                        if (executeCount <= 1) //进一次直接加1
                        {
                            isCanExecuABViewFunct = false;

                            ObjectCtrl objectCtrl = selfABObj.GetComponent<ObjectCtrl>();
                            // Reloads the shown counts from ObjectCtrl, which the like and view
                            // callbacks write to, before the view request goes out.
                            ABLikesCount = objectCtrl.likes;
                            ABViewsCount = objectCtrl.views;
                            txtABLikesCount.text = ABLikesCount.ToString();
                            txtABViewsCount.text = ABViewsCount.ToString();

                            ToolMgr.Ins.ABViews(objInWorldId, ABViewsCallBack, ABViewsErrorCallBack);
                        }
                    }
                }
                else
                {
                    isCanExecuABViewFunct = true;
                    executeCount = 0;
                    rectTf.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                }
            }
            else
            {
                // Behind the camera the panel is hidden at once with no tween, and the view gate
                // resets.
                rectTf.GetComponent<CanvasGroup>().alpha = 0;
                isCanExecuABViewFunct = true;
                executeCount = 0;
            }
        }
        else
        {
            rectTf.transform.localScale = Vector3.one * 0f;
            isCanExecuABViewFunct = true;
            executeCount = 0;
        }
    }

    /// <summary>
    /// Uses Camera.main. A positive dot product means the angle is under 90 degrees. A target
    /// exactly to the side, or at the camera's own position (a zero vector after normalising),
    /// gives 0 and counts as not in front.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        //像机到Obj的向量
        Vector3 camToTargetVector = (target.position - Camera.main.transform.position).normalized;
        //如果两个向量之间的点乘为正则说明在正前方。(点乘为两个向量的余弦值，不理解可以百度一下。反正余弦为正则是在正前方。为负则相反。)
        if (Vector3.Dot(Camera.main.transform.forward, camToTargetVector) > 0)
        {
            return true;
        }
        return false;
    }
}
