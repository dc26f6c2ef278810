/*
 * Ends a compound animation once it is 90% through: a one-shot check in OnStateMove sets the leg
 * blend floats and switches the player animator's PlayerState to Move.
 */
using UnityEngine;

public class CompoundEndControl : StateMachineBehaviour
{
    /// <summary>
    /// Makes the 90% hand-off happen once per entry; it is reset in OnStateEnter.
    /// </summary>
    bool mHadEnd;

    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHadEnd = false;
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHadEnd)
        {
            return;
        }

        // normalizedTime keeps counting across loops, so any pass after the first also meets the
        // 0.9 threshold.
        if(stateInfo.normalizedTime >= .9f)
        {
            mHadEnd = true;
            animator.SetFloat(HASH_MOVELEG, 1);
            animator.SetFloat(HASH_IDLELEG, -1);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Move);
        }
    }
}
