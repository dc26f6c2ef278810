/*
 * Base for steering behaviors that chase a Transform. Setting TargetPoint stores its position
 * flattened onto the plane through the owner perpendicular to the owner's up. Targets above or
 * below are therefore pursued at the owner's level, and the flattened value is refreshed only on
 * reassignment.
 */
using UnityEngine;

public abstract class DolphinTargetedBehavior : DolphinBehavior {
	
	protected Vector3 mTrueTargetPosition;
	private Transform targetPoint;
	
	public DolphinTargetedBehavior (DolphinAutomaticVelocityUpdater automaticVelUpdater) : base (automaticVelUpdater)
	{
		
	}
	
	public Vector3 TargetPosition {
		set {
			Vector3 delta = value - Owner.Transform.position;
			Vector3 projection = Vector3.ProjectOnPlane (delta, Owner.Transform.up);
			mTrueTargetPosition = Owner.Transform.position + projection;
		}
		get {
			return mTrueTargetPosition;
		}
	}
	
	public virtual Transform TargetPoint {
		set {
			targetPoint = value;
			TargetPosition = targetPoint.position;
		}
		get {
			return targetPoint;
		}
	}
	
	public virtual Vector3? GetPositionForNeckLooking ()
	{
		return null;//子类实现
	}
}
