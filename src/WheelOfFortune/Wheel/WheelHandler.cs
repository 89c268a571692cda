using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WheelOfFortune.Model;

namespace WheelOfFortune.Wheel
{
    /// <summary>
    /// The wheel: SpinWheel picks a slice by weight, turns the wheel for SpinDuration seconds
    /// (whole turns, slowing down) until that slice is under the top indicator, then calls the
    /// end action with it. The start action runs when the spin begins.
    /// </summary>
    public class WheelHandler : MonoBehaviour
    {
        /// <summary>
        /// The slices, clockwise from the top of the wheel.
        /// </summary>
        public List<WheelContent> Contents = new List<WheelContent>();
        /// <summary>
        /// The part that turns; this object when not set.
        /// </summary>
        public Transform WheelCircle;
        public float SpinDuration = 4f;
        public int SpinRounds = 5;

        public bool IsSpinning { get; private set; }

        private Action spinStartAction;
        private Action<WheelContent> spinEndAction;

        public void SpinStartAction(Action action)
        {
            spinStartAction = action;
        }

        public void SpinEndAction(Action<WheelContent> action)
        {
            spinEndAction = action;
        }

        /// <summary>
        /// Does nothing while a spin runs or when the wheel has no slice.
        /// </summary>
        public void SpinWheel()
        {
            if (IsSpinning || Contents.Count == 0)
            {
                return;
            }
            WheelContent result = PickContent();
            StartCoroutine(Spin(result));
        }

        private WheelContent PickContent()
        {
            float total = 0f;
            foreach (WheelContent content in Contents)
            {
                total += Mathf.Max(0f, content.Weight);
            }
            if (total <= 0f)
            {
                return Contents[UnityEngine.Random.Range(0, Contents.Count)];
            }
            float pick = UnityEngine.Random.Range(0f, total);
            foreach (WheelContent content in Contents)
            {
                pick -= Mathf.Max(0f, content.Weight);
                if (pick < 0f)
                {
                    return content;
                }
            }
            return Contents[Contents.Count - 1];
        }

        private IEnumerator Spin(WheelContent result)
        {
            IsSpinning = true;
            spinStartAction?.Invoke();

            Transform circle = WheelCircle != null ? WheelCircle : transform;
            float sliceAngle = 360f / Contents.Count;
            int index = Contents.IndexOf(result);
            float start = circle.localEulerAngles.z;
            // The slices are laid out clockwise from the top, so the wheel stops at index * sliceAngle;
            // it turns clockwise (z decreasing) SpinRounds turns, give or take half a turn, to get there.
            float target = index * sliceAngle;
            float end = start + Mathf.DeltaAngle(start, target) - SpinRounds * 360f;
            float elapsed = 0f;
            while (elapsed < SpinDuration)
            {
                elapsed += Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / SpinDuration);
                float eased = 1f - (1f - t) * (1f - t) * (1f - t);
                circle.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(start, end, eased));
                yield return null;
            }
            circle.localEulerAngles = new Vector3(0f, 0f, end);

            IsSpinning = false;
            spinEndAction?.Invoke(result);
        }
    }
}
