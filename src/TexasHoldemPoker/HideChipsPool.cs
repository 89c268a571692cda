/*
 * Keeps one chip-pool object per player id, loaded under this transform on first request and
 * loaded again if the entry holds null. GetPlayerChipsPool builds the object when needed and
 * returns its PlayerChipsPool component, adding that component if the object lacks it.
 * DestroyPlayerChipsPool destroys the object and forgets the id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class HideChipsPool : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so other classes reach whichever instance woke last.
        /// </summary>
        public static HideChipsPool instance;

        private Dictionary<string, GameObject> mPlayerChipsPoolDic = new Dictionary<string, GameObject>();

        private void Awake()
        {
            instance = this;
        }

        public async Task BuildPlayerChipsPool(string _id)
        {
            if (!mPlayerChipsPoolDic.ContainsKey(_id))
            {
                mPlayerChipsPoolDic.Add(_id, await LoadGameObjectManager.LoadGameObject(GameObjectConfig.PlayerChipsPool, transform));
            }
            else
            {
                if (mPlayerChipsPoolDic[_id] is null)
                {
                    mPlayerChipsPoolDic[_id] = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.PlayerChipsPool, transform);
                }
            }
        }

        /// <summary>
        /// The build is awaited, so for a new id the lookup below runs after the load finishes.
        /// </summary>
        public async Task<PlayerChipsPool> GetPlayerChipsPool(string _id)
        {
            if (!mPlayerChipsPoolDic.ContainsKey(_id))
            {
                await BuildPlayerChipsPool(_id);
                return DecidePlayerChipsPool(_id);
            }
            else
            {
                if (mPlayerChipsPoolDic[_id] is null)
                {
                    await BuildPlayerChipsPool(_id);
                }
                return DecidePlayerChipsPool(_id);
            }
        }

        /// <summary>
        /// An unknown id is ignored, so a second call for the same id has no effect.
        /// </summary>
        public void DestroyPlayerChipsPool(string _id)
        {
            if (mPlayerChipsPoolDic.ContainsKey(_id))
            {
                TexasDesk.instance.DestroyGameObject(mPlayerChipsPoolDic[_id]);
                mPlayerChipsPoolDic.Remove(_id);
            }
        }

        /// <summary>
        /// Both GetComponent calls look at the same object, and AddComponent runs only when the
        /// first call finds none.
        /// </summary>
        private PlayerChipsPool DecidePlayerChipsPool(string _id)
        {
            return mPlayerChipsPoolDic[_id].GetComponent<PlayerChipsPool>() is null ? mPlayerChipsPoolDic[_id].AddComponent<PlayerChipsPool>() : mPlayerChipsPoolDic[_id].GetComponent<PlayerChipsPool>();
        }
    }
}
