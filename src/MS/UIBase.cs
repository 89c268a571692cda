/*
 * Base class of windows. Open stores the arguments, stretches the rect, runs FocusIn and hooks the
 * close button. Close clears the arguments, runs FocusOut, raises closeEvent and unhooks the
 * button. FocusIn claims the mask when configured, moves the window to the top and plays the open
 * animation. FocusOut releases the mask, plays the close animation and passes the mask to the
 * topmost window still open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    [RequireComponent(typeof(AnimSetting))]
    public class UIBase : Entity
    {
        /// <summary>
        /// Cleared after each Close, so a subscriber is called at most once and must subscribe
        /// again for the next opening.
        /// </summary>
        public System.Action<UIType> closeEvent;
        
        #region UI设置信息
        [SerializeField] protected UISetting uiSetting;
        public bool IsOpen { get; set; }

        //类型属性
        [SerializeField] private UIType type;

        public UIType Type
        {
            get { return type; }
        }

        [SerializeField] private UILayer layer;

        public UILayer Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        public bool IsMain
        {
            get { return layer == UILayer.Main2D; }
        }

        public UISetting UISetting
        {
            get { return uiSetting; }
        }

        #endregion

        #region 通用组件
        private AnimSetting animSetting;

        public AnimSetting AnimSetting
        {
            get
            {
                return animSetting ?? (animSetting = ToolThis.GetOrAddCom<AnimSetting>(this.gameObject));
            }
        }

        private RectTransform rectTrans;

        public RectTransform RectTrans
        {
            get { return rectTrans ?? (rectTrans = transform as RectTransform); }
        }
        #endregion

        #region UI窗口操作
        protected object[] args;

        public virtual async void Open(params object[] args)
        {
            // Kept for subclasses; the offsets below are zeroed so the rect matches its anchors,
            // filling the parent when the anchors stretch.
            this.args = args;

            //Offset设置
            RectTrans.offsetMin = Vector2.zero;
            RectTrans.offsetMax = Vector2.zero;

            //先播放动画，再处理场景渲染的角力，保证切换的过程四平八稳
            FocusIn();
            
            if (uiSetting.buttonClose)
            {
                // Close removes this same handler, so each Open and Close pair leaves no extra
                // subscription.
                Trigger.Get(uiSetting.buttonClose.gameObject).onClick += ClickClose;
            }
        }

        public virtual void Close()
        {
            args = null;
            FocusOut();
            if(closeEvent != null)
                closeEvent(type);
            closeEvent = null;
            //用不用无所谓了，这样设计只是为了统一所有界面的操作
            if (uiSetting.buttonClose)
            {
                Trigger.Get(uiSetting.buttonClose.gameObject).onClick -= ClickClose;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            var inputs = GetComponentsInChildren<InputField>();
            if (inputs.Length != 0)
            {
                for (int i = 0; i < inputs.Length; i++)
                {
                    // The Contains check keeps each InputField in the manager's shared list only
                    // once.
                    if (!UIMgr.Ins.inputFieldsList.Contains(inputs[i]))
                    {
                        UIMgr.Ins.inputFieldsList.Add(inputs[i]);
                    }
                }
            }
        }

        public virtual void FocusIn()
        {
            ResetUI();

            if (uiSetting.needMask)
            {
                UIMask.Ins.SetMask(true, this);
            }

            //调整父节点
            transform.SetAsLastSibling();

            OpenAnim();
        }

        public virtual void FocusOut()
        {
            if (uiSetting.needMask)
            {
                UIMask.Ins.SetMask();
            }

            // CloseAnim clears IsOpen before HandleMask runs, so this closing window cannot be
            // chosen to hold the mask again.
            CloseAnim();

            HandleMask();
        }

        protected virtual void ResetUI()
        {
        }

        #region 特效相关
        private void OpenAnim()
        {
            IsOpen = true;
            AnimSetting.OpenAnim();
        }

        private void CloseAnim()
        {
            IsOpen = false;
            AnimSetting.CloseAnim();
        }
        #endregion

        #region 按钮点击事件

        protected virtual void ClickClose(GameObject sender)
        {
            Close();
        }

        #endregion
        #endregion

        #region 常规方法实现

        private void HandleMask()
        {
            // Main-layer windows and windows without a mask leave the mask where it is.
            if (IsMain || !uiSetting.needMask)
                return;
            // The popup layer is checked first; the main layer is checked only when no popup
            // qualifies.
            if (!HandleMaskRoot(UIMgr.Ins.LayerPops))
                HandleMaskRoot(UIMgr.Ins.LayerMain);
        }

        private bool HandleMaskRoot(Transform root)
        {
            // Walks from the last child down, so the topmost open window with needMask gets the
            // mask; false means none was found.
            for (int i = root.childCount - 1; i >= 0; i --)
            {
                var child = root.GetChild(i).GetComponent<UIBase>();
                if (child && child.IsOpen && child.uiSetting.needMask)
                {
                    UIMask.Ins.SetMask(true, child);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
