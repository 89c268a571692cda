/*
 * Disconnection overlay. From Start it spins its loading icon forever with a DOTween tween, and it
 * kills that tween when the object is destroyed. Awake exposes the panel as a static instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class DisconnectionNetworkPanel : MonoBehaviour
    {
        [SerializeField]
        private Image mLoadIngIcon = null;

        public static DisconnectionNetworkPanel instance;

        public float duration = 2f; // 旋转持续时间
        public RotateMode rotateMode = RotateMode.FastBeyond360; // 旋转模式
        public Ease easeType = Ease.Linear; // 缓动类型

        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            StartInfiniteRotation();
        }


        // 开始无限旋转动画
        public void StartInfiniteRotation()
        {
            // Each loop turns the icon by a relative -360 degrees on Z over duration seconds, and
            // -1 with Restart repeats this forever. FastBeyond360 keeps the full turn instead of
            // collapsing it to zero.
            mLoadIngIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), duration, RotateMode.FastBeyond360) //相对变化
                .SetEase(easeType) // 设置缓动类型
                .SetLoops(-1, LoopType.Restart) // 设置无限循环
                .SetRelative(true); // 设置相对旋转
        }

        // 释放动画（当对象销毁时自动执行）
        private void OnDestroy()
        {
            // Stops the infinite tween so it does not keep driving the transform of a destroyed
            // icon.
            mLoadIngIcon.transform.DOKill();
        }
    }

}
