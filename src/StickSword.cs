/*
 * Plants the player's sword during an attack state. While adjusting, each tick pulls the player
 * onto the agent's ClosedStickPoint. From 45% of a Stick-tagged clip it plants once. With no stick
 * point it runs both detectors and plants in front or below according to AttackState; with a stick
 * point it plants on that point or on its parent. A plant spawns a pooled sword, hides the held
 * one, wires the spawned sword's FSM and sends Stick to the target's FSM. Afterwards the state
 * waits for PlayerState 8 at 90% and returns to PlayerState 1.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class StickSword : StateMachineBehaviour
{
    private readonly Vector3 NormalVector = new Vector3(1, 0, 1);
    private readonly string EVENT_BREAK = "break";
    private readonly string EVENT_STICKFRONT = "面前插剑";
    private readonly string EVENT_STICKDOWN = "脚下插剑";
    private readonly string EVENT_STICK = "Stick";
    private readonly string EVENT_COLLIDERSELECT = "ColliderSelect";
    private readonly string BOOL_FRONT = "可插面前";
    private readonly string BOOL_DOWN = "可插脚下";
    private readonly string NAME_STICKDOWNGAMEOBJECT = "脚下被插物体";
    private readonly string NAME_GENERATESWORD = "生成的光剑";
    private readonly string NAME_SWORDDETECT = "SwordDetect";
    private readonly string TAG_STICK = "Stick";
    private readonly string FSM_FSM = "FSM";
    private readonly string FSM_BOMBSWORD = "爆炸光剑";
    private readonly string OBJECT_AIMPOINT = "定位点";
    private readonly string OBJECT_GAMEPLAYER = "GamePlayer";
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_ATTACK = Animator.StringToHash("Attack");
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    /// <summary>
    /// FSM of the most recently spawned sword, used only within a single plant.
    /// </summary>
    private PlayMakerFSM SwordDetectFSM;
    /// <summary>
    /// Set once the plant step has run, whether or not a sword was placed; after that only the
    /// return to PlayerState 1 is handled.
    /// </summary>
    private bool mHasEnd;
    /// <summary>
    /// True until the player has reached ClosedStickPoint; cleared only on arrival.
    /// </summary>
    private bool mAdjust;
    /// <summary>
    /// Limits the return to PlayerState 1 to a single time per entry.
    /// </summary>
    private bool mActinOnce;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mActinOnce = false;
        mHasEnd = false;
        mAdjust = true;
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (true == mHasEnd)
        {
            // Waits for PlayerState 8 and 90% of the clip, then returns to state 1 once, with the
            // same leg blend values BalanceDeadControl sets.
            if ((8 == animator.GetInteger(HASH_PLAYERSTATE)) && (stateInfo.normalizedTime >= 0.9f) && !mActinOnce)
            {
                mActinOnce = true;
                animator.SetInteger(HASH_PLAYERSTATE, 1);
                animator.SetFloat(HASH_IDLELEG, -1);
                animator.SetFloat(HASH_MOVELEG, 1);
            }

            return;
        }

        // Moves at 1000 units and degrees per second, about 16.7 per frame at 60 fps, so the pull
        // is near instant. Within 0.1 it snaps exactly onto the point and stops adjusting.
        if (null != Const.playerGlobalVariableAgent.ClosedStickPoint && mAdjust)
        {
            // Scaling by (1, 0, 1) flattens the point's forward so the player stays upright.
            Vector3 mVector = Vector3.Scale(Const.playerGlobalVariableAgent.ClosedStickPoint.forward, NormalVector);
            Quaternion mQuaternion = Quaternion.LookRotation(mVector, Vector3.up);
            Vector3 mVector3 = Const.playerGlobalVariableAgent.ClosedStickPoint.position; ;
            Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation, mQuaternion, Time.deltaTime * 1000);
            Const.player.transform.position = Vector3.MoveTowards(Const.player.transform.position, mVector3, Time.deltaTime * 1000);
            if (Vector3.Distance(Const.player.transform.position, mVector3) <= 0.1f)
            {
                Const.player.transform.rotation = mQuaternion;
                Const.player.transform.position = mVector3;
                mAdjust = false;
            }
        }

        // The plant waits until the clip is 45% in, not in a layer-0 transition, on a Stick-tagged
        // state, and with PlayerState not already 1. Every branch below sets mHasEnd, so it runs
        // once.
        if ((stateInfo.normalizedTime >= 0.45f) && !animator.IsInTransition(0) && stateInfo.IsTag(TAG_STICK) && (1 != animator.GetInteger(HASH_PLAYERSTATE)))
        {
            // The speed clear is requested on the plant tick, before a branch is chosen.
            PlayerConst.rSpeedClear = true;
            if (null == Const.playerGlobalVariableAgent.ClosedStickPoint)
            {

                // Both detectors run before the shared PlayerConst flags and target objects are
                // read below.
                Const.playerGlobalVariableAgent.StickSwordFrontDetect.StickRaycastDetect();
                Const.playerGlobalVariableAgent.StickSwordDownDetect.StickRaycastDetect();
                // AttackState 3 plants in front and 4 plants below, each only if its flag allows
                // it. Any other case ends without placing a sword.
                if ((3 == animator.GetInteger(HASH_ATTACKSTATE)) && (true == PlayerConst.rCanStickFront))
                {
                    mHasEnd = true;
                    // Every plant first clears HasSword and hides the sword-line detector.
                    Const.playerGlobalVariableAgent.HasSword = false;
                    Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);
                    // Spawned from the pool at the held sword's pose, then moved to
                    // CurrentStickSwordPosition.
                    GameObject mGameobject = Const.getPool(Const.playerGlobalVariableAgent.SwordPrefab).FastInstantiate(Const.playerGlobalVariableAgent.PlayerSword.position, Const.playerGlobalVariableAgent.PlayerSword.rotation, null);
                    mGameobject.transform.position = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.position;
                    mGameobject.transform.rotation = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.rotation;
                    Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
                    // SetShineSwitch(1, 0) and audio event 8 go out with every plant.
                    Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[8]);
                    // A front plant closer than 0.5 is pushed out along the sword's up axis to
                    // that distance; an offset of 0.2 moves it 0.3.
                    if (PlayerConst.rDistanceOffset < 0.5f)
                    {
                        float mOffSetDistance = 0.5f - PlayerConst.rDistanceOffset;
                        mGameobject.transform.position += mGameobject.transform.up * mOffSetDistance;
                    }

                    // The spawned sword's FSM gets the player object and the front flag before
                    // ColliderSelect is sent, so that event sees both set.
                    SwordDetectFSM = mGameobject.transform.Find(NAME_SWORDDETECT).gameObject.FindFSM(FSM_BOMBSWORD);
                    SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_GAMEPLAYER).Value = Const.playerGlobalVariableAgent.PlayerAnimator.gameObject;
                    SwordDetectFSM.FsmVariables.GetFsmBool(BOOL_FRONT).Value = PlayerConst.rCanStickFront;
                    SwordDetectFSM.SendEvent(EVENT_COLLIDERSELECT);

                    // Parenting the aim point to the target makes it follow that object.
                    SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value.transform.SetParent(PlayerConst.rStickFrontGameObject.transform);
                    // PlayMaker event data is global and read by the next sent event, so it is set
                    // just before Stick goes to the target's FSM.
                    Fsm.EventData.GameObjectData = SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value;
                    // Stick is sent only if the target has an FSM named FSM.
                    if (true == PlayerConst.rStickFrontGameObject.FindFSM(FSM_FSM))
                    {
                        PlayerConst.rStickFrontGameObject.FindFSM(FSM_FSM).SendEvent(EVENT_STICK);
                    }
                    Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
                }
                else if ((4 == animator.GetInteger(HASH_ATTACKSTATE)) && (true == PlayerConst.rCanStickDown))
                {
                    mHasEnd = true;
                    Const.playerGlobalVariableAgent.HasSword = false;
                    Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);
                    GameObject mGameobject = Const.getPool(Const.playerGlobalVariableAgent.SwordPrefab).FastInstantiate(Const.playerGlobalVariableAgent.PlayerSword.position, Const.playerGlobalVariableAgent.PlayerSword.rotation, null);
                    mGameobject.transform.position = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.position;
                    mGameobject.transform.rotation = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.rotation;
                    Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
                    Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[8]);

                    SwordDetectFSM = mGameobject.transform.Find(NAME_SWORDDETECT).gameObject.FindFSM(FSM_BOMBSWORD);
                    SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_GAMEPLAYER).Value = Const.playerGlobalVariableAgent.PlayerAnimator.gameObject;
                    SwordDetectFSM.FsmVariables.GetFsmBool(BOOL_DOWN).Value = PlayerConst.rCanStickDown;
                    SwordDetectFSM.SendEvent(EVENT_COLLIDERSELECT);

                    SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value.transform.SetParent(PlayerConst.rStickDownGameObject.transform);
                    Fsm.EventData.GameObjectData = SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value;
                    if (true == PlayerConst.rStickDownGameObject.FindFSM(FSM_FSM))
                    {
                        PlayerConst.rStickDownGameObject.FindFSM(FSM_FSM).SendEvent(EVENT_STICK);
                    }
                    Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
                }
                else
                {
                    // Nothing was plantable, so the state ends and the held sword stays shown.
                    mHasEnd = true;
                }

                // The shared detection results are cleared after every attempt without a stick
                // point, so they cannot carry over to the next plant.
                PlayerConst.rStickFrontGameObject = null;
                PlayerConst.rStickDownGameObject = null;
                PlayerConst.rCanStickDown = false;
                PlayerConst.rCanStickFront = false;
            }
            else if (null == Const.playerGlobalVariableAgent.ClosedStickPoint.parent)
            {
                mHasEnd = true;
                Const.playerGlobalVariableAgent.HasSword = false;
                Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);
                GameObject mGameobject = Const.getPool(Const.playerGlobalVariableAgent.SwordPrefab).FastInstantiate(Const.playerGlobalVariableAgent.PlayerSword.position, Const.playerGlobalVariableAgent.PlayerSword.rotation, null);
                mGameobject.transform.position = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.position;
                mGameobject.transform.rotation = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.rotation;
                Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
                Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[8]);

                SwordDetectFSM = mGameobject.transform.Find(NAME_SWORDDETECT).gameObject.FindFSM(FSM_BOMBSWORD);
                SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_GAMEPLAYER).Value = Const.playerGlobalVariableAgent.PlayerAnimator.gameObject;
                SwordDetectFSM.SendEvent(EVENT_COLLIDERSELECT);

                SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value.transform.SetParent(Const.playerGlobalVariableAgent.ClosedStickPoint);
                Fsm.EventData.GameObjectData = SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value;
                if (true == Const.playerGlobalVariableAgent.ClosedStickPoint.gameObject.FindFSM(FSM_FSM))
                {
                    Const.playerGlobalVariableAgent.ClosedStickPoint.gameObject.FindFSM(FSM_FSM).SendEvent(EVENT_STICK);
                }
                Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
            }
            else
            {
                mHasEnd = true;
                Const.playerGlobalVariableAgent.HasSword = false;
                Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(false);
                GameObject mGameobject = Const.getPool(Const.playerGlobalVariableAgent.SwordPrefab).FastInstantiate(Const.playerGlobalVariableAgent.PlayerSword.position, Const.playerGlobalVariableAgent.PlayerSword.rotation, null);
                mGameobject.transform.position = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.position;
                mGameobject.transform.rotation = Const.playerGlobalVariableAgent.CurrentStickSwordPosition.rotation;
                Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
                Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[8]);

                SwordDetectFSM = mGameobject.transform.Find(NAME_SWORDDETECT).gameObject.FindFSM(FSM_BOMBSWORD);
                SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_GAMEPLAYER).Value = Const.playerGlobalVariableAgent.PlayerAnimator.gameObject;
                SwordDetectFSM.SendEvent(EVENT_COLLIDERSELECT);

                SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value.transform.SetParent(Const.playerGlobalVariableAgent.ClosedStickPoint.parent);
                Fsm.EventData.GameObjectData = SwordDetectFSM.FsmVariables.GetFsmGameObject(OBJECT_AIMPOINT).Value;
                if (true == Const.playerGlobalVariableAgent.ClosedStickPoint.parent.gameObject.FindFSM(FSM_FSM))
                {
                    Const.playerGlobalVariableAgent.ClosedStickPoint.parent.gameObject.FindFSM(FSM_FSM).SendEvent(EVENT_STICK);
                }
                Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
            }
        }
    }
}
