/*
 * Marks a community-card position by its serialized index and returns the single card under it.
 * Extra children are destroyed and the first child is returned.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PublicCardPos : MonoBehaviour
    {
        [SerializeField] private int mPublicCardIndex;
        /// <summary>
        /// 牌的序数 
        /// </summary>
        public  int PublicCardIndex => mPublicCardIndex;

        public CardPrefab CardPrefab
        {
            get
            {
                switch (transform.childCount)
                {
                    case 0:
                        return null;
                    case 1:
                        return transform.GetChild(0).GetComponent<CardPrefab>();
                    default:
                        // Destroy is deferred to the end of the frame. Within the same frame
                        // childCount still includes the destroyed cards, and child 0 is returned
                        // as soon as the loop reaches index 0.
                        for (int i = transform.childCount-1; i >= 0; i--)
                        {
                            if (i == 0)
                            {
                                return transform.GetChild(0).GetComponent<CardPrefab>();
                            }
                            else
                            {
                                Destroy(transform.GetChild(i).gameObject);
                            }
                        }
                        return null;
                }
            }
        }
    }
}
