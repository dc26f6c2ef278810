/*
 * On entering the sub-state machine, sets PlayerState 3, requests a speed clear, turns ground IK
 * and physics off and turns friction on. BalanceForwardControl turns IK and physics back on once
 * aligned; exit only logs.
 */
using UnityEngine;

public class BalanceState : StateMachineBehaviour
{
    public const int BalanceEnter = 0;
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter BalanceState");
        animator.SetInteger(HASH_PLAYERSTATE, 3);
        PlayerConst.rSpeedClear = true;
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit BalanceState");
    }
}
