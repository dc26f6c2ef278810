/*
 * Routes anim-end notifications from the animator's behaviours to PlayMaker FSMs. Awake injects
 * this component into every SendAnimEndStateBehaviour under each configured name, Start looks up
 * one FSM per entry of fsmNames on fsmGameObject, and SendAnimEndEvent broadcasts to all of them.
 */
using System;
using AnimatorUtils;
using UnityEngine;

public class SendAnimEndActBehaviour : MonoBehaviour, ISendAnimEndActBehaviour
{
	[SerializeField]
	private GameObject fsmGameObject;

	[SerializeField]
	private string[] fsmNames;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private string animEndLayerEventNamePrefix = "EndedByAnimLayer";

	/// <summary>
	/// Empty until Start runs, so events sent earlier reach no FSM.
	/// </summary>
	private PlayMakerFSM[] actionsPlayMakerFSMs = new PlayMakerFSM[0];

	public string[] sendAnimEndActBehaviourNames = new string[1] { "EndPlayMaker" };

	public PlayMakerFSM[] ActionsPlayMakerFSMs
	{
		get
		{
			return actionsPlayMakerFSMs;
		}
	}

	private void Awake()
	{
		for (int i = 0; i < sendAnimEndActBehaviourNames.Length; i++)
		{
			NamedAnimatorSMBFinder.ForEach(animator, sendAnimEndActBehaviourNames[i], delegate(SendAnimEndStateBehaviour state)
			{
				state.InitWithActBehaviour(this);
			});
		}
	}

	private void Start()
	{
		Array.Resize(ref actionsPlayMakerFSMs, fsmNames.Length);
		for (int i = 0; i < actionsPlayMakerFSMs.Length; i++)
		{
			actionsPlayMakerFSMs[i] = PlayMakerFSM.FindFsmOnGameObject(fsmGameObject, fsmNames[i]);
		}
	}

	public void SendAnimEndEvent(int layer)
	{
		for (int i = 0; i < actionsPlayMakerFSMs.Length; i++)
		{
			// The event name is the prefix plus the layer number, so layer 0 gives
			// EndedByAnimLayer0.
			actionsPlayMakerFSMs[i].SendEvent(animEndLayerEventNamePrefix + layer);
		}
	}
}
