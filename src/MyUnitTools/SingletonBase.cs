using UnityEngine;

namespace MyUnitTools
{
    /// <summary>
    /// 单例基类：Instance 是场景中该类型的组件，第一次访问时查找。
    /// Derived classes keep their own Awake, so the lookup does not depend on it.
    /// </summary>
    public class SingletonBase<T> : MonoBehaviour where T : SingletonBase<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
