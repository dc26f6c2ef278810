/*
 * First half of the jump: on entry it builds a Trajectory from the current position to JumpTarget,
 * and each update steps it by the frame time and places the object on it. On exit the trajectory
 * is stored on the shared JumpActBehaviour for JumpInAirDown to continue.
 */
using CommonTools;
using UnityEngine;

public class JumpInAirUp : JumpStateBehaviour
{
	private Trajectory trajectory;

	private bool isIgnoreRotation;

	private Quaternion targetQuaternion;

	[SerializeField]
	private float JUMPINAIR_FrameCount = 10f;

	[SerializeField]
	private float JUMPINAIR_FPS = 30f;

	[SerializeField]
	private string multJumpSpeedName = "jumpInAirMult";

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		trajectory = new Trajectory(animator.transform.position, actBehaviour.JumpTarget.transform.position, default(TrajectorySettings));
		if (actBehaviour.isMultJumpAnimSpeed)
		{
			// The rise covers half the flight, so the clip length of 10/30 s is set against
			// totalTime / 2: a 1 s flight gives 0.333 / 0.5, about 0.67.
			float value = JUMPINAIR_FrameCount / JUMPINAIR_FPS / (trajectory.totalTime / 2f);
			animator.SetFloat(multJumpSpeedName, value);
		}
		isIgnoreRotation = actBehaviour.IsIgnoreRotation;
		if (!isIgnoreRotation)
		{
			// Turns the object's up onto the target's up on top of its current rotation; it is
			// stored so the falling state aims at the same end rotation.
			targetQuaternion = Quaternion.FromToRotation(animator.transform.up, actBehaviour.JumpTarget.transform.up) * animator.transform.rotation;
			actBehaviour.TargetRotation = targetQuaternion;
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		trajectory.step(Time.deltaTime);
		TrajectoryStatus statusAtTime = trajectory.getStatusAtTime(trajectory.currentTime);
		animator.transform.position = statusAtTime.position;
		if (!isIgnoreRotation)
		{
			// The blend factor is the trajectory's percentage, and each frame starts from the
			// current rotation.
			animator.transform.rotation = Quaternion.Slerp(animator.transform.rotation, targetQuaternion, trajectory.percentage);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		actBehaviour.Trajectory = trajectory;
	}
}
