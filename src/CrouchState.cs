/*
 * Sets up and tears down the crouch sub-state machine. Entering clears interaction, stops the
 * rigidbody, writes PlayerState 2, shrinks the capsule to squat height and enables physics,
 * friction and ground IK. Exiting restores the normal capsule and clears rIsCouchState. The
 * footstep state is set to Crouch on entry and again on every move callback.
 */
using UnityEngine;

public class CrouchState : StateMachineBehaviour
{
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        PlayerConst.rInteracting = false;
        PlayerConst.rIsCouchState = true;
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[12]);
        Debug.Log("Enter CrouchState");
        animator.SetInteger(HASH_PLAYERSTATE, 2);
        PlayerConst.rSpeedClear = true;
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Crouch);
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Squat;
        // Centering at half the height keeps the capsule's bottom at local y 0: a height of 1.2
        // centered at 0.6 spans 0 to 1.2. Exit applies the same rule with the normal height.
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Squat*0.5f, 0);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit CrouchState");
        PlayerConst.rIsCouchState = false;
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal * 0.5f, 0);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Crouch);
    }
}
