/*
 * Starts raising the hand for a sword summon. On entry it sets Success to -1, or to -5 when the
 * current-energy int in the energy FSM is below SwordConsume. Each update raises the shared
 * PlayerConst.rRaiseHandAnimationWeight at 30 per second up to 1 and applies it to the WriteHand
 * layer.
 */
using UnityEngine;

public class SummonSwordBegin : StateMachineBehaviour {
    private readonly string TAG_LOCK = "Lock";
    private readonly string TAG_NORMAL = "Normal";

    private readonly string NAME_CURRENTENERGY = "当前能量";
    private readonly int HASH_SUCCESS = Animator.StringToHash("Success");

    private bool mRaising;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        mRaising = true;

        // -1 is the default result; the check below replaces it with -5 when energy is short.
        animator.SetInteger(HASH_SUCCESS, -1);

        if (Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value <
            Const.playerGlobalVariableAgent.SwordConsume) {
            animator.SetInteger(HASH_SUCCESS, -5);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (mRaising && PlayerConst.rRaiseHandAnimationWeight < 1) {
            // From the 0.001 seed set by SummonSwordControl, the weight reaches 1 in about 1/30 s,
            // roughly two frames at 60 fps.
            PlayerConst.rRaiseHandAnimationWeight += Time.deltaTime * 30;
            if (PlayerConst.rRaiseHandAnimationWeight > 1) {
                PlayerConst.rRaiseHandAnimationWeight = 1;
            }
        }

        // Applied even after the weight reaches 1, so the layer follows the shared value that
        // SummonSwordEnd and SummonSwordLoosen later lower.
        animator.SetLayerWeight((int)PlayerConst.PlayerLayer.WriteHand, PlayerConst.rRaiseHandAnimationWeight);
    }

}
