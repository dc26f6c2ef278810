/*
 * Runs a jump that starts from the ground, stepping through Prepare, UpOnAir, DownOnAir and Land,
 * and writes animator parameters to hand control to other player states. onEnter resets the
 * per-jump counters, switches ground IK, physics and friction, and picks a forward speed. Each
 * frame, onUpdate first checks for a transition, then sets the rigidbody velocity from facing,
 * stick input and wind. It then checks whether the current step is over. calcInitialvelocity has
 * to fill mInitialVelForInPlace before the Prepare step, because addJumpForce applies that vector
 * as an impulse. Once mHasEnd is set, no more jump logic runs until onEnter clears it.
 */
using UnityEngine;

public class JumpFromGroundMethod : PlayerJumpMethod
{
    /// <summary>
    /// Animator state tags. They are checked with AnimatorStateInfo.IsTag on layer 0 to tell which
    /// phase of the jump clip is playing.
    /// </summary>
    private readonly string TAG_JUMPINGDOWN = "Jumping_Down";
    private readonly string TAG_JUMPINGUP = "Jumping_Up";
    private readonly string TAG_JUMPEXIT = "Jump_Exit";
    private readonly string TAG_PUSH = "Push";

    /// <summary>
    /// Parameter names are hashed once with Animator.StringToHash, so the many Get and Set calls
    /// below do not hash the string each frame.
    /// </summary>
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    private readonly int HASH_JUMPSPEED = Animator.StringToHash("JumpSpeed");
    private readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    private readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_JUMPEND = Animator.StringToHash("JumpEnd");
    private readonly int HASH_JUMPDOWN = Animator.StringToHash("JumpDown");
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    private readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");
    private readonly int HASH_THROW = Animator.StringToHash("Throw");

    private readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    private readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");

    /// <summary>
    /// Horizontal speed along the player's facing, chosen in onEnter. Only the ForwardFree velocity
    /// branches and the Land step use it.
    /// </summary>
    private float mForwardVelocity = 0;

    /// <summary>
    /// Facing direction saved in VelocityAdjust as the reference for the turn angle.
    /// </summary>
    private Vector3 mForwardDirec;

    /// <summary>
    /// Launch velocity vector. calcInitialvelocity sets it and addJumpForce applies it.
    /// </summary>
    private Vector3 mInitialVelForInPlace;

    /// <summary>
    /// Set by any branch that hands control away from the jump. It blocks all later movement and
    /// transition logic until onEnter clears it.
    /// </summary>
    private bool mHasEnd = false;
    /// <summary>
    /// Cap, in degrees, that VelocityAdjust applies to the angle between stick direction and
    /// facing.
    /// </summary>
    private static readonly float mJumpAngle = 90;

    /// <summary>
    /// -99999 is a sentinel meaning no height has been recorded yet, so JumpDownDetect skips its
    /// not-rising comparison on the first UpOnAir frame.
    /// </summary>
    private float mLastPositionY = -99999;
    /// <summary>
    /// Seconds spent in a state tagged Jumping_Down. StateChangeDetect needs at least 1 s of it
    /// before the fall transition.
    /// </summary>
    private float mDownTiming = 0;
    /// <summary>
    /// Seconds since onEnter, counted across every step and not only while rising. The 1 s, 0.45 s
    /// and 0.2 s limits are measured against it.
    /// </summary>
    private float mUpTimeCounting = 0;
    public JumpFromGroundMethod(JumpState state) : base(state)
    {
    }

