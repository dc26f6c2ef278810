/*
 * Returns the player from the ladder to normal movement over the course of its animation state.
 * OnStateUpdate fires event 19 as normalized time passes 0.2, 0.4 and 0.6, with state counting the
 * steps. At 0.8 it restores physics, ground IK and friction, zeroes velocity, sets PlayerState to
 * 1, and sets mHasEnd to stop further work until the next entry.
 */
using UnityEngine;
using UnityEngine.Events;
using AnimatorUtils;

public class LadderToNormalExit : StateMachineBehaviour
{
    bool mHasEnd;
    int state;

    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        state = 0;
        animator.SetFloat(HASH_IDLELEG, -1);
        animator.SetFloat(HASH_MOVELEG, 1);

        PlayerConst.rSpeedClear = true;
    }

    /// <summary>
    /// The checks run from the highest step down, so each update advances state by at most one. For
    /// example, an update at 0.7 with state 0 fires one event and sets state to 1, and the next two
    /// updates fire the rest. Reaching 0.8 first ends the state, and any events not yet fired are
    /// dropped.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mHasEnd) return;
        if (stateInfo.normalizedTime >= 0.6f && state == 2)
        {
            state = 3;
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[19]);
        }
        if (stateInfo.normalizedTime >= 0.4f && state == 1)
        {
            state = 2;
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[19]);
        }
        if (stateInfo.normalizedTime >= 0.2f && state == 0)
        {
            state = 1;
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[19]);
        }
        if (stateInfo.normalizedTime >= 0.8f)
        {
            Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
            Const.playerGlobalVariableAgent.setGroundIKEnable(true);
            Const.playerGlobalVariableAgent.setFrictionEnable(true);
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;

            animator.SetInteger(HASH_PLAYERSTATE, 1);
            mHasEnd = true;
        }
    }
}
