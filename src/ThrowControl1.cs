/*
 * Moves the player flush against a hit surface for another throw variant. On entry it unparents
 * the player, plays the effort event, sets rSpeedClear, clears Throw, and computes a target pose
 * from PlayerConst.Hit. OnStateMove eases the player toward that pose, snaps at 20%, resets
 * Switch, and from then on applies root motion by hand. On exit it clears rInteracting and turns
 * physics and ground IK back on.
 */
using UnityEngine;

public class ThrowControl1 : StateMachineBehaviour {
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");

    private bool mHasEnd;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The player is detached first so that the world-space target below is placed directly.
        Const.player.transform.parent = null;

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerConst.AkEventIndex.Hero_Effort]);

        PlayerConst.rSpeedClear = true;

        animator.SetBool(HASH_THROW, false);

        mHasEnd = false;

        // The horizontal part of the hit normal is not normalized, so a sloped surface shortens
        // the outward offset.
        Vector3 addMove = new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);

        // The target is the current height plus 0.02, stepped 0.15 out along the flat normal. For
        // a hit at (2,_,5) with normal (0,0,-1) and y 1, the target is (2, 1.02, 4.85).
        PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, Const.player.transform.position.y, PlayerConst.Hit.point.z) + Vector3.up * 0.02f + addMove * 0.15f;
        // Facing the negated flat normal points the player into the surface.
        PlayerConst.rTargetRotation = Quaternion.LookRotation(-new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z), Vector3.up);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // On exit the interaction flag is released and normal physics and ground IK return.
        PlayerConst.rInteracting = false;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            // After the snap, only the animator's root-motion delta moves the player, because this
            // override takes over root motion.
            Const.player.transform.position += animator.deltaPosition;
            return;
        }

        // This is always true from the start of the clip. Each step lerps by deltaTime times 15,
        // which is about 25% of the gap at 60 fps.
        if (stateInfo.normalizedTime >= 0) {
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15);

            if (stateInfo.normalizedTime >= 0.2f) {
                // The snap sets the exact target, since the easing only approaches it.
                Const.player.transform.position = PlayerConst.rTargetPosition;
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                animator.ResetTrigger(HASH_SWITCH);
                mHasEnd = true;
            }
        }
    }
}
