/*
 * Animator state behaviour for being kicked away. On entry it detaches the player, resets scale,
 * keeps only the yaw components of rotation, turns physics and friction back on and sets the leg
 * blend floats.
 */
using UnityEngine;

// 踹飞状态开始
public class AttactControlFall : StateMachineBehaviour {
    // 容器状态开始
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Const.player.transform.parent = null;
		Const.player.transform.localScale = new Vector3(1, 1, 1);
		Const.player.transform.rotation = new Quaternion( 0, Const.player.transform.rotation.y, 0, Const.player.transform.rotation.w );
		Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
		Const.playerGlobalVariableAgent.setFrictionEnable(true);
		animator.SetFloat("MoveLeg", 1);
		animator.SetFloat("IdleLeg", -1);
		animator.SetFloat("TurnLeg", -1);
	}

	// 容器状态更新
	override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		
	}
}
