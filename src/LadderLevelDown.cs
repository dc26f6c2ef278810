/*
 * Steps the player one level down a ladder when the state starts. On exit, it snaps the player
 * onto the ladder unless the descent has reached its end.
 */
using UnityEngine;

public class LadderLevelDown : StateMachineBehaviour
{
    readonly string TAG_LADDERSLIDE = "LadderSlide";
    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMDOWN = Animator.StringToHash("isEndClimbDown");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The sound event plays only for states tagged LadderSlide.
        if (stateInfo.IsTag(TAG_LADDERSLIDE))
        {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[16]);
        }
        
        // canLevelDown is checked before levelDown, and levelDown runs in both branches. When
        // descending was not possible beforehand, isEndClimbDown is raised as the end-of-descent
        // signal.
        if (((ClimbableLadder)PlayerConst.rCurrentClimbableObject).canLevelDown())
        {
            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).levelDown();
            animator.SetBool(HASH_ISENDCLIMUP, false);
        }
        else
        {
            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).levelDown();//状态机在动作播放完后改变的位置
            animator.SetBool(HASH_ISENDCLIMDOWN, true);
            animator.SetBool(HASH_ISENDCLIMUP, false);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Position takes x and z from climbUpTrans and y from the level height after levelDown, so
        // the player lands exactly on the new level.
        if (animator.GetBool(HASH_ISENDCLIMDOWN) == false)
        {
            Const.player.transform.position = new Vector3(((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.x,
                                                            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).getCurLevelHeight(),
                                                            ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.z);
        }
    }
}
