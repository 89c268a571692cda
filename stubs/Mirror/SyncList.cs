// Stand-in for Mirror's SyncObject and SyncList<T> (Mirror is not available here): a list that
// reports each change to Callback and marks its NetworkBehaviour dirty.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    public abstract class SyncObject
    {
        public Action OnDirty;
        /// <summary>
        /// Does nothing in this stub; Mirror's SyncList clears its recorded changes here.
        /// </summary>
        public virtual void ClearChanges() { }
    }

    public class SyncList<T> : SyncObject, IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }

        public Action<Operation, int, T, T> Callback;

        readonly List<T> objects;
        readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        public SyncList() => objects = new List<T>();

        public int Count => objects.Count;
        public bool IsReadOnly => false;

        void Changed(Operation op, int index, T oldItem, T newItem)
        {
            // Nothing is recorded for delta serialization here: a change only raises OnDirty and
            // Callback. Mirror also queues each change so it can be sent to clients.
            OnDirty?.Invoke();
            Callback?.Invoke(op, index, oldItem, newItem);
        }

        public T this[int index]
        {
            get => objects[index];
            set
            {
                T old = objects[index];
                if (comparer.Equals(old, value)) return;
                objects[index] = value;
                Changed(Operation.OP_SET, index, old, value);
            }
        }

        public void Add(T item)
        {
            objects.Add(item);
            Changed(Operation.OP_ADD, objects.Count - 1, default, item);
        }

        public void Insert(int index, T item)
        {
            objects.Insert(index, item);
            Changed(Operation.OP_INSERT, index, default, item);
        }

        public void RemoveAt(int index)
        {
            T old = objects[index];
            objects.RemoveAt(index);
            Changed(Operation.OP_REMOVEAT, index, old, default);
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Changed(Operation.OP_CLEAR, 0, default, default);
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < objects.Count; i++)
                if (comparer.Equals(item, objects[i])) return i;
            return -1;
        }

        public bool Contains(T item) => IndexOf(item) >= 0;
        public void CopyTo(T[] array, int index) => objects.CopyTo(array, index);
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }
}
