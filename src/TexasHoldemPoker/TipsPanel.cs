/*
 * A message panel: callers open it through GameUIManage, then set its text through the singleton's
 * Tips setter, and the confirm button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class TipsPanel : MonoBehaviour
    {
        [SerializeField] private Button mEnsureBtn;
        [SerializeField] private Text mTips;
        public static TipsPanel instance;

        public string Tips { set => mTips.text = value; }
        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mEnsureBtn.onClick.AddListener(()=>
            {
                GameUIManage.DisPanel(PanelName.TipsPanel);
            });
        }
    }
}
