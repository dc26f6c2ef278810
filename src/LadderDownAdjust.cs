/*
 * Behaviour for an adjust animation state. Entering fires agent event 42 and clears two flags.
 * Leaving puts ClimbLadderState back into Climbing and sets the end-of-climb animator flags.
 */
using UnityEngine;
using UnityEngine.Events;
using AnimatorUtils;

public class LadderDownAdjust : StateMachineBehaviour
{
    bool mHasEnd;
    bool mTranslateEnd;

    float mLastTime;
    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMDOEN = Animator.StringToHash("isEndClimbDown");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[42]);
        mHasEnd = false;
        mTranslateEnd = false;
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    /// <summary>
    /// Forcing Climbing lets DoClimbing read input again. This exit leaves isEndClimbUp set and
    /// isEndClimbDown cleared for the state machine's next transition.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.ClimbLadderState.SetLadderType();
        animator.SetBool(HASH_ISENDCLIMUP, true);
        animator.SetBool(HASH_ISENDCLIMDOEN, false);
    }
}
