/*
 * Runs the player's standing idle state: on entry it stops the rigidbody, turns friction back on,
 * restores the normal capsule and zeroes Forward. On each base-layer move callback it counts
 * ground IK recovery time and eases a non-resting IdleLeg toward -1 after WaitTime seconds. It
 * then reads the input direction to start either a forward move (Switch trigger) or a turn in
 * place (Turn bool). mHasEnd allows that start at most once per entry, and rSpeedClear hands a
 * zeroed speed to the move state.
 */
using UnityEngine;

public class IdleOperationControl : StateMachineBehaviour {

	private readonly string NAME_IDLE = "Idle";

	private readonly int HASH_TURN = Animator.StringToHash ("Turn");
	private readonly int HASH_SWITCH = Animator.StringToHash ("Switch");
	private readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	private readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");
	private readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	private readonly int HASH_TURNINPLACE = Animator.StringToHash ("TurnInPlace");
	private readonly int HASH_TURNSPEED = Animator.StringToHash ("TurnSpeed");
	private readonly int HASH_TURNLEG = Animator.StringToHash ("TurnLeg");
	private readonly int HASH_FORWARD = Animator.StringToHash("Forward");

	private float mIdleTime;
    private bool mHasEnd = false;
    public float WaitTime = 3;

	override
    public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;

		if (animator.GetInteger (HASH_PLAYERSTATE) == (int)PlayerState.Stand) {
			Const.playerGlobalVariableAgent.ClimbLadderState.SetClimbExit ();
			Const.playerGlobalVariableAgent.SwordAppear(false,0);
		}
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Other);
		Const.playerGlobalVariableAgent.setFrictionEnable (true);

		mIdleTime = 0;
        mHasEnd = false;
        // MoveOperationControl.OnStateEnter reads this flag, zeroes its Forward amount once and
        // clears it, so leaving idle always starts the run from rest.
        PlayerConst.rSpeedClear = true;

        // Clears a Switch or Turn left set from earlier so neither can fire a transition out of
        // idle as soon as it is entered.
        animator.ResetTrigger(HASH_SWITCH);
        animator.SetBool(HASH_TURN, false);
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3 (0, PlayerConst.CapsuleHeight.Normal / 2, 0);
		animator.SetFloat(HASH_FORWARD,0);
	}

	override
    public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger(HASH_SWITCH);
	}

	override
    public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0) {
            return;
        }
		// PlayerConst.rTimeCounting is shared with MoveOperationControl, so time spent with
		// GroundFBBIK.weight exactly 0 accumulates across both states; after one second
		// GroundFBBIKUpdate(1) is called and the count restarts. A weight of exactly 1 clears any
		// leftover count, while weights between 0 and 1 leave it unchanged.
		if (Const.playerGlobalVariableAgent.GroundFBBIK.weight == 0) {
            PlayerConst.rTimeCounting += Time.deltaTime;
            if (PlayerConst.rTimeCounting >= 1f) {
				PlayerConst.rTimeCounting = 0;
				Const.playerGlobalVariableAgent.GroundFBBIKUpdate (1);
			}
		} else if (Const.playerGlobalVariableAgent.GroundFBBIK.weight == 1 && PlayerConst.rTimeCounting!=0) {
			PlayerConst.rTimeCounting = 0;
		}
        Const.playerGlobalVariableAgent.CharacterFootstep.enterState(Footsteps.PlayerState.Other);
        // IdleLeg values -1, 1, 3 and 5 are left alone. Any other value, once WaitTime seconds
        // have passed since entry, moves toward -1 at 10 units per second: from 0 with 0.02 s
        // frames it drops 0.2 per frame and reaches -1 after five frames, where this check stops
        // it.
        if (animator.GetFloat(HASH_IDLELEG) != -1 && animator.GetFloat(HASH_IDLELEG) != 1 && animator.GetFloat(HASH_IDLELEG) != 3 && animator.GetFloat(HASH_IDLELEG) != 5) {
			mIdleTime += Time.deltaTime;
            if (mIdleTime >= WaitTime) {
                float IdleLegTarget = Mathf.MoveTowards(animator.GetFloat(HASH_IDLELEG), -1, Time.deltaTime * 10);
                animator.SetFloat(HASH_IDLELEG, IdleLegTarget);
			}
		}
		if ((Const.playerGlobalVariableAgent.BeSpiderLock) || mHasEnd || animator.GetInteger(HASH_PLAYERSTATE) != 1) {
            return;
        }
        StartMoving(animator, stateInfo);
	}

    private void StartMoving(Animator animator, AnimatorStateInfo stateInfo)
    {
		Vector3 inputDirection = Const.playerGlobalVariableAgent.GetInputDirection();
		if (inputDirection.magnitude >= 0.1f && (!PlayerConst.rInteracting) && (!animator.IsInTransition(0))) {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(NAME_IDLE) && animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Stand) {
				float angleDirection = Vector3.Angle (Const.playerGlobalVariableAgent.GetInputDirection (), Const.player.transform.forward)/180f;
				if (angleDirection < 0.2f) {
					animator.SetFloat (HASH_MOVELEG, 1);
					animator.SetTrigger (HASH_SWITCH);
                    mHasEnd = true;
				} else if (angleDirection >= 0.2f && !animator.GetBool(HASH_TURN)) {
					var cross = Vector3.Cross (Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection ());
					// The y of the cross product is positive when the input lies to the right of
					// the facing direction; a zero result, as for input straight behind, takes the
					// -1 side.
					if (cross.y <= 0) {
						animator.SetFloat (HASH_TURNINPLACE, -1);
					} else {
						animator.SetFloat (HASH_TURNINPLACE, 1);
					}
					PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection().normalized;
					// Clamping turns IdleLeg values 3 and 5 into 1, so TurnLeg stays within -1..1.
					animator.SetFloat (HASH_TURNLEG, Mathf.Clamp(animator.GetFloat (HASH_IDLELEG),-1,1));
					animator.SetBool(HASH_TURN, true);
					mHasEnd = true;
					// TurnSpeed is 3 - 2 * angle / 180: a 36 degree turn gives 2.6, a 90 degree
					// turn 2, and a 180 degree turn 1.
					animator.SetFloat (HASH_TURNSPEED,-Vector3.Angle(Const.playerGlobalVariableAgent.GetInputDirection(),Const.player.transform.forward)/180f*2+3);
				}
			}
		}
	}

}
