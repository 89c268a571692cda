// Stand-in for DOTween's DG.Tweening core (not available here): tweens that move a value from its start
// to its end over their duration on the player loop (UnityEngine.EngineLoop.Updated, Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum has no Flash, InFlash, OutFlash or InOutFlash eases and no
    /// internal members, so code using them will not compile against this stub.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd; this stub has only these two,
    /// and Rotate treats any mode other than FastBeyond360 as Fast.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    [Flags]
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        public object target;
        public object id;
        public TweenCallback onComplete, onUpdate, onStart, onKill;

        internal float duration, elapsed, delayLeft;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true, started, completed, killed, autoKill = true, independent, relative, speedBased;

        // Filled by the shortcut that made the tween: capture reads the start value (and the end, when
        // relative), apply writes the value for an eased position p (0 = start, 1 = end, beyond for
        // overshooting eases and incremental loops), length gives the distance for speed-based tweens.
        internal Action<bool> capture;
        internal Action<float> apply;
        internal Func<float> length;

        internal Tween() { TweenManager.Add(this); }

        internal void Start()
        {
            started = true;
            capture?.Invoke(relative);
            if (speedBased && length != null && duration > 0) duration = length() / duration;
            onStart?.Invoke();
        }

        // Advances the tween by dt seconds; returns false once it is finished and should leave the loop.
        internal void Step(float dt)
        {
            if (!playing || completed) return;
            if (!started)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                Start();
            }
            elapsed += dt;
            Goto(elapsed);
            onUpdate?.Invoke();
            if (completed) Finish();
        }

        internal void Goto(float time)
        {
            if (duration <= 0 || (loops >= 0 && time >= duration * loops))
            {
                completed = true;
                int last = loops < 0 ? 0 : Math.Max(loops - 1, 0);
                ApplyAt(last, 1f);
                return;
            }
            int loop = (int)(time / duration);
            ApplyAt(loop, (time - loop * duration) / duration);
        }

        void ApplyAt(int loop, float t)
        {
            if (apply == null) return;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) apply(EaseManager.Evaluate(ease, 1f - t));
            else if (loopType == LoopType.Incremental) apply(loop + EaseManager.Evaluate(ease, t));
            else apply(EaseManager.Evaluate(ease, t));
        }

        internal void Finish()
        {
            onComplete?.Invoke();
            if (autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete && !completed)
            {
                if (!started) Start();
                completed = true;
                Goto(loops < 0 ? duration : duration * loops);
                onComplete?.Invoke();
            }
            killed = true;
            playing = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            lock (active)
            {
                active.Add(t);
                if (!hooked) { hooked = true; EngineLoop.Updated += Update; }
            }
        }

        internal static void Remove(Tween t) { lock (active) active.Remove(t); }

        internal static List<Tween> Snapshot() { lock (active) return new List<Tween>(active); }

        static void Update()
        {
            foreach (var t in Snapshot())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.killed = true; Remove(t); continue; }
                try { t.Step(t.independent ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    // Robert Penner's easing equations, t in 0..1.
    internal static class EaseManager
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.Unset:
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t;
                    return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                                    : ((float)Math.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return -Pow(2f, 10f * t - 10f) * (float)Math.Sin((t * 10f - 10.75f) * (2 * Math.PI / 3));
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return Pow(2f, -10f * t) * (float)Math.Sin((t * 10f - 0.75f) * (2 * Math.PI / 3)) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    double c5 = 2 * Math.PI / 4.5;
                    return t < 0.5f ? -(Pow(2f, 20f * t - 10f) * (float)Math.Sin((20f * t - 11.125f) * c5)) / 2f
                                    : Pow(2f, -20f * t + 10f) * (float)Math.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1f + (Back + 1f) * Pow(t - 1f, 3) + Back * Pow(t - 1f, 2);
                case Ease.InOutBack:
                    const float c2 = Back * 1.525f;
                    return t < 0.5f ? Pow(2f * t, 2) * ((c2 + 1f) * 2f * t - c2) / 2f
                                    : (Pow(2f * t - 2f, 2) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        static float Pow(float a, float b) => (float)Math.Pow(a, b);

        static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
