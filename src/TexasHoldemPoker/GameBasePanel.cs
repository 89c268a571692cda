/*
 * Main in-game HUD for the local seat, holding the pot, chip and pending-bet texts, the betting
 * dial and raise panel, the countdown, and the hand and public cards. Other code reaches it
 * through the static instance set in Awake and drives it with the card, countdown and high-card
 * methods, most of which need Chair to be assigned first. OpenGameBasePanel resets state for a new
 * session, and Initialize clears the cards between hands. Start wires the menu, ranking, history
 * and screen buttons, and OnGUI watches for input while the offline indicator shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class GameBasePanel : MonoBehaviour
    {
        /// <summary>
        /// Tips popup created on the first GameTips call and reused afterwards; OpenGameBasePanel
        /// clears it so a fresh one is made.
        /// </summary>
        private GameObject mTipsPanel;
        private int mPotNumber;
        private Chair mChair;
        /// <summary>
        /// Reset to false each time a betting countdown starts, and read or written by other code
        /// through Operation.
        /// </summary>
        private bool mOperation;
        [Header("菜单栏")][SerializeField] private Button mMainMenuPanelButton;
        [Header("排行榜")][SerializeField] private Button mRankingButton;
        [Header("高牌")][SerializeField] private Text mHighCard;
        [Header("牌的背景")][SerializeField] private GameObject mCardBG;
        [Header("历史记录按钮")][SerializeField] private Button mOperatingecordButton;
        [Header("是否全屏按钮")][SerializeField] private Button mBtnSetScreen;
        [Header("摄像机的远近设置")][SerializeField] private Slider mCameraSlider;
        [Header("筹码池的数量")][SerializeField] private Text mPotText;
        [Header("玩家的筹码数量")][SerializeField] private Text mPlayerChipText;
        [Header("即将投注的筹码数字")][SerializeField] private Text mCallChipText;
        [Header("离线状态显示")][SerializeField] private Image mCancelEscrowButton;
        [Header("加注盘")][SerializeField] private GameObject mBettingPanel;
        [Header("UI的倒计时显示")][SerializeField] private GameObject mUICountDown;
        [Header("投注操作表盘")][SerializeField] private GameObject mChooseBettingMethod;
        [Header("玩家的牌链表")][SerializeField] private List<BasePlayerUICard> mUICardList;
        [Header("下注pot倍数链表")][SerializeField] private List<UIPot> mUIPotList;
        [Header("公共牌")][SerializeField] private List<UICard> mPublicCardList;
        public static GameBasePanel instance;

        // 获取&设置
        public GameObject BettingPanel { get => mBettingPanel; }
        /// <summary>
        /// An Animator speed of 0 freezes the countdown animation in place; this class never sets
        /// the speed back.
        /// </summary>
        public void StopUICountDown()
        {
            mUICountDown.GetComponent<Animator>().speed = 0f;
        }
        public int PlayerChipText{set{mPlayerChipText.text = value.ToString();}}
        public bool CancelEscrowButtonShow{set{mCancelEscrowButton.gameObject.SetActive(value);}}
        public bool Operation { get => mOperation; set => mOperation = value; }

        public bool SetScreen { set { mBtnSetScreen.GetComponent<Image>().sprite = GameInfoConfig.GetScreenSprite(value); } }
        public Chair Chair { get => mChair; set => mChair = value; }
        /// <summary>
        /// Setting PotNumber keeps the field and the pot text in step, whereas writing mPotNumber
        /// directly, as OpenGameBasePanel does, leaves the text unchanged.
        /// </summary>
        public int PotNumber 
        { 
            get => mPotNumber; 
            set{ mPotNumber = value; mPotText.text = mPotNumber.ToString(); } 
        }

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 开启游戏基础面板
        /// </summary>
        public void OpenGameBasePanel()
        {
            // The chair is cleared before the camera check, so even an early return leaves no
            // stale seat; without a CameraControl nothing else is reset.
            mChair = null;
            if (CameraControl.instance == null)
                return;
            mPotNumber = 0;
            mTipsPanel = null;
            CancelEscrowButtonShow = false;
            mCameraSlider.value = CameraControl.instance.GetComponent<Camera>().fieldOfView;
            mChooseBettingMethod.SetActive(false);
            // Passing false skips the chair dereference in UICountDownAction, which matters
            // because mChair was just set to null.
            UICountDownAction(false,0);
            UpdateCardAction(false);
            if (GameManager.JoinGameResp != null)
            {
                // Goes through the property so the pot text shows the chip number from the join
                // response.
                PotNumber = GameManager.JoinGameResp.CurrentChipNumber;
            }
            mBtnSetScreen.GetComponent<Image>().sprite = GameInfoConfig.GetScreenSprite(LocalData.isFullScreen);
        }
        private void Start()
        {
            mMainMenuPanelButton.onClick.AddListener(() => 
            {
                GameUIManage.ShowUIPanel(PanelName.MianMenuList);
            });  
            mRankingButton.onClick.AddListener(() => 
            {
                MessageSendScript.RequestRanking();
            });      
            mOperatingecordButton.onClick.AddListener(() => 
            {
                Debugger.Log("开启历史记录界面");
                string handid = OperatingRecordConfig.GetOpenOperatingRecordHandid();
                // An empty hand id means there is no record to open, so a table tip is shown
                // instead of sending a request.
                if(handid == string.Empty)
                {
                    instance.GameTips( "historical record is null." );
                    return;
                }
                Debugger.Log(handid);
                MessageSendScript.RequestOperatingecord(handid);
            }); 

            mBtnSetScreen.onClick.AddListener(() => 
            {
                // The stored flag is flipped after the screen mode is applied and then passed to
                // SetScreen, so the button sprite follows the new flag value.
                if(LocalData.isFullScreen == true)
                {
                    // 全屏
                    Screen.fullScreen = true;
                    LocalData.isFullScreen = false;  
                }
                else
                {
                    Screen.fullScreen = false;
                    // Windowed mode also fixes the window size at 960 by 540.
                    Screen.SetResolution(960,540,false);
                    LocalData.isFullScreen = true;
                }
                SetScreen = LocalData.isFullScreen;
            }); 
        }
        private void OnGUI()
        {
            // OnGUI can run several times per frame, so the indicator is hidden right after the
            // first key, mouse or scroll event to stop further cancel-escrow requests from the
            // same input.
            if(mCancelEscrowButton.gameObject.activeSelf)
            {
                Event currentEvent = Event.current;
                if( currentEvent.isKey || currentEvent.isMouse || currentEvent.type == EventType.ScrollWheel)
                {
                    MessageSendScript.RequsetCancelEscrow();
                    CancelEscrowButtonShow = false;
                }
            }
        }
        /// <summary>
        /// 设置即将下注文本内容
        /// </summary>
        /// <param name="value"></param>
        public void SetCallChipText(int value)
        {
            mCallChipText.text = value.ToString();
        }
        /// <summary>
        /// Camera rotation is blocked while either the raise panel or the betting dial is visible.
        /// </summary>
        public bool CanRotateCamera()
        {
            if(mBettingPanel.activeSelf)
            {
                return false;
            }
            if(mChooseBettingMethod.activeSelf)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 玩家下注倒计时
        /// </summary>
        public void UICountDownAction(bool _value,int _time)
        {
            // Starting a countdown is ignored until the seat's look-card action is Over, and this
            // check dereferences mChair, so a seat must be set before any true call. For example,
            // _value true with LookCardAction not Over returns with the dial, countdown and flags
            // untouched.
            if(_value == true&&mChair.PlayerCardPool.LookCardAction != LookCardAction.Over)
            {
                return;
            }
            // A zero time always hides the dial; otherwise the dial shows exactly while the
            // countdown is on.
            if(_time == 0)
            {
                mChooseBettingMethod.SetActive(false);
            }
            else
            {
                mChooseBettingMethod.SetActive(_value);
            }
            mUICountDown.GetComponent<UICountDown>().CountDownAction(_value,_time);
            // Stopping the countdown also closes an open raise panel.
            if(!_value)
            {
                if(mBettingPanel.activeSelf)
                {
                    mBettingPanel.SetActive(false);
                }
            }
            if(_value)
            {
                // A new turn clears the operation flag and has the dial recompute the current
                // maximum bet amount.
                mOperation = false;
                mChooseBettingMethod.GetComponent<ChooseBettingMethod>().CurrentMaxBetAmount();
            }
        }
        /// <summary>
        /// 更新摄像机视野角度
        /// </summary>
        public void UpdateCameraFieldOfView(Slider _slider)
        {
            CameraControl.instance.GetComponent<Camera>().fieldOfView = _slider.value;
        }
        /// <summary>
        /// 设置玩家身上高牌集合
        /// </summary>
        /// <param name="highCard"></param>
        public void SetHighCard(string highCard)
        {
            // Nothing is shown until a seat with player info is assigned.
            if(mChair==null || mChair.PlayerCardPool.PlayerInfo == null)
                return;

            Color color;

            // A player still in the hand gets opaque green text, while a folded player gets grey
            // text at 40% alpha and every hand card switched to its fold look; the text is set in
            // both cases.
            if(!GameInfoConfig.GetBool(mChair.PlayerCardPool.PlayerInfo.IsFold))
            {
                mHighCard.color = Color.green;
                color = mHighCard.color;
                color.a = 1f; 
                mHighCard.color = color;
                mHighCard.text = highCard;
            }
            else
            {
                mHighCard.color = Color.gray;
                color = mHighCard.color;
                color.a = 0.4f; 
                mHighCard.color = color;
                mHighCard.text = highCard;
                if( GameInfoConfig.GetBool(mChair.PlayerCardPool.PlayerInfo.IsFold) )
                    for(int i = 0; i < mUICardList.Count; i++ )
                        mUICardList[i].OnFold();
            }
        }
        /// <summary>
        /// 桌面提示
        /// </summary>
        /// <param name="_tips">提示语</param>
        public void GameTips(string _tips)
        {
            // Unity reports a destroyed object as null, so a tips panel that was destroyed is
            // created again rather than reused.
            if(mTipsPanel == null)
            {
                mTipsPanel = LoadGameObjectManager.LoadGameUIObject(GamePopUIConfig.GameMainTips,App.instance.TipsParent, _tips);
            }
            else
            {
                mTipsPanel.GetComponent<MainPanelTips>().Tips = _tips;
            }
        }
        /// <summary>
        /// 亮牌
        /// </summary>
        /// <param name="_playerCardInfo">玩家牌的信息</param>
        public void SetBestUICard(PlayerCardInfo _playerCardInfo)
        {
            // Only the local player's cards are shown. A hand slot matches when its Layout cast to
            // int equals the card's index, so a Layout value of 1 takes the card with CardIndex 1.
            if(_playerCardInfo.mUserId == GameInfoManager.PlayerId)
            {
                for(int i = 0 ; i < mUICardList.Count ; ++i )
                {
                    if( (int)mUICardList[i].Layout == _playerCardInfo.mCard.CardIndex)
                    {
                        mUICardList[i].SetUICard( _playerCardInfo.mCard );
                    }
                }
            }
        }

        /// <summary>
        /// 显示玩家手上牌的UI界面
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_layout"></param>
        public void DisplayCardInfoUIInterface(string _id ,Layout _layout)
        {
            if(_id == GameInfoManager.PlayerId)
            {
                // Shows the card background before lighting the slots for that layout; other
                // players' ids are ignored.
                UpdateCardAction(true);
                for(int i = 0 ; i < mUICardList.Count ; i++ )
                {
                    if(mUICardList[i].Layout == _layout)
                    {
                        mUICardList[i].LightCardPrefab();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the smallest step i from 1 to _sliderMax whose share of the drag-in chips reaches
        /// the desk minimum, falling back to 1 when none does. For example, with DragInChip 1000,
        /// _sliderMax 10 and a minimum of 250, the steps give 100, 200 and 300, so it returns 3.
        /// </summary>
        public int InitSliderValue(int _sliderMax)
        {
            for(int i = 1; i <= _sliderMax ; ++i)
            {
                if(mChair.PlayerCardPool.PlayerInfo.DragInChip/_sliderMax*i >= TexasDesk.instance.GetMinBotNumber())
                {
                    return i;
                }
            }
            return 1;
        }

        public void UILightPublicCard(Card _card)
        {
            // Every public slot with a matching index gets the card, and no match leaves the table
            // as it was.
            for(int i = 0 ; i < mPublicCardList.Count ; i++)
            {
                if(mPublicCardList[i].CardIndex == _card.CardIndex)
                {
                    mPublicCardList[i].CardSprite = _card;
                }
            }
        }
        public void InitPublicCardIndex(int _index)
        {
            for(int i = 0 ; i < mPublicCardList.Count ; i++)
            {
                if(mPublicCardList[i].CardIndex == _index)
                {
                    mPublicCardList[i].CardSprite = null;
                }
            }
        }

        public void InitPlayerCard(Layout _layout)
        {
            for(int i = 0 ; i < mUICardList.Count ; ++i )
            {
                if( mUICardList[i].Layout == _layout)
                {
                    mUICardList[i].SetUICard( null );
                }
            }
        }
        /// <summary>
        /// Between-hands reset that hides the card background and empties every hand slot and
        /// public card; unlike OpenGameBasePanel, it leaves the pot, chair and countdown alone.
        /// </summary>
        public void Initialize()
        {
            UpdateCardAction(false);
            for(int i = 0 ; i < mUICardList.Count ; ++i )
            {
                mUICardList[i].SetUICard( null );
            }
            for(int i = 0 ; i < mPublicCardList.Count ; ++i)
            {
                mPublicCardList[i].CardSprite = null;
            }
        }



        public void UpdateCardAction(bool _action)
        {
            mCardBG.SetActive(_action);
        }

        /// <summary>
        /// 玩家弃牌操作
        /// </summary>
        public void PlayerOnFold()
        {
            if(mChair == null)
                return;
            // NO - 1 处理highcard面板去色
            mHighCard.color = Color.gray;
            Color color = mHighCard.color;
            color.a = 0.4f; 
            mHighCard.color = color;

            if( GameInfoConfig.GetBool(mChair.PlayerCardPool.PlayerInfo.IsFold) )
                for(int i = 0; i < mUICardList.Count; i++ )
                    mUICardList[i].OnFold();
        }
    }
}
