using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Shows one UI card slot, either a face sprite for a Card or the card back. The back is
    /// whatever sprite the Image holds when the component is enabled. Assigning null to CardSprite
    /// restores it.
    /// </summary>
    public class UICard : MonoBehaviour
    {
        /// <summary>
        /// 牌指针
        /// </summary>
        private Card mCard;

        /// <summary>
        /// 牌序数
        /// </summary>
        [SerializeField] private int mCardIndex;

        /// <summary>
        /// 公共牌
        /// </summary>
        [SerializeField] private Image mPublicCard;

        /// <summary>
        /// 牌背面
        /// </summary>
        private Sprite mCardBack;

        /// <summary>
        /// 牌序数
        /// </summary>
        public int CardIndex => mCardIndex;

        /// <summary>
        /// Returns the last Card assigned, or null when the back is showing.
        /// </summary>
        public Card PublicCard => mCard;

        private void OnEnable()
        {
            mCardBack = mPublicCard.sprite;
        }

        /// <summary>
        /// 牌值
        /// </summary>
        public Card CardSprite
        {
            set
            {
                mCard = value;
                // The Card's Type is cast to CardSuit to choose the face sprite from
                // GameObjectConfig.
                mPublicCard.sprite = value==null? mCardBack: GameObjectConfig.LoadUICard(value.CardNumber, (CardSuit)value.Type);
            }
        }
    }
}
