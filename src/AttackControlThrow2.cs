/*
 * Animator state behaviour for a throw in which the player rides the BlackBoss. On entry, the
 * player is parented to the Chest object found through that object's FSM, and the chest's
 * TargetTransform child is cached. During a short window of root motion the player is nudged
 * forward and down. Late in the state the player is eased toward the cached target, and on exit it
 * is snapped onto that target. Update and exit read targetTransform, so they depend on
 * OnStateEnter having run first.
 */
using UnityEngine;

public class AttackControlThrow2 : StateMachineBehaviour {

    Transform targetTransform;

    // 容器状态开始
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        PlayMakerFSM FSM = GameObject.FindGameObjectWithTag("BlackBoss").FindFSM("关键骨骼");
        Const.player.transform.parent = FSM.FsmVariables.GetFsmGameObject("Chest").Value.transform;
        targetTransform = FSM.FsmVariables.GetFsmGameObject("Chest").Value.transform.Find("TargetTransform");
        Const.player.transform.localScale = new Vector3(1, 1, 1);
        // Keeps only the y and w components of the old rotation, dropping any pitch and roll that
        // the parent change could carry.
        Const.player.transform.rotation = new Quaternion(0, Const.player.transform.rotation.y, 0, Const.player.transform.rotation.w);
    }

	// 容器状态更新
	override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		// From 80% of the state onward, each update closes 20% of the remaining gap. For example,
		// 1.0 away becomes 0.8 and then 0.64, and OnStateExit removes whatever is left.
		if (stateInfo.normalizedTime >= 0.8f) {
			Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, targetTransform.position, 0.2f);
			Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, targetTransform.rotation, 0.2f);
		}
	}

    // 容器状态结束
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        PlayerConst.InteractiveObject.act(this);

        Const.player.transform.position = targetTransform.position;
        Const.player.transform.rotation = targetTransform.rotation;
    }

    // OnStateMove is called right after Animator.OnAnimatorMove()
    override public void OnStateMove( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
        // Only between 15% and 20% of normalized time: each move adds 0.038 along the flattened
        // forward and drops 0.0037 along the player's up.
        if (stateInfo.normalizedTime >= 0.15f && stateInfo.normalizedTime <= 0.2f) {
            Const.player.transform.position += new Vector3(Const.player.transform.forward.x, 0, Const.player.transform.forward.z) * 0.038f - Const.player.transform.up * 0.0037f;
        }
    }
}
