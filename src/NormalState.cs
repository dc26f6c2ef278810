/*
 * Sets up the player's default standing state each time the animator enters this sub-state
 * machine. It sets PlayerState to 1 and clears the interacting flag and any pending Push trigger.
 * It re-enables physics, ground IK and friction only when BeSpiderLock is false.
 */
using UnityEngine;

public class NormalState : StateMachineBehaviour
{
    readonly int HASH_PUSH = Animator.StringToHash("Push");
    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter NormalState");
        animator.SetInteger("PlayerState", 1);

        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        // The center is half the height, so the capsule's base sits at the object's origin. For
        // example, a height of 2 gives a center y of 1.
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal / 2, 0);

        if (!Const.playerGlobalVariableAgent.BeSpiderLock)
        {
            Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
            Const.playerGlobalVariableAgent.setGroundIKEnable(true);
            Const.playerGlobalVariableAgent.setFrictionEnable(true);
        }

        PlayerConst.rInteracting = false;
        animator.ResetTrigger(HASH_PUSH);
    }
    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit NormalState");
    }
}
