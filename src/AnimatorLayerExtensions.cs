/*
 * Extension methods on Animator that report whether a named state exists on a fixed layer index.
 * Layers 1, 2 and 3 are the upper-body, lower-body and finger layers, and each public method hands
 * its layer to one shared check.
 */
using UnityEngine;

/// <summary>
/// 检查动画状态是否在某一层：第 1 层上半身，第 2 层下半身，第 3 层手指。
/// </summary>
public static class AnimatorLayerExtensions
{
    public static bool CheckStateExistOnAnimatorUpperLayer(this Animator animator, string stateName)
    {
        return CheckStateExistOnLayer(animator, 1, stateName);
    }

    public static bool CheckStateExistOnAnimatorLowerLayer(this Animator animator, string stateName)
    {
        return CheckStateExistOnLayer(animator, 2, stateName);
    }

    public static bool CheckStateExistOnAnimatorFingerLayer(this Animator animator, string stateName)
    {
        return CheckStateExistOnLayer(animator, 3, stateName);
    }

    private static bool CheckStateExistOnLayer(Animator animator, int layer, string stateName)
    {
        // A null animator or an empty name gives false instead of throwing.
        if (animator == null || string.IsNullOrEmpty(stateName))
        {
            return false;
        }
        // HasState looks states up by hash, so the name is hashed with StringToHash before the
        // lookup.
        return animator.HasState(layer, Animator.StringToHash(stateName));
    }
}
