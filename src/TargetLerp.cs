/*
 * Tweens Target's position and rotation, in world or local space, from their values at Play to the
 * end set by SetValue over During seconds. Update applies the blend before advancing time, so the
 * first frame shows the start; once time passes During, Stop(true) snaps to the exact end.
 */
using UnityEngine;

public class TargetLerp : MonoBehaviour
{
	public GameObject Target { get; set; }

	public Vector3 EndPosition { get; set; }

	public Vector3 EndEulerAngles { get; set; }

	public float During { get; set; }

	public bool IsWorld { get; set; }

	public bool AutoStop { get; set; }

	private Quaternion endRotation;

	private float time;

	private bool isPlaying;

	private Vector3 startPosition;

	private Quaternion startRotation;

	public void SetValue(Vector3 endPosition, Vector3 endEulerAngles, float during, bool isWorld)
	{
		EndPosition = endPosition;
		EndEulerAngles = endEulerAngles;
		// The end rotation used while playing comes only from here, so assigning EndEulerAngles
		// directly changes just the final snap in Stop.
		endRotation = Quaternion.Euler(EndEulerAngles);
		During = during;
		IsWorld = isWorld;
	}

	public void Play(bool autoStop)
	{
		isPlaying = true;
		time = 0f;
		AutoStop = autoStop;
		// Start values are read in the same space that Update writes to.
		if (IsWorld)
		{
			startPosition = Target.transform.position;
			startRotation = Target.transform.rotation;
		}
		else
		{
			startPosition = Target.transform.localPosition;
			startRotation = Target.transform.localRotation;
		}
	}

	private void Update()
	{
		if (!isPlaying)
		{
			return;
		}
		float t = Mathf.Clamp01(time / During);
		Vector3 position = Vector3.Lerp(startPosition, EndPosition, t);
		Quaternion quaternion = Quaternion.Lerp(startRotation, endRotation, t);
		if (IsWorld)
		{
			Target.transform.rotation = quaternion;
			Target.transform.position = position;
		}
		else
		{
			Target.transform.localRotation = quaternion;
			Target.transform.localPosition = position;
		}
		// With During 0.5 and 0.2 s frames, t goes 0, 0.4, 0.8, after which time is 0.6 and the
		// tween snaps to the end.
		time += Time.deltaTime;
		if (time > During)
		{
			Stop(true);
		}
	}

	public void Stop(bool useEndValue)
	{
		isPlaying = false;
		if (useEndValue)
		{
			if (IsWorld)
			{
				Target.transform.position = EndPosition;
				Target.transform.eulerAngles = EndEulerAngles;
			}
			else
			{
				Target.transform.localPosition = EndPosition;
				Target.transform.localEulerAngles = EndEulerAngles;
			}
		}
	}
}
