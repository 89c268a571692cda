// Stand-in for DOTween's DG.Tweening shortcuts and settings (not available here): the DO... extension
// methods, DOTween.To/Kill and the Set.../On... chain calls this project makes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => ShortcutExtensions.FloatTween(null, () => getter(), v => setter(v), endValue, duration);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
            {
                if (t.killed || !(Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        // ---- value tweens the shortcuts are built from ----
        internal static Tweener FloatTween(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            var t = new Tweener(target, duration);
            float s = 0, e = end;
            t.capture = rel => { s = get(); e = rel ? s + end : end; };
            t.apply = p => set(s + (e - s) * p);
            t.length = () => Math.Abs(e - s);
            return t;
        }

        internal static Tweener Vec2Tween(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration, bool snapping)
        {
            var t = new Tweener(target, duration);
            Vector2 s = default, e = end;
            t.capture = rel => { s = get(); e = rel ? s + end : end; };
            t.apply = p =>
            {
                var v = new Vector2(s.x + (e.x - s.x) * p, s.y + (e.y - s.y) * p);
                set(snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v);
            };
            t.length = () => (float)Math.Sqrt((e.x - s.x) * (e.x - s.x) + (e.y - s.y) * (e.y - s.y));
            return t;
        }

        internal static Tweener Vec3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            var t = new Tweener(target, duration);
            Vector3 s = default, e = end;
            t.capture = rel => { s = get(); e = rel ? s + end : end; };
            t.apply = p =>
            {
                var v = Lerp(s, e, p);
                set(snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
            };
            t.length = () => UnityEngine.Vector3.Distance(s, e);
            return t;
        }

        internal static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            var t = new Tweener(target, duration);
            Color s = default;
            // capture ignores rel, so SetRelative leaves the end color absolute here, whereas
            // DOTween adds the end value to the starting color. With no length set, SetSpeedBased
            // leaves the duration in seconds instead of turning it into a speed.
            t.capture = rel => s = get();
            t.apply = p => set(new Color(s.r + (end.r - s.r) * p, s.g + (end.g - s.g) * p, s.b + (end.b - s.b) * p, s.a + (end.a - s.a) * p));
            return t;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
            => new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);

        static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 ShortAngles(Vector3 from, Vector3 to)
            => new Vector3(ShortAngle(from.x, to.x), ShortAngle(from.y, to.y), ShortAngle(from.z, to.z));

        // Rotations tween Euler angles: Fast takes the shortest way on each axis, FastBeyond360 the
        // whole difference (a relative tween turns by exactly the value given).
        static Tweener Rotate(Transform tr, bool local, Vector3 endEuler, float duration, RotateMode mode)
        {
            var t = new Tweener(tr, duration);
            Vector3 s = default, change = default;
            t.capture = rel =>
            {
                s = local ? tr.localEulerAngles : tr.eulerAngles;
                if (rel) change = endEuler;
                else change = mode == RotateMode.FastBeyond360 ? endEuler - s : ShortAngles(s, endEuler);
            };
            t.apply = p =>
            {
                var q = Quaternion.Euler(Lerp(s, s + change, p));
                if (local) tr.localRotation = q; else tr.rotation = q;
            };
            return t;
        }

        static Tweener LookAt(Transform tr, Vector3 towards, float duration, AxisConstraint axis, Vector3? up, bool dynamic)
        {
            var t = new Tweener(tr, duration);
            Vector3 s = default, change = default;
            Func<Vector3> endAngles = () =>
            {
                Vector3 dir = towards - tr.position;
                if (dir.x * dir.x + dir.y * dir.y + dir.z * dir.z < 1e-12f) return s;
                Vector3 e = Quaternion.LookRotation(dir, up ?? UnityEngine.Vector3.up).eulerAngles;
                if (axis != AxisConstraint.None)
                {
                    if ((axis & AxisConstraint.X) == 0) e.x = s.x;
                    if ((axis & AxisConstraint.Y) == 0) e.y = s.y;
                    if ((axis & AxisConstraint.Z) == 0) e.z = s.z;
                }
                return e;
            };
            t.capture = rel => { s = tr.eulerAngles; change = ShortAngles(s, endAngles()); };
            t.apply = p =>
            {
                if (dynamic) change = ShortAngles(s, endAngles());
                tr.rotation = Quaternion.Euler(Lerp(s, s + change, p));
            };
            return t;
        }

        // ---- Transform ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vec3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vec3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => FloatTween(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => FloatTween(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => FloatTween(target, () => target.localPosition.z, v => { var p = target.localPosition; p.z = Snap(v, snapping); target.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Vec3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => FloatTween(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, true, endValue, duration, mode);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
            => LookAt(target, towards, duration, axisConstraint, up, false);

        // Unlike DOLookAt, the direction is measured again every frame from where the transform is then.
        public static Tweener DODynamicLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
            => LookAt(target, towards, duration, axisConstraint, up, true);

        // Shakes the local rotation around where it started, vibrato times a second, weaker towards the
        // end when fadeOut, and puts it back at the end.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // The randomness argument is not used here. Each new offset is a fresh uniform draw
            // within ±strength on every axis, whereas DOTween uses randomness to limit how far the
            // direction of each shake may turn from the last one.
            var t = new Tweener(target, duration) { ease = Ease.Linear };
            Quaternion s = default;
            var rnd = new System.Random();
            int lastStep = -1;
            Vector3 offset = default;
            t.capture = rel => s = target.localRotation;
            t.apply = p =>
            {
                if (p >= 1f) { target.localRotation = s; return; }
                int step = (int)(p * duration * vibrato);
                if (step != lastStep)
                {
                    lastStep = step;
                    float f = fadeOut ? 1f - p : 1f;
                    offset = new Vector3(strength.x * R(rnd), strength.y * R(rnd), strength.z * R(rnd)) * f;
                }
                target.localRotation = s * Quaternion.Euler(offset);
            };
            return t;
        }

        static float R(System.Random r) => (float)(r.NextDouble() * 2 - 1);
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // ---- RectTransform, UI, materials, lights ----
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => FloatTween(target, () => target.anchoredPosition.x, v => { var a = target.anchoredPosition; a.x = Snap(v, snapping); target.anchoredPosition = a; }, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Vec2Tween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => FloatTween(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => ColorTween(target, () => target.color, v => target.color = v, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => FloatTween(target, () => target.fillAmount, v => target.fillAmount = Math.Clamp(v, 0f, 1f), endValue, duration);

        public static Tweener DOColor(this Material target, Color endValue, float duration)
            => ColorTween(target, () => target.color, v => target.color = v, endValue, duration);

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
            => FloatTween(target, () => target.intensity, v => target.intensity = v, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started) t.relative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.started) t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
    }
}
