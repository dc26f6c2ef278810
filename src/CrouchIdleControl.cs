/*
 * Runs the crouching idle state: OnStateEnter turns friction on, zeroes Forward and TurnInPlace
 * and caches the crouch detector, and each OnStateMove first writes Forward and TurnInPlace from
 * the stick, then checks an ordered chain of exits (sword swing, sword stab, bow, fall, uneven
 * ground, unarmed stand, slope slide, A, right trigger) and takes the first that matches. mHasEnd,
 * cleared only in OnStateEnter, ends all processing after the frame that leaves the state.
 */
using Obvabex;
using UnityEngine;

public class CrouchIdleControl : StateMachineBehaviour
{
	#region Constant

	//[private]
	private readonly string NAME_BOWBEGIN = "BowBegin";

	/// <summary>
	/// Hashed with DetectorSet's own function, since it keys the detector set rather than an
	/// animator parameter.
	/// </summary>
	private readonly int HASH_CROUCH = DetectorSet.StringToHash("CrouchDetect");
	private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
	private readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");
	private readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
	private readonly int HASH_SLIDE = Animator.StringToHash("Slide");
	private readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
	private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
	private readonly int HASH_TURNINPLACE = Animator.StringToHash("TurnInPlace");
	private readonly int HASH_TURNONMOVE = Animator.StringToHash("TurnOnMove");
	private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
	private readonly int HASH_STOP = Animator.StringToHash("Stop");

	#endregion Constant

	#region Field

	//[private]
	private bool mHasEnd;

	/// <summary>
	/// Fetched again on every entry.
	/// </summary>
	private DetectorPhysics detCrouch;

	#endregion Field

	#region Method

	//什么时候进，以及初始化
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.setFrictionEnable(true);
		//初始化
		mHasEnd = false;
		animator.SetFloat(HASH_FORWARD, 0f);
		animator.SetFloat(HASH_TURNINPLACE, 0f);
		detCrouch = Const.playerGlobalVariableAgent.PlayerStateDetect.detSet.getDetector(HASH_CROUCH);
	}

	//@过程回调，执行状态下的主要逻辑
	public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (mHasEnd) return;
		UpdateAnimator(animator, stateInfo);
		// Every exit except fall, slope slide and the A press also requires
		// detCrouch.detect(false) to be false.
		if (Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputXButtonDown && !detCrouch.detect(false))
		{
			//利刃挥舞
			PlayerConst.rRaiseHandAnimationWeight = 0f;
			animator.SetLayerWeight(6, 0f);
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Attacking);
			animator.SetInteger(HASH_ATTACKSTATE, 1);
			mHasEnd = true;
		}
		else if (Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputYButtonDown && !detCrouch.detect(false))
		{
			//刺探逻辑
			PlayerConst.rRaiseHandAnimationWeight = 0f;
			animator.SetLayerWeight(6, 0f);
			Const.playerGlobalVariableAgent.StickSwordDetect();
			mHasEnd = true;
		}
		//@弓箭逻辑
		else if (Const.playerGlobalVariableAgent.CanArchery && Const.playerGlobalVariableAgent.InputLeftTrigger > .5f && !animator.IsInTransition(0) && animator.GetLayerWeight(6) == 0 && PlayerConst.rRaiseHandAnimationWeight == 0 && !detCrouch.detect(false))
		{
			PlayerConst.rIsArcheryState = true;
			Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(true);
			Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_BOWBEGIN, 0, 0f);
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Archery);
			mHasEnd = true;
		}
		//@自由下落检测Edge Only
		else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())
		{
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.FreeFall);
			mHasEnd = true;
		}
		//地面不平整
		else if (Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect() && !detCrouch.detect(false))
		{
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.IdleIrregular);
			animator.SetInteger(HASH_BALANCESTATE, 0);
			mHasEnd = true;
		}
		//@赤手空拳
		else if ((Const.playerGlobalVariableAgent.InputLeftBumperButtonDown || Const.playerGlobalVariableAgent.InputRightBumperButtonDown || !Const.playerGlobalVariableAgent.HasSword && (Const.playerGlobalVariableAgent.InputYButtonDown || Const.playerGlobalVariableAgent.InputXButtonDown))
			&& !detCrouch.detect(false))
		{
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Idle);
			mHasEnd = true;
		}
		//@斜坡滑落
		else if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
		{
			animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Idle);
			// SlopeAngle maps the ground normal's tilt: 40 degrees gives -0.06, 60 gives 0.44, 80
			// gives 0.94.
			animator.SetFloat(HASH_SLOPEANGLE, (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40 - 0.06f);
			animator.SetBool(HASH_SLIDE, true);
			mHasEnd = true;
		}
		else if (Const.playerGlobalVariableAgent.InputAButtonDown)
		{
			animator.SetTrigger(HASH_ABUTTON);
			mHasEnd = true;
		}
		else if (Const.playerGlobalVariableAgent.InputRightTriggerDown && !detCrouch.detect(false))
		{
			animator.SetTrigger(HASH_STOP);
			PlayerConst.rTargetDirection = Const.playerGlobalVariableAgent.GetInputDirection();
			mHasEnd = true;
		}
	}

	/// <summary>
	/// TurnInPlace is the signed angle between facing and input divided by 180: input 90 degrees to
	/// the right gives 0.5, to the left -0.5, straight ahead 0, straight back 1.
	/// </summary>
	private void UpdateAnimator(Animator animator, AnimatorStateInfo stateInfo)
	{
		float tInputMag; float tInputRad;
		//方向向量
		Vector3 vInputDirection = Const.playerGlobalVariableAgent.GetInputDirection();
		tInputMag = vInputDirection.magnitude;
		//叉乘求方向
		Vector3 vCross = Vector3.Cross(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection());
		//计算面向和移动方向的夹角角度和方向
		tInputRad = Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) / 180 * (vCross.y >= 0 ? 1 : -1);

		// No input forces both values to 0.
		if (Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero)
		{
			tInputMag = 0f;
			tInputRad = 0f;
		}
		animator.SetFloat(HASH_FORWARD, tInputMag);
		animator.SetFloat(HASH_TURNINPLACE, tInputRad);
		//计算面向和移动方向的夹角角度，并转换为0~1的标准化值
		//当移动方向与PlayerForward方向比较垂直时
		if (tInputMag > 0.5f)
		{
			// 0.2 is 36 degrees either side of the facing.
			if (tInputRad > 0.2f || tInputRad < -0.2f)
			{
				//播放左右转身
				animator.SetFloat(HASH_TURNONMOVE, 0f);
				mHasEnd = true;
			}
		}
		// Any input over 0.5 ends the state whether or not it turns; setting mHasEnd here does not
		// stop the exit chain in OnStateMove, which still runs for this frame.
		if (tInputMag > 0.5f)
		{
			//@跳转状态
			//两种：没过渡：idle到move，主动过渡：其他过度到idle
			mHasEnd = true;
		}
	}

	#endregion Method
}
