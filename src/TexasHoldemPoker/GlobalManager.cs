/*
 * Keeps a single scene-persistent object that applies each server game-state snapshot (a
 * GlobalControl) to the poker table. HandleGameStateUpdate is the entry point. It resets the
 * no-bot counter on some flags and stops early when this hand's settlement is already received,
 * the game has not started, or the desk reports game over. Otherwise it rebuilds the userId caches
 * and runs a fixed sequence: name list, bot action, pot chips, bottom info, public cards, chip
 * collection, per-player info with pending missing cards, and finally the showdown request.
 * ClearAllData resets every list, dictionary, cache and the version counter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker {
    /// <summary>
    /// 全局管理器 - 负责游戏状态更新和管理
    /// </summary>
    public class GlobalManager : MonoBehaviour {
        /// <summary>
        /// Assigned in Awake, where the first live instance wins and any later duplicate destroys
        /// itself.
        /// </summary>
        public static GlobalManager Instance { get; private set; }
        
        /// <summary>
        /// If mTexasDesk and mGameBasePanel are left unassigned in the inspector,
        /// HandleGameStateUpdate fills them from their singletons; most methods below use
        /// TexasDesk.instance directly instead.
        /// </summary>
        [SerializeField]
        private TexasDesk mTexasDesk;
        [SerializeField]
        private GameControl mGameControl;
        [SerializeField]
        private GameBasePanel mGameBasePanel;

        // 缺失牌管理
        private Dictionary<string, List<Layout>> mPlayerDeficiencyDic = new Dictionary<string, List<Layout>>();
        /// <summary>
        /// Pending cards waiting for server data. The dictionary above is keyed by user id, and its
        /// Layout values are cast to int and matched against a card's CardIndex. This one is keyed
        /// by public-card position, and each key is passed to JudgePublicCard. Both are drained and
        /// cleared once a snapshot supplies the cards.
        /// </summary>
        private Dictionary<int, CardPrefab> mPublicCardDeficiencyDic = new Dictionary<int, CardPrefab>();

        // 玩家管理
        private List<string> mPlayerInfoNameList = new List<string>();
        private List<string> mplayerInfoAllKeyList = new List<string>();
        /// <summary>
        /// Counts consecutive dealt, pre-showdown updates whose snapshot contains no bot player;
        /// reaching 6 advances the croupier with NextStep.
        /// </summary>
        private int mNoIsBotCount = 0;
        private int _serverStateVersion = 0; // 服务器状态版本号

        // ✅ 性能优化：缓存查找结果，避免频繁遍历
        private Dictionary<string, Chair> mChairCache = new Dictionary<string, Chair>();
        /// <summary>
        /// Both caches are keyed by UserId and rebuilt on every handled update; if two chairs
        /// report the same UserId, the later chair in ChairList overwrites the earlier one.
        /// </summary>
        private Dictionary<string, PlayerControl> mPlayerControlCache = new Dictionary<string, PlayerControl>();

        int initNoIsBotCount()
        {
            return mNoIsBotCount = 0;
        }
        
        /// <summary>
        /// These return the live dictionaries rather than copies, so entries added through them are
        /// the ones this class later resolves and clears.
        /// </summary>
        public Dictionary<string, List<Layout>> PlayerDeficiencyDic => mPlayerDeficiencyDic;
        public Dictionary<int, CardPrefab> PublicCardDeficiencyDic => mPublicCardDeficiencyDic;

        /// <summary>
        /// Because the object survives scene loads, its lists and dictionaries persist until
        /// ClearAllData runs.
        /// </summary>
        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Debugger.LogWarning("GlobalManager 实例已存在，销毁重复实例");
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject); // 跨场景保持
        }

        /// <summary>
        /// Start only clears state, so the first snapshot is processed against empty lists and
        /// caches.
        /// </summary>
        private void Start()
        {
            InitializeData();
        }

        #region 初始化
        
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitializeData()
        {
            ClearAllData();
        }

        /// <summary>
        /// 清空所有数据 - 在离开房间时调用
        /// </summary>
        public void ClearAllData()
        {
            // 清空缺失牌字典
            mPlayerDeficiencyDic.Clear();
            mPublicCardDeficiencyDic.Clear();
            
            // 清空玩家列表
            mPlayerInfoNameList.Clear();
            mplayerInfoAllKeyList.Clear();
            
            // 重置服务器状态版本号
            _serverStateVersion = 0;
            
            // ✅ 清空缓存
            mChairCache.Clear();
            mPlayerControlCache.Clear();
        }
        
        /// <summary>
        /// ✅ 重建缓存 - 在玩家列表更新后调用
        /// </summary>
        public void RebuildCaches()
        {
            // Clearing before refilling keeps players who have left the table out of the caches.
            mChairCache.Clear();
            mPlayerControlCache.Clear();
            
            if (mTexasDesk?.ChairList != null)
            {
                foreach (Chair chair in mTexasDesk.ChairList)
                {
                    // Empty chairs are skipped, and a user gets a PlayerControl entry only when
                    // the chair currently has one.
                    if (chair?.PlayerCardPool?.PlayerInfo != null)
                    {
                        string userId = chair.PlayerCardPool.PlayerInfo.UserId;
                        mChairCache[userId] = chair;
                        
                        if (chair.PlayerCardPool.PlayerControl != null)
                        {
                            mPlayerControlCache[userId] = chair.PlayerCardPool.PlayerControl;
                        }
                    }
                }
            }
        }

        #endregion
        #region 游戏状态更新 - 从 MessageNotification 移过来

        /// <summary>
        /// 处理游戏状态更新 - 从 MessageNotification.ComprehensivelyJudgePlayerInfo 移过来
        /// </summary>
        public async Task HandleGameStateUpdate(GlobalControl globalControl)
        {
            // ⚡ 性能优化：只在引用为null时才调用instance，避免重复调用
            if (mTexasDesk == null)
            {
                // Fallback for unassigned serialized references, done once per null reference.
                mTexasDesk = TexasDesk.instance;
            }
            if (mGameBasePanel == null)
            {
                mGameBasePanel = GameBasePanel.instance;
            }

            // These counter resets run before the early returns below, so they apply even when the
            // rest of the snapshot is ignored.
            if (!GameInfoConfig.GetBool(globalControl.IsRoleAssignment))
            {
                mNoIsBotCount = 0;
            }
            
            if (GameInfoConfig.GetBool(globalControl.IsHaveShowdown))
            {
                mNoIsBotCount = 0;
            }
            
            // Once this hand's settlement has been received, later snapshots for it are ignored
            // entirely.
            if (TexasDeskInfoManager.GetGamblingPartyID(globalControl.HandId) == HaveShowdownAction.Receive)
            {
                return;
            }

            if (!GameInfoConfig.GetBool(globalControl.IsStartGame))
            {
                return;
            }

            if (mTexasDesk?.GameOverAction == GameOverAction.Yes)
            {
                return;
            }

            // ✅ 在处理玩家信息前重建缓存
            RebuildCaches();

            // 1. 更新玩家信息名称 - 从 MessageNotification.UpdatePlayerInfoName 移过来
            await UpdatePlayerInfoName(globalControl.PlayerInfoHashMap);

            // The same collect-chips flag also gates the bottom update and public-card processing
            // below, so during chip collection only pot chips, collection, player info and
            // showdown steps run.
            if (!GameInfoConfig.GetBool(globalControl.IsCollectChips))
            {
                UpdateAtPresentBotAction(GameObjectConfig.GetAtPresentBotAction(globalControl.AtPresentBotAction));
            }

            // 3. 更新当局筹码数量
            await UpdateCurrentChipNumber(globalControl);

            // 4. 更新底池相关信息
            if (!GameInfoConfig.GetBool(globalControl.IsCollectChips))
            {
                // The snapshot's player values are compared against the desk's current game-player
                // list.
                UpdatePlayerBottom(new List<PlayerInfo>(globalControl.PlayerInfoHashMap.Values), TexasDesk.instance.GamePlayerInfoList);
            }

            // 5. 处理公共牌
            await ProcessPublicCard(globalControl);

            // 6. 收集筹码检查 - 从 MessageNotification.AnalyzeWhetherCollectChips 移过来
            CheckCollectChips(GameInfoConfig.GetBool(globalControl.IsCollectChips));

            // 7. 更新玩家基本信息
            await UpdatePlayerInfo(
                GameInfoConfig.GetBool(globalControl.IsHaveShowdown),
                GameInfoConfig.GetBool(globalControl.IsCollectChips),
                globalControl.PlayerInfoHashMap);

            // 8. 获胜用户处理 - 从 MessageNotification.WinUser 移过来
            ProcessWinUser(GameInfoConfig.GetBool(globalControl.IsHaveShowdown), globalControl);
        }

        /// <summary>
        /// 基础更新玩家信息
        /// </summary>
        public void UpdatePlayerInfo()
        {
            // The dealer position is decided first, then every chair positions itself.
            TexasDesk.instance.DecideCroupierPos();
            
            for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
            {
                TexasDesk.instance.ChairList[i].DecidePos();
            }
        }

        #endregion

        #region 玩家信息更新 - 从 MessageNotification 移过来

        /// <summary>
        /// 更新玩家信息名称 - 从 MessageNotification.UpdatePlayerInfoName 移过来
        /// </summary>
        private async Task UpdatePlayerInfoName(Google.Protobuf.Collections.MapField<string, PlayerInfo> _playerInfoDic)
        {
            // While the table animation plays, the whole method is skipped and the name list keeps
            // its previous contents.
            if (!TexasDesk.instance.IsGamePlayAnimator())
            {
                // 清理并重建玩家信息名称列表
                if (mPlayerInfoNameList.Count > 0)
                {
                    mPlayerInfoNameList.Clear();
                }

                // The keys are copied into the name list before the empty check, so an empty map
                // leaves the list empty and skips departure handling.
                List<string> _list = new List<string>(_playerInfoDic.Keys);
                for (int i = 0; i < _list.Count; i++)
                {
                    mPlayerInfoNameList.Add(_list[i]);
                }

                if (_playerInfoDic.Count <= 0)
                {
                    return;
                }

                mplayerInfoAllKeyList = GameManager.PlayerInfoAllKey;

                // Each known key missing from the snapshot counts as a departed user. Example:
                // known keys {A, B, C} and snapshot {A, C} make B the only one processed.
                for (int i = 0; i < mplayerInfoAllKeyList.Count; i++)
                {
                    if (!_playerInfoDic.ContainsKey(mplayerInfoAllKeyList[i]))
                    {
                        // If a departed user is not among the desk's game players, the method
                        // returns here, and keys after it in the list are not examined in this
                        // update.
                        if (TexasDesk.instance.GamePlayerInfoList.Find(s => s.UserId == mplayerInfoAllKeyList[i]) == null)
                        {
                            return;
                        }

                        // The departed user is removed from the game-player and room-player
                        // dictionaries before any exit handling.
                        GameManager.GamePlayerDis.Remove(mplayerInfoAllKeyList[i]);

                        if (GameInfoConfig.RoomPlayerInfoDic.ContainsKey(mplayerInfoAllKeyList[i]))
                        {
                            GameInfoConfig.RoomPlayerInfoDic.Remove(mplayerInfoAllKeyList[i]);
                        }

                        // 处理玩家退出逻辑
                        if (TexasDesk.instance.GetUserChair(mplayerInfoAllKeyList[i]).PlayerCardPool.PlayerInfo == null)
                        {
                            // A chair without PlayerInfo means the user is gone from the seat: the
                            // local player leaves the room, and other players play their exit
                            // action.
                            if (mplayerInfoAllKeyList[i] == GameInfoManager.PlayerId)
                            {
                                GameManager.ExitRoom();
                            }
                            else
                            {
                                await GameControl.instance.GetPlayerControl(mplayerInfoAllKeyList[i]).ExitRoomAction();
                            }
                        }
                        else
                        {
                            PlayerControl _playerControl = GameControl.instance.GetPlayerControl(mplayerInfoAllKeyList[i]);
                            // A seated departed player is removed from the chair only when flagged
                            // to exit immediately and already folded; otherwise the seat stays
                            // until a later update.
                            if (_playerControl.ExitImmediately && _playerControl.PlayerAction == PlayerAction.Fold)
                            {
                                await TexasDesk.instance.LeaveTexasDeskChair(TexasDesk.instance.GetUserChair(mplayerInfoAllKeyList[i]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理 HandId - 从 MessageNotification.DisposeHandId 移过来
        /// </summary>
        public void DisposeHandId(string _handid)
        {
            // Repeated snapshots carrying the same hand id leave GameControl untouched.
            if (GameControl.instance.HandId == _handid)
            {
                return;
            }
            
            Debugger.Log("handid 清空 4");
            GameControl.instance.HandId = _handid;
        }

        /// <summary>
        /// 更新当前机器人动作
        /// </summary>
        private static void UpdateAtPresentBotAction(AtPresentBotAction _atPresentBotAction)
        {
            // Written only on change, so an unchanged value is not reassigned.
            if (TexasDesk.instance.AtPresentBotAction != _atPresentBotAction)
            {
                TexasDesk.instance.AtPresentBotAction = _atPresentBotAction;
            }
        }

        /// <summary>
        /// 更新当局筹码数量
        /// </summary>
        private async Task UpdateCurrentChipNumber(GlobalControl _globalControl)
        {
            // 更新底池筹码显示
            if (GameBasePanel.instance.PotNumber != _globalControl.CurrentChipNumber)
            {
                // The pot label is written only when the server total differs.
                GameBasePanel.instance.PotNumber = _globalControl.CurrentChipNumber;
            }

            // 处理本局筹码 - 第一次进入游戏且发牌完毕时，玩家未加入游戏
            if (!TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoManager.PlayerId) &&
                _globalControl.ChipCount > 0 &&
                TexasDesk.instance.CroupierControl.RoundBetChipListCount == 0)
            {
                // For a spectator joining mid-hand, with chips already in the pot and none shown
                // yet, the pot chips are built once; a non-zero RoundBetChipListCount blocks
                // loading them again.
                await TexasDesk.instance.CroupierControl.LoadPotChips(_globalControl.ChipCount);
            }
        }

        /// <summary>
        /// 更新玩家底池
        /// </summary>
        public void UpdatePlayerBottom(List<PlayerInfo> playerInfoList, List<PlayerInfo> gamePlayerinfoList)
        {
            // Counting and bot handling apply only after dealing finished and before showdown;
            // both exits reset the counter.
            if (TexasDesk.instance.CroupierControl.DealPlayerCard != DealPlayerCard.GameDealOver)
            {
                mNoIsBotCount = 0;
                return;
            }

            if (TexasDesk.instance.GameHaveShowdown == GameHaveShowdown.HaveShowdown)
            {
                mNoIsBotCount = 0;
                return;
            }

            // With no bot in the snapshot, the counter grows by one per update. Example: at 5 it
            // becomes 6, NextStep runs and the counter returns to 0.
            if (playerInfoList.Find(s => GameInfoConfig.GetBool(s.IsBot)) == null)
            {
                mNoIsBotCount++;

                if (mNoIsBotCount >= 6)
                {
                    TexasDesk.instance.CroupierControl.NextStep();
                    mNoIsBotCount = 0;
                    return;
                }
            }
            else
            {
                // Each desk player with a chair receives its matching snapshot entry; Find yields
                // null when the user is absent from the snapshot.
                for (int i = 0; i < gamePlayerinfoList.Count; i++)
                {
                    if (TexasDesk.instance.GetUserChair(gamePlayerinfoList[i].UserId) != null)
                    {
                        TexasDesk.instance.GetUserChair(gamePlayerinfoList[i].UserId).IsNoCurrentPlayerBotAction(
                            playerInfoList.Find(s => s.UserId == gamePlayerinfoList[i].UserId));
                    }
                }
            }
        }

        /// <summary>
        /// 处理公共牌
        /// </summary>
        private async Task ProcessPublicCard(GlobalControl globalControl)
        {
            // No public-card work is done while chips are being collected.
            if (GameInfoConfig.GetBool(globalControl.IsCollectChips))
            {
                return;
            }

            // A viewer who is not in the game list has public cards shown through the separate
            // not-joined path, and pending positions are left alone.
            if (TexasDesk.instance.GamePlayerInfoList.Find(s => s.UserId == GameInfoManager.PlayerId) == null)
            {
                // 玩家未参与游戏时的特殊处理
                await TexasDesk.instance.ProcessingPublicCardDisplayPlayerNotJoinedGame(globalControl.PublicCard);
            }
            else if (mPublicCardDeficiencyDic.Count > 0)
            {
                // Pending public cards are resolved only when the snapshot carries cards and
                // showdown has not begun; otherwise they stay pending.
                if (globalControl.PublicCard == null)
                {
                    return;
                }

                if (GameInfoConfig.GetBool(globalControl.IsHaveShowdown))
                {
                    return;
                }

                for (int i = 0; i < globalControl.PublicCard.Count; i++)
                {
                    // Every card is recorded under the current hand id before the set is decided,
                    // and only then is each pending position re-judged.
                    TexasDeskInfoManager.UpdatePublicCardInfo(GameControl.instance.HandId, globalControl.PublicCard[i]);
                }

                TexasDeskInfoManager.PublicCardInfoDecide(GameControl.instance.HandId, globalControl.PublicCard);
                // Keys are copied to a list before the awaited calls, and the dictionary is
                // cleared afterwards, so each pending position is judged once.
                List<int> list = new List<int>(mPublicCardDeficiencyDic.Keys);
                
                for (int i = 0; i < list.Count; i++)
                {
                    await TexasDesk.instance.JudgePublicCard(list[i]);
                }
                
                mPublicCardDeficiencyDic.Clear();
            }
        }

        /// <summary>
        /// 检查是否收集筹码 - 从 MessageNotification.AnalyzeWhetherCollectChips 移过来
        /// </summary>
        private void CheckCollectChips(bool _bool)
        {
            // Collection runs only when the snapshot's flag is set, using the desk's current bot
            // action.
            if (!_bool)
            {
                return;
            }

            TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction);
        }

        /// <summary>
        /// 更新玩家基本信息 - 从 MessageNotification.UpdatePlayerInfo 移过来
        /// </summary>
        private async Task UpdatePlayerInfo(bool _isHaveShowdown, bool _isCollectChips, Google.Protobuf.Collections.MapField<string, PlayerInfo> _playerinfoDic)
        {
            if (!_isHaveShowdown)
            {
                // Chairs are updated only when their stored PlayerInfo object differs from the
                // snapshot's entry, and GameManager.PlayerInfo is set to that entry first.
                for (int i = 0; i < mPlayerInfoNameList.Count; i++)
                {
                    // Names missing from this map are skipped, since indexing the map with them
                    // would throw KeyNotFoundException.
                    if (!_playerinfoDic.ContainsKey(mPlayerInfoNameList[i]))
                    {
                        continue;
                    }
                    if (TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId) != null)
                    {
                        if (TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId).PlayerCardPool.PlayerInfo != _playerinfoDic[mPlayerInfoNameList[i]])
                        {
                            GameManager.PlayerInfo = _playerinfoDic[mPlayerInfoNameList[i]];
                            TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId).PlayerCardPool.UpdatePlayerInfo(_playerinfoDic[mPlayerInfoNameList[i]]);
                        }
                    }
                }
            }

            // 处理缺失牌
            if (mPlayerDeficiencyDic.Count > 0)
            {
                // During showdown, pending player cards are neither resolved nor cleared.
                if (_isHaveShowdown)
                {
                    return;
                }

                Debugger.Log("缺失牌" + mPlayerDeficiencyDic.Count);
                List<string> _list = new List<string>(mPlayerDeficiencyDic.Keys);

                for (int i = 0; i < _list.Count; i++)
                {
                    for (int x = 0; x < mPlayerDeficiencyDic[_list[i]].Count; x++)
                    {
                        for (int y = 0; y < _playerinfoDic[_list[i]].Card.Count; y++)
                        {
                            // A pending Layout is matched by its integer value. Example: a pending
                            // Layout equal to 1 matches the card whose CardIndex is 1, which is
                            // recorded and then revealed on that chair.
                            if (_playerinfoDic[_list[i]].Card[y].CardIndex == (int)mPlayerDeficiencyDic[_list[i]][x])
                            {
                                TexasDeskInfoManager.UpdateAppPlayerCardfInfo(_list[i], _playerinfoDic[_list[i]].Card[y]);
                                await TexasDesk.instance.GetUserChair(_list[i]).PlayerCardPool.DecideCard(mPlayerDeficiencyDic[_list[i]][x]);
                            }
                        }
                    }
                }

                // Cleared only after every pending user has been processed.
                mPlayerDeficiencyDic.Clear();

                // Bottom pour info is refreshed only in updates that had pending cards, and not
                // during chip collection.
                if (_isCollectChips)
                {
                    return;
                }

                // 更新 bottom_pour_resp 信息
                for (int i = 0; i < mPlayerInfoNameList.Count; i++)
                {
                    if (!_playerinfoDic.ContainsKey(mPlayerInfoNameList[i]))
                    {
                        continue;
                    }
                    if (TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId) != null)
                    {
                        // The stored info is replaced only when DecideBottomPourRespList returns
                        // false for the new value.
                        if (!TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId).PlayerCardPool.DecideBottomPourRespList(_playerinfoDic[mPlayerInfoNameList[i]].BottomPourResp))
                        {
                            TexasDesk.instance.GetUserChair(_playerinfoDic[mPlayerInfoNameList[i]].UserId).PlayerCardPool.UpdateButtonPourRespInfo(_playerinfoDic[mPlayerInfoNameList[i]].BottomPourResp);
                        }
                    }
                }
            }
        }

        #endregion

        #region 获胜用户处理 - 从 MessageNotification 移过来

        /// <summary>
        /// 处理获胜用户 - 从 MessageNotification.WinUser 移过来
        /// </summary>
        private void ProcessWinUser(bool _haveshowdown, GlobalControl _globalControl)
        {
            // The settlement request is sent only outside animation and only for a showdown
            // snapshot.
            if (TexasDesk.instance.IsGamePlayAnimator())
            {
                return;
            }

            if (!_haveshowdown)
            {
                return;
            }
            
            // When the river showdown action is still None, it is marked Request, the desk enters
            // showdown, the local player's next stop becomes settling and the current player is
            // cleared, all before the request is sent.
            if (TexasDeskInfoManager.GetHaveShowdownAction(AtPresentBotAction.River) == HaveShowdownAction.None)
            {
                TexasDeskInfoManager.HaveShowdownGetGamblingPartyID(HaveShowdownAction.Request);
                Debugger.Log("123 结算对局id __ : " + GameControl.instance.HandId);
                Debugger.Log("123 开始请求结算结算");
                TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.HaveShowdown;
                TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, NextStopAction.Settleing);
                TexasDesk.instance.ClearCurrentPlayerID();
                
                MessageSendScript.RequestHaveShowdown();
            }
        }

        #endregion
    }
}
