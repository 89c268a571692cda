/*
 * Base class in which the first instance of T to run Awake registers itself as the static Ins, and
 * clears it when that same instance is destroyed.
 */
using UnityEngine;

namespace MS
{
    public class SingletonMono<T> : Entity where T : MonoBehaviour
    {
        private static T ins;

        public static T Ins
        {
            get { return SingletonMono<T>.ins; }
        }

        protected override void Awake()
        {
            base.Awake();

            // A duplicate logs an error and stays unregistered; it is not destroyed.
            if (SingletonMono<T>.ins != null)
            {
                Log.Error($"单例 [{typeof(T).Name}] 重复创建", false);
                return;
            }

            // Ins stays null until this Awake runs, and "as T" yields null if this object is not a
            // T.
            SingletonMono<T>.ins = this as T;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Only the registered instance clears the shared reference; an unregistered duplicate
            // leaves it untouched.
            if (SingletonMono<T>.ins == null)
            {
                Log.Error($"单例 [{typeof(T).Name}] 重复销毁", false);
                return;
            }

            if (ReferenceEquals(SingletonMono<T>.ins, this))
            {
                SingletonMono<T>.ins = null;
            }
        }
    }
}
