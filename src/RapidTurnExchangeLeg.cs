/*
 * Calls PlayerTransforming on each move tick while DieState is 0. After the entry transition it
 * sets MoveLeg to 1 once, latched by mHasChange, which OnStateEnter resets.
 */
using UnityEngine;

public class RapidTurnExchangeLeg : StateMachineBehaviour
{
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    bool mHasChange = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasChange = false;
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(animator.GetInteger(HASH_DIESTATE) == 0)
        {
            Const.playerGlobalVariableAgent.PlayerTransforming();

            // In PlayerState 1, upward velocity is removed while horizontal speed is kept, so (2,
            // 1.5, 3) becomes (2, 0, 3). Downward velocity passes through unchanged.
            if (Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y > 0 && animator.GetInteger(HASH_PLAYERSTATE) == 1)
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.x, 0,
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.z);
            }
        }

        if (!animator.IsInTransition(0) && !mHasChange)
        {
            mHasChange = true;
            animator.SetFloat(HASH_MOVELEG, 1.0f);
        }
    }
}
