/*
 * Drives one seat's on-table presentation in a Unity poker scene: hole cards on layout slots, the
 * chip stacks that stand for the player's remaining chips, the chips pushed into the betting area,
 * the dealer marker and the turn countdown. Server data arrives as PlayerInfo, BlindBottomPour and
 * BottomPourResp objects. SetPlayerInfo and InitPlayerCardPool rebuild the seat on join or
 * reconnect, while SetBlindBottomPourAsync, SetBottomBot and SetBottomPourResp apply blinds and
 * bets as they arrive. The latest bet amount (mBotNumber) and the round total (mBotChip) feed
 * PlayerBlind, which moves chip objects from a per-player PlayerChipsPool onto bet points and then
 * rebuilds the stacks through LoadingChips. InitChildInfo must run first, because it caches the
 * child transforms that most other methods use.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Google.Protobuf.Collections;

namespace TexasHoldemPoker
{

    /// <summary>
    /// 牌池管理
    /// </summary>
    public class PlayerCardPool : MonoBehaviour
    {
        /// <summary>
        /// Shared scratch record; its user id, card and show flag are overwritten before each card
        /// is handed to the panel or to a card prefab, so it only holds the card currently being
        /// processed.
        /// </summary>
        PlayerCardInfo mPlayerCardInfo = new PlayerCardInfo();
        /// <summary>
        /// 玩家ID，
        /// </summary>
        private string mUserId;
        /// <summary>
        /// 玩家信息
        /// </summary>
        private PlayerInfo mPlayerInfo;
        /// <summary>
        /// Chosen in SetBottomBot (Bet when the table's current max bet is 0, otherwise Raise) and
        /// read later by SetBottomPourResp to pick the sound for a Raise action.
        /// </summary>
        private RaiseSoundEffectAction mRaiseSoundEffectAction;

        /// <summary>
        /// 获取玩家信息
        /// </summary>
        public PlayerInfo PlayerInfo
        {
            get { return mPlayerInfo; }
        }

        /// <summary>
        /// Look state of this seat's cards: None after InitChildInfo, Start once LookCard has
        /// animated the cards, Over after UpdateLookCardAction, SetLookCardAction or a reconnect
        /// card rebuild.
        /// </summary>
        private LookCardAction mLookCardAction;
        /// <summary>
        /// Running total this seat has bet in the current round; SetBlindBottomPourAsync assigns
        /// it, SetBottomBot adds to it, and PlitchCardEndInit, InitChildInfo and ResetCardPool zero
        /// it. PlayerBlind shows it on mBotChipRect.
        /// </summary>
        private int mBotChip;
        //策划加入的参数（不发给服务器）
        private bool mBlindInjection;
        private bool mIsCheck;
        /// <summary>
        /// Marks that the blind for this seat has been applied; set by SetBlindBottomPourAsync and
        /// the PreFlop replay in InitPlayerCardPool.
        /// </summary>
        private bool misBlind;
        /// <summary>
        /// Set by ReturnMainPot once this seat's bet chips are sent to the main pot; while true
        /// DecideBottomPourRespList compares nothing and reports true.
        /// </summary>
        private bool mCollectChips;
        /// <summary>
        /// Object carrying the Animator with the "20S" countdown state; its active flag is what
        /// CountDownAnimationAction reports.
        /// </summary>
        [SerializeField] private Transform mCoundDownAnimetion = default;
        /// <summary>
        /// Found by the child name "Count Down Text" in InitChildInfo and hidden there;
        /// DesktopCalculatorShows toggles it and feeds it digits.
        /// </summary>
        private GameObject mCountDownText;
        /// <summary>
        /// Amount of the most recent blind or bet; PlayerBlind returns at once when it is 0, so no
        /// chips move for a zero amount.
        /// </summary>
        private int mBotNumber;
        /// <summary>
        /// Found by the child name "Master's Code"; DisplayLandlordCode places the dealer marker at
        /// its world position.
        /// </summary>
        private Transform mSuzerainCodePos;      //庄家码位置
        /// <summary>
        /// Found by the child name "CoinArea"; parent of the stacks built by LoadingChips, emptied
        /// by CloseChip.
        /// </summary>
        private Transform mCoinArea;//金币区域获取
        /// <summary>
        /// Found by the child name "Betting area"; parent of the bet points built by PlayerBlind,
        /// emptied by ClearBettingArea.
        /// </summary>
        private Transform mBettingArea;//下注区域获取
        /// <summary>
        /// Blind message kept from SetBlindBottomPourAsync so UpdateButtonPourRespInfo can redraw
        /// the blind during PreFlop.
        /// </summary>
        private BlindBottomPour mBlindBottomPour;
        [SerializeField] private PlayerChipNumber mPlayerChipNumber;
        [SerializeField] private BotChipRect mBotChipRect;

        /// <summary>
        /// Passed as the player animation value when LookCard finishes playing the look animation.
        /// </summary>
        private const int GAME_ACTION_LOOK_CARD = 8;
        /// <summary>
        /// Written to mCardCount after a look, so the reconnect build paths, which run only while
        /// mCardCount is 0, leave the cards alone.
        /// </summary>
        private const int CARD_COUNT_AFTER_LOOK = 2;

        /// <summary>
        /// 获取玩家下注显示
        /// </summary>
        public PlayerChipNumber PlayerChipNumber
        {
            get { return mPlayerChipNumber; }
        }
        /// <summary>
        /// 玩家底注
        /// </summary>
        public BotChipRect BotChipRect
        {
            get { return mBotChipRect; }
        }


        /// <summary>
        /// 牌桌记忆，
        /// </summary>
        [SerializeField] private List<PokerLayout> mMemorialTabletList;
        /// <summary>
        /// 荷官发牌，
        /// </summary>
        [SerializeField] private List<PokerLayout> mDardCardTable;

        /// <summary>
        /// Stack objects created under mCoinArea by LoadingChips; CloseChip hands them back to the
        /// pool and clears the list.
        /// </summary>
        private List<GameObject> mStackChipList = new List<GameObject>();
        /// <summary>
        /// 下注的筹码
        /// </summary>
        [SerializeField] private List<GameObject> mBetChipPointList = new List<GameObject>();
        /// <summary>
        /// 获取筹码区域
        /// </summary>
        public Transform CoinArea
        {
            get { return mCoinArea; }
        }

        /// <summary>
        /// 玩家筹码池
        /// </summary>
        private PlayerChipsPool mPlayerChipsPool;//玩家筹码池
        /// <summary>
        /// Exposed only through BottomPourRespQueue, whose setter lets callers swap the whole
        /// queue.
        /// </summary>
        Queue<BottomPourResp> mBottomPourRespQueue = new Queue<BottomPourResp>();//玩家底注信息

        /// <summary>
        /// Chips handed to stacks by LoadingChips, each tagged Chip_1; GetChip takes entries from
        /// here to place on bet points, and the all-in path of PlayerBlind uses its count as the
        /// number of chips to bet.
        /// </summary>
        private Dictionary<GameObject, ChipType> mChipDis = new Dictionary<GameObject, ChipType>();
        /// <summary>
        /// Bets recorded for this round; used for HowManyTimesbottomPour, the duplicate check when
        /// replaying bets on reconnect, and the comparison in DecideBottomPourRespList.
        /// </summary>
        private List<BottomPourResp> mBottomPourRespList = new List<BottomPourResp>();
        /// <summary>
        /// Number of hole cards already built; 0 means none, and both reconnect build paths run
        /// only in that case.
        /// </summary>
        private int mCardCount;
        /// <summary>
        /// Last time value passed to DesktopCalculatorShows, read back through BotResidueTime.
        /// </summary>
        private int mBotResidueTime;
        /// <summary>
        /// Chooses how many chips PlayerBlind moves: every chip in mChipDis when Yes, a fixed two
        /// when No.
        /// </summary>
        private PlayerAllIn mPlayerAllIn;
        private RoleAssignment mRoleAssignment;

        private PlayerControl mPlayerControl;

        /// <summary>
        /// 玩家控制脚本
        /// </summary>
        public PlayerControl PlayerControl
        {
            // Has to be assigned before SetPlayerInfo runs for another player's seat, since that
            // path reads SitDownAction from it.
            set { mPlayerControl = value; }
            get { return mPlayerControl; }
        }
        /// <summary>
        /// 获取玩家筹码池
        /// </summary>
        public PlayerChipsPool PlayerChipsPool { get { return mPlayerChipsPool; } }

        /// <summary>
        /// 玩家是否弃牌
        /// </summary>
        public bool IsFold
        {
            // Reads the string fold flag of the current PlayerInfo through GameInfoConfig.GetBool,
            // so a player must be set; FoldCard writes "yes" into the same field.
            get { return GameInfoConfig.GetBool(mPlayerInfo.IsFold); }
        }
        /// <summary>
        /// 本轮底注记录数
        /// </summary>
        public int BottomPourRespListCount
        {
            get { return mBottomPourRespList.Count; }
        }
        /// <summary>
        /// 是否有牌需要弃
        /// </summary>
        public bool IfNeedFold
        {
            // True when at least one memorial slot still holds a card prefab; false for an empty
            // slot list.
            get { return mMemorialTabletList.Any(s => s.CardPrefab != null); }
        }
        /// <summary>
        /// 桌面倒计时剩余时间
        /// </summary>
        public int BotResidueTime
        {
            get { return mBotResidueTime; }
        }
        /// <summary>
        /// 看牌状态
        /// </summary>
        public LookCardAction LookCardAction
        {
            get { return mLookCardAction; }
        }
        /// <summary>
        /// Lets other code set or clear the LoadingChips guard directly.
        /// </summary>
        public bool BlindInjection
        {
            set { mBlindInjection = value; }
        }
        public bool IsCheck
        {
            get { return mIsCheck; }
            set { mIsCheck = value; }
        }
        public bool IsBlind
        {
            set { misBlind = value; }
        }
        public bool CollectChips
        {
            get { return mCollectChips; }
            set { mCollectChips = value; }
        }
        /// <summary>
        /// 大小盲位置
        /// </summary>
        public RoleAssignment RoleAssignment
        {
            get { return mRoleAssignment; }
        }
        /// <summary>
        /// 桌面倒计时是否显示
        /// </summary>
        public bool CountDownAnimationAction
        {
            // Reports the active flag of the countdown object, which DesktopCalculatorShows sets
            // from its first argument.
            get { return mCoundDownAnimetion.gameObject.activeSelf; }
        }

        /// <summary>
        /// 获取玩家底注信息
        /// </summary>
        public Queue<BottomPourResp> BottomPourRespQueue
        {
            // Returns the live queue, so callers that enqueue or dequeue change this seat's queue.
            get { return mBottomPourRespQueue; }
            set { mBottomPourRespQueue = value; }
        }
        /// <summary>
        /// 更新玩家查看牌状态
        /// </summary>
        public void UpdateLookCardAction()
        {
            // After this, LookCard returns at its first check, so the look animation cannot play
            // again for the current cards.
            mLookCardAction = LookCardAction.Over;
        }
        /// <summary>
        /// 重连时桌面计时停止需要跟随服务器的倒计时进行
        /// </summary>
        public void StopCountDown()
        {
            // Animator speed 0 freezes the ring on its current frame; a later
            // DesktopCalculatorShows call resets speed to 1 or parks the animator.
            mCoundDownAnimetion.gameObject.GetComponent<Animator>().speed = 0;
            // The panel countdown belongs to the local player only, so it is stopped only when
            // this seat is that player.
            if (mPlayerInfo.UserId == GameInfoManager.PlayerId)
            {
                GameBasePanel.instance.StopUICountDown();
            }
        }
        /// <summary>
        /// 玩家底注信息
        /// </summary>
        public int BotChip
        {
            get { return mBotChip; }
        }
        /// <summary>
        /// 获取底注的次数
        /// </summary>
        public int HowManyTimesbottomPour
        {
            get
            {
                // One more than the bets recorded this round, which is the number of the next bet;
                // with two recorded it gives 3. A null list gives 1.
                return mBottomPourRespList == null ? 1 : mBottomPourRespList.Count + 1;
            }
        }
        /// <summary>
        /// 向底池加码，
        /// </summary>
        /// <param name="playerInfo"></param>
        public async void InitializeBettingInformation(PlayerInfo playerInfo)
        {
            //是不是同一个对象
            if (mPlayerInfo != playerInfo)
            {
                // Compared by reference, so resending the same object does nothing. Clearing the
                // guard here lets the LoadingChips call below do a full rebuild; on the very first
                // call mPlayerInfo is null, so the object is only stored.
                mBlindInjection = false;
                // When a stored stack size differs the stacks are rebuilt from the new
                // playerInfo value before the new object is stored.
                if (mPlayerInfo != null && mPlayerInfo.DragInChip != playerInfo.DragInChip)
                {
                    await LoadingChips(playerInfo.DragInChip);
                }
                // Stored only after the awaited rebuild, so code running during the await still
                // sees the previous PlayerInfo; as async void, callers cannot wait for it.
                mPlayerInfo = playerInfo;

            }
        }
        /// <summary>
        /// 根据玩家信息创建玩家牌池
        /// </summary>
        /// <param name="_playerInfo">玩家信息</param>
        public async void SetPlayerInfo(PlayerInfo _playerInfo)
        {
            // A null PlayerInfo clears the seat's identity and returns without touching cards,
            // chips or visibility.
            Debugger.Log("_playerInfo   " + _playerInfo);
            if (_playerInfo == null)
            {
                mPlayerInfo = null;
                mUserId = string.Empty;
                return;
            }


            // PlayerAction is read as a PlayerState; any state other than the three handled below
            // leaves the seat as it was.
            switch ((PlayerState)_playerInfo.PlayerAction)
            {
                //参与游戏
                case PlayerState.ParticipationGame:
                    // The local player's seat is always shown and built; another player's seat is
                    // built only when SitDownAction is Yes and is hidden otherwise.
                    if (_playerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        this.gameObject.SetActive(true);
                        await InitPlayerCardPool(_playerInfo);
                        // Runs after InitPlayerCardPool has finished, because the card rebuild
                        // needs mPlayerInfo and the chip state set there.
                        ReloadPlayerCards();
                    }
                    else
                    {
                        Debugger.Log("mPlayerControl.SitDownAction  " + mPlayerControl.SitDownAction);
                        if (mPlayerControl.SitDownAction == SitDownAction.Yes)
                        {
                            this.gameObject.SetActive(true);
                            await InitPlayerCardPool(_playerInfo);
                            ReloadPlayerCards();
                        }
                        else
                        {
                            this.gameObject.SetActive(false);
                        }
                    }

                    break;
                // Game-over and watching share this branch: the seat is built the same way but
                // cards are not rebuilt.
                case PlayerState.GameOvcr://游戏结束
                case PlayerState.WitnessBattle://旁观
                    if (_playerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        this.gameObject.SetActive(true);
                        await InitPlayerCardPool(_playerInfo);
                    }
                    else
                    {
                        if (mPlayerControl.SitDownAction == SitDownAction.Yes)
                        {
                            this.gameObject.SetActive(true);
                            await InitPlayerCardPool(_playerInfo);
                        }
                        else
                        {
                            this.gameObject.SetActive(false);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 设置是否是庄家位置并在相应的玩家位置显示
        /// </summary>
        public void SetRoleAssignment()
        {
            // A user missing from GamePlayerDis keeps the previous mRoleAssignment; mPlayerInfo
            // must be set.
            if (GameManager.GamePlayerDis.ContainsKey(mPlayerInfo.UserId))
            {
                switch (GameManager.GamePlayerDis[mPlayerInfo.UserId].RoleAssignment)
                {
                    // Only values 2 and 3 are mapped; any other role clears mRoleAssignment.
                    case 2://SB

                        mRoleAssignment = RoleAssignment.LittleBlind;
                        break;
                    case 3://BB
                        mRoleAssignment = RoleAssignment.BigBlind;
                        break;
                    default:
                        mRoleAssignment = default(RoleAssignment);
                        break;
                }
            }
        }
        /// <summary>
        /// 下注信息
        /// </summary>
        public async Task SetBlindBottomPourAsync(BlindBottomPour _blindBottomPour)
        {
            // Blind messages are applied only during PreFlop; at any other stage the call does
            // nothing.
            if (TexasDesk.instance.AtPresentBotAction == AtPresentBotAction.PreFlop)
            {
                misBlind = true;
                mBlindBottomPour = _blindBottomPour;
                // The pot display takes the main pot value carried in the blind message.
                GameBasePanel.instance.PotNumber = mBlindBottomPour.CurrentMainChipNumber;
                mBotNumber = mBlindBottomPour.BottomPourNumber;
                // Assigned rather than added, so the blind starts the round total; a later
                // SetBottomBot adds on top, e.g. blind 20 then a 40 bet gives 60.
                mBotChip = mBlindBottomPour.BottomPourNumber;//底池   在一轮的底注总数
                // false creates the bet points hidden; ShouBottomChipsPoint activates them later.
                await PlayerBlind(false);
                //玩家的下注动作---播放
                mPlayerControl.GameAction = PlayerAnimationType.Call;
                // The setter writes the remaining chips into PlayerInfo and, for the local player,
                // into the panel text; UpdatePlayerChip then shows the number at the seat.
                ChipNumber = mBlindBottomPour.ChipNumber;//玩家有多少筹码
                UpdatePlayerChip();//更新玩家还有多少筹码并显示数字
            }
        }
        /// <summary>
        /// 玩家底注信息
        /// </summary>
        /// <param name="bottomPourResp"></param>
        public async Task SetBottomBot(BottomPourResp bottomPourResp)
        {
            // Starts as a new record and is set to null when this bet is below the table's current
            // max, so SetLastBot is only called for bets that reach or pass it.
            LastBot lastBot = new LastBot();
            // The bookkeeping runs on the calling thread; SetLastBot and the ChipNumber setter run
            // after it.
            new Action(() =>
            {
                //每个玩家最后一个下注的音效跟随自己记录，避免数组没有这么长的问题
                if (TexasDesk.instance.GetCurrentMaxBetAmount() == 0)
                {
                    // With no bet on the table yet the sound is a bet, otherwise a raise;
                    // SetBottomPourResp reads it when the action is Raise.
                    mRaiseSoundEffectAction = RaiseSoundEffectAction.Bet;
                }
                else
                {
                    mRaiseSoundEffectAction = RaiseSoundEffectAction.Raise;
                }
                // The latest amount drives PlayerBlind; a 0 here makes PlayerBlind skip all chip
                // movement.
                mBotNumber = bottomPourResp.BottomPourNumber;
                // Adds to the round total: with 20 already bet, a 40 bet makes it 60.
                mBotChip = mBotChip + bottomPourResp.BottomPourNumber;//底池   在一轮的底注总数
                // Recorded so HowManyTimesbottomPour and the reconnect duplicate check in
                // InitPlayerCardPool see this bet.
                mBottomPourRespList.Add(bottomPourResp);

                // Uses >=, so a call equal to the current max also becomes the last bet: with a
                // max of 100, a cumulative 100 is recorded and a cumulative 50 nulls lastBot.
                if (bottomPourResp.CumulativeBetAmount >= TexasDesk.instance.GetCurrentMaxBetAmount())
                {
                    lastBot.mPlayerID = bottomPourResp.UserId;
                    lastBot.mBotAction = (byte)bottomPourResp.SelectType;
                    lastBot.mCurrentMaxBetAmount = bottomPourResp.CumulativeBetAmount;
                }
                else
                {
                    lastBot = null;
                }

            }).Invoke();
            if (lastBot != null)
            {
                TexasDesk.instance.SetLastBot(lastBot);
            }
            // Runs after the bookkeeping above; it updates PlayerInfo.DragInChip and, for the
            // local player, the panel text.
            ChipNumber = bottomPourResp.ChipNumber;//玩家有多少筹码
        }

        /// <summary>
        /// 初始化玩家牌池中的信息
        /// </summary>
        public void InitChildInfo()
        {
            // Resets all per-hand seat state, hides the chip number, countdown and bet total, then
            // caches child transforms by exact name. It must run before LoadingChips, PlayerBlind,
            // DesktopCalculatorShows or DisplayLandlordCode, which use those cached transforms.
            mBotChip = 0;
            mCardCount = 0;
            mBotResidueTime = 0;
            mBlindInjection = false;
            misBlind = false;
            mIsCheck = false;
            mCollectChips = false;
            mPlayerAllIn = PlayerAllIn.No;
            mLookCardAction = LookCardAction.None;
            mPlayerInfo = null;
            mBlindBottomPour = null;
            // Only the round's bet list is cleared; mStackChipList, mChipDis and mBetChipPointList
            // keep their contents.
            mBottomPourRespList.Clear();
            //底池显示为0
            mPlayerChipNumber.gameObject.SetActive(false);
            mCoundDownAnimetion.gameObject.SetActive(false);
            mBotChipRect.gameObject.SetActive(false);
            // Without an includeInactive argument Unity returns only active objects, including
            // this object itself; a name not found leaves the cached field unchanged.
            Transform[] childTransform = gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < childTransform.Length; i++)
            {
                switch (childTransform[i].name)
                {
                    case "CoinArea":
                        mCoinArea = childTransform[i];
                        break;
                    case "Betting area":
                        mBettingArea = childTransform[i];
                        break;
                    case "Master's Code":
                        mSuzerainCodePos = childTransform[i];
                        break;

                    case "Count Down Text":
                        mCountDownText = childTransform[i].gameObject;
                        // The digits start hidden and are shown only by DesktopCalculatorShows.
                        mCountDownText.SetActive(false);
                        break;
                    default:

                        break;
                }
            }
        }
        /// <summary>
        /// Rebuilds one seat from a server PlayerInfo in a fixed order: fetch this user's chip
        /// pool, load chips, build stacks, place the dealer marker, show the chip number, replay
        /// the blind and this stage's bets unless the hand is at showdown, then set the countdown.
        /// Each step depends on the pool and fields set by the earlier ones.
        /// </summary>
        private async Task InitPlayerCardPool(PlayerInfo _info)
        {
            mPlayerInfo = _info;
            mUserId = mPlayerInfo.UserId;
            // The pool is looked up per user id and must be in place before any LoadingChips or
            // PlayerBlind call, since both go through mPlayerChipsPool.
            mPlayerChipsPool = await HideChipsPool.instance.GetPlayerChipsPool(_info.UserId);
            misBlind = false;
            mBotChip = 0;
            //加载还在下注池的筹码
            await mPlayerChipsPool.LoadingChips(mPlayerInfo.DragInChip);//玩家底注筹码
            // Builds the stacks only when the mBlindInjection guard is clear; a zero chip count
            // builds nothing.
            await LoadingChips(mPlayerInfo.DragInChip);//玩家使用筹码
            await DisplayLandlordCode();//显示庄家码
            UpdatePlayerChip();//更新玩家筹码
            if (TexasDesk.instance.GameHaveShowdown != GameHaveShowdown.HaveShowdown)
            {
                // The blind is replayed only in PreFlop and only when the server reports a
                // non-zero blind for this seat.
                if (TexasDesk.instance.AtPresentBotAction == AtPresentBotAction.PreFlop && !misBlind && mPlayerInfo.BlindBottomPour != 0)
                {

                    misBlind = true;
                    mBotNumber = mPlayerInfo.BlindBottomPour;
                    //底池   在一轮的底注总数
                    mBotChip += mPlayerInfo.BlindBottomPour;//当前玩家底池
                    if (GameInfoManager.RoomBigBlind > TexasDesk.instance.GetCurrentMaxBetAmount())
                    {
                        LastBot lastBot = new LastBot();
                        lastBot.mPlayerID = mPlayerInfo.UserId;
                        lastBot.mBotAction = BotAction.Call;
                        lastBot.mCurrentMaxBetAmount = GameInfoManager.RoomBigBlind;
                    }
                    // true shows the bet chips immediately, since on reconnect there is no later
                    // reveal step.
                    await PlayerBlind(true);
                }
                // Replays the server's bet list for this seat; an entry is skipped if it is
                // already recorded locally or belongs to a different betting stage than the
                // current one.
                for (int i = 0; i < mPlayerInfo.BottomPourResp.Count; i++)
                {
                    if (
                        mBottomPourRespList.Find(s => s == mPlayerInfo.BottomPourResp[i]) == null && //不重复
                        mPlayerInfo.BottomPourResp[i].BottomPourStage == (int)TexasDesk.instance.AtPresentBotAction//不同轮
                        )
                    {
                        // SetBottomBot sets the latest amount and adds to the round total before
                        // PlayerBlind draws the chips for it.
                        await SetBottomBot(mPlayerInfo.BottomPourResp[i]);
                        await PlayerBlind(true);
                    }
                }
            }

            #region 华丽的分割线

            // Once a showdown has been received for the current hand, the seat's countdown is
            // hidden, as is the panel countdown for the local player.
            if (TexasDeskInfoManager.GetHaveShowdownAction(GameControl.instance.HandId) == HaveShowdownAction.Receive)
            {
                DesktopCalculatorShows(false, mPlayerInfo.RestTime);
                //如果是自己则关闭显示倒计时
                if (mUserId == App.instance.UserId)
                {
                    GameBasePanel.instance.UICountDownAction(false, 0);
                }
            }

            // The countdown runs only when the IsBot flag is true, time remains and chips are not
            // being collected; every other case hides it.
            if (GameInfoConfig.GetBool(PlayerInfo.IsBot) && mPlayerInfo.RestTime > 0)
            {
                if (!TexasDesk.instance.IsCollectChips)
                {
                    DesktopCalculatorShows(true, PlayerInfo.RestTime);
                    if (mUserId == App.instance.UserId)
                    {
                        GameBasePanel.instance.UICountDownAction(true, PlayerInfo.RestTime);
                    }
                }
                else
                {
                    DesktopCalculatorShows(false, PlayerInfo.RestTime);
                    //如果是自己则关闭显示倒计时
                    if (mUserId == App.instance.UserId)
                    {
                        GameBasePanel.instance.UICountDownAction(false, 0);
                    }
                }
            }
            else
            {
                DesktopCalculatorShows(false, PlayerInfo.RestTime);
                //如果是自己则关闭显示倒计时
                if (mUserId == App.instance.UserId)
                {
                    GameBasePanel.instance.UICountDownAction(false, 0);
                }
            }

            #endregion
        }
        //重连重置玩家牌池中的牌
        private void ReloadPlayerCards()
        {
            // Chooses the rebuild path by table phase: folded players go through PlayerFoldCard,
            // others get cards built for play or for showdown, and the None phase builds nothing.
            Debugger.Log(mPlayerInfo.UserId);
            Debugger.Log("玩家是否弃牌        " + mPlayerInfo.IsFold);
            Debugger.Log("TexasDesk.instance.GameHaveShowdown        " + TexasDesk.instance.GameHaveShowdown);
            switch (TexasDesk.instance.GameHaveShowdown)
            {
                case GameHaveShowdown.Gameing:
                    if (!GameInfoConfig.GetBool(mPlayerInfo.IsFold))
                    {
                        GameGameingBuildCard();
                    }
                    else
                    {
                        PlayerFoldCard();
                    }
                    break;
                case GameHaveShowdown.HaveShowdown:
                    if (!GameInfoConfig.GetBool(mPlayerInfo.IsFold))
                    {
                        GameHaveShowdownBuildCard();
                    }
                    else
                    {
                        PlayerFoldCard();
                    }
                    break;
                case GameHaveShowdown.None:
                    break;
            }
        }
        /// <summary>
        /// Builds hole cards onto the memorial slots after a join or reconnect during play, only
        /// when the server sent cards and none exist yet. The local player gets real faces and
        /// panel updates; other players get cards from GetPlayerCounterfeitCard. The slot list
        /// needs an entry for every card index.
        /// </summary>
        private async void GameGameingBuildCard()
        {
            Debugger.Log("当玩家在游戏进行中加入或者重新接入，创建牌的预制体");
            if (mPlayerInfo.Card.Count != 0 && mCardCount == 0)
            {
                // Marking the look as Over keeps LookCard from replaying the look animation on
                // cards that arrive already placed.
                mLookCardAction = LookCardAction.Over;
                mCardCount = mPlayerInfo.Card.Count;
                for (int i = 0; i < mPlayerInfo.Card.Count; i++)
                {
                    mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
                    mPlayerCardInfo.mCard = mPlayerInfo.Card[i];
                    mPlayerCardInfo.mShow = true;
                    if (mPlayerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                        GameBasePanel.instance.DisplayCardInfoUIInterface(mPlayerInfo.UserId, mMemorialTabletList[i].Layout);
                        LightPlayerCard(await PlayingCardsPool.instance.TakeOutCard(mPlayerCardInfo.mCard), mPlayerCardInfo, mMemorialTabletList[i].transform);
                    }
                    else
                    {
                        LightPlayerCard(await PlayingCardsPool.instance.GetPlayerCounterfeitCard(mPlayerCardInfo), mPlayerCardInfo, mMemorialTabletList[i].transform);
                    }
                    // Each card is registered with TexasDeskInfoManager, which DecideCard and
                    // UpdatePlayerCardInfo later read through GetPlayerLayerCard.
                    TexasDeskInfoManager.SetPlayerCardInfo(mPlayerInfo.UserId, mPlayerInfo.Card[i]);
                }
            }
            // The high-card label uses the first key of HighCardMap and is set only for the local
            // player.
            if (GameInfoManager.PlayerId == mPlayerInfo.UserId)
            {
                if (mPlayerInfo.HighCardMap.Keys.Count > 0)
                {
                    GameBasePanel.instance.SetHighCard(mPlayerInfo.HighCardMap.Keys.First());
                }
            }
        }

        /// <summary>
        /// Showdown counterpart of the build above: cards go onto the dealer-table slots instead of
        /// the memorial slots, and every player's cards are taken face up through TakeOutCard.
        /// </summary>
        private async void GameHaveShowdownBuildCard()
        {
            Debugger.Log("当玩家在结算进行中加入加入或者重新接入，创建牌的预制体");
            if (mPlayerInfo.Card.Count != 0 && mCardCount == 0)
            {
                mLookCardAction = LookCardAction.Over;
                mCardCount = mPlayerInfo.Card.Count;
                for (int i = 0; i < mPlayerInfo.Card.Count; i++)
                {
                    mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
                    mPlayerCardInfo.mCard = mPlayerInfo.Card[i];
                    mPlayerCardInfo.mShow = true;
                    GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                    GameBasePanel.instance.DisplayCardInfoUIInterface(mPlayerInfo.UserId, mDardCardTable[i].Layout);
                    GameObject _cardPerfab = await PlayingCardsPool.instance.TakeOutCard(mPlayerCardInfo.mCard);
                    LightPlayerCard(_cardPerfab, mPlayerCardInfo, mDardCardTable[i].transform);
                    if (!GameInfoConfig.GetBool(mPlayerInfo.IsFold))
                    {
                        // DrawCard tells the prefab which dealer slot it belongs to.
                        _cardPerfab.GetComponent<CardPrefab>().DrawCard = mDardCardTable[i].transform;
                    }
                    if (GameInfoManager.PlayerId == mPlayerInfo.UserId)
                    {
                        if (mPlayerInfo.HighCardMap.Keys.Count > 0)
                        {
                            GameBasePanel.instance.SetHighCard(mPlayerInfo.HighCardMap.Keys.First());
                        }
                    }
                    TexasDeskInfoManager.SetPlayerCardInfo(mPlayerInfo.UserId, mPlayerInfo.Card[i]);
                }
            }
        }






        /// <summary>
        /// 玩家netbus成功后弃牌，
        /// </summary>
        /// 

        private void PlayerFoldCard()
        {
            //策划需要瞬间把牌收回
            if (GameInfoConfig.GetBool(mPlayerInfo.IsFold))
            {
                // Each card is matched to a memorial slot by CardIndex against the slot's Layout;
                // a card with no matching slot is skipped, and a slot without a prefab gets the
                // panel update but no fold animation.
                Debugger.Log(":mPlayerInfo.Card " + mPlayerInfo.Card);
                if (mPlayerInfo.Card.Count > 0)
                {
                    // The panel card state is switched only when the player actually holds cards.
                    GameBasePanel.instance.UpdateCardAction(true);
                }
                for (int i = 0; i < mPlayerInfo.Card.Count; i++)
                {
                    Debugger.Log(i);
                    mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
                    mPlayerCardInfo.mCard = mPlayerInfo.Card[i];
                    mPlayerCardInfo.mShow = true;
                    Debugger.Log("mPlayerInfo.Card[i].CardIndex **************************                    " + mPlayerInfo.Card[i].CardIndex);
                    var _memorialTablet = mMemorialTabletList.Find(s => (int)s.Layout == mPlayerInfo.Card[i].CardIndex);
                    Debugger.Log("_     _memorialTabletList         " + _memorialTablet);

                    //不存在的时候弃牌收回
                    if (_memorialTablet != null)
                    {
                        GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                        GameBasePanel.instance.DisplayCardInfoUIInterface(mPlayerInfo.UserId, _memorialTablet.Layout);

                        if (_memorialTablet.CardPrefab != null)
                        {
                            _memorialTablet.CardPrefab.LeavePlayerFoldCard();
                        }
                    }
                }
            }
            if (GameInfoManager.PlayerId == mPlayerInfo.UserId)
            {
                if (mPlayerInfo.HighCardMap.Keys.Count > 0)
                {
                    GameBasePanel.instance.SetHighCard(mPlayerInfo.HighCardMap.Keys.First());
                }
            }
            // Notifies the panel for every fold rebuild, whichever seat it is.
            GameBasePanel.instance.PlayerOnFold();
        }
        /// <summary>
        /// 网络更新玩家信息
        /// </summary>
        /// <param name="_playerInfo"></param>
        public void UpdatePlayerInfo(PlayerInfo _playerInfo)
        {
            // Replaces the stored PlayerInfo without rebuilding any visuals; a null argument stops
            // after clearing it.
            Debug.Log("跟新玩家信息 " + _playerInfo);
            mPlayerInfo = _playerInfo;
            if (mPlayerInfo == null) { return; }
            // Managed status is applied only when the seat is already in Order or TrusteeStatus:
            // "no" moves it to Order, "yes" to TrusteeStatus, and any other string leaves it
            // unchanged.
            if (mPlayerControl.PlayerSitOut == PlayerSitOut.Order || mPlayerControl.PlayerSitOut == PlayerSitOut.TrusteeStatus)
            {
                switch (_playerInfo.ManagedStatus)
                {
                    case "no":
                        if (mPlayerControl != null)
                        {
                            mPlayerControl.PlayerSitOut = PlayerSitOut.Order;
                        }
                        break;
                    case "yes":
                        if (mPlayerControl != null)
                        {
                            mPlayerControl.PlayerSitOut = PlayerSitOut.TrusteeStatus;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 切换看牌状态
        /// </summary>
        /// <param name="_lookCardAction"></param>
        public async void SetLookCardAction(LookCardAction _lookCardAction, byte _actionNum)
        {
            // Setting the same state again does nothing; a showdown action only records the new
            // state.
            if (mLookCardAction != _lookCardAction)
            {
                mLookCardAction = _lookCardAction;
                if (_actionNum == ActionNum.HaveShowdown)
                {
                   
                    return;
                }
                
                if (mLookCardAction == LookCardAction.Over)
                {
                   // Waits 500 ms, then asks the table whether every player has finished looking;
                   // an empty string means all have, and only then are the next stop, card check
                   // and dealer step triggered. As async void, callers cannot wait for it.
                   await Task.Delay(500);
                    if (TexasDesk.instance.DecideAllPlayerLookCardOver() == string.Empty)//检测是否看牌完成
                    {
                      TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.NestPlayerBot);
                        TexasDesk.instance.DecidePlayerCardDeficiency();//发送看牌完成
                        TexasDesk.instance.CroupierControl.NextStep();
                    }
                }

            }
        }
        /// <summary>
        /// 获取底注信息，每轮底注不一样，所以存在0 不下注的时候
        /// </summary>
        /// <param name="_bottomPourResp"></param>
        public async void SetBottomPourResp(BottomPourResp _bottomPourResp)
        {
            // Once chips have been collected for the current stage, incoming bets are ignored
            // entirely.
            Debugger.Log(TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction));
            if (TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction))//传过来的底注
            {
                return;
            }
            // The bet is recorded and the remaining chips updated before any branch, so checks and
            // all-ins are counted as well.
            mBottomPourRespList.Add(_bottomPourResp);
            mPlayerInfo.DragInChip = _bottomPourResp.ChipNumber;
            // An amount of 0 is a check: the table's next stop decides whether to collect chips
            // and deal the next card, or jump to River and end the hand early; other stops do
            // nothing more.
            if (_bottomPourResp.BottomPourNumber == 0)//过牌
            {
                NextStopAction nextStopAction = TexasDesk.instance.GetPlayerBotNextStop(mPlayerInfo.UserId);
                switch (nextStopAction)
                {
                    case NextStopAction.DealNextCard://继续
                        TexasDesk.instance.UpdatePlayerBotQueue();
                        MessageSendScript.RequestCollectChipsRep();
                        TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                        break;
                    case NextStopAction.RequestSettle: //结算
                        TexasDesk.instance.UpdatePlayerBotQueue();
                        TexasDesk.instance.EndGameEarly = true;
                        TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
                        TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                        break;
                }
                return;
            }
            // An all-in returns before the SelectType switch; setting mPlayerAllIn first makes
            // PlayerBlind move every chip held in mChipDis.
            if (GameInfoConfig.GetBool(_bottomPourResp.IsAllIn))//All_In
            {
                mPlayerAllIn = PlayerAllIn.Yes;
                await PlayerBlind(false);
                GameMusicSystem.instance.PlayMusic(GameMusic.Player, GameMusicConfig.GetGamePlayerMusic(PlayerAction.All_In, mPlayerControl.OutfitGender));
                mPlayerControl.GameAction = PlayerAnimationType.AllIn;
                return;
            }
            // Only Call and Raise move chips here, both with the Call animation; Raise picks its
            // sound from mRaiseSoundEffectAction, and any other SelectType does nothing further.
            switch (_bottomPourResp.SelectType)
            {
                
                case BotAction.Call:
                    await PlayerBlind(false);
                    GameMusicSystem.instance.PlayMusic(GameMusic.Player, GameMusicConfig.GetGamePlayerMusic(PlayerAction.Call, mPlayerControl.OutfitGender));
                    mPlayerControl.GameAction = PlayerAnimationType.Call;
                    break;
                case BotAction.Raise://加注
                    await PlayerBlind(false);
                    GameMusicSystem.instance.PlayMusic(GameMusic.Player, GameMusicConfig.GetRaiseSoundEffectList(mRaiseSoundEffectAction, mPlayerControl.OutfitGender));
                    mPlayerControl.GameAction = PlayerAnimationType.Call;
                    break;
            }
        }
        /// <summary>
        /// 桌面倒计时，
        /// </summary>
        public void DesktopCalculatorShows(bool _bool, int _time)
        {
            // Drives the seat countdown, whose clip is named "20S". The time is stored even when
            // the countdown is hidden.
            mBotResidueTime = _time;
            mCoundDownAnimetion.gameObject.SetActive(_bool);
            if (_bool && _time != 0)
            {
                if (!mCountDownText.activeSelf)
                {

                    // The start point is normalized from the time left: with 15 s left it starts
                    // at 1 - 15/20 = 0.25 through the clip.
                    mCoundDownAnimetion.GetComponent<Animator>().Play("20S", 0, 1.0f - _time / 20.0f);
                }
                else
                {
                    // This overload takes the layer as its second argument; integer division gives
                    // layer 0 for any time under 20.
                    mCoundDownAnimetion.GetComponent<Animator>().Play("20S", _time / 20);
                }
                mCoundDownAnimetion.GetComponent<Animator>().speed = 1;

                //显示倒计时数字
                mCountDownText.SetActive(true);
                mCountDownText.GetComponent<CountDownImagePool>().OpenPutDown();
                // The time is split into tens and ones digits: 17 gives 1 and 7.
                mCountDownText.GetComponent<CountDownImagePool>().ShowNumberImage(_time / 10, _time % 10);
            }
            else
            {
                // Hiding, or showing with 0 time, plays the "Null" state at speed 0; the digits
                // follow _bool, so true with 0 shows the digits "0 0" without a running ring.
                mCoundDownAnimetion.GetComponent<Animator>().Play("Null");
                mCoundDownAnimetion.GetComponent<Animator>().speed = 0;
                mCountDownText.SetActive(_bool);
                mCountDownText.GetComponent<CountDownImagePool>().ShowNumberImage(_time / 10, _time % 10);
            }
        }
        //显示庄家码
        public async Task DisplayLandlordCode()
        {
            // Looks the user up in GamePlayerDis by direct index, so the user must be there. Only
            // the dealer seat acts: any previous marker is destroyed so just one exists, then a
            // new one is loaded, turned to this seat's chair rotation, scaled by 4 and moved to
            // mSuzerainCodePos.
            if (GameInfoConfig.GetBool(GameManager.GamePlayerDis[mPlayerInfo.UserId].IsSuzerain))
            {
                if (TexasDesk.instance.SuzerainCode != null)
                {
                    TexasDesk.instance.DestroyGameObject(TexasDesk.instance.SuzerainCode);
                    TexasDesk.instance.SuzerainCode = null;
                }
                TexasDesk.instance.SuzerainCode = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.MastersCode, TexasDesk.instance.MastersCodeParent);
                TexasDesk.instance.SuzerainCode.transform.eulerAngles = new Vector3(90, TexasDesk.instance.GetUserChair(mUserId).Rotation, 0);
                TexasDesk.instance.SuzerainCode.transform.localScale = Vector3.one * 4;
                TexasDesk.instance.SuzerainCode.transform.position = mSuzerainCodePos.transform.position;
            }
        }

        /// <summary>
        /// 更新玩家筹码数，
        /// </summary>
        public int ChipNumber
        {
            set
            {
                // Needs a current PlayerInfo; the panel text is updated only when this seat is the
                // logged-in user.
                mPlayerInfo.DragInChip = value;
                if (mPlayerInfo.UserId == App.instance.UserId)
                {
                    GameBasePanel.instance.PlayerChipText = mPlayerInfo.DragInChip;
                }
            }
        }
        //获取当前玩家携带的筹码坐标下摆放类型，并显示数字到当前筹码
        public void UpdatePlayerChip()
        {

            // Without a PlayerInfo nothing is shown; otherwise the number object is activated with
            // the current DragInChip.
            if (mPlayerInfo != null)
            {
                mPlayerChipNumber.gameObject.SetActive(true);
                mPlayerChipNumber.PlayerChipNumberText(mPlayerInfo.DragInChip, true);
            }
        }
        /// <summary>
        /// 显示玩家筹码数，
        /// </summary>
        public async Task LoadingChips(int _dragInChip)
        {
            // Does nothing for 0 chips or while the guard is set; setting the guard first means a
            // second call during the awaits below also returns early.
            if (_dragInChip == 0) { return; }
            if (mBlindInjection) { return; }
            mBlindInjection = true;
            //销毁以前的筹码
            CloseChip(mCoinArea.transform.childCount);
            //计算要从筹码区域拿走多少用于表现筹码
            int _ragStackchipCount = GameInfoConfig.GetStackchipCount(_dragInChip);
            //跟据堆数计算要请求多少个筹码
            int _pileChips = GameInfoConfig.GetPileChips(_dragInChip);
            // The chip count and stack count both come from GameInfoConfig based on the chip
            // amount; the chips are taken from this player's pool in one request.
            List<GameObject> _chipList = await mPlayerChipsPool.TakeOutChip(_ragStackchipCount);
            for (int i = 0; i < _pileChips; i++)
            {
                GameObject _stackChipList = await mPlayerChipsPool.GetStackChipList();
                _stackChipList.transform.SetParent(mCoinArea);
                _stackChipList.transform.localPosition = Vector3.zero;
                _stackChipList.transform.localScale = Vector3.one;
                // 90 degrees around X lays the stack flat on the table; the Y angle follows the
                // seat's chair rotation.
                _stackChipList.transform.eulerAngles = new Vector3(90, TexasDesk.instance.GetUserChair(mUserId).Rotation, 0);
                // Zeroing the anchored Z keeps every stack on the coin area's plane while keeping
                // its X and Y.
                _stackChipList.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(_stackChipList.GetComponent<RectTransform>().anchoredPosition3D.x, _stackChipList.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                mStackChipList.Add(_stackChipList);
                for (int j = 0; j < _stackChipList.GetComponent<StackChips>().ChipListCount; j++)
                {

                    // A null return from BuildChip means the chip was taken: it goes into mChipDis
                    // as Chip_1 and leaves the list. A non-null return leaves the same chip first,
                    // to be tried at the next slot.
                    if (_chipList.Count > 0 && _chipList.FirstOrDefault() != null)
                    {
                        GameObject _obj = _stackChipList.GetComponent<StackChips>().BuildChip(_chipList.FirstOrDefault(), TexasDesk.instance.GetUserChair(mUserId).Rotation);
                        if (_obj == null)
                        {
                            mChipDis.Add(_chipList.FirstOrDefault(), ChipType.Chip_1);
                            _chipList.Remove(_chipList.FirstOrDefault());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A null chip is ignored; otherwise it goes back to this player's pool as winnings.
        /// </summary>
        public void WinChip(GameObject winChip)
        {
            if (winChip != null)
            {
                mPlayerChipsPool.PutPlayerGameWinChips(winChip);
            }
        }
        /// <summary>
        /// 一轮牌结束各种数值归零
        /// </summary>
        public void PitchCardEndInit()
        {
            // Clears the round counters only; the bet list stays until CloseBottomPourRespList
            // runs.
            mIsCheck = false;
            mBotNumber = 0;
            mBotChip = 0;//底池 玩家每一轮下注数
        }

        /// <summary>
        /// 查看牌关闭倒计时，
        /// </summary>
        public async Task LookCard()
        {
            // Plays the look animation once per hand: it needs look state None and every memorial
            // slot holding a card. An empty slot list counts as all filled.
            if (mMemorialTabletList == null || mLookCardAction != LookCardAction.None)
            {
                return;
            }
            var _bool = mMemorialTabletList.All(s => s?.CardPrefab != null);
            if (!_bool)
            {
                return;
            }
            // 200 ms pass before the animation, so the state is checked again afterwards.
            await Task.Delay(200);
            Debugger.Log("看牌");
            foreach (var cards in mMemorialTabletList)
            {
                var card = cards.CardPrefab;
                if (card != null)
                {
                    card.PlayAnimation = "LookCard";
                    GameBasePanel.instance?.DisplayCardInfoUIInterface(mPlayerInfo.UserId, cards.Layout);

                }
            }
            _bool = mMemorialTabletList.All(s => s?.CardPrefab != null);
            if (_bool)
            {
                // UpdateLookCardAction or SetLookCardAction may have set Over during the delay;
                // then the animation has played but no look action or state change is recorded.
                if (mLookCardAction == LookCardAction.Over)
                {
                    return;
                }
                mPlayerControl.GameAction = GAME_ACTION_LOOK_CARD;
                mCardCount = CARD_COUNT_AFTER_LOOK;
                mLookCardAction = LookCardAction.Start;
            }
        }

        /// <summary>
        /// 玩家下注之后筹码到底池
        /// </summary>
        public async Task PlayerBlind(bool isShowChips)//传筹码数值
        {
            // Builds bet points under the betting area and moves stack chips onto them. Bet points
            // per call: all-in uses the mChipDis count, 45 chips giving 45/30+1 = 2 and 100 capped
            // at 2; otherwise two chips always give 2/30+1 = 1.
            mTakeoutBetChipsPoint = 0;
            if (mBotNumber == 0)
            {
                return;
            }
            // Every chip is requested as Chip_1, matching the tag LoadingChips gives each entry in
            // mChipDis.
            List<ChipType> _betchipList = new List<ChipType>();
            switch (mPlayerAllIn)
            {
                case PlayerAllIn.Yes:
                    for (int i = 0; i < mChipDis.Count; i++)
                    {
                        _betchipList.Add(ChipType.Chip_1);
                    }

                    mTakeoutBetChipsPoint = (((_betchipList.Count / 30) + 1) <= 2) ? (_betchipList.Count / 30) + 1 : 2;
                    Debugger.Log("_betchipList __ : " + _betchipList.Count);
                    break;
                case PlayerAllIn.No:
                    for (int i = 0; i < 2; i++)
                    {
                        _betchipList.Add(ChipType.Chip_1);

                    }
                    mTakeoutBetChipsPoint = _betchipList.Count / 30 + 1;
                    break;
            }
            //取多少筹码点
            Debugger.Log(mTakeoutBetChipsPoint);
            for (int i = 0; i < mTakeoutBetChipsPoint; i++)
            {
                // isShowChips false leaves the points hidden until ShouBottomChipsPoint activates
                // them.
                var _betChipsPoint = await mPlayerChipsPool.TakeOutBetChipsPoint();
                _betChipsPoint.SetActive(isShowChips);
                _betChipsPoint.GetComponent<BetChipPoints>().PlayerChipsPool = mPlayerChipsPool;
                _betChipsPoint.transform.SetParent(mBettingArea);
                _betChipsPoint.transform.localPosition = Vector3.zero;
                _betChipsPoint.transform.localScale = Vector3.one * 3;
                _betChipsPoint.transform.eulerAngles = new Vector3(90, TexasDesk.instance.GetUserChair(mUserId).Rotation, 0);
                _betChipsPoint.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(_betChipsPoint.GetComponent<RectTransform>().anchoredPosition3D.x, _betChipsPoint.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                mBetChipPointList.Add(_betChipsPoint);
                // GetChip takes the first chip from mChipDis; a null return from BetChip means it
                // was placed and its entry leaves the list, while a non-null return ends this
                // point by jumping j to the end. With mChipDis empty the slots pass without
                // placing anything.
                for (int j = 0; j < _betChipsPoint.GetComponent<BetChipPoints>().ChipPointCount; j++)
                {
                    if (_betchipList.Count > 0)
                    {
                        Debugger.Log("754 __ :" + _betchipList.Count);
                        var chipObj = GetChip(_betchipList.First());
                        if (chipObj != null)
                        {
                            if (_betChipsPoint.GetComponent<BetChipPoints>().BetChip(chipObj) == null)
                            {
                                _betchipList.Remove(_betchipList.First());
                            }
                            else
                            {
                                j = _betChipsPoint.GetComponent<BetChipPoints>().ChipPointCount;
                            }
                        }
                    }
                }
            }
            switch (mPlayerAllIn)
            {
                case PlayerAllIn.Yes:

                    break;
                case PlayerAllIn.No:
                    // Without all-in the stacks are refreshed to reflect the chips taken from
                    // them.
                    for (int i = 0; i < mStackChipList.Count; i++)
                    {
                        mStackChipList[i].GetComponent<StackChips>().UpdateChip();
                    }
                    break;
            }
            GameMusicSystem.instance.PlayMusic(GameMusic.Chip, GameMusicConfig.GetChipMusic());
            mBotChipRect.gameObject.SetActive(true);
            mBotChipRect.BotChip(mBotChip);
            // Clearing the guard lets the stacks be rebuilt from the current DragInChip, which
            // also refills mChipDis for the next bet.
            mBlindInjection = false;
            CloseChip(mCoinArea.transform.childCount);
            await LoadingChips(mPlayerInfo.DragInChip);
            //拿完筹码之后刷新显示的筹码
        }

        /// <summary>
        /// 获取筹码点上的姿态，
        /// </summary>
        /// <param name="_chipType"></param>
        private GameObject GetChip(ChipType _chipType)
        {
            // Only the first key is checked: it is returned and removed if its tag matches, so
            // each chip is handed out once; an empty dictionary or a different tag gives null.
            List<GameObject> _keys = new List<GameObject>(mChipDis.Keys);
            if (_keys.FirstOrDefault() != null)
            {
                if (mChipDis[_keys.FirstOrDefault()] == _chipType)
                {
                    GameObject _obj = _keys.FirstOrDefault();
                    mChipDis.Remove(_keys.FirstOrDefault());

                    return _obj;
                }
            }

            return null;
        }

        /// <summary>
        /// Bet points to create in the current PlayerBlind call; reset to 0 at its start.
        /// </summary>
        int mTakeoutBetChipsPoint;//取多少个筹码点
        /// <summary>
        /// Waits one frame, then activates every tracked bet point, revealing those created hidden
        /// by PlayerBlind(false).
        /// </summary>
        public IEnumerator ShouBottomChipsPoint()
        {
            yield return null;
            if (mBetChipPointList.Count != 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    mBetChipPointList[i].SetActive(true);//激活，

                }
            }

        }
        public void CloseBottomPourRespList()
        {
            if (mBottomPourRespList.Count > 0)
            {
                mBottomPourRespList.Clear();
            }
        }
        /// <summary>
        /// Returns false as soon as a server entry has no local record with the same bet count at
        /// the current stage; an empty server list or mCollectChips set gives true. The server
        /// entry's own stage is not compared.
        /// </summary>
        public bool DecideBottomPourRespList(RepeatedField<BottomPourResp> _bottomPourResps)
        {
            for (int i = 0; i < _bottomPourResps.Count; i++)
            {
                if (!mCollectChips)
                {
                    var boop = mBottomPourRespList.Find(s => s.BottomPourStage == (int)TexasDesk.instance.AtPresentBotAction && s.HowManyTimesbottomPour == _bottomPourResps[i].HowManyTimesbottomPour);
                    if (boop == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Redraws this seat's bets from a server list: destroys the current bet points, replays
        /// the stored blind for a participating player in PreFlop, then draws each entry visibly in
        /// order.
        /// </summary>
        public async Task UpdateButtonPourRespInfo(RepeatedField<BottomPourResp> _bottomPourResps)
        {
            //清空底池
            mBotChip = 0;
            //清空底注的筹码
            if (mBetChipPointList.Count > 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    TexasDesk.instance.DestroyGameObject(mBetChipPointList[i]);
                }
                mBetChipPointList.Clear();
            }
            //底注里面不包含自己，要显示自己
            if (TexasDesk.instance.AtPresentBotAction == AtPresentBotAction.PreFlop && mPlayerInfo.PlayerAction == (int)PlayerState.ParticipationGame)//以回合注意顺序
            {
                // Needs mBlindBottomPour from SetBlindBottomPourAsync; values are set before
                // PlayerBlind because it reads mBotNumber and shows mBotChip.
                mBotChip = mBlindBottomPour.CumulativeBetAmount;
                ChipNumber = mBlindBottomPour.ChipNumber;
                BotNumber = mBlindBottomPour.BottomPourNumber;
                await PlayerBlind(true);
            }

            for (int i = 0; i < _bottomPourResps.Count; i++)
            {
                // Assigned, not summed, since the amount is already cumulative: entries of 20 then
                // 60 leave the round total at 60.
                mBotChip = _bottomPourResps[i].CumulativeBetAmount;
                ChipNumber = _bottomPourResps[i].ChipNumber;
                BotNumber = _bottomPourResps[i].BottomPourNumber;
                await PlayerBlind(true);
            }
        }
        public int BotNumber
        {
            get { return mBotNumber; }
            set { mBotNumber = value; }
        }

        /// <summary>
        /// 获取新牌位置
        /// </summary>
        /// <param name="_index"></param>
        /// <returns></returns>
        public Transform GetPokerLayout(int _index)
        {
            // Returns the first memorial slot whose Layout as an int equals the index, or null if
            // none does.
            for (int i = 0; i < mMemorialTabletList.Count; i++)
            {
                if ((int)mMemorialTabletList[i].Layout == _index)
                {
                    return mMemorialTabletList[i].transform;
                }
            }
            return null;
        }


        /// <summary>
        /// 荷官发牌创建牌
        /// </summary>
        /// <param name="layout"></param>张牌
        /// <returns></returns>
        public async Task DecideCard(Layout layout)
        {
            // Nothing is dealt while the player is leaving or before the dealer has finished
            // dealing.
            if (PlayerControl.ExitImmediately) { return; }
            if (TexasDesk.instance.CroupierControl.DealPlayerCard != DealPlayerCard.GameDealOver) { return; }

            // The layout must exist in the slot list, as the slot's transform and Layout are used
            // below without a null check.
            PokerLayout _memorialTablet = mMemorialTabletList.Find(s => s.Layout == layout);//找到牌
            Card _card = TexasDeskInfoManager.GetPlayerLayerCard(mPlayerInfo.UserId, (int)layout);//得到牌数据
            mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
            mPlayerCardInfo.mCard = _card;
            mPlayerCardInfo.mShow = true;
            if (mPlayerInfo.UserId == GameInfoManager.PlayerId)
            {
                GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                GameBasePanel.instance.DisplayCardInfoUIInterface(mPlayerInfo.UserId, _memorialTablet.Layout);
                // Only the local player gets the real face and panel updates; other seats get a
                // card from GetPlayerCounterfeitCard.
                LightPlayerCard(await PlayingCardsPool.instance.TakeOutCard(mPlayerCardInfo.mCard), mPlayerCardInfo, _memorialTablet.transform);
            }
            else
            {
                LightPlayerCard(await PlayingCardsPool.instance.GetPlayerCounterfeitCard(mPlayerCardInfo), mPlayerCardInfo, _memorialTablet.transform);
            }
        }
        //牌点亮效果
        private void LightPlayerCard(GameObject _cardPerfab, PlayerCardInfo _playerCardInfo, Transform _transform)
        {
            // Parents a card prefab to a slot at its origin with scale 3.4 and gives it the card
            // data; a null prefab is ignored. A folded player's card plays its fold-away at once.
            Debugger.Log(mPlayerInfo.IsFold);
            if (_cardPerfab != null)
            {
                _cardPerfab.GetComponent<CardPrefab>().PlayerCardInfo(_playerCardInfo);
                _cardPerfab.transform.SetParent(_transform);
                _cardPerfab.transform.localPosition = Vector3.zero;
                _cardPerfab.transform.localScale = Vector3.one * 3.4f;
                if (GameInfoConfig.GetBool(mPlayerInfo.IsFold))
                {
                    _cardPerfab.GetComponent<CardPrefab>().LeavePlayerFoldCard();
                }
            }
        }


        /// <summary>
        /// 更新玩家牌，
        /// </summary>
        /// <returns></returns>
        public async Task UpdatePlayerCardInfo()
        {
            // Folded players are skipped. For the rest, DrawCardList is rebuilt from scratch as
            // each memorial slot is checked against the stored server card.
            if (GameInfoConfig.GetBool(mPlayerInfo.IsFold))
            {
                return;
            }
            //清空玩家正在比拼的牌
            mPlayerControl.DrawCardList.Clear();
            for (int i = 0; i < mMemorialTabletList.Count; i++)
            {
                // An empty slot gets a real card taken for the stored server card; that new card
                // is not added to DrawCardList.
                if (mMemorialTabletList[i].CardPrefab == null)//显示缺失的牌
                {
                    mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
                    mPlayerCardInfo.mCard = TexasDeskInfoManager.GetPlayerLayerCard(mPlayerInfo.UserId, (int)mMemorialTabletList[i].Layout);
                    mPlayerCardInfo.mShow = true;
                    LightPlayerCard(await PlayingCardsPool.instance.TakeOutCard(mPlayerCardInfo.mCard), mPlayerCardInfo, mMemorialTabletList[i].transform);
                }
                else
                {
                    // A placed card matching the server card is kept and listed for the
                    // comparison.
                    if (TexasDeskInfoManager.DecideCardInfo(mMemorialTabletList[i].CardPrefab.Card, TexasDeskInfoManager.GetPlayerLayerCard(mPlayerInfo.UserId, (int)mMemorialTabletList[i].Layout)))//当牌相同的时候
                    {
                        mPlayerControl.DrawCardList.Add(mMemorialTabletList[i].CardPrefab);
                    }
                    else//相同法至收回，没位置放的重新赋值
                    {
                        // A mismatched card goes back to the counterfeit pool and a real card
                        // replaces it in the same slot.
                        PlayingCardsPool.instance.PutPlayerCounterfeitCard(mPlayerInfo.UserId, mMemorialTabletList[i].CardPrefab);
                        mPlayerCardInfo.mUserId = mPlayerInfo.UserId;
                        mPlayerCardInfo.mCard = TexasDeskInfoManager.GetPlayerLayerCard(mPlayerInfo.UserId, (int)mMemorialTabletList[i].Layout);
                        mPlayerCardInfo.mShow = true;
                        LightPlayerCard(await PlayingCardsPool.instance.TakeOutCard(mPlayerCardInfo.mCard), mPlayerCardInfo, mMemorialTabletList[i].transform);
                    }
                }

            }
        }
        /// <summary>
        /// Sets mCollectChips even with no bet points; otherwise each point gets the main pot
        /// transform, and the list is cleared so this seat no longer tracks them.
        /// </summary>
        public void ReturnMainPot(Transform _mainPot)
        {
            if (mBetChipPointList.Count == 0)
            {
                mCollectChips = true;
                return;

            }
            mCollectChips = true;
            for (int i = 0; i < mBetChipPointList.Count; i++)
            {
                mBetChipPointList[i].GetComponent<BetChipPoints>().MainPot = _mainPot;
            }
            mBetChipPointList.Clear();
        }
        /// <summary>
        /// Moves every bet point under the leave pool and registers it there; this seat's own list
        /// is not cleared.
        /// </summary>
        public void LeaveTexasDeskDiscardChips()
        {
            //如果下注点不为零
            if (mBetChipPointList.Count != 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    mBetChipPointList[i].transform.SetParent(PlayerLeaveTexasDeskChipsPool.instance.transform);
                    PlayerLeaveTexasDeskChipsPool.instance.BetChipPointList.Add(mBetChipPointList[i]);
                }
            }
        }
        /// <summary>
        /// 玩家弃牌，
        /// </summary>
        public void FoldCard()
        {
            // When the table's next stop after this player is settlement, the hand is marked to
            // end early and the stage jumps to River.
            if (TexasDesk.instance.GetPlayerBotNextStop(mPlayerInfo.UserId) == NextStopAction.RequestSettle)
            {
                TexasDesk.instance.EndGameEarly = true;
                TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
            }
            // Writes the same flag that IsFold and the card builders read, so later rebuilds treat
            // this seat as folded.
            mPlayerInfo.IsFold = "yes";
            mPlayerControl.GameAction = PlayerAnimationType.Fold;
            // The bet total is hidden one second later by the coroutine.
            StartCoroutine(CloseNumberText());
        }

        /// <summary>
        /// 收牌 ，去外面的桌面动画，
        /// </summary>
        public IEnumerator TakeCard(Transform _parent, List<CardPrefab> _list)
        {
            // Waits one frame, then moves each memorial card prefab under the given parent; empty
            // slots are skipped.
            yield return null;
            for (int i = 0; i < mMemorialTabletList.Count; i++)
            {
                if (mMemorialTabletList[i].CardPrefab != null)
                {
                    if (mMemorialTabletList[i].CardPrefab.GetComponent<CardPrefab>() != null)
                    {
                        mMemorialTabletList[i].CardPrefab.transform.SetParent(_parent);
                    }
                }
            }
        }
        public IEnumerator CloseNumberText()
        {
            yield return new WaitForSeconds(1);
            // Zeroes and hides the bet total after a one-second wait.
            mBotChipRect.BotChip(0);
            mBotChipRect.gameObject.SetActive(false);
        }
        public IEnumerator DrawCard(CardPrefab[] cardArray)
        {
            // After a frame, each card goes onto the dealer slot whose Layout matches its
            // CardIndex and records that slot as its DrawCard; cards with no matching slot stay
            // where they are.
            yield return null;
            for (int i = 0; i < cardArray.Length; i++)
            {
                var _memorialTablet = mDardCardTable.Find(s => (int)s.Layout == cardArray[i].Card.CardIndex);
                if (_memorialTablet != null)
                {
                    cardArray[i].transform.SetParent(_memorialTablet.transform);
                    cardArray[i].DrawCard = _memorialTablet.transform;
                }
            }
        }
        /// <summary>
        /// 筹码区域筹码销毁，
        /// </summary>
        public void CloseChip(int _count)
        {
            // Runs _count times, each time reading the coin area's first child and returning its
            // chips through PutChips; _count is taken by callers as the child count at call time,
            // and 0 skips the loop.
            for (int i = _count - 1; i >= 0; i--)
            {
                var trans = mCoinArea.transform.GetChild(0);
                if (trans != null)
                {
                    if (trans.GetComponent<StackChips>() != null)
                    {
                        trans.GetComponent<StackChips>().PutChips(mPlayerChipsPool);
                    }
                }
            }
            if (mStackChipList.Count > 0)
            {
                // The tracked stacks go back to the pool, and then both tracking collections are
                // cleared, so a later GetChip finds nothing until LoadingChips runs again.
                mPlayerChipsPool.PutStackChips(mStackChipList);
            }
            mChipDis.Clear();
            mStackChipList.Clear();
        }

        public void ExitGame()
        {
            // Destroys the seat's bet points, hides the bet total and clears the LoadingChips
            // guard so chips can load again.
            if (mBetChipPointList.Count > 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    TexasDesk.instance.DestroyGameObject(mBetChipPointList[i]);
                }
                mBetChipPointList.Clear();
            }
            mBotChipRect.BotChip(0);
            mBotChipRect.gameObject.SetActive(false);
            mBlindInjection = false;
        }
        //清空玩家牌的状态
        public void ResetCardPool()
        {
            // Clears the seat for a new hand in order: counters, bet points and countdown,
            // memorial slots, dealer slots, then any objects left in the betting area.
            Debugger.Log("清空玩家桌面信息");
            mBotChip = 0;
            mCardCount = 0;
            mPlayerAllIn = PlayerAllIn.No;
            DisconnectReconnectClearBetInfo();
            CloseMemorialTabletList();
            CloseDardCardTable();
            ClearBettingArea();
            this.mBetChipPointList.Clear();
            this.mBotChipRect.gameObject.SetActive(false);
        }
        //关闭牌到达的战场
        public void CloseMemorialTabletList()
        {
            for (int i = 0; i < mMemorialTabletList.Count; i++)
            {
                if (mMemorialTabletList[i] != null) mMemorialTabletList[i].InitPokerLayout();
            }
        }
        //关闭荷官发牌区域
        private void CloseDardCardTable()
        {
            for (int i = 0; i < mDardCardTable.Count; i++)
            {
                if (mDardCardTable[i] != null) mDardCardTable[i].InitPokerLayout();
            }
        }
        /// <summary>
        /// 决定是否需要连接服务器给玩家发牌
        /// </summary>
        /// <returns></returns>
        public List<Layout> DecideDeficiencyCard()
        {
            // Collects the layouts of memorial slots without a card; returns null rather than an
            // empty list when every slot is filled, so callers must check for null.
            List<Layout> layouts = new List<Layout>();
            for (int i = 0; i < mMemorialTabletList.Count; i++)
            {
                if (mMemorialTabletList[i].CardPrefab == null)
                {
                    layouts.Add(mMemorialTabletList[i].Layout);
                }
            }
            if (layouts.Count > 0)
            {
                return layouts;

            }
            return null;
        }
        /// <summary>
        /// 断线重连清空下注中的的信息，清理桌面倒计时，
        /// </summary>
        public void DisconnectReconnectClearBetInfo()
        {
            // Hides the ring and digits and zeroes the stored time.
            DesktopCalculatorShows(false, 0);
            //清空筹码
            if (mBetChipPointList.Count > 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    TexasDesk.instance.DestroyGameObject(mBetChipPointList[i]);
                }
                mBetChipPointList.Clear();
                // The bet total is reset only when bet points existed.
                mBotChipRect.BotChip(0);
                mBotChipRect.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 清空下注区域
        /// </summary>
        private void ClearBettingArea()
        {
            //清空下注区域
            if (mBettingArea.transform.childCount > 0)
            {
                // Runs once per child found at the start, each time destroying the betting area's
                // first child.
                for (int i = mBettingArea.transform.childCount - 1; i >= 0; i--)
                {
                    TexasDesk.instance.DestroyGameObject(mBettingArea.transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
