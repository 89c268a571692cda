/*
 * Builds and sends the client's outgoing game requests through one shared static controller. Each
 * request fills a SendMessage with HandleNum "1", a numeric ActionNum, room, user and session ids,
 * usually the current hand id, and an optional payload object, then hands it to the controller's
 * SendMsg. Most requests return early when GameManager.GamePlayerInfo is null. A few open the
 * socket first if the controller reports it closed. RegisterGame always discards the old socket
 * and opens a new one. The last bet is kept so AgainBot can resend it once. A heartbeat made while
 * no socket exists is queued and triggers a reconnect.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 脚本作用： 信息发送管理
    /// </summary>
    public class MessageSendScript
    {
        /// <summary>
        /// Shared by every static method here, so socket state such as IsSocketOpened and
        /// _webSocket is global to the client.
        /// </summary>
        static TexasPokerHttpController mController = new TexasPokerHttpController();

        /// <summary>
        /// Exposes the same controller instance that all requests in this class send through.
        /// </summary>
        public static TexasPokerHttpController Controller { get { return mController; } }
        //发送消息队列
        public static Queue<SendMessage> mSendMessageQueue = new Queue<SendMessage>();
        public static Queue<SendMessage> mNoJoinGameMessageQueue = new Queue<SendMessage>();

        /// <summary>
        /// Holds the most recent bet from RequestBottomPour so AgainBot can resend it once. It is
        /// cleared by AgainBot and DisBot.
        /// </summary>
        static SendMessage mBotSendMessage;
        /// <summary>
        /// 退出时 清空下注信息
        /// </summary>
        public static void DisBot()
        {

            // After this, AgainBot has nothing to resend and shows the bet-failed panel instead.
            mBotSendMessage = null;
        }

        /// <summary>
        /// Delegates to the controller, which owns the pending send queue.
        /// </summary>
        public static void NetworkDisClearQueue()
        {
            mController.ClearSendQueue();
        }
        #region 此区域是 德州  的请求和响应

        //请求进入游戏
        public static void RegisterGame()
        {
            // Resets the socket reference and flag first, so the check below always passes and a
            // fresh socket is opened on every call.
            mController._webSocket = null;
            mController.IsSocketOpened = false;
            if (!mController.IsSocketOpened)
                mController.OpenWebSocket();
        }

        //1.11  登出
        public static void UnRegisterGame()
        {
            // Clears App's disconnection flag before closing, then drops the socket reference and
            // flag so a later RegisterGame or OpenWebSocket starts again.
            App.instance.UpdateNetworkDisconnectionAction(false);
            mController.CloseSocket();
            mController._webSocket = null;
            mController.IsSocketOpened = false;
            GameUIManage.CloseAllPanel();
        }

        /// <summary>
        /// 关闭房间请求
        /// </summary>
        /// <param name="closeRoom"></param>
        public static void RequsetCloseRoom(byte closeRoom)
        {

            // Reopens the socket when the controller reports it closed, then sends right away.
            if (!mController.IsSocketOpened)
                mController.OpenWebSocket();
            SendMessage sendMessage = new SendMessage();

            sendMessage.HandleNum = "1";
            // The caller's byte becomes the action code as text; for example, 112 becomes "112".
            sendMessage.ActionNum = closeRoom.ToString();
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }

        public static void RequestPlayerGameAction()
        {
            Debugger.Log("获取玩家的登录状态");
            if (!mController.IsSocketOpened)
                mController.OpenWebSocket();
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "119";
            // Uses App.instance.mRoomId, as RequestChooseSeatRep and RequestSet do, while most
            // other requests use GameInfoConfig.JoinRoomID.
            sendMessage.RoomId = App.instance.mRoomId;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }

        public static void RequestChooseSeatRep()
        {
            // Unlike the join requests, this does not open the socket itself before sending.
            Debugger.Log(" 61 选择座位" + mController._webSocket);
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "98";
            sendMessage.RoomId = App.instance.mRoomId;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            ChooseSeatRep chooseSeatRep = new ChooseSeatRep();
            // The seat request carries the configured local PlayerInfo as its payload.
            chooseSeatRep.PlayerInfo = GameInfoConfig.PlayerInfo;
            sendMessage.ChooseSeatRep = chooseSeatRep;
            mController.SendMsg(sendMessage);

        }


        /// <summary>
        /// 进入游戏
        /// </summary>
        /// <param name="_info"></param>
        public static void SendData(PlayerInfo _info)
        {
            // Entry into a game. Like RequsetCloseRoom, it opens the socket first if the
            // controller reports it closed.
            if (!mController.IsSocketOpened)
                mController.OpenWebSocket();
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "100";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameInfoConfig.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            JoinGameReq joinGameReq = new JoinGameReq();
            joinGameReq.PlayerInfo = _info;
            // NetworkReconnect is derived from the desk's crash state, so a join after a crashed
            // hand is flagged as a reconnect.
            joinGameReq.NetworkReconnect = GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed);
            sendMessage.JoinGameReq = joinGameReq;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 新玩家加入游戏
        /// </summary>
        /// <param name="_playerAction"></param>
        public static void HasAlreadyTakenSeat(int _playerAction)
        {
            // Nothing is sent while the link is marked broken, or during a crash reconnect that
            // already has a stored join response.
            if (MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkBroken)
                return;
            if (GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed) && DisconnectReconnect.mJoinGameResp != null)
                return;
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "110";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            // The hand id here comes from TexasDeskInfoManager, unlike most requests, which read
            // GameControl.instance.HandId.
            sendMessage.HandId = TexasDeskInfoManager.GetHandid();
            sendMessage.SessionId = GameInfoManager.Session;
            JoinGameReq joinGameReq = new JoinGameReq();
            joinGameReq.PlayerInfo = GameManager.GamePlayerInfo;
            // The caller's action value is written onto the PlayerInfo taken from
            // GameManager.GamePlayerInfo before it is sent.
            joinGameReq.PlayerInfo.PlayerAction = _playerAction;
            Debugger.Log(GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed));
            joinGameReq.NetworkReconnect = GameInfoConfig.GetGameCrashedBool(TexasDesk.instance.GameCrashed);
            sendMessage.JoinGameReq = joinGameReq;
            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// 玩家私人牌展示完成  103  角色完成动画播放 并展示完毕
        /// </summary>
        public static void RequestPlayerCarddisplayCompleted(string _userid, Card _card)
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "103";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            PlayerCarddisplayCompleted playerCarddisplay = new PlayerCarddisplayCompleted();
            playerCarddisplay.CardUserId = _userid;
            playerCarddisplay.Card = _card;
            // Completion flags in these payloads are the strings "yes" and "no", not booleans.
            playerCarddisplay.DisplayCompleted = "yes";
            sendMessage.PlayerCarddisplayCompleted = playerCarddisplay;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 发送下注信息
        /// </summary>
        /// <param name="_selectType"></param>
        /// <param name="_bottomPourNumber"></param>
        public static void RequestBottomPour(int _selectType, int _bottomPourNumber)
        {

            Debugger.Log("发送下注信息");
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "106";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            // The sender id comes from GameInfoConfig.PlayerInfo rather than App.instance.UserId.
            sendMessage.UserId = GameInfoConfig.PlayerInfo.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            BottomPourReq bottomPourReq = new BottomPourReq();
            bottomPourReq.SelectType = _selectType;
            bottomPourReq.BottomPourNumber = _bottomPourNumber;
            bottomPourReq.BottomPourStage = (int)TexasDesk.instance.AtPresentBotAction;
            // The bet counts as all-in only when it equals the local chair's DragInChip exactly.
            // For example, DragInChip 500 with a bet of 500 gives "yes"; a bet of 499 gives "no".
            bottomPourReq.IsAllIn = _bottomPourNumber == GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo.DragInChip ? "yes" : "no";
            bottomPourReq.NestUserId = TexasDesk.instance.NestBotPlayer(sendMessage.UserId);
            bottomPourReq.AtPresentBotAction = GameObjectConfig.GetAtPresentBotAction(TexasDesk.instance.AtPresentBotAction);
            bottomPourReq.HowManyTimesbottomPour = GameBasePanel.instance.Chair.PlayerCardPool.HowManyTimesbottomPour;
            sendMessage.BottomPourReq = bottomPourReq;
            // Stored before sending, so a bet that the server did not take can be resent by
            // AgainBot.
            mBotSendMessage = sendMessage;
            Debugger.Log("发送下注信息" + sendMessage);
            mController.SendMsg(sendMessage);
        }

        public static void AgainBot()
        {
            // With no stored bet, the player is shown the bet-failed panel and must bet again by
            // hand.
            if (mBotSendMessage == null)
            {
                GameUIManage.ShowUIPanel(PanelName.BetIncorrectly);
                BetIncorrectly.instance.GetBetIncorrectly("The system did not receive your bet successfully, please make your bet again.");
                return;
            }
            // The betting stage is refreshed to the desk's current stage before resending. The
            // stored message is then cleared, so each bet can be resent at most once.
            mBotSendMessage.BottomPourReq.BottomPourStage = (int)TexasDesk.instance.AtPresentBotAction;
            mController.SendMsg(mBotSendMessage);
            mBotSendMessage = null;
        }
        /// <summary>
        /// 请求玩家的回合结束 107 响应
        /// </summary>
        public static void RequestCollectChipsRep()
        {
            if (GameManager.GamePlayerInfo == null) return;
            // The desk's current player id is cleared before the end-of-round request 107 is
            // built.
            TexasDesk.instance.ClearCurrentPlayerID();
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "107";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = GameInfoConfig.PlayerInfo.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            CollectChipsRep collectChipsRoundOver = new CollectChipsRep();
            collectChipsRoundOver.IsCollectChips = "yes";
            sendMessage.CollectChipsRep = collectChipsRoundOver;
            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// 请求公共牌，请求公共牌和 公共牌 展示完成 此处两个请求 点展示公共牌才发送
        /// </summary>
        public static void RequestPublicCard(string _Action)
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "108";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            Debugger.Log(" 108发送 handid ：" + GameControl.instance.HandId);
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            PublicCardReq publicCardReq = new PublicCardReq();
            publicCardReq.AtPresentBotAction = _Action;
            // Sends the number of bet chips collected this round along with the requested stage.
            publicCardReq.ChipCount = TexasDesk.instance.CroupierControl.RoundBetChipListCount;
            sendMessage.PublicCardReq = publicCardReq;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 请求摊牌 109
        /// </summary>
        public static void RequestHaveShowdown()
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "109";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            // The hand id comes from GameInfoConfig.HandId here, not GameControl.instance.HandId.
            sendMessage.HandId = GameInfoConfig.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);

        }

        /// <summary>
        /// 公共牌展示完成  111 角色完成动画播放 并展示完毕 
        /// </summary>
        public static void RequestPublicCarddisplayCompleted(Card _card)
        {
            if (GameManager.GamePlayerInfo == null) return;
            // Only players taking part in the current hand report that the community cards have
            // been shown.
            if (!TexasDesk.instance.GetPlayerParticipateInThisGame(GameInfoConfig.PlayerInfo.UserId))
                return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "111";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            PublicCarddisplayCompleted publicCard = new PublicCarddisplayCompleted();
            publicCard.Card = _card;
            publicCard.DisplayCompleted = "yes";
            sendMessage.PublicCarddisplayCompleted = publicCard;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 112 退出房间
        /// </summary>
        public static bool RequestExitRoom()
        {
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "112";//退出房间
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            ExitUserReq exitUserReq = new ExitUserReq();
            sendMessage.ExitUserReq = exitUserReq;
            mController.SendMsg(sendMessage);
            // Returns true whenever SendMsg returns; it does not reflect any server reply.
            return true;
        }

        /// <summary>
        /// 113 游戏本局结束请求
        /// </summary>
        /// <param name="_handid"></param>
        public static void RequestCurrentGameOver(string _handid)
        {
            // An empty hand id means there is no hand to end, so nothing is sent.
            if (_handid == string.Empty) return;
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "113";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = _handid;
            sendMessage.SessionId = GameInfoManager.Session;
            CurrentGameOverReq currentGameOverReq = new CurrentGameOverReq();
            sendMessage.CurrentGameOverReq = currentGameOverReq;
            Debugger.Log("113 游戏结束");
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 心跳  114
        /// </summary>
        public static void RequestRespiratorySystem()
        {
            if (GameManager.GamePlayerInfo == null) return;
            Debugger.Log(" 网络状态 " + mController._webSocket?.IsOpen);
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "114";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;

            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            // With no socket at all, the heartbeat goes into mSendMessageQueue and a reconnect
            // starts through RegisterGame. If a socket exists but IsOpen is false, the heartbeat
            // is neither sent nor queued.
            if (mController._webSocket == null)
            {
                mSendMessageQueue.Enqueue(sendMessage);
                Debugger.Log("发送open mController._webSocket" + mController._webSocket);
                RegisterGame();
                return;
            }
            else
            {
                if (mController._webSocket.IsOpen)
                {
                    mController.SendMsg(sendMessage);
                }

            }

        }

        /// <summary>
        /// 充值测试
        /// </summary>
        public static void RequestAddChip()
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "115";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// 设置
        /// </summary>
        public static void RequestSet(GetSetAction _getSetAction)
        {
            // The requested setting action is stored on GameInfoManager before request 120 is
            // sent.
            GameInfoManager.GetSetAction = _getSetAction;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "120";
            sendMessage.RoomId = App.instance.mRoomId;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }


        /// <summary>
        /// 更新设置
        /// </summary>
        /// <param name="_set"></param>
        public static void RequestUpdateSet(Backgroud _set)
        {
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "121";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            UpdateSetReq updateSet = new UpdateSetReq();
            updateSet.UserId = App.instance.UserId;
            // The update payload repeats the user id and carries the chosen background.
            updateSet.Backgroud = _set;
            sendMessage.UpdateSetReq = updateSet;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 赛事记录
        /// </summary>
        /// <param name="_handId"></param>
        public static void RequestOperatingecord(string _handId)
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "118";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            // The record is requested for the hand id the caller passes, not the current hand.
            sendMessage.HandId = _handId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 请求下一个
        /// </summary>
        public static void RequestNextBotPlayer(int _roundendbehavio)
        {
            if (GameManager.GamePlayerInfo == null) return;

            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "122";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            NextStepReq nextStepReq = new NextStepReq();
            // The caller's value is passed through unchanged as NextStep in request 122.
            nextStepReq.NextStep = _roundendbehavio;
            sendMessage.NextStepReq = nextStepReq;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// (托管主动请求) 取消托管 125 玩家托管时点击 取消托管按钮，那么发布此请求
        /// </summary>
        public static void RequsetCancelEscrow()
        {
            Debugger.Log("取消托管");
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            sendMessage.ActionNum = "125";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            CancelEscrowReq cancelEscrowReq = new CancelEscrowReq();
            // The payload's user id comes from GameInfoConfig.PlayerInfo, while the envelope uses
            // App.instance.UserId.
            cancelEscrowReq.UserId = GameInfoConfig.PlayerInfo.UserId;
            sendMessage.CancelEscrowReq = cancelEscrowReq;
            mController.SendMsg(sendMessage);
        }

        /// <summary>
        /// 获取全服排行榜
        /// </summary>
        public static void RequestRanking()
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            // The ranking request carries no hand id.
            sendMessage.ActionNum = "127";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }
        /// <summary>
        /// 搏饼异常结束
        /// </summary>
        public static void RequestGameCrashed()
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            // Request 130 is also sent by MessageReceivingScript.DecideGlobalControlListCount when
            // its tenth global-control message triggers the crash path.
            sendMessage.ActionNum = "130";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }
        /// <summary>
        /// 比赛结算请求
        /// </summary>
        public static void RequsetMatchSettlement()
        {
            if (GameManager.GamePlayerInfo == null) return;
            SendMessage sendMessage = new SendMessage();
            sendMessage.HandleNum = "1";
            // Request 131 carries the current hand id with no payload.
            sendMessage.ActionNum = "131";
            sendMessage.RoomId = GameInfoConfig.JoinRoomID;
            sendMessage.UserId = App.instance.UserId;
            sendMessage.HandId = GameControl.instance.HandId;
            sendMessage.SessionId = GameInfoManager.Session;
            mController.SendMsg(sendMessage);
        }

        #endregion
    }
}
