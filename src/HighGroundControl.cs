/*
 * Handles hitting the ground after a high fall. Entry disables the thump and touch attack objects,
 * fires events 11 and 36 and stops 38, which HighAirControl starts. It also calls DoOnPostJumpEnd,
 * re-enables friction, sends FallDown to the health FSM and stands the capsule back on the Y axis.
 * Each move callback then takes at most one outcome until mHasEnd is set.
 */
using UnityEngine;

public class HighGroundControl : StateMachineBehaviour {
    private bool mHasEnd;
    private float mFallTimer;
    private float DeadTime = 0.5f;

    private readonly string EVENT_FALLDOWN =    "FallDown";
    private readonly string BOOL_ISDEAD =       "IsDead";
    private readonly int HASH_PLAYERSTATE =     Animator.StringToHash("PlayerState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
        Const.playerGlobalVariableAgent.TouchAttackObject.SetActive(false);
        PlayerConst.rGlobalTimeing = 100;
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[11]);
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[36]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[38]);
        mHasEnd = false;
        mFallTimer = 0;
        JumpState.JumpMessage.DoOnPostJumpEnd();
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.PlayerHealthFSM.SendEvent(EVENT_FALLDOWN);
        Const.playerGlobalVariableAgent.PlayerCapsule.direction = 1;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal*0.5f, 0);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mHasEnd)
        {
            return;
        }
        // The timer counts only past 10% of the clip and when the detected distance, less 1,
        // reaches FallDownHeight: with FallDownHeight 5, 6.5 counts and 5.8 does not. The timer is
        // not reset between counting frames, and while this holds the branches below are skipped.
        if (stateInfo.normalizedTime>= 0.1f && Const.playerGlobalVariableAgent.PlayerStateDetect.FallDownDetect() 
            && PlayerConst.HitDistance.distance - 1 >= Const.playerGlobalVariableAgent.FallDownHeight)
        {
            mFallTimer += Time.deltaTime;
            if(mFallTimer >= DeadTime)
            {
                Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value = true;
                PlayerConst.rPlayerHasDead = true;
                animator.speed = 0;
                mHasEnd = true;
            }
        }
        else if (stateInfo.normalizedTime >= 0.98f)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
            mHasEnd = true;
        }
        else if (stateInfo.normalizedTime >= 0.3f && Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value)
        {
            // Freezes without writing IsDead again, for when it was already set earlier, such as
            // by HighAirControl.
            PlayerConst.rPlayerHasDead = true;
            animator.speed = 0;
            mHasEnd = true;
        }
    }
}
