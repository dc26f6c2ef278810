/*
 * Arrival variant whose goal sits offsetToTarget units along the target's forward axis; a negative
 * offset puts the goal behind the target.
 */
using UnityEngine;

public class DolphinArrivalOffset : DolphinArrival {
	public DolphinArrivalOffset (DolphinAutomaticVelocityUpdater automaticVelUpdater)
		: base (automaticVelUpdater)
	{
	}
	
	public float offsetToTarget {
		set;
		get;
	}
	
	public override Vector3 CalculateToTarget ()
	{
		Vector3 tmpTargetPosition = TargetPosition+TargetPoint.forward*offsetToTarget;
		return tmpTargetPosition - Owner.Transform.position;
	}
}
