/*
 * Runs the start of an edge interaction. Entry picks one of two EdgeBegin variants at random and
 * snaps the player to the stored target pose, and each update pins that pose again. If the input
 * points along the hit object's forward before 90% of the clip, it sets Back and restores physics
 * and ground IK. Exit clears the interacting flag.
 */
using UnityEngine;

public class EdgeBeginControl : StateMachineBehaviour
{
    AnimatorUtils.TransitionMatching mEdgeMatching;
    bool mHasEnd;
    bool mIsTransform;

    readonly string TRANSITION_ANYSTATEEDGEBEGIN = "AnyState -> EdgeBegin";

    readonly int HASH_INVERACTIVESTATE = Animator.StringToHash("InteractiveState");
    readonly int HASH_BACK = Animator.StringToHash("Back");
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The integer Random.Range excludes its maximum, so the index is 0 or 1, an even split
        // between the two variants.
        int InterActiveIndex = Random.Range(0, 2);
        if(InterActiveIndex == 0) animator.SetInteger(HASH_INVERACTIVESTATE, (int)PlayerConst.InteractiveState.EdgeBegin);
        else animator.SetInteger(HASH_INVERACTIVESTATE, (int)PlayerConst.InteractiveState.EdgeBegin2);

        mHasEnd = false;
        mIsTransform = true;

        Const.player.transform.position = PlayerConst.rTargetPosition;
        Const.player.transform.rotation = PlayerConst.rTargetRotation;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        PlayerConst.rInteracting = false;
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }

        // Pinned again on every update until backing off, which holds the player at the edge
        // anchor whatever root motion or physics do.
        Const.player.transform.position = PlayerConst.rTargetPosition;
        Const.player.transform.rotation = PlayerConst.rTargetRotation;

        // A positive dot product means the input is within 90 degrees of the hit transform's
        // forward. Once the clip passes 90%, input no longer triggers backing off.
        if(Vector3.Dot(PlayerConst.Hit.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) > 0 && stateInfo.normalizedTime < .9f)
        {
            animator.SetBool(HASH_BACK, true);
            animator.SetFloat(HASH_IDLELEG, -1);
            Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
            Const.playerGlobalVariableAgent.setGroundIKEnable(true);
            mHasEnd = true;
        }
    }
}
