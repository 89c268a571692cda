/*
 * Plays the show and hide animation of a UI element with DOTween, combining an optional fade of
 * its CanvasGroup, an optional scale and an optional slide of its RectTransform. OpenAnim and
 * CloseAnim cancel any running pass, make the object visible and start the WaitForOpenAnim
 * coroutine. For each phase, that coroutine sets the start state, waits a frame and launches the
 * tween, then waits AnimTime before calling AnimEnd. The slide's resting position is captured
 * once, on the first read of InitLocalPos.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace MS
{
    [System.Serializable]
    [RequireComponent(typeof(CanvasGroup))]
    public class AnimSetting : Entity
    {
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Fetches the CanvasGroup on first use, adding one if it is missing, and caches it for the
        /// fade tweens.
        /// </summary>
        protected CanvasGroup MyCanvasGroup
        {
            get
            {
                return canvasGroup ?? (canvasGroup = ToolThis.GetOrAddCom<CanvasGroup>(this.gameObject));
            }
        }

        /// <summary>
        /// The first read captures the current localPosition as the rest position, and every later
        /// read returns that stored value. Slides therefore always come back to where the element
        /// sat at that first read.
        /// </summary>
        public Vector3 InitLocalPos
        {
            get
            {
                if (!initLocalPosRecorded)
                {
                    initLocalPos = Trans2D.localPosition;
                    initLocalPosRecorded = true;
                }

                return initLocalPos;
            }
        }

        private RectTransform trans2D;

        public RectTransform Trans2D
        {
            get
            {
                if (trans2D == null)
                {
                    trans2D = this.transform as RectTransform;
                }

                return trans2D;
            }
        }

        public float AnimTime
        {
            get
            {
                return fadeType == AnimFadeType.None && scalType == AnimScalType.None && moveType == AnimMoveType.None
                    ? 0
                    : animTime;
            }
        }

        public bool HaveAnim
        {
            get
            {
                return fadeType != AnimFadeType.None || scalType != AnimScalType.None || moveType != AnimMoveType.None;
            }
        }

        //动画类型

        public AnimScalType scalType;
        public AnimMoveType moveType;

        #region 动画参数

        private Vector3 initLocalPos = Vector3.zero;
        private bool initLocalPosRecorded;

        public float animTime = 0.5f; //动效时间
        public float moveDeep = 0.5f; //移动系数
        public Ease easeType = Ease.OutCubic; //动画方式
        public bool needReset = true; //重新开始是否需要恢复初识状态，如果需要处理多次切换的动画衔接
        public AnimFadeType fadeType = AnimFadeType.FadeHigh; //渐现

        #endregion

        #region 动画接口

        public virtual void OpenAnim()
        {
            if (HaveAnim)
            {
                ResetAnim();
                // Started by name so that the StopCoroutine by name in ResetAnim can cancel it.
                StartCoroutine("WaitForOpenAnim", true);
            }
            else
                Show(true);
        }

        /// <summary>
        /// Closing also goes through ResetAnim, which shows the object first: the coroutine needs
        /// an active object to run, and hiding happens only in AnimEnd.
        /// </summary>
        public virtual void CloseAnim()
        {
            if (HaveAnim)
            {
                ResetAnim();
                StartCoroutine("WaitForOpenAnim", false);
            }
            else
                Show(false);
        }


        private void ResetAnim()
        {
            Show(true);
            // Stops fade tweens still running on the CanvasGroup without jumping them to their end
            // values, so the new pass starts from the current alpha.
            MyCanvasGroup.DOKill(false); //防止衔接动画级别有问题
            // Cancels a pass still in progress, so its pending AnimEnd cannot hide the object or
            // raise the event after the new pass begins.
            StopCoroutine("WaitForOpenAnim");
        }

        /// <summary>
        /// Each phase yields one frame before starting its tween, so with fade, scale and move all
        /// set, the three tweens begin on successive frames rather than together.
        /// </summary>
        private IEnumerator WaitForOpenAnim(bool isOpen)
        {
            #region 渐变

            if (fadeType == AnimFadeType.FadeHigh) //渐变
            {
                if (needReset)
                {
                    // With needReset off, the tween runs from whatever alpha is current, which
                    // keeps an interrupted open or close continuous.
                    MyCanvasGroup.alpha = isOpen ? 0 : 1;
                }

                yield return null;

                MyCanvasGroup.DOFade(isOpen ? 1 : 0, animTime).SetEase(easeType);
            }

            #endregion

            #region 放缩

            switch (scalType)
            {
                case AnimScalType.ToBig: //从小到大
                {
                    if (needReset)
                    {
                        // Open grows from zero to full size; close shrinks from full size to zero.
                        Trans2D.localScale = isOpen ? Vector3.zero : Vector3.one;
                    }

                    yield return null;

                    Trans2D.DOScale(isOpen ? Vector3.one : Vector3.zero, animTime).SetEase(easeType);
                    break;
                }
                case AnimScalType.ToSmall: //从大到小
                {
                    if (needReset)
                    {
                        // Open shrinks from double size to normal; close grows from normal to
                        // double.
                        Trans2D.localScale = isOpen ? Vector3.one * 2 : Vector3.one;
                    }

                    yield return null;

                    Trans2D.DOScale(isOpen ? Vector3.one : Vector3.one * 2, animTime).SetEase(easeType);
                    break;
                }
            }

            #endregion

            #region 移动

            switch (moveType)
            {
                case AnimMoveType.FromTop: //上进
                {
                    if (needReset)
                    {
                        // Open starts above rest at Screen.height * moveDeep, e.g. 1080 * 0.5 =
                        // 540, at the rest x. Close keeps the current y and only snaps x back to
                        // rest.
                        Trans2D.localPosition =
                            new Vector2(InitLocalPos.x, isOpen ? Screen.height * moveDeep : transform.localPosition.y);
                    }

                    yield return null;

                    Trans2D.DOLocalMoveY(isOpen ? InitLocalPos.y : Screen.height * moveDeep, animTime)
                        .SetEase(easeType);
                    break;
                }
                case AnimMoveType.FromBottom: //下进
                {
                    if (needReset)
                    {
                        Trans2D.localPosition =
                            new Vector2(InitLocalPos.x,
                                isOpen ? -Screen.height * moveDeep : transform.localPosition.y);
                    }

                    yield return null;

                    Trans2D.DOLocalMoveY(isOpen ? InitLocalPos.y : -Screen.height * moveDeep, animTime)
                        .SetEase(easeType);
                    break;
                }
                case AnimMoveType.FromLeft: //左进
                {
                    if (needReset)
                    {
                        // Horizontal slides keep the rest y; open starts at -Screen.width *
                        // moveDeep, on the left.
                        Trans2D.localPosition =
                            new Vector2(isOpen ? -Screen.width * moveDeep : transform.localPosition.x, InitLocalPos.y);
                    }

                    yield return null;

                    Trans2D.DOLocalMoveX(isOpen ? InitLocalPos.x : -Screen.width * moveDeep, animTime)
                        .SetEase(easeType);
                    break;
                }
                case AnimMoveType.FromRight: //右进
                {
                    if (needReset)
                    {
                        Trans2D.localPosition =
                            new Vector2(isOpen ? Screen.width * moveDeep : transform.localPosition.x, InitLocalPos.y);
                    }

                    yield return null;

                    Trans2D.DOLocalMoveX(isOpen ? InitLocalPos.x : Screen.width * moveDeep, animTime)
                        .SetEase(easeType);
                    break;
                }
            }

            #endregion

            /*动画结束*/
            yield return new WaitForSeconds(AnimTime);
            // Runs once AnimTime has passed since the last tween started.
            AnimEnd(isOpen);
        }

        /// <summary>
        /// An opened element stays visible from ResetAnim, so only a close hides it. The event then
        /// reports true after opening and false after closing.
        /// </summary>
        protected virtual void AnimEnd(bool isOpen)
        {
            if (!isOpen)
                Show(isOpen);
            if (AnimEndEvent != null)
                AnimEndEvent(isOpen);
        }

        #endregion

        #region 事件回调

        public System.Action<bool> AnimEndEvent;

        #endregion
    }
}
