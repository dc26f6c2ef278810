/*
 * Logs the clip's normalized time and the player's height when the state is entered, and turns
 * physics and ground IK back on when it exits.
 */
using UnityEngine;

public class throwControlEnd : StateMachineBehaviour {
    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The "f5" format prints the height to five decimal places.
        Debug.Log("Begin::::::::::" + stateInfo.normalizedTime + "position" + Const.player.transform.position.y.ToString("f5"));
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }
}
