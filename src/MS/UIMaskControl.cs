/*
 * Full-screen blocking overlay with an optional loading bar. CanControl and SetProgress switch the
 * overlay and progress bar together. Open fades the CanvasGroup in or out with DOTween before
 * showing or after hiding it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    public class UIMaskControl : SingletonMono<UIMaskControl>
    {
        public CanvasGroup canvas;
        public GameObject rootProgress;
        public Text textProgress;
        public Slider sliderProgress;
        public Image imageBackground;

        protected override void Awake()
        {
            base.Awake();
            Show(false);
        }

        /// <summary>
        /// 不能控制遮罩和进度
        /// </summary>
        /// <param name="can"></param>
        public void CanControl(bool can)
        {
            // Passing false blocks input by showing the overlay, and always hides the progress
            // bar.
            Show(!can);
            rootProgress.SetActive(false);
        }

        public void SetProgress(float value = 0)
        {
            // Value is a 0–1 fraction; 0.456 is shown as "45.6%" with one decimal.
            textProgress.text = (value * 100).ToString("f1") + "%";
            sliderProgress.value = value;
            rootProgress.SetActive(true);
            Show(true);
        }

        public override void Show(bool show)
        {
            base.Show(show);
        }

        public void Open(bool open)
        {
            if (open)
            {
                // Kills running tweens on the group so an unfinished fade-out cannot hide the
                // overlay after it reopens.
                canvas.DOKill();
                Show(true);
                canvas.alpha = 0;
                canvas.DOFade(1, 0.2f);
            }
            else
            {
                canvas.alpha = 1;
                // Fades out over one second and hides the object only when the fade completes.
                canvas.DOFade(0, 1).onComplete += () =>
                {
                    Show(false);
                };
            }
        }
    }
}
