/*
 * Starts a sword summon when the player asks for one. The summon begins only when all of these
 * hold: the player has no sword, PlayerState is IsMove, IsSlopeMove, IsDash or IsIdle, the
 * base-layer state has one of the tags Normal, Lock, Stick or Crouch, and the Y or X button-down
 * flag is set. It then restarts SummonSwordBegin on the WriteHand layer, turns on the arm shine,
 * and seeds the shared raise-hand weight.
 */
using UnityEngine;

public class SummonSwordControl : StateMachineBehaviour {
    private readonly string NAME_SUMMONSWORDBEGIN = "SummonSwordBegin";
    private readonly string TAG_NORMAL = "Normal";
    private readonly string TAG_LOCK = "Lock";
    private readonly string TAG_STICK = "Stick";
    private readonly string TAG_CROUCH = "Crouch";

    private readonly string EVENT_SHINE = "shine";

    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The HasSword check stops a second summon once SummonSwordSuccess has set the flag.
        if (!Const.playerGlobalVariableAgent.HasSword &&
            (animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerConst.PlayerState.IsMove ||
                animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerConst.PlayerState.IsSlopeMove ||
                animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerConst.PlayerState.IsDash ||
                animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerConst.PlayerState.IsIdle) &&
            (animator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_NORMAL) ||
                animator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_LOCK) ||
                animator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_STICK) ||
                animator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_CROUCH)) &&
            (Const.playerGlobalVariableAgent.InputYButtonDown || Const.playerGlobalVariableAgent.InputXButtonDown)) {
            Debug.Log("开始聚能");
            // A normalized time of 0 restarts the clip from its beginning even if it is already
            // playing.
            animator.Play(NAME_SUMMONSWORDBEGIN, (int)PlayerConst.PlayerLayer.WriteHand, 0);
            Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(0, 1.2f);
            // The seed is just above zero, so SummonSwordBegin raises the weight from nearly
            // nothing rather than from any value left over from an earlier summon.
            PlayerConst.rRaiseHandAnimationWeight = 0.001f;
        }
    }
}
