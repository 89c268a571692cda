/*
 * Drives the table dealer: it plays the dealer's animator states, deals hole and public cards,
 * gathers bets into piles in the betting area, and pays the pot out at settlement. Setting
 * CardAction starts the Knock animation. When the clip sequence for an action ends,
 * UpdateCroupierAction calls the callback named in the animation config (KnockAnimetionPlayerOver,
 * PitchCards, PitchCardEnd, IdlePlayOver), so dealing advances through animation ends rather than
 * direct calls. The deal loops write the card being dealt into mCard or mPlayerCardInfo, and the
 * PitchCards callbacks read that shared field, so each loop step must start its animation right
 * after setting it. After the last public card, NextStep either asks for the next player or
 * collects chips through BetChipsReturnToMainPot. Win later splits the collected chips among
 * winners and clears the round state.
 */
using DG.Tweening;
using Google.Protobuf.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;


namespace TexasHoldemPoker
{
    /// <summary>
    /// Needs an Animator on the same object, fetched in OnEnable; the Vector3, Transform and speed
    /// fields are assigned in the Unity inspector.
    /// </summary>
    public class CroupierControl : MonoBehaviour
    {
        public Transform FoldCardPosition => mFoldCardPosition;
        /// <summary>
        /// Counts chip types with an entry, not chips; because the dictionary starts with a Chip_1
        /// entry this is 1 even before any chip is added, and 0 after Win clears it.
        /// </summary>
        public int PotChipDicCount => mPotChipDic.Count;
        public Transform BettingArea => mBettingArea.transform;
        /// <summary>
        /// Returns a fresh copy of the user IDs registered through FindCard, so changing the
        /// dictionary afterwards does not affect the caller's list.
        /// </summary>
        public List<string> FindCardIDlist => new List<string>(mFindCardDic.Keys);
        public PublicCardResp PublicCardResp => mPublicCardResp;
        /// <summary>
        /// Built anew on every read, so loops over it keep working even if cards are added to the
        /// dictionary meanwhile; PitchCardEnd compares the dealt card with the last entry of this
        /// copy.
        /// </summary>
        public List<PlayerCardInfo> PlayerCardInfoKeyList => new List<PlayerCardInfo>(mPlayerCardInfoDic.Keys);
        public List<Card> mPublicCardKeyList => new List<Card>(mPublicCardDic.Keys);
        public Dictionary<Card, GameObject> PublicCardDic => mPublicCardDic;
        public int RoundBetChipListCount => mRoundBetChipList.Count;
        public Vector3 CroupierInitPos => mCroupierInitPos;
        /// <summary>
        /// Write-only; Win reads it as whole seconds to wait before paying out, so 3 gives a 3000
        /// ms delay.
        /// </summary>
        public int RemainingTimeOnDisplayBoard { set => mRemainingTimeOnDisplayBoard = value; }
        public DealPlayerCard DealPlayerCard { get => mDealPlayerCard; set => mDealPlayerCard = value; }
        public DealPublicCard DealPublicCard { get => mDealPublicCard; set => mDealPublicCard = value; }
        /// <summary>
        /// Returns null instead of an empty dictionary when no hole cards are tracked, so callers
        /// must check for null before using it.
        /// </summary>
        public Dictionary<PlayerCardInfo, GameObject> PlayerCardInfoDic
        {
            get
            {
                if (mPlayerCardInfoDic.Count == 0)
                {
                    return null;
                }
                else
                {
                    return mPlayerCardInfoDic;
                }
            }
        }

        /// <summary>
        /// Assigning the list also recounts winners as the users with UpdateChip above zero; for
        /// UpdateChip values 50, 0 and -20 the count is 1. Win divides the pot chips by this count,
        /// and only for users who pass the same test, so it is at least 1 there.
        /// </summary>
        public RepeatedField<SettleUesr> SettleUesrList
        {
            get => mSettleUesrList; set
            {
                mWinSettleUesrCount = 0;
                mSettleUesrList = value;
                for (int i = 0; i < mSettleUesrList.Count; i++)
                {
                    if (mSettleUesrList[i].UpdateChip > 0)
                    {
                        mWinSettleUesrCount += 1;
                    }
                }
            }
        }
        public RepeatedField<Card> PublicCard
        {
            get => mPublicCard;
            set => mPublicCard = value;
        }
        /// <summary>
        /// Write-only; the value is stored before the Knock animation starts, because
        /// KnockAnimetionPlayerOver and the PitchCards callbacks read it to choose between public
        /// and hole-card dealing.
        /// </summary>
        public CardAction CardAction
        {
            set
            {
                mCardAction = value;
                StartCoroutine(UpdateCroupierAction(CroupierAction.Knock));
            }
        }

        /// <summary>
        /// Adds a chip to the pot and caps the visible list: with 238 chips listed, Count + 1 is
        /// 239 and the chip is added, but with 239 listed, Count + 1 is 240 and the chip is hidden
        /// and tallied as overflow instead. The visible lists therefore hold at most 239 chips.
        /// </summary>
        public GameObject RecycleChip
        {
            set
            {
                if (mBetChipList.Count + 1 < 240)
                {
                    mBetChipList.Add(value);
                    mRoundBetChipList.Add(value);
                    // Tallies chips by the ChipType of their Chip component; Win reads the Chip_1
                    // tally to decide how many chips each winner gets.
                    if (mPotChipDic.ContainsKey(value.GetComponent<Chip>().ChipType))
                    {
                        mPotChipDic[value.GetComponent<Chip>().ChipType] += 1;
                    }
                    else
                    {
                        mPotChipDic.Add(value.GetComponent<Chip>().ChipType, 1);
                    }
                }
                else
                {
                    // Overflow chips stay inactive and go into a separate list and tally, which
                    // Win also shares out among winners.
                    value.SetActive(false);
                    mOverflowBetChipList.Add(value);
                    if (mOverflowBetChipsDic.ContainsKey(value.GetComponent<Chip>().ChipType))
                    {
                        mOverflowBetChipsDic[value.GetComponent<Chip>().ChipType] += 1;
                    }
                    else
                    {
                        mOverflowBetChipsDic.Add(value.GetComponent<Chip>().ChipType, 1);
                    }
                }
            }
        }

