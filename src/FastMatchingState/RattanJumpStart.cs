/*
 * State behaviour that starts a BackwardFree jump on entry, with a target rotation facing opposite
 * the player's current forward. This is the same setup that ClimbRattanState uses for its
 * jump-off.
 */
using UnityEngine;

namespace FastMatchingState
{
    public class RattanJumpStart : StateMachineBehaviour
    {

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PlayerConst.rTargetDirection = -Const.player.transform.forward;
            Quaternion rTargetRotation = Quaternion.LookRotation(
                PlayerConst.rTargetDirection, Vector3.up);
            JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.BackwardFree, null, rTargetRotation);
        }
    }
}
