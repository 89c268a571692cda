/*
 * Drives the main in-game HUD. Awake wires each HUD button to open, close or toggle panels through
 * UIMgr, switch the local player's movement mode, take screenshots or record video, and animate
 * the main camera between a follow view and a top-down overlook. It subscribes to EventMgr events
 * that push location, position, key and coin counts and world-anchored hints into the HUD, and
 * unsubscribes from them in OnDestroy. Update lazily caches the local player, its MirrorPlayer and
 * PlayerVehicleController, then shows the height bar according to the movement state and, on each
 * left click, focuses the clicked input field and locks or releases player control, copying the
 * flags to the network through the Cmd calls. A repeating timer polls the player's grade and plays
 * a level-up effect when the grade name changes, while shared state lives in the static LocalData
 * and GameStart fields.
 */
using BestHTTP.JSON.LitJson;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Battlehub.RTHandles;
using UnityEngine.EventSystems;
using Battlehub.RTCommon;
using MS;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class UIMain : UIBase
{
    #region UI组件定义
    public Text txtLocation;
    public Text txtPlayerPos;
    public Button btnCopyPlayerPos;
    public Text txtModelInfo;
    public Text txtKeysNum;// 钥匙
    public Text txtCoinsNum;// 金币

    /// <summary>
    /// True when the next recording click should start a recording and false when it should stop
    /// one. It flips after every start or stop, and SetBtnScreenInteractSprite resets it whenever
    /// the interaction type changes.
    /// </summary>
    private bool isStartRecoVideo = true;

    /// <summary>
    /// Key和Coin
    /// </summary>
    public GameObject keysAndCoinsObj;

    /// <summary>
    /// LookAd
    /// </summary>
    public GameObject addImgFuncUIObj;

    public Button btnGrade;

    public Button btnSpaces;

    public Button btnSearchSpace;

    public Button btnFly;

    public Button btnRun;

    public Button btnSelectVehicle;

    public Button btnAITalk;

    public Button btnSaveCustomImg;

    public Button btnAddCustomImg;

    public Button btnChat;

    public Image imgMessageReminder;

    public Button btnCar;

    public Button btnTask;

    public Button btnGameInstruct;

    public Button btnSettings;

    public Button btnHome;

    public Button btnSpaceAdministrators;

    public Button btnCreateNewSpace;

    /// <summary>
    /// 切换屏幕截图，视频录制功能
    /// </summary>
    public Button btnScreenInteract;

    public Button btnPlayDanceAnim;

    public Button btnAddImg;

    public Button btnOperaGuidance;
    
    public Button btnSetScreen;

    /// <summary>
    /// Each isOpen...Win flag below is true when the next click of its button opens the panel and
    /// false when that click closes it; the handlers in Awake flip the flag after every open or
    /// close.
    /// </summary>
    [HideInInspector]
    public bool isOpenSelectCarWin = true;
    [HideInInspector]
    public bool isOpenTaskWin = true;
    [HideInInspector]
    public bool isOpenSettingsWin = true;
    [HideInInspector]
    public bool isOpenPlayDanceAnimWin = true;
    [HideInInspector]
    public bool isOpenOperaGuidanceWin = true;
    [HideInInspector]
    public bool isOpenAddCustomImgWin = true;
    [HideInInspector]
    public bool isOpenSelectVehicleWin = true;
    /// <summary>
    /// Starts true; the btnGrade handler passes its current value to PlayGradeInfoWinAnim and then
    /// inverts it, and a left click that lands outside every UI element sets it back to true after
    /// closing the grade window.
    /// </summary>
    [HideInInspector]
    public bool isShowGradeInfoWin = true;
    /// <summary>
    /// 所有输入域（InputField）集合
    /// </summary>
    public List<InputField> allInputList = new List<InputField>();
    /// <summary>
    /// 不是被点击的输入域集合
    /// </summary>
    List<InputField> noActiveInputList = new List<InputField>();

    /// <summary>
    /// Mapbox数据，腾讯验证GD.txt时需隐藏（Screenshot_20221008.jpg）
    /// </summary>
    public GameObject mapboxDataObj;

    /// <summary>
    /// 到藏宝点的距离提示
    /// </summary>
    public GameObject treasDistHintObj;

    /// <summary>
    /// 小车的指引or方向位置提示
    /// </summary>
    public RectTransform rectTfCarPosHint;

    GraphicRaycaster graphicRaycasterCanvas2D;
    GameObject currGraphicRaycastObj;

    InputField currInputField;

    private RectTransform rectTfCanvas2D;

    public Button btnShoppingCart;
    public Button btnPlayGames;
    public Button btnSpaceResume;
    public Button btnShowOrHidePlayer;
    public Button btnDroneOverlook;

    /// <summary>
    /// 构造地图按钮panel
    /// </summary>
    public Button btnEditMap;

    /// <summary>
    /// The three camera tweens of the drone overlook transition. They are kept so that a new click
    /// can kill a transition that is still running before starting another, which stops two tweens
    /// from driving the camera at once.
    /// </summary>
    private Tween tweenSwitchFollowDroneMoveAnim;
    private Tween tweenSwitchFollowDroneLookAtAnim;
    private Tween tweenSwitchFollowDroneRotateAnim;

    /// <summary>
    /// True while the local player's model is hidden by btnShowOrHidePlayer and false while it is
    /// shown; the click handler reads it first and then inverts it.
    /// </summary>
    [HideInInspector]
    public bool isShowPlayer;

    public Sprite spriteReduceScreen;
    public Sprite spriteFullScreen;

    public Transform likeAndViewsPar;
    public Transform pictDescripAndUrlPar;

    public Image imagePersonalGrade;
    public Sprite[] levelIcons;

    public GameObject shippingRecordPrefab;
    public GameObject shippingRecordItemObj;

    public GameObject tipsObj;
    public GameObject donationObj;
    public Button btnTips;
    public Button btndonation;
    /// <summary>
    /// Remembers whether the player was inside a space on the previous frame, so that Update hides
    /// the tips and donation objects only once, on the frame the player leaves.
    /// </summary>
    bool isShowTipsAndDonation;

    public Button btnShippingRecord;
    public Button btnBuyProduct;

    public GameObject camLookAtSpacePosObj;
    public Button btnZoomMeeting;

    public GameObject rouletteObj;
    public Button btnRoulette;

    public GameObject heightLineObj;
    public RectTransform rectTfLine;
    public RectTransform rectTfArrow;
    public Text textPlayerHeight;
    public Slider sliderDroneCamHeight;

    public Button btnPlayerAppearance;
    public GameObject playerAppearanceObj;
    public Button btnSuperheroFly;

    int index;
    /// <summary>
    /// player, mirrorPlayer and playerVehicleController are filled in by Update, one per frame, so
    /// they stay null until the local player exists. Handlers that read these fields instead of
    /// querying PlayerRolesMaster depend on that caching having run.
    /// </summary>
    Transform player;
    MirrorPlayer mirrorPlayer;
    PlayerVehicleController playerVehicleController;

    public Button TreasureListBtn;
    public Button SwitchPlayModeBtn;
    public Button GlobalObjectsListBtn;
    public Button AddGlobalObjectBtn;
    public Button btnPlayerScreen;

    public Transform rightUIObjsRootTf;
    /// <summary>
    /// Holds the latest slide of the right-hand button group so ShowOrHideRightTopBtns can kill it
    /// before starting the next one; the last call always wins.
    /// </summary>
    private Tween tweenRightUIObjsRootMove;

    public Sprite sprSuperman;
    public Sprite sprSupergirl;

    /// <summary>
    /// Empty until the first grade response arrives. GetPersonalGradeCallBack compares each new
    /// grade to this value, so the first response only records the grade and a later, different
    /// grade triggers the level-up effect.
    /// </summary>
    private string currGradeName = "";
    #endregion

    protected override void OnEnable()
    {
        base.OnEnable();

        Debugger.Log("Application.platform：" + Application.platform.ToString());

        // The show/hide player button is hidden again on every enable, even though Awake registers
        // a click handler for it.
        btnShowOrHidePlayer.gameObject.SetActive(false);
        // 默认未全屏
        if (LocalData.isFullScreen)
        {
            // The icon follows LocalData.isFullScreen: true shows spriteFullScreen and false shows
            // spriteReduceScreen, the same pairing the btnSetScreen handler sets after it flips
            // the flag, so the icon matches the flag after a re-enable.
            btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
        }
        else
        {
            btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
        }

        btnChat.gameObject.SetActive(true);
        SwitchPlayModeBtn.gameObject.SetActive(true);
        // Unity runs Awake before OnEnable, so this makes the create-space button visible even
        // when ReactionByModeSwitch in Awake has just hidden it for Run mode; it stays visible
        // until the play mode is next switched.
        btnCreateNewSpace.gameObject.SetActive(true);
        btnSetScreen.gameObject.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();

        btnCopyPlayerPos.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            // 复制玩家坐标
            TextEditor tEditor = new TextEditor();
            // Stays empty unless the position text splits into exactly two parts, so malformed
            // text puts an empty string on the clipboard while the confirmation tip still appears.
            string copyText = "";
            string[] latitudeAndLongArr = txtPlayerPos.text.Split(',');
            if (latitudeAndLongArr.Length == 2)
            {
                // Swaps the two comma-separated parts, so "30.5,120.1" is copied as "120.1,30.5".
                copyText = latitudeAndLongArr[1] + "," + latitudeAndLongArr[0];
            }
            tEditor.text = copyText;
            tEditor.SelectAll();
            // TextEditor.Copy writes the selected text to the system clipboard, which is why the
            // text is assigned and fully selected first.
            tEditor.Copy();

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Longitude and latitude copied!");
        });


        btnGrade.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            var playerGradeScript = btnGrade.GetComponent<PlayerGrade>();
            // The current flag is passed to the animation and then inverted, so the first click
            // plays the animation with true, the next one with false, and so on.
            if (isShowGradeInfoWin)// 关闭UI
            {
                playerGradeScript.PlayGradeInfoWinAnim(isShowGradeInfoWin);
                isShowGradeInfoWin = false;
            }
            else// 打开UI
            {
                playerGradeScript.PlayGradeInfoWinAnim(isShowGradeInfoWin);
                isShowGradeInfoWin = true;
            }
        });

        SwitchPlayModeBtn.onClick.AddListener(OnClickSwitchPlayModeBtn);
        // Applies the initial play mode, Run unless set in the inspector, so the edit-only buttons
        // start hidden before any click.
        ReactionByModeSwitch();

        GlobalObjectsListBtn.onClick.AddListener(OnClickGlobalObjectsListBtn);
        TreasureListBtn.onClick.AddListener(OnClickTreasureListBtn);


        btnSpaces.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMySpaces);
        });

        btnSearchSpace.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISearchSpace);
        });

        btnChat.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // 打开聊天界面
            if (SingletonMono<UIMgr>.Ins.GetUI<UIChat>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIChat>().SwitchChatWin();
            }
        });

        btnFly.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Nothing happens until the local player has spawned; the state switch is also refused
            // while the player's isCanSwitchPlayerState is false.
            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }
            var mirrorPlayer = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
            if (mirrorPlayer.isCanSwitchPlayerState)
            {
                mirrorPlayer.SwitchToFlyMode();
            }
        });

        btnRun.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }
            var mirrorPlayer = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
            if (mirrorPlayer.isCanSwitchPlayerState)
            {
                mirrorPlayer.SwitchToWalkMode();
            }
        });

        btnSelectVehicle.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (isOpenSelectVehicleWin)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISelectVehicle);
                isOpenSelectVehicleWin = false;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UISelectVehicle);
                isOpenSelectVehicleWin = true;
            }
        });

        btnCar.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (isOpenSelectCarWin)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISelectCar);
                isOpenSelectCarWin = false;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UISelectCar);
                isOpenSelectCarWin = true;
            }
        });

        btnTask.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITreaHuntHint);
        });

        btnGameInstruct.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIGameInstruct);
        });

        btnSettings.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISettings);
        });

        btnHome.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // The current room's game name is appended to an empty string so a null name is passed
            // as an empty string rather than as null.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIQuitGame, new object[] { GameData.currRoomData.gameName + "" });
        });


        btnCreateNewSpace.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UICreateNewSpace);
        });

        btnScreenInteract.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            ScreenInteractType screenInteractType = ScreenInteractType.None;
            // When the button has no ScreenInteract child the type stays None and the switch below
            // does nothing; otherwise the button's child options are hidden before acting.
            if (btnScreenInteract.GetComponentInChildren<ScreenInteract>() != null)
            {
                screenInteractType = btnScreenInteract.GetComponentInChildren<ScreenInteract>().screenInteractType;
                btnScreenInteract.GetComponentInChildren<BtnTool>().ShowOrHideBtnChildObj(false);
            }
            switch(screenInteractType)
            {
                case ScreenInteractType.None:
                    break;
                case ScreenInteractType.TakePhotos:
                    // 截图
                    ToolMgr.Ins.TakePhotosAndSave_PC(TakePhotosAndSaveCallBack);
                    break;
                // Each click alternates between starting a recording, which tints the icon red,
                // and stopping it, which tints it white and returns the saved path through the
                // callback.
                case ScreenInteractType.RecoVideo:
                    // 视屏录制
                    if (isStartRecoVideo)
                    {
                        btnScreenInteract.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                        ToolMgr.Ins.StartRecordVideo_PC(StartRecordVideo_PCCallBack);
                        isStartRecoVideo = false;
                    }
                    else
                    {
                        btnScreenInteract.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        ToolMgr.Ins.StopRecordVideo_PC(StopRecordVideo_PCCallBack);
                        isStartRecoVideo = true;
                    }

                    break;
                case ScreenInteractType.FilmMode:
                    // 电影模式

                    break;
            }
        });

        btnSetScreen.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // The flag flips after each click: when it is true the window switches to 1920x1080
            // full screen, and when it is false to a 960x540 window, both at 60 Hz.
            if (LocalData.isFullScreen)
            {
                Screen.SetResolution(1920, 1080, true,60);
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
                LocalData.isFullScreen = false;
            }
            else
            {
                Screen.SetResolution(960, 540, false, 60);
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
                LocalData.isFullScreen = true;
            }
        });        



        btnAITalk.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOpenAI);
        });

        btnSaveCustomImg.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISaveCustomImg);
        });

        btnAddCustomImg.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (isOpenAddCustomImgWin)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAddCustomImg);
                isOpenAddCustomImgWin = false;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIAddCustomImg);
                isOpenAddCustomImgWin = true;
            }

        });

        btnPlayDanceAnim.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Dancing is refused in fly mode with a tip. The state is read through the player
            // field cached by Update, not through PlayerRolesMaster.
            if (player.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                    "Fly mode cannot dance, please switch to walking mode and try again.");
                return;
            }
            if (isOpenPlayDanceAnimWin)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayDanceAnim);
                isOpenPlayDanceAnimWin = false;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayDanceAnim);
                isOpenPlayDanceAnimWin = true;
            }

        });

        AddGlobalObjectBtn.onClick.AddListener(OnClickAddGlobalObjectBtn);

        if (btnPlayerScreen != null)
        {
            btnPlayerScreen.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio();
            });
        }

        btnOperaGuidance.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperaGuidance);
        });

        btnShoppingCart.onClick.AddListener(() =>
        {
            Debugger.Log(" btnShoppingCart !");
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIShoppingCart);
        });

        btnPlayGames.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIJoinOrCreateGame);

        });

        btnSpaceResume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
        });

        // Any exception thrown while registering the show/hide handler is swallowed, so the rest
        // of Awake still runs.
        try
        {// 隐藏、显示人物部分
            btnShowOrHidePlayer.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio();

                // The handler toggles currPlayerStateObj, the object of the player's current
                // movement state, and shows the button's second child as a marker while the player
                // is hidden.
                var player = PlayerRolesMaster.Ins.localPlayer;
                if (player == null)
                    return;

                var playerObj = player.GetComponent<MirrorPlayer>().currPlayerStateObj;

                if (isShowPlayer)
                {
                    playerObj.SetActive(true);
                    btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.zero;
                    isShowPlayer = false;
                }
                else
                {
                    playerObj.SetActive(false);
                    btnShowOrHidePlayer.transform.GetChild(1).localScale = Vector3.one;
                    isShowPlayer = true;
                }
            });
        } catch
        {

        }

        btnDroneOverlook.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();

            var player = PlayerRolesMaster.Ins.localPlayer;
            if (player == null)
                return;
            // Shows a wait hint and blocks player control for the length of the camera transition,
            // both locally and through the Cmd calls; the completion callbacks of the last tween
            // close the hint and restore control.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint);

            // Kill(false) stops a running transition without jumping it to its end, so a new
            // transition starts from wherever the camera currently is.
            if (tweenSwitchFollowDroneMoveAnim != null)
                tweenSwitchFollowDroneMoveAnim.Kill(false);
            if (tweenSwitchFollowDroneLookAtAnim != null)
                tweenSwitchFollowDroneLookAtAnim.Kill(false);
            if (tweenSwitchFollowDroneRotateAnim != null)
                tweenSwitchFollowDroneRotateAnim.Kill(false);

            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;
            if (player != null && player.GetComponent<MirrorPlayer>() != null) 
            {
                var Mplayer = player.GetComponent<MirrorPlayer>();
                Mplayer.CmdSetOtherInteracBool(true);
                Mplayer.CmdSetCanCtrlUserBool(false);
            }
            // The button stays disabled until the transition finishes, although Update also
            // recomputes its interactable state every frame from the player's interaction flags.
            btnDroneOverlook.interactable = false;
            // The enabled state of the second child's image records which camera is active:
            // enabled means the follow DroneCamera, disabled means the top-down CamDroneOverlook.
            Image imgBtnDotOut = btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
            if (!imgBtnDotOut.enabled) 
            {
                imgBtnDotOut.enabled = true;
                Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
                // Follow view: the camera moves over 1 second to 4 units behind and 3.7 units
                // above the player while turning to look at a point 2 units above the player; it
                // then rotates for 0.3 seconds to the drone camera's stored pitch before
                // DroneCamera takes over.
                Vector3 towardOverlookPoint = player.position + player.forward * -4 + Vector3.up * 3.7f;
                tweenSwitchFollowDroneMoveAnim = Camera.main.transform.DOMove(towardOverlookPoint, 1);
                Vector3 playerUpPos = player.position + Vector3.up * 2;
                tweenSwitchFollowDroneLookAtAnim = Camera.main.transform.DODynamicLookAt(playerUpPos, 1).OnComplete(() => 
                {
                    // Only the pitch is replaced by currDroneCamRotateX; the yaw and roll reached
                    // by the look-at tween are kept.
                    Vector3 targetEuler = new Vector3(Camera.main.GetComponent<DroneCamera>().currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                    tweenSwitchFollowDroneRotateAnim = Camera.main.transform.DORotate(targetEuler, 0.3f).OnComplete(() =>
                    {
                        Camera.main.GetComponent<DroneCamera>().enabled = true;
                        SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null) 
                        {
                            var Mplayer = player.GetComponent<MirrorPlayer>();
                            Mplayer.CmdSetOtherInteracBool(false);
                            Mplayer.CmdSetCanCtrlUserBool(true);
                        }
                        btnDroneOverlook.interactable = true;
                    });
                });
            }
            else
            {
                imgBtnDotOut.enabled = false;
                Camera.main.GetComponent<DroneCamera>().enabled = false;
                CamDroneOverlook camDroneOverlook = Camera.main.GetComponent<CamDroneOverlook>();
                // Overlook view: the camera moves over 1 second to currHeightOffset above the
                // player and rotates to a 90 degree pitch, looking straight down with the player's
                // yaw, before CamDroneOverlook is re-enabled.
                Vector3 targetPos = player.position + Vector3.up * camDroneOverlook.currHeightOffset;
                tweenSwitchFollowDroneMoveAnim = Camera.main.transform.DOMove(targetPos, 1);
                Vector3 playerEuler = player.eulerAngles;
                Vector3 targetEuler = new Vector3(90, playerEuler.y, 0);
                tweenSwitchFollowDroneRotateAnim = Camera.main.transform.DORotate(targetEuler, 1).OnComplete(() =>
                {
                    camDroneOverlook.enabled = true;
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHint);
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    if (player != null && player.GetComponent<MirrorPlayer>() != null) 
                    {
                        var Mplayer = player.GetComponent<MirrorPlayer>();
                        Mplayer.CmdSetOtherInteracBool(false);
                        Mplayer.CmdSetCanCtrlUserBool(true);
                    }
                    btnDroneOverlook.interactable = true;
                });
            }

        });




        if (btnTips != null)
        {
            btnTips.onClick.AddListener(() =>
            {
                // Both buttons open the same panel; Constant.isDonationBtn is set before opening
                // it so the panel knows which of the two was pressed.
                Constant.isDonationBtn = false;
                Debugger.Log(" btnTips !");
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITipsAndDonation);
            });
        }
        if (btndonation != null)
        {
            btndonation.onClick.AddListener(() =>
            {
                Constant.isDonationBtn = true;
                Debugger.Log(" btndonation !");
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITipsAndDonation);
            });
        }

        if (btnShippingRecord != null)
        {
            btnShippingRecord.onClick.AddListener(() =>
            {
                Debugger.Log(" btnShippingRecord !");
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIShippingRecord);
            });
        }

        if (btnBuyProduct != null)
        {
            btnBuyProduct.onClick.AddListener(() =>
            {
                Debugger.Log(" btnBuyGoods !");
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceOfProduct);
            });
        }

        btnEditMap.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISaveEditMap);
        });

        // Each event handler below takes a single object argument; several expect an object array
        // with the values in a fixed order. OnDestroy removes all nine.
        EventMgr.Ins.AddEvent(EventTypes.UpdateLocationInfo, UpdateLocationInfo);
        EventMgr.Ins.AddEvent(EventTypes.UpdatePlayerPos, UpdatePlayerPos);
        EventMgr.Ins.AddEvent(EventTypes.UpdateModelInfo, UpdateModelInfo);
        EventMgr.Ins.AddEvent(EventTypes.UpdatePlayerKeysNumber, UpdatePlayerKeysNumber);
        EventMgr.Ins.AddEvent(EventTypes.UpdatePlayerCoinsNumber, UpdatePlayerCoinsNumber);
        EventMgr.Ins.AddEvent(EventTypes.UpdateTreasDistHint, UpdateTreasDistHint);
        EventMgr.Ins.AddEvent(EventTypes.UpdateCarPosHint, UpdateCarPosHint);
        EventMgr.Ins.AddEvent(EventTypes.UpdateAddImgUIPos, UpdateAddImgUIPos);
        EventMgr.Ins.AddEvent(EventTypes.SetAddImgBtnActive, SetAddImgBtnActive);

        rectTfCanvas2D = SingletonMono<UIMgr>.Ins.canvas2D.GetComponent<RectTransform>();


        // Requests the initial key and coin counts; the results are expected to come back through
        // the UpdatePlayerKeysNumber and UpdatePlayerCoinsNumber events registered above.
        TreasureMgr.Ins.GetPlayerKeysData();
        TreasureMgr.Ins.GetPlayerCoinsData();

        Debugger.Log("GetSpaceProductsData ShowObjUIInfo  ！");
        if (LocalData.isClient)
        {
            ServerSpaceDataRequester spaceMethod = new ServerSpaceDataRequester();
            StartCoroutine(spaceMethod.GetSpaceProductsData());
        }
        // The shipping record button is hidden right after its handler is registered, so it only
        // appears if something else activates it.
        btnShippingRecord.gameObject.SetActive(false);

        if (btnRoulette != null)
        {
            btnRoulette.onClick.AddListener(() =>
            {
                Debugger.Log(" btnRoulette !");
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRouletteCarryChips);
            });
        }

        if (LocalData.isHost || LocalData.isClient)
        {
            // Polls the grade 0.2 seconds after start and then every 5 seconds, only on a host or
            // client; the timer lasts as long as this component.
            InvokeRepeating("RealTimeGetGradeData", 0.2f, 5f);
        }

        sliderDroneCamHeight.onValueChanged.AddListener((float sliderValue) =>
        {
            var camDrone = Camera.main.GetComponent<DroneCamera>();

            float camDroneRotateX = 0;
            // Maps the 0..1 slider linearly onto the drone camera's pitch range, with 0 giving the
            // maximum and 1 the minimum. With a minimum of 10 and a maximum of 90 the interval is
            // 1/80: a value of 0.8 takes the first branch, 10 + 0.2*80 = 26, and 0.5 takes the
            // second, 90 - 0.5*80 = 50; both branches give 40 at the 5/8 split.
            float sliderValueInterval = 1 / (camDrone.maxDroneCamRotateX - camDrone.minDroneCamRotateX);
            float droneCamRotateXStep = 0;
            if (sliderValue >= 5f / 8)
            {
                droneCamRotateXStep = 1 - sliderValue;
                camDroneRotateX = -(-camDrone.minDroneCamRotateX - droneCamRotateXStep / sliderValueInterval);
            }
            else
            {
                droneCamRotateXStep = sliderValue;
                camDroneRotateX = camDrone.maxDroneCamRotateX - droneCamRotateXStep / sliderValueInterval;
            }


            // Only the stored pitch changes here; the follow transition above reads it when it
            // rotates the camera.
            camDrone.currDroneCamRotateX = camDroneRotateX;
        });

        btnPlayerAppearance.onClick.AddListener(() => 
        {
            AudioMgr.Ins.PlayClickAudio();
            if (playerAppearanceObj.activeSelf)
            {
                playerAppearanceObj.SetActive(false);
            }
            else
            {
                playerAppearanceObj.SetActive(true);
            }
        });
        btnSuperheroFly.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Requires the cached player and MirrorPlayer, a permitted state switch, and a player
            // that is neither in another interaction nor barred from control.
            if (player == null)
                return;
            if (mirrorPlayer == null)
                return;
            if (!mirrorPlayer.isCanSwitchPlayerState)
                return;
            if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
            {
                mirrorPlayer.SwitchToSuperheroFlyMode(); 
            }
        });
        Image iconSuperheroFly = btnSuperheroFly.transform.Find("Icon").GetComponent<Image>();
        // Picks the fly icon from the last underscore-separated part of the avatar skin name, so
        // "Skin_03_Female" shows the supergirl sprite. A suffix other than Male or Female keeps
        // the icon assigned in the scene, and an empty skin name falls back to the superman
        // sprite.
        if (!string.IsNullOrEmpty(GameStart.AvatarSkin))
        {
            var avatarSkinArr = GameStart.AvatarSkin.Split("_");
            Debugger.Log("avatarSkinArr skin name=========" + avatarSkinArr[avatarSkinArr.Length - 1]);

            if (avatarSkinArr[avatarSkinArr.Length - 1] == "Male")
                iconSuperheroFly.sprite = sprSuperman;

            if (avatarSkinArr[avatarSkinArr.Length - 1] == "Female")
                iconSuperheroFly.sprite = sprSupergirl;
        }
        else
        {
            iconSuperheroFly.sprite = sprSuperman;
        }
    }
    public void ShowOrHideSuperheroFlyBtn(bool isShow)
    {
    }

    /// <summary>
    /// Teleports the player vertically to the height picked on the slider when the pointer is
    /// released, and is ignored while loading. The displayed player height is subtracted from the
    /// current y to find a base level, and the slider value times 1000 is added back: with y at
    /// 120, a shown height of "20" and a slider value of 0.3, the base is 100 and the new y is 400.
    /// </summary>
    public void OnHeightSliderPointerUp()
    {
        if (LocalData.isLoading)
            return;
        Slider sliderHeight = heightLineObj.GetComponentInChildren<Slider>();
        // The slider stays disabled until IEDelayActiveDroneCamera re-enables it, so it cannot
        // fire another teleport mid-jump.
        sliderHeight.enabled = false;

        // float.Parse throws if the height text is not a number, so UpdatePlayerHeight must have
        // set it beforehand.
        float playHeight = float.Parse(textPlayerHeight.text);

        Vector3 currPos = player.transform.position;
        float pos0 = currPos.y - playHeight;

        float targetY = sliderHeight.value * 1000;

        var drone = Camera.main.GetComponent<DroneCamera>();
        var fly = player.GetComponent<DroneMovement>();
        var rigi = player.GetComponent<Rigidbody>();

        // Flight input, the camera's drone binding and physics are switched off before the jump so
        // nothing pulls the player back during the move.
        fly.enabled = false;
        drone.ourDrone = null;
        drone.pickedMyDrone = false;
        rigi.isKinematic = true;

        Vector3 cameraEuler = Camera.main.transform.eulerAngles;
        player.transform.position = new Vector3(currPos.x, pos0 + targetY, currPos.z);
        // The camera is placed behind and above the new position using the drone camera's
        // positionBehindDrone offsets, while its previous rotation is restored so the view does
        // not turn.
        Camera.main.transform.position =
            player.transform.position + player.transform.forward * drone.positionBehindDrone.z + Vector3.up * drone.positionBehindDrone.y;
        Camera.main.transform.eulerAngles = cameraEuler;

        // Restarting the coroutine by name means only one delayed reactivation is pending at a
        // time.
        StopCoroutine("IEDelayActiveDroneCamera");
        StartCoroutine("IEDelayActiveDroneCamera");
    }

    /// <summary>
    /// Re-enables flight half a second after a height jump, first zeroing the tilt and scroll
    /// values so no motion from before the jump continues, then rebinding the drone camera to the
    /// player and giving it back to physics.
    /// </summary>
    IEnumerator IEDelayActiveDroneCamera()
    {
        yield return new WaitForSeconds(0.5f);
        var drone = Camera.main.GetComponent<DroneCamera>();
        var fly = player.GetComponent<DroneMovement>();
        var rigi = player.GetComponent<Rigidbody>();
        fly.tiltAmountSideways = 0;
        fly.tiltVelocitySideways = 0;
        fly.tiltAmountForward = 0;
        fly.tiltVelocityForward = 0;
        drone.zScrollValue = 0;
        drone.yScrollValue = 0;
        drone.zScrollAmountSensitivityTemp = 0;
        drone.yScrollAmountSensitivityTemp = 0;
        drone.pickedMyDrone = true;
        drone.ourDrone = player.gameObject;
        fly.enabled = true;
        rigi.isKinematic = false;
        heightLineObj.GetComponentInChildren<Slider>().enabled = true;
    }

    #region  Get Personal Grade
    /// <summary>
    /// Parses the grade JSON into the GameStart fields and refreshes the grade badge; an empty
    /// response is ignored. The level-up effect is only loaded when a grade was already known and
    /// the new grade name differs, and the grade text is hidden at zero scale and alpha so
    /// LoadAssetCompletedCallBack can animate it in.
    /// </summary>
    void GetPersonalGradeCallBack(string personalGradestring)
    {
        if (!string.IsNullOrEmpty(personalGradestring))
        {
            PersonalGradeInfo personalGradeInfo = JsonMapper.ToObject<PersonalGradeInfo>(personalGradestring);
            GameStart.integral = personalGradeInfo.data.integral.ToString();
            GameStart.exp = personalGradeInfo.data.exp;
            GameStart.grade = personalGradeInfo.data.grade;
            GameStart.propportion = personalGradeInfo.data.propportion;

            var personalGradeText = btnGrade.GetComponentInChildren<Text>();
            if (!string.IsNullOrEmpty(currGradeName) && !currGradeName.Equals(GameStart.grade))
            {
                var levelUpEffectAssetName = "Text_Effect_41";
                AssetMgr.Ins.LoadAsset<GameObject>(levelUpEffectAssetName, LoadAssetCompletedCallBack);
                personalGradeText.transform.localScale = Vector3.zero;
                personalGradeText.GetComponent<CanvasGroup>().alpha = 0;
                personalGradeText.text = GameStart.grade;
            }
            setPersonalGradeImage();
            currGradeName = GameStart.grade;
        }

    }
    void GetPersonalGradeErrorCallBack(string error)
    {
        Debugger.Log(error);
    }

    void RealTimeGetGradeData()
    {
        ToolMgr.Ins.GetPersonalGrade(GetPersonalGradeCallBack, GetPersonalGradeErrorCallBack);
    }

    /// <summary>
    /// Spawns the loaded level-up effect under the effects camera at local z 10 and destroys it
    /// after 5 seconds. The grade text then scales to half size in 0.3 seconds and fades in over
    /// 0.5 seconds, after which IEDelayHideGradeName waits another 0.5 seconds and fades it out
    /// over 1 second.
    /// </summary>
    void LoadAssetCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
            return;
        GameObject effectText = Instantiate(assetObj as GameObject);
        effectText.name = assetObj.name;
        var effectCanvas = SingletonMono<UIMgr>.Ins.CameraEffects.transform;
        effectText.transform.parent = effectCanvas;
        effectText.transform.localPosition = new Vector3(0, 0, 10);
        effectText.transform.localEulerAngles = Vector3.zero;
        effectText.transform.localScale = Vector3.one;

        Destroy(effectText, 5);

        var personalGradeText = btnGrade.GetComponentInChildren<Text>();
        personalGradeText.transform.DOScale(Vector3.one * 0.5f, 0.3f);
        personalGradeText.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(() =>
        {
            StopCoroutine(IEDelayHideGradeName());
            StartCoroutine(IEDelayHideGradeName());
        });
    }

    private IEnumerator IEDelayHideGradeName()
    {
        yield return new WaitForSeconds(0.5f);
        var personalGradeText = btnGrade.GetComponentInChildren<Text>();
        personalGradeText.GetComponent<CanvasGroup>().DOFade(0, 1f);

    }

    /// <summary>
    /// Shows the current grade icon together with the next grade's icon; at the last entry of
    /// levelIcons the current icon is reused as the next one. levelIcons must have an entry for
    /// every index getPersonalGrade can return, up to 8.
    /// </summary>
    void setPersonalGradeImage()
    {
        if (!string.IsNullOrEmpty(GameStart.grade))
        {
            int gradeIndex = getPersonalGrade(GameStart.grade);
            var currGradeIcon = levelIcons[gradeIndex];
            Sprite nextGradeIcon = null;
            if (gradeIndex < levelIcons.Length - 1)
            {
                nextGradeIcon = levelIcons[gradeIndex + 1];
            }
            else
            {
                nextGradeIcon = levelIcons[gradeIndex];
            }
            // GameStart.exp must be an integer string, as int.Parse throws otherwise; the 10
            // passed next is given to UpdateGradeInfo as a fixed value with the experience.
            int expValue = int.Parse(GameStart.exp);
            // exp根网页上的对应必须是一样的，要么全改要么全不改
            var playerGrade = btnGrade.GetComponent<PlayerGrade>();
            playerGrade.UpdateGradeInfo(currGradeIcon, GameStart.grade, expValue, 10, nextGradeIcon);
        }
    }
    /// <summary>
    /// Maps a grade name to its icon index, from Beginner at 0 to Unreal at 8; the names must match
    /// exactly, and any other name falls back to 0, the same as Beginner.
    /// </summary>
    int getPersonalGrade(string personalGradeValue)
    {
        int personalGrade = 0;
        switch (personalGradeValue)
        {
            case "Beginner":
                personalGrade = 0;
                break;
            case "Apprentice":
                personalGrade = 1;
                break;
            case "Fellow":
                personalGrade = 2;
                break;
            case "Expert":
                personalGrade = 3;
                break;
            case "Senior":
                personalGrade = 4;
                break;
            case "Master":
                personalGrade = 5;
                break;
            case "Grand Master":
                personalGrade = 6;
                break;
            case "Legend":
                personalGrade = 7;
                break;
            case "Unreal":
                personalGrade = 8;
                break;
            default:
                personalGrade = 0;
                break;
        }

        return personalGrade;
    }
    #endregion

    #region 身高
    /// <summary>
    /// Shows the height text and moves the arrow to half the height, clamped to 0..500: a height of
    /// 300 places the arrow at 150 and 1200 places it at 500. float.Parse throws on text that is
    /// not a number.
    /// </summary>
    public void UpdatePlayerHeight(string playerHeight)
    {
        textPlayerHeight.text = playerHeight;

        var arrowPos = rectTfArrow.localPosition;
        float arrow_Y = float.Parse(playerHeight) / 2;
        if (arrow_Y >= 500)
            arrow_Y = 500;
        
        if (arrow_Y <= 0)
            arrow_Y = 0;

        rectTfArrow.localPosition = new Vector3(arrowPos.x, arrow_Y);

    }
    #endregion
    #region CustomImg
    /// <summary>
    /// Places the uploaded sprite in the current space at y 3.01 and at whole-number x and z from 0
    /// to 9, because Random.Range with integer arguments excludes its upper bound. The collider,
    /// ExposeToEditor and an ObjectCtrl marked CustomImg let it be picked and edited like other
    /// placed objects.
    /// </summary>
    void UploadCustomImgCallBack(Sprite sprite)
    {
        GameObject spriteGameObj = new GameObject("Test Sprite");
        spriteGameObj.transform.parent = LocalData.currEnterSpaceObj.transform;
        spriteGameObj.transform.localPosition = new Vector3(Random.Range(0, 10), 3.01f, Random.Range(0, 10));
        spriteGameObj.AddComponent<BoxCollider>();
        spriteGameObj.AddComponent<ExposeToEditor>();
        spriteGameObj.AddComponent<ObjectCtrl>().objectType = ObjectType.CustomImg;

        spriteGameObj.AddComponent<SpriteRenderer>().sprite = sprite;
    }
    #endregion

    #region Web screenshot，screen video
    private void TakePhotosAndSaveCallBack(string path)
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Photo saved!\nPath:" + path + ".");
    }
    private void StartRecordVideo_PCCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Start screen recording!");
    }
    private void StopRecordVideo_PCCallBack(string totalPath)
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Screen recording completed!\nPath:" + totalPath + ".");
    }

    #endregion



    public override void FocusIn()
    {
        base.FocusIn();
        // Caches the 2D canvas raycaster each time this UI gains focus.
        graphicRaycasterCanvas2D = SingletonMono<UIMgr>.Ins.canvas2D.GetComponent<GraphicRaycaster>();

        // 初始化关闭显示藏宝箱距离的Obj
        if (NetData.serverTreasureBoxObj == null)
        {
            // Hides the treasure distance hint when no treasure box exists on the server;
            // UpdateTreasDistHint shows it again once a hint arrives.
            treasDistHintObj.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the key and coin counters for the GROUND and WATER scenes; any other scene name leaves
    /// them where they are.
    /// </summary>
    public void SetKeyUIPos(string SceneName)
    {
        if (SceneName == "GROUND")
        {
            keysAndCoinsObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(184, -173);

        }
        if (SceneName == "WATER")
        {
            keysAndCoinsObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(184, -42);

        }
    }

    public void SetMapboxDataActive(bool isActive)
    {
        if (isActive)
        {
            mapboxDataObj.SetActive(true);
        }
        else
        {
            mapboxDataObj.SetActive(false);
        }
    }

    /// <summary>
    /// 更新经纬度信息
    /// </summary>
    /// <param name="args">经纬度</param>
    private void UpdateLocationInfo(object args)
    {
        var value = args.ToString();
        txtLocation.text = value;
    }

    /// <summary>
    /// 更新玩家坐标，复制坐标按钮显隐控制
    /// </summary>
    private void UpdatePlayerPos(object args)
    {
        var value = args.ToString();
        txtPlayerPos.text = value;
        // The copy button is shown only while position text exists; the activeSelf checks avoid
        // calling SetActive again on every update.
        if (string.IsNullOrEmpty(txtPlayerPos.text))
        {
            // 没有玩家坐标信息，则隐藏copy按钮
            if (btnCopyPlayerPos.gameObject.activeSelf)
            {
                btnCopyPlayerPos.gameObject.SetActive(false);
            }
        }
        else
        {
            // 有玩家坐标信息，则显示copy按钮
            if (!btnCopyPlayerPos.gameObject.activeSelf)
            {
                btnCopyPlayerPos.gameObject.SetActive(true);
            }
        }
    }

    private void UpdateModelInfo(object args)
    {
        txtModelInfo.text = args.ToString();
    }

    private void UpdatePlayerKeysNumber(object args)
    {
        txtKeysNum.text = args.ToString();//玩家拥有钥匙数量
    }

    private void UpdatePlayerCoinsNumber(object args)
    {
        txtCoinsNum.text = args.ToString();//玩家拥有金币数量
    }

    /// <summary>
    /// 更新藏宝点显示与隐藏，及显示的内容
    /// </summary>
    /// <param name="args">显示与隐藏以及距离</param>
    private void UpdateTreasDistHint(object args)
    {
        // Expects an object array of the visibility flag, as anything whose string parses as a
        // bool, and the distance. A false flag leaves the hint exactly as it is rather than hiding
        // it.
        object[] e = args as object[];
        bool isShow = bool.Parse(e[0].ToString());
        string dist = e[1].ToString();

        if (isShow)
        {
            if (!treasDistHintObj.activeSelf)
            {
                treasDistHintObj.SetActive(true);
            }
            // The distance is shown as received with an "m" suffix, for example "25" becomes
            // "25m".
            treasDistHintObj.GetComponentInChildren<Text>().text = dist + "m";
        }
    }

    private void UpdateCarPosHint(object args)
    {
        // Expects an object array of the visibility flag, the player's car transform and the car
        // point transform, in that order.
        object[] objArr = args as object[];
        bool isShow = bool.Parse(objArr[0].ToString());
        var playerCar = objArr[1] as Transform;
        var carPoint = objArr[2] as Transform;

        if (isShow)
        {
            // The hint follows the car's screen position only while the car is in front of the
            // camera; behind the camera its alpha is set to 0.
            if (isInFront(playerCar))
            {
                var playerLocalPos = Camera.main.WorldToScreenPoint(playerCar.position);
                rectTfCarPosHint.position = playerLocalPos + Vector3.up * 1;
            }
            else
            {
                rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
            }

            // The hint fades toward full alpha while the car is more than 6 units from the car
            // point and toward 0 when closer. Each call moves it by Time.deltaTime*5 of the
            // remaining gap, so at 60 fps one call takes alpha from 0 to about 0.083.
            if (Vector3.Distance(playerCar.position, carPoint.position) > 6)
            {
                float alphaTemp = rectTfCarPosHint.GetComponent<CanvasGroup>().alpha;
                rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alphaTemp, 1, Time.deltaTime * 5);
            }
            else
            {
                float alphaTemp = rectTfCarPosHint.GetComponent<CanvasGroup>().alpha;
                rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(alphaTemp, 0, Time.deltaTime * 5);
            }


        }
        else
        {
            rectTfCarPosHint.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    /// <summary>
    /// 3D UGUI 转2D UGUI（可以在深度测试开启的情况下显示）
    /// 更新自定义图片ui提示的位置
    /// </summary>
    /// <param name="args">是否显示，3d物体的坐标</param>
    private void UpdateAddImgUIPos(object args)
    {
        // Expects an object array of the visibility flag and the world transform to follow. The
        // hint is shown only while the flag is true and the target is in front of the camera,
        // placed at the target's screen point shifted 50 units down.
        object[] objArr = args as object[];
        bool isShow = bool.Parse(objArr[0].ToString());
        var worldTf = objArr[1] as Transform; 

        if (isShow)
        {
            if (isInFront(worldTf))//自己表现正常
            {
                if (!addImgFuncUIObj.activeSelf)
                {
                    addImgFuncUIObj.SetActive(true);
                }
                var worldPos = Camera.main.WorldToScreenPoint(worldTf.position);
                addImgFuncUIObj.transform.position = worldPos - Vector3.up * 50;
            }
            else
            {
                if (addImgFuncUIObj.activeSelf)
                {
                    addImgFuncUIObj.SetActive(false);
                }
            }
        }
        else
        {
            if (addImgFuncUIObj.activeSelf)
            {
                addImgFuncUIObj.SetActive(false);
            }
        }
    }

    private void SetAddImgBtnActive(object args)
    {
        // Only the Button component is switched, so the button stays visible but stops reacting to
        // clicks while disabled.
        bool isActive = bool.Parse(args.ToString());
        if (isActive)
        {
            btnAddImg.enabled = true;
        }
        else
        {
            btnAddImg.enabled = false;
        }
    }

    public bool isInFront(Transform target)
    {
        //计算player与target的方向向量，单位向量
        Vector3 dir = (target.position - Camera.main.transform.position).normalized;
        //根据点乘公式：m·n = |m| |n| cos@;当 |m|=1，|n|=1;有 m·n = cos@  得 cos@等于方向向量与摄像机forward向量的点乘结果
        if (Vector3.Dot(Camera.main.transform.forward, dir) > 0)
        {
            //如果 cos@ > 0，则代表夹角小于 90度。
            return true;
        }
        // A target exactly beside the camera, where the dot product is 0, also counts as not in
        // front.
        return false;
    }

    /// <summary>
    /// Converts a world position into coordinates centred on the canvas: the viewport fraction is
    /// scaled by the canvas size and half the size is subtracted, so on a canvas 1920 wide a
    /// viewport x of 0.75 gives 1440 - 960 = 480.
    /// </summary>
    public static Vector2 WorldToUGUIPosition(RectTransform canvasRectTransform, Vector3 worldPosition)
    {
        Vector2 viewPos = Camera.main.WorldToViewportPoint(worldPosition);
        return new Vector2(((canvasRectTransform.rect.width * viewPos.x) - (canvasRectTransform.rect.width * 0.5f)),
            ((canvasRectTransform.rect.height * viewPos.y) - (canvasRectTransform.rect.height * 0.5f)));
    }

    protected override void Update()
    {
        base.Update();

        // Each missing reference is looked up and the frame ends there, so the player, its
        // MirrorPlayer and its vehicle controller are filled in on successive frames, and the rest
        // of Update runs only once all three are found.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
        if (mirrorPlayer == null)
        {
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
            return;
        }
        if (playerVehicleController == null)
        {
            playerVehicleController = player.GetComponent<PlayerVehicleController>();
            return;
        }

        // The height bar is hidden while running or in ClonePlayer, shown in the air states, and
        // in a car shown only while the vehicle controller's isRunState is false; any other state
        // leaves it unchanged.
        if (mirrorPlayer.currPlayerState == "Run" || mirrorPlayer.currPlayerState == "ClonePlayer")
        {
            if (heightLineObj.activeSelf)
            {
                heightLineObj.SetActive(false);
            }
        }
        if (mirrorPlayer.currPlayerState == "Car")
        {
            if (playerVehicleController.isRunState)
            {
                if (heightLineObj.activeSelf)
                {
                    heightLineObj.SetActive(false);
                }
            }
            else
            {
                if (!heightLineObj.activeSelf)
                {
                    heightLineObj.SetActive(true);
                }
            }
        }
        if (mirrorPlayer.currPlayerState == "Fly" || mirrorPlayer.currPlayerState == "Dragon" || mirrorPlayer.currPlayerState == "Warjet" || mirrorPlayer.currPlayerState == "Helicopter")
        {
            if (!heightLineObj.activeSelf)
            {
                heightLineObj.SetActive(true);
            }
        }

        // All click handling below, as well as the tips and overlook button updates, is skipped
        // while the player's isCanDoubleClick is false.
        if (!mirrorPlayer.isCanDoubleClick)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            StopCoroutine("IEWhetherClickInputField");
            StartCoroutine("IEWhetherClickInputField");
        };

        if(Input.GetMouseButtonDown(0) && !mirrorPlayer.isLoading)
        {
            // A left click over UI that has a selected object activates the input field whose name
            // matches it and takes control away from the player; fields are matched by name, and
            // the loop stops at the first match, so only fields listed before it are deactivated.
            List<InputField> inputFieldList = SingletonMono<UIMgr>.Ins.inputFieldsList;
            if (EventSystem.current.IsPointerOverGameObject())
            {
                var mouseCurrSelectObj = EventSystem.current.currentSelectedGameObject;
                if (mouseCurrSelectObj != null)
                {
                    //输入域激活
                    for (int i = 0; i < inputFieldList.Count; i++)
                    {
                        if (inputFieldList[i].name == mouseCurrSelectObj.name)
                        {
                            inputFieldList[i].ActivateInputField();
                            inputFieldList[i].Select();

                            currInputField = inputFieldList[i];

                            LocalData.isActiveMapBoxInputField = true;

                            LocalData.isCanCtrlUser = false;
                            LocalData.isOtherInterac = true;
                            mirrorPlayer.CmdSetOtherInteracBool(true);
                            mirrorPlayer.CmdSetCanCtrlUserBool(false);

                            break;
                        }
                        else
                        {
                            //输入域去激活
                            inputFieldList[i].DeactivateInputField();
                        }
                    }
                }
                else
                {
                    //输入域去激活
                    for (int i = 0; i < inputFieldList.Count; i++)
                    {
                        // A click over UI with nothing selected, or outside any UI, deactivates
                        // every input field. Control returns to the player unless a treasure or a
                        // quest answer is open, in which case control stays locked so typing can
                        // continue; either way the grade window is closed.
                        inputFieldList[i].DeactivateInputField();
                    }
                    if (LocalData.isOpenTreasure || LocalData.isStartAnswerQuest)
                    {// 不能控制玩家，保证可输入文字

                        LocalData.isActiveMapBoxInputField = false;

                        LocalData.isCanCtrlUser = false;
                        LocalData.isOtherInterac = true;
                        mirrorPlayer.CmdSetOtherInteracBool(true);
                        mirrorPlayer.CmdSetCanCtrlUserBool(false);
                    }
                    else
                    {
                        LocalData.isCanCtrlUser = true;
                        LocalData.isOtherInterac = false;
                        mirrorPlayer.CmdSetOtherInteracBool(false);
                        mirrorPlayer.CmdSetCanCtrlUserBool(true);
                    }

                    var playerGrade = btnGrade.GetComponent<PlayerGrade>();
                    playerGrade.PlayGradeInfoWinAnim(false);
                    isShowGradeInfoWin = true;



                }

            }
            else
            {
                //输入域去激活
                for (int i = 0; i < inputFieldList.Count; i++)
                {
                    inputFieldList[i].DeactivateInputField();
                }
                if (LocalData.isOpenTreasure || LocalData.isStartAnswerQuest)
                {// 不能控制玩家，保证可输入文字

                    LocalData.isActiveMapBoxInputField = false;

                    LocalData.isCanCtrlUser = false;
                    LocalData.isOtherInterac = true;
                    mirrorPlayer.CmdSetOtherInteracBool(true);
                    mirrorPlayer.CmdSetCanCtrlUserBool(false);
                }
                else
                {
                    LocalData.isCanCtrlUser = true;
                    LocalData.isOtherInterac = false;
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                }

                var playerGrade = btnGrade.GetComponent<PlayerGrade>();
                playerGrade.PlayGradeInfoWinAnim(false);
                isShowGradeInfoWin = true;
            }
        }

        // Entering a space only records the flag; leaving one hides the tips and donation objects,
        // each only if its feature is supported.
        if (mirrorPlayer.isEnterSpace)
        {
            if (!isShowTipsAndDonation)
            {
                isShowTipsAndDonation = true;
            }
        }
        else
        {
            if (isShowTipsAndDonation)
            {
                isShowTipsAndDonation = false;
                if (LocalData.isSupportTips)
                    tipsObj.SetActive(false);
                if (LocalData.isSupportDonation)
                    donationObj.SetActive(false);
            }
        }
        // The overlook button is clickable only while the player is free of other interactions and
        // may be controlled.
        if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
        {
            if (btnDroneOverlook != null) 
            {
                btnDroneOverlook.interactable = true;
            }
        }
        else
        {
            if (btnDroneOverlook != null)
            {
                btnDroneOverlook.interactable = false;
            }
        }
    }

    /// <summary>
    /// Runs on every left click: it takes UIMgr's current input field list, waits 0.3 seconds so
    /// focus can settle, then sorts the fields into focused and not focused, collecting the
    /// unfocused ones in noActiveInputList.
    /// </summary>
    private IEnumerator IEWhetherClickInputField()
    {
        allInputList = SingletonMono<UIMgr>.Ins.inputFieldsList;
        noActiveInputList.Clear();
        yield return new WaitForSeconds(.3f);
        for (int i = 0; i < allInputList.Count; i++)
        {
            if (allInputList[i].isFocused)
            {
                if (PlayerRolesMaster.Ins.playerFly != null)
                {
                    var playerFlyTf = PlayerRolesMaster.Ins.playerFly.transform;
                }
            }
            else
            {
                //未激活的输入域添加到集合
                if (!noActiveInputList.Contains(allInputList[i]))
                {
                    noActiveInputList.Add(allInputList[i]);
                }
            }

            if (noActiveInputList.Count == allInputList.Count && !LocalData.isOpenTreasure && !LocalData.isStartAnswerQuest)
            {
            }
        }
    }

    /// <summary>
    /// Only the exact strings "Show" and "Close" change the screen-mode button; any other value is
    /// ignored.
    /// </summary>
    public void JsSetBtnActive(string isActive)
    {
        if (isActive == "Show")
        {
            btnSetScreen.gameObject.SetActive(true);
        }
        if(isActive == "Close")
        {
            btnSetScreen.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the screen interaction mode by enum name; Enum.Parse throws on a name that is not a
    /// ScreenInteractType. The recording flag is cleared and the icon turned white, then set true
    /// only for RecoVideo, so the sprite callback starts a new recording right after switching to
    /// that mode.
    /// </summary>
    public void SetBtnScreenInteractSprite(string spriName)
    {
        isStartRecoVideo = false;
        btnScreenInteract.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        switch ((ScreenInteractType)System.Enum.Parse(typeof(ScreenInteractType), spriName))
        {
            case ScreenInteractType.RecoVideo:
            //视频录制
            isStartRecoVideo = true;
            break;

            case ScreenInteractType.TakePhotos:

            break;
            case ScreenInteractType.FilmMode:
            //电影模式

            break;
        }
        AssetMgr.Ins.LoadAsset<Sprite>(spriName, LoadSpriteCompletedCallBack);
    }

    /// <summary>
    /// Shows the loaded sprite on the button and then acts on it at once: a sprite named TakePhotos
    /// takes a screenshot, and one named RecoVideo starts or stops recording according to the flag,
    /// so the sprite assets must carry the enum names.
    /// </summary>
    void LoadSpriteCompletedCallBack(UnityEngine.Object assetObj)
    {
        if (assetObj == null)
            return;
        btnScreenInteract.transform.GetChild(0).GetComponent<Image>().sprite = assetObj as Sprite;
        if (assetObj.name == "TakePhotos")
        {
            // 截图
            ToolMgr.Ins.TakePhotosAndSave_PC(TakePhotosAndSaveCallBack);
        }
        if (assetObj.name == "RecoVideo")
        {
            if (isStartRecoVideo)
            {
                btnScreenInteract.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                ToolMgr.Ins.StartRecordVideo_PC(StartRecordVideo_PCCallBack);
                isStartRecoVideo = false;
            }
            else
            {
                btnScreenInteract.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                ToolMgr.Ins.StopRecordVideo_PC(StopRecordVideo_PCCallBack);
                isStartRecoVideo = true;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the nine events registered in Awake; this is skipped when EventMgr.Ins is null.
        if (EventMgr.Ins != null)
        {
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateLocationInfo);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdatePlayerPos);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateModelInfo);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdatePlayerKeysNumber);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdatePlayerCoinsNumber);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateTreasDistHint);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateCarPosHint);
            EventMgr.Ins.RemoveEvent(EventTypes.UpdateAddImgUIPos);
            EventMgr.Ins.RemoveEvent(EventTypes.SetAddImgBtnActive);
        }
    }

    #region 全局物品管理
    private void OnClickGlobalObjectsListBtn()
    {
        AudioMgr.Ins.PlayClickAudio();
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMyObjectsInWorld);
    }
    private void OnClickAddGlobalObjectBtn()
    {
        AudioMgr.Ins.PlayClickAudio();
        // Opens the object module with true as its argument.
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIObjectModule, true);
    }
    #endregion

    #region 隐藏右上角按鈕（PC下 Demo展示用）
    /// <summary>
    /// 隐藏右上角的按鈕
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowOrHideRightTopBtns(bool isShow)
    {
        // Slides the right-hand button group to local x 800 to show it or 1100 to hide it over 0.3
        // seconds. OutBack overshoots slightly before settling, and a running slide is killed
        // first so repeated calls do not fight.
        if (isShow)
        {
            if (tweenRightUIObjsRootMove != null)
                tweenRightUIObjsRootMove.Kill(false);

            tweenRightUIObjsRootMove = rightUIObjsRootTf.DOLocalMoveX(800, 0.3f).SetEase(Ease.OutBack);

        }
        else
        {
            if (tweenRightUIObjsRootMove != null)
                tweenRightUIObjsRootMove.Kill(false);

            tweenRightUIObjsRootMove = rightUIObjsRootTf.DOLocalMoveX(1100, 0.3f).SetEase(Ease.OutBack);
        }
    }
    #endregion

    /// <summary>
    /// Starts in Run mode; the switch button toggles between Run and Edit.
    /// </summary>
    public PlayMapsMode playMode = PlayMapsMode.Run;
    /// <summary>
    /// Flips the mode, shows a tip naming the new mode, and then applies the button visibility for
    /// it.
    /// </summary>
    private void OnClickSwitchPlayModeBtn()
    {
        if (playMode == PlayMapsMode.Run)
        {
            playMode = PlayMapsMode.Edit;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "You have entered editing mode.");
        }
        else
        {
            playMode = PlayMapsMode.Run;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "You have exited editing mode.");
        }
        ReactionByModeSwitch();
    }
    private void ReactionByModeSwitch()
    {
        // Edit mode shows the add-object and create-space buttons, and the map editor only for
        // admins; Run mode hides all three. The switch button's second child is hidden in Edit
        // mode and shown in Run mode as the mode marker.
        if (playMode == PlayMapsMode.Edit)
        {
            AddGlobalObjectBtn.gameObject.SetActive(true);
            btnCreateNewSpace.gameObject.SetActive(true);
            if (GameStart.isAdmin)
            {
                btnEditMap.gameObject.SetActive(true);
            }
            SwitchPlayModeBtn.transform.GetChild(1).localScale = Vector3.zero;
        }
        else
        {
            AddGlobalObjectBtn.gameObject.SetActive(false);
            btnCreateNewSpace.gameObject.SetActive(false);
            btnEditMap.gameObject.SetActive(false);
            SwitchPlayModeBtn.transform.GetChild(1).localScale = Vector3.one;
        }
    }
    #region 藏宝玩法
    private void OnClickTreasureListBtn()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.TreasureListPanel);
    }
    #endregion
}
