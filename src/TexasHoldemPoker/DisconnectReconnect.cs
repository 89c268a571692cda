/*
 * Rebuilds the poker table from a server JoinGameResp after a reconnect. SetDisconnectReconnect
 * stores the response, stops any win display, empties the outgoing message queue, closes the
 * disconnection panel, settles hand ids that differ from the local one and resets the desk. It
 * then either shows match settlement or calls UpdateGameInfo. UpdateGameInfo restores match state,
 * hand id, last bettor, players, public cards, pot and next step, working on shared singletons
 * such as TexasDesk, GameControl, GameManager and GameBasePanel. Local players absent from the
 * response are removed; listed players are added or refreshed in their chairs.
 */
using System.Collections.Generic;
using TexasHoldemPoker;
using UnityEngine;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;


namespace TexasHoldemPoker
{
    public class DisconnectReconnect : MonoBehaviour
    {

        /// <summary>
        /// 断线重连数据
        /// </summary>
        public static JoinGameResp mJoinGameResp;
        public static DisconnectReconnect instance;
        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// Because this is async void, callers cannot await it. Steps up to the first await,
        /// ResetTexasInformationAsync, run synchronously inside the call.
        /// </summary>
        public async void SetDisconnectReconnect(JoinGameResp joinGameResp)
        {

            mJoinGameResp = joinGameResp;
            TexasDesk.instance.CroupierControl.StopWin();
            // Messages queued before the disconnect are dropped so they are not sent against the
            // restored state.
            MessageSendScript.mSendMessageQueue.Clear();
            GameUIManage.DisPanel(PanelName.DisconnectionNetwork);
            // A server hand id that differs from the local one is passed to
            // TexasDeskInfoManager.AllLestGameOver.
            if (joinGameResp.HandId != GameControl.instance.HandId)
            {
                TexasDeskInfoManager.AllLestGameOver(joinGameResp.HandId);
            }
            // Example: local hand "h1" and server hand "". Both checks fire. AllLestGameOver("")
            // runs first, then UpdateHandIdGameOver("h1"), and the local HandId becomes empty.
            if (GameControl.instance.HandId != string.Empty && joinGameResp.HandId == string.Empty)
            {
                TexasDeskInfoManager.UpdateHandIdGameOver(GameControl.instance.HandId);
                Debugger.Log("handid 清空 1");
                GameControl.instance.HandId = string.Empty;
            }

            // The UI, desk and table information are reset before either branch. The reset is
            // awaited so the restored data lands on an already cleared desk.
            GameBasePanel.instance.Initialize();
            TexasDesk.instance.ClearDesktop();
            await TexasDesk.instance.ResetTexasInformationAsync();

            // When IsMatchSettlement is set, only the settlement panel is shown with the server's
            // rankings, and no table state is restored.
            if (!GameInfoConfig.GetBool(joinGameResp.IsMatchSettlement))
            {
                await UpdateGameInfo(joinGameResp);
            }
            else
            {
                GameUIManage.ShowUIPanel(PanelName.MatchSettlement);
                MatchSettlement.instance.SetMatchSettlementResp = joinGameResp.MatchSettlementResp;
                MatchSettlement.instance.BuildPlayerRankElement();
            }
        }

        async Task UpdateGameInfo(JoinGameResp joinGameResp)
        {

            // An empty hand id means the match has not started. Any other value, including "0",
            // marks it as playing.
            if (joinGameResp.HandId == string.Empty)
            {
                TexasDesk.instance.MatchOver = MatchOver.NotStart;
            }
            else
            {
                TexasDesk.instance.MatchOver = MatchOver.Playing;
            }
            // The player is marked as normally linked again before any table state is applied.
            App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);
            GameControl.instance.HandId = joinGameResp.HandId;
            // During a showdown, the gambling party id comes from the showdown path. Otherwise it
            // is set from the response's hand id.
            if (GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown))
            {
                TexasDeskInfoManager.HaveShowdownGetGamblingPartyID(HaveShowdownAction.Receive);
            }
            else
            {
                TexasDeskInfoManager.SetGamblingPartyID(joinGameResp.HandId);
            }

            // The last bettor is cleared first, so it stays null when SetCurrentBotChipNumber
            // returns early for a None betting round.
            TexasDesk.instance.SetLastBot(null);
            SetCurrentBotChipNumber(joinGameResp, GameObjectConfig.GetAtPresentBotAction(joinGameResp.AtPresentBotAction));
            // GameCrashed is set to NormalTermination here and again at the end of the method.
            TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination; ;

