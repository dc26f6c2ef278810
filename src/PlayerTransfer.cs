/*
 * Plays the transfer with physics off, IdleLeg at -1 and ground IK weight at 0, and calls
 * PlayerTransforming2 on every move tick. Once the base layer's current state is
 * PlayerTransferExit and this clip is past its midpoint, one sound event fires. mHasEnd latches
 * that event until the next entry.
 */
using UnityEngine;

public class PlayerTransfer : StateMachineBehaviour
{
    readonly string NAME_PLAYERTRANSFEREXIT = "PlayerTransferExit";
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    bool mHasEnd = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;

        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        animator.SetFloat(HASH_IDLELEG, -1);
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming2();
        if (!mHasEnd)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(NAME_PLAYERTRANSFEREXIT) && stateInfo.normalizedTime >= 0.5f)
            {
                mHasEnd = true;

                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[25]);
            }
        }
    }
}
