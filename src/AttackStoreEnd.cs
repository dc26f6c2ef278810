/*
 * Starts the charged strike. Entry stops the charge sound, swaps the sword for the StoreAttack
 * object, clears HasSword, hides the sword line detector, triggers vibration and stops the
 * StoreParticle system under the charge light. Exit hides the charge light.
 */
using UnityEngine;

public class AttackStoreEnd : StateMachineBehaviour
{
    //常数
    readonly string EVENT_BREAK = "break";//砸碎光曲事件
    readonly string NAME_STOREPARTICLE = "StoreParticle";//光曲粒子对象

    //私有变量
    private bool mHasBomb;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);//打断蓄力长音效

        mHasBomb = false;

        Const.playerGlobalVariableAgent.StoreAttack.SetActive(true);//显示拳头武器

        Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);//隐藏剑

        Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1,0);//隐藏武器

        // With HasSword false, the archery sub-state machine no longer hides or reshows the sword
        // on entry and exit.
        Const.playerGlobalVariableAgent.HasSword = false;//标记没剑状态为true

        Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);//检测剑隐藏

        //释放蓄力球震动反馈
        Const.playerGlobalVariableAgent.VibratorGather[2].SetActive(true);

        //隐藏储存光电的充能态的粒子光屑
        Const.playerGlobalVariableAgent.StoreLight.transform.Find(NAME_STOREPARTICLE).GetComponent<ParticleSystem>().Stop();


    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.StoreLight.SetActive(false);//隐藏存储的发光条

    }


    // OnStateMove is called right after Animator.OnAnimatorMove()
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Latches once per entry when the clip passes 20%.
        if (!mHasBomb && stateInfo.normalizedTime >= 0.2f)
        {
            mHasBomb = true;
        }
    }
}
