/*
 * Applies decoded server messages to the client state of a Texas Hold'em table. Each public
 * Dispose method takes one kind of response and first checks that the table, the panels and the
 * current hand still match it. It then writes shared static state (GameInfoConfig,
 * GameInfoManager, GameManager, TexasDeskInfoManager) and drives the desk, panels and players
 * through their singleton instances. Many handlers compare the message's hand id with
 * GameControl.instance.HandId and drop messages for other hands. The hand-over handlers clear that
 * id, and the card and turn handlers overwrite it with the incoming id, so the order in which
 * messages arrive decides which later ones are accepted. Several handlers reply through
 * MessageSendScript, for example by re-registering after a dropped link or re-sending a seat or
 * bet, and mPanelName names the panel that is closed whenever the local player is sent out of the
 * room.
 */
using System.Collections.Generic;
using TexasHoldemPoker;
using UnityEngine;
using TexasHoldemPoker;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using BestHTTP;
using static TexasHoldemPoker.GameInfoConfig;

namespace TexasHoldemPoker
{
    public class MessageDisposeScript : MonoBehaviour
    {
        /// <summary>
        /// Panel that DisposeErrorResponse and DisposeExitRoom close before GameManager.ExitRoom
        /// when the local player must leave; it keeps the enum's default value until SetPanelName
        /// is assigned.
        /// </summary>
        private PanelName mPanelName;

        /// <summary>
        /// Set in Awake to the last component that woke, so a second MessageDisposeScript in a
        /// loaded scene replaces the first as the shared instance.
        /// </summary>
        public static MessageDisposeScript instance;

        /// <summary>
        /// Write-only property with no getter, so the stored panel name can be read only inside
        /// this class.
        /// </summary>
        public PanelName SetPanelName { set => mPanelName = value; }

        private void Awake()
        {
            // Other scripts reach the handlers through this static field, so they can dispatch
            // messages only after this Awake has run.
            instance = this;
        }


        /// <summary>
        /// 通知前端角色操作
        /// 解析对应角色操作
        /// 100
        /// </summary>
        /// <param name="_send"></param>
        public void DisposePlayerGameAction(SendMessage _send)
        {
            // A message without a game action response changes nothing, and the scene and audio
            // steps at the end are skipped as well.
            if (_send.PlayerGameActionResp == null) return;

            // When the server sends back a player record for this user, the room, the hand id and
            // that record are taken from the message, and the loading panel opens instead of chair
            // selection.
            if (_send.PlayerGameActionResp.PlayerInfo != null && _send.PlayerGameActionResp.PlayerInfo.UserId == App.instance.UserId)
            {
                GameInfoConfig.JoinRoomID = _send.RoomId;
                GameInfoConfig.HandId = _send.HandId;
                GameInfoConfig.PlayerInfo = _send.PlayerGameActionResp.PlayerInfo;
                GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
            }
            else
            {
                // Otherwise a fresh record is built from the App login data with chair 0 and
                // action 1, the room id comes from App, and the hand id is emptied so no earlier
                // hand carries over into chair selection.
                PlayerInfo _myPlayerInfo = new PlayerInfo();
                _myPlayerInfo.UserId = App.instance.UserId;
                _myPlayerInfo.NikeName = App.instance.NikeName;
                _myPlayerInfo.PlayerModel = GameInfoManager.PlayerModel;
                _myPlayerInfo.PlayerAvatar = GameInfoManager.PlayerAvatar;
                _myPlayerInfo.PlayerChair = 0;
                _myPlayerInfo.PlayerAction = 1;
                GameInfoConfig.JoinRoomID = App.instance.mRoomId;
                GameInfoConfig.PlayerInfo = _myPlayerInfo;
                GameInfoConfig.HandId = string.Empty;
                GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
            }

            // GetSceneByName returns an invalid Scene when PlayerMaps is not loaded, so the unload
            // runs only when that scene is present; the AudioListener on App is enabled in both
            // cases.
            Scene _scene = SceneManager.GetSceneByName("PlayerMaps");
            if (_scene.IsValid()) SceneManager.UnloadSceneAsync(_scene);
            App.instance.GetComponent<AudioListener>().enabled = true;
        }

        /// <summary>
        /// 对比赛的请求进行解析
        /// 100
        /// </summary>
        /// <param name="matchTimeResp"></param>
        public void DisposeMatchTimeResp(MatchTimeResp matchTimeResp)
        {
            // Follows the same steps as DisposePlayerGameAction: chair selection opens, PlayerMaps
            // is unloaded if it is loaded, and the App listener is enabled. The match time panel
            // is then shown on top.
            GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
            Scene _scene = SceneManager.GetSceneByName("PlayerMaps");
            if ( _scene.IsValid()) SceneManager.UnloadSceneAsync(_scene);
            App.instance.GetComponent<AudioListener>().enabled = true;

            GameUIManage.ShowUIPanel(PanelName.MatchTime);
            // MatchTime.instance is read directly after ShowUIPanel, so that call must already
            // have created or activated the panel and set its instance.
            MatchTime.instance.SetMatchTime(matchTimeResp);
        }


        /// <summary>
        /// 后台链路申请下一步操作错误解析
        /// 112 对应牌局中如果后台发生对应的404等错误，申请执行第二次操作
        /// </summary>
        /// <param name="_serviceResponse"></param>
        public void DisposeServiceResponse(ServiceResponse _serviceResponse)
        {
            // Ignored while there is no TexasDesk instance.
            if (TexasDesk.instance == null) return;

            Debug.Log("后台申请下一步消息 = " + _serviceResponse.SendCode);

            // SendCode arrives as text. byte.Parse throws FormatException for non-numeric text and
            // OverflowException for values above 255. Codes that match none of the three cases are
            // ignored; for example, a code equal to ActionNum.PublicCard hands the step to
            // GameManager.ServicePublicCard.
            switch (byte.Parse(_serviceResponse.SendCode))
            {
                case ActionNum.PublicCard:
                    GameManager.ServicePublicCard();
                    break;
                case ActionNum.HaveShowdown:
                    GameManager.ServiceHaveShowdown();
                    break;
                case ActionNum.CurrentGameOver:
                    TexasDesk.instance.GameOver();
                    break;
            }
        }


