/*
 * Finishes a throw sequence. While the state plays, the root-motion delta is added by hand. On
 * exit it sets PlayerState to IsMove, clears rInteracting, detaches the player from any object
 * ThrowControl5 attached it to, resets its scale, and turns physics and ground IK back on.
 */
using UnityEngine;

public class ThrowControl5_2 : StateMachineBehaviour {
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.IsMove);

        PlayerConst.rInteracting = false;

        Const.player.transform.parent = null;
        // Unparenting keeps the world transform, so the scale is forced back to exactly one.
        Const.player.transform.localScale = Vector3.one;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This override replaces automatic root motion, so without this line the player would not
        // move during the state.
        Const.player.transform.position += animator.deltaPosition;
    }
}
