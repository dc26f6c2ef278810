/*
 * Drives a roll state on animator layer 0. On entry it shrinks the player capsule to squat height,
 * stops the rigidbody, passes entry 9 of AkEventGather to RYL_HandleEvent, turns friction off and
 * caches the crouch detector. Each root-motion step then moves and turns the player, and the first
 * exit condition that holds sets the next PlayerState integer and latches mIsEnd. All three
 * callbacks share mLastTime, so a callback at the same realtimeSinceStartup as the one before it
 * returns early. OnStateEnter must run before OnStateMove, because OnStateMove reads detCrouch.
 */
using UnityEngine;

public class DodgeRollControl : StateMachineBehaviour
{
    #region Ints

    /// <summary>
    /// Hashes are computed once per instance, so the per-frame Animator calls do not hash strings.
    /// </summary>
    private readonly int HASH_ROLL = Animator.StringToHash("Roll");
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_BEGIN = Animator.StringToHash("Begin");
    /// <summary>
    /// Hashed with DetectorSet rather than Animator because this key is passed to
    /// detSet.getDetector, not to the animator.
    /// </summary>
    private readonly int HASH_CROUCH = DetectorSet.StringToHash("CrouchDetect");

    #endregion

    #region Vars

    /// <summary>
    /// Set once an exit has been chosen; OnStateMove then does nothing until OnStateEnter clears
    /// it.
    /// </summary>
    private bool mIsEnd;
    /// <summary>
    /// Shared by enter, exit and move; a callback whose timestamp equals the stored one counts as a
    /// duplicate and is skipped.
    /// </summary>
    private float mLastTime;
    private DetectorPhysics detCrouch;
    /// <summary>
    /// Scaling by (1,0,1) keeps x and z and zeroes y, e.g. velocity (2,3,-1) becomes (2,0,-1).
    /// </summary>
    private Vector3 mNormalizeVector = new Vector3(1f, 0f, 1f);

    #endregion

    #region Events

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only the base layer drives the roll; callbacks from other layers are ignored.
        if (layerIndex != 0)
            return;
        if (Time.realtimeSinceStartup == mLastTime)
            return;
        mLastTime = Time.realtimeSinceStartup;

        // Roll is cleared on entry; OnStateMove sets it true again only when another roll is
        // chained.
        animator.SetBool(HASH_ROLL, false);
        // The centre is placed at half the squat height so the capsule's bottom stays at the
        // transform origin; e.g. a height of 1 gives a centre of (0, 0.5, 0).
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Squat;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0f, PlayerConst.CapsuleHeight.Squat / 2, 0f);
        // When the player cannot be hit, the health FSM is off for the roll; OnStateMove
        // re-enables it as soon as rCanBeHit turns true.
        if (!PlayerConst.rCanBeHit)
        {
            Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = false;
        }
        mIsEnd = false;
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[9]);
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        // Cached for the 0.8 exit branch of OnStateMove, which picks PlayerState 2 when the
        // detector reports a hit and 1 when it does not.
        detCrouch = Const.playerGlobalVariableAgent.PlayerStateDetect.detSet.getDetector(HASH_CROUCH);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
            return;
        // Exit only refreshes the shared timestamp, so a move callback at the same instant is
        // skipped.
        if (Time.realtimeSinceStartup == mLastTime)
            return;
        mLastTime = Time.realtimeSinceStartup;
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
            return;
        if (Time.realtimeSinceStartup == mLastTime)
            return;
        mLastTime = Time.realtimeSinceStartup;
        if (mIsEnd)
            return;
        if (PlayerConst.rCanBeHit && !Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled)
        {
            Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;
        }
        Const.playerGlobalVariableAgent.PlayerTransforming();
        // Only upward velocity is flattened, so the roll cannot lift the player; downward and
        // horizontal motion are kept.
        if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, mNormalizeVector);
        }
        if (PlayerConst.rTargetDirection != Vector3.zero)
        {
            Vector3 TargetDirection = PlayerConst.rTargetDirection;
            // Directions longer than 1 are normalised; shorter ones keep their length, and any
            // under 0.1 do not turn the player.
            if (TargetDirection.magnitude > 1)
                TargetDirection.Normalize();
            if (TargetDirection.magnitude >= 0.1f)
            {
                Quaternion TargetDirectionRot = Quaternion.LookRotation(TargetDirection, Vector3.up);
                // Turns at up to 1600 degrees per second; e.g. at deltaTime 0.02 a step is at most
                // 32 degrees.
                Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation, TargetDirectionRot, Time.deltaTime * 1600);
            }
        }
        // Only the first matching branch runs, in this order: falling, jump input after 70% of the
        // clip, a chained roll after 70%, then the normal end after 80%.
        if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())
        {
            PlayerConst.rInteracting = false;

            //! 断点接驳，如果跳出交互点判断，自动接上判断
            if (!PlayerConst.rInteracting && !GameUI.instance.hintDisabled)
            {
                Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;
            }
            PlayerConst.rGlobalTimeing = 0;
            animator.SetInteger(HASH_PLAYERSTATE, 4);
            mIsEnd = true;
        }
        else if (stateInfo.normalizedTime >= 0.7f && Const.playerGlobalVariableAgent.InputAButtonDown)
        {
            // normalizedTime counts plays of the clip, so 0.7 means 70% through the first play.
            PlayerConst.rInteracting = false;

            if (!PlayerConst.rInteracting && !GameUI.instance.hintDisabled)
            {
                Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;
            }
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
            Const.playerGlobalVariableAgent.setFrictionEnable(false);
            JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);
            animator.SetInteger(HASH_PLAYERSTATE, 6);
            mIsEnd = true;
        }
        else if (stateInfo.normalizedTime >= 0.7f && Const.playerGlobalVariableAgent.InputRightTriggerDown && !Const.playerGlobalVariableAgent.BeSpiderLock && !animator.IsInTransition(0))
        {
            // A roll is chained only outside a transition; the new input direction is stored so
            // that the next roll turns toward it.
            mIsEnd = true;
            animator.SetBool(HASH_ROLL, true);
            PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection();
        }
        else if (stateInfo.normalizedTime >= 0.8f && !Const.playerGlobalVariableAgent.BeSpiderLock)
        {
            // Normal end: Begin and Roll are cleared, and the crouch detector decides the next
            // PlayerState.
            animator.SetBool(HASH_BEGIN, false);
            animator.SetBool(HASH_ROLL, false);
            mIsEnd = true;
            PlayerConst.rInteracting = false;
            if (!detCrouch.detect(false))
            {
                //! 断点接驳，如果跳出交互点判断，自动接上判断
                if (!PlayerConst.rInteracting && !GameUI.instance.hintDisabled)
                {
                    Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;
                }
                animator.SetInteger(HASH_PLAYERSTATE, 1);
            }
            else
            {
                //! 断点接驳，如果跳出交互点判断，自动接上判断
                if (!PlayerConst.rInteracting && !GameUI.instance.hintDisabled)
                {
                    Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;
                }
                animator.SetInteger(HASH_PLAYERSTATE, 2);
            }
        }
    }
    #endregion

}
