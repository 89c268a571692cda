/*
 * Error popup for a rejected bet. Awake registers the singleton, GetBetIncorrectly writes the
 * message text, and the OK button hides the panel through GameUIManage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class BetIncorrectly : MonoBehaviour
    {
        [SerializeField]
        private Text mTips = null;


        [SerializeField]
        private Button mOKBtn = null;

        public static BetIncorrectly instance;

        private void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            mOKBtn.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.BetIncorrectly);
            });
        }

        /// <summary>
        /// This only sets the text; it does not show the panel itself.
        /// </summary>
        public void GetBetIncorrectly(string _tips)
        {
            mTips.text = _tips;
        }
    }
}
