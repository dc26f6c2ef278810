/*
 * Drives the start of a compound animation state. Entry plays an audio event and hides the
 * footsteps object. Each root-motion tick defers to PlayerTransforming2, and exit hands control
 * back to PlayerWhiteBossControl.
 */
using UnityEngine;

public class CompoundBeginControl : StateMachineBehaviour
{
    readonly int HASH_SWITCH = Animator.StringToHash("Switch");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)AkGather.ALL_AkEvent.FX_Duang_01]);
        Const.playerGlobalVariableAgent.Footsteps.SetActive(false);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears the Switch trigger so a press that is still pending cannot fire the transition a
        // second time.
        animator.ResetTrigger(HASH_SWITCH);

        // The component is looked up three parents above the interactive object's player position,
        // every time the state exits.
        PlayerConst.InteractiveObject.getPlayerPos().parent.parent.parent.GetComponent<PlayerWhiteBossControl>().enabled = true;
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming2();
    }
}
