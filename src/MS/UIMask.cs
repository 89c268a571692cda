/*
 * Shows a shared clickable backdrop directly beneath a given panel and can fade its image. SetMask
 * moves the mask into the panel's parent, one sibling index before the panel, and remembers the
 * panel. A click then closes that panel through UIMgr, but only if its settings allow it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// UIMask的Layer的Default层为20
    /// </summary>
    public class UIMask : SingletonMono<UIMask>
    {
        Button buttonSelf;
        Image imageSelf;

        UIBase ui;

        protected override void Awake()
        {
            base.Awake();
            buttonSelf = GetComponent<Button>();
            imageSelf = GetComponent<Image>();
            // Subscribed here and removed in OnDestroy, so each instance handles clicks only while
            // it exists.
            Trigger.Get(buttonSelf.gameObject).onClick += ClickSelf;
            Show(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Trigger.Get(buttonSelf.gameObject).onClick -= ClickSelf;
        }

        public void SetMask(bool show = false, UIBase ui = null)
        {
            Show(show);
            if (show && ui != null)
            {
                this.ui = ui;
                int indexUI = ui.transform.GetSiblingIndex();
                // Example: panel at index 3 gives mask index 2, so the mask is drawn just behind
                // it. Panel at index 0 gives Clamp(-1, 0, 0) = 0.
                int indexMask = Mathf.Clamp(indexUI - 1, 0, indexUI);
                ToolThis.SetParentReset(transform, ui.transform.parent);
                transform.SetSiblingIndex(indexMask);
            }
            else
            {
                // Clearing the panel when hiding or when none is given stops a later click from
                // closing a stale panel.
                this.ui = null;
            }
        }

        public void SetAlpha(float alpha, float time = 0)
        {
            imageSelf.CrossFadeAlpha(alpha, time, true);
        }

        private void ClickSelf(GameObject sender)
        {
            // A click with no recorded panel, or with needMaskClose off, does nothing.
            if (ui != null && ui.UISetting.needMaskClose)
            {
                UIMgr.Ins.Close(ui.Type);
            }
        }
    }
}
