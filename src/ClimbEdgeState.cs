/*
 * Keeps the player hanging on an edge: SetClimbEdge or CheckJumpToClimbEdge pick the edge and set
 * mType, which OnStateMachineEnter keeps unless it is ClimbEnd, while it sets PlayerState to
 * Climbing and turns off physics and ground IK. Each OnStateMove advances mType, snapping or
 * blending the player onto the edge's catch point until Climbing, where DoClimbing turns stick,
 * buttons and camera angle into animator parameters and at most one jump or climb-over per entry.
 * A jump writes its target into PlayerConst and JumpState.JumpMessage and sets PlayerState to
 * Jumping.
 */
using Obvabex;
using System;
using UnityEngine;

public class ClimbEdgeState : AnimatorUtils.NamedAnimatorSMB
{
	#region Constant

	/// <summary>
	/// Passed to PlayerTransforming2 only while the current layer-0 state is tagged ClimbMove;
	/// every other climb state calls the overload without arguments.
	/// </summary>
	private readonly Vector4 MoveVector4 = new Vector4(1, 0, 0, 0);

	/// <summary>
	/// Tags are tested on both the current and the next layer-0 state, so a jump can start while
	/// the animator is still blending into a look pose.
	/// </summary>
	private readonly string TAG_CLIMBLOOKLEFT = "ClimbLookLeft";
	private readonly string TAG_CLIMBLOOKRIGHT = "ClimbLookRight";
	private readonly string TAG_CLIMBLOOKUP = "ClimbLookUp";
	private readonly string TAG_CLIMBLOOKDOWN = "ClimbLookDown";
	private readonly string TAG_CLIMBLOOKBACK = "ClimbLookBack";
	private readonly string TAG_CLIMBMOVE = "ClimbMove";
	private readonly string TAG_CLIMBIDLE = "ClimbIdle";
	private readonly string TAG_CLIMBBUFFER = "ClimbBuffer";

	/// <summary>
	/// Layer name turned into the mask for the overlap query in CheckJumpToClimbEdgeFromGround.
	/// </summary>
	private readonly string NAME_CLIMBGRAB = "ClimbGrab";

	/// <summary>
	/// Parameter hashes are computed once per instance so the per-frame Set and Get calls skip
	/// string hashing.
	/// </summary>
	private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
	private readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");
	private readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
	private readonly int HASH_CANBEONTOP = Animator.StringToHash("CanBeOnTop");
	private readonly int HASH_BACKWARDKEY = Animator.StringToHash("backwardKey");
	private readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
	private readonly int HASH_CANMOVELEFT = Animator.StringToHash("canMoveLeft");
	private readonly int HASH_CANTURNLEFT = Animator.StringToHash("canTurnLeft");
	private readonly int HASH_CANMOVERIGHT = Animator.StringToHash("canMoveRight");
	private readonly int HASH_CANTURNRIGHT = Animator.StringToHash("canTurnRight");
	private readonly int HASH_THROW = Animator.StringToHash("Throw");
    private readonly int HASH_TRANSIT = Animator.StringToHash("Transit");

    #endregion Constant

    #region Field

    //由动画状态机传递数据
    [HideInInspector] public PhysicsChecker ClimbEdgeChecker;
	[HideInInspector] public float ClimbHMax;

	//该状态状态标签
	private ClimbEdgeType mType;                                        //状态进入方式
	private JumpFromDirection mEnterJumpDirection;                      //攀爬状态进入方向

	/// <summary>
	/// Set only by the left, right, down and backward free jumps, never by the up jump; it is read
	/// only by the ground search, and ClearCurJumpDownClimbaleEdge resets it when the jump ends.
	/// </summary>
	private ClimbableEdge mCurJumpDownClimbEdge;//刚跳离的Edge，跳跃结束前不再抓取

