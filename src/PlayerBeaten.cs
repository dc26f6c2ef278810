/*
 * Handles the player's hit-reaction state, with most branches chosen by the DieState integer. On
 * entry it stops three sound events and re-enables the receive and health FSMs. It restores the
 * capsule and physics, cancels archery and attack effects, clears pending triggers, then adjusts
 * colliders and PlayerState for the current DieState. Each move tick keeps the attack objects off
 * and, for DieState 2, turns the player away from the stored attack direction. It also fires one
 * sound event once a DieState-specific point of the clip is passed. Exit clears triggers, gives
 * control back and sets DieState to 0.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayerBeaten : StateMachineBehaviour
{
    readonly string NAME_EMPTY = "Empty";
    readonly string NAME_STOREPARRICLE = "StoreParticle";
    readonly string NAME_ATTACKDIRECTION = "attackDirection";
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_ROLL = Animator.StringToHash("Roll");
    readonly int HASH_DOWN = Animator.StringToHash("Down");
    readonly int HASH_JUMPDOWN = Animator.StringToHash("JumpDown");
    readonly int HASH_ARCHERY = Animator.StringToHash("Archery");
    readonly int HASH_STOP = Animator.StringToHash("Stop");
    readonly int HASH_ATTACK = Animator.StringToHash("Attack");
    readonly int HASH_BEGIN = Animator.StringToHash("Begin");
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    /// <summary>
    /// Keeps OnStateMove's sound event to one per entry. It is reset in OnStateEnter because the
    /// same behaviour instance serves every entry of the state.
    /// </summary>
    bool mHasEnd = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Playback speed is reset so the normalizedTime thresholds in OnStateMove are reached at
        // the clip's own pace.
        animator.speed = 1;
        mHasEnd = false;

        PlayerConst.rInteracting = false;
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[38]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[16]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);

        Const.playerGlobalVariableAgent.PlayerReceiveFSM.enabled = true;
        Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;

        Const.playerGlobalVariableAgent.ClimbLadderState.mClimbLadderType = ClimbLadderType.ClimbEnd;
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal / 2, 0);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        Const.playerGlobalVariableAgent.CanRotate = false;
        animator.SetBool(HASH_ATTACK, false);
        // DieState 3 skips this write, and the block further down sets PlayerState to 5. DieState
        // 5 is set to 1 here and then overwritten with 5 by that same block.
        if (animator.GetInteger(HASH_DIESTATE) != 3)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
        }

        Debug.Log("弓箭消失");
        PlayerConst.rIsArcheryState = false;
        Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0.0f);
        Const.playerGlobalVariableAgent.setAimIKEnable(false);
        Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

        // Returns a live arrow to its pool and clears the static reference, so later states find
        // no arrow. With no arrow out, nothing happens.
        if (PlayerGlobalVariableAgent.ArrowFSM != null)
        {
            Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
            PlayerGlobalVariableAgent.ArrowFSM = null;
        }

        animator.SetLayerWeight(5, 0);

        Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
        Const.playerGlobalVariableAgent.TouchAttackObject.SetActive(false);
        Const.playerGlobalVariableAgent.PlayerSwordSmoothTrail.Emit = false;
        Const.playerGlobalVariableAgent.StoreLight.SetActive(false);
        animator.ResetTrigger(HASH_ABUTTON);
        animator.ResetTrigger(HASH_ARCHERY);
        animator.ResetTrigger(HASH_DOWN);
        animator.ResetTrigger(HASH_END);
        animator.ResetTrigger(HASH_STOP);
        animator.SetBool(HASH_ROLL, false);
        animator.ResetTrigger(HASH_JUMPDOWN);
        animator.SetBool(HASH_BEGIN, false);
        // DieState 3 hands movement to root motion and collapses the capsule to zero size at the
        // origin, overriding the normal capsule set above. ResetPlayer later restores radius 0.35
        // and the head collider.
        if (animator.GetInteger(HASH_DIESTATE) == 3)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.applyRootMotion = true;
            Const.playerGlobalVariableAgent.PlayerHeadCollider.GetComponent<SphereCollider>().enabled = false;
            Const.playerGlobalVariableAgent.PlayerCapsule.center = Vector3.zero;
            Const.playerGlobalVariableAgent.PlayerCapsule.radius = 0;
            Const.playerGlobalVariableAgent.PlayerCapsule.height = 0;
        }

        // DieState 4 turns physics and friction back off after the common setup enabled them, so
        // these later calls decide the final state.
        if (animator.GetInteger(HASH_DIESTATE) == 4)
        {
            Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
            Const.playerGlobalVariableAgent.setFrictionEnable(false);
        }

        if (animator.GetInteger(HASH_DIESTATE) == 3 || animator.GetInteger(HASH_DIESTATE) == 5)
        {
            animator.SetInteger(HASH_PLAYERSTATE, 5);
        }

        if (animator.GetInteger(HASH_DIESTATE) != 3 && animator.GetInteger(HASH_DIESTATE) != 5
                        && Const.playerGlobalVariableAgent.HasSword)
        {
            Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(true);
        }
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Re-asserts PlayerState 1 each frame after transitions end, except for DieState 3 and 5.
        if (animator.GetInteger(HASH_DIESTATE) != 3 && animator.GetInteger(HASH_DIESTATE) != 5 && !animator.IsInTransition(0))
        {
            animator.SetInteger(HASH_PLAYERSTATE, 1);
        }

        Const.playerGlobalVariableAgent.ThumpAttackObject.SetActive(false);
        Const.playerGlobalVariableAgent.TouchAttackObject.SetActive(false);
        // Negating the attack direction and dropping y gives a horizontal heading. For example,
        // (0.6, 0.3, 0.8) becomes (-0.6, 0, -0.8), already unit length. A Lerp factor of
        // deltaTime*20 closes about a third of the remaining gap per frame at 60 fps (1/60*20 ≈
        // 0.33).
        if (animator.GetInteger(HASH_DIESTATE) == 2)
        {
            Vector3 v = -Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmVector3(NAME_ATTACKDIRECTION).Value;
            v = Vector3.Scale(v, new Vector3(1, 0, 1));
            v = v.normalized;
            Quaternion slopRotation = Quaternion.LookRotation(v, Vector3.up);
            Quaternion rRotation = Quaternion.Lerp(Const.player.transform.rotation, slopRotation, Time.deltaTime * 20);
            Const.player.transform.rotation = rRotation;
        }

        // Every branch checks mHasEnd first, so at most one event fires per entry. The thresholds
        // are 0.26, 0.56 and 0.2 of the clip for DieState 5, 3 and 2. DieState 5 and 3 fire event
        // 47, and DieState 2 fires event 48.
        if (!mHasEnd && animator.GetInteger(HASH_DIESTATE) == 5 && stateInfo.normalizedTime >= 0.26f)
        {
            mHasEnd = true;

            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[47]);
        }
        else if (!mHasEnd && animator.GetInteger(HASH_DIESTATE) == 3 && stateInfo.normalizedTime >= 0.56f)
        {
            mHasEnd = true;

            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[47]);
        }
        else if (!mHasEnd && animator.GetInteger(HASH_DIESTATE) == 2 && stateInfo.normalizedTime >= 0.2f)
        {
            mHasEnd = true;

            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[48]);
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears the same movement triggers and bools as entry, so none queued during the reaction
        // carries into the next state.
        animator.ResetTrigger(HASH_ARCHERY);
        animator.ResetTrigger(HASH_DOWN);
        animator.ResetTrigger(HASH_END);
        animator.ResetTrigger(HASH_STOP);
        animator.SetBool(HASH_ROLL, false);
        animator.ResetTrigger(HASH_JUMPDOWN);
        animator.SetBool(HASH_BEGIN, false);
        Const.PlayerEnableControl();
        // DieState 0 matches none of the special cases above. The rapid stop and rapid turn
        // behaviours also move the player only while DieState is 0.
        animator.SetInteger(HASH_DIESTATE, 0);
    }
}
