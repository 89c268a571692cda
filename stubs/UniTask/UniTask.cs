// Stand-in for Cysharp's UniTask (Cysharp.Threading.Tasks, not available here): UniTask/UniTask<T> over
// .NET tasks, with `async UniTask` builders; the frame- and time-based waits complete on the player loop
// (UnityEngine.EngineLoop.Updated), and an await goes on there, on the loop's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Task task;

        public UniTask(Task task) { this.task = task; }

        /// <summary>
        /// Each UniTask here wraps a .NET Task, so the same value can be awaited more than once. A
        /// UniTask from the library may be awaited only once.
        /// </summary>
        public Task AsTask() => task ?? Task.CompletedTask;
        public Awaiter GetAwaiter() => new Awaiter(AsTask());

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Task task;
            public Awaiter(Task task) { this.task = task; }
            public bool IsCompleted => task.IsCompleted;
            public void GetResult() => task.GetAwaiter().GetResult();
            public void OnCompleted(Action continuation) => UniTaskExtensions.ContinueInline(task, continuation);
            public void UnsafeOnCompleted(Action continuation) => UniTaskExtensions.ContinueInline(task, continuation);
        }

        public static UniTask CompletedTask => default;

        // Waits the given time of game time (Time.deltaTime), or of real time when ignoreTimeScale.
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, CancellationToken cancellationToken = default)
        {
            float left = millisecondsDelay / 1000f;
            return PlayerLoop.Wait(() => (left -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) <= 0f, cancellationToken);
        }

        /// <summary>
        /// Yield and NextFrame both wait for the next EngineLoop.Updated tick in this stub. In
        /// UniTask, Yield may resume later in the same frame at the next player loop point, while
        /// NextFrame waits for the following frame.
        /// </summary>
        public static UniTask Yield(CancellationToken cancellationToken = default) => PlayerLoop.Wait(() => true, cancellationToken);
        public static UniTask NextFrame(CancellationToken cancellationToken = default) => PlayerLoop.Wait(() => true, cancellationToken);

        public static UniTask WaitUntil(Func<bool> predicate, CancellationToken cancellationToken = default)
            => predicate() ? CompletedTask : PlayerLoop.Wait(predicate, cancellationToken);
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> task;

        public UniTask(Task<T> task) { this.task = task; }

        public Task<T> AsTask() => task ?? Task.FromResult(default(T));
        public Awaiter GetAwaiter() => new Awaiter(AsTask());

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Task<T> task;
            public Awaiter(Task<T> task) { this.task = task; }
            public bool IsCompleted => task.IsCompleted;
            public T GetResult() => task.GetAwaiter().GetResult();
            public void OnCompleted(Action continuation) => UniTaskExtensions.ContinueInline(task, continuation);
            public void UnsafeOnCompleted(Action continuation) => UniTaskExtensions.ContinueInline(task, continuation);
        }
    }

    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task) => LogFault(task.AsTask());

        // Like UniTask, an await goes on right where the awaited work finished (here: on the loop's
        // thread), whatever SynchronizationContext is current there.
        internal static void ContinueInline(Task task, Action continuation)
            => task.ContinueWith(_ => continuation(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

        internal static void LogFault(Task task)
        {
            if (task.IsCompleted) { if (task.IsFaulted) Log(task.Exception); return; }
            task.ContinueWith(t => Log(t.Exception), TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }

        internal static void Log(Exception e)
        {
            if (e is AggregateException a && a.InnerExceptions.Count == 1) e = a.InnerException;
            if (e is OperationCanceledException) return;
            Debug.LogException(e);
        }
    }

    // The exception UniTask's await of a failed web request raises; the callers only catch it, and this
    // stand-in's awaits complete without it (the request's result tells the outcome).
    public class UnityWebRequestException : Exception
    {
    }

    public static class UnityAsyncExtensions
    {
        // Completes when the operation raises completed (at once when it is already done).
        public static UniTask ToUniTask(this AsyncOperation asyncOperation)
        {
            // A null operation gives an already completed UniTask in this stub, unlike UniTask,
            // which throws ArgumentNullException for a null AsyncOperation.
            if (asyncOperation == null || asyncOperation.isDone) return UniTask.CompletedTask;
            var tcs = new TaskCompletionSource<bool>();
            asyncOperation.completed += _ => tcs.TrySetResult(true);
            return new UniTask(tcs.Task);
        }

        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.ToUniTask().GetAwaiter();

        // Runs a coroutine-style enumerator on the player loop: nested enumerators run in place, a
        // yielded AsyncOperation is waited for, WaitForSeconds waits its game time, anything else one frame.
        public static UniTask ToUniTask(this IEnumerator enumerator)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            AsyncOperation waiting = null;
            float seconds = 0f;
            return PlayerLoop.Wait(() =>
            {
                if (waiting != null && !waiting.isDone) return false;
                if (seconds > 0f && (seconds -= Time.deltaTime) > 0f) return false;
                waiting = null;
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                    waiting = top.Current as AsyncOperation;
                    seconds = top.Current is WaitForSeconds w ? w.m_Seconds : 0f;
                    return false;
                }
                return true;
            }, default);
        }

        public static UniTask.Awaiter GetAwaiter<T>(this T enumerator) where T : IEnumerator => enumerator.ToUniTask().GetAwaiter();
    }

    // The loop hook: each waiter is checked once a frame from EngineLoop.Updated until it is done.
    internal static class PlayerLoop
    {
        static readonly List<Func<bool>> waiters = new List<Func<bool>>();
        static bool hooked;

        internal static UniTask Wait(Func<bool> done, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            Add(() =>
            {
                if (cancellationToken.IsCancellationRequested) { tcs.TrySetCanceled(cancellationToken); return true; }
                bool finished;
                try { finished = done(); }
                catch (Exception e) { tcs.TrySetException(e); return true; }
                if (finished) tcs.TrySetResult(true);
                return finished;
            });
            return new UniTask(tcs.Task);
        }

        static void Add(Func<bool> waiter)
        {
            lock (waiters)
            {
                waiters.Add(waiter);
                if (!hooked) { hooked = true; EngineLoop.Updated += Run; }
            }
        }

        static void Run()
        {
            Func<bool>[] now;
            lock (waiters) now = waiters.ToArray();
            foreach (var w in now)
            {
                bool done;
                try { done = w(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) lock (waiters) waiters.Remove(w);
            }
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder inner;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> inner;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult(T result) => inner.SetResult(result);
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
