using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 基础面板上自己的一张手牌：按牌位置(Layout)显示牌面或牌背，亮牌时点亮，弃牌时变灰
    /// </summary>
    public class BasePlayerUICard : MonoBehaviour
    {
        /// <summary>
        /// 牌位置
        /// </summary>
        [SerializeField] private Layout mLayout;

        /// <summary>
        /// 牌图片
        /// </summary>
        [SerializeField] private Image mCardImage;

        /// <summary>
        /// 牌背面
        /// </summary>
        private Sprite mCardBack;

        private Card mCard;

        public Layout Layout => mLayout;

        public Card Card => mCard;

        private void OnEnable()
        {
            // Like UICard, the sprite shown at enable time is kept as the back.
            mCardBack = mCardImage.sprite;
        }

        /// <summary>
        /// 设置牌面；null 显示牌背
        /// </summary>
        public void SetUICard(Card _card)
        {
            mCard = _card;
            mCardImage.sprite = _card == null ? mCardBack : GameObjectConfig.LoadUICard(_card.CardNumber, (CardSuit)_card.Type);
            if (_card == null)
                mCardImage.color = Color.white;
        }

        /// <summary>
        /// 亮牌：以原色完整显示
        /// </summary>
        public void LightCardPrefab()
        {
            gameObject.SetActive(true);
            mCardImage.color = Color.white;
        }

        /// <summary>
        /// 弃牌：与高牌文字一样变灰、半透明
        /// </summary>
        public void OnFold()
        {
            Color color = Color.gray;
            color.a = 0.4f;
            mCardImage.color = color;
        }
    }
}
