/*
 * Plays the drop from an edge. Entry shows the normal sword, and root motion moves and rotates the
 * player directly. At 80% of the clip, a one-shot check sets the forward entry type and returns
 * PlayerState to Idle.
 */
using UnityEngine;

public class EdgeDownControl : StateMachineBehaviour
{
    bool mHasEnd;

    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.SwordAppear(true, (int)PlayerConst.SwordType.Normal);
        mHasEnd = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }

        if(stateInfo.normalizedTime >= .8f)
        {
            // EntryType is written to the shared player animator, while PlayerState goes to the
            // animator passed in; these are the same only when this behaviour sits on the player
            // animator.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.EntryType.Forward);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Idle);
            mHasEnd = true;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Position adds up the per-frame delta, but rotation takes rootRotation outright,
        // overwriting any other rotation set this frame.
        Const.player.transform.position += animator.deltaPosition;
        Const.player.transform.rotation = animator.rootRotation;
    }
}
