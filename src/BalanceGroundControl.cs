/*
 * Waits out a fall. Each tick adds Time.deltaTime to a timer and fires OnGround once the agent
 * detects ground; otherwise, after DeadTime seconds, it sets the health FSM's IsDead, which the
 * dead-state behaviour polls.
 */
using UnityEngine;

public class BalanceGroundControl : StateMachineBehaviour
{
    [SerializeField]
    private float DeadTime;
    private readonly string NAME_ISDEAD = "IsDead";
    private readonly int HASH_ONGROUND = Animator.StringToHash("OnGround");
    private float mFallTimer;
    private bool mHasEnd;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        mFallTimer = 0;
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mHasEnd)
        {
            return;
        }

        mFallTimer += Time.deltaTime;
        // Ground is checked first, so landing on the tick the timer runs out still counts as a
        // landing.
        if (Const.playerGlobalVariableAgent.PlayerStateDetect.IsGroundedDetect())
        {
            animator.SetTrigger(HASH_ONGROUND);
            mHasEnd = true;
        }
        else if (mFallTimer >= DeadTime)
        {
            Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
            mHasEnd = true;
        }
    }
}
