/*
 * Base component that relays physics messages to PlayMaker FSMs on the same GameObject. It caches,
 * for each FSM, the event whose name equals the concrete class name; sendEvent then stores the
 * collision or collider on that FSM and fires the event.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class HookSystemEvent : MonoBehaviour {
	protected string strEvent;//Event名字不能有重复，或者加上区分
	private PlayMakerFSM[] fsmComponents;
	private int i;
	private FsmEvent fsmEvent;
	
	/// <summary>
	/// These are parallel lists: index k pairs an event with the FSM that owns it, and both lists
	/// are rebuilt together.
	/// </summary>
	List<FsmEvent> listFsmEvents = new List<FsmEvent>();
	List<PlayMakerFSM> listFsmComponents = new List<PlayMakerFSM>();
	
	protected void init()
	{
		strEvent = GetType().Name;
		
		fsmComponents = GetComponents<PlayMakerFSM>();

		// Clearing first keeps init from adding duplicates, since it runs from both OnEnable and
		// Start on the first activation.
		listFsmEvents.Clear();
		listFsmComponents.Clear();

		for (i = 0; i < fsmComponents.Length; i++)
		{
			fsmEvent = fsmComponents[i].Fsm.GetEvent(strEvent);
			if (fsmEvent != null)
			{
				listFsmEvents.Add(fsmEvent);
				listFsmComponents.Add(fsmComponents[i]);
			}
		}
	}
	
	protected void sendEvent(Collision collision)
	{
		if(listFsmEvents.Count > 0)
		{
			for(i = 0; i < listFsmEvents.Count; i++)
			{
				// The hit data is stored before firing so that actions reacting to the event can
				// read it.
				listFsmComponents[i].Fsm.CollisionInfo = collision;
				listFsmComponents[i].Fsm.EventDYVersion(listFsmEvents[i]);
			}
		}
	}
	
	protected void sendEvent(Collider collider)
	{
		if(listFsmEvents.Count > 0)
		{
			for(i = 0; i < listFsmEvents.Count; i++)
			{
				listFsmComponents[i].Fsm.TriggerCollider = collider;
				listFsmComponents[i].Fsm.EventDYVersion(listFsmEvents[i]);
			}
		}
	}
	
	void OnEnable()
	{
		init();
	}
	
	void Start()
	{
		init();
	}
}
