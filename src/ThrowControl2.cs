/*
 * Moves the player against a hit surface for a throw variant whose target height comes from
 * PlayerConst.rTargetDisV. On entry it unparents the player, plays the effort event, sets
 * rSpeedClear, clears Throw, and computes the target pose. OnStateMove leaves the player alone
 * until 15% of the clip, eases toward the target until 28%, then snaps, resets Switch, and applies
 * root motion by hand. On exit it clears rInteracting and turns physics and ground IK back on.
 */
using UnityEngine;

public class ThrowControl2 : StateMachineBehaviour {
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");

    private bool mHasEnd;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Detaching the player keeps any parent from moving it away from the world-space target.
        Const.player.transform.parent = null;

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerConst.AkEventIndex.Hero_Effort]);

        PlayerConst.rSpeedClear = true;

        animator.SetBool(HASH_THROW, false);

        mHasEnd = false;

        // The flat normal is not normalized, so a slanted surface gives a shorter push.
        Vector3 addMove = new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);

        // The height is rTargetDisV minus 0.65, with a 0.03 step along the flat normal. With
        // rTargetDisV 3 and a hit at (2,_,5) with normal (0,0,-1), the target is (2, 2.35, 4.97).
        PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, PlayerConst.rTargetDisV, PlayerConst.Hit.point.z) - Vector3.up * 0.65f + addMove * 0.03f;
        // The rotation faces the player into the surface along the negated flat normal.
        PlayerConst.rTargetRotation = Quaternion.LookRotation(-new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z), Vector3.up);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Exit hands control back to physics and ground IK.
        PlayerConst.rInteracting = false;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            // Once snapped, only the root-motion delta is added, because this override replaces
            // automatic root motion.
            Const.player.transform.position += animator.deltaPosition;
            return;
        }

        // Below 15%, this method neither eases the player nor applies root motion.
        if (stateInfo.normalizedTime >= 0.15f) {
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15);

            if (stateInfo.normalizedTime >= 0.28f) {
                // At 28% the exact target replaces the partly converged lerp.
                Const.player.transform.position = PlayerConst.rTargetPosition;
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                animator.ResetTrigger(HASH_SWITCH);
                mHasEnd = true;
            }
        }
    }
}