	/// <summary>
	/// Null here makes DoClimbing call PlayerActionBroken and stop for the rest of the entry.
	/// </summary>
	private ClimbableEdge mCurClimbEdge;                                //当前抓取的Edge
	private bool mHasEnd;                                               //状态结束，防止重复调用SetInteger
	/// <summary>
	/// These two form three modes: both false is off; key true with mHandControl false was set by
	/// the camera and stick test and clears as soon as that test fails; both true was set by a left
	/// bumper press and stays until a second press or until the state is entered or left.
	/// </summary>
	private bool mJumpBackwardKey = false;                              //向后跳键记号
	private bool mHandControl = false;                                  //向后跳的控制记号(true:手动调控，false:系统自动)
    private float mLastTime;

    #endregion Field

    #region Method

    /// <summary>
    /// Runs only for layer 0. The check on unscaledTime makes several calls in the same frame
    /// count once, so input and movement are not applied twice.
    /// </summary>
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if(Time.unscaledTime == mLastTime)
        {
            return;
        }
        mLastTime = Time.unscaledTime;
        if (animator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_CLIMBMOVE))
        {
            Const.playerGlobalVariableAgent.PlayerTransforming2(MoveVector4);
        }
        else
        {
            Const.playerGlobalVariableAgent.PlayerTransforming2();
        }
        // mType goes from PrepareForDirectClimbing to Climbing in one frame, or from
        // PrepareForClimbing through Matching to Climbing over several; ClimbEnd has no case, so a
        // finished climb moves nothing here.
        switch (mType)
        {
            case ClimbEdgeType.PrepareForDirectClimbing:
                {
                    // Position and rotation are set in the same frame, so the player is on the
                    // edge before DoClimbing first runs on the next call.
                    PlayerConst.rTargetPosition = mCurClimbEdge.getCatchPoint(mEnterJumpDirection, Const.player.transform.position);
                    PlayerConst.rTargetRotation = Quaternion.LookRotation(mCurClimbEdge.mForwardDirection, Const.player.transform.up);
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    mType = ClimbEdgeType.Climbing;
                }
                break;
            case ClimbEdgeType.PrepareForClimbing:
                {
                    // Only the target is stored; the Matching case moves the player toward it from
                    // the next frame on.
                    PlayerConst.rTargetPosition = mCurClimbEdge.getCatchPoint(mEnterJumpDirection, Const.player.transform.position);
                    PlayerConst.rTargetRotation = Quaternion.LookRotation(mCurClimbEdge.mForwardDirection, Const.player.transform.up);
                    mType = ClimbEdgeType.Matching;
                }
                break;
            case ClimbEdgeType.Matching:
                {
                    // Exponential blend: at 60 fps Time.deltaTime is about 0.0167, so t is about
                    // 0.42 and each frame closes about 42% of the remaining gap; below 25 fps t
                    // reaches 1 and Lerp, which clamps t, lands on the target at once.
                    Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 25);
                    Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 25);
                    // The blend alone never quite arrives, so once a ClimbBuffer-tagged state is
                    // 30% through, the transform is set exactly and input handling starts.
                    if (stateInfo.IsTag(TAG_CLIMBBUFFER) && stateInfo.normalizedTime >= 0.3f)
                    {
                        Const.player.transform.position = PlayerConst.rTargetPosition;
                        Const.player.transform.rotation = PlayerConst.rTargetRotation;
                        mType = ClimbEdgeType.Climbing;
                    }
                }
                break;
            case ClimbEdgeType.Climbing:
                {
                    DoClimbing(animator, stateInfo);
                }
                break;

            // Set by the climb-over branch; this state then only waits for the animator to leave.
            case ClimbEdgeType.PrepareClimbingEnd:
                break;
        }
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter ClimbEdgeState");
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Climbing);
        // OnStateMachineExit does not turn physics or ground IK back on.
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        // ClimbEnd is the enum's zero value, so an entry with no prior setter goes straight to
        // Climbing, while a queued Prepare type is kept.
        if (mType == default)
        {
            mType = ClimbEdgeType.Climbing;
        }
        mHasEnd = false;
        mJumpBackwardKey = false;
        mHandControl = false;
        // Clearing these keeps stick values and flags left from an earlier state from picking a
        // climb animation on the first frame.
        animator.SetFloat(HASH_HSPEED, 0);
        animator.SetFloat(HASH_VSPEED, 0);
        animator.SetBool(HASH_CANBEONTOP, false);
        animator.SetBool(HASH_BACKWARDKEY, false);
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit ClimbEdgeState");
        // Back to ClimbEnd so the next entry starts in Climbing unless a setter queues something
        // else first.
        mType = ClimbEdgeType.ClimbEnd;
        mJumpBackwardKey = false;
        mHandControl = false;
        animator.SetBool(HASH_CANBEONTOP, false);
        animator.SetBool(HASH_BACKWARDKEY, false);
    }

    /// <summary>
    /// Starts in Climbing with no catch-point alignment, since the Prepare cases in OnStateMove are
    /// skipped; the entry direction is fixed to Forward.
    /// </summary>
    public void SetClimbEdge(ClimbableEdge climbableEdge)
    {
        mCurClimbEdge = climbableEdge;
        PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
        mType = ClimbEdgeType.Climbing;
        mEnterJumpDirection = JumpFromDirection.Forward;
    }

    /// <summary>
    /// Queues alignment: OnStateMove computes the catch point for directionType, then blends the
    /// player onto it through Matching.
    /// </summary>
    public void SetClimbEdge(JumpFromDirection directionType, ClimbableEdge climbableEdge)
    {
        mCurClimbEdge = climbableEdge;
        mEnterJumpDirection = directionType;
        mType = ClimbEdgeType.PrepareForClimbing;
        PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
    }

    /// <summary>
    /// Only while JumpMessage.canInterrupt is true: a registered Edge target is grabbed, any other
    /// registered type returns false, and with nothing registered the overlap search decides. True
    /// leaves mCurClimbEdge and mType ready for entry.
    /// </summary>
    public bool CheckJumpToClimbEdge()
    {
        if (CheckJumpCanInterrupt())
        {
            if (PlayerConst.climbableObjectMessage.hasRegister)
            {
                if (PlayerConst.climbableObjectMessage.climbableObjectType == ClimbableObjectType.Edge)
                {
                    ClimbableObject caught = PlayerConst.climbableObjectMessage.getClimbableObject<ClimbableObject>();
                    mCurClimbEdge = caught as ClimbableEdge;
                    mEnterJumpDirection = PlayerConst.climbableObjectMessage.climbJumpDirection;
                    if (caught is ClimbableCliff cliff)
                    {
                        // A cliff reports the Edge type; it is climbed by ClimbCliffState, which the animator enters at PlayerState 9.
                        Const.playerGlobalVariableAgent.ClimbCliffState.setClimbEdge(mEnterJumpDirection, cliff);
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbCliffState);
                        return false;
                    }
                    // The registered target is snapped to on the first OnStateMove rather than
                    // blended.
                    mType = ClimbEdgeType.PrepareForDirectClimbing;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return CheckJumpToClimbEdgeFromGround();
            }
        }
        return false;
    }

    /// <summary>
    /// The first overlapping edge that can catch the player and faces within ClimbTolerateAngle is
    /// grabbed. An edge that catches but faces too far away still calls SetClimbEdge, and the
    /// search continues, so a later match overwrites it. A cliff that can catch the player is handed
    /// to ClimbCliffState instead, and the search returns false.
    /// </summary>
    private bool CheckJumpToClimbEdgeFromGround()
    {
        ClimbableEdge climbableObject = null;
        Collider[] colliders = ClimbEdgeChecker.GetOverlapColliders(LayerMask.GetMask(NAME_CLIMBGRAB));
        // Colliders are tried in the order the overlap query returns them.
        for (int i = 0, colliders_length = colliders.Length; i < colliders_length; i++)
        {
            // The cliff test comes first for each collider, so a catchable cliff ends the search
            // even if a later collider holds a valid edge.
            ClimbableCliff cliff = colliders[i].GetComponent<ClimbableCliff>();
            if (cliff != null && cliff.checkCanCatch(Const.player.transform.position))
            {
                // A cliff is climbed by ClimbCliffState, which the animator enters at PlayerState 9.
                Const.playerGlobalVariableAgent.ClimbCliffState.setClimbEdge(JumpFromDirection.Down, cliff);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.ClimbCliffState);
                return false;
            }
            climbableObject = colliders[i].GetComponent<ClimbableEdge>();
            if (climbableObject == null) continue;
            // Skips the edge left by a free jump until OnPostJumpEnd clears it.
            if (mCurJumpDownClimbEdge != null)
            {
                if (mCurJumpDownClimbEdge == climbableObject)
                {
                    continue;
                }
            }
            if (climbableObject.checkCanCatch(Const.player.transform.position))
            {
                // A ground catch queues PrepareForClimbing and is blended in, unlike the snap used
                // for a registered target.
                SetClimbEdge(JumpFromDirection.Down, climbableObject);
                if (Vector3.Angle(climbableObject.transform.forward, Const.player.transform.forward) < Const.playerGlobalVariableAgent.ClimbTolerateAngle)
                {
                    //攀爬合法性检测
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ClimbEnd has no case in OnStateMove, so after this the switch stops moving the player and
    /// DoClimbing is no longer called.
    /// </summary>
    private void TransferJumpState(Animator animator)
    {
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerMainState.Jumping);
        animator.SetTrigger(HASH_ABUTTON);
        mType = ClimbEdgeType.ClimbEnd;
    }

    /// <summary>
    /// Assigned to JumpMessage.OnPostJumpEnd by the free jumps, so the ground search may grab the
    /// same edge again once that jump ends.
    /// </summary>
    private void ClearCurJumpDownClimbaleEdge()
    {
        mCurJumpDownClimbEdge = null;
    }

    private void DoClimbing(Animator animator, AnimatorStateInfo stateInfo)
    {
        // Stops all input once one action has fired this entry.
        if (mHasEnd) return;
        if (mCurClimbEdge == null)
        {
            mHasEnd = true;
            Const.playerGlobalVariableAgent.PlayerActionBroken();
            return;
        }
        float hSpeed = 0f, vSpeed = 0f;
        //计算camera前向量在水平面的投影坐标
        Vector3 vCameraxz = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1));
        //向后跳判定逻辑
        //方向单位化
        Vector3 vNormCxz = vCameraxz.normalized;
        //判断camera是否面向反方向
        if (Vector3.Angle(vNormCxz, Const.player.transform.forward) >= 70f && Vector3.Angle(vNormCxz, Const.player.transform.forward) <= 110f && Vector3.Angle(Const.playerGlobalVariableAgent.GetInputDirection(), Const.player.transform.forward) >= 160f)
        {
            // Automatic set: camera within 70 to 110 degrees of the player's facing and input
            // within 20 degrees of straight back; this sets the key but never mHandControl, and
            // while it holds the bumper branches below are not reached.
            mJumpBackwardKey = true;
        }
        else if (mJumpBackwardKey && !mHandControl)
        {
            // The automatic key lapses as soon as the camera or input test fails.
            mJumpBackwardKey = false;
        }
        else if (!mJumpBackwardKey && Const.playerGlobalVariableAgent.InputLeftBumperButtonDown)
        {
            // A left bumper press with the key off turns it on in manual mode, which the automatic
            // clear above leaves alone.
            mJumpBackwardKey = true;
            mHandControl = true;
        }
        else if (mJumpBackwardKey && Const.playerGlobalVariableAgent.InputLeftBumperButtonDown)
        {
            // A second press in manual mode turns both flags off.
            mJumpBackwardKey = false;
            mHandControl = false;
        }

        //获取该状态所需信号值
        bool aButton = Const.playerGlobalVariableAgent.InputAButtonDown;
        // Raw stick values; vSpeed is used as is, only hSpeed is remapped below.
        hSpeed = Const.playerGlobalVariableAgent.InputLeftStickX;
        vSpeed = Const.playerGlobalVariableAgent.InputLeftStickY;
        // 因为输入空间是屏幕空间，需要进行转换
        if (Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.PlayerCamera.forward) < 70f)
        {
            // The camera's angle to the player's facing picks the sign of hSpeed: under 70 degrees
            // it stays, over 110 it flips, in between it is zeroed. Example: stick X 0.8 with the
            // camera at 150 degrees gives hSpeed -0.8. In the 70 to 110 band left and right jumps
            // cannot fire.
            hSpeed *= 1f;
        }
        else if (Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.PlayerCamera.forward) > 110f)
        {
            hSpeed *= -1f;
        }
        else
        {
            hSpeed = 0f;
        }
        // These are written every Climbing frame before the action checks.
        animator.SetFloat(HASH_HSPEED, hSpeed);
        animator.SetFloat(HASH_VSPEED, vSpeed);
        // The checks below run in order left, right, climb over, up, down, backward; the first
        // that matches fires and sets mHasEnd. Left, right, up and down all refuse while the
        // backward key is on.
        animator.SetBool(HASH_BACKWARDKEY, mJumpBackwardKey);

        //TAG驱动状态跳转
        //向左瞄
        if ((stateInfo.IsTag(TAG_CLIMBLOOKLEFT) || animator.GetNextAnimatorStateInfo(0).IsTag(TAG_CLIMBLOOKLEFT))
            && aButton && hSpeed < -0.5f && !mJumpBackwardKey
            && !animator.GetBool(HASH_CANMOVELEFT) && !animator.GetBool(HASH_CANTURNLEFT))
        {
            //允许向左跳
            //获取左跳Edge
            ClimbableObject edgeMessage = mCurClimbEdge.getCatchClimbObject(JumpToDirection.Left, Const.player.transform.position);
            // With a target, the jump is registered with the mirrored from-direction (Right for a
            // left jump), the same one used for its catch point, so CheckJumpToClimbEdge can grab
            // it once the jump allows interruption.
            if (edgeMessage != null)
            {
                //左侧有可抓取物
                //更新当前攀爬点信息
                PlayerConst.rCurrentClimbableObject = edgeMessage;
                //计算目标位置和朝向
                Vector3 targetPosition = edgeMessage.getCatchPoint(JumpFromDirection.Right, Const.player.transform.position);
                Quaternion targetRotation = Quaternion.LookRotation(edgeMessage.mForwardDirection, Vector3.up);
                //记录切换物体的跳转方向
                PlayerConst.climbableObjectMessage.regsiter(edgeMessage.getType(), edgeMessage, JumpFromDirection.Right);
                //skill姿态计算
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Left, targetPosition, targetRotation);
            }
            else
            {
                //左侧无可抓取物
                PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
                // No target: a free jump facing away along the edge, and the edge just left is
                // remembered so the ground search skips it until the jump ends.
                PlayerConst.rTargetDirection = -mCurClimbEdge.RightDirection;
                Quaternion targetRotation = Quaternion.LookRotation(-mCurClimbEdge.RightDirection, Vector3.up);
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.LeftFree, targetOrientation: targetRotation);
                mCurJumpDownClimbEdge = mCurClimbEdge;
                JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleEdge;
            }
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            TransferJumpState(animator);
            mHasEnd = true;
        }
        //向右瞄
        else if ((stateInfo.IsTag(TAG_CLIMBLOOKRIGHT) || animator.GetNextAnimatorStateInfo(0).IsTag(TAG_CLIMBLOOKRIGHT))
            && aButton && hSpeed > 0.5f && !mJumpBackwardKey
            && !animator.GetBool(HASH_CANMOVERIGHT) && !animator.GetBool(HASH_CANTURNRIGHT))
        {
            //允许向右跳
            ClimbableObject edgeMessage = mCurClimbEdge.getCatchClimbObject(JumpToDirection.Right, Const.player.transform.position);
            // Same as the left jump with the directions swapped.
            if (edgeMessage != null)
            {
                //右侧有可抓取物
                //更新当前攀爬点信息
                PlayerConst.rCurrentClimbableObject = edgeMessage;
                //计算目标位置和朝向
                Vector3 targetPosition = edgeMessage.getCatchPoint(JumpFromDirection.Left, Const.player.transform.position);
                Quaternion targetRotation = Quaternion.LookRotation(edgeMessage.mForwardDirection, Vector3.up);
                //记录切换物体的跳转方向
                PlayerConst.climbableObjectMessage.regsiter(edgeMessage.getType(), edgeMessage, JumpFromDirection.Left);
                //skill姿态计算
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Right, targetPosition, targetRotation);
            }
            else
            {
                //右侧无可抓取物
                PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
                PlayerConst.rTargetDirection = mCurClimbEdge.RightDirection;
                Quaternion targetRotation = Quaternion.LookRotation(mCurClimbEdge.RightDirection, Vector3.up);
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.RightFree, targetOrientation: targetRotation);
                mCurJumpDownClimbEdge = mCurClimbEdge;
                JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleEdge;
            }
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            TransferJumpState(animator);
            mHasEnd = true;
        }
        //准备攀爬结束
        else if ((stateInfo.IsTag(TAG_CLIMBIDLE) || animator.GetNextAnimatorStateInfo(0).IsTag(TAG_CLIMBIDLE))
            && mCurClimbEdge.canBeOnTop && vSpeed > 0.5f)
        {
            //开始翻越
            animator.SetBool(HASH_THROW, true);
            // Climb over needs no A press, only an up push over 0.5 on an edge with canBeOnTop;
            // ClimbReachTop clears Throw again on entry.
            mType = ClimbEdgeType.PrepareClimbingEnd;
            mHasEnd = true;
        }
        //向上跳
        else if ((stateInfo.IsTag(TAG_CLIMBLOOKUP) || animator.GetNextAnimatorStateInfo(0).IsTag(TAG_CLIMBLOOKUP))
            && aButton && vSpeed > 0.5f && !mJumpBackwardKey
            && !mCurClimbEdge.canBeOnTop)
        {
            //可以跳
            //更新下一目标攀爬点
            ClimbableObject edgeMessage = mCurClimbEdge.getCatchClimbObject(JumpToDirection.Up, Const.player.transform.position);
            // The up jump is skipped on any edge with canBeOnTop, where the climb-over branch
            // above handles an up push.
            if (edgeMessage != null)
            {
                //上侧有可抓取物
                //更新当前攀爬点信息
                PlayerConst.rCurrentClimbableObject = edgeMessage;
                //计算目标位置和朝向
                Vector3 targetPosition = edgeMessage.getCatchPoint(JumpFromDirection.Down, Const.player.transform.position);
                Quaternion targetRotation = Quaternion.LookRotation(edgeMessage.mForwardDirection, Vector3.up);
                //记录切换物体的跳转方向
                PlayerConst.climbableObjectMessage.regsiter(edgeMessage.getType(), edgeMessage, JumpFromDirection.Down);
                //skill姿态计算
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Up, targetPosition, targetRotation);
            }
            else
            {
                //上侧无可抓取物
                PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
                PlayerConst.rTargetDirection = mCurClimbEdge.mForwardDirection;
                // The free up jump keeps the current rotation and, unlike the other free jumps,
                // does not mark the edge for the ground search to skip.
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.UpFree, targetOrientation: Const.player.transform.rotation);
            }
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            TransferJumpState(animator);
            mHasEnd = true;
        }
        //向下跳
        else if ((stateInfo.IsTag(TAG_CLIMBLOOKDOWN) || animator.GetNextAnimatorStateInfo(0).IsTag(TAG_CLIMBLOOKDOWN))
            && aButton && vSpeed < -0.5f && !mJumpBackwardKey)
        {
            //允许向下跳
            ClimbableObject edgeMessage = mCurClimbEdge.getCatchClimbObject(JumpToDirection.Down, Const.player.transform.position);
            if (edgeMessage != null)
            {
                //抓取点
                //随机选取下跳动画
                float tDownChoice = UnityEngine.Random.Range(1, 4);        //1~3
                animator.SetFloat(HASH_TRANSIT, tDownChoice);
                //更新当前攀爬点信息
                PlayerConst.rCurrentClimbableObject = edgeMessage;
                //计算目标位置和朝向
                Vector3 targetPosition = edgeMessage.getCatchPoint(JumpFromDirection.Up, Const.player.transform.position);
                Quaternion targetRotation = Quaternion.LookRotation(edgeMessage.mForwardDirection, Vector3.up);
                //记录切换物体的跳转方向
                PlayerConst.climbableObjectMessage.regsiter(edgeMessage.getType(), edgeMessage, JumpFromDirection.Up);
                //skill姿态计算
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Down, targetPosition, targetRotation);
            }
            else
            {
                //下侧无可抓取物
                PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
                PlayerConst.rTargetDirection = mCurClimbEdge.mForwardDirection;
                // DownFree passes default target position and rotation; only rTargetDirection
                // carries a direction.
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.DownFree, default, default);
                mCurJumpDownClimbEdge = mCurClimbEdge;
                JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleEdge;
            }
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            TransferJumpState(animator);
            mHasEnd = true;
        }
        //向后跳
        else if (mJumpBackwardKey)
        {
            if (aButton)
            {
                //更新下一目标攀爬点
                var edgeMessage = mCurClimbEdge.getCatchClimbObject(JumpToDirection.Backward, Const.player.transform.position) as ClimbableEdge;
                if (edgeMessage != null)
                {
                    //背后有可抓取物
                    //更新当前攀爬点信息
                    PlayerConst.rCurrentClimbableObject = edgeMessage;
                    //计算目标位置和朝向
                    Vector3 targetPosition = edgeMessage.getCatchPoint(JumpFromDirection.Forward, Const.player.transform.position);
                    Quaternion targetRotation = Quaternion.LookRotation(edgeMessage.mForwardDirection, Vector3.up);
                    //记录切换物体的跳转方向
                    PlayerConst.climbableObjectMessage.regsiter(edgeMessage.getType(), edgeMessage, JumpFromDirection.Forward);
                    //skill姿态计算
                    JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Backward, targetPosition, targetRotation);
                }
                else
                {
                    //背后无可抓取物
                    PlayerConst.rCurrentClimbableObject = mCurClimbEdge;
                    PlayerConst.rTargetDirection = -mCurClimbEdge.mForwardDirection;
                    Quaternion targetRotation = Quaternion.LookRotation(-mCurClimbEdge.mForwardDirection, Vector3.up);
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.BackwardFree, targetOrientation: targetRotation);
                    mCurJumpDownClimbEdge = mCurClimbEdge;
                    JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleEdge;
                }
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[43]);
                TransferJumpState(animator);
                mHasEnd = true;
            }
        }
    }

    private bool CheckJumpCanInterrupt()
    {
        return JumpState.JumpMessage.canInterrupt;
    }

    /// <summary>
    /// ClimbEnd has no case in OnStateMove, so this halts positioning and input without touching
    /// the animator.
    /// </summary>
    public void SetClimbExit()
    {
        mType = ClimbEdgeType.ClimbEnd;
    }

    /// <summary>
    /// Resumes input handling only if no action has fired yet this entry, since mHasEnd is not
    /// cleared here.
    /// </summary>
    public void SetClimbClimbing()
    {
        mType = ClimbEdgeType.Climbing;
    }

    /// <summary>
    /// ClimbEnd is listed first, so it is the zero value that OnStateMachineEnter treats as nothing
    /// queued.
    /// </summary>
    private enum ClimbEdgeType
    {
        ClimbEnd, Matching, Climbing, PrepareForClimbing, PrepareForDirectClimbing, PrepareClimbingEnd
    }

    #endregion Method
}
