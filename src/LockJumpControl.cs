/*
 * Drives a jump while locked on. Ground IK is off for the state's whole lifetime, and entry clears
 * the A trigger and sets EntryType to -1. Each root-motion tick turns animation displacement into
 * rigidbody velocity until an air attack or a late fall takes over.
 */
using UnityEngine;

public class LockJumpControl : StateMachineBehaviour
{
    bool mHasEnd;

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        animator.ResetTrigger(HASH_ABUTTON);
        mHasEnd = false;
        animator.SetInteger(HASH_ENTRYTYPE, -1);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }
        // Dividing displacement by deltaTime gives a velocity, so physics reproduces the clip's
        // motion. For example, 0.05 units over 0.02 s gives 2.5 units/s.
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = animator.deltaPosition / Time.deltaTime;
        if(Const.playerGlobalVariableAgent.InputXButtonDown && Const.playerGlobalVariableAgent.HasSword)
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Attack);
            // AttackState 5 is the attack value used when attacking out of this jump.
            animator.SetInteger(HASH_ATTACKSTATE, 5);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerFallDownDetect() && stateInfo.normalizedTime >= 0.58f)
        {
            // A fall only counts from 58% of the clip onward; before that, detected falls are
            // ignored.
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.LockToFallDown);
            // Adds two frames' worth of gravity on top of the velocity just taken from root
            // motion, which speeds up the start of the descent.
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity += Physics.gravity * Time.deltaTime * 2;
            mHasEnd = true;
        }
    }
}
