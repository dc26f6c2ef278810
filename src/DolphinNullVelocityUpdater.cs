/*
 * Holds the dolphin still by zeroing its linear velocity each update, leaving angular velocity
 * untouched.
 */
using UnityEngine;

public class DolphinNullVelocityUpdater : DolphinVelocityUpdater {
	
	public DolphinNullVelocityUpdater (DolphinWaterState dolphin)
	{
		DolphinWaterAction = dolphin;
	}
	
	public override void UpdateVelocity ()
	{
		DolphinWaterAction.FSM.Role.LinearVelocity = Vector3.zero;
	}
}
