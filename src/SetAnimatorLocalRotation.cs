/*
 * Changes the animated object's local rotation by fixed Euler angles at state entry or at state
 * exit, as chosen by selectedEventTime.
 */
using UnityEngine;

public class SetAnimatorLocalRotation : StateMachineBehaviour
{
	public enum EventTime
	{
		OnStateExit,
		OnStateEnter
	}

	public enum Operation
	{
		Add,
		Sub,
		Set
	}

	[SerializeField]
	public EventTime selectedEventTime;

	[SerializeField]
	private Vector3 localEulerAngles;

	[SerializeField]
	private Operation operation;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEventTime != EventTime.OnStateEnter)
		{
			return;
		}
		switch (operation)
		{
		case Operation.Add:
			animator.transform.localEulerAngles += localEulerAngles;
			break;
		case Operation.Sub:
			// Sub subtracts per axis: (0,90,0) minus (0,45,0) leaves (0,45,0).
			animator.transform.localEulerAngles -= localEulerAngles;
			break;
		case Operation.Set:
			animator.transform.localEulerAngles = localEulerAngles;
			break;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEventTime == EventTime.OnStateExit)
		{
			// The exit path assigns the angles directly, whatever operation is selected.
			animator.transform.localEulerAngles = localEulerAngles;
		}
	}
}
