/*
 * Raises the current ladder by one level each time its animation state is entered. On leaving, it
 * snaps the player to the ladder's climb-up x and z at the new level height.
 * PlayerConst.rCurrentClimbableObject must hold a ClimbableLadder, since every access casts it.
 */
using UnityEngine;
using UnityEngine.Events;
using AnimatorUtils;

public class LadderLevelUp : StateMachineBehaviour
{
    readonly int HASH_ISENDCLIMUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMDOWN = Animator.StringToHash("isEndClimbDown");

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[17]);

        // levelUp runs in both branches. When canLevelUp(1) is false, isEndClimbUp is also set,
        // which ends the climb after this step.
        if (((ClimbableLadder)PlayerConst.rCurrentClimbableObject).canLevelUp(1))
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
        // The snap is skipped once isEndClimbUp is set, so the step that ends the climb leaves the
        // position as it is.
        if (!animator.GetBool(HASH_ISENDCLIMUP))
        {
            Const.player.transform.position = new Vector3(((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.x,
                                                           ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).getCurLevelHeight(),
                                                           ((ClimbableLadder)PlayerConst.rCurrentClimbableObject).climbUpTrans.transform.position.z);
        }
        
    }

}
