/*
 * Steers toward a point offsetToTarget ahead of the target along its forward axis, facing the
 * current velocity. The dolphin halts outright once it is within offsetToTarget of the target
 * itself.
 */
using UnityEngine;

public class DolphinArrivalOffsetAndLook : DolphinTargetedBehavior {
	
	public DolphinArrivalOffsetAndLook (DolphinAutomaticVelocityUpdater automaticVelUpdater) : base (automaticVelUpdater) {

	}
	
	public float offsetToTarget {
		set;
		get;
	}
	
	public DolphinArrival arrivalBehavior {
		set;
		get;
	}
	
	public DolphinAlign alignBehavior {
		set;
		get;
	}
	
	public override void CalculateSteering (ref SteeringOutput steering)
	{
		Vector3 delta = Owner.Transform.position - TargetPosition;
		float distance = delta.magnitude;
		// The stop test measures distance to the flattened target, not to the offset goal. For
		// example, an offset of 2 stops the dolphin anywhere within 2 units of the target.
		if(distance<offsetToTarget)
		{//到达目标点
			Owner.LinearVelocity = Vector3.zero;
			steering.Linear = Vector3.zero;
			return;//主行为到达时，bossAI里才需要状态切换，用停止速度比较好判断
		}
		
		Vector3 tmpTargetPosition = TargetPosition+TargetPoint.forward*offsetToTarget;
		arrivalBehavior.TargetPosition = tmpTargetPosition;
		
		arrivalBehavior.CalculateSteering (ref steering);
		
		alignBehavior.targetDirection = Owner.LinearVelocity;
		alignBehavior.CalculateSteering (ref steering);
		
		steering.Linear *= weight;
		steering.Angular *= weight;
	}
	
	public override Vector3? GetPositionForNeckLooking ()
	{
		Vector3 delta = Owner.Transform.position - TargetPosition;
		float distance = delta.magnitude;
		// Uses the same test as the stop check, so the neck freezes at the moment movement stops.
		if(distance<offsetToTarget)
		{//到达目标点
			return null;
		}
		else
		{//看向要大致到达位置
			return arrivalBehavior.TargetPosition;
		}
	}
}
