/*
 * Animator state behaviours that run a player sword combo: an opening hit, three follow-up hits, a
 * finisher, a stop state and a jump attack. Each behaviour resets its flags and some Animator
 * parameters on entry. Then, in OnStateMove, it reads the state's normalizedTime to turn the sword
 * trail and an attack hit object on and off, each once per entry. A right-trigger press after a
 * set point cancels into PlayerState 1 through the AButton trigger. When a hit ends, it writes a
 * Success code that depends on the X-button input seen during the state. All of them share state
 * through the static Const.playerGlobalVariableAgent and PlayerConst, and most advance only while
 * PlayerState is 8.
 */
using UnityEngine;

/// <summary>
/// Opening hit of the combo. On entry it can also pull the player toward the nearest adsorb object,
/// and at the end it picks among Success codes 6, 10 and 0.
/// </summary>
public class DoubleHitBegin : StateMachineBehaviour
{
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_ATTACK = Animator.StringToHash ("Attack");
	readonly int HASH_SUCCESS = Animator.StringToHash ("Success");
	readonly int HASH_TRANSIT = Animator.StringToHash ("Transit");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");

	/// <summary>
	/// Layers that the entry Linecast tests between the player and the adsorb object; any
	/// non-trigger collider on these layers in between cancels the pull.
	/// </summary>
	public LayerMask DetectLayer;

	//结束标志
	bool mHasEnd;
	/// <summary>
	/// Set when X is pressed again after being released during this state; when the animation ends
	/// it selects Success 6.
	/// </summary>
	bool mAttacked;
	/// <summary>
	/// Starts true on entry and stays true only while X has been held without a break since entry;
	/// the first frame without X clears it for the rest of the entry.
	/// </summary>
	bool mStored;

	/// <summary>
	/// Three-step latch for the hit object: 0 before it is enabled, 1 while it is enabled, 2 after
	/// it is disabled, so each SetActive call happens once per entry.
	/// </summary>
	int AttackSwitch;
	/// <summary>
	/// Same three-step latch as AttackSwitch, but for sword trail emission.
	/// </summary>
	int closeSwitch;

	/// <summary>
	/// Vector3.zero marks "no pull target"; OnStateMove moves the player only when this differs
	/// from zero.
	/// </summary>
	Vector3 targetPosition;

