/*
 * On entering its state, raises entry 4 of the agent's AkEventGather through RYL_HandleEvent.
 */
using UnityEngine;

public class CirrusEndSoundPlay : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[4]);
    }
}
