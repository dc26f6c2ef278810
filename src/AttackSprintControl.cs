/*
 * Runs a thump attack on layer 0. Entry zeroes movement, plays its sounds, sets PlayerState to 15
 * when locked on or to 1 otherwise, and clears Attack. OnStateMove opens the ThumpAttackObject hit
 * area between 10% and 60% of the clip, and an X press after 60% chains into PlayerState 8 with
 * AttackState 1. Exit always closes the hit area.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

/// <summary>
/// 只进行Animator打断状态和动画播放时进行攻击状态的设置（如攻击速度等控制）
/// </summary>
public class AttackSprintControl : StateMachineBehaviour
{
    private int AttackSwitch;//攻击范围阶段 0未开启 1开启 2关闭 3已打断进入下一段
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_ATTACK = Animator.StringToHash("Attack");
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    readonly int HASH_DIESTATE = Animator.StringToHash("DieState");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)//防止动作层
        {
            return;
        }

        PlayerConst.rSpeedClear = true;//移动速度归零



        //播放蓄力攻击开始音效
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[35]);
        //播放普通攻击音效
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[1]);

        // 动画打断状态判定
        if (Const.playerGlobalVariableAgent.LockState)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 15);
        }
        else
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
        }

        //控制脚部动画
        if (!Const.playerGlobalVariableAgent.BeSpiderLock)
        {
            animator.SetFloat(HASH_IDLELEG, -3);
            animator.SetFloat(HASH_MOVELEG, 1);
        }

        animator.SetBool(HASH_ATTACK, false);//关闭攻击状态
        AttackSwitch = 0;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)//防止动作层
        {
            return;
        }
        Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
    }


    // OnStateMove is called right after Animator.OnAnimatorMove()
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A non-zero DieState stops all hit-window handling. The hit area stays as it was until
        // OnStateExit.
        if (layerIndex != 0 || animator.GetInteger(HASH_DIESTATE) != 0)//防止动作层
        {
            return;
        }

        Const.playerGlobalVariableAgent.PlayerTransforming();


        //控制ThumpCap的攻击范围时间
        if (AttackSwitch == 0 && stateInfo.normalizedTime>=0.1f)
        {
            AttackSwitch = 1;
            Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(true);
        }
        else if (AttackSwitch == 1 && stateInfo.normalizedTime >= 0.6f)
        {
            AttackSwitch = 2;
            Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
        }

        //打断ThumpCap攻击进入下一段
        if (stateInfo.normalizedTime >= 0.6f && Const.playerGlobalVariableAgent.InputXButtonDown && AttackSwitch != 3)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 8);
            animator.SetInteger(HASH_ATTACKSTATE, 1);
            Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
            AttackSwitch = 3;
        }

    }
}