        RepeatedField<SettleUesr> mSettleUesrList = new RepeatedField<SettleUesr>();
        RepeatedField<Card> mPublicCard = new RepeatedField<Card>();
        CroupierAction mCroupierAction;
        /// <summary>
        /// Number of settle users with a positive UpdateChip, recomputed each time SettleUesrList
        /// is assigned.
        /// </summary>
        int mWinSettleUesrCount;
        DealPlayerCard mDealPlayerCard;
        DealPublicCard mDealPublicCard;
        float mIdleTime;
        /// <summary>
        /// Public card currently being dealt; set by StartDealPublicCardAsync and read by
        /// PitchCards and PitchCardEnd when its animation reaches them.
        /// </summary>
        Card mCard;
        /// <summary>
        /// Cancellation source for the delay in Win; StopWin cancels it, and Win sets it back to
        /// null when it runs to the end.
        /// </summary>
        CancellationTokenSource mWin;
        Animator mAnimator;
        /// <summary>
        /// Hole card currently being dealt; set by DealPlayerCards and read by the PitchCards
        /// callbacks, and reset to null on enable.
        /// </summary>
        PlayerCardInfo mPlayerCardInfo;
        CardAction mCardAction;
        PublicCardResp mPublicCardResp;
        int mRemainingTimeOnDisplayBoard;
        [SerializeField] Vector3 mCroupierInitPos;
        [SerializeField] Vector3 mCardPos;
        [SerializeField] Vector3 mCardRos;
        [SerializeField] Transform mFoldCardPosition;
        [SerializeField] GameObject mDealPos;
        [SerializeField] GameObject mBettingArea;
        [SerializeField] Transform mHideCroupierChips;
        [SerializeField] Transform mBetChipPointPool;
        [Header("发玩家的牌的速度")]
        [SerializeField] float mDealPlayerCardsSpeed;
        [Header("发公共牌的牌的速度")]
        [SerializeField] float mDealPublicCardsSpeed;
        Dictionary<PlayerCardInfo, GameObject> mPlayerCardInfoDic = new Dictionary<PlayerCardInfo, GameObject>();
        Dictionary<Card, GameObject> mPublicCardDic = new Dictionary<Card, GameObject>();
        /// <summary>
        /// Chips waiting to be placed on bet chip points; cleared when collection starts for a
        /// stage and refilled through RecycleChip.
        /// </summary>
        List<GameObject> mBetChipList = new List<GameObject>();
        /// <summary>
        /// Every chip added through RecycleChip this hand; unlike mBetChipList it is kept until
        /// Win, which hands these chips to winners.
        /// </summary>
        List<GameObject> mRoundBetChipList = new List<GameObject>();
        List<GameObject> mOverflowBetChipList = new List<GameObject>();
        /// <summary>
        /// Bet chip point objects currently placed in the betting area, each holding a stack of
        /// chips.
        /// </summary>
        List<GameObject> mBetChipPointList = new List<GameObject>();
        /// <summary>
        /// Chips assigned to the winner being paid in Win; SettleAccounts fills it and
        /// CloseWinChipList empties it before each user.
        /// </summary>
        List<GameObject> mWinChipList = new List<GameObject>();
        /// <summary>
        /// Card prefabs grouped by user ID, filled by FindCard and emptied by CloseFoldCard.
        /// </summary>
        Dictionary<string, List<CardPrefab>> mFindCardDic = new Dictionary<string, List<CardPrefab>>();
        /// <summary>
        /// 最大牌桌筹码记录
        /// </summary>
        Dictionary<ChipType, int> mPotChipDic = new Dictionary<ChipType, int>()
        {
            {ChipType.Chip_1,0 },
        };
        /// <summary>
        /// Tally of hidden overflow chips by type, starting with a zero Chip_1 entry like the pot
        /// tally.
        /// </summary>
        Dictionary<ChipType, int> mOverflowBetChipsDic = new Dictionary<ChipType, int>()
        {
            {ChipType.Chip_1,0 },
        };
        //需要生成的筹码点
        int mTakeoutBetChipsPoint;

