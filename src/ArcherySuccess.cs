/*
 * Handles the release phase of a shot on layer 0. Entry fires and releases the held arrow and
 * spends energy as ArcheryIng does, and records the current weight of animator layer 5. At 80% of
 * the clip OnStateMove leaves archery once: it hides the bow, turns off aim IK and sets
 * PlayerState 1. Later calls fade layer 5 toward zero, and OnStateExit forces it to 0.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;
using HutongGames.PlayMaker;

//射箭成功阶段，脚部动画播放，绘制检测动画长度达到80%后结束，结束后脚部动画衰减
public class ArcherySuccess : StateMachineBehaviour
{
    //常数
    readonly string EVENT_SHOOT = "发射";//射FSM箭事件
    readonly string EVENT_REDUCEENERGY = "光箭减能";//能量条减能事件
    readonly string NAME_ENERGY = "当前能量";//当前能量
    readonly string NAME_EMPTY = "Empty";

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");//状态机的playerState假名

    //私有变量
    private bool mHasEnd;//是否已经设置箭消失
    private float mFootAnimationWeight;//脚部动画权重
    /// <summary>
    /// The shared real-time stamp also makes OnStateExit skip its layer reset when it lands on the
    /// same reading as the last accepted callback.
    /// </summary>
    private float mLastTime;//防止回上个状态又重复过一次

    //动画启动不检测防止重复自跳转
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)//防止动作层
        {
            return;
        }

        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;

        CollectionData.Achievements(CollectionData.Achievement.MessengerOfLight);//达成光之骑士成就

        //播光能量放完音效
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[3]);

        PlayerGlobalVariableAgent.ArrowFSM.SendEvent(EVENT_SHOOT);//发射光箭
        Const.playerGlobalVariableAgent.EnergyVesselFSM.SendEvent(EVENT_REDUCEENERGY);//能量球减能

        //断开父物体引用
        PlayerGlobalVariableAgent.ArrowFSM.transform.parent = null;
        //不再引用
        PlayerGlobalVariableAgent.ArrowFSM = null;

        mHasEnd = false;

        // This is the starting value for the fade, so the fade begins from whatever weight layer 5
        // had on entry.
        mFootAnimationWeight = animator.GetLayerWeight(5);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(layerIndex != 0)//防止动作层
        {
            return;
        }

        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;

        animator.SetLayerWeight(5, 0);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)//防止动作层
        {
            return;
        }

        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;

        if (mHasEnd)
        {
            // Fades at 30 per second: from 1 the weight reaches 0 after about 0.033 s, or two
            // frames at 60 fps. It is clamped so it never goes negative.
            mFootAnimationWeight -= Time.deltaTime * 30;

            if (mFootAnimationWeight < 0)
            {
                mFootAnimationWeight = 0;
            }

            animator.SetLayerWeight(5, mFootAnimationWeight);
            return;
        }

        // Runs only once per entry, because mHasEnd sends every later call into the fade above.
        if (!mHasEnd && stateInfo.normalizedTime >= 0.8f)
        {
            Debug.Log("弓箭消失");
            PlayerConst.rIsArcheryState = false;//退出射箭状态
            Const.playerGlobalVariableAgent.setAimIKEnable(false);//关闭瞄准IK
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0);//回到base层状态，弓可以自然切换非战斗

            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

            animator.SetInteger(HASH_PLAYERSTATE, 1);//回到跌落状态

            mHasEnd = true;
        }
    }
}
