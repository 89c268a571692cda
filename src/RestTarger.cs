/*
 * Resets the Animator integer AttackCount to 0 whenever the attached state is entered.
 */
using UnityEngine;
public class RestTarger : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("AttackCount",0);
        Debugger.Log("初始化AttackCount....");
    }
}
