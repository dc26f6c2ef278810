/*
 * Drives a fall animation state and its death check. On entry it sets the leg blend values, turns
 * friction on and sends FallDown to the health FSM. On each move tick it either returns the player
 * to PlayerState 1 near the clip's end or, once the clip is past 30% and the health FSM's IsDead
 * is set, freezes the animator.
 */
using UnityEngine;

public class BalanceDeadControl : StateMachineBehaviour
{
    private readonly string EVENT_FALLDOWN = "FallDown";
    private readonly string NAME_ISDEAD = "IsDead";
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    /// <summary>
    /// Set as soon as either outcome fires, so neither one repeats on later ticks of the same
    /// entry.
    /// </summary>
    private bool mHasEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        animator.SetFloat(HASH_IDLELEG, -1);
        animator.SetFloat(HASH_MOVELEG, 1);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.PlayerHealthFSM.SendEvent(EVENT_FALLDOWN);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (true == mHasEnd)
        {
            return;
        }

        // The end check runs first, so from 0.9 on the player goes back to state 1 even when
        // IsDead is set.
        if (stateInfo.normalizedTime >= 0.9f)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
            mHasEnd = true;
        }
        else if ((stateInfo.normalizedTime >= 0.3f) && true == Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(NAME_ISDEAD).Value)
        {
            PlayerConst.rPlayerHasDead = true;
            // Speed 0 holds the animator on its current frame.
            animator.speed = 0;
            mHasEnd = true;
        }
    }
}
