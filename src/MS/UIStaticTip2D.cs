/*
 * Tip window that shows one text in two Text fields; its return button leaves the current space
 * for the ground map. Open takes the text from its first argument. DelayCloseUI schedules a close
 * by name, and FocusOut cancels it, so any close path clears a pending timer.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// UIStaticTip 立足位置提示框
    /// </summary>
    public class UIStaticTip2D : UIBase
    {
        #region 成员变量
        public Button btnReturn;
        public Text textTip;
        public Text textTipTop;

        private Action clickEvent;
        private string content;
        #endregion

        #region 初始化
        protected override void Awake()
        {
            base.Awake();

            // Scene references and flags are reset and every UI is closed before the loading, main
            // and 3D UIs are opened. The map scene is loaded last, just before this tip closes
            // itself.
            btnReturn.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio();//播放点击按钮音效
                /*-------------- 清理场景物体 --------------*/
                LocalData.spaceObjsRoot = null;
                LocalData.picturesRoot = null;
                LocalData.drawBoardsRoot = null;
                /*-------------- 加载地面 --------------*/
                UIMgr.Ins.CloseAll(true);
                LocalData.currSceneName = "GROUND";
                LocalData.isEnterSpace = false;
                MathCalc.IsFlyMode = false;//关掉飞行模式
                LocalData.isLoading = true;
                LocalData.isStartDetectPlayerPos = false;//退出空间后停止使用位置计算和同步
                // The scene name is read before any new scene loads, so the player flags are sent
                // only when already in one of the two map scenes.
                string sceneName = SceneMgr.Ins.GetCurrSceneName();
                if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
                {
                    Transform player = PlayerRolesMaster.Ins.localPlayer;
                    if (player != null)
                    {
                        player.GetComponent<MirrorPlayer>().CmdSetLoadingBool(true);
                        player.GetComponent<MirrorPlayer>().CmdSetEnterSpaceBool(false);
                        player.GetComponent<MirrorPlayer>().CmdSetStartDetectPlayerPosBool(false);
                    }
                }
                LocalData.isAllowUseFlyMode = true;//从空间中退回允许使用飞行模式
                LocalData.isStopEditSpaceMusic = true;//退出空间后停止编辑空间BGM播放
                UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
                UIMgr.Ins.GetUI<UILoading>().Init();
                UIMgr.Ins.Open2DUI(UIType.UIMain, null);
                UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero, null);
                AudioMgr.Ins.StopUploadedAudio();//退出场景后停止播放已上传的背景音乐
                StopAllCoroutines();
                if (GameStart.isMapbox)
                {
                    SceneMgr.Ins.LoadScene("PlayerMapsMapBox");
                }
                else
                {
                    SceneMgr.Ins.LoadScene("PlayerMaps");
                }

                Close();
            });
        }
        #endregion

        #region UI窗口操作
        public override void Open(params object[] args)
        {
            base.Open(args);

            // Needs at least one non-null argument, otherwise this line throws.
            content = args[0].ToString();

            // Called without a callback, so any earlier clickEvent is cleared.
            SetContent(content);
        }

        #region 按钮点击事件
        /// <summary>
        /// 弹窗 - 确认
        /// </summary>
        private void ClickConfirm(GameObject button)
        {
            // Runs the stored callback, if any, before closing.
            AudioMgr.Ins.PlayClickAudio(); //播放点击按钮音效
            if (clickEvent != null)
            {
                clickEvent();
            }

            Close();
        }
        #endregion
        #endregion

        #region 设置UI信息，回调
        public void SetContent(string content = "", Action clickEvent = null)
        {
            textTip.text = content;
            textTipTop.text = content;
            this.clickEvent = clickEvent;
        }
        #endregion

        #region 定时关闭UI
        public void DelayCloseUI(float time)
        {
            // Example: DelayCloseUI(3) closes after 3 seconds unless the window closes earlier.
            Invoke("DelayClose", time);
        }

        private void DelayClose()
        {
            Close();
        }

        public override void FocusOut()
        {
            base.FocusOut();
            // Cancels a pending DelayClose so it cannot close the window after it has been closed
            // and reopened.
            CancelInvoke("DelayClose");
        }
        #endregion
    }
}
