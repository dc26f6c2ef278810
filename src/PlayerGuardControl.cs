/*
 * On entering the guard state, re-enables friction, physics and ground IK and cancels archery the
 * same way PlayerBeaten and ResetPlayer do. It clears the archery flag, turns off aim IK, resets
 * the bow animator to Empty, hides the bow and returns any live arrow to its pool. Leaving the
 * state clears the interacting flag.
 */
using UnityEngine;

public class PlayerGuardControl : StateMachineBehaviour
{
    readonly string NAME_EMPTY = "Empty";
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(true);
        Debug.Log("弓箭消失");
        PlayerConst.rIsArcheryState = false;
        Const.playerGlobalVariableAgent.setAimIKEnable(false);
        Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0.0f);
        Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

        if (PlayerGlobalVariableAgent.ArrowFSM != null)
        {
            Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
            PlayerGlobalVariableAgent.ArrowFSM = null;
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        PlayerConst.rInteracting = false;
    }
}
