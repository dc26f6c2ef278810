/*
 * Turns the player toward the find-way point until the player arrives or gives input. Entry
 * cancels archery: it empties the bow animator, disables aim IK, hides the bow and returns any
 * live arrow to its pool. It also shows the sword if the player has one. After that, each
 * root-motion tick steers on the horizontal plane and fires End once.
 */
using UnityEngine;

public class FindWayDetect : StateMachineBehaviour
{
    bool mHasEnd;

    readonly string NAME_EMPTY = "Empty";
    readonly int HASH_END = Animator.StringToHash("End");

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0);
        Const.playerGlobalVariableAgent.setAimIKEnable(false);
        Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);
        // ArrowFSM is static, so the arrow is pooled and the field is nulled here to leave no
        // stale reference behind for other states.
        if(PlayerGlobalVariableAgent.ArrowFSM != null)
        {
            Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
            PlayerGlobalVariableAgent.ArrowFSM = null;
        }
        if(Const.playerGlobalVariableAgent.HasSword)
        {
            Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(true);
        }
        animator.SetLayerWeight(5, 0);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerTransforming();
        if(mHasEnd)
        {
            return;
        }

        Vector3 temp = Const.playerGlobalVariableAgent.FindWayPoint.position - Const.player.transform.position;
        // Dropping the y component keeps the look rotation upright, so steering happens only
        // around the vertical axis.
        temp = Vector3.Scale(temp, new Vector3(1, 0, 1)).normalized;

        Quaternion tempa = Quaternion.LookRotation(temp, Vector3.up);
        // The Lerp factor deltaTime*20 depends on frame rate: at 60 fps it covers about a third of
        // the remaining angle per tick. Below 20 fps the factor exceeds 1, Lerp clamps it, and the
        // rotation snaps.
        Quaternion temps = Quaternion.Lerp(Const.player.transform.rotation, tempa, Time.deltaTime * 20);
        Const.player.transform.rotation = temps;
        // Arrival uses horizontal distance only, within a 0.2 unit radius, so a height difference
        // does not stop the state from ending.
        if(Vector3.Distance(Vector3.Scale(Const.player.transform.position, new Vector3(1, 0, 1)), Vector3.Scale(Const.playerGlobalVariableAgent.FindWayPoint.position, new Vector3(1, 0, 1))) <= .2f)
        {
            animator.SetTrigger(HASH_END);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= .5f)
        {
            // Stick input with a magnitude of 0.5 or more lets the player break out early with the
            // same End trigger.
            mHasEnd = true;
            animator.SetTrigger(HASH_END);
        }
    }
}
