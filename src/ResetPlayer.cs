/*
 * Rebuilds the player's default setup on entering this state. It fires one sound event, stops
 * three others, clears movement triggers and detaches the player from any parent. It then exits
 * both climb states, restores the capsule and physics, removes sword, bow and arrow, and hides
 * attack effects. Finally it subtracts one health FSM float from curBlood and sends Rebirth to the
 * health FSM. Ground IK is left off at weight 0 during the state, and the weight returns to 1 on
 * exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ResetPlayer : StateMachineBehaviour
{
    readonly string NAME_STICKIDLE = "StickIdle";
    readonly string NAME_EMPTY = "Empty";
    readonly string NAME_STOREPARTICLE = "StoreParticle";
    readonly string NAME_CURRENTBLOOD = "curBlood";
    readonly string NAME_FALLDOWNDROPBLOOD = "跌落掉血";
    readonly string BOOL_ISDEAD = "IsDead";
    readonly string BOOL_ISFALL = "IsFall";
    readonly string EVENT_REBIRTH = "Rebirth";
    readonly string EVENT_BREAK = "break";
    readonly string EVENT_DISAPPEAR = "消失";
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACK = Animator.StringToHash("Attack");
    readonly int HASH_ONGROUND = Animator.StringToHash("OnGround");
    readonly int HASH_ROLL = Animator.StringToHash("Roll");
    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_STOP = Animator.StringToHash("Stop");
    readonly int HASH_BEGIN = Animator.StringToHash("Begin");
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[46]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[38]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[16]);
        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);


        animator.ResetTrigger(HASH_ONGROUND);
        animator.SetBool(HASH_ROLL, false);
        animator.ResetTrigger(HASH_END);
        animator.ResetTrigger(HASH_STOP);
        animator.ResetTrigger(HASH_ABUTTON);
        animator.SetBool(HASH_BEGIN, false);

        PlayerConst.rCanBeHit = false;
        PlayerConst.rInteracting = false;

        // Clearing the parent first means a local scale of one is also a world scale of one,
        // whatever the former parent's scale was.
        Const.player.transform.parent = null;
        Const.player.transform.localScale = Vector3.one;
        PlayerConst.rGlobalTimeing = 100;
        Const.playerGlobalVariableAgent.ClimbEdgeState.SetClimbExit();
        Const.playerGlobalVariableAgent.ClimbLadderState.SetClimbExit();

        Const.playerGlobalVariableAgent.PlayerReceiveFSM.enabled = true;
        Const.playerGlobalVariableAgent.PlayerHealthFSM.enabled = true;

        animator.speed = 1;
        animator.SetBool(HASH_ATTACK, false);
        animator.SetInteger(HASH_PLAYERSTATE, 1);
        Const.playerGlobalVariableAgent.ClimbLadderState.mClimbLadderType = ClimbLadderType.ClimbEnd;
        // These lines undo PlayerBeaten's DieState 3 setup. They turn root motion off, re-enable
        // the head collider, and set a Y-axis capsule (direction 1) of normal height, centered at
        // half its height, with radius 0.35.
        Const.playerGlobalVariableAgent.PlayerAnimator.applyRootMotion = false;
        Const.playerGlobalVariableAgent.PlayerHeadCollider.GetComponent<SphereCollider>().enabled = true;
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        Const.playerGlobalVariableAgent.PlayerCapsule.direction = 1;
        Const.playerGlobalVariableAgent.PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal / 2, 0);
        Const.playerGlobalVariableAgent.PlayerCapsule.radius = 0.35f;
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setFrictionEnable(true);
        // Ground IK stays off with weight 0 for the whole state, and OnStateExit sets the weight
        // back to 1.
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);
        Const.playerGlobalVariableAgent.SetDisableControl(false);
        // BeSpiderLock is cleared here, so NormalState's check will re-enable physics, ground IK
        // and friction on its next entry.
        Const.playerGlobalVariableAgent.HasSword = false;
        Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);
        Const.playerGlobalVariableAgent.CanArchery = true;
        Const.playerGlobalVariableAgent.BeSpiderLock = false;
        Const.playerGlobalVariableAgent.CanRotate = false;
        PlayerConst.rPlayerHasDead = false;

        Debug.Log("弓箭消失");
        PlayerConst.rIsArcheryState = false;
        Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
        Const.playerGlobalVariableAgent.SwordAnimator.Play(NAME_STICKIDLE, 0, 0.0f);
        Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0.0f);
        Const.playerGlobalVariableAgent.setAimIKEnable(false);
        Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

        // Returns any live arrow to its pool and clears the static reference, as PlayerBeaten
        // does.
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
        // The result is floored at 0: curBlood 30 minus 50 gives -20, which is stored as 0, while
        // 100 minus 20 leaves 80. Both FSM bools are cleared before Rebirth is sent, so they
        // already hold false when the event goes out.
        Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value -=
            Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_FALLDOWNDROPBLOOD).Value;
        if (Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value < 0)
        {
            Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value = 0;
        }
        Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value = false;
        Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISFALL).Value = false;
        Const.playerGlobalVariableAgent.PlayerHealthFSM.SendEvent(EVENT_REBIRTH);
        Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0); //主角临死状态下重置类型.
        Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
        Const.player.transform.parent = null;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo  animatorStateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(1);
    }
}
