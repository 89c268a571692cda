/*
 * Drives a turn-timer animation on an Image through its Animator clip "20S". The clip is treated
 * as a 20-second countdown and started part-way through according to the seconds left. Stopping
 * plays "Null", freezes the Animator and hides the image. OnEnable resets the stored time and
 * hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class UICountDown : MonoBehaviour
    {
        [SerializeField] private Image mUICountDown;

        /// <summary>
        /// Holds the time from the first start after a reset, and is set back to 0 on stop.
        /// </summary>
        private int mCountDowntime;

        private void OnEnable()
        {
            mCountDowntime = 0;
            mUICountDown.enabled = false;
        }

        /// <summary>
        ///     倒计时动画
        /// </summary>
        /// <param name="_value">是否播放</param>
        /// <param name="_time">从数值开始</param>
        public void CountDownAction(bool _value, int _time)
        {
            if (_value)
            {
                // Both branches seek and show the clip the same way. Only the first start after a
                // reset stores _time.
                if (mCountDowntime == 0)
                {
                    mCountDowntime = _time;
                    // Normalized start = 1 − seconds/20. For example, 15 seconds left starts at
                    // 0.25. Any _time above 20 gives a negative start.
                    mUICountDown.GetComponent<Animator>().Play("20S", 0, 1 - _time / 20.0f);
                    mUICountDown.GetComponent<Animator>().speed = 1;
                    mUICountDown.enabled = _value;
                }
                else
                {
                    // Later starts seek the same way from the remaining time.
                    mUICountDown.GetComponent<Animator>().Play("20S", 0, 1 - _time / 20.0f);
                    mUICountDown.GetComponent<Animator>().speed = 1;
                    mUICountDown.enabled = _value;
                }
            }
            else
            {
                mCountDowntime = 0;
                mUICountDown.GetComponent<Animator>().Play("Null");
                // A speed of 0 freezes the Animator so nothing plays while hidden. Each start sets
                // the speed back to 1.
                mUICountDown.GetComponent<Animator>().speed = 0;
                mUICountDown.enabled = _value;
            }
        }
    }
}
