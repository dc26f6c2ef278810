/*
 * Sends the anim-end event when a sub-state machine is entered or exited, as chosen by
 * selectedEndLayerTime.
 */
using UnityEngine;

public class NotifyPlayMakerAnimEndSMB : SendAnimEndStateBehaviour
{
	public enum SendEventTime
	{
		OnStateMachineExit,
		OnStateMachineEnter
	}

	public SendEventTime selectedEndLayerTime;

	/// <summary>
	/// Set by hand because the state-machine callbacks receive no layer index.
	/// </summary>
	public int layerIndex;

	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		if (selectedEndLayerTime == SendEventTime.OnStateMachineEnter)
		{
			actBehaviour.SendAnimEndEvent(layerIndex);
		}
	}

	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
		if (selectedEndLayerTime == SendEventTime.OnStateMachineExit)
		{
			actBehaviour.SendAnimEndEvent(layerIndex);
		}
	}

	protected override void Reset()
	{
		smbName = "EndPlayMaker";
	}
}
