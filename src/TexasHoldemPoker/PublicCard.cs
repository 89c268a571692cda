/*
 * Updates the community-card images from a server card list, one slot per index.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PublicCard : MonoBehaviour
    {
        /// <summary>
        /// 公共牌
        /// </summary>
        [SerializeField] private List<UICard> mUIPublicCard;

        /// <summary>
        /// 公共牌指针
        /// </summary>
        public void publicCard(RepeatedField<Card> _cardList, int _num) 
        {
            // _num must not exceed either list's count. A slot whose card is null, or whose
            // CardIndex differs from the slot's own index, shows the card back.
            for (int i = 0; i < _num; i++)
            {
                if(_cardList[i]!=null&&mUIPublicCard[i].CardIndex== _cardList[i].CardIndex)
                {
                    mUIPublicCard[i].CardSprite=_cardList[i];
                }else{
                    mUIPublicCard[i].CardSprite = null;
                }
            }
        }
    }
}
