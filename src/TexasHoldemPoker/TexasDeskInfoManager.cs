/*
 * Static, process-wide store of table state keyed by hand ID. For each hand it keeps stage records
 * (built from GameObjectConfig.GetGameStageInfo) whose flags track chip collection, public-card
 * requests, the showdown action and game over. Alongside these it keeps the public cards seen per
 * hand and the player cards per user ID. Most stage accessors work on GameControl.instance.HandId
 * and call SetGamblingPartyID first, so the entry exists before it is read or written. A
 * GamblingPartyIDResp kept for reconnection decides which hand ID GetHandid reports.
 * UpdateLightPublicCard uses the stored public cards to put face-up cards on empty table slots
 * once dealing is over.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TexasHoldemPoker
{

    /// <summary>
    /// MONO赌桌信息数据中转
    /// </summary>
    public class TexasDeskInfoManager
    {
        /// <summary>
        /// Response kept for a pending reconnect. Null means nothing is pending, which GetHandid,
        /// ClearRoomInfo and DecideGameOver treat as their default case. It is set by
        /// SetGamblingPartyIDResp and by DecideStartGame when that method schedules a reconnect.
        /// </summary>
        static GamblingPartyIDResp mNewGamblingPartyIDResp;
        /// <summary>
        /// Maps a hand ID to its stage records. Entries are only ever added here (in
        /// SetGamblingPartyID) and never removed, so earlier hands remain, and AllLestGameOver can
        /// still mark them finished.
        /// </summary>
        private static Dictionary<string, List<GameStageInfo>> mHandidDic = new Dictionary<string, List<GameStageInfo>>();

        //公共卡牌信息
        private static Dictionary<string, List<Card>> mPublicCardInfoDic = new Dictionary<string, List<Card>>();

        //玩家的卡牌信息
        private static Dictionary<string, List<Card>> mPlayerCardInfoDic = new Dictionary<string, List<Card>>();

        /// <summary>
        /// 设置新的GamblingPartyIDResp
        /// </summary>
        public static void SetGamblingPartyIDResp(GamblingPartyIDResp gamblingPartyIDResp)
        {
            mNewGamblingPartyIDResp = gamblingPartyIDResp;
        }

        /// <summary>
        /// 清理GamblingPartyIDResp
        /// </summary>
        public static void ClearGamblingPartyIDResp()
        {
            // After clearing, GetHandid falls back to GameControl's hand ID, and ClearRoomInfo and
            // DecideGameOver return true for any hand ID.
            mNewGamblingPartyIDResp = null;
        }

        /// <summary>
        /// 获取HandId
        /// </summary>
        /// <returns></returns>
        public static string GetHandid()
        {
            // A pending reconnect's hand ID takes precedence over the one GameControl is currently
            // playing.
            if (mNewGamblingPartyIDResp == null)
            {
                return GameControl.instance.HandId;
            }
            else
            {
                return mNewGamblingPartyIDResp.HandId;
            }
        }


        /// <summary>
        /// 判定是否清理房间数据  强制退出房间
        /// </summary>
        /// <param name="handid"></param>
        /// <returns></returns>
        public static bool ClearRoomInfo(string handid)
        {
            // With no pending reconnect, room data may always be cleared.
            if (mNewGamblingPartyIDResp == null)
            {
                return true;
            }

            //如果重连的handid不是发牌给自己的
            if (mNewGamblingPartyIDResp.HandId != handid)
            {
                // Example: with "A" stored, asking about "B" returns false and the data is kept,
                // while asking about "A" returns true.
                return false;
            }

            return true;
        }


        /// <summary>
        /// 判定游戏是否完结
        /// </summary>
        /// <param name="handid"></param>
        /// <returns></returns>
        public static bool DecideGameOver(string handid)
        {
            // For every input this gives the same result as ClearRoomInfo: true when nothing is
            // pending or the IDs match, and false only when a different hand is pending.
            if (mNewGamblingPartyIDResp == null)
            {
                return true;
            }

            //相等表示 GameObjectConfig.ListStageInfo 是时间断线的牌局 不相等的话 表示是异常退出(异常退出 这是上个对局已经完成)
            if (mNewGamblingPartyIDResp.HandId == handid)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取当前赌桌对局得HandID
        /// 判断Showdown
        /// </summary>
        /// <param name="_handid"></param>
        /// <returns></returns>
        public static HaveShowdownAction GetGamblingPartyID(string _handid)
        {
            // HandIdList builds a fresh key list on each call. For a registered hand, the showdown
            // action comes from its River stage record, so that record must exist; if Find returns
            // null, reading mHaveShowdownAction throws NullReferenceException.
            if (HandIdList.Find(s => s == _handid) != null)
            {
                return mHandidDic[_handid].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River).mHaveShowdownAction;
            }

            // Unknown hand IDs report None rather than throwing.
            return HaveShowdownAction.None;
        }


        /// <summary>
        /// 设置赌桌ID
        /// </summary>
        /// <param name="_handId">赌桌ID</param>
        public static void SetGamblingPartyID(string _handId)
        {
            // Repeated calls for a hand that is already present keep its existing records and
            // flags, so the accessors below can call this every time without resetting progress.
            if (!mHandidDic.ContainsKey(_handId))
            {
                mHandidDic.Add(_handId, new List<GameStageInfo>(GameObjectConfig.GetGameStageInfo()));
            }
        }




        /// <summary>
        /// 主控端 只负责 发牌 收筹码(服务器也有校验) 主控端的状态链表不能删除
        /// 1 不是同一局的游戏
        /// 2 是同一局游戏 - 继续完成游戏
        /// 3 已经完结游戏
        /// 游戏开始判定 -  - 1 同一局的游戏 ----> 2 并且游戏正在筹码没有结算完成  会执行筹码结算
        /// </summary>
        public static bool DecideStartGame(GamblingPartyIDResp gamblingPartyIDResp)
        {
            // A hand never seen before, or the one GameControl is already playing, may start
            // normally.
            if (!mHandidDic.ContainsKey(gamblingPartyIDResp.HandId))
            {
                return true;
            }

            if (GameControl.instance.HandId.Equals(gamblingPartyIDResp.HandId))
            {
                return true;
            }

            // For a known older hand, the River record decides. If that hand is finished, the new
            // one starts. If not, the hand was interrupted: the response is stored for
            // reconnection, the app's disconnection handling runs and the start is refused.
            List<GameStageInfo> gameStageInfos = mHandidDic[gamblingPartyIDResp.HandId];
            for (int i = 0; i < gameStageInfos.Count; i++)
            {
                if (gameStageInfos[i].mAtPresentBotAction == AtPresentBotAction.River)
                {
                    if (gameStageInfos[i].mGameOver)
                    {
                        Debug.Log("上把游戏已经完结");
                        return true;
                    }

                    Debug.Log("游戏存在时间锻炼，即将重连");
                    mNewGamblingPartyIDResp = gamblingPartyIDResp;
                    App.instance.TimeFractureNetworkDisconnection();
                    return false;
                }
            }

            // A known older hand whose stages contain no River record is also refused.
            return false;
        }


        /// <summary>
        /// 获取甲方赌桌的筹码是否需要收走过掉啊
        /// </summary>
        /// <param name="atPresentBotAction"></param>
        /// <returns></returns>
        public static bool GetGameCollectChips(AtPresentBotAction atPresentBotAction)
        {
            // Registering the current hand first means the ContainsKey check that follows always
            // succeeds for that ID.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                // Find runs once to test and again to read. A stage missing from the list returns
                // false, the same answer as chips not yet collected.
                if (mHandidDic[GameControl.instance.HandId].Find(p => p.mAtPresentBotAction == atPresentBotAction) != null)
                {
                    return mHandidDic[GameControl.instance.HandId].Find(p => p.mAtPresentBotAction == atPresentBotAction).mCollectChips;
                }
            }

            return false;
        }

        /// <summary>
        /// 当前阶段的筹码已经收筹过了
        /// 筹码Item表现跟新
        /// </summary>
        /// <param name="atPresentBotAction"></param>
        public static void UpdateGameCollectChips(AtPresentBotAction atPresentBotAction)
        {
            // Marks the given stage of the current hand as collected; a stage absent from the list
            // is ignored without error.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(p => p.mAtPresentBotAction == atPresentBotAction) != null)
                {
                    mHandidDic[GameControl.instance.HandId].Find(p => p.mAtPresentBotAction == atPresentBotAction).mCollectChips = true;
                }
            }
        }




        /// <summary>
        /// 是否请求过公共牌
        /// </summary>
        /// <param name="atPresentBotAction"></param>
        public static bool GetRequestPublicCard(AtPresentBotAction atPresentBotAction)
        {
            // Same pattern as GetGameCollectChips, but for the public-card request flag; false
            // means the request has not been recorded for this stage.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction) != null)
                {
                    return mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction).mRequestPublicCard;
                }
            }

            return false;
        }

        /// <summary>
        /// 执行请求过公共牌
        /// </summary>
        /// <param name="atPresentBotAction"></param>
        public static void UpdateRequestPublicCard(AtPresentBotAction atPresentBotAction)
        {
            // After this call, GetRequestPublicCard returns true for the same stage of the current
            // hand.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction) != null)
                {
                    mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction).mRequestPublicCard = true;
                }
            }
        }


        /// <summary>
        /// 返回赌桌是否已经提现
        /// </summary>
        /// <param name="atPresentBotAction"></param>
        /// <returns></returns>
        public static HaveShowdownAction GetHaveShowdownAction(AtPresentBotAction atPresentBotAction = AtPresentBotAction.River)
        {
            // Defaults to the River stage, where the showdown outcome is kept; returns None when
            // that stage record is missing.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction) != null)
                {
                    return mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == atPresentBotAction).mHaveShowdownAction;
                }
            }

            return HaveShowdownAction.None;
        }



        /// <summary>
        /// 提现赌桌
        /// </summary>
        /// <param name="haveShowdownAction"></param>
        public static void HaveShowdownGetGamblingPartyID(HaveShowdownAction haveShowdownAction)
        {
            // Writes to every stage of the current hand, not only River. Each stage is flagged as
            // requested and collected and given the same showdown action, so later
            // GetRequestPublicCard and GetGameCollectChips calls for this hand return true for
            // every stage.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                List<GameStageInfo> gameStageInfos = mHandidDic[GameControl.instance.HandId];
                for (int i = 0; i < gameStageInfos.Count; i++)
                {
                    gameStageInfos[i].mRequestPublicCard = true;
                    gameStageInfos[i].mCollectChips = true;
                    gameStageInfos[i].mHaveShowdownAction = haveShowdownAction;
                }
            }
        }


        /// <summary>
        /// 获取赌桌的HaveShowdownAction
        /// </summary>
        /// <param name="handid"></param>
        /// <returns></returns>
        public static HaveShowdownAction GetHaveShowdownAction(string handid)
        {
            // Registers the current hand, then returns the River showdown action of the hand named
            // by handid. The River presence test runs on the current hand's stages, while the
            // value is read from handid's stages.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(handid))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River) != null)
                {
                    return mHandidDic[handid].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River).mHaveShowdownAction;
                }
            }
            return HaveShowdownAction.None;
        }



        /// <summary>
        /// 获取赌桌 - 赌桌游戏完结状态
        /// </summary>
        /// <param name="handid"></param>
        /// <returns></returns>
        public static bool GetHandIdGameOver(string handid)
        {
            // Mirrors the string overload of GetHaveShowdownAction, but reads the River record's
            // mGameOver and returns false when handid is unknown.
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(handid))
            {
                if (mHandidDic[GameControl.instance.HandId].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River) != null)
                {
                    return mHandidDic[handid].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River).mGameOver;
                }
            }
            return false;
        }

        /// <summary>
        /// 提现赌桌的时候 -- 套路赌桌已经完结
        /// </summary>
        /// <param name="handid"></param>
        public static void UpdateHandIdGameOver(string handid)
        {
            // The handid argument is only logged. Every stage of GameControl's current hand is
            // marked over, so GetHandIdGameOver and DecideStartGame's River check then see that
            // hand as finished.
            Debugger.Log(" 129  __  " + handid);
            SetGamblingPartyID(GameControl.instance.HandId);
            if (mHandidDic.ContainsKey(GameControl.instance.HandId))
            {
                List<GameStageInfo> gameStageInfos = mHandidDic[GameControl.instance.HandId];
                for (int i = 0; i < gameStageInfos.Count; i++)
                {
                    gameStageInfos[i].mGameOver = true;
                }
            }
        }


        /// <summary>
        /// 赌桌已经完成 需要将其他赌桌完成
        /// 相反 已经完成 结束剩余没有完成的牌局
        /// </summary>
        /// <param name="handid"></param>
        public static void AllLestGameOver(string handid)
        {
            // When handid is known, every other unfinished hand is closed and handid itself is
            // left alone; when handid is unknown, every unfinished hand is closed. A hand counts
            // as unfinished only if it has a River record with mGameOver false, and all its stages
            // are then marked over. Hands with no River record are skipped.
            Debugger.Log(" *****************************************143");

            if (mHandidDic.ContainsKey(handid))
            {
                // Always true inside this branch, since the dictionary holds at least handid.
                if (mHandidDic.Count > 0)
                {
                    List<string> mAllHandidList = new List<string>(mHandidDic.Keys);
                    for (int i = 0; i < mAllHandidList.Count; i++)
                    {
                        if (mAllHandidList[i] != handid)
                        {
                            GameStageInfo info = mHandidDic[mAllHandidList[i]].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River);
                            if (info != null && info.mGameOver == false)
                            {
                                for (int j = 0; j < mHandidDic[mAllHandidList[i]].Count; j++)
                                {
                                    mHandidDic[mAllHandidList[i]][j].mGameOver = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                List<string> mAllHandidList = new List<string>(mHandidDic.Keys);
                for (int i = 0; i < mAllHandidList.Count; i++)
                {
                    GameStageInfo info = mHandidDic[mAllHandidList[i]].Find(s => s.mAtPresentBotAction == AtPresentBotAction.River);
                    if (info != null && info.mGameOver == false)
                    {
                        for (int j = 0; j < mHandidDic[mAllHandidList[i]].Count; j++)
                        {
                            mHandidDic[mAllHandidList[i]][j].mGameOver = true;
                        }
                    }
                }
            }

            // After the flags change, the showdown panel is hidden if an instance of it exists.
            if (HaveShowdownPanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
            }
        }


        /// <summary>
        /// 初始化公共卡库
        /// </summary>
        /// <param name="_handid"></param>
        public static void InitPublicCardInfoDic(string _handid)
        {
            // Creates an empty list for a new hand; calling again for a known hand keeps the cards
            // already stored.
            if (!mPublicCardInfoDic.ContainsKey(_handid))
            {
                Debugger.Log(_handid);
                mPublicCardInfoDic.Add(_handid, new List<Card>());
            }
        }


        /// <summary>
        /// 获取公共卡牌的列表
        /// </summary>
        /// <param name="_handid"></param>
        /// <returns></returns>
        public static List<Card> GetPublicCardInfoList(string _handid)
        {
            // Returns the stored list itself, so anything a caller adds or removes changes the
            // stored cards; returns null when the hand has no entry.
            if (mPublicCardInfoDic.ContainsKey(_handid))
            {
                return mPublicCardInfoDic[_handid];
            }

            return null;
        }
        /// <summary>
        /// 获取公共卡牌的信息
        /// </summary>
        /// <param name="_handid"></param>
        public static Card GetPublicCardInfo(string _handid, int _index)
        {
            if (mPublicCardInfoDic.ContainsKey(_handid))
            {
                // Matches on CardIndex and returns the first card added with that index, or null
                // when the hand or the index is absent.
                return mPublicCardInfoDic[_handid].Find(s => s.CardIndex == _index);
            }

            return null;
        }



        /// <summary>
        /// 更新公共卡牌
        /// </summary>
        /// <param name="_handid"></param>
        public static void UpdatePublicCardInfo(string _handid, Card _card)
        {
            // Appends without looking for a card at the same index, and does nothing for a hand
            // that InitPublicCardInfoDic has not set up.
            if (mPublicCardInfoDic.ContainsKey(_handid))
            {
                mPublicCardInfoDic[_handid].Add(_card);
            }
        }

        /// <summary>
        /// 同步赌桌的公共牌牌信息
        /// </summary>
        /// <param name="_handid"></param>
        /// <param name="_PublicCard"></param>
        public static void PublicCardInfoDecide(string _handid, Google.Protobuf.Collections.RepeatedField<Card> _PublicCard)
        {
            //记录打开过的公共牌 
            for (int i = 0; i < _PublicCard.Count; i++)
            {
                // For each incoming card: an unknown hand gets a new list starting with that card,
                // and an index not yet stored is appended. A stored card that differs in number,
                // type or display state is removed and the incoming one appended. Identical cards
                // are left as they are. Example: stored index 2 with DisplayCompleted false and
                // incoming index 2 with true means the old card is removed and the new one goes to
                // the end of the list.
                if (mPublicCardInfoDic.ContainsKey(_handid))
                {

                    if (mPublicCardInfoDic[_handid].Find(s => s.CardIndex == _PublicCard[i].CardIndex) == null)
                    {
                        mPublicCardInfoDic[_handid].Add(_PublicCard[i]);
                    }
                    else
                    {
                        if (!DecideCardInfo(mPublicCardInfoDic[_handid].Find(s => s.CardIndex == _PublicCard[i].CardIndex), _PublicCard[i]))
                        {
                            Card card = mPublicCardInfoDic[_handid].Find(s => s.CardIndex == _PublicCard[i].CardIndex);
                            if (card == null)
                            {
                                mPublicCardInfoDic[_handid].Add(_PublicCard[i]);
                            }
                            else
                            {
                                mPublicCardInfoDic[_handid].Remove(card);
                                mPublicCardInfoDic[_handid].Add(_PublicCard[i]);
                            }
                        }
                    }
                }
                else
                {
                    mPublicCardInfoDic.Add(_handid, new List<Card> { _PublicCard[i] });
                }
            }
        }


        #region 玩家的卡牌处理

        /// <summary>
        /// 初始化玩家的卡牌库
        /// </summary>
        public static void InitPlayerCardInfoDic()
        {
            // Empties all players' cards while keeping the same dictionary object.
            if (mPlayerCardInfoDic.Count > 0)
            {
                mPlayerCardInfoDic.Clear();
            }
        }

        /// <summary>
        /// 存储/更新玩家的卡牌信息
        /// </summary>
        /// <param name="_card"></param>
        public static void SetPlayerCardInfo(string _userId, Card _card)
        {

            Debugger.Log(_userId);
            Debugger.Log(_card);
            // A null card is logged above but never stored.
            if (_card == null)
            {
                return;
            }

            if (mPlayerCardInfoDic.ContainsKey(_userId))
            {
                // A new index is appended. An existing index is overwritten in place, so the card
                // keeps its list position, and every entry with that index is replaced.
                if (mPlayerCardInfoDic[_userId].Find(s => s.CardIndex == _card.CardIndex) == null)
                {
                    mPlayerCardInfoDic[_userId].Add(_card);
                }
                else
                {
                    for (int i = 0; i < mPlayerCardInfoDic[_userId].Count; i++)
                    {
                        if (mPlayerCardInfoDic[_userId][i].CardIndex == _card.CardIndex)
                        {
                            mPlayerCardInfoDic[_userId][i] = _card;
                        }
                    }
                }
            }
            else
            {
                mPlayerCardInfoDic.Add(_userId, new List<Card>() { _card });
            }
        }

        /// <summary>
        /// 获取玩家的卡牌信息
        /// </summary>
        /// <returns></returns>
        public static Card GetPlayerLayerCard(string _userId, int _index)
        {
            // Returns null both for an unknown user and for an index that user does not hold.
            if (!mPlayerCardInfoDic.ContainsKey(_userId))
            {
                return null;
            }

            if (mPlayerCardInfoDic[_userId].Find(s => s.CardIndex == _index) == null)
            {
                return null;
            }

            return mPlayerCardInfoDic[_userId].Find(s => s.CardIndex == _index);
        }



        /// <summary>
        /// 断线重连的时候 重新同步玩家之前的卡牌
        /// </summary>
        /// <param name="card"></param>
        public static void UpdateAppPlayerCardfInfo(string playerId, Card card)
        {
            // Unlike SetPlayerCardInfo, a card already stored at this index is kept rather than
            // overwritten, so reconnect data only fills in missing indices.
            if (mPlayerCardInfoDic.ContainsKey(playerId))
            {
                if (mPlayerCardInfoDic[playerId].Find(s => s.CardIndex == card.CardIndex) != null)
                {
                }
                else
                {
                    mPlayerCardInfoDic[playerId].Add(card);
                }
            }
            else
            {
                mPlayerCardInfoDic.Add(playerId, new List<Card>());
                mPlayerCardInfoDic[playerId].Add(card);
            }
        }


        #endregion

        /// <summary>
        /// 玩家的卡牌信息和普通卡牌信息比较
        /// true 相当
        /// false 不同
        /// </summary>
        /// <param name="_playerCard"></param>
        /// <param name="_dataCard"></param>
        /// <returns></returns>
        public static bool DecideCardInfo(Card _playerCard, Card _dataCard)
        {
            // Returns true only when both cards are non-null and index, number, type and
            // DisplayCompleted all match. Any null gives false, which PublicCardInfoDecide treats
            // as a difference and answers by storing the incoming card.
            if (_playerCard != null && _dataCard != null)
            {
                if (_playerCard.CardIndex == _dataCard.CardIndex
                && _playerCard.CardNumber == _dataCard.CardNumber
                && _playerCard.Type == _dataCard.Type
                && _playerCard.DisplayCompleted == _dataCard.DisplayCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将公共牌从背后面卡牌替换成普通卡牌
        /// </summary>
        /// <param name="_atPresentBotAction"></param>
        public static void UpdateLightPublicCard(AtPresentBotAction _atPresentBotAction)
        {
            // Does nothing until the croupier has finished dealing.
            if (TexasDesk.instance.CroupierControl.DealPlayerCard != DealPlayerCard.GameDealOver)
            {
                return;
            }
            // Each stage reveals its own slots by PublicCardIndex: Flop takes indices below 4,
            // Turn exactly 4 and River above 4. A slot is filled only when DecidePublicCardDic
            // returns false for it, it has no card prefab yet, and a card is stored for that index
            // in the current hand.
            switch (_atPresentBotAction)
            {
                case AtPresentBotAction.Flop:
                    for (int i = 0; i < TexasDesk.instance.PublicCardPosList.Count; i++)
                    {
                        if (TexasDesk.instance.PublicCardPosList[i].PublicCardIndex < 4 && !TexasDesk.instance.CroupierControl.DecidePublicCardDic(TexasDesk.instance.PublicCardPosList[i].PublicCardIndex))
                        {
                            if (TexasDesk.instance.PublicCardPosList[i].CardPrefab == null && GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex) != null)
                            {
                                // ReplacePublicCard is started without being awaited, so this
                                // method returns before the pooled card is placed, and the
                                // placements for several slots can overlap.
                                ReplacePublicCard(GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex));
                            }
                        }
                    }
                    break;
                case AtPresentBotAction.Turn:
                    for (int i = 0; i < TexasDesk.instance.PublicCardPosList.Count; i++)
                    {
                        if (TexasDesk.instance.PublicCardPosList[i].PublicCardIndex == 4 && !TexasDesk.instance.CroupierControl.DecidePublicCardDic(TexasDesk.instance.PublicCardPosList[i].PublicCardIndex))
                        {
                            if (TexasDesk.instance.PublicCardPosList[i].CardPrefab == null && GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex) != null)
                            {
                                ReplacePublicCard(GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex));
                            }
                        }
                    }
                    break;
                case AtPresentBotAction.River:
                    for (int i = 0; i < TexasDesk.instance.PublicCardPosList.Count; i++)
                    {
                        if (TexasDesk.instance.PublicCardPosList[i].PublicCardIndex > 4 && !TexasDesk.instance.CroupierControl.DecidePublicCardDic(TexasDesk.instance.PublicCardPosList[i].PublicCardIndex))
                        {
                            if (TexasDesk.instance.PublicCardPosList[i].CardPrefab == null && GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex) != null)
                            {
                                ReplacePublicCard(GetPublicCardInfo(GameControl.instance.HandId, TexasDesk.instance.PublicCardPosList[i].PublicCardIndex));
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 替换公共卡牌
        /// </summary>
        /// <param name="_card"></param>
        /// <returns></returns>
        static async Task ReplacePublicCard(Card _card)
        {
            // Takes a card object from the pool, places it as a face-up public card under the
            // table slot for its index, then lets the base panel update its view of that card.
            GameObject obj = await PlayingCardsPool.instance.TakeOutCard(_card);
            obj.GetComponent<CardPrefab>().PublicCard(_card, true, TexasDesk.instance.GetPublicCardPos(_card.CardIndex).gameObject.transform);

            GameBasePanel.instance.UILightPublicCard(_card);
        }

        /// <summary>
        /// Counts the user IDs in the player card dictionary, meaning the players who have stored
        /// cards.
        /// </summary>
        public static int PublicCount { get { return mPlayerCardInfoDic.Count; } }
        /// <summary>
        /// Builds a new list of hand IDs on every access, so each GetGamblingPartyID call allocates
        /// one.
        /// </summary>
        private static List<string> HandIdList { get { return new List<string>(mHandidDic.Keys); } }
    }
}
