/*
 * Runs the player's locomotion state. On entry it resets turning, optionally zeroes speed,
 * switches footsteps to running and turns friction off. Once per frame on the base layer it
 * updates ground IK recovery, keeps a standing player from drifting upward, and picks run or
 * fast-run footsteps. SpeedAndAngleControl then eases the Forward and TurnOnMove parameters toward
 * the input, adds extra rotation, and sets the leg parameters. Afterwards the method may fire
 * Switch to stop or Reverse to turn around; either sets mHasEnd, which freezes TurnOnMove at 0 for
 * the rest of this entry.
 */
using UnityEngine;
using System.Collections;

public class MoveOperationControl : StateMachineBehaviour {

	private readonly string NAME_MOVE = "Move";

	private readonly int HASH_TURN = Animator.StringToHash ("Turn");
	private readonly int HASH_SWITCH = Animator.StringToHash ("Switch");
	private readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");
	private readonly int HASH_TURNINPLACE = Animator.StringToHash ("TurnInPlace");
	private readonly int HASH_TURNSPEED = Animator.StringToHash ("TurnSpeed");
	private readonly int HASH_FORWARD = Animator.StringToHash ("Forward");
	private readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	private readonly int HASH_TURNLEG = Animator.StringToHash ("TurnLeg");
	private readonly int HASH_TURNONMOVE = Animator.StringToHash ("TurnOnMove");
	private readonly int HASH_ANGLEONMOVE = Animator.StringToHash ("AngleOnMove");
	private readonly int HASH_REVESE = Animator.StringToHash ("Reverse");
	private readonly int HASH_RAPIDLEG = Animator.StringToHash ("RapidLeg");
	private readonly int HASH_DIESTATE = Animator.StringToHash ("DieState");



	private readonly float directionDampTime = 0.1f; // Damping time for the Direction parameter
	private readonly float speedDampTime = 0.05f;
	private readonly float directionSpeed = 1f;

	private readonly float mStationaryTurnSpeed = 180;
	private readonly float mMovingTurnSpeed = 360;       

	private bool mHasEnd = false;  
	private float mMoveTimer;  
	private float mTurnAmount;
	private float mForwardAmount;
    private float mLastTime;

    private ArrayList mInputMagnitudeArray = new ArrayList();
    /// <summary>
    /// Scaling by (1, 0, 1) drops a vector's y component; it is used to cancel upward rigidbody
    /// velocity.
    /// </summary>
    private Vector3 mNormalizeVector = new Vector3(1, 0, 1);

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		mMoveTimer = 0;
		mHasEnd = false;

		if (animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Stand) {
			Const.playerGlobalVariableAgent.ClimbLadderState.SetClimbExit ();
			Const.playerGlobalVariableAgent.SwordAppear(false,0);
		}

