/*
 * Offers two ways out of the low-balance popup: the add-chips button opens AddChipPanel and closes
 * this panel, and the exit button just closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 余额不足面板
    /// </summary>
    public class InsufficientFund : MonoBehaviour
    {
        [SerializeField] Button mAddChipBtn;
        [SerializeField] Button mExitBtn;
        void Start()
        {
            mAddChipBtn.onClick.AddListener(() => {
                GameUIManage.ShowUIPanel(PanelName.AddChipPanel);
                GameUIManage.DisPanel(PanelName.InsufficientFund);
            });
            mExitBtn.onClick.AddListener(() => {
                GameUIManage.DisPanel(PanelName.InsufficientFund);
            });
        }
    }
}
