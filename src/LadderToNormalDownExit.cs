/*
 * On entering its state, returns the player from the ladder to normal movement in one step. It
 * sets IdleLeg to -1 and PlayerState to 1, turns physics, ground IK and friction back on, and
 * zeroes the rigidbody velocity.
 */
using UnityEngine;
using AnimatorUtils;

public class LadderToNormalDownExit : StateMachineBehaviour
{
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(HASH_IDLELEG, -1);
        animator.SetInteger(HASH_PLAYERSTATE, 1);

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        // Zeroing velocity after physics is re-enabled means the player starts with no leftover
        // motion.
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
    }
    
}
