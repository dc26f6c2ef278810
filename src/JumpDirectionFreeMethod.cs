/*
 * Drives a physics-based free jump one frame at a time. onEnter resets the counters and turns
 * physics on and friction off. onUpdate first checks for a climb-edge, ladder, long-fall or grab
 * exit, then advances mJumpStep through Prepare, StartAdjustRot, UpOnAir, DownOnAir and Land.
 * calcInitialvelocity computes the upward impulse that Prepare applies, so it has to run before
 * Prepare does. While airborne, the horizontal velocity is rewritten each frame along the facing
 * at mForwardVelocity, and the vertical velocity is left to the rigidbody.
 */
using UnityEngine;
public class JumpDirectionFreeMethod : PlayerJumpMethod {
	
	/// <summary>
	/// Upward velocity change that Prepare applies once; it stays the zero vector until
	/// calcInitialvelocity sets it.
	/// </summary>
	Vector3 mInitialLocalVelTowardZ;
    /// <summary>
    /// Horizontal speed for every airborne step; onEnter overwrites this initial value with 3.75.
    /// </summary>
    float mForwardVelocity = 3.419932f;
    /// <summary>
    /// Set once an exit transition has been written to the animator; later updates return right
    /// after base.onUpdate and the timer.
    /// </summary>
    bool mHasEnd;
    /// <summary>
    /// Height from the previous frame, used for apex detection. 0 means no sample yet, so a real
    /// height of exactly 0 also reads as no sample.
    /// </summary>
    float mLastPositionY;
    /// <summary>
    /// Seconds since onEnter. Apex detection waits for 0.3 s and the long-fall exit waits for 1.5
    /// s.
    /// </summary>
    float mTimeCounting;
	
