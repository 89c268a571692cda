/*
 * Holds the static room state and the static UI panel registry for a Texas Hold'em client.
 * GameManager keeps player info keyed by user id, the latest join response and a few lists.
 * SetJoinGameResp applies a join response to the desk singletons: hand id, showdown and deal
 * state, blinds, public cards, avatars and next step. UpdatePlayerInfo and GetDealCardResp handle
 * the start-of-hand response and deal the hole cards. ExitRoom tears this state down and shows the
 * chair-selection panel. GameUIManage instantiates panels under three root transforms, which
 * InitUIPanelRoot must set before any ShowUIPanel call, and caches the instances and their configs
 * by PanelName.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    #region 游戏管理器类

    /// <summary>
    /// Every member is static, so this state outlives scene loads. ExitRoom clears the player
    /// dictionary and the stored join response, but not the load queue or the taken-seat list.
    /// </summary>
    public class GameManager
    {
        //网络请求里获取房间里所有的玩家信息
        public static Dictionary<string, PlayerInfo> GamePlayerDis
        {
            // Returns the live dictionary rather than a copy, so callers change the same map that
            // GamePlayerInfo, ExitRoom and UpdatePlayerInfo read.
            get { return mGamePlayerDic; }
        }
        /// <summary>
        /// Keyed by user id. It is filled by the PlayerInfo setter, AddGameRoom and
        /// UpdatePlayerInfo.
        /// </summary>
        private static Dictionary<string, PlayerInfo> mGamePlayerDic = new Dictionary<string, PlayerInfo>();

        //加载中的玩家信息队列
        public static Queue<JoinGameResp> LoadPlayerInfoQueue
        {
            get { return mLoadPlayerInfoQueue; }
        }
        /// <summary>
        /// Each SetJoinGameResp call enqueues the same response object it stores in mJoinGameResp.
        /// </summary>
        private static Queue<JoinGameResp> mLoadPlayerInfoQueue = new Queue<JoinGameResp>();
        //房间里已被入座玩家的集合
        public static List<PlayerInfo> TakenSeatList
        {
            get { return mTakenSeatList; }
        }
        private static List<PlayerInfo> mTakenSeatList = new List<PlayerInfo>();
        //大局返回
        public static JoinGameResp JoinGameResp
        {
            get { return mJoinGameResp; }
        }
        /// <summary>
        /// Starts as an empty instance but becomes null after ClearJoinGameResp or ExitRoom, so the
        /// JoinGameResp property can return null once the player has left a room.
        /// </summary>
        public static JoinGameResp mJoinGameResp = new JoinGameResp();
        public static void ClearJoinGameResp()
        {
            mJoinGameResp = null;
        }
        // 游戏返回数据管理
        public static async Task SetJoinGameResp(JoinGameResp _joinGameResp)
        {
            mJoinGameResp = _joinGameResp;
            mLoadPlayerInfoQueue.Enqueue(mJoinGameResp);
            // Must run before the public-card calls below, which read GameControl.instance.HandId
            // rather than the response's hand id.
            DecideHandId(mJoinGameResp.HandId);
            // Reads mJoinGameResp, so it has to follow the assignment above.
            SetGameHaveShowdown();
            // Only an empty hand id means no hand is running. "0" is treated as Playing here even
            // though DecideHandId ignores it.
            if (_joinGameResp.HandId == string.Empty)
            {
                TexasDesk.instance.MatchOver = MatchOver.NotStart;
            }
            else
            {
                TexasDesk.instance.MatchOver = MatchOver.Playing;
            }
            TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(mJoinGameResp.AtPresentBotAction);
            // The deal state is reset first and recomputed from the cards only when there is no
            // showdown. With a showdown it stays GameNotStarted.
            TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameNotStarted;
            if (!GameInfoConfig.GetBool(_joinGameResp.IsHaveShowdown))
            {
                // Example: two players with two cards each, where one card has DisplayCompleted
                // false, gives GameDealCard. If every card is displayed, the result is
                // GameDealOver.
                TexasDesk.instance.CroupierControl.DealPlayerCard = DecidePlayerCard(new List<string>(mJoinGameResp.PlayerInfo.Keys), mJoinGameResp);
            }
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.PotNumber = mJoinGameResp.CurrentChipNumber;
            }
            // NextStep is cast to NextStopAction and stored for the local player.
            // JoinGameNestStepDecide later reads the value back to choose its branch.
            TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, (NextStopAction)mJoinGameResp.NextStep);
            GameInfoManager.RoomMinBlind = mJoinGameResp.MinBlind;
            GameInfoManager.RoomBigBlind = mJoinGameResp.BigBlind;
            // Runs only when the desk reports that the local player is not in this hand. It lays
            // out the public cards already dealt and rebuilds the desk's player list from the
            // response.
            if (!TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoManager.PlayerId))
            {
                for (int i = 0; i < mJoinGameResp.PublicCard.Count; i++)
                {
                    // Cards are taken from the pool one at a time, each awaited. Each is placed at
                    // the desk position for its CardIndex and then recorded against the response's
                    // hand id.
                    var card = await PlayingCardsPool.instance.TakeOutCard(mJoinGameResp.PublicCard[i]);
                    card.GetComponent<CardPrefab>().PublicCard(mJoinGameResp.PublicCard[i],
                        true, TexasDesk.instance.GetPublicCardPos(mJoinGameResp.PublicCard[i].CardIndex).transform);
                    GameBasePanel.instance.UILightPublicCard(mJoinGameResp.PublicCard[i]);
                    TexasDeskInfoManager.UpdatePublicCardInfo(mJoinGameResp.HandId, mJoinGameResp.PublicCard[i]);
                }
                TexasDeskInfoManager.InitPublicCardInfoDic(GameControl.instance.HandId);
                TexasDeskInfoManager.InitPlayerCardInfoDic();
                TexasDesk.instance.GamePlayerInfoList.Clear();
                List<string> playerid = new List<string>(mJoinGameResp.PlayerInfo.Keys);
                for (int i = 0; i < playerid.Count; i++)
                {
                    // GamePlayerInfo is assigned once per player. Each assignment hands one player
                    // to the desk after GamePlayerInfoList was cleared above.
                    TexasDesk.instance.GamePlayerInfo = mJoinGameResp.PlayerInfo[playerid[i]];
                }
                // Participation is queried again after the player list has been rebuilt above, so
                // the pot chips load only if that rebuild makes the local player a participant.
                if (TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoManager.PlayerId))
                {
                    await TexasDesk.instance.CroupierControl.LoadPotChips(mJoinGameResp.ChipCount);
                }
            }
            if (GameControl.instance != null)
            {
                // Avatars come from mGamePlayerDic, not from the response, so players appear only
                // if they were already added to the dictionary.
                await GameControl.instance.LoadPlayerAvatar(mGamePlayerDic);
            }
            if (!TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoConfig.PlayerInfo.UserId))
            {
                // The value 100 is passed through as actionNum to UpdatePlayerCards when the
                // showdown branch runs.
                await JoinGameNestStepDecide(mJoinGameResp, 100);
            }
            // Runs for every response, after any public cards were placed. It checks the
            // public-card info stored for the current hand.
            TexasDesk.instance.DecidePublicCardDeficiency(TexasDeskInfoManager.GetPublicCardInfoList(GameControl.instance.HandId));
            OperatingRecordConfig.SetOperatingRecordInfo(mJoinGameResp.HandIdList);
        }

        /// <summary>
        /// 返回自己
        /// </summary>
        public static PlayerInfo GamePlayerInfo
        {
            // The local player's entry, or null while that user id has not been added to the
            // dictionary.
            get
            {
                if (mGamePlayerDic.ContainsKey(GameInfoConfig.PlayerInfo.UserId))
                {
                    return mGamePlayerDic[GameInfoConfig.PlayerInfo.UserId];
                }
                return null;
            }
        }

        ///用户信息存取
        public static PlayerInfo PlayerInfo
        {
            // Works as an upsert keyed by UserId: a new id is added and an existing one is
            // replaced. A null value fails when UserId is read.
            set
            {
                if (!GamePlayerDis.ContainsKey(value.UserId))
                {
                    GamePlayerDis.Add(value.UserId, value);
                }
                else
                {
                    if (GamePlayerDis[value.UserId] != value)
                    {
                        GamePlayerDis[value.UserId] = value;
                    }
                }
            }
        }

        private static int mNextStep = 0;
        public static int NextStep
        {
            set { mNextStep = value; }
        }

        /// <summary>
        /// 存取的所有key
        /// </summary>
        public static List<string> PlayerInfoAllKey
        {
            // Builds a new list from the keys on every access, so each loop condition that uses it
            // makes a fresh copy.
            get { return new List<string>(mGamePlayerDic.Keys); }
        }

        /// <summary> 得到地主信息 </summary>
        public static PlayerInfo GetSuzerain()
        {
            // Returns the first player whose IsSuzerain string GetBool reads as true, in
            // dictionary key order. Returns null when there is none or the dictionary is empty.
            for (int i = 0; i < PlayerInfoAllKey.Count; i++)
            {
                if (GameInfoConfig.GetBool(mGamePlayerDic[PlayerInfoAllKey[i]].IsSuzerain))
                {
                    return mGamePlayerDic[PlayerInfoAllKey[i]];
                }
            }
            return null;
        }

        /// <summary> 判断是否接受当前局id </summary>
        public static void DecideHandId(string handId)
        {
            // An empty id and "0" are both ignored, so GameControl keeps the previous hand id in
            // those cases.
            if (handId != string.Empty && handId != "0")
            {
                Debugger.Log("handid 清空 3");
                GameControl.instance.HandId = handId;
                TexasDeskInfoManager.SetGamblingPartyID(handId);
            }
        }

        private static void SetGameHaveShowdown()
        {
            if (GameInfoConfig.GetBool(mJoinGameResp.IsHaveShowdown))
            {
                TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.HaveShowdown;
                TexasDeskInfoManager.HaveShowdownGetGamblingPartyID(HaveShowdownAction.Receive);
            }
            else
            {
                // Without a showdown, "0" maps to None and any other id maps to Gameing. Example:
                // an empty hand id gives Gameing while SetJoinGameResp sets MatchOver to NotStart.
                TexasDesk.instance.GameHaveShowdown = mJoinGameResp.HandId == "0" ? GameHaveShowdown.None : GameHaveShowdown.Gameing;
            }
        }

        //返回玩家是否已发牌
        public static DealPlayerCard DecidePlayerCard(List<string> playerIdList, JoinGameResp joinGameResp)
        {
            // A game that has not started returns GameNotStarted without looking at any card.
            // Every id in playerIdList must be a key of joinGameResp.PlayerInfo.
            if (!GameInfoConfig.GetBool(joinGameResp.IsStartGame)) return DealPlayerCard.GameNotStarted;
            //循环遍历发牌
            for (int i = 0; i < playerIdList.Count; i++)
            {
                for (int j = 0; j < joinGameResp.PlayerInfo[playerIdList[i]].Card.Count; j++)
                {
                    if (!GameInfoConfig.GetBool(joinGameResp.PlayerInfo[playerIdList[i]].Card[j].DisplayCompleted))
                    {
                        return DealPlayerCard.GameDealCard;
                    }
                }
            }
            return DealPlayerCard.GameDealOver;
        }

        //添加房间
        public static void AddGameRoom(JoinGameResp joinGameResp, List<string> idList)
        {
            //增加玩家信息
            for (int i = 0; i < idList.Count; i++)
            {
                // A player is handled if they are already known or have no chair yet, and only if
                // a PlayerControl exists for them. Their dictionary entry is then overwritten,
                // pushed to the control and appended to mTakenSeatList.
                if (mGamePlayerDic.ContainsKey(idList[i]) || TexasDesk.instance.GetUserChair(idList[i]) == null)
                {
                    PlayerControl playerControl = GameControl.instance.GetPlayerControl(idList[i]);
                    if (playerControl != null)
                    {
                        mGamePlayerDic[idList[i]] = joinGameResp.PlayerInfo[idList[i]];
                        playerControl.PlayerInfo = joinGameResp.PlayerInfo[idList[i]];
                        playerControl.PleaseReceiveFollowingInfo();
                        mTakenSeatList.Add(joinGameResp.PlayerInfo[idList[i]]);
                    }
                }
            }
        }
        /// <summary>
        /// 开局返回更新玩家信息
        /// </summary>
        public static async Task UpdatePlayerInfo(GamblingPartyIDResp gamblingPartyIDResp)
        {
            //更新信息
            List<string> idList = new List<string>(gamblingPartyIDResp.RoleAssignmentPlayerInfo.Keys);
            // This snapshot is taken before the loop below adds anyone, so newly added players are
            // not marked in the first loop.
            List<string> _dicIdList = new List<string>(mGamePlayerDic.Keys);
            //更新用户信息是否地主
            for (int i = 0; i < _dicIdList.Count; i++)
            {
                // List<string>.Find returns null when no match exists, so players missing from the
                // role assignment get IsSuzerain "no". Players who are present are replaced
                // wholesale below.
                if (idList.Find(s => s == _dicIdList[i]) == null)
                {
                    mGamePlayerDic[_dicIdList[i]].IsSuzerain = "no";
                }
            }
            //玩家信息
            for (int i = 0; i < idList.Count; i++)
            {
                if (mGamePlayerDic.ContainsKey(idList[i]))
                {
                    mGamePlayerDic[idList[i]] = gamblingPartyIDResp.RoleAssignmentPlayerInfo[idList[i]];
                }
                else
                {
                    mGamePlayerDic.Add(idList[i], gamblingPartyIDResp.RoleAssignmentPlayerInfo[idList[i]]);
                }
                //赋赋值显示
                if (TexasDesk.instance.GetUserChair(idList[i]) != null)
                {
                    TexasDesk.instance.GetUserChair(idList[i]).PlayerCardPool.InitializeBettingInformation(gamblingPartyIDResp.RoleAssignmentPlayerInfo[idList[i]]);
                }
            }
            // The blind display is awaited before dealing starts.
            await TexasDesk.instance.DisplayLandlordCode(gamblingPartyIDResp.BlindBottomPour);
            await GetDealCardResp(gamblingPartyIDResp.PlayerCard);
        }

        //得到发牌信息
        public static async Task GetDealCardResp(Google.Protobuf.Collections.RepeatedField<PlayerCard> _PlayerCard)
        {
            //发牌
            await Task.Delay(2000);
            // Cards are dealt only while PlayerCardInfoDic is null. The outer loop deals in
            // rounds: with players A and B it deals A1, B1, then A2, B2. Cards with any other
            // CardIndex are not dealt here.
            if (TexasDesk.instance.CroupierControl.PlayerCardInfoDic == null)
            {
                for (int position = 0; position < 2; position++)
                {
                    for (int index = 0; index < _PlayerCard.Count; index++)
                    {
                        for (int i = 0; i < _PlayerCard[index].Card.Count; i++)
                        {
                            if (_PlayerCard[index].Card[i].CardIndex == (position + 1))
                            {
                                //有玩家牌发
                                await TexasDesk.instance.CroupierControl.GetPlayerCard(_PlayerCard[index].Card[i], _PlayerCard[index].UserId);
                            }
                        }
                    }
                }
            }
            // Set after the deal on every call, including when no cards were dealt.
            TexasDesk.instance.CroupierControl.CardAction = CardAction.UnPublicCard;
        }

        //结算返回 重新赋值
        public static void GameUserChipUpdate(Google.Protobuf.Collections.RepeatedField<SettleUesr> _uesr)
        {
            // Settlement results update DragInChip from ShipNumbere for known users only. Unknown
            // ids are ignored.
            for (int i = 0; i < _uesr.Count; i++)
            {
                if (mGamePlayerDic.ContainsKey(_uesr[i].UserId))
                {
                    mGamePlayerDic[_uesr[i].UserId].DragInChip = _uesr[i].ShipNumbere;
                }
            }
        }


        /// <summary>
        /// LoadResource records each asset it loads here, and ClearAll unloads and forgets them.
        /// </summary>
        private static HashSet<UnityEngine.Object> loadedResources = new HashSet<UnityEngine.Object>();

        /// <summary>
        /// Appends every element of _list to _newChipList and returns that same list. It does not
        /// make a new one.
        /// </summary>
        public static List<GameObject> ResetChips(List<GameObject> _list, List<GameObject> _newChipList)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                _newChipList.Add(_list[i]);
            };

            return _newChipList;
        }

        // 解码后下一步决策
        public static async Task JoinGameNestStepDecide(JoinGameResp joinGameResp, byte actionNum)
        {
            // Only an empty hand id stops here; "0" still goes on to the switch.
            if (joinGameResp.HandId == string.Empty) return;

            //下一步决策
            switch (TexasDesk.instance.GetPlayerBotNextStop(GameInfoManager.PlayerId))
            {
                case NextStopAction.None:
                    // None acts only on a showdown. If the board time is positive and there are
                    // results, it updates balances, shows cards and plays the settlement, awaiting
                    // each step in turn. Empty results return without GameOver. A time of 0 or
                    // less calls GameOver.
                    if (GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown))
                    {
                        Debugger.Log("结算");
                        //清空当前ID
                        TexasDesk.instance.ClearCurrentPlayerID();
                        if (joinGameResp.RemainingTimeOnDisplayBoard > 0)
                        {
                            if (joinGameResp.UserSettlementResult.Count == 0) return;
                            TexasDesk.instance.CroupierControl.RemainingTimeOnDisplayBoard = joinGameResp.RemainingTimeOnDisplayBoard;
                            TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.HaveShowdown;
                            //先重新赋值玩家余额
                            GameUserChipUpdate(joinGameResp.UserSettlementResult);
                            //显示牌
                            await TexasDesk.instance.UpdatePlayerCards(joinGameResp.UserSettlementResult, actionNum);
                            //播放 牌动画
                            await TexasDesk.instance.StartAccount(GameInfoConfig.GetBool(joinGameResp.WhetherShowCards), 0);
                        }
                        else
                        {
                            TexasDesk.instance.GameOver();
                        }
                    }
                    break;
                case NextStopAction.NestPlayerBot:
                    // Both NestPlayerBot and DealNextCard start the player-card check.
                    // DealNextCard also sweeps the bet chips into the main pot.
                    TexasDesk.instance.StartCheckPlayersCards = true;
                    break;
                case NextStopAction.DealNextCard://发牌
                    TexasDesk.instance.StartCheckPlayersCards = true;
                    Debugger.Log("下一步操作");
                    TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                    break;
                case NextStopAction.RequestSettle://地主结算
                    // Without a showdown, RequestSettle forces the River stage before sweeping the
                    // bets.
                    if (!GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown))
                    {
                        TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
                        TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion



        /// <summary> 开局条件 </summary>
        public static bool DecideGameStart(GamblingPartyIDResp gamblingPartyIDResp)
        {
            // Runs before any check, so it happens even when the method returns false.
            TexasDeskInfoManager.AllLestGameOver(gamblingPartyIDResp.HandId);
            // Returns true only if both network states are LinkNormal, cards are not being dealt,
            // the game ended normally, both singletons exist and the local player has a
            // PlayerControl.
            if (MessageReceivingScript.instance.NetworkDisconnectionAction != NetworkDisconnectionAction.LinkNormal)
            {
                return false;
            }
            if (App.instance.PlayerNetworkAction != PlayerNetworkAction.LinkNormal)
            {
                return false;
            }
            if (TexasDesk.instance.CroupierControl.DealPlayerCard == DealPlayerCard.GameDealCard)
            {
                return false;
            }
            if (TexasDesk.instance.GameCrashed != GameCrashed.NormalTermination)
            {
                return false;
            }
            if (TexasDesk.instance == null)
            {
                return false;
            }
            if (GameControl.instance == null)
            {
                return false;
            }
            if (GameControl.instance.GetPlayerControl(GameInfoConfig.PlayerInfo.UserId) == null)
            {
                return false;
            }

            return true;
        }

        //退出房间
        public static void ExitRoom()
        {
            // Each chair stops its exit handling before the player data and the room are torn
            // down.
            for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
            {
                TexasDesk.instance.ChairList[i].StopPlayerExitRoom();
            }
            for (int i = 0; i < PlayerInfoAllKey.Count; i++)
            {
                GamePlayerDis.Remove(PlayerInfoAllKey[i]);
            }
            // The local player's control is found by GameInfoManager.PlayerId while the
            // GameControl singleton still exists.
            GameControl.instance.DisGamePlayer(GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId));

            App.instance.CloseGamePopRootChilds();
            App.instance.CloseGameMenuRootChilds();
            // Clear empties the player dictionary regardless of what the removal loop above left
            // in it.
            mGamePlayerDic.Clear();
            mJoinGameResp = null;
            mExitAction = ExitAction.ExitGame;
            TexasPokerRoom.instance.DisTexasPokerRoom();

            // The game panel is destroyed, not just hidden. The next visit creates it again
            // through ShowUIPanel.
            GameUIManage.DisPanel(PanelName.GameBasePanel);
            GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
            GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice,
                GameMusicConfig.GetGameBGMusic(PanelName.SelectChairPanel));
            GameInfoConfig.RoomPlayerInfoDic.Clear();
            App.instance.mCamera.gameObject.SetActive(true);
            TexasDeskInfoManager.ClearGamblingPartyIDResp();
            ClearJoinGameResp();
            // RegisterGame is sent only when the match has reached Over.
            if (TexasDesk.instance.MatchOver == MatchOver.Over)
            {
                MessageSendScript.RegisterGame();
            }
        }

        /// <summary>
        /// 是否开始抽牌
        /// </summary>
        /// <returns></returns>
        public static bool IsDrawCard()
        {
            // Counts seated chairs, those with a PlayerInfo, that have folded. Exactly one gives
            // false; zero or two or more give true. Example: three seated players with one fold
            // gives false.
            int count = 0;
            for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
            {
                if (TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo != null
                        && TexasDesk.instance.ChairList[i].PlayerCardPool.IsFold)
                {
                    count++;
                }
            }
            return count == 1 ? false : true; ;
        }

        //公共牌处理
        public static void ServicePublicCard()
        {
            // If the current stage has bets to collect, they are swept into the pot. Otherwise the
            // croupier advances to the next stage with DealNextCard.
            if (TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction))
            {
                TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
            }
            else
            {
                TexasDesk.instance.CroupierControl.NextAtPresentBotAction(NextStopAction.DealNextCard);
            }
        }

        //服务摊牌
        public static void ServiceHaveShowdown()
        {
            // The River version of ServicePublicCard: it sweeps bets if there are any. Otherwise
            // it sets River, marks the local player as Settleing and advances with RequestSettle.
            if (TexasDeskInfoManager.GetGameCollectChips(AtPresentBotAction.River))
            {
                TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
            }
            else
            {
                TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
                TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.Settleing);
                TexasDesk.instance.CroupierControl.NextAtPresentBotAction(NextStopAction.RequestSettle);
            }
        }

        //离开/退出游戏
        public static void PlayerAction_1_ExitGameRoom(ExitUserResp _exitUserResp)
        {
            // Acts only for users who have a PlayerControl. Seated users are recorded and made to
            // leave. Unseated users are recorded and their room entry is marked Error. None does
            // nothing.
            if (GameControl.instance.GetPlayerControl(_exitUserResp.UserId) != null)
            {
                switch (GameControl.instance.GetPlayerControl(_exitUserResp.UserId).SitDownAction)
                {
                    case SitDownAction.None:
                        break;
                    case SitDownAction.Yes:
                        GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(_exitUserResp.UserId)
                            , _exitUserResp.UserId);
                        GameControl.instance.GetPlayerControl(_exitUserResp.UserId).LeaveGame();
                        break;
                    case SitDownAction.No:
                        GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(_exitUserResp.UserId)
                            , _exitUserResp.UserId);
                        GameControl.instance.GetPlayerControl(_exitUserResp.UserId).IntoRoomAction = IntoRoomAction.Error;
                        break;
                    default: break;
                }
            }
        }

        //计算筹码
        public static int BuildBetchipPointNum(int _count)
        {
            // Returns count + 1 capped at 8: 3 gives 4, 7 gives 8, 10 gives 8. At int.MaxValue the
            // unchecked addition wraps to int.MinValue, which passes the test and is returned.
            if (_count + 1 <= 8)
            {
                return _count + 1;
            }
            else
            {
                return 8;
            }
        }


        public static T LoadResource<T>(string path) where T : UnityEngine.Object
        {
            // Resources.Load returns null for a missing path. Only assets that are found are
            // tracked, and the HashSet stores a repeated load only once.
            T resource = Resources.Load<T>(path);
            if (resource != null)
            {
                loadedResources.Add(resource);
            }
            return resource;
        }

        public static void UnloadUnusedResources()
        {
            // Starts unloading unreferenced assets and forces a garbage collection. Both can cause
            // a visible frame hitch.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        //为新网络创建玩家列表
        public static List<string> NewPlayerIdList(Google.Protobuf.Collections.RepeatedField<string> playerIdList)
        {
            // Copies the protobuf repeated field into a new List<string>. An empty field gives an
            // empty list.
            List<string> newPlayerIdList = new List<string>();
            for (int i = 0; i < playerIdList.Count; i++)
            {
                newPlayerIdList.Add(playerIdList[i]);
            }
            return newPlayerIdList;
        }

        public static void ClearAll()
        {
            foreach (var resource in loadedResources)
            {
                // Resources.UnloadAsset cannot unload GameObjects or Components, so prefab-type
                // entries are skipped. UnloadUnusedAssets below releases them once they are
                // unreferenced.
                if (resource != null && !(resource is GameObject) && !(resource is Component))
                {
                    Resources.UnloadAsset(resource);
                }
            }
            loadedResources.Clear();
            Resources.UnloadUnusedAssets();
        }

        //退出游戏Action
        public static ExitAction mExitAction;


        /// <summary>
        /// GameManager is not a MonoBehaviour, so this must be started through a MonoBehaviour's
        /// StartCoroutine. It waits 0.5 seconds of scaled time, then opens the main UI and loads
        /// the "PlayerMaps" scene.
        /// </summary>
        public static IEnumerator Wait()
        {
            yield return new WaitForSeconds(0.5f);
            MS.UIMgr.Ins.Open2DUI(UIType.UIMain);
            MS.SceneMgr.Ins.LoadScene("PlayerMaps");
        }


    }

    //UI管理类
    public class GameUIManage
    {
        //面板根节点
        private static Transform BaseRoot;
        private static Transform MenuRoot;
        private static Transform PopRoot;

        /// <summary>
        /// Live panel instances by name. An entry can become null when its GameObject is destroyed
        /// outside DisPanel.
        /// </summary>
        static readonly Dictionary<PanelName, GameObject> LoadedPanelDic = new Dictionary<PanelName, GameObject>();

        /// <summary>
        /// Configs kept so a panel whose instance was lost can be created again without a
        /// PanelNameConfig lookup. DisPanel drops them.
        /// </summary>
        static readonly Dictionary<PanelName, PanelObj_Type> LoadedPanelConfigDic = new Dictionary<PanelName, PanelObj_Type>();

        /// <summary> 设置UI面板根节点 </summary>
        public static void InitUIPanelRoot(Transform baseRoot, Transform menuRoot, Transform popRoot)
        {
            // Must run before any ShowUIPanel call. Until then, GetPanelParentByType returns null
            // and panels are instantiated at the scene root.
            BaseRoot = baseRoot;
            MenuRoot = menuRoot;
            PopRoot = popRoot;
        }
        ///<summary>打开界面</summary>
        /// <param name="name">界面名称</param>
        public static void ShowUIPanel(PanelName name)
        {
            GameObject panelObj;

            // Panels that are already loaded are reused and brought to the front. If the object
            // was destroyed elsewhere, its stale entry is removed and the panel is created again.
            if (LoadedPanelDic.ContainsKey(name))//判断是否已加载过
            {
                panelObj = LoadedPanelDic[name];
                // Unity's == reports a destroyed object as null. The stale entry is removed, so
                // the recursive call takes the create branch once.
                if (panelObj == null)
                {
                    LoadedPanelDic.Remove(name);
                    ShowUIPanel(name);
                    return;
                }
                panelObj.transform.SetAsLastSibling();
                panelObj.SetActive(true);
            }
            else
            {
                PanelObj_Type panelObj_type;
                Transform panelParent;
                if (LoadedPanelConfigDic.ContainsKey(name))
                {
                    panelObj_type = LoadedPanelConfigDic[name];
                    panelParent = GetPanelParentByType(panelObj_type.Type);

                    LoadedPanelDic.Add(name, GameObject.Instantiate(panelObj_type.PanelObj, panelParent));
                }
                else
                {
                    // First show of a name: the config comes from PanelNameConfig, and both the
                    // instance and the config are cached.
                    panelObj_type = PanelNameConfig.GetPanelObj_TypeByName(name);
                    panelParent = GetPanelParentByType(panelObj_type.Type);

                    LoadedPanelDic.Add(name, GameObject.Instantiate(panelObj_type.PanelObj, panelParent));
                    LoadedPanelConfigDic.Add(name, panelObj_type);
                }
            }
        }
        ///<summary>隐藏界面</summary>
        public static void HideUIPanel(PanelName name)
        {
            // Only deactivates the panel. An unknown name does nothing, and a destroyed instance
            // just loses its entry.
            if (LoadedPanelDic.ContainsKey(name))
            {
                GameObject panelObj = LoadedPanelDic[name];
                if (panelObj == null)
                {
                    LoadedPanelDic.Remove(name);
                    return;
                }
                panelObj.SetActive(false);
            }
        }
        ///<summary>销毁界面</summary>
        public static void DisPanel(PanelName name)
        {
            Debugger.Log(name);
            if (LoadedPanelDic.ContainsKey(name) && LoadedPanelDic[name] != null)
            {
                GameObject.Destroy(LoadedPanelDic[name]);
                LoadedPanelDic.Remove(name);
            }
            // The config is removed even when no live instance existed, so the next ShowUIPanel
            // looks it up again.
            if (LoadedPanelConfigDic.ContainsKey(name))
            {
                LoadedPanelConfigDic.Remove(name);
            }
        }

        //关闭所有面板
        static readonly List<PanelName> mAllPanelNameList = new List<PanelName>();
        public static void CloseAllPanel()
        {
            Debugger.Log(" all close");
            if (LoadedPanelDic.Count > 0)
            {
                // Only forgets the panels; their GameObjects are not destroyed. mAllPanelNameList
                // is not cleared here and keeps names from earlier calls, which the ContainsKey
                // checks skip.
                foreach (KeyValuePair<PanelName, GameObject> entry in LoadedPanelDic) mAllPanelNameList.Add(entry.Key);
                for (int j = 0; j < mAllPanelNameList.Count; j++)
                {
                    if (LoadedPanelDic.ContainsKey(mAllPanelNameList[j]))
                    {
                        LoadedPanelDic.Remove(mAllPanelNameList[j]);
                    }
                    if (LoadedPanelConfigDic.ContainsKey(mAllPanelNameList[j]))
                    {
                        LoadedPanelConfigDic.Remove(mAllPanelNameList[j]);
                    }
                }
            }
            LoadedPanelDic.Clear();
        }

        public static PanelName GetPanelName(GameObject _PaneObject)
        {
            // A linear scan by reference. Returns PanelName.None when the object is not a loaded
            // panel.
            foreach (var item in LoadedPanelDic)
                if (item.Value == _PaneObject)
                {
                    return item.Key;
                }
                    
            return PanelName.None;
        }

        /// <summary> 是否人工操作面板 </summary>
        public static bool GetPanelManualManipulation(GameObject PaneObject)
        {
            // Returns the cached config's mManualManipulation flag. Returns false when the panel
            // is not loaded or has no cached config.
            foreach (var item in LoadedPanelDic)
                if (item.Value == PaneObject)
                    if (LoadedPanelConfigDic.ContainsKey(item.Key))
                    {
                        return LoadedPanelConfigDic[item.Key].mManualManipulation;
                    }
            return false;
        }

        public static void CloseDicPanel()
        {
            if (LoadedPanelDic.Count > 0)
            {
                // The keys are copied because DisPanel removes entries during the loop. Entries
                // whose objects were already destroyed are skipped here and dropped by the Clear
                // calls below.
                List<PanelName> panelNameList = new List<PanelName>(LoadedPanelDic.Keys);
                for (int i = 0; i < panelNameList.Count; i++)
                {
                    if (LoadedPanelDic[panelNameList[i]] != null)
                    {
                        DisPanel(panelNameList[i]);
                    }

                }
            }
            LoadedPanelConfigDic.Clear();
            LoadedPanelDic.Clear();
        }




        /// 根据面板类型返回对应的父节点
        private static Transform GetPanelParentByType(PanelType type)
        {
            // Unknown types log an error and return null, which makes ShowUIPanel instantiate the
            // panel at the scene root.
            if (type == PanelType.Base)
            {
                return BaseRoot;
            }
            else if (type == PanelType.Menu)
            {
                return MenuRoot;
            }
            else if (type == PanelType.Pop)
            {
                return PopRoot;
            }
            Debugger.LogError("无此类型界面：" + type.ToString());
            return null;
        }


    }

}
