/*
 * State behaviour that, on entering its state, stops the sound event at index 16 of AkEventGather
 * through RYL_Stop.
 */
using UnityEngine;



namespace FastMatchingState {
    // 声音停止控制
    public class SoundStopControl : StateMachineBehaviour {
        
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[16]);//RYL_E_xxl_Plr_Stop_0 	

        }
    }
}
