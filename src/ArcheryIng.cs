/*
 * Drives the bow-draw phase of a shot on animator layer 0. On entry it fires the arrow held in
 * PlayerGlobalVariableAgent.ArrowFSM, spends energy and releases that arrow. During the clip it
 * re-shows the stored arrow and, near the end, spawns the next arrow from the pool. The static
 * ArrowFSM reference carries the arrow from one shot to the next, so entry needs it to be non-null
 * and a new arrow is spawned only while it is null. mHasEnd stops the per-frame work once the
 * spawn or the energy and state check has ended this pass.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;
using HutongGames.PlayMaker;

// 射箭动画的蓄力阶段，播放蓄力动画，箭头蓄力射出，检测检测动画长度达到90%判定蓄力成功
public class ArcheryIng : StateMachineBehaviour
{
    //常数
    readonly string EVENT_SHOOT = "发射";//射FSM箭事件
    readonly string EVENT_REDUCEENERGY = "光箭减能";//能量条减能事件
    readonly string NAME_ENERGY = "当前能量";//当前能量

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");//状态机的playerState假名

    //私有变量
    private bool mHasEnd;//是否已经设置箭出现
    /// <summary>
    /// OnStateEnter and OnStateMove both read and write this stamp, so a callback that arrives at
    /// exactly the same real-time reading as the last accepted one is ignored.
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

        // ArrowFSM must be set on entry: it is used twice here before being cleared.
        PlayerGlobalVariableAgent.ArrowFSM.SendEvent(EVENT_SHOOT);//发射光箭
        Const.playerGlobalVariableAgent.EnergyVesselFSM.SendEvent(EVENT_REDUCEENERGY);//能量球减能

        //隐藏蓄力箭
        Const.playerGlobalVariableAgent.StoreArrow.SetActive(false);

        //断开父物体引用
        PlayerGlobalVariableAgent.ArrowFSM.transform.parent = null;
        //不再引用
        PlayerGlobalVariableAgent.ArrowFSM = null;
        mHasEnd = false;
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
            return;
        }

        // The stored arrow reappears only after 48% of the clip, while it is still hidden and
        // energy is at least ArrowConsume. The activeSelf check keeps the success sound from
        // replaying every frame.
        if (stateInfo.normalizedTime >= 0.48f && !Const.playerGlobalVariableAgent.StoreArrow.activeSelf && Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_ENERGY).Value >= Const.playerGlobalVariableAgent.ArrowConsume)
        {
            //显示蓄力箭
            Const.playerGlobalVariableAgent.StoreArrow.SetActive(true);

            //播放蓄力成功音效
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[2]);
        }

        //是否能量充足并且状态对
        if (Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_ENERGY).Value >= Const.playerGlobalVariableAgent.ArrowConsume && animator.GetInteger(HASH_PLAYERSTATE) == 13)
        {
            //蓄力动作接近结束，资源未加载时候，加载资源
            if (stateInfo.normalizedTime >= 0.9f && PlayerGlobalVariableAgent.ArrowFSM == null)
            {
                Debug.Log("显示光箭");

                // Set before spawning so that later calls return early and only one arrow is
                // spawned per entry.
                mHasEnd = true;
                //出现光箭 //对象池
                GameObject mArrowInstance;
                mArrowInstance = Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastInstantiate(Const.playerGlobalVariableAgent.ArrowGeneratePoint.position, Const.playerGlobalVariableAgent.ArrowGeneratePoint.rotation);

                Const.playerGlobalVariableAgent.SetArrow(mArrowInstance);

                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[41]);//发射状态环境音效_播放
            }
        }
        else
        {
            // Reached whenever energy is below ArrowConsume or PlayerState is no longer 13. Either
            // case ends all further work in this state until the next entry.
            Debug.Log("能量不足");
            mHasEnd = true;
        }
    }

}
