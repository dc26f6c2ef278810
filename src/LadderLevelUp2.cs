/*
 * Performs the same level step as LadderLevelUp but tests canLevelUp(2). On entry it fires event
 * 20 for a state tagged LadderLeftHand or event 19 for LadderRightHand, plus event 17 every time.
 * On exit it snaps the player to the ladder's climb-up x and z at the current level height, unless
 * isEndClimbUp is set.
 */
using UnityEngine;
using UnityEngine.Events;
using AnimatorUtils;

public class LadderLevelUp2 : StateMachineBehaviour
{
    readonly string TAG_LADDERLEFTHAND = "LadderLeftHand";
    readonly string TAG_LADDERRIGHTHAND = "LadderRightHand";
    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMDOWN = Animator.StringToHash("isEndClimbDown");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A state with neither tag fires only event 17.
        if (stateInfo.IsTag(TAG_LADDERLEFTHAND))
        {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[20]);
        }
        else if(stateInfo.IsTag(TAG_LADDERRIGHTHAND))
        {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[19]);
        }

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[17]);

        // The climb is marked ended when canLevelUp(2) is false, and levelUp still runs once in
        // that case.
        if (((ClimbableLadder)PlayerConst.rCurrentClimbableObject).canLevelUp(2))
        {
            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).levelUp();
            animator.SetBool(HASH_ISENDCLIMDOWN, false);
        }
        else
        {
            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).levelUp();
            animator.SetBool(HASH_ISENDCLIMUP, true);
            animator.SetBool(HASH_ISENDCLIMDOWN, false);
        }

    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reading isEndClimbUp at exit means the flag set on entry decides whether the position is
        // snapped.
        if (!animator.GetBool(HASH_ISENDCLIMUP))
        {
            Const.player.transform.position = new Vector3(((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.x,
                                                           ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).getCurLevelHeight(),
                                                           ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.z);
        }
    }
}
