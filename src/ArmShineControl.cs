/*
 * Fades an HDR intensity on two transforms through SetGameObjectHDRColor. SetShineSwitch builds a
 * one-second AnimationCurve from the current value to a target and records the start time. Update
 * then samples that curve each frame and pushes the value to both transforms until it lands on the
 * mode's limit.
 */
using UnityEngine;

public class ArmShineControl : MonoBehaviour 
{
	[SerializeField] private Transform Material1;
	[SerializeField] private Transform Material2;
	[SerializeField] private SetGameObjectHDRColor SetGameObjectHDRColor;

	private float color;
	private AnimationCurve curve;
	/// <summary>
	/// 0 ramps toward the 1.2 limit and 1 ramps toward 0; any other value, such as -1, leaves the
	/// color alone.
	/// </summary>
	private int shineSwitch;
	private float startTime;

	// Use this for initialization
	void Start() 
	{
		color = 0f;
		shineSwitch = 1;
        // Both keys are 0, so the first Update in mode 1 reads 0 and switches to -1 at once.
        this.curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, this.color), new Keyframe(1, 0f) });
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (this.shineSwitch == 0)
		{
            // The curve spans time 0 to 1 and is read from the ramp's start.
            this.color = this.curve.Evaluate(Time.time - this.startTime);
			this.SetGameObjectHDRColor.RefreshColor(this.Material1, 0, this.color);
			this.SetGameObjectHDRColor.RefreshColor(this.Material2, 0, this.color);
            //Material对象的HDR颜色属性上限=1.2f
			if (this.color == 1.2f)
			{
				this.shineSwitch = -1;
			}
		}
		else if (this.shineSwitch == 1)
		{
            this.color = this.curve.Evaluate(Time.time - this.startTime);
			this.SetGameObjectHDRColor.RefreshColor(this.Material1, 0, this.color);
			this.SetGameObjectHDRColor.RefreshColor(this.Material2, 0, this.color);
            //Material对象的HDR颜色属性下限=0f
			if (this.color == 0f)
			{
				this.shineSwitch = -1;
			}
		}
	}

	public void SetShineSwitch(int shineSwitch, float value)
	{
		this.shineSwitch = shineSwitch;
		this.startTime = Time.time;
		this.curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, this.color), new Keyframe(1, value) });
	}
}
