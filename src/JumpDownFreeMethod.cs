/*
 * Runs a jump down with physics on. Prepare sets the leg blends and moves straight to DownOnAir,
 * which waits for ground within 0.05. Land then fires JumpEnd and marks the jump interruptible.
 */
using UnityEngine;

public class JumpDownFreeMethod : PlayerJumpMethod {
	
    bool mHasEnd;
    float mTimeCounting;

    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_JUMPEND = Animator.StringToHash("JumpEnd");
    public JumpDownFreeMethod(JumpState state) : base(state) { }
	public override void onEnter()
	{
        mHasEnd = false;
        mTimeCounting = 0f;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
	}
	
	public override void onExit()
	{
	}
	
	public override void onFixedUpdate()
	{
        base.onFixedUpdate();
	}
	
	public override void onUpdate()
	{
        base.onLateUpdate();
        mTimeCounting += Time.deltaTime;
        // Checked every frame before the step switch: after 1.5 s a detected fall sets PlayerState
        // 4, the value CheckFallStateEnter tests. The switch still runs in that same frame.
        if (Const.playerGlobalVariableAgent.PlayerFallDownDetect() && mTimeCounting >= 1.5f)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 4);
            mHasEnd = true;
        }
		switch(mJumpStep)
		{
            case JumpStep.Prepare:
                {
                    mJumpStep = JumpStep.DownOnAir;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_MOVELEG, 1f);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
                    break;
                }
            case JumpStep.DownOnAir:
                {
                    if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.05f))
                    {
                        // Friction comes back on at contact. Land fires JumpEnd once in the next
                        // frame and sets the step to None, so nothing more runs.
                        mJumpStep = JumpStep.Land;
                        Const.playerGlobalVariableAgent.setFrictionEnable(true);
                    }
                    break;
                }
            case JumpStep.Land:
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPEND);
                    JumpState.JumpMessage.SetCanInterruptTrue();
                    mJumpStep = JumpStep.None;
                    break;
                }
            default:
                break;
		}
	}

}
