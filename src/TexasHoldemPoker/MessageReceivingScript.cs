/*
 * Drains a queue of incoming server messages on a polling loop and routes each one, by its numeric
 * action code, to a handler on MessageDisposeScript. Awake publishes the singleton, resets state
 * and starts the loop, which checks the queue every 10 ms until its token is cancelled. While
 * messages are waiting, the loop clears App's network-disconnection flag. When the queue is empty
 * and the link is marked normal, it sets the flag again. A separate list counts global-control
 * messages during play: after ten are collected without a dispatch emptying the list, the hand is
 * treated as crashed and reported to the server.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 脚本作用：管理接受到的消息队列
    /// </summary>
    public class MessageReceivingScript : MonoBehaviour
    {
        /// <summary>
        /// 消息队列
        /// </summary>
        private Queue<KeyValuePair<byte, SendMessage>> mSendMessageQueue = new Queue<KeyValuePair<byte, SendMessage>>();
        /// <summary>
        ///消息队列属性 
        /// </summary>
        public Queue<KeyValuePair<byte, SendMessage>> SendMessageQueue { get { return mSendMessageQueue; } }


        /// <summary>
        /// 后台掉线类型
        /// </summary>
        NetworkDisconnectionAction mNetworkDisconnectionAction;
        /// <summary>
        /// Compared against LinkNormal when the queue is empty, and read by
        /// MessageSendScript.HasAlreadyTakenSeat, which skips sending while it is LinkBroken.
        /// </summary>
        public NetworkDisconnectionAction NetworkDisconnectionAction { get { return mNetworkDisconnectionAction; } set { mNetworkDisconnectionAction = value; } }

        /// <summary>
        /// A field rather than a local, so the pair taken out under the lock is the same one later
        /// read for the dictionary update and dispatch.
        /// </summary>
        KeyValuePair<byte, SendMessage> keyValuePair;
        /// <summary>
        /// 异常队列
        /// </summary>
        private Dictionary<byte, SendMessage> mSendMessageDic;

        /// <summary>
        /// 玩家全局控件队列
        /// </summary>
        private List<SendMessage> mGlobalControlList = new List<SendMessage>();

        /// <summary>
        /// 初始化 全局控件队列
        /// </summary>
        public void DealPlayerCardInitGlobalControlList()
        {
            // Empties the same list that DecideGlobalControlListCount fills, restarting its count
            // toward the crash threshold of 10.
            mGlobalControlList.Clear();
        }

        /// <summary>
        /// CancellationToken 用它来取消Task。
        /// </summary>
        CancellationTokenSource _cts;
        /// <summary>
        /// Set in Awake; if more than one instance wakes, the last one to wake wins.
        /// </summary>
        public static MessageReceivingScript instance;
        /// <summary>
        /// 初始化类的静态加载
        /// </summary>
        private void Awake()
        {
            // The instance is published before the loop starts, so other scripts can reach
            // SendMessageQueue as soon as Awake has run.
            instance = this;
            // Starts with no disconnection state, so the empty-queue branch of the loop will not
            // raise App's flag until something sets LinkNormal.
            mNetworkDisconnectionAction = NetworkDisconnectionAction.None;
            mSendMessageDic = new Dictionary<byte, SendMessage>();
            // Replaces the queue created by the field initializer, so anything enqueued before
            // Awake is discarded.
            mSendMessageQueue = new Queue<KeyValuePair<byte, SendMessage>>();

            _cts = new CancellationTokenSource();
            // Not awaited, so Awake returns at once and the loop carries on through its awaits. In
            // Unity, continuations after await resume on the main thread's synchronization
            // context. Exceptions inside the loop are caught per iteration, so it does not end on
            // a handler error.
            MessageConsumeLoop(_cts.Token);
        }

        /// <summary>
        /// 消息分发处理
        /// </summary>
        private async Task MessageConsumeLoop(CancellationToken token)

        {
            // Runs until _cts is cancelled; in the code shown, the source is only created here.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (mSendMessageQueue.Count > 0)
                    {
                        // Incoming traffic counts as a sign of life, so a pending disconnection
                        // action on App is cleared before processing.
                        if (App.instance.NetworkDisconnectionGetAction)
                            App.instance.UpdateNetworkDisconnectionAction(false);
                        SendMessage sendMessage = null;
                        // Count is checked again inside the lock, because another writer may have
                        // emptied the queue after the unlocked check above.
                        lock (mSendMessageQueue)
                        {
                            if (mSendMessageQueue.Count > 0)
                            {
                                keyValuePair = mSendMessageQueue.Dequeue();
                                sendMessage = keyValuePair.Value;
                            }
                        }
                        if (sendMessage != null)
                        {
                            // Keeps only the latest message per key byte. For example, two
                            // messages queued with key 5 leave the second one in the dictionary.
                            if (mSendMessageDic.ContainsKey(keyValuePair.Key))
                                mSendMessageDic[keyValuePair.Key] = keyValuePair.Value;
                            else
                                mSendMessageDic.Add(keyValuePair.Key, keyValuePair.Value);
                            // Awaited, so the next message is not taken until the current handler,
                            // including the awaited flop and abnormal-end handlers, has finished.
                            await Function(keyValuePair.Value);
                        }

                    }
                    else
                    {
                        // Only raises App's flag when it is not already set and the link is marked
                        // LinkNormal. Any other state leaves the flag alone.
                        if (!App.instance.NetworkDisconnectionGetAction)
                            if (mNetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal)
                                App.instance.UpdateNetworkDisconnectionAction(true);
                    }
                }
                catch (Exception ex)
                {
                    // A failing message is logged and dropped, and the loop keeps going with the
                    // next one after the delay.
                    Debug.LogException(ex);
                }
                // Paces the loop to one message per roughly 10 ms tick. Ten queued messages take
                // at least about 100 ms to drain.
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// 处理接收到的信息
        /// </summary>
        /// <param name="_sendMessage"></param>
        public async Task Function(SendMessage _sendMessage)
        {
            Debugger.Log("接收信息  ____  actionNum = " + _sendMessage.ActionNum + "               内容信息：  " + _sendMessage?.ToString());
            Debugger.Log("Local Time: " + DateTime.Now.ToString());
            if (_sendMessage == null)
                return;
            // While the global-control list holds more than 12 entries, every incoming message is
            // ignored. Otherwise the list is emptied before dispatch.
            if (mGlobalControlList.Count > 12)
            {
                return;
            }
            // Any dispatched message resets the global-control count, so a crash is only declared
            // when ten global-control messages arrive with no other dispatch between them.
            mGlobalControlList.Clear();
            // ActionNum must parse as a byte. Text such as "300" or "abc" throws, the loop's catch
            // logs it, and the message is lost. Codes with no case fall through to default and do
            // nothing.
            switch (byte.Parse(_sendMessage.ActionNum))
            {
                case ActionNum.MatchTime://比赛报名倒计时响应
                    MessageDisposeScript.instance.DisposeMatchTimeResp(_sendMessage.MatchTimeResp);
                    break;
                case ActionNum.ServiceResponse://处理 websocket 响应  
                    MessageDisposeScript.instance.DisposeServiceResponse(_sendMessage.ServiceResponse);
                    break;
                case ActionNum.ErrorResponse://处理 websocket 响应 
                    MessageDisposeScript.instance.DisposeErrorResponse(_sendMessage);
                    break;
                case ActionNum.RoomInfo://处理房间信息响应  
                    MessageDisposeScript.instance.DisposeRoomInfo(_sendMessage);
                    // Room info that arrives when nothing else is queued marks the connection as
                    // usable again on App.
                    if (mSendMessageQueue.Count <= 0)
                        App.instance.UpdateNetworkDisconnectionAction(true);
                    break;
                case ActionNum.JoinRoom://处理进入房间响应
                    MessageDisposeScript.instance.DisposeJoinRoom(_sendMessage);
                    break;
                case ActionNum.EntryFailed://进入房间失败消息处理  
                    MessageDisposeScript.instance.DisposeEntryFailed(_sendMessage.EntryFailedResp);
                    break;
                case ActionNum.HandId://接收到 游戏房间ID响应 
                    MessageDisposeScript.instance.DisposeGamblingPartyID(_sendMessage.GamblingPartyIDResp);
                    break;
                case ActionNum.BottomPour://第一张三张坑底牌
                    // The flop handler is awaited, so the consume loop pauses until its work
                    // completes.
                    await MessageDisposeScript.instance.DisposeBottomPour(_sendMessage);
                    break;
                case ActionNum.PublicCard://第一张公共牌
                    MessageDisposeScript.instance.DisposePublicCard(_sendMessage);
                    break;
                case ActionNum.HaveShowdown://结算
                    MessageDisposeScript.instance.DisposeHaveShowdown(_sendMessage.HandId, _sendMessage.HaveShowdownResp);
                    break;
                case ActionNum.HasAlreadyTakenSeat://新玩家进入房间响应
                    MessageDisposeScript.instance.DisposeNewPlayerJoinRoom(_sendMessage);
                    break;
                case ActionNum.ExitRoom://退出房间 
                    MessageDisposeScript.instance.DisposeExitRoom(_sendMessage);
                    break;
                case ActionNum.CurrentGameOver://游戏结束界面返回
                    MessageDisposeScript.instance.DisposeNestGame(_sendMessage.HandId, _sendMessage.CurrentGameOverResp);
                    break;
                case ActionNum.AddChip://处理充值响应
                    MessageDisposeScript.instance.DisposeAddChip(_sendMessage.AddChipResp);
                    break;
                // Both Set and UpdateSet responses go to the same handler.
                case ActionNum.Set://设置响应
                    MessageDisposeScript.instance.DisposeSetResp(_sendMessage.SetResp);
                    break;
                case ActionNum.UpdateSet://更新设置响应
                    MessageDisposeScript.instance.DisposeSetResp(_sendMessage.SetResp);
                    break;
                case ActionNum.PlayerInsufficientChips://处理玩家筹码不足响应
                    MessageDisposeScript.instance.DisposePlayerInsufficientChips(_sendMessage.PlayerInsufficientChipsResp);
                    break;
                case ActionNum.Operatingecord://赛事记录响应
                    MessageDisposeScript.instance.DisposeOperatingRecord(_sendMessage.OperatingecordResp);
                    break;
                case ActionNum.PlayerGameAction://玩家游戏行为响应
                    MessageDisposeScript.instance.DisposePlayerGameAction(_sendMessage);
                    break;
                case ActionNum.NextBotPlayer://处理机器人的相应的下注请求
                    MessageDisposeScript.instance.DisposeNextPlayerBot(_sendMessage);
                    break;
                case ActionNum.PleaseExitGame://一盘游戏结束，发送请离开游戏
                    MessageDisposeScript.instance.DisposePleaseExitGame(_sendMessage.PleaseExitGameResp);
                    break;
                case ActionNum.Ranking://比赛排行榜响应
                    MessageDisposeScript.instance.DisposeGameRankInfo(_sendMessage.HistoricalRankingResp);
                    break;
                case ActionNum.DediciencyChips://玩家筹码不足提示响应
                    MessageDisposeScript.instance.DisposeDediciencyChips(_sendMessage.DediciencyChipsResp);
                    break;
                case ActionNum.AbNormalTerminationGameOver://搏饼异常中断响应
                    // Awaited like the flop, so no later message is processed until this handler
                    // has finished.
                    await MessageDisposeScript.instance.DisposeAbNormalTerminationGameOver(_sendMessage.AbNormalTerminationGameOverResp);
                    break;
                case ActionNum.MatchSettlement://比赛结算响应
                    MessageDisposeScript.instance.DisposeMatchSettlementResp(_sendMessage.MatchSettlementResp);
                    break;
                default:
                    break;
            }
        }

        #region 断网重连处理

        /// <summary>
        /// Checks a global-control message against the game state. Match over or not playing: the
        /// list is emptied. Playing: the message is counted unless a guard below rejects it.
        /// </summary>
        public void DecideGlobalControlListCount(SendMessage sendMessage)
        {

            // Once the match is over, counting stops and any collected messages are thrown away.
            if (GameControl.instance != null && GameControl.instance.GameAction == GameAction.Game_MatchOver)
            {
                mGlobalControlList.Clear();
                return;
            }
            // Runs before the playing check, so even a message that is not counted can raise App's
            // flag when the queue is empty.
            if (mSendMessageQueue.Count <= 0)
                App.instance.UpdateNetworkDisconnectionAction(true);
            if (GameControl.instance != null && GameControl.instance.GameAction == GameAction.Game_Playing)
            {
                // A hand id of "0" or empty with exactly one entry in GamePlayerDis resets the
                // count instead of adding to it.
                if (SendMessageHandidDecide(sendMessage.HandId))
                {
                    mGlobalControlList.Clear();
                    return;
                }
                if (GameManager.mJoinGameResp == null)
                    return;
                // Without a join response or a current hand id there is no hand to declare
                // crashed, so the message is not counted.
                if (GameControl.instance.HandId == string.Empty)
                    return;
                // A snapshot with exactly one player in PlayerInfoHashMap is not counted.
                if (sendMessage.GlobalControlResp.GlobalControl.PlayerInfoHashMap.Count == 1)
                    return;
                mGlobalControlList.Add(sendMessage);
                // On the tenth message, the tips panel shows the crash text, the desk is marked
                // AbNormalTermination and request 130 is sent. RequestGameCrashed reads
                // GameControl.instance.HandId, so it must run before the hand id is emptied below.
                if (mGlobalControlList.Count == 10)
                {
                    GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                    TipsPanel.instance.Tips = GameTipsTextConfig.GetTipsText(TipsType.GameCrashed);
                    TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
                    MessageSendScript.RequestGameCrashed();
                    mGlobalControlList.Clear();
                    Debugger.Log("handid 清空 180");
                    GameControl.instance.HandId = string.Empty;
                }
            }
            else
            {
                mGlobalControlList.Clear();
            }
        }

        /// <summary>
        /// Returns true only when handid is "0" or empty and GamePlayerDis holds exactly one entry.
        /// For example, "0" with one entry gives true, "0" with two gives false, and "57" always
        /// gives false.
        /// </summary>
        private bool SendMessageHandidDecide(string handid)
        {
            if (handid == "0" || handid == string.Empty)
            {
                if (GameManager.GamePlayerDis.Count == 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        #endregion
    }
}
