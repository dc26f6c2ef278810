/*
 * Tracks the interactive objects inside this object's trigger. On each physics step it picks the
 * one nearest the player on the horizontal plane, drives the GameUI hint for it, and starts the
 * matching player action once its input arrives. OnTriggerEnter, OnTriggerStay and OnTriggerExit
 * keep the groups list and InteractiveCount in step. FixedUpdate first drops destroyed or inactive
 * entries, then calls InteractiveSelect to set nearObject and InteractiveCheckNew to act on it.
 * Starting an action writes shared state on PlayerConst (target pose, current object, interacting
 * flag, entry side), sets animator parameters through Const.playerGlobalVariableAgent, and for
 * button-like types hands the pose to InteractiveAnimationPlay. Box pushes are gated by
 * CaseBoxDetect or PushBoxDetect, which also choose the side the player enters from.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Needs a CapsuleCollider on the same GameObject, because Start resizes it without a null check.
/// </summary>
public class InteractiveChecker : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector. Every DelayedButton and TwoWaySwitch start passes it the target
    /// position, rotation, type and object through InteractiveAnimationInit.
    /// </summary>
    public InteractiveAnimationPlay interactiveAnimation;

    /// <summary>
    /// Disable-control flag as it stood at the end of the previous FixedUpdate. Comparing it with
    /// the current flag lets the hint be re-sent on the step control comes back.
    /// </summary>
    private bool lastDisableControl;

    #region Name
    /// <summary>
    /// Input name passed to HardInputManager for the dodge action.
    /// </summary>
    private readonly string INPUT_ABUTTON = "AButton";
    private readonly string NAME_IDLE = "Idle";
    private readonly string NAME_MOVE = "Move";

    private readonly string TAG_CROUCH = "Crouch";

    private readonly string LAYER_INTERACTIVE = "Interactive";

    /// <summary>
    /// Animator parameter IDs hashed once when the component is created, so the animator calls
    /// below pass integers instead of strings.
    /// </summary>
    private readonly int HASH_END = Animator.StringToHash("End");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");
    private readonly int HASH_REVERSE = Animator.StringToHash("Reverse");

    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_INTERACTIVESTATE = Animator.StringToHash("InteractiveState");
    private readonly int HASH_INTERACTIVE = Animator.StringToHash("Interactive");
    private readonly int HASH_PUSH = Animator.StringToHash("Push");
    private readonly int HASH_JUMPTYPE = Animator.StringToHash("JumpType");

    private readonly int HASH_TURN = Animator.StringToHash("Turn");
    private readonly int HASH_COMPOUND = Animator.StringToHash("Compound");
    #endregion
    /// <summary>
    /// Adds to groups minus removals, clamped at zero. FixedUpdate treats zero or less as nothing
    /// in range and closes any open hint.
    /// </summary>
    private int InteractiveCount;
    /// <summary>
    /// Holds the shortest horizontal distance found by InteractiveSelect. It is reset to -10
    /// whenever no candidate is counted.
    /// </summary>
    private float minAngle = -10f;

    /// <summary>
    /// Eligible interactive objects currently inside the trigger, in insertion order. For equally
    /// near entries, InteractiveSelect keeps the earlier one.
    /// </summary>
    List<GameObject> groups = new List<GameObject>();
    /// <summary>
    /// Scratch list of groups indices to drop. It is cleared and refilled each step, always in
    /// ascending order.
    /// </summary>
    List<int> groupIds = new List<int>();

    /// <summary>
    /// Nearest listed object as chosen by the last InteractiveSelect call.
    /// </summary>
    GameObject nearObject;
    /// <summary>
    /// Object whose hint is currently open through GameUI.enter, or null when none is.
    /// </summary>
    GameObject showHintObject;

    /// <summary>
    /// Multiplying component-wise by (1,0,1) zeroes Y, so distances are measured on the XZ plane
    /// only.
    /// </summary>
    Vector3 YZero = new Vector3(1, 0, 1);

    /// <summary>
    /// Counts the first physics steps. FixedUpdate returns while it is 0 or 1 and increments it, so
    /// the third call is the first to do any work.
    /// </summary>
    int sign = 0;

    private void Start()
    {
        // The capsule is set in local space to span y from -1.0 to 2.6 (centre 0.8, plus or minus
        // half the 3.6 height), with radius 1. Trigger contacts with this collider feed the
        // callbacks at the end of the class.
        CapsuleCollider collider = GetComponent<CapsuleCollider>();
        collider.center = new Vector3(0f, 0.8f, 0f);
        collider.height = 3.6f;
        collider.radius = 1f;

        sign = 0;
    }

    private void FixedUpdate()
    {
        if (sign <= 1)
        {
            sign++;
            return;
        }
        // Unity's overloaded == null also matches destroyed objects, so this catches both
        // destroyed entries and entries deactivated while listed.
        groupIds.Clear();
        for (int i = 0; i < groups.Count; i++)
        {
            if (groups[i] == null)
            {
                groupIds.Add(i);
            }
            else
            {
                if (!groups[i].activeInHierarchy)
                {
                    groupIds.Add(i);
                }
            }
        }
        // Removing from the highest stored index down keeps the lower indices pointing at the same
        // entries. For example, with indices [1,3], removing 3 first leaves entry 1 where it was.
        for (int i = groupIds.Count - 1; i >= 0; i--)
        {
            InteractiveCount--;
            if (InteractiveCount < 0)
            {
                InteractiveCount = 0;
            }
            groups.RemoveAt(groupIds[i]);

            // If the object whose hint is shown is still listed, the whole step ends here,
            // skipping selection, the action check and the lastDisableControl update. Otherwise
            // GameUI.leave is called with null and showHintObject is cleared.
            foreach (GameObject item in groups)
            {
                if (showHintObject == item)
                {
                    return;
                }
            }
            GameUI.leave(null);
            showHintObject = null;
        }
        // With nothing counted, the distance is reset and any open hint is closed, passing that
        // object's IInteractiveObject to GameUI.leave.
        if (InteractiveCount <= 0)
        {
            minAngle = -10f;
            if (showHintObject != null)
            {
                GameUI.leave(showHintObject.GetComponent<IInteractiveObject>());
                showHintObject = null;
            }
        }
        // Past the purge, every remaining entry was non-null and active when checked, so
        // InteractiveSelect leaves a non-null nearObject.
        if (groups.Count > 0)
        {
            InteractiveSelect();
            // The flag is true only when the nearest object has an IInteractiveObject and none of
            // DodgeOperate, CaseBox, CaseBoxSpecial or PassiveHint. Those types still get a hint
            // and still reach InteractiveCheckNew.
            if (nearObject.GetComponent<IInteractiveObject>() != null
                && nearObject.GetComponent<DodgeOperate>()==null
                && nearObject.GetComponent<CaseBox>() == null
                && nearObject.GetComponent<CaseBoxSpecial>() == null
                && nearObject.GetComponent<PassiveHint>() == null)
            {
                PlayerConst.rCanInteractive = true;
            }
            else
            {
                PlayerConst.rCanInteractive = false;
            }
            // There are three cases. With no hint shown, one opens for nearObject. With the same
            // object shown, enter is re-sent only when control was disabled last step and is
            // enabled now. With a different object shown, the old hint closes before the new one
            // opens and is recorded.
            if (showHintObject == null)
            {
                showHintObject = nearObject;
                GameUI.enter(showHintObject.GetComponent<IInteractiveObject>());
            }
            else
                if (showHintObject == nearObject)
            {
                    if(lastDisableControl&&!Const.playerGlobalVariableAgent.GetDisableControl())
                {
                    GameUI.enter(nearObject.GetComponent<IInteractiveObject>());
                }
            }
            else
            {
                GameUI.leave(showHintObject.GetComponent<IInteractiveObject>());
                GameUI.enter(nearObject.GetComponent<IInteractiveObject>());
                showHintObject = nearObject;
            }
            // Runs on every step while anything is listed. It acts only when its own state and
            // input checks pass.
            InteractiveCheckNew();
        }
        else
        {
            PlayerConst.rCanInteractive = false;
        }
        // Recorded last so the next step can detect a change from disabled to enabled.
        lastDisableControl = Const.playerGlobalVariableAgent.GetDisableControl();
    }

    /// <summary>
    /// Linear scan for the entry closest to the player on the XZ plane. The first entry seeds
    /// nearObject and the distance, and later entries replace it only when strictly closer. For
    /// example, with the player at (0,7,0), entries at (3,0,4) and (0,9,2) give distances 5 and 2,
    /// so the second wins despite being higher. On an empty list nearObject keeps its old value and
    /// minAngle stays -10.
    /// </summary>
    void InteractiveSelect()
    {
        int i = 0;
        minAngle = -10f;
        foreach(GameObject groupObj in groups)
        {
            if (i == 0)
            {
                nearObject = groupObj;
                Vector3 objPos = Vector3.Scale(groupObj.transform.position, YZero);
                Vector3 playerPos = Vector3.Scale(Const.player.transform.position,YZero);
                minAngle = Vector3.Distance(objPos, playerPos);
            }
            else
            {
                    Vector3 objPos = Vector3.Scale(groupObj.transform.position, YZero);
                    Vector3 playerPos = Vector3.Scale(Const.player.transform.position, YZero);
                    if (Vector3.Distance(objPos, playerPos) < minAngle)
                    {
                        nearObject = groupObj;
                        minAngle = Vector3.Distance(objPos, playerPos);
                    }
            }
            i++;
        }
    }

    /// <summary>
    /// 区域检测
    /// </summary>
    bool RangeDetect(Transform interactive, Transform player)
    {
        // Compares heights only. It is true when the object's Y lies from half a unit below the
        // player to two units above, both bounds included; for a player at y = 1, that is 0.5 to
        // 3.0.
        if (interactive.position.y >= player.position.y - 0.5f && interactive.position.y <= player.position.y + 2)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Starts the action for nearObject. The main path needs an IInteractiveObject, the animator's
    /// PlayerState parameter at Ground or Wall, and a base-layer state named Idle or Move or tagged
    /// Crouch. It then branches on the interactive type and returns whether or not anything
    /// started. Only when those state checks fail does the trailing dodge block get a chance to
    /// run.
    /// </summary>
    void InteractiveCheckNew()
    {
        {
            // Base layer 0's current state. It is read once and reused for both the general state
            // check and the push-only Idle/Move check.
            AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
            {
                IInteractiveObject interactiveObject = nearObject.GetComponent<IInteractiveObject>();
                if (interactiveObject != null)
                {
                    // PlayerState comes from the animator's integer parameter, so any code setting
                    // that parameter decides which path runs here.
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Ground
                        || Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerState.Wall)
                    {
                        // Crouch is matched by tag, so any state tagged Crouch qualifies; Idle and
                        // Move must match by name.
                        if (stateInfo.IsName(NAME_IDLE) || stateInfo.IsName(NAME_MOVE) || stateInfo.IsTag(TAG_CROUCH))
                        {
                            switch (interactiveObject.getInteractiveType())
                            {
                                case InteractiveType.DelayedButton:
                                    // Requires control enabled, the object accepting input and
                                    // InputBButtonDown set on this step.
                                    if (!Const.playerGlobalVariableAgent.GetDisableControl()
                                        && interactiveObject.isReceivingInput()
                                        && Const.playerGlobalVariableAgent.InputBButtonDown)
                                    {
                                        // The object must carry a DelayedButton component here.
                                        // Each listed subtype calls act, turns off physics and
                                        // ground IK, sets the animator, stores the object and
                                        // target pose on PlayerConst, and passes that pose to
                                        // InteractiveAnimationInit. TreasureBox and both fan
                                        // subtypes also disable player control; TimingButton and
                                        // RunOnce do not. Any other subtype does nothing.
                                        switch (nearObject.GetComponent<DelayedButton>().type)
                                        {
                                            case DelayedButton.Type.TreasureBox:
                                                Const.PlayerDisableControl();
                                                interactiveObject.act(this);

                                                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                                Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.TreasureBox);
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                                                PlayerConst.InteractiveObject = interactiveObject;

                                                // The rotation faces along the forward of the
                                                // object's player-position transform, kept upright
                                                // with Vector3.up. The position is that transform's
                                                // world position.
                                                PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                                PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                                // The pose is read back from PlayerConst, so it has
                                                // to be stored above before this call.
                                                interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition, PlayerConst.rTargetRotation, InteractiveType.DelayedButton,nearObject);

                                                break;
                                            case DelayedButton.Type.BigFanClockwise:
                                                Const.PlayerDisableControl();
                                                interactiveObject.act(this);

                                                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                                Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.BigFanClockwise);
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                                                PlayerConst.InteractiveObject = interactiveObject;

                                                PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                                PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                                interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition,PlayerConst.rTargetRotation,InteractiveType.DelayedButton,nearObject);
                                                
                                                break;
                                            case DelayedButton.Type.BigFanCounterClockwise:
                                                Const.PlayerDisableControl();
                                                interactiveObject.act(this);

                                                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                                Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.BigFanCounterClockwise);
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                                                PlayerConst.InteractiveObject = interactiveObject;

                                                PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                                PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                                interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition, PlayerConst.rTargetRotation, InteractiveType.DelayedButton,nearObject);

                                                break;
                                            // Unlike the three subtypes above, there is no
                                            // PlayerDisableControl call here.
                                            case DelayedButton.Type.TimingButton:
                                                interactiveObject.act(this);

                                                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                                Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.TimingButton);
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                                                PlayerConst.InteractiveObject = interactiveObject;

                                                PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                                PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                                interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition, PlayerConst.rTargetRotation, InteractiveType.DelayedButton,nearObject);

                                                break;
                                            case DelayedButton.Type.RunOnce:
                                                interactiveObject.act(this);

                                                Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                                Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                                // Freezing all six axes holds the player's rigidbody
                                                // in place. The player is then parented under the
                                                // same transform that holds the player-position
                                                // marker.
                                                Const.playerGlobalVariableAgent.PlayerRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

                                                Const.player.transform.parent = interactiveObject.getPlayerPos().parent;

                                                PlayerConst.InteractiveObject = interactiveObject;

                                                PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                                PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                                // Instead of InteractiveState, this path fires
                                                // Compound and sets PlayerState to RunOnce. That
                                                // takes the player out of the Ground and Wall states
                                                // the main path requires on later steps.
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_COMPOUND);
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.RunOnce);

                                                interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition, PlayerConst.rTargetRotation, InteractiveType.DelayedButton,nearObject);

                                                break;
                                        }
                                    }
                                    break;
                                case InteractiveType.TwoWaySwitch:
                                    // Unlike the other button types, there is no isReceivingInput
                                    // check here.
                                    if (!Const.playerGlobalVariableAgent.GetDisableControl()
                                        && Const.playerGlobalVariableAgent.InputBButtonDown)
                                    {
                                        Const.PlayerDisableControl();

                                        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
                                        Const.playerGlobalVariableAgent.setGroundIKEnable(false);

                                        PlayerConst.InteractiveObject = interactiveObject;
                                        // A fan switch flips now and its animation follows the new
                                        // status: Normal plays the counter-clockwise clip and Altered
                                        // plays the clockwise one. Other types leave status and
                                        // InteractiveState unchanged; they flip when their clip ends.
                                        if (nearObject.GetComponent<TwoWaySwitch>().type == TwoWaySwitch.Type.BigFanSwitch)
                                        {
                                            interactiveObject.act(this);

                                            if (nearObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Normal)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.BigFanCounterClockwise_2);
                                            }
                                            else if (nearObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Altered)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.BigFanClockwise_2);
                                            }
                                        }
                                        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                                        PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
                                        PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;

                                        interactiveAnimation.InteractiveAnimationInit(PlayerConst.rTargetPosition, PlayerConst.rTargetRotation, InteractiveType.TwoWaySwitch,nearObject);
                                    }
                                    break;
                                case InteractiveType.SwitchPillar:
                                    // Aiming holds the player's control until the pillar's Y
                                    // gives it back.
                                    if (!Const.playerGlobalVariableAgent.GetDisableControl()
                                        && interactiveObject.isReceivingInput()
                                        && Const.playerGlobalVariableAgent.InputBButtonDown)
                                    {
                                        Const.PlayerDisableControl();
                                        interactiveObject.act(this);
                                    }
                                    break;
                                case InteractiveType.CaseBox:
                                    // The conditions short-circuit. CaseBoxDetect runs only after
                                    // PushDetect passes, and it writes rEnterSwitch and
                                    // rTargetPosition only when it returns true. IsActivate and
                                    // rInteracting keep a second push from starting while one is
                                    // underway.
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.PushDetect()
                                                    && CaseBoxDetect(nearObject.GetComponent<CaseBox>())
                                                    && !nearObject.GetComponent<CaseBox>().IsActivate && !PlayerConst.rInteracting)
                                    {
                                        // Pushing starts only from Idle or Move, even though the
                                        // outer check also let Crouch-tagged states through.
                                        if (stateInfo.IsName(NAME_IDLE) || stateInfo.IsName(NAME_MOVE))
                                        {
                                            Debug.Log("进入推箱子");
                                            
                                            PlayerConst.rInteracting = true;

                                            // Only this box path records rCurrentInteractive; the
                                            // CaseBoxSpecial path below does not.
                                            PlayerConst.rCurrentInteractive = nearObject;

                                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
                                            nearObject.GetComponent<CaseBox>().IsActivate = true;
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_PUSH);
                                            // JumpType is 0 for a regular box and 1 for a
                                            // flowerpot. The second test is the first one negated,
                                            // so exactly one branch runs.
                                            if (!nearObject.GetComponent<CaseBox>().IsFlowerpot)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 0);
                                            }
                                            else
                                            if (nearObject.GetComponent<CaseBox>().IsFlowerpot)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 1);
                                            }
                                            // The player faces into the contact surface, using the
                                            // negated hit normal flattened to XZ and normalised.
                                            // For example, normal (0,0.2,-1) becomes (0,0,1), so
                                            // the player faces +Z regardless of slope.
                                            Vector3 targetPos = Vector3.Scale(-PlayerConst.Hit.normal, new Vector3(1, 0, 1)).normalized;
                                            PlayerConst.rTargetRotation = Quaternion.LookRotation(targetPos, Vector3.up);


                                            // Locks the box rigidbody's axes from its flags;
                                            // SetConstraints decides which flags win.
                                            SetConstraints(nearObject.GetComponent<CaseBox>(), nearObject.GetComponent<Rigidbody>());
                                            Const.playerGlobalVariableAgent.setFrictionEnable(true);
                                        }
                                    }
                                    break;
                                case InteractiveType.CaseBoxSpecial:
                                    // Same gates as CaseBox, but PushBoxDetect also supplies
                                    // rTargetRotation from the matched slot. So here no rotation
                                    // comes from the hit normal and no rigidbody constraints are
                                    // set.
                                    if (Const.playerGlobalVariableAgent.PlayerStateDetect.PushDetect()
                                                   && PushBoxDetect(nearObject.GetComponent<CaseBoxSpecial>())
                                                   && !nearObject.GetComponent<CaseBoxSpecial>().IsActivate && !PlayerConst.rInteracting)
                                    {
                                        if (stateInfo.IsName(NAME_IDLE) || stateInfo.IsName(NAME_MOVE))
                                        {
                                            Debug.Log("进入推箱子");
                                            PlayerConst.rInteracting = true;
                                            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
                                            nearObject.GetComponent<CaseBoxSpecial>().IsActivate = true;
                                            // The box's array is emptied at the start of every
                                            // push.
                                            nearObject.GetComponent<CaseBoxSpecial>().array.Clear();
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_PUSH);
                                            if (!nearObject.GetComponent<CaseBoxSpecial>().IsFlowerpot)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 0);
                                            }
                                            else
                                            if (nearObject.GetComponent<CaseBoxSpecial>().IsFlowerpot)
                                            {
                                                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 1);
                                            }
                                            Const.playerGlobalVariableAgent.setFrictionEnable(true);
                                        }
                                    }
                                    break;
                                case InteractiveType.DodgeOperate:
                                    // Dodge reads the A button through HardInputManager rather
                                    // than InputBButtonDown. It checks neither disabled control
                                    // nor PushDetect.
                                    if (interactiveObject.isReceivingInput() &&
                                        HardInputManager.instance.getKey(INPUT_ABUTTON, false))
                                    {
                                        interactiveObject.act(this);
                                        // JumpType records which way the object faces relative to
                                        // the player, using 45° cones tested in order: 1 along the
                                        // player's forward, 2 opposite it, 3 toward the player's
                                        // left, 4 toward the right. At exactly 45° the earlier
                                        // test wins, and if none passes JumpType keeps its
                                        // previous value. For example, with object forward
                                        // (1,0,0), player forward (0,0,1) and right (1,0,0), the
                                        // angles are 90, 90, 180 and 0, giving 4.
                                        if (Vector3.Angle(nearObject.transform.forward, Const.player.transform.forward) <= 45)
                                        {
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 1);
                                        }
                                        else
                                        if (Vector3.Angle(nearObject.transform.forward, -Const.player.transform.forward) <= 45)
                                        {
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 2);
                                        }
                                        else
                                        if (Vector3.Angle(nearObject.transform.forward, -Const.player.transform.right) <= 45)
                                        {
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 3);
                                        }
                                        else
                                        if (Vector3.Angle(nearObject.transform.forward, Const.player.transform.right) <= 45)
                                        {
                                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 4);
                                        }
                                        // Dodge plays through the shared Interactive trigger with
                                        // InteractiveState.Dodge. No control, physics or pose
                                        // changes are made here.
                                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.Dodge);
                                        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);
                                    }
                                    break;
                            }
                            // Returns whether or not the type's action started, so the fallback
                            // dodge below never runs on a step where the state checks passed.
                            return;
                        }
                    }
                }
                // Fallback dodge, reached when PlayerState is not Ground or Wall or the base layer
                // is not in Idle, Move or a Crouch-tagged state. It also requires rInteracting to
                // be false. After the same JumpType choice as above, it forces PlayerState back to
                // Ground.
                if (interactiveObject != null && !PlayerConst.rInteracting
                    && interactiveObject.getInteractiveType() == InteractiveType.DodgeOperate
                    && interactiveObject.isReceivingInput() &&
                    HardInputManager.instance.getKey(INPUT_ABUTTON, false))
                {
                    interactiveObject.act(this);
                    if (Vector3.Angle(nearObject.transform.forward, Const.player.transform.forward) <= 45)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 1);
                    }
                    else
                    if (Vector3.Angle(nearObject.transform.forward, -Const.player.transform.forward) <= 45)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 2);
                    }
                    else
                    if (Vector3.Angle(nearObject.transform.forward, -Const.player.transform.right) <= 45)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 3);
                    }
                    else
                    if (Vector3.Angle(nearObject.transform.forward, Const.player.transform.right) <= 45)
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_JUMPTYPE, 4);
                    }
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_INTERACTIVESTATE, (int)InteractiveState.Dodge);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_INTERACTIVE);

                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerState.Ground);
                }
            }
        }
    }

    /// <summary>
    /// Applies at most one position lock, in priority X, then Y, then Z, and ORs in whichever
    /// rotation locks are set; a later position flag is ignored once an earlier one is set. For
    /// example, LockPosX, LockPosZ and LockRotY give FreezePositionX | FreezeRotationY. If the
    /// chosen position lock comes with no rotation lock, or no flag is set, nothing is assigned and
    /// the rigidbody keeps its current constraints.
    /// </summary>
    private void SetConstraints(CaseBox caseBox, Rigidbody rigidBody)
    {
        if (caseBox.LockPosX)
        {
            // Each block tests rotation combinations from three locks down to one. The first match
            // is therefore exactly the set of rotation flags that are true.
            if (caseBox.LockRotX && caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX;
            }
            else
            if (caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationZ;
            }
        }
        else
        if (caseBox.LockPosY)
        {
            if (caseBox.LockRotX && caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX;
            }
            else
            if (caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
        else
        if (caseBox.LockPosZ)
        {
            if (caseBox.LockRotX && caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotX && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotY && caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
            else
            if (caseBox.LockRotX)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX;
            }
            else
            if (caseBox.LockRotY)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
            }
            else
            if (caseBox.LockRotZ)
            {
                rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationZ;
            }
        }
        else
        if (caseBox.LockRotX && caseBox.LockRotY && caseBox.LockRotZ)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        if (caseBox.LockRotX && caseBox.LockRotY)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
        else
        if (caseBox.LockRotX && caseBox.LockRotZ)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        if (caseBox.LockRotY && caseBox.LockRotZ)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        if (caseBox.LockRotX)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
        }
        else
        if (caseBox.LockRotY)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
        }
        else
        if (caseBox.LockRotZ)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotationZ;
        }
    }


    /// <summary>
    /// Picks the box side the player pushes from. The box's forward and right are flattened to XZ,
    /// but the player's forward is not. A side passes when its Can…Move flag allows it, the player
    /// faces within 30° of that side's direction (forward, -forward, -right, right), and the input
    /// is within 30° of the player's facing. The first match, tried in that order, sets
    /// rTargetPosition to PlayerPos[0..3] and rEnterSwitch to 0 for forward or back, or 1 for left
    /// or right.
    /// </summary>
    bool CaseBoxDetect(CaseBox caseBox)
    {
        Vector3 caseBoxForward = Vector3.Scale(caseBox.transform.forward, new Vector3(1, 0, 1)).normalized;
        Vector3 caseBoxRight = Vector3.Scale(caseBox.transform.right, new Vector3(1, 0, 1)).normalized;

        // For example, with the box facing +Z, a player facing (0.5,0,0.87) is 30° off and still
        // passes. Input 40° away from that facing fails this side, and the later sides are tried.
        if (caseBox.CanForwardMove && Vector3.Angle(caseBoxForward, Const.player.transform.forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 0;
            PlayerConst.rTargetPosition = caseBox.PlayerPos[0].position;
            return true;
        }
        else
        if (caseBox.CanBackMove && Vector3.Angle(-caseBoxForward, Const.player.transform.forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 0;
            PlayerConst.rTargetPosition = caseBox.PlayerPos[1].position;
            return true;
        }
        else
        if (caseBox.CanLeftMove && Vector3.Angle(-caseBoxRight, Const.player.transform.forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 1;
            PlayerConst.rTargetPosition = caseBox.PlayerPos[2].position;
            return true;
        }
        else
        if (caseBox.CanRightMove && Vector3.Angle(caseBoxRight, Const.player.transform.forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 1;
            PlayerConst.rTargetPosition = caseBox.PlayerPos[3].position;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the first of four slots the player stands at. A slot k matches within 0.6 units of
    /// PlayerPos[k], measured as a full 3D distance with Y included, when the player faces within
    /// 30° of that slot's forward and the input is within 30° of the facing. On a match,
    /// rEnterSwitch is k, rTargetRotation is the slot's rotation, and rTargetPosition takes the
    /// slot's X and Z with the player's current Y. For example, slot (2,1,3) and player
    /// (2.3,0.9,3.4) give distance √0.26 ≈ 0.51, which passes, and target (2,0.9,3).
    /// </summary>
    bool PushBoxDetect(CaseBoxSpecial caseBox)
    {
        if (Vector3.Distance(Const.player.transform.position,caseBox.PlayerPos[0].position)<=0.6f
            && Vector3.Angle(Const.player.transform.forward, caseBox.PlayerPos[0].forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 0;
            PlayerConst.rTargetPosition = new Vector3(caseBox.PlayerPos[0].position.x, Const.player.transform.position.y, caseBox.PlayerPos[0].position.z);
            PlayerConst.rTargetRotation = caseBox.PlayerPos[0].rotation;
            return true;
        }
        else
        if (Vector3.Distance(Const.player.transform.position, caseBox.PlayerPos[1].position) <= 0.6f
            && Vector3.Angle(Const.player.transform.forward, caseBox.PlayerPos[1].forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 1;
            PlayerConst.rTargetPosition = new Vector3(caseBox.PlayerPos[1].position.x, Const.player.transform.position.y, caseBox.PlayerPos[1].position.z);
            PlayerConst.rTargetRotation = caseBox.PlayerPos[1].rotation;
            return true;
        }
        else
        if (Vector3.Distance(Const.player.transform.position, caseBox.PlayerPos[2].position) <= 0.6f
            && Vector3.Angle(Const.player.transform.forward, caseBox.PlayerPos[2].forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 2;
            PlayerConst.rTargetPosition = new Vector3(caseBox.PlayerPos[2].position.x, Const.player.transform.position.y, caseBox.PlayerPos[2].position.z);
            PlayerConst.rTargetRotation = caseBox.PlayerPos[2].rotation;
            return true;
        }
        else
        if (Vector3.Distance(Const.player.transform.position, caseBox.PlayerPos[3].position) <= 0.6f
            && Vector3.Angle(Const.player.transform.forward, caseBox.PlayerPos[3].forward) <= 30
            && Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 30)
        {
            PlayerConst.rEnterSwitch = 3;
            PlayerConst.rTargetPosition = new Vector3(caseBox.PlayerPos[3].position.x, Const.player.transform.position.y, caseBox.PlayerPos[3].position.z);
            PlayerConst.rTargetRotation = caseBox.PlayerPos[3].rotation;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists a collider's GameObject when it is on the Interactive layer and carries an enabled
    /// IInteractiveObject that is receiving input, incrementing InteractiveCount each time. If that
    /// layer name is not defined, NameToLayer returns -1 and nothing matches. Objects that fail
    /// here can still be added later by OnTriggerStay.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_INTERACTIVE))
        {

            if (other.GetComponent<IInteractiveObject>() != null)
            {
                if (other.GetComponent<IInteractiveObject>().enabled)
                {
                    if (other.GetComponent<IInteractiveObject>().isReceivingInput())
                    {
                        InteractiveCount++;
                        groups.Add(other.gameObject);
                    }
                }
            }
         
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Picks up objects that become eligible while already inside the trigger.
        if (!groups.Contains(other.gameObject))
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_INTERACTIVE))
            {
                if (other.GetComponent<IInteractiveObject>() != null)
                {
                    if (other.GetComponent<IInteractiveObject>().enabled)
                    {
                        if (other.GetComponent<IInteractiveObject>().isReceivingInput())
                        {
                            InteractiveCount++;
                            groups.Add(other.gameObject);

                        }

                    }
                }
                
            }
           
        }
        // Drops a listed object once its component is gone, disabled or no longer receiving input,
        // so the next FixedUpdate stops selecting it without waiting for an exit. Only objects
        // still on the Interactive layer are checked, and one added just above passes and stays.
        if (groups.Contains(other.gameObject))
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_INTERACTIVE))
            {
                if (other.GetComponent<IInteractiveObject>() == null
                    || !other.GetComponent<IInteractiveObject>().enabled
                    || !other.GetComponent<IInteractiveObject>().isReceivingInput())
                {
                    InteractiveCount--;
                    if (InteractiveCount < 0)
                    {
                        InteractiveCount = 0;
                    }
                    groups.Remove(other.gameObject);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Removes the object only while it is listed and still on the Interactive layer.
        // List.Remove drops its first occurrence, and the count is clamped at zero.
        if (groups.Contains(other.gameObject))
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(LAYER_INTERACTIVE))
            {
                InteractiveCount--;
                if (InteractiveCount < 0)
                {
                    InteractiveCount = 0;
                }
                groups.Remove(other.gameObject);
            }
        }
    }

}
