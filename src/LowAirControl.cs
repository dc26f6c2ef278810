/*
 * Drives the player through a short airborne phase. Entry switches physics on, turns friction and
 * ground IK off, restores the normal capsule and strips horizontal velocity. While PlayerState
 * stays Jump, each root-motion update lets input nudge horizontal speed. It then tests, in
 * priority order, for a repeat A-button jump, a throw grab, a ledge climb, a long fall and finally
 * a landing, which is split into slope slide, roll and plain fall. The first outcome that fires
 * sets mHasEnd, so the state does nothing afterwards.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LowAirControl : StateMachineBehaviour
{
    //点击进入状态时，设置玩家组件
    [Header("翻滚高度")]
    [SerializeField]
    float RollHeight = 5;
    bool mHasEnd;//是否已经结束了逻辑代码了
    /// <summary>
    /// True while input steering may be writing horizontal velocity. It lets the code zero
    /// horizontal speed just once when steering stops.
    /// </summary>
    bool mFineTuning; //是否进入微调
    /// <summary>
    /// Multiplying component-wise by (1, 0, 1) removes the vertical part of a vector: (2, 3, 1)
    /// becomes (2, 0, 1).
    /// </summary>
    Vector3 mNormalizeVector = new Vector3(1, 0, 1);

    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_SWITCH = Animator.StringToHash("Switch");
    readonly int HASH_ONGROUND = Animator.StringToHash("OnGround");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_TURNLEG = Animator.StringToHash("TurnLeg");
    readonly int HASH_THROW = Animator.StringToHash("Throw");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        mFineTuning = true;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        // Setting the center at half the height puts the capsule's bottom at the player's origin.
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal / 2, 0);

        Vector3 playerrigidbodyVelocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity;
        // A rising player loses all velocity, while a falling one keeps only the downward part:
        // (3, 2, 1) becomes (0, 0, 0) and (3, −2, 1) becomes (0, −2, 0).
        if (playerrigidbodyVelocity.y > 0)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        }
        else
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The timer is counted before the latch check, so it keeps running after the state has
        // ended. The repeat jump below is allowed only while it is at most 0.2.
        PlayerConst.rGlobalTimeing += Time.deltaTime;
        if (mHasEnd)
        {
            return;
        }
        if (animator.GetInteger(HASH_PLAYERSTATE) != (int)PlayerConst.PlayerState.Jump)
        {
            return;
        }
        //方向微调
        Vector3 inputDirection = Const.playerGlobalVariableAgent.GetInputDirection();
        // Steering applies only with input of magnitude 0.5 or more and no ground within 0.1.
        // Horizontal velocity becomes input × 1.5 with the vertical part kept. On a bump, or when
        // steering stops, horizontal velocity is zeroed once, and mFineTuning prevents a repeat on
        // later frames.
        if (inputDirection.magnitude >= 0.5f && !Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.1f))
        {
            if (!Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
            {
                mFineTuning = true;
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.GetInputDirection() * 1.5f;
            }
            else if (mFineTuning)
            {
                mFineTuning = false;
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
        }
        else if (mFineTuning)
        {
            mFineTuning = false;
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }

        //防止玩家向上碰到平台，但是还是会穿过
        if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, mNormalizeVector);
        }
        // For a repeat jump, all velocity is cleared, PlayerState becomes Air and a ForwardFree
        // jump is requested.
        if (Const.playerGlobalVariableAgent.InputAButtonDown && PlayerConst.rGlobalTimeing <= 0.2f)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
            Const.playerGlobalVariableAgent.setFrictionEnable(false);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Air);
            JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect5())
        {
            Debug.Log("跳抓");
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
            Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
            Const.playerGlobalVariableAgent.setFrictionEnable(true);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 1);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_THROW, true);

            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbEdgeState.CheckJumpToClimbEdge())
        {
            Const.playerGlobalVariableAgent.SwordAppear(true, 0);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.ThrowType.Throw);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.ClimbEdge);
            mHasEnd = true;
        }
        else if (PlayerConst.rStartJumpPosY - Const.player.transform.position.y > Const.playerGlobalVariableAgent.FallProneHeight)
        {
            animator.SetTrigger(HASH_SWITCH);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.1f))
        {
            // While layer 0 is transitioning, the landing waits for a later update without setting
            // mHasEnd.
            if (Const.playerGlobalVariableAgent.PlayerAnimator.IsInTransition(0))
            {
                return;
            }
            else
            {
                if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Follow);
                    // SlopeAngle = (angle − 40) / 40, so a 60° slope gives 0.5 and an 80° slope
                    // gives 1.
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40f) / 40f);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);
                    mHasEnd = true;
                    return;
                }

                //跳跃落地的着地判定
                //翻滚落地
                if (Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
                {
                    // A roll landing needs the absolute height change since take-off to reach
                    // RollHeight, and input pointing less than 90° from the player's facing. For
                    // example, take-off at 10 and landing at 4 gives 6 ≥ 5.
                    if (Mathf.Abs(PlayerConst.rStartJumpPosY - Const.player.transform.position.y) >= RollHeight)
                    {
                        if (Vector3.Angle(Const.playerGlobalVariableAgent.GetInputDirection(), Const.player.transform.forward) < 90)
                        {
                            Debug.Log("滚落着地");
                            animator.SetFloat(HASH_MOVELEG, 1);
                            animator.SetFloat(HASH_IDLELEG, 1);
                            animator.SetFloat(HASH_TURNLEG, 1);
                            animator.SetTrigger(HASH_END);
                            mHasEnd = true;
                            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[9]);
                            return;
                        }
                    }
                }

                //跌落着地
                Debug.Log("跌落着地");
                animator.SetFloat(HASH_MOVELEG, 1);
                animator.SetFloat(HASH_IDLELEG, -1);
                animator.SetFloat(HASH_TURNLEG, -1);
                animator.SetTrigger(HASH_ONGROUND);

                mHasEnd = true;
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[25]);
            }
        }
    }
}
