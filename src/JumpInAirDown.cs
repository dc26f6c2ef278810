/*
 * Second half of the jump: on entry it takes the trajectory and target rotation that JumpInAirUp
 * left on the shared JumpActBehaviour, so that state must run first. Each update steps the
 * trajectory by the frame time, places the object on it and slerps toward the target rotation
 * unless rotation is ignored.
 */
using CommonTools;
using UnityEngine;

public class JumpInAirDown : JumpStateBehaviour
{
	private Trajectory trajectory;

	private bool isIgnoreRotation;

	private Quaternion targetQuaternion;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		trajectory = actBehaviour.Trajectory;
		isIgnoreRotation = actBehaviour.IsIgnoreRotation;
		targetQuaternion = actBehaviour.TargetRotation;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		trajectory.step(Time.deltaTime);
		TrajectoryStatus statusAtTime = trajectory.getStatusAtTime(trajectory.currentTime);
		animator.transform.position = statusAtTime.position;
		if (!isIgnoreRotation)
		{
			animator.transform.rotation = Quaternion.Slerp(animator.transform.rotation, targetQuaternion, trajectory.percentage);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		trajectory.Destroy();
		// Resets the ignore flag so the next jump rotates unless it is told otherwise.
		actBehaviour.IsIgnoreRotation = false;
	}
}
