/*
 * Forwards each trigger-enter message to FSM events named after this class, HookTriggerEnter.
 */
using UnityEngine;

public class HookTriggerEnter : HookSystemEvent
{
	
	void OnTriggerEnter(Collider collider)
	{
		sendEvent(collider);
	}
}
