/*
 * Releases the summon without a sword. On entry it turns the arm shine off. Past 90% of the clip,
 * it lowers the shared raise-hand weight at 30 per second on the WriteHand layer, and at zero it
 * switches that layer to SummonSwordIdle.
 */
using UnityEngine;

public class SummonSwordLoosen : StateMachineBehaviour {
    private readonly string EVENT_BREAK = "break";

    private readonly string NAME_SUMMONSWORDIDLE = "SummonSwordIdle";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.9f) {
            // This is three times the rate used in SummonSwordEnd, so a fade from 1 takes about
            // 0.033 s.
            PlayerConst.rRaiseHandAnimationWeight -= Time.deltaTime * 30;
            if (PlayerConst.rRaiseHandAnimationWeight < 0) {
                PlayerConst.rRaiseHandAnimationWeight = 0;
                // Playing the idle state only once the weight reaches zero means the hand never
                // snaps while the layer is still visible.
                animator.Play(NAME_SUMMONSWORDIDLE, (int)PlayerConst.PlayerLayer.WriteHand, 0);
            }

            animator.SetLayerWeight((int)PlayerConst.PlayerLayer.WriteHand, PlayerConst.rRaiseHandAnimationWeight);
        }
    }
}
