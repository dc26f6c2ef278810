using UnityEngine;

public class DieAnimationRevive : StateMachineBehaviour {

    private bool mHasEnd;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        mHasEnd = false;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Returns to the normal state once 90% of the revive clip has played; mHasEnd keeps the
        // trigger from firing again on later frames.
        if (stateInfo.normalizedTime >= 0.9f && !mHasEnd)
        {
            animator.SetInteger("PlayerState", 1);
            animator.SetTrigger("EnterNormal");
            mHasEnd = true;
        }
    }
}
