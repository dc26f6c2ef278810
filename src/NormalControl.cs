/*
 * Evaluates what a standing player starts doing next, on base-layer move callbacks.
 * TransformVerdict checks a fixed priority chain: roll, attack, sword sticking, archery, ladder,
 * two kinds of throw, crouch, jump, balance, edge drop, fall, slope slide and rattan climbing. The
 * first matching branch sets PlayerConst.rInteracting and the animator parameters for that action;
 * that flag, together with the PlayerState and DieState checks at the top, keeps later frames from
 * starting another action. Helper methods prepare throws and edge drops, and the crouch detector
 * is fetched on entry for CrouchDetect.
 */
using UnityEngine;

public class NormalControl : StateMachineBehaviour
{

    //tag
    private readonly string TAG_PLATFORM = "Platform";
    private readonly string TAG_NORMAL = "Normal";

	private readonly int HASH_THROW = Animator.StringToHash ("Throw");
	private readonly int HASH_SWITCH = Animator.StringToHash ("Switch");
	/// <summary>
	/// This hash comes from DetectorSet, not Animator; it is a key for the detector lookup in
	/// OnStateEnter, not an animator parameter.
	/// </summary>
	private readonly int HASH_CROUCH = DetectorSet.StringToHash("CrouchDetect");
	private readonly int HASH_FALLDOWN = Animator.StringToHash ("FallDown");
	private readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");
	private readonly int HASH_ATTACKSTATE = Animator.StringToHash ("AttackState");
	private readonly int HASH_BALANCESTATE = Animator.StringToHash ("BalanceState");
	private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
	private readonly int HASH_SLOPEANGLE = Animator.StringToHash ("SlopeAngle");
	private readonly int HASH_SLIDE = Animator.StringToHash ("Slide");
	private readonly int HASH_ENTRYTYPE = Animator.StringToHash ("EntryType");
	private readonly int HASH_END = Animator.StringToHash ("End");
	private readonly int HASH_REVERSE = Animator.StringToHash ("Reverse");
	private readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	private readonly int HASH_DIESTATE = Animator.StringToHash ("DieState");


	//name of animation
	private readonly string NAME_IDLE = "Idle";
	private readonly string NAME_MOVE = "Move";
	private readonly string NAME_TURNINPLACE = "TurnInPlace";
	private readonly string NAME_STICKSWORD = "StickSword";
    private readonly string NAME_CANSTICKFRONT = "可插面前";
    private readonly string NAME_BOWBEGIN = "BowBegin";
    private readonly string NAME_FSM = "FSM";
    private readonly string NAME_TYPE = "type";

    //name of transitions
    private readonly string TRANSITION_IDLEMOVE = "Idle -> Move";
	private readonly string TRANSITION_MOVEIDLE = "Move -> Idle";

	private readonly int HASH_PUSH = Animator.StringToHash ("Push");
	private readonly int HASH_BEGIN = Animator.StringToHash ("Begin");

    private bool mHasEnd = false;
    private bool mBeginAttack;
    private float mTimeCounter = 0f;
	public float StoreTime = 0.3f;
    private float mLastTime;

    /// <summary>
    /// This stays null until OnStateEnter has run on layer 0, and CrouchDetect dereferences it
    /// without a check.
    /// </summary>
    DetectorPhysics detCrouch;

