using UnityEngine;

public class LadderJumpAdjust : StateMachineBehaviour
{
    bool mHasEnd;//是否已经结束了逻辑代码了
    bool mTranslateEnd;
    float mLastTime;

    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMDOEN = Animator.StringToHash("isEndClimbDown");

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[21]);

        mHasEnd = false;
        mTranslateEnd = false;
    }

    // OnStateMove is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.ClimbLadderState.SetLadderType();
        // The up flag is refreshed on exit from isOnEndLevel, after SetLadderType has run, and the
        // down flag is cleared.
        animator.SetBool(HASH_ISENDCLIMUP, ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).isOnEndLevel());
        animator.SetBool(HASH_ISENDCLIMDOEN, false);
    }
}
