/*
 * Pools one face-down card object per card layout, keyed by the card index cast to Layout. A key
 * mapped to null marks a layout whose card is currently taken out. LoadCounterfeitCard and
 * TakeOutPlayerCard hand out the pooled card or load a new one. PutPlayerCounterfeitCard stores a
 * returned card hidden under this transform and destroys any card already held for that layout.
 * DicCounterfeitCardPool destroys pooled cards, and InspectCounterfeit destroys children of this
 * transform that the dictionary does not hold.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PlayerCounterfeitCardPool : MonoBehaviour
    {
        /// <summary>
        /// 存储牌资源 利用牌的 Key 存储牌 其实派型就是54张牌而已 不存在免疫牌牌型等等
        /// </summary>
        private Dictionary<Layout, GameObject> mCardPrefabDic = new Dictionary<Layout, GameObject>();
        /// <summary>
        /// Holds the card being returned; only its value at the moment of return matters.
        /// </summary>
        private GameObject mTakeOutCard;

        [SerializeField]
        private int mCardCount;

        /// <summary>
        /// mCardPrefabDic 转List 以数量提供数组为枚举判断
        /// </summary>
        private List<Layout> mLayoutCardList
        {
            get
            {
                return new List<Layout>(mCardPrefabDic.Keys);
            }
        }

        /// <summary>
        /// 加载假牌
        /// </summary>
        public async Task<GameObject> LoadCounterfeitCard(PlayerCardInfo _playerCardInfo)
        {
            // Both branches return on the first pass, so the loop runs at most once. When
            // mCardCount is zero or less, nothing is loaded and null is returned.
            for (int i = 0; i < mCardCount; i++)
            {
                //一般牌
                if (mCardPrefabDic.ContainsKey((Layout)_playerCardInfo.mCard.CardIndex))
                {
                    //取出牌到牌的提供位置
                    return await TakeOutPlayerCard(_playerCardInfo);
                }
                else
                {
                    // A card for a new layout gets its info assigned and is handed out, and its
                    // key is left mapped to null to mark it as taken.
                    mCardPrefabDic.Add((Layout)_playerCardInfo.mCard.CardIndex,
                      await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.CounterfeitCard, transform));
                    mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex].GetComponent<CardPrefab>().PlayerCardInfo(_playerCardInfo);
                    mTakeOutCard = mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex];
                    mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex] = null;
                    return mTakeOutCard;
                }
            }
            return null;
        }

        public async Task<GameObject> TakeOutPlayerCard(PlayerCardInfo _playerCardInfo)
        {
            //判断是否已有牌
            if (mCardPrefabDic.ContainsKey((Layout)_playerCardInfo.mCard.CardIndex))
            {
                Layout _layout = (Layout)_playerCardInfo.mCard.CardIndex;
                //判断牌的事物是否被销毁过
                if (mCardPrefabDic.TryGetValue(_layout, out GameObject cdGameObject) == false || cdGameObject == null)//Tryget() 中文翻译：尝试拿 
                {
                    mCardPrefabDic[_layout] = await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.CounterfeitCard, transform);
                    mCardPrefabDic[_layout].GetComponent<CardPrefab>().PlayerCardInfo(_playerCardInfo);
                    mTakeOutCard = mCardPrefabDic[_layout];
                    mCardPrefabDic[_layout] = null;
                    return mTakeOutCard;
                }
                else
                {
                    // A pooled card is reused as it is and reactivated. Its CardPrefab info is not
                    // reassigned because it was stored under this same layout.
                    mTakeOutCard = cdGameObject;
                    mCardPrefabDic[_layout] = null;
                    mTakeOutCard.SetActive(true);
                    return mTakeOutCard;
                }
            }
            else
            {
                mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex] = await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.CounterfeitCard, transform);
                mTakeOutCard = mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex];
                mCardPrefabDic[(Layout)_playerCardInfo.mCard.CardIndex] = null;
                return mTakeOutCard;
            }
        }

        /// <summary>
        /// 放回牌
        /// </summary>
        public void PutPlayerCounterfeitCard(GameObject _card)
        {
            // The key is read from the card's own CardPrefab component, so _card must carry one.
            if (mCardPrefabDic.ContainsKey((Layout)_card.GetComponent<CardPrefab>().Card.CardIndex))
            {
                if (mCardPrefabDic[(Layout)_card.GetComponent<CardPrefab>().Card.CardIndex] is null)//判断是否没有
                {
                    _card.transform.SetParent(transform);
                    _card.transform.localPosition = Vector3.zero;
                    _card.SetActive(false);
                    mCardPrefabDic[(Layout)_card.GetComponent<CardPrefab>().Card.CardIndex] = _card;
                }
                else
                {
                    // Keeps at most one pooled card per layout: the returned card takes the slot
                    // and the card held before is destroyed.
                    GameObject oldCard = mCardPrefabDic[(Layout)_card.GetComponent<CardPrefab>().Card.CardIndex];
                    _card.transform.SetParent(transform);
                    _card.transform.localPosition = Vector3.zero;
                    _card.SetActive(false);
                    mCardPrefabDic[(Layout)_card.GetComponent<CardPrefab>().Card.CardIndex] = _card;
                    TexasDesk.instance.DestroyGameObject(oldCard);
                }
            }
            else
            {
                _card.transform.SetParent(transform);
                _card.transform.localPosition = Vector3.zero;
                _card.SetActive(false);
                mCardPrefabDic.Add((Layout)_card.GetComponent<CardPrefab>().Card.CardIndex, _card);
            }
        }

        /// <summary>
        /// 销毁公共牌池
        /// </summary>
        public void DicCounterfeitCardPool()
        {
            if (mCardPrefabDic.Count != 0)
            {
                // Takes a single copy of the keys so that entries can be removed inside the loop.
                List<Layout> layoutCardList = mLayoutCardList;
                for (int i = 0; i < layoutCardList.Count; i++)
                {
                    // A taken card (null) is skipped; the cards after it are still destroyed.
                    if (mCardPrefabDic[layoutCardList[i]] is null)
                    {
                        continue;
                    }
                    Destroy(mCardPrefabDic[layoutCardList[i]]);
                    mCardPrefabDic.Remove(layoutCardList[i]);
                }
            }
        }

        /// <summary>
        /// The child count is read once before the loop. Any child that is not a value in
        /// mCardPrefabDic is destroyed, such as a taken card still parented here.
        /// </summary>
        public void InspectCounterfeit()
        {
            int childrensCount = transform.childCount;
            for (int i = 0; i < childrensCount; i++)
            {
                if (mCardPrefabDic.ContainsValue(transform.GetChild(i).gameObject) == false)
                {
                    TexasDesk.instance.DestroyGameObject(transform.GetChild(i).gameObject);
                }
            }
        }
    }
}
