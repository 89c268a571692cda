/*
 * Runs the panel for one space: like and view counts, a sliding info window, a resume button, an
 * enter/exit button and a collapsible content area. SetSpaceLikesAndViewsInfo must be called
 * first, because it binds the space data, the space object and the player, and it starts an async
 * chain. That chain asks ToolMgr whether the space is liked, colours the like button, and then
 * fetches fresh counts. Update follows the space on screen and fades the panel by the player's
 * distance. When this space is entered, Update docks the panel instead. When the player is inside
 * another space, Update hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
using DG.Tweening;
using UnityEngine.Assertions;

public class SpaceLikesAndViews : MonoBehaviour
{
    /// <summary>
    /// On click the button is disabled until BtnCheckWhetherLikeSpaceCallBack enables it again, so
    /// only one toggle is sent at a time.
    /// </summary>
    public Button btnLikeOrNoLike;
    public Button btnShowComments;
    public string spaceId;
    public Text txtLikesNum;
    public Text txtViewsNum;
    //点赞数
    public string likes;
    //游览量
    public string views;
    public bool isUpdateLikesAndViewsInfo = false;
    public Button btnSpaceMessageBoard;
    public Button btnSpaceInfo;
    public Button btnSpaceResume;
    public Button btnEnterOrExitSpace;
    public Image imgEnterOrExitSpace;
    public RectTransform rectTf;
    public GameObject selfSpaceObj;
    /// <summary>
    /// Set from the bound space in SetSpaceLikesAndViewsInfo; Update uses its bounds to find the
    /// fade-in distance, so the space needs a Collider.
    /// </summary>
    private Collider spaceCollider;
    public GameObject playerObj;
    public GameObject spaceInfoBgObj;
    public Text txtSpaceId;
    public Button btnCopy;
    public Text txtSpaceInfo;
    /// <summary>
    /// Held so that a new slide can kill the running one, so two moves never run on the window at
    /// once.
    /// </summary>
    private Tween tweenSpaceInfoWin;
    /// <summary>
    /// True means the next click slides the window open, to local Y 0; it starts true, so the first
    /// click opens it.
    /// </summary>
    private bool isOpenSpaceInfoWin = true;
    /// <summary>
    /// True docks this panel in Update and shows the exit icon; the enter/exit handler sets it on
    /// the space template's panel.
    /// </summary>
    public bool isEnterSpace = false;
    public Sprite spriteEnterSpace;
    public Sprite spriteExitSpace;

    //面板收缩
    public Button btnExpand;
    public Button btnHide;
    public Transform contentTf;
    public NewSpaceData newSpaceData = new NewSpaceData();

    private void Awake()
    {
        // The starting icon follows the isEnterSpace value set before Awake.
        if (isEnterSpace)
        {
            imgEnterOrExitSpace.sprite = spriteExitSpace;
        }
        else
        {
            imgEnterOrExitSpace.sprite = spriteEnterSpace;
        }
        btnLikeOrNoLike.onClick.AddListener(() =>
        {
            btnLikeOrNoLike.enabled = false;
            AudioMgr.Ins.PlayClickAudio("Click");
            BtnSpaceLikeOrNoLike();
        });
        btnSpaceMessageBoard.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceMessageBoard, spaceId);
        });
        btnSpaceInfo.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Killing the tween lets a fast second click reverse the slide from wherever the
            // window is.
            if (tweenSpaceInfoWin != null)
            {
                tweenSpaceInfoWin.Kill();
            }
            if (isOpenSpaceInfoWin)
            {
                tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(0, 0.2f);
                isOpenSpaceInfoWin = false;
            }
            else
            {
                // Closed position for the info button is Y -260; the comments button closes to
                // -160 but uses the same flag and tween.
                tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(-260, 0.2f);
                isOpenSpaceInfoWin = true;
            }
        });
        btnSpaceResume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Only the first resume entry is looked at; an empty list or an empty fileID both show
            // the same tip.
            if (newSpaceData.detail.resume.Count > 0)
            {
                ResumeData info = newSpaceData.detail.resume[0];
                if (!string.IsNullOrEmpty(info.fileID))
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceResume, info);
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no resume in this current space.");
                }
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no resume in this current space.");
            }
        });
        btnEnterOrExitSpace.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Any missing space, MirrorPlayer or NetPlayerControl ends the click silently.
            if (selfSpaceObj == null)
                return;
            MirrorPlayer info = playerObj.GetComponent<MirrorPlayer>();
            if (info == null)
                return;
            NetPlayerControl info1 = playerObj.GetComponent<NetPlayerControl>();
            if (info1 == null)
                return;

            // Leaving clears the networked flag, moves the player to the space's exit point and
            // resets control only if currentRunPlayer is active. Entering switches to walk mode
            // first, moves the player to the entry point and always resets control.
            if (isEnterSpace)
            {
                info.NetworkisEnterSpace = false;

                SpaceTemplate spaceTemplate = selfSpaceObj.GetComponent<SpaceTemplate>();
                // The template's panel and this panel both get the new icon and flag, so both
                // match even if they are different instances.
                spaceTemplate.spaceLikesAndViews.isEnterSpace = false;
                spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Enter");

                playerObj.transform.position = spaceTemplate.playerExitPointTf.transform.position;
                if (info.currentRunPlayer.activeSelf)
                {
                    playerObj.GetComponent<NetPlayerControl>().Reset();
                }
                SetBtnEnterOrExitSpaceSprite("Enter");
            }
            else
            {
                info.NetworkisEnterSpace = true;

                SpaceTemplate spaceTemplate = selfSpaceObj.GetComponent<SpaceTemplate>();
                spaceTemplate.spaceLikesAndViews.isEnterSpace = true;
                spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Exit");
                info.SwitchToWalkMode();
                playerObj.transform.position = spaceTemplate.playerEnterPointTf.transform.position;
                playerObj.GetComponent<NetPlayerControl>().Reset();
                SetBtnEnterOrExitSpaceSprite("Exit");
            }

        });
        btnCopy.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // TextEditor puts the id on the system clipboard through SelectAll and Copy.
            TextEditor te = new TextEditor();
            if (string.IsNullOrEmpty(spaceId))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "This space ID is empty or does not exist, unable to copy.");
                return;
            }
            te.text = spaceId;
            te.SelectAll();
            te.Copy();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Space ID copied!");
        });
        // The comments button is optional; when present it drives the same sliding window as the
        // info button.
        if (btnShowComments != null)
        {
            btnShowComments.onClick.AddListener(() =>
            {
                Debugger.Log("  btnShowComments   onClick !");
                AudioMgr.Ins.PlayClickAudio("Click");
                if (tweenSpaceInfoWin != null)
                {
                    tweenSpaceInfoWin.Kill();
                }
                if (isOpenSpaceInfoWin)
                {
                    tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(0, 0.2f);
                    isOpenSpaceInfoWin = false;
                }
                else
                {
                    tweenSpaceInfoWin = spaceInfoBgObj.transform.DOLocalMoveY(-160, 0.2f);
                    isOpenSpaceInfoWin = true;
                }
            });
        }

        //Expand
        btnExpand.onClick.AddListener(()=> 
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // The expand button is hidden at once and the hide button is shown only after the 0.2
            // second scale finishes, so neither can be pressed mid-animation; hiding mirrors this.
            btnExpand.gameObject.SetActive(false);
            contentTf.DOScaleX(1, 0.2f).OnComplete(() =>
            {
                btnHide.gameObject.SetActive(true);
            });

        });
        btnHide.onClick.AddListener(()=> 
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            btnHide.gameObject.SetActive(false);
            contentTf.DOScaleX(0, 0.2f).OnComplete(() =>
            {
                btnExpand.gameObject.SetActive(true);
            });

        });

    }

    /// <summary>
    /// Only the exact strings "Enter" and "Exit" change the sprite; any other value leaves it as it
    /// is.
    /// </summary>
    public void SetBtnEnterOrExitSpaceSprite(string enterOrExit)
    {
        if(enterOrExit == "Enter")
        {
            imgEnterOrExitSpace.sprite = spriteEnterSpace;
        }
        if (enterOrExit == "Exit")
        {
            imgEnterOrExitSpace.sprite = spriteExitSpace;
        }
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Rebinds the panel to a new space. Empty description or address values drop their whole
    /// labelled part, so an empty description adds nothing to the text. Position values are read
    /// from newSpaceData. The method ends by starting the async like and counts refresh.
    /// </summary>
    public void SetSpaceLikesAndViewsInfo(NewSpaceData newSpaceData, GameObject space, GameObject player)
    {
        this.spaceId = newSpaceData.spaceId;
        this.newSpaceData = newSpaceData;
        string desp = newSpaceData.detail.description;
        string country = newSpaceData.country;
        string address = newSpaceData.address;

        string despDesp = "";
        if (string.IsNullOrEmpty(desp))
        {
            despDesp = "";
        }
        else
        {
            despDesp = "<color=cyan>" + "Space description:" + "</color>" + desp + "  ";
        }

        string countryDesp = "";
        if (string.IsNullOrEmpty(country))
        {
            countryDesp = "";
        }
        else
        {
            countryDesp = "<color=cyan>" + "Space country:" + "</color>" + country + "  ";
        }

        string addressDesp = "";
        if (string.IsNullOrEmpty(address))
        {
            addressDesp = "";
        }
        else
        {
            addressDesp = "<color=cyan>" + "Space address:" + "</color>" + address + "\n";
        }
        txtSpaceId.text = "<color=cyan>" + "ID:" + "</color>" + newSpaceData.spaceId;
        txtSpaceInfo.text = "<color=cyan>" + "Owner:" + "</color>" + newSpaceData.detail.ownerName + "\n"
                                + "<color=cyan>" + "Space name:" + "</color>" + newSpaceData.detail.spaceName + "\n"
                                + despDesp
                                + addressDesp
                                + "<color=cyan>" + "Longitude:" + "</color>" + newSpaceData.posX + "  "
                                + "<color=cyan>" + "Latitude:" + "</color>" + newSpaceData.posY + "\n"
                                + "<color=cyan>" + "Height:" + "</color>" + newSpaceData.posZ + "  "
                                + "<color=cyan>" + "Scale:" + "</color>" + newSpaceData.scale;

        // The counts shown right away come from the passed data; the refresh at the end overwrites
        // them when the server answers.
        likes = newSpaceData.likes;
        views = newSpaceData.views;
        txtLikesNum.text = newSpaceData.likes;
        txtViewsNum.text = newSpaceData.views;
        selfSpaceObj = space;
        spaceCollider = selfSpaceObj.GetComponent<Collider>();
        playerObj = player;
        // The resume button is shown only when the first resume entry has a non-empty fileID.
        if(newSpaceData.detail.resume.Count > 0)
        {
            string fileId = newSpaceData.detail.resume[0].fileID;
            string fileName = newSpaceData.detail.resume[0].fileName;
            Debugger.Log("resume fileID======="+ fileId);
            Debugger.Log("resume fileName=======" + fileName);

            if(!string.IsNullOrEmpty(fileId))
            {
                btnSpaceResume.gameObject.SetActive(true);
            }
            else
            {
                btnSpaceResume.gameObject.SetActive(false);
            }
        }
        else
        {
            btnSpaceResume.gameObject.SetActive(false);
        }

        UpdateSpaceLikeOrNoLike(newSpaceData.spaceId);
    }

    /// <summary>
    /// Rewrites only the info text, using position and scale strings the caller supplies, with
    /// country included when it is present. The ID, counts, bindings and buttons stay as they are.
    /// </summary>
    public void SetSpaceInfo(NewSpaceData newSpaceData, string lon, string lat, string height, string scale)
    {
        string desp = newSpaceData.detail.description;
        string country = newSpaceData.country;
        string address = newSpaceData.address;

        string despDesp = "";
        if (string.IsNullOrEmpty(desp))
        {
            despDesp = "";
        }
        else
        {
            despDesp = "<color=cyan>" + "Space description:" + "</color>" + desp + "  ";
        }

        string countryDesp = "";
        if (string.IsNullOrEmpty(country))
        {
            countryDesp = "";
        }
        else
        {
            countryDesp = "<color=cyan>" + "Space country:" + "</color>" + country + "  ";
        }

        string addressDesp = "";
        if (string.IsNullOrEmpty(address))
        {
            addressDesp = "";
        }
        else
        {
            addressDesp = "<color=cyan>" + "Space address:" + "</color>" + address + "\n";
        }

        txtSpaceInfo.text = "<color=cyan>" + "Owner:" + "</color>" + newSpaceData.detail.ownerName + "\n"
                                + "<color=cyan>" + "Space name:" + "</color>" + newSpaceData.detail.spaceName + "\n"
                                + despDesp
                                + countryDesp
                                + addressDesp
                                + "<color=cyan>" + "Longitude:" + "</color>" + lon + "  "
                                + "<color=cyan>" + "Latitude:" + "</color>" + lat + "\n"
                                + "<color=cyan>" + "Height:" + "</color>" + height + "  "
                                + "<color=cyan>" + "Scale:" + "</color>" + scale;

   
    }

    /// <summary>
    /// Toggles the like on the server, then re-checks the like state, which in turn fetches fresh
    /// counts.
    /// </summary>
    public void BtnSpaceLikeOrNoLike()
    {
        ToolMgr.Ins.SpaceLikeOrNoLike(spaceId, BtnSpaceLikeOrNoLikeCallBack);
    }

    private void BtnSpaceLikeOrNoLikeCallBack(string spaceId)
    {
        ToolMgr.Ins.CheckWhetherLikeSpace(spaceId, BtnCheckWhetherLikeSpaceCallBack);
    }

    /// <summary>
    /// The toggle has finished at this point, so the button is enabled again: red means liked,
    /// white means not. Counts are fetched again because the toggle changed them.
    /// </summary>
    private void BtnCheckWhetherLikeSpaceCallBack(string spaceId, bool isLike)
    {
        btnLikeOrNoLike.enabled = true;
        if (isLike)
        {
            Debugger.Log("Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.red;
        }
        else
        {
            Debugger.Log("No Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.white;
        }

        ToolMgr.Ins.GetSpaceData(spaceId, BtnGetSpaceDataCallBack);
    }

    private void BtnGetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("newSpaceData.likes===========" + newSpaceData.likes);
        Debugger.Log("newSpaceData.views===========" + newSpaceData.views);
        likes = newSpaceData.likes;
        views = newSpaceData.views;

        txtLikesNum.text = likes;
        txtViewsNum.text = views;

    }

    /// <summary>
    /// Sets the counts directly, with no server call.
    /// </summary>
    public void UpdateLikesAndViews(string likes, string views)
    {
        this.likes = likes;
        this.views = views;
        txtLikesNum.text = this.likes;
        txtViewsNum.text = this.views;
    }

    /// <summary>
    /// Same check-then-fetch chain as after a toggle, but it leaves the button's enabled state
    /// alone.
    /// </summary>
    public void UpdateSpaceLikeOrNoLike(string spaceId)
    {
        ToolMgr.Ins.CheckWhetherLikeSpace(spaceId, UpdateGetCheckWhetherLikeSpaceCallBack);
    }

    private void UpdateGetCheckWhetherLikeSpaceCallBack(string spaceId, bool isLike)
    {
        if (isLike)
        {
            Debugger.Log("Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.red;
        }
        else
        {
            Debugger.Log("No Like");
            btnLikeOrNoLike.GetComponent<Image>().color = Color.white;
        }
        ToolMgr.Ins.GetSpaceData(spaceId, UpdateGetSpaceDataCallBack);
    }

    private void UpdateGetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        likes = newSpaceData.likes;
        views = newSpaceData.views;
        txtLikesNum.text = likes;
        txtViewsNum.text = views;
    }

    private void Update()
    {
        //UI点赞面板
        if (isEnterSpace)
        {
            // When this space is entered, the panel stays fully visible at a fixed local position,
            // and Update returns before any tracking.
            rectTf.GetComponent<CanvasGroup>().alpha = 1;
            rectTf.transform.localPosition = new Vector3(-525, -450, 0);
            return;
        }
        // When the player is inside some space other than this one, the panel is shrunk to zero
        // and moved far up. This needs the player to carry a MirrorPlayer.
        if (playerObj != null && playerObj.GetComponent<MirrorPlayer>().isEnterSpace)
        {
            rectTf.transform.localScale = Vector3.zero;
            rectTf.transform.localPosition = Vector3.up * 10000;
            return;
        }

        if (selfSpaceObj != null && playerObj != null && rectTf != null)
        {
            if (!selfSpaceObj.activeSelf)
            {
                rectTf.transform.localScale = Vector3.one * 0f;
            }
            else
            {
                rectTf.transform.localScale = Vector3.one;
                if (IsInFront(selfSpaceObj.transform))
                {
                    // The space's world position becomes screen coordinates, and the panel goes 50
                    // pixels below that point.
                    Vector3 screenPos = Camera.main.WorldToScreenPoint(selfSpaceObj.transform.position);
                    rectTf.position = screenPos - Vector3.up * 50;
                }
                else
                {
                    // Behind the camera the panel is made transparent at once. The fade below
                    // still runs in the same frame.
                    rectTf.GetComponent<CanvasGroup>().alpha = 0;
                }

                // The fade-in range is half the larger horizontal collider size plus 500. For
                // example, bounds of 400 by 200 give 200 + 500 = 700.
                float distanceMin = 0;
                var sizeX = spaceCollider.bounds.size.x;
                var sizeZ = spaceCollider.bounds.size.z;
                if (sizeX >= sizeZ)
                {
                    distanceMin = (float)sizeX / 2f + 500;
                }
                else
                {
                    distanceMin = (float)sizeZ / 2f + 500;
                }
                if (Vector3.Distance(selfSpaceObj.transform.position, playerObj.transform.position) < distanceMin)
                {
                    rectTf.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                }
                else
                {
                    rectTf.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                }
            }
        }
        else
        {
            rectTf.transform.localScale = Vector3.one * 0f;
        }
    }
    private void GetSpacePlayListCallBack()
    {
        Debugger.Log("GetSpacePlayList success");
    }
    /// <summary>
    /// A target counts as in front when it lies within 90 degrees of the camera's forward
    /// direction.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        // 计算出人物目光与盒子之间的方向向量
        Vector3 relativePos = (target.position - Camera.main.transform.position).normalized;

        // 计算内积，以确定方向向量是否在面朝方向上
        if (Vector3.Dot(Camera.main.transform.forward, relativePos) > 0)
        {
            // 方向向量在面朝方向上
            return true;
        }
        else
        {
            return false;
            // 方向向量不在面朝方向上
        }
    }
}
