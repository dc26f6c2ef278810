/*
 * Single-state jump that moves the animator object along a SpiderHalfTrajectory toward JumpTarget,
 * with root motion turned off while the state plays.
 */
using UnityEngine;

public class JumpInAir : JumpStateBehaviour
{
	[SerializeField]
	private float JUMPINAIR_FrameCount = 50f;

	[SerializeField]
	private float JUMPINAIR_FPS = 60f;

	private SpiderHalfTrajectory halfTrajectory = new SpiderHalfTrajectory();

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.applyRootMotion = false;
		halfTrajectory.Gravity = Vector3.down * 100f;
		halfTrajectory.SetTrace(animator.transform.position, actBehaviour.JumpTarget.transform.position, -animator.transform.forward, Vector3.up);
		// Ratio of the clip's authored length (frames over fps) to the flight time: 50/60 is about
		// 0.83 s, so a 1.25 s flight gives about 0.67.
		float @float = JUMPINAIR_FrameCount / JUMPINAIR_FPS / halfTrajectory.TotalTime;
		animator.SetFloat("jumpInAirMult", @float);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (halfTrajectory.MoveNext())
		{
			animator.transform.position = halfTrajectory.Current;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.applyRootMotion = true;
		// Root motion is restored, and the object is placed at the trajectory's end even if the
		// state is left before MoveNext runs out.
		animator.transform.position = halfTrajectory.EndPosition;
	}
}