    /// <summary>
    /// Prepares a fresh jump. Counters and mHasEnd are reset here because the same instance is
    /// reused for every jump.
    /// </summary>
    public override void onEnter()
    {
        // Stores the world position where this jump began in a shared static.
        PlayerConst.rJumpPosition = Const.player.transform.position;

        // Audio.
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
        mUpTimeCounting = 0;
        mLastPositionY = -99999;
        mDownTiming = 0;

        // Ground IK and friction are turned off and physics on for the airborne phase. The grab
        // branch in StateChangeDetect reverses all three.
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        mHasEnd = false;
        // A faster forward jump is used only when ForwardFree is combined with an animator Forward
        // value above 1.1. For example, Forward 1.5 gives 4.2895 and JumpSpeed 1, while Forward
        // 1.0 or any Free jump gives 3.73 and JumpSpeed 0.
        if (mState.CurJumpType == JumpState.JumpType.ForwardFree && Const.playerGlobalVariableAgent.PlayerAnimator.GetFloat(HASH_FORWARD) > 1.1f)
        {
            mForwardVelocity = 4.2894998f;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPSPEED, 1.0f);
        }
        else
        {
            mForwardVelocity = 3.73f;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPSPEED, 0f);
        }
        // Vertical velocity is cleared so the launch impulse starts from zero vertical speed. Any
        // leftover fall or rise speed would otherwise add to the jump height.
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.x, 0, Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.z);
    }


    public override void onExit()
    {
    }
    /// <summary>
    /// Per-frame driver. It runs only while mHasEnd is false, PlayerState reads 6 and DieState
    /// reads 0. Otherwise it only advances the timer and the 1 s time-out check.
    /// </summary>
    public override void onUpdate()
    {
        base.onUpdate();
        mUpTimeCounting += Time.deltaTime;
        AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
        // Time-out: if the Jumping_Up clip is still playing more than 1 s after onEnter, the jump
        // ends with PlayerState set to 1.
        if (stateInfo.IsTag(TAG_JUMPINGUP) && mUpTimeCounting > 1 && !mHasEnd)
        {
            mHasEnd = true;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
        }
        // The PlayerState and DieState values are read back from the animator each frame, so a
        // change written by any other code stops this block at once.
        if (!mHasEnd && Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == 6 && Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_DIESTATE) == 0)
        {
            // Transitions are checked before movement. If one fires, the inner mHasEnd test skips
            // this frame's velocity writes, so they cannot overwrite the hand-off.
            StateChangeDetect();
            if (!mHasEnd)
            {

                var state = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
                if (state.IsTag(TAG_JUMPINGDOWN))
                {
                    // mDownTiming is added to after StateChangeDetect has read it. The fall
                    // transition therefore sees the value from the previous frame.
                    mDownTiming += Time.deltaTime;
                }

                // The stick direction is clamped to length 1 so diagonal input cannot push faster.
                // The 0.5 thresholds below then mean at least half deflection.
                Vector3 direction = Const.playerGlobalVariableAgent.GetInputDirection();
                if (direction.magnitude > 1f) 
                {
                    direction.Normalize();
                }
                switch (mJumpStep)
                {
                    // The impulse is applied exactly once, on the first frame that reaches this
                    // step, and the step moves to UpOnAir straight away.
                    case JumpStep.Prepare:
                        addJumpForce();
                        mJumpStep = JumpStep.UpOnAir;
                        break;
                    case JumpStep.UpOnAir:
                        // Only ForwardFree and Free jumps get velocity writes. Any other jump type
                        // keeps whatever velocity physics gives it, but still runs JumpDownDetect.
                        if (mState.CurJumpType == JumpState.JumpType.ForwardFree)
                        {
                            // With the stick at least half deflected, input is added as direction
                            // * 1, unless BumpDetectRound reports contact. In that case input is
                            // dropped and only the wall-projected velocity remains.
                            if (direction.magnitude >= 0.5f)
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        // The hit normal is flattened to the horizontal plane, and
                                        // ProjectOnPlane removes the part of the velocity that
                                        // points into the surface, so the player slides along it.
                                        // Example: facing (0,0,1) at 4.29 against normal
                                        // (-0.707,0,-0.707) gives (-2.145,0,2.145). The y velocity
                                        // is kept as is, so gravity still acts.
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + direction * 1f;
                                    }
                                }
                                else
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        // With no contact detected, the full forward speed, wind
                                        // and stick input are simply added. The current vertical
                                        // speed is kept.
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed + direction * 1f;
                                    }
                                }
                            }
                            else
                            {
                                // Stick below 0.5: there is no steering, but forward speed and
                                // wind are still applied, projected against the surface when
                                // BumpDetectForward reports contact.
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                }
                                else
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed;
                                }
                            }
                        }
                        else if(mState.CurJumpType == JumpState.JumpType.Free)
                        {
                            if (direction.magnitude >= 0.5f)
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + direction * 1f;
                                    }
                                }
                                else
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed + direction * 1f;
                                    }
                                }
                            }
                            else
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                }
                                else
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed;
                                }
                            }
                            
                        }
                        // Decides whether the rise is over. On the switch, it zeros vertical speed
                        // and triggers JumpDown.
                        JumpDownDetect();
                        break;
                    // The falling step applies the same velocity rules as UpOnAir. It differs only
                    // in ending with the ground check instead of the apex check.
                    case JumpStep.DownOnAir:
                        if (mState.CurJumpType == JumpState.JumpType.ForwardFree)
                        {
                            if (direction.magnitude >= 0.5f)
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + direction * 1f;
                                    }
                                }
                                else
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed + direction * 1f;
                                    }
                                }
                            }
                            else
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                }
                                else
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed;
                                }
                            }
                        }
                        else if (mState.CurJumpType == JumpState.JumpType.Free)
                        {
                            if (direction.magnitude >= 0.5f)
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + direction * 1f;
                                    }
                                }
                                else
                                {
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectRound())
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                    }
                                    else
                                    {
                                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed + direction * 1f;
                                    }
                                }
                            }
                            else
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                }
                                else
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed;
                                }
                            }
                            
                        }
                        // Moves to Land and fires JumpEnd once the ground lies within 0.02 units
                        // below.
                        FallToGroundDetect();
                        break;
                    case JumpStep.Land:
                        // This repeats the outer PlayerState check. In the Land step, movement
                        // continues only until the animator leaves state 6.
                        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == 6)
                        {
                            Const.playerGlobalVariableAgent.PlayerTransforming();
                            // Upward speed is removed on landing so the player cannot bounce or
                            // keep rising. A downward y value is left unchanged.
                            if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
                            {
                                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.x, 0, Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.z);
                            }
                            // Landing with input keeps forward speed in every jump type, including
                            // Free jumps, where mForwardVelocity is still set from onEnter.
                            if (direction.magnitude >= 0.5f)
                            {
                                if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward())
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.ProjectOnPlane(Const.player.transform.forward * mForwardVelocity, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Vector3.ProjectOnPlane(Const.playerGlobalVariableAgent.WindSpeed, Vector3.Scale(PlayerConst.Hit.normal, new Vector3(1, 0, 1))) + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                                }
                                else
                                {
                                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up + Const.playerGlobalVariableAgent.WindSpeed;
                                }
                                // Besides setting velocity, the transform is pushed forward
                                // directly by fixedDeltaTime * 1.6 per frame. For example, 0.02 *
                                // 1.6 moves it 0.032 units.
                                Const.player.transform.position = Const.player.transform.position + Const.player.transform.forward * Time.fixedDeltaTime * 1.6f;
                            }
                        }
                        break;
                }
                // After any step, the player's facing is turned toward the camera-relative stick
                // direction.
                VelocityAdjust();
            }
        }   
    }
    
    /// <summary>
    /// Solves v = sqrt(2 * g * h) for the in-place height and adds 0.23. For example, g = 9.81 and
    /// h = 1 give 4.429 + 0.23 = 4.659 along the player's current up axis. Only
    /// maxJumpInPlaceHeight is read.
    /// </summary>
    public void calcInitialvelocity(float maxJumpInPlaceHeight, float maxJumpForwardHeight, float maxJumpForwardLength)
    {
        float speed = Mathf.Sqrt(2 * Mathf.Abs(Physics.gravity.y) * maxJumpInPlaceHeight);
        mInitialVelForInPlace = Const.player.transform.up * (speed + 0.23f);

    }

    private void addJumpForce()
    {
        // ForceMode.Impulse changes velocity by the vector divided by the rigidbody's mass, so the
        // launch speed equals mInitialVelForInPlace only when the mass is 1.
        Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(mInitialVelForInPlace, ForceMode.Impulse);
    }

    /// <summary>
    /// Turns the player toward the stick direction, taken relative to the flattened camera axes.
    /// Nothing turns while the stick is below 0.5 or a Jump_Exit-tagged state is playing.
    /// </summary>
    private void VelocityAdjust()
    {
        var state = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
        Vector3 direction = Const.playerGlobalVariableAgent.GetInputDirection();
        if (direction.magnitude >= 0.5f)
        {
            if (!state.IsTag(TAG_JUMPEXIT))
            {
                mForwardDirec = Const.player.transform.forward;
                Vector3 cameraForward = Const.playerGlobalVariableAgent.PlayerCamera.forward;
                // The camera axes are flattened and renormalized, so camera pitch does not change
                // the size or tilt of the stick direction.
                cameraForward = new Vector3(cameraForward.x, 0, cameraForward.z).normalized;
                Vector3 cameraRight = Const.playerGlobalVariableAgent.PlayerCamera.right;
                cameraRight = new Vector3(cameraRight.x, 0, cameraRight.z).normalized;
                Vector3 directionOnPlane = cameraForward * Const.playerGlobalVariableAgent.InputLeftStickY + cameraRight * Const.playerGlobalVariableAgent.InputLeftStickX;
                float angle = 0;
                if (Vector3.Angle(directionOnPlane, mForwardDirec) >= mJumpAngle)
                {
                    angle = mJumpAngle;
                }
                else
                {
                    angle = Vector3.Angle(directionOnPlane, mForwardDirec);
                }
                if (Vector3.Cross(directionOnPlane, mForwardDirec).y > 0)
                {
                    angle = -angle;
                }
                // The slerp weight is (unclamped angle / 180) * deltaTime * 5, so larger gaps turn
                // faster. For example, 90 degrees at deltaTime 0.02 gives 0.5 * 0.02 * 5 = 0.05 of
                // the way per frame. The weight starts from the rigidbody's rotation, but the
                // result is written to the transform.
                Quaternion _t = Quaternion.LookRotation(directionOnPlane, Vector3.up);
                float _t2 = Vector3.Angle(directionOnPlane, mForwardDirec);
                Quaternion _rotation = Quaternion.Slerp(Const.playerGlobalVariableAgent.PlayerRigidbody.rotation, _t, (_t2 / 180.0f * Time.deltaTime * 5));
                Const.player.transform.rotation = _rotation;
            }
        }
    }

    /// <summary>
    /// Returns true and switches to Land when the ground is within 0.02 units. The leg blend is
    /// MoveLeg 1 for both types, with IdleLeg 1 for ForwardFree and -1 for Free.
    /// </summary>
    private bool FallToGroundDetect()
    {
        if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.02f))
        {
            Debug.Log("落到平地");
            if (mState.CurJumpType == JumpState.JumpType.ForwardFree)
            {
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_MOVELEG, 1f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 1f);
            }
            else if (mState.CurJumpType == JumpState.JumpType.Free)
            {
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_MOVELEG, 1f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
            }
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPEND);
            mJumpStep = JumpStep.Land;
            return true;
        }
        else
        {
            return false;
        }
        
    }

    private void JumpDownDetect()
    {
        // Any one of four conditions ends the rise. The first is height not increasing since the
        // previous frame, once a height has been recorded. The others are more than 0.45 s since
        // onEnter, rising 1.2 units or more above rStartJumpPosY, and touching ground after more
        // than 0.2 s, so that an early contact at take-off is ignored.
        if((mLastPositionY != -99999 
            && Const.player.transform.position.y <= mLastPositionY) || 
            (mUpTimeCounting>0.45f) || 
            (Const.player.transform.position.y - PlayerConst.rStartJumpPosY>=1.2f) || 
            (Const.playerGlobalVariableAgent.PlayerStateDetect.IsGroundedDetect() && mUpTimeCounting>0.2f))
        {
            Debug.Log("跳跃下落");
            mJumpStep = JumpStep.DownOnAir;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPDOWN);
            mLastPositionY = 0;
            // Vertical speed is zeroed at the apex so the fall starts from rest. The wind vector
            // is added on top of the horizontal velocity set earlier in this frame.
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.x, 0, Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.z) + Const.playerGlobalVariableAgent.WindSpeed;
        }
        // The height is recorded only while still rising, which feeds the not-rising test on the
        // next frame.
        if(mJumpStep == JumpStep.UpOnAir)
        {
            mLastPositionY = Const.player.transform.position.y;
        }
    }

    /// <summary>
    /// The branches are checked in order and only the first match acts: attack, balance, slope
    /// slide, rattan, edge, ladder, cirrus, fall, grab. Every branch that acts sets mHasEnd.
    /// </summary>
    private void StateChangeDetect()
    {
        if (Const.playerGlobalVariableAgent.InputXButtonDown && Const.playerGlobalVariableAgent.HasSword && mJumpStep != JumpStep.Land && (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGUP) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN)))
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 8);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ATTACKSTATE, 5);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect() && Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))
        {

            // This branch needs the Jumping_Down tag, so balancing can only begin while falling,
            // not while rising.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 3);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_BALANCESTATE, 1);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect() && Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
            // Maps the surface tilt to a blend value by (angle - 40) / 40 - 0.06. For example, 60
            // degrees gives 0.44 and 40 degrees gives -0.06.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40)/40 -0.06f);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbRattanState.checkJumpFromGroundToRattan() && mJumpStep != JumpStep.Land && ((Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGUP) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))))
        {
            // The rattan, edge, ladder and cirrus branches all need a Jumping_Up or Jumping_Down
            // tag and a step other than Land. Each calls SwordAppear with the Ladder parameter
            // before writing the new PlayerState.
            Const.playerGlobalVariableAgent.SwordAppear(true,(int)SwordEnterParam.Ladder);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 14);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE,1);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbEdgeState.CheckJumpToClimbEdge() && mJumpStep != JumpStep.Land && ((Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGUP) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))))
        {
            Const.playerGlobalVariableAgent.SwordAppear(true, (int)SwordEnterParam.Ladder);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE,0);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 7);           
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbLadderState.CheckJumpToLadder() && mJumpStep != JumpStep.Land && ((Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGUP) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))))
        {
            Const.playerGlobalVariableAgent.SwordAppear(true, (int)SwordEnterParam.Ladder);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 11);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbCirrusState.CheckJumpToClimbCirrus() && mJumpStep != JumpStep.Land && ((Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGUP) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN))))
        {
            Const.playerGlobalVariableAgent.SwordAppear(true, (int)SwordEnterParam.Ladder);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbCirrusState);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_JUMPINGDOWN) && mDownTiming >= 1f && Const.playerGlobalVariableAgent.PlayerFallDownDetect())
        {
            mHasEnd = true;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 4);
        }
        else if (mState.CurJumpType == JumpState.JumpType.ForwardFree && mJumpStep != JumpStep.Land && Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect5())
        {
            if (!Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_PUSH))
            {
                Debug.Log("跳抓");
                // Physics is turned off and friction on, the reverse of onEnter. The Throw flag
                // then passes control to the animator.
                Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                Const.playerGlobalVariableAgent.setFrictionEnable(true);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 1f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_THROW, true);
                mHasEnd = true;
            }
        }
    }
}
