/*
 * Restarts a coroutine by name, so its timing starts over from zero.
 */
using UnityEngine;

namespace MS
{
    /// <summary>
    /// MonoBehaviour 的扩展：按方法名重启协程。
    /// </summary>
    public static class MonoBehaviourExtension
    {
        /// <summary>
        /// 先停止同名协程，再重新开始，使计时从头算起。
        /// </summary>
        public static Coroutine StopAndStartCor(this MonoBehaviour mono, string methodName)
        {
            // Stopping by name affects only coroutines that were started with the same string.
            mono.StopCoroutine(methodName);
            return mono.StartCoroutine(methodName);
        }
    }
}
