/*
 * Sends the anim-end event for its layer through the injected behaviour at state entry, at state
 * exit, or when playback first reaches the clip's end, as chosen by selectedEndLayerTime.
 */
using UnityEngine;

public class NotifyPlayMakerAnimEnd : SendAnimEndStateBehaviour
{
	public enum SendEventTime
	{
		OnStateExit,
		OnStateEnter,
		OnAnimationEnd
	}

	public SendEventTime selectedEndLayerTime;

	private float preNormalizedTime;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEndLayerTime == SendEventTime.OnStateEnter)
		{
			actBehaviour.SendAnimEndEvent(layerIndex);
		}
		else
		{
			// Reset so a re-entered state can report its end again.
			preNormalizedTime = 0f;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEndLayerTime != SendEventTime.OnAnimationEnd)
		{
			return;
		}
		float normalizedTime = stateInfo.normalizedTime;
		// Fires only on the crossing: a previous 0.98 and a current 1.02 sends; the next frame at
		// 1.05 with a previous 1.02 does not, so later loops stay silent.
		if (preNormalizedTime < 1f && normalizedTime >= 1f)
		{
			actBehaviour.SendAnimEndEvent(layerIndex);
		}
		preNormalizedTime = normalizedTime;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEndLayerTime == SendEventTime.OnStateExit)
		{
			actBehaviour.SendAnimEndEvent(layerIndex);
		}
	}

	protected override void Reset()
	{
		smbName = "EndPlayMaker";
	}
}
