/*
 * Closes an interaction. Entry stops the rigidbody, plays an eject sound for three tower
 * interactive states and sets the ground FBBIK value to 0. Halfway through the clip it sets
 * IdleLeg once. Exit restores the physics update mode, player control, physics and ground IK, and
 * each root-motion tick goes to PlayerTransforming2.
 */
using UnityEngine;

public class InterActiveEndControl : StateMachineBehaviour
{
    bool mHasEnd;

    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_ITERACTIVESTATE = Animator.StringToHash("InteractiveState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        // The InteractiveState left behind by the preceding interaction decides the sound; any
        // other value plays nothing.
        if((PlayerConst.InteractiveState)animator.GetInteger(HASH_ITERACTIVESTATE) == PlayerConst.InteractiveState.TowerInHorizontal ||
            (PlayerConst.InteractiveState)animator.GetInteger(HASH_ITERACTIVESTATE) == PlayerConst.InteractiveState.TowerInHorizontal2 ||
            (PlayerConst.InteractiveState)animator.GetInteger(HASH_ITERACTIVESTATE) == PlayerConst.InteractiveState.TowerOutHorizontal)
        {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)AkGather.ALL_AkEvent.SFX_Char_Eject_1]);
        }

        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }

        // Halfway threshold; mHasEnd makes this check run once per entry.
        if(stateInfo.normalizedTime >= .5f)
        {
            animator.SetFloat(HASH_IDLELEG, -1);
            mHasEnd = true;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The animator goes back to stepping in the physics loop, at the same time as physics is
        // turned back on below.
        animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
        // Clears a held X flag so the press from the interaction does not carry into the next
        // state.
        Const.playerGlobalVariableAgent.InputXButtonIncessant = false;
        Const.PlayerEnableControl();
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming2();
    }
}
