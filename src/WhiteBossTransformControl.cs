/*
 * State behaviour that applies root motion by hand in OnStateMove. The object takes the animator's
 * root rotation and adds the animator's per-frame delta position to its position.
 */
using UnityEngine;

public class WhiteBossTransformControl : StateMachineBehaviour {


    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }

    // OnStateMove is called right after Animator.OnAnimatorMove()
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.transform.rotation = animator.rootRotation;
        animator.gameObject.transform.position += animator.deltaPosition;
    }
}
