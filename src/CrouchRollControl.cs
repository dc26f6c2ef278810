/*
 * Runs the crouch roll. Entry zeroes Forward and TurnInPlace, re-arms the mHasEnd latch and fires
 * AkEventGather[9] through RYL_HandleEvent. Each move callback drives the player and removes
 * velocity into a bumped wall. Then, until the latch is set, it zeroes upward velocity and leaves
 * for balance when BalanceDetect reports it.
 */
using UnityEngine;

public class CrouchRollControl : StateMachineBehaviour {

    private readonly int HASH_PLAYERSTATE          = Animator.StringToHash("PlayerState");
    private readonly int HASH_BALANCESTATE         = Animator.StringToHash("BalanceState");
    private readonly int HASH_FORWARD              = Animator.StringToHash("Forward");
    private readonly int HASH_TURNINPLACE          = Animator.StringToHash("TurnInPlace");
    private bool mHasEnd;
    private Vector3 mNormalizeVector = new Vector3(1, 0, 1);

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        animator.SetFloat(HASH_FORWARD, 0);
        animator.SetFloat(HASH_TURNINPLACE, 0);
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[9]);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming();
        if(Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectCrouch())
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity,
                Vector3.Scale(
                    PlayerConst.Hit.normal,
                    new Vector3(1, 0 ,1)
                    )
                );
        if (mHasEnd)
        {
            return;
        }
        // This clamp sits after the latch return, so upward velocity is no longer cleared once
        // balance has been requested.
        if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, mNormalizeVector);
        }
        // Unlike the crouch move and turn controls, balance here is not gated by the crouch
        // detector.
        if (Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect())
        { 
            animator.SetInteger(HASH_PLAYERSTATE, 3);
            animator.SetInteger(HASH_BALANCESTATE, 0);
            mHasEnd = true;
        }
    }

}
