/*
 * Each move tick of its state calls the player agent's PlayerTransforming with no arguments.
 */
using UnityEngine;

public class BalanceDownControl : StateMachineBehaviour
{
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming();
    }
}
