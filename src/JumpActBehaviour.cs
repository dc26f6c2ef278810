/*
 * Shared jump context for the JumpStateBehaviour states on one animator: Awake hands this
 * component to every behaviour found under each name in actBehaviourNames, and those states read
 * the jump target and write back the trajectory and target rotation through its properties.
 */
using AnimatorUtils;
using CommonTools;
using UnityEngine;

public class JumpActBehaviour : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	public bool isMultJumpAnimSpeed = false;

	[SerializeField]
	private string[] actBehaviourNames = new string[1] { "CommonJump" };

	public GameObject JumpTarget { get; set; }

	public Trajectory Trajectory { get; set; }

	public bool IsIgnoreRotation { get; set; }

	public Quaternion TargetRotation { get; set; }

	private void Awake()
	{
		for (int i = 0; i < actBehaviourNames.Length; i++)
		{
			NamedAnimatorSMBFinder.ForEach(animator, actBehaviourNames[i], delegate(JumpStateBehaviour state)
			{
				state.InitWithActBehaviour(this);
			});
		}
	}
}
