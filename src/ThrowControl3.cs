/*
 * Moves the player against a hit surface for a throw variant with a deeper drop below rTargetDisV.
 * On entry it unparents the player, plays the effort event, sets rSpeedClear, clears Throw, and
 * computes the target pose from PlayerConst.Hit. OnStateMove does nothing before 14%, eases toward
 * the target until 20%, then snaps, resets Switch, and afterwards applies root motion by hand. On
 * exit it clears rInteracting and turns physics and ground IK back on.
 */
using UnityEngine;

public class ThrowControl3 : StateMachineBehaviour {
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");

    private bool mHasEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The player is unparented so that the world-space positioning below is not shifted by a
        // parent.
        Const.player.transform.parent = null;

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerConst.AkEventIndex.Hero_Effort]);

        PlayerConst.rSpeedClear = true;

        animator.SetBool(HASH_THROW, false);

        mHasEnd = false;

        // The horizontal normal is not normalized, so a tilted hit surface scales the offset down.
        Vector3 addMove = new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);

        // The height is rTargetDisV minus 0.94, with a 0.22 step out along the flat normal. With
        // rTargetDisV 3 and a hit at (2,_,5) with normal (0,0,-1), the target is (2, 2.06, 4.78).
        PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, PlayerConst.rTargetDisV, PlayerConst.Hit.point.z) - Vector3.up * 0.94f + addMove * 0.22f;
        // The player is turned to face into the surface.
        PlayerConst.rTargetRotation = Quaternion.LookRotation(-new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z), Vector3.up);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // On exit the interaction is released and physics and ground IK are restored.
        PlayerConst.rInteracting = false;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            // After the snap, the root-motion delta is added by hand, since overriding OnStateMove
            // takes that job.
            Const.player.transform.position += animator.deltaPosition;
            return;
        }

        // This easing window is short, from 14% to 20% of the clip. At 60 fps each step covers 25%
        // of the remaining distance.
        if (stateInfo.normalizedTime >= 0.14f) {
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15);

            if (stateInfo.normalizedTime >= 0.2f) {
                // The snap places the player on the exact target that the easing only approaches.
                Const.player.transform.position = PlayerConst.rTargetPosition;
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                animator.ResetTrigger(HASH_SWITCH);
                mHasEnd = true;
            }
        }
    }
}
