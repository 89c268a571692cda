/*
 * A pot chip that, once WinChair is assigned, slides with DOTween to that chair's coin area. On
 * arrival it is handed to the chair's PlayerCardPool.WinChip, or destroyed through TexasDesk when
 * the chair has no chip pool.
 */
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class Chip : MonoBehaviour
    {
        private Chair mWinChair;

        [SerializeField] private ChipType mChipType;

        public ChipType ChipType
        {
            get
            {
                return mChipType;
            }
        }

        public Chair WinChair
        {
            set
            {
                mWinChair = value;
                StartMoving();
            }
        }

        private void OnEnable()
        {
            // Cleared on enable so a reactivated chip has no winner until WinChair is set again.
            mWinChair = null;
        }

        /// <summary>
        /// 开启筹码移动
        /// </summary>
        private void StartMoving()
        {
            // Without a chair or card pool the chip stays where it is and never reaches the
            // arrival step.
            if (mWinChair == null || mWinChair.PlayerCardPool == null) return;
            
            Vector3 targetPos = mWinChair.PlayerCardPool.CoinArea.transform.position;
            float distance = Vector3.Distance(targetPos, transform.position);

            // Within 0.1 units the chip counts as arrived at once. Otherwise it travels at 10
            // units per second, so 5 units takes 0.5 seconds.
            if (distance <= 0.1f)
            {
                OnReachedTarget();
                return;
            }

            // 使用DOTween移动到目标位置
            transform.DOMove(targetPos, distance / 10f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // 确保在移动完成后，主角色仍然存在
                    OnReachedTarget();
                    return;
                });
        }

        private void OnReachedTarget()
        {
            // Checked again on arrival because the tween finishes later; Unity's null comparison
            // also treats a chair destroyed in the meantime as null.
            if (mWinChair == null || mWinChair.PlayerCardPool == null) return;
            
            if (mWinChair.PlayerCardPool.PlayerChipsPool == null)
            {
                TexasDesk.instance.DestroyGameObject(gameObject);
                return;
            }
            mWinChair.PlayerCardPool.WinChip(gameObject);
        }
    }
}
