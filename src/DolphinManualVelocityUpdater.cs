/*
 * Turns left-stick input into dolphin velocity each frame. The stick vector is rotated by the
 * camera's yaw, blended with the current forward and scaled by input strength. Turn speed is then
 * derived to close the heading gap.
 */
using UnityEngine;

public class DolphinManualVelocityUpdater : DolphinVelocityUpdater {
	
	public DolphinManualVelocityUpdater (DolphinWaterState dolphin)
	{
		DolphinWaterAction = dolphin;
	}
	
	public override void UpdateVelocity ()
	{
		doStatus ();
	}
	
	public override Vector3? GetPositionForNeckLooking ()
	{
		float x = HardInputManager.instance.getAxis ("LeftStickXAxis", false);
		float z = HardInputManager.instance.getAxis ("LeftStickYAxis", false);
		Vector3 direction = new Vector3 (x, 0, z);
		
		float cameraAngle = DolphinWaterAction.FSM.Role.cameraTransfrom.rotation.eulerAngles.y;
		direction = Quaternion.AngleAxis (cameraAngle, DolphinWaterAction.transform.up) * direction;
		
		// Looks 10 units ahead along the camera-relative stick direction. With the stick centred,
		// the normalized vector is zero, so the point sits on the dolphin itself.
		return DolphinWaterAction.FSM.transform.position + direction.normalized * 10;
	}
	
	private void doStatus ()
	{
		float x = HardInputManager.instance.getAxis ("LeftStickXAxis", false);
		float z = HardInputManager.instance.getAxis ("LeftStickYAxis", false);
		Vector3 direction = new Vector3 (x, 0, z);
		
		float cameraAngle = DolphinWaterAction.FSM.Role.cameraTransfrom.rotation.eulerAngles.y;
		direction = Quaternion.AngleAxis (cameraAngle, DolphinWaterAction.transform.up) * direction;
		
		direction = new Vector3 (direction.x, 0, direction.z);
		
		//x,z的长度都为1的时候direction的长度不为1，比如stick输入两个轴的时候
		float sqrMagnitude = direction.sqrMagnitude;
		{
			// Adding forward keeps heading changes gradual. A stick pointing straight behind
			// cancels forward, and the zero sum gives zero velocity.
			Vector3 normalizeDirction = (DolphinWaterAction.FSM.transform.forward+direction).normalized;
			// Speed scales with squared input length: half-stick on one axis gives 0.25 of max;
			// it is capped at max when both axes are pushed.
			DolphinWaterAction.FSM.Role.LinearVelocity = normalizeDirction * DolphinWaterAction.maxLinearSpeed * Mathf.Min (sqrMagnitude, 1f);
		}
		
	
		if (DolphinWaterAction.FSM.Role.LinearVelocity.magnitude > 0.01f) {
			float angle = Vector3.Angle (DolphinWaterAction.transform.forward, DolphinWaterAction.FSM.Role.LinearVelocity);
			// Angle over deltaTime is the speed that closes the gap in one frame, then capped; for
			// example, 30 degrees at 0.02 s gives 1500.
			float neededAngularSpeed = angle / Time.deltaTime;
			neededAngularSpeed = Mathf.Min (neededAngularSpeed, DolphinWaterAction.maxAngularSpeed);
			
			// Turn direction follows the raw sign of the stick's x axis, not the camera-relative
			// angle; an x of zero counts as positive.
			float sign = Mathf.Sign (x);
			DolphinWaterAction.FSM.Role.AngularVeclocity = sign * neededAngularSpeed;
		} else {
			DolphinWaterAction.FSM.Role.AngularVeclocity = 0;
		}
	}
}
