/*
 * Waits for the player to reach the ground after a drop. On entry friction is turned on, and each
 * update probes for ground within 0.05 units until it is found.
 */
using UnityEngine;

public class GroundDetect : StateMachineBehaviour
{
    bool mHasEnd;//是否已经结束了逻辑代码了

    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_ONGROUND = Animator.StringToHash("OnGround");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The latch is set on landing, so the leg parameters and the OnGround trigger are sent
        // only once per entry.
        if (mHasEnd)
        {
            return;
        }

        //跳跃落地的着地判定

        if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.05f))
        {
            Debug.Log("趴下着地");
            animator.SetFloat(HASH_MOVELEG, 1);
            animator.SetFloat(HASH_IDLELEG, -1);
            animator.SetTrigger(HASH_ONGROUND);

            mHasEnd = true;
        }
    }
}
