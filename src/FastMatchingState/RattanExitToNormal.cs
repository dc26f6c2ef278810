/*
 * State behaviour that, on entering its state, resets the PlayerState parameter to the None state
 * value, ending the Climb value that the rattan climb set.
 */
using UnityEngine;

namespace FastMatchingState
{
    public class RattanExitToNormal : StateMachineBehaviour
    {
        private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)CreateJsonObject.statedata.state.None);
        }
    }

}
