/*
 * Forwards each collision-enter message to FSM events named after this class, HookCollisionEnter.
 */
using UnityEngine;

public class HookCollisionEnter : HookSystemEvent
{
	
	void OnCollisionEnter(Collision collision)
	{
		sendEvent(collision);
	}
}
