/*
 * Handles the landing state after a jump. Entry hides both attack objects, sets rGlobalTimeing to
 * 100 so LowAirControl's 0.2 repeat-jump window is closed, ends the jump and switches footsteps.
 * Each root-motion update then returns the player to Follow, with a slope slide taking precedence
 * over the named clip checks.
 */
using UnityEngine;

public class LowGroundControl : StateMachineBehaviour
{
    bool mHasEnd;//是否已经结束了逻辑代码了
    //声明变量
    readonly string NAME_GROUNDROLL = "GroundRoll";
    readonly string NAME_LOWGROUND = "LowGround";
    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_ONGROUND = Animator.StringToHash("OnGround");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
        Const.playerGlobalVariableAgent.TouchAttackObject.SetActive(false);

        PlayerConst.rGlobalTimeing = 100;
        mHasEnd = false;

        JumpState.JumpMessage.DoOnPostJumpEnd();
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Jump);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[38]);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This runs every update, including after mHasEnd has been set.
        Const.playerGlobalVariableAgent.PlayerTransforming();

        if (mHasEnd)
        {
            return;
        }

        if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
            // This uses the same mapping as the air landing: 40° gives 0 and 80° gives 1.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40f) / 40f);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);
            mHasEnd = true;
        }
        else if (stateInfo.IsName(NAME_GROUNDROLL))//GroundRoll相关
        {
            // GroundRoll always plays to 90% before returning to Follow, regardless of input.
            if (stateInfo.normalizedTime > 0.9f)
            {
                animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
                mHasEnd = true;
            }
        }
        else if (stateInfo.IsName(NAME_LOWGROUND))//如果进入LowGround
        {
            // With movement input, the LowGround clip may be left after 20%; without input, the
            // player stays until 80%.
            if (Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
            {
                if (stateInfo.normalizedTime >= 0.2f)
                {
                    animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
                    mHasEnd = true;
                }
            }
            else
            {
                if (stateInfo.normalizedTime > 0.8f)
                {
                    animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
                    mHasEnd = true;
                }
            }
        }
    }

}
