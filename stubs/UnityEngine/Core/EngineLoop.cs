// Stand-in for Unity's player loop (not available here): a start program or a test ticks it frame by frame.
// Also Time, Coroutine and the yield instructions, AsyncOperation.
// Frame order of Tick: posted actions, Start of new behaviours, fixed steps (FixedUpdate, the physics step with its contacts,
// WaitForFixedUpdate), Update, Invoke/InvokeRepeating, coroutines, Updated event, LateUpdate, the render step (cameras,
// visibility), end-of-frame coroutines, Destroy of the frame.
// While Tick runs, SynchronizationContext.Current posts to the loop (like Unity's), so awaits in the game code come back on it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static int s_FrameCount;
        static bool s_InTick;
        static int s_LoopThread = -1;
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly SynchronizationContext Context = new LoopSynchronizationContext();

        public static int frameCount => s_FrameCount;
        public static event Action Updated;
        internal static bool IsLoopThread => s_InTick && Thread.CurrentThread.ManagedThreadId == s_LoopThread;

        public static void Post(Action action) { if (action != null) s_Posted.Enqueue(action); }

        public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Tick(deltaTime); }

        public static bool RunUntil(Func<bool> done, int maxFrames = 100000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Tick(deltaTime);
            }
            return done();
        }

        public static void Tick(float deltaTime = 1f / 60f)
        {
            if (s_InTick) return;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            s_InTick = true;
            s_LoopThread = Thread.CurrentThread.ManagedThreadId;
            try
            {
                s_FrameCount++;
                Time.BeginFrame(deltaTime);
                RunPosted();
                RunStarts();
                // At most 50 fixed steps run per frame, and SkipFixedSteps drops the rest. Unity
                // instead bounds catch-up by capping a frame's time at Time.maximumDeltaTime,
                // which this stub lacks.
                for (int steps = 0; Time.FixedStepDue() && steps < 50; steps++)
                {
                    Time.BeginFixedStep();
                    try
                    {
                        CallAll("FixedUpdate");
                        Physics.Step(Time.fixedDeltaTime);
                        ResumeCoroutines(WaitKind.FixedUpdate);
                    }
                    finally { Time.inFixedTimeStep = false; }
                }
                Time.SkipFixedSteps();
                CallAll("Update");
                RunInvokes();
                ResumeCoroutines(WaitKind.Frame);
                var updated = Updated;
                if (updated != null)
                    foreach (Action a in updated.GetInvocationList())
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                CallAll("LateUpdate");
                Camera.RenderStep();
                ResumeCoroutines(WaitKind.EndOfFrame);
                RunDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally
            {
                s_InTick = false;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        static void RunPosted()
        {
            int n = s_Posted.Count;
            for (int i = 0; i < n && s_Posted.TryDequeue(out var a); i++)
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (var mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
                    mb.m_Started = true; any = true;
                    CallMagic(mb, "Start");
                }
                if (!any) break;
            }
        }

        static void CallAll(string method)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
                var m = Magic(mb.GetType(), method);
                if (m != null) Invoke(mb, m, null);
            }
        }

        static void RunInvokes()
        {
            float now = Time.time;
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Invokes.Count == 0) continue;
                foreach (var inv in mb.m_Invokes.ToArray())
                {
                    if (inv.time > now || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.time += inv.repeat; else mb.m_Invokes.Remove(inv);
                    if (!CallByName(mb, inv.method, null)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                    if (mb.m_Destroyed) break;
                }
            }
        }

        internal sealed class Invocation { public string method; public float time; public float repeat; }

        // ---- destroy ----
        // Without a delay the object goes at the end of this frame, as in Unity (even when asked from FixedUpdate, where
        // Time.time is the fixed time, which may be a rounding ahead of the frame's).
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            lock (s_PendingDestroy) s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }
        static void RunDestroys()
        {
            KeyValuePair<Object, float>[] due;
            lock (s_PendingDestroy)
            {
                float now = Time.time;
                due = s_PendingDestroy.FindAll(p => p.Value <= now).ToArray();
                s_PendingDestroy.RemoveAll(p => p.Value <= now);
            }
            foreach (var p in due) Object.DestroyNow(p.Key);
        }

        // ---- behaviours and magic methods ----
        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);

        static readonly Dictionary<(Type, string), MethodInfo> s_Magic = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Magic(Type type, string name)
        {
            lock (s_Magic)
            {
                if (!s_Magic.TryGetValue((type, name), out var m))
                    s_Magic[(type, name)] = m = FindMethod(type, name, 0, true);
                return m;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount, bool exact = false)
        {
            MethodInfo fallback = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) return m;
                    if (!exact && n <= 1 && fallback == null) fallback = m;
                }
            return fallback;
        }

        // Game code runs with the loop's SynchronizationContext, in Tick or not (an async Awake called from a test comes back on the loop).
        static object Invoke(object target, MethodInfo m, object[] args)
        {
            var previous = SynchronizationContext.Current;
            if (previous != Context) SynchronizationContext.SetSynchronizationContext(Context);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            finally { if (previous != Context) SynchronizationContext.SetSynchronizationContext(previous); }
            return null;
        }

        internal static void CallMagic(Object target, string name)
        {
            var m = Magic(target.GetType(), name);
            if (m == null) return;
            var r = Invoke(target, m, null);
            if (r is IEnumerator e && target is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy)
                StartCoroutine(mb, e, name);
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            var ps = m.GetParameters();
            Invoke(mb, m, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            return true;
        }

        // Calls a message method taking one argument or none (OnTriggerEnter, OnCollisionEnter ...) on a behaviour, enabled or not.
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        internal static void SendMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m;
            lock (s_Messages)
                if (!s_Messages.TryGetValue((mb.GetType(), name), out m)) s_Messages[(mb.GetType(), name)] = m = FindMethod(mb.GetType(), name, 1);
            if (m != null) Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        // Calls a magic method (OnApplicationQuit, OnApplicationPause ...) on every live behaviour.
        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1, true);
                if (m != null) Invoke(mb, m, arg == null ? null : new[] { arg });
            }
        }

        // ---- coroutines ----
        internal enum WaitKind { Frame, FixedUpdate, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { c.Stop(); return; }
                    continue;
                }
                var y = top.Current;
                c.m_Wait = y; c.m_WaitFrame = s_FrameCount; c.m_Kind = WaitKind.Frame;
                switch (y)
                {
                    case WaitForSeconds w: c.m_WaitUntil = Time.time + w.m_Seconds; return;
                    case WaitForFixedUpdate _: c.m_Kind = WaitKind.FixedUpdate; return;
                    case WaitForEndOfFrame _: c.m_Kind = WaitKind.EndOfFrame; return;
                    case Coroutine other: if (other.m_Done) continue; return;
                    case AsyncOperation _: return;
                    case CustomYieldInstruction _: return;
                    case IEnumerator nested: c.m_Stack.Push(nested); c.m_Wait = null; continue;
                    default: return;
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case null: return s_FrameCount > c.m_WaitFrame;
                case WaitForSeconds _: return Time.time >= c.m_WaitUntil;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return s_FrameCount > c.m_WaitFrame && !cy.keepWaiting;
                default: return s_FrameCount > c.m_WaitFrame;
            }
        }

        static void ResumeCoroutines(WaitKind kind)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Kind != kind) continue;
                var owner = c.m_Owner;
                if (owner == null || owner.m_Destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (kind == WaitKind.Frame && !Ready(c)) continue;
                Step(c);
            }
        }

        sealed class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsLoopThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    EngineLoop.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Time
    {
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static float s_DeltaTime, s_Time;
        // The clocks are kept in double, so that the fixed time stays within a step of the frame's time however long the
        // program runs (in float, thousands of 0.02 additions drift apart from the frames' sum).
        static double s_TimeD, s_FixedTimeD;
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time => inFixedTimeStep ? fixedTime : s_Time;
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static bool inFixedTimeStep { get; internal set; }
        public static int frameCount => EngineLoop.frameCount;
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        /// <summary>
        /// Game time grows by the dt handed to Tick, unlike Unity, which measures each frame's real
        /// length. Only realtimeSinceStartup and WaitForSecondsRealtime follow the wall clock.
        /// </summary>
        internal static void BeginFrame(float dt)
        {
            dt = Math.Max(0f, dt);
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            s_DeltaTime = dt * timeScale;
            s_TimeD += s_DeltaTime;
            s_Time = (float)s_TimeD;
            smoothDeltaTime = smoothDeltaTime == 0f ? s_DeltaTime : smoothDeltaTime * 0.8f + s_DeltaTime * 0.2f;
        }
        // A fixed step is due while the fixed time is a whole step behind the frame's time.
        internal static bool FixedStepDue() => fixedDeltaTime > 0f && s_FixedTimeD + fixedDeltaTime <= s_TimeD + 1e-9;
        internal static void BeginFixedStep()
        {
            s_FixedTimeD += fixedDeltaTime;
            fixedTime = (float)s_FixedTimeD;
            fixedUnscaledTime += fixedDeltaTime;
            inFixedTimeStep = true;
        }
        // Steps beyond a frame's limit are dropped: the fixed time catches up with the frame's.
        internal static void SkipFixedSteps()
        {
            if (!FixedStepDue()) return;
            s_FixedTimeD = s_TimeD;
            fixedTime = (float)s_FixedTimeD;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal EngineLoop.WaitKind m_Kind;
        internal bool m_Done;
        internal Coroutine() { }
        internal void Stop()
        {
            m_Done = true;
            m_Owner?.m_Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly object m_Lock = new object();
        bool m_Done;
        /// <summary>
        /// Unity's public progress and priority are missing here, and m_Progress is only written.
        /// </summary>
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_Done;
        /// <summary>
        /// Stored but never read here, unlike Unity, where false holds a scene load at 0.9 progress
        /// until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add
            {
                bool now;
                lock (m_Lock) { now = m_Done; if (!now) m_Completed += value; }
                if (now) value?.Invoke(this);
            }
            remove { lock (m_Lock) m_Completed -= value; }
        }
        internal void SetProgress(float p) { m_Progress = p; }
        internal void Finish()
        {
            Action<AsyncOperation> c;
            lock (m_Lock)
            {
                if (m_Done) return;
                m_Done = true; m_Progress = 1f;
                c = m_Completed; m_Completed = null;
            }
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
