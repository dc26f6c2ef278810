/*
 * Hands a slope-jump animation state over to the jump state. On entry it sets Forward to 1 on the
 * player animator and records the player's starting height. Once this state's clip passes 80%, it
 * switches PlayerState to IsJump and sends a ForwardFree jump message, and it does this only once
 * per entry.
 */
using UnityEngine;

public class SlopeJumpControl : StateMachineBehaviour {
    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    /// <summary>
    /// Set after the handoff so that later updates in the same visit do nothing.
    /// </summary>
    private bool mHasEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_FORWARD, 1);
        PlayerConst.rStartJumpPosY = Const.player.transform.position.y;

        // Cleared on every entry because the same behaviour instance serves each visit to the
        // state.
        mHasEnd = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            return;
        }

        // For example, a 1-second clip triggers this at 0.8 s.
        if (stateInfo.normalizedTime >= 0.8f) {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.IsJump);
            JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);

            mHasEnd = true;
        }
    }
}
