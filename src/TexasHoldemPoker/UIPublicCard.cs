/*
 * Shows one community-card slot: OnEnable saves the image's current sprite as the card back, and
 * setting CardSprite stores the card and shows its face sprite, or the saved back when given null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class UIPublicCard : MonoBehaviour
    {
        private Card mCard;
        [SerializeField]
        private int mCardIndex;
        public int CardIndex { get => mCardIndex; }
        [SerializeField]
        private Image mPublicCard;
        public Card PublicCard { get => mCard; }

        private Sprite mCardBack;

        private void OnEnable()
        {
            mCardBack = mPublicCard.sprite;
        }

        public Card CardSprite
        {
            set
            {
                mCard = value;
                mPublicCard.sprite = value == null ? mCardBack : GameObjectConfig.LoadUICard(value.CardNumber, (CardSuit)value.Type);
            }
        }
    }
}
