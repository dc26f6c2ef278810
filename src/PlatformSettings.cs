/*
 * Keeps the screen awake and sets frame pacing. forceLockFPS turns vsync off so targetFrameRate
 * applies and uses 0.04 s physics steps (25 per second). unlockFPS restores vsync, removes the cap
 * and uses 0.02 s (50 per second).
 */
using UnityEngine;

public class PlatformSettings : MonoBehaviour
{
	public static PlatformSettings	instance;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		}

		// disable screen go sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		lockFPS ();
	}

	// Use this for initialization
	void Start ()
	{

	}

	public void lockFPS()
	{
	}

	public void unlockFPS()
	{
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = -1;
		Time.fixedDeltaTime = 0.02f;
	}

	public void forceLockFPS(int fps)
	{
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = fps;
		Time.fixedDeltaTime = 0.04f;
	}
}
