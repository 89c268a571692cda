// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement; not available here): only the members this project calls.
// There is no content catalog here: an AssetReference loads the prefab its key (AssetGUID, set in the prefab data) names in
// the default YooAsset package (the shipped prefab data), once, and instantiates it; without a key the operation fails. It
// completes on a later frame of the player loop.
using System;
using System.Collections;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    internal sealed class AddressableOperation<T>
    {
        public T result;
        public AsyncOperationStatus status;
        public Exception exception;
        public bool done;
        public Action<AsyncOperationHandle<T>> completed;
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        readonly AddressableOperation<TObject> op;
        internal AsyncOperationHandle(AddressableOperation<TObject> op) { this.op = op; }

        public TObject Result => op != null ? op.result : default;
        public bool IsDone => op == null || op.done;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (op == null) return;
                if (op.done) value?.Invoke(this);
                else op.completed += value;
            }
            remove { if (op != null) op.completed -= value; }
        }

        internal void Finish(TObject result, Exception error)
        {
            op.result = result;
            op.exception = error;
            // The status and exception are kept on the operation, but this handle has no Status or
            // OperationException property to read them from, unlike Unity's AsyncOperationHandle,
            // which has both.
            op.status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            op.done = true;
            var c = op.completed;
            op.completed = null;
            c?.Invoke(this);
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        Object asset;

        public AssetReference() { }

        public string AssetGUID { get; private set; } = "";

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            if (asset != null || string.IsNullOrEmpty(AssetGUID))
                return Later(() => (GameObject)Object.Instantiate(Prefab(), parent, instantiateInWorldSpace));
            var handle = new AsyncOperationHandle<GameObject>(new AddressableOperation<GameObject>());
            YooAsset.YooAssets.LoadAssetAsync<GameObject>(AssetGUID).Completed += load =>
            {
                GameObject result = null;
                Exception error = null;
                try { asset = load.AssetObject; result = (GameObject)Object.Instantiate(Prefab(), parent, instantiateInWorldSpace); }
                catch (Exception e) { error = e; }
                handle.Finish(result, error);
            };
            return handle;
        }

        GameObject Prefab() => asset as GameObject ?? throw new InvalidOperationException("No asset for key " + AssetGUID);

        static AsyncOperationHandle<T> Later<T>(Func<T> work)
        {
            var handle = new AsyncOperationHandle<T>(new AddressableOperation<T>());
            EngineLoop.Post(() =>
            {
                T result = default;
                Exception error = null;
                try { result = work(); } catch (Exception e) { error = e; }
                handle.Finish(result, error);
            });
            return handle;
        }
    }
}