	/// <summary>
	/// Plays events 0 and 1 from AkEventGather, resets parameters and flags, then picks a pull
	/// target. The target is kept only when a ClosedAdsorbObject exists, nothing on DetectLayer
	/// lies between it and the player, and the flat XZ distance is above 1 and at most 2. Example:
	/// at a distance of 1.6, restDistance is 0.6, so the target sits 0.6 units toward the object at
	/// the player's current height, which leaves a 1-unit gap. At 0.8 or 2.5 the target stays zero.
	/// </summary>
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PlayerConst.rSpeedClear=true;
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [0]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [1]);

		// The leg blend floats are left untouched while BeSpiderLock is set.
		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}

		// -1 means "no result yet"; OnStateMove replaces it with a real code only once the
		// animation reaches its end.
		animator.SetInteger (HASH_SUCCESS, -1);
		animator.SetBool (HASH_ATTACK, false);
		mHasEnd = false;
		mAttacked = false;
		// True on entry, so an X hold that carries on from before the state counts as unbroken.
		mStored = true;
		closeSwitch = 0;
		AttackSwitch = 0;

		// 初始化目标位置为零向量
		targetPosition = Vector3.zero;
        // 检查是否有可吸附对象，并且当前角色位置与吸附对象之间没有障碍物
        if (Const.playerGlobalVariableAgent.ClosedAdsorbObject != null &&
		!Physics.Linecast (Const.player.transform.position,
		Const.playerGlobalVariableAgent.ClosedAdsorbObject.transform.position,
		(int)DetectLayer, QueryTriggerInteraction.Ignore))
		{
            // 计算当前角色位置与吸附对象之间的水平距离
            float distance = Vector3.Distance (Vector3.Scale (Const.player.transform.position,
			new Vector3 (1, 0, 1)),
			Vector3.Scale (Const.playerGlobalVariableAgent.ClosedAdsorbObject.transform.position,
			new Vector3 (1, 0, 1)));

            // 检查距离是否在特定范围内
            if (distance > 1 && distance <= 2)
			{

                // 计算目标位置的偏移量，确保角色不会过于接近吸附对象
                float restDistance = distance - 1f;

                // 计算吸附对象相对于角色的方向向量
                Vector3 direction = Vector3.Scale (Const.playerGlobalVariableAgent.ClosedAdsorbObject.transform.position -
                Const.player.transform.position,
                new Vector3 (1, 0, 1)).normalized;

                // 设置目标位置，角色将向这个位置移动
                targetPosition = Const.player.transform.position + direction * restDistance;
			}
		}

	}
	/// <summary>
	/// Turns the trail off on every exit, so a cancel or interruption before the 0.6 off point does
	/// not leave it on.
	/// </summary>
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// All per-frame logic runs only while PlayerState is 8. A cancel in an earlier frame sets
		// it to 1, which stops this method for the rest of the state.
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}

		// 检查目标位置是否不为零向量
		if (targetPosition != Vector3.zero)
		{ // 对角色位置进行插值，使其平滑移向目标位置
            // The Lerp factor is deltaTime × 1600. At 60 fps that is about 26.7, and Lerp clamps
            // it to 1, so the player is placed at the target in one frame and pinned there on
            // every later frame of the state.
            Vector3 newPos = Vector3.Lerp (Const.player.transform.position, targetPosition, Time.deltaTime * 16 * 100);
            // 更新角色的位置为插值后的位置
            Const.player.transform.position = newPos;
		}

        // 检查当前状态动作的时间进度，在10%-60%之间开启刀光拖尾
        if (stateInfo.normalizedTime >= 0.6f && closeSwitch == 1) {
			closeSwitch = 2;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.1f && closeSwitch == 0) {
			closeSwitch = 1;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}

        // Hit window for TouchAttackObject is 20%–60%. It uses the same latch order as the trail,
        // so enabling always comes before disabling.
        if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.2f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (true);
		}
		else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.6f) {
			AttackSwitch = 2;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		// Cancel only from 30% onward, when layer 0 is not blending and BeSpiderLock is off. It
		// writes PlayerState 1, so the check below returns and no Success code is written.
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& stateInfo.normalizedTime >= 0.3f
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{

			animator.SetInteger (HASH_PLAYERSTATE, 1);
			animator.SetTrigger (HASH_ABUTTON);
			// Stores the current input direction in a shared static for whatever state follows the
			// cancel.
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		// Checked again because the cancel just above may have changed PlayerState during this
		// same frame.
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// Makes sure the Success code is written only once per entry.
		if (mHasEnd)
		{
			return;
		}
		// Result table when the clip ends: mAttacked gives 6; X held without a break since entry
		// and still held gives Transit 0 and Success 10; every other case gives 0. Example: X held
		// from entry, released at 0.2 and pressed again at 0.4 sets mAttacked, so the result is 6.
		if (stateInfo.normalizedTime >= 1)
		{
			if (mAttacked)
			{
				animator.SetInteger (HASH_SUCCESS, 6);
			}
			else if (!mStored && !mAttacked && !Const.playerGlobalVariableAgent.InputXButtonIncessant)
			{
				animator.SetInteger (HASH_SUCCESS, 0);
			}
			else if (mStored && !mAttacked && Const.playerGlobalVariableAgent.InputXButtonIncessant)
			{
				animator.SetFloat (HASH_TRANSIT, 0);
				animator.SetInteger (HASH_SUCCESS, 10);
			}
			else
			{
				animator.SetInteger (HASH_SUCCESS, 0);
			}
			mHasEnd = true;
		}
		else
		{
			// This runs only before the end. One frame without X is enough to clear mStored until
			// the next entry.
			if (!Const.playerGlobalVariableAgent.InputXButtonIncessant)
			{
				mStored = false;
			}
			// Because mStored must already be false, only a new press after a release counts. A
			// hold that continues from entry never sets mAttacked.
			if (!mStored && !mAttacked && Const.playerGlobalVariableAgent.InputXButtonIncessant)
			{
				mAttacked = true;
			}
		}
	}
}

/// <summary>
/// Second hit. Trail runs from 40% to 85%, the hit object from 50% to 80%, and a cancel is allowed
/// from 60%. A fresh X press before the end selects Success 7.
/// </summary>
public class DoubleHitControl : StateMachineBehaviour
{
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_ATTACK = Animator.StringToHash ("Attack");
	readonly int HASH_SUCCESS = Animator.StringToHash ("Success");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");

