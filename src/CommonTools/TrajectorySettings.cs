using UnityEngine;

namespace CommonTools
{
	/// <summary>
	/// Options of a Trajectory: zero gravity means Physics.gravity, zero startMagnitude means g * 5.
	/// </summary>
	public struct TrajectorySettings
	{
		public Vector3 gravity;
		public float startMagnitude;
		public bool gizmoHidden;
	}
}
