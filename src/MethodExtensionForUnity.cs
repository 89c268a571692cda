/*
 * Unity helpers: two GetOrAddComponent overloads that return an existing component or add one, and
 * walk, which visits a GameObject hierarchy.
 */
using System;
using UnityEngine;

public static class MethodExtensionForUnity
{
    /// <summary>
    /// 如果存在，则直接获取
    /// 如果不存在，则自动添加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="child"></param>
    /// <param name="set_enable">是否顺便打开组件开关</param>
    /// <returns></returns>
    public static T GetOrAddComponent<T>(this Component child, bool set_enable = false) where T : Component
    {
        // Only the component's own GameObject is searched, not its children; enabling happens only
        // when set_enable is true and T is a Behaviour.
        T result = child.GetComponent<T>();
        if (result == null)
        {
            result = child.gameObject.AddComponent<T>();
        }
        //尝试打开组件
        if (set_enable && result is Behaviour)
        {
            (result as Behaviour).enabled = true;
        }
        return result;
    }

    /// <summary>
    /// Unlike the Component overload, this one always enables a Behaviour, including an existing
    /// one that was disabled.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T result = go.transform.GetComponent<T>();
        if (result == null)
        {
            result = go.AddComponent<T>();
        }
        //尝试打开组件
        if (result is Behaviour)
        {
            (result as Behaviour).enabled = true;
        }
        return result;
    }

    /// <summary>
    /// Depth-first pre-order: f runs on a parent before its children, in child index order;
    /// recursion depth equals hierarchy depth.
    /// </summary>
    public static void walk(this GameObject o, Action<GameObject> f)
    {
        f(o);
        for (int i = 0, imax = o.transform.childCount; i < imax; i++)
            walk(o.transform.GetChild(i).gameObject, f);
    }
}