        /// <summary>
        /// Runs on every enable, so the animator reference, deal states and current card are reset
        /// whenever the dealer object is reactivated.
        /// </summary>
        private void OnEnable()
        {
            mAnimator = GetComponent<Animator>();
            // The coroutine runs up to its first yield at once, so the Idle state is set before
            // the deal states below are reset.
            StartCoroutine(UpdateCroupierAction(CroupierAction.Idle));
            DealPlayerCard = DealPlayerCard.GameNotStarted;
            DealPublicCard = DealPublicCard.GameNotStarted;
            mPlayerCardInfo = null;
            mPublicCardResp = null;
            mIdleTime = 0;
        }
        /// <summary>
        /// 切换到None动画
        /// </summary>
        void IdlePlayOver()
        {
            // Reached when the last Idle clip finishes; switching to None leaves the dealer in a
            // neutral animator state until the next action.
            StartCoroutine(UpdateCroupierAction(CroupierAction.None));
        }
        /// <summary>
        /// 敲桌动画播完事件,切换到发牌状态，发公共牌或者玩家牌
        /// </summary>
        void KnockAnimetionPlayerOver()
        {
            // Runs when the Knock clip ends and starts the deal that the most recent CardAction
            // value asked for; any other value does nothing.
            switch (mCardAction)
            {
                case CardAction.PublicCard:
                    // The key list holds only the cards added by the latest public card response,
                    // because GetPublicCardResp clears the dictionary before adding them.
                    StartDealPublicCardAsync(mPublicCardKeyList);
                    break;
                case CardAction.UnPublicCard:
                    // Before hole cards go out, each occupied seat's card pool gets its look-card
                    // action reset so no earlier look state carries into the new deal.
                    for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
                    {
                        PlayerCardPool mUserCardPool = TexasDesk.instance.ChairList[i].PlayerCardPool;
                        if (mUserCardPool.PlayerInfo != null)
                        {
                            mUserCardPool.SetLookCardAction(LookCardAction.None, 102);
                        }
                    }
                    DealPlayerCards(PlayerCardInfoKeyList);
                    break;
            }
        }
        /// <summary>
        /// 更新荷官的动作
        /// </summary>
        /// <param name="croupierAction">动作类型</param>
        /// <param name="speed">动画播放速度</param>
        IEnumerator UpdateCroupierAction(CroupierAction croupierAction, float speed = 1)
        {
            // A repeat of the running action only updates the speed and waits one frame; the code
            // after this block then restarts that action anyway.
            if (mCroupierAction == croupierAction)
            {
                if (mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
                {
                    mAnimator.speed = speed;
                    yield return null;
                }
            }
            mCroupierAction = croupierAction;
            // Idle also turns the dealer back to face 180 degrees over 0.1 s, undoing the turn
            // toward a seat made while dealing.
            if (mCroupierAction == CroupierAction.Idle)
            {
                transform.DOLocalRotate(new Vector3(0, 180, 0), 0.1f);
            }
            // Without a config entry the state is played by animator name and no callback runs, so
            // dealing only advances for actions that have a configured clip list.
            CroupierAnimation _croupierAction = PlayerAnimationConfig.GetCroupierAnimation(mCroupierAction);
            if (_croupierAction == null)
            {
                mAnimator.CrossFade(GameObjectConfig.GetCroupierAnimatorName(croupierAction), 0F, 0, 0f);
                mAnimator.speed = speed;
            }
            else
            {
                // Clips play one after another; each is crossfaded at once and followed until its
                // end, then its named callback runs before the next clip starts.
                for (int i = 0; i < _croupierAction.mAnimationClipInfoList.Count; i++)
                {
                    AnimationClipInfo clip = _croupierAction.mAnimationClipInfoList[i];
                    int stateHash = Animator.StringToHash(clip.mAnimationClip.name);
                    mAnimator.CrossFade(stateHash, 0f, 0, 0f);
                    mAnimator.speed = speed;
                    // The crossfade takes effect on a later animator update, so waiting for the
                    // state hash keeps the end check from reading the previous state's
                    // normalizedTime.
                    yield return new WaitUntil(() => { return mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == stateHash; });
                    while (true)
                    {
                        AnimatorStateInfo stateinfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                        // A normalizedTime of 1 or more means one full pass of this clip has
                        // played; the check runs once per frame.
                        if (stateinfo.shortNameHash == stateHash && stateinfo.normalizedTime >= 1)
                        {
                            // Callback names that match none of these cases are ignored, and the
                            // loop still moves on to the next clip.
                            switch (clip.mFuntionName)
                            {
                                case "IdlePlayOver":
                                    IdlePlayOver();
                                    break;
                                case "KnockAnimetionPlayerOver":
                                    KnockAnimetionPlayerOver();
                                    break;
                                case "PitchCards":
                                    PitchCards();
                                    break;
                                case "PitchCardEnd":
                                    PitchCardEnd();
                                    break;
                            }
                            break;
                        }
                        yield return null;
                    }
                }
            }
        }
        /// <summary>
        /// 获取到了公共牌消息
        /// </summary>
        /// <param name="_publicCardResp"></param>
        public async void GetPublicCardResp(PublicCardResp _publicCardResp)
        {
            // async void, so callers cannot await it and exceptions are not returned to them; a
            // response equal to the stored one is ignored so the same cards are not dealt twice.
            Debugger.Log(_publicCardResp);
            if (mPublicCardResp == _publicCardResp)
            {
                return;
            }
            mPublicCardResp = _publicCardResp;
            // A new street resets the last bot record to an empty player ID and zero amounts and
            // stores the server's next step for the local player, which NextStep reads after the
            // deal.
            TexasDesk.instance.UpdatePlayerBotQueue();
            LastBot lastBot = new LastBot();
            lastBot.mPlayerID = string.Empty;
            lastBot.mBotAction = 0;
            lastBot.mCurrentMaxBetAmount = 0;
            TexasDesk.instance.SetLastBot(lastBot);
            TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, (NextStopAction)_publicCardResp.NextStep);
            GameManager.NextStep = mPublicCardResp.NextStep;
            // Emptying the dictionary means only cards from this response get dealt, since
            // StartDealPublicCardAsync walks its keys.
            if (mPublicCardDic.Count > 0)
            {
                mPublicCardDic.Clear();
            }
            bool _hasNewCard = false;
            for (int i = 0; i < mPublicCardResp.Card.Count; i++)
            {
                // A card is fetched only when its desk slot is empty; cards are awaited one at a
                // time, so they enter the dictionary in response order.
                if (TexasDesk.instance.GetPublicIndexCard(mPublicCardResp.Card[i].CardIndex) == null)
                {
                    await GetPublicCard(mPublicCardResp.Card[i]);
                    _hasNewCard = true;
                }
                else
                {
                    // A card already on the desk skips the deal and goes straight to the
                    // end-of-deal step, which completes the street only if mCard is the response's
                    // last card.
                    PitchCardEnd();
                }
            }
            // The Knock animation starts only if at least one new card was added, which then leads
            // to StartDealPublicCardAsync.
            if (_hasNewCard)
            {
                TexasDesk.instance.ClosePlayerLastBotInfo();
                CardAction = CardAction.PublicCard;
            }
        }
        /// <summary>
        /// Skips a card already tracked for this user with the same index, number and type, so
        /// repeated messages do not add duplicate hole cards.
        /// </summary>
        public async Task GetPlayerCard(Card _card, string _userId)
        {
            if (PlayerCardInfoKeyList.Find(s => s.mUserId == _userId && s.mCard.CardIndex == _card.CardIndex && s.mCard.CardNumber == _card.CardNumber && s.mCard.Type == _card.Type) == null)
            {
                PlayerCardInfo _playerCard = new PlayerCardInfo();
                _playerCard.mUserId = _userId;
                _playerCard.mCard = _card;
                _playerCard.mShow = false;
                // Only the local player gets a face card from the pool; other seats get a separate
                // pooled card built from the card info.
                if (_userId == GameInfoManager.PlayerId)
                {
                    mPlayerCardInfoDic.Add(_playerCard, await PlayingCardsPool.instance.TakeOutCard(_card));
                    // New cards start at the deal position with zero local offset, so they fly out
                    // from the dealer's hand when PitchCards gives them a target.
                    mPlayerCardInfoDic[_playerCard].transform.SetParent(mDealPos.transform);
                    mPlayerCardInfoDic[_playerCard].transform.localPosition = Vector3.zero;
                    mPlayerCardInfoDic[_playerCard].GetComponent<CardPrefab>().PlayerCardInfo(_playerCard);
                }
                else
                {
                    mPlayerCardInfoDic.Add(_playerCard, await PlayingCardsPool.instance.GetPlayerCounterfeitCard(_playerCard));
                    mPlayerCardInfoDic[_playerCard].transform.SetParent(mDealPos.transform);
                    mPlayerCardInfoDic[_playerCard].transform.localPosition = Vector3.zero;
                    mPlayerCardInfoDic[_playerCard].GetComponent<CardPrefab>().PlayerCardInfo(_playerCard);
                }
                // The card is recorded in the desk info manager only when it is new here.
                TexasDeskInfoManager.SetPlayerCardInfo(_userId, _card);
            }
        }

