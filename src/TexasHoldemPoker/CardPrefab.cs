/*
 * Moves one playing card on the table with DOTween to a target transform and settles it there
 * according to its CardAction. PlayerCardInfo sets the data for a hole card and PublicCard for a
 * community card. DealCards, DrawCard or the SetFoldTransform coroutine then start a move, each
 * setting mSendCD to Start. OnReachTarget runs its branch once per move. Hole cards report to
 * GameControl, the seat's card pool, the UI and the server; public cards light the UI and notify
 * the server; folded cards return to the croupier.
 */
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class CardPrefab : MonoBehaviour
    {
        Layout mLayout; //牌面

        SendCD mSendCD;       //发牌状态

        Card mCard;           //牌面信息

        CardAction mCardAction;  //发牌的种类

        private Animator mAnimator; //动画机

        PlayerCardInfo mPlayerCardInfo;  //玩家牌面信息

        PublicCardPos mPublicCardPos;  //公共牌面

        Transform mTargetTransform;

        /// <summary>
        /// Reset to false on each enable and set true on the first public-card arrival.
        /// </summary>
        private bool mSendCompleted;

        public string UserID
        {
            get
            {
                // mPlayerCardInfo is only assigned in PlayerCardInfo, so reading UserID before
                // that call throws a NullReferenceException.
                return mPlayerCardInfo.mUserId;
            }
        }

        public Card Card
        {
            get
            {
                return mCard;
            }
        }
        public Layout Layout
        {
            get
            {
                return mLayout;
            }

        }

        public Transform DealCards
        {
            set
            {
                // Keeps the CardAction already chosen by PlayerCardInfo or PublicCard, so one of
                // those must run before a deal starts.
                mTargetTransform = value;
                mSendCD = SendCD.Start;
                transform.localScale = Vector3.one * 3.4f;
                // Only hole cards carry player card info; they are marked as shown before the card
                // is activated and sent off.
                if (mCardAction == CardAction.UnPublicCard)
                {
                    mPlayerCardInfo.mShow = true;
                }
                gameObject.SetActive(true);
                StartMoveToTarget();
            }
        }

        public Transform DrawCard
        {
            set
            {
                // Unlike DealCards, this changes neither scale nor activation. The DrawCard
                // arrival branch reads mPlayerCardInfo, so PlayerCardInfo must have been called
                // first.
                mSendCD = SendCD.Start;
                mCardAction = CardAction.DrawCard;
                mTargetTransform = value;
                StartMoveToTarget();
            }
        }

        public System.Collections.IEnumerator SetFoldTransform(Transform transform)
        {
            // Waits one frame before reparenting to the fold target and moving there. It must be
            // started with StartCoroutine, and the parameter hides the component's own transform,
            // hence this.transform below.
            yield return null;
            mSendCD = SendCD.Start;
            mCardAction = CardAction.FoldCard;
            this.transform.SetParent(transform);
            mTargetTransform = transform;
            StartMoveToTarget();
        }

        public string PlayAnimation
        {
            set
            {
                // Each assignment restarts the named animator state and sets playback speed to
                // 1.5.
                mAnimator.Play(value);
                mAnimator.speed = 1.5f;
            }
        }

        private void OnEnable()
        {
            // The Animator is fetched and reset to the "None" state on every enable, so a
            // reactivated card starts without a running animation.
            mAnimator = GetComponent<Animator>();
            mAnimator.Play("None");
            mSendCompleted = false;
        }

        /// <summary>
        /// 监听玩家的手牌
        /// </summary>
        /// <param name="_playerCardInfo"></param>
        public void PlayerCardInfo(PlayerCardInfo _playerCardInfo)
        {
            // The card index is cast straight onto the Layout enum. The card is turned to the
            // seat's rotation minus 180 degrees and is only activated when mShow is set.
            mCard = _playerCardInfo.mCard;
            mCardAction = CardAction.UnPublicCard;
            mPlayerCardInfo = _playerCardInfo;
            mLayout = (Layout)mPlayerCardInfo.mCard.CardIndex;
            transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId) - 180, 0);
            gameObject.SetActive(_playerCardInfo.mShow);
            // The card is added to the player's DrawCardList only when the user has a chair and
            // that chair has player info.
            if (TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId) != null)
            {
                if (TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId).PlayerCardPool.PlayerInfo != null)
                {
                    TexasDesk.instance.GetUserChair(_playerCardInfo.mUserId).PlayerCardPool.PlayerControl.DrawCardList.Add(this);
                }
            }
        }

        /// <summary>
        /// 显示公共牌
        /// </summary>
        /// <param name="_card"></param>
        /// <param name="_bool"></param>
        /// <param name="_parent"></param>
        public void PublicCard(Card _card, bool _bool, Transform _parent)
        {
            // Parents the card directly at the slot with zero local position. A shown card gets
            // the z 180 rotation also used on public-card arrival, while a hidden card keeps its
            // previous rotation.
            mCard = _card;
            transform.parent = _parent;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one * 3.4f;
            mCardAction = CardAction.PublicCard;
            gameObject.SetActive(_bool);
            if (_bool)
            {
                transform.eulerAngles = new Vector3(0, 0, 180);
            }
        }

        public void LeavePlayerFoldCard()
        {
            // Snaps the card to the croupier's fold position without any move and hands it to
            // FindCard, the same end state the FoldCard arrival branch reaches after a move.
            mCardAction = CardAction.FoldCard;
            transform.SetParent(TexasDesk.instance.CroupierControl.FoldCardPosition);
            transform.localPosition = Vector3.zero;
            transform.eulerAngles = new Vector3(0, 0, 0);
            TexasDesk.instance.CroupierControl.FindCard(this);
        }

        private void StartMoveToTarget()
        {
            // Without a target the card stays where it is and no arrival logic runs.
            if (mTargetTransform == null)
            {
                return;
            }
            Vector3 direction = mTargetTransform.position - transform.position;
            float distance = direction.magnitude;

            // Targets within 0.5 units count as reached immediately and skip the tween.
            if (distance <= 0.5f) // 可以调整阈值
            {
                OnReachTarget();
                return;
            }

            // 根据距离调整动画持续时间
            float duration = distance / 15f; // 根据距离比例调整速度

            // Duration is distance / 15, a constant 15 units per second with a linear ease; for
            // example, 30 units takes 2 seconds.
            transform.DOMove(mTargetTransform.position, duration)
                .SetEase(Ease.Linear)
                .OnComplete(OnReachTarget);
        }

        private void OnReachTarget()
        {
            // mSendCD guards each move: only the first arrival after Start runs a branch, and
            // later calls are ignored until a new move sets Start again.
            if (mSendCD == SendCD.Start)
            {
                mSendCD = SendCD.CD;
                switch (mCardAction)
                {
                    case CardAction.PublicCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.eulerAngles = new Vector3(0, 0, 180);
                        transform.localScale = Vector3.one * 3.4f;
                        GameBasePanel.instance.UILightPublicCard(mCard);
                        // Set on the first public-card arrival; clearing happens only in OnEnable.
                        if (!mSendCompleted)
                        {
                            mSendCompleted = true;
                        }

                        //告诉服务器发公共牌发完了
                        MessageSendScript.RequestPublicCarddisplayCompleted(mCard);
                        break;
                    case CardAction.UnPublicCard:
                        Debugger.Log("发牌到达玩家座位");
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector3.one * 3.4f;
                        // The player control and the chair are each looked up and null-checked, so
                        // a missing one skips only its own step.
                        if (GameControl.instance.GetPlayerControl(mPlayerCardInfo.mUserId) != null)
                        {
                            GameControl.instance.GetPlayerControl(mPlayerCardInfo.mUserId).AddDrawCardList(this);
                        }

                        if (TexasDesk.instance.GetUserChair(mPlayerCardInfo.mUserId) != null)
                        {
                            TexasDesk.instance.GetUserChair(mPlayerCardInfo.mUserId).PlayerCardPool.LookCard();
                        }

                        transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId) - 180, 0);
                        GameBasePanel.instance.SetBestUICard(mPlayerCardInfo);
                        // The completion goes to the server unless the local player's control
                        // exists and has ExitImmediately set. The
                        // DealPlayerCardInitGlobalControlList call below runs either way.
                        if (GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId) == null || !GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId).ExitImmediately) //立即离开C牌不发送
                        {
                            MessageSendScript.RequestPlayerCarddisplayCompleted(mPlayerCardInfo.mUserId, mPlayerCardInfo.mCard);

                        }
                        MessageReceivingScript.instance.DealPlayerCardInitGlobalControlList();
                        break;
                    case CardAction.FoldCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        transform.eulerAngles = new Vector3(0, 0, 0);
                        TexasDesk.instance.CroupierControl.FindCard(this);
                        break;
                    case CardAction.DrawCard:
                        transform.SetParent(mTargetTransform);
                        transform.localPosition = Vector3.zero;
                        // Uses the seat rotation without the -180 offset applied to dealt hole
                        // cards, plus a z rotation of 180.
                        transform.eulerAngles = new Vector3(0, TexasDesk.instance.GetRotation(mPlayerCardInfo.mUserId), 180);
                        transform.localScale = Vector3.one * 3.4f;
                        break;
                }
                // Clearing the target makes a later StartMoveToTarget without a new target return
                // at once.
                mTargetTransform = null;
            }
        }
        public void PlayAnimationEnd()
        {
            mAnimator.Play("None");
        }

        private void OnDestroy()
        {
            // Kills tweens on the transform and any tween targeting this component, so an
            // OnComplete callback cannot reach OnReachTarget on a destroyed card.
            transform.DOKill();
            DOTween.Kill(this);
        }
    }
}
