/*
 * Sub-state-machine behaviour for the lock-on group. Entering the group sets PlayerState to
 * LockCompound, clears the A trigger, requests a speed clear and enables friction. Leaving it
 * clears A and resets both leg blends to 1. Inside the group, a once-per-frame check on layer 0
 * returns to Move when lock-on is released, or starts a slide when a slope is detected.
 */
using UnityEngine;

public class LockState : StateMachineBehaviour
{
    float mLastTime;        //多个也会被调用两次，根据时间删掉重复调用
    bool mHasEnd;

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
    readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only calls from the base layer count, so a behaviour placed on several layers runs this
        // check once.
        if(layerIndex != 0)
        {
            return;
        }

        // Time.time does not change within a frame, so an equal value marks a repeat call from the
        // same frame.
        if(Time.time == mLastTime)
        {
            return;
        }
        mLastTime = Time.time;

        // mHasEnd is reset only in OnStateMachineEnter, so after one exit decision no more checks
        // run until the group is entered again.
        if(mHasEnd)
        {
            return;
        }

        // Releasing lock-on only leaves when PlayerState is still LockCompound, so a value already
        // chosen by an inner behaviour, such as Attack, is not overwritten.
        if(!Const.playerGlobalVariableAgent.LockState && ((PlayerConst.PlayerState)animator.GetInteger(HASH_PLAYERSTATE) == PlayerConst.PlayerState.LockCompound))
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Move);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
        {
            Debug.Log("落到斜坡");
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Move);
            // SlopeAngle maps how far the hit normal tilts from up: (angle - 40) / 40 - 0.06. For
            // example, 50 degrees gives 0.25 - 0.06 = 0.19, and 40 degrees gives -0.06.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, ((Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40) - 0.06f);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);
            mHasEnd = true;
        }
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter LockState");

        // LockMoveControl and this behaviour's release check both test for this LockCompound
        // value.
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.LockCompound);

        animator.ResetTrigger(HASH_ABUTTON);

        PlayerConst.rSpeedClear = true;

        mHasEnd = false;
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
    }

    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit LockState");

        animator.ResetTrigger(HASH_ABUTTON);

        // Both leg blends are set to 1 on leaving, whereas the compound end states set IdleLeg to
        // -1.
        animator.SetFloat(HASH_MOVELEG, 1);
        animator.SetFloat(HASH_IDLELEG, 1);
    }

    private void GetInput(Animator animator)
    {
        Vector3 temp = Const.player.transform.InverseTransformDirection(Const.playerGlobalVariableAgent.GetInputDirection());

        animator.SetFloat(HASH_VSPEED, temp.z);
        animator.SetFloat(HASH_HSPEED, temp.x);
    }
}
