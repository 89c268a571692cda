/*
 * Marks a card position on the table and hands out the card GameObject parented under it. Layout
 * exposes the serialized seat direction. The CardPrefab getter trims the position to a single
 * child by returning extra cards to PlayingCardsPool. InitPokerLayout returns every child card to
 * the pool.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PokerLayout : MonoBehaviour
    {
        /// <summary>
        /// 牌位置
        /// </summary>
        [SerializeField] private Layout mLayout;

        /// <summary>
        /// 获取座位方向
        /// </summary>
        public Layout Layout => mLayout;

        public CardPrefab CardPrefab
        {
            get
            {
                // No children gives null. One child is returned as is. With more, children from
                // index 1 upward go back to the pool and child 0 is kept.
                switch (transform.childCount)
                {
                    case 0:
                        return null;
                    case 1:
                        return transform.GetChild(0).GetComponent<CardPrefab>();
                    default:
                        for (int i = transform.childCount - 1; i > 0; i--)
                        {
                            if (i > 0)
                            {
                                PlayingCardsPool.instance.PutCard(transform.GetChild(i).gameObject);
                            }
                        }

                        return transform.GetChild(0).GetComponent<CardPrefab>();
                }
            }
        }

        public void InitPokerLayout()
        {
            if (transform.childCount != 0)
            {
                // Loop count is fixed at the starting child count, and child 0 is taken on each
                // pass. This only empties the transform if PutCard moves each card out of it.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    PlayingCardsPool.instance.PutCard(transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
