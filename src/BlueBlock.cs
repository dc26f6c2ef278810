/*
 * Fades the first material of BlockRenderer between HideColor and ShowColor by counting
 * overlapping BlockEnter and BlockExit calls. The first entry plays AkEvent and starts fading in.
 * The exit that brings the count to zero starts fading out. FixedUpdate drives each fade from
 * mTime over transitionTime and puts State back to None when it lands.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BlueBlock : FunctionBlock
{
    [SerializeField]
    private Renderer BlockRenderer;

    [SerializeField]
    private AkEvent AkEvent;

    [SerializeField]
    private float transitionTime = 0.3f;

    private float mTime;
    private Color CurrentColor = new Color(1, 1, 1, 1);

	public override void BlockEnter()
	{
        CountNumber++;
        // Clamped to 0..50, so only the call that makes the count 1 starts the show fade.
        CountNumber = Mathf.Clamp(CountNumber, 0, 50);
        if (CountNumber == 1)
        {
            State = ColorState.ShowColor;
            Const.playerGlobalVariableAgent.RYL_HandleEvent(this.AkEvent);
            mTime = Time.realtimeSinceStartup;
            IsAffected = true;
        }
    }

    public override void BlockExit()
    {
        CountNumber--;
        CountNumber = Mathf.Clamp(CountNumber, 0, 50);
        // An exit that comes while the block is still fading in is left to FixedUpdate, which
        // starts hiding once ShowColor is reached and the count is 0.
        if (CountNumber <= 0 && CurrentColor == ShowColor)
        {
            mTime = Time.realtimeSinceStartup;
            State = ColorState.HideColor;
            IsAffected = false;
        }
    }

	void Start()
    {
        CountNumber = 0;
        BlockExit();
	}

    private void FixedUpdate()
    {
        if (State == ColorState.HideColor)
        {
            // The factor reaches 1 after transitionTime (0.3 s by default), when Lerp returns
            // HideColor exactly and the equality check passes; lerping from CurrentColor each step
            // makes the early part of the approach the fastest.
            CurrentColor = Color.Lerp(CurrentColor, HideColor, (Time.realtimeSinceStartup - mTime) / transitionTime);
            BlockRenderer.materials[0].SetColor(NAME_COLOR, CurrentColor);
            if (CurrentColor == HideColor)
            {
                BlockRenderer.materials[0].SetColor(NAME_COLOR, HideColor);
                State = ColorState.None;
            }
        }
        else if (State == ColorState.ShowColor)
        {
            CurrentColor = Color.Lerp(CurrentColor, ShowColor, (Time.realtimeSinceStartup - mTime) / transitionTime);
            BlockRenderer.materials[0].SetColor(NAME_COLOR, CurrentColor);
            if (CurrentColor == ShowColor)
            {
                BlockRenderer.materials[0].SetColor(NAME_COLOR, ShowColor);
                if (CountNumber <= 0)
                {
                    mTime = Time.realtimeSinceStartup;
                    State = ColorState.HideColor;
                }
                else
                {
                    State = ColorState.None;
                }
            }
        }
    }

    void OnDisable()
    {
        CountNumber = 0;
        BlockRenderer.materials[0].SetColor(NAME_COLOR, HideColor);
        CurrentColor = HideColor;
        State = ColorState.None;
    }
}