	//结束标志
	bool mHasEnd;
	/// <summary>
	/// Latches for the hit object and the trail, with the same 0/1/2 meaning as in DoubleHitBegin.
	/// </summary>
	int AttackSwitch;
	int closeSwitch;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [0]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [1]);

		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}

		// Sets Success to the pending value -1 until the clip ends.
		animator.SetInteger (HASH_SUCCESS, -1);
		animator.SetBool (HASH_ATTACK, false);

		mHasEnd = false;
		AttackSwitch = 0;
		closeSwitch = 0;
	}
	/// <summary>
	/// Turns off the trail on any exit, including a cancel before the 85% point.
	/// </summary>
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// The else-if lets at most one trail transition happen per frame.
		if (stateInfo.normalizedTime >= 0.85f && closeSwitch == 1) {
			closeSwitch = 2;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.4f && closeSwitch == 0) {
			closeSwitch = 1;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}

		if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.5f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (true);
		}
		else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.8f) {
			AttackSwitch = 2;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		// The cancel clears the trail and the hit object at once, because the latches will not run
		// again after PlayerState leaves 8.
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& stateInfo.normalizedTime >= 0.6f
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{

			animator.SetInteger (HASH_PLAYERSTATE, 1);
			animator.SetTrigger (HASH_ABUTTON);
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// There is no once-only guard here, so Success is written again on every frame after the
		// end while PlayerState stays 8.
		if (stateInfo.normalizedTime >= 1)
		{
			if (mHasEnd)
			{
				// Here mHasEnd records that X was pressed during the hit, not that the state has
				// ended.
				animator.SetInteger (HASH_SUCCESS, 7);
			}
			else
			{
				animator.SetInteger (HASH_SUCCESS, 0);
			}
		}
		else if (!mHasEnd && Const.playerGlobalVariableAgent.InputXButtonDown)
		{
			mHasEnd = true;
		}
	}
}

/// <summary>
/// Third hit. Trail runs from 30% to 80%, the hit object from 40% to 80%, and a cancel is allowed
/// from 50%. An X press before the end selects Success 8; otherwise Success is 0.
/// </summary>
public class DoubleHitControl2 : StateMachineBehaviour
{
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_ATTACK = Animator.StringToHash ("Attack");
	readonly int HASH_SUCCESS = Animator.StringToHash ("Success");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");

	//结束标志
	bool mHasEnd;
	/// <summary>
	/// Latches for the hit object and the trail, with the same 0/1/2 meaning as in DoubleHitBegin.
	/// </summary>
	int AttackSwitch;
	int closeSwitch;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [0]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [1]);

		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}

		animator.SetInteger (HASH_SUCCESS, -1);
		animator.SetBool (HASH_ATTACK, false);

		mHasEnd = false;
		AttackSwitch = 0;
		closeSwitch = 0;
	}
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// Trail on at 30% and off at 80%. A frame already past 80% only switches it on, and it
		// turns off on the next frame.
		if (stateInfo.normalizedTime >= 0.8f && closeSwitch == 1) {
			closeSwitch = 2;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.3f && closeSwitch == 0) {
			closeSwitch = 1;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}
		if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.4f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (true);
		}
		else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.8f) {
			AttackSwitch = 2;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& stateInfo.normalizedTime >= 0.5f
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{

			animator.SetInteger (HASH_PLAYERSTATE, 1);
			animator.SetTrigger (HASH_ABUTTON);
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// Like DoubleHitControl, Success is rewritten on every frame after the end while
		// PlayerState is 8.
		if (stateInfo.normalizedTime >= 1)
		{
			if (mHasEnd)
			{
				animator.SetInteger (HASH_SUCCESS, 8);
			}
			else
			{
				animator.SetInteger (HASH_SUCCESS, 0);
			}
		}
		else if (!mHasEnd && Const.playerGlobalVariableAgent.InputXButtonDown)
		{
			mHasEnd = true;
		}
	}
}

/// <summary>
/// Fourth hit. Trail runs from 20% to 80%, the hit object from 30% to 70%, and a cancel is allowed
/// from 40%. An X press before the end selects Success 9.
/// </summary>
public class DoubleHitControl3 : StateMachineBehaviour
{
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_ATTACK = Animator.StringToHash ("Attack");
	readonly int HASH_SUCCESS = Animator.StringToHash ("Success");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");

