/*
 * Each MotionComponent pairs an Animator with its current MotionItem, and assigning a different
 * item starts that motion. PlayerModelCrt holds one component for the body and one for the held
 * prop.
 */
using UnityEngine;

/// <summary>
/// 玩家模型控制：TopComponent 播放玩家身上的动作，propComponent 播放手持道具的动作。
/// </summary>
public class PlayerModelCrt : MonoBehaviour
{
    public MotionComponent TopComponent = new MotionComponent();
    public MotionComponent propComponent = new MotionComponent();
}

/// <summary>
/// 动作组件：给 MotionItem 赋一个新动作时，animator 切到该动作的第一个状态；
/// 赋同一个动作不会重新播放（先赋 null 再赋值即可重播）。
/// </summary>
public class MotionComponent
{
    public Animator animator;

    private MotionItem motionItem;

    public MotionItem MotionItem
    {
        get { return motionItem; }
        set
        {
            if (motionItem == value)
            {
                return;
            }
            motionItem = value;
            // The item is stored even when there is no animator or its first state is empty.
            // Nothing plays then, and assigning the same item later still plays nothing.
            if (motionItem != null && animator != null && motionItem.animatorState != null
                && motionItem.animatorState.Length > 0 && !string.IsNullOrEmpty(motionItem.animatorState[0]))
            {
                // Only index 0 is played, blended in over 0.3 seconds of real time.
                animator.CrossFadeInFixedTime(motionItem.animatorState[0], 0.3f);
            }
        }
    }
}
