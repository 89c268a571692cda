/*
 * Runs one Texas hold'em table in a Unity scene: it owns the seat list, the public card slots, the
 * list of players dealt into the current hand, a per-player next-step flag map, the last-bet
 * record and the current betting stage. A hand starts in StartHandGame, which resets the chairs
 * and flags. DisplayLandlordCode then posts the blinds and seeds the last bet. Each bet response
 * goes through GetPlayerBotInfo, which updates chips and moves the stage forward. DecideNextStep
 * reads the flags to choose between dealing the next card and settling. UpdatePlayerCards and
 * StartAccount run the settlement, and GameOver, ResetTexasInformationAsync and NoStartNextGame
 * clear the table; the static instance set in Awake is how other components reach this state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using UnityEngine;
namespace TexasHoldemPoker
{
    public class TexasDesk : MonoBehaviour
    {
        /// <summary>
        /// Current betting stage of the hand, compared by its integer value in the property setter
        /// below.
        /// </summary>
        private AtPresentBotAction mAtPresentBotAction;
        /// <summary>
        /// The setter only moves the stage forward or keeps it. It stores value only when value's
        /// integer is not below the current one, so with a current stage of 3, assigning 2 leaves
        /// 3. The log prints the old stage, because it is read before the assignment. Code that
        /// must move the stage back writes mAtPresentBotAction directly.
        /// </summary>
        public AtPresentBotAction AtPresentBotAction
        {
            get => mAtPresentBotAction;
            set
            {
                Debugger.Log("AtPresentBotAction          " + this.AtPresentBotAction);
                if ((int)mAtPresentBotAction <= (int)value)
                {
                    mAtPresentBotAction = value;
                }
            }
        }

        /// <summary>
        /// Set to Yes by ResetTexasInformationAsync. LeaveTexasDeskChair reads it to let another
        /// player exit the room at once instead of folding first.
        /// </summary>
        private GameOverAction mGameOver;
        public GameOverAction GameOverAction
        {
            get => mGameOver;
            set => mGameOver = value;
        }

        /// <summary>
        /// Showdown state of the hand; OnEnable sets it to None and no other code here changes it.
        /// </summary>
        private GameHaveShowdown mGameHaveShowdown;

        public GameHaveShowdown GameHaveShowdown
        {
            get => mGameHaveShowdown;
            set => mGameHaveShowdown = value;
        }

        private MatchOver mMatchOver;

        public MatchOver MatchOver
        {
            get => mMatchOver;
            set => mMatchOver = value;
        }

        private GameCrashed mGameCrashed;

        public GameCrashed GameCrashed
        {
            get => mGameCrashed;
            set => mGameCrashed = value;
        }

        /// <summary>
        /// Record of the highest bet so far in the round, with its player and action. Null means no
        /// bet is recorded; GetCurrentMaxBetAmount then falls back to the room big blind.
        /// </summary>
        private LastBot mLastBot;

        /// <summary>
        /// Read by CurrentPlayerBetting: while true, every chair's betting display is cleared
        /// instead of shown for the current player.
        /// </summary>
        private bool mIsCollectChips;
        private bool mStartCheckPlayersCards;

        public bool StartCheckPlayersCards
        {
            get => mStartCheckPlayersCards;
            set => mStartCheckPlayersCards = value;
        }

        /// <summary>
        /// Set by DecideHaveShowDown when a departure ends the hand early, and cleared again by
        /// ResetTexasInformationAsync.
        /// </summary>
        private bool mEndGameEarly;
        private bool mClickLeaveGame;

        public bool IsCollectChips
        {
            get => mIsCollectChips;
            set => mIsCollectChips = value;
        }

        public bool EndGameEarly
        {
            get => mEndGameEarly;
            set => mEndGameEarly = value;
        }

        public bool  ClickLeaveGame
        {
            get => mClickLeaveGame;
            set => mClickLeaveGame = value;
        }

        /// <summary>
        /// Id of the player whose turn it is. CurrentPlayerBetting and
        /// ReconnectUpdateCurrentPlayerID set it, GetPlayerBotInfo empties it through
        /// ClearCurrentPlayerID, and DecideHaveShowDown sets it to null.
        /// </summary>
        private string mCurrentPlayerID;

        /// <summary>
        /// Scene object for the suzerain code. ResetTexasInformationAsync destroys it, and
        /// NoStartNextGame destroys it and drops the reference.
        /// </summary>
        private GameObject mSuzerainCode;

        public GameObject SuzerainCode
        {
            get => mSuzerainCode;
            set => mSuzerainCode = value;
        }

        /// <summary>
        /// 玩家卡牌池
        /// </summary>
        [SerializeField] private PlayingCardsPool mPlayingCardsPool;

        /// <summary>
        /// 弃牌（隐藏的筹码）
        /// </summary>
        [SerializeField] private HideChipsPool mHideChipsPool;

        /// <summary>
        /// Read-only access to the serialized pool; the same holds for the other getter-only
        /// properties below.
        /// </summary>
        public HideChipsPool HideChipsPool
        {
            get { return mHideChipsPool; }
        }


        /// <summary>
        /// 摄像机看向的点
        /// </summary>
        [SerializeField] private Transform mTargetPoint;

        /// <summary>
        /// 牌桌对象
        /// </summary>
        [SerializeField] private Transform mTexasDesk;

        // 存储玩家的地主码
        [SerializeField] private Transform mMastersCodeParent;

        public Transform MastersCodeParent
        {
            get { return mMastersCodeParent; }
        }

        /// <summary>
        /// 荷官控制器
        /// </summary>
        [Header("荷官")]
        [SerializeField]
        private CroupierControl mCroupierControl;

        public CroupierControl CroupierControl
        {
            get { return mCroupierControl; }
        }

        /// <summary>
        /// 座位链表
        /// </summary>
        [Header("座位链表")]
        [SerializeField]
        private List<Chair> mChairList;


        [Header("公共牌")] [SerializeField]
        private List<PublicCardPos> mPublicCardPosList;


        /// <summary>
        /// Players dealt into the current hand. Only entries with PlayerAction 2 are added, and
        /// NoStartNextGame clears it; IsGamePlayAnimator, DecideAllPlayerLookCardOver and the
        /// deficiency checks walk it.
        /// </summary>
        private List<PlayerInfo> mGamePlayerInfoList = new List<PlayerInfo>();

        public List<PublicCardPos> PublicCardPosList
        {
            get => mPublicCardPosList;
        }

        public List<PlayerInfo> GamePlayerInfoList
        {
            get { return mGamePlayerInfoList; }
        }

        public List<Chair> ChairList
        {
            get { return mChairList; }
        }

        public string CurrentPlayerID
        {
            get { return mCurrentPlayerID; }
        }


        /// <summary>
        /// Empties the turn id and returns the new value, which is always string.Empty.
        /// </summary>
        public string ClearCurrentPlayerID()
        {
            return mCurrentPlayerID = string.Empty;
        }


        /// <summary>
        /// Static handle to the table, set in Awake; other code, including this class, reaches the
        /// table through it.
        /// </summary>
        public static TexasDesk instance;

        /// <summary>
        /// Write-only property that acts as an add call: assigning a player appends it only when
        /// PlayerAction is 2. Duplicates are not checked, so assigning the same player twice lists
        /// it twice.
        /// </summary>
        public PlayerInfo GamePlayerInfo
        {
            set
            {
                /// 如果是正常游戏中的玩家加入
                if (value.PlayerAction == 2)
                {
                    mGamePlayerInfoList.Add(value);
                }
            }
        }

        /// <summary>
        /// Appends each player whose PlayerAction is 2, keeping the input order. The list is not
        /// cleared first, so calling this twice for the same hand adds the players again.
        /// </summary>
        public void InitAddGameHand(List<PlayerInfo> playerInfoList)
        {
            for (int i = 0; i < playerInfoList.Count; i++)
            {
                if (playerInfoList[i].PlayerAction == 2)
                {
                    mGamePlayerInfoList.Add(playerInfoList[i]);
                }
            }
        }


        /// <summary>
        /// Next-step flag per player id. DecideNextStep and NextStepRequestSettle scan it to decide
        /// between dealing the next card and settling. Keys are added through SetPlayerBotNextStop
        /// and removed only by Clear in StartHandGame.
        /// </summary>
        private Dictionary<string, NextStopAction> mPlayerBotNextDic = new Dictionary<string, NextStopAction>();

        /// <summary>
        /// Publishes this table as the static instance before any OnEnable or Start code runs that
        /// may read it.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }
        


        /// <summary>
        /// Prepares per-hand table state each time the object is enabled. The card pool is loaded
        /// first, the camera is aimed at the table point, and the deal flags, last bet,
        /// chip-collect flag and match state go back to their not-started values.
        /// </summary>
        private void OnEnable()
        {
            mPlayingCardsPool.LoadCard();
            this.AtPresentBotAction = AtPresentBotAction.None;
            CameraControl.instance.Target = mTargetPoint;
            this.GameHaveShowdown = GameHaveShowdown.None;
            this.GameCrashed = GameCrashed.NormalTermination;

            /// 发牌操作初始化
            this.CroupierControl.DealPlayerCard = DealPlayerCard.GameNotStarted;
            this.CroupierControl.DealPublicCard = DealPublicCard.GameNotStarted;
            this.StartCheckPlayersCards = false;
            this.ClickLeaveGame = false;
            this.mLastBot = null;
            this.IsCollectChips = false;

            this.mMatchOver = MatchOver.NotStart;
        }


        /// <summary>
        /// 获取指定的座位id
        /// </summary>
        /// <param name="_wayPointType"></param>
        /// <returns></returns>
        public Chair GetSelectChairinfo(WayPointType _wayPointType)
        {
            // Linear search returning the first chair whose WayPointType matches, or null when no
            // chair matches.
            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].WayPointType == _wayPointType)
                {
                    return mChairList[i];
                }
            }

            return null;
        }


        /// <summary>
        /// 获取玩家现在所在的座位
        /// </summary>
        /// <param name="_userId"></param>
        /// <returns></returns>
        public Chair GetUserChair(string _userId)
        {
            // Returns the first chair whose seated player has the given id. Empty chairs, with a
            // null PlayerInfo, are skipped, and the method returns null when no one with that id
            // is seated.
            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].PlayerCardPool.PlayerInfo!= null&&  mChairList[i].PlayerCardPool.PlayerInfo.UserId == _userId)
                {
                    return mChairList[i];
                }
            }

            return null;
        }


        /// <summary>
        /// 开始一场新的牌局
        /// </summary>
        /// <param name="_gamblingPartyIDResp"></param>
        public async void StartHandGame(GamblingPartyIDResp _gamblingPartyIDResp)
        {
            // Starts a new hand from the server response. Seated chairs are cleared of cards and
            // blind state, the hand id is stored, the stage is set to pre-flop, the next-step
            // flags are reset, and player info is then refreshed.
            Debugger.Log(instance.GamePlayerInfoList.Count);

            /// 清空每个座位的没牌信息
            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i] != null)
                {
                    // A chair with no parent is put back under the table object before its cards
                    // are reset.
                    if (mChairList[i].transform.parent == null)
                    {
                        mChairList[i].transform.SetParent(mTexasDesk);
                    }
                    if (mChairList[i].PlayerCardPool.PlayerInfo != null)
                    {
                        // Only occupied chairs hold card state to clear; empty chairs are left as
                        // they are.
                        mChairList[i].PlayerCardPool.PlayerControl.DrawCardList.Clear();
                        mChairList[i].PlayerCardPool.ResetCardPool();
                        mChairList[i].PlayerCardPool.IsBlind = false;
                        mChairList[i].PlayerCardPool.PlayerControl.CloseCard();
                    }
                }
            }
            
            Debugger.Log("handid 清空 193");
            GameControl.instance.HandId = _gamblingPartyIDResp.HandId;

            // Written to the field directly so the stage can go back to pre-flop, which the
            // forward-only setter would refuse.
            mAtPresentBotAction = AtPresentBotAction.PreFlop;

            if (mPlayerBotNextDic.Count > 0)
            {
                mPlayerBotNextDic.Clear();
            }

            // Seeds a None flag for every player in the role assignment, so DecideNextStep starts
            // the hand with no pending step.
            List<string> userIdList = new List<string>(_gamblingPartyIDResp.RoleAssignmentPlayerInfo.Keys);

            for (int i = 0; i < userIdList.Count; i++)
            {
                this.SetPlayerBotNextStop(userIdList[i], NextStopAction.None);
            }

            // Because the method is async void, it returns to its caller at this await, and
            // callers cannot wait for the player update to finish.
            await GameManager.UpdatePlayerInfo(_gamblingPartyIDResp);
        }

        public async Task DisplayLandlordCode(RepeatedField<BlindBottomPour> _blindBottomPourList)
        {
            /// 显示地主职位
            PlayerInfo playerInfo = GameManager.GetSuzerain();
            // Shows the suzerain code on the chair of the player GameManager reports, but only if
            // that player is seated here.
            if (playerInfo != null && this.GetUserChair(playerInfo.UserId) != null)
            {
                await this.GetUserChair(playerInfo.UserId).PlayerCardPool.DisplayLandlordCode();
            }

            // Fixed one-second pause between the suzerain display and the blind postings.
            await Task.Delay(1000);

            // Blinds are posted one at a time, each display awaited before the next. Ids with no
            // chair here are skipped.
            for (int i = 0; i < _blindBottomPourList.Count; i++)
            {
                Chair playerChair = this.GetUserChair(_blindBottomPourList[i].UserId);
                if (playerChair == null)
                {
                    continue;
                }

                playerChair.PlayerCardPool.SetRoleAssignment();
                /// 每个玩家展示盲注的信息，自己的盲注额
                await playerChair.PlayerCardPool.SetBlindBottomPourAsync(_blindBottomPourList[i]);


                // A posting equal to the room big blind seeds the last bet as a Call of that
                // amount and updates the call text. With a big blind of 50 and postings of 25 and
                // 50, the last bet is the 50 posting. If several postings equal the big blind, the
                // last one wins.
                if (_blindBottomPourList[i].BottomPourNumber == GameInfoManager.RoomBigBlind)
                {
                    this.mLastBot = new LastBot();
                    mLastBot.mPlayerID = _blindBottomPourList[i].UserId;
                    mLastBot.mBotAction = BotAction.Call;
                    mLastBot.mCurrentMaxBetAmount = _blindBottomPourList[i].BottomPourNumber;
                    GameBasePanel.instance.SetCallChipText(mLastBot.mCurrentMaxBetAmount);
                }
            }
        }

        /// <summary>
        /// 获取当前的最高筹码假设是1000
        /// bigblind 是50
        /// 但是如果开始盲注是400 大盲注也是50
        /// 这样的话消息不需要发送
        /// </summary>
        /// <returns></returns>
        public int GetCurrentMaxBetAmount()
        {
            // Falls back to the room big blind while no bet has been recorded.
            if (mLastBot == null)
            {
                return GameInfoManager.RoomBigBlind;
            }

            return mLastBot.mCurrentMaxBetAmount;
        }

        public LastBot LastBot
        {
            get { return this.mLastBot; }
        }

        public void SetLastBot(LastBot lastBot)
        {
            Debugger.Log(" 232 " + lastBot?.ToString());
            // Stores the record as given; a null record shows 0 in the call text, otherwise its
            // amount is shown.
            this.mLastBot = lastBot;
            if (this.mLastBot == null)
            {
                GameBasePanel.instance.SetCallChipText(0);
            }
            else
            {
                GameBasePanel.instance.SetCallChipText(this.LastBot.mCurrentMaxBetAmount);
            }
        }

        public bool CheckBetCondition(int count)
        {
            // A bet qualifies when it is at least twice the current highest bet: with a highest
            // bet of 100, 200 passes and 199 fails. The last bet must not be null here, since it
            // is read without a check.
            if (count >= mLastBot.mCurrentMaxBetAmount * 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取公共牌的图层索引
        /// </summary>
        /// <param name="_index"></param>
        /// <returns></returns>
        public PublicCardPos GetPublicCardPos(int _index)
        {
            // Returns the slot whose PublicCardIndex equals the index, or null when no slot has
            // that index.
            for (int i = 0; i < mPublicCardPosList.Count; i++)
            {
                if (mPublicCardPosList[i].PublicCardIndex == _index)
                {
                    return mPublicCardPosList[i];
                }
            }

            return null;
        }


        public void SetPlayerBotNextStop(string playerId, NextStopAction nextStep)
        {
            Debugger.Log(" 240 " + playerId);
            // Inserts or overwrites, so each player id has at most one flag.
            if (this.mPlayerBotNextDic.ContainsKey(playerId))
            {
                mPlayerBotNextDic[playerId] = nextStep;
            }
            else
            {
                mPlayerBotNextDic.Add(playerId, nextStep);
            }
        }

        public NextStopAction GetPlayerBotNextStop(string playerId)
        {
            // Unknown player ids read as None instead of throwing.
            if (mPlayerBotNextDic.ContainsKey(playerId))
            {
                return mPlayerBotNextDic[playerId];
            }
            else
            {
                return NextStopAction.None;
            }
        }

        public NextStopAction NextStepRequestSettle()
        {
            // Returns RequestSettle if any player carries it, else None. Unlike DecideNextStep, it
            // leaves the flags unchanged.
            var userId = new List<string>(mPlayerBotNextDic.Keys);
            for (int i = 0; i < userId.Count; i++)
            {
                if (mPlayerBotNextDic[userId[i]] == NextStopAction.RequestSettle)
                {
                    /// 拿到请求轮次
                    return mPlayerBotNextDic[userId[i]];
                }
            }

            return NextStopAction.None;
        }

        /// <summary>
        /// 决定是否进入下一轮
        /// </summary>
        /// <returns></returns>
        public NextStopAction DecideNextStep()
        {
            // Returns the first DealNextCard or RequestSettle flag found in key order and resets
            // every flag to None, so one step is used only once. If one player has DealNextCard
            // and another RequestSettle, the result depends on which key comes first. Keys are
            // copied to a list first because the reset writes to the dictionary.
            var userId = new List<string>(mPlayerBotNextDic.Keys);


            for (int i = 0; i < userId.Count; i++)
            {
                var nextStep = GetPlayerBotNextStop(userId[i]);

                if (nextStep == NextStopAction.DealNextCard || nextStep == NextStopAction.RequestSettle)
                {
                    this.NextStepToNone();
                    return nextStep;
                }
            }

            return NextStopAction.None;
        }

        private void NextStepToNone()
        {
            // Keys are copied first because writing values while enumerating the dictionary itself
            // would throw.
            var userId = new List<string>(mPlayerBotNextDic.Keys);
            for (int i = 0; i < userId.Count; i++)
            {
                SetPlayerBotNextStop(userId[i], NextStopAction.None);
            }
        }


        /// <summary>
        /// 进入下一轮公共牌
        /// </summary>
        /// <param name="cardIndex"></param>
        public async Task JudgePublicCard(int cardIndex)
        {
            // Looks up the stored card for this hand and index. When there is none, nothing is
            // dealt.
            var card = TexasDeskInfoManager.GetPublicCardInfo(GameControl.instance.HandId, cardIndex);
            if (card != null)
            {
                // Takes a card object from the pool, places it face up under the slot matching the
                // card's own index, then lights it in the UI.
                var pokerTransform = await PlayingCardsPool.instance.TakeOutCard(card);
                pokerTransform.GetComponent<CardPrefab>().PublicCard(card, true,
                    this.GetPublicCardPos(card.CardIndex).gameObject.transform);

                GameBasePanel.instance.UILightPublicCard(card);
            }
        }


        public Card GetPublicIndexCard(int _cardIndex)
        {
            // Returns the card shown in the slot with that index. An empty slot, with a null
            // CardPrefab, and a missing slot both give null.
            for (int i = 0; i < mPublicCardPosList.Count; i++)
            {
                if (mPublicCardPosList[i].PublicCardIndex == _cardIndex)
                {
                    return mPublicCardPosList[i].CardPrefab?.Card;
                }
            }

            return null;
        }

        /// <summary>
        /// 重连时更新当前
        /// </summary>
        public void ReconnectUpdateCurrentPlayerID(string currentPlayerID)
        {
            // Restores the turn holder after a reconnect without running the per-chair betting
            // display that CurrentPlayerBetting runs.
            this.mCurrentPlayerID = currentPlayerID;
        }


        /// <summary>
        /// 获取某玩家是否有在这盘牌局中度过
        /// </summary>
        /// <param name="_uesrId"></param>
        /// <returns></returns>
        public bool GetPlayerParticipateInThisGame(string _uesrId)
        {
            // True when the id is in the dealt-in list, whether or not that player is still
            // seated.
            for (int i = 0; i < mGamePlayerInfoList.Count; i++)
            {
                if (mGamePlayerInfoList[i].UserId == _uesrId)
                {
                    return true;
                }
            }

            return false;
        }

        public int GetMinBotNumber()
        {
            // The lowest allowed bet is the larger of the highest bet and the big blind: a highest
            // bet of 30 with a big blind of 50 gives 50, and 80 gives 80. The last bet must be
            // set, since it is read without a null check.
            return this.mLastBot.mCurrentMaxBetAmount < GameInfoManager.RoomBigBlind
                    ? GameInfoManager.RoomBigBlind
                    : this.mLastBot.mCurrentMaxBetAmount;
        }


        public Transform GetPlayerCardPos(string _userId, int _index)
        {
            // Returns the card layout slot at the index for the seated player's chair, or null
            // when the player is not seated.
            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].PlayerCardPool.PlayerInfo != null && mChairList[i].PlayerCardPool.PlayerInfo.UserId == _userId)
                {
                    return mChairList[i].PlayerCardPool.GetPokerLayout(_index);
                }
            }

            return null;
        }

        /// <summary>
        /// 获取玩家的扑克牌的旋转角度
        /// </summary>
        /// <param name="_userId"></param>
        /// <returns></returns>
        public float GetRotation(string _userId)
        {
            // Gives 0 when the player has no chair.
            return this.GetUserChair(_userId) == null ? 0 : this.GetUserChair(_userId).Rotation;
        }

        public void CurrentPlayerBetting(NextBotPlayerResp _nextBotPlayerResp)
        {
            Debugger.Log(" 122信息  玩家 ：" + _nextBotPlayerResp.CurrentPlayer + " 正在下注 ");

            // The turn id is recorded before the chairs update, so chair code reading
            // CurrentPlayerID sees the new player.
            this.mCurrentPlayerID = _nextBotPlayerResp.CurrentPlayer;

            for (int i = 0; i < mChairList.Count; i++)
            {
                // While chips are being collected, every chair's betting display is cleared with
                // null. The local player's countdown is stopped as well; that check sits inside
                // the loop, so it runs once per chair with the same arguments.
                if (this.IsCollectChips)
                {
                    mChairList[i].PlayerCurrentPlayerBetting(null);
                    if (_nextBotPlayerResp.CurrentPlayer == App.instance.UserId)
                    {
                        GameBasePanel.instance.UICountDownAction(false, _nextBotPlayerResp.BotTime);
                    }
                }
                else
                {
                    mChairList[i].PlayerCurrentPlayerBetting(_nextBotPlayerResp);
                }
            }
        }


        public async Task GetPlayerBotInfo(BottomPourResp _bottomPourResp, PlayerCardPool _playerCardPool)
        {
            Debugger.Log("TexasDesk _ 424 _bottomPourResp  : " + _bottomPourResp?.ToString());
            // Closes the bet-error panel if it is open before showing the new bet.
            if (BetIncorrectly.instance != null)
            {
                GameUIManage.DisPanel(PanelName.BetIncorrectly);
            }

            // The chair's bet display is awaited first, so the call text and pot below refresh
            // after it.
            await _playerCardPool.SetBottomBot(_bottomPourResp);

            if (this.LastBot != null)
            {
                GameBasePanel.instance.SetCallChipText(this.LastBot.mCurrentMaxBetAmount);
            }


            // Fold folds the chair's cards, and also updates the panel when the local player
            // folds. Call and Raise set the pot from the response and store the response on the
            // chair. Check plays the check animation.
            switch (_bottomPourResp.SelectType)
            {
                case BotAction.Fold:
                    _playerCardPool.FoldCard();
                    if (_bottomPourResp.UserId == GameInfoManager.PlayerId)
                    {
                        GameBasePanel.instance.PlayerOnFold();
                    }

                    break;
                case BotAction.Call:
                case BotAction.Raise:
                    GameBasePanel.instance.PotNumber = _bottomPourResp.CurrentMainChipNumber;
                    _playerCardPool.SetBottomPourResp(_bottomPourResp);
                    break;
                    ///用户放弃这轮下注
                case BotAction.Check:
                    // Only the big blind checking during pre-flop is flagged IsCheck on its card
                    // pool.
                    if (_playerCardPool.RoleAssignment == RoleAssignment.BigBlind && instance.AtPresentBotAction== AtPresentBotAction.PreFlop)
                    {
                        _playerCardPool.IsCheck = true;
                    }
                    GameControl.instance.GetPlayerControl(_bottomPourResp.UserId).GameAction = PlayerAnimationType.Check;
                    break;
            }

            _playerCardPool.UpdatePlayerChip();

            // Goes through the forward-only setter, so a response carrying an earlier stage does
            // not move the stage back.
            this.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(_bottomPourResp.AtPresentBotAction);

            // The turn ends once the bet is applied; the next player is set by a later
            // CurrentPlayerBetting call.
            this.ClearCurrentPlayerID();
        }

        /// <summary>
        /// 获取下一位玩家的信息
        /// userID
        /// </summary>
        /// <param name="_userid"></param>
        /// <returns></returns>
        public string NestBotPlayer(string _userid)
        {
            // Finds the chair of the given user. The user must be seated, because the walk below
            // reads from this chair without a null check.
            Chair findChair = mChairList.Find(s =>
                s.PlayerCardPool.PlayerInfo != null &&
                s.PlayerCardPool.PlayerInfo.UserId == _userid);

            /// 向下一个找
            while (findChair.NestChair.PlayerCardPool.PlayerInfo == null)
            {
                // While the linked next chair is empty, moves to that chair by finding it in the
                // list, so empty seats are skipped in link order.
                for (int i = 0; i < mChairList.Count; i++)
                {
                    if (findChair.NestChair == mChairList[i])
                    {
                        findChair = mChairList[i];
                        break;
                    }
                }
            }

            // The first occupied chair after the user along the NestChair links; its player id is
            // returned.
            return findChair.NestChair.PlayerCardPool.PlayerInfo.UserId;
        }


        /// <summary>
        /// 清除每个用户的展示历史记录
        /// </summary>
        public void ClosePlayerLastBotInfo()
        {
            // Clears the shown bet history on every occupied chair.
            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].PlayerCardPool.PlayerInfo != null)
                {
                    mChairList[i].PlayerCardPool.CloseBottomPourRespList();
                }
            }
        }


        /// <summary>
        /// 集齐筹码之后点亮每个用户的图标
        /// </summary>
        public async Task LightPlayerChip()
        {
            // Waits one second, then refreshes the chip display on every occupied chair.
            await Task.Delay(1000);

            for (int i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].PlayerCardPool.PlayerInfo != null)
                {
                    mChairList[i].PlayerCardPool.UpdatePlayerChip();
                }
            }
        }

        /// <summary>
        /// 奖牌展示
        /// </summary>
        /// <param name="settleUesrList"></param>
        /// <param name="_actionNum"></param>
        public async Task UpdatePlayerCards(RepeatedField<SettleUesr> settleUesrList, byte _actionNum)
        {
            /// 存储玩家的牌
            for (int i = 0; i < settleUesrList.Count; i++)
            {
                // Settle entries without a PlayerCard are skipped; each card of the others is
                // stored under the player's id.
                if (settleUesrList[i].PlayerCard != null)
                {
                    for (int j = 0; j < settleUesrList[i].PlayerCard.Card.Count; j++)
                    {
                        TexasDeskInfoManager.SetPlayerCardInfo(settleUesrList[i].PlayerCard.UserId,
                            settleUesrList[i].PlayerCard.Card[j]);
                    }
                }
            }

            /// 刷新每个玩家的卡牌信息
            if (_actionNum==ActionNum.HaveShowdown)
            {
                // Only on a showdown are the other players' cards revealed, one chair at a time.
                // The local player's chair is skipped, as are players with no chair.
                for (int i = 0; i < settleUesrList.Count; i++)
                {
                    Chair chair = TexasDesk.instance.GetUserChair(settleUesrList[i].UserId);
                    if (chair != null && chair.PlayerCardPool.PlayerInfo.UserId != GameInfoManager.PlayerId)
                    {
                        await chair.PlayerCardPool.UpdatePlayerCardInfo();
                    }
                }
            }


            // The settle list is handed to the croupier last; StartAccount reads it to decide
            // whether to show the showdown panel.
            mCroupierControl.SettleUesrList = settleUesrList;
        }


        /// <summary>
        /// 游戏结算
        /// 其余人在这里显示
        /// </summary>
        /// <param name="whetherShowCards"></param>
        /// <param name="time"></param>
        public async Task StartAccount(bool whetherShowCards, int time)
        {
            // The start delay is in milliseconds, as Task.Delay takes.
            await Task.Delay(time);

            // When cards are to be shown, each active player's control draws its cards and plays
            // the draw animation.
            if (whetherShowCards)
            {
                for (int i = 0; i < mChairList.Count; i++)
                {
                    if (mChairList[i].IsActivePlayer())
                    {
                        GameControl.instance.GetPlayerControl(mChairList[i].PlayerCardPool.PlayerInfo.UserId)
                            .DrawTakeCard();
                        GameControl.instance.GetPlayerControl(mChairList[i].PlayerCardPool.PlayerInfo.UserId)
                            .GameAction = PlayerAnimationType.Draw;
                    }
                }
            }

            /// 先翻牌再结算
            if (this.CroupierControl.SettleUesrList.Count > 0)
            {
                // Before loading the new settle entries, rows left in the panel from an earlier
                // hand are destroyed and the list is emptied, so rows don't pile up across hands.
                GameUIManage.ShowUIPanel(PanelName.HaveShowdownPanel);
                if (HaveShowdownPanel.instance.HaveShowdownList != null &&
                    HaveShowdownPanel.instance.HaveShowdownList.Count > 0)
                {
                    for (int i = 0; i < HaveShowdownPanel.instance.HaveShowdownList.Count; i++)
                    {
                        UnityEngine.Object.Destroy(HaveShowdownPanel.instance.HaveShowdownList[i].gameObject);
                    }

                    HaveShowdownPanel.instance.HaveShowdownList.Clear();
                }

                await HaveShowdownPanel.instance.LoadingSettleUserPrefab();
            }

            // The croupier's win sequence runs last, after any showdown panel has loaded.
            await mCroupierControl.Win();
        }

        

        /// <summary>
        /// 玩家自动离开游戏 是否显示当前的系统消息
        /// </summary>
        public async void SetVoluntaryWithdrawal(ExitUserResp _exitUserResp, PanelName _panelName, string _handId)
        {
            // A voluntary withdrawal by the local player closes the panel and leaves the room. For
            // another player it may end the betting round or the hand before that player's leave
            // animation is awaited.
            if (GameInfoConfig.GetBool(_exitUserResp.VoluntaryWithdrawal))
            {
                if (_exitUserResp.UserId == GameInfoManager.PlayerId)
                {
                    GameUIManage.DisPanel(_panelName);
                    GameManager.ExitRoom();
                }
                else
                {
                    // The round-over check runs before the showdown check, so flags set to
                    // DealNextCard are then overwritten with RequestSettle if the hand also ends.
                    this.DecideRoundBettingOver(GameInfoConfig.GetBool(_exitUserResp.IsRoundBettingOver));
                    this.DecideHaveShowDown(_exitUserResp);
                    if (GameControl.instance.GetPlayerControl(_exitUserResp.UserId) != null)
                        await GameControl.instance.GetPlayerControl(_exitUserResp.UserId).OtherPlayerLeaveGame();
                }
            }
            else
            {
                /// 玩家主动退出
                if (_exitUserResp.UserId == GameInfoManager.PlayerId)
                {
                    GameUIManage.DisPanel(_panelName);
                    GameManager.ExitRoom();
                }
                else if (GameControl.instance.GetPlayerControl(_exitUserResp.UserId) != null)
                {
                    // Another player's non-voluntary exit only marks that player AFK and records
                    // the hand id; the player is not removed here.
                    GameControl.instance.GetPlayerControl(_exitUserResp.UserId).ExitGameHandId = _handId;

                    GameControl.instance.GetPlayerControl(_exitUserResp.UserId).PlayerState = PlayerState.AFK;
                }
            }
        }
        /// <summary>
        /// 判定每个用户是否都阅读完成
        /// </summary>
        /// <returns></returns>
        public string DecideAllPlayerLookCardOver()
        {
            ///  玩家没有阅读完成就不开始，应属于一场比赛
            for (int i = 0; i < mGamePlayerInfoList.Count; i++)
            {
                // Returns the first seated dealt-in player who has not finished looking at their
                // cards. An empty string means all seated players are done, or none are seated.
                if (this.GetUserChair(mGamePlayerInfoList[i].UserId) != null &&
                    this.GetUserChair(mGamePlayerInfoList[i].UserId).PlayerCardPool.LookCardAction != LookCardAction.Over)
                {
                    return mGamePlayerInfoList[i].UserId;
                }
            }

            return string.Empty;
        }


        public async void GameOver()
        {
            // Clears the table, resets the hand state, and then, once per hand, asks the server to
            // close the hand.
            Debugger.Log("游戏结束");
            // The table is cleared before the reset, so the cards are back in the pool before
            // InspectPlayerCounterfeitCard runs.
            this.ClearDesktop();
            Debugger.Log("游戏结束");
            await this.ResetTexasInformationAsync();

            // The hand is marked over before the request is sent, so a second GameOver for the
            // same hand id sends nothing. Player states other than those listed also send nothing.
            if (TexasDeskInfoManager.GetHandIdGameOver(GameControl.instance.HandId) ==false)
            {
                switch (GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId).PlayerState)
                {
                    case PlayerState.JoinRoom:
                    /// 应该弹 不然无法离开
                    case PlayerState.ParticipationGame:
                    case PlayerState.GameOvcr:
                    case PlayerState.WitnessBattle:
                        GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                        
                        
                        TexasDeskInfoManager.UpdateHandIdGameOver(GameControl.instance.HandId);
                        
                        this.CroupierControl.DealPlayerCard = DealPlayerCard.GameNotStarted;
                        MessageSendScript.RequestCurrentGameOver(GameControl.instance.HandId);
                        break;
                }
                
                
            }
        }

        /// <summary>
        /// 重置整个桌面的德州座位信息
        /// </summary>
        public async Task ResetTexasInformationAsync()
        {
            /// 销毁地主码
            if (this.mSuzerainCode != null)
            {
                // Destroys the code object but keeps the field set; NoStartNextGame is what clears
                // the reference.
                UnityEngine.Object.Destroy(this.mSuzerainCode);
            }

            /// 执行弃牌动作
            mCroupierControl.CloseFoldCard(mCroupierControl.FindCardIDlist);

            // Keeps every player key and sets each flag to None, whereas StartHandGame clears the
            // dictionary.
            List<string> userIdList = new List<string>(mPlayerBotNextDic.Keys);
            for (int i = 0; i < userIdList.Count; i++)
            {
                mPlayerBotNextDic[userIdList[i]] = NextStopAction.None;
            }

            // Direct field write, bypassing the forward-only setter so the stage can return to
            // None.
            mAtPresentBotAction = AtPresentBotAction.None;

            GameBasePanel.instance.SetHighCard(string.Empty);
            GameBasePanel.instance.UpdateCardAction(false);

            PlayerLeaveTexasDeskChipsPool.instance.ClearList();
            // Marks the hand as over, so LeaveTexasDeskChair lets other players exit directly.
            this.GameOverAction = GameOverAction.Yes;
            GameBasePanel.instance.PotNumber = 0;
            this.mEndGameEarly = false;

            await PlayingCardsPool.instance.InspectPlayerCounterfeitCard();
        }


        public void ClearDesktop()
        {
            // Occupied chairs have their card pools reset and their cards closed.
            for (var i = 0; i < mChairList.Count; i++)
            {
                if (mChairList[i].PlayerCardPool.PlayerInfo != null)
                {
                    mChairList[i].PlayerCardPool.ResetCardPool();
                    mChairList[i].PlayerCardPool.PlayerControl.CloseCard();
                }
            }

            for (int i = 0; i < PublicCardPosList.Count; i++)
            {
                if (PublicCardPosList[i].transform.childCount != 0)
                {
                    // Each public card object goes back to the pool. Children are walked from last
                    // to first, so indices stay valid if PutCard detaches each child from the
                    // slot.
                    for (int j = PublicCardPosList[i].transform.childCount - 1; j >= 0; j--)
                    {
                        PlayingCardsPool.instance.PutCard(PublicCardPosList[i].transform.GetChild(j).gameObject);
                    }
                }
            }
        }

        public void UpdatePlayerBotQueue()
        {
            // Empties the queued bet responses of every dealt-in player who is still seated.
            Debugger.Log(mGamePlayerInfoList.Count);
            for (var i = 0; i < mGamePlayerInfoList.Count; i++)
            {
                Debugger.Log(mGamePlayerInfoList[i].UserId);
                /// 清除玩家操作队列
                if (this.GetUserChair(mGamePlayerInfoList[i].UserId) != null &&
                    GetUserChair(mGamePlayerInfoList[i].UserId).PlayerCardPool.BottomPourRespQueue.Count != 0)
                {
                    GetUserChair(mGamePlayerInfoList[i].UserId).PlayerCardPool.BottomPourRespQueue.Clear();
                }
            }
        }

        /// <summary>
        /// 当玩家点击离开游戏，准备这个玩家离开
        /// 是否改为结算
        /// 这里的PlayerInfo 表示 每个用户的ID
        /// </summary>
        /// <param name="playerInfo"></param>
        public void DecidePlayerSeat(PlayerInfo playerInfo)
        {
            // Only PlayerAction 1 resets the crash state to normal termination; any other value
            // leaves it as it is.
            if (playerInfo.PlayerAction == 1)
            {
                this.mGameCrashed = GameCrashed.NormalTermination;
            }
        }

        public async Task LeaveTexasDeskChair(Chair _chair)
        {
            // Chairs with no card pool or no seated player are ignored.
            if (_chair.PlayerCardPool == null || _chair.PlayerCardPool.PlayerInfo == null)
            {
                return;
            }

            // The local player leaving resets the base panel, closes the showdown panel and exits
            // the room.
            if (_chair.PlayerCardPool.PlayerInfo.UserId == GameInfoConfig.PlayerInfo.UserId)
            {
                GameBasePanel.instance.Initialize();

                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                GameManager.ExitRoom();
            }
            else
            {
                // Once the hand is over, another player exits at once; during a hand, the player
                // is flagged to exit immediately and plays the fold animation.
                if (this.mGameOver == GameOverAction.Yes)
                {
                   
                    
                    Debugger.Log("texasdesk  _ 743 直接离开");
                    await GameControl.instance.GetPlayerControl(_chair.PlayerCardPool.PlayerInfo.UserId)
                        .ExitRoomAction();
                    /// 离开直接结束 静态的卡池信息
                }
                else if (_chair.PlayerCardPool.PlayerControl.DrawCardList.Count >= 0)
                {
                    Debugger.Log("texasdesk  _ 732_ 弃牌");
                    _chair.PlayerCardPool.PlayerControl.ExitImmediately = true;
                    GameControl.instance.GetPlayerControl(_chair.PlayerCardPool.PlayerInfo.UserId)
                        .GameAction = PlayerAnimationType.Fold;
                }
                else
                {
                    Debugger.Log("texasdesk  _ 743 直接离开");
                    await GameControl.instance.GetPlayerControl(_chair.PlayerCardPool.PlayerInfo.UserId)
                        .ExitRoomAction();
                }
            }
        }


        public void LeaveTexasDeskString(string _userId)
        {
            Debugger.Log(_userId);
            // The leave flag is set just before it is checked, so any player found here is sent to
            // leave immediately; unknown ids do nothing.
            var player = GameControl.instance.GetPlayerControl(_userId);
            if (player != null)
            {
                player.FoldAndLeave = FoldAndLeave.StartLeave;
            }
            if (player != null && player.FoldAndLeave == FoldAndLeave.StartLeave)
            {
                player.ExitImmediately = true;
                player.LeaveGame();
            }
        }


        /// <summary>
        /// 其他玩家离开游戏0
        /// 在runner 中已经提前处理过了
        /// </summary>
        /// <param name="_roundBettingOver"></param>
        private void DecideRoundBettingOver(bool _roundBettingOver)
        {
            // When the exit ends the betting round, chip collection is requested, and every player
            // is flagged to deal the next card.
            if (_roundBettingOver)
            {
                /// 如果进入下一轮就把筹码回到奖池
                MessageSendScript.RequestCollectChipsRep();
                List<string> userIdList = new List<string>(mPlayerBotNextDic.Keys);
                for (int i = 0; i < userIdList.Count; i++)
                {
                    mPlayerBotNextDic[userIdList[i]] = NextStopAction.DealNextCard;
                }

                // Bet chips return to the main pot only while the croupier is not dealing public
                // cards.
                if (instance.CroupierControl.DealPublicCard != DealPublicCard.GameDealCard)
                {
                    this.CroupierControl.BetChipsReturnToMainPot();
                }

                /// 进入下一个进程 发公共牌
            }
        }

        private void DecideHaveShowDown(ExitUserResp exitUserResp)
        {
            /// 游戏终止
            if (GameInfoConfig.GetBool(exitUserResp.IsHaveShowdown))
            {
                // When the exit forces a showdown, the hand is marked as ended early and every
                // player is flagged to request settlement.
                this.EndGameEarly = true;
                List<string> userIdList = new List<string>(mPlayerBotNextDic.Keys);
                for (int i = 0; i < userIdList.Count; i++)
                {
                    mPlayerBotNextDic[userIdList[i]] = NextStopAction.RequestSettle;
                }

                // Uses the forward-only setter, so the stage becomes River unless it is already at
                // a later integer value.
                this.AtPresentBotAction = AtPresentBotAction.River;

                // Hides the current player's desk calculator and, if that player is the local
                // user, the countdown, before dropping the turn.
                if (mCurrentPlayerID != null && this.GetUserChair(mCurrentPlayerID) != null &&
                    GameControl.instance.GetPlayerControl(mCurrentPlayerID) != null)
                {
                    GetUserChair(mCurrentPlayerID).PlayerCardPool.DesktopCalculatorShows(false, 0);
                }

                if (mCurrentPlayerID == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(false, 0);
                }

                // Set to null here, while ClearCurrentPlayerID uses an empty string;
                // StopAnimatorPlay compares against the empty string only, and its GetUserChair
                // lookup with null finds no chair unless a seated id is null.
                mCurrentPlayerID = null;
            }
        }


        /// <summary>
        /// 检测是否在执行游戏动画
        /// </summary>
        /// <returns></returns>
        public bool IsGamePlayAnimator()
        {
            // Reports player animations only when the croupier is idle; while the croupier deals
            // cards this returns true.
            if (mCroupierControl.DealPlayerCard == DealPlayerCard.GameDealCard || mCroupierControl.DealPublicCard == DealPublicCard.GameDealCard)
            {
                return true;
            }

            if (!mCroupierControl.IsPlayAnimation())
            {
                // Only dealt-in players with a PlayerControl are checked, and the first one still
                // animating makes the result true.
                for (int i = 0; i < mGamePlayerInfoList.Count; i++)
                {
                    if (GameControl.instance.GetPlayerControl(mGamePlayerInfoList[i].UserId) != null)
                    {
                        if (GameControl.instance.GetPlayerControl(mGamePlayerInfoList[i].UserId).IsPlayAnimation())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        public async Task ProcessingPublicCardDisplayPlayerNotJoinedGame(RepeatedField<Card> _publicCard)
        {
            // Returns at once if no public slot is empty, since then there is nothing to fill.
            var publicPos = mPublicCardPosList.Find(s => s.CardPrefab == null);

            if (publicPos == null)
            {
                return;
            }

            for (var i = 0; i < _publicCard.Count; i++)
            {
                // Each server card is matched to the slot with the same index. Cards without a
                // slot, or whose slot already holds a card, are skipped.
                var findPublicPos = mPublicCardPosList.Find(s => s.PublicCardIndex == _publicCard[i].CardIndex);
                
                /// 这样说明有公共牌池不完整的需要补齐图层的情况
                if (findPublicPos != null && findPublicPos.CardPrefab == null)
                {
                    // Fills the empty slot as JudgePublicCard does, then also writes the card into
                    // the hand's stored public card info so that info matches the table.
                    var pokerTransform = await PlayingCardsPool.instance.TakeOutCard(_publicCard[i]);
                    pokerTransform.GetComponent<CardPrefab>().PublicCard(_publicCard[i], true,
                        GetPublicCardPos(_publicCard[i].CardIndex).transform);
                    GameBasePanel.instance.UILightPublicCard(_publicCard[i]);
                    TexasDeskInfoManager.UpdatePublicCardInfo(GameControl.instance.HandId, _publicCard[i]);
                }
            }
        }

        /// <summary>
        /// 检测玩家自己亮台不完全的卡牌
        /// </summary>
        public void DecidePlayerCardDeficiency()
        {
            // For each seated dealt-in player, asks the chair for its incomplete card layouts.
            for (int i = 0; i < GamePlayerInfoList.Count; i++)
            {
                if (this.GetUserChair(GamePlayerInfoList[i].UserId) != null)
                {
                    var layouts = this.GetUserChair(GamePlayerInfoList[i].UserId).PlayerCardPool
                        .DecideDeficiencyCard();

                    if (layouts != null)
                    {
                        // A non-null result is inserted or overwrites the player's entry in the
                        // global map; a null result leaves any older entry in place.
                        if (GlobalManager.Instance.PlayerDeficiencyDic.ContainsKey(GamePlayerInfoList[i].UserId))
                        {
                            GlobalManager.Instance.PlayerDeficiencyDic[GamePlayerInfoList[i].UserId] = layouts;
                        }
                        else
                        {
                            GlobalManager.Instance.PlayerDeficiencyDic.Add(GamePlayerInfoList[i].UserId, layouts);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断公共牌是否处理完成
        /// 如果处理完成但存在缺陷则暂存至数据队列中
        /// </summary>
        /// <param name="cards"></param>
        public void DecidePublicCardDeficiency(List<Card> cards)
        {
            // A null list is ignored.
            if (cards == null)
            {
                return;
            }

            for (int i = 0; i < cards.Count; i++)
            {
                PublicCardPos publicCardPos =
                    mPublicCardPosList.Find(s => s.PublicCardIndex == cards[i].CardIndex);
                // For each card whose slot exists but shows no card, the slot index is recorded in
                // the global map with a null value. Duplicate indices overwrite rather than throw.
                if (publicCardPos != null && publicCardPos.CardPrefab == null)
                {
                    if (GlobalManager.Instance.PublicCardDeficiencyDic.ContainsKey(publicCardPos.PublicCardIndex))
                    {
                        GlobalManager.Instance.PublicCardDeficiencyDic[publicCardPos.PublicCardIndex] = null;
                    }
                    else
                    {
                        GlobalManager.Instance.PublicCardDeficiencyDic.Add(publicCardPos.PublicCardIndex, null);
                    }
                }
            }
        }


        public void DecideCroupierPos()
        {
            // Compares the croupier's world position with its initial position; when they differ,
            // the croupier is moved to the local origin of its parent.
            if (mCroupierControl.transform.position != mCroupierControl.CroupierInitPos)
            {
                mCroupierControl.transform.localPosition = Vector3.zero;
            }
        }

        public void DestroyGameObject(GameObject _object)
        {
            // Skips null; Unity's Destroy removes the object at the end of the frame, and the
            // caller's reference is not cleared.
            if (_object != null)
            {
                Destroy(_object);
            }
        }

        public void StopAnimatorPlay()
        {
            // Stops the countdown on the current player's chair when there is a turn holder who is
            // seated.
            if (mCurrentPlayerID != string.Empty && GetUserChair(mCurrentPlayerID) != null)
            {
                GetUserChair(mCurrentPlayerID).PlayerCardPool.StopCountDown();
            }
        }


        public void NoStartNextGame()
        {
            /// 删除玩家牌池
            /// 自身弃牌
            /// 清空公共牌
            /// 堆没有放入弃牌区的筹码
            /// 清空管理员信息 保持和服务器的一致

            TexasDeskInfoManager.InitPublicCardInfoDic(GameControl.instance.HandId);
            // Resets the stored public cards for the current hand id before that id is cleared
            // below, then resets the stored player cards.
            TexasDeskInfoManager.InitPlayerCardInfoDic();

            this.CroupierControl.DealPlayerCard = DealPlayerCard.GameNotStarted;
            this.CroupierControl.DealPublicCard = DealPublicCard.GameNotStarted;
            // Empties the dealt-in list, so the participant checks in this class see no players
            // until the next hand adds them.
            GamePlayerInfoList.Clear();

            Debugger.Log("handid 清空 868");
            // Clearing the hand id here means later per-hand lookups use an empty id until
            // StartHandGame sets a new one.
            GameControl.instance.HandId = string.Empty;
            GameBasePanel.instance.SetHighCard(string.Empty);
            GameBasePanel.instance.UpdateCardAction(false);
            DestroyGameObject(SuzerainCode);
            // The reference is dropped after the destroy is queued, so later null checks on
            // SuzerainCode treat the code as gone.
            SuzerainCode = null;
        }
    }
}
