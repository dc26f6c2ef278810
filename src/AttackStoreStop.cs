/*
 * Cancels a charge: entry stops the charge sound and both particle systems found by child name
 * under StoreLight, and exit hides StoreLight itself.
 */
using UnityEngine;

public class AttackStoreStop : StateMachineBehaviour
{
    //常数
    readonly string NAME_PARTICLELIGHT = "ParticleLight";//光线粒子对象
    readonly string NAME_STOREPARTICLE = "StoreParticle";//光曲粒子对象

    /// <summary>
    /// StoreLight must have children named ParticleLight and StoreParticle that carry
    /// ParticleSystem components, because the Find and GetComponent results are used directly.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);//停止长音效

        //隐藏储存光电的光线粒子
        Const.playerGlobalVariableAgent.StoreLight.transform.Find(NAME_PARTICLELIGHT).GetComponent<ParticleSystem>().Stop();
        //隐藏储存光电的充能态的粒子光屑
        Const.playerGlobalVariableAgent.StoreLight.transform.Find(NAME_STOREPARTICLE).GetComponent<ParticleSystem>().Stop();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.StoreLight.SetActive(false);//隐藏存储的发光条

    }

}
