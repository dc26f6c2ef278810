/*
 * Moves Player from where it was at PlayFromStart onto AttachPoint over During seconds, blending
 * position and rotation linearly each frame.
 */
using UnityEngine;

public class SpiderNetUpdatePlayer : MonoBehaviour
{
	public GameObject Player { get; set; }

	public GameObject AttachPoint { get; set; }

	public float During { get; set; }

	private bool isPlaying;

	private float currentTime;

	private Vector3 startPosition;

	private Quaternion startRotation;

	public void PlayFromStart()
	{
		isPlaying = true;
		currentTime = 0f;
		startPosition = Player.transform.position;
		startRotation = Player.transform.rotation;
	}

	public void Stop(bool useEndValue)
	{
		isPlaying = false;
		if (useEndValue)
		{
			// Stop(true) snaps the player to the attach point; Stop(false) leaves it where it is.
			Player.transform.position = AttachPoint.transform.position;
			Player.transform.rotation = AttachPoint.transform.rotation;
		}
	}

	private void Update()
	{
		if (isPlaying)
		{
			currentTime += Time.deltaTime;
			// The attach point is read live, so the player follows it; once t reaches 1 the player
			// stays pinned there every frame until Stop is called.
			float t = Mathf.Clamp01(currentTime / During);
			Player.transform.position = Vector3.Lerp(startPosition, AttachPoint.transform.position, t);
			Player.transform.rotation = Quaternion.Lerp(startRotation, AttachPoint.transform.rotation, t);
		}
	}
}
