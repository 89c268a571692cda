/*
 * On state entry, calls InitAttackCount on the ARGPController beside the Animator.
 */
using UnityEngine;
public class RestTrigg : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<ARGPController>().InitAttackCount();
    }
}
