/*
 * Two helpers, one for reparenting a transform with reset values and one for getting or adding a
 * component.
 */
using UnityEngine;

namespace MS
{
    /// <summary>
    /// 常用的物体操作。
    /// </summary>
    public static class ToolThis
    {
        /// <summary>
        /// 设置父节点，并把本地位置、旋转归零，缩放设为 1。
        /// </summary>
        public static void SetParentReset(this Transform trans, Transform parent)
        {
            // Passing false keeps the local values, which are then reset, so the child sits at the
            // parent's origin, unrotated and at the parent's scale.
            trans.SetParent(parent, false);
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
        }

        /// <summary>
        /// 获取组件，没有则添加。
        /// </summary>
        public static T GetOrAddCom<T>(GameObject go) where T : Component
        {
            T com = go.GetComponent<T>();
            if (com == null)
            {
                com = go.AddComponent<T>();
            }
            return com;
        }
    }
}
