/*
 * A preset pot-fraction raise button, such as half or three-quarters of the pot. The amount is
 * mPot times GameBasePanel.PotNumber. Whether the button can be pressed is decided only on enable.
 * A click sends a Raise request for that amount, capped at the player's drag-in chips, then locks
 * and hides RaisePanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class UIPot : MonoBehaviour
    {
        /// <summary>
        /// 存放加注倍数 1/2 2/3 3/4
        /// </summary>
        public int mSliderValue;

        /// <summary>
        /// 卡池内的筹码
        /// </summary>
        public float mPot;

        [SerializeField] private Button mButton;

        private void OnEnable()
        {
            // Amounts below the big blind disable the button. Otherwise TexasDesk decides.
            // Example: pot 600 × 0.5 = 300, which is then checked against the big blind.
            if (mPot * GameBasePanel.instance.PotNumber >= GameInfoManager.RoomBigBlind)
            {
                mButton.interactable = (TexasDesk.instance.CheckBetCondition((int)(mPot * GameBasePanel.instance.PotNumber)));
            }
            else
            {
                mButton.interactable = false;
            }
        }

        private void Start()
        {
            mButton.onClick.AddListener(() =>
                {
                    // Players who cannot cover the fraction send all their drag-in chips instead.
                    // The (int) cast truncates, so 0.75 × 333 = 249.75 sends 249.
                    if (GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo.DragInChip < (int)(GameBasePanel.instance.PotNumber * mPot))
                    {
                        GameBasePanel.instance.Operation = true;
                        MessageSendScript.RequestBottomPour(BotAction.Raise, GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo.DragInChip);
                    }
                    else
                    {
                        GameBasePanel.instance.Operation = true;
                        MessageSendScript.RequestBottomPour(BotAction.Raise, (int)(GameBasePanel.instance.PotNumber * mPot));
                    }

                    // The slider panel's Raise is locked as well, so a second raise cannot follow
                    // this one.
                    RaisePanel.Instance.SetRaiseInteractable(false); // 锁住带自定义滑竿的 raise 按钮
                    RaisePanel.Instance.gameObject.SetActive(false);
                }
            );
        }

    }
}
