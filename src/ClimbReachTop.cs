/*
 * Ends a climb-over: entry fires an event and clears Throw, and once the state is 90% through, the
 * update sets IdleLeg and MoveLeg to 1 and PlayerState to Idle, with mHasEnd keeping that to one
 * time per entry.
 */
using Obvabex;
using UnityEngine;

public class ClimbReachTop : StateMachineBehaviour
{
    //@private
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    private bool mHasEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[10]);
        mHasEnd = false;
        animator.SetBool(HASH_THROW, false);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        if (mHasEnd) return;
        // normalizedTime counts loops, so 0.9 is 90% of the first pass.
        if (stateInfo.normalizedTime >= 0.9f)
        {
            //翻越结束，过渡到站立状态
            animator.SetFloat(HASH_IDLELEG, 1);
            animator.SetFloat(HASH_MOVELEG, 1);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Idle);
            mHasEnd = true;
        }
    }
}
