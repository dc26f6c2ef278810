/*
 * Moves the player along a precomputed arc from its position to JumpMessage.jumpTargetPosition,
 * with physics and ground IK off and the transform written directly. Prepare builds the trajectory
 * and scales the animator speed so the jump clip spans the flight. OnAir samples the arc each
 * frame and turns toward jumpTargetOrientation. Land waits on the exit-tagged clip before marking
 * the jump interruptible. After the step switch, every frame also runs the edge, ladder and
 * ClimbCirrusState checks; any of them writes PlayerState and ends the method through mHasEnd.
 */
using UnityEngine;

public class JumpDirectionMethod : PlayerJumpMethod {
	
    CommonTools.Trajectory mTrajectory;
    /// <summary>
    /// Duration of 20 animation frames; Prepare divides it by the flight time to get the animator
    /// speed.
    /// </summary>
    readonly float mTransTime = 20.0f * PlayerConst.rAnimationSpf;//改变速度,控制时间
    readonly string NAME_JUMPBACKWARD = "Jump_Backward";
    readonly string TAG_JUMPEXIT = "Jump_Exit";
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");
    readonly int HASH_JUMPEND = Animator.StringToHash("JumpEnd");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    bool mHasEnd;
    public JumpDirectionMethod(JumpState state) : base(state) { }
	public override void onEnter()
	{
        // Physics is off because OnAir writes the position straight from the trajectory each
        // frame.
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        mHasEnd = false;
	}
	
	public override void onExit()
	{
	}
	
	public override void onUpdate()
	{
        base.onUpdate();
        if (mHasEnd)
            return;
        // Read once before the switch, so Land and the backward-jump branch both use the state as
        // it was before this frame's triggers.
        AnimatorStateInfo info = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
		switch(mJumpStep)
		{
            case JumpStep.Prepare:
                {
                    CommonTools.TrajectorySettings setting = new CommonTools.TrajectorySettings();
                    setting.gravity = Physics.gravity * 2;
                    // Every entry type builds the arc the same way, from the current position to
                    // jumpTargetPosition under twice Physics.gravity. Entry types differ only in
                    // the speed scaling below.
                    switch (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ENTRYTYPE))
                    {
                        case 10:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                        case 11:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                        case 14:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                        case 12:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                        case 13:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                        default:
                            mTrajectory = new CommonTools.Trajectory(Const.player.transform.position, JumpState.JumpMessage.jumpTargetPosition, setting);
                            break;
                    }

                    // For example, if mTransTime were 0.5 s and the arc lasted 1.0 s, the animator
                    // would run at 0.5. EntryType 12 then scales that by 1.1, 13 by 0.53 (giving
                    // 0.265) and 14 by 0.85.
                    Const.playerGlobalVariableAgent.PlayerAnimator.speed = mTransTime / mTrajectory.totalTime;
                    if(Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ENTRYTYPE) == 12)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.speed *= 1.1f;
                    }
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ENTRYTYPE) == 13)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.speed *= 0.53f;
                    }
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ENTRYTYPE) == 14)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.speed *= 0.85f;
                    }
                    // Prepare lasts one frame.
                    mJumpStep = JumpStep.OnAir;
                    break;
                }
            case JumpStep.OnAir:
                {
                    // The trajectory advances by the frame time and its position is copied onto
                    // the transform.
                    CommonTools.TrajectoryStatus status = mTrajectory.step(Time.deltaTime);
                    Const.player.transform.position = status.position;
                    // Turns with t = deltaTime * 15. For EntryType 14, turning waits until the
                    // animator is in Jump_Backward and uses a slower factor of 10.
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_ENTRYTYPE) != 14)
                    {
                        Quaternion a = Quaternion.Lerp(Const.player.transform.rotation, JumpState.JumpMessage.jumpTargetOrientation, Time.deltaTime * 15f);
                        Const.player.transform.rotation = a;
                    }
                    else
                    {
                        if (info.IsName(NAME_JUMPBACKWARD))
                        {
                            Quaternion b = Quaternion.Lerp(Const.player.transform.rotation, JumpState.JumpMessage.jumpTargetOrientation, Time.deltaTime * 10f);
                            Const.player.transform.rotation = b;
                        }
                    }
                    // When the arc's time is used up, the player snaps to the exact target pose,
                    // JumpEnd fires, the animator speed goes back to 1 after Prepare's scaling,
                    // and two events from AkEventGather are raised.
                    if (mTrajectory.currentTime >= mTrajectory.totalTime)
                    {
                        Debug.Log("抛物线结束");
                        Const.player.transform.position = JumpState.JumpMessage.jumpTargetPosition;
                        Const.player.transform.rotation = JumpState.JumpMessage.jumpTargetOrientation;
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_JUMPEND);
                        Const.playerGlobalVariableAgent.PlayerAnimator.speed = 1.0f;
                        mJumpStep = JumpStep.Land;
                        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[14]);
                        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[25]);
                    }
                    
                    break;
                }
            case JumpStep.Land:
                {
                    // Ends when the exit-tagged clip completes, or earlier once 20% has played and
                    // the input magnitude exceeds 0.1. For example, normalizedTime 0.35 with input
                    // 0.5 ends now.
                    if (info.IsTag(TAG_JUMPEXIT))
                    {
                        if (info.normalizedTime >= 1f)
                        {
                            mJumpStep = JumpStep.None;
                            JumpState.JumpMessage.SetCanInterruptTrue();
                        }
                        else
                        {
                            if (info.normalizedTime >= 0.2f)
                            {
                                if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude > 0.1f)
                                {
                                    mJumpStep = JumpStep.None;
                                    JumpState.JumpMessage.SetCanInterruptTrue();
                                }
                            }
                        }
                    }
                    break;
                }
			default:
				break;
		}

        // These checks run every frame in any step. If more than one passes, the later SetInteger
        // wins, so ClimbCirrus overrides ladder and ladder overrides edge. EntryType 1 marks an
        // edge grab from this jump, where the free jump uses 0.
        if (Const.playerGlobalVariableAgent.ClimbEdgeState.CheckJumpToClimbEdge())
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE, 1);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 7);
            mHasEnd = true;
        }
        if (Const.playerGlobalVariableAgent.ClimbLadderState.CheckJumpToLadder())
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 11);
            mHasEnd = true;
        }
        // The ClimbCirrus check is only tried once climbableObjectMessage has registered an
        // object.
        if (PlayerConst.climbableObjectMessage.hasRegister && Const.playerGlobalVariableAgent.ClimbCirrusState.CheckJumpToClimbCirrus())
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbCirrusState);
            mHasEnd = true;
        }
    }
	
	public override void onAnimatorMove()
	{
        base.onAnimatorMove();
	}

    public override void onDrawGizmos()
    {
        base.onDrawGizmos();
        Gizmos.color = Color.green;
        // Marks the jump target with a green sphere of radius 0.2 in the editor.
        Gizmos.DrawSphere(JumpState.JumpMessage.jumpTargetPosition, 0.2f);
    }
}
