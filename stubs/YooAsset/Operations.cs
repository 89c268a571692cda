// Stand-in for YooAsset's operations and handles (not available here): they finish on the player loop,
// raise Completed, can be yielded in coroutines (IEnumerator) and awaited (Task / GetAwaiter).
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace YooAsset
{
    public enum EOperationStatus { None, Processing, Succeed, Failed }

    public abstract class AsyncOperationBase : IEnumerator
    {
        readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
        Action<AsyncOperationBase> completed;

        public EOperationStatus Status { get; private set; } = EOperationStatus.None;
        public string Error { get; private set; }
        public float Progress { get; private set; }
        public bool IsDone => Status == EOperationStatus.Succeed || Status == EOperationStatus.Failed;
        public Task Task => tcs.Task;

        public event Action<AsyncOperationBase> Completed
        {
            add { if (IsDone) value?.Invoke(this); else completed += value; }
            remove { completed -= value; }
        }

        // Finishes on the next frame (now: at once, as an asset already loaded is): runs work, then succeeds, or fails
        // with error (given, thrown by work, or returned by check).
        internal void FinishLater(Action work = null, string error = null, Func<string> check = null, bool now = false)
        {
            Status = EOperationStatus.Processing;
            Action finish = () =>
            {
                if (IsDone) return;
                pending = null;
                string err = error;
                if (err == null)
                {
                    try { work?.Invoke(); err = check?.Invoke(); }
                    catch (Exception e) { err = e.Message; Debug.LogException(e); }
                }
                Error = err;
                // Unlike YooAsset, where Progress can rise while the work runs, it stays 0 here
                // until it is set to 1 on finishing.
                Progress = 1f;
                Status = err == null ? EOperationStatus.Succeed : EOperationStatus.Failed;
                var c = completed;
                completed = null;
                try { c?.Invoke(this); }
                finally { tcs.TrySetResult(true); }
            };
            if (now) finish(); else EngineLoop.Post(pending = finish);
        }

        Action pending;

        // Runs the work posted for the next frame now, as a synchronous wait does.
        internal void FinishNow() => pending?.Invoke();

        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        object IEnumerator.Current => null;
    }

    public class InitializationOperation : AsyncOperationBase { }
    public class RequestPackageVersionOperation : AsyncOperationBase { public string PackageVersion { get; internal set; } }
    public class UpdatePackageManifestOperation : AsyncOperationBase { }
    public class ClearCacheFilesOperation : AsyncOperationBase { }
    public class UnloadAllAssetsOperation : AsyncOperationBase { }
    internal class ProviderOperation : AsyncOperationBase { }

    public class DownloadErrorData
    {
        public string ErrorInfo;
    }

    // The local package is complete, so there is never anything to download.
    public class ResourceDownloaderOperation : AsyncOperationBase
    {
        public int TotalDownloadCount => 0;
        public long TotalDownloadBytes => 0;
        public Action<DownloadErrorData> DownloadErrorCallback { get; set; }

        public void BeginDownload()
        {
            if (Status == EOperationStatus.None) FinishLater();
        }
    }

    public abstract class HandleBase : IEnumerator, IDisposable
    {
        internal readonly ProviderOperation op = new ProviderOperation();
        bool released;

        internal HandleBase() { op.Completed += _ => OnCompleted(); }
        internal abstract void OnCompleted();

        public EOperationStatus Status => op.Status;
        public bool IsDone => op.IsDone;
        public bool IsValid => !released;
        public Task Task => op.Task;
        public TaskAwaiter GetAwaiter() => op.Task.GetAwaiter();

        /// <summary>
        /// Unlike YooAsset, where Release gives back the handle's hold on the loaded asset so it
        /// can be unloaded, this only marks the handle invalid.
        /// </summary>
        public void Release() { released = true; }
        public void Dispose() => Release();

        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        object IEnumerator.Current => null;
    }

    // The older YooAsset name of the asset handle; AssetHandle is one.
    public abstract class AssetOperationHandle : HandleBase
    {
        UnityEngine.Object asset;

        public UnityEngine.Object AssetObject
        {
            get => IsValid ? asset : null;
            internal set => asset = value;
        }

        public GameObject InstantiateSync()
            => AssetObject is GameObject go ? UnityEngine.Object.Instantiate(go) : null;
    }

    public sealed class AssetHandle : AssetOperationHandle
    {
        Action<AssetHandle> completed;

        public event Action<AssetHandle> Completed
        {
            add { if (IsDone) value?.Invoke(this); else completed += value; }
            remove { completed -= value; }
        }

        internal override void OnCompleted() { var c = completed; completed = null; c?.Invoke(this); }

        public void WaitForAsyncComplete() => op.FinishNow();
    }

    public sealed class SceneHandle : HandleBase
    {
        Action<SceneHandle> completed;
        internal AsyncOperation load;

        public Scene SceneObject { get; internal set; }

        public event Action<SceneHandle> Completed
        {
            add { if (IsDone) value?.Invoke(this); else completed += value; }
            remove { completed -= value; }
        }

        internal override void OnCompleted() { var c = completed; completed = null; c?.Invoke(this); }
    }
}