		// Only when the previous state set rSpeedClear (idle, or a throw through ThrowPrepare)
		// does Forward restart at 0. Otherwise mForwardAmount keeps the value it had when this
		// behaviour last ran.
		if (PlayerConst.rSpeedClear) {
			mForwardAmount = 0;
			animator.SetFloat (HASH_FORWARD, mForwardAmount);
			PlayerConst.rSpeedClear = false;
		}
        mTurnAmount = 0;
        animator.SetFloat (HASH_TURNONMOVE, mTurnAmount);
        animator.SetBool(HASH_TURN, false);
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Run);
        // Friction stays off while moving; the idle state turns it back on when entered.
        Const.playerGlobalVariableAgent.setFrictionEnable(false);
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3 (0, PlayerConst.CapsuleHeight.Normal / 2, 0);       
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (layerIndex != 0)
        {
            return;
        }
        // Guards against running twice in the same frame, for example when the behaviour is hit
        // more than once per frame.
        if (Time.unscaledTime == mLastTime) {
            return;
        }
        mLastTime = Time.unscaledTime;
        // Same shared ground IK recovery count as the idle state: one accumulated second at weight
        // 0 calls GroundFBBIKUpdate(1).
        if (Const.playerGlobalVariableAgent.GroundFBBIK.weight == 0) {
			PlayerConst.rTimeCounting += Time.deltaTime;
			if (PlayerConst.rTimeCounting >= 1f) {
				PlayerConst.rTimeCounting = 0;
				Const.playerGlobalVariableAgent.GroundFBBIKUpdate (1);
			}
		} else if (Const.playerGlobalVariableAgent.GroundFBBIK.weight == 1 && PlayerConst.rTimeCounting!=0) {
			PlayerConst.rTimeCounting = 0;
        }
        if (animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Stand&&animator.GetInteger(HASH_DIESTATE)==0) {
            Const.playerGlobalVariableAgent.PlayerTransforming ();
			// Only upward velocity is removed, so a running player is not lifted by slopes or
			// steps, while downward velocity is kept and falling still works.
			if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0) {
				Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, mNormalizeVector);
			}
		}
		// mForwardAmount above 1 is only reachable when SprintSpeed exceeds 1, since the input
		// magnitude is capped at 1; that range gets fast-run footsteps. Footsteps are left
		// unchanged during a base-layer transition.
		if (mForwardAmount > 1f && !animator.IsInTransition (0)) {
			Const.playerGlobalVariableAgent.CharacterFootstep.enterState (Footsteps.PlayerState.RunFast);
        } else if (mForwardAmount <=1f && !animator.IsInTransition(0)) {
            Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Run);
        }
		if (mHasEnd || animator.GetInteger(HASH_PLAYERSTATE) != (int)PlayerState.Stand) {
			mTurnAmount = 0;
			animator.SetFloat (HASH_TURNONMOVE, mTurnAmount);
			return;
		}
		if (animator.GetInteger(HASH_PLAYERSTATE)!=(int)PlayerState.Stand) {
			animator.ResetTrigger (HASH_SWITCH);
			mHasEnd = true;
			return;
		}
		mMoveTimer += Time.deltaTime;
		
        // SpeedAndAngleControl must run first, because the stop test below reads the
        // mForwardAmount it has just updated.
        SpeedAndAngleControl (animator, stateInfo);
		// A stop needs both the eased speed below 0.1 and the input below 0.1. Releasing the stick
		// from a speed of 1 takes about 0.3 s at the 3 per second deceleration before Switch
		// fires.
		if (!animator.IsInTransition(0)&&mForwardAmount < 0.1f && !PlayerConst.rInteracting) {
			Vector3 inputDirection = Const.playerGlobalVariableAgent.GetInputDirection ();
			if (inputDirection.magnitude < 0.1f) {
					animator.SetTrigger (HASH_SWITCH);
					mHasEnd = true;
					return;
			}
		}
		// A reverse needs input more than 90 degrees away from facing, the damped Forward
		// parameter at 1.17 or more (running faster than the plain input range), and a firm input
		// of at least 0.5.
		if (!animator.IsInTransition(0)&&Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) > 90f && animator.GetFloat(HASH_FORWARD) >= 1.17f) {
			if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= 0.5f && !PlayerConst.rInteracting) {
				Vector3 cross = Vector3.Cross (Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection ());
				float otherCross = Vector3.Angle (Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection ());
				float temp;
				if (cross.y >= 0) {
					temp = otherCross * 1;
				} else {
					temp = otherCross * -1;
				}
				// The signed angle is scaled by 1.2: input 150 degrees to the right gives
				// AngleOnMove 180, and the same angle to the left gives -180.
				animator.SetFloat(HASH_ANGLEONMOVE,temp*1.2f);
				animator.SetTrigger(HASH_REVESE);
				mHasEnd = true;
			}
		}
    }


	private void MovingExchangeLeg(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (!animator.IsInTransition (0)) {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(NAME_MOVE)){
				// The phase is shifted by 0.2 and wrapped into 0..1. For example, normalizedTime
				// 2.35 becomes 0.55, which gives -1; the first half of each shifted cycle gives 1.
				float MoveLegNormalizedTime = Mathf.Repeat(stateInfo.normalizedTime + 0.2f, 1);
				float MoveLeg = MoveLegNormalizedTime < 0.5f ? 1 : -1;
				// Writing IdleLeg here decides which leg the idle state starts from, which its
				// drift and its TurnLeg clamp then read.
				animator.SetFloat (HASH_IDLELEG,MoveLeg);
				animator.SetFloat (HASH_RAPIDLEG,MoveLeg);
			}
		}
	}

	void ApplyExtraTurnRotation(Animator animator)
	{
		// Help the character turn faster (this is in addition to root rotation in the animation)
		Vector3 mCameraRelativeMovement = Const.playerGlobalVariableAgent.GetInputDirection();
		if (mCameraRelativeMovement.magnitude > 1f)
			mCameraRelativeMovement.Normalize();
		// In local space, Atan2(x, z) is the signed heading error in radians, positive to the
		// right. Input 90 degrees to the right gives about 1.571, times 720 and a 0.016 s frame,
		// which is about 18 degrees of yaw that frame.
		mCameraRelativeMovement = Const.player.transform.InverseTransformDirection(mCameraRelativeMovement);
		float turnSpeed = 720;
		Const.player.transform.Rotate(0, Mathf.Atan2(mCameraRelativeMovement.x, mCameraRelativeMovement.z) * turnSpeed * Time.deltaTime, 0);
	}


	void SpeedAndAngleControl(Animator animator, AnimatorStateInfo stateInfo)
	{
		Vector3 inputDirection = Const.playerGlobalVariableAgent.GetInputDirection();
		if (inputDirection.magnitude >= 0.1f) {
			var cross = Vector3.Cross (Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection ());
			var otherCross = Vector3.Angle (Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection ());
			if (cross.y >= 0) {
				// TurnOnMove is the signed angle divided by 180, times directionSpeed, so it lies
				// in -1..1 with positive values to the right.
				mTurnAmount = otherCross * 1f / 180f * directionSpeed;
			} else {
				mTurnAmount = otherCross * -1f / 180f * directionSpeed;
            }
            // The damp time shrinks as SprintSpeed grows: 0.1 * 0.5 / SprintSpeed is 0.05 s at
            // SprintSpeed 1 and 0.025 s at 2.
            animator.SetFloat(HASH_TURNONMOVE, mTurnAmount, directionDampTime * (0.5f / Const.playerGlobalVariableAgent.SprintSpeed), Time.deltaTime);
        } else {
			mTurnAmount = 0;
			animator.SetFloat (HASH_TURNONMOVE, mTurnAmount);
		}
		Vector3 mCameraRelativeMovement = Const.playerGlobalVariableAgent.GetInputDirection();
		if (mCameraRelativeMovement.magnitude > 1f)
			mCameraRelativeMovement.Normalize();
		// When something is detected ahead, the input is projected onto a plane whose normal is
		// the horizontal part of the hit normal in PlayerConst.Hit. The push into the obstacle is
		// removed, and input straight into a wall gives a target near 0, so speed decays at 3 per
		// second.
		if (Const.playerGlobalVariableAgent.PlayerStateDetect.BumpDetectForward ()) {
			Vector3 destination = Vector3.ProjectOnPlane (mCameraRelativeMovement, Vector3.Scale (PlayerConst.Hit.normal, new Vector3 (1, 0, 1)));
			if (mCameraRelativeMovement.magnitude >= 0.1f) {
				if (mForwardAmount < destination.magnitude) {
					// Speed rises at 4 per second toward the reduced target and falls at 3 per
					// second, clamping so it never overshoots.
					mForwardAmount += Time.deltaTime * 4f;
					if (mForwardAmount > destination.magnitude) {
						mForwardAmount = destination.magnitude;
					}
				} else if (mForwardAmount > destination.magnitude) {
					mForwardAmount -= Time.deltaTime * 3f;
					if (mForwardAmount < destination.magnitude) {
						mForwardAmount = destination.magnitude;
					}
				} else {
					mForwardAmount = destination.magnitude;
				}
			} else {
				mForwardAmount = 0;
			}
		} else if (mForwardAmount < mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed) {
			mForwardAmount += Time.deltaTime * 3f;
			if (mForwardAmount > mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed) {
				mForwardAmount = mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed;
			}
		} else if (mForwardAmount > mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed) {
			mForwardAmount -= Time.deltaTime * 3f;
			if (mForwardAmount < mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed) {
				mForwardAmount = mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed;
			}
		} else {
			mForwardAmount = mCameraRelativeMovement.magnitude * Const.playerGlobalVariableAgent.SprintSpeed;
		}
		animator.SetFloat (HASH_FORWARD, mForwardAmount, speedDampTime, Time.deltaTime);
		// Extra rotation is applied only at normal speeds; at damped Forward above 1.01, turning
		// relies on the animation's own root rotation.
		if (animator.GetFloat (HASH_FORWARD) <= 1.01f) {
			ApplyExtraTurnRotation (animator);
		}
        MovingExchangeLeg(animator, stateInfo);
    }

}
