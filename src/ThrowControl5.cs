/*
 * Drives the player onto a target pose measured in real time and may attach the player to the hit
 * object. On entry it plays the effort event, sets rSpeedClear, sets MoveLeg to 1, clears Throw,
 * and records the real start time. Each OnStateMove calls ThrowDetect6 and then lerps toward
 * rTargetPosition and rTargetRotation. At 50% of the clip it snaps to the target and parents the
 * player to the hit transform, unless that object has a MeshCollider and a non-unit scale.
 */
using UnityEngine;

public class ThrowControl5 : StateMachineBehaviour {
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    private readonly int HASH_THROW = Animator.StringToHash("Throw");

    private bool mHasEnd;
    private float mTime;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerConst.AkEventIndex.Hero_Effort]);

        PlayerConst.rSpeedClear = true;

        animator.SetFloat(HASH_MOVELEG, 1);

        animator.SetBool (HASH_THROW, false);

        mHasEnd = false;

        // Real time is used rather than game time, so the lerp below is unaffected by
        // Time.timeScale.
        mTime = Time.realtimeSinceStartup;
    }

    public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd) {
            // Once ended, this state moves the player neither by easing nor by root motion.
            return;
        }
        
        Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect6();

        // The lerp factor is the real seconds since entry divided by 0.1, and Lerp clamps it to 1.
        // For example, 0.05 s after entry the player moves halfway from its current pose, and from
        // 0.1 s on it sits on the target.
        Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, (Time.realtimeSinceStartup - mTime) / 0.1f);
        Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, (Time.realtimeSinceStartup - mTime) / 0.1f);

        if (stateInfo.normalizedTime >= 0.5f) {
            Const.player.transform.position = PlayerConst.rTargetPosition;
            Const.player.transform.rotation = PlayerConst.rTargetRotation;
            // This skips parenting only when the hit object has a MeshCollider and its world scale
            // is not (1,1,1).
            if (PlayerConst.Hit.transform.GetComponent<MeshCollider>() == null || PlayerConst.Hit.transform.lossyScale == Vector3.one) {
                Const.player.transform.parent = PlayerConst.Hit.transform.gameObject.transform;
            }

            mHasEnd = true;
        }
    }
}