	override
    public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        // OnStateEnter and OnStateMove share mLastTime, so any call reading the same
        // realtimeSinceStartup as the previous call returns without doing anything.
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        mHasEnd = false;
		mBeginAttack = false;
		mTimeCounter = 0f;
        detCrouch = Const.playerGlobalVariableAgent.PlayerStateDetect.detSet.getDetector(HASH_CROUCH);
	}

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        TransformVerdict(animator);
    }

    private void TransformVerdict(Animator animator)
    {
		// No action starts while another interaction is active, while the player is not standing,
		// or while DieState is not Stand.
		if (PlayerConst.rInteracting || (animator.GetInteger (HASH_PLAYERSTATE)) != (int)PlayerState.Stand || (animator.GetInteger (HASH_DIESTATE)) != (int)DieState.Stand) {
			return;
		}
        // A true NoJumpDetect result blocks every action below for this frame, not only jumping.
        if (Const.playerGlobalVariableAgent.PlayerStateDetect.NoJumpDetect())
        {
            return;
        }
        if (Const.playerGlobalVariableAgent.InputRightTriggerDown && (!Const.playerGlobalVariableAgent.BeSpiderLock) && animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Stand)
        {
            //roll
            AnimatorStateInfo animatorStateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
            // The state check reads PlayerAnimator's base layer rather than the animator passed
            // in; a roll can start only from the Idle or Move animation.
            if (animatorStateInfo.IsName(NAME_IDLE) || Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_MOVE))
            {
				Debug.Log ("Roll");
				animator.SetBool (HASH_BEGIN,true);
                PlayerConst.rInteracting = true;
                animator.SetTrigger(HASH_ABUTTON);
                // The raw input vector is stored here without normalizing.
                PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection();
                mHasEnd = true;
                return;
            }
        }
		/*
		 * Attack
		 */
		if(Const.playerGlobalVariableAgent.PlayerAttackDetect()&&animator.GetFloat(HASH_FORWARD)>=1.1f){
			Debug.Log ("Attack");
			PlayerConst.rInteracting = true;

			PlayerConst.rRaiseHandAnimationWeight = 0;
			// Layer 6 is faded to 0 together with rRaiseHandAnimationWeight so the two stay in
			// step.
			animator.SetLayerWeight (6, PlayerConst.rRaiseHandAnimationWeight);
			animator.SetInteger (HASH_PLAYERSTATE, (int)PlayerState.Attack);
			animator.SetInteger (HASH_ATTACKSTATE, (int)AttackState.Roll);
			mHasEnd = true;
		}else if(Const.playerGlobalVariableAgent.PlayerAttackDetect()){
			Debug.Log ("Attack");
			PlayerConst.rInteracting = true;

			PlayerConst.rRaiseHandAnimationWeight = 0;
			animator.SetLayerWeight (6, PlayerConst.rRaiseHandAnimationWeight);
			animator.SetInteger (HASH_PLAYERSTATE, (int)PlayerState.Attack);
			animator.SetInteger (HASH_ATTACKSTATE, (int)AttackState.Default);
			mHasEnd = true;
		}
		/*
		 * StickSword
		 */
        else if(Const.playerGlobalVariableAgent.PlayerStickSwordDetect()){
			Debug.Log ("StickSword");
			PlayerConst.rInteracting = true;

			PlayerConst.rRaiseHandAnimationWeight = 0;
			animator.SetLayerWeight (6, PlayerConst.rRaiseHandAnimationWeight);

			Const.playerGlobalVariableAgent.StickSwordDetect();
			mHasEnd = true;

		}
        else if (Const.playerGlobalVariableAgent.PlayerArcheryDetect()) {
			Debug.Log ("Archery");
            Debug.Log("弓箭出现");
            PlayerConst.rIsArcheryState = true;
            PlayerConst.rInteracting = true;
			Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(true);
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_BOWBEGIN, 0, 0);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.Archery);
            mHasEnd = true;
		} else if(Const.playerGlobalVariableAgent.PlayerLadderDetect()){
			Debug.Log ("ClimbLadder");
			PlayerConst.rInteracting = true;

            Const.playerGlobalVariableAgent.SwordAppear(true, 0);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbLadder);
            mHasEnd = true;

		}else if ((!Const.playerGlobalVariableAgent.BeSpiderLock)&&(!animator.IsInTransition(0))&&(Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) < 90f)&&(Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect0()||Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect1())) {
			Debug.Log ("ThrowPlatform");
            animator.ResetTrigger(HASH_PUSH);
			PlayerConst.rInteracting = true;
            ThrowPrepare();
            mHasEnd = true;

		}else if ((Const.playerGlobalVariableAgent.InputAButtonDown) && (!Const.playerGlobalVariableAgent.BeSpiderLock) && (!animator.IsInTransition(0)) && (Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) < 90f) && (Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect2() || Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect3() || Const.playerGlobalVariableAgent.PlayerStateDetect.ThrowDetect4())) {
			Debug.Log ("ThrowPlatform");
            animator.ResetTrigger(HASH_PUSH);
			PlayerConst.rInteracting = true;
			ThrowPrepare ();
			mHasEnd = true;

		}else if (CrouchDetect()&&(!Const.playerGlobalVariableAgent.BeSpiderLock)) {
			Debug.Log ("Crouch");
			PlayerConst.rInteracting = true;

            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.Crouch);
            mHasEnd = true;

		} else if (Const.playerGlobalVariableAgent.InputAButtonDown && (animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Stand)&&(!Const.playerGlobalVariableAgent.BeSpiderLock)) {
			Debug.Log ("Jump");
			PlayerConst.rInteracting = true;
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
			Const.playerGlobalVariableAgent.setFrictionEnable (false);
			animator.SetInteger (HASH_PLAYERSTATE, (int)PlayerState.Jump);
			if (Const.playerGlobalVariableAgent.GetInputDirection ().magnitude >= 0.5f) {
				JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree,null,null);
            } else {
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.InPlace,null,null);
            }
            mHasEnd = true;

        } else if (Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect()) {
			Debug.Log ("Balance");
			PlayerConst.rInteracting = true;

			animator.SetInteger (HASH_PLAYERSTATE, (int)PlayerState.Balance);
			animator.SetInteger (HASH_BALANCESTATE, (int)BalanceState.BalanceEnter);
			mHasEnd = true;

		} else if (Const.playerGlobalVariableAgent.PlayerEdgeDownDetect()) {
			Debug.Log ("EdgeDown");
			PlayerConst.rInteracting = true;

			EdgeDownPrepare (animator);
			mHasEnd = true;

		} else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect()) {
			Debug.Log ("FallDown");
			PlayerConst.rInteracting = true;

			PlayerConst.rGlobalTimeing = 0;
			animator.SetInteger (HASH_PLAYERSTATE, (int)PlayerState.FallDown);
			mHasEnd = true;

		}else if ((Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())&&(!Const.playerGlobalVariableAgent.BeSpiderLock)) {
			Debug.Log ("Slope");
			PlayerConst.rInteracting = true;

            // The surface angle is mapped so that 40 degrees gives 0, 60 degrees gives 0.5 and 80
            // degrees gives 1.
            animator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40);
            animator.SetBool(HASH_SLIDE, true);
            mHasEnd = true;
        } else if (Const.playerGlobalVariableAgent.ClimbRattanState.checkJumpFromGroundToRattan()) {
            Debug.Log("RattanState");
			PlayerConst.rInteracting = true;
			Const.playerGlobalVariableAgent.SwordAppear (true, 0);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbRattan);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE, (int)EntryType.ClimbRattanFromGround);
            mHasEnd = true;
        }
    }

    /// <summary>
    /// Turns off ground IK and physics and zeroes velocity before the Throw bool is raised.
    /// rSpeedClear makes the next move state start from speed 0. After GroundFBBIKUpdate(0f), the
    /// idle and move states call GroundFBBIKUpdate(1) once GroundFBBIK.weight has read 0 for a
    /// second of accumulated time.
    /// </summary>
    private void ThrowPrepare()
    {
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_THROW, true);
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        PlayerConst.rSpeedClear = true;
		Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0f);
    }

    private bool CrouchDetect()
    {
		// True when the bumper is pressed, or when the crouch detector hits a collider that is not
		// a trigger and no interaction is active.
		if (Const.playerGlobalVariableAgent.InputLeftBumperButtonDown || (detCrouch.detect(true) && (!detCrouch.hitInfo.collider.isTrigger) && (!PlayerConst.rInteracting))) {
			return true;
		}
		return false;

	}

    private void EdgeDownPrepare(Animator animator)
    {
		// Physics and ground IK are switched off before the FallDown trigger; unlike the fall-down
		// branch, this path does not change PlayerState.
		Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
		Const.playerGlobalVariableAgent.setGroundIKEnable (false);
		animator.SetTrigger (HASH_FALLDOWN);
	}
}
