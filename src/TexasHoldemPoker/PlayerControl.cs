/*
 * Drives one player avatar at the poker table. It walks the avatar along waypoints into and out of
 * the room with DOTween, seats it on its chair, plays betting animations and links it to the
 * chair's card and chip pools. Server data comes in through property setters (PlayerInfo,
 * WayPointList, GameAction, HandId, NoOperationCount), and their side effects update the chair's
 * PlayerCardPool and the overhead PlayerInit panel. GameAction is the main dispatch: its code
 * picks an animation, and PlayAnimation runs the configured clip list, starting a named follow-up
 * (chips, cards, turn end) as each clip finishes. OnEnable must run before any setter, because it
 * creates the animator, physics, panel and card anchor that the setters use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using Mirror;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家行为控制
    /// </summary>
    public class PlayerControl : MonoBehaviour
    {
        #region 参数数据

        /// <summary>
        /// Card anchor under the hand bone. OnEnable replaces it with an object loaded beneath
        /// "RightHandMiddle1". Held cards are parented here, and CardPrefabArray,
        /// DrawDisCardSmoothly and CloseCard read its children.
        /// </summary>
        [SerializeField]
        private Transform mCardPos;

        /// <summary>
        /// Overhead info panel, reloaded on every OnEnable. Each change to the sit-out status is
        /// pushed to it through UpdateAction together with the user id.
        /// </summary>
        [SerializeField]
        private PlayerInit mPlayerInit;

        /// <summary>
        /// 玩家退出事件方法
        /// </summary>
        private CancellationTokenSource mPlayerExit;

        public PlayerInit PlayerInit => mPlayerInit;

        /// <summary>
        /// 玩家传递的手牌
        /// </summary>
        List<string> mStandHandIdList = new List<string>();

        /// <summary>
        /// Backing count for NoOperationCount. Only that setter changes it, and the setter also
        /// recomputes PlayerState.
        /// </summary>
        int mNoOperationCount = 0;

        PlayerAnimation mPlayerAnimation = null;

        /// <summary>
        /// Hand id written through ExitGameHandId. The HandId setter never records this id in
        /// mStandHandIdList.
        /// </summary>
        private string mExitHandid;

        /// <summary>
        /// 站起操作动作
        /// </summary>
        public SitDownAction SitDownAction
        {
            get
            {
                return mSitDownAction;
            }
            set
            {
                mSitDownAction = value;

            }
        }

        /// <summary>
        /// Sit-out status last shown on the panel. It is set to Order when PlayerInfo arrives or
        /// play resumes, and to DisconnectionStatus when the player goes AFK.
        /// </summary>
        PlayerSitOut mPlayerSitOut;

        PlayerState mPlayerState;

        public OutfitGender OutfitGender
        {
            get { return mOutfitGender; }
            set { mOutfitGender = value; }
        }
        OutfitGender mOutfitGender;

        /// <summary>
        /// 进入房间的动作
        /// </summary>
        IntoRoomAction mIntoRoomAction;

        SitDownAction mSitDownAction;

        Rigidbody mRigidbody;

        CapsuleCollider mCollider;

        /// <summary>
        /// True while the player is away or leaving. It makes HandId collect hand ids. It also
        /// makes OnReachTarget remove the player when the end of the path is reached, instead of
        /// seating them.
        /// </summary>
        bool mTemporarybreak;

        /// <summary>
        /// Set when a leave is pending while cards are held. AddDrawCardList and PlayerAnimationEnd
        /// check it to start the fold and then the exit.
        /// </summary>
        bool mExitImmediately;

        FoldAndLeave mFoldAndLeave;

        public float moveDistance = 5f;     // 移动距离
        public float moveSpeed = 2f;        // 移动速度
        /// <summary>
        /// Chosen from the waypoint type in the WayPointList setter. Its PlayerCardPool,
        /// SitPosition and Rotation are used when seating, binding and tearing down the player, so
        /// it must be set before any of those run.
        /// </summary>
        public Chair mChair;

        PlayerInfo mPlayerInfo;

        /// <summary>
        /// Path root from WayPointList. It supplies the start point, and ChairPoint is the
        /// direction the player faces on arrival.
        /// </summary>
        JoinRoomPointRoom mWayPointRoot;

        PlayerAction mPlayerAction;

        /// <summary>
        /// Waypoint the current move tween is heading for. OnReachTarget advances it,
        /// OnTriggerEnter clears it on reaching a chair, and StandUpAnimationPlayOver resets it to
        /// the exit path. DOTweenMove needs it to be non-null.
        /// </summary>
        private WayPoint targetWayNode;
        private Animator mAnimator;

        private float mPlayer_y;

        private Vector3 mCachedTargetPosition; // 缓存的目标位置
        private float mDistanceToTarget;       // 缓存的距离计算
        /// <summary>
        /// Last action passed to PlayAnimation, used there to tell whether the same action is being
        /// replayed.
        /// </summary>
        private PlayerAction mLastPlayedAction;

        public PlayerAction PlayerAction
        {
            get
            {
                return mPlayerAction;
            }
            set
            {
                mPlayerAction = value;
            }
        }
        private bool mNeedUpdateTarget = true; // 标记是否需要重新计算目标

        /// <summary>
        /// Cards this player has taken, kept free of duplicate CardIndex values. Its count decides
        /// the exit path in OnOtherPlayerLeaveGame, AddDrawCardList and PlayerAnimationEnd, and
        /// DiscardSequence empties it.
        /// </summary>
        private List<CardPrefab> mDrawCardList = new List<CardPrefab>();

        public List<CardPrefab> DrawCardList => mDrawCardList;

        public string ExitGameHandId
        {
            set
            {
                mExitHandid = value;
            }
        }

        /// <summary>
        /// Reads the anchor's children on every access, so each read returns a new array that
        /// reflects the cards under the hand at that moment.
        /// </summary>
        public CardPrefab[] CardPrefabArray
        {
            get
            {
                return mCardPos.GetComponentsInChildren<CardPrefab>();
            }
        }
        #endregion

        #region  参数属性
        public FoldAndLeave FoldAndLeave
        {
            get
            {
                return mFoldAndLeave;
            }
            set
            {
                mFoldAndLeave = value;
            }
        }
        /// <summary>
        /// Started as a clip follow-up once the look-card clip has finished. It tells the chair's
        /// pool that looking is over, passing 103 through unchanged.
        /// </summary>
        private void LookCardOver()
        {
            mChair.PlayerCardPool.SetLookCardAction(LookCardAction.Over, 103);
        }

        private void SitDownMoveStart()
        {
            PlayerAction = PlayerAction.SitDown;
        }

        private void SitDownMoveEnd()
        {
            PlayerAction = PlayerAction.Sit;
        }

        /// <summary>
        /// Clip follow-up after the victory clip. Returning to Idle makes IsPlayAnimation report
        /// the player as free again.
        /// </summary>
        private void VictoryOver()
        {
            PlayerAction = PlayerAction.Idle;
        }

        //玩家立即退出
        public bool ExitImmediately
        {
            get
            {
                return mExitImmediately;
            }

            // Setting true also forces mFoldAndLeave to Folding. Setting false leaves
            // mFoldAndLeave as it was. Code that writes mExitImmediately directly skips this.
            set
            {
                mExitImmediately = value;
                if (mExitImmediately)
                {
                    mFoldAndLeave = FoldAndLeave.Folding;
                }
            }
        }

        /// <summary>
        /// 玩家数据
        /// </summary>
        public PlayerInfo PlayerInfo
        {
            get { return mPlayerInfo; }
            // value must not be null, because UserId is read at once. For users other than the
            // local one, a per-user counterfeit card pool is loaded. A chip pool is built for
            // every player. PlayerAction 1 with no sit choice yet marks SitDownAction.No. The cast
            // to PlayerState runs that setter, which writes to mPlayerInit, so OnEnable must have
            // run first.
            set
            {
                mPlayerInfo = value;
                mTemporarybreak = false;
                if (value.UserId != GameInfoManager.PlayerId)
                {
                    PlayingCardsPool.instance.LoadPlayerCounterfeitCardPool(mPlayerInfo.UserId);
                }

                HideChipsPool.instance.BuildPlayerChipsPool(mPlayerInfo.UserId);
                mPlayerSitOut = PlayerSitOut.Order;
                if (value.PlayerAction == 1)
                {
                    if (SitDownAction == SitDownAction.None)
                    {
                        SitDownAction = SitDownAction.No;
                    }
                }
                PlayerState = (PlayerState)mPlayerInfo.PlayerAction;
                OutfitGender = OutfitGender.Femininity;
                mPlayer_y = transform.position.y;

            }
        }

        /// <summary>
        /// 连续无操作次数
        /// </summary>

        public int NoOperationCount
        {
            // Two or more consecutive non-actions mark the player AFK, and anything lower means
            // participating. For example, going 1 to 2 switches to AFK, while 0 to 1 stays
            // ParticipationGame. Every assignment re-runs the PlayerState setter, so even writing
            // 0 again clears the stand list.
            set
            {
                mNoOperationCount = value;
                if (mNoOperationCount >= 2)
                {
                    PlayerState = PlayerState.AFK;
                }
                else
                {
                    PlayerState = PlayerState.ParticipationGame;
                }
            }
            get
            {
                return mNoOperationCount;
            }

        }
        /// <summary>
        /// 进入房间的动作
        /// </summary>
        public IntoRoomAction IntoRoomAction
        {
            get
            {
                return mIntoRoomAction;
            }
            // Only the property path runs the Error cleanup, which drops the user from
            // GamePlayerDis and PlayerDic. The places that write mIntoRoomAction directly
            // (GameAction, LeaveGame, OtherPlayerLeaveGame) skip it.
            set
            {
                mIntoRoomAction = value;
                // 当进入房间的动作发生异常时，做玩家的清理工作
                if (value == IntoRoomAction.Error)
                {
                    GameManager.GamePlayerDis.Remove(mPlayerInfo.UserId);
                    GameControl.instance.PlayerDic.Remove(mPlayerInfo.UserId);
                }
            }
        }

        /// <summary>
        /// 玩家状态
        /// </summary>
        public PlayerState PlayerState
        {
            get
            {
                return mPlayerState;
            }
            // Only ParticipationGame and AFK have side effects. Every other state is just stored.
            set
            {
                mPlayerState = value;
                switch (mPlayerState)
                {
                    case PlayerState.ParticipationGame:
                        // Back in play, so missed-hand ids are discarded and HandId stops
                        // recording them.
                        mStandHandIdList.Clear();
                        mTemporarybreak = false;
                        mPlayerSitOut = PlayerSitOut.Order;
                        mPlayerInit.UpdateAction(mPlayerInfo.UserId, mPlayerSitOut);
                        break;
                    case PlayerState.AFK:
                        // Away, so HandId starts collecting the ids of hands played without this
                        // player.
                        mTemporarybreak = true;
                        mPlayerSitOut = PlayerSitOut.DisconnectionStatus;
                        mPlayerInit.UpdateAction(mPlayerInfo.UserId, mPlayerSitOut);
                        break;
                    case PlayerState.JoinRoom:
                    case PlayerState.ExitGame:
                    case PlayerState.GameOvcr:
                    case PlayerState.GiveUpGame:
                    case PlayerState.WitnessBattle:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 玩家的路点
        /// </summary>
        public JoinRoomPointRoom WayPointList
        {
            // Places the avatar at the first waypoint and aims it at that point's NextPoint.
            // WayPointList must contain at least one point. It also clears the away flag and picks
            // the chair that matches the path type.
            set
            {
                mTemporarybreak = false;
                mWayPointRoot = value;
                mChair = TexasDesk.instance.GetSelectChairinfo(mWayPointRoot.WayPointType);
                transform.position = mWayPointRoot.WayPointList[0].transform.position;
                targetWayNode = mWayPointRoot.WayPointList[0].NextPoint;
            }
        }

        public int GameAction
        {
            set
            {
                // Pauses the animator first. Cases that call PlayAnimation get a new speed during
                // that call, because the coroutine sets the speed before its first yield. Codes
                // 2–7 and any unlisted code leave the animator at speed 0.
                mAnimator.speed = 0;
                switch (value)
                {
                    case 1://移动
                        PlayerAction = PlayerAction.Move;
                        mIntoRoomAction = IntoRoomAction.Normal;
                        // PlayAnimation sets speed 1.5 synchronously, and the next line resets it
                        // to 1. Walking therefore plays at normal speed while the tween moves the
                        // body.
                        StartCoroutine(PlayAnimation(PlayerAction.Move, 1.5f));
                        mAnimator.speed = 1;
                        DOTweenMove();
                        break;
                    case 2://坐下
                        mIntoRoomAction = IntoRoomAction.Normal;
                        // The collider is turned off so the chair trigger cannot fire again.
                        // SitDownEnd then places the player on the seat without walking.
                        GetComponent<CapsuleCollider>().enabled = false;
                        SitDownEnd();

                        break;
                    case 3:
                    case 4:
                        mIntoRoomAction = IntoRoomAction.Normal;
                        GetComponent<CapsuleCollider>().enabled = false;
                        SitDownEnd();
                        break;
                    case 5:
                        break;
                    case 6:
                        mIntoRoomAction = IntoRoomAction.Normal;
                        GetComponent<CapsuleCollider>().enabled = false;
                        SitDownEnd();
                        break;
                    case 7:
                        break;
                    case 8://对自己的牌
                        PlayerAction = PlayerAction.LookCard;
                        StartCoroutine(PlayAnimation(PlayerAction.LookCard, 1.5f));

                        break;
                    case PlayerAnimationType.Fold://弃牌

                        PlayerAction = PlayerAction.Fold;
                        GameMusicSystem.instance.PlayMusic(GameMusic.Player, GameMusicConfig.GetGamePlayerMusic(PlayerAction.Fold, OutfitGender));
                        StartCoroutine(PlayAnimation(PlayerAction.Fold, 1.5f));

                        break;
                    case PlayerAnimationType.Check://让牌
                        PlayerAction = PlayerAction.Check;
                        GameMusicSystem.instance.PlayMusic(GameMusic.Player, GameMusicConfig.GetGamePlayerMusic(PlayerAction.Check, OutfitGender));
                        StartCoroutine(PlayAnimation(PlayerAction.Check, 1.5f));

                        break;
                    case PlayerAnimationType.Draw://摸牌
                        PlayerAction = PlayerAction.Draw;
                        StartCoroutine(PlayAnimation(PlayerAction.Draw, 1.5f));

                        break;
                    case PlayerAnimationType.Call://跟注
                        PlayerAction = PlayerAction.Call;
                        StartCoroutine(PlayAnimation(PlayerAction.Call, 1.5f));

                        break;
                    case PlayerAnimationType.AllIn://全押
                        PlayerAction = PlayerAction.All_In;
                        StartCoroutine(PlayAnimation(PlayerAction.All_In, 1.5f));

                        break;
                    case PlayerAnimationType.Win://打开底牌
                        PlayerAction = PlayerAction.Victory;
                        StartCoroutine(PlayAnimation(PlayerAction.Victory, 1.5f));

                        break;
                }
            }
        }

        /// <summary>
        /// Only runs logic while the player is away. It records each new hand id once and skips
        /// mExitHandid. For example, "a", "a", "b" gives [a, b]. When the player is not away, any
        /// value empties the list.
        /// </summary>
        public string HandId
        {
            set
            {
                if (mTemporarybreak)
                {
                    if (value != mExitHandid)
                    {

                        if (mStandHandIdList.Find(s => s == value) != null)
                        {
                            return;
                        }
                        mStandHandIdList.Add(value);
                    }
                }
                else
                {
                    mStandHandIdList.Clear();
                }
            }
        }
        /// <summary>
        /// Pushes every change to the panel straight away, so mPlayerInfo must already be set.
        /// </summary>
        public PlayerSitOut PlayerSitOut
        {
            set
            {
                mPlayerSitOut = value;
                mPlayerInit.UpdateAction(mPlayerInfo.UserId, mPlayerSitOut);
            }
            get
            {
                return mPlayerSitOut;
            }
        }
        #endregion

        /// <summary>
        ///  当玩家正在进行动画时，不能执行任何动作
        /// </summary>
        /// <returns>The play animation.</returns>
        public bool IsPlayAnimation()
        {
            // Returns true when the player is free for a new action, meaning the action is None or
            // Idle. Every other action, including Sit and ExitRoom, returns false.
            if (mPlayerAction == PlayerAction.None || mPlayerAction == PlayerAction.Idle)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resets all per-player state so a pooled avatar starts clean. It reloads the overhead
        /// panel, hides it, rebuilds the animator, rigidbody and collider settings, and attaches a
        /// fresh card anchor under the hand bone.
        /// </summary>
        void OnEnable()
        {
            //获取init
            mPlayerInit = LoadGameObjectManager.LoadPlayerInit(transform).GetComponent<PlayerInit>();
            // Keeps the panel's x anchor and fixes its y anchor at 1.6 above the avatar.
            mPlayerInit.GetComponent<RectTransform>().anchoredPosition = new Vector2(mPlayerInit.GetComponent<RectTransform>().anchoredPosition.x, 1.6f);

            mPlayerInit.gameObject.SetActive(false);
            mPlayerState = PlayerState.None;
            mPlayerSitOut = PlayerSitOut.None;
            mIntoRoomAction = IntoRoomAction.None;
            mSitDownAction = SitDownAction.None;
            mPlayerAnimation = null;
            // Clears the panel to no user with the None sit-out status.
            mPlayerInit.UpdateAction(string.Empty, mPlayerSitOut);
            mPlayerInit.UpdateAction(string.Empty, mPlayerSitOut);
            ExitImmediately = false;
            mFoldAndLeave = FoldAndLeave.None;
            mAnimator = GetComponent<Animator>();
            mAnimator.enabled = true;
            // The components are added on the first enable and reused after that, so the rigidbody
            // and collider settings come from GameInfoConfig each time.
            mRigidbody = GetComponent<Rigidbody>();
            if (mRigidbody == null)
            {
                mRigidbody = gameObject.AddComponent<Rigidbody>();
            }
            GameInfoConfig.AssignRigidbodyProperties(mRigidbody);
            mCollider = GetComponent<CapsuleCollider>();
            if (mCollider == null)
            {
                mCollider = gameObject.AddComponent<CapsuleCollider>();
            }
            mCollider.enabled = true;
            GameInfoConfig.AssignColliderProperties(mCollider);
            mAnimator.runtimeAnimatorController = GameInfoConfig.PlayerAnimator.runtimeAnimatorController;
            // The hand bone is located by the recursive name search below, and the card anchor is
            // loaded under it.
            mCardPos = LoadGameObjectManager.LoadPlayerCardPos(FindDeepChild(transform, "RightHandMiddle1")).transform;
        }

        /// <summary>
        /// Depth-first, pre-order search. The node itself is checked first, then each child subtree
        /// in child order, so the first match in that order wins. It returns null when no node in
        /// the subtree has that name.
        /// </summary>
        Transform FindDeepChild(Transform parent, string childName)
        {
            // 先检查当前节点
            if (parent.name == childName)
                return parent;

            // 遍历所有子节点
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                // 递归查找子节点的子节点
                Transform result = FindDeepChild(child, childName);
                if (result != null)
                    return result;
            }

            // 如果没有找到，返回 null
            return null;
        }


        /// <summary>
        /// 构建摊牌卡列表
        /// </summary>
        public void AddDrawCardList(CardPrefab _cardPrefab)
        {
            // Null is accepted and only triggers the count check. A card whose CardIndex is
            // already in the list is ignored. Once two cards are held and a leave is pending, code
            // 9 is sent to GameAction. This is how a leave that began with one card continues when
            // the second card arrives.
            if (_cardPrefab != null)
            {
                if (mDrawCardList.Find(s => s.Card.CardIndex == _cardPrefab.Card.CardIndex) == null)
                {
                    mDrawCardList.Add(_cardPrefab);
                }
            }

            if (mDrawCardList.Count >= 2)
            {
                //弃牌操作
                if (mExitImmediately)
                {
                    GameAction = 9;
                }

            }
        }

        /// <summary>
        /// One leg of the walk. The avatar turns to face the target on the Y axis over 0.2 s, then
        /// moves at a fixed 6 units per second. For example, 9 units away gives 1.5 s. Within 0.5
        /// units it skips the tween and goes straight to OnReachTarget without moving.
        /// OnReachTarget calls back here, so together they step through the waypoints.
        /// </summary>
        private void DOTweenMove()
        {
            // 计算到最终目标的距离
            float distance = (targetWayNode.transform.position - transform.position).magnitude;

            // 每次移动都更新朝向目标点（最终目标）的方向
            transform.DOLookAt(targetWayNode.transform.position, 0.2f, AxisConstraint.Y)
                     .SetEase(Ease.OutQuad);

            // 如果已经非常接近目标点，直接完成
            if (distance <= 0.5f)
            {
                OnReachTarget();
                return;
            }

            // 假设玩家匀速移动，根据剩余距离计算移动时间
            float moveDuration = distance / 6; // 假设玩家匀速移动速度为 6，可根据实际速度调整

            // 平滑移动到目标点
            transform.DOMove(targetWayNode.transform.position, moveDuration, false)
                     .SetEase(Ease.Linear)  // 确保平滑的移动
                     .OnComplete(OnReachTarget);  // 移动结束后跳转下一个路点
        }


        void OnReachTarget()
        {
            mNeedUpdateTarget = true;
            // Clears any physics velocity so drift does not carry into the next leg.
            mRigidbody.velocity = Vector3.zero;

            // GetPoint returning null for the current direction marks the end of the path.
            if (targetWayNode.GetPoint(mIntoRoomAction) == null)
            {
                if (mTemporarybreak)
                {
                    // An away or leaving player at the end of the path is handed to GameControl
                    // for removal, and the static clip set is cleared.
                    GameControl.instance.DisGamePlayer(this);
                    OnDestroyStatic();
                    return;
                }

                switch (mIntoRoomAction)
                {
                    case IntoRoomAction.Normal:
                        //玩家到达座位面向桌子
                        transform.LookAt(mWayPointRoot.ChairPoint.transform);
                        break;
                    case IntoRoomAction.Error:
                        OnDestroyStatic();
                        GameControl.instance.DisGamePlayer(this);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (mIntoRoomAction)
                {
                    case IntoRoomAction.Normal:
                        // Normal entry walks forward through NextPoint. Error walks backwards
                        // through LastPoint toward the entrance.
                        targetWayNode = targetWayNode.NextPoint;
                        break;
                    case IntoRoomAction.Error:
                        targetWayNode = targetWayNode.LastPoint;
                        break;
                    default:
                        break;
                }

                DOTweenMove();
            }
        }

        /// <summary>
        /// 碰撞检测
        /// </summary>
        /// <param name="other"></param>
        void OnTriggerEnter(Collider other)
        {
            // Reaching a chair ends the walk. Tweens are killed without firing OnComplete, the
            // target is cleared and the collider is disabled so this runs only once. The action is
            // reset to None, and the SitDown clip starts at speed 1 facing the chair's rotation.
            if (other.transform.tag == "Chair")
            {
                Debugger.Log("Chair;");
                mRigidbody.velocity = Vector3.zero;
                mCollider.enabled = false;
                transform.DOKill();
                targetWayNode = null;
                mAnimator.speed = 0;
                mPlayerAction = PlayerAction.None;
                if (mChair != null)
                {
                    //玩家根据进入的椅子面向桌子的朝向，旋转坐下
                    transform.DORotate(new Vector3(0, mChair.Rotation, 0), 0.2f).SetEase(Ease.OutQuad);
                }
                StartCoroutine(PlayAnimation(PlayerAction.SitDown, 1f)); 
                mAnimator.speed = 1;
            }
        }

        /// <summary>
        /// 玩家椅子上入座动作结束
        /// </summary>
        void SitDownEnd()
        {
            // Normal: the avatar is snapped to SitPosition, the state for the current
            // mPlayerAction is played, and the avatar is rotated to the chair. Then the player is
            // bound to the panel and the chair pool. Error: the player leaves instead.
            switch (mIntoRoomAction)
            {
                case IntoRoomAction.Normal:
                    //点击站起
                    mSitDownAction = SitDownAction.Yes;

                    //玩家坐下位置
                    transform.position = mChair.SitPosition;

                    mAnimator.Play(GameObjectConfig.GetAnimationName(mPlayerAction));
                    //玩家根据进入的椅子面向桌子的朝向，旋转坐下
                    transform.DORotate(new Vector3(0, mChair.Rotation, 0), 0.2f).SetEase(Ease.OutQuad);

                    // The local player joining a room does not bind yet. It reports the seat to
                    // the server as WitnessBattle while a hand is in progress (non-empty HandId),
                    // otherwise as ParticipationGame.
                    if (mPlayerInfo.UserId == GameInfoManager.PlayerId)
                    {
                        switch ((PlayerState)mPlayerInfo.PlayerAction)
                        {
                            case PlayerState.JoinRoom:
                                if (GameControl.instance.HandId != string.Empty)
                                {
                                    MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.WitnessBattle);
                                }
                                else
                                {
                                    MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);
                                }

                                break;
                            case PlayerState.ParticipationGame:
                            case PlayerState.GameOvcr:
                            case PlayerState.GiveUpGame:
                            case PlayerState.WitnessBattle:
                            case PlayerState.AFK:

                                //玩家头像信息
                                mPlayerInit.PlayerInfo = mPlayerInfo;
                                // The pool's owner is set before the state and info are pushed, so
                                // the pool already points at this controller when they arrive.
                                mChair.PlayerCardPool.PlayerControl = this;
                                //设置玩家状态
                                PlayerState = (PlayerState)mPlayerInfo.PlayerAction;
                                //当前玩家状态
                                GameBasePanel.instance.Chair = mChair;
                                //玩家信息
                                mChair.PlayerCardPool.SetPlayerInfo(mPlayerInfo);
                                break;
                            case PlayerState.ExitGame:

                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        mPlayerInit.PlayerInfo = mPlayerInfo;
                        mChair.PlayerCardPool.PlayerControl = this;
                        //设置玩家状态
                        PlayerState = (PlayerState)mPlayerInfo.PlayerAction;
                        mChair.PlayerCardPool.SetPlayerInfo(mPlayerInfo);
                    }

                    break;
                case IntoRoomAction.Error:
                    LeaveGame();
                    break;
            }

        }

        /// <summary>
        ///  玩家退出玩法
        /// </summary>
        public void LeaveGame()
        {
            // When the chair pool does not need a fold, the player is torn down at once. Card and
            // chip pools are freed, the user is removed from both player maps, the chair pool is
            // reset and hidden, and the player is marked away so the exit walk ends in removal.
            // Otherwise code 9 is sent to GameAction and no teardown happens here.
            if (!mChair.PlayerCardPool.IfNeedFold)
            {
                PlayingCardsPool.instance.DisPlayerCounterfeitCardPool(mPlayerInfo.UserId);
                HideChipsPool.instance.DestroyPlayerChipsPool(mPlayerInfo.UserId);
                GameManager.GamePlayerDis.Remove(mPlayerInfo.UserId);
                GameControl.instance.PlayerDic.Remove(mPlayerInfo.UserId);
                // Closes as many chips as the coin area currently holds children.
                mChair.PlayerCardPool.CloseChip(mChair.PlayerCardPool.CoinArea.transform.childCount);
                //初始化玩家卡池
                mChair.PlayerCardPool.ExitGame();
                mChair.PlayerCardPool.ResetCardPool();
                mChair.PlayerCardPool.BlindInjection = false;
                mChair.PlayerCardPool.gameObject.SetActive(false);
                //关闭,玩家信息


                mChair.PlayerCardPool.UpdatePlayerInfo(null);
                mChair.PlayerCardPool.PlayerControl = null;
                mChair.PlayerCardPool.SetPlayerInfo(null);
                mTemporarybreak = true;
                mPlayerInit.gameObject.SetActive(false);
                // Registers this controller once in the leave map, keyed by the controller itself.
                if (!GameControl.instance.LeavePlayerDic.ContainsKey(this))
                {
                    GameControl.instance.LeavePlayerDic.Add(this, mPlayerInfo.UserId);

                }
                // Set on the field, so no Error cleanup runs, and the walk that follows advances
                // forward through NextPoint.
                mIntoRoomAction = IntoRoomAction.Normal;
                mPlayerInit.gameObject.SetActive(false);
                StartCoroutine(PlayAnimation(PlayerAction.StandUp, 1f));
            }
            else
            {
                //发送弃牌
                GameAction = 9;
            }
        }

        /// <summary>
        /// 当已经有玩家在座位上时，再进一次玩家，将该座位上的玩家赋值给新进来的玩家
        /// </summary>
        public void PleaseReceiveFollowingInfo()
        {

            // Binds the player to a chair only if the chair pool has no PlayerInfo yet. If one is
            // already set, the method returns without changing anything. States outside the four
            // listed are ignored.
            switch ((PlayerState)mPlayerInfo.PlayerAction)
            {
                case PlayerState.ParticipationGame:
                case PlayerState.GameOvcr:
                case PlayerState.WitnessBattle:
                case PlayerState.AFK:

                    if (mChair.PlayerCardPool.PlayerInfo != null)
                    {
                        return;
                    }
                    //玩家头像信息
                    mPlayerInit.PlayerInfo = mPlayerInfo;
                    mChair.PlayerCardPool.PlayerControl = this;
                    //设置玩家状态
                    PlayerState = (PlayerState)mPlayerInfo.PlayerAction;
                    mChair.PlayerCardPool.SetPlayerInfo(mPlayerInfo);

                    // The local-player check here compares against App.instance.UserId, while
                    // other methods use GameInfoManager.PlayerId.
                    if (mPlayerInfo.UserId == App.instance.UserId)
                    {
                        //当前玩家状态
                        GameBasePanel.instance.Chair = mChair;
                    }
                    break;
                case PlayerState.ExitGame:
                case PlayerState.GiveUpGame:
                case PlayerState.None:
                case PlayerState.JoinRoom:
                default:
                    break;
            }
        }


        /// <summary>
        /// Because this callback exists, Unity hands root motion to this script. Each frame the
        /// clip's delta is applied with its x component dropped, so only y and z movement reaches
        /// the transform.
        /// </summary>
        void OnAnimatorMove()
        {
            if (mAnimator)
            {
                Vector3 newPosition = mAnimator.deltaPosition;
                newPosition.x = 0;
                transform.position += newPosition;
            }
        }

        /// <summary>
        /// When the same action is requested while its clip is still under 1.0 normalized time, the
        /// method sets the speed and waits one frame, then restarts the action anyway. Actions with
        /// no config are cross-faded by name and end with no follow-up.
        /// </summary>
        private IEnumerator PlayAnimation(PlayerAction action, float speed)
        {
            // 若与上次播放动作相同，且当前动作未完全播放完，则等待播放完成
            if (mLastPlayedAction == action)
            {
                // 检查动画进度是否未结束（根据归一化时间判断）
                AnimatorStateInfo animInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                if (animInfo.normalizedTime < 1.0f)
                {
                    mAnimator.speed = speed;
                    yield return null;
                }
            }
            // 更新上次播放的动作
            mLastPlayedAction = action;
            PlayerAnimation _playerAnimation = PlayerAnimationConfig.GetPlayerAnimation(action);

            if (_playerAnimation == null)
            {
                mAnimator.CrossFade(GameObjectConfig.GetAnimationName(action), 0f, 0);
                mAnimator.speed = speed;
                yield break;
            }

            for (int i = 0; i < _playerAnimation.mAnimationClipInfoList.Count; i++)
            {
                AnimationClipInfo _animationClipInfo = _playerAnimation.mAnimationClipInfoList[i];
                // The animator state is looked up by the clip's name, so the state must share that
                // name.
                int stateHash = Animator.StringToHash(_animationClipInfo.mAnimationClip.name);
                mAnimator.CrossFade(stateHash, 0f, 0);
                mAnimator.speed = speed;
                // The crossfade takes effect on a later frame, so the method waits for the state
                // to become current before checking its progress.
                yield return new WaitUntil(() => mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == stateHash);

                while (true)
                {
                    AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                    // A clip counts as finished at normalized time 1.0. The named follow-up then
                    // starts, and the next clip in the list begins at once, so coroutine
                    // follow-ups run alongside the next clip. For example, with clips [A:
                    // "PlayerBot", B: "PlayerAnimationEnd"], chips move while B plays. Unknown
                    // names do nothing.
                    if (stateInfo.shortNameHash == stateHash && stateInfo.normalizedTime >= 1.0f)
                    {
                        switch (_animationClipInfo.mFuntionName)
                        {
                            case "PlayerBot":
                                StartCoroutine(PlayerBot());
                                break;
                            case "LookCardOver":
                                LookCardOver();
                                break;
                            case "TakeCardSequence":
                                StartCoroutine(TakeCardSequence());
                                break;
                            case "DiscardSequence":
                                StartCoroutine(DiscardSequence());
                                break;
                            case "PlayerAnimationEnd":
                                StartCoroutine(PlayerAnimationEnd());
                                break;
                            case "DrawDisCardSmoothly":
                                StartCoroutine(DrawDisCardSmoothly());
                                break;
                            case "VictoryOver":
                                VictoryOver();
                                break;
                            default:
                                break;
                        }
                        break; // 当前动画播放完毕，跳出循环；下次再检查同一动画则需要等待进度重置
                    }
                    yield return null;
                }
            }
        }
        /// <summary>
        /// Static, so it is shared by every PlayerControl. OnDestroyStatic clears it for all
        /// instances at once.
        /// </summary>
        private static readonly HashSet<AnimationClip> _processedClips = new HashSet<AnimationClip>();
        /// <summary>
        /// 主动退出玩法
        /// </summary>
        public async Task ExitRoomAction()
        {
            try
            {
                // Each call replaces the token source. StopExit can cancel only the most recent
                // 300 ms wait.
                mPlayerExit = new CancellationTokenSource();
                //退出动作
                await Task.Delay(300, mPlayerExit.Token);
                // Unlike LeaveGame, this also discards the seat's chips to the desk and removes
                // the player from TexasDesk's list. It does not check whether a fold is needed.
                mChair.PlayerCardPool.LeaveTexasDeskDiscardChips();
                PlayingCardsPool.instance.DisPlayerCounterfeitCardPool(mPlayerInfo.UserId);
                HideChipsPool.instance.DestroyPlayerChipsPool(mPlayerInfo.UserId);
                mChair.PlayerCardPool.CloseChip(mChair.PlayerCardPool.CoinArea.transform.childCount);
  
                //初始化玩家卡池
                mChair.PlayerCardPool.ExitGame();
                mChair.PlayerCardPool.ResetCardPool();
                mChair.PlayerCardPool.BlindInjection = false;
                mChair.PlayerCardPool.gameObject.SetActive(false);
                //关闭,玩家信息
                mChair.PlayerCardPool.UpdatePlayerInfo(null);
                mChair.PlayerCardPool.PlayerControl = null;
                mChair.PlayerCardPool.SetPlayerInfo(null);
                mTemporarybreak = true;
                mPlayerInit.gameObject.SetActive(false);
                // When no entry matches, Find returns null, and removing null leaves the list
                // unchanged.
                TexasDesk.instance.GamePlayerInfoList.Remove(TexasDesk.instance.GamePlayerInfoList.Find(s => s.UserId == mPlayerInfo.UserId));
                GameManager.GamePlayerDis.Remove(mPlayerInfo.UserId);

                // ExitRoom stays set while StandUp plays, because PlayAnimation does not change
                // PlayerAction, so IsPlayAnimation keeps reporting the player as busy.
                PlayerAction = PlayerAction.ExitRoom;
                GameControl.instance.PlayerDic.Remove(mPlayerInfo.UserId);
                if (!GameControl.instance.LeavePlayerDic.ContainsKey(this))
                {
                    GameControl.instance.LeavePlayerDic.Add(this, mPlayerInfo.UserId);
                }
                StartCoroutine(PlayAnimation(PlayerAction.StandUp, 1f));
                mPlayerExit = null;
            }
            catch (Exception)
            {
                Debugger.LogError("取消退出");
          
            }
        }
        public void StopExit() {
            // Only has an effect during the 300 ms wait. After the exit completes, the field is
            // null again.
            if (mPlayerExit != null)
            {
                mPlayerExit.Cancel();
            }
        }
        void StandUpAnimationPlayOver()
        {
            // The exit path is chosen by casting the chair number to a WayPointType. Code 1 then
            // walks forward along it, and since leaving set the away flag, the end of the path
            // removes the player.
            targetWayNode = ExitRoomRoot.instance.GetWayPointRoot((WayPointType)mPlayerInfo.PlayerChair).ExitWayPointList[0];
            Debugger.Log(targetWayNode);
            mNeedUpdateTarget = true;
            GameAction = 1;
        }

        private IEnumerator TakeCardSequence()
        {
            // Hands the anchor and the held-card list to the chair pool and waits until it
            // finishes taking the cards.
            yield return StartCoroutine(mChair.PlayerCardPool.TakeCard(mCardPos, mDrawCardList));
        }

        //弃牌动画
        private IEnumerator DiscardSequence()
        {
            // Sends each held card, one after another, to the croupier's fold position, skipping
            // null entries. Clearing the list afterwards is what lets PlayerAnimationEnd see zero
            // cards and exit.
            for (int i = 0; i < mDrawCardList.Count; i++)
            {
                if (mDrawCardList[i] != null)
                {
                    yield return StartCoroutine(mDrawCardList[i].SetFoldTransform(TexasDesk.instance.CroupierControl.FoldCardPosition));
                }
            }
            mDrawCardList.Clear();
        }

        public void DrawTakeCard()
        {
            // Reparents every held card under the hand anchor. An entry that has been destroyed
            // would make SetParent fail.
            for (int i = 0; i < mDrawCardList.Count; i++)
            {
                mDrawCardList[i].transform.SetParent(mCardPos);

            }
        }

        /// <summary>
        /// 派发公共牌
        /// </summary>
        /// <returns>The disc card smoothly.</returns>
        private IEnumerator DrawDisCardSmoothly()
        {
            // Waits one frame, then passes the cards currently under the hand to the chair pool,
            // only if there are any.
            yield return null;
            if (mCardPos.childCount > 0)
            {
                yield return StartCoroutine(mChair.PlayerCardPool.DrawCard(CardPrefabArray));
            }
        }

        /// <summary>
        /// 玩家下注动作
        /// </summary>
        /// <returns>The play action.</returns>
        private IEnumerator PlayerBot()
        {
            // Waits until the end of the frame before the chair pool shows the bet chips.
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(mChair.PlayerCardPool.ShouBottomChipsPoint());
        }

        /// <summary>
        /// 其他玩家离开
        /// </summary>
        /// <returns>The leave game.</returns>
        public async Task OtherPlayerLeaveGame()
        {
            // Written to the field directly. It skips the Error cleanup, and the mExitImmediately
            // writes below also skip setting FoldAndLeave to Folding.
            mIntoRoomAction = IntoRoomAction.Normal;
            Debugger.Log(mDrawCardList.Count);
            // With no cards held the player leaves straight away; with two or more held they fold
            // first, and PlayerAnimationEnd finishes the exit after the fold animation. With
            // exactly one card the leave flag is set, so the fold starts once the second card
            // arrives.
            if (mDrawCardList.Count == 0)
            {
                await ExitRoomAction();

            }
            else if (mDrawCardList.Count >= 2)
            {
                mExitImmediately = true;
                GameAction = 9;
            }
            else
            {
                mExitImmediately = true;
            }
        }


        private IEnumerator PlayerAnimationEnd()
        {

            Debugger.Log(" 玩家动作结束");
            Debugger.Log("mExitImmediately  " + mExitImmediately);
            yield return null;
            // With a leave pending, the player is marked StartLeave, and the bot queue advances
            // and chips are collected only when the next stop is RequestSettle. With no cards left
            // the exit starts without waiting for it; otherwise code 9 is sent again.
            if (mExitImmediately)
            {
                yield return null;
                mFoldAndLeave = FoldAndLeave.StartLeave;
                NextStopAction _NextStopAction = TexasDesk.instance.GetPlayerBotNextStop(mPlayerInfo.UserId);
                switch (_NextStopAction)
                {
                    case NextStopAction.RequestSettle:
                        TexasDesk.instance.UpdatePlayerBotQueue();
                        MessageSendScript.RequestCollectChipsRep();
                        TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                        break;
                    default:
                        break;
                }

                if (mDrawCardList.Count == 0)
                {
                    mChair.PlayerCardPool.CloseMemorialTabletList();
                    ExitRoomAction();

                }
                else
                {
                    //判断玩家离开牌局的动作
                    GameAction = 9;

                }
            }
            else
            {
                yield return null;
                // On a normal turn end, None and NestPlayerBot only advance the bot queue.
                // RequestSettle and DealNextCard also ask the server to collect chips and return
                // bet chips to the main pot. Then the player goes back to Idle.
                NextStopAction _NextStopAction = TexasDesk.instance.GetPlayerBotNextStop(mPlayerInfo.UserId);
                //判断玩家下注的行为 玩家下小盲
                switch (_NextStopAction)
                {
                    case NextStopAction.None:
                    case NextStopAction.NestPlayerBot:
                        TexasDesk.instance.UpdatePlayerBotQueue();
                        break;
                    case NextStopAction.RequestSettle:

                    case NextStopAction.DealNextCard:
                        {
                            TexasDesk.instance.UpdatePlayerBotQueue();
                            MessageSendScript.RequestCollectChipsRep();
                            TexasDesk.instance.CroupierControl.BetChipsReturnToMainPot();
                        }

                        break;
                    default:

                        break;
                }
                PlayerAction = PlayerAction.Idle;
                StartCoroutine(PlayAnimation(PlayerAction, 1f));
            }
        }

        public void CloseCard()
        {
            //关闭牌面
            if (mCardPos.childCount > 0)
            {
                // Runs once per child and always takes child 0. Each Put call must move that card
                // out from under the anchor so the next pass sees the next card. The local
                // player's cards return to the shared pool, and other players' cards return to
                // their per-user counterfeit pool.
                for (int i = mCardPos.childCount - 1; i >= 0; i--)
                {
                    if (mCardPos.GetChild(0) != null)
                    {
                        if (mPlayerInfo.UserId == GameInfoManager.PlayerId)
                        {
                            PlayingCardsPool.instance.PutCard(mCardPos.GetChild(0).gameObject);
                        }
                        else
                        {
                            PlayingCardsPool.instance.PutPlayerCounterfeitCard(mPlayerInfo.UserId, mCardPos.GetChild(0).GetComponent<CardPrefab>());
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 立即删除
        /// </summary>
        /// <returns></returns>
        public async Task DeleteImmediately() {
            // Same teardown as ExitRoomAction, but with no delay, no cancellation and no stand-up
            // animation, and it runs synchronously to the end. Each held card is first sent
            // through LeavePlayerFoldCard, and the list is not cleared.
            if (mDrawCardList.Count >= 0)
            {
                for (int i = 0; i < mDrawCardList.Count; i++)
                {
                    mDrawCardList[i].LeavePlayerFoldCard();
                }
            }
            mChair.PlayerCardPool.LeaveTexasDeskDiscardChips();
            PlayingCardsPool.instance.DisPlayerCounterfeitCardPool(mPlayerInfo.UserId);
            HideChipsPool.instance.DestroyPlayerChipsPool(mPlayerInfo.UserId);
            mChair.PlayerCardPool.CloseChip(mChair.PlayerCardPool.CoinArea.transform.childCount);

            //初始化玩家卡池
            mChair.PlayerCardPool.ExitGame();
            mChair.PlayerCardPool.ResetCardPool();
            mChair.PlayerCardPool.BlindInjection = false;
            mChair.PlayerCardPool.gameObject.SetActive(false);
            //关闭,玩家信息
            mChair.PlayerCardPool.UpdatePlayerInfo(null);
            mChair.PlayerCardPool.PlayerControl = null;
            mChair.PlayerCardPool.SetPlayerInfo(null);
            mTemporarybreak = true;
            mPlayerInit.gameObject.SetActive(false);
            TexasDesk.instance.GamePlayerInfoList.Remove(TexasDesk.instance.GamePlayerInfoList.Find(s => s.UserId == mPlayerInfo.UserId));
            GameManager.GamePlayerDis.Remove(mPlayerInfo.UserId);

            PlayerAction = PlayerAction.ExitRoom;
            GameControl.instance.PlayerDic.Remove(mPlayerInfo.UserId);
            if (!GameControl.instance.LeavePlayerDic.ContainsKey(this))
            {
                GameControl.instance.LeavePlayerDic.Add(this, mPlayerInfo.UserId);
            }
        }

        /// <summary>
        /// Clears the clip set shared by all instances, not just this player's.
        /// </summary>
        private static void OnDestroyStatic()
        {
            // 类销毁时清理静态数据
            _processedClips.Clear();
        }

        /// <summary>
        /// Stops the animator and zeroes velocity so a pooled avatar does not keep moving while
        /// inactive. OnEnable turns the animator back on.
        /// </summary>
        void OnDisable()
        {
            if(mAnimator != null)
            {
                mAnimator.StopPlayback(); // 强制停止动画
                mAnimator.enabled = false;
            }
           
            if (mRigidbody != null)
            {
                mRigidbody.velocity = Vector3.zero; // 确保速度归零
            }
        }

void OnDestroy()
        {
            // Killing the tweens here stops OnComplete callbacks such as OnReachTarget from firing
            // on a destroyed player. Stopping coroutines does the same for clip follow-ups.
            transform.DOKill();
                if (mAnimator != null)
            {
                mAnimator.enabled = false;
            }
            StopAllCoroutines();
        }
    }
}
