/*
 * While the base layer is settled in PushBox, calls PlayerTransforming with (0, 0, 1, 0) on each
 * move tick. Nothing is applied during transitions.
 */
using UnityEngine;

public class PushControl : StateMachineBehaviour
{
    readonly string NAME_PUSHBOX = "PushBox";
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!animator.IsInTransition(0) && stateInfo.IsName(NAME_PUSHBOX))
        {
            Const.playerGlobalVariableAgent.PlayerTransforming(new Vector4(0, 0, 1, 0));
        }
    }
}
