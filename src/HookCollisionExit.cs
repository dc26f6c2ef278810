/*
 * Forwards each collision-exit message to FSM events named after this class, HookCollisionExit.
 */
using UnityEngine;

public class HookCollisionExit : HookSystemEvent
{	
	void OnCollisionExit(Collision collision)
	{
		sendEvent(collision);
	}

}
