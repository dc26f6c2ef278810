/*
 * While playing, writes a signed value in -1..1 to an animator float that measures how far the
 * start-to-end direction turns from the owner's forward.
 */
using UnityEngine;

public class SpiderShootCobwebAngleUpdate : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	private GameObject startTarget;

	private GameObject endTarget;

	private string animFloatName;

	private GameObject owner;

	private bool isPlaying;

	private float maxAngle;

	public void SetValue(GameObject owner, GameObject startTarget, GameObject endTarget, string animFloatName, float maxAngle)
	{
		this.startTarget = startTarget;
		this.endTarget = endTarget;
		this.animFloatName = animFloatName;
		this.maxAngle = maxAngle;
		this.owner = owner;
		isPlaying = false;
	}

	public void StartToUpdate()
	{
		isPlaying = true;
	}

	public void StopUpdating()
	{
		isPlaying = false;
	}

	private void Update()
	{
		if (!isPlaying)
		{
			return;
		}
		Vector3 position = startTarget.transform.position;
		Vector3 position2 = endTarget.transform.position;
		Vector3 forward = owner.transform.forward;
		Vector3 vector = position2 - position;
		float num = Vector3.Angle(vector, forward);
		Vector3 vector2 = base.transform.InverseTransformVector(vector);
		// The angle is scaled by maxAngle and clamped: 30° with a maxAngle of 60 gives 0.5, and
		// anything past 60° gives 1.
		float t = Mathf.Clamp01(num / maxAngle);
		// The sign comes from the x of the direction in this object's local space; Mathf.Sign
		// gives 1 for 0, so a direction straight ahead counts as positive.
		float value = Mathf.Sign(vector2.x) * t;
		animator.SetFloat(animFloatName, value);
	}
}
