/*
 * On state exit, moves the root bone's local rotation onto the animated object: the bone's local
 * Euler angles are read, the bone is zeroed, and the same angles are added to the animator's local
 * rotation, so InitWithActBehaviour must have run first.
 */
using AnimatorUtils;
using UnityEngine;

public class ApplyRootBoneRotation : NamedAnimatorSMB
{
	protected ApplyRootBoneRotationActBehaviour actBehaviour;

	public void InitWithActBehaviour(ApplyRootBoneRotationActBehaviour actBehaviour)
	{
		this.actBehaviour = actBehaviour;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Transform transform = actBehaviour.RootBoneGo.transform;
		Vector3 localEulerAngles = transform.localEulerAngles;
		transform.localEulerAngles = Vector3.zero;
		animator.transform.localEulerAngles += localEulerAngles;
	}

	protected override void Reset()
	{
		smbName = "ApplyRootBoneRotation";
	}
}
