/*
 * On-screen debug readout drawn with immediate-mode GUI: smoothed frame rate and frame time, the
 * slowest recent frame with its frame number, and total allocated memory. Update gathers timing
 * each frame, and OnGUI formats and draws it in the top tenth of the screen.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class RuntimeInfo : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance shares it; OnGUI draws nothing while it is false.
	/// </summary>
	public static bool Enabled;

	private float deltaTime;
	private float recentPeakTime;
	private int 	recentPeakFrame;
	private float peakTimeCounter;

	float msec;
	float fps;
	long freeMem;
	GUIStyle style;
	Rect rect;
	string text;
	
	void Start()
	{
		Enabled = true;
		enabled = Enabled;
		style = new GUIStyle();
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = Screen.height / 60;
		style.normal.textColor = new Color (1.0f, 1.0f, 0.5f, 1.0f);
		rect = new Rect (0, 0, Screen.width, Screen.height / 10);
	}

	void Update()
	{
		// Exponential moving average with weight 0.1: from 16 ms, a 26 ms frame moves it to 17 ms.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
		if (Time.unscaledDeltaTime > recentPeakTime)
		{
			recentPeakTime = Time.unscaledDeltaTime;
			peakTimeCounter = 3f;
			recentPeakFrame = Time.frameCount;
		}

		// A peak is held for about three seconds after it was set, then cleared so a smaller later
		// spike can show.
		if (peakTimeCounter < 0f)
		{
			recentPeakTime = 0f;
			peakTimeCounter = 3f;
		}

		peakTimeCounter -= Time.unscaledDeltaTime;
	}
	
	void OnGUI()
	{
		if (!Enabled)
		{
			return;
		}
		msec = deltaTime * 1000.0f;
		fps = 1.0f / deltaTime;
		freeMem = Profiler.GetTotalAllocatedMemoryLong();
		
		// The placeholders are out of argument order: the second row shows the peak in ms ({3})
		// and its frame ({4}), and the third row shows the memory ({2}).
		text = string.Format("{0:0.} FPS ({1:0.0} ms)\n{3:0.0} ms {4:0.}\n{2:N0} B", fps, msec, freeMem,
		                     recentPeakTime * 1000f, recentPeakFrame);
		GUI.Label (rect, text, style);
	}
}
