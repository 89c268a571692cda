/*
 * Per-panel options; UIMask closes a panel on click only when needMaskClose is set.
 */
using UnityEngine.UI;

namespace MS
{
    [System.Serializable]
    public class UISetting
    {
        public bool needMask = true;
        public bool needMaskClose;
        public Button buttonClose;
    }
}
