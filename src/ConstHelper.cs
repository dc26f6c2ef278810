/*
 * Gives hits a brief slow motion: ScaleTimeHit drops timeScale to targetScale, and Update restores
 * 1 once duration has passed in unscaled time (e.g. 0.06 for about 0.133 real seconds). While
 * paused at 0, the restore waits.
 */
using UnityEngine;

public class ConstHelper : MonoBehaviour {

	bool			isScalingTime = false;
	float 			scaleStartTime;
	public float	targetScale = 0.06f;
	public float 	duration = 0.1333333f;
	float 			timeScale;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);

	}

	void Start () {
		
	}
	
	void Update()
	{
		if (Time.timeScale == 1) {
			isScalingTime = false;
		}

		if (Time.timeScale != 0) {
			if (isScalingTime) {
				if (Time.unscaledTime - scaleStartTime >= duration) {
					Time.timeScale = 1;
				}
			}
		}
	}

	public void ScaleTimeHit()
	{
		isScalingTime = true;
		Time.timeScale = targetScale;
		scaleStartTime = Time.unscaledTime;
	}
}
