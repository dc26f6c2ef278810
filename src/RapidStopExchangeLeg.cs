/*
 * Calls PlayerTransforming on each move tick while DieState is 0. After the entry transition it
 * sets IdleLeg once to the negated RapidLeg, so a RapidLeg of 1 gives an IdleLeg of -1. mHasEnd,
 * reset on entry, limits that write to one per entry.
 */
using UnityEngine;

public class RapidStopExchangeLeg : StateMachineBehaviour
{
    readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_RAPIDLEG = Animator.StringToHash("RapidLeg");
    bool mHasEnd = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetInteger(HASH_DIESTATE) == 0)
        {
            Const.playerGlobalVariableAgent.PlayerTransforming();
        }

        if (!animator.IsInTransition(0) && !mHasEnd)
        {
            mHasEnd = true;
            animator.SetFloat(HASH_IDLELEG, -animator.GetFloat(HASH_RAPIDLEG));
        }
    }
}