    readonly string TAG_EXIT = "JumpPrepare_Exit";
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_JUMPSTATE = Animator.StringToHash("JumpSpeed");
    readonly int HASH_JUMPDOWN = Animator.StringToHash("JumpDown");
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_JUMPEND = Animator.StringToHash("JumpEnd");
    readonly int HASH_THROW = Animator.StringToHash("Throw");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");
    public JumpDirectionFreeMethod(JumpState state) : base(state) { }
	public override void onEnter()
	{
        mTimeCounting = 0f;

        mLastPositionY = 0f;
        // IdleLeg -1 and JumpSpeed 0 give the animator the same starting blend on every entry.
        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        mHasEnd = false;
        mForwardVelocity = 3.75f;
        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPSTATE, 0f);
	}
	
	public override void onExit()
	{
	}
	
	public override void onUpdate()
	{
        base.onUpdate();

        mTimeCounting += Time.deltaTime;
        if (mHasEnd)
            return;

        // Exit checks run in priority order and only the first that passes acts. A detected fall
        // counts only after 1.5 s, so a short drop early in the jump stays here. The step switch
        // below still runs in the frame that sets mHasEnd.
        if(Const.playerGlobalVariableAgent.ClimbEdgeState.CheckJumpToClimbEdge())
        {
            // EntryType 0 marks an edge grab from this free jump; PlayerState 7 is the value
            // CheckClimbStateEnter tests.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE, 0);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 7);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.ClimbLadderState.CheckJumpToLadder())
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 11);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect() && mTimeCounting >=1.5f)
        {
            // PlayerState 4 is the value CheckFallStateEnter tests.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 4);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect5())
        {
            Debug.Log("跳抓");
            // Parents the player to the transform of the object in PlayerConst.Hit, so it moves
            // with that object. Physics and ground IK are switched off and friction on while it
            // hangs there.
            Const.player.transform.parent = PlayerConst.Hit.transform.gameObject.transform;
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
            Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
            Const.playerGlobalVariableAgent.setFrictionEnable(true);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 1f);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_THROW, true);
            mHasEnd = true;
        }
		switch(mJumpStep)
		{
            case JumpStep.Prepare:
                {
                    // Prepare lasts one frame. It applies the precomputed upward velocity as a
                    // VelocityChange, which ignores mass, and starts the turn with a -10 degree
                    // yaw.
                    mJumpStep = JumpStep.StartAdjustRot;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(mInitialLocalVelTowardZ, ForceMode.VelocityChange);
                    Const.player.transform.Rotate(Vector3.up, -10);
                    break;
                }
             case JumpStep.StartAdjustRot:
                {
                    // The horizontal push is skipped while EntryType is 22 or something is
                    // detected ahead, which leaves the rigidbody's own horizontal velocity. The y
                    // component is always kept from the rigidbody, so gravity still acts.
                    if (!(Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("EntryType") == 22 || Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward()))
                    {
                        // Pushes along the target orientation rather than the current facing,
                        // because the player is still turning in this step.
                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = JumpState.JumpMessage.jumpTargetOrientation * Vector3.forward * mForwardVelocity +
                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                    }
                    // With t = deltaTime * 20 (about 0.33 at 60 fps), each frame closes roughly a
                    // third of the remaining angle. Within 1 degree the rotation snaps to the
                    // target exactly and the rising phase begins.
                    Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, JumpState.JumpMessage.jumpTargetOrientation, Time.deltaTime * 20f);
                    if(Quaternion.Angle(Const.player.transform.rotation, JumpState.JumpMessage.jumpTargetOrientation) <= 1f )
                    {
                        Debug.Log("角度调整完毕");
                        Const.player.transform.rotation = JumpState.JumpMessage.jumpTargetOrientation;
                        mJumpStep = JumpStep.UpOnAir;
                    }
                    break;
                }
            case JumpStep.UpOnAir:
                {
                    if (!(Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("EntryType") == 22 || Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward()))
                    {
                        // By now the facing already matches the target, so the current forward is
                        // used.
                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity +
                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                    }

                    // Apex detection: after 0.3 s, if the height has not risen since the previous
                    // frame, switch to falling and fire JumpDown. For example, previous y 2.10 and
                    // current y 2.10 starts the descent.
                    if (mLastPositionY != 0f && mTimeCounting >= 0.3f)
                    {
                        Vector3 temp = Const.player.transform.position;
                        if(temp.y <= mLastPositionY)
                        {
                            Debug.Log("跳跃下落");
                            mJumpStep = JumpStep.DownOnAir;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPDOWN);
                            mLastPositionY = 0f;
                        }
                    }
                    // Stored after the comparison, so each frame compares against the frame
                    // before; this also overwrites the 0 written just above.
                    mLastPositionY = Const.player.transform.position.y;
                    break;
                }
            case JumpStep.DownOnAir:
                {
                    if (!(Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("EntryType") == 22 || Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward()))
                    {
                        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * mForwardVelocity +
                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
                    }

                    // Runs the landing check every frame; on ground contact it moves the step to
                    // Land.
                    FallToGroundDetect();
                    mLastPositionY = Const.player.transform.position.y;
                    break;
                }

            case JumpStep.Land:
                {
                    // While PlayerState stays at 6, the value CheckJumpStateEnter tests, the
                    // player keeps transforming and any upward velocity is zeroed with the
                    // horizontal part kept. Once PlayerState changes, the step becomes None and no
                    // case runs.
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == 6)
                    {
                        Const.playerGlobalVariableAgent.PlayerTransforming();
                        if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0f)
                        {
                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.x
                                , 0f,
                                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.z);
                        }
                    }
                    else
                    {
                        mJumpStep = JumpStep.None;
                    }
                    break;
                }
            default:
                break;
			
		}
	}

    private bool FallToGroundDetect()
    {
        // Ground within 0.03 counts as landed. On a slope the landing becomes a slide with
        // PlayerState 1, the value CheckNormalStateEnter tests.
        if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.03f))
        {
            Debug.Log("跳跃落地");
            if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
            {
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                // Maps surface tilt to the blend: 60 degrees gives (60 - 40) / 40 - 0.06 = 0.44,
                // and 40 degrees gives -0.06.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40 - 0.06f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);
                mJumpStep = JumpStep.Land;
            }
            else
            {
                // A flat landing sets both leg blends to 1, fires JumpEnd and turns friction back
                // on.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_MOVELEG, 1f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 1f);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPEND);
                Const.playerGlobalVariableAgent.setFrictionEnable(true);
                mJumpStep = JumpStep.Land;
            }
            // True on either kind of landing, false while still in the air.
            return true;
        }
        return false;
    }

    public void calcInitialvelocity(float maxJumpInPlaceHeight,float maxJumpForwardHeight, float maxJumpForwardLength)
    {
        // v = sqrt(2|g|h) is the launch speed that reaches height h. With |g| = 9.81 and h = 1, v
        // ≈ 4.43, plus 0.27 gives 4.70 along the player's up axis.
        float velocityY = Mathf.Sqrt(2f * Mathf.Abs(Physics.gravity.y) * maxJumpInPlaceHeight);
        mInitialLocalVelTowardZ = Const.player.transform.up * (velocityY + 0.27f);//这里0.27f为误差补正量
    }

    private bool IsAddJumpForceAnimatorState()
    {
        // True when the current state on animator layer 0 carries the JumpPrepare_Exit tag.
        return Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_EXIT);
    }
}
