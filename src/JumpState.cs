/*
 * Controls a jump sub-state machine. On entry, the requested type in the shared static JumpMessage
 * picks one of four jump scripts, and entry, per-frame root-motion updates and exit are forwarded
 * to that script. Animator parameters are set so the sub-machine can branch on the jump type, and
 * the take-off height is recorded for landing checks. One timestamp is shared by all three
 * callbacks, so a second call at the same realtimeSinceStartup value is dropped.
 */
using Grit;
using UnityEngine;

/// <summary>
/// 跳跃状态，包含各种跳跃，作为跳跃总控制
/// </summary>
public class JumpState : AnimatorUtils.NamedAnimatorSMB
{
    /// <summary>
    /// 跳跃动作脚本，方便修改脚本
    /// </summary>
    [HideInInspector]
    public JumpFromGroundMethod		JumpFromGroundMethod;//原地跳跃动作脚本
    [HideInInspector]
    public JumpDirectionMethod		JumpDirectionMethod;//有方向跳跃动作脚本
    [HideInInspector]
    public JumpDirectionFreeMethod	JumpDirectionFreeMethod;//空中起跳动作脚本
    [HideInInspector]
    public JumpDownFreeMethod		JumpDownFreeMethod;//向下跳跃动作脚本

    /// <summary>
    /// Values group by range: 0–1 are ground or stand-up jumps, 10–15 directional jumps and 20–29
    /// free hanging jumps. The number is also sent to the animator as EntryType.
    /// </summary>
    public enum JumpType
    {
        Null = -1,
        InPlace,//原地跳跃
        ForwardFree,//空中站起
        //10-19为带方向跳跃类型
        Left = 10,
        Right,
        Up,
        Down,
        Backward,
        Forward,
        //20-29为自由跳悬挂类型
        LeftFree = 20,
        RightFree,
        UpFree,
        BackwardFree,
        DownFree = 29,
        /// <summary>
        /// This alias has the same value, 0, as InPlace, so it is handled by the InPlace case.
        /// </summary>
        Free = InPlace,
    }

    PlayerJumpMethod	mJumpMethod;
    JumpType			mJumpType;

    public static JumpMessage JumpMessage = new JumpMessage();

    float				mLastTime;

    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_THROW = Animator.StringToHash("Throw");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    public JumpType CurJumpType
    {
        get
        {
            return mJumpType;
        }
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {//特殊处理 为了解决进入这个状态有2层 会造成u3d识别状态循环导致多次调用enter
            return;
        }
        // Dropping repeated calls at the same timestamp keeps onUpdate from running twice for one
        // time value.
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        // 每帧调用跳跃控制脚本
        mJumpMethod.onUpdate();
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        Debug.Log("Enter JumpState");

        //设置动画参数
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Air);
        // EntryType receives the raw enum number: Left becomes 10 and DownFree becomes 29.
        animator.SetInteger(HASH_ENTRYTYPE, (int)JumpMessage.needJumpType);
        selectJumpMethod();//选择跳跃方式，调用相应脚本

        // This is the take-off height; LowAirControl compares the current height against it for
        // fall and roll decisions.
        PlayerConst.rStartJumpPosY = Const.player.transform.position.y;

        animator.SetBool(HASH_THROW, false);

        mJumpMethod.onEnter();
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
    }

    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        Debug.Log("Exit JumpState");
        JumpMessage.DoOnPostJumpEnd();

        mJumpMethod.onExit();
    }

    /// <summary>
    /// Null and any value not listed fall to the ground jump script. resetJumpStep runs on the
    /// chosen script before onEnter is called on it.
    /// </summary>
    void selectJumpMethod()
    {
        mJumpType = JumpMessage.needJumpType;
        switch (mJumpType)
        {
            case JumpType.Down:
            case JumpType.Left:
            case JumpType.Right:
            case JumpType.Up:
            case JumpType.Backward:
            case JumpType.Forward:
                mJumpMethod = JumpDirectionMethod;
                break;
            case JumpType.DownFree:
                mJumpMethod = JumpDownFreeMethod;
                break;
            case JumpType.LeftFree:
            case JumpType.RightFree:
            case JumpType.UpFree:
            case JumpType.BackwardFree:
                mJumpMethod = JumpDirectionFreeMethod;
                break;
            case JumpType.InPlace:
            case JumpType.ForwardFree:
            default:
                mJumpMethod = JumpFromGroundMethod;
                break;
        }
        mJumpMethod.resetJumpStep();
    }
}
