/*
 * On entering the state, copies isOnEndLevel2 of the current ladder into isEndClimbUp. The current
 * climbable object must be a ClimbableLadder for the cast.
 */
using UnityEngine;

/// <summary>
/// 梯子到顶端的手部着地动画判断
/// </summary>
public class LadderCheckHandOnTop : StateMachineBehaviour
{

    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(HASH_ISENDCLIMUP, ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).isOnEndLevel2());
    }
}
