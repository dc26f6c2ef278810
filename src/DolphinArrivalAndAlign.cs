/*
 * Combines the shared arrival and align behaviors into one steering step. Arrival moves the
 * dolphin toward the target. Align turns it along its current velocity, or along the target's own
 * forward once it is within 0.5 units.
 */
using UnityEngine;

public class DolphinArrivalAndAlign : DolphinTargetedBehavior {
	
	public DolphinArrivalAndAlign(DolphinAutomaticVelocityUpdater automaticVelUpdater):base(automaticVelUpdater) {
		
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
		float distance = Vector3.Distance (Owner.Transform.position, arrivalBehavior.TargetPosition);
		
		if(distance<0.5f)
		{//如果离目标足够近无需到达减速区就开始对齐目标点朝向
			alignBehavior.targetDirection = TargetPoint.forward;
		}
		else
		{//否则对其朝向
			alignBehavior.targetDirection = Owner.LinearVelocity;
		}
		
		// Both sub-behaviors write into this one steering value, and the weight then scales its
		// linear and angular parts together.
		arrivalBehavior.CalculateSteering (ref steering);
		alignBehavior.CalculateSteering (ref steering);
		
		steering.Linear *= weight;
		steering.Angular *= weight;
	}
	
	public override Vector3? GetPositionForNeckLooking ()
	{
		// Returns null inside 0.5 units, so the neck stops turning while the body aligns with the
		// target's heading.
		float distance = Vector3.Distance (Owner.Transform.position, arrivalBehavior.TargetPosition);
		if(distance<0.5f)
		{//如果离目标足够近,就不让鲸鱼转头
			return null;
		}
		else
		{//看向要大致到达位置
			return arrivalBehavior.TargetPosition;
		}
	}
}