        /// <summary>
        /// 请求响应错误解析函数
        /// 255
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeErrorResponse(SendMessage sendMessage)
        {
            // ErrorActionNum is the code of the request that failed and is parsed the same way as
            // SendCode above. ErrorResponse is dereferenced directly, so callers must pass a
            // message that carries one.
            switch (byte.Parse(sendMessage.ErrorResponse.ErrorActionNum))
            {
                case ActionNum.JoinRoom:
                    // handid不一致
                    if (sendMessage.ErrorResponse.ErrorLog.Contains("handId not server"))
                    {
                        // On a hand-id mismatch, ErrorMessage carries the server's hand id. It
                        // replaces the stored id, and the stored player record is sent again so
                        // the join is retried with that id.
                        GameInfoConfig.HandId = sendMessage.ErrorResponse.ErrorMessage;
                        MessageSendScript.SendData(GameInfoConfig.PlayerInfo);
                    }
                    break;
                case ActionNum.PleaseExitGame:

                    // This error needs a GameControl, and an error with an empty ErrorMessage is
                    // ignored.
                    if (GameControl.instance == null) return;
                    if (sendMessage.ErrorResponse.ErrorMessage == string.Empty) break;
                    // Only the local player's own exit error leads to recovery or leaving; errors
                    // about other users take the else branch below.
                    if (sendMessage.UserId == GameInfoManager.PlayerId)
                    {
                        if (sendMessage.ErrorResponse.ErrorLog.Contains("handId not server"))
                        {
                            // For the local player on a hand-id mismatch, the stored hand-start
                            // response is cleared and both stored hand ids take the server's id.
                            // The hand is then marked as abnormally ended, any showdown panel is
                            // closed, and the seat is claimed again as a participant, so the
                            // client stays at the table.
                            TexasDeskInfoManager.ClearGamblingPartyIDResp();

                            GameInfoConfig.HandId = sendMessage.ErrorResponse.ErrorMessage;

                            TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
                            if (GameControl.instance != null) GameControl.instance.HandId = sendMessage.ErrorResponse.ErrorMessage;
                            if (HaveShowdownPanel.instance != null) GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                            MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);

                        }
                        else
                        {
                            // Any other exit error for the local player closes the current panel
                            // and leaves the room.
                            GameUIManage.DisPanel(mPanelName);
                            GameManager.ExitRoom();
                        }
                    }
                    else
                    {
                        // For another user, a hand-id mismatch is ignored. Otherwise that user's
                        // player control goes into LeavePlayerDic with the error text and the
                        // player leaves. Dictionary.Add throws ArgumentException if that control
                        // is already a key.
                        if (sendMessage.ErrorResponse.ErrorLog.Contains("handId not server")) break;
                        {
                            GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.UserId), sendMessage.ErrorResponse.ErrorMessage);
                            GameControl.instance.GetPlayerControl(sendMessage.UserId).LeaveGame();
                        }
                    }
                    break;
                case ActionNum.BottomPour:
                    // Only the local player's bet error is handled. ErrorMessage names the betting
                    // round, which is stored before the bet is sent again through AgainBot.
                    if (GameInfoManager.PlayerId == sendMessage.UserId)
                    {
                        TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.ErrorResponse.ErrorMessage);
                        MessageSendScript.AgainBot();
                    }
                    break;
                case ActionNum.HasAlreadyTakenSeat:
                    if (GameControl.instance == null) return;


                    // In this case ErrorMessage holds a user id, not text; when it is the local
                    // player's id, the current panel closes and the room is left.
                    if (sendMessage.ErrorResponse.ErrorMessage == GameInfoManager.PlayerId)
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    else
                    {
                        // For another user the reaction depends on SitDownAction. None does
                        // nothing. No records the user in LeavePlayerDic and marks the room entry
                        // as Error. Yes records the user and runs LeaveGame. Here the dictionary
                        // value is the user id itself, and a user without a player control is
                        // skipped.
                        if (GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage) == null) break;
                        switch (GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).SitDownAction)
                        {
                            case SitDownAction.None:
                                break;
                            case SitDownAction.No:
                                GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage), sendMessage.ErrorResponse.ErrorMessage);
                                GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).IntoRoomAction = IntoRoomAction.Error;
                                break;
                            case SitDownAction.Yes:
                                GameControl.instance.LeavePlayerDic.Add(GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage), sendMessage.ErrorResponse.ErrorMessage);
                                GameControl.instance.GetPlayerControl(sendMessage.ErrorResponse.ErrorMessage).LeaveGame();
                                break;
                        }
                    }
                    break;
                case ActionNum.AddChip:
                    // Add-chip errors for other users are ignored; for the local player the tips
                    // panel opens with the add-chip error text.
                    if (sendMessage.UserId != GameInfoManager.PlayerId) break;
                    GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                    TipsPanel.instance.Tips = GameTipsTextConfig.GetTipsText(TipsType.AddChipError);
                    break;
                case ActionNum.ExitRoom:
                    // Only the exact ErrorMessage text needleave makes the client close its panel
                    // and leave; any other exit-room error is dropped.
                    if (sendMessage.ErrorResponse.ErrorMessage == "needleave")
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    break;
                case ActionNum.PlayerGameAction:
                    Debug.Log("sendMessage.ErrorResponse.ErrorLog          " + sendMessage.ErrorResponse.ErrorLog);

                    // A lost session is reported only to the local player, through the
                    // disconnection panel and its login-again tip; for other users the error is
                    // only logged.
                    if (sendMessage.ErrorResponse.ErrorMessage == "sessionId IS error, user not login")
                    {
                        if (sendMessage.UserId == GameInfoManager.PlayerId)
                        {
                            GameUIManage.ShowUIPanel(PanelName.NetworkDisconnection);

                            NetworkDisconnectionPanel.instance.SetNetworkDisconnectionTips("The system connection is lost, please login again.");
                        }
                    }
                    else
                    {
                        Debug.Log("sendMessage.ErrorResponse.ErrorLog          " + sendMessage.ErrorResponse.ErrorLog);

                        // Otherwise only the exact ErrorLog text for a missing ticket opens the
                        // ticket purchase panel, and only for the local player; any other error on
                        // this request is just logged.
                        if (sendMessage.UserId == GameInfoManager.PlayerId && sendMessage.ErrorResponse.ErrorLog == "user need buy ticket, no ticket")
                        {
                            GameUIManage.ShowUIPanel(PanelName.BuyTicketsPanel);
                        }
                    }
                    break;

            }
        }


        /// <summary>
        /// 解析房间信息
        /// 104
        /// </summary>
        /// <param name="_sendMessage"></param>
        public void DisposeRoomInfo(SendMessage _sendMessage)
        {
            // Room info is acted on only while the chair selection panel exists; otherwise the
            // message is dropped without any state change.
            if (SelectChairPanel.instance != null)
            {
                App.instance.DecideSceneObject();
                // On a normal link the room info decides whether the user may join. After a
                // disconnected or broken link, the socket is marked closed, the network state is
                // updated and the game registers again. The None state does nothing.
                switch (MessageReceivingScript.instance.NetworkDisconnectionAction)
                {
                    case NetworkDisconnectionAction.LinkNormal:
                        // A missing RoomInfoResp clears the stored room players and hand id and
                        // allows joining by passing true.
                        if (_sendMessage.RoomInfoResp == null)
                        {
                            GameInfoConfig.SetRoomPlayerInfo(null);
                            GameInfoConfig.HandId = string.Empty;
                            SelectChairPanel.instance.DecideJoinRoom(true);
                            break;
                        }
                        // The hand id is set from the message before DecideJoinRoom runs, so it is
                        // already in place for that call. The repeated assignment below writes the
                        // same value again when it is non-empty.
                        GameInfoConfig.SetRoomPlayerInfo(_sendMessage.RoomInfoResp.PlayerInfo);
                        GameInfoConfig.HandId = _sendMessage.HandId;
                        SelectChairPanel.instance.DecideJoinRoom(GameInfoConfig.GetBool(_sendMessage.RoomInfoResp.IsJoinGame));
                        if (_sendMessage.HandId != string.Empty) GameInfoConfig.HandId = _sendMessage.HandId;

                        SelectChairPanel.instance.SetRoomInfoResp(_sendMessage.RoomInfoResp);
                        break;
                    case NetworkDisconnectionAction.LinkDisconnected:
                    case NetworkDisconnectionAction.LinkBroken:
                        Debug.Log("后台连接后台信息");
                        MessageSendScript.Controller.IsSocketOpened = false;
                        App.instance.UpdateNetworkDisconnectionAction(false);
                        MessageSendScript.RegisterGame();
                        break;
                }

            }
        }



        /// <summary>
        /// 加入房间解析
        /// 103
        /// </summary>
        /// <returns></returns>
        public async void DisposeJoinRoom(SendMessage _sendMessage)
        {
            // If GamePlayerDis has no entry for the local player id, only the local player's own
            // join response is applied, and join responses for other users that arrive earlier are
            // dropped.
            if (!GameManager.GamePlayerDis.ContainsKey(GameInfoManager.PlayerId))
            {
                if (_sendMessage.UserId == GameInfoManager.PlayerId)
                {
                    // The loading panel closes and the player's link is marked normal before the
                    // response is stored in GameInfoConfig and handed to GameManager.
                    GameUIManage.DisPanel(PanelName.LoadingPanel);
                    App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);


                    GameInfoConfig.UpdateRoomPlayerInfo(_sendMessage.JoinGameResp);
                    // The method is async void, so its caller continues as soon as this await
                    // yields and cannot tell when, or whether, SetJoinGameResp finished.
                    await GameManager.SetJoinGameResp(_sendMessage.JoinGameResp);

                }

            }
            else
            {
                // Once the local player is in GamePlayerDis, each join response is stored and
                // queued on LoadPlayerInfoQueue, and avatars are then loaded for the whole player
                // dictionary.
                GameInfoConfig.UpdateRoomPlayerInfo(_sendMessage.JoinGameResp);
                GameManager.LoadPlayerInfoQueue.Enqueue(_sendMessage.JoinGameResp);
                await GameControl.instance.LoadPlayerAvatar(GameManager.GamePlayerDis);
            }

        }



        /// <summary>
        /// 加入房间错误报错解析
        /// 59 红
        /// </summary>
        /// <param name="_entryFailedResp"></param>
        public void DisposeEntryFailed(EntryFailedResp _entryFailedResp)
        {
            // Join failures are shown only on the loading panel; if no loading panel exists, the
            // message is ignored.
            if (LoadingPanel.instance != null)
            {
                // The exit action becomes JoinError whenever the loading panel exists, even when
                // neither flag below is true.
                GameManager.mExitAction = ExitAction.JoinError;
                // The two checks are independent, so a response with both flags set shows both
                // tips in turn. The seat-occupied tip appears only when the failing user is the
                // stored player.
                if (GameInfoConfig.GetBool(_entryFailedResp.HasAbandonedGameBeenCompletelyOver))
                {
                    LoadingPanel.instance.JoinTexasPokerRoomError(GameTipsTextConfig.GetTipsText(TipsType.LoseSeat));
                }
                if (GameInfoConfig.GetBool(_entryFailedResp.SeatOccupied) && _entryFailedResp.UserId == GameInfoConfig.PlayerInfo.UserId)
                {
                    LoadingPanel.instance.JoinTexasPokerRoomError(GameTipsTextConfig.GetTipsText(TipsType.GameIsNotOverYet));
                }


            }
        }

        /// <summary>
        /// 新玩家加入了房间
        /// 32
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeNewPlayerJoinRoom(SendMessage sendMessage)
        {
            if (TexasDesk.instance == null) return;
            // In a normally running game, each join response is merged into the room together with
            // the list of its player ids.
            if (TexasDesk.instance.GameCrashed == GameCrashed.NormalTermination)
            {
                GameManager.AddGameRoom(sendMessage.JoinGameResp, new List<string>(sendMessage.JoinGameResp.PlayerInfo.Keys));
            }
            else
            {
                // After an abnormal end, only the local player's own join matters. Deal state is
                // reset, and then the player either leaves the room, when the response no longer
                // lists them, or is reconnected from the response.
                if (sendMessage.UserId != GameInfoManager.PlayerId) return;
                MessageReceivingScript.instance.DealPlayerCardInitGlobalControlList();
                if (!sendMessage.JoinGameResp.PlayerInfo.ContainsKey(GameInfoManager.PlayerId))
                {
                    GameManager.ExitRoom();
                }
                else
                {
                    DisconnectReconnect.instance.SetDisconnectReconnect(sendMessage.JoinGameResp);
                    // PlayerAction 1 is the value DisposePlayerGameAction gives a new player
                    // record. When it is set here, the local seat is restored and claimed again as
                    // a participant.
                    if (sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction == 1)
                    {
                        Debug.Log("_joinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction   " + sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId].PlayerAction);
                        TexasDesk.instance.DecidePlayerSeat(sendMessage.JoinGameResp.PlayerInfo[GameInfoManager.PlayerId]);
                        MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);
                    }
                }
            }
        }




        /// <summary>
        /// 牌局开始解析
        /// 102  DisposeGamblingPartyID
        /// </summary>
        /// <param name="_gamblingPartyIDResp"></param>
        async public void DisposeGamblingPartyID(GamblingPartyIDResp _gamblingPartyIDResp)
        {
            // GameManager.DecideGameStart decides whether this hand start is applied now. If not,
            // and a join response already exists, the response is only stored and
            // App.TimeFractureNetworkDisconnection runs; without a join response the message is
            // dropped.
            bool _startGame = GameManager.DecideGameStart(_gamblingPartyIDResp);
            Debugger.Log(" 102  _gamblingPartyIDResp     " + _startGame);
            if (!_startGame)
            {
                if (GameManager.JoinGameResp == null) return;
                TexasDeskInfoManager.SetGamblingPartyIDResp(_gamblingPartyIDResp);
                App.instance.TimeFractureNetworkDisconnection();
            }
            else
            {
                // TexasDeskInfoManager.DecideStartGame must also pass before the table is reset;
                // if it fails, nothing changes.
                if (TexasDeskInfoManager.DecideStartGame(_gamblingPartyIDResp))
                {
                    Debug.Log("接收到102开始游戏 ———— 250" + HaveShowdownPanel.instance);
                    TexasDeskInfoManager.SetGamblingPartyIDResp(_gamblingPartyIDResp);

                    // Before the wait, the showdown panel closes and the desk is marked as
                    // playing. The base panel and high-card text are reset, dealing is set to
                    // GameDealCard, the desktop and global data are cleared, and the game is
                    // marked as running normally.
                    if (HaveShowdownPanel.instance != null) GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                    TexasDesk.instance.GameHaveShowdown = GameHaveShowdown.Gameing;
                    TexasDesk.instance.MatchOver = MatchOver.Playing;
                    GameBasePanel.instance.Initialize();

                    GameBasePanel.instance.SetHighCard(string.Empty);
                    TexasDesk.instance.NoStartNextGame();
                    TexasDesk.instance.EndGameEarly = false;
                    TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameDealCard;
                    TexasDesk.instance.ClearDesktop();
                    GlobalManager.Instance.InitializeData();
                    TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination;
                    Debug.Log("开始牌局 = " + DealPlayerCard.GameDealCard);
                    // Waits two seconds. Because the method is async void, the dispatcher regains
                    // control here and other messages can run before the hand is dealt;
                    // GameControl.instance is read only after the wait.
                    await Task.Delay(2000);
                    // Only the wait and playing states deal the hand; any other game action leaves
                    // the table cleared but undealt.
                    switch (GameControl.instance.GameAction)
                    {
                        case GameAction.Game_wait:
                        case GameAction.Game_Playing:

                            // The card tables are initialised with GameControl's current hand id,
                            // which this method does not set. The player list is then rebuilt from
                            // the role assignment, the new hand id is recorded and the hand
                            // starts.
                            TexasDeskInfoManager.InitPublicCardInfoDic(GameControl.instance.HandId);
                            TexasDeskInfoManager.InitPlayerCardInfoDic();
                            TexasDesk.instance.CroupierControl.DealPublicCard = DealPublicCard.GameNotStarted;
                            TexasDesk.instance.GamePlayerInfoList.Clear();
                            GameBasePanel.instance?.SetCallChipText(0);
                            TexasDesk.instance.InitAddGameHand(new List<PlayerInfo>(_gamblingPartyIDResp.RoleAssignmentPlayerInfo.Values));
                            TexasDeskInfoManager.SetGamblingPartyID(_gamblingPartyIDResp.HandId);
                            TexasDesk.instance.StartHandGame(_gamblingPartyIDResp);
                            break;
                    }

                }

            }
        }


        /// <summary>
        /// 解析牌局结束
        /// 210  DisposeNestGame
        /// </summary>
        /// <param name="handid">对应当前牌局的的</param>
        /// <param name="currentGameOverResp">牌局结束所返回的信息</param>
        public void DisposeNestGame(string handid, CurrentGameOverResp currentGameOverResp)
        {
            if (TexasDesk.instance == null) return;
            //清空当前牌的handid
            if (!GameInfoConfig.GetBool(currentGameOverResp.MatchOver))
            {
                // If the room info for this hand cannot be cleared, the hand-over is dropped, and
                // the send queue is not cleared either.
                if (!TexasDeskInfoManager.ClearRoomInfo(handid)) return;
                //当前请求的牌局不是当前牌局不需要进行下一个牌局
                if (handid != GameControl.instance.HandId) return;
                Debugger.Log("handid 清空 320");
                // With the hand id empty, later messages tagged with the finished hand fail the
                // hand-id checks in DisposeBottomPour and DisposeHaveShowdown, while
                // DisposePublicCard and DisposeNextPlayerBot adopt the incoming id instead.
                GameControl.instance.HandId = string.Empty;
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                //获取所有牌局id
                OperatingRecordConfig.SetOperatingRecordInfo(currentGameOverResp.HandIdList);
                //没有下一个牌局
                if (!GameInfoConfig.GetBool(currentGameOverResp.IfNextGame))
                {
                    // The hand record list is stored in both cases, but the next hand is stopped
                    // only when IfNextGame is false.
                    TexasDesk.instance.NoStartNextGame();
                }
            }
            else
            {
                // When the match is over, the clearing and hand-id checks are skipped. The desk is
                // marked over, the game goes back to waiting, the hand id is cleared, the next
                // hand is stopped and the match-over tip is shown.
                Debugger.Log("比赛现在结束***********************************************");
                TexasDesk.instance.MatchOver = MatchOver.Over;
                GameControl.instance.GameAction = GameAction.Game_wait;
                Debugger.Log("handid 清空 333");
                GameControl.instance.HandId = string.Empty;
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                TexasDesk.instance.NoStartNextGame();
                OperatingRecordConfig.SetOperatingRecordInfo(currentGameOverResp.HandIdList);
                GameBasePanel.instance.GameTips("MACTH OVER");
            }
            // Reached by both branches unless one of the early returns above fires.
            MessageSendScript.NetworkDisClearQueue();
        }

        /// <summary>
        /// 玩家投入筹码
        /// 106
        /// </summary>
        /// <param name="sendMessage"></param>
        async public Task DisposeBottomPour(SendMessage sendMessage)
        {
            if (TexasDesk.instance != null)
            {
                if (sendMessage.BottomPourResp != null)
                {
                    // A bet for another hand, or one with a non-empty error text, is ignored. With
                    // the current hand id empty, only a message whose hand id is also empty passes
                    // this check.
                    if (sendMessage.HandId != GameControl.instance.HandId) return;
                    if (sendMessage.BottomPourResp.Error != string.Empty) return;

                    Debugger.Log(sendMessage.BottomPourResp);
                    // Bets are applied to the bettor's chair; a user with no chair is ignored.
                    Chair _botPlayer = TexasDesk.instance.GetUserChair(sendMessage.BottomPourResp.UserId);
                    if (_botPlayer != null)
                    {
                        // The next step is stored globally, and the bettor's desktop countdown is
                        // hidden. For the local player, the base panel countdown is hidden as
                        // well.
                        GameManager.NextStep = sendMessage.BottomPourResp.NextStep;
                        _botPlayer.PlayerCardPool.DesktopCalculatorShows(false, 0);
                        if (sendMessage.BottomPourResp.UserId == GameInfoManager.PlayerId)
                        {
                            GameBasePanel.instance.UICountDownAction(false, 0);
                        }
                        Debug.Log("_botPlayer.PlayerCardPool.BottomPourRespQueue.Count" + _botPlayer.PlayerCardPool.BottomPourRespQueue.Count);

                        // A bet is queued and played only when that chair's queue is empty; a bet
                        // that arrives while another is still queued is not added behind it.
                        if (_botPlayer.PlayerCardPool.BottomPourRespQueue.Count == 0)
                        {
                            _botPlayer.PlayerCardPool.BottomPourRespQueue.Enqueue(sendMessage.BottomPourResp);
                            // The earlier check already required matching ids, so an empty current
                            // id here means the message id was empty too. The method waits one
                            // second, copies whatever hand id GameControl holds by then into the
                            // message, and applies the bet.
                            if (GameControl.instance.HandId == string.Empty)
                            {
                                await Task.Delay(1000);
                                sendMessage.HandId = GameControl.instance.HandId;
                                TexasDesk.instance.SetPlayerBotNextStop(sendMessage.BottomPourResp.UserId, (NextStopAction)sendMessage.BottomPourResp.NextStep);
                                await TexasDesk.instance.GetPlayerBotInfo(sendMessage.BottomPourResp, _botPlayer.PlayerCardPool);
                            }
                            else
                            {
                                // The hand id is compared again before the bet is applied.
                                if (sendMessage.HandId != GameControl.instance.HandId) return;
                                TexasDesk.instance.SetPlayerBotNextStop(sendMessage.BottomPourResp.UserId, (NextStopAction)sendMessage.BottomPourResp.NextStep);
                                await TexasDesk.instance.GetPlayerBotInfo(sendMessage.BottomPourResp, _botPlayer.PlayerCardPool);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 接收到公共牌
        /// 108
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposePublicCard(SendMessage sendMessage)
        {

            if (TexasDesk.instance == null) return;
            if (sendMessage.PublicCardResp == null) return;
            Debug.Log(" 108 的 handid 参数 ： " + sendMessage.PublicCardResp.HandId);
            // A card message for the current hand either deals its cards or, when it carries none,
            // stores the next step for the local player and moves the croupier straight to
            // DealNextCard.
            if (sendMessage.HandId == GameControl.instance.HandId)
            {
                if (sendMessage.PublicCardResp.Card.Count > 0)
                {
                    // In both branches the betting round from the message is stored before the
                    // croupier acts on it.
                    TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.PublicCardResp.AtPresentBotAction);
                    TexasDesk.instance.CroupierControl.GetPublicCardResp(sendMessage.PublicCardResp);
                }
                else
                {
                    TexasDesk.instance.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(sendMessage.PublicCardResp.AtPresentBotAction);
                    TexasDesk.instance.SetPlayerBotNextStop(GameInfoManager.PlayerId, (NextStopAction)sendMessage.PublicCardResp.NextStep);
                    TexasDesk.instance.CroupierControl.NextAtPresentBotAction(NextStopAction.DealNextCard);
                }
            }
            else
            {
                // A message for another hand makes that hand id current and asks the server for
                // the cards of the round after the stored one, instead of applying these cards.
                GameControl.instance.HandId = sendMessage.HandId;
                MessageSendScript.RequestPublicCard(GameObjectConfig.NestAtPresentBotAction(TexasDesk.instance.AtPresentBotAction));
            }
        }


        /// <summary>
        /// 解析断牌结果,和系统顶结果
        /// 107
        /// </summary>
        /// <param name="handid"></param>
        /// <param name="_haveShowdownResp"></param>
        async public Task DisposeHaveShowdown(string handid, HaveShowdownResp _haveShowdownResp)
        {
            Debug.Log(handid);
            if (TexasDesk.instance == null) return;
            // Showdown results are applied only for the current hand, and only when that hand's
            // showdown state is Request and the desk is in its showdown phase.
            if (handid != GameControl.instance.HandId) return;
            if (TexasDeskInfoManager.GetGamblingPartyID(handid) == HaveShowdownAction.Request && TexasDesk.instance.GameHaveShowdown == GameHaveShowdown.HaveShowdown)
            {
                // Card checking stops, the board timer and chip totals are updated and the public
                // cards are stored. Because both calls below are awaited, settlement with the
                // show-cards flag and 2000 starts only after UpdatePlayerCards completes.
                TexasDesk.instance.StartCheckPlayersCards = false;
                TexasDesk.instance.CroupierControl.RemainingTimeOnDisplayBoard = _haveShowdownResp.RemainingTimeOnDisplayBoard;
                GameManager.GameUserChipUpdate(_haveShowdownResp.UserSettlementResult);
                TexasDesk.instance.CroupierControl.PublicCard = _haveShowdownResp.PublicCard;
                await TexasDesk.instance.UpdatePlayerCards(_haveShowdownResp.UserSettlementResult, ActionNum.HaveShowdown);
                await TexasDesk.instance.StartAccount(GetBool(_haveShowdownResp.WhetherShowCards), 2000);
            }
        }




        /// <summary>
        /// 解析退出房间
        /// 109
        /// </summary>
        /// <param name="_SendMessage"></param>
        public void DisposeExitRoom(SendMessage _SendMessage)
        {
            if (TexasDesk.instance == null)
            {
                return;
            }

            // Exits reported for a room other than App's current room are ignored.
            if (_SendMessage.ExitUserResp.RoomId != App.instance.mRoomId)
            {
                return;
            }
            // The leaving user's card pool, if the user has a chair, is first marked Over for the
            // exit.
            Chair c_chair = TexasDesk.instance.GetUserChair(_SendMessage.ExitUserResp.UserId);

            if (c_chair != null)
                c_chair.PlayerCardPool.SetLookCardAction(LookCardAction.Over, ActionNum.ExitRoom);

            // ExitCauseFailure is matched on exact text. In the GameDealCard and default cases,
            // and for other users in the User action is 1 case, a leaver flagged IsHaveShowdown
            // gets RequestSettle as the next step.
            switch (_SendMessage.ExitUserResp.ExitCauseFailure)
            {
                case "GameDealCard":
                    if (GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                        TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);
                    break;
                case "User action is 1":
                    //玩家主动退出房间
                    if(_SendMessage.ExitUserResp.UserId == GameInfoManager.PlayerId)
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    else
                    {
                        if (GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                            TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);
                        GameManager.PlayerAction_1_ExitGameRoom(_SendMessage.ExitUserResp);
                    }
                    break;
                case "allinUser":
                    // An all-in exit affects the client only when it is the local player, who
                    // closes the current panel and leaves the room.
                    if (_SendMessage.ExitUserResp.UserId == GameInfoManager.PlayerId)
                    {
                        GameUIManage.DisPanel(mPanelName);
                        GameManager.ExitRoom();
                    }
                    break;
                default:
                    if (GetBool(_SendMessage.ExitUserResp.IsHaveShowdown))
                        TexasDesk.instance.SetPlayerBotNextStop(_SendMessage.ExitUserResp.UserId, NextStopAction.RequestSettle);
                    // In the default case a user id with no player control skips the entry flag
                    // and still takes the voluntary-withdrawal path.
                    if (GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId) != null && GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId).SitDownAction == SitDownAction.No)
                    {
                        GameControl.instance.GetPlayerControl(_SendMessage.ExitUserResp.UserId).IntoRoomAction = IntoRoomAction.Error;
                    }
                    // Every exit that reaches the default case, for the local player or anyone
                    // else, goes to SetVoluntaryWithdrawal with the panel to close and the
                    // message's hand id.
                    TexasDesk.instance.SetVoluntaryWithdrawal(_SendMessage.ExitUserResp, mPanelName, _SendMessage.HandId);
                    break;
            }

        }



        /// <summary>
        /// 解析玩家加注
        /// 114 加
        /// 115 他加
        /// </summary>
        /// <param name="_addChipResp"></param>
        async public void DisposeAddChip(AddChipResp _addChipResp)
        {
            if (TexasDesk.instance == null) return;
            // Only users who have a chair at the desk are handled.
            Chair _userChair = TexasDesk.instance.GetUserChair(_addChipResp.UserId);
            if ((_userChair == null)) return;
            if (_addChipResp.UserId == GameInfoManager.PlayerId)
            {
                // For the local player, the add-chip panel closes before the tip is shown.
                GameUIManage.DisPanel(PanelName.AddChipPanel);
            }
            GameBasePanel.instance.GameTips("Player " + _userChair.PlayerCardPool.PlayerInfo.NikeName + " added " + _addChipResp.ChipNumber + " chips.");
            // The blind marker is cleared and ChipNumber from the response is assigned as the
            // chair's chip number before the chip display updates.
            _userChair.PlayerCardPool.BlindInjection = false;
            _userChair.PlayerCardPool.ChipNumber = _addChipResp.ChipNumber;
            _userChair.PlayerCardPool.UpdatePlayerChip();
            // The chip load uses DragInChip from the stored player info, not the number in this
            // response, and nobody awaits its end because the method is async void.
            await _userChair.PlayerCardPool.LoadingChips(_userChair.PlayerCardPool.PlayerInfo.DragInChip);
        }

        /// <summary>
        /// 解析全局设置数据
        /// 112
        /// </summary>
        /// <param name="_setResp"></param>
        public void DisposeSetResp(SetResp _setResp)
        {
            // The same settings response is applied according to why it was requested. At Login it
            // is stored, the player's game action is requested and the chair-selection music
            // starts. In Game it is stored, its background goes to the settings panel and all
            // audio volumes are updated. Other values ignore it.
            switch (GameInfoManager.GetSetAction)
            {
                case GetSetAction.Login:
                    GameInfoManager.SetResp = _setResp;
                    MessageSendScript.RequestPlayerGameAction();

                    GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice, GameMusicConfig.GetGameBGMusic(PanelName.SelectChairPanel));
                    break;
                case GetSetAction.Game:
                    GameInfoManager.SetResp = _setResp;
                    SetPanel.instance.InitSet = _setResp.Backgroud;
                    GameMusicSystem.instance.UpdateAllAudioSourceVolume();
                    break;

            }

        }



        /// <summary>
        /// 解析玩家投入筹码不足
        /// 118
        /// </summary>
        /// <param name="_playerInsufficientChipsResp"></param>
        public void DisposePlayerInsufficientChips(PlayerInsufficientChipsResp _playerInsufficientChipsResp)
        {
            if (TexasDesk.instance == null)
            {
                return;
            }

            // The tip about too few qualified players appears only when no next hand follows.
            if (!GameInfoConfig.GetBool(_playerInsufficientChipsResp.IfNextGame))
            {
                GameBasePanel.instance.GameTips("The game cannot proceed: There are not enough players who have met the minimum bet requirement to start the game.");
            }

            // Each listed entry whose user id equals App's user id opens the insufficient-funds
            // panel, so a user listed twice triggers ShowUIPanel twice.
            if (_playerInsufficientChipsResp.PlayerInfo.Count > 0)
            {
                for (int i = 0; i < _playerInsufficientChipsResp.PlayerInfo.Count; i++)
                {
                    if (App.instance.UserId == _playerInsufficientChipsResp.PlayerInfo[i].UserId)
                    {
                        GameUIManage.ShowUIPanel(PanelName.InsufficientFund);
                    }
                }
            }
        }


        /// <summary>
        /// 解析操作记录
        /// 150
        /// </summary>
        /// <param name="operatingecordResp"></param>
        public void DisposeOperatingRecord(OperatingecordResp operatingecordResp)
        {
            if (TexasDesk.instance == null) return;
            // The record panel opens before the response is checked, so an empty response, or one
            // for the current hand, still shows the panel, just without new data.
            GameUIManage.ShowUIPanel(PanelName.Operatingecord);
            if (operatingecordResp == null || operatingecordResp.SendMessage == null) return;
            // Records for the hand in play are not loaded; only other hands fill the panel, with
            // public cards, messages, showdown and match time in that order.
            if (operatingecordResp.HandId == GameControl.instance.HandId) return;
            Operatingecord.instance.PublicCardNumber = operatingecordResp.PublicCardNumber;
            Operatingecord.instance.SendMessageList = operatingecordResp.SendMessage;
            Operatingecord.instance.LoadOperatingRecordObject(operatingecordResp.OperatingecordHaveShowdown);
            Operatingecord.instance.SetMatchTime(operatingecordResp);
        }

        /// <summary>
        /// 解析下一个玩家
        /// 110
        /// </summary>
        /// <param name="sendMessage"></param>
        public void DisposeNextPlayerBot(SendMessage sendMessage)
        {
            if (TexasDesk.instance == null) return;
            // Messages without a hand id are dropped. A different hand id replaces the current
            // one, so this message can switch the client to a new hand.
            if (sendMessage.HandId == string.Empty) return;
            if (sendMessage.HandId != GameControl.instance.HandId)
            {
                GameControl.instance.HandId = sendMessage.HandId;
            }

            Debug.Log(GameControl.instance.HandId);
            //没有收筹码
            if (!TexasDeskInfoManager.GetGameCollectChips(TexasDesk.instance.AtPresentBotAction))
            {
                TexasDesk.instance.CroupierControl.DealPlayerCard = DealPlayerCard.GameDealOver;
                if (TexasDesk.instance.IsCollectChips)
                {
                    TexasDesk.instance.IsCollectChips = false;
                }
                TexasDesk.instance.CurrentPlayerBetting(sendMessage.NextBotPlayerResp);
                TexasDeskInfoManager.UpdateLightPublicCard(TexasDesk.instance.AtPresentBotAction);
            }
            else
            {
                if (TexasDesk.instance.CurrentPlayerID != string.Empty)
                {
                    TexasDesk.instance.GetUserChair(TexasDesk.instance.CurrentPlayerID).PlayerCardPool.DesktopCalculatorShows(false, 0);
                    if (TexasDesk.instance.CurrentPlayerID == GameInfoManager.PlayerId)
                    {
                        GameBasePanel.instance.UICountDownAction(false, 0);
                    }
                }

                TexasDesk.instance.ClearCurrentPlayerID();
            }
        }


        /// <summary>
        /// 看自然逻辑控制 
        /// 101
        /// </summary>
        /// <param name="_sendMessage"></param>
        async public void DisposeGlobalControl(SendMessage _sendMessage)
        {

            Debugger.Log(" 全局变量信息  : " + _sendMessage);
            if (TexasDesk.instance == null) return;
            // Routes on the receiver's link state, like DisposeRoomInfo, but here queued outgoing
            // messages are cleared before the game registers again after a drop.
            switch (MessageReceivingScript.instance.NetworkDisconnectionAction)
            {
                case NetworkDisconnectionAction.LinkNormal:
                    // On a normal link, each global-control message also sends
                    // RequestRespiratorySystem when the web socket exists and marks the player's
                    // link normal.
                    if (MessageSendScript.Controller._webSocket != null) MessageSendScript.RequestRespiratorySystem();
                    App.instance.UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);
                    // Game state is updated only when no table animation is running, the hand id
                    // is not the literal text 0 and the hand id equals the current one; a message
                    // that arrives during an animation is skipped, not kept for later.
                    if (!TexasDesk.instance.IsGamePlayAnimator())
                    {
                        if (_sendMessage.HandId == "0") return;
                        if (_sendMessage.HandId != GameControl.instance.HandId) return;
                        GlobalManager.Instance.UpdatePlayerInfo();
                        GlobalManager.Instance.DisposeHandId(_sendMessage.HandId);
                        // Player info and the hand id are refreshed in any case, but
                        // HandleGameStateUpdate runs only while the game is marked as running
                        // normally.
                        if (TexasDesk.instance.GameCrashed == GameCrashed.NormalTermination)
                            await GlobalManager.Instance.HandleGameStateUpdate(_sendMessage.GlobalControlResp.GlobalControl);
                    }
                    break;
                case NetworkDisconnectionAction.LinkDisconnected:
                case NetworkDisconnectionAction.LinkBroken:
                    Debug.Log("后台连接后台信息");
                    MessageSendScript.mSendMessageQueue.Clear();
                    App.instance.UpdateNetworkDisconnectionAction(false);
                    MessageSendScript.Controller.IsSocketOpened = false;
                    MessageSendScript.RegisterGame();
                    break;
                case NetworkDisconnectionAction.None:
                    break;
            }
        }


        /// <summary>
        /// 请求退出牌局
        /// 111 玩家扔可以看到牌
        /// 8912115 玩家看不到牌
        /// </summary>
        /// <param name="pleaseExitGameResp"></param>
        async public Task DisposePleaseExitGame(PleaseExitGameResp pleaseExitGameResp)
        {
            if (TexasDesk.instance == null)
            {
                return;
            }
            // If the leavers' hand goes to showdown, the hand is marked as ending early, each
            // listed user is set to request settlement and the betting round jumps to River.
            if (GetBool(pleaseExitGameResp.IsHaveShowdown))
            {
                TexasDesk.instance.EndGameEarly = true;
                for (int i = 0; i < pleaseExitGameResp.UserId.Count; i++)
                {
                    TexasDesk.instance.SetPlayerBotNextStop(pleaseExitGameResp.UserId[i], NextStopAction.RequestSettle);
                }
                TexasDesk.instance.AtPresentBotAction = AtPresentBotAction.River;
            }
            // GameManager.NewPlayerIdList builds the list that is checked for the local player.
            // List.Find returns null when no string matches, so a non-null result means the local
            // player must exit, and the client closes its panels and leaves the room.
            List<string> _userIdList = GameManager.NewPlayerIdList(pleaseExitGameResp.UserId);
            Debug.Log("_userIdList.Find(s=>s == GameInfoManager.PlayerId) != null" + _userIdList.Find(s => s == GameInfoManager.PlayerId));
            if (_userIdList.Find(s => s == GameInfoManager.PlayerId) != null)
            {
                GameBasePanel.instance.Initialize();
                GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
                if (MatchSettlement.instance != null) GameUIManage.DisPanel(PanelName.MatchSettlement);
                GameManager.ExitRoom();
            }
            else
            {

                // Otherwise each listed user is removed in turn. A user matching the stored player
                // record resets the game action to None. A seated user is marked StartLeave and
                // leaves the chair, awaited one at a time. A user without a chair is removed by
                // id.
                for (int i = 0; i < pleaseExitGameResp.UserId.Count; i++)
                {
                    if (pleaseExitGameResp.UserId[i] == GameInfoConfig.PlayerInfo.UserId)
                        GameControl.instance.GameAction = GameAction.None;
                    Chair _chair = TexasDesk.instance.GetUserChair(pleaseExitGameResp.UserId[i]);
                    if (_chair != null)
                    {

                        if (_chair.PlayerCardPool.PlayerControl != null)
                            _chair.PlayerCardPool.PlayerControl.FoldAndLeave = FoldAndLeave.StartLeave;
                        await TexasDesk.instance.LeaveTexasDeskChair(_chair);
                    }
                    else
                    {
                        TexasDesk.instance.LeaveTexasDeskString(pleaseExitGameResp.UserId[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 解析获取游戏排行榜
        /// 113
        /// </summary>
        /// <param name="_historicalRankingResp"></param>
        public void DisposeGameRankInfo(HistoricalRankingResp _historicalRankingResp)
        {
            // The rank panel opens first so that its instance exists, then it is filled with the
            // ranking and player number; no table check is made.
            GameUIManage.ShowUIPanel(PanelName.GameRankPanel);
            GameRankPanel.instance.LoadingRankInfo(_historicalRankingResp.PlayerRank, _historicalRankingResp.PlayerNumber);
        }

        /// <summary>
        /// 解析玩家筹码不足
        /// 117
        /// </summary>
        /// <param name="_dediciencyChipsResp"></param>
        public void DisposeDediciencyChips(DediciencyChipsResp _dediciencyChipsResp)
        {
            // A shortfall for the local player opens the add-chips panel, filled from the
            // response; for anyone else the base panel's tip is set to an empty string.
            if (_dediciencyChipsResp.PlayerId == GameInfoManager.PlayerId)
            {
                GameUIManage.ShowUIPanel(PanelName.AddChipPanel);
                AddChipsPanel.instance.InitAddChipsPanelInfo(_dediciencyChipsResp);
            }
            else
            {
                GameBasePanel.instance.GameTips("");
            }

        }



        /// <summary>
        /// 本局异常终止
        /// 116
        /// </summary>
        /// <param name="abNormalTerminationGameOverResp"></param>
        async public Task DisposeAbNormalTerminationGameOver(AbNormalTerminationGameOverResp abNormalTerminationGameOverResp)
        {
            Debugger.Log("handid 清空 6668");
            // No TexasDesk or GameControl check comes first, so this handler may be called only
            // while the table exists. The hand id is cleared and the showdown and tips panels are
            // closed.
            GameControl.instance.HandId = string.Empty;
            GameUIManage.DisPanel(PanelName.HaveShowdownPanel);
            if (TipsPanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.TipsPanel);
            }
            // The desktop is cleared and the reset awaited before the crash flag goes back to
            // NormalTermination, so the game counts as running again only after the reset has
            // finished.
            TexasDesk.instance.ClearDesktop();
            await TexasDesk.instance.ResetTexasInformationAsync();
            TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination;
            // Each listed player who still has a chair gets the server's player info; players
            // without a chair are skipped.
            for (int i = 0; i < abNormalTerminationGameOverResp.PlayerInfo.Count; i++)
            {
                Chair _chair = TexasDesk.instance.GetUserChair(abNormalTerminationGameOverResp.PlayerInfo[i].UserId);
                if (_chair != null)
                {
                    _chair.UpdatePlayerinfo(abNormalTerminationGameOverResp.PlayerInfo[i]);
                }

            }
        }



        /// <summary>
        /// Shows the match settlement panel when a desk exists, passes the response to it and then
        /// builds the ranking, so the response is set before BuildPlayerRankElement reads it.
        /// </summary>
        public void DisposeMatchSettlementResp(MatchSettlementResp matchSettlementResp)
        {
            if (TexasDesk.instance == null) return;

            GameUIManage.ShowUIPanel(PanelName.MatchSettlement);
            MatchSettlement.instance.SetMatchSettlementResp = matchSettlementResp;
            MatchSettlement.instance.BuildPlayerRankElement();
        }



        #region 开箱开奖

        /// <summary>
        /// A public field on a MonoBehaviour, so Unity serializes it, and a value set on the
        /// component in the inspector replaces this initializer.
        /// </summary>
        public string mBuyTicker = "https://tickets.example:9527/api/v1/land/buy?real=/api/v1/game/pokerticket/showpokerticket";

        #endregion
    }
}
