/*
 * Represents one seat at the table. It holds inspector-set layout data (seat type, model rotation
 * and offset, sit position, deal height, a linked nested chair) and the seat's PlayerCardPool, and
 * forwards per-seat game events to that pool. Most methods first check the pool's PlayerInfo and
 * do nothing without a player. Several also drive GameBasePanel's countdown or chip text when the
 * seat belongs to the local player. The pool is reset and hidden whenever the chair is enabled.
 */
using System;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class Chair : MonoBehaviour
    {
        /// <summary>
        /// 座位类型
        /// </summary>
        [SerializeField] private WayPointType mWayPointType;

        /// <summary>
        /// 玩家坐下模型的转角度
        /// </summary>
        [SerializeField] private float mRotation;

        /// <summary>
        /// 玩家坐下模型的偏移位置
        /// </summary>
        [SerializeField] private float mSitDownMove;

        /// <summary>
        /// 玩家坐下模型的位置
        /// </summary>
        [SerializeField] private Vector3 mSitPosition;

        /// <summary>
        /// 玩家坐下模型发牌Y坐标
        /// </summary>
        [SerializeField] private float mPitchCardVectorY;

        /// <summary>
        /// 并子座,如果这个座位是不是并子座 添加内嵌信息
        /// </summary>
        [SerializeField] private Chair mNestChair;

        /// <summary>
        /// 玩家牌池
        /// </summary>
        [SerializeField] private PlayerCardPool mPlayerCardPool;


        private void OnEnable()
        {
            // C牌外出默认关闭标准牌类型信心
            mPlayerCardPool.InitChildInfo();
            mPlayerCardPool.gameObject.SetActive(false);
        }

        public WayPointType WayPointType
        {
            get
            {
                return mWayPointType;
            }
        }

        public float Rotation
        {
            get
            {
                return mRotation;
            }
        }

        public float SitDownMove
        {
            get
            {
                return mSitDownMove;
            }
        }

        public Chair NestChair
        {
            get
            {
                return mNestChair;
            }
        }

        public PlayerCardPool PlayerCardPool
        {
            get
            {
                return mPlayerCardPool;
            }
        }

        public Vector3 SitPosition
        {
            get
            {
                return mSitPosition;
            }
        }

        public float PitchCardVectorY
        {
            get
            {
                return mPitchCardVectorY;
            }
        }

        /// <summary>
        /// 是座位否有合法的玩家
        /// </summary>
        /// <returns></returns>
        public bool IsActivePlayer()
        {
            // A seat is active only when it has a player who has not folded and whom TexasDesk
            // counts as taking part in this game. The checks short-circuit in that order, so a
            // null PlayerInfo is never dereferenced.
            return mPlayerCardPool.PlayerInfo != null && mPlayerCardPool.IsFold == false && TexasDesk.instance.GetPlayerParticipateInThisGame(mPlayerCardPool.PlayerInfo.UserId);
        }

        /// <summary>
        /// 调整玩家位置
        /// </summary>
        public void DecidePos()
        {
            if (mPlayerCardPool.PlayerInfo != null)
            {
                // Only ParticipationGame, GameOvcr, WitnessBattle and AFK continue to
                // repositioning; ExitGame, GiveUpGame and any other value return without moving
                // the player.
                switch ((PlayerState)mPlayerCardPool.PlayerInfo.PlayerAction)
                {
                    case PlayerState.ParticipationGame:
                        break;
                    case PlayerState.ExitGame:
                        return;
                    case PlayerState.GameOvcr:
                        break;
                    case PlayerState.GiveUpGame:
                        return;
                    case PlayerState.WitnessBattle:
                        break;
                    case PlayerState.AFK:
                        break;

                    default:
                        return;

                }
                // Unity's Vector3 inequality is approximate. When the pool's position differs from
                // mSitPosition, the PlayerControl transform is placed at SitPosition turned
                // mRotation degrees about y.
                if (mPlayerCardPool.PlayerControl != null && mPlayerCardPool.transform.position != mSitPosition)
                {
                    mPlayerCardPool.PlayerControl.transform.SetPositionAndRotation(SitPosition, Quaternion.Euler(0, mRotation, 0));
                }
            }
        }



        /// <summary>
        /// 通知当前下注玩家
        /// </summary>
        public void PlayerCurrentPlayerBetting(NextBotPlayerResp _nextBotPlayerResp)
        {
            // Every seat receives this response: a seat without a player ignores it, and a seat
            // that is not the current player hides its desk countdown.
            if (mPlayerCardPool.PlayerInfo == null)
            {
                return;
            }
            if (_nextBotPlayerResp == null)
            {
                return;
            }
            if (mPlayerCardPool.PlayerInfo.UserId != _nextBotPlayerResp.CurrentPlayer)
            {
                mPlayerCardPool.DesktopCalculatorShows(false, 0);
                return;
            }

            // A BotTime of 0 hides the countdown. Any other value shows it with that time and
            // refreshes the look-card action of the chair held by GameBasePanel. For the local
            // player it also drives the UI countdown.
            if (_nextBotPlayerResp.BotTime == 0)
            {
                mPlayerCardPool.DesktopCalculatorShows(false, _nextBotPlayerResp.BotTime);
                if (_nextBotPlayerResp.CurrentPlayer == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(false, _nextBotPlayerResp.BotTime);
                }
            }
            else
            {
                mPlayerCardPool.DesktopCalculatorShows(true, _nextBotPlayerResp.BotTime);
                if (GameBasePanel.instance.Chair != null)
                {
                    GameBasePanel.instance.Chair.PlayerCardPool.UpdateLookCardAction();
                }
                if (_nextBotPlayerResp.CurrentPlayer == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(true, _nextBotPlayerResp.BotTime);
                }
            }
        }

        /// <summary>
        /// 不是当前回合玩家倒计时处理
        /// </summary>
        /// <param name="playerInfo"></param>
        public void IsNoCurrentPlayerBotAction(PlayerInfo playerInfo)
        {
            // PlayerInfo is read without a null check, so this may only be called on a seat that
            // has a player.
            if (mPlayerCardPool.PlayerInfo.UserId == TexasDesk.instance.CurrentPlayerID)
            {
                // A countdown animation already running for the current player is left alone.
                // Otherwise the countdown is shown or hidden from IsBot and uses RestTime.
                if (!mPlayerCardPool.CountDownAnimationAction)
                {
                    mPlayerCardPool.DesktopCalculatorShows(GameInfoConfig.GetBool(playerInfo.IsBot), playerInfo.RestTime);
                    if (mPlayerCardPool.PlayerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        GameBasePanel.instance.UICountDownAction(GameInfoConfig.GetBool(playerInfo.IsBot), playerInfo.RestTime);
                    }
                }
            }
            else
            {
                // Any seat that is not the current player has its desk countdown and, for the
                // local player, the UI countdown cleared with time 0.
                mPlayerCardPool.DesktopCalculatorShows(false, 0);
                if (mPlayerCardPool.PlayerInfo.UserId == GameInfoManager.PlayerId)
                {
                    GameBasePanel.instance.UICountDownAction(false, 0);
                }
            }
        }

        /// <summary>
        /// 更新玩家数据
        /// </summary>
        /// <param name="playerInfo"></param>
        public async void UpdatePlayerinfo(PlayerInfo playerInfo)
        {
            // As an async void method, the pool update and chip text happen at once and chip
            // loading then finishes later. The caller cannot await it or observe its failure.
            mPlayerCardPool.UpdatePlayerInfo(playerInfo);
            if (playerInfo.UserId == App.instance.UserId)
            {
                GameBasePanel.instance.PlayerChipText = playerInfo.DragInChip;
            }
            await mPlayerCardPool.LoadingChips(playerInfo.DragInChip);
        }

        /// <summary>
        /// 清理桌面
        /// </summary>
        public void ClearDesktop()
        {
            mPlayerCardPool.DisconnectReconnectClearBetInfo();
        }

        /// <summary>
        /// 停止玩家退出房间
        /// </summary>
        public void StopPlayerExitRoom()
        {
            if (mPlayerCardPool.PlayerInfo != null)
            {
                // A seat with player info but no PlayerControl is skipped by the null-conditional
                // call.
                mPlayerCardPool.PlayerControl?.StopExit();
            }
        }
    }
}
