/*
 * Supplies the root bone to ApplyRootBoneRotation behaviours: Awake finds them on the animator by
 * the first entry of actBehaviourNames only and hands each one this component.
 */
using AnimatorUtils;
using UnityEngine;

public class ApplyRootBoneRotationActBehaviour : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameObject rootBoneGo;

	public GameObject RootBoneGo
	{
		get
		{
			return rootBoneGo;
		}
	}

	[SerializeField]
	private string[] actBehaviourNames = new string[1] { "ApplyRootBoneRotation" };

	private void Awake()
	{
		NamedAnimatorSMBFinder.ForEach(animator, actBehaviourNames[0], delegate(ApplyRootBoneRotation state)
		{
			state.InitWithActBehaviour(this);
		});
	}
}
