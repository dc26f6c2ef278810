/*
 * Behaviour for an adjust animation state. Entering fires agent event 42, the same event
 * LadderDownAdjust fires, and leaving puts ClimbLadderState back into Climbing. Unlike
 * LadderDownAdjust, it sets no animator flags on exit.
 */
using UnityEngine;
using UnityEngine.Events;
using AnimatorUtils;

public class LadderUpAdjust : StateMachineBehaviour
{
    bool mHasEnd;
    bool mTranslateEnd;

    float mLastTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[42]);
        mHasEnd = false;
        mTranslateEnd = false;
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.ClimbLadderState.SetLadderType();
    }
}