            TexasDesk.instance.CroupierControl.CloseBetChipPointList();
            MessageSendScript.mSendMessageQueue.Clear();
            TexasDesk.instance.UpdatePlayerBotQueue();
            // Outside a showdown, a showdown panel that is still open is closed.
            if (!GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown)) { if (HaveShowdownPanel.instance != null) { GameUIManage.DisPanel(PanelName.HaveShowdownPanel); } }



            // Uses the desk's player list from before the reconnect, so it must run before
            // GamePlayerInfoList is cleared and refilled further down.
            ClearPlayerCardPool();
            GameManager.DecideHandId(joinGameResp.HandId);
            OperatingRecordConfig.SetOperatingRecordInfo(joinGameResp.HandIdList);
            // A hand id of "0" or empty leaves GameHaveShowdown unchanged, and any other id gives
            // Gameing. The showdown check comes last, so HaveShowdown overrides Gameing.
            if (joinGameResp.HandId != "0" && joinGameResp.HandId != string.Empty)
            {
                TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.Gameing;
            }

            if (GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown))
            {
                TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.HaveShowdown;
            }

            TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(joinGameResp.AtPresentBotAction);

            #region player new number information


            // Players in the response are added or refreshed first. PlayerLeaveGame then removes
            // players known locally but missing from the response.
            LoadNewPlayerAndNewHandidUpdateCard(new List<string>(joinGameResp.PlayerInfo.Keys), joinGameResp);
            await PlayerLeaveGame(joinGameResp, GameManager.PlayerInfoAllKey);
            // DealPlayerCard defaults to GameNotStarted and is worked out from the players only
            // when no showdown is in progress.
            TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameNotStarted;
            if (!GameInfoConfig.GetBool(joinGameResp.IsHaveShowdown))
            {
                TexasDesk.instance.CroupierControl.DealPlayerCard = GameManager.DecidePlayerCard(new List<string>(joinGameResp.PlayerInfo.Keys), joinGameResp);
            }
            Debugger.Log(TexasDesk.instance.CroupierControl.DealPlayerCard);
            #endregion



            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.PotNumber = joinGameResp.CurrentChipNumber;
            }

            // NextStep is cast directly to NextStopAction and applied to the local player.
            TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, (NextStopAction)joinGameResp.NextStep);

            #region UpdateUI

            GameInfoManager.RoomMinBlind = joinGameResp.MinBlind;
            GameInfoManager.RoomBigBlind = joinGameResp.BigBlind;
            UpdateCurrentPlayerID(joinGameResp);


            // Each public card is taken from the pool, placed at the desk slot for its CardIndex,
            // lit in the UI and recorded under the hand id. Every TakeOutCard is awaited, so the
            // cards are placed one after another.
            for (int i = 0; i < joinGameResp.PublicCard.Count; i++)
            {
                var takeOutCard = await PlayingCardsPool.instance.TakeOutCard(joinGameResp.PublicCard[i]);
                //Load publicCard
                takeOutCard.GetComponent<CardPrefab>().PublicCard(joinGameResp.PublicCard[i], true, TexasDesk.instance.GetPublicCardPos(joinGameResp.PublicCard[i].CardIndex).transform);
                //Show publicCard ui
                GameBasePanel.instance.UILightPublicCard(joinGameResp.PublicCard[i]);

                TexasDeskInfoManager.UpdatePublicCardInfo(joinGameResp.HandId, joinGameResp.PublicCard[i]);
            }
            TexasDeskInfoManager.InitPublicCardInfoDic(GameControl.instance.HandId);
            TexasDeskInfoManager.InitPlayerCardInfoDic();
            // The desk player list is rebuilt by assigning each response player to GamePlayerInfo
            // in turn.
            TexasDesk.instance.GamePlayerInfoList.Clear();
            List<string> playerIDList = new List<string>(joinGameResp.PlayerInfo.Keys);
            for (int i = 0; i < playerIDList.Count; i++)
            {
                TexasDesk.instance.GamePlayerInfo = joinGameResp.PlayerInfo[playerIDList[i]];
            }
            // Pot chips are loaded only when the display board's remaining time is zero or less.
            if (joinGameResp.RemainingTimeOnDisplayBoard <= 0)
            {
                await TexasDesk.instance.CroupierControl.LoadPotChips(joinGameResp.ChipCount);
            }
            #endregion
            Debugger.Log("下一步行动");
            GameManager.JoinGameNestStepDecide(joinGameResp, 110);

            // Checks the public cards stored for the current hand, after the loop above has
            // recorded them.
            TexasDesk.instance.DecidePublicCardDeficiency(TexasDeskInfoManager.GetPublicCardInfoList(GameControl.instance.HandId));

            TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination; ;
        }
        /// <summary>
        /// The current player is the first response entry whose IsBot flag is set, or null if none
        /// is. Each player that has a chair then gets IsNoCurrentPlayerBotAction with their own
        /// info.
        /// </summary>
        void UpdateCurrentPlayerID(JoinGameResp joinGameResp)
        {
            List<string> playerIDList = new List<string>(joinGameResp.PlayerInfo.Keys);
            TexasDesk.instance.ReconnectUpdateCurrentPlayerID(playerIDList.Find(s => GameInfoConfig.GetBool(joinGameResp.PlayerInfo[s].IsBot)));
            for (int i = 0; i < playerIDList.Count; i++)
            {
                Chair chair = TexasDesk.instance.GetUserChair(playerIDList[i]);
                if (chair != null)
                {
                    chair.IsNoCurrentPlayerBotAction(joinGameResp.PlayerInfo[playerIDList[i]]);
                }
            }
        }
        /// <summary>
        /// Clears the chair of each player from the previous desk list. Players without a chair are
        /// skipped.
        /// </summary>
        void ClearPlayerCardPool()
        {
            //clear the desktop      
            if (TexasDesk.instance.GamePlayerInfoList.Count > 0)
            {
                for (int i = 0; i < TexasDesk.instance.GamePlayerInfoList.Count; i++)
                {
                    if (TexasDesk.instance.GetUserChair(TexasDesk.instance.GamePlayerInfoList[i].UserId))
                    {
                        TexasDesk.instance.GetUserChair(TexasDesk.instance.GamePlayerInfoList[i].UserId).ClearDesktop();
                    }
                }
            }
        }

        #region PlayerNewInformation

        /// <summary>
        /// Disconnect the reconnect information, empty the departure character input information
        /// </summary>
        /// <param name="joinGameResp"></param>
        /// <param name="idList"></param>
        public async Task PlayerLeaveGame(JoinGameResp joinGameResp, List<string> idList)
        {
            // For each known id, if the stored info is not null and its user is no longer in the
            // response, that player's control is deleted (awaited) and then removed from
            // GameControl.
            for (int i = 0; i < idList.Count; i++)
            {
                PlayerInfo playerInfo = GameManager.GamePlayerDis[idList[i]];
                if (playerInfo != null && !joinGameResp.PlayerInfo.ContainsKey(playerInfo.UserId))
                {
                    PlayerControl player = GameControl.instance.GetPlayerControl(playerInfo.UserId);
                    await player.DeleteImmediately();
                    GameControl.instance.DisGamePlayer(player);
                }
            }
        }


        /// <summary>
        /// Load the new character and update the card data information
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="joinGameResp"></param>
        void LoadNewPlayerAndNewHandidUpdateCard(List<string> idList, JoinGameResp joinGameResp)
        {
            // Each response player is inserted or replaced in GamePlayerDis by id. A player with
            // no PlayerControl, or with one but no chair, is joined fresh; otherwise the existing
            // chair is refreshed in place.
            for (int i = 0; i < idList.Count; i++)
            {
                PlayerControl playerControl = GameControl.instance.GetPlayerControl(joinGameResp.PlayerInfo[idList[i]].UserId);
                if (GameManager.GamePlayerDis.ContainsKey(idList[i]))
                {
                    GameManager.GamePlayerDis[idList[i]] = joinGameResp.PlayerInfo[idList[i]];
                }
                else
                {
                    GameManager.GamePlayerDis.Add(idList[i], joinGameResp.PlayerInfo[idList[i]]);
                }
                if (playerControl == null)
                {
                    GameControl.instance.PlayerJoinGame(joinGameResp.PlayerInfo[idList[i]]);
                }
                else
                {
                    Debugger.Log("joinGameResp.PlayerInfo[idList[i]].UserId  " + joinGameResp.PlayerInfo[idList[i]].UserId);
                    Chair chair = TexasDesk.instance.GetUserChair(joinGameResp.PlayerInfo[idList[i]].UserId);
                    Debugger.Log("_chair   " + chair);
                    if (chair != null)
                    {
                        // A seated control still marked SitDownAction.No is switched to Yes before
                        // its info is set.
                        if (chair.PlayerCardPool.PlayerControl.SitDownAction == SitDownAction.No)
                        {
                            chair.PlayerCardPool.PlayerControl.SitDownAction = SitDownAction.Yes;
                        }

                        chair.PlayerCardPool.SetPlayerInfo(joinGameResp.PlayerInfo[idList[i]]);

                        // The player whose IsBot flag is set gets the desk countdown with their
                        // RestTime, and everyone else has it turned off. For the local player, the
                        // base panel countdown follows the same flag.
                        if (GameInfoConfig.GetBool(joinGameResp.PlayerInfo[idList[i]].IsBot))
                        {
                            chair.PlayerCardPool.DesktopCalculatorShows(true, joinGameResp.PlayerInfo[idList[i]].RestTime);
                            if (idList[i] == GameInfoManager.PlayerId) { GameBasePanel.instance.UICountDownAction(true, joinGameResp.PlayerInfo[idList[i]].RestTime); }
                        }
                        else
                        {
                            chair.PlayerCardPool.DesktopCalculatorShows(false, joinGameResp.PlayerInfo[idList[i]].RestTime);
                            if (idList[i] == GameInfoManager.PlayerId) { GameBasePanel.instance.UICountDownAction(false, joinGameResp.PlayerInfo[idList[i]].RestTime); }
                        }
                    }
                    else //Chair is null
                    {
                        GameControl.instance.PlayerJoinGame(joinGameResp.PlayerInfo[idList[i]]);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the last bettor from cumulative bets, using the player with the highest
        /// CumulativeBetAmount. Example pre-flop with big blind 20: a top total of 20 gives lastBot
        /// = {that player, 2, 20}. A top total of 60 goes to DecideLastBot. Other betting rounds
        /// always go to DecideLastBot, and None returns without setting anything.
        /// </summary>
        void SetCurrentBotChipNumber(JoinGameResp joinGameResp, AtPresentBotAction atPresentBotAction)
        {

            if (GameObjectConfig.GetAtPresentBotAction(joinGameResp.AtPresentBotAction) == AtPresentBotAction.None)
            {
                return;
            }

            List<string> idkeys = new List<string>(joinGameResp.PlayerInfo.Keys);

            LastBot lastBot = new LastBot();

            List<PlayerInfo> pls = new List<PlayerInfo>(joinGameResp.PlayerInfo.Values);

            // Sorts in descending order. List.Sort is unstable, so the order of tied players is
            // not guaranteed.
            pls.Sort((x, y) => y.CumulativeBetAmount.CompareTo(x.CumulativeBetAmount));


            if (GameObjectConfig.GetAtPresentBotAction(joinGameResp.AtPresentBotAction) == AtPresentBotAction.PreFlop)
            {


                if (pls[0].CumulativeBetAmount <= GameInfoManager.RoomBigBlind)
                {
                    lastBot.mPlayerID = pls[0].UserId;
                    lastBot.mBotAction = 2;
                    lastBot.mCurrentMaxBetAmount = GameInfoManager.RoomBigBlind;
                    TexasDesk.instance.SetLastBot(lastBot);
                    return;
                }

                TexasDesk.instance.SetLastBot(DecideLastBot(pls[0], lastBot, (int)atPresentBotAction));

            }
            else
            {
                TexasDesk.instance.SetLastBot(DecideLastBot(pls[0], lastBot, (int)atPresentBotAction));
            }
        }


        /// <summary>
        /// If the player has no bet entry for the current stage (the enum compared as an int), the
        /// result is action 0 with a maximum bet of 0. Otherwise the action and amount come from
        /// the last BottomPourResp entry, whatever its stage. The passed-in LastBot is filled and
        /// returned.
        /// </summary>
        static LastBot DecideLastBot(PlayerInfo playerInfo, LastBot lastBot, int atPresentBotAction)
        {
            if (playerInfo.BottomPourResp.ToList().Find(s => s.BottomPourStage == atPresentBotAction) == null)
            {
                lastBot.mPlayerID = playerInfo.UserId;
                lastBot.mBotAction = 0;
                lastBot.mCurrentMaxBetAmount = 0;
                return lastBot;
            }

            lastBot.mPlayerID = playerInfo.UserId;
            lastBot.mBotAction = (byte)playerInfo.BottomPourResp[playerInfo.BottomPourResp.Count - 1].SelectType;
            lastBot.mCurrentMaxBetAmount = playerInfo.BottomPourResp[playerInfo.BottomPourResp.Count - 1].CumulativeBetAmount;

            return lastBot;

        }
        #endregion
    }
}
