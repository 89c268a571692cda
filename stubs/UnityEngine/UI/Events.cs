// Stand-in for Unity's UnityEngine.Events (not available here): only the members this project calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are kept in order; Invoke calls a snapshot, so a listener may add or remove listeners.
    // Listeners added from code are not copied by Instantiate, as in Unity.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d)
        {
            int i = listeners.LastIndexOf(d);
            if (i >= 0) listeners.RemoveAt(i);
        }
        protected Delegate[] Snapshot() => listeners.ToArray();
        public void RemoveAllListeners() => listeners.Clear();

        // The listeners the prefab data names (Unity's persistent calls, kept by Instantiate on the copy's objects and not
        // removed by RemoveAllListeners): a method of a GameObject taking the event's arguments, e.g. a toggle's
        // "SetActive" of the page it shows. They run before the listeners added from code, as in Unity.
        [Serializable]
        internal class PersistentCall
        {
            public GameObject target;
            public string method;
        }
        [SerializeField] private List<PersistentCall> calls = new List<PersistentCall>();

        protected void InvokeCalls(Type[] types, params object[] args)
        {
            foreach (var c in calls.ToArray())
                if (c.target != null) typeof(GameObject).GetMethod(c.method, types)?.Invoke(c.target, args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0)
        {
            InvokeCalls(new[] { typeof(T0) }, arg0);
            foreach (UnityAction<T0> a in Snapshot()) a(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }
}
