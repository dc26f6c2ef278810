/*
 * Handles the start of a charged attack. Entry stops movement, starts the charge sound and light,
 * and sets Success to -1. Each OnStateMove adds the frame time, and after 0.25 s it also feeds the
 * Transit parameter. The outcome depends on when X is released relative to ChargeTime. Released
 * before it, the charge ends with Success 1. After it, the completion effects play once, a release
 * ends with Success 0, and an A press jumps instead.
 */
using UnityEngine;

public class AttackStoreBegin : StateMachineBehaviour
{
    //常量
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");//状态机常量播放器状态
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");//动画待机移动参数
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");//动画待机状态参数
    readonly int HASH_SUCCESS = Animator.StringToHash("Success");//动画蓄力成功（播放器状态运动控制器参数）
    readonly int HASH_TRANSIT = Animator.StringToHash("Transit");//动画过渡校准过度

    //成员变量
    [SerializeField]
    private float ChargeTime;//蓄力时间 //自定义大小的蓄力发光球时间设置为大于10大于其动画时间 

    //成员变量（私有）
    private bool mHasEnd;
    /// <summary>
    /// Marks that the completion vibration and sound have played, so they fire once per entry.
    /// </summary>
    private bool mReverse;
    private float mTimeCount;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerConst.rSpeedClear = true;//移动速度归零

        //播放蓄力开始环境特效
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[6]);

        //控制脚部动画
        if (!Const.playerGlobalVariableAgent.BeSpiderLock)
        {
            animator.SetFloat(HASH_IDLELEG, -3);
            animator.SetFloat(HASH_MOVELEG, 1);
        }

        Const.playerGlobalVariableAgent.StoreLight.SetActive(true);//显示蓄力球

        animator.SetInteger(HASH_SUCCESS, -1);//蓄力成功状态设置为失败->全身受击状态变量

        mHasEnd = false;
        mReverse = false;
        mTimeCount = 0;

    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }

        mTimeCount += Time.deltaTime;

        if(mTimeCount >= 0.25f)
        {
            // Transit grows by the frame time on each call after the first 0.25 s. It builds on
            // its current value rather than restarting at zero.
            animator.SetFloat(HASH_TRANSIT, animator.GetFloat(HASH_TRANSIT) + Time.deltaTime);//状态过渡检测
        }

        //反向取消蓄力后攻击
        if(mTimeCount >= ChargeTime)
        {
            if(!mReverse)
            {
                mReverse = true;
                Const.playerGlobalVariableAgent.VibratorGather[1].SetActive(true);

                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[26]);//蓄力完成光球成型声光特效
            }

            if(!Const.playerGlobalVariableAgent.InputXButtonIncessant)//释放蓄力球
            {

                // Not exclusive with the jump below. If X is released and A is pressed in the same
                // call, PlayerState ends at 6 while Success stays 0.
                animator.SetInteger(HASH_PLAYERSTATE, 1);//保留下跌落打断判定
                animator.SetInteger(HASH_SUCCESS, 0);//蓄力成功
                mHasEnd = true;
            }

            //蓄力后起跳
            if (Const.playerGlobalVariableAgent.InputAButtonDown && !Const.playerGlobalVariableAgent.BeSpiderLock)
            {
                Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);
                Const.playerGlobalVariableAgent.StoreLight.SetActive(false);//隐藏存储的发光条

                Const.playerGlobalVariableAgent.setGroundIKEnable(false);//关闭脚部IK
                Const.playerGlobalVariableAgent.setFrictionEnable(false);

                animator.SetInteger(HASH_PLAYERSTATE, 6);//进入跳跃状态

                //输入有方向
                if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= 0.5f)
                {
                    //向前跳
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);
                }
                //输入无方向
                else
                {
                    //原地跳
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.InPlace);
                }

                mHasEnd = true;
            }
        }
        else if(!Const.playerGlobalVariableAgent.InputXButtonIncessant)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);//保留下跌落打断判定
            animator.SetInteger(HASH_SUCCESS, 1);//蓄力失败 
            mHasEnd = true;
        }
    }
}
