/*
 * State-machine behaviour that rotates the animated object once per state visit, either on
 * entering or on leaving the state, as chosen by selectedEventTime. Both callbacks route to
 * ApplyOperation, which either adds the configured Euler angles to the object's world rotation or
 * replaces that rotation with them.
 */
using AnimatorUtils;
using UnityEngine;

public class ApplyAnimatorRotation : NamedAnimatorSMB
{
	public enum EventTime
	{
		OnStateExit,
		OnStateEnter
	}

	public enum Operation
	{
		Add,
		Set
	}

	[SerializeField]
	private Operation animatorOperation;

	[SerializeField]
	private Vector3 animatorDeltaEulerAngles;

	protected ApplyRootBoneRotationActBehaviour actBehaviour;

	[SerializeField]
	public EventTime selectedEventTime = EventTime.OnStateEnter;

	public void InitWithActBehaviour(ApplyRootBoneRotationActBehaviour actBehaviour)
	{
		this.actBehaviour = actBehaviour;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEventTime == EventTime.OnStateEnter)
		{
			ApplyOperation(animator.transform, animatorDeltaEulerAngles, animatorOperation);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (selectedEventTime == EventTime.OnStateExit)
		{
			ApplyOperation(animator.transform, animatorDeltaEulerAngles, animatorOperation);
		}
	}

	private void ApplyOperation(Transform trans, Vector3 deltaEulerAngles, Operation oper)
	{
		switch (oper)
		{
		case Operation.Add:
			// Add works on world Euler angles: a current (0,30,0) plus a delta of (0,90,0) gives
			// (0,120,0).
			trans.eulerAngles += deltaEulerAngles;
			break;
		case Operation.Set:
			trans.eulerAngles = deltaEulerAngles;
			break;
		}
	}

	protected override void Reset()
	{
		// Matches the default name that ApplyRootBoneRotationActBehaviour looks up.
		smbName = "ApplyAnimatorRotation";
	}
}