        public async Task GetPublicCard(Card _card)
        {
            // Card keys use the Card type's equality; a card already present keeps its prefab, but
            // the desk info below is updated in both cases.
            if (mPublicCardDic.ContainsKey(_card) == false)
            {
                mPublicCardDic.Add(_card, await PlayingCardsPool.instance.TakeOutCard(_card));
                // The false argument and deal position are passed so the prefab is placed at the
                // dealer before it is sent to its table slot.
                mPublicCardDic[_card].GetComponent<CardPrefab>().PublicCard(_card, false,mDealPos.transform);
            }
            TexasDeskInfoManager.UpdatePublicCardInfo(GameControl.instance.HandId, _card);
        }
        /// <summary>
        /// 发玩家牌
        /// </summary>
        /// <param name="playerCardList"></param>
        public async void DealPlayerCards(List<PlayerCardInfo> playerCardList)
        {
            // Waits the configured seconds before each card, e.g. 0.3 gives 300 ms, so 8 hole
            // cards take about 2.4 s; each step turns the dealer toward the seat, stores the card
            // in the shared field and starts the PitchCards animation.
            for (int i = 0; i < playerCardList.Count; i++)
            {
                await Task.Delay((int)(mDealPlayerCardsSpeed * 1000));
                Chair _chair = TexasDesk.instance.GetUserChair(playerCardList[i].mUserId);
                if (_chair != null)
                {
                    transform.DOLocalRotate(new Vector3(0, _chair.PitchCardVectorY, 0), 0.1f);
                }
                mPlayerCardInfo = playerCardList[i];
                StartCoroutine(UpdateCroupierAction(CroupierAction.PitchCards));
            }
        }
        /// <summary>
        /// 发公共牌
        /// </summary>
        /// <param name="publicCardKeyList"></param>
        public async void StartDealPublicCardAsync(List<Card> publicCardKeyList)
        {
            // Marking the state as dealing makes IsPlayAnimation return true until PitchCardEnd
            // sets GameDealOver after the last card.
            DealPublicCard = DealPublicCard.GameDealCard;
            for (int i = 0; i < publicCardKeyList.Count; i++)
            {
                // Each card gets its own delay and PitchCards animation, and the next iteration
                // overwrites mCard, so the delay has to outlast the clip's callbacks.
                await Task.Delay((int)(mDealPublicCardsSpeed * 1000));
                mCard = publicCardKeyList[i];
                StartCoroutine(UpdateCroupierAction(CroupierAction.PitchCards));
            }
        }
        /// <summary>
        /// 发牌动画执行开始
        /// </summary>
        void PitchCards()
        {
            // Called from the dealing clip; it only gives the card prefab its destination through
            // DealCards and does not end the deal.
            switch (mCardAction)
            {
                case CardAction.PublicCard:
                    if (mPublicCardDic.ContainsKey(mCard))
                    {
                        Debugger.Log("发送公共牌index __ :" + mCard.CardIndex);
                        // The destination is the desk's slot for this card index.
                        mPublicCardDic[mCard].GetComponent<CardPrefab>().DealCards = TexasDesk.instance.GetPublicCardPos(mCard.CardIndex).gameObject.transform;
                    }
                    break;
                case CardAction.UnPublicCard:
                    if (mPlayerCardInfoDic.ContainsKey(mPlayerCardInfo))
                    {
                        CardPrefab _cardPrefab = mPlayerCardInfoDic[mPlayerCardInfo].GetComponent<CardPrefab>();
                        if (_cardPrefab != null)
                        {
                            // A user without a player control has their card sent to the fold
                            // position instead of a seat.
                            if (GameControl.instance.GetPlayerControl(mPlayerCardInfo.mUserId) == null)
                            {
                                _cardPrefab.DealCards = mFoldCardPosition;
                            }
                            else
                            {
                                // If the desk has no position for this user and card index, no
                                // destination is set.
                                if (TexasDesk.instance.GetPlayerCardPos(mPlayerCardInfo.mUserId, mPlayerCardInfo.mCard.CardIndex) != null)
                                {
                                    _cardPrefab.DealCards = TexasDesk.instance.GetPlayerCardPos(mPlayerCardInfo.mUserId, mPlayerCardInfo.mCard.CardIndex);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 发牌动画执行结束
        /// </summary>
        void PitchCardEnd()
        {
            // Snaps the dealer back to 180 degrees and the None state at once, for every card,
            // before checking whether the deal is finished.
            transform.localEulerAngles = new Vector3(0, 180, 0);
            mAnimator.Play("None");
            switch (mCardAction)
            {
                case CardAction.PublicCard:
                    // Only the response's last card finishes the street: the dictionary keys are
                    // the response's own Card objects, so the test matches when that card was just
                    // dealt.
                    if (mCard == mPublicCardResp.Card[mPublicCardResp.Card.Count - 1])
                    {
                        DealPublicCard = DealPublicCard.GameDealOver;
                        StartCoroutine(UpdateCroupierAction(CroupierAction.Idle));
                        for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
                        {
                            PlayerCardPool mUserCardPool = TexasDesk.instance.ChairList[i].PlayerCardPool;
                            if (mUserCardPool != null)
                            {
                                mUserCardPool.PitchCardEndInit();
                            }
                        }
                        // After the street, the desk checks the stored public cards for the hand
                        // against the board, and the first key of HighCardMap, when present, is
                        // shown as the high card.
                        TexasDesk.instance.DecidePublicCardDeficiency(TexasDeskInfoManager.GetPublicCardInfoList(GameControl.instance.HandId));
                        if (mPublicCardResp.HighCardMap.Keys.Count > 0)
                        {
                            GameBasePanel.instance.SetHighCard(mPublicCardResp.HighCardMap.Keys.First());
                        }
                        NextStep();
                    }
                    break;
                case CardAction.UnPublicCard:
                    // Hole-card dealing finishes when the card just dealt is the last entry of the
                    // tracked key list; an unset stage then becomes PreFlop and the desk starts
                    // checking players' cards.
                    if (mPlayerCardInfo == PlayerCardInfoKeyList[PlayerCardInfoKeyList.Count - 1])
                    {
                        DealPlayerCard = DealPlayerCard.GameDealOver;
                        StartCoroutine(UpdateCroupierAction(CroupierAction.Idle));
                        if (TexasDesk.instance.AtPresentBotAction == AtPresentBotAction.None)
                        {
                            TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.PreFlop;
                        }
                        TexasDesk.instance.StartCheckPlayersCards = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// 判断是否进入一下个阶段，换牌局
        /// </summary>
        public void NextStep()
        {
            // Acts on the next step stored for the local player when the public card response
            // arrived.
            NextStopAction _nextStopAction = TexasDesk.instance.GetPlayerBotNextStop(GameInfoManager.PlayerId);
            switch (_nextStopAction)
            {
                case NextStopAction.None:
                    break;
                case NextStopAction.NestPlayerBot:
                    // Passing to the next player clears CollectChips on occupied seats before the
                    // next player request goes out.
                    for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
                    {
                        if (TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo != null)
                        {
                            TexasDesk.instance.ChairList[i].PlayerCardPool.CollectChips = false;
                        }
                    }
                    MessageSendScript.RequestNextBotPlayer(1);
                    break;
                case NextStopAction.DealNextCard:
                case NextStopAction.RequestSettle:
                    // Dealing the next street and settling both first collect the bets into the
                    // main pot; the server request is sent before the local chip collection
                    // starts.
                    MessageSendScript.RequestCollectChipsRep();
                    BetChipsReturnToMainPot();
                    break;
            }
        }
        /// <summary>
        /// 关闭集桌面筹码点的点
        /// </summary>
        public void CloseBetChipPointList()
        {
            // Unlike ClearBetChipPointList, the point objects here are destroyed rather than
            // returned to their pool.
            if (mBetChipPointList.Count >= 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    Destroy(mBetChipPointList[i].gameObject);
                }
                mBetChipPointList.Clear();
            }
        }
        /// <summary>
        /// 判断公共牌是否存在
        /// </summary>
        /// <param name="_index"></param>
        /// <returns></returns>
        public bool DecidePublicCardDic(int _index)
        {
            // True when any card from the latest public response has this index.
            if (mPublicCardKeyList.Find(s => s.CardIndex == _index) == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 回收筹码
        /// </summary>
        public async void BetChipsReturnToMainPot()
        {
            // async void; the desk info manager flag makes collection run once per betting stage,
            // and the flag is set before the first await so a second call in the same stage
            // returns at once.
            Debugger.Log("开始回收筹码");
            if (TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction) == true)
            {
                return;
            }
            TexasDeskInfoManager.UpdateGameCollectChips(TexasDesk.instance.AtPresentBotAction);
            // After this clear, the list only regains chips through the RecycleChip setter while
            // the delay below runs.
            mBetChipList.Clear();
            Debugger.Log(mBetChipPointList.Count);
            for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
            {
                if (TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo != null)
                {
                    StartCoroutine(TexasDesk.instance.ChairList[i].PlayerCardPool.CloseNumberText());
                    TexasDesk.instance.ChairList[i].PlayerCardPool.ReturnMainPot(mBettingArea.transform);
                    PlayerLeaveTexasDeskChipsPool.instance.CollectChips(mBettingArea.transform);
                }
            }
            // Waits 2 s when any player in the hand still has recorded bets, otherwise the public
            // deal interval, so returning chips can land before they are counted.
            if (TexasDesk.instance.GamePlayerInfoList.Find(s => TexasDesk.instance.GetUserChair(s.UserId) != null && TexasDesk.instance.GetUserChair(s.UserId).PlayerCardPool.BottomPourRespListCount != 0) != null)
            {
                await Task.Delay(2000);
            }
            else
            {
                await Task.Delay((int)(mDealPublicCardsSpeed * 1000));
            }
            Debugger.Log("mBetChipList        " + mBetChipList);
            NextStopAction _nextStep = TexasDesk.instance.DecideNextStep();
            // If no chips came back during the wait, no points are built and the stage moves on
            // directly.
            if (mBetChipList.Count == 0)
            {
                NextAtPresentBotAction(_nextStep);
            }
            else
            {
                // Points already on the table give their chips back into mBetChipList and return
                // to the pool before new points are built.
                ClearBetChipPointList();
                mBetChipList = GameManager.ResetChips(mRoundBetChipList, mBetChipList);
                // The point count comes from the Chip_1 tally in whole thirties, e.g. 95 chips
                // gives 3 before GameManager turns it into a point count.
                int _betchipPointNum = GameManager.BuildBetchipPointNum(mPotChipDic[ChipType.Chip_1] / 30);
                //预制好筹码点
                for (int i = 0; i < _betchipPointNum; i++)
                {
                    mBetChipPointList.Add(await mBetChipPointPool.GetComponent<BetChipPointPool>().TakeOutBetChipPoint());
                    mBetChipPointList.Last().transform.SetParent(mBettingArea.transform);
                    mBetChipPointList.Last().transform.localPosition = Vector3.zero;
                    mBetChipPointList.Last().transform.localScale = Vector3.one * 3;
                    mBetChipPointList.Last().transform.eulerAngles = new Vector3(90, 0, 0);
                    // Keeps the anchored x and y but sets z to 0 so the point lies flat on the
                    // betting area.
                    mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D = new Vector3(mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D.x, mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D.y, 0f);
                    //往筹码点里添加筹码
                    for (int j = 0; j < mBetChipPointList.Last().GetComponent<BetChipPoints>().ChipPointCount; j++)
                    {
                        if (mBetChipList.Count > 0)
                        {
                            GameObject _obj = mBetChipList.FirstOrDefault();
                            if (_obj != null)
                            {
                                // A null result means the point accepted the chip, so it leaves
                                // the pending list and the next chip in front is tried.
                                GameObject _chip = mBetChipPointList.Last().GetComponent<BetChipPoints>().BetChip(_obj);
                                if (_chip == null)
                                {
                                    mBetChipList.Remove(_obj);
                                }
                                else//当不为空的时候，说明筹码点不能继续往下添加筹码
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                NextAtPresentBotAction(_nextStep);
            }
        }

        /// <summary>
        /// 因为有回合换牌局，需要知道当前需要发牌的阶段
        /// </summary>
        /// <param name="nextStopAction"></param>
        public void NextAtPresentBotAction(NextStopAction nextStopAction)
        {
            // Requests are keyed to the current stage rather than the next step alone, so a stage
            // flag in the desk info manager keeps each request from being sent twice.
            Debugger.Log("请求下一阶段的公共牌信息");
            Debugger.Log(" _atPresentBotAction  __  = " + TexasDesk.instance.AtPresentBotAction);
            switch (TexasDesk.instance.AtPresentBotAction)
            {
                case AtPresentBotAction.None:
                    break;
                case AtPresentBotAction.PreFlop:
                case AtPresentBotAction.Flop:
                case AtPresentBotAction.Turn:
                    // Before the river, only DealNextCard asks for more public cards; the stage
                    // passed is the one after the current stage.
                    if (nextStopAction == NextStopAction.DealNextCard)
                    {
                        if (TexasDeskInfoManager.GetRequestPublicCard(TexasDesk.instance.AtPresentBotAction) == true)
                        {
                            return;
                        }
                        TexasDeskInfoManager.UpdateRequestPublicCard(TexasDesk.instance.AtPresentBotAction);
                        MessageSendScript.RequestPublicCard(GameObjectConfig.NestAtPresentBotAction(TexasDesk.instance.AtPresentBotAction));
                    }
                    break;
                case AtPresentBotAction.River:
                    // On the river only RequestSettle leads anywhere: the showdown is marked as
                    // requested, the local player's next step becomes Settleing and the current
                    // player is cleared before the request goes out.
                    if (nextStopAction == NextStopAction.RequestSettle)
                    {
                        if (TexasDeskInfoManager.GetHaveShowdownAction(AtPresentBotAction.River) != HaveShowdownAction.None)
                        {
                            return;
                        }
                        TexasDeskInfoManager.HaveShowdownGetGamblingPartyID(HaveShowdownAction.Request);
                        Debugger.Log("结算对局id __ : " + GameControl.instance.HandId);
                        Debugger.Log("开始请求结算结算");
                        TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.HaveShowdown;
                        TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.Settleing);
                        TexasDesk.instance.ClearCurrentPlayerID();
                        MessageSendScript.RequestHaveShowdown();
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs only when there are both points and pending chips; each point hands its chips back
        /// into mBetChipList and the hide transform before returning to the pool.
        /// </summary>
        private void ClearBetChipPointList()
        {
            Debugger.Log(" 647 " + mBetChipList.Count);
            Debugger.Log(" 648 " + mBetChipPointList.Count);
            if (mBetChipPointList.Count > 0 && mBetChipList.Count > 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    mBetChipPointList[i].GetComponent<BetChipPoints>().AddBetChipList(mBetChipList, mHideCroupierChips);
                    mBetChipPointPool.GetComponent<BetChipPointPool>().PutBetChipPoint(mBetChipPointList[i]);
                }
                mBetChipPointList.Clear();
            }
        }
        /// <summary>
        /// Cancelling through StopWin makes the delay throw, and the catch logs it, so no payout or
        /// reset happens; any other exception in the body is also caught there.
        /// </summary>
        public async Task Win()
        {
            try
            {
                mWin = new CancellationTokenSource();
                // mRemainingTimeOnDisplayBoard is in seconds, so 5 waits 5000 ms before any chips
                // move.
                await Task.Delay(mRemainingTimeOnDisplayBoard * 1000, mWin.Token);
                for (int j = 0; j < mSettleUesrList.Count; j++)
                {
                    if (GameControl.instance.GetPlayerControl(mSettleUesrList[j].UserId) != null)
                    {
                        // The win list is emptied before each user, so it only holds the chips of
                        // the winner being paid.
                        CloseWinChipList();
                        if (mSettleUesrList[j].UpdateChip > 0)
                        {
                            GameControl.instance.GetPlayerControl(mSettleUesrList[j].UserId).GameAction = PlayerAnimationType.Win;

                            if (mPotChipDic.ContainsKey(ChipType.Chip_1))
                            {
                                // Each winner takes an equal whole share of the Chip_1 tally: 100
                                // chips and 2 winners gives 50 each, and with 3 winners 33 each,
                                // leaving 1 behind.
                                SettleAccounts(mRoundBetChipList, mPotChipDic[ChipType.Chip_1] / mWinSettleUesrCount);
                            }
                            if (mOverflowBetChipsDic.ContainsKey(ChipType.Chip_1))
                            {
                                SettleAccounts(mOverflowBetChipList, mOverflowBetChipsDic[ChipType.Chip_1] / mWinSettleUesrCount);
                            }
                            for (int i = 0; i < mWinChipList.Count; i++)
                            {
                                // Every chip in the current win list is told which chair won it.
                                mWinChipList[i].GetComponent<Chip>().WinChair = TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId);
                            }
                            // Waits 1 s after handing out the chips before the seat's chip total
                            // and display are updated.
                            await Task.Delay(1000);
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.BlindInjection = false;
                            // Winners and other users both get their chip count set from the
                            // settle data and their chips reloaded; only winners also get the Win
                            // animation and the chip handout.
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.ChipNumber = mSettleUesrList[j].ShipNumbere;
                            await TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.LoadingChips(mSettleUesrList[j].ShipNumbere);
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.UpdatePlayerChip();
                            GameControl.instance.GetPlayerControl(mSettleUesrList[j].UserId).PlayerInit.PlayerWinChip(TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.PlayerInfo, mSettleUesrList[j].UpdateChip);
                        }
                        else
                        {
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.BlindInjection = false;
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.ChipNumber = mSettleUesrList[j].ShipNumbere;
                            await TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.LoadingChips(mSettleUesrList[j].ShipNumbere);
                            TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.UpdatePlayerChip();
                            GameControl.instance.GetPlayerControl(mSettleUesrList[j].UserId).PlayerInit.PlayerWinChip(TexasDesk.instance.GetUserChair(mSettleUesrList[j].UserId).PlayerCardPool.PlayerInfo, mSettleUesrList[j].UpdateChip);
                        }
                    }
                }
                // After all users, the hand's chip lists, tallies, points and hole-card tracking
                // are cleared and the desk ends the game.
                await TexasDesk.instance.LightPlayerChip();
                mBetChipList.Clear();
                mPlayerCardInfoDic.Clear();
                mRoundBetChipList.Clear();
                mPotChipDic.Clear();
                CloseBetChipPointList();
                mWinChipList.Clear();
                TexasDesk.instance.GameOver();
                mWin = null;
            }
            catch (Exception)
            {
                Debugger.Log("结算取消");
            }
        }
        /// <summary>
        /// Walks at most number steps, moving the front Chip_1 chip of the list into the win list
        /// each time; it stops early when the list empties, and a front chip of another type is
        /// left in place for the remaining steps.
        /// </summary>
        public void SettleAccounts(List<GameObject> _list,int number)
        {
            for (int i = 0; i < number; i++)
            {
                if (_list.Count <= 0)
                {
                    return;
                }
                if (_list.First() != null && _list.First().GetComponent<Chip>() != null && _list.First().GetComponent<Chip>().ChipType == ChipType.Chip_1)
                {
                    mWinChipList.Add(_list.First());
                    _list.Remove(_list.First());
                }
            }
        }
        private void CloseWinChipList()
        {
            if (mWinChipList.Count > 0)
            {
                mWinChipList.Clear();
            }
        }
        public void FindCard(CardPrefab _card)
        {
            // Cards are grouped per user ID; a card whose Card value is already stored for that
            // user is not added again.
            if (mFindCardDic.ContainsKey(_card.UserID))
            {

                if (mFindCardDic[_card.UserID].Find(s => s.Card == _card.Card) == null)
                {
                    mFindCardDic[_card.UserID].Add(_card);
                }
            }
            else
            {
                mFindCardDic.Add(_card.UserID, new List<CardPrefab> { _card });
            }
        }
        /// <summary>
        /// 关闭非赢家的所有牌
        /// </summary>
        /// <param name="_idList"></param>
        public void CloseFoldCard(List<string> _idList)
        {
            // Only the tracking dictionaries are emptied here; the card objects are returned to
            // their pools through mFindCardDic below.
            mPublicCardDic.Clear();
            mPlayerCardInfoDic.Clear();
            if (mFindCardDic.Count > 0)
            {
                // When cards are tracked, every ID in the list must be a key of mFindCardDic,
                // because it is read with the indexer.
                for (int i = 0; i < _idList.Count; i++)
                {
                    if (_idList[i] == GameInfoManager.PlayerId)
                    {
                        // Each pass returns and removes the first card, so the loop runs once per
                        // card the user had.
                        for (int j = mFindCardDic[_idList[i]].Count - 1; j >= 0 && j < mFindCardDic[_idList[i]].Count; j--)
                        {
                            // The local player's cards go back to the main card pool, other users'
                            // cards to the pool keyed by their ID.
                            PlayingCardsPool.instance.PutCard(mFindCardDic[_idList[i]][0].gameObject);
                            mFindCardDic[_idList[i]].Remove(mFindCardDic[_idList[i]][0]);
                        }
                    }
                    else
                    {
                        for (int j = mFindCardDic[_idList[i]].Count - 1; j >= 0 && j < mFindCardDic[_idList[i]].Count; j--)
                        {
                            if (mFindCardDic[_idList[i]][0] != null)
                            {
                                PlayingCardsPool.instance.PutPlayerCounterfeitCard(_idList[i], mFindCardDic[_idList[i]][0]);
                            }
                            mFindCardDic[_idList[i]].Remove(mFindCardDic[_idList[i]][0]);
                        }
                    }
                }
                mFindCardDic.Clear();
            }

            // Every child of the fold position is destroyed through the desk, taking the first
            // child each pass until none are left.
            for (int i = mFoldCardPosition.childCount - 1; i >= 0; i--)
            {
                if (mFoldCardPosition.GetChild(0) != null)
                {
                    TexasDesk.instance.DestroyGameObject(mFoldCardPosition.GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// True while either deal state is GameDealCard, or while the current animator state has a
        /// positive length and has started playing.
        /// </summary>
        public bool IsPlayAnimation()
        {
            if (DealPlayerCard == DealPlayerCard.GameDealCard)
            {
                return true;
            }
            if (DealPublicCard == DealPublicCard.GameDealCard)
            {
                return true;
            }
            if (mAnimator.GetCurrentAnimatorStateInfo(0).length > 0)
            {
                // normalizedTime keeps growing past 1 after a clip ends, so any started state with
                // a length counts as playing.
                if (mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 加载筹码池
        /// </summary>
        /// <param name="_potCount">筹码池的全部数量</param>
        /// <returns></returns>
        public async Task LoadPotChips(int _potCount)
        {
            // A count of zero or less loads nothing and builds no points.
            if (_potCount > 0)
            {
                for (int i = 0; i < _potCount; i++)
                {
                    // Each chip goes through the RecycleChip setter, so past the 239-chip cap the
                    // rest are hidden as overflow.
                    RecycleChip = await LoadGameObjectManager.LoadGameChips(false, mBetChipPointPool);
                }
                // Builds one point per started thirty chips, at most 8: 95 chips gives 95 / 30 + 1
                // = 4, and 300 chips would give 11, so 8 are used.
                mTakeoutBetChipsPoint = ((_potCount / 30 + 1) <= 8 ? _potCount / 30 + 1 : 8);
                for (int _betchipPointNum = 0; _betchipPointNum < mTakeoutBetChipsPoint; _betchipPointNum++)
                {
                    mBetChipPointList.Add(await mBetChipPointPool.GetComponent<BetChipPointPool>().TakeOutBetChipPoint());
                    mBetChipPointList.Last().transform.SetParent(mBettingArea.transform);
                    mBetChipPointList.Last().transform.localPosition = Vector3.zero;
                    mBetChipPointList.Last().transform.localScale = Vector3.one * 3;
                    mBetChipPointList.Last().transform.eulerAngles = new Vector3(90, 0, 0);
                    mBetChipPointList.Last().GetComponent<RectTransform>().localRotation = Quaternion.identity;
                    mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D = new Vector3(mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D.x, mBetChipPointList.Last().GetComponent<RectTransform>().anchoredPosition3D.y, 0f);
                    for (int j = 0; j < mBetChipPointList.Last().GetComponent<BetChipPoints>().ChipPointCount; j++)
                    {
                        if (mBetChipList.Count > 0)
                        {
                            GameObject _obj = mBetChipList.FirstOrDefault();
                            if (_obj != null)
                            {
                                // Chips are laid flat and made active before the point tries to
                                // take them.
                                _obj.transform.eulerAngles = new Vector3(90, 0, 0);
                                _obj.SetActive(true);
                                GameObject _chip = mBetChipPointList.Last().GetComponent<BetChipPoints>().BetChip(_obj);
                                if (_chip == null)
                                {
                                    mBetChipList.Remove(_obj);
                                }
                                else//当不为空的时候，说明筹码点不能继续往下添加筹码
                                {
                                    // Setting j to the point's capacity ends the fill loop once
                                    // the point reports it is full.
                                    j = mBetChipPointList.Last().GetComponent<BetChipPoints>().ChipPointCount;
                                }
                            }
                        }
                    }
                }
            }
        }
        public void StopWin()
        {
            // Does nothing when no Win is running, since mWin is null before the first Win and
            // after one finishes.
            mWin?.Cancel();
        }
    }

    /// <summary>
    /// 处士发牌动作
    /// </summary>
    public enum DealPlayerCard
    {
        /// <summary>
        /// 游戏未开始
        /// </summary>
        GameNotStarted,
        /// <summary>
        /// 开始发牌
        /// </summary>
        GameDealCard,
        /// <summary>
        /// 发牌结束
        /// </summary>
        GameDealOver,
    }

    /// <summary>
    /// 处士发牌动作
    /// </summary>
    public enum DealPublicCard
    {
        /// <summary>
        /// 游戏未开始
        /// </summary>
        GameNotStarted,
        /// <summary>
        /// 开始发牌
        /// </summary>
        GameDealCard,
        /// <summary>
        /// 发牌结束
        /// </summary>
        GameDealOver,
    }
}
