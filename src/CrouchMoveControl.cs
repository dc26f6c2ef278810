/*
 * Runs crouched walking. Each OnStateMove first pushes the player through PlayerTransforming,
 * removes velocity into a bumped wall and zeroes upward velocity. It then updates the locomotion
 * parameters, turns the player toward the input and tests a fixed-priority list of exits. The
 * first exit that matches writes its animator parameters and sets mHasEnd. From then until
 * OnStateEnter clears it on the next entry, only the velocity handling keeps running. Player data
 * and input come from the shared Const.playerGlobalVariableAgent and PlayerConst statics.
 */
using System;
using UnityEngine;
//控制器输入方向与角色正方向角度
public class CrouchMoveControl : StateMachineBehaviour
{
    private readonly string NAME_BOWBEGIN = "BowBegin";
    private readonly int HASH_CROUCH        = DetectorSet.StringToHash("CrouchDetect");
    //动画参数
    private readonly int HASH_PLAYERSTATE   = Animator.StringToHash("PlayerState");
    private readonly int HASH_BALANCESTATE  = Animator.StringToHash("BalanceState");
    private readonly int HASH_SLOPEANGLE    = Animator.StringToHash("SlopeAngle");
    private readonly int HASH_SLIDE         = Animator.StringToHash("Slide");
    private readonly int HASH_ABUTTON       = Animator.StringToHash("AButton");

    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    private readonly int HASH_TURNINPLACE = Animator.StringToHash("TurnInPlace");
    private readonly int HASH_TURNONMOVE = Animator.StringToHash("TurnOnMove");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_TURNLEG = Animator.StringToHash("TurnLeg");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    private readonly int HASH_STOP = Animator.StringToHash("Stop");
    private Vector3 mNormalizeVector = new Vector3(1, 0, 1);

    /// <summary>
    /// Set by whichever exit fires, so later frames of this state request nothing more; cleared
    /// only in OnStateEnter.
    /// </summary>
    private bool mHasEnd;
    private DetectorPhysics detCrouch;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        mHasEnd = false;
        animator.SetFloat(HASH_FORWARD, 0);
        animator.SetFloat(HASH_TURNINPLACE, 0);
        // Looked up again on each entry by its DetectorSet hash; most exits below are refused
        // while it reports a hit.
        detCrouch = Const.playerGlobalVariableAgent.PlayerStateDetect.detSet.getDetector(HASH_CROUCH);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming(null);
        // On a crouch bump, velocity loses its part along the hit normal flattened to horizontal:
        // normal (0.6, 0.8, 0) becomes (0.6, 0, 0), so velocity (-2, 0, 1) becomes (0, 0, 1).
        if(Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectCrouch())
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity,
                Vector3.Scale(
                    PlayerConst.Hit.normal,
                    new Vector3(1, 0 ,1)
                    )
                );
        if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, mNormalizeVector);
        }
        if (mHasEnd)
        {
            return;
        }
        // Exits are tested in order and only the first match acts; falling, sliding and the A
        // button ignore the crouch detector.
        UpdateAnimator(animator, stateInfo);
        // X with a sword writes PlayerState 8 and AttackState 1 after zeroing layer 6 and the
        // shared raise-hand weight.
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
            // Archery needs the left trigger past 0.5, layer 0 out of transition, and layer 6 and
            // the raise-hand weight at exactly 0. The bow is then shown and its animator replayed
            // from BowBegin at time 0.
            PlayerConst.rIsArcheryState = true;
            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(true);
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_BOWBEGIN,0,0);
            animator.SetInteger(HASH_PLAYERSTATE, 13);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())
        {
            // The value 4 is also what FallState writes on entry.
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
            // && binds tighter than ||, so this fires on either bumper or on X/Y without a sword,
            // always only while the crouch detector is clear.
            animator.SetInteger(HASH_PLAYERSTATE, 1);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
        {
            // SlopeAngle is linear in the surface tilt: a normal 60 degrees from up gives (60 -
            // 40) / 40 - 0.06 = 0.44, and 40 degrees gives -0.06.
            animator.SetInteger(HASH_PLAYERSTATE, 1);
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
            PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection();
            mHasEnd = true;
        }
    }

    /// <summary>
    /// Forward is the input magnitude. TurnOnMove is the facing-to-input angle over 180, signed by
    /// the cross product's y. Input 90 degrees right gives +0.5, left gives -0.5 and straight
    /// behind +1.
    /// </summary>
    private void UpdateAnimator(Animator animator, AnimatorStateInfo stateInfo)
    {
        //处理移动动作
        float Forward = Const.playerGlobalVariableAgent.GetInputDirection().magnitude;
        Vector3 vCpsTapForward = Vector3.Cross(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection());
        float fTurnOnMove = Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) / 180 * (vCpsTapForward.y < 0 ? -1 : 1);
        if (Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero)
        {
            Forward = 0;
            fTurnOnMove = 0;
        }
        animator.SetFloat(HASH_FORWARD, Forward, .05f, Time.deltaTime);
        animator.SetFloat(HASH_TURNONMOVE, fTurnOnMove, .15f, Time.deltaTime);
        MovingExchangeLeg(animator, stateInfo);

        //转动角色
        Vector3 direction = Const.playerGlobalVariableAgent.GetInputDirection();
        if (direction.magnitude > 1)
            direction.Normalize();
        // In local space Atan2(x, z) is the signed heading error in radians. Input directly right
        // gives 1.571, so with a 0.02 fixed step this call yaws about 1.571 * 100 * 0.02 = 3.1
        // degrees.
        direction = Const.player.transform.InverseTransformDirection(direction);
        float turnSpeed = 100;
        Const.player.transform.Rotate(0, Mathf.Atan2(direction.x, direction.z) * turnSpeed * Time.fixedDeltaTime, 0);
    }
    /// <summary>
    /// The leading leg comes from the clip's cycle phase: normalizedTime 2.3 repeats to 0.3 and
    /// gives 1, while 2.7 gives -1. Nothing is written while layer 0 is in a transition, so the
    /// last values hold.
    /// </summary>
    private void MovingExchangeLeg(Animator animator, AnimatorStateInfo stateInfo)
    {
        if (!animator.IsInTransition(0))
        {
            float footstep = Mathf.Repeat(stateInfo.normalizedTime, 1);
            float moveLeg = footstep < 0.5f ? 1 : -1;
            animator.SetFloat(HASH_IDLELEG, moveLeg);
            animator.SetFloat(HASH_TURNLEG, moveLeg);
            animator.SetFloat(HASH_MOVELEG, 1);
        }
    }
}
