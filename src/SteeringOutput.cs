/*
 * Per-frame steering result: Linear is an acceleration added to velocity, Angular a turn rate, and
 * SetZero clears both.
 */
using UnityEngine;

public struct SteeringOutput {
	public Vector3 Linear{
		set;
		get;
	}

	public float Angular{
		set;
		get;
	}

	public void SetZero()
	{
		Linear = Vector3.zero;
		Angular = 0;
	}
}
