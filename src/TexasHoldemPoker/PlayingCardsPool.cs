/*
 * Keeps one pooled card object per CardPrefabInfo for the table, plus one counterfeit card pool
 * object per player id, both loaded asynchronously through LoadGameObjectManager. A table entry
 * holding null means that card is out: TakeOutCard activates the object and nulls its entry, and
 * PutCard hides the object, reparents it under mCardPool and stores it back. Player pools are
 * created on demand by id and torn down by DisPlayerCounterfeitCardPool. Requests for a player's
 * cards are forwarded to the PlayerCounterfeitCardPool component on that player's pool. The static
 * instance is only set in Awake, so callers cannot use it before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading.Tasks;
using YooAsset;
using UnityEngine.UI;
using TMPro;
using Debug = Debugger;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 扑克牌池
    /// </summary>
    public class PlayingCardsPool : MonoBehaviour
    {
        /// <summary>
        /// Builds a new copy of the keys on every access, so InspectPlayerCounterfeitCard can
        /// reassign dictionary values while looping; each Count or index read allocates a new list.
        /// </summary>
        private List<string> PlayerIdList => new List<string>(mPlayerCardPool.Keys);
        [Header("扑克牌的父级")]
        [SerializeField] private Transform mCardPool;
        [Header("替换牌的父级")]
        [SerializeField] private Transform mCounterfeitCardPool;
        //展示出来
        private Dictionary<CardPrefabInfo, GameObject> mTexasDeskCardDic = new Dictionary<CardPrefabInfo, GameObject>();
        //玩家身上的扑克牌池
        private Dictionary<string, GameObject> mPlayerCardPool = new Dictionary<string, GameObject>();

        public static PlayingCardsPool instance;

        private void Awake()
        {
            // If more than one instance exists, whichever ran Awake last is the one referenced.
            instance = this;
        }

        /// <summary>
        /// Being async void, this cannot be awaited, so the deck may still be loading when
        /// TakeOutCard runs; cards not yet added are then loaded through
        /// ComplementTexasDeskCardAsync.
        /// </summary>
        public async void LoadCard()
        {
            //初始化一副牌
            for (int i = 0; i < GameObjectConfig.CardSuitList.Count; i++)
            {
                if (!mTexasDeskCardDic.ContainsKey(GameObjectConfig.CardSuitList[i]))
                {
                    var obj = await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.CardSuitList[i].mCardPerfab, mCardPool);
                    // The key is checked again after the await because another call may have added
                    // the same card while this one was loading; the extra object is destroyed
                    // instead of letting Add throw on the duplicate key.
                    if (mTexasDeskCardDic.ContainsKey(GameObjectConfig.CardSuitList[i]))
                    {
                        Destroy(obj);
                        continue;
                    }
                    mTexasDeskCardDic.Add(GameObjectConfig.CardSuitList[i], obj);
                    // Deck cards start hidden and only become visible when taken out.
                    mTexasDeskCardDic[GameObjectConfig.CardSuitList[i]].SetActive(false);
                }
            }
        }

        public async Task LoadPlayerCounterfeitCardPool(string _id)
        {
            if (!mPlayerCardPool.ContainsKey(_id))
            {
                mPlayerCardPool.Add(_id, await LoadGameObjectManager.LoadGameObject(GameObjectConfig.PlayerCardPool, mCounterfeitCardPool));
            }
        }

        /// <summary>
        /// Returns the stored object for a card, loading a new one when the key is missing or its
        /// value is null because the card is currently taken out.
        /// </summary>
        public async Task<GameObject> ComplementTexasDeskCardAsync(CardPrefabInfo _card)
        {
            if (mTexasDeskCardDic.ContainsKey(_card))
            {
                //判断key值是否为空
                if (mTexasDeskCardDic[_card] is null)
                {
                    mTexasDeskCardDic[_card] = await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.LoadCard(_card.mCardNumber, _card.mSuit), mCardPool);
                    return mTexasDeskCardDic[_card];
                }
                else
                {
                    return mTexasDeskCardDic[_card];
                }
            }
            mTexasDeskCardDic.Add(_card, await LoadGameObjectManager.LoadPlayerCard(GameObjectConfig.LoadCard(_card.mCardNumber, _card.mSuit), mCardPool));
            return mTexasDeskCardDic[_card];
        }

        /// <summary>
        /// 销毁玩家的卡池
        /// </summary>
        /// <param name="_id"></param>
        public void DisPlayerCounterfeitCardPool(string _id)
        {
            // The null test also catches an object Unity has already destroyed, since
            // UnityEngine.Object overrides equality for that case.
            if (mPlayerCardPool.ContainsKey(_id) && mPlayerCardPool[_id] != null)
            {
                // The pool component is told to clear its own cards before its GameObject is
                // destroyed and the id is dropped.
                mPlayerCardPool[_id].GetComponent<PlayerCounterfeitCardPool>().DicCounterfeitCardPool();
                Destroy(mPlayerCardPool[_id]);
                mPlayerCardPool.Remove(_id);
            }
        }

        /// <summary>
        /// 取牌 （从牌池中取牌）
        /// </summary>
        /// <param name="_card"></param>
        /// <returns></returns>
        public async Task<GameObject> TakeOutCard(Card _card)
        {
            Debug.Log(_card);
            if (_card == null)
            {
                return null;
            }
            // Makes sure the card has an entry, so a deck that is still loading does not end in
            // the missing-card tip.
            if (!mTexasDeskCardDic.ContainsKey(GameObjectConfig.GetCardPrefabInfo(_card)))
            {
                await ComplementTexasDeskCardAsync(GameObjectConfig.GetCardPrefabInfo(_card));
            }
            List<CardPrefabInfo> _list = new List<CardPrefabInfo>(mTexasDeskCardDic.Keys);
            for (int i = 0; i < _list.Count; i++)
            {
                //判断牌的类型和面值是否与预制体字典一致
                if (_list[i].mCardNumber == _card.CardNumber && (int)_list[i].mSuit == _card.Type)
                {
                    GameObject _prefab = mTexasDeskCardDic[_list[i]];
                    // A null entry means this card is already out, and a missing CardPrefab means
                    // the object is unusable; either way the entry is rebuilt with a freshly
                    // loaded object. For example, taking the same card twice without PutCard loads
                    // a second object the second time.
                    if (_prefab == null || _prefab.GetComponent<CardPrefab>() == null)
                    {
                        mTexasDeskCardDic.Remove(_list[i]);
                        await ComplementTexasDeskCardAsync(_list[i]);
                    }
                    GameObject _findObject = mTexasDeskCardDic[_list[i]];
                    // Nulling the entry marks the card as in use; PutCard fills it again.
                    mTexasDeskCardDic[_list[i]] = null;//将字典中的当前这个预制体置空
                    _findObject.SetActive(true);//将查询到的牌激活
                    return _findObject;
                }
            }
            // Reached only when no key matches the card's number and suit, e.g. when
            // GetCardPrefabInfo maps to a key that differs from the card's own fields.
            GameUIManage.ShowUIPanel(PanelName.TipsPanel);
            TipsPanel.instance.Tips = $"The program is missing {{ {_card?.ToString()} }} information.";
            return null;
        }

        /// <summary>
        /// 放牌回池子中
        /// </summary>
        /// <param name="_card"></param>
        public void PutCard(GameObject _card)
        {
            //判断预制体字典中是否包含card
            List<CardPrefabInfo> mTempKeyValues = new List<CardPrefabInfo>(mTexasDeskCardDic.Keys);
            //判断是否含有该对象
            if (mTempKeyValues.Find(s => s.mCardNumber == _card.GetComponent<CardPrefab>().Card.CardNumber && (int)s.mSuit == _card.GetComponent<CardPrefab>().Card.Type) != null)
            {
                _card.SetActive(false);
                _card.transform.SetParent(mCardPool);
                _card.transform.localPosition = Vector3.zero;
                for (int i = 0; i < mTempKeyValues.Count; i++)
                {
                    if (mTempKeyValues[i].mCardNumber == _card.GetComponent<CardPrefab>().Card.CardNumber && (int)mTempKeyValues[i].mSuit == _card.GetComponent<CardPrefab>().Card.Type)
                    {
                        // An empty slot simply takes the returned object back.
                        if (mTexasDeskCardDic[mTempKeyValues[i]] == null)
                        {
                            mTexasDeskCardDic[mTempKeyValues[i]] = _card;
                        }
                        else
                        {
                            // If the slot already holds a different object, such as one reloaded
                            // while this card was out, that object is destroyed so each card keeps
                            // a single pooled object.
                            if (mTexasDeskCardDic[mTempKeyValues[i]] != _card)
                            {
                                Destroy(mTexasDeskCardDic[mTempKeyValues[i]]);
                            }
                            mTexasDeskCardDic[mTempKeyValues[i]] = _card;
                        }
                    }
                }
            }
            else
            {
                Destroy(_card);
            }
        }

        /// <summary>
        /// 从玩家卡池中获取玩家卡池中的牌
        /// </summary>
        /// <param name="_playerCardInfo"></param>
        /// <param name="_object"></param>
        /// <returns></returns>
        public async Task<GameObject> GetPlayerCounterfeitCard(PlayerCardInfo _playerCardInfo, GameObject _object = null)
        {
            // On the first request for a user id, the player's pool is created before the card is
            // asked for; both branches then forward to LoadCounterfeitCard. The _object argument
            // is always overwritten.
            if (!mPlayerCardPool.ContainsKey(_playerCardInfo.mUserId))
            {
                await LoadPlayerCounterfeitCardPool(_playerCardInfo.mUserId);
                _object = await mPlayerCardPool[_playerCardInfo.mUserId].GetComponent<PlayerCounterfeitCardPool>().LoadCounterfeitCard(_playerCardInfo);
                return _object;
            }
            else
            {
                _object = await mPlayerCardPool[_playerCardInfo.mUserId].GetComponent<PlayerCounterfeitCardPool>().LoadCounterfeitCard(_playerCardInfo);
                return _object;
            }
        }

        public void PutPlayerCounterfeitCard(string _id, CardPrefab _card)
        {
            if (mPlayerCardPool.ContainsKey(_id))
            {
                // The card goes back to its owner's pool; for an unknown id it is destroyed
                // through TexasDesk instead.
                mPlayerCardPool[_id].GetComponent<PlayerCounterfeitCardPool>().PutPlayerCounterfeitCard(_card.gameObject);
            }
            else
            {
                TexasDesk.instance.DestroyGameObject(_card.gameObject);
            }
        }

        /// <summary>
        /// 检查玩家身上是否有生成的卡池
        /// </summary>
        public async Task InspectPlayerCounterfeitCard()
        {
            for (int i = 0; i < PlayerIdList.Count; i++)
            {
                // An entry left null is reloaded, and a live pool is asked to check its own
                // counterfeit cards.
                if (mPlayerCardPool[PlayerIdList[i]] == null)
                {
                    mPlayerCardPool[PlayerIdList[i]] = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.PlayerCardPool, mCounterfeitCardPool);
                }
                else
                {
                    mPlayerCardPool[PlayerIdList[i]].GetComponent<PlayerCounterfeitCardPool>().InspectCounterfeit();
                }
            }
        }
    }
}
