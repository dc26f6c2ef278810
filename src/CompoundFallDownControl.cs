/*
 * Uses the same one-shot 90% hand-off to Move as the compound end state. It also runs
 * PlayerTransforming2 on every root-motion tick and loosens the rigidbody constraints when the
 * hand-off fires. On exit it shows the footsteps object again.
 */
using UnityEngine;

public class CompoundFallDownControl : StateMachineBehaviour
{
    bool mHadEnd;

    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHadEnd = false;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.Footsteps.SetActive(true);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs before the mHadEnd check, so movement keeps being applied after the hand-off until
        // the state exits.
        Const.playerGlobalVariableAgent.PlayerTransforming2();
        if(mHadEnd)
        {
            return;
        }

        if(stateInfo.normalizedTime >= .9f)
        {
            mHadEnd = true;
            animator.SetFloat(HASH_MOVELEG, 1);
            animator.SetFloat(HASH_IDLELEG, -1);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Move);
            // Assigning FreezeRotation replaces all earlier constraints, which clears any position
            // freezes and leaves only rotation locked.
            Const.playerGlobalVariableAgent.PlayerRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
    }
}
