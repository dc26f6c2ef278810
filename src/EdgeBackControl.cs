/*
 * Moves the player by the animator's root motion on each tick while backing off an edge. On exit
 * it clears the Back flag so the state is not entered again.
 */
using UnityEngine;

public class EdgeBackControl : StateMachineBehaviour
{
    readonly int HASH_BACK = Animator.StringToHash("Back");

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(HASH_BACK, false);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.player.transform.position += animator.deltaPosition;
    }
}
