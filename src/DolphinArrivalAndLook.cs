/*
 * Pairs the shared arrival and align behaviors like the align variant. Here align always follows
 * the current linear velocity, so the dolphin faces where it moves and never adopts the target's
 * own heading.
 */
using UnityEngine;

public class DolphinArrivalAndLook : DolphinTargetedBehavior {
	
	public DolphinArrivalAndLook (DolphinAutomaticVelocityUpdater automaticVelUpdater) : base (automaticVelUpdater) {

	}
	
	
	public DolphinArrival arrivalBehavior {
		set;
		get;
	}
	
	public DolphinAlign alignBehavior {
		set;
		get;
	}
	
	public override Transform TargetPoint {
		set {
			arrivalBehavior.TargetPoint = value;
		}
		get {
			return arrivalBehavior.TargetPoint;
		}
	}
	
	
	public override void CalculateSteering (ref SteeringOutput steering)
	{
		alignBehavior.targetDirection = Owner.LinearVelocity;
		
		arrivalBehavior.CalculateSteering (ref steering);
		alignBehavior.CalculateSteering (ref steering);
		
		steering.Linear *= weight;
		steering.Angular *= weight;
	}
	
	public override Vector3? GetPositionForNeckLooking ()
	{//看向要大致到达位置
		// The neck always looks at the flattened target position, even once the dolphin has
		// arrived.
		return arrivalBehavior.TargetPosition;
	}
}
