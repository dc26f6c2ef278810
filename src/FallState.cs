/*
 * Entering the fall sub-machine writes PlayerState 4, records the current height in
 * rStartJumpPosY, clears interaction and Throw, and turns ground IK off; exit only logs.
 */
using UnityEngine;

public class FallState : StateMachineBehaviour {

    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_END = Animator.StringToHash("End");
    private readonly int HASH_STOP = Animator.StringToHash("Stop");
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter FallState");
        animator.SetInteger(HASH_PLAYERSTATE, 4);
        PlayerConst.rStartJumpPosY = Const.player.transform.position.y;
        PlayerConst.rSpeedClear = false;
        PlayerConst.rInteracting = false;
        animator.SetBool(HASH_THROW, false);
        //关闭地面IK
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
        // Stop can be left set by the crouch controls' right-trigger exit. Resetting it and End
        // keeps a stale trigger from firing a transition after the fall.
        animator.ResetTrigger(HASH_END);
        animator.ResetTrigger(HASH_STOP);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit FallState");
    }

}
