/*
 * Forwards collision-stay messages, which arrive every physics step during contact, to FSM events
 * named HookCollisionStay.
 */
using UnityEngine;

public class HookCollisionStay : HookSystemEvent
{	
	void OnCollisionStay(Collision collision)
	{
		sendEvent(collision);
	}

}
