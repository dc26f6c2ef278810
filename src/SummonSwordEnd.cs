/*
 * Lowers the raised hand after the summon end clip. Past 80% of the clip, it reduces the shared
 * raise-hand weight at 10 per second and writes it to the WriteHand layer. When the weight drops
 * below 0, it is clamped to 0 and the layer is switched to SummonSwordIdle.
 */
using UnityEngine;

public class SummonSwordEnd : StateMachineBehaviour {
    private readonly string NAME_SUMMONSWORDIDLE = "SummonSwordIdle";

    private bool xButton;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        xButton = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.8f) {
            // Starting from 1, the fade takes about 0.1 s, or about six frames at 60 fps.
            PlayerConst.rRaiseHandAnimationWeight -= Time.deltaTime * 10;
            if (PlayerConst.rRaiseHandAnimationWeight < 0) {
                PlayerConst.rRaiseHandAnimationWeight = 0;
                animator.Play(NAME_SUMMONSWORDIDLE, (int)PlayerConst.PlayerLayer.WriteHand, 0);
            }

            // Before 80%, the layer keeps whatever weight it already has.
            animator.SetLayerWeight((int)PlayerConst.PlayerLayer.WriteHand, PlayerConst.rRaiseHandAnimationWeight);
        }
    }
}