	//结束标志
	bool mHasEnd;
	/// <summary>
	/// Latches for the hit object and the trail, with the same 0/1/2 meaning as in DoubleHitBegin.
	/// </summary>
	int AttackSwitch;
	int closeSwitch;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [0]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [1]);

		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}

		animator.SetInteger (HASH_SUCCESS, -1);
		animator.SetBool (HASH_ATTACK, false);

		mHasEnd = false;
		AttackSwitch = 0;
		closeSwitch = 0;
	}
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// Trail on at 20% and off at 80%, with one transition at most per frame.
		if (stateInfo.normalizedTime >= 0.8f && closeSwitch == 1) {
			closeSwitch = 2;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.2f && closeSwitch == 0) {
			closeSwitch = 1;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}
		if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.3f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (true);
		}
		else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.7f) {
			AttackSwitch = 2;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& stateInfo.normalizedTime >= 0.4f
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{

			animator.SetInteger (HASH_PLAYERSTATE, 1);
			animator.SetTrigger (HASH_ABUTTON);
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
			Const.playerGlobalVariableAgent.TouchAttackObject.SetActive (false);
		}
		if (animator.GetInteger (HASH_PLAYERSTATE) != 8)
		{
			return;
		}
		// Success 9 if X was pressed before the end, otherwise 0, written on every frame after the
		// end.
		if (stateInfo.normalizedTime >= 1)
		{
			if (mHasEnd)
			{
				animator.SetInteger (HASH_SUCCESS, 9);
			}
			else
			{
				animator.SetInteger (HASH_SUCCESS, 0);
			}
		}
		else if (!mHasEnd && Const.playerGlobalVariableAgent.InputXButtonDown)
		{
			mHasEnd = true;
		}
	}
}

/// <summary>
/// Finisher. On entry it sets PlayerState to 15 when LockState is on and to 1 otherwise, so it does
/// not use the PlayerState 8 gate; it stops updating when DieState is not 0. ThumpAttackObject is
/// the hit object from 23% to 30%.
/// </summary>
public class DoubleHitEnd : StateMachineBehaviour
{
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_ATTACK = Animator.StringToHash ("Attack");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");
	readonly int HASH_DIESTATE = Animator.StringToHash ("DieState");

	int AttackSwitch;
	int closeSwitch;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// All three callbacks act only on layer 0; on any other layer they do nothing.
		if (layerIndex != 0)
		{
			return;
		}

		// Plays events 35 and 1, not 0 and 1 as the other hits do.
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather[35]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather[1]);

		if (Const.playerGlobalVariableAgent.LockState)
		{
			animator.SetInteger (HASH_PLAYERSTATE, 15);
		}
		else
		{
			animator.SetInteger (HASH_PLAYERSTATE, 1);
		}

		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}
		animator.SetBool (HASH_ATTACK, false);

		AttackSwitch = 0;
		closeSwitch = 0;
	}
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (layerIndex != 0)
		{
			return;
		}
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		// Disables the thump hit object on exit, so a cancel inside the 23%–30% window does not
		// leave it enabled.
		Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (false);
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// A non-zero DieState stops all trail, hit and cancel handling for this state.
		if (layerIndex != 0 || animator.GetInteger (HASH_DIESTATE) != 0)
		{
			return;
		}

		// The trail shows only from 20% to 30%. The hit object window sits inside it, from 23% to
		// 30%.
		if (stateInfo.normalizedTime >= 0.3f && closeSwitch == 1) {
			closeSwitch = 2;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.2f && closeSwitch == 0) {
			closeSwitch = 1;
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}
		if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.23f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (true);
		}
		else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.3f) {
			AttackSwitch = 2;
			Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (false);
		}
		// The cancel opens at 30%, the same point where the hit object turns off.
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& stateInfo.normalizedTime >= 0.3f
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{

			animator.SetInteger (HASH_PLAYERSTATE, 1);
			animator.SetTrigger (HASH_ABUTTON);
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
			Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (false);
		}
	}
}

/// <summary>
/// State after the combo. It sets PlayerState on entry and accepts one right-trigger press, which
/// fires AButton.
/// </summary>
public class DoubleHitStop : StateMachineBehaviour
{
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_ABUTTON = Animator.StringToHash ("AButton");

