/*
 * Holds the current hand's id string in a public field and exposes a UI label's text through a
 * property that reads and writes it directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class HandId : MonoBehaviour
    {

        /// <summary>
        /// 当前手牌的id
        /// </summary>
        public string mHandid;

        /// <summary>
        /// 手牌的id
        /// </summary>
        [SerializeField] private Text mGamblingPartyID;

        public string GamblingPartyIDText
        {
            get
            {
                return mGamblingPartyID.text;
            }
            set
            {
                mGamblingPartyID.text = value;
            }
        }
    
    }
}
