/*
 * Drives the dolphin on its own toward a target Transform. One arrival and one align behavior are
 * built once and shared by three composite behaviors. ArrivalAndLook, ArrivalAndAlign or
 * ArrivalOffsetAndLook chooses the active composite and its target. Each UpdateVelocity then
 * collects steering from that composite, clamps it, and writes linear and angular velocity onto
 * the role.
 */
using UnityEngine;

public class DolphinAutomaticVelocityUpdater : DolphinVelocityUpdater {

	/// <summary>
	/// All three composites hold the same arrivalBehavior and alignBehavior instances, so any state
	/// those two carry survives a switch between composites.
	/// </summary>
	public DolphinAutomaticVelocityUpdater (DolphinWaterState dolphin)
	{
		DolphinWaterAction = dolphin;
		
		arrivalBehavior = new DolphinArrival (this);
		alignBehavior = new DolphinAlign (this); 
		
		arrivalAndAlignBehavior = new DolphinArrivalAndAlign (this);
		arrivalAndLookBehavior = new DolphinArrivalAndLook (this);
		arrivalOffsetAndLookBehavior = new DolphinArrivalOffsetAndLook (this);
		
		arrivalAndAlignBehavior.arrivalBehavior = arrivalBehavior;
		arrivalAndAlignBehavior.alignBehavior = alignBehavior;
		
		arrivalAndLookBehavior.arrivalBehavior = arrivalBehavior;
		arrivalAndLookBehavior.alignBehavior = alignBehavior;
		
		arrivalOffsetAndLookBehavior.arrivalBehavior = arrivalBehavior;
		arrivalOffsetAndLookBehavior.alignBehavior = alignBehavior;
	}
	
	private DolphinArrival arrivalBehavior;
	private DolphinAlign alignBehavior;
	
	private DolphinArrivalAndAlign arrivalAndAlignBehavior;
	private DolphinArrivalAndLook arrivalAndLookBehavior;
	private DolphinArrivalOffsetAndLook arrivalOffsetAndLookBehavior;
	
	/// <summary>
	/// Null until one of the Arrival methods runs. UpdateVelocity dereferences it whenever
	/// mTargetPoint is set, and both fields are always assigned together.
	/// </summary>
	private DolphinTargetedBehavior dolphinBehavior;
	
	/// <summary>
	/// SteeringOutput is a struct. This field is passed by ref so behaviors write straight into it,
	/// while the Steering getter hands out a copy.
	/// </summary>
	private SteeringOutput steering = new SteeringOutput ();
	
	public SteeringOutput Steering {
		get {
			return steering;
		}
		
		private set {
			steering = value;
		}
	}
	
	public Vector3 LinearVelocity {
		get {
			return DolphinWaterAction.FSM.Role.LinearVelocity;
		}
		
		set {
			DolphinWaterAction.FSM.Role.LinearVelocity = value;
		}
	}

	public float AngularVelocity {
		get {
			return DolphinWaterAction.FSM.Role.AngularVeclocity;
		}
		
		set {
			DolphinWaterAction.FSM.Role.AngularVeclocity = value;
		}
	}
	
	private Transform mTargetPoint;
	
	//到达状态
	private bool isArrived;
	
	public float MaxLinearSpeed {
		get {
			return DolphinWaterAction.maxLinearSpeed;
		}
	}
	
	public float MaxAngluarSpeed {
		get {
			return DolphinWaterAction.maxAngularSpeed;
		}
	}
	
	public float MaxLinearAcceleration {
		get {
			return DolphinWaterAction.maxLinearAcceleration;
		}
	}
	
	public float ZeroLinearSpeedThreshold {
		get {
			return DolphinWaterAction.FSM.Role.zeroLinearSpeedThreshold;
		}
	}
	
	public float SlowRadius {
		get {
			return DolphinWaterAction.FSM.Role.slowRadius;
		}
	}
	
	public float StopRadius {
		get {
			return DolphinWaterAction.FSM.Role.stopRadius;
		}
	}
	
	public float TimeToTarget {
		get {
			return DolphinWaterAction.FSM.Role.timeToTarget;
		}
	}
	
	public Transform Transform {
		get {
			return DolphinWaterAction.FSM.Role.transform;
		}
	}
	
	/// <summary>
	/// Each entry point sets the target and the composite together and resets isArrived, so a new
	/// order replaces the old one at once.
	/// </summary>
	public void ArrivalAndLook(Transform target)
	{
		mTargetPoint = target;
		dolphinBehavior = arrivalAndLookBehavior;
		isArrived = false;
	}
	
	public void ArrivalAndAlign(Transform target)
	{
		mTargetPoint = target;
		dolphinBehavior = arrivalAndAlignBehavior;
		isArrived = false;
	}
	
	public void ArrivalOffsetAndLook(Transform target,float offsetToTarget)
	{
		mTargetPoint = target;
		arrivalOffsetAndLookBehavior.offsetToTarget = offsetToTarget;
		dolphinBehavior = arrivalOffsetAndLookBehavior;
		isArrived = false;
	}
	
	
	public override void UpdateVelocity ()
	{
		// With no target, both velocities are zeroed so the dolphin stops instead of coasting.
		if(mTargetPoint == null)
		{
			DolphinWaterAction.FSM.Role.LinearVelocity = Vector3.zero;
			DolphinWaterAction.FSM.Role.AngularVeclocity = 0;
			return;
		}

		// The target is reassigned every frame, so the composite reads the Transform's current
		// position before steering is computed.
		dolphinBehavior.TargetPoint = mTargetPoint;
		// Cleared first so that steering from the previous frame never carries over.
		steering.SetZero ();
		dolphinBehavior.CalculateSteering (ref steering);
	
		//限制加速度
		steering.Linear = Vector3.ClampMagnitude (steering.Linear, DolphinWaterAction.maxLinearAcceleration);
		//添加到速度上
		DolphinWaterAction.FSM.Role.LinearVelocity += steering.Linear * Time.deltaTime;
		//限制速度
		DolphinWaterAction.FSM.Role.LinearVelocity = Vector3.ClampMagnitude (DolphinWaterAction.FSM.Role.LinearVelocity, DolphinWaterAction.maxLinearSpeed);
		// Clamps angular magnitude while keeping its direction; for example, -250 with a max of
		// 180 gives -180. Mathf.Sign returns 1 for zero, so an input of zero still gives zero.
		float sign = Mathf.Sign (steering.Angular);
		DolphinWaterAction.FSM.Role.AngularVeclocity = sign * Mathf.Min (Mathf.Abs (steering.Angular), DolphinWaterAction.maxAngularSpeed);
	}
	
	public override Vector3? GetPositionForNeckLooking ()
	{
		if(mTargetPoint==null)
		{//无目标点时候不让头转动
			return null;
		}
		// The neck target comes from the active composite, so it follows the arrival mode chosen
		// last.
		return dolphinBehavior.GetPositionForNeckLooking ();
	}
}
