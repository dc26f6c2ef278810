/*
 * Base for strategies that set the dolphin's velocity each update; by default they give no
 * neck-look target.
 */
using UnityEngine;

public abstract class DolphinVelocityUpdater {
	
	public DolphinWaterState DolphinWaterAction {
		set;
		get;
	}
	
	public abstract void UpdateVelocity ();
	
	public virtual Vector3? GetPositionForNeckLooking()
	{
		return null;
	}
}
