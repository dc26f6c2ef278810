/*
 * Moves the player flush against a hit surface for one throw variant. On entry it unparents the
 * player, plays the effort event, sets rSpeedClear, clears Throw, and works out a target pose from
 * PlayerConst.Hit. In OnStateMove it eases the player toward that pose, then snaps to it at 20%,
 * resets Switch, and afterwards applies only root motion. On exit it clears rInteracting and turns
 * physics and ground IK back on.
 */
using UnityEngine;

public class ThrowControl0 : StateMachineBehaviour {
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");

    private bool mHasEnd;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The player is detached from any parent before the target is computed in world space.
        Const.player.transform.parent = null;

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerConst.AkEventIndex.Hero_Effort]);

        PlayerConst.rSpeedClear = true;

        animator.SetBool(HASH_THROW, false);

        mHasEnd = false;

        // The hit normal is flattened onto the horizontal plane but not normalized, so on a tilted
        // surface the offset below is shorter.
        Vector3 addMove = new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);

        // The target keeps the player's current height plus 0.025 and steps 0.18 out along the
        // flattened normal. For a hit at (2,_,5) with normal (0,0,-1) and player y 1, the target
        // is (2, 1.025, 4.82).
        PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, Const.player.transform.position.y, PlayerConst.Hit.point.z) + Vector3.up * 0.025f + addMove * 0.18f;
        // Looking along the negated flat normal turns the player to face into the surface.
        PlayerConst.rTargetRotation = Quaternion.LookRotation(-new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z), Vector3.up);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This exit cleanup re-enables physics and ground IK.
        PlayerConst.rInteracting = false;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            // Because this behaviour overrides OnStateMove, root motion is applied by hand from
            // this point.
            Const.player.transform.position += animator.deltaPosition;
            return;
        }

        // normalizedTime starts at 0, so easing begins on the first move. At 60 fps each step
        // closes 25% of the remaining gap.
        if (stateInfo.normalizedTime >= 0) {
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15);

            if (stateInfo.normalizedTime >= 0.2f) {
                // The snap removes the gap that the exponential easing never fully closes.
                Const.player.transform.position = PlayerConst.rTargetPosition;
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                animator.ResetTrigger(HASH_SWITCH);
                mHasEnd = true;
            }
        }
    }
}
