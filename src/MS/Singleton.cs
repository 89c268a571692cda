/*
 * Gives static access to a component that already lives in the scene. On first use, Ins searches
 * all loaded objects of type T and caches what it finds. Root finds or creates a root object that
 * persists across scene loads.
 */
using System;
using UnityEngine;

namespace MS
{
    public class Singleton<T> where T : MonoBehaviour
    {
        private static T ins;
        private static GameObject root;
        private const string SINGLETON_ROOT_NAME = "Sington";

        /// <summary>
        /// 单例对象
        /// </summary>
        public static T Ins
        {
            get
            {
                // Outside play mode it logs an error and returns null without searching.
                if (!Application.isPlaying)
                {
                    Log.Error($"单例 [{typeof(T).Name}] 已在应用程序退出时销毁. 不会再次创建-返回null", false);
                    return null;
                }

                lock (_lock)
                {
                    // If no instance is found, ins stays null and the search runs again on the
                    // next access.
                    if (ins == null)
                    {
                        var tmps = UnityEngine.Object.FindObjectsOfType<T>();
                        // With several instances, the error is logged and the first element of the
                        // search result is used.
                        if (tmps.Length > 1)
                        {
                            Log.Error($"单例 [{typeof(T).Name}] 不应该超过1个实例", false);
                            ins = tmps[0];
                        }
                        else if (tmps.Length == 1)
                        {
                            ins = tmps[0];
                        }
                    }

                    return ins;
                }
            }
        }

        public static GameObject Root
        {
            get
            {
                if (root == null)
                {
                    // An existing scene object with this name is reused; only a newly created root
                    // is marked DontDestroyOnLoad.
                    root = GameObject.Find(SINGLETON_ROOT_NAME);

                    if (root == null)
                    {
                        root = new GameObject(SINGLETON_ROOT_NAME);

                        // 切换场景不销毁
                        UnityEngine.Object.DontDestroyOnLoad(root);
                    }
                }

                return root;
            }
        }

        /// <summary>
        /// The lock is static, so it is shared by all accesses for the same T.
        /// </summary>
        static object _lock = new object();
    }
}
