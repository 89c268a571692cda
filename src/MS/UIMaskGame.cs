/*
 * Background overlay for map walking that starts hidden. Its image can be tweened to a random
 * colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// 地图行走背景遮罩
    /// </summary>
    public class UIMaskGame : SingletonMono<UIMaskGame>
    {
        public CanvasGroup canvas;
        public Image imageBack;

        float onceTime = 2f;

        protected override void Awake()
        {
            base.Awake();
            Show(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        void RandomColor()
        {
            // Tweens to a random colour over onceTime, which is 2 seconds.
            imageBack.DOColor(Tool.GetRandomColor(1), onceTime);
        }
    }
}
