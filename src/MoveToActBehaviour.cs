/*
 * Supplies the Target to MoveToAct states: Awake gives this component to every MoveToAct found on
 * the animator under each name in actBehaviourNames.
 */
using AnimatorUtils;
using UnityEngine;

public class MoveToActBehaviour : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private string[] actBehaviourNames;

	public GameObject Target { get; set; }

	private void Awake()
	{
		for (int i = 0; i < actBehaviourNames.Length; i++)
		{
			NamedAnimatorSMBFinder.ForEach(animator, actBehaviourNames[i], delegate(MoveToAct state)
			{
				state.InitWithActBehaviour(this);
			});
		}
	}
}
