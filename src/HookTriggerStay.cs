/*
 * Forwards trigger-stay messages, which arrive every physics step during overlap, to FSM events
 * named HookTriggerStay.
 */
using UnityEngine;

public class HookTriggerStay : HookSystemEvent
{
	
	void OnTriggerStay(Collider collider)
	{
		sendEvent(collider);
	}
}
