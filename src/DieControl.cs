/*
 * Once this state's clip passes 20% and the health FSM's curBlood is at or below 0, it marks
 * IsDead, sets rPlayerHasDead and freezes the animator with speed 0. With no latch, these writes
 * repeat on every update while that holds.
 */
using UnityEngine;

public class DieControl : StateMachineBehaviour {

    private readonly string NAME_CURRENTBLOOD = "curBlood";
    private readonly string NAME_ISDEAD =       "IsDead";

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.2f && Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value <= 0)
        {
            Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
            animator.speed = 0;
            PlayerConst.rPlayerHasDead = true;
        }
    }
}
