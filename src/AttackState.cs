/*
 * Oversees the attack sub-state machine. Entering it sets PlayerState 8, shows the weapon, enables
 * friction, and zeroes velocity unless AttackState is 5. Each layer-0 OnStateMove turns the player
 * toward the input or the nearest target during AttackState 1 outside Store-tagged states. When
 * the player starts falling (except in AttackState 5) it aborts to PlayerState 4, stopping the
 * charge sound and hiding the charge light. mHasEnd is reset only on sub-state machine entry, so
 * the abort runs in a single call.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 死亡状态另外开始一层控制死亡和攻击，整体攻击组动画行为管理
/// </summary>
public class AttackState : StateMachineBehaviour
{
    //常数
    public const int Default = 1, Roll = 2;
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    readonly int HASH_ATTACK = Animator.StringToHash("Attack");//攻击参数
    readonly string TAG_STORE = "Store";

    //成员变量（私有）
    private bool mHasEnd;
    /// <summary>
    /// Holds the real-time reading of the last accepted OnStateMove, so a repeat at the same
    /// reading is skipped.
    /// </summary>
    private float mLastTime;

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

        if(mHasEnd)
        {
            return;
        }


        //不加tag判断攻击后头取消会继续判定LockEnemy
        if (animator.GetInteger(HASH_ATTACKSTATE) == 1 && animator.GetInteger(HASH_PLAYERSTATE) == 8 && !stateInfo.IsTag(TAG_STORE))
        {
            LockEnemy();
        }


        //判断是否空中
        if (Const.playerGlobalVariableAgent.PlayerFallDownDetect() && animator.GetInteger(HASH_ATTACKSTATE) != 5)
        {
            Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);
            Const.playerGlobalVariableAgent.StoreLight.SetActive(false);//隐藏存储的发光条

            Debug.Log("退出攻击，进入跌落");
            animator.SetInteger(HASH_PLAYERSTATE, 4);//感觉其他层都有下落判定防止元素卡下落，这个要打断状态机，让打断优先级不是那么高（优先级太高）
            animator.SetBool(HASH_ATTACK, false);
            mHasEnd = true;
        }

    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter AttackState");

        animator.SetInteger(HASH_PLAYERSTATE, 8);

        //同时显示武器
        Const.playerGlobalVariableAgent.SwordAppear(false, 0);

        if (animator.GetInteger(HASH_ATTACKSTATE) != 5)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        }

        mHasEnd = false;

        Const.playerGlobalVariableAgent.setFrictionEnable(true);//启用手动阻尼
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit AttackState");
        animator.SetBool(HASH_ATTACK, false);
    }

    private void LockEnemy()
    {
        Vector3 inputVec = Const.playerGlobalVariableAgent.GetInputDirection();

        // Clamped to length 1 but never scaled up, so a small input keeps its small length for the
        // 0.1 dead-zone check below.
        if (inputVec.magnitude > 1)
        {
            inputVec.Normalize();
        }

        //单位化为非零的时候进行优先输入判定
        if (inputVec.magnitude >= 0.1f)
        {
            Quaternion EndStatus = Quaternion.LookRotation(inputVec, Vector3.up);
            // Turns at most 500 degrees per second toward the input, about 8.3 degrees per frame
            // at 60 fps.
            Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation, EndStatus, Time.deltaTime * 500f);

        }
        //无输入时判定锁定范围内有可攻击物体
        else if (!Const.playerGlobalVariableAgent.LockState)//先锁定范围（离玩家最近的物体），再进行锁定，方便每次调个方向重锁定
        {
            //没有进行选择输入
            if (Const.playerGlobalVariableAgent.ClosedAdsorbObject != null)
            {
                //敌人的位置
                Vector3 EnemyPosition = Const.playerGlobalVariableAgent.ClosedAdsorbObject.transform.TransformPoint(Const.playerGlobalVariableAgent.ClosedAdsorbObject.center);

                //计算最近敌人方向
                Vector3 adsorbDir = EnemyPosition - Const.player.transform.position;
                // The vertical part is dropped so the player only yaws toward the target's
                // world-space center. This turn runs at 1000 degrees per second, twice the input
                // rate.
                Vector3 adsorbDirNormalized = Vector3.Scale(adsorbDir, new Vector3(1, 0, 1)).normalized;
                Quaternion EndStatus = Quaternion.LookRotation(adsorbDirNormalized, Vector3.up);
                Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation, EndStatus, Time.deltaTime * 1000f);
            }
        }
    }
}
