using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// UIStaticTip 立足位置提示框
    /// </summary>
    public class UIStaticTip3D : UIBase
    {
        #region 成员变量
        public GameObject bgObj;
        public Text textTip;

        public float rotateSpeed = 10f;

        private Action clickEvent;
        public bool isLookAtCam;//是否朝向相机
        #endregion

        #region 初始化
        protected override void Awake()
        {
            base.Awake();
        }
        #endregion

        #region UI窗口操作
        public override void Open(params object[] args)
        {
            base.Open(args);
        }

        protected override void Update()
        {
            base.Update();
            //UI朝向相机
            if(isLookAtCam) bgObj.transform.rotation = Quaternion.Slerp(bgObj.transform.rotation, Quaternion.LookRotation(Camera.main.transform.position - bgObj.transform.position), rotateSpeed * Time.deltaTime);
        }
        #region 按钮点击事件
        /// <summary>
        /// 弹窗 - 确认
        /// </summary>
        private void ClickConfirm(GameObject button)
        {
            AudioMgr.Ins.PlayClickAudio();//播放点击按钮音效
            if (clickEvent != null)
            {
                clickEvent();
            }

            Close();
        }
        #endregion
        #endregion

        #region 设置UI信息，回调
        public void SetStartInfo(Vector3 pos, object[] args = null, Action clickEvent = null)
        {
            bgObj.transform.position = pos;
            // args defaults to null; the tip text is only set when args is given, and then it
            // must hold at least one element.
            if (args != null) textTip.text = args[0].ToString();
            this.clickEvent = clickEvent;
        }
        #endregion
    }
}
