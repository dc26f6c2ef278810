/*
 * Handles turning while crouched. Each move callback drives the player with PlayerTransforming(new
 * Vector4(0, 0, 0, 1)). Then, until mHasEnd is set, it tests the same exits in the same order as
 * CrouchMoveControl and acts only on the first match. Unlike that control, it edits no velocity or
 * locomotion parameters, and entry only re-arms the latch and caches the crouch detector.
 */
using UnityEngine;
public class CrouchTurnControl : StateMachineBehaviour
{
    private readonly string NAME_BOWBEGIN = "BowBegin";
    private readonly int HASH_CROUCH = DetectorSet.StringToHash("CrouchDetect");
    //动画参数
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");
    private readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    private readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    private readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    private readonly int HASH_STOP = Animator.StringToHash("Stop");

    private bool mHasEnd;
    private DetectorPhysics detCrouch;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        // Cached per entry. Every exit except falling, sliding and the A button is refused while
        // it reports a hit.
        detCrouch = Const.playerGlobalVariableAgent.PlayerStateDetect.detSet.getDetector(HASH_CROUCH);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming(new Vector4(0, 0, 0, 1));
        
        if (mHasEnd)
        {
            return;
        }
        // X with a sword attacks with PlayerState 8 and AttackState 1, and Y with a sword goes to
        // StickSwordDetect. Both first zero layer 6 and the shared raise-hand weight.
        if (Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputXButtonDown && !detCrouch.detect())
        {
            PlayerConst.rRaiseHandAnimationWeight = 0f;
            animator.SetLayerWeight(6, 0f);
            animator.SetInteger(HASH_PLAYERSTATE, 8);
            animator.SetInteger(HASH_ATTACKSTATE, 1);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputYButtonDown && !detCrouch.detect())
        {
            PlayerConst.rRaiseHandAnimationWeight = 0f;
            animator.SetLayerWeight(6, 0f);
            Const.playerGlobalVariableAgent.StickSwordDetect();
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.CanArchery &&
            Const.playerGlobalVariableAgent.InputLeftTrigger > 0.5 && 
            !animator.IsInTransition(0) && 
            animator.GetLayerWeight(6) == 0 &&
            PlayerConst.rRaiseHandAnimationWeight==0&&
            !detCrouch.detect())
        {
            // Reached only with the left trigger past 0.5, layer 0 out of transition, and layer 6
            // and the raise-hand weight at exactly 0.
            PlayerConst.rIsArcheryState = true;
            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(true);
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_BOWBEGIN,0,0);
            animator.SetInteger(HASH_PLAYERSTATE, 13);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())
        {
            animator.SetInteger(HASH_PLAYERSTATE, 4);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect() && !detCrouch.detect())
        {
            animator.SetInteger(HASH_PLAYERSTATE, 3);
            animator.SetInteger(HASH_BALANCESTATE, 0);
            mHasEnd = true;
        }
        else if ((Const.playerGlobalVariableAgent.InputLeftBumperButtonDown || Const.playerGlobalVariableAgent.InputRightBumperButtonDown
            || !Const.playerGlobalVariableAgent.HasSword && (Const.playerGlobalVariableAgent.InputYButtonDown || Const.playerGlobalVariableAgent.InputXButtonDown))
            && !detCrouch.detect())
        {
            // && binds tighter than ||: a bumper press, or X/Y without a sword, leads here, only
            // with the crouch detector clear.
            animator.SetInteger(HASH_PLAYERSTATE, 1);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
            // Linear in the surface tilt: a normal 50 degrees from up gives (50 - 40) / 40 - 0.06
            // = 0.19.
            animator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up)-40)/40-0.06f);
            animator.SetBool(HASH_SLIDE, true);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.InputAButtonDown)
        {
            animator.SetTrigger(HASH_ABUTTON);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.InputRightTriggerDown && !detCrouch.detect())
        {
            animator.SetTrigger(HASH_STOP);
            // Stop is paired with saving the current input direction to the shared
            // rTargetDirection.
            PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection();
            mHasEnd = true;
        }
    }
}