	/// <summary>
	/// Makes sure AButton fires at most once per entry.
	/// </summary>
	bool mHasEnd;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (layerIndex != 0)
		{
			return;
		}

		// Locked players get PlayerState 15. Unlocked players get MoveLeg 1 and PlayerState 1.
		if (Const.playerGlobalVariableAgent.LockState)
		{
			animator.SetInteger (HASH_PLAYERSTATE, 15);
		}
		else
		{
			animator.SetFloat (HASH_MOVELEG, 1);
			animator.SetInteger (HASH_PLAYERSTATE, 1);
		}

		Debug.Log ("攻击结束");
		mHasEnd = false;
	}

	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (layerIndex != 0 || mHasEnd)
		{
			return;
		}
		// No time limit here: any right-trigger press counts once layer 0 is not blending and
		// BeSpiderLock is off.
		if (Const.playerGlobalVariableAgent.InputRightTriggerDown
			&& !animator.IsInTransition (0)
			&& !Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			mHasEnd = true;
			animator.SetTrigger(HASH_ABUTTON);
			PlayerConst.rTargetDirection=Const.playerGlobalVariableAgent.GetInputDirection ();
		}
	}
}



/// <summary>
/// Air attack. Each frame it calls PlayerTransforming, removes upward velocity and drives the trail
/// and the thump hit object. After the clip ends, it leaves on landing or on a fall detection.
/// </summary>
public class JumpAttackControl : StateMachineBehaviour
{
	readonly int HASH_IDLELEG = Animator.StringToHash ("IdleLeg");
	readonly int HASH_MOVELEG = Animator.StringToHash ("MoveLeg");
	readonly int HASH_PLAYERSTATE = Animator.StringToHash ("PlayerState");

	bool mHasEnd;

	/// <summary>
	/// Multiplier that zeroes the y component of a vector and keeps x and z.
	/// </summary>
	Vector3 YZero = new Vector3 (1, 0, 1);

	/// <summary>
	/// Has only steps 0 and 1 here. The hit object is enabled once, and OnStateExit is the only
	/// place that disables it.
	/// </summary>
	int AttackSwitch;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PlayerConst.rSpeedClear=true;
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [0]);
		Const.playerGlobalVariableAgent.RYL_HandleEvent (Const.playerGlobalVariableAgent.AkEventGather [1]);

		if (!Const.playerGlobalVariableAgent.BeSpiderLock)
		{
			animator.SetFloat (HASH_IDLELEG, -3);
			animator.SetFloat (HASH_MOVELEG, 1);
		}

		mHasEnd = false;
		AttackSwitch = 0;
	}
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (false);
	}
	public override void OnStateMove (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Const.playerGlobalVariableAgent.PlayerTransforming ();

		// Only rising speed is removed, so falling speed stays. Example: velocity (2, 3, 1)
		// becomes (2, 0, 1), while (2, -3, 1) is left unchanged.
		if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0)
		{
			Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.Scale (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity, YZero);
		}
		// There is no latch here, so Emit is written on every frame. It is on from 25% to 50%, off
		// from 50% on, and left as it was before 25%.
		if (stateInfo.normalizedTime >= 0.5f) {
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
		}
		else if (stateInfo.normalizedTime >= 0.25f) {
			Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = true;
		}

		if (AttackSwitch == 0 && stateInfo.normalizedTime >= 0.3f) {
			AttackSwitch = 1;
			Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive (true);
		}
		// After an exit branch has run, only the trail, the hit object and the velocity handling
		// continue.
		if (mHasEnd)
		{
			return;
		}
		// Landing is checked first. When the clip has ended and ground is found within 0.05,
		// PlayerState becomes 15 when LockState is on and 1 otherwise.
		if (stateInfo.normalizedTime >= 1 && Const.playerGlobalVariableAgent.PlayerIsGroundDetect (0.05f))
		{
			mHasEnd = true;

			if (Const.playerGlobalVariableAgent.LockState)
			{
				animator.SetInteger (HASH_PLAYERSTATE, 15);
			}
			else
			{
				animator.SetInteger (HASH_PLAYERSTATE, 1);
			}
		}
		else if (stateInfo.normalizedTime >= 1 && Const.playerGlobalVariableAgent.PlayerFallDownDetect ())
		{
			mHasEnd = true;
			Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger (HASH_PLAYERSTATE,4);
		}
	}
}
