/*
 * Ends the jump-landing state. Entry signals the post-jump end and switches footsteps to the jump
 * set, and root-motion updates hand control back to the Follow state, either early on movement
 * input or near the clip's end.
 */
using UnityEngine;

public class JumpEndControl : StateMachineBehaviour
{
    bool mHadEnd;//是否已经结束了逻辑代码了

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHadEnd = false;
        JumpState.JumpMessage.DoOnPostJumpEnd();
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Jump);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    // OnStateMove is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // After the switch to Follow has been sent once, later updates in this state do nothing.
        if (mHadEnd)
        {
            return;
        }

        // Once 5% of the clip has played, input of magnitude 0.5 or more exits at once; otherwise
        // the exit waits until 90%.
        if (stateInfo.normalizedTime >= 0.05f)
        {
            if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= 0.5f)
            {
                Debug.Log("退出跳跃");
                animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
                mHadEnd = true;
                return;
            }
        }

        if (stateInfo.normalizedTime >= 0.9f)
        {
            Debug.Log("退出跳跃");
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
            mHadEnd = true;
        }
    }
}
