/*
 * Animator sub-state-machine behaviour for QTE sequences. Entering sets PlayerState to 12, and on
 * each layer-0 move, at most once per Time.time value, player movement is handed to
 * PlayerTransforming with a null argument.
 */
using UnityEngine;

namespace FastMatchingState
{
    public class QTEState : StateMachineBehaviour
    {
        float mLastTime = 0.0f;

        override public void OnStateMove( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {

            if (layerIndex != 0) {
                return;
            }

            if (Time.time == mLastTime) {
                return;
            }
            mLastTime = Time.time;


            Const.playerGlobalVariableAgent.PlayerTransforming(null);
        }

        override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash ) {
            Debug.Log("Enter QTEState");
            animator.SetInteger("PlayerState", 12);
        }

        override public void OnStateMachineExit( Animator animator, int stateMachinePathHash ) {
            Debug.Log("Exit QTEState");
        }
    }
}
