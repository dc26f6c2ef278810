/*
 * Forwards each trigger-exit message to FSM events named after this class, HookTriggerExit.
 */
using UnityEngine;

public class HookTriggerExit : HookSystemEvent
{
	
	void OnTriggerExit(Collider collider)
	{
		sendEvent(collider);
	}
}
