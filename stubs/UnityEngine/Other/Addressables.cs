// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement; not available here): only the members this project calls.
// There is no content catalog here: an AssetReference instantiates the asset it was given (SetEditorAsset);
// without one the operation fails, and either way completes on the next frame of the player loop.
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
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public bool IsDone => op == null || op.done;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => op?.exception;
        public bool IsValid() => op != null;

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
    public class AssetReference
    {
        Object asset;

        public AssetReference() { }
        public AssetReference(string guid) { AssetGUID = guid ?? ""; }

        public string AssetGUID { get; private set; } = "";
        public virtual object RuntimeKey => AssetGUID;
        public Object Asset => asset;
        public virtual Object editorAsset => asset;
        public virtual bool SetEditorAsset(Object value) { asset = value; return true; }
        public virtual bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(AssetGUID);

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false) =>
            Later(() => (GameObject)Object.Instantiate(Prefab(), parent, instantiateInWorldSpace));
        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null) =>
            Later(() => (GameObject)Object.Instantiate(Prefab(), position, rotation, parent));
        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>() =>
            Later(() => asset is TObject t ? t : throw new InvalidOperationException("No asset of type " + typeof(TObject).Name + " for key " + AssetGUID));

        public virtual void ReleaseAsset() { }
        public virtual bool ReleaseInstance(GameObject obj) { if (obj != null) Object.Destroy(obj); return obj != null; }

        GameObject Prefab() => asset as GameObject ?? throw new InvalidOperationException("No content catalog: cannot load key " + AssetGUID);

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
