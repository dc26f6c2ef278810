/*
 * Moves the object from where it stood on state entry to where Target stood at entry, shaped by an
 * AnimationCurve over the state's normalized time.
 */
using AnimatorUtils;
using UnityEngine;

public class MoveToAct : NamedAnimatorSMB
{
	public AnimationCurve curve;

	private Vector3 startValue;

	private Vector3 endValue;

	private MoveToActBehaviour actBehaviour;

	public void InitWithActBehaviour(MoveToActBehaviour actBehaviour)
	{
		this.actBehaviour = actBehaviour;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		startValue = animator.transform.position;
		endValue = actBehaviour.Target.transform.position;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float normalizedTime = stateInfo.normalizedTime;
		// The curve maps normalized time to a blend factor: a value of 0.5 at time 0.5 puts the
		// object halfway.
		Vector3 position = Vector3.Lerp(startValue, endValue, curve.Evaluate(normalizedTime));
		animator.transform.position = position;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Snaps to the end point so the move completes even if the state is left early.
		animator.transform.position = endValue;
	}
}
